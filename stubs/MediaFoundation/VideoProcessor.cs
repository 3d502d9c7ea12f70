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
    /// rows top-down. YUV is read as limited range, BT.601 below 720 lines and BT.709 from 720.
    /// </summary>
    internal sealed class VideoProcessor : IMFTransform
    {
        private VideoFormat gInputFormat;
        private int gWidth;
        private int gHeight;
        private Attributes gInputType;
        private Attributes gOutputType;
        private Sample gPending;

        public HResult SetInputType(int dwInputStreamID, IMFMediaType pType, MFTSetTypeFlags dwFlags)
        {
            if (dwInputStreamID != 0)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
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
            if (!(pType is Attributes Type) || Type.GetGuidOr(MFAttributesClsid.MF_MT_MAJOR_TYPE) != MFMediaType.Video ||
                Type.GetGuidOr(MFAttributesClsid.MF_MT_SUBTYPE) != MFMediaType.RGB32)
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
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

            byte[] Source = Gather(gPending);
            if (Source.Length < gInputFormat.FrameSize(gWidth, gHeight))
            {
                gPending = null;
                return HR.E_INVALIDARG;
            }
            byte[] Bgrx = new byte[Size];
            Convert(Source, Bgrx);
            Marshal.Copy(Bgrx, 0, Target.Data, Size);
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
        /// The data of all buffers of a sample, in order.
        /// </summary>
        private static byte[] Gather(Sample Input)
        {
            IMFMediaBuffer[] Buffers = Input.Buffers;
            if (Buffers.Length == 1 && Buffers[0] is MemoryBuffer Single)
            {
                return Single.ToBytes();
            }
            System.IO.MemoryStream All = new System.IO.MemoryStream();
            foreach (IMFMediaBuffer Item in Buffers)
            {
                if (Item is MemoryBuffer Buffer)
                {
                    byte[] Bytes = Buffer.ToBytes();
                    All.Write(Bytes, 0, Bytes.Length);
                }
            }
            return All.ToArray();
        }

        /// <summary>
        /// One input frame to B, G, R, X.
        /// </summary>
        private void Convert(byte[] Src, byte[] Dst)
        {
            int W = gWidth;
            int H = gHeight;
            // Y'CbCr to R'G'B' in 8.8 fixed point, limited range: 1.164 for Y, then Cr to R,
            // Cb and Cr to G, Cb to B.
            int Kr, Kgu, Kgv, Kb;
            if (H >= 720)
            {
                Kr = 459; Kgu = 55; Kgv = 136; Kb = 541;
            }
            else
            {
                Kr = 409; Kgu = 100; Kgv = 208; Kb = 516;
            }
            int CW = (W + 1) / 2;
            int CH = (H + 1) / 2;
            switch (gInputFormat.Layout)
            {
                case VideoFormat.LayoutKind.Packed422:
                    {
                        int[] O = gInputFormat.Offsets;
                        int Stride = CW * 4;
                        for (int y = 0; y < H; y++)
                        {
                            int Row = y * Stride;
                            int Out = y * W * 4;
                            for (int x = 0; x < W; x++)
                            {
                                int Pair = Row + (x >> 1) * 4;
                                int Luma = Src[Pair + ((x & 1) == 0 ? O[0] : O[2])];
                                Put(Dst, Out + x * 4, Luma, Src[Pair + O[1]], Src[Pair + O[3]], Kr, Kgu, Kgv, Kb);
                            }
                        }
                        break;
                    }
                case VideoFormat.LayoutKind.Planar420:
                case VideoFormat.LayoutKind.SemiPlanar420:
                    {
                        bool Semi = gInputFormat.Layout == VideoFormat.LayoutKind.SemiPlanar420;
                        int UPlane = W * H;
                        int VPlane = UPlane + CW * CH;
                        if (gInputFormat.SwapUV)
                        {
                            int Swap = UPlane;
                            UPlane = VPlane;
                            VPlane = Swap;
                        }
                        for (int y = 0; y < H; y++)
                        {
                            int Out = y * W * 4;
                            int ChromaRow = (y >> 1) * (Semi ? CW * 2 : CW);
                            for (int x = 0; x < W; x++)
                            {
                                int U, V;
                                if (Semi)
                                {
                                    int At = W * H + ChromaRow + (x >> 1) * 2;
                                    U = Src[At];
                                    V = Src[At + 1];
                                }
                                else
                                {
                                    U = Src[UPlane + ChromaRow + (x >> 1)];
                                    V = Src[VPlane + ChromaRow + (x >> 1)];
                                }
                                Put(Dst, Out + x * 4, Src[y * W + x], U, V, Kr, Kgu, Kgv, Kb);
                            }
                        }
                        break;
                    }
                case VideoFormat.LayoutKind.Bgr24:
                    for (int i = 0, j = 0; i < W * H; i++, j += 3)
                    {
                        Dst[i * 4] = Src[j];
                        Dst[i * 4 + 1] = Src[j + 1];
                        Dst[i * 4 + 2] = Src[j + 2];
                        Dst[i * 4 + 3] = 255;
                    }
                    break;
                case VideoFormat.LayoutKind.Bgr32:
                    Buffer.BlockCopy(Src, 0, Dst, 0, W * H * 4);
                    break;
            }
        }

        /// <summary>
        /// Writes one pixel from Y, U (Cb), V (Cr).
        /// </summary>
        private static void Put(byte[] Dst, int At, int Y, int U, int V, int Kr, int Kgu, int Kgv, int Kb)
        {
            int C = 298 * (Y - 16) + 128;
            int D = U - 128;
            int E = V - 128;
            Dst[At] = Clamp((C + Kb * D) >> 8);
            Dst[At + 1] = Clamp((C - Kgu * D - Kgv * E) >> 8);
            Dst[At + 2] = Clamp((C + Kr * E) >> 8);
            Dst[At + 3] = 255;
        }

        private static byte Clamp(int Value)
        {
            return (byte)(Value < 0 ? 0 : (Value > 255 ? 255 : Value));
        }
    }
}
