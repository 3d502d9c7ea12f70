// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// The Media Foundation interfaces the callers use, as plain C# interfaces (no COM), each with
// only the methods they call. Every method returns an HResult.

using System;
using MediaFoundation.Misc;

namespace MediaFoundation
{
    /// <summary>
    /// Key/value store. Media types extend it; MFExtern's size and ratio helpers take it.
    /// </summary>
    public interface IMFAttributes
    {
        HResult SetGUID(Guid guidKey, Guid guidValue);
    }

    /// <summary>
    /// Description of a stream's format, held as attributes.
    /// </summary>
    public interface IMFMediaType : IMFAttributes
    {
        /// <summary>
        /// Replaces every attribute of pDest with a copy of this type's attributes.
        /// </summary>
        HResult CopyAllItems(IMFAttributes pDest);
        HResult GetGUID(Guid guidKey, out Guid pguidValue);
        /// <summary>
        /// Puts the value under guidKey into pValue (VT_CLSID, VT_UI4, VT_UI8 …).
        /// </summary>
        HResult GetItem(Guid guidKey, PropVariant pValue);
        HResult GetUINT32(Guid guidKey, out int punValue);
        HResult SetUINT32(Guid guidKey, int unValue);
        HResult SetUINT32(Guid guidKey, uint unValue);
    }

    /// <summary>
    /// Creates an object on demand (transform, renderer, device).
    /// </summary>
    public interface IMFActivate
    {
        HResult ActivateObject(Guid riid, out object ppv);
        HResult GetAllocatedString(Guid guidKey, out string ppwszValue, out int pcchLength);
    }

    /// <summary>
    /// Block of memory with a maximum and a current length.
    /// </summary>
    public interface IMFMediaBuffer
    {
        HResult Lock(out IntPtr ppbBuffer, out int pcbMaxLength, out int pcbCurrentLength);
        HResult Unlock();
        HResult SetCurrentLength(int cbCurrentLength);
    }

    /// <summary>
    /// Media data: buffers with a time stamp and a duration in 100-ns units.
    /// </summary>
    public interface IMFSample
    {
        HResult AddBuffer(IMFMediaBuffer pBuffer);
        HResult GetBufferByIndex(int dwIndex, out IMFMediaBuffer ppBuffer);
        HResult SetSampleTime(long hnsSampleTime);
        HResult SetSampleDuration(long hnsSampleDuration);
    }

    /// <summary>
    /// Event a media session sends.
    /// </summary>
    public interface IMFMediaEvent
    {
        HResult GetType(out MediaEventType pmet);
        HResult GetStatus(out HResult phrStatus);
        HResult GetUINT32(Guid guidKey, out int punValue);
    }

    /// <summary>
    /// Plays a topology; its state changes arrive as events.
    /// </summary>
    public interface IMFMediaSession
    {
        HResult SetTopology(MFSessionSetTopologyFlags dwSetTopologyFlags, IMFTopology pTopology);
        HResult Start(Guid pguidTimeFormat, ConstPropVariant pvarStartPosition);
        HResult Pause();
        HResult Stop();
        HResult Close();
        HResult Shutdown();
        HResult GetClock(out IMFClock ppClock);
        HResult BeginGetEvent(IMFAsyncCallback pCallback, object o);
        HResult EndGetEvent(IMFAsyncResult pResult, out IMFMediaEvent ppEvent);
    }

    /// <summary>
    /// Media file opened for a media session.
    /// </summary>
    public interface IMFMediaSource
    {
        HResult CreatePresentationDescriptor(out IMFPresentationDescriptor ppPresentationDescriptor);
        HResult Shutdown();
    }

    /// <summary>
    /// The streams of a media source and its duration.
    /// </summary>
    public interface IMFPresentationDescriptor
    {
        HResult GetStreamDescriptorCount(out int pdwDescriptorCount);
        HResult GetStreamDescriptorByIndex(int dwIndex, out bool pfSelected, out IMFStreamDescriptor ppDescriptor);
        HResult GetUINT64(Guid guidKey, out long punValue);
    }

    /// <summary>
    /// One stream of a presentation descriptor.
    /// </summary>
    public interface IMFStreamDescriptor
    {
        HResult GetMediaTypeHandler(out IMFMediaTypeHandler ppMediaTypeHandler);
    }

    /// <summary>
    /// The media type of one stream.
    /// </summary>
    public interface IMFMediaTypeHandler
    {
        HResult GetCurrentMediaType(out IMFMediaType ppMediaType);
        HResult GetMajorType(out Guid pguidMajorType);
    }

    /// <summary>
    /// Graph of source, transform and output nodes.
    /// </summary>
    public interface IMFTopology
    {
        HResult AddNode(IMFTopologyNode pNode);
    }

    /// <summary>
    /// One node of a topology.
    /// </summary>
    public interface IMFTopologyNode
    {
        HResult SetObject(object pObject);
        HResult SetUnknown(Guid guidKey, object pUnknown);
        HResult ConnectOutput(int dwOutputIndex, IMFTopologyNode pDownstreamNode, int dwInputIndexOnDownstreamNode);
    }

    /// <summary>
    /// Makes a media source from a URL.
    /// </summary>
    public interface IMFSourceResolver
    {
        HResult CreateObjectFromURL(string pwszURL, MFResolution dwFlags, IPropertyStore pProps,
            out MFObjectType pObjectType, out object ppObject);
    }

    /// <summary>
    /// A media session's clock as GetClock gives it; cast to IMFPresentationClock.
    /// </summary>
    public interface IMFClock
    {
    }

    /// <summary>
    /// Presentation time of a media session.
    /// </summary>
    public interface IMFPresentationClock
    {
        /// <summary>
        /// Presentation time in 100-ns units.
        /// </summary>
        HResult GetTime(out long phnsClockTime);
    }

    /// <summary>
    /// Play rates a media session supports.
    /// </summary>
    public interface IMFRateSupport
    {
        HResult GetSlowestRate(MFRateDirection eDirection, bool fThin, out float pflRate);
        HResult GetFastestRate(MFRateDirection eDirection, bool fThin, out float pflRate);
    }

    /// <summary>
    /// Sets a media session's play rate.
    /// </summary>
    public interface IMFRateControl
    {
        HResult SetRate(bool fThin, float flRate);
    }

    /// <summary>
    /// Master volume of the audio renderer.
    /// </summary>
    public interface IMFSimpleAudioVolume
    {
        HResult GetMasterVolume(out float pfLevel);
        HResult SetMasterVolume(float fLevel);
    }

    /// <summary>
    /// Receives the completion of an asynchronous call (BeginGetEvent).
    /// </summary>
    public interface IMFAsyncCallback
    {
        HResult GetParameters(out MFASync pdwFlags, out MFAsyncCallbackQueue pdwQueue);
        HResult Invoke(IMFAsyncResult pAsyncResult);
    }

    /// <summary>
    /// Result handed to IMFAsyncCallback.Invoke; passed on to EndGetEvent.
    /// </summary>
    public interface IMFAsyncResult
    {
    }

    /// <summary>
    /// Byte stream (callers pass null).
    /// </summary>
    public interface IMFByteStream
    {
    }

    /// <summary>
    /// Collection of objects (callers pass null).
    /// </summary>
    public interface IMFCollection
    {
    }
}
