// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo
// (MF_VideoReader, MF_AudioData). The source reader: the file's first video and first audio
// stream, decoded by an ffmpeg process per stream into the media type set on the reader.

using System;
using System.Diagnostics;
using System.IO;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;

namespace MediaFoundation
{
    /// <summary>
    /// Source reader over ffmpeg. Video comes as frames of the set subtype (YUY2, RGB32 …, see
    /// VideoFormat) at the file's frame rate, time stamps counted in frames; audio comes as PCM or
    /// float in blocks of about 0.37 s at 44.1 kHz. Seeking restarts ffmpeg at the position.
    /// </summary>
    internal sealed class SourceReader : IMFSourceReader, IDisposable
    {
        /// <summary>
        /// Stream flag of ReadSample: the stream has ended (MF_SOURCE_READERF_ENDOFSTREAM).
        /// </summary>
        private const MF_SOURCE_READER_FLAG EndOfStream = (MF_SOURCE_READER_FLAG)0x2;
        /// <summary>
        /// Stream index of the media source as a whole (MF_SOURCE_READER_MEDIASOURCE).
        /// </summary>
        private const int MediaSourceIndex = -1;
        /// <summary>
        /// Audio frames per sample.
        /// </summary>
        private const int AudioBlockFrames = 16384;

        /// <summary>
        /// One stream: its types and the ffmpeg process decoding it.
        /// </summary>
        private sealed class StreamState
        {
            public StreamInfo Info;
            public Attributes Native;
            public Attributes Current;
            /// <summary>
            /// Video: format of the current type; null while the type is the native one.
            /// </summary>
            public VideoFormat Format;
            public Process Decoder;
            /// <summary>
            /// Time at which the next decoder starts (set by seeking and by reading).
            /// </summary>
            public long NextTime100ns;
            /// <summary>
            /// Video: index of the next frame; audio: index of the next audio frame.
            /// </summary>
            public long NextIndex;
            public bool Ended;
            public bool GotData;
            /// <summary>
            /// Buffer the decoder's output is read into.
            /// </summary>
            public byte[] Scratch;
        }

        private readonly object gLock = new object();
        private readonly MediaInfo gInfo;
        private readonly StreamState gVideo;
        private readonly StreamState gAudio;
        private bool gDisposed;

        public SourceReader(MediaInfo Info)
        {
            gInfo = Info;
            if (Info.Video != null)
            {
                gVideo = new StreamState { Info = Info.Video, Native = Info.Video.NativeType() };
                gVideo.Current = Copy(gVideo.Native);
            }
            if (Info.Audio != null)
            {
                gAudio = new StreamState { Info = Info.Audio, Native = Info.Audio.NativeType() };
                gAudio.Current = Copy(gAudio.Native);
            }
        }

        ~SourceReader()
        {
            StopDecoders();
        }

        /// <summary>
        /// Ends the decoders (COMBase.SafeRelease calls this).
        /// </summary>
        public void Dispose()
        {
            lock (gLock)
            {
                gDisposed = true;
                StopDecoders();
            }
            GC.SuppressFinalize(this);
        }

        //--------------------------------------------------------------------
        // IMFSourceReader
        //--------------------------------------------------------------------
        public HResult GetNativeMediaType(int dwStreamIndex, int dwMediaTypeIndex, out IMFMediaType ppMediaType)
        {
            ppMediaType = null;
            StreamState State = Find(dwStreamIndex);
            if (State == null)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            if (dwMediaTypeIndex != 0)
            {
                return HR.MF_E_NO_MORE_TYPES;
            }
            ppMediaType = Copy(State.Native);
            return HR.S_OK;
        }

        public HResult GetCurrentMediaType(int dwStreamIndex, out IMFMediaType ppMediaType)
        {
            ppMediaType = null;
            StreamState State = Find(dwStreamIndex);
            if (State == null)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            lock (gLock)
            {
                ppMediaType = Copy(State.Current);
            }
            return HR.S_OK;
        }

        /// <summary>
        /// Sets the decoded type: video to one of VideoFormat's subtypes at the native size and
        /// rate; audio to PCM (8, 16, 24 or 32 bits) or float (32 bits) at the rate and channel
        /// count the type asks, or the file's.
        /// </summary>
        public HResult SetCurrentMediaType(int dwStreamIndex, MFInt pdwReserved, IMFMediaType pMediaType)
        {
            StreamState State = Find(dwStreamIndex);
            if (State == null)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            if (!(pMediaType is Attributes Asked))
            {
                return HR.E_INVALIDARG;
            }
            Guid Major = Asked.GetGuidOr(MFAttributesClsid.MF_MT_MAJOR_TYPE);
            if (Major != (State.Info.IsVideo ? MFMediaType.Video : MFMediaType.Audio))
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
            Guid Subtype = Asked.GetGuidOr(MFAttributesClsid.MF_MT_SUBTYPE);
            Attributes NewType = State.Info.IsVideo ? VideoType(State.Info, Subtype) : AudioType(State.Info, Asked, Subtype);
            if (NewType == null)
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
            lock (gLock)
            {
                if (State.Info.IsVideo)
                {
                    State.Format = VideoFormat.FromSubtype(Subtype);
                }
                State.Current = NewType;
                Restart(State, State.NextTime100ns);
            }
            return HR.S_OK;
        }

        /// <summary>
        /// Moves both streams to the position (VT_I8, 100 ns); the next ReadSample of a video
        /// stream gives the frame showing at that time.
        /// </summary>
        public HResult SetCurrentPosition(Guid guidTimeFormat, ConstPropVariant varPosition)
        {
            if (guidTimeFormat != Guid.Empty || varPosition == null || varPosition.GetVariantType() != ConstPropVariant.VtInt64)
            {
                return HR.E_INVALIDARG;
            }
            long Position = Math.Max(0, (long)varPosition.Value);
            lock (gLock)
            {
                if (gVideo != null)
                {
                    Restart(gVideo, Position);
                }
                if (gAudio != null)
                {
                    Restart(gAudio, Position);
                }
            }
            return HR.S_OK;
        }

        /// <summary>
        /// The next sample of a stream. At the end the sample is null and the flags carry
        /// end-of-stream (0x2); the result is still S_OK.
        /// </summary>
        public HResult ReadSample(int dwStreamIndex, MF_SOURCE_READER_CONTROL_FLAG dwControlFlags,
            out int pdwActualStreamIndex, out MF_SOURCE_READER_FLAG pdwStreamFlags,
            out long pllTimestamp, out IMFSample ppSample)
        {
            // The time is written only once the sample is read, as COM marshalling does: the caller
            // may pass a field (MF_VideoReader's current time) that another thread reads meanwhile.
            pdwActualStreamIndex = dwStreamIndex;
            pdwStreamFlags = 0;
            ppSample = null;
            StreamState State = Find(dwStreamIndex);
            if (State == null)
            {
                pllTimestamp = 0;
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            lock (gLock)
            {
                if (gDisposed)
                {
                    pllTimestamp = 0;
                    return HR.MF_E_SHUTDOWN;
                }
                pdwActualStreamIndex = State.Info.Index;
                if (State.Info.IsVideo && State.Format == null)
                {
                    // Compressed samples are not handed out; a type must be set first.
                    pllTimestamp = 0;
                    return HR.MF_E_INVALIDREQUEST;
                }
                HResult hr = State.Info.IsVideo ? ReadVideo(State, out Sample NewSample) : ReadAudio(State, out NewSample);
                if (hr != HR.S_OK)
                {
                    pllTimestamp = 0;
                    return hr;
                }
                pllTimestamp = State.NextTime100ns;
                if (NewSample == null)
                {
                    pdwStreamFlags = EndOfStream;
                    return HR.S_OK;
                }
                pllTimestamp = NewSample.Time;
                State.NextTime100ns = NewSample.Time + NewSample.Duration;
                ppSample = NewSample;
            }
            return HR.S_OK;
        }

        /// <summary>
        /// MF_PD_DURATION of the media source (stream index -1), VT_UI8 in 100-ns units.
        /// </summary>
        public HResult GetPresentationAttribute(int dwStreamIndex, Guid guidAttribute, PropVariant pvarAttribute)
        {
            if (pvarAttribute == null)
            {
                return HR.E_POINTER;
            }
            if (dwStreamIndex != MediaSourceIndex)
            {
                return Find(dwStreamIndex) == null ? HR.MF_E_INVALIDSTREAMNUMBER : HR.MF_E_ATTRIBUTENOTFOUND;
            }
            if (guidAttribute != MFAttributesClsid.MF_PD_DURATION || gInfo.Duration100ns < 0)
            {
                return HR.MF_E_ATTRIBUTENOTFOUND;
            }
            pvarAttribute.Set(ConstPropVariant.VtUInt64, (ulong)gInfo.Duration100ns);
            return HR.S_OK;
        }

        //--------------------------------------------------------------------
        // Types
        //--------------------------------------------------------------------
        /// <summary>
        /// Decoded video type of a subtype, or null if the subtype is not one of VideoFormat's.
        /// </summary>
        private static Attributes VideoType(StreamInfo Info, Guid Subtype)
        {
            VideoFormat Format = VideoFormat.FromSubtype(Subtype);
            if (Format == null)
            {
                return null;
            }
            Attributes Type = new Attributes();
            Type.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video);
            Type.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, Subtype);
            Type.PutPair(MFAttributesClsid.MF_MT_FRAME_SIZE, Info.Width, Info.Height);
            Type.PutPair(MFAttributesClsid.MF_MT_FRAME_RATE, Info.RateNumerator, Info.RateDenominator);
            Type.PutPair(MFAttributesClsid.MF_MT_PIXEL_ASPECT_RATIO, Info.AspectNumerator, Info.AspectDenominator);
            Type.SetUINT32(MFAttributesClsid.MF_MT_INTERLACE_MODE, 2);
            Type.SetUINT32(MFAttributesClsid.MF_MT_DEFAULT_STRIDE, Format.Stride(Info.Width));
            Type.SetUINT32(MFAttributesClsid.MF_MT_SAMPLE_SIZE, Format.FrameSize(Info.Width, Info.Height));
            Type.SetUINT32(MFAttributesClsid.MF_MT_ALL_SAMPLES_INDEPENDENT, 1);
            Info.PutMatrix(Type);
            return Type;
        }

        /// <summary>
        /// Decoded audio type, or null if neither PCM nor float (or an unknown bit depth) is asked.
        /// </summary>
        private static Attributes AudioType(StreamInfo Info, Attributes Asked, Guid Subtype)
        {
            int Bits;
            if (Subtype == MFMediaType.Float)
            {
                Bits = (int)Asked.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, 32);
                if (Bits != 32)
                {
                    return null;
                }
            }
            else if (Subtype == MFMediaType.PCM)
            {
                int NativeBits = Info.CodecName.StartsWith("pcm_f", StringComparison.Ordinal) ? 0 : Info.BitsPerSample;
                Bits = (int)Asked.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, (uint)(NativeBits > 0 ? NativeBits : 16));
                if (Bits != 8 && Bits != 16 && Bits != 24 && Bits != 32)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
            int Channels = (int)Asked.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_NUM_CHANNELS, (uint)Info.Channels);
            int Rate = (int)Asked.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_SAMPLES_PER_SECOND, (uint)Info.SampleRate);
            if (Channels <= 0 || Rate <= 0)
            {
                return null;
            }
            Attributes Type = new Attributes();
            Type.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Audio);
            Type.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, Subtype);
            Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_NUM_CHANNELS, Channels);
            Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_SAMPLES_PER_SECOND, Rate);
            Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, Bits);
            Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_BLOCK_ALIGNMENT, Channels * Bits / 8);
            Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_AVG_BYTES_PER_SECOND, Rate * Channels * Bits / 8);
            Type.SetUINT32(MFAttributesClsid.MF_MT_ALL_SAMPLES_INDEPENDENT, 1);
            return Type;
        }

        //--------------------------------------------------------------------
        // Decoding
        //--------------------------------------------------------------------
        /// <summary>
        /// The next video frame, or null at the end. Frame n after a start at frame k has the time
        /// (k + n) / frame rate.
        /// </summary>
        private HResult ReadVideo(StreamState State, out Sample NewSample)
        {
            NewSample = null;
            StreamInfo Info = State.Info;
            long Numerator = Info.RateNumerator;
            long Denominator = Info.RateDenominator;
            if (State.Decoder == null && !State.Ended)
            {
                // Start at the frame showing at NextTime; ffmpeg is asked for a quarter frame
                // earlier so that rounding cannot drop that frame.
                State.NextIndex = State.NextTime100ns * Numerator / (Denominator * 10000000L);
                double StartSeconds = Math.Max(0.0, (State.NextIndex - 0.25) * Denominator / Numerator);
                string Arguments = "-nostdin -v error -ss " + FFmpeg.Seconds(StartSeconds) + " -i " + FFmpeg.Quote(gInfo.Path) +
                    " -map 0:" + Info.Index + " -an -sn -dn -f rawvideo -pix_fmt " + State.Format.PixelFormat +
                    " -fps_mode cfr -r " + Numerator + "/" + Denominator + " -";
                HResult hr = StartDecoder(State, Arguments);
                if (hr != HR.S_OK)
                {
                    return hr;
                }
            }
            if (State.Ended)
            {
                return HR.S_OK;
            }

            int Size = State.Format.FrameSize(Info.Width, Info.Height);
            if (State.Scratch == null || State.Scratch.Length != Size)
            {
                State.Scratch = new byte[Size];
            }
            byte[] Data = State.Scratch;
            int Read = FFmpeg.ReadFull(State.Decoder.StandardOutput.BaseStream, Data, Size);
            if (Read < Size)
            {
                return EndDecoder(State);
            }
            if (State.Format.SwapUV)
            {
                SwapPlanes(Data, Info.Width, Info.Height);
            }
            long Time = State.NextIndex * Denominator * 10000000L / Numerator;
            long NextTime = (State.NextIndex + 1) * Denominator * 10000000L / Numerator;
            State.NextIndex++;
            State.GotData = true;
            NewSample = Sample.FromBytes(Data, Size, Time, NextTime - Time);
            return HR.S_OK;
        }

        /// <summary>
        /// The next block of audio, or null at the end.
        /// </summary>
        private HResult ReadAudio(StreamState State, out Sample NewSample)
        {
            NewSample = null;
            int Channels = (int)State.Current.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_NUM_CHANNELS, (uint)State.Info.Channels);
            int Rate = (int)State.Current.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_SAMPLES_PER_SECOND, (uint)State.Info.SampleRate);
            int Bits = (int)State.Current.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, 16);
            bool IsFloat = State.Current.GetGuidOr(MFAttributesClsid.MF_MT_SUBTYPE) == MFMediaType.Float;
            if (!IsFloat && State.Current.GetGuidOr(MFAttributesClsid.MF_MT_SUBTYPE) != MFMediaType.PCM)
            {
                // Compressed samples are not handed out; a type must be set first.
                return HR.MF_E_INVALIDREQUEST;
            }
            if (State.Decoder == null && !State.Ended)
            {
                State.NextIndex = State.NextTime100ns * Rate / 10000000L;
                string Codec = IsFloat ? "f32le" : (Bits == 8 ? "u8" : "s" + Bits + "le");
                // No -ss at the start: even -ss 0 makes ffmpeg spoil the first samples of MP3 and AAC.
                string Arguments = "-nostdin -v error " + (State.NextIndex > 0 ? "-ss " + FFmpeg.Seconds((double)State.NextIndex / Rate) + " " : "") + "-i " + FFmpeg.Quote(gInfo.Path) +
                    " -map 0:" + State.Info.Index + " -vn -sn -dn -f " + Codec + " -acodec pcm_" + Codec +
                    " -ar " + Rate + " -ac " + Channels + " -";
                HResult hr = StartDecoder(State, Arguments);
                if (hr != HR.S_OK)
                {
                    return hr;
                }
            }
            if (State.Ended)
            {
                return HR.S_OK;
            }

            int BlockAlign = Channels * Bits / 8;
            if (State.Scratch == null || State.Scratch.Length != AudioBlockFrames * BlockAlign)
            {
                State.Scratch = new byte[AudioBlockFrames * BlockAlign];
            }
            byte[] Data = State.Scratch;
            int Read = FFmpeg.ReadFull(State.Decoder.StandardOutput.BaseStream, Data, Data.Length);
            int Frames = Read / BlockAlign;
            if (Frames == 0)
            {
                return EndDecoder(State);
            }
            long Time = State.NextIndex * 10000000L / Rate;
            long NextTime = (State.NextIndex + Frames) * 10000000L / Rate;
            State.NextIndex += Frames;
            State.GotData = true;
            NewSample = Sample.FromBytes(Data, Frames * BlockAlign, Time, NextTime - Time);
            return HR.S_OK;
        }

        /// <summary>
        /// Starts the ffmpeg process of a stream.
        /// </summary>
        private static HResult StartDecoder(StreamState State, string Arguments)
        {
            try
            {
                State.Decoder = FFmpeg.Start("ffmpeg", Arguments, false);
                State.GotData = false;
                return HR.S_OK;
            }
            catch
            {
                // ffmpeg missing
                return HR.E_FAIL;
            }
        }

        /// <summary>
        /// The stream has run out: marks it ended. A decoder that failed before giving any data
        /// makes the read fail.
        /// </summary>
        private static HResult EndDecoder(StreamState State)
        {
            bool Failed = false;
            if (State.Decoder.WaitForExit(5000))
            {
                Failed = State.Decoder.ExitCode != 0 && !State.GotData;
            }
            FFmpeg.Stop(State.Decoder);
            State.Decoder = null;
            State.Ended = true;
            return Failed ? HR.E_FAIL : HR.S_OK;
        }

        /// <summary>
        /// Ends a stream's decoder so the next read starts afresh at Position.
        /// </summary>
        private static void Restart(StreamState State, long Position)
        {
            FFmpeg.Stop(State.Decoder);
            State.Decoder = null;
            State.Ended = false;
            State.NextTime100ns = Position;
        }

        private void StopDecoders()
        {
            if (gVideo != null)
            {
                FFmpeg.Stop(gVideo.Decoder);
                gVideo.Decoder = null;
            }
            if (gAudio != null)
            {
                FFmpeg.Stop(gAudio.Decoder);
                gAudio.Decoder = null;
            }
        }

        /// <summary>
        /// Turns a Y, U, V frame into Y, V, U (YV12).
        /// </summary>
        private static void SwapPlanes(byte[] Data, int Width, int Height)
        {
            int Luma = Width * Height;
            int Chroma = ((Width + 1) / 2) * ((Height + 1) / 2);
            byte[] U = new byte[Chroma];
            Buffer.BlockCopy(Data, Luma, U, 0, Chroma);
            Buffer.BlockCopy(Data, Luma + Chroma, Data, Luma, Chroma);
            Buffer.BlockCopy(U, 0, Data, Luma + Chroma, Chroma);
        }

        /// <summary>
        /// The stream an index names: the first video (-4) or audio (-3) stream, or a stream's
        /// own index in the file.
        /// </summary>
        private StreamState Find(int Index)
        {
            if (Index == (int)MF_SOURCE_READER.FirstVideoStream || (gVideo != null && Index == gVideo.Info.Index))
            {
                return gVideo;
            }
            if (Index == (int)MF_SOURCE_READER.FirstAudioStream || (gAudio != null && Index == gAudio.Info.Index))
            {
                return gAudio;
            }
            return null;
        }

        private static Attributes Copy(Attributes Source)
        {
            Attributes Target = new Attributes();
            Source.CopyAllItems(Target);
            return Target;
        }
    }
}
