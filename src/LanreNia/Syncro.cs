/*
 * Plays an audio track in step with graph and video panels. SyncroPlayStart takes the latest end
 * time of all panels and collects the play-enabled audio data of the sync panels. It writes that
 * audio to a temporary wave file, places every panel at time zero and starts an AudioPlayer on the
 * file. While playing, the player's current-time notifications are moved onto the parent control's
 * thread, the panel lists are requested from the owner through GraphEvent, and all panels are
 * moved to the reported time until the end time stops playback. Rate and volume changes suspend
 * play, apply the setting and resume at the panels' present time, and SyncroPlayCancel disposes
 * the player and resets every flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// Holds at most one AudioPlayer at a time; whenever a player call returns false,
    /// SyncroPlayCancel is called so the player and the flags are reset together.
    /// </summary>
    internal class Syncro : IDisposable
    {
        //--------------------------------
        // イベント
        //--------------------------------
        public event EventHandler MenuEvent;
        /// <summary>
        /// Raised with empty args; the subscriber is expected to fill SyncGraph and VideoGraph,
        /// which the caller reads back after the invoke.
        /// </summary>
        public event EventHandler GraphEvent;
        /// <summary>
        /// Raised after the player reports a new rate, which is already stored in AppInfo settings
        /// by then.
        /// </summary>
        public event EventHandler TimeRateEvent;
        /// <summary>
        /// Handed to GraphMessage and to UtilityGraph.WriteWaveFile so that warnings and errors
        /// reach the owner.
        /// </summary>
        public event EventHandler MessageEvent;

        public class EventArgsEx : EventArgs
        { 
            public MF_AudioPlayer.PlayState State;
            public List<GraphPanel> SyncGraph;
            public List<GraphPanel> VideoGraph;
        }

        //--------------------------------
        // 実体
        //--------------------------------
        private readonly Control gParentControl;

        private AudioPlayer gSyncroPlayer;      //同期再生
        /// <summary>
        /// Set while a position update runs on the UI thread; current-time notifications that
        /// arrive meanwhile are dropped, not queued.
        /// </summary>
        private bool gSyncroBusy;               //trueの時はイベント送信を抑止する
        private bool gSyncroSuspend;            //設定中断
        /// <summary>
        /// Records that play was running at the moment of suspension, so SyncroPlaySuspendedEnd
        /// restarts the player only in that case.
        /// </summary>
        private bool gSyncroSuspendPlay;        //設定中断中に再生中
        /// <summary>
        /// Checked both before an update is queued and again when it runs, because a cancel can
        /// happen in between.
        /// </summary>
        private bool gSyncroCancel;             //設定終了(イベント抑止)
        /// <summary>
        /// Kept between starts so that an unchanged set of audio can reuse the wave file already
        /// written.
        /// </summary>
        private List<Guid> gSyncroAudioGuid;    //同期再生ファイルに登録したオーディオ
        /// <summary>
        /// The largest LastTimeSec of all panels in player units; any reported position past it
        /// stops playback.
        /// </summary>
        private long gSyncroEnd100ns;           //再生終了時間(単位:100ns)

        private bool gDisposed;

        public Syncro(Control ParentControl)
        {
            gParentControl = ParentControl;
        }

        //--------------------------------
        // 解放
        //--------------------------------
        protected virtual void Dispose(bool Disposing) 
        {
            if (!gDisposed) 
            {
                if (Disposing) 
                {
                    Release();
                }
                gDisposed = true;
            }
        }
        //デストラクタ
        ~Syncro()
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
            gSyncroPlayer?.Dispose();
        }

        //================================
        // セット
        //================================
        //********************************
        // 再生開始
        //********************************
        public bool SyncroPlayStart(List<GraphPanel> SyncGraph, List<GraphPanel> VideoGraph)
        {
            // Without a control there is no window handle for the player and no thread to marshal
            // its callbacks to.
            if (gParentControl == null)
            {
                SyncroPlayCancel();
                return false;
            }

            // Any earlier player is disposed before the new one is made; its handlers are not
            // carried over.
            gSyncroPlayer?.Dispose();
            gSyncroPlayer = new AudioPlayer(gParentControl.Handle);
            gSyncroPlayer.Volume = (float)AppInfo.AppSetting.SyncroVolume;
            gSyncroPlayer.NotifyTimeRate += new EventHandler(OnSyncroPlayTimeRate);
            gSyncroPlayer.NotifyCrtTime  += new EventHandler(OnSyncroPlayCrtTime);
            gSyncroPlayer.ErrorMessage   += new EventHandler(OnSyncroPlayError);

            // Cleared so that time notifications from the new player are processed.
            gSyncroCancel = false;
            gSyncroBusy = false;

            string AudioFile;
            if (SetSyncroData(SyncGraph, VideoGraph, out AudioFile))
            {
                // Panels are placed at time 0 before play, so they line up with the start of the
                // audio.
                SyncroMove(SyncGraph, VideoGraph, 0);
                if (gSyncroPlayer.Play(AudioFile, AppInfo.AppSetting.SyncroTimeRate))
                {
                    var e = new EventArgsEx() {State = MF_AudioPlayer.PlayState.Started};
                    MenuEvent?.Invoke(this, e);
                    return true;
                }
            }

            // Reached when no panel has data, the wave file could not be written, or Play failed.
            SyncroPlayCancel();
            return false;
        }
        //********************************
        // 最初から再生
        // 
        // 再生終了後は、再生開始にすればよいが、
        // 同期再生中は、TimeRture等の変更中の可能性があるので、
        // 強制的に停止して再生開始する(SyncroPlayStartを使用)
        // 
        // PlayRestartだと通常の再生と紛らわしいので、RePlayを使用
        // PlayReStartからRePlayに変更
        //********************************
        public bool SyncroPlayRePlay(List<GraphPanel> SyncGraph, List<GraphPanel> VideoGraph)
        {
            if (gSyncroPlayer == null)
            {
                return false;
            }

            // Restarts from the panels' present time converted to player units; for example 2.5 s
            // becomes 2.5 × PlayTimeUnit.
            if (gSyncroPlayer.RePlay((long)(GetSyncroTimeSec(SyncGraph, VideoGraph) * PlayerConst.PlayTimeUnit)))
            {
                var e = new EventArgsEx() { State = MF_AudioPlayer.PlayState.Started };
                MenuEvent?.Invoke(this, e);
                return true;
            }

            SyncroPlayCancel();
            return false;
        }
        //********************************
        // 再生中止
        //********************************
        public bool SyncroPlayPause()
        {
            if (gSyncroPlayer == null)
            {
                return false;
            }

            if (gSyncroPlayer.Pause())
            {
                var e = new EventArgsEx() { State = MF_AudioPlayer.PlayState.Paused };
                MenuEvent?.Invoke(this, e);
                return true;
            }

            SyncroPlayCancel();
            return false;
        }
        //********************************
        // 停止
        //********************************
        public bool SyncroPlayStop()
        {
            if (gSyncroPlayer == null)
            {
                return false;
            }

            if (gSyncroPlayer.Stop())
            {
                var e = new EventArgsEx() { State = MF_AudioPlayer.PlayState.Stopped };
                MenuEvent?.Invoke(this, e);
                return true;
            }

            SyncroPlayCancel();
            return false;
        }
        //********************************
        // 再生設定中断
        //********************************
        public bool SyncroPlaySuspended()
        {
            if (gSyncroPlayer == null)
            {
                return false;
            }

            // Set before the state check; if the player turns out to be idle, SyncroPlayCancel
            // clears it again.
            gSyncroSuspend = true;

            //プレーヤが停止たら終了
            var e = gSyncroPlayer.GetState();
            // Non means there is nothing to resume, so synchro play ends, and false tells the
            // caller not to apply its setting.
            if (e == MF_AudioPlayer.PlayState.Non)
            {
                SyncroPlayCancel();
                return false;
            }

            //再生中なら、フラグを立てて一時停止する
            if (e == MF_AudioPlayer.PlayState.Started)
            {
                // Marked before Pause so that SyncroPlaySuspendedEnd knows to restart play.
                gSyncroSuspendPlay = true;
                //一時停止(AudioTimeRateDelegate、AudioCrtTimeDelegateを停止するため)
                if (gSyncroPlayer.Pause())
                {
                    return true;
                }
                else
                {
                    SyncroPlayCancel();
                    return false;
                }
            }

            // Paused or stopped: there is nothing to halt, but true still lets the caller apply
            // its setting, and play is not restarted afterwards because gSyncroSuspendPlay stays
            // false.
            return true;
        }
        //********************************
        // 再生設定中断終了
        //********************************
        public bool SyncroPlaySuspendedEnd(List<GraphPanel> SyncGraph, List<GraphPanel> VideoGraph)
        {
            // Resumes at the time the panels report now, worked out by GetSyncroTimeSec.
            return SyncroPlaySuspendedEnd(GetSyncroTimeSec(SyncGraph, VideoGraph));
        }
        //********************************
        // 再生設定中断終了(パラメータ指定)
        //********************************
        public bool SyncroPlaySuspendedEnd(double ReplayTimeSec)
        {
            if (gSyncroPlayer == null)
            {
                return false;
            }

            // A call without an earlier suspend does nothing and reports success.
            if (!gSyncroSuspend)
            {
                return true;
            }
            gSyncroSuspend = false;

            //一時停止中のときは再度再生する
            if (gSyncroSuspendPlay)
            {
                gSyncroSuspendPlay = false;
                // The restart position comes from the caller, so play resumes where the panels
                // stand.
                if (gSyncroPlayer.RePlay((long)(ReplayTimeSec * PlayerConst.PlayTimeUnit)))
                {
                    return true;
                }
                else
                {
                    SyncroPlayCancel();
                    return false;
                }
            }

            return true;
        }
        //********************************
        // 再生終了
        //********************************
        public bool SyncroPlayCancel()
        {
            if (gSyncroPlayer == null)
            {
                return false;
            }

            // With no player present, the method returns early: no flag is reset and no Non state
            // is sent.
            gSyncroPlayer.Dispose();
            gSyncroPlayer = null;

            gSyncroCancel = true;
            gSyncroBusy = false;
            gSyncroSuspend = false;
            gSyncroSuspendPlay = false;
            // Dropping the remembered audio makes the next start write the wave file again.
            gSyncroAudioGuid = null;

            var e = new EventArgsEx() { State = MF_AudioPlayer.PlayState.Non };
            MenuEvent?.Invoke(this, e);

            return true;
        }
        //********************************
        // データ設定
        //********************************
        private bool SetSyncroData(List<GraphPanel> SyncGraph, List<GraphPanel> VideoGraph, out string Audiofile)
        {
            //最終時間の算出
            List<double> syncEndList = new List<double>();
            // The end time takes LastTimeSec from both lists; for example sync panels ending at
            // 12.0 s and 8.5 s and a video panel at 15.0 s give 15.0 s.
            if ((SyncGraph != null) && (SyncGraph.Count != 0))
            {
                for (int i = 0; i < SyncGraph.Count; i++)
                {
                    syncEndList.Add(SyncGraph[i].Series.LastTimeSec);
                }
            }
            if ((VideoGraph != null) && (VideoGraph.Count != 0))
            {
                for (int i = 0; i < VideoGraph.Count; i++)
                {
                    syncEndList.Add(VideoGraph[i].Series.LastTimeSec);
                }
            }
            // No panel in either list means there is nothing to play.
            if (syncEndList.Count == 0)
            {
                gSyncroAudioGuid = null;
                Audiofile = "";
                return false;
            }
            gSyncroEnd100ns = (long)(syncEndList.Max() * PlayerConst.PlayTimeUnit);

            //オーディオのデータが無い
            if ((SyncGraph == null) || (SyncGraph.Count == 0))
            {
                // Video-only play: the end time is known, Audiofile stays empty and success is
                // returned.
                gSyncroAudioGuid = null;
                Audiofile = "";
                return true;
            }

            //オーディオ情報の収集
            var AudioList = new List<GraphData>();
            var AudioGuid = new List<Guid>();
            for (int j = 0; j < SyncGraph.Count; j++)
            {
                List<GraphData> AudioData;
                // Panels for which GetPlayEnabled returns false add no audio; the GraphData of the
                // others are joined into one list and their Guids recorded.
                if (!SyncGraph[j].GetPlayEnabled(out AudioData))
                {
                    continue;
                }

                AudioList.AddRange(AudioData);

                foreach (var temp in AudioData)
                {
                    AudioGuid.Add(temp.GuidValue);
                }
            }

            //オーディオのデータが無い場合の処理
            if (AudioList.Count == 0)
            {
                // Sync panels exist but none has play-enabled audio; this is treated like the
                // video-only case.
                gSyncroAudioGuid = null;
                Audiofile = "";
                return true;
            }

            //オーディオに変化あるか?
            bool SameAudio = true;
            // Audio counts as unchanged only when an earlier set exists, has the same count and
            // contains each new Guid; order is not compared, so [a, b] and [b, a] match.
            if ((gSyncroAudioGuid == null) || (gSyncroAudioGuid.Count == 0))
            {
                 SameAudio = false;
            }
            else if (gSyncroAudioGuid.Count != AudioGuid.Count)
            {
                SameAudio = false;
            }
            else 
            {
                List<bool> Same = new List<bool>();

                foreach(var temp in AudioGuid)
                {
                    Same.Add(gSyncroAudioGuid.Contains(temp));
                }
                if (Same.Contains(false))
                {
                    SameAudio = false;
                }
            }

            //オーディオデータをファイルに書き込み
            Audiofile = GraphInfo.GetTempWaveFile();
            // The temp file path is fixed; the file is rewritten unless the same audio was written
            // before and the file still exists.
            if (SameAudio && File.Exists(Audiofile))
            {
                return true;
            }

            //ファイルに書き込み
            try
            {
                // All collected audio goes into one wave file; a false result ends the start with
                // an empty file name.
                if (!UtilityGraph.WriteWaveFile(Audiofile, AudioList, false, MessageEvent))
                {
                    Audiofile = "";
                    return false;
                }
                // Remembered only after a successful write, so a later start can skip the rewrite.
                gSyncroAudioGuid = AudioGuid;
            }
            catch (Exception e)
            {
                // An exception clears the remembered audio and is passed on as an error message.
                gSyncroAudioGuid = null;
                Audiofile = "";
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, e.Message, e, MessageEvent);
                return false;
            }

            return true;
        }
        //================================
        // カーソル移動
        //================================
        //********************************
        // 移動＆終了処理
        // CrtTime100ns=MFPlayer.GetCurrentPosition()
        // JumpにするとカクカクしたのでPlotMoveSyncを使用
        // VideoGraphは微妙にずれる、やむを得ないか・・・
        //********************************
        private void SyncroMove(List<GraphPanel> SyncGraph, List<GraphPanel> VideoGraph, long CrtTime100ns)
        {
            //終了ボタンの処理
            bool SyncroStop;
            // Clamp: with an end of 15.0 s, a reported 15.2 s moves the panels to 15.0 s and then
            // stops the player.
            if (CrtTime100ns > gSyncroEnd100ns)
            {
                SyncroStop = true;
                CrtTime100ns = gSyncroEnd100ns;
            }
            else
            {
                SyncroStop = false;
            }

            //移動処理
            SyncroGraphMoveSec(SyncGraph, CrtTime100ns / (double)PlayerConst.PlayTimeUnit);
            // Both moves take seconds: the player-unit time divided by PlayTimeUnit.
            SyncroVideoMoveSec(VideoGraph, CrtTime100ns / (double)PlayerConst.PlayTimeUnit);

            //終了処理
            if (SyncroStop)
            {
                // SyncroPlayStop sends MenuEvent with Stopped; the player object is kept, so
                // SyncroPlayRePlay can restart it.
                SyncroPlayStop();
            }
        }
        //********************************
        // Graphのみ移動
        //********************************
        public void SyncroGraphMoveSec(List<GraphPanel> SyncGraph, double CrtTimeSec)
        {
            if ((SyncGraph == null) || (SyncGraph.Count == 0))
            {
                return;
            }

            for (int i = 0; i < SyncGraph.Count; i++)
            {
                double GraphTimeSec;
                // Panels that cannot report their current time are skipped and left where they
                // are.
                if (!SyncGraph[i].Series.GetCrtTimeSec(out GraphTimeSec))
                {
                    continue;
                }

                // The offset is the panel's own time minus the target; a panel at 5.0 s with a
                // target of 3.2 s gets 1.8.
                double OffsetSec = GraphTimeSec - CrtTimeSec;
                SyncGraph[i].PlotMoveSync(OffsetSec, 0);
                SyncGraph[i].DrawAxisX(false);
            }
        }
        //********************************
        // Videoのみ移動
        //********************************
        public void SyncroVideoMove(List<GraphPanel> SyncGraph, List<GraphPanel> VideoGraph)
        {
            double VideoTimeSec;
            // The time comes from the first sync panel that reports one, otherwise from the first
            // video panel that does; if neither reports a time, nothing moves.
            if (GetSyncroGraphTimeSec(SyncGraph, out VideoTimeSec))
            {
                SyncroVideoMoveSec(VideoGraph, VideoTimeSec);
                return;
            }

            if (GetSyncroVideoTimeSec(VideoGraph, out VideoTimeSec))
            {
                SyncroVideoMoveSec(VideoGraph, VideoTimeSec);
                return;
            }
        }
        //********************************
        // Videoのみ移動
        //********************************
        public void SyncroVideoMoveSec(List<GraphPanel> VideoGraph, double CrtTimeSec)
        {
            if ((VideoGraph == null) || (VideoGraph.Count == 0))
            {
                return;
            }

            // Converted once; each panel's Seek.Org is converted into the same units inside the
            // loop.
            long VideoCrtTime100ns = (long)(CrtTimeSec * PlayerConst.PlayTimeUnit);
            for (int i = 0; i < VideoGraph.Count; i++)
            {
                long VideoOrgTime100ns = (long)(VideoGraph[i].Seek.Org * PlayerConst.PlayTimeUnit);
                VideoGraph[i].Series.SetVideoTime100ns(VideoCrtTime100ns, VideoOrgTime100ns);
                // Seek.Crt keeps the time in seconds, not player units.
                VideoGraph[i].Seek.Crt = CrtTimeSec;
            }
        }
        /// <summary>
        /// Returns 0 when no panel in either list reports a current time, so a resume then uses
        /// time 0.
        /// </summary>
        private double GetSyncroTimeSec(List<GraphPanel> SyncGraph, List<GraphPanel> VideoGraph)
        {
            double CrtTimeSec;

            //Graphの時刻
            if (GetSyncroGraphTimeSec(SyncGraph, out CrtTimeSec))
            {
                return CrtTimeSec;
            }
            //Videoの時刻
            if (GetSyncroVideoTimeSec(VideoGraph, out CrtTimeSec))
            {
                return CrtTimeSec;
            }
            return 0;
        }
        private bool GetSyncroGraphTimeSec(List<GraphPanel> SyncGraph, out double CrtTimeSec)
        {
            if ((SyncGraph != null) && (SyncGraph.Count != 0))
            {
                for (int i = 0; i < SyncGraph.Count; i++)
                {
                    if (SyncGraph[i].Series.GetCrtTimeSec(out CrtTimeSec))
                    {
                        return true;
                    }
                }
            }

            CrtTimeSec = 0;
            return false;
        }
        private bool GetSyncroVideoTimeSec(List<GraphPanel> VideoGraph, out double CrtTimeSec)
        {
            if ((VideoGraph != null) && (VideoGraph.Count != 0))
            {
                for (int i = 0; i < VideoGraph.Count; i++)
                {
                    if (VideoGraph[i].Series.GetCrtTimeSec(out CrtTimeSec))
                    {
                        return true;
                    }
                }
            }

            CrtTimeSec = 0;
            return false;
        }

        //================================
        // 状態取得
        //================================
        //********************************
        // 状態取得
        //********************************
        public MF_AudioPlayer.PlayState GetState()
        {
            if (gSyncroPlayer == null)
            {
                return MF_AudioPlayer.PlayState.Non;
            }

            return gSyncroPlayer.GetState();
        }

        //================================
        // デリゲート
        //================================
        //********************************
        // 再生速度取得
        //********************************
        private delegate void AudioTimeRateDelegate(EventArgs e);
        /// <summary>
        /// Runs on whatever thread the player notifies on; BeginInvoke queues the work onto the
        /// parent control's thread without waiting.
        /// </summary>
        private void OnSyncroPlayTimeRate(object sender, EventArgs e)
        {
            if (gParentControl == null)
            {
                return;
            }

            var TimeRateDelegate = new AudioCrtTimeDelegate(OnSyncroPlayTimeRate);
            gParentControl.BeginInvoke(TimeRateDelegate, e);
        }
        private void OnSyncroPlayTimeRate(EventArgs e)
        {
            var FormArgs = (AudioPlayer.EventArgsEx)e;

            // The rate reported by the player is saved in settings before listeners are told.
            AppInfo.AppSetting.SyncroTimeRate = FormArgs.TimeRate;

            var e2 = new EventArgsEx();
            TimeRateEvent?.Invoke(this, e2);
        }

        //********************************
        // 現在時刻取得
        //********************************
        private delegate void AudioCrtTimeDelegate(EventArgs e);
        private void OnSyncroPlayCrtTime(object sender, EventArgs e)
        {
            if (gParentControl == null)
            {
                return;
            }

            // After a cancel, or while an update is running on the UI thread, further positions
            // are discarded.
            if (gSyncroCancel || gSyncroBusy)
            {
                return;
            }

            var TimeRateDelegate = new AudioCrtTimeDelegate(OnSyncroPlayCrtTime);
            gParentControl.BeginInvoke(TimeRateDelegate, e);
        }
        private void OnSyncroPlayCrtTime(EventArgs e)
        {
            // The cancel may have happened after this update was queued.
            if (gSyncroCancel)
            {
                return;
            }
            // Busy spans the GraphEvent and the move, so notifications that arrive during them are
            // dropped.
            gSyncroBusy = true;

            var PlayerArgs = (AudioPlayer.EventArgsEx)e;
            var FormArgs = new EventArgsEx();
            // Listeners fill SyncGraph and VideoGraph; if none does, both stay null, the move
            // methods return at once and only the end check takes effect.
            GraphEvent?.Invoke(this, FormArgs);

            //移動
            SyncroMove(FormArgs.SyncGraph, FormArgs.VideoGraph, PlayerArgs.CrtTime);

            gSyncroBusy = false;
        }

        //********************************
        // エラー(同期再生)
        //********************************
        private delegate void AudioErrorDelegate(EventArgs e);
        private void OnSyncroPlayError(object sender, EventArgs e)
        {
            if (gParentControl == null)
            {
                return;
            }

            // Errors are handled on the control's thread like the other player callbacks.
            var ErrorDelegate = new AudioErrorDelegate(OnSyncroPlayError);
            gParentControl.BeginInvoke(ErrorDelegate, e);
        }
        private void OnSyncroPlayError(EventArgs e)
        {
            var FormArgs = (AudioPlayer.EventArgsEx)e;

            //再生終了処理
            SyncroPlayCancel();

            // The player is cancelled first, and then the player's Error text is sent as an error
            // message.
            GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, FormArgs.Error, null, MessageEvent);
        }

        //================================
        // 外部設定
        //================================
        //********************************
        // FormInfo同期再生
        //********************************
        public void OnSyncroTimeRate(object sender, EventArgs e)
        {
            // The requested rate is saved to settings even when no player exists, so the next
            // start uses it.
            var arg = (FormGraphInfo.EventArgsEx)e;
            AppInfo.AppSetting.SyncroTimeRate = arg.SyncroTimeRate;
            
            if (gSyncroPlayer == null)
            {
                return;
            }

            //速すぎ遅すぎチェック
            if (arg.SyncroTimeRate > gSyncroPlayer.FastestTimeRate)
            {
                AppInfo.AppSetting.SyncroTimeRate = gSyncroPlayer.FastestTimeRate;
                arg.SyncroTimeRate = AppInfo.AppSetting.SyncroTimeRate;
                GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.OutOfTimeRate, MessageEvent);
                return;
            }
            else if (arg.SyncroTimeRate < gSyncroPlayer.SlowestTimeRate)
            {
                AppInfo.AppSetting.SyncroTimeRate = gSyncroPlayer.SlowestTimeRate;
                arg.SyncroTimeRate = AppInfo.AppSetting.SyncroTimeRate;
                GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.OutOfTimeRate, MessageEvent);
                return;
            }

            //再生中だったら、設定を反映させて再スタート
            if (SyncroPlaySuspended())
            {
                // Set between suspend and resume, so the rate changes while the player is paused.
                gSyncroPlayer.TimeRate = AppInfo.AppSetting.SyncroTimeRate;
                var e2 = new EventArgsEx();
                GraphEvent?.Invoke(this, e2);
                // The panel lists come from the GraphEvent just raised, and play resumes at the
                // time those panels report.
                SyncroPlaySuspendedEnd(e2.SyncGraph, e2.VideoGraph);
            }
        }

        public void OnSyncroVolume(object sender, EventArgs e)
        {
            var arg = (FormGraphInfo.EventArgsEx)e;
            // Saved to settings first, so the next SyncroPlayStart uses it even when nothing is
            // playing.
            AppInfo.AppSetting.SyncroVolume = arg.SyncroVolume;

            if (gSyncroPlayer == null)
            {
                return;
            }

            //再生中だったら、設定を反映させて再スタート
            if (SyncroPlaySuspended())
            {
                // As with the rate, the volume is applied while play is suspended and then resumed
                // at the panels' time.
                gSyncroPlayer.Volume = (float)AppInfo.AppSetting.SyncroVolume;
                var e2 = new EventArgsEx();
                GraphEvent?.Invoke(this, e2);
                SyncroPlaySuspendedEnd(e2.SyncGraph, e2.VideoGraph);
            }
        }
    }
}
