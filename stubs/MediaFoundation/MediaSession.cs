// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo
// (MF_AudioPlayer). Media session, source resolver, media source, presentation and stream
// descriptors, topology, renderer activation objects and the session's events. There is no
// sound device: the audio renderer is only a clock and a volume.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using MediaFoundation.Misc;
using MediaFoundation.EVR;

namespace MediaFoundation
{
    //------------------------------------------------------------------------
    // Activation objects and renderers
    //------------------------------------------------------------------------
    /// <summary>
    /// Activation object making one object of one interface on the first ActivateObject.
    /// </summary>
    internal sealed class Activate : IMFActivate
    {
        private readonly Type gInterface;
        private readonly Func<object> gCreate;
        private object gObject;

        public Activate(Type Interface, Func<object> Create)
        {
            gInterface = Interface;
            gCreate = Create;
        }

        /// <summary>
        /// The interface the object has.
        /// </summary>
        public Type Interface
        {
            get { return gInterface; }
        }

        public HResult ActivateObject(Guid riid, out object ppv)
        {
            if (riid != gInterface.GUID)
            {
                ppv = null;
                return HR.E_NOINTERFACE;
            }
            lock (this)
            {
                if (gObject == null)
                {
                    gObject = gCreate();
                }
                ppv = gObject;
            }
            return HR.S_OK;
        }

        public HResult GetAllocatedString(Guid guidKey, out string ppwszValue, out int pcchLength)
        {
            ppwszValue = null;
            pcchLength = 0;
            return HR.MF_E_ATTRIBUTENOTFOUND;
        }
    }

    /// <summary>
    /// The audio renderer's master volume (0..1).
    /// </summary>
    internal sealed class AudioVolume : IMFSimpleAudioVolume
    {
        private float gLevel = 1.0f;

        public HResult GetMasterVolume(out float pfLevel)
        {
            pfLevel = gLevel;
            return HR.S_OK;
        }

        public HResult SetMasterVolume(float fLevel)
        {
            if (fLevel < 0.0f || fLevel > 1.0f)
            {
                return HR.E_INVALIDARG;
            }
            gLevel = fLevel;
            return HR.S_OK;
        }
    }

    /// <summary>
    /// The video renderer's display control; the stand-in draws no picture.
    /// </summary>
    internal sealed class VideoDisplay : IMFVideoDisplayControl
    {
        public HResult RepaintVideo()
        {
            return HR.S_OK;
        }

        public HResult SetVideoPosition(MFVideoNormalizedRect pnrcSource, MFRect prcDest)
        {
            return HR.S_OK;
        }
    }

    //------------------------------------------------------------------------
    // Source resolver, media source, descriptors
    //------------------------------------------------------------------------
    /// <summary>
    /// Makes media sources from file paths.
    /// </summary>
    internal sealed class SourceResolver : IMFSourceResolver
    {
        public HResult CreateObjectFromURL(string pwszURL, MFResolution dwFlags, IPropertyStore pProps,
            out MFObjectType pObjectType, out object ppObject)
        {
            pObjectType = MFObjectType.Invalid;
            ppObject = null;
            if ((dwFlags & MFResolution.MediaSource) == 0)
            {
                return HR.E_INVALIDARG;
            }
            HResult hr = MediaInfo.Probe(pwszURL, out MediaInfo Info);
            if (hr != HR.S_OK)
            {
                return hr;
            }
            // MF_OBJECT_MEDIASOURCE
            pObjectType = 0;
            ppObject = new MediaSource(Info);
            return HR.S_OK;
        }
    }

    /// <summary>
    /// A media file for a media session: its first video and first audio stream.
    /// </summary>
    internal sealed class MediaSource : IMFMediaSource
    {
        private readonly MediaInfo gInfo;
        private bool gShutdown;

        public MediaSource(MediaInfo Info)
        {
            gInfo = Info;
        }

        public MediaInfo Info
        {
            get { return gInfo; }
        }

        public HResult CreatePresentationDescriptor(out IMFPresentationDescriptor ppPresentationDescriptor)
        {
            if (gShutdown)
            {
                ppPresentationDescriptor = null;
                return HR.MF_E_SHUTDOWN;
            }
            ppPresentationDescriptor = new PresentationDescriptor(gInfo);
            return HR.S_OK;
        }

        public HResult Shutdown()
        {
            gShutdown = true;
            return HR.S_OK;
        }
    }

    /// <summary>
    /// The streams of a media source (all selected) and MF_PD_DURATION.
    /// </summary>
    internal sealed class PresentationDescriptor : IMFPresentationDescriptor
    {
        private readonly List<StreamDescriptor> gStreams = new List<StreamDescriptor>();
        private readonly long gDuration;

        public PresentationDescriptor(MediaInfo Info)
        {
            gDuration = Info.Duration100ns;
            if (Info.Video != null)
            {
                gStreams.Add(new StreamDescriptor(Info.Video));
            }
            if (Info.Audio != null)
            {
                gStreams.Add(new StreamDescriptor(Info.Audio));
            }
        }

        public long Duration
        {
            get { return gDuration; }
        }

        public HResult GetStreamDescriptorCount(out int pdwDescriptorCount)
        {
            pdwDescriptorCount = gStreams.Count;
            return HR.S_OK;
        }

        public HResult GetStreamDescriptorByIndex(int dwIndex, out bool pfSelected, out IMFStreamDescriptor ppDescriptor)
        {
            if (dwIndex < 0 || dwIndex >= gStreams.Count)
            {
                pfSelected = false;
                ppDescriptor = null;
                return HR.E_INVALIDARG;
            }
            pfSelected = true;
            ppDescriptor = gStreams[dwIndex];
            return HR.S_OK;
        }

        public HResult GetUINT64(Guid guidKey, out long punValue)
        {
            punValue = 0;
            if (guidKey != MFAttributesClsid.MF_PD_DURATION || gDuration < 0)
            {
                return HR.MF_E_ATTRIBUTENOTFOUND;
            }
            punValue = gDuration;
            return HR.S_OK;
        }
    }

    /// <summary>
    /// One stream; also its media type handler.
    /// </summary>
    internal sealed class StreamDescriptor : IMFStreamDescriptor, IMFMediaTypeHandler
    {
        private readonly StreamInfo gInfo;

        public StreamDescriptor(StreamInfo Info)
        {
            gInfo = Info;
        }

        public HResult GetMediaTypeHandler(out IMFMediaTypeHandler ppMediaTypeHandler)
        {
            ppMediaTypeHandler = this;
            return HR.S_OK;
        }

        public HResult GetCurrentMediaType(out IMFMediaType ppMediaType)
        {
            ppMediaType = gInfo.NativeType();
            return HR.S_OK;
        }

        public HResult GetMajorType(out Guid pguidMajorType)
        {
            pguidMajorType = gInfo.IsVideo ? MFMediaType.Video : MFMediaType.Audio;
            return HR.S_OK;
        }
    }

    //------------------------------------------------------------------------
    // Topology
    //------------------------------------------------------------------------
    /// <summary>
    /// The nodes added to a topology.
    /// </summary>
    internal sealed class Topology : IMFTopology
    {
        private readonly List<TopologyNode> gNodes = new List<TopologyNode>();

        public HResult AddNode(IMFTopologyNode pNode)
        {
            if (!(pNode is TopologyNode Node))
            {
                return HR.E_INVALIDARG;
            }
            lock (gNodes)
            {
                if (!gNodes.Contains(Node))
                {
                    gNodes.Add(Node);
                }
            }
            return HR.S_OK;
        }

        public TopologyNode[] Nodes
        {
            get
            {
                lock (gNodes)
                {
                    return gNodes.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// A node: its kind, its object, its IUnknown attributes and its outputs.
    /// </summary>
    internal sealed class TopologyNode : IMFTopologyNode
    {
        private readonly Dictionary<Guid, object> gUnknowns = new Dictionary<Guid, object>();
        private readonly Dictionary<int, TopologyNode> gOutputs = new Dictionary<int, TopologyNode>();

        public TopologyNode(MFTopologyType Kind)
        {
            this.Kind = Kind;
        }

        public MFTopologyType Kind { get; }

        public object Object { get; private set; }

        public HResult SetObject(object pObject)
        {
            Object = pObject;
            return HR.S_OK;
        }

        public HResult SetUnknown(Guid guidKey, object pUnknown)
        {
            gUnknowns[guidKey] = pUnknown;
            return HR.S_OK;
        }

        public HResult ConnectOutput(int dwOutputIndex, IMFTopologyNode pDownstreamNode, int dwInputIndexOnDownstreamNode)
        {
            if (!(pDownstreamNode is TopologyNode Node) || Kind == MFTopologyType.OutputNode)
            {
                return HR.E_INVALIDARG;
            }
            gOutputs[dwOutputIndex] = Node;
            return HR.S_OK;
        }

        /// <summary>
        /// The object stored under Key by SetUnknown, or null.
        /// </summary>
        public object GetUnknown(Guid Key)
        {
            return gUnknowns.TryGetValue(Key, out object Value) ? Value : null;
        }
    }

    //------------------------------------------------------------------------
    // Events
    //------------------------------------------------------------------------
    /// <summary>
    /// A session event: its kind, its status and attributes (MF_EVENT_TOPOLOGY_STATUS).
    /// </summary>
    internal sealed class MediaEvent : IMFMediaEvent
    {
        private readonly MediaEventType gType;
        private readonly Attributes gAttributes = new Attributes();

        public MediaEvent(MediaEventType Type)
        {
            gType = Type;
        }

        public Attributes Attributes
        {
            get { return gAttributes; }
        }

        public HResult GetType(out MediaEventType pmet)
        {
            pmet = gType;
            return HR.S_OK;
        }

        public HResult GetStatus(out HResult phrStatus)
        {
            phrStatus = HR.S_OK;
            return HR.S_OK;
        }

        public HResult GetUINT32(Guid guidKey, out int punValue)
        {
            return gAttributes.GetUINT32(guidKey, out punValue);
        }
    }

    /// <summary>
    /// What IMFAsyncCallback.Invoke receives: the event for EndGetEvent.
    /// </summary>
    internal sealed class AsyncResult : IMFAsyncResult
    {
        public AsyncResult(MediaEvent Event, object State)
        {
            this.Event = Event;
            this.State = State;
        }

        public MediaEvent Event { get; }

        public object State { get; }
    }

    //------------------------------------------------------------------------
    // Media session
    //------------------------------------------------------------------------
    /// <summary>
    /// Media session with a stand-in renderer. SetTopology, Start, Pause, Stop and Close take
    /// effect on the session's own thread after a short settling time (as a real session prerolls
    /// its renderers) and each posts its event; events go one at a time to the callback of the
    /// last BeginGetEvent. The clock runs from the start position at the set rate and the
    /// presentation ends (MEEndOfPresentation) when it reaches the media's duration.
    /// </summary>
    internal sealed class MediaSession : IMFMediaSession, IMFRateSupport, IMFRateControl
    {
        /// <summary>
        /// Time from a call to its event, in milliseconds.
        /// </summary>
        private const int SettleMilliseconds = 50;
        private const float SlowestRate = 0.125f;
        private const float FastestRate = 8.0f;

        /// <summary>
        /// State of the presentation clock.
        /// </summary>
        private enum ClockState
        {
            Stopped,
            Running,
            Paused,
            Ended,
        }

        private readonly object gLock = new object();
        private readonly Stopwatch gWatch = Stopwatch.StartNew();
        private readonly Queue<MediaEvent> gEvents = new Queue<MediaEvent>();
        private readonly List<KeyValuePair<long, Action>> gCommands = new List<KeyValuePair<long, Action>>();
        private readonly Thread gThread;
        private readonly PresentationClock gClock;
        private IMFAsyncCallback gCallback;
        private object gCallbackState;
        private bool gShutdown;
        private bool gClosed;

        private long gDuration;
        private IMFSimpleAudioVolume gVolume;
        private IMFVideoDisplayControl gDisplay;

        private ClockState gClockState = ClockState.Stopped;
        /// <summary>
        /// Presentation time at gClockTicks (100 ns).
        /// </summary>
        private long gClockBase;
        /// <summary>
        /// Stopwatch time when gClockBase held (100 ns).
        /// </summary>
        private long gClockTicks;
        private float gRate = 1.0f;

        public MediaSession()
        {
            gClock = new PresentationClock(this);
            gThread = new Thread(Run) { IsBackground = true, Name = "MediaSession (stand-in)" };
            gThread.Start();
        }

        //--------------------------------------------------------------------
        // IMFMediaSession
        //--------------------------------------------------------------------
        /// <summary>
        /// Takes the duration from the source node's presentation descriptor and the renderers
        /// from the output nodes; posts MESessionTopologyStatus (MF_TOPOSTATUS.READY).
        /// </summary>
        public HResult SetTopology(MFSessionSetTopologyFlags dwSetTopologyFlags, IMFTopology pTopology)
        {
            if (!(pTopology is Topology Topo))
            {
                return HR.E_INVALIDARG;
            }
            long Duration = -1;
            IMFSimpleAudioVolume Volume = null;
            IMFVideoDisplayControl Display = null;
            foreach (TopologyNode Node in Topo.Nodes)
            {
                if (Node.Kind == MFTopologyType.SourcestreamNode &&
                    Node.GetUnknown(MFAttributesClsid.MF_TOPONODE_PRESENTATION_DESCRIPTOR) is PresentationDescriptor Descriptor)
                {
                    Duration = Math.Max(Duration, Descriptor.Duration);
                }
                else if (Node.Kind == MFTopologyType.OutputNode && Node.Object is Activate Renderer)
                {
                    Renderer.ActivateObject(Renderer.Interface.GUID, out object Made);
                    Volume = Made as IMFSimpleAudioVolume ?? Volume;
                    Display = Made as IMFVideoDisplayControl ?? Display;
                }
            }
            if (Duration < 0)
            {
                return HR.E_INVALIDARG;
            }
            return Command(() =>
            {
                gDuration = Duration;
                gVolume = Volume;
                gDisplay = Display;
                MediaEvent Event = new MediaEvent(MediaEventType.MESessionTopologyStatus);
                Event.Attributes.SetUINT32(MFAttributesClsid.MF_EVENT_TOPOLOGY_STATUS, (int)MF_TOPOSTATUS.READY);
                gEvents.Enqueue(Event);
            });
        }

        /// <summary>
        /// Starts the clock at the position (VT_I8, 100 ns), or where it is for VT_EMPTY; posts
        /// MESessionStarted.
        /// </summary>
        public HResult Start(Guid pguidTimeFormat, ConstPropVariant pvarStartPosition)
        {
            if (pguidTimeFormat != Guid.Empty || pvarStartPosition == null)
            {
                return HR.E_INVALIDARG;
            }
            long Position = -1;
            if (pvarStartPosition.GetVariantType() == ConstPropVariant.VtInt64)
            {
                Position = Math.Max(0, (long)pvarStartPosition.Value);
            }
            else if (pvarStartPosition.GetVariantType() != ConstPropVariant.VtEmpty)
            {
                return HR.E_INVALIDARG;
            }
            return Command(() =>
            {
                long From = Position >= 0 ? Position : (gClockState == ClockState.Stopped ? 0 : ClockTime());
                SetClock(ClockState.Running, From);
                gEvents.Enqueue(new MediaEvent(MediaEventType.MESessionStarted));
            });
        }

        /// <summary>
        /// Holds the clock; posts MESessionPaused.
        /// </summary>
        public HResult Pause()
        {
            return Command(() =>
            {
                SetClock(ClockState.Paused, ClockTime());
                gEvents.Enqueue(new MediaEvent(MediaEventType.MESessionPaused));
            });
        }

        /// <summary>
        /// Stops the clock (time 0); posts MESessionStopped.
        /// </summary>
        public HResult Stop()
        {
            return Command(() =>
            {
                SetClock(ClockState.Stopped, 0);
                gEvents.Enqueue(new MediaEvent(MediaEventType.MESessionStopped));
            });
        }

        /// <summary>
        /// Stops the clock and posts MESessionClosed; later calls other than Shutdown fail.
        /// </summary>
        public HResult Close()
        {
            HResult hr = Command(() =>
            {
                SetClock(ClockState.Stopped, 0);
                gEvents.Enqueue(new MediaEvent(MediaEventType.MESessionClosed));
            });
            if (hr == HR.S_OK)
            {
                lock (gLock)
                {
                    gClosed = true;
                }
            }
            return hr;
        }

        /// <summary>
        /// Ends the session's thread; every later call gives MF_E_SHUTDOWN.
        /// </summary>
        public HResult Shutdown()
        {
            lock (gLock)
            {
                if (gShutdown)
                {
                    return HR.MF_E_SHUTDOWN;
                }
                gShutdown = true;
                gCommands.Clear();
                gEvents.Clear();
                gCallback = null;
                Monitor.PulseAll(gLock);
            }
            return HR.S_OK;
        }

        public HResult GetClock(out IMFClock ppClock)
        {
            lock (gLock)
            {
                ppClock = gShutdown ? null : gClock;
                return gShutdown ? HR.MF_E_SHUTDOWN : HR.S_OK;
            }
        }

        /// <summary>
        /// Asks for the next event; pCallback.Invoke gets it on the session's thread.
        /// </summary>
        public HResult BeginGetEvent(IMFAsyncCallback pCallback, object o)
        {
            if (pCallback == null)
            {
                return HR.E_POINTER;
            }
            lock (gLock)
            {
                if (gShutdown)
                {
                    return HR.MF_E_SHUTDOWN;
                }
                if (gCallback != null)
                {
                    return HR.MF_E_INVALIDREQUEST;
                }
                gCallback = pCallback;
                gCallbackState = o;
                Monitor.PulseAll(gLock);
            }
            return HR.S_OK;
        }

        public HResult EndGetEvent(IMFAsyncResult pResult, out IMFMediaEvent ppEvent)
        {
            ppEvent = (pResult as AsyncResult)?.Event;
            return ppEvent == null ? HR.E_INVALIDARG : HR.S_OK;
        }

        //--------------------------------------------------------------------
        // IMFRateSupport, IMFRateControl (MF_RATE_CONTROL_SERVICE)
        //--------------------------------------------------------------------
        public HResult GetSlowestRate(MFRateDirection eDirection, bool fThin, out float pflRate)
        {
            pflRate = SlowestRate;
            return HR.S_OK;
        }

        public HResult GetFastestRate(MFRateDirection eDirection, bool fThin, out float pflRate)
        {
            pflRate = FastestRate;
            return HR.S_OK;
        }

        /// <summary>
        /// Sets the clock's rate; a running clock goes on from where it is.
        /// </summary>
        public HResult SetRate(bool fThin, float flRate)
        {
            if (flRate < SlowestRate || flRate > FastestRate)
            {
                return HR.E_INVALIDARG;
            }
            lock (gLock)
            {
                if (gShutdown)
                {
                    return HR.MF_E_SHUTDOWN;
                }
                SetClock(gClockState, ClockTime());
                gRate = flRate;
            }
            return HR.S_OK;
        }

        //--------------------------------------------------------------------
        // Services, clock
        //--------------------------------------------------------------------
        /// <summary>
        /// MFGetService on the session.
        /// </summary>
        public HResult GetService(Guid Service, Guid Interface, out object Object)
        {
            Object = null;
            lock (gLock)
            {
                if (gShutdown)
                {
                    return HR.MF_E_SHUTDOWN;
                }
                if (Service == MFServices.MF_RATE_CONTROL_SERVICE)
                {
                    if (Interface != typeof(IMFRateSupport).GUID && Interface != typeof(IMFRateControl).GUID)
                    {
                        return HR.E_NOINTERFACE;
                    }
                    Object = this;
                }
                else if (Service == MFServices.MR_POLICY_VOLUME_SERVICE && gVolume != null)
                {
                    if (Interface != typeof(IMFSimpleAudioVolume).GUID)
                    {
                        return HR.E_NOINTERFACE;
                    }
                    Object = gVolume;
                }
                else if (Service == MFServices.MR_VIDEO_RENDER_SERVICE && gDisplay != null)
                {
                    if (Interface != typeof(IMFVideoDisplayControl).GUID)
                    {
                        return HR.E_NOINTERFACE;
                    }
                    Object = gDisplay;
                }
                else
                {
                    return HR.MF_E_UNSUPPORTED_SERVICE;
                }
            }
            return HR.S_OK;
        }

        /// <summary>
        /// Presentation time (100 ns).
        /// </summary>
        public long ClockTime()
        {
            lock (gLock)
            {
                if (gClockState != ClockState.Running)
                {
                    return gClockBase;
                }
                long Time = gClockBase + (long)((Now() - gClockTicks) * (double)gRate);
                return gDuration > 0 ? Math.Min(Time, gDuration) : Time;
            }
        }

        /// <summary>
        /// Whether the session has been shut down.
        /// </summary>
        public bool IsShutdown
        {
            get
            {
                lock (gLock)
                {
                    return gShutdown;
                }
            }
        }

        private long Now()
        {
            return gWatch.ElapsedTicks * 10000000L / Stopwatch.Frequency;
        }

        private void SetClock(ClockState State, long Time)
        {
            gClockBase = Time;
            gClockTicks = Now();
            gClockState = State;
        }

        /// <summary>
        /// Queues an action (run under gLock on the session's thread) after the settling time.
        /// </summary>
        private HResult Command(Action Work)
        {
            lock (gLock)
            {
                if (gShutdown)
                {
                    return HR.MF_E_SHUTDOWN;
                }
                if (gClosed)
                {
                    return HR.MF_E_INVALIDREQUEST;
                }
                gCommands.Add(new KeyValuePair<long, Action>(Now() + SettleMilliseconds * 10000L, Work));
                Monitor.PulseAll(gLock);
            }
            return HR.S_OK;
        }

        /// <summary>
        /// The session's thread: runs due commands, ends the presentation at the duration and
        /// hands events to the waiting callback, one at a time.
        /// </summary>
        private void Run()
        {
            while (true)
            {
                IMFAsyncCallback Callback = null;
                AsyncResult Result = null;
                lock (gLock)
                {
                    if (gShutdown)
                    {
                        return;
                    }
                    long Time = Now();
                    while (gCommands.Count > 0 && gCommands[0].Key <= Time)
                    {
                        Action Work = gCommands[0].Value;
                        gCommands.RemoveAt(0);
                        Work();
                    }
                    if (gClockState == ClockState.Running && gDuration > 0 && ClockTime() >= gDuration)
                    {
                        SetClock(ClockState.Ended, gDuration);
                        gEvents.Enqueue(new MediaEvent(MediaEventType.MEEndOfPresentation));
                    }
                    if (gEvents.Count > 0 && gCallback != null)
                    {
                        Callback = gCallback;
                        Result = new AsyncResult(gEvents.Dequeue(), gCallbackState);
                        gCallback = null;
                        gCallbackState = null;
                    }
                    else
                    {
                        Monitor.Wait(gLock, 10);
                    }
                }
                if (Callback != null)
                {
                    try
                    {
                        Callback.Invoke(Result);
                    }
                    catch
                    {
                        // An exception in a callback goes no further, as with a native work queue.
                    }
                }
            }
        }
    }

    /// <summary>
    /// The session's presentation clock.
    /// </summary>
    internal sealed class PresentationClock : IMFClock, IMFPresentationClock
    {
        private readonly MediaSession gSession;

        public PresentationClock(MediaSession Session)
        {
            gSession = Session;
        }

        public HResult GetTime(out long phnsClockTime)
        {
            phnsClockTime = gSession.ClockTime();
            return gSession.IsShutdown ? HR.MF_E_SHUTDOWN : HR.S_OK;
        }
    }
}
