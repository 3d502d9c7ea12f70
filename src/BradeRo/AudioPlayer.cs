/*
 * Drives a playback clock for a graph display, either from a System.Timers.Timer alone when no
 * audio file is given or from that timer plus an MF_AudioPlayer when one is. Play or RePlay
 * records a start tick and starts the timer. Every 150 ms OnTimer turns elapsed wall time times
 * the rate into a position in 100-ns units, raises NotifyCrtTime, and carries out any pending
 * request to open or start the audio at that position. OnChangedState moves the start tick by the
 * audio start-up delay, so clock and sound agree, and applies the player's rate limits and the
 * volume. Pause, Stop, RePlay and GetState busy-wait up to TimeOut for the player to leave its
 * transitional states.
 */
using System;
using System.Diagnostics;
using System.Timers;
using MediaFoundation;

namespace BradeRo
{
    /// <summary>
    /// Shared limits: TimeOut bounds the busy-wait loops in AudioPlayer, and the two rates are the
    /// defaults reported until an audio player supplies its own when it reaches Starting.
    /// </summary>
    public class AudioPlayerConst
    {
        public const long TimeOut = 3000L;      // (単位：[ms])

        public const float SlowestTimeRate = 0.00001f;
        public const float FastestTimeRate = 1000f;
    }

    /////////////////////////////////////////////////////////////////
    public class AudioPlayer : IDisposable
    {
        /// <summary>コンロトールの種類</summary>
        public enum PlayMode
        {
            enNon = 0,      /// <summary>なし</summary>
            enTimer = 1,    /// <summary>タイマー・コントロール</summary>
            enAudio = 2     /// <summary>オーディオ・コントロール</summary>
        }


        /// <summary>
        /// Raised with EventArgsEx.TimeRate set when the requested rate is clamped to the player's
        /// limits.
        /// </summary>
        public event EventHandler NotifyTimeRate;
        /// <summary>
        /// Raised on each timer tick with EventArgsEx.CrtTime, except while an audio start is being
        /// awaited; System.Timers.Timer raises Elapsed on a thread-pool thread, so handlers run
        /// there.
        /// </summary>
        public event EventHandler NotifyCrtTime;
        /// <summary>
        /// Carries text in EventArgsEx.Error, either a GraphError value from this class or the
        /// player's own error text.
        /// </summary>
        public event EventHandler ErrorMessage;

        /// <summary>イベント引数</summary>
        public class EventArgsEx : EventArgs
        {
            /// <summary>
            /// Each event fills only its own field: CrtTime in 100-ns units for NotifyCrtTime,
            /// TimeRate for NotifyTimeRate, Error for ErrorMessage.
            /// </summary>
            public long CrtTime = 0;
            public double TimeRate = 0;
            public string Error = "";
        };


        /// <summary>オーディオコントローラ</summary>
        private MF_AudioPlayer gPlayer;
        

        /// <summary>現在のモード</summary>
        private PlayMode gMode = PlayMode.enTimer;

        /// <summary>描画対象のウィンドウ・ハンドル</summary>
        private readonly IntPtr gCanvasHandle = IntPtr.Zero;

        /// <summary>A/V・開始時間</summary>
        private long gAudioStaTime100ns = 0L;

        /// <summary>開始時間(タイマ制御時？) (単位：[100-n秒])</summary>
        private long gStaTime100ns = 0L;

        /// <summary>時刻 (単位：[100-n秒])</summary>
        private long gDurationTime100ns = 0L;

        /// <summary>タイマー(Audio)</summary>
        private Timer gTimer = null;

        /// <summary>再生要求</summary>
        private bool gPlayReq = false;

        /// <summary>再生待ち要求</summary>
        private bool gRePlayReq = false;

        /// <summary>Audioの待機中</summary>
        private bool gAudioWait = true;

        /// <summary>タイマの再生状態</summary>
        private MF_AudioPlayer.PlayState gTimerState = MF_AudioPlayer.PlayState.Non;

        /// <summary>オーディオ・ファイル</summary>
        private string gAudioFile = "";

        /// <summary>遅い再生レート</summary>
        private float gSlowestTimeRate = AudioPlayerConst.SlowestTimeRate;

        /// <summary>速い再生レート</summary>
        private float gFastestTimeRate = AudioPlayerConst.FastestTimeRate;

        /// <summary>再生レート</summary>
        private double gTimeRate = 1.0;

        /// <summary>ボリューム (単位：0～1.0)</summary>
        private float gVolume = 1.0f;

        /// <summary>デフォルトのタイマー間隔 (単位：[ms])</summary>
        private readonly int gTimerInt = 150;

        /// <summary>.NETリソース解放を指示せる</summary>
        private bool gDisposed = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="CanvasHandle">描画対象のウィンドウ・ハンドル</param>
        public AudioPlayer(IntPtr CanvasHandle)
        {
            // The handle is only passed on to each MF_AudioPlayer that Play creates.
            gCanvasHandle = CanvasHandle;
        }


        //////////////////////////////////////////////////////////
        protected virtual void Dispose(bool Disposing)
        {
            // Release runs only on an explicit Dispose; the finalizer path just marks the object
            // disposed and leaves the player and timer alone.
            if (!gDisposed)
            {
                if (Disposing)
                {
                    //dispose managed resources
                    Release();
                }
            }
            gDisposed = true;
        }
        ~AudioPlayer()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Release()
        {
            // Shuts down the player and disposes the timer; neither reference is cleared here.
            gPlayer?.Shutdown();
            gTimer?.Dispose();
        }


        /// <summary>
        /// Audioの再生時間取得
        /// </summary>
        public long DurationTime100ns { get => gDurationTime100ns; }

        /// <summary>
        /// 遅い再生レート
        /// </summary>
        public float SlowestTimeRate { get => gSlowestTimeRate; }

        /// <summary>
        /// 早い再生レート
        /// </summary>
        public float FastestTimeRate { get => gFastestTimeRate; }

        /// <summary>
        /// 再生レート取得/設定
        /// </summary>
        public double TimeRate { get => gTimeRate; set => gTimeRate = value; }

        /// <summary>
        /// ボリューム (単位：0～1.0)
        /// </summary>
        /// <remarks>音量</remarks>
        public float Volume
        {
            get
            {
                // The player's own volume is preferred when GetVolume returns 0 (success); with no
                // player or a failed read the cached value is returned.
                if (gPlayer != null)
                {
                    if (gPlayer.GetVolume(out float Volume) == 0)
                    {
                        return Volume;
                    }
                }
                return gVolume;
            }
            set
            {
                // Caching comes first because OnChangedState applies this value to every new
                // player once it reaches Starting; the result of the immediate SetVolume is
                // ignored.
                gVolume = value;

                if (gPlayer != null)
                {
                    _ = gPlayer.SetVolume(value);
                }
            }
        }

        /// <summary>
        /// 再生
        /// </summary>
        /// <returns>
        /// True:成功, False:失敗
        /// </returns>
        public bool Play()
        {
            // Repeats the last call with the stored file and rate; after a timer-only Play the
            // stored file is empty, so this runs in timer mode again.
            return Play(gAudioFile, gTimeRate);
        }


        /// <summary>
        /// 再生
        /// </summary>
        /// <param name="AudioFile">再生するオーディオ・ファイルのパス(""=空データ)</param>
        /// <param name="TimeRate">再生レート</param>
        /// <returns>
        /// True:成功, False:失敗
        /// </returns>
        public bool Play(string AudioFile, double TimeRate)
        {
            // 既に再生中なら停止
            gPlayer?.Shutdown();
            // Any earlier player is shut down and dropped before the mode is chosen; a running
            // timer is not stopped and keeps ticking against the start time set below.
            gPlayer = null;

            gAudioFile = "";
            // 再生レート
            if (TimeRate < DoubleUtil.EPS)
            {
                // A floor above zero keeps the division in TimerPlayStart finite; a rate of 0 or
                // -1, for example, becomes DoubleUtil.EPS.
                TimeRate = DoubleUtil.EPS;
            }
            gTimeRate = TimeRate;

            // 初期化
            gPlayReq = false;
            gRePlayReq = false;
            // Clearing all three flags drops any request left from an earlier play, so only the
            // request set below reaches OnTimer.
            gAudioWait = false;

            /// 空データの場合はタイマ動作
            if (AudioFile == null || AudioFile == "")
            {
                // Timer mode: the clock runs from position 0 without audio, and this path always
                // returns true.
                gMode = PlayMode.enTimer;

                TimerPlayStart(0);
                gTimerState = MF_AudioPlayer.PlayState.Started;
                return true;
            }

            // オーディオ再生モード
            gMode = PlayMode.enAudio;

            // A fresh player is created on every audio Play, with its state and error events
            // routed to OnChangedState and OnError.
            gPlayer = new MF_AudioPlayer(gCanvasHandle);
            gPlayer.ChangedState += OnChangedState;
            gPlayer.ErrorMessage += OnError;

            // The file is not opened here; gPlayReq lets OnTimer open it at the first non-negative
            // position, which is the first tick, since the clock starts at 0.
            gPlayReq = true;
            gAudioFile = AudioFile;
            TimerPlayStart(0);
            gTimerState = MF_AudioPlayer.PlayState.Started;
            return true;
        }


        /// <summary>
        /// 再生待ち
        /// </summary>
        /// <param name="GraphCrtTime">現在時刻</param>
        /// <returns>
        /// True:成功, False:失敗(これが返るのは稀であるから、Falseで関数の失敗を判断しない事)
        /// </returns>
        public bool RePlay(long GraphCrtTime)
        {
            // 初期化
            gPlayReq = false;
            gRePlayReq = false;
            gAudioWait = false;

            // 空データ再生中
            if (gMode == PlayMode.enTimer)
            {
                // Timer mode only restarts the clock, so the next tick reports GraphCrtTime.
                TimerPlayStart(GraphCrtTime);
                gTimerState = MF_AudioPlayer.PlayState.Started;
                return true;
            }

            // オーディオ再生中
            if (gPlayer != null)
            {
                // Waits up to TimeOut for a settled player state; on timeout false is returned and
                // the timer is left as it was.
                if (!WaitConfirmeState())
                {
                    return false;
                }
                // Audio already playing: the clock is not moved and nothing is re-requested.
                if (gPlayer.GetState() == MF_AudioPlayer.PlayState.Started)
                {
                    return true;
                }
                // The replay request makes OnTimer start the player at the clock position, but
                // only while that position lies in [0, duration); past the end the clock runs on
                // without sound.
                gRePlayReq = true;
            }
            else
            {
                // Audio mode without a player cannot resume.
                return false;
            }

            TimerPlayStart(GraphCrtTime);
            gTimerState = MF_AudioPlayer.PlayState.Started;
            return true;
        }

        /// <summary>
        /// タイマー開始
        /// </summary>
        /// <param name="GraphCrtTime">作図装置の現在時刻</param>
        /// <remarks>タイマー開始時間取得</remarks>
        private void TimerPlayStart(long GraphCrtTime)
        {
            // 現在時刻 - (作図装置の現在時刻 / 再生レート)
            gStaTime100ns = (long)(DateTime.Now.Ticks - GraphCrtTime / gTimeRate);

            // Example: at rate 2.0 and GraphCrtTime 10,000,000 (1 s) the start tick is set
            // 5,000,000 ticks before now, so OnTimer computes 5,000,000 * 2.0 = 10,000,000 at
            // once; an existing timer is reused, not restarted.
            TimerStart();
        }

        /// <summary>
        /// 一時停止
        /// </summary>
        /// <returns>
        /// True:成功, False:失敗
        /// </returns>
        public bool Pause()
        {
            // 空データ再生中
            if (gMode == PlayMode.enTimer)
            {
                // Stopping the timer freezes the clock; the position is not stored, so resuming
                // goes through RePlay with the caller's time.
                TimerStop();
                gTimerState = MF_AudioPlayer.PlayState.Paused;
                return true;
            }

            // オーディオ再生中
            if (gPlayer != null)
            {
                // In audio mode the clock is frozen first, and the player is paused only if it is
                // neither idle nor already paused.
                TimerStop();
                gTimerState = MF_AudioPlayer.PlayState.Paused;

                if (!WaitConfirmeState())
                {
                    return false;
                }

                // オーディオ再生中
                switch (gPlayer.GetState())
                {
                    // Ready, Stopped and Paused already count as paused, so no command is sent.
                    case MF_AudioPlayer.PlayState.Ready:
                        // no break

                    case MF_AudioPlayer.PlayState.Stopped:
                        // no break

                    case MF_AudioPlayer.PlayState.Paused:
                        return true;
                }
                gPlayer.Pause();
                // Busy-waits until the player reports Paused; after TimeOut (3000 ms) the result
                // is false.
                return WaiteState(MF_AudioPlayer.PlayState.Paused);
            }
            return false;
        }

        /// <summary>
        /// 停止
        /// </summary>
        /// <returns>True:成功, False:失敗</returns>
        public bool Stop()
        {
            // 空データ再生中
            if (gMode == PlayMode.enTimer)
            {
                TimerStop();
                gTimerState = MF_AudioPlayer.PlayState.Stopped;
                return true;
            }

            // オーディオ再生中
            if (gPlayer != null)
            {
                // Same sequence as Pause, except that only Ready and Stopped count as done; a
                // Paused player is sent Stop.
                TimerStop();
                gTimerState = MF_AudioPlayer.PlayState.Stopped;

                if (!WaitConfirmeState())
                {
                    return false;
                }

                // オーディオ再生中
                var State = gPlayer.GetState();
                if (State == MF_AudioPlayer.PlayState.Ready || State == MF_AudioPlayer.PlayState.Stopped)
                {
                    return true;
                }
                gPlayer.Stop();
                return WaiteState(MF_AudioPlayer.PlayState.Stopped);

            }
            return false;
        }

        /// <summary>
        /// 再生制御の状態取得
        /// </summary>
        /// <returns>再生制御の状態</returns>
        public MF_AudioPlayer.PlayState GetState()
        {
            // 空データ再生中
            if (gMode == PlayMode.enTimer)
            {
                // Timer mode reports the state recorded by Play, RePlay, Pause and Stop.
                return gTimerState;
            }

            // オーディオ再生中
            if (gPlayer != null)
            {
                // A player still in a transitional state after TimeOut is reported as Non.
                if (!WaitConfirmeState())
                {
                    return MF_AudioPlayer.PlayState.Non;
                }

                // オーディオ再生中
                var State = gPlayer.GetState();
                // A running clock counts as Started even before the audio has opened, since a
                // pending play request is carried out by the timer.
                if (gTimer != null && gTimer.Enabled)
                {
                    return MF_AudioPlayer.PlayState.Started;
                }
                // Ready means no file is open yet, so the state recorded for the clock is returned
                // in its place.
                if (State == MF_AudioPlayer.PlayState.Ready)
                {
                    // 停止している様に見せて、次の再生制御は'再生'する
                    //  ※'false'を返す様にはしない事
                    return gTimerState;
                }
                else
                {
                    return State;
                }
            }
            return MF_AudioPlayer.PlayState.Non;
        }

        /// <summary>
        /// 再生制御 停止待ち
        /// </summary>
        /// <returns>
        /// True:成功, False:失敗 or タイム・アウト
        /// </returns>
        private bool WaiteState(MF_AudioPlayer.PlayState State)
        {
            // With no player there is nothing to wait for, which counts as failure.
            if (gPlayer == null)
            {
                return false;
            }

            // 再生状態が期待の値になるまで待つ
            var Sw = new Stopwatch();
            Sw.Start();
            // Spins on GetState with no sleep until it equals the wanted state.
            while (gPlayer.GetState() != State)
            {
                if (Sw.ElapsedMilliseconds > AudioPlayerConst.TimeOut)
                {
                    Sw.Stop();
                    return false;
                }
            }
            Sw.Stop();
            return true;
        }

        /// <summary>
        /// 再生制御状態確定待ち
        /// </summary>
        /// <returns>
        /// True:成功, False:失敗 or タイム・アウト
        /// </returns>
        private bool WaitConfirmeState()
        {
            if (gPlayer == null)
            {
                return false;
            }

            // 確定した再生状態になるまで待つ
            var Sw = new Stopwatch();
            Sw.Start();
            // Loops with no sleep while the player is in OpenPending, Starting, StartPending,
            // PausePending or Stopping; any other state ends the wait with true.
            while (gPlayer.GetState() == MF_AudioPlayer.PlayState.OpenPending ||
                   gPlayer.GetState() == MF_AudioPlayer.PlayState.Starting ||
                   gPlayer.GetState() == MF_AudioPlayer.PlayState.StartPending ||
                   gPlayer.GetState() == MF_AudioPlayer.PlayState.PausePending ||
                   gPlayer.GetState() == MF_AudioPlayer.PlayState.Stopping)
            {
                if (Sw.ElapsedMilliseconds > AudioPlayerConst.TimeOut)
                {
                    Sw.Stop();
                    return false;
                }
            }
            return true;
        }

        //-------------------------------------------------
        // イベント
        //-------------------------------------------------

        /// <summary>
        /// 再生状態が変化した (イベントで呼ばれる)
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        /// <remarks>再生状態の確定、あるいはエラーで常時呼ばれる</remarks>
        private void OnChangedState(object sender, EventArgs e)
        {
            // The cast expects every ChangedState event to carry MF_AudioPlayer.EventArgsEx; any
            // other argument type would throw here.
            var ArgsEx = (MF_AudioPlayer.EventArgsEx)e;

            switch (ArgsEx.State)
            {
                case MF_AudioPlayer.PlayState.Ready:
                    // 停止だけでは呼ばれない
                    break;

                case MF_AudioPlayer.PlayState.Starting:
                    // The gap between the request in OnTimer and this Starting event is added to
                    // the clock start, so time spent opening is not counted; a 200 ms gap moves
                    // the start 2,000,000 ticks later.
                    gStaTime100ns += DateTime.Now.Ticks - gAudioStaTime100ns;

                    // Clearing the wait flag lets OnTimer resume raising NotifyCrtTime.
                    gAudioWait = false;
                    if (gPlayer == null)
                    {
                        break;
                    }

                    // タイム・レートに応じて時刻の進め具合が変わる
                    if (gPlayer.GetDurationTime(out gDurationTime100ns) != HResult.S_OK)
                    {
                        // Each failed query reports its error and skips the rest of the setup, so
                        // rate and volume are then not applied.
                        SendError(GraphError.AudioGetDurationTime);
                        break;
                    }

                    // The player's slowest and fastest rates replace the defaults, and the public
                    // properties report them from here on.
                    if (gPlayer.GetSlowestRate(out gSlowestTimeRate) != HResult.S_OK)
                    {
                        SendError(GraphError.AudioGetSlowestTimeRate);
                        break;
                    }

                    if (gPlayer.GetFastestRate(out gFastestTimeRate) != HResult.S_OK)
                    {
                        SendError(GraphError.AudioGetFastestTimeRate);
                        break;
                    }

                    // Out-of-range rates are clamped and reported, then applied below like any other.
                    if (gTimeRate < gSlowestTimeRate)
                    {
                        // Example: a requested rate of 0.1 with a slowest rate of 0.5 becomes 0.5,
                        // and NotifyTimeRate reports 0.5.
                        gTimeRate = gSlowestTimeRate;

                        var ArgsEx1 = new EventArgsEx() { TimeRate = gTimeRate };
                        NotifyTimeRate?.Invoke(this, ArgsEx1);
                    }
                    if (gTimeRate > gFastestTimeRate)
                    {
                        gTimeRate = gFastestTimeRate;

                        var ArgsEx2 = new EventArgsEx() { TimeRate = gTimeRate };
                        NotifyTimeRate?.Invoke(this, ArgsEx2);
                    }

                    // Only after clamping is the rate handed to the player, narrowed to float.
                    gPlayer.TimeRate = (float)gTimeRate;

                    // ボリューム
                    _ = gPlayer.SetVolume(gVolume);

                    break;
            }
            return;
        }

        /// <summary>
        /// エラーを発信
        /// </summary>
        /// <param name="Messsage">MessageEvent.EventMessageの最大値'47'以下で自由に設定できる</param>
        private void SendError(string Messsage)
        {
            // Raises ErrorMessage synchronously on the calling thread, which for OnChangedState
            // and OnTimer is the thread that raised that event.
            var ArgsEx = new EventArgsEx() { Error = Messsage, };

            ErrorMessage?.Invoke(this, ArgsEx);
        }

        /// <summary>
        /// エラー発生 (イベントで呼ばれる)
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void OnError(object sender, EventArgs e)
        {
            var ArgsEx = (MF_AudioPlayer.EventArgsEx)e;

            // Relays the player's error text unchanged to this object's subscribers.
            var ArgsEx2 = new EventArgsEx() { Error = ArgsEx.Error };

            ErrorMessage?.Invoke(this, ArgsEx2);
        }

        //-------------------------------------------------
        // Timer
        //-------------------------------------------------

        /// <summary>
        /// タイマー開始
        /// </summary>
        private void TimerStart()
        {
            // A timer is created only when none exists, so a running one keeps its phase;
            // AutoReset keeps its default of true, so ticks repeat every 150 ms.
            if (gTimer == null)
            {
                gTimer = new Timer();
                gTimer.Elapsed += OnTimer;
                gTimer.Interval = gTimerInt;
                gTimer.Start();
            }
        }

        /// <summary>
        /// タイマー停止
        /// </summary>
        private void TimerStop()
        {
            // Disposing and nulling the timer lets the next TimerStart build a new one.
            gTimer?.Stop();
            gTimer?.Dispose();
            gTimer = null;
        }

        /// <summary>
        /// タイマー一定間隔ごと (イベントで呼ばれる)
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void OnTimer(object sender, EventArgs e)
        {
            // Elapsed wall time since gStaTime100ns, scaled by the rate, gives the position in
            // 100-ns units; the checks below treat a negative position as not yet reached.
            var CrtTime = (long)((DateTime.Now.Ticks - gStaTime100ns) * gTimeRate);
            bool IsPlay = false;

            // オーディオ再生を要求
            if (gMode == PlayMode.enAudio && gPlayer != null)
            {
                // A first play request fires at any non-negative position; a replay request also
                // needs the position to be before the duration read at Starting.
                if (gPlayReq)
                {
                    if (0 <= CrtTime)
                    {
                        IsPlay = true;
                    }
                }
                else if (gRePlayReq)
                {
                    if (0 <= CrtTime && CrtTime < gDurationTime100ns)
                    {
                        IsPlay = true;
                    }
                }
            }

            if (IsPlay)
            {
                // Both flags are cleared before the player is called, so each request is acted on
                // at most once, even when the call fails.
                gPlayReq = false;
                gRePlayReq = false;

                // A Ready player has no file open yet, so the file is opened with StartTime 0;
                // otherwise the open player is played from the current clock position.
                if (gPlayer.GetState() == MF_AudioPlayer.PlayState.Ready)
                {   /// ※ここで確定再生制御を見てはいけない。呼び出し元状態が表現されるから
                    //  必要であれば、呼び出し遅延処理を設定する事

                    gPlayer.StartTime = 0L;
                    gAudioWait = true;
                    // Recording the request tick and setting gAudioWait holds back NotifyCrtTime
                    // until OnChangedState sees Starting and moves the clock by the delay.
                    gAudioStaTime100ns = DateTime.Now.Ticks;
                    if (gPlayer.Open(gAudioFile) != HResult.S_OK)
                    {
                        // A failed open or play is reported and the tick ends without a
                        // notification; gAudioWait stays set, so later ticks raise none either.
                        SendError(GraphError.AudioOpen);
                        return;
                    }
                }
                else
                {
                    gPlayer.StartTime = CrtTime;
                    gAudioWait = true;
                    gAudioStaTime100ns = DateTime.Now.Ticks;
                    if (gPlayer.Play() != HResult.S_OK)
                    {
                        SendError(GraphError.AudioPlay);
                        return;
                    }
                }
            }

            /// Audio開始時間が加算されていない値を返す様にしている
            /// gAudioStaTime100ns分遅れた時刻を返すから、
            /// [Time]にsetされた値に従い、各図形は同期しようとするので合っている
            if (!gAudioWait)
            {
                var ArgsEx = new EventArgsEx() { CrtTime = CrtTime };
                NotifyCrtTime?.Invoke(this, ArgsEx);
            }
        }
    }
}
