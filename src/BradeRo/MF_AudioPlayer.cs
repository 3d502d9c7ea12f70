/*
 * Plays a media URL through a Media Foundation media session and reports progress as .NET events.
 * Open replaces any previous session, resolves the URL to a media source and builds a partial
 * topology with one branch per selected stream. It then hands that topology to the session, which
 * reports back asynchronously through IMFAsyncCallback.Invoke on a Media Foundation worker thread.
 * When the topology is ready, OnTopologyReady fetches the video display control and starts
 * playback at StartTime. Play, Pause and Stop set pending states, and the session events set the
 * settled ones; both sides take gStateLock for these changes. Shutdown closes the session before
 * shutting Media Foundation down.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Management;
using System.Threading;
using MediaFoundation;
using MediaFoundation.Misc;
using MediaFoundation.EVR;

namespace BradeRo
{
    /// <summary>
    /// Registered with the session as its IMFAsyncCallback, so every session event arrives in
    /// Invoke on a Media Foundation thread, not on the thread that called Open or Play.
    /// </summary>
    public class MF_AudioPlayer : COMBase, IMFAsyncCallback
    {
        #region Event-Handler

        /// <summary>
        /// Raised with an EventArgsEx whose State holds the player state. It fires on the caller's
        /// thread for commands and on the callback thread for session events, so a Windows Forms
        /// handler must marshal to the UI thread itself.
        /// </summary>
        public event EventHandler ChangedState;
        /// <summary>
        /// Raised with only Error filled in; the text is built from the failing HResult. gState has
        /// already been reset to Ready when handlers run.
        /// </summary>
        public event EventHandler ErrorMessage;
        public class EventArgsEx : EventArgs
        {
            /// <summary>
            /// Stays Non in ErrorMessage arguments, because only SendNotifyState fills it in.
            /// </summary>
            public PlayState State = PlayState.Non;
            public string Error = "";
            public EventArgsEx() { }
        }

        /// <summary>
        /// Reads gState at the moment of the call. A listener may therefore see a state the
        /// callback thread has set since the change that prompted the call.
        /// </summary>
        protected void SendNotifyState()
        {
            // State-Change Message senden
            EventArgsEx E = new EventArgsEx();
            E.State = gState;
            ChangedState?.Invoke(this, E);
        }

        // Play-State Enum
        public enum PlayState
        {
            /// <summary>
            /// Non is only the EventArgsEx default; a new player starts in Ready, and
            /// SendNotifyError and the end of presentation both return to Ready.
            /// </summary>
            Non = 0,
            Ready,
            /// <summary>
            /// Set by Open once the topology is handed over; left when StartPlayback sets Starting
            /// on topology ready.
            /// </summary>
            OpenPending,
            Starting,
            /// <summary>
            /// Set only by Play after StartPlayback, and held until MESessionStarted sets Started.
            /// </summary>
            StartPending,
            Started,
            /// <summary>
            /// PausePending and Stopping are held from Pause or Stop until MESessionPaused or
            /// MESessionStopped arrives.
            /// </summary>
            PausePending,
            Paused,
            Stopping,
            Stopped
        };

        #endregion

        // Wiedergabe-Rate
        public float TimeRate = 1.0f;


        // Private Member
        private IMFMediaSession gSession = null;
        /// <summary>
        /// Owned by the player from CreateMediaSource until CloseSession shuts it down and releases
        /// it.
        /// </summary>
        private IMFMediaSource gSource = null;
        /// <summary>
        /// Taken from the session in Open and read by GetCurrentTime; released in CloseSession.
        /// </summary>
        private IMFPresentationClock gPresentationClock = null;
        /// <summary>
        /// Starts as Ready, and Play accepts only Paused or Stopped. The first start of a newly
        /// opened file therefore comes from OnTopologyReady, not from Play.
        /// </summary>
        private PlayState gState = PlayState.Ready;
        /// <summary>
        /// Held while gState is checked and set, so a session event arriving on the callback
        /// thread can't be overwritten between the two.
        /// </summary>
        private readonly object gStateLock = new object();
        /// <summary>
        /// Start position in 100-nanosecond units, passed to IMFMediaSession.Start; negative values
        /// are clamped to 0. Playback does not advance it, so Play after Pause or Stop starts again
        /// from this value, not from the paused position.
        /// </summary>
        public long StartTime = 0;
        /// <summary>
        /// Non-null only when the resolved topology produced a video renderer. It is set in
        /// OnTopologyReady, released in CloseSession, and tested by HasVideo, Repaint and
        /// ResizeVideo.
        /// </summary>
        private IMFVideoDisplayControl gVideoDisplay = null;
        /// <summary>
        /// Window handle given to each video renderer activation object built in CreateVideoBranch.
        /// </summary>
        private readonly IntPtr gCanvasHandle = IntPtr.Zero;
        /// <summary>
        /// Set by OnSessionClosed when MESessionClosed arrives, and waited on by CloseSession.
        /// Shutdown closes it and sets it to null, which turns later Shutdown calls into no-ops.
        /// </summary>
        private AutoResetEvent gCloseEvent = null;
        /// <summary>
        /// Read from the presentation descriptor in CreateTopologyFromSource. It keeps its last
        /// value after the session is closed and is 0 until a topology has been built.
        /// </summary>
        private long gDuration = 0;

        /// <summary>
        /// Media Foundation is started once per instance, and a failing MFStartup throws out of the
        /// constructor; Shutdown makes the matching MFShutdown call.
        /// </summary>
        public MF_AudioPlayer(IntPtr CanvasHandle)
        {
            gCanvasHandle = CanvasHandle;
            // Created non-signalled, so the first WaitOne in CloseSession blocks until the session
            // reports MESessionClosed.
            gCloseEvent = new AutoResetEvent(false);
            MFError.ThrowExceptionForHR(MFExtern.MFStartup(0x00010070, MFStartup.Full));
        }

        /// <summary>
        /// Resets to Ready before raising the event. After a reported failure, Play, Pause and Stop
        /// return E_FAIL until a new Open or a session event moves gState on.
        /// </summary>
        protected void SendNotifyError(HResult hr)
        {
            lock (gStateLock)
                gState = PlayState.Ready;   // in Ready-Status setzen

            // Error Message senden
            EventArgsEx E = new EventArgsEx();
            E.Error = "Error in MediaFoundation " + hr.ToString();
            ErrorMessage?.Invoke(this, E);
        }

        /// <summary>
        /// Returns E_FAIL for an empty URL or a failed step. If an exception is thrown, it raises
        /// ErrorMessage and returns the exception's HResult. Open never calls Start itself: the
        /// READY topology status that later arrives in Invoke leads to OnTopologyReady, which
        /// starts playback.
        /// </summary>
        public HResult Open(string URL)
        {
            try
            {
                // URL muss drin sein
                if (URL == null || URL == "")
                    return HResult.E_FAIL;

                // Session muss da sein, falls nicht erzeugen
                if (!CreateSession())
                    return HResult.E_FAIL;

                // Medien - Quelle öffnen
                if (!CreateMediaSource(URL))
                    return HResult.E_FAIL;

                // Topologie erzeugen
                if (!CreateTopologyFromSource(out IMFTopology Topology))
                    return HResult.E_FAIL;

                // Topologie setzen
                // OpenPending is set first: the start on topology ready may follow at once on the
                // callback thread.
                gState = PlayState.OpenPending;
                // The session resolves the partial topology asynchronously; its progress comes
                // back as MESessionTopologyStatus events in Invoke.
                HResult hr = gSession.SetTopology(MFSessionSetTopologyFlags.None, Topology);
                MFError.ThrowExceptionForHR(hr);

                // Presentation - Clock holen
                hr = gSession.GetClock(out IMFClock pClock);
                MFError.ThrowExceptionForHR(hr);

                // Presentation - Clock in Playback setzen
                gPresentationClock = (IMFPresentationClock)pClock;
                // Reports OpenPending unless the callback thread has already moved gState on,
                // since SendNotifyState reads the current value.
                SendNotifyState();                      // an alle melden
                // Only this method's reference is released; the session keeps the topology it was
                // given.
                SafeRelease(Topology);
                return hr;
            }
            catch (Exception ex)
            {
                // For a COMException raised by MFError.ThrowExceptionForHR, GetHRForException
                // gives back the original failure code.
                HResult hr = (HResult)Marshal.GetHRForException(ex);
                SendNotifyError(hr);                    // Error-Message senden
                gState = PlayState.Ready;
                return hr;
            }
        }

        /// <summary>
        /// Resumes from Paused or restarts from Stopped; any other state returns E_FAIL, including
        /// Ready after the end of presentation. StartPlayback passes StartTime to Start, so
        /// playback continues from there rather than from the paused position.
        /// </summary>
        public HResult Play()
        {
            try
            {
                HResult hr = HResult.S_OK;
                if ((gState != PlayState.Paused) && (gState != PlayState.Stopped))
                    return HResult.E_FAIL;

                // Session gültig ?
                if ((gSession == null) || (gSource == null))
                    MFError.ThrowExceptionForHR(HResult.E_UNEXPECTED);

                // Starte Playback
                StartPlayback();
                // StartPlayback has already reported Starting, so listeners see Starting and then
                // StartPending. The change to Started comes only from MESessionStarted, which may
                // already have arrived on the callback thread; it is not overwritten.
                lock (gStateLock)
                {
                    if (gState == PlayState.Starting)
                        gState = PlayState.StartPending;
                }
                SendNotifyState();                      // an alle melden

                return hr;
            }
            catch (Exception ex)
            {
                HResult hr = (HResult)Marshal.GetHRForException(ex);
                SendNotifyError(hr);                    // Error-Message senden
                return hr;
            }
        }

        // Player pausieren
        public HResult Pause()
        {
            try
            {
                HResult hr = HResult.S_OK;
                // PausePending counts as not started, so a second Pause before MESessionPaused
                // returns E_FAIL.
                if (gState != PlayState.Started)
                    return HResult.E_FAIL;

                // Session gültig ?
                if ((gSession == null) || (gSource == null))
                    MFError.ThrowExceptionForHR(HResult.E_UNEXPECTED);

                // Pause
                hr = gSession.Pause();
                MFError.ThrowExceptionForHR(hr);
                // MESessionPaused may already have arrived on the callback thread.
                lock (gStateLock)
                {
                    if (gState == PlayState.Started)
                        gState = PlayState.PausePending;
                }
                SendNotifyState();                      // an alle melden

                return hr;
            }
            catch (Exception ex)
            {
                HResult hr = (HResult)Marshal.GetHRForException(ex);
                SendNotifyError(hr);                    // Error-Message senden
                return hr;
            }
        }
        // Player stoppen
        public HResult Stop()
        {
            try
            {
                HResult hr = HResult.S_OK;
                // Refused while a start or pause is still pending, for example in StartPending or
                // PausePending, because only the settled states pass.
                if ((gState != PlayState.Started) && (gState != PlayState.Paused))
                    return HResult.E_FAIL;

                // Session gültig ?
                if ((gSession == null) || (gSource == null))
                    MFError.ThrowExceptionForHR(HResult.E_UNEXPECTED);

                // Stop
                hr = gSession.Stop();
                MFError.ThrowExceptionForHR(hr);
                // MESessionStopped may already have arrived on the callback thread.
                lock (gStateLock)
                {
                    if ((gState == PlayState.Started) || (gState == PlayState.Paused))
                        gState = PlayState.Stopping;
                }
                SendNotifyState();                      // an alle melden

                return hr;
            }
            catch (Exception ex)
            {
                HResult hr = (HResult)Marshal.GetHRForException(ex);
                SendNotifyError(hr);                    // Error-Message senden
                return hr;
            }
        }

        // Player - Shutdown
        public HResult Shutdown()
        {
            try
            {
                HResult hr = HResult.S_OK;
                // gCloseEvent doubles as the not-yet-shut-down flag. CloseSession needs it and a
                // running Media Foundation, so the session is closed first, then MFShutdown runs,
                // and only then is the event closed.
                if (gCloseEvent != null)
                {
                    // Schließe alte Session
                    CloseSession();

                    // Foundation runterfahren
                    hr = MFExtern.MFShutdown();
                    // If MFShutdown fails, gCloseEvent is still set, so a later Shutdown makes the
                    // attempt again.
                    MFError.ThrowExceptionForHR(hr);

                    // Event schließen
                    gCloseEvent.Close();
                    gCloseEvent = null;
                }
                return hr;
            }
            catch (Exception ex)
            {
                // Unlike the playback commands, Shutdown raises no ErrorMessage on failure; the
                // caller only gets the HResult.
                HResult hr = (HResult)Marshal.GetHRForException(ex);
                return hr;
            }
        }

        // Player - Repaint
        public HResult Repaint()
        {
            HResult hr = HResult.S_OK;
            // With no video renderer there is nothing to repaint, and S_OK is returned.
            if (gVideoDisplay != null)
            {
                try
                {
                    hr = gVideoDisplay.RepaintVideo();
                    MFError.ThrowExceptionForHR(hr);
                    return hr;
                }
                catch (Exception ex)
                {
                    hr = (HResult)Marshal.GetHRForException(ex);
                    return hr;
                }
            }
            return hr;
        }

        // Player - Resize
        public HResult ResizeVideo(short width, short height)
        {
            HResult hr = HResult.S_OK;
            if (gVideoDisplay != null)
            {
                try
                {
                    // Position auf ganze Fläche
                    MFVideoNormalizedRect nr = new MFVideoNormalizedRect();
                    // A normalized rectangle from 0 to 1 on both axes selects the whole video
                    // frame as the source.
                    nr.left = 0.0f;
                    nr.right = 1.0f;
                    nr.top = 0.0f;
                    nr.bottom = 1.0f;

                    MFRect r = new MFRect();
                    // Destination rectangle in client pixels of the canvas window. For example,
                    // width 640 and height 480 give (0,0) to (640,480), and the video is scaled
                    // into it; short limits both values to 32767.
                    r.left = 0;
                    r.top = 0;
                    r.right = width;
                    r.bottom = height;

                    hr = gVideoDisplay.SetVideoPosition(nr, r);
                    MFError.ThrowExceptionForHR(hr);
                    return hr;
                }
                catch (Exception ex)
                {
                    hr = (HResult)Marshal.GetHRForException(ex);
                    return hr;
                }
            }
            return hr;
        }

        // gibt den Player - Status wieder
        public PlayState GetState() { return gState; }

        // Gibt die geringste Ableitung vom Timeline
        public HResult GetSlowestRate(out float SlowestRate)
        {
            try
            {
                IMFRateSupport pRateSupport = null;
                // The rate service is looked up on each call. Failures take the exception path,
                // which sets the out value to 0 and returns the HResult.
                MFError.ThrowExceptionForHR(MFExtern.MFGetService(
                            gSession,
                            MFServices.MF_RATE_CONTROL_SERVICE,
                            typeof(IMFRateSupport).GUID,
                            out object obj));
                pRateSupport = (IMFRateSupport)obj;
                // true allows thinned playback, which can widen the reported range beyond what
                // full-frame playback supports.
                MFError.ThrowExceptionForHR(pRateSupport.GetSlowestRate(
                                                    MFRateDirection.Forward,
                                                    true,
                                                    out SlowestRate));
                return HResult.S_OK;
            }
            catch (Exception ex)
            {
                SlowestRate = 0.0f;
                return (HResult)Marshal.GetHRForException(ex);
            }
        }

        // Gibt die schnellste Ableitung vom Timeline
        public HResult GetFastestRate(out float FastestRate)
        {
            // Same lookup as GetSlowestRate, with thinning allowed and the forward direction; a
            // failure yields 0 and the HResult.
            try
            {
                IMFRateSupport pRateSupport = null;
                MFError.ThrowExceptionForHR(MFExtern.MFGetService(
                            gSession,
                            MFServices.MF_RATE_CONTROL_SERVICE,
                            typeof(IMFRateSupport).GUID,
                            out object obj));
                pRateSupport = (IMFRateSupport)obj;
                MFError.ThrowExceptionForHR(pRateSupport.GetFastestRate(
                                                    MFRateDirection.Forward,
                                                    true,
                                                    out FastestRate));
                return HResult.S_OK;
            }
            catch (Exception ex)
            {
                FastestRate = 0.0f;
                return (HResult)Marshal.GetHRForException(ex);
            }
        }

        // Hat der Player ein Videofenster ?
        public bool HasVideo() { return gVideoDisplay != null; }

        // Gibt die aktuelle Position wieder
        public HResult GetCurrentTime(out long CurrentTime)
        {
            try
            {
                // The presentation clock time is in 100-nanosecond units. Before Open has set the
                // clock, the call on a null reference throws, and the result is 0 with a failing
                // HResult.
                HResult hr = gPresentationClock.GetTime(out CurrentTime);
                MFError.ThrowExceptionForHR(hr);
                return hr;
            }
            catch (Exception ex)
            {
                CurrentTime = 0;
                return (HResult)Marshal.GetHRForException(ex);
            }
        }

        // Gibt die Dauer wieder
        public HResult GetDurationTime(out long DurationTime)
        {
            // Cached by the last topology build, so no COM call is made here.
            DurationTime = gDuration;       // Ergebnis in 100-Nano-Sekunden
            return HResult.S_OK;
        }

        // Gibt die Lautstärke wieder
        public HResult GetVolume(out float MasterVolume)
        {
            try
            {
                // The policy volume service gives the session-wide IMFSimpleAudioVolume, whose
                // master volume runs from 0.0 (silent) to 1.0 (full).
                MFError.ThrowExceptionForHR(MFExtern.MFGetService(
                    gSession,
                    MFServices.MR_POLICY_VOLUME_SERVICE,
                    typeof(IMFSimpleAudioVolume).GUID,
                    out object obj));
                IMFSimpleAudioVolume pConfig = (IMFSimpleAudioVolume)obj;
                MFError.ThrowExceptionForHR(pConfig.GetMasterVolume(out MasterVolume));
                return HResult.S_OK;
            }
            catch (Exception ex)
            {
                MasterVolume = 0.0f;
                return (HResult)Marshal.GetHRForException(ex);
            }
        }
        // Setzt die Lautstärke
        public HResult SetVolume(float MasterVolume)
        {
            try
            {
                MFError.ThrowExceptionForHR(MFExtern.MFGetService(
                    gSession,
                    MFServices.MR_POLICY_VOLUME_SERVICE,
                    typeof(IMFSimpleAudioVolume).GUID,
                    out object obj));
                IMFSimpleAudioVolume pConfig = (IMFSimpleAudioVolume)obj;
                // The level goes to the interface unchecked; a value the interface rejects comes
                // back as its HResult.
                MFError.ThrowExceptionForHR(pConfig.SetMasterVolume(MasterVolume));
                return HResult.S_OK;
            }
            catch (Exception ex)
            {
                return (HResult)Marshal.GetHRForException(ex);
            }
        }

        #region IMFAsyncCallback

        // Callback liefert die Parameter für die Event-Verarbeitung
        HResult IMFAsyncCallback.GetParameters(out MFASync pdwFlags, out MFAsyncCallbackQueue pdwQueue)
        {
            // Declares a short-running callback on the standard work queue. Invoke, and every
            // handler it raises, runs on a shared Media Foundation worker thread.
            pdwFlags = MFASync.FastIOProcessingCallback;
            pdwQueue = MFAsyncCallbackQueue.Standard;
            return HResult.S_OK;
        }

        // Callback wird aufgerufen, um Event zu Verarbeiten
        // hier empfangene Events werden auf eigene Events geworfen.
        HResult IMFAsyncCallback.Invoke(IMFAsyncResult Result)
        {
            // Initialised so that the finally block can test meType even when EndGetEvent or
            // GetType throws.
            IMFMediaEvent pEvent = null;
            MediaEventType meType = MediaEventType.MEUnknown;
            try
            {
                // Hole das Event, das diesen Callback ausgelöst hat.
                MFError.ThrowExceptionForHR(gSession.EndGetEvent(Result, out pEvent));

                // Hole EventType
                MFError.ThrowExceptionForHR(pEvent.GetType(out meType));

                // Hole Status
                MFError.ThrowExceptionForHR(pEvent.GetStatus(out HResult hrStatus));
                // A failed status on any event is reported through ErrorMessage and resets gState
                // to Ready; the event type is then not acted on.
                if (Succeeded(hrStatus))
                {
                    switch (meType)
                    {
                        case MediaEventType.MESessionTopologyStatus:    // Decoder

                            // Only the READY topology status starts playback; other topology
                            // statuses are ignored.
                            MFError.ThrowExceptionForHR(pEvent.GetUINT32(MFAttributesClsid.MF_EVENT_TOPOLOGY_STATUS, out int v));
                            if ((int)v == (int)MF_TOPOSTATUS.READY)
                                OnTopologyReady();
                            break;

                        case MediaEventType.MESessionStarted:
                            OnSessionStarted();
                            break;
                        case MediaEventType.MESessionPaused:
                            OnSessionPaused();
                            break;

                        case MediaEventType.MESessionStopped:
                            OnSessionStopped();
                            break;

                        // Unblocks CloseSession, which is waiting on gCloseEvent.
                        case MediaEventType.MESessionClosed:
                            OnSessionClosed();
                            break;

                        // End of presentation returns the player to Ready, so Play then returns
                        // E_FAIL and a new Open is needed to play again.
                        case MediaEventType.MEEndOfPresentation:
                            OnPresentationEnded();
                            break;
                    };
                }
                else
                {
                    SendNotifyError(hrStatus);
                }
            }
            finally
            {
                // After MESessionClosed no further event is requested, which ends the loop
                // CreateSession started with BeginGetEvent. Any other event, including one with a
                // failed status, requests the next one.
                if (meType != MediaEventType.MESessionClosed)
                {
                    // Fordern Sie das nächste Ereignis an.
                    MFError.ThrowExceptionForHR(gSession.BeginGetEvent(this, null));
                }
                // The event object is released whether or not handling succeeded.
                SafeRelease(pEvent);
            }
            return HResult.S_OK;
        }

        /// <summary>
        /// Runs on the callback thread once the session has resolved the topology. The renderer is
        /// created only during resolution, so the display control can be fetched here but not while
        /// the topology is built. Any result other than S_OK leaves gVideoDisplay null.
        /// </summary>
        protected void OnTopologyReady()
        {
            // Fordert Video Rendering Service an
            try
            {
                HResult hr = MFExtern.MFGetService(
                    gSession,
                    MFServices.MR_VIDEO_RENDER_SERVICE,
                    typeof(IMFVideoDisplayControl).GUID,
                    out object ppvObject);
                if (hr != HResult.S_OK)
                    gVideoDisplay = null;
                else
                    gVideoDisplay = (IMFVideoDisplayControl)ppvObject;
            }
            catch (System.InvalidCastException)
            {
                gVideoDisplay = null;
            }
            try
            {
                // Start das Lesen bei StartTime.
                StartPlayback();
            }
            catch (Exception ex)
            {
                // Start failures are reported through ErrorMessage, so no exception from
                // StartPlayback reaches Invoke.
                HResult hr = (HResult)Marshal.GetHRForException(ex);
                SendNotifyError(hr);                    // Error-Message senden
            }
        }

        /// <summary>
        /// Sets Started from whichever state preceded it. The pending-state checks in Play, Pause
        /// and Stop leave such a settled state in place if it arrives first.
        /// </summary>
        protected void OnSessionStarted()
        {
            lock (gStateLock)
                gState = PlayState.Started;
            SendNotifyState();                  // an alle melden
        }

        protected void OnSessionPaused()
        {
            lock (gStateLock)
                gState = PlayState.Paused;
            SendNotifyState();                  // an alle melden
        }

        protected void OnSessionStopped()
        {
            lock (gStateLock)
                gState = PlayState.Stopped;
            SendNotifyState();                  // an alle melden
        }

        /// <summary>
        /// Changes no state; its only job is to release the thread waiting in CloseSession.
        /// </summary>
        protected void OnSessionClosed()
        {
            // Unblock the CloseSession method.
            gCloseEvent.Set();
        }

        protected void OnPresentationEnded()
        {
            lock (gStateLock)
                gState = PlayState.Ready;
            SendNotifyState();                  // an alle melden
        }

        /// <summary>
        /// Shared by the first start (OnTopologyReady, callback thread) and Play (caller thread).
        /// If SetRate or Start throws, the exception goes to the caller, and both callers report
        /// it.
        /// </summary>
        protected void StartPlayback()
        {
            // Falsche Startposition
            if (StartTime < 0)
                StartTime = 0;  // also von vorne

            // The rate control is taken from the session on every start, so a TimeRate changed
            // between starts takes effect at the next start. SetRate is called with thinning off,
            // so a rate outside the unthinned range fails; for example, 2.0 asks for double speed.
            MFError.ThrowExceptionForHR(MFExtern.MFGetService(
                                        gSession,
                                        MFServices.MF_RATE_CONTROL_SERVICE,
                                        typeof(IMFRateControl).GUID,
                                        out object obj));
            IMFRateControl rs = (IMFRateControl)obj;

            // nun Start bzw. Restart 
            gState = PlayState.Starting;
            // Starting is reported before SetRate and Start run, so listeners see it ahead of any
            // state the session events produce.
            SendNotifyState();                  // an alle melden

            // Setze die Wiedergabe-Rate
            MFError.ThrowExceptionForHR(rs.SetRate(false, TimeRate));       // 1.0 = normale Rate

            // Setze die neuen Start-Daten und starte
            MFError.ThrowExceptionForHR(gSession.Start(Guid.Empty, new PropVariant(StartTime)));
        }

        // Mediasession (er)zeugen
        protected bool CreateSession()
        {
            // neue Session darf nur vorhanden sein, wenn alte geschlossen wurde
            if (!CloseSession())
                return false;

            // Neue Session anlegen
            MFError.ThrowExceptionForHR(MFExtern.MFCreateMediaSession(null, out gSession));
            // Starts the event loop that Invoke keeps alive by requesting the next event each
            // time. Without it no topology-ready event would arrive, and playback would never
            // start.
            MFError.ThrowExceptionForHR(gSession.BeginGetEvent(this, null));

            return true;
        }

        // Session schließen
        protected bool CloseSession()
        {
            // The display control came from the current session's renderer, so it is dropped
            // before the session goes away; HasVideo is false afterwards.
            if (gVideoDisplay != null)
            {
                SafeRelease(gVideoDisplay);
                gVideoDisplay = null;
            }
            if (gSession != null)
            {
                // Close completes asynchronously: MESessionClosed reaches OnSessionClosed, which
                // sets gCloseEvent. The wait is capped at 5000 ms. On timeout, false is returned
                // with source and session still held, and CreateSession then fails, so Open
                // returns E_FAIL.
                MFError.ThrowExceptionForHR(gSession.Close());

                // Wait for the close operation to complete
                if (!gCloseEvent.WaitOne(5000, true))
                    return false;           // abgelaufen
            }

            // den MediaSource schliessen
            if (gSource != null)
            {
                // shutdown
                MFError.ThrowExceptionForHR(gSource.Shutdown());
                // Release tha Source
                SafeRelease(gSource);
                // Start neu
                gSource = null;
            }
            // die Session schliessen
            if (gSession != null)
            {
                // The session is shut down only after Close has completed and the source has been
                // shut down.
                MFError.ThrowExceptionForHR(gSession.Shutdown());
                SafeRelease(gSession);
                gSession = null;
            }

            // Wenn vorhanden, Presentation-Clock freigeben
            if (gPresentationClock != null)
            {
                // Released last; GetCurrentTime fails until the next Open sets a new clock.
                SafeRelease(gPresentationClock);
                gPresentationClock = null;
            }

            return true;
        }

        // MediaSource anzulegen
        protected bool CreateMediaSource(string URL)
        {
            // Starts as null so the finally block can release it whether or not the resolver was
            // created.
            IMFSourceResolver pSourceResolver = null;
            try
            {
                if (URL == null || URL == "")
                    return false;

                // Hole den SourceResolver
                MFError.ThrowExceptionForHR(MFExtern.MFCreateSourceResolver(out pSourceResolver));
                // das erzeugte Objekt ist eine IMFMediaSource
                MFObjectType ObjectType = MFObjectType.Invalid;
                // eigentliche Source erzeugen, CreateFromURL kann auch SourceStreams erzeugen
                // Hier nur SourceFile ist erlaubt
                MFError.ThrowExceptionForHR(pSourceResolver.CreateObjectFromURL(
                                URL,
                                MFResolution.MediaSource,
                                null,
                                out ObjectType,
                                out object SourcePtr));
                // The cast queries the returned object for IMFMediaSource and throws
                // InvalidCastException if it lacks that interface. This and any resolver failure
                // propagate to Open's handler, which raises ErrorMessage.
                gSource = (IMFMediaSource)SourcePtr;

                return true;
            }
            finally
            {
                SafeRelease(pSourceResolver);
            }
        }

        // Nun für jeden Stream des Source-Streams eine Topologie anlegen
        protected bool CreateTopologyFromSource(
            out IMFTopology Topology)
        {
            // Builds a partial topology of source, output and, for video, transform nodes; the
            // session completes it after SetTopology.
            IMFTopology pTopology = null;
            IMFPresentationDescriptor pSourcePD = null;
            try
            {
                // erzeuge Topologie
                MFError.ThrowExceptionForHR(MFExtern.MFCreateTopology(out pTopology));

                // erzeugen einen PresentationDescriptor (Stream-Beschreibung) für den MediaSource
                MFError.ThrowExceptionForHR(gSource.CreatePresentationDescriptor(out pSourcePD));

                // hole die Dauer, falls vorhanden
                MFError.ThrowExceptionForHR(pSourcePD.GetUINT64(MFAttributesClsid.MF_PD_DURATION, out gDuration));
                
                // Hole die Anzahl Streams und erzeuge für einen PresentationDescriptor eine Topologie.
                // An diesem hängen jetzt mehrere StreamNodes
                MFError.ThrowExceptionForHR(pSourcePD.GetStreamDescriptorCount(out int cStreams));
                // Each stream gets a branch attempt. Unselected streams are skipped inside
                // AddBranchToPartialTopology, and streams that are neither video nor audio keep a
                // source node with no output. One failed branch aborts the whole topology.
                for (int x = 0; x < cStreams; x++)
                {
                    if (!AddBranchToPartialTopology(pTopology, gCanvasHandle, gSource, pSourcePD, x))
                    {
                        Topology = null;
                        return false;
                    }
                }
                // Ownership passes to Open, which releases its reference after SetTopology.
                Topology = pTopology;
                return true;
            }
            catch
            {
                // Any exception ends here as false, so Open returns plain E_FAIL without raising
                // ErrorMessage.
                SafeRelease(pTopology);
                Topology = null;
                return false;
            }
            finally
            {
                // Each source node was given the descriptor through SetUnknown, so releasing this
                // local reference leaves those nodes intact.
                SafeRelease(pSourcePD);
            }
        }

        // Hängt an allen StreamNodes Senken, eins für den Video- und eins für den Tonstream
        private bool AddBranchToPartialTopology(
                        IMFTopology Topology,
                        IntPtr VideoWindow,
                        IMFMediaSource Source,
                        IMFPresentationDescriptor SourcePD,
                        int StreamIndex)
        {
            // wenn keine Topologie, abbruch
            if (Topology == null || SourcePD == null)
                return false;

            // Select is the stream's default selection in the presentation descriptor. An
            // unselected stream gets no branch, and true is returned for it.
            IMFTopologyNode pSourceStreamNode = null;
            MFError.ThrowExceptionForHR(SourcePD.GetStreamDescriptorByIndex(
                                        StreamIndex,
                                        out bool Select,
                                        out IMFStreamDescriptor SourceSD));
            if (Select)
            {
                try
                {
                    // Erzeuge die Source-Stream Knoten
                    CreateSourceStreamNode(Source, SourcePD, SourceSD, out pSourceStreamNode);
                    // Und füge es der Topologie hinzu
                    MFError.ThrowExceptionForHR(Topology.AddNode(pSourceStreamNode));

                    // Welche Major-Streamart?
                    GetStreamType(SourceSD, out Guid MajorType);

                    // Video streams get a transform node, created from the fixed CLSID below,
                    // between source and renderer. Audio connects straight to the audio renderer,
                    // since Guid.Empty means no transform. Any other major type keeps only its
                    // source node.
                    if (MajorType == MFMediaType.Video)
                    {
                        // Decoder-DMO erzeugen
                        Guid Decoder = new Guid("{69042198-8146-4735-90F0-BEFD5BFAEDB7}");
                        if (!CreateVideoBranch(
                                Topology,
                                pSourceStreamNode,
                                VideoWindow,
                                Decoder))
                            return false;
                    }
                    else if (MajorType == MFMediaType.Audio)
                    {
                        // erzeuge Audio-Branch
                        if (!CreateAudioBranch(
                                Topology,
                                pSourceStreamNode,
                                Guid.Empty))
                            return false;
                    }
                }
                finally
                {
                    // The topology holds its own references to the nodes added, so releasing the
                    // local ones does not remove them.
                    SafeRelease(SourceSD);
                    SafeRelease(pSourceStreamNode);
                }
            }
            return true;
        }

        // Source-Stream-Node erzeugen
        protected void CreateSourceStreamNode(
            IMFMediaSource Source,                  // Source-Name (Datei)
            IMFPresentationDescriptor SourcePD,     // Presentation-Deskriptor
            IMFStreamDescriptor SourceSD,           // Source-StreamDeskriptor
            out IMFTopologyNode Node)               // Presentation-Knoten
        {
            // erzeuge Node
            MFError.ThrowExceptionForHR(MFExtern.MFCreateTopologyNode(MFTopologyType.SourcestreamNode, out Node));

            // hänge an den Node den Source
            MFError.ThrowExceptionForHR(Node.SetUnknown(
                                MFAttributesClsid.MF_TOPONODE_SOURCE,
                                Source));

            // an Node die Presentation
            MFError.ThrowExceptionForHR(Node.SetUnknown(
                                MFAttributesClsid.MF_TOPONODE_PRESENTATION_DESCRIPTOR,
                                SourcePD));

            //an Node den Stream Deskriptor binden.
            MFError.ThrowExceptionForHR(Node.SetUnknown(
                                MFAttributesClsid.MF_TOPONODE_STREAM_DESCRIPTOR,
                                SourceSD));
        }

        // Hole heraus welche MajorTyp der Stream
        private void GetStreamType(IMFStreamDescriptor SourceSD, out Guid MajorType)
        {
            // Released on every path; if a call throws, MajorType is never assigned, which C#
            // allows because the method then does not return normally.
            IMFMediaTypeHandler pHandler = null;
            try
            {

                MFError.ThrowExceptionForHR(SourceSD.GetMediaTypeHandler(out pHandler));

                // Hole Major-Typ
                MFError.ThrowExceptionForHR(pHandler.GetMajorType(out MajorType));
            }
            finally
            {
                SafeRelease(pHandler);
            }
        }

        // Baut einen Branch. Hängt ein DecoderDMO ein und eine VideoPosition
        private bool CreateVideoBranch(
            IMFTopology Topology,
            IMFTopologyNode SourceNode,
            IntPtr VideoWindow,
            Guid Transform)
        {
            if (Topology == null)
                return false;

            // An activation object rather than a renderer: the session creates the renderer while
            // resolving the topology, which is why gVideoDisplay is fetched in OnTopologyReady.
            IMFActivate pSinkActivate = null;
            IMFTopologyNode pOutputNode = null;
            try
            {
                // Output-Node erstellen 
                MFError.ThrowExceptionForHR(MFExtern.MFCreateTopologyNode(MFTopologyType.OutputNode, out pOutputNode));

                // Video-Renderer erstellen (Output Sink)
                MFError.ThrowExceptionForHR(MFExtern.MFCreateVideoRendererActivate(VideoWindow, out pSinkActivate));

                // hänge den Video-Renderer in den Output Sink
                MFError.ThrowExceptionForHR(pOutputNode.SetObject(pSinkActivate));

                // Output-Node zur Topologie hinzufügen
                MFError.ThrowExceptionForHR(Topology.AddNode(pOutputNode));

                // Verbinde die Source Source-Nodes mit die Output-node in der Topologie.
                if (!ConnectSourceToOutput(Topology, SourceNode, pOutputNode, Transform))
                    return false;
                return true;
            }
            finally
            {
                // The topology keeps the output node and the node keeps the activation object, so
                // both local references are released even on success.
                SafeRelease(pOutputNode);
                SafeRelease(pSinkActivate);
            }
        }

        // Baut einen Branch. Hängt ein DecoderDMO ein und eine Output-Position
        private bool CreateAudioBranch(
            IMFTopology Topology,
            IMFTopologyNode SourceNode,
            Guid Transform)
        {
            // As in the video branch, the audio renderer is supplied as an activation object and
            // created when the session resolves the topology.
            IMFActivate pSinkActivate = null;
            IMFTopologyNode pOutputNode = null;
            try
            {
                if (Topology == null)
                    return false;

                // Output-Node erstellen 
                MFError.ThrowExceptionForHR(MFExtern.MFCreateTopologyNode(MFTopologyType.OutputNode, out pOutputNode));

                // Audio-Renderer erstellen (Output Sink)
                MFError.ThrowExceptionForHR(MFExtern.MFCreateAudioRendererActivate(out pSinkActivate));

                // hänge den Audio-Renderer in den Output Sink
                MFError.ThrowExceptionForHR(pOutputNode.SetObject(pSinkActivate));

                // Output-Node zur Topologie hinzufügen
                MFError.ThrowExceptionForHR(Topology.AddNode(pOutputNode));

                // Verbinde die Source-Node mit die Output-node in der Topologie.
                if (!ConnectSourceToOutput(Topology, SourceNode, pOutputNode, Transform))
                    return false;
                return true;
            }
            finally
            {
                SafeRelease(pOutputNode);
                SafeRelease(pSinkActivate);
            }
        }

        // Baue Nodes an die Source-nodes an
        private bool ConnectSourceToOutput(IMFTopology Topology,            // Die Topologie
                                        IMFTopologyNode SourceNode,         // Die SourceNode
                                        IMFTopologyNode OutputNode,         // Die OutputNode
                                        Guid Transform)
        {
            if (Topology == null || SourceNode == null)
                return false;

            // Output 0 of each node is connected to input 0 of the next, so the chain is either
            // source to output or source to transform to output.
            if (Transform == Guid.Empty)
            {
                // nun die Source-Node mit der OutputNode verbinden
                MFError.ThrowExceptionForHR(SourceNode.ConnectOutput(0, OutputNode, 0));
            }
            else
            {
                // hier wird ein Transform eingesetzt, z.B. DMO Video-Demoder
                IMFTopologyNode pTransformNode = null;
                try
                {
                    // Erzeuge die Transform-Node und hänge das COM Objekt ein.
                    MFError.ThrowExceptionForHR(MFExtern.MFCreateTopologyNode(MFTopologyType.TransformNode, out pTransformNode));
                    // Creates the transform through COM activation from its CLSID. An unregistered
                    // CLSID throws here, and the exception leaves through
                    // AddBranchToPartialTopology to CreateTopologyFromSource's handler.
                    object o = Activator.CreateInstance(Type.GetTypeFromCLSID(Transform));
                    MFError.ThrowExceptionForHR(pTransformNode.SetObject(o));

                    // DecoderNode hinzufügen
                    MFError.ThrowExceptionForHR(Topology.AddNode(pTransformNode));

                    // verbinde SourceNode mit dem DecoderNode
                    MFError.ThrowExceptionForHR(SourceNode.ConnectOutput(0, pTransformNode, 0));

                    // und nun den DecoderNode mit dem OutputNode verbinden
                    MFError.ThrowExceptionForHR(pTransformNode.ConnectOutput(0, OutputNode, 0));
                }
                finally
                {
                    // The topology holds the transform node after AddNode, so the local reference
                    // can go.
                    SafeRelease(pTransformNode);
                }
            }
            // false comes only from a null topology or source node; COM failures throw instead.
            return true;
        }

        #endregion
    };
}
