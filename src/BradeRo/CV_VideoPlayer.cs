/*
 * Plays a video file frame by frame on a System.Threading.Timer. Open stores the path and sets the
 * tick state to enOpen; the timer callback then opens the reader, sends the first frame and
 * settles in enStandby. Callers move the position with SetTime, and each 10 ms tick maps that
 * position back to a source time, fetches and converts the frame, and raises NotifyVideoPlayer
 * with it. Times are in 100 ns units on a timeline scaled by play/record fps and shifted by an
 * origin offset. Errors raise ErrorVideoPlayer and reset all state, while FileWrite pauses the
 * timer to export the frames from the origin onward through the conversion list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;

namespace BradeRo
{
    /// <summary>
    /// ビデオプレイヤークラス
    /// </summary>
    public class CV_VideoPlayer : IDisposable
    {
        /// <summary>
        /// Path handed to Open; the enOpen tick polls until a file exists at this path.
        /// </summary>
        private string gFileName = "";
        /// <summary>
        /// Conversion steps applied to every standby frame and every exported frame; SetConvertType
        /// replaces the whole list rather than editing it.
        /// </summary>
        private List<VideoConvertType> gConvertType = new List<VideoConvertType>();
        private OpenCvWrapper gWrapper;
        /// <summary>
        /// Requested position on the scaled timeline, written by SetTime and read by each standby
        /// tick.
        /// </summary>
        private long gCrtTime100ns = 0;
        /// <summary>
        /// Origin shift subtracted from scaled wrapper times: returned time = source time × scale −
        /// this offset.
        /// </summary>
        private long gOrgOffset100ns = 0;
        /// <summary>
        /// Set when SetTime changes the offset, so the next standby tick sends a frame even though
        /// the source time is the same.
        /// </summary>
        private bool gOrgChanged = false;
        /// <summary>
        /// State a tick adopts after finishing its work; Clear puts enRelease here to park the
        /// timer.
        /// </summary>
        private TimerState gStateRequest = TimerState.enNon;
        private Bitmap gSrcBitmap = null;
        /// <summary>
        /// Source time of the last fetched frame; a tick that computes the same time sends nothing.
        /// </summary>
        private long gOldTime100ns = 0;
        /// <summary>
        /// Last bitmap raised through NotifyVideoPlayer, sent again by the public SendImage().
        /// </summary>
        private Bitmap gOldBitmap = null;
        /// <summary>
        /// Together with gPlayFps this forms the scale play/record; the open tick sets both to the
        /// file's FrameRate.
        /// </summary>
        private double gRecordFps = 0;
        private double gPlayFps = 0;
        /// <summary>
        /// Timer period in milliseconds; Clear restores it to 10.
        /// </summary>
        private int gTimerStandByInt = 10;
        private Timer gTimer = null;
        private TimerState gTimerState = TimerState.enNon;
        /// <summary>
        /// Set while a tick works so overlapping ticks leave at once; error paths leave it set
        /// until Clear resets it.
        /// </summary>
        private bool gTimerBusy = false;
        private bool gDisposed = false;
        /// <summary>
        /// Taken only by SetTime; ticks are serialised separately through gTimerLockObj.
        /// </summary>
        private readonly object gLockObj = new object();
        private readonly object gTimerLockObj = new object();
        /// <summary>
        /// ビデオプレーヤーからのイベント
        /// </summary>
        public event EventHandler NotifyVideoPlayer;
        /// <summary>
        /// Payload of both events: SendImage fills CrtTime100ns and Bitmap32, and SendError fills
        /// Error.
        /// </summary>
        public class EventArgsEx : EventArgs
        {
            public long CrtTime100ns = 0;
            public Bitmap Bitmap32 = null;
            public int ProgressMax = 0;
            public int ProgressCrt = 0;
            public bool EndInvoke = false;
            public string Error = "";
        }
        /// <summary>
        /// エラー通知
        /// </summary>
        public event EventHandler ErrorVideoPlayer;
        /// <summary>
        /// ビデオプレーヤータイマー動作状態
        /// </summary>
        public enum TimerState
        {
            /// <summary>
            /// なし
            /// </summary>
            enNon,
            /// <summary>
            /// オープンしてレンダリング１枚
            /// </summary>
            enOpen,
            /// <summary>
            /// 画像表示
            /// </summary>
            enStandby,
            /// <summary>
            /// 閉じる
            /// </summary>
            enRelease,
            /// <summary>
            /// エラー
            /// </summary>
            enError,
        }
        /// <summary>
        /// 解放処理
        /// </summary>
        /// <param name="Disposing"></param>
        protected virtual void Dispose(bool Disposing)
        {
            if (gDisposed == false)
            {
                // Only an explicit Dispose parks the timer and releases the wrapper; the finalizer
                // path touches no managed objects.
                if (Disposing)
                {
                    Release();
                }
                gDisposed = true;
            }
        }
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CV_VideoPlayer()
        {
            Dispose(false);
        }
        /// <summary>
        /// ファイルをクローズ
        /// ビデオの解放処理をします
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
            Clear();
        }
        /// <summary>
        /// クリアー
        /// </summary>
        private void Clear()
        {
            // The timer is parked in enRelease before the wrapper is disposed, so no tick is
            // reading from it at that moment; with no timer there is nothing to wait for.
            if (gTimer != null)
            {
                gStateRequest = TimerState.enRelease;
                // Gives up after 10 s or on enError, and the reset below runs either way.
                WaiteState(gStateRequest);
            }
            gWrapper?.Dispose();
            gTimer?.Dispose();
            gWrapper = null;
            gFileName = "";
            gCrtTime100ns = 0;
            gOrgOffset100ns = 0;
            gOrgChanged = false;
            gStateRequest = TimerState.enNon;
            gSrcBitmap = null;
            gOldTime100ns = 0;
            gOldBitmap = null;
            gRecordFps = 0;
            gPlayFps = 0;
            gTimer = null;
            gTimerStandByInt = 10;
            gTimerState = TimerState.enNon;
            gTimerBusy = false;
        }
        /// <summary>
        /// 映像を表示
        /// </summary>
        /// <param name="URL"></param>
        /// <returns></returns>
        public bool Open(string URL)
        {
            gFileName = URL;
            gTimerState = TimerState.enOpen;
            // A timer that already exists is reused; otherwise the first tick fires at once.
            TimerStart();
            // Blocks the caller until the tick reaches enStandby; it fails on the 10 s timeout or
            // once SendError has left the state at enError.
            if (WaiteState(TimerState.enStandby) == false)
            {
                // A file that never appears leaves the timer polling; it stops here.
                TimerStop();
                return false;
            }
            return true;
        }
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get
            {
                return gFileName;
            }
        }
        /// <summary>
        /// 映像の横サイズ
        /// </summary>
        public int Width
        {
            get
            {
                // 0 until the open tick creates the wrapper, and again after Clear.
                if (gWrapper == null)
                {
                    return 0;
                }
                return gWrapper.Width;
            }
        }
        /// <summary>
        /// 映像の縦サイズ
        /// </summary>
        public int Height
        {
            get
            {
                if (gWrapper == null)
                {
                    return 0;
                }
                return gWrapper.Height;
            }
        }
        /// <summary>
        /// 元画像ビットマップを取得
        /// </summary>
        public Bitmap SrcBitmap
        {
            // Raw frame from the latest fetch on the timer thread, before any conversion.
            get { return gSrcBitmap; }
        }
        /// <summary>
        /// ビデオの１秒あたりのフレーム数を取得
        /// </summary>
        public double FrameRate
        {
            get
            {
                if (gWrapper == null)
                {
                    return 0;
                }
                return gWrapper.FrameRate;
            }
        }
        /// <summary>
        /// 録画開始FPS
        /// </summary>
        public double RecordFrameRate
        {
            // The open tick overwrites both rates with the file's FrameRate, so values set before
            // Open returns do not last.
            set { gRecordFps = value; }
        }
        /// <summary>
        /// 再生開始FPS
        /// </summary>
        public double PlayFrameRate
        {
            set { gPlayFps = value; }
        }
        /// <summary>
        /// 現在読み込んでいる位置を取得(100ns単位)
        /// </summary>
        public long CrtTime100ns
        {
            get
            {
                return GetCrtTime100ns();
            }
        }
        /// <summary>
        /// ビデオの長さを取得(100ns単位)
        /// </summary>
        public long LastTime100ns
        {
            get
            {
                return GetLastTime100ns();
            }
        }
        /// <summary>
        /// エラーであるか
        /// </summary>
        public bool Error
        {
            get
            {
                if (gTimerState == TimerState.enError)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 現在読み込んでいる位置を取得(100ns単位)
        /// </summary>
        /// <returns></returns>
        private long GetCrtTime100ns()
        {
            if (gWrapper == null)
            {
                return 0;
            }
            // Example: record 60 fps, play 30 fps gives scale 0.5; a wrapper time of 100,000,000
            // (10 s) with offset 10,000,000 returns 40,000,000.
            return (long)((gWrapper.CrtTime100ns * GetFpsScale()) - gOrgOffset100ns);
        }
        /// <summary>
        /// ビデオの長さを取得(100ns単位)
        /// </summary>
        /// <returns></returns>
        private long GetLastTime100ns()
        {
            if (gWrapper == null)
            {
                return 0;
            }
            // Same mapping applied to the duration: with a 10 s file, scale 2 and offset 0, this
            // gives 200,000,000.
            return (long)((gWrapper.DurationTime100ns * GetFpsScale()) - gOrgOffset100ns);
        }
        /// <summary>
        /// 変換された列を取得
        /// </summary>
        /// <returns></returns>
        public List<VideoConvertType> GetConvertType()
        {
            // A copy is returned, so callers cannot alter the list the timer thread converts with.
            return new List<VideoConvertType>(gConvertType);
        }
        /// <summary>
        /// 変換設定
        /// </summary>
        /// <param name="ConvertType"></param>
        public void SetConvertType(List<VideoConvertType> ConvertType)
        {
            // The list is copied, so later changes to the caller's list do not reach the timer
            // thread.
            gConvertType = new List<VideoConvertType>(ConvertType);
        }
        /// <summary>
        /// 読み取りスレッドで時刻指定
        /// </summary>
        /// <param name="CrtTime100ns"></param>
        /// <param name="OrgOffset100ns"></param>
        public void SetTime(long CrtTime100ns, long OrgOffset100ns)
        {
            // Ignored until the open tick has created the wrapper.
            if (gWrapper == null)
            {
                return;
            }
            lock (gLockObj)
            {
                // When the offset changes, the passed position is ignored and gCrtTime100ns is
                // rebuilt from the reader's current time. The standby tick maps it back to the
                // same source time, and gOrgChanged makes that frame go out again with the shifted
                // timestamp.
                if (gOrgOffset100ns != OrgOffset100ns)
                {
                    gOrgChanged = true;
                    gOrgOffset100ns = OrgOffset100ns;
                    gCrtTime100ns = GetCrtTime100ns();
                    return;
                }
                gCrtTime100ns = CrtTime100ns;
            }
        }
        /// <summary>
        /// タイマーの状態遷移を待機
        /// </summary>
        /// <returns></returns>
        private bool WaiteState(TimerState State)
        {
            // Polls continuously with no sleep until the timer thread writes the awaited state.
            Stopwatch Watch = new Stopwatch();
            Watch.Start();
            while (gTimerState != State)
            {
                //10秒でタイムアウト
                if (Watch.ElapsedMilliseconds > 10000)
                {
                    Watch.Stop();
                    return false;
                }
                // An error ends the wait early unless enError is the awaited state, which the loop
                // condition already handles.
                if (gTimerState == TimerState.enError)
                {
                    Watch.Stop();
                    return false;
                }
            }
            Watch.Stop();
            return true;
        }
        /// <summary>
        /// タイマースレッドを開始
        /// </summary>
        /// <returns></returns>
        private void TimerStart()
        {
            if (gTimer == null)
            {
                // Due time 0 makes the first tick run immediately, then every gTimerStandByInt
                // milliseconds.
                gTimer = new Timer(OnTimer, null, 0, gTimerStandByInt);
            }
        }
        /// <summary>
        /// タイマースレッドを終了
        /// </summary>
        /// <returns></returns>
        private void TimerStop()
        {
            // Change(-1, -1) disables further ticks before the timer is disposed.
            gTimer?.Change(-1, -1);
            gTimer?.Dispose();
            gTimer = null;
        }
        /// <summary>
        /// タイマー処理
        /// </summary>
        /// <param name="stateInfo"></param>
        private void OnTimer(object stateInfo)
        {
            bool Entered = false;
            try
            {
                // TryEnter does not block, so a tick that arrives while another holds the lock
                // simply returns.
                Monitor.TryEnter(gTimerLockObj, ref Entered);
                if (Entered == false || gTimerBusy == true)
                {
                    return;
                }
                switch (gTimerState)
                {
                    case TimerState.enNon:
                        // An idle timer does nothing except adopt a pending request, which is how
                        // Clear's enRelease reaches it.
                        if (gStateRequest != TimerState.enNon && gStateRequest != gTimerState)
                        {
                            gTimerState = gStateRequest;
                        }
                        break;
                    case TimerState.enOpen:
                        {
                            if (gFileName == null || gFileName == "" || File.Exists(gFileName) == false)
                            {
                                // Returns without setting busy or state, so the next tick checks
                                // for the file again.
                                return;
                            }
                            gTimerBusy = true;
                            gWrapper?.Dispose();
                            gWrapper = new OpenCvWrapper();
                            if (gWrapper.OpenFileReader(gFileName, 3) == false)
                            {
                                SendError("File open failed in video class");
                                return;
                            }
                            //フレーム取得
                            long Offset100ns = 0;
                            // Offset 0 asks for the first frame. That frame is sent unconverted
                            // and as a clone, so listeners hold a copy while gSrcBitmap keeps the
                            // original.
                            if (gWrapper.GetBitmap(ref Offset100ns, out gSrcBitmap) == false)
                            {
                                SendError("Failed to get the image in video class");
                                return;
                            }
                            Bitmap Bmp = (Bitmap)gSrcBitmap.Clone();
                            gOldBitmap = Bmp;
                            SendImage(GetCrtTime100ns(), Bmp);
                            // Both rates equal, so GetFpsScale returns 1 until a caller sets them.
                            gRecordFps = gWrapper.FrameRate;
                            gPlayFps = gWrapper.FrameRate;
                            // The first tick can run before TimerStart has stored the timer.
                            gTimer?.Change(0, gTimerStandByInt);
                            gTimerState = TimerState.enStandby;
                            // The request is set to standby as well, so the pending-request checks
                            // in later ticks stay quiet until a caller asks for something else.
                            gStateRequest = TimerState.enStandby;
                            gTimerBusy = false;
                        }
                        break;
                    case TimerState.enStandby:
                        {
                            if (gWrapper == null)
                            {
                                SendError("Player not ready in video class");
                                return;
                            }
                            gTimerBusy = true;
                            // Inverse of GetCrtTime100ns: position 20,000,000 and offset
                            // 10,000,000 at scale 0.5 give source time 60,000,000.
                            long Time100ns = (long)((gCrtTime100ns + gOrgOffset100ns) / GetFpsScale());
                            if (Time100ns < 0)
                            {
                                Time100ns = 0;
                            }
                            else if (Time100ns >= gWrapper.DurationTime100ns)
                            {
                                Time100ns = gWrapper.DurationTime100ns + 1;
                            }
                            //すでに描画済みならすぐ終了
                            if (gOrgChanged == false && DoubleUtil.Eq(gOldTime100ns, Time100ns))
                            {
                                // Even a skipped tick adopts a pending request, so an idle player
                                // still reaches enRelease for Clear.
                                if (gStateRequest != TimerState.enNon && gStateRequest != gTimerState)
                                {
                                    gTimerState = gStateRequest;
                                }
                                gTimerBusy = false;
                                return;
                            }
                            gOrgChanged = false;
                            gOldTime100ns = Time100ns;
                            //フレーム取得
                            if (gWrapper.GetBitmap(ref Time100ns, out gSrcBitmap) == false)
                            {
                                SendError("Failed to get the image in video class");
                                return;
                            }
                            // The converted bitmap is what listeners receive and what gOldBitmap
                            // keeps; gSrcBitmap stays the raw frame.
                            if (Utility_VideoConvert.Convert(gConvertType, gSrcBitmap, out Bitmap Bmp, null) == false)
                            {
                                SendError("Unable to retrieve converted image in video class");
                                return;
                            }
                            gOldBitmap = Bmp;
                            SendImage(GetCrtTime100ns(), Bmp);
                            if (gStateRequest != TimerState.enNon && gStateRequest != gTimerState)
                            {
                                gTimerState = gStateRequest;
                            }
                            gTimerBusy = false;
                        }
                        break;
                    // Parked states do nothing; the timer keeps firing until Clear or TimerStop
                    // disposes it.
                    case TimerState.enRelease:
                        break;
                    case TimerState.enError:
                        break;
                }
            }
            catch
            {
                // The message depends on the state the tick was in, and SendError then resets the
                // player.
                switch (gTimerState)
                {
                    case TimerState.enOpen:
                        SendError("Failed to open in video class");
                        break;
                    case TimerState.enStandby:
                        SendError("Failed to seek in video class");
                        break;
                    default:
                        SendError("Exception in video class");
                        break;
                }
            }
            finally
            {
                // The lock is released only when TryEnter succeeded, including on the early
                // returns above.
                if (Entered)
                {
                    Monitor.Exit(gTimerLockObj);
                }
            }
        }
        /// <summary>
        /// fps比率を取得します
        /// </summary>
        /// <returns></returns>
        private double GetFpsScale()
        {
            double Fps = 1;
            // A rate of 0 on either side leaves the scale at 1. Example: play 30, record 60 gives
            // 0.5.
            if (DoubleUtil.Eq(gPlayFps, 0) == false && DoubleUtil.Eq(gRecordFps, 0) == false)
            {
                Fps = gPlayFps / gRecordFps;
            }
            return Fps;
        }
        /// <summary>
        /// エラー送信
        /// </summary>
        /// <param name="Messsage"></param>
        private void SendError(string Messsage)
        {
            EventArgsEx Args = new EventArgsEx { Error = Messsage };
            ErrorVideoPlayer?.Invoke(this, Args);
            // Listeners are notified first, then all state is reset; enError is set last because
            // Clear resets gTimerState to enNon. This runs on the timer thread, so the state is
            // set to enRelease first and Clear does not wait for a tick that can't come; a Clear
            // already waiting for that state does the reset itself.
            bool ClearWaiting = gStateRequest == TimerState.enRelease;
            gTimerState = TimerState.enRelease;
            if (ClearWaiting)
            {
                return;
            }
            Clear();
            gTimerState = TimerState.enError;
        }
        /// <summary>
        /// 最終描画画像を送信
        /// </summary>
        public void SendImage()
        {
            // Sends the last frame again with the current position, on the caller's thread; before
            // any frame it passes null.
            SendImage(GetCrtTime100ns(), gOldBitmap);
        }
        /// <summary>
        /// イベント発生（画像送り，表示位置を送信）
        /// </summary>
        /// <param name="TimeStamp100ns"></param>
        /// <param name="Bmp"></param>
        private void SendImage(long TimeStamp100ns, Bitmap Bmp)
        {
            EventArgsEx Args = new EventArgsEx { CrtTime100ns = TimeStamp100ns, Bitmap32 = Bmp };
            // Handlers run on the thread that calls this method, which for ticks is a thread-pool
            // timer thread.
            NotifyVideoPlayer?.Invoke(this, Args);
        }
        /// <summary>
        /// 他形式へファイル変換
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="MessageEvent"></param>
        /// <returns></returns>
        public bool FileWrite(string FileName, EventHandler MessageEvent)
        {
            try
            {
                // Missing file name or no open video is reported through ThrowException with the
                // NullData code.
                if (FileName == null || FileName == "" || gWrapper == null)
                {
                    UtilityError.ThrowException(false, VideoError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }
                // The timer is stopped so no tick moves the reader while the export reads frames
                // in sequence.
                TimerStop();
                UtilityError.ThrowException(UtilityVideo.GetFourCC(FileName, out MF_Codec MF_Codec, out byte[] FourCC), VideoError.GetFourCC, ExceptSubCode.enSub01, null);
                // The origin offset is converted to source time before the frame lookup: offset
                // 10,000,000 at scale 0.5 seeks to the frame at 20,000,000.
                UtilityError.ThrowException(gWrapper.SeekIndex(gWrapper.GetIndex((long)(gOrgOffset100ns / GetFpsScale()))), VideoError.SeekIndex, ExceptSubCode.enSub02, null);
                // The writer uses the play rate and the source frame size.
                UtilityError.ThrowException(gWrapper.OpenWriter(FileName, FourCC, gPlayFps, gWrapper.Width, gWrapper.Height), VideoError.OpenWriter, ExceptSubCode.enSub03, null);
                // FrameCount is an upper bound; when the export starts after the first frame, the
                // reader runs out early and the loop ends at the first failed read.
                for (int i = 0; i < gWrapper.FrameCount; i++)
                {
                    if (gWrapper.GetBitmap(out Bitmap SrcBmp) == false)
                    {
                        // The writer is closed here and again after the loop.
                        gWrapper.CloseWriter();
                        break;
                    }
                    UtilityError.ThrowException(Utility_VideoConvert.Convert(gConvertType, SrcBmp, out Bitmap Bmp, null), VideoError.Convert, ExceptSubCode.enSub04, null);
                    UtilityError.ThrowException(gWrapper.Write(Bmp), VideoError.Write, ExceptSubCode.enSub05, null);
                    // Both bitmaps are disposed on each pass because each frame gets a new pair.
                    SrcBmp.Dispose();
                    Bmp.Dispose();
                    // Progress reports FrameCount as its maximum and the zero-based index as its
                    // current value.
                    VideoMessage.SendMessage_Progress(VideoMessageType.Mes_Progress, (int)gWrapper.FrameCount, i, MessageEvent);
                }
                gWrapper.CloseWriter();
                VideoMessage.SendMessage_Progress(VideoMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
                // The state is still enStandby, so restarted ticks resume following SetTime.
                TimerStart();
                return true;
            }
            catch (Exception e)
            {
                // The writer is closed and the timer stopped above runs again, so the output file is
                // let go and the player still follows SetTime after a failed export.
                gWrapper?.CloseWriter();
                TimerStart();
                // Errors already raised through UtilityError pass on unchanged; any other
                // exception is wrapped with the FileWrite code.
                if (e is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, VideoError.FileWrite, ExceptSubCode.enSub06, e);
                return false;
            }
        }
    }
}
