/*
 * Wraps one Media Foundation capture session. The constructor enumerates the video capture
 * devices. OpenReader picks one by name or index, starts Media Foundation, builds a source reader
 * on the device and asks it for a chosen subtype through SetMft. GetBitmap then pulls one frame
 * per call and converts it to a Bitmap with the transform and frame size saved while opening.
 * OpenWriter, Write and CloseWriter drive a sink writer that records into a file, and they work
 * only while a reader is open. Close tears down reader, writer and every counted MFStartup, and
 * Dispose also releases the enumerated devices.
 */
using MediaFoundation;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;
using MediaFoundation.Transform;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BradeRo
{
    /// <summary>
    /// カメライメージを取得する
    /// </summary>
    internal class MF_CameraData : COMBase, IDisposable
    {
        //============================================================================================
        //変数
        //============================================================================================
        //デバイス列挙
        private readonly MF_CameraDevice[] gDevice;

        //基本動作用変数
        private IMFSourceReader gReader;
        /// <summary>
        /// Sink writer for the current recording; null whenever no file is open, which is what
        /// WrEnabled reports, and CloseWriter finalizes it before releasing it.
        /// </summary>
        private IMFSinkWriter gWriter;
        /// <summary>
        /// Native format of the opened device as read by GetReader; OpenReader substitutes it when
        /// the caller asks for enDefault.
        /// </summary>
        private MF_Codec gDeviceOutputCodec = MF_Codec.enDefault;
        /// <summary>
        /// Name of the file being recorded; OpenWriter sets it before the writer exists, and
        /// CloseWriter empties it, so it is empty again after a failed open or a finished
        /// recording.
        /// </summary>
        private string gWrFileName = "";

        //コーデック用変数
        private int gWriterStreamIndex;
        /// <summary>
        /// Transform built by SetMft from the device type to the requested type and handed to
        /// SampleToBitmap on every read; it is released together with the reader in CloseReader.
        /// </summary>
        private IMFTransform gTransform;
        /// <summary>
        /// Width, height and frame rate are written by GetReader from the device's current media
        /// type. CloseReader does not reset them, so after a close they still hold the last opened
        /// device's values; the player sizes the recorder from them.
        /// </summary>
        private int gWidth;
        private int gHeight;
        private double gFrameRate;
        /// <summary>
        /// Timestamp passed to the last successful Write call, in 100 ns units; it is not reset by
        /// CloseWriter, which lets the player resume timing after a pause.
        /// </summary>
        private long gWrLastTime100ns;

        //破棄フラグ
        private bool gDisposed = false;

        //MFStartup の呼び出し回数
        private int gMFStartCount = 0;

        //============================================================================================
        //公開用関数
        //============================================================================================
        /// <summary>
        /// デフォルトコンストラクター
        /// </summary>
        public MF_CameraData()
        {
            // Devices are enumerated once per instance, so a camera attached later needs a new
            // MF_CameraData; GetDevices returns null when enumeration throws, and Release checks
            // for that.
            gDevice = GetDevices();
        }

        /// <summary>
        /// デストラクター
        /// </summary>
        /// <param name="Disposing">破棄</param>
        protected virtual void Dispose(bool Disposing)
        {

            // The flag makes repeated Dispose calls no-ops; COM objects are released only on the
            // explicit Dispose path, never from the finalizer.
            if (!gDisposed)
            {
                if (Disposing)
                {

                    Release();

                }

                gDisposed = true;

            }
        }

        /// <summary>
        /// デストラクター
        /// </summary>
        ~MF_CameraData()
        {

            // Passing false keeps the finalizer thread away from COM objects that may already be
            // gone.
            Dispose(false);

        }

        /// <summary>
        /// デストラクター
        /// </summary>
        public void Dispose()
        {

            Dispose(true);

            // Dispose(true) has already released everything the finalizer would have covered.
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// 解放
        /// </summary>
        private void Release()
        {

            // Each enumerated device wrapper is handed to SafeRelease before the capture session
            // itself is closed.
            if (gDevice != null)
            {

                for (int i = 0; i < gDevice.Length; i++)
                {

                    COMBase.SafeRelease(gDevice[i]);

                }

            }

            // Closing the session after the devices also shuts down Media Foundation, which must
            // happen last.
            Close();

        }

        /// <summary>
        /// 終了
        /// </summary>
        public void Close()
        {

            // The reader and its transform go first, then the writer is finalized so the file is
            // completed; both need Media Foundation still running, so MFShutdown comes after them.
            CloseReader();

            CloseWriter();

            // Close calls MFShutdown once for each MFStartup made in GetReader.
            while (gMFStartCount > 0)
            {
                // For example, two OpenReader calls without a Close in between leave the count at
                // 2 and produce two shutdowns here; the count ends at 0, so a second Close does
                // nothing more.
                MFExtern.MFShutdown();
                gMFStartCount--;
            }

        }

        /// <summary>
        /// 入力デバイスが初期化済みかどらかを判別する
        /// </summary>
        public bool RdEnabled
        {
            get
            {
                // True exactly while a source reader exists; CloseReader and every failure path
                // set gReader back to null.
                if (gReader == null)
                {

                    return false;

                }

                return true;

            }
        }

        /// <summary>
        /// 出力デバイスが初期化済みかどらかを判別する
        /// </summary>
        public bool WrEnabled
        {
            get
            {
                // True exactly while a sink writer exists, i.e. between a successful OpenWriter
                // and CloseWriter.
                if (gWriter == null)
                {

                    return false;

                }

                return true;

            }
        }

        /// <summary>
        /// 横を取得
        /// </summary>
        public int Width
        {
            get
            {
                return gWidth;
            }
        }

        /// <summary>
        /// 縦を取得
        /// </summary>
        public int Height
        {
            get
            {
                return gHeight;
            }
        }

        /// <summary>
        /// フレームレートを取得
        /// </summary>
        public double FrameRate
        {
            get
            {
                return gFrameRate;
            }
        }

        /// <summary>
        /// 書き込み先ファイル名称を取得
        /// </summary>
        public string WrFileName
        {

            get
            {

                // Empty whenever no recording is open, which the player compares against the
                // requested file name to detect a file switch.
                return gWrFileName;

            }
        }

        /// <summary>
        /// 最後に記録した時間を取得（外部処理用）
        /// </summary>
        public long WrLastTime100ns
        {

            get
            {

                // Read by the player when resuming from pause to shift its recording start time.
                return gWrLastTime100ns;

            }
        }
        //============================================================================================

        /// <summary>
        /// 取得画像
        /// </summary>
        /// <param name="CrtTime100ns">画像のタイムスタンプ（100ns)</param>
        /// <param name="Sample">画像</param>
        /// <param name="MediaBuffer">保持オブジェクト</param>
        /// <param name="Bitmap32">画像</param>
        /// <returns>読み込み状態</returns>
        public MF_ReadStatus GetBitmap(out long CrtTime100ns, out IMFSample Sample, out IMFMediaBuffer MediaBuffer, out Bitmap Bitmap32)
        {

            // Any failure yields enError with every out value null and closes the whole session,
            // writer included, so the caller must open the device again. On success the caller
            // owns Sample and MediaBuffer and has to release them.
            try
            {
                //IMFSampleVideoProcessor.ConvertVideoSamples  すると遅くなる

                if (gReader == null)
                {

                    CrtTime100ns = 0;
                    Sample = null;
                    MediaBuffer = null;
                    Bitmap32 = null;

                    // Even without a reader, Close still finalizes a writer and balances
                    // outstanding MFStartup calls.
                    Close();

                    return MF_ReadStatus.enError;

                }

                MF_SOURCE_READER_FLAG flags;

                int streamIndex;

                // The reader was created without a callback attribute, so ReadSample runs
                // synchronously and waits for the next frame of the first video stream; the
                // timestamp arrives in 100 ns units.
                MFError.ThrowExceptionForHR(gReader.ReadSample((int)MF_SOURCE_READER.FirstVideoStream, MF_SOURCE_READER_CONTROL_FLAG.None, out streamIndex, out flags, out CrtTime100ns, out Sample));

                // Conversion relies on the transform and size stored while opening, so they must
                // match the subtype SetMft set on the reader; the read status comes from
                // SampleToBitmap.
                return MF_VideoReader.SampleToBitmap(Sample, gTransform, gWidth, gHeight, out MediaBuffer, out Bitmap32);
            }
            catch
            {

                CrtTime100ns = 0;
                Sample = null;
                MediaBuffer = null;
                Bitmap32 = null;

                // Closing here also finalizes an open recording, so a read failure ends the file
                // as well.
                Close();

                return MF_ReadStatus.enError;
            }

        }
        //============================================================================================
        //基本動作用の制御関数
        //============================================================================================
        /// <summary>
        /// 入力デバイスを開く
        /// </summary>
        /// <param name="DeviceName">開くデバイス名</param>
        /// <param name="DeviceMediaType">メディアタイプ</param>
        /// <param name="DeviceOutputCodec">ビデオデバイスの変換形式</param>
        /// <returns>成功・失敗</returns>
        public bool OpenReader(string DeviceName, out IMFMediaType DeviceMediaType, ref MF_Codec DeviceOutputCodec)
        {

            // Linear search by friendly name: with duplicate names the first device in enumeration
            // order wins, and each comparison may query the device's activator once for its name.
            for (int i = 0; i < gDevice.Length; i++)
            {

                if (gDevice[i].Name == DeviceName)
                {

                    return OpenReader(i, out DeviceMediaType, ref DeviceOutputCodec);
                }
            }

            // No matching name leaves Media Foundation untouched and reports failure with a null
            // media type.
            DeviceMediaType = null;

            return false;
        }

        /// <summary>
        /// 入力デバイスを開く
        /// </summary>
        /// <param name="DeviceIndex">開くデバイスのインデックス</param>
        /// <param name="DeviceMediaType">メディアタイプ</param>
        /// <param name="DeviceOutputCodec">ビデオデバイスの変換形式</param>
        /// <returns>成功・失敗</returns>
        /// <remarks>基本動作用の制御関数</remarks>
        public bool OpenReader(int DeviceIndex, out IMFMediaType DeviceMediaType, ref MF_Codec DeviceOutputCodec)
        {

            DeviceMediaType = null;

            try
            {
                // Rejecting the index before GetReader keeps MFStartup from running for a device
                // that does not exist.
                if (DeviceIndex < 0 || DeviceIndex >= gDevice.Length)
                {

                    return false;
                }

                // GetReader writes gWidth, gHeight, gFrameRate, gDeviceOutputCodec and gReader
                // directly, so these fields change even when it later fails.
                var hrCamera = GetReader(gDevice[DeviceIndex].Activator, out DeviceMediaType, out gDeviceOutputCodec, out gReader);

                if (hrCamera != HResult.S_OK)
                {

                    // GetReader has already undone its own MFStartup on failure; this only makes
                    // sure no reader or transform is left behind.
                    CloseReader();

                    return false;
                }

                // The ref parameter lets the caller learn the format in use: enDefault comes back
                // as the device's native codec, while any other value is passed on unchanged and
                // requested from the reader.
                if (DeviceOutputCodec == MF_Codec.enDefault)
                {

                    DeviceOutputCodec = gDeviceOutputCodec;

                }

                // SetMft reconfigures the reader to the chosen subtype and creates gTransform; on
                // its own failure paths it already calls Close, which includes MFShutdown.
                var hr = SetMft(DeviceOutputCodec, DeviceMediaType);

                if (hr != HResult.S_OK)
                {

                    CloseReader();

                    return false;

                }


                return true;

            }
            catch
            {
                // The media type is released here because the caller never receives it on failure;
                // at most one MFStartup is undone, matching the single increment per GetReader
                // call.
                COMBase.SafeRelease(DeviceMediaType);

                DeviceMediaType = null;

                CloseReader();

                if (gMFStartCount > 0)
                {
                    MFExtern.MFShutdown();
                    gMFStartCount--;
                }

                return false;

            }
        }

        /// <summary>
        /// 入力デバイスを閉じる
        /// </summary>
        /// <remarks>基本動作用の制御関数</remarks>
        public void CloseReader()
        {

            // Reader and transform are released together because the transform only fits that
            // reader's output; nulling both makes repeat calls harmless and RdEnabled false.
            COMBase.SafeRelease(gReader);

            COMBase.SafeRelease(gTransform);

            gReader = null;

            gTransform = null;

        }

        /// <summary>
        /// 入力デバイスを開く
        /// </summary>
        /// <param name="Activate">開くデバイス</param>
        /// <param name="DeviceMediaType">メディアタイプ</param>
        /// <param name="DeviceCodec">コーデック</param>
        /// <param name="DeviceReader">ソースリーダー</param>
        /// <returns>成功・失敗</returns>
        private HResult GetReader(IMFActivate Activate, out IMFMediaType DeviceMediaType, out MF_Codec DeviceCodec, out IMFSourceReader DeviceReader)
        {

            // Source, presentation descriptor, stream descriptor and type handler are needed only
            // to read the current format; the finally block releases them on both paths, and only
            // the media type and reader leave the method.
            IMFMediaSource source = null; IMFPresentationDescriptor sourcePD = null;

            IMFStreamDescriptor streamD = null; IMFMediaTypeHandler mediaTH = null;

            DeviceMediaType = null;

            DeviceCodec = MF_Codec.enDefault;

            // OpenReader passes gReader as DeviceReader by reference, so this assignment and the
            // ones in the catch block write straight into gReader.
            DeviceReader = null;

            bool started = false;

            try
            {

                // A null activator fails before MFStartup, so the startup count stays unchanged.
                if (Activate == null)
                {

                    CloseReader();

                    return HResult.E_FAIL;

                }

                object obj;

                // Every successful open starts Media Foundation once and counts it in
                // gMFStartCount; the started flag lets the catch block shut down only a startup
                // made by this call.
                MFError.ThrowExceptionForHR(MFExtern.MFStartup(0x10070, MFStartup.Full));

                started = true;

                gMFStartCount++;

                // Activating the device creates its media source, which the source reader is built
                // on.
                MFError.ThrowExceptionForHR(Activate.ActivateObject(typeof(IMFMediaSource).GUID, out obj)); source = (IMFMediaSource)obj;

                MFError.ThrowExceptionForHR(source.CreatePresentationDescriptor(out sourcePD));

                bool selected;

                // Only the first stream descriptor is inspected, and its selection flag is not
                // used.
                MFError.ThrowExceptionForHR(sourcePD.GetStreamDescriptorByIndex(0, out selected, out streamD)); // stream index

                MFError.ThrowExceptionForHR(streamD.GetMediaTypeHandler(out mediaTH));

                // The device's current media type describes the format it already delivers; its
                // subtype, size and frame rate are read from it next into the shared fields.
                MFError.ThrowExceptionForHR(mediaTH.GetCurrentMediaType(out DeviceMediaType));

                //クラス基底関数
                MFError.ThrowExceptionForHR(MF_VideoReader.GetMediaFormat(DeviceMediaType, out DeviceCodec, out gWidth, out gHeight, out gFrameRate, out double ParNumerator, out double ParDenominator, out int linterlaceMode, out int roitinv, out int vidHardware));

                // No attributes are given, so the reader works in synchronous mode, which
                // GetBitmap depends on.
                MFError.ThrowExceptionForHR(MFExtern.MFCreateSourceReaderFromMediaSource(source, null, out DeviceReader));

                return HResult.S_OK;

            }
            catch
            {

                // Partly created outputs are released and nulled so the caller never receives a
                // half-built reader.
                COMBase.SafeRelease(DeviceMediaType);

                COMBase.SafeRelease(DeviceReader);

                DeviceMediaType = null;

                DeviceReader = null;

                CloseReader();

                if (started)
                {
                    MFExtern.MFShutdown();
                    gMFStartCount--;
                }

                return HResult.E_FAIL;

            }
            finally
            {

                // These intermediate objects are released whether the method succeeded or threw.
                COMBase.SafeRelease(source);
                COMBase.SafeRelease(sourcePD);
                COMBase.SafeRelease(streamD);
                COMBase.SafeRelease(mediaTH);

            }
        }

        //============================================================================================
        //レコーダー制御
        //============================================================================================
        /// <summary>
        /// レコーダーを開く
        /// </summary>
        /// <param name="_WrFileName">ファイル名称</param>
        /// <param name="_WrInputCodec">入力コーデック</param>
        /// <param name="_WrOutputCodec">ファイルの形式</param>
        /// <param name="_WrFrameRate">フレームレート</param>
        /// <param name="_WrWidth">横幅</param>
        /// <param name="_WrHeight">高さ</param>
        public bool OpenWriter(string _WrFileName, MF_Codec _WrInputCodec, MF_Codec _WrOutputCodec, double _WrFrameRate, int _WrWidth, int _WrHeight)
        {

            // Recording requires an open reader; without one nothing is opened and the file name
            // stays unchanged.
            if (gReader == null)
            {

                return false;

            }

            //ファイル名を記録
            gWrFileName = _WrFileName;

            //コーデック変換準備
            HResult hr = MF_VideoWriter.GetWriter(_WrFileName,
                                                  _WrWidth, _WrHeight,
                                                  (int)(_WrFrameRate * 1000), 1000,
                                                  _WrInputCodec, _WrOutputCodec,
                                                  out gWriterStreamIndex, out gWriter);

            // The frame rate went to GetWriter as a ratio of rate times 1000, truncated, over
            // 1000: 29.97 becomes 29970/1000. On failure CloseWriter clears the file name set
            // above.
            if (hr != HResult.S_OK)
            {

                CloseWriter();

                return false;

            }

            return true;

        }

        /// <summary>
        /// レコーダーを閉じる
        /// </summary>
        public void CloseWriter()
        {

            // Finalize_ completes the file; it must run before the release, and it is skipped when
            // no writer exists.
            if (gWriter != null)
            {
                gWriter.Finalize_();
            }

            COMBase.SafeRelease(gWriter);

            gWriter = null;

            //ファイル名を初期化
            gWrFileName = "";

        }

        /// <summary>
        /// 画像を書き込む
        /// </summary>
        /// <param name="Sample">画像</param>
        /// <param name="TimeStamp100ns">書き込みタイムスタンプ</param>
        /// <returns>成功・失敗</returns>
        public bool Write(IMFSample Sample, long TimeStamp100ns)
        {

            // The sample is written as it comes, with its own time stamp; TimeStamp100ns is only
            // remembered, and the caller keeps ownership of the sample.
            if (Sample == null || gWriter == null)
            {
                return false;

            }

            HResult hr;

            // The stream index is the one GetWriter returned for the video stream.
            hr = gWriter.WriteSample(gWriterStreamIndex, Sample);

            if (hr != HResult.S_OK)
            {

                return false;

            }

            //最後に記録した時間を記録
            gWrLastTime100ns = TimeStamp100ns;

            return true;

        }

        /// <summary>
        /// 画像を書き込む
        /// </summary>
        /// <param name="Bitmap32">画像</param>
        /// <param name="TimeStamp100ns">書き込みタイムスタンプ</param>
        /// <param name="Duration100ns">継続時間</param>
        /// <returns>成功・失敗</returns>
        /// <remarks>CloseWriter()(Finalize_)するまで、ファイルに保存されない。</remarks>
        public bool Write(Bitmap Bitmap32, long TimeStamp100ns, long Duration100ns)
        {

            // A missing bitmap or a closed writer fails without touching the writer.
            if (Bitmap32 == null || gWriter == null)
            {
                return false;

            }

            HResult hr;

            IMFSample sample;

            // GetSample builds a new sample carrying the bitmap, its time stamp and its duration,
            // all in 100 ns units.
            if (!MF_VideoWriter.GetSample(Bitmap32, TimeStamp100ns, Duration100ns, out sample))
            {
                return false;
            }

            hr = gWriter.WriteSample(gWriterStreamIndex, sample);

            // The sample belongs to this method, so it is released before the result is checked,
            // on success and failure alike.
            COMBase.SafeRelease(sample);

            if (hr != HResult.S_OK)
            {

                return false;

            }

            //最後に記録した時間を記録
            gWrLastTime100ns = TimeStamp100ns;

            return true;

        }

        //============================================================================================
        //コーデック変換準備
        //============================================================================================
        /// <summary>
        /// 変換オブジェクトを作成
        /// </summary>
        /// <param name="DeviceOutputCodec">変換先の指定コーデックを引き渡す</param>
        /// <param name="DeviceMediaType">入力コーデックの引き渡し</param>
        /// <returns>成功・失敗</returns>
        private HResult SetMft(MF_Codec DeviceOutputCodec, IMFMediaType DeviceMediaType)
        {

            // Any failure, including a missing media type or reader, runs Close, which also shuts
            // down Media Foundation, so the session has to be opened again.
            try
            {

                //デバイスのメディアタイプ取得
                if (DeviceMediaType == null || gReader == null)
                {

                    Close();

                    return HResult.E_FAIL;
                }

                IMFMediaType MediaType;

                MFError.ThrowExceptionForHR(MFExtern.MFCreateMediaType(out MediaType));

                // Copying all attributes keeps the device's frame size, frame rate and other
                // settings, so only the subtype changes.
                MFError.ThrowExceptionForHR(DeviceMediaType.CopyAllItems(MediaType));

                HResult hr = MediaType.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video);

                MFError.ThrowExceptionForHR(hr);

                Guid codec;

                // Maps the codec enum to the subtype GUID that the reader is asked to deliver.
                MF_CodecItems.GetMediaType(DeviceOutputCodec, out codec);

                MFError.ThrowExceptionForHR(hr);

                MFError.ThrowExceptionForHR(MediaType.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, codec));

                HResult hr2;

                // The modified type is set on the first video stream, the same stream GetBitmap
                // reads.
                hr2 = gReader.SetCurrentMediaType((int)MF_SOURCE_READER.FirstVideoStream, null, MediaType);

                MFError.ThrowExceptionForHR(hr2);

                //指定ビデオ形式へのトランスフォームを取得 ReadSampleと併せて使用される

                hr2 = MF_VideoReader.SetMft(DeviceMediaType, MediaType, out gTransform);

                MFError.ThrowExceptionForHR(hr2);

                return HResult.S_OK;

            }
            catch
            {

                Close();

                return HResult.E_FAIL;
            }
        }

        //============================================================================================
        //デバイス名称取得
        //============================================================================================
        /// <summary>
        /// カメラデバイス名を取得
        /// </summary>
        /// <returns>カメラデバイス</returns>
        public static MF_CameraDevice[] GetDevices()
        {

            // The video capture category limits the enumeration to camera sources.
            return GetDevicesOfVideoCapture(CLSID.MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE_VIDCAP_GUID);

        }

        /// <summary>
        /// フィルタカテゴリを指定して、ビデオ デバイスのメタデータの取得をします。
        /// </summary>
        /// <param name="FilterCategory">フィルタカテゴリ</param>
        /// <returns>ビデオ デバイスのメタデータ（名前・静的 URL シンボリック リンク）</returns>
        /// <remarks>指定できる FilterCategory は以下の URL で記述されてます。</remarks>
        /// <see cref="https://learn.microsoft.com/en-us/windows/win32/medfound/guid-attributes-for-dshow-filters"/>
        /// <see cref="https://stackoverflow.com/questions/28171669/get-a-friendlyname-symbolic-name-of-all-connected-cameras-using-mediafoundation"/>
        public static MF_CameraDevice[] GetDevicesOfVideoCapture(Guid FilterCategory)
        {

            MF_CameraDevice[] result;

            IMFActivate[] devices = null; IMFAttributes attributes = null;

            try
            {

                // The attribute store is created with room for the single source type attribute.
                MFError.ThrowExceptionForHR(MFExtern.MFCreateAttributes(out attributes, 1));

                MFError.ThrowExceptionForHR(attributes.SetGUID(MFAttributesClsid.MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE, FilterCategory));

                int deviceCount;

                // Media Foundation allocates the activator array and reports how many devices it
                // holds.
                MFError.ThrowExceptionForHR(MFExtern.MFEnumDeviceSources(attributes, out devices, out deviceCount));

                // No devices gives an empty array, not null; null is returned only when
                // enumeration throws.
                result = new MF_CameraDevice[deviceCount];

                for (int i = 0; i < deviceCount; i++)
                {

                    // Each wrapper takes over one activator and releases it on Dispose.
                    result[i] = new MF_CameraDevice(devices[i]);

                }

                return result;
            }
            catch
            {

                // On failure every activator obtained so far is released and null is returned, so
                // callers have to handle a null array.
                if (devices != null)
                {

                    for (int i = 0; i < devices.Length; i++)
                    {

                        COMBase.SafeRelease(devices[i]);

                    }
                }

                return null;
            }
            finally
            {

                if (attributes != null)
                {

                    // The attribute store is needed only for the enumeration call and is released
                    // on every path.
                    Marshal.ReleaseComObject(attributes);

                }
            }
        }
    }
}
