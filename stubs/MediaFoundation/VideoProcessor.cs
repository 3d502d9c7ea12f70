// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo
// (MF_VideoReader.SetMft / MftConvert). The video processor transform: frames of the source
// reader's subtypes (VideoFormat) converted to RGB32, one frame in, one frame out.

using System;
using System.Runtime.InteropServices;
using MediaFoundation.Transform;

namespace MediaFoundation
{
    /// <summary>
    /// Video processor MFT. The caller supplies the output sample (GetOutputStreamInfo gives no
    /// flags); ProcessOutput fills its first buffer with Width * Height * 4 bytes of B, G, R, X,
    /// rows top-down. YUV is read as limited range with the file's colour matrix, or if it has
    /// none BT.601 below 720 lines and BT.709 from 720.
    /// </summary>
    internal sealed class VideoProcessor : IMFTransform
    {
        private VideoFormat gInputFormat;
        private int gWidth;
        private int gHeight;
        private Attributes gInputType;
        private Attributes gOutputType;
        private Sample gPending;
        private MatrixTables gTables = MatrixTables.Bt601;

        /// <summary>
        /// Y'CbCr to R'G'B' terms in 8.8 fixed point, limited range, for one colour matrix.
        /// </summary>
        private sealed class MatrixTables
        {
            public readonly int[] Luma = new int[256];
            public readonly int[] RedV = new int[256];
            public readonly int[] GreenU = new int[256];
            public readonly int[] GreenV = new int[256];
            public readonly int[] BlueU = new int[256];

            public static readonly MatrixTables Bt601 = new MatrixTables(1.596, 0.392, 0.813, 2.017);
            public static readonly MatrixTables Bt709 = new MatrixTables(1.793, 0.213, 0.533, 2.112);

            private MatrixTables(double Rv, double Gu, double Gv, double Bu)
            {
                for (int i = 0; i < 256; i++)
                {
                    Luma[i] = (int)Math.Round(1.164 * 256 * (i - 16)) + 128;
                    RedV[i] = (int)Math.Round(Rv * 256 * (i - 128));
                    GreenU[i] = (int)Math.Round(Gu * 256 * (i - 128));
                    GreenV[i] = (int)Math.Round(Gv * 256 * (i - 128));
                    BlueU[i] = (int)Math.Round(Bu * 256 * (i - 128));
                }
            }
        }

        public HResult SetInputType(int dwInputStreamID, IMFMediaType pType, MFTSetTypeFlags dwFlags)
        {
            if (dwInputStreamID != 0)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            // A null type is refused here with MF_E_INVALIDMEDIATYPE; for the Windows video
            // processor, as for any IMFTransform, a null type clears the stream's type.
            if (!(pType is Attributes Type) || Type.GetGuidOr(MFAttributesClsid.MF_MT_MAJOR_TYPE) != MFMediaType.Video)
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
            VideoFormat Format = VideoFormat.FromSubtype(Type.GetGuidOr(MFAttributesClsid.MF_MT_SUBTYPE));
            if (Format == null || Type.GetPair(MFAttributesClsid.MF_MT_FRAME_SIZE, out int Width, out int Height) != HR.S_OK ||
                Width <= 0 || Height <= 0)
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
            if (gOutputType != null && !SameSize(gOutputType, Width, Height))
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
            // The type's colour matrix if the file tells it, else BT.709 from 720 lines up.
            uint Matrix = Type.GetUInt32Or(VideoFormat.YuvMatrixKey, Height >= 720 ? VideoFormat.MatrixBt709 : VideoFormat.MatrixBt601);
            gTables = Matrix == VideoFormat.MatrixBt709 ? MatrixTables.Bt709 : MatrixTables.Bt601;
            // dwFlags is ignored here, so a test-only call (MFT_SET_TYPE_TEST_ONLY) already stores
            // the type; the Windows transform only checks the type on such a call. SetOutputType
            // ignores its flags in the same way.
            gInputFormat = Format;
            gWidth = Width;
            gHeight = Height;
            gInputType = new Attributes();
            Type.CopyAllItems(gInputType);
            gPending = null;
            return HR.S_OK;
        }

        public HResult SetOutputType(int dwOutputStreamID, IMFMediaType pType, MFTSetTypeFlags dwFlags)
        {
            if (dwOutputStreamID != 0)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            // Only RGB32 is taken as output here, and null is refused; the Windows video processor
            // also gives YUV and other RGB subtypes, and it clears the output type on null.
            if (!(pType is Attributes Type) || Type.GetGuidOr(MFAttributesClsid.MF_MT_MAJOR_TYPE) != MFMediaType.Video ||
                Type.GetGuidOr(MFAttributesClsid.MF_MT_SUBTYPE) != MFMediaType.RGB32)
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
            // An output size unlike the input's is refused here, as SetInputType refuses it the
            // other way round; the Windows video processor scales the frame to the output size.
            if (Type.GetPair(MFAttributesClsid.MF_MT_FRAME_SIZE, out int Width, out int Height) != HR.S_OK ||
                (gInputType != null && (Width != gWidth || Height != gHeight)))
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
            gOutputType = new Attributes();
            Type.CopyAllItems(gOutputType);
            return HR.S_OK;
        }

        /// <summary>
        /// Takes one frame; a second one before ProcessOutput is refused (MF_E_NOTACCEPTING).
        /// </summary>
        public HResult ProcessInput(int dwInputStreamID, IMFSample pSample, int dwFlags)
        {
            if (dwInputStreamID != 0)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            if (gInputType == null || gOutputType == null)
            {
                return HR.MF_E_TRANSFORM_TYPE_NOT_SET;
            }
            if (!(pSample is Sample Input))
            {
                return HR.E_INVALIDARG;
            }
            if (gPending != null)
            {
                return HR.MF_E_NOTACCEPTING;
            }
            gPending = Input;
            return HR.S_OK;
        }

        public HResult GetOutputStreamInfo(int dwOutputStreamID, out MFTOutputStreamInfo pStreamInfo)
        {
            pStreamInfo = new MFTOutputStreamInfo();
            return dwOutputStreamID == 0 ? HR.S_OK : HR.MF_E_INVALIDSTREAMNUMBER;
        }

        /// <summary>
        /// Converts the pending frame into the sample pOutputSamples[0].pSample points to.
        /// </summary>
        public HResult ProcessOutput(MFTProcessOutputFlags dwFlags, int cOutputBufferCount,
            MFTOutputDataBuffer[] pOutputSamples, out ProcessOutputStatus pdwStatus)
        {
            pdwStatus = 0;
            if (pOutputSamples == null || cOutputBufferCount != 1 || pOutputSamples.Length < 1)
            {
                return HR.E_INVALIDARG;
            }
            pOutputSamples[0].dwStatus = 0;
            if (gInputType == null || gOutputType == null)
            {
                return HR.MF_E_TRANSFORM_TYPE_NOT_SET;
            }
            if (gPending == null)
            {
                return HR.MF_E_TRANSFORM_NEED_MORE_INPUT;
            }
            if (pOutputSamples[0].pSample == IntPtr.Zero ||
                !(Marshal.GetObjectForIUnknown(pOutputSamples[0].pSample) is Sample Output) ||
                Output.GetBufferByIndex(0, out IMFMediaBuffer Item) != HR.S_OK || !(Item is MemoryBuffer Target))
            {
                return HR.E_INVALIDARG;
            }
            int Size = gWidth * gHeight * 4;
            if (Target.MaxLength < Size)
            {
                return HR.E_INVALIDARG;
            }

            if (!ConvertSample(gPending, Target))
            {
                gPending = null;
                return HR.E_INVALIDARG;
            }
            Target.SetCurrentLength(Size);
            Output.SetSampleTime(gPending.Time);
            Output.SetSampleDuration(gPending.Duration);
            gPending = null;
            return HR.S_OK;
        }

        /// <summary>
        /// The one output type: RGB32 at the input's size.
        /// </summary>
        public HResult GetOutputAvailableType(int dwOutputStreamID, int dwTypeIndex, out IMFMediaType ppType)
        {
            ppType = null;
            if (dwOutputStreamID != 0)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            if (gInputType == null)
            {
                return HR.MF_E_TRANSFORM_TYPE_NOT_SET;
            }
            // Only one output type is listed here; the Windows video processor lists several
            // output subtypes by index.
            if (dwTypeIndex != 0)
            {
                return HR.MF_E_NO_MORE_TYPES;
            }
            Attributes Type = new Attributes();
            gInputType.CopyAllItems(Type);
            Type.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MFMediaType.RGB32);
            Type.SetUINT32(MFAttributesClsid.MF_MT_DEFAULT_STRIDE, gWidth * 4);
            Type.SetUINT32(MFAttributesClsid.MF_MT_SAMPLE_SIZE, gWidth * gHeight * 4);
            ppType = Type;
            return HR.S_OK;
        }

        /// <summary>
        /// CommandFlush drops the pending frame; other messages are accepted and ignored.
        /// </summary>
        public HResult ProcessMessage(MFTMessageType eMessage, IntPtr ulParam)
        {
            if (eMessage == MFTMessageType.CommandFlush)
            {
                gPending = null;
            }
            return HR.S_OK;
        }

        //--------------------------------------------------------------------
        // Conversion
        //--------------------------------------------------------------------
        private static bool SameSize(Attributes Type, int Width, int Height)
        {
            return Type.GetPair(MFAttributesClsid.MF_MT_FRAME_SIZE, out int W, out int H) == HR.S_OK && W == Width && H == Height;
        }

        /// <summary>
        /// Converts the frame of a sample into Target (B, G, R, X). false if the sample holds
        /// less than a frame.
        /// </summary>
        private unsafe bool ConvertSample(Sample Input, MemoryBuffer Target)
        {
            int Needed = gInputFormat.FrameSize(gWidth, gHeight);
            IMFMediaBuffer[] Buffers = Input.Buffers;
            byte[] Source;
            if (Buffers.Length == 1 && Buffers[0] is MemoryBuffer Single)
            {
                Source = Single.CurrentLength >= Needed ? Single.Data : null;
            }
            else
            {
                // Several buffers: joined into one block first.
                System.IO.MemoryStream All = new System.IO.MemoryStream();
                foreach (IMFMediaBuffer Item in Buffers)
                {
                    if (Item is MemoryBuffer Buffer)
                    {
                        All.Write(Buffer.Data, 0, Buffer.CurrentLength);
                    }
                }
                Source = All.Length >= Needed ? All.GetBuffer() : null;
            }
            if (Source == null)
            {
                return false;
            }
            fixed (byte* Src = Source, Dst = Target.Data)
            {
                Convert(Src, Dst);
            }
            return true;
        }

        /// <summary>
        /// One input frame at Src to B, G, R, X at Dst.
        /// </summary>
        private unsafe void Convert(byte* Src, byte* Dst)
        {
            int W = gWidth;
            int H = gHeight;
            int CW = (W + 1) / 2;
            int CH = (H + 1) / 2;
            switch (gInputFormat.Layout)
            {
                case VideoFormat.LayoutKind.Packed422:
                    {
                        int Y0 = gInputFormat.Offsets[0];
                        int U = gInputFormat.Offsets[1];
                        int Y1 = gInputFormat.Offsets[2];
                        int V = gInputFormat.Offsets[3];
                        for (int y = 0; y < H; y++)
                        {
                            byte* Pair = Src + y * CW * 4;
                            byte* Out = Dst + y * W * 4;
                            for (int x = 0; x < W; x += 2, Pair += 4, Out += 8)
                            {
                                PutPair(Out, Pair[Y0], Pair[Y1], Pair[U], Pair[V], x + 1 < W);
                            }
                        }
                        break;
                    }
                case VideoFormat.LayoutKind.Planar420:
                case VideoFormat.LayoutKind.SemiPlanar420:
                    {
                        bool Semi = gInputFormat.Layout == VideoFormat.LayoutKind.SemiPlanar420;
                        // Step between the chroma samples of two pixel pairs, and from U to V.
                        int Step = Semi ? 2 : 1;
                        int ToV = Semi ? 1 : CW * CH;
                        int ChromaStride = Semi ? CW * 2 : CW;
                        byte* Chroma = Src + W * H;
                        if (gInputFormat.SwapUV)
                        {
                            Chroma += CW * CH;
                            ToV = -ToV;
                        }
                        for (int y = 0; y < H; y++)
                        {
                            byte* Luma = Src + y * W;
                            byte* UV = Chroma + (y >> 1) * ChromaStride;
                            byte* Out = Dst + y * W * 4;
                            for (int x = 0; x < W; x += 2, UV += Step, Out += 8)
                            {
                                PutPair(Out, Luma[x], x + 1 < W ? Luma[x + 1] : 0, UV[0], UV[ToV], x + 1 < W);
                            }
                        }
                        break;
                    }
                case VideoFormat.LayoutKind.Bgr24:
                    for (int i = 0; i < W * H; i++)
                    {
                        Dst[i * 4] = Src[i * 3];
                        Dst[i * 4 + 1] = Src[i * 3 + 1];
                        Dst[i * 4 + 2] = Src[i * 3 + 2];
                        Dst[i * 4 + 3] = 255;
                    }
                    break;
                case VideoFormat.LayoutKind.Bgr32:
                    Buffer.MemoryCopy(Src, Dst, (long)W * H * 4, (long)W * H * 4);
                    break;
            }
        }

        /// <summary>
        /// Writes two pixels (or one, if Second is false) that share U (Cb) and V (Cr).
        /// </summary>
        private unsafe void PutPair(byte* Out, int Luma0, int Luma1, int U, int V, bool Second)
        {
            MatrixTables T = gTables;
            byte[] Clip = ClampTable;
            int B = T.BlueU[U] + ClampOffset;
            int G = ClampOffset - T.GreenU[U] - T.GreenV[V];
            int R = T.RedV[V] + ClampOffset;
            int C = T.Luma[Luma0];
            Out[0] = Clip[(C + B) >> 8];
            Out[1] = Clip[(C + G) >> 8];
            Out[2] = Clip[(C + R) >> 8];
            Out[3] = 255;
            if (Second)
            {
                C = T.Luma[Luma1];
                Out[4] = Clip[(C + B) >> 8];
                Out[5] = Clip[(C + G) >> 8];
                Out[6] = Clip[(C + R) >> 8];
                Out[7] = 255;
            }
        }

        /// <summary>
        /// Offset (in 8.8 fixed point) that keeps every sum positive for the table below.
        /// </summary>
        private const int ClampOffset = 512 << 8;

        /// <summary>
        /// Value clamped to 0..255, indexed by value + 512.
        /// </summary>
        private static readonly byte[] ClampTable = MakeClampTable();

        private static byte[] MakeClampTable()
        {
            byte[] Table = new byte[1536];
            for (int i = 0; i < Table.Length; i++)
            {
                Table[i] = (byte)Math.Max(0, Math.Min(255, i - 512));
            }
            return Table;
        }
    }
}
