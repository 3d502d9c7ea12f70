/*
 * Writes a float sample array to a mono audio file, and reads an audio file into left and right
 * sample buffers, both through Media Foundation. WriteAudioData turns the samples into 16-bit PCM
 * or 32-bit float bytes, declares a matching single-stream media type on a sink writer, and writes
 * everything as one sample at time 0. ReadAudioData asks a source reader to decode the first audio
 * stream to PCM or float, then reads the resulting format. It then pulls samples until the stream
 * ends, converting each value to a float around -1..1 and splitting interleaved channels. Each
 * call starts and shuts down Media Foundation itself, releases its COM objects in finally, and
 * reports any failure only as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using MediaFoundation;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;
using MediaFoundation.EVR;
using MediaFoundation.Transform;

namespace BradeRo
{
    /// <summary>
    /// SafeRelease, used by both methods, comes from COMBase.
    /// </summary>
    public class MF_AudioData : COMBase
    {
        /// <summary>
        /// Selects the sample encoding: enPCM for signed integer PCM, enFloat for IEEE 32-bit
        /// float.
        /// </summary>
        public enum MediaDataType
        {
            enPCM = 0,
            enFloat = 1,
        }
        /// <summary>
        /// Returns true only when every Media Foundation step succeeded; any exception is swallowed
        /// and reported as false. SamplingF goes unchanged into the media type as the sample rate.
        /// </summary>
        public static bool WriteAudioData(string URL, MF_AudioData.MediaDataType Type, uint SamplingF, float[] Data)
        {
            // Declared outside try so finally can release whatever was created before a failure.
            IMFSinkWriter pWriter = null;
            IMFMediaType pMediaTypeOut = null;
            IMFMediaBuffer pMediaBuffer = null;
            IMFSample pMediaSample = null;
            try
            {
                // 引数チェック
                if (URL == null || URL == "" || Data == null || Data.Length == 0)
                {
                    return false;
                }

                // 振幅の大きさを求める
                float minimum = Math.Abs(Data.Min());
                float maximum = Math.Abs(Data.Max());
                if (minimum > maximum)
                {
                    maximum = minimum;
                }

                // バイナリリストの作成
                List<byte> Binary = new List<byte>();
                for (int i = 0; i < Data.Length; i++)
                {
                    if (Type == MF_AudioData.MediaDataType.enPCM)
                    {
                        // PCM is peak-normalised to 16 bits: a sample equal to the peak maps to
                        // 32767 and half of it to 16383. On a little-endian machine, the first two
                        // bytes of the int are its low 16 bits.
                        byte[] d = BitConverter.GetBytes((int)((Data[i] / maximum) * 32767));
                        Binary.Add(d[0]);
                        Binary.Add(d[1]);
                    }
                    else if (Type == MF_AudioData.MediaDataType.enFloat)
                    {
                        // Float output keeps the samples unscaled and writes all four bytes of
                        // each.
                        byte[] d = BitConverter.GetBytes(Data[i]);
                        Binary.Add(d[0]);
                        Binary.Add(d[1]);
                        Binary.Add(d[2]);
                        Binary.Add(d[3]);
                    }
                    else
                    {
                        // An unknown type is rejected before any Media Foundation object is
                        // created.
                        return false;
                    }
                }
                byte[] Audio = Binary.ToArray();

                // MediaFoundationの初期化
                HResult hr = MFExtern.MFStartup(0x00010070, MFStartup.Full);
                MFError.ThrowExceptionForHR(hr);

                // メディアシンクの作成 - 出力先（SinkWriter）
                hr = MFExtern.MFCreateSinkWriterFromURL(URL, null, null, out pWriter);
                MFError.ThrowExceptionForHR(hr);
                // The same media type object is used below as both the stream's output type and
                // its input type, so the writer gets the bytes in the format it stores.
                hr = MFExtern.MFCreateMediaType(out pMediaTypeOut);
                MFError.ThrowExceptionForHR(hr);

                uint BPS, nSampleSec;
                uint wCh;
                uint BlockAlignment, nAvgBytesSec;

                // オーディオ
                if (Type == MF_AudioData.MediaDataType.enPCM)
                {
                    BPS = 16;
                }
                else
                {
                    BPS = 32;
                }
                wCh = 1;
                nSampleSec = SamplingF;
                // Mono only: block alignment is bytes per frame, and average bytes per second
                // follows from it; e.g. 16-bit PCM at 48000 Hz gives 2 and 96000.
                BlockAlignment = wCh * (BPS / 8);
                nAvgBytesSec = BlockAlignment * nSampleSec;

                hr = pMediaTypeOut.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MediaFoundation.MFMediaType.Audio);
                MFError.ThrowExceptionForHR(hr);
                if (Type == MF_AudioData.MediaDataType.enPCM)
                {
                    hr = pMediaTypeOut.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MediaFoundation.MFMediaType.PCM);
                }
                else
                {
                    hr = pMediaTypeOut.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MediaFoundation.MFMediaType.Float);
                }
                MFError.ThrowExceptionForHR(hr);
                hr = pMediaTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_NUM_CHANNELS, wCh);
                MFError.ThrowExceptionForHR(hr);
                hr = pMediaTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_SAMPLES_PER_SECOND, nSampleSec);
                MFError.ThrowExceptionForHR(hr);
                hr = pMediaTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_BLOCK_ALIGNMENT, BlockAlignment);
                MFError.ThrowExceptionForHR(hr);
                hr = pMediaTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_AVG_BYTES_PER_SECOND, nAvgBytesSec);
                MFError.ThrowExceptionForHR(hr);
                hr = pMediaTypeOut.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, BPS);
                MFError.ThrowExceptionForHR(hr);
                hr = pMediaTypeOut.SetUINT32(MFAttributesClsid.MF_MT_ALL_SAMPLES_INDEPENDENT, 1);
                MFError.ThrowExceptionForHR(hr);
                int streamIndex;
                // streamIndex from AddStream identifies the stream in every later writer call.
                hr = pWriter.AddStream(pMediaTypeOut, out streamIndex);
                MFError.ThrowExceptionForHR(hr);
                IMFMediaType IN = null;
                IN = pMediaTypeOut;
                hr = pWriter.SetInputMediaType(streamIndex, IN, null);
                MFError.ThrowExceptionForHR(hr);
                // BeginWriting has to follow AddStream and SetInputMediaType and come before
                // WriteSample.
                hr = pWriter.BeginWriting();
                MFError.ThrowExceptionForHR(hr);

                // サンプルの作成
                hr = MFExtern.MFCreateMemoryBuffer(Audio.Length, out pMediaBuffer);
                MFError.ThrowExceptionForHR(hr);
                IntPtr mBufferPtr;
                int maxLength, currentLength;
                hr = pMediaBuffer.Lock(out mBufferPtr, out maxLength, out currentLength);
                MFError.ThrowExceptionForHR(hr);
                // The buffer is filled while locked and unlocked before use; SetCurrentLength then
                // marks how many bytes are valid.
                Marshal.Copy(Audio, 0, mBufferPtr, Audio.Length);
                hr = pMediaBuffer.Unlock();
                MFError.ThrowExceptionForHR(hr);
                hr = pMediaBuffer.SetCurrentLength(Audio.Length);
                hr = MFExtern.MFCreateSample(out pMediaSample);
                MFError.ThrowExceptionForHR(hr);
                hr = pMediaSample.AddBuffer(pMediaBuffer);
                MFError.ThrowExceptionForHR(hr);
                // One sample starting at time 0 carries the whole clip.
                hr = pMediaSample.SetSampleTime(0);
                MFError.ThrowExceptionForHR(hr);

                // サンプルの書き込みと終了
                hr = pWriter.WriteSample(streamIndex, pMediaSample);
                MFError.ThrowExceptionForHR(hr);
                // Finalize_ completes the write; only after it succeeds does the method report
                // true.
                hr = pWriter.Finalize_();
                MFError.ThrowExceptionForHR(hr);

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // 終了処理
                MFExtern.MFShutdown();
                // Release order after shutdown: buffer, sample, writer, media type; SafeRelease is
                // also reached for objects never created.
                SafeRelease(pMediaBuffer);
                SafeRelease(pMediaSample);
                SafeRelease(pWriter);
                SafeRelease(pMediaTypeOut);
            }
        }
        /// <summary>
        /// Samples are appended to DataL and DataR, never cleared, so a failure part-way leaves the
        /// values read so far in them. Info is null whenever the method returns false.
        /// </summary>
        public static bool ReadAudioData(string URL, MF_AudioData.MediaDataType Type, MassBuffer DataL, MassBuffer DataR, out MF_AudioDataInfo Info)
        {
            IMFSourceReader pReader = null;
            IMFMediaType pMediaTypeOut = null;
            IMFSample pSample = null;
            IMFMediaBuffer pBuffer = null;
            try
            {
                // 入出力チェック
                if (URL == null || URL == "" || DataL == null || DataR == null)
                {
                    Info = null;
                    return false;
                }

                // MediaFoundation 初期化
                HResult hr = MFExtern.MFStartup(0x00010070, MFStartup.Full);
                MFError.ThrowExceptionForHR(hr);

                // メディアソース作成 - 入力元（SourceReader）
                hr = MFExtern.MFCreateSourceReaderFromURL(URL, null, out pReader);
                MFError.ThrowExceptionForHR(hr);
                hr = MFExtern.MFCreateMediaType(out pMediaTypeOut);
                MFError.ThrowExceptionForHR(hr);
                hr = pMediaTypeOut.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MediaFoundation.MFMediaType.Audio);
                MFError.ThrowExceptionForHR(hr);
                // Only the major type and subtype are requested; the reader fills in rate,
                // channels and bit depth when it settles on the decoded format.
                if (Type == MF_AudioData.MediaDataType.enPCM)
                {
                    hr = pMediaTypeOut.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MediaFoundation.MFMediaType.PCM);
                }
                else if (Type == MF_AudioData.MediaDataType.enFloat)
                {
                    hr = pMediaTypeOut.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MediaFoundation.MFMediaType.Float);
                }
                else
                {
                    Info = null;
                    return false;
                }
                MFError.ThrowExceptionForHR(hr);

                // 音声圧縮用のメディアタイプを設定するコードは省略
                hr = pReader.SetCurrentMediaType(
                    (int)MF_SOURCE_READER.FirstAudioStream,
                    null,
                    pMediaTypeOut
                    );
                MFError.ThrowExceptionForHR(hr);

                // The partial request is released and replaced with the complete type the reader
                // chose, which is where the format fields below come from.
                SafeRelease(pMediaTypeOut);
                pMediaTypeOut = null;
                hr = pReader.GetCurrentMediaType(
                    (int)MF_SOURCE_READER.FirstAudioStream,
                    out pMediaTypeOut
                    );
                MFError.ThrowExceptionForHR(hr);

                int Channel;
                pMediaTypeOut.GetUINT32(MFAttributesClsid.MF_MT_AUDIO_NUM_CHANNELS, out Channel);

                int SamplingF;
                pMediaTypeOut.GetUINT32(MFAttributesClsid.MF_MT_AUDIO_SAMPLES_PER_SECOND, out SamplingF);

                int BPS;
                pMediaTypeOut.GetUINT32(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, out BPS);

                int BytesSec;
                pMediaTypeOut.GetUINT32(MFAttributesClsid.MF_MT_AUDIO_AVG_BYTES_PER_SECOND, out BytesSec);

                // Info reports the decoded format, not necessarily that of the file as stored.
                Info = new MF_AudioDataInfo();
                Info.Channels = Channel;
                Info.SamplePerSec = SamplingF;
                Info.BitsPerSample = BPS;
                Info.BytesPerSec = BytesSec;

                // A bit depth of 0 is treated as 16.
                if (Info.BitsPerSample == 0)
                {
                    Info.BitsPerSample = 16;
                }
                int Bytes;
                // Bytes is the size of one value in the interleaved data; depths other than 8, 16,
                // 24 and 32 fail with Info null.
                switch (Info.BitsPerSample)
                {
                    case 8:
                        Bytes = 1;
                        break;
                    case 16:
                        Bytes = 2;
                        break;
                    case 24:
                        Bytes = 3;
                        break;
                    case 32:
                        Bytes = 4;
                        break;
                    default:
                        Info = null;
                        return false;
                }

                // サンプルの取出し（繰り返し同期で取り出す）
                int iWrite = 0;
                // bFirst carries across buffers, so a left/right pair split over two buffers still
                // lands in the right lists.
                bool bFirst = true;
                while (true)
                {
                    // DataL/DataRに取り出す
                    int pdwStreamIndex;
                    MF_SOURCE_READER_FLAG pdwStreamFlags;
                    long pllTimestamp;
                    // ReadSample is called synchronously; a null sample is taken as the end of the
                    // stream.
                    hr = pReader.ReadSample(
                        (int)MF_SOURCE_READER.FirstAudioStream,         // 第1オーディオストリーム読み込み
                        0,                                              // 読み込みフラグは設定なし
                        out pdwStreamIndex,                             // 実際に読み込んだストリーム番号
                        out pdwStreamFlags,                             // フラグ
                        out pllTimestamp,                               // タイムスタンプ
                        out pSample                                     // サンプルデータ
                        );
                    MFError.ThrowExceptionForHR(hr);
                    iWrite++;
                    if (pSample == null)
                    {
                        // 全てのデータを取り出した
                        break;
                    }
                    //**********************************************************************
                    // バイナリを取得して、一旦リストに格納する
                    pSample.GetBufferByIndex(
                        0,
                        out pBuffer
                        );
                    IntPtr p;
                    int l, maxLength;
                    // The buffer is unlocked, and it and its sample released, once its bytes are
                    // copied; finally releases what an early end leaves.
                    pBuffer.Lock(
                        out p,
                        out maxLength,
                        out l
                        );
                    // An empty buffer also ends reading; the sample and buffer still held are
                    // released in finally.
                    if (l == 0)
                    {
                        // データを全て読み込んだ
                        pBuffer.Unlock();
                        break;
                    }
                    float f = 0.0f;
                    byte[] WAV;
                    // Bytes are copied to managed memory first, so the buffer and sample can be
                    // released before conversion.
                    WAV = new byte[l];
                    Marshal.Copy(p, WAV, 0, WAV.Length);
                    pBuffer.Unlock();
                    SafeRelease(pBuffer);
                    SafeRelease(pSample);
                    pBuffer = null;
                    pSample = null;
                    if (Type == MF_AudioData.MediaDataType.enPCM)
                    {
                        // PCM
                        for (int i = 0; i < l - (Bytes - 1); i += Bytes)
                        {
                            switch (Info.BitsPerSample)
                            {
                                case 8:
                                    {
                                        // 8-bit PCM is unsigned with 128 as zero, so this maps
                                        // 0..255 to -1..1 like the other depths.
                                        f = (WAV[i] - 128) / 128.0f;
                                        break;
                                    }
                                case 16:
                                    {
                                        short iFW;
                                        // Data is little-endian, so the second byte is passed as
                                        // the high byte; dividing by 32767 maps 32767 to 1.0 and
                                        // -32768 to slightly below -1.
                                        Utility.ByteToInt16(WAV[i + 1], WAV[i], out iFW);
                                        f = iFW / 32767.0f;
                                        break;
                                    }
                                case 24:
                                    {
                                        int iF24;
                                        // 24-bit values are sign-extended by passing 255 as the
                                        // top byte when the most significant data byte is
                                        // negative, otherwise 0. Dividing by 2^23 maps them to -1
                                        // up to just under 1.
                                        if ((sbyte)WAV[i + 2] < 0)
                                        {
                                            Utility.ByteToInt32(255, WAV[i + 2], WAV[i + 1], WAV[i], out iF24);
                                            f = iF24 / 8388608.0f;
                                        }
                                        else
                                        {
                                            Utility.ByteToInt32(0, WAV[i + 2], WAV[i + 1], WAV[i], out iF24);
                                            f = iF24 / 8388608.0f;
                                        }
                                        break;
                                    }
                                case 32:
                                    {
                                        int iF32;
                                        Utility.ByteToInt32(WAV[i + 3], WAV[i + 2], WAV[i + 1], WAV[i], out iF32);
                                        // 32-bit integers divided by 2^31 map to -1 up to just
                                        // under 1.
                                        f = iF32 / 2147483648.0f;
                                        break;
                                    }
                                default:
                                    {
                                        f = 0.0f;
                                        break;
                                    }
                            }
                            // DataR/DataLにLchはDataLに、RchはDataRに交互に格納する
                            if (Info.Channels == 1)
                            {
                                DataL.Add(f);
                                DataR.Add(0.0);
                            }
                            else
                            {
                                // With more than one channel, values alternate between the lists,
                                // starting with DataL.
                                if (bFirst)
                                {
                                    DataL.Add(f);
                                    bFirst = false;
                                }
                                else
                                {
                                    DataR.Add(f);
                                    bFirst = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // IEEE float
                        for (int i = 0; i < l - (Bytes - 1); i += Bytes)
                        {
                            Utility.ByteToFloat(WAV[i + 3], WAV[i + 2], WAV[i + 1], WAV[i], out f);
                            // DataR/DataLにLchはDataLに、RchはDataRに交互に格納する
                            if (Info.Channels == 1)
                            {
                                DataL.Add(f);
                                DataR.Add(0.0);
                            }
                            else
                            {
                                if (bFirst)
                                {
                                    DataL.Add(f);
                                    bFirst = false;
                                }
                                else
                                {
                                    DataR.Add(f);
                                    bFirst = true;
                                }
                            }
                        }
                    }
                    //**********************************************************************
                }
                // Reached only through one of the end-of-stream breaks.
                return true;
            }
            catch
            {
                // Info is discarded on failure even if it had been filled in, matching the other
                // false returns.
                Info = null;
                return false;
            }
            finally
            {
                // 終了
                MFExtern.MFShutdown();
                // pSample and pBuffer are null here unless reading stopped on an empty buffer or
                // an exception.
                SafeRelease(pReader);
                SafeRelease(pMediaTypeOut);
                SafeRelease(pSample);
                SafeRelease(pBuffer);
            }
        }
    }
}
