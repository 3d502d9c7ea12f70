/*
 * Plays a video file by driving a reader from a thread-pool timer that ticks every 10 ms and runs
 * a small state machine. Open sets the open state, starts the timer and spins until a tick has
 * opened the reader, shown the first frame and moved to standby. In standby, each tick takes the
 * time set through SetTime, maps it back through the frame-rate scale and offset to a reader time,
 * decodes and converts that frame, and raises NotifyVideoPlayer with it. Failures raise
 * ErrorVideoPlayer and clear the player. Callers change state by writing a request that a tick
 * adopts at its end, and Clear waits for the release state before it disposes the reader and
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;

namespace BradeRo
{
    public class MF_VideoPlayer : IDisposable
    {
        /// <summary>
        /// In the enRelease and enError states a tick does nothing, so the player stays idle until
        /// Clear or a new Open.
        /// </summary>
        public enum TimerState
        {
            enNon,
            enOpen,
            enStandby,
            enRelease,
            enError,
        }
        /// <summary>
        /// The player fills only CrtTime100ns and Bitmap32 for a frame notification, or Error for
        /// an error notification.
        /// </summary>
        public class EventArgsEx : EventArgs
        {
            public long CrtTime100ns;
            public Bitmap Bitmap32;

            public int ProgressMax;
            public int ProgressCrt;
            public bool EndInvoke;
            public string Error = "";

            public EventArgsEx()
            {
            }
        }

        /// <summary>
        /// Both events are raised on the timer's thread-pool thread. The Bitmap passed may be the
        /// same instance as gOldBitmap, which is delivered again on enNoData and by SendImage().
        /// </summary>
        public event EventHandler NotifyVideoPlayer;
        public event EventHandler ErrorVideoPlayer;

        private MF_VideoReader gReader;
        /// <summary>
        /// Requested time on the player timeline, after frame-rate scaling and offset subtraction;
        /// standby ticks map it back to a reader time.
        /// </summary>
        private long gCrtTime100ns;
        /// <summary>
        /// Subtracted from scaled reader times when they are reported, and added back before a time
        /// is mapped to the reader.
        /// </summary>
        private long gOrgOffset100ns;
        /// <summary>
        /// Forces the next standby tick to send a frame even when the mapped reader time has not
        /// moved.
        /// </summary>
        private bool gOrgChanged;
        private string gFileName = "";
        private MF_Codec gReaderOutputCodec = MF_Codec.enYUY2;
        /// <summary>
        /// Applied to every frame decoded in standby, but not to the first frame sent by Open.
        /// </summary>
        private List<VideoConvertType> gConvertType = new List<VideoConvertType>();

        /// <summary>
        /// State asked of the timer. A tick adopts it only at its end, and enNon means no request.
        /// </summary>
        private TimerState gStateRequest;
        private Bitmap gSrcBitmap;
        /// <summary>
        /// Reader time of the last decode; a tick whose mapped time equals it skips decoding.
        /// </summary>
        private long gOldTime100ns;
        /// <summary>
        /// Last converted frame, resent when the reader reports no data and by SendImage().
        /// </summary>
        private Bitmap gOldBitmap;
        /// <summary>
        /// The ratio gPlayFps / gRecordFps scales reader time onto the player timeline; see
        /// GetFpsScale.
        /// </summary>
        private double gRecordFps;
        private double gPlayFps;

        private Timer gTimer;
        private int gTimerStandByInt = 10;
        private TimerState gTimerState;
        /// <summary>
        /// Set while a tick opens or decodes, so overlapping ticks return at once.
        /// </summary>
        private bool gTimerBusy;

        /// <summary>
        /// Only SetTime takes this lock.
        /// </summary>
        private readonly object gLockObj = new object();
        private readonly object gTimerLockObj = new object();

        private bool gDisposed = false;

        public MF_VideoPlayer()
        {
        }
        /// <summary>
        /// Only Dispose() reaches Release. The finalizer path only marks the object disposed and
        /// does not touch the timer or reader.
        /// </summary>
        protected virtual void Dispose(bool Disposing)
        {
            if (!this.gDisposed)
            {
                if (Disposing)
                {
                    this.Release();
                }
                this.gDisposed = true;
            }
        }
        ~MF_VideoPlayer()
        {
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Release()
        {
            this.Clear();
        }
        /// <summary>
        /// Waits, only when a timer exists, for the tick to adopt enRelease. The wait ends on
        /// enRelease, on enError, or after 10 s, and disposal goes ahead in every case.
        /// </summary>
        private void Clear()
        {
            if (this.gTimer != null)
            {
                this.gStateRequest = TimerState.enRelease;
                this.WaiteState(this.gStateRequest);
            }
            
            this.gReader?.Dispose();
            this.gTimer?.Dispose();

            // These are reset to the values a new Open expects. gConvertType and event
            // subscriptions are kept.
            this.gReader = null;
            this.gFileName = "";
            this.gCrtTime100ns = 0;
            this.gOrgOffset100ns = 0;
            this.gOrgChanged = false;
            this.gStateRequest = TimerState.enNon;
            this.gSrcBitmap = null;
            this.gOldTime100ns = 0;
            this.gOldBitmap = null;
            this.gReaderOutputCodec = MF_Codec.enYUY2;
            this.gRecordFps = 0;
            this.gPlayFps = 0;
            this.gTimer = null;
            this.gTimerStandByInt = 10;
            this.gTimerState = TimerState.enNon;
            this.gTimerBusy = false;
        }

        /// <summary>
        /// Blocks the caller for up to 10 s while timer ticks open the file, and returns true once
        /// standby is reached. A failed open goes through SendError into enError, which ends the
        /// wait at once. Open overwrites both frame rates with the file's rate, so RecordFrameRate
        /// and PlayFrameRate take effect only when set after Open returns.
        /// </summary>
        public bool Open(string URL, MF_Codec ReaderOutputCodec)
        {
            this.gFileName = URL;
            this.gReaderOutputCodec = ReaderOutputCodec;
            this.gTimerState = TimerState.enOpen;
            this.TimerStart();
            if (!this.WaiteState(TimerState.enStandby))
            {
                // A file that never appears leaves the timer polling; it stops here.
                this.TimerStop();
                return false;
            }
            return true;
        }

        public string FileName
        {
            get
            {
                return this.gFileName;
            }
        }
        /// <summary>
        /// Width, Height and FrameRate report 0 while no reader is open.
        /// </summary>
        public int Width
        {
            get
            {
                if(this.gReader == null)
                {
                    return 0;
                }
                return this.gReader.Width;
            }
        }
        public int Height
        {
            get
            {
                if (this.gReader == null)
                {
                    return 0;
                }
                return this.gReader.Height;
            }
        }
        /// <summary>
        /// Last raw frame before conversion; each decode replaces it.
        /// </summary>
        public Bitmap SrcBitmap
        {
            get
            {
                return this.gSrcBitmap;
            }
        }
        public double FrameRate
        {
            get
            {
                if (this.gReader == null)
                {
                    return 0;
                }
                return this.gReader.FrameRate;
            }
        }
        /// <summary>
        /// Counts in GetFpsScale only when both rates are nonzero.
        /// </summary>
        public double RecordFrameRate
        {
            set
            {
                this.gRecordFps = value;
            }
        }
        public double PlayFrameRate
        {
            set
            {
                this.gPlayFps = value;
            }
        }
        public long CrtTime100ns
        {
            get
            {
                return this.GetCrtTime100ns();
            }
        }
        public long LastTime100ns
        {
            get
            {
                return this.GetLastTime100ns();
            }
        }
        /// <summary>
        /// True from SendError until the next Open sets enOpen.
        /// </summary>
        public bool Error
        {
            get
            {
                if (this.gTimerState == TimerState.enError) return true; return false;
            }
        }
        

        /// <summary>
        /// Example: reader at 20,000,000, play 60 and record 30 fps give scale 2, so 40,000,000
        /// minus an offset of 5,000,000 reports 35,000,000.
        /// </summary>
        private long GetCrtTime100ns()
        {
            if (this.gReader == null)
            {
                return 0;
            }
            return (long)((double)this.gReader.CrtTime100ns * GetFpsScale() - this.gOrgOffset100ns);
        }
        /// <summary>
        /// Uses the same mapping as the current time. A duration of 100,000,000 with scale 2 and
        /// offset 5,000,000 reports 195,000,000.
        /// </summary>
        private long GetLastTime100ns()
        {
            if (this.gReader == null)
            {
                return 0;
            }
            return (long)((double)this.gReader.DurationTime100ns * GetFpsScale() -  this.gOrgOffset100ns);
        }
        
        /// <summary>
        /// Returns a copy, so changes by the caller do not reach the list that ticks read.
        /// </summary>
        public List<VideoConvertType> GetConvertType()
        {
            return new List<VideoConvertType>(this.gConvertType);
        }
        /// <summary>
        /// A null or empty list clears the current list in place; any other list is copied.
        /// </summary>
        public void SetConvertType(List<VideoConvertType> ConvertType)
        {
            if (ConvertType == null || ConvertType.Count == 0)
            {
                this.gConvertType.Clear();
                return;
            }
            this.gConvertType = new List<VideoConvertType>(ConvertType);
        }

        /// <summary>
        /// Has no effect before a reader exists. The next standby tick picks up the new value.
        /// </summary>
        public void SetTime(long CrtTime100ns, long OrgOffset100ns)
        {
            if (this.gReader == null)
            {
                return;
            }

            lock (this.gLockObj)
            {
                if (this.gOrgOffset100ns != OrgOffset100ns)
                {
                    this.gOrgOffset100ns = OrgOffset100ns;
                    // When the offset changes, the requested time is ignored. Current time is
                    // rebuilt from the reader's position as GetCrtTime100ns maps it, so the
                    // displayed frame is kept and only its reported time shifts.
                    this.gCrtTime100ns = this.GetCrtTime100ns();
                    this.gOrgChanged = true;
                }
                else
                {
                    this.gCrtTime100ns = CrtTime100ns;
                }
            }
        }
        /// <summary>
        /// Spins without sleeping and reads gTimerState, which the timer thread writes. It returns
        /// false after 10000 ms or when the state becomes enError.
        /// </summary>
        private bool WaiteState(TimerState State)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            while (this.gTimerState != State)
            {
                if (stopwatch.ElapsedMilliseconds > 10000)
                {
                    stopwatch.Stop();
                    return false;
                }
                if (this.gTimerState == TimerState.enError)
                {
                    stopwatch.Stop();
                    return false;
                }
            }
            stopwatch.Stop();
            return true;
        }
        /// <summary>
        /// Due time 0 makes the first tick run at once. A second call while a timer exists changes
        /// nothing.
        /// </summary>
        private void TimerStart()
        {
            if (this.gTimer == null)
            {
                this.gTimer = new Timer(this.OnTimer, null, 0, this.gTimerStandByInt);
            }
        }
        /// <summary>
        /// Change(-1, -1) stops further ticks before disposal; a tick already running still
        /// finishes.
        /// </summary>
        private void TimerStop()
        {
            this.gTimer?.Change(-1, -1);
            this.gTimer?.Dispose();
            this.gTimer = null;
        }
        private void OnTimer(object stateInfo)
        {
            bool entered = false;
            try
            {
                // The timer fires every gTimerStandByInt ms on pool threads. The lock drops ticks
                // that arrive while a previous tick is still opening or decoding; the flag is
                // cleared only on success paths.
                Monitor.TryEnter(this.gTimerLockObj, ref entered);
                if (!entered || this.gTimerBusy)
                {
                    return;
                }
                switch (this.gTimerState)
                {
                    // In enNon, a tick only adopts a pending request.
                    case TimerState.enNon:
                        {
                            if(this.gStateRequest == TimerState.enNon)
                            {
                                break;
                            }
                            if (this.gStateRequest != this.gTimerState)
                            {
                                this.gTimerState = this.gStateRequest;
                            }
                            break;
                        }
                    case TimerState.enOpen:
                        {
                            // A missing file is not an error here. The tick returns and the next
                            // tick retries, until Open's 10 s wait gives up.
                            if (this.gFileName == null || this.gFileName == "" || File.Exists(this.gFileName) == false) return;
                            this.gTimerBusy = true;
                            this.gReader?.Dispose();
                            this.gReader = new MF_VideoReader();
                            if (!this.gReader.OpenReader(this.gFileName, this.gReaderOutputCodec))
                            {
                                SendError("File open failed in video class");
                                break;
                            }
                            // Seeks and reads from time 0 onward, one step of
                            // PlayerConst.PlayTimeUnit / FrameRate each time, until a frame reads
                            // as enOk; enNoData moves on to the next step and enError aborts. At
                            // 25 fps each step adds PlayTimeUnit / 25.
                            long tempTime100ns = 0;
                            MF_ReadStatus status;
                            do
                            {
                                if (!this.gReader.Seek(tempTime100ns))
                                {
                                    SendError("File seek failed in video class");
                                    return;
                                }
                                status = this.gReader.GetBitmap(tempTime100ns, out this.gSrcBitmap);
                                tempTime100ns += (long)((double)PlayerConst.PlayTimeUnit / this.gReader.FrameRate);
                                if (status == MF_ReadStatus.enError)
                                {
                                    SendError("Read failed in video class");
                                    return;
                                }
                            }
                            while (status != MF_ReadStatus.enOk);
                            // The first frame is sent unconverted. The clone is kept as
                            // gOldBitmap, so later decodes into gSrcBitmap do not alter it.
                            Bitmap convBmp = (Bitmap)this.gSrcBitmap.Clone();
                            this.gOldBitmap = convBmp;
                            this.SendImage(this.GetCrtTime100ns(), convBmp);

                            // With both rates equal the scale is 1, so player time and reader time
                            // match until a caller sets the rates.
                            this.gRecordFps = this.gReader.FrameRate;
                            this.gPlayFps = this.gReader.FrameRate;

                            // The state and the request are both set to standby so the next tick
                            // does not revert. Open's wait ends when it sees enStandby.
                            this.gTimer.Change(0, this.gTimerStandByInt);
                            this.gTimerState = TimerState.enStandby;
                            this.gStateRequest = TimerState.enStandby;

                            this.gTimerBusy = false;
                            break;
                        }
                    case TimerState.enStandby:
                        {
                            if (this.gReader == null)
                            {
                                SendError("Player not ready in video class");
                                return;
                            }
                            this.gTimerBusy = true;
                            // This inverts GetCrtTime100ns. Requested 35,000,000 with offset
                            // 5,000,000 and scale 2 maps to a reader time of 20,000,000.
                            long tempTime100ns = (long)((this.gCrtTime100ns + this.gOrgOffset100ns) / this.GetFpsScale());
                            // Clamps to [0, duration]. A negative value comes from an offset
                            // smaller in magnitude than a negative requested time, or from a
                            // negative sum.
                            if (tempTime100ns < 0)
                            {
                                tempTime100ns = 0; 
                            }
                            else if (tempTime100ns > this.gReader.DurationTime100ns)
                            {
                                tempTime100ns = this.gReader.DurationTime100ns; 
                            }
                            
                            // 値に変化がない場合
                            if(this.gOrgChanged == false && DoubleUtil.Eq(this.gOldTime100ns, tempTime100ns))
                            {
                                if (this.gStateRequest != TimerState.enNon && this.gStateRequest != this.gTimerState)
                                {
                                    this.gTimerState = this.gStateRequest;
                                }
                                this.gTimerBusy = false;
                                break;
                            }

                            this.gOrgChanged = false;
                            this.gOldTime100ns = tempTime100ns;

                            // Decodes into gSrcBitmap, then builds a new converted bitmap using
                            // the current conversion list.
                            MF_ReadStatus status = this.gReader.GetBitmap(tempTime100ns, out this.gSrcBitmap);
                            if(!Utility_VideoConvert.Convert(this.gConvertType, this.gSrcBitmap, out Bitmap convBmp, null))
                            {
                                SendError("Unable to retrieve converted image in video class");
                                return;
                            }
                            switch (status)
                            {
                                case MF_ReadStatus.enOk:
                                    {
                                        this.gOldBitmap = convBmp;
                                        this.SendImage(this.GetCrtTime100ns(), convBmp);
                                        break;
                                    }
                                // The reader has no frame at this time, so the previous converted
                                // frame is resent, stamped with the current time.
                                case MF_ReadStatus.enNoData:
                                    {
                                        this.SendImage(this.GetCrtTime100ns(), this.gOldBitmap);
                                        break;
                                    }
                                case MF_ReadStatus.enError:
                                    {
                                        SendError("Failed to get the image in video class");
                                        return;
                                    }
                            }

                            // The state changes only at the end of a tick, so a release request
                            // never interrupts a decode.
                            if (this.gStateRequest != TimerState.enNon && this.gStateRequest != this.gTimerState)
                            {
                                this.gTimerState = this.gStateRequest;
                            }
                            this.gTimerBusy = false;
                            break;
                        }
                    case TimerState.enRelease:
                        {
                            break;
                        }
                    case TimerState.enError:
                        {
                            break;
                        }
                }
            }
            catch
            {
                // The message depends on the state the tick was in when the exception escaped.
                switch (this.gTimerState)
                {
                    case TimerState.enOpen: SendError("Failed to open in video class"); break;
                    case TimerState.enStandby: SendError("Failed to seek in video class"); break;
                    default: SendError("Exception in video class"); break;
                }
                
            }
            finally
            {
                // The lock is released only if TryEnter acquired it.
                if (entered)
                {
                    Monitor.Exit(this.gTimerLockObj);
                }
            }
        }

        /// <summary>
        /// Example: play 60 and record 30 give 2.0. The scale is 1.0 whenever either rate is zero,
        /// as DoubleUtil.Eq judges.
        /// </summary>
        private double GetFpsScale()
        {
            double scale = 1.0;
            if (DoubleUtil.Eq(this.gPlayFps, 0) == false && DoubleUtil.Eq(this.gRecordFps, 0) == false)
            {
                scale = this.gPlayFps / this.gRecordFps;
            }
            return scale;
        }


        private void SendError(string Messsage)
        {
            MF_VideoPlayer.EventArgsEx arg = new MF_VideoPlayer.EventArgsEx
            {
                Error = Messsage
            };
            // Listeners are notified before the player is cleared. The state is set to enError
            // last, because Clear resets it to enNon. Error then stays true until the next Open.
            // This runs on the timer thread, so the state is set to enRelease first and Clear does
            // not wait for a tick that can't come; a Clear already waiting for that state does the
            // reset itself.
            this.ErrorVideoPlayer?.Invoke(this, arg);
            bool clearWaiting = this.gStateRequest == TimerState.enRelease;
            this.gTimerState = TimerState.enRelease;
            if (clearWaiting)
            {
                return;
            }
            this.Clear();
            this.gTimerState = TimerState.enError;
        }

        /// <summary>
        /// Resends the last converted frame with the current time. The Bitmap is null before the
        /// first frame and after Clear.
        /// </summary>
        public void SendImage()
        {
            this.SendImage(this.GetCrtTime100ns(), this.gOldBitmap);
        }
        /// <summary>
        /// Handlers run on the calling thread, which is the timer thread when a tick calls this.
        /// </summary>
        private void SendImage(long TimeStamp100ns, Bitmap Bmp)
        {
            MF_VideoPlayer.EventArgsEx arg = new MF_VideoPlayer.EventArgsEx
            {
                CrtTime100ns = TimeStamp100ns,
                Bitmap32 = Bmp
            };
            this.NotifyVideoPlayer?.Invoke(this, arg);
        }
    }
}
