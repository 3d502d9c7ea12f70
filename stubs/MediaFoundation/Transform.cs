// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// MediaFoundation.Transform: the Media Foundation transform (MFT) interface and its types.

using System;

namespace MediaFoundation.Transform
{
    /// <summary>
    /// Messages of IMFTransform.ProcessMessage.
    /// </summary>
    public enum MFTMessageType
    {
        CommandFlush = 0,
    }

    /// <summary>
    /// Flags of MFExtern.MFTEnumEx.
    /// </summary>
    [Flags]
    public enum MFT_EnumFlag
    {
        SyncMFT = 1,
        AsyncMFT = 2,
        Hardware = 4,
        FieldOfUse = 8,
        LocalMFT = 16,
        TranscodeOnly = 32,
    }

    /// <summary>
    /// Status of one output buffer (0x100: the output format changed).
    /// </summary>
    [Flags]
    public enum MFTOutputDataBufferFlags
    {
    }

    /// <summary>
    /// Output-stream flags (0x100: the transform makes its own output samples).
    /// </summary>
    [Flags]
    public enum MFTOutputStreamInfoFlags
    {
    }

    /// <summary>
    /// Flags of IMFTransform.ProcessOutput (callers pass 0).
    /// </summary>
    [Flags]
    public enum MFTProcessOutputFlags
    {
    }

    /// <summary>
    /// Flags of IMFTransform.SetInputType / SetOutputType (callers pass 0).
    /// </summary>
    [Flags]
    public enum MFTSetTypeFlags
    {
    }

    /// <summary>
    /// Status IMFTransform.ProcessOutput gives back.
    /// </summary>
    [Flags]
    public enum ProcessOutputStatus
    {
    }

    /// <summary>
    /// Input or output type filter of MFExtern.MFTEnumEx (callers pass null).
    /// </summary>
    public class MFTRegisterTypeInfo
    {
    }

    /// <summary>
    /// One output buffer of IMFTransform.ProcessOutput. pSample is an IUnknown pointer to an
    /// IMFSample (Marshal.GetIUnknownForObject).
    /// </summary>
    public struct MFTOutputDataBuffer
    {
        public int dwStreamID;
        public IntPtr pSample;
        public MFTOutputDataBufferFlags dwStatus;
        public IMFCollection pEvents;
    }

    /// <summary>
    /// What IMFTransform.GetOutputStreamInfo tells about an output stream.
    /// </summary>
    public struct MFTOutputStreamInfo
    {
        public MFTOutputStreamInfoFlags dwFlags;
    }

    /// <summary>
    /// A Media Foundation transform: samples in, converted samples out.
    /// </summary>
    public interface IMFTransform
    {
        HResult SetInputType(int dwInputStreamID, IMFMediaType pType, MFTSetTypeFlags dwFlags);
        HResult SetOutputType(int dwOutputStreamID, IMFMediaType pType, MFTSetTypeFlags dwFlags);
        HResult ProcessInput(int dwInputStreamID, IMFSample pSample, int dwFlags);
        HResult GetOutputStreamInfo(int dwOutputStreamID, out MFTOutputStreamInfo pStreamInfo);
        HResult ProcessOutput(MFTProcessOutputFlags dwFlags, int cOutputBufferCount,
            MFTOutputDataBuffer[] pOutputSamples, out ProcessOutputStatus pdwStatus);
        HResult GetOutputAvailableType(int dwOutputStreamID, int dwTypeIndex, out IMFMediaType ppType);
        HResult ProcessMessage(MFTMessageType eMessage, IntPtr ulParam);
    }
}
