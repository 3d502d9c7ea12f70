// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// The Media Foundation functions the callers use. Decoding and probing hand on to ffmpeg and
// ffprobe (see FFmpeg.cs); there is no sound or camera device.

using System;
using System.Threading;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;
using MediaFoundation.Transform;
using MediaFoundation.EVR;

namespace MediaFoundation
{
    /// <summary>
    /// Media Foundation functions. Each returns an HResult.
    /// </summary>
    public static class MFExtern
    {
        /// <summary>
        /// Version argument of MFStartup (MF_VideoReader passes it; others pass 0x10070).
        /// </summary>
        public const int MF_VERSION = 0x00020070;

        private static int gStartCount;

        //--------------------------------------------------------------------
        // Start-up
        //--------------------------------------------------------------------
        /// <summary>
        /// Counts the start; nothing needs starting in the stand-in.
        /// </summary>
        public static HResult MFStartup(int Version, MFStartup dwFlags)
        {
            Interlocked.Increment(ref gStartCount);
            return HR.S_OK;
        }

        /// <summary>
        /// Counts the end of a start. Objects made meanwhile keep working, as the callers call it
        /// before releasing them.
        /// </summary>
        public static HResult MFShutdown()
        {
            if (Interlocked.Decrement(ref gStartCount) < 0)
            {
                Interlocked.Exchange(ref gStartCount, 0);
            }
            return HR.S_OK;
        }

        //--------------------------------------------------------------------
        // Attributes, media types, samples, buffers
        //--------------------------------------------------------------------
        public static HResult MFCreateAttributes(out IMFAttributes ppMFAttributes, int cInitialSize)
        {
            ppMFAttributes = new Attributes();
            return HR.S_OK;
        }

        public static HResult MFCreateMediaType(out IMFMediaType ppMFType)
        {
            ppMFType = new Attributes();
            return HR.S_OK;
        }

        public static HResult MFCreateSample(out IMFSample ppIMFSample)
        {
            ppIMFSample = new Sample();
            return HR.S_OK;
        }

        public static HResult MFCreateMemoryBuffer(int cbMaxLength, out IMFMediaBuffer ppBuffer)
        {
            if (cbMaxLength < 0)
            {
                ppBuffer = null;
                return HR.E_INVALIDARG;
            }
            ppBuffer = new MemoryBuffer(cbMaxLength);
            return HR.S_OK;
        }

        /// <summary>
        /// Stores width and height packed into one UINT64 (width in the upper half).
        /// </summary>
        public static HResult MFSetAttributeSize(IMFAttributes pAttributes, Guid guidKey, int unWidth, int unHeight)
        {
            return SetPair(pAttributes, guidKey, unWidth, unHeight);
        }

        /// <summary>
        /// Stores numerator and denominator packed into one UINT64 (numerator in the upper half).
        /// </summary>
        public static HResult MFSetAttributeRatio(IMFAttributes pAttributes, Guid guidKey, int unNumerator, int unDenominator)
        {
            return SetPair(pAttributes, guidKey, unNumerator, unDenominator);
        }

        public static HResult MFGetAttributeSize(IMFAttributes pAttributes, Guid guidKey, out int punWidth, out int punHeight)
        {
            return GetPair(pAttributes, guidKey, out punWidth, out punHeight);
        }

        public static HResult MFGetAttributeRatio(IMFAttributes pAttributes, Guid guidKey, out int punNumerator, out int punDenominator)
        {
            return GetPair(pAttributes, guidKey, out punNumerator, out punDenominator);
        }

        /// <summary>
        /// Splits a UINT64 into its upper and lower UINT32.
        /// </summary>
        public static void Unpack2UINT32AsUINT64(long unPacked, out int punHigh, out int punLow)
        {
            punHigh = unchecked((int)(uint)((ulong)unPacked >> 32));
            punLow = unchecked((int)(uint)unPacked);
        }

        private static HResult SetPair(IMFAttributes Target, Guid Key, int High, int Low)
        {
            if (!(Target is Attributes Store))
            {
                return HR.E_INVALIDARG;
            }
            Store.PutPair(Key, High, Low);
            return HR.S_OK;
        }

        private static HResult GetPair(IMFAttributes Source, Guid Key, out int High, out int Low)
        {
            if (!(Source is Attributes Store))
            {
                High = 0;
                Low = 0;
                return HR.E_INVALIDARG;
            }
            return Store.GetPair(Key, out High, out Low);
        }

        //--------------------------------------------------------------------
        // Source reader, sink writer
        //--------------------------------------------------------------------
        /// <summary>
        /// Opens a media file for reading; ffprobe tells its streams, ffmpeg decodes them.
        /// </summary>
        public static HResult MFCreateSourceReaderFromURL(string pwszURL, IMFAttributes pAttributes, out IMFSourceReader ppSourceReader)
        {
            ppSourceReader = null;
            HResult hr = MediaInfo.Probe(pwszURL, out MediaInfo Info);
            if (hr != HR.S_OK)
            {
                return hr;
            }
            ppSourceReader = new SourceReader(Info);
            return HR.S_OK;
        }

        /// <summary>
        /// A reader on the file of a media source made by the source resolver. (Camera sources
        /// do not exist here.)
        /// </summary>
        public static HResult MFCreateSourceReaderFromMediaSource(IMFMediaSource pMediaSource, IMFAttributes pAttributes, out IMFSourceReader ppSourceReader)
        {
            if (!(pMediaSource is MediaSource Source))
            {
                ppSourceReader = null;
                return HR.E_INVALIDARG;
            }
            ppSourceReader = new SourceReader(Source.Info);
            return HR.S_OK;
        }

        /// <summary>
        /// A writer making a WAV file (PCM or float audio) at pwszOutputURL.
        /// </summary>
        public static HResult MFCreateSinkWriterFromURL(string pwszOutputURL, IMFByteStream pByteStream, IMFAttributes pAttributes, out IMFSinkWriter ppSinkWriter)
        {
            if (string.IsNullOrEmpty(pwszOutputURL))
            {
                ppSinkWriter = null;
                return HR.E_INVALIDARG;
            }
            ppSinkWriter = new WavSinkWriter(pwszOutputURL);
            return HR.S_OK;
        }

        //--------------------------------------------------------------------
        // Transforms
        //--------------------------------------------------------------------
        /// <summary>
        /// Lists transforms of a category. The only one here is the video processor
        /// (MFT_CATEGORY_VIDEO_PROCESSOR): it converts video frames to RGB32.
        /// </summary>
        public static HResult MFTEnumEx(Guid guidCategory, MFT_EnumFlag Flags, MFTRegisterTypeInfo pInputType, MFTRegisterTypeInfo pOutputType,
            out IMFActivate[] pppMFTActivate, out int pcMFTActivate)
        {
            if (guidCategory == MFTransformCategory.MFT_CATEGORY_VIDEO_PROCESSOR)
            {
                pppMFTActivate = new IMFActivate[] { new Activate(typeof(IMFTransform), () => new VideoProcessor()) };
            }
            else
            {
                pppMFTActivate = new IMFActivate[0];
            }
            pcMFTActivate = pppMFTActivate.Length;
            return HR.S_OK;
        }

        //--------------------------------------------------------------------
        // Devices
        //--------------------------------------------------------------------
        /// <summary>
        /// Lists capture devices: there are none here.
        /// </summary>
        public static HResult MFEnumDeviceSources(IMFAttributes pAttributes, out IMFActivate[] pppSourceActivate, out int pcSourceActivate)
        {
            pppSourceActivate = new IMFActivate[0];
            pcSourceActivate = 0;
            return HR.S_OK;
        }

        //--------------------------------------------------------------------
        // Media session
        //--------------------------------------------------------------------
        public static HResult MFCreateMediaSession(IMFAttributes pConfiguration, out IMFMediaSession ppMediaSession)
        {
            ppMediaSession = new MediaSession();
            return HR.S_OK;
        }

        public static HResult MFCreateSourceResolver(out IMFSourceResolver ppISourceResolver)
        {
            ppISourceResolver = new SourceResolver();
            return HR.S_OK;
        }

        public static HResult MFCreateTopology(out IMFTopology ppTopo)
        {
            ppTopo = new Topology();
            return HR.S_OK;
        }

        public static HResult MFCreateTopologyNode(MFTopologyType NodeType, out IMFTopologyNode ppNode)
        {
            ppNode = new TopologyNode(NodeType);
            return HR.S_OK;
        }

        /// <summary>
        /// Activation object of the video renderer: a stand-in with no picture of its own.
        /// </summary>
        public static HResult MFCreateVideoRendererActivate(IntPtr hwndVideo, out IMFActivate ppActivate)
        {
            ppActivate = new Activate(typeof(IMFVideoDisplayControl), () => new VideoDisplay());
            return HR.S_OK;
        }

        /// <summary>
        /// Activation object of the audio renderer: a stand-in with no sound device; the session
        /// only keeps its clock and volume.
        /// </summary>
        public static HResult MFCreateAudioRendererActivate(out IMFActivate ppActivate)
        {
            ppActivate = new Activate(typeof(IMFSimpleAudioVolume), () => new AudioVolume());
            return HR.S_OK;
        }

        /// <summary>
        /// A service of a media session: rate support and control (MF_RATE_CONTROL_SERVICE),
        /// the audio renderer's volume (MR_POLICY_VOLUME_SERVICE) and the video renderer's
        /// display control (MR_VIDEO_RENDER_SERVICE) when the topology has those renderers.
        /// </summary>
        public static HResult MFGetService(object punkObject, Guid guidService, Guid riid, out object ppvObject)
        {
            if (punkObject is MediaSession Session)
            {
                return Session.GetService(guidService, riid, out ppvObject);
            }
            ppvObject = null;
            return HR.MF_E_UNSUPPORTED_SERVICE;
        }
    }
}
