/*
 * Runs a camera on a worker thread that a small state machine drives. Control methods put the
 * target PlayState in gStateRequest, wake the worker through the CountdownEvent with Signal, and
 * poll in WaiteState until gState reaches the target, the worker reports an error or the timeout
 * passes. The worker owns the MF_CameraData instance: it opens the device, waits for a first valid
 * frame, then during play reads frames, applies the configured conversions, raises
 * NotifyCameraPlayer for each one and, once Record has set a file name, writes throttled frames to
 * a file. Errors go out through ErrorCameraPlayer, after which the player resets and stays in
 * enError.
 */
using MediaFoundation;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;
using MediaFoundation.Transform;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;

using System.Drawing;
using System.Diagnostics;
using System.Threading;

namespace BradeRo
{
    /// <summary>
    /// カメラを再生するクラス
    /// </summary>
    public class MF_CameraPlayer : COMBase, IDisposable
    {

        //============================================================================================
        //アクセッサー
        //============================================================================================
        private MF_Codec gDeviceOutputCodec = MF_Codec.enDefault;

        /// <summary>
        /// カメラデバイス名称を設定 Openの前に設定しないと効かない
        /// </summary>
        private string gDeviceName = "";

        /// <summary>
        /// カメラデバイスインデックスを設定 Openの前に設定しないと効かない
        /// </summary>
        private int gDeviceIndex = -1;

        /// <summary>
        /// Bitmap変換を設定
        /// </summary>
        private List<VideoConvertType> gConvertType = new List<VideoConvertType>();

        /// <summary>
        /// 録画ファイル名を設定
        /// </summary>
        private string gFileName = "";

        /// <summary>
        /// 録画ファイル形式を設定
        /// </summary>
        private MF_Codec gFileCodec = MF_Codec.enWMV3;

        //============================================================================================
        //列挙型
        //============================================================================================

        /// <summary>
        /// MF_CameraPlayer種類
        /// </summary>
        public enum PlayState
        {
            /// <summary>
            /// 無し
            /// </summary>
            enNon,

            /// <summary>
            /// デバイスを開く(内部使用）
            /// </summary>
            enOpen,

            /// <summary>
            /// デバイスを閉じる(内部使用）
            /// </summary>
            enClose,

            /// <summary>
            /// 待機中(内部使用）
            /// </summary>
            enStandby,

            /// <summary>
            /// 再生中(内部使用）
            /// </summary>
            enPlay,

            /// <summary>
            /// ポーズ中(内部使用）
            /// </summary>
            enPause,

            /// <summary>
            /// 停止中(内部使用）
            /// </summary>
            enStop,

            /// <summary>
            /// 破棄(内部使用）
            /// </summary>
            enDispose,

            /// <summary>
            /// エラー(内部使用）
            /// </summary>
            enError,
        }

        /// <summary>
        /// ビデオレコーダー種類
        /// </summary>
        public enum WriterState
        {
            /// <summary>
            /// 無し
            /// </summary>
            enNon,

            /// <summary>
            /// ファイル記録開始
            /// </summary>
            enOpen,

            /// <summary>
            /// ファイル記録終了
            /// </summary>
            enClose,

            /// <summary>
            /// 記録中
            /// </summary>
            enWrite,
        }

        //============================================================================================
        //変数
        //============================================================================================
        /// <summary>
        /// メイン画像
        /// </summary>
        private MF_CameraData gData;

        /// <summary>
        /// 再生状態
        /// </summary>
        private PlayState gState;

        /// <summary>
        /// リクエスト状態
        /// </summary>
        private PlayState gStateRequest;

        /// <summary>
        /// カメラ元画像
        /// </summary>
        private Bitmap gSrcBitmap;

        /// <summary>
        /// 古い画像の保存
        /// </summary>
        private long gOldTime100ns = 0;
        /// <summary>
        /// Last delivered frame; Open returns a copy of it and SendImage() raises it again. The
        /// worker writes it and other threads read it.
        /// </summary>
        private Bitmap gOldBitmap;

        /// <summary>
        /// 再生開始時刻
        /// </summary>
        private long gPlayStartTime = 0;

        /// <summary>
        /// ビデオレコーダー種類
        /// </summary>
        private WriterState gFileState = WriterState.enNon;

        /// <summary>
        /// 同期オブジェクト
        /// </summary>
        private CountdownEvent gCondition = new CountdownEvent(1);

        /// <summary>
        /// 再生
        /// </summary>
        private bool gThreadEnabled = false;

        /// <summary>
        /// 次の書き込み時刻（100ns)
        /// </summary>
        private long gNextWrTime100ns = 0;

        /// <summary>
        /// 1フレームの時間（100ns)
        /// </summary>
        private long gWrInterval100ns = 0;

        /// <summary>
        /// 破棄フラグ
        /// </summary>
        private bool gDisposed = false;

        //============================================================================================
        //イベントハンドラー
        //============================================================================================

        /// <summary>
        /// 画像受信通知
        /// </summary>
        public event EventHandler NotifyCameraPlayer;

        /// <summary>
        /// エラー通知
        /// </summary>
        public event EventHandler ErrorCameraPlayer;

        //============================================================================================
        //公開用関数
        //============================================================================================
        /// <summary>
        /// デフォルトコンストラクター
        /// </summary>
        public MF_CameraPlayer()
        {

        }

        /// <summary>
        /// デストラクター
        /// </summary>
        /// <param name="Disposing">破棄</param>
        protected virtual void Dispose(bool Disposing)
        {

            // Only the first explicit Dispose stops the worker; the finalizer path does nothing.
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
        ~MF_CameraPlayer()
        {

            // Passing false means the finalizer never signals or waits for the worker thread.
            Dispose(false);

        }

        /// <summary>
        /// デストラクター
        /// </summary>
        public void Dispose()
        {

            Dispose(true);

            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// 解放
        /// </summary>
        private void Release()
        {

            // Releasing the player means stopping its worker thread.
            DisposeThread();

        }

        /// <summary>
        /// スレッドを破棄
        /// </summary>
        private void DisposeThread()
        {

            // While gData is null no device is open, so there is nothing to stop.
            if (gData == null)
            {

                return;

            }

            // The worker applies enDispose when it wakes or finishes its current frame, then
            // disposes the device, sets enNon and ends.
            gStateRequest = PlayState.enDispose;

            Signal();

            // If the worker does not reach enNon in time or fails, the device and the event are
            // left alone because the worker may still use them.
            if (!WaiteState(PlayState.enNon))
            {

                return;

            }

            // The worker normally has already disposed and nulled gData, so this only covers the
            // case where it has not.
            gData?.Dispose();

            gCondition.Dispose();

        }

        /// <summary>
        /// クラスを初期化
        /// </summary>
        private void Clear()
        {

            // Any running worker is stopped before the fields are reset. The conversion list is
            // not reset, so conversion settings survive a new Open.
            Close();

            gData?.Dispose();

            gData = null;

            gState = PlayState.enNon;

            gStateRequest = PlayState.enNon;

            gSrcBitmap = null;

            gOldTime100ns = 0;

            gOldBitmap = null;

            gDeviceOutputCodec = MF_Codec.enDefault;

            gDeviceName = "";

            gDeviceIndex = -1;

            gPlayStartTime = 0;

            gFileName = "";

            gFileCodec = MF_Codec.enWMV3;

            gFileState = WriterState.enNon;

            // A fresh event with count 1 makes the next worker's first Wait block until a Signal
            // arrives.
            gCondition.Dispose();

            gCondition = new CountdownEvent(1);

            // Open sets this back to true after Clear, just before starting the new worker.
            gThreadEnabled = false;

            gNextWrTime100ns = 0;

            gWrInterval100ns = 0;

        }
        //============================================================================================

        /// <summary>
        /// ビデオを開く
        /// </summary>
        /// <param name="DeviceName">デバイス名</param>
        /// <param name="DeviceOutputCodec">ビデオデバイスの変換形式</param>
        /// <param name="Bitmap32">画像</param>
        /// <returns>成功・失敗</returns>
        public bool Open(string DeviceName, MF_Codec DeviceOutputCodec, out Bitmap Bitmap32)
        {

            //基本情報の初期化
            Clear();

            // Clear has set the index to -1, so the worker opens by name, which it checks first
            // anyway.
            gDeviceName = DeviceName;

            gDeviceOutputCodec = DeviceOutputCodec;

            // The state is set before the thread starts so that the worker's first loop iteration
            // opens the device.
            gState = PlayState.enOpen;

            gThreadEnabled = true;

            //処理を行うスレッド
            Thread imageThread = new Thread(Camera);

            // A new Thread is a foreground thread by default, so a running worker keeps the
            // process alive until the player is closed or disposed.
            imageThread.Start();

            // The worker reaches enStandby only after the device delivered a valid frame; a
            // timeout or error returns no image.
            if (!WaiteState(PlayState.enStandby))
            {

                Bitmap32 = null;

                return false;

            }

            // The caller gets its own copy, separate from the bitmap the worker keeps.
            Bitmap32 = (Bitmap)gOldBitmap.Clone();

            return true;

        }

        /// <summary>
        /// ビデオを開く
        /// </summary>
        /// <param name="DeviceIndex">デバイス列挙</param>
        /// <param name="DeviceOutputCodec">ビデオデバイスの変換形式</param>
        /// <param name="Bitmap32">画像</param>
        /// <returns>成功・失敗</returns>
        public bool Open(int DeviceIndex, MF_Codec DeviceOutputCodec, out Bitmap Bitmap32)
        {

            //基本情報の初期化
            Clear();

            // Clear has emptied the device name, so the worker opens by index; an index of -1
            // makes the worker report an open failure.
            gDeviceIndex = DeviceIndex;

            gDeviceOutputCodec = DeviceOutputCodec;

            gState = PlayState.enOpen;

            gThreadEnabled = true;

            //処理を行うスレッド
            Thread imageThread = new Thread(Camera);

            imageThread.Start();

            if (!WaiteState(PlayState.enStandby))
            {

                Bitmap32 = null;

                return false;

            }

            Bitmap32 = (Bitmap)gOldBitmap.Clone();

            return true;

        }

        /// <summary>
        /// ビデオを閉じる
        /// </summary>
        public void Close()
        {

            //基本情報の初期化
            if (gData == null)
            {

                return;

            }

            // The worker handles enClose on its next pass: at once when it is blocked in a wait
            // state, or after the current frame during play. The wait result is ignored.
            gStateRequest = PlayState.enClose;

            Signal();

            WaiteState(PlayState.enNon);

        }

        /// <summary>
        /// 元画像を取得
        /// </summary>
        public Bitmap SrcBitmap
        {
            // Raw frame from the most recent read, before conversion; the worker replaces it on
            // every read.
            get { return gSrcBitmap; }
        }

        //アクセサー-------------------------------------

        /// <summary>
        /// Bitmap変換を取得
        /// </summary>
        /// <returns>Bitmap変換</returns>
        public List<VideoConvertType> GetConvertType()
        {

            // Returns a copy, so callers cannot change the list the worker uses.
            return new List<VideoConvertType>(gConvertType);

        }

        /// <summary>
        /// Bitmap変換を設定
        /// </summary>
        /// <param name="ConvertType">Bitmap変換</param>
        public void SetConvertType(List<VideoConvertType> ConvertType)
        {
            // Null or empty turns conversion off by emptying the current list.
            if (ConvertType == null || ConvertType.Count == 0)
            {

                gConvertType.Clear();

                return;

            }

            // Copying isolates the worker from later changes to the caller's list.
            gConvertType = new List<VideoConvertType>(ConvertType);

        }
        //--------------------------------------アクセサー

        /// <summary>
        /// 再生
        /// </summary>
        /// <returns>成功・失敗</returns>
        public bool Play()
        {

            //基本情報の初期化
            if (gData == null)
            {

                return false;

            }

            //処理を行うスレッド
            gStateRequest = PlayState.enPlay;

            // If the worker is waiting, this wakes it so it can apply the request.
            Signal();

            // The requested state is passed directly, because the thread sets gStateRequest back
            // to enNon once it applies the request.
            if (!WaiteState(PlayState.enPlay))
            {

                return false;

            }

            return true;
        }

        /// <summary>
        /// 一時停止
        /// </summary>
        /// <returns>成功・失敗</returns>
        public bool Pause()
        {

            //基本情報の初期化
            if (gData == null)
            {

                return false;

            }

            //処理を行うスレッド
            gStateRequest = PlayState.enPause;

            Signal();

            // Succeeds once the worker, after finishing its current frame, switches to enPause.
            if (!WaiteState(PlayState.enPause))
            {

                return false;

            }

            return true;

        }

        /// <summary>
        /// 停止
        /// </summary>
        /// <returns>成功・失敗</returns>
        public bool Stop()
        {

            //基本情報の初期化
            if (gData == null)
            {

                return false;

            }

            //処理を行うスレッド
            gStateRequest = PlayState.enStop;

            Signal();

            // Entering enStop also closes any recording on the worker's next pass.
            if (!WaiteState(PlayState.enStop))
            {

                return false;

            }

            return true;

        }

        /// <summary>
        /// 録画
        /// </summary>
        /// <param name="FileName">録画ファイル名</param>
        /// <param name="FileCodec">録画ファイル形式</param>
        public void Record(string FileName, MF_Codec FileCodec)
        {

            //基本情報の初期化
            if (gData == null)
            {

                // Only the file name and codec change; no state is requested. In play the next
                // frame opens, switches or keeps the file; an empty name closes it. In standby the
                // wake-up just loops back to waiting.
                return;

            }

            //処理を行うスレッド
            gFileName = FileName;

            gFileCodec = FileCodec;

            Signal();

        }

        /// <summary>
        /// シグナル送信（スレッド動作主体)
        /// </summary>
        public void Signal()
        {

            //基本情報の初期化
            if (gData == null)
            {

                return;

            }

            // The event is set only while the worker can be blocked in Wait; the count starts at
            // 1, so one Signal releases it. In play nothing is signalled, because the worker
            // checks requests after every frame.
            switch (gState)
            {

                case PlayState.enStandby:
                case PlayState.enStop:

                    if (!gCondition.IsSet) gCondition.Signal();

                    break;

                case PlayState.enPause:

                    if (!gCondition.IsSet) gCondition.Signal();

                    break;

                case PlayState.enNon:

                    if (!gCondition.IsSet) gCondition.Signal();

                    break;

                default:

                    break;

            }

        }

        //============================================================================================
        //内部処理用関数
        //============================================================================================

        /// <summary>
        /// 状態遷移が終わるまで待つ
        /// </summary>
        private bool WaiteState(PlayState State)
        {

            // Polls gState without sleeping until it equals the target; gives up after
            // MF_VideoPlayerConst.TimeOut milliseconds or as soon as the worker reports enError.
            Stopwatch sw = new Stopwatch();

            sw.Start();

            while (gState != State)
            {

                if (sw.ElapsedMilliseconds > MF_VideoPlayerConst.TimeOut)
                {

                    sw.Stop();

                    return false;
                }

                if (gState == PlayState.enError)
                {

                    sw.Stop();

                    return false;
                }

            }
            sw.Stop();

            return true;

        }

        /// <summary>
        /// カメラデバイスを開く
        /// </summary>
        private void Camera()
        {

            // Worker thread body: it loops on gState until a close, dispose or error returns, each
            // pass handling exactly one state.
            IMFSample sample = null;

            IMFMediaBuffer buffer = null;

            Bitmap convertBmp;

            MF_ReadStatus statusRead;

            long getTime100ns;

            try
            {

                while (gThreadEnabled)
                {

                    switch (gState)
                    {

                        case PlayState.enOpen:

                            // A new MF_CameraData enumerates the devices again each time the
                            // worker opens one.
                            gData?.Dispose();

                            gData = new MF_CameraData();

                            IMFMediaType mediaTypeCamera;

                            // A device name takes precedence over an index; with neither set,
                            // opening fails.
                            if (gDeviceName != "")
                            {
                                if (!gData.OpenReader(gDeviceName, out mediaTypeCamera, ref gDeviceOutputCodec))
                                {
                                    SendError("Open failed in OpenReader (CameraPlayer)");

                                    // SendError has set enError, so returning ends the worker and
                                    // waiting callers see the failure.
                                    return;
                                }
                            }
                            else if (gDeviceIndex != -1)
                            {
                                if (!gData.OpenReader(gDeviceIndex, out mediaTypeCamera, ref gDeviceOutputCodec))
                                {
                                    SendError("Open failed in OpenReader (CameraPlayer)");

                                    return;
                                }
                            }
                            else
                            {
                                SendError("Open failed (CameraPlayer)");

                                return;

                            }

                            //カメラから有効な画像が来るまで待つ
                            do
                            {
                                // Frames are read and dropped until one returns enOk; sample and
                                // buffer are released at once because only the bitmap is kept.
                                statusRead = gData.GetBitmap(out getTime100ns, out sample, out buffer, out gSrcBitmap);

                                COMBase.SafeRelease(sample); COMBase.SafeRelease(buffer);

                                if (statusRead == MF_ReadStatus.enError)
                                {

                                    SendError("Read failed in GetBitmap (CameraPlayer)");

                                    return;
                                }

                            } while (statusRead != MF_ReadStatus.enOk);

                            // The first frame is stored unconverted with time 0; this is the image
                            // Open hands back.
                            convertBmp = (Bitmap)gSrcBitmap.Clone();

                            gOldTime100ns = 0;

                            gOldBitmap = convertBmp;

                            //動作準備完了
                            gState = PlayState.enStandby;

                            break;

                        case PlayState.enClose:

                            gData?.Dispose();

                            gData = null;

                            gState = PlayState.enNon;

                            return;

                        case PlayState.enStandby:
                        case PlayState.enStop:

                            // Every pass through standby or stop closes any open writer, so
                            // stopping always ends a recording.
                            FileWrite(WriterState.enClose, null);


                            // Blocks until Signal; Reset restores the count of 1 for the next
                            // wait.
                            gCondition.Wait();

                            gCondition.Reset();

                            //リクエストが来た場合は変更する。
                            if (gStateRequest != PlayState.enNon && gStateRequest != gState)
                            {

                                // A request equal to the current state is left pending, not
                                // applied.
                                gState = gStateRequest;

                                gStateRequest = PlayState.enNon;
                            }

                            break;

                        case PlayState.enPlay:

                            // A missing device during play is reported as an error and ends the
                            // worker.
                            if (gData == null)
                            {

                                SendError("Player not ready (CameraPlayer)");

                                return;

                            }

                            //ファイル名称が設定されていれば、書き込む
                            if (gFileName != "")
                            {
                                // Four cases: a different name while writing finalizes the old
                                // file and opens the new one, so a second Record call switches
                                // files at the next frame. A closed state or no writer opens the
                                // file, a matching name keeps writing, and no name closes an open
                                // writer.
                                if (gData.WrEnabled)
                                {
                                    if (gFileState == WriterState.enWrite && gData.WrFileName != gFileName)
                                    {
                                        FileWrite(WriterState.enClose, null);

                                        if (!FileWrite(WriterState.enOpen, null))
                                        {
                                            SendError("Open failed in FileWrite (CameraPlayer)");

                                            return;
                                        }
                                    }
                                    else if (gFileState == WriterState.enClose)
                                    {
                                        if (!FileWrite(WriterState.enOpen, null))
                                        {
                                            SendError("Open failed in FileWrite (CameraPlayer)");

                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!FileWrite(WriterState.enOpen, null))
                                    {
                                        SendError("Open failed in FileWrite (CameraPlayer)");

                                        return;
                                    }
                                }
                            }
                            else
                            {
                                if (gData.WrEnabled)
                                {
                                    FileWrite(WriterState.enClose, null);

                                }
                            }

                            //画像を取得する
                            statusRead = gData.GetBitmap(out getTime100ns, out sample, out buffer, out gSrcBitmap);

                            // The configured conversions run on the raw frame before the read
                            // status is examined; a failed conversion ends the worker with an
                            // error.
                            if (!Utility_VideoConvert.Convert(gConvertType, gSrcBitmap, out convertBmp, null))
                            {

                                SendError("Unable to retrieve converted image (CameraPlayer)");

                                return;

                            }

                            // The current writer state is passed on, normally enWrite, so the
                            // frame goes through the throttled write path.
                            if (gData.WrEnabled)
                            {
                                if (!FileWrite(gFileState, convertBmp))
                                {

                                    SendError("Write failed in FileWrite (CameraPlayer)");

                                    return;

                                }

                            }

                            // Sample and buffer are released only after the frame has been
                            // converted and written.
                            COMBase.SafeRelease(sample);

                            COMBase.SafeRelease(buffer);

                            switch (statusRead)
                            {

                                case MF_ReadStatus.enOk:

                                    // enOk: the converted frame becomes the stored last frame and
                                    // is sent to listeners.
                                    gOldTime100ns = getTime100ns;

                                    gOldBitmap = convertBmp;

                                    SendImage(getTime100ns, convertBmp);

                                    break;

                                case MF_ReadStatus.enNoData:

                                    //自分で再度通知
                                    SendImage(gOldTime100ns, gOldBitmap);

                                    //停止
                                    gStateRequest = PlayState.enStandby;

                                    break;

                                case MF_ReadStatus.enError:

                                    SendError("Failed to get the image (CameraPlayer)");

                                    return;

                            }

                            //リクエストが来た場合は変更する。
                            if (gStateRequest != PlayState.enNon && gStateRequest != gState)
                            {

                                // Requests take effect only between frames, so Pause, Stop and
                                // Close wait for the current frame to finish.
                                gState = gStateRequest;

                                gStateRequest = PlayState.enNon;

                            }

                            break;

                        case PlayState.enPause:

                            // Paused: the worker blocks here until a control method signals it.
                            gCondition.Wait();

                            gCondition.Reset();

                            //リクエストが来た場合は変更する。
                            if (gStateRequest != PlayState.enNon && gStateRequest != gState)
                            {

                                gState = gStateRequest;

                                gStateRequest = PlayState.enNon;

                                if (gState == PlayState.enPlay)
                                {

                                    // Shifting the start time keeps recorded timestamps continuous
                                    // across the pause: if 5 s (50,000,000) had been written and a
                                    // frame is written 1 s after resuming, it is stamped
                                    // 60,000,000, which leaves out the paused time.
                                    gPlayStartTime = DateTime.Now.Ticks - gData.WrLastTime100ns;

                                }

                            }
                            break;

                        case PlayState.enDispose:

                            // Same teardown as close, but reached from DisposeThread.
                            gData?.Dispose();

                            gData = null;

                            gState = PlayState.enNon;

                            return;

                        case PlayState.enError:

                            // The worker ends; only a new Open can start another one.
                            return;

                        case PlayState.enNon:

                            // With the thread flag cleared the worker leaves; otherwise it waits
                            // for a request like the other idle states.
                            if (!gThreadEnabled)
                            {

                                return;

                            }

                            gCondition.Wait();

                            gCondition.Reset();

                            //リクエストが来た場合は変更する。
                            if (gStateRequest != PlayState.enNon && gStateRequest != gState)
                            {

                                gState = gStateRequest;

                                gStateRequest = PlayState.enNon;

                            }

                            break;

                    }
                }
            }
            catch
            {

                // The message reflects the state in which the exception happened; SendError then
                // resets the player and ends the worker.
                switch (gState)
                {

                    case PlayState.enOpen:

                        SendError("Exception occurs in open (CameraPlayer)");

                        break;

                    case PlayState.enClose:

                        SendError("Exception occurs in close (CameraPlayer)");

                        break;

                    case PlayState.enStandby:

                        SendError("Exception occurs in standby (CameraPlayer)");

                        break;

                    case PlayState.enPlay:

                        SendError("Exception occurs in playback (CameraPlayer)");

                        break;

                    case PlayState.enPause:

                        SendError("Exception occurs in puase (CameraPlayer)");

                        break;

                    default:

                        SendError("Exception occurs (CameraPlayer)");

                        break;

                }
            }
        }

        /// <summary>
        /// ファイル書き込み
        /// </summary>
        private bool FileWrite(WriterState State, Bitmap Bitmap32)
        {

            //初期設定
            if (gData == null)
            {

                // Without a device there is nothing to record to.
                return false;

            }

            bool result = true;

            switch (State)
            {

                //ファイルを開く
                case WriterState.enOpen:

                    // The input is always RGB32 because converted bitmaps are written; size and
                    // frame rate come from the opened camera. The state becomes enWrite even when
                    // opening fails, and the caller checks the result.
                    result = gData.OpenWriter(gFileName, MF_Codec.enRGB32, gFileCodec, gData.FrameRate, gData.Width, gData.Height);

                    gFileState = WriterState.enWrite;

                    // Recorded timestamps are measured from this moment.
                    gPlayStartTime = DateTime.Now.Ticks;

                    // Frame period from PlayerConst.PlayTimeUnit divided by the camera frame rate,
                    // truncated to a whole number.
                    gWrInterval100ns = (Int64)(PlayerConst.PlayTimeUnit / gData.FrameRate);

                    // The first frame is written one period after the file opens.
                    gNextWrTime100ns = DateTime.Now.Ticks + gWrInterval100ns;

                    break;

                //ファイルを閉じる
                case WriterState.enClose:

                    // Finalizes and releases the writer; this is harmless when none is open.
                    gData.CloseWriter();

                    gFileState = WriterState.enClose;

                    break;

                //画像を書き込む
                case WriterState.enWrite:

                    //1枚分の時間差が空くまで記録から逃げる
                    if (gNextWrTime100ns > DateTime.Now.Ticks)
                    {

                        // Frames arriving before the next slot are dropped but still count as
                        // success, which caps the recorded rate at the file frame rate.
                        return true;

                    }

                    //次にtimerint間隔で到達する時間を計算
                    gNextWrTime100ns = DateTime.Now.Ticks / gWrInterval100ns * gWrInterval100ns + gWrInterval100ns;

                    // The next slot was just snapped to the grid of interval multiples: with an
                    // interval of 333,333 and a current tick of 1,000,500, 1,000,500 / 333,333 =
                    // 3, so the next slot is 999,999 + 333,333 = 1,333,332. The frame is stamped
                    // with time since gPlayStartTime and lasts one interval.
                    result = gData.Write(Bitmap32, DateTime.Now.Ticks - gPlayStartTime, (Int64)gWrInterval100ns);

                    break;

                default:

                    {

                        // Any other writer state, such as enNon, counts as failure.
                        result = false;

                        break;

                    }
            }

            return result;
        }

        /// <summary>
        /// エラー送信
        /// </summary>
        /// <param name="Messsage">エラー内容</param>
        private void SendError(string Messsage)
        {

            // Listeners get the message first, then the player resets itself.
            MF_VideoPlayer.EventArgsEx e = new MF_VideoPlayer.EventArgsEx()
            {
                Error = Messsage
            };

            ErrorCameraPlayer?.Invoke(this, e);

            // The device is released on this thread first, so Close inside Clear has nothing to wait for.
            gData?.Dispose();

            gData = null;

            // Clear resets every field and the event; Close inside it returns at once because
            // gData is already null.
            Clear();

            // enError is set after Clear has set enNon, so callers in WaiteState stop waiting and
            // the worker returns afterwards.
            gState = PlayState.enError;

        }

        /// <summary>
        /// 画像表示イベント発生
        /// </summary>
        public void SendImage()
        {
            // Raises the stored last frame again, for example to repaint, without reading the
            // camera.
            SendImage(gOldTime100ns, gOldBitmap);
        }

        /// <summary>
        /// 画像表示イベント発生
        /// </summary>
        private void SendImage(long TimeStamp100ns, Bitmap Bmp)
        {

            MF_VideoPlayer.EventArgsEx e = new MF_VideoPlayer.EventArgsEx()
            {

                CrtTime100ns = TimeStamp100ns,

                Bitmap32 = Bmp,

            };

            // When raised from the worker, handlers run on the worker thread and receive the same
            // Bitmap instance the player keeps as its last frame, not a copy.
            NotifyCameraPlayer?.Invoke(this, e);
        }
    }
}
