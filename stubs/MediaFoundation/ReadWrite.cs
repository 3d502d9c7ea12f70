// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// MediaFoundation.ReadWrite: the source reader and the sink writer.

using System;
using MediaFoundation.Misc;

namespace MediaFoundation.ReadWrite
{
    /// <summary>
    /// Special stream indexes of the source reader (cast to int by the callers).
    /// </summary>
    public enum MF_SOURCE_READER
    {
        FirstVideoStream = -4,
        FirstAudioStream = -3,
    }

    /// <summary>
    /// Flags of IMFSourceReader.ReadSample.
    /// </summary>
    public enum MF_SOURCE_READER_CONTROL_FLAG
    {
        None = 0,
    }

    /// <summary>
    /// Stream flags IMFSourceReader.ReadSample gives back. The stand-in sets 0x2 (end of stream)
    /// when a stream has no more data.
    /// </summary>
    public enum MF_SOURCE_READER_FLAG
    {
    }

    /// <summary>
    /// Reads decoded samples from a media file.
    /// </summary>
    public interface IMFSourceReader
    {
        HResult GetNativeMediaType(int dwStreamIndex, int dwMediaTypeIndex, out IMFMediaType ppMediaType);
        HResult GetCurrentMediaType(int dwStreamIndex, out IMFMediaType ppMediaType);
        HResult SetCurrentMediaType(int dwStreamIndex, MFInt pdwReserved, IMFMediaType pMediaType);
        /// <summary>
        /// Moves every stream to the position (VT_I8, 100-ns units) for the next ReadSample.
        /// </summary>
        HResult SetCurrentPosition(Guid guidTimeFormat, ConstPropVariant varPosition);
        /// <summary>
        /// Reads the next sample of a stream; at the end of the stream ppSample is null.
        /// </summary>
        HResult ReadSample(int dwStreamIndex, MF_SOURCE_READER_CONTROL_FLAG dwControlFlags,
            out int pdwActualStreamIndex, out MF_SOURCE_READER_FLAG pdwStreamFlags,
            out long pllTimestamp, out IMFSample ppSample);
        HResult GetPresentationAttribute(int dwStreamIndex, Guid guidAttribute, PropVariant pvarAttribute);
    }

    /// <summary>
    /// Writes samples to a media file.
    /// </summary>
    public interface IMFSinkWriter
    {
        HResult AddStream(IMFMediaType pTargetMediaType, out int pdwStreamIndex);
        HResult SetInputMediaType(int dwStreamIndex, IMFMediaType pInputMediaType, IMFAttributes pEncodingParameters);
        HResult BeginWriting();
        HResult WriteSample(int dwStreamIndex, IMFSample pSample);
        HResult Finalize_();
    }
}
