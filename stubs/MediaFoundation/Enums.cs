// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo
// (MF_*.cs, AudioPlayer.cs, VideoPlayer.cs, Graph.MF_VideoWriter.cs). Only the enum members the
// callers name are declared; values are those of the Windows SDK.

namespace MediaFoundation
{
    /// <summary>
    /// COM result code. Callers cast any int to it, e.g. unchecked((HResult)0xC00D6D61).
    /// </summary>
    public enum HResult
    {
        S_OK = 0,
        E_FAIL = unchecked((int)0x80004005),
        E_UNEXPECTED = unchecked((int)0x8000FFFF),
    }

    /// <summary>
    /// Flags of MFExtern.MFStartup.
    /// </summary>
    public enum MFStartup
    {
        Full = 0,
    }

    /// <summary>
    /// Value of MF_EVENT_TOPOLOGY_STATUS in a MESessionTopologyStatus event.
    /// </summary>
    public enum MF_TOPOSTATUS
    {
        READY = 100,
    }

    /// <summary>
    /// Kind of a media event.
    /// </summary>
    public enum MediaEventType
    {
        MEUnknown = 0,
        MESessionStarted = 103,
        MESessionPaused = 104,
        MESessionStopped = 105,
        MESessionClosed = 106,
        MESessionTopologyStatus = 111,
        MEEndOfPresentation = 211,
    }

    /// <summary>
    /// Flags an IMFAsyncCallback gives back from GetParameters.
    /// </summary>
    public enum MFASync
    {
        FastIOProcessingCallback = 1,
    }

    /// <summary>
    /// Work queue an IMFAsyncCallback asks for in GetParameters.
    /// </summary>
    public enum MFAsyncCallbackQueue
    {
        Standard = 1,
    }

    /// <summary>
    /// Flags of IMFMediaSession.SetTopology.
    /// </summary>
    public enum MFSessionSetTopologyFlags
    {
        None = 0,
    }

    /// <summary>
    /// Kind of object IMFSourceResolver.CreateObjectFromURL made.
    /// </summary>
    public enum MFObjectType
    {
        Invalid = 2,
    }

    /// <summary>
    /// What IMFSourceResolver.CreateObjectFromURL is asked to make.
    /// </summary>
    public enum MFResolution
    {
        MediaSource = 1,
    }

    /// <summary>
    /// Kind of a topology node.
    /// </summary>
    public enum MFTopologyType
    {
        OutputNode = 0,
        SourcestreamNode = 1,
        TransformNode = 2,
    }

    /// <summary>
    /// Play direction asked of IMFRateSupport.
    /// </summary>
    public enum MFRateDirection
    {
        Forward = 0,
    }
}
