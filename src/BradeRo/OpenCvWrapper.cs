/*
 * Wraps a native video and image-processing library that hands back its functions as a table of
 * pointers. The constructor fetches the table once, keeps the instance handle from the first slot
 * and turns the rest into delegates, and every public method passes that handle back in. A reader
 * or writer is opened through it, after which GetStatus caches size, frame count and frame rate,
 * which the time and index conversions depend on. Frames move between the native side and
 * System.Drawing as MatData descriptors: MatDataToBitmap32 converts one way, and Btimap32ToMatData
 * converts the other through one unmanaged buffer owned by the instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BradeRo
{
    internal class OpenCvWrapper : IDisposable
    {
        public enum ImageType
        {
            /// <summary>
            /// Each value packs channel count minus one in the upper bits and the depth code in the
            /// low three bits, e.g. CV_8UC3 = (2 &lt;&lt; 3) + 0 = 16 and CV_32FC1 = (0 &lt;&lt; 3)
            /// + 5 = 5.
            /// </summary>
            CV_8UC1 = (0 << 3) + 0,
            CV_8UC2 = (1 << 3) + 0,
            CV_8UC3 = (2 << 3) + 0,
            CV_8UC4 = (3 << 3) + 0,
            CV_8SC1 = (0 << 3) + 1,
            CV_8SC2 = (1 << 3) + 1,
            CV_8SC3 = (2 << 3) + 1,
            CV_8SC4 = (3 << 3) + 1,
            CV_16UC1 = (0 << 3) + 2,
            CV_16UC2 = (1 << 3) + 2,
            CV_16UC3 = (2 << 3) + 2,
            CV_16UC4 = (3 << 3) + 2,
            CV_16SC1 = (0 << 3) + 3,
            CV_16SC2 = (1 << 3) + 3,
            CV_16SC3 = (2 << 3) + 3,
            CV_16SC4 = (3 << 3) + 3,
            CV_32SC1 = (0 << 3) + 4,
            CV_32SC2 = (1 << 3) + 4,
            CV_32SC3 = (2 << 3) + 4,
            CV_32SC4 = (3 << 3) + 4,
            CV_32FC1 = (0 << 3) + 5,
            CV_32FC2 = (1 << 3) + 5,
            CV_32FC3 = (2 << 3) + 5,
            CV_32FC4 = (3 << 3) + 5,
            CV_64FC1 = (0 << 3) + 6,
            CV_64FC2 = (1 << 3) + 6,
            CV_64FC3 = (2 << 3) + 6,
            CV_64FC4 = (3 << 3) + 6,
        }
        /// <summary>
        /// Depth codes only; these equal the low three bits of the ImageType values above.
        /// </summary>
        public const int CV_8U = 0;
        public const int CV_8S = 1;
        public const int CV_16U = 2;
        public const int CV_16S = 3;
        public const int CV_32S = 4;
        public const int CV_32F = 5;
        public const int CV_64F = 6;

        /// <summary>
        /// Called twice by the constructor: first with a null buffer to learn how many pointers
        /// will be filled, then with an array of that size, whose return is compared with the
        /// requested length.
        /// </summary>
        [DllImport("OpenCvWrapper64.dll", CallingConvention = CallingConvention.StdCall)] 
        static extern int CreateInstance(IntPtr[] buffer, int bufferSize);

        /// <summary>
        /// Native instance handle taken from slot 0 of the pointer table; Dispose sets it to
        /// IntPtr.Zero, which makes a second Dispose return at once.
        /// </summary>
        private IntPtr _self;
        /// <summary>
        /// Unmanaged copy of the last bitmap converted by Btimap32ToMatData; each conversion
        /// replaces it and Dispose frees it.
        /// </summary>
        private IntPtr _matBuffer;
        /// <summary>
        /// Not readonly because Dispose clears it after calling it once.
        /// </summary>
        private FnAction0 _fnDestroy;
        private readonly FnAction1 _fnOpenReader;
        private readonly FnAction2 _fnOpenWebReader;
        private readonly FnAction0 _fnCloseReader;
        private readonly FnAction3 _fnGetStatus;
        private readonly FnAction4 _fnRead;
        private readonly FnAction5 _fnOpenWriter;
        private readonly FnAction0 _fnCloseWriter;
        private readonly FnAction0 _fnWrite;
        private readonly FnAction8 _fnWriteMat32;
        private readonly FnAction6 _fnSeekTimeMs;
        private readonly FnAction7 _fnSeekIndex;
        private readonly FnAction6 _fnSetFrameRate;
        private readonly FnAction8 _fnReverseH;
        private readonly FnAction8 _fnReverseV;
        private readonly FnAction8 _fnInvert;
        private readonly FnAction8 _fnDilation;
        private readonly FnAction8 _fnErosion;
        private readonly FnAction8 _fnRgbToGray;
        private readonly FnAction8 _fnGrayToBinary;
        private readonly FnAction9 _fnGrayToBinaryByThreshold;
        private readonly FnAction8 _fnBinaryLabeling;
        private readonly FnAction10 _fnInRange;
        private readonly FnAction11 _fnGetQrCode;

        public OpenCvWrapper() 
        {
            // A null buffer with size 0 only asks for the table length.
            var len = CreateInstance(null, 0);
            var buffer = new IntPtr[len];
            if (CreateInstance(buffer, len) != len) {
                throw new Exception();
            }
    
            // Slot order is fixed: slot 0 is the handle and slots 1 to 24 map to the delegates in
            // the order assigned here, so the native table and this list must change together.
            _self = buffer[0];
            _fnDestroy = Marshal.GetDelegateForFunctionPointer<FnAction0>(buffer[1]);
            _fnOpenReader = Marshal.GetDelegateForFunctionPointer<FnAction1>(buffer[2]);
            _fnOpenWebReader = Marshal.GetDelegateForFunctionPointer<FnAction2>(buffer[3]);
            _fnCloseReader = Marshal.GetDelegateForFunctionPointer<FnAction0>(buffer[4]);
            _fnGetStatus = Marshal.GetDelegateForFunctionPointer<FnAction3>(buffer[5]);
            _fnRead = Marshal.GetDelegateForFunctionPointer<FnAction4>(buffer[6]);
            _fnOpenWriter = Marshal.GetDelegateForFunctionPointer<FnAction5>(buffer[7]);
            _fnCloseWriter = Marshal.GetDelegateForFunctionPointer<FnAction0>(buffer[8]);
            _fnWrite = Marshal.GetDelegateForFunctionPointer<FnAction0>(buffer[9]);
            _fnWriteMat32 = Marshal.GetDelegateForFunctionPointer<FnAction8>(buffer[10]);
            _fnSeekTimeMs = Marshal.GetDelegateForFunctionPointer<FnAction6>(buffer[11]);
            _fnSeekIndex = Marshal.GetDelegateForFunctionPointer<FnAction7>(buffer[12]);
            _fnSetFrameRate = Marshal.GetDelegateForFunctionPointer<FnAction6>(buffer[13]);
            _fnReverseH = Marshal.GetDelegateForFunctionPointer<FnAction8>(buffer[14]);
            _fnReverseV = Marshal.GetDelegateForFunctionPointer<FnAction8>(buffer[15]);
            _fnInvert = Marshal.GetDelegateForFunctionPointer<FnAction8>(buffer[16]);
            _fnDilation = Marshal.GetDelegateForFunctionPointer<FnAction8>(buffer[17]);
            _fnErosion = Marshal.GetDelegateForFunctionPointer<FnAction8>(buffer[18]);
            _fnRgbToGray = Marshal.GetDelegateForFunctionPointer<FnAction8>(buffer[19]);
            _fnGrayToBinary = Marshal.GetDelegateForFunctionPointer<FnAction8>(buffer[20]);
            _fnGrayToBinaryByThreshold = Marshal.GetDelegateForFunctionPointer<FnAction9>(buffer[21]);
            _fnBinaryLabeling = Marshal.GetDelegateForFunctionPointer<FnAction8>(buffer[22]);
            _fnInRange = Marshal.GetDelegateForFunctionPointer<FnAction10>(buffer[23]);
            _fnGetQrCode = Marshal.GetDelegateForFunctionPointer<FnAction11>(buffer[24]);
        }
        /// <summary>
        /// Closes the reader and the writer before destroying the native instance, because both
        /// calls need a live handle; the handle is then zeroed so that repeated calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_self == IntPtr.Zero) {
                return;
            }
            _fnCloseReader(_self);
            _fnCloseWriter(_self);
            _fnDestroy?.Invoke(_self);
            _fnDestroy = null;
            _self = IntPtr.Zero;
            // Any MatData still holding BitmapData from Btimap32ToMatData points to freed memory
            // after this.
            if (_matBuffer != IntPtr.Zero) {
                Marshal.FreeHGlobal(_matBuffer);
                _matBuffer = IntPtr.Zero;
            }
            RdEnabled = false;
            WrEnabled = false;
        }

        /// <summary>
        /// Set from the native open calls; Read and GetStatus do nothing useful while RdEnabled is
        /// false, and only Dispose resets both flags.
        /// </summary>
        public bool RdEnabled;
        public bool WrEnabled;

        /// <summary>
        /// BitmapData pointer of the last frame read by GetBitmap; it is not freed by this class.
        /// </summary>
        public IntPtr RdMat;
        public string WrFileName = "";

        /// <summary>
        /// Filled by GetStatus after a reader opens or the frame rate changes; they keep their last
        /// values otherwise.
        /// </summary>
        public int Width;
        public int Height;
        public long FrameCount;
        public double FrameRate;

        /// <summary>
        /// Index of the frame the next read should return; the seek methods set it and the
        /// sequential GetBitmap advances it.
        /// </summary>
        public long FrameCrtIndex;

        public long CrtTime100ns { get { return GetTime100ns(FrameCrtIndex); } }
        public long DurationTime100ns { get { return GetTime100ns(FrameCount); } }

        /// <summary>
        /// Converts a frame index to a time in PlayerConst.PlayTimeUnit units per second, e.g.
        /// index 90 at 30 fps gives 3 × PlayTimeUnit; returns 0 when no frame rate is known, so it
        /// never divides by zero.
        /// </summary>
        private long GetTime100ns(long Index)
        {
            if (DoubleUtil.Eq(FrameRate, 0)) {
                return 0;
            }

            return (long)((Index * PlayerConst.PlayTimeUnit) / FrameRate);
        }

        /// <summary>
        /// Inverse of GetTime100ns, truncated toward zero and clamped to 0..FrameCount-1, e.g. 2.5
        /// × PlayTimeUnit at 30 fps gives 75; with FrameCount 0 the upper clamp yields -1.
        /// </summary>
        public long GetIndex(long Time100ns)
        {
            // Dividing as double first keeps the fraction of a unit before scaling by the frame
            // rate.
            var v = (long)(Time100ns / (double)PlayerConst.PlayTimeUnit * FrameRate);
            if (v < 0) {
                v = 0;
            }
            if (v >= FrameCount) {
                v = FrameCount - 1;
            }
            return v;
        }

        /// <summary>
        /// Each open stores the native result in RdEnabled before GetStatus, since GetStatus does
        /// nothing unless that flag is set.
        /// </summary>
        public bool OpenFileReader(string Url, int RetryCount)
        {
            RdEnabled = _fnOpenReader(_self, Url, RetryCount);
            GetStatus();
            return RdEnabled;
        }
        public bool OpenWebReader(int Index, int RetryCount)
        {
            RdEnabled = _fnOpenWebReader(_self, Index, RetryCount);
            GetStatus();
            return RdEnabled;
        }
        /// <summary>
        /// Uses the same native open entry point as OpenFileReader.
        /// </summary>
        public bool OpenIpReader(string Url, int RetryCount)
        {
            RdEnabled = _fnOpenReader(_self, Url, RetryCount);
            GetStatus();
            return RdEnabled;
        }
        /// <summary>
        /// Probes device indexes 0, 1, 2 and so on, opening and at once closing each, until an open
        /// fails, so the first gap ends the scan; each name is CommonText.CV_CameraName plus the
        /// index. Returns false when the list stays empty, and leaves RdEnabled untouched.
        /// </summary>
        public bool GetWebCamera(out List<string> CamArray, int RetryCount)
        {
            CamArray = new List<string>();

            int i = 0;
            while (_fnOpenWebReader(_self, i, RetryCount)) {
                _fnCloseReader(_self);
                CamArray.Add(CommonText.CV_CameraName + i.ToString());
                i++;
            }

            if (CamArray.Count == 0) {
                return false;
            }

            return true;
        }
        public void CloseReader()
        {
            // RdEnabled keeps its value here.
            _fnCloseReader(_self);
        }
        public void GetStatus()
        {
            if (RdEnabled == false) {
                return;
            }

            // Fields are copied only when the native call succeeds; on failure the previous values
            // remain.
            if (_fnGetStatus(_self, out Status s)) {
                Width = s.Width;
                Height = s.Height;
                FrameCount = s.FrameCount;
                FrameRate = s.FrameRate;
            }
        }

        /// <summary>
        /// Random-access read: converts the requested time to an index, seeks there, and rewrites
        /// Time100ns to the start time of that frame. A request between frames snaps back to the
        /// earlier frame, e.g. 0.05 × PlayTimeUnit at 30 fps is index 1 and comes back as
        /// PlayTimeUnit / 30.
        /// </summary>
        public bool GetBitmap(ref long Time100ns, out Bitmap Bitmap32)
        {
            if (SeekIndex(GetIndex(Time100ns)) == false) {
                Bitmap32 = null;
                return false;
            }

            // Uses FrameCrtIndex as set by SeekIndex, i.e. the clamped index rather than the
            // requested time.
            Time100ns = GetTime100ns(FrameCrtIndex);

            if (Read(out MatData m) == false) {
                Bitmap32 = null;
                return false;
            }
            // Kept so callers can reach the raw frame after the Bitmap is built.
            RdMat = m.BitmapData;

            if (MatDataToBitmap32(m, out Bitmap32) == false) {
                Bitmap32 = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sequential read of the next frame with no seek; FrameCrtIndex goes up by one after a
        /// successful read even if the conversion to a Bitmap then fails.
        /// </summary>
        public bool GetBitmap(out Bitmap Bitmap32)
        {
            if (Read(out MatData m) == false) {
                Bitmap32 = null;
                return false;
            }
            RdMat = m.BitmapData;

            FrameCrtIndex++;

            if (MatDataToBitmap32(m, out Bitmap32) == false) {
                Bitmap32 = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// With no reader open it returns an empty MatData and false without calling native code.
        /// </summary>
        public bool Read(out MatData Data)
        {
            if (RdEnabled == false) {
                Data = new MatData();
                return false;
            }
            return _fnRead(_self, out Data);
        }

        /// <summary>
        /// Converts milliseconds to a frame index by truncation, e.g. 1500 ms at 30 fps is frame
        /// 45, then seeks by index; FrameCrtIndex is updated before the native call, so it changes
        /// even when the seek fails.
        /// </summary>
        public bool SeekTimeMs(double TimeMs)
        {
            FrameCrtIndex = (long)(TimeMs / 1000 * FrameRate);

            return _fnSeekIndex(_self, FrameCrtIndex);
        }

        public bool SeekIndex(long Index)
        {
            // FrameCrtIndex takes the requested index whatever the native seek returns.
            FrameCrtIndex = Index;

            return _fnSeekIndex(_self, Index);
        }

        /// <summary>
        /// After a successful native change the cached status is reloaded, so FrameRate and the
        /// time conversions follow the new rate.
        /// </summary>
        public bool SetFrameRate(double FrameRate)
        {
            if (_fnSetFrameRate(_self, FrameRate) == false) {
                return false;
            }

            GetStatus();
            return true;
        }

        /// <summary>
        /// _WrFourCC must hold at least four bytes, and only the first four are used. A frame rate
        /// of zero becomes 30 before the native open, and the last argument true goes to the native
        /// Color flag. WrFileName changes only on success, so a failed open keeps the previous
        /// name.
        /// </summary>
        public bool OpenWriter(string _WrFileName, byte[] _WrFourCC, double _WrFrameRate, int _WrWidth, int _WrHeight)
        {
            // The four FourCC bytes are packed into an int in reading order, first character in
            // the lowest byte.
            var FourCC = BitConverter.ToInt32(
                new byte[] {
                    _WrFourCC[0],
                    _WrFourCC[1],
                    _WrFourCC[2],
                    _WrFourCC[3], }, 0);

            if (DoubleUtil.Eq(_WrFrameRate, 0)) {
                _WrFrameRate = 30;
            }

            WrEnabled = _fnOpenWriter(
                _self,
                _WrFileName,
                FourCC,
                _WrFrameRate,
                _WrWidth,
                _WrHeight,
                true);

            if (WrEnabled == true) {
                WrFileName = _WrFileName;
            }

            return WrEnabled;
        }

        public void CloseWriter()
        {
            _fnCloseWriter(_self);
        }

        /// <summary>
        /// Forwards only the instance handle; no frame is passed from managed code.
        /// </summary>
        public void Write()
        {
            _fnWrite(_self);
        }

        /// <summary>
        /// Only 32-bit RGB or ARGB bitmaps pass the conversion; any other bitmap returns false and
        /// nothing is written.
        /// </summary>
        public bool Write(Bitmap Bitmap32)
        {
            if (Btimap32ToMatData(Bitmap32, out MatData m) == false) {
                return false;
            }
            // The MatData passed here points into an unmanaged copy kept by
            // Btimap32ToMatData.
            _fnWriteMat32(_self, ref m);
            return true;
        }

        /// <summary>
        /// The in-place filters pass the MatData by ref so the native side can change its fields,
        /// and they return true whatever the native call did.
        /// </summary>
        public bool ReverseH(ref MatData Mat)
        {
            _fnReverseH(_self, ref Mat);
            return true;
        }
        public bool ReverseV(ref MatData Mat)
        {
            _fnReverseV(_self, ref Mat);
            return true;
        }
        public bool Invert(ref MatData Mat)
        {
            _fnInvert(_self, ref Mat);
            return true;
        }
        public bool Dilation(ref MatData Mat)
        {
            _fnDilation(_self, ref Mat);
            return true;
        }
        public bool Erosion(ref MatData Mat)
        {
            _fnErosion(_self, ref Mat);
            return true;
        }
        /// <summary>
        /// Round trip through the shared unmanaged buffer: the bitmap is copied in, converted
        /// natively, and a new 32-bit Bitmap replaces the caller's reference. The original bitmap
        /// is not disposed here. If the result type is not 8-bit with 1, 3 or 4 channels, the
        /// caller's variable is set to null and false is returned.
        /// </summary>
        public bool RgbToGray(ref Bitmap Bitmap32)
        {
            if (Btimap32ToMatData(Bitmap32, out MatData sm) == false) {
                return false;
            }

            _fnRgbToGray(_self, ref sm);
            if (MatDataToBitmap32(sm, out Bitmap32) == false) {
                return false;
            }

            return true;
        }

        public bool RgbToGray(ref MatData Mat)
        {
            _fnRgbToGray(_self, ref Mat);
            return true;
        }

        public bool GrayToBinary(ref MatData Mat)
        {
            _fnGrayToBinary(_self, ref Mat);
            return true;
        }

        public bool GrayToBinaryByThreshold(ref MatData Mat, int ThresholdValue)
        {
            // ThresholdValue is passed through without a range check here.
            _fnGrayToBinaryByThreshold(_self, ref Mat, ThresholdValue);
            return true;
        }

        public bool BinaryLabeling(ref MatData Mat)
        {
            _fnBinaryLabeling(_self, ref Mat);
            return true;
        }

        public bool InRange(ref MatData Mat, byte[] ScalarMin, byte[] ScalarMax)
        {
            // ScalarMin and ScalarMax are marshalled as byte arrays; their lengths are not checked
            // here.
            _fnInRange(_self, ref Mat, ScalarMin, ScalarMax);
            return true;
        }

        /// <summary>
        /// Drawing options and colours go to native code in a QrData block. On success the native
        /// side fills in pointers and lengths for the decoded bytes and the frame corner
        /// coordinates, and these are copied into managed arrays. Only R, G and B of each Color are
        /// sent; alpha is dropped.
        /// </summary>
        public bool GetQrCode(
            ref MatData Mat,
            out byte[] Code,
            out Point[] Frame,
            bool DrawFrame,
            int FrameWidth,
            Color FrameColor,
            bool DrawCode,
            double FontScale,
            Color TextColor)
        {
            QrData m = new QrData
            {
                DrawFrame = DrawFrame,
                FrameWidth = FrameWidth,
                DrawCode = DrawCode,
                FontScale = FontScale,
                FrameColorR = FrameColor.R,
                FrameColorG = FrameColor.G,
                FrameColorB = FrameColor.B,
                TextColorR = TextColor.R,
                TextColorG = TextColor.G,
                TextColorB = TextColor.B,
            };

            var v = _fnGetQrCode(_self, ref Mat, ref m);

            if (v == false) {
                Code = null;
                Frame = null;
                return false;
            }

            // The native pointers are copied from, not freed, here; FrameX and FrameY share
            // FrameLength and are zipped into Points.
            Code = new byte[m.CodeLength];
            Marshal.Copy(m.Code, Code, 0, m.CodeLength);

            var x = new int[m.FrameLength];
            var y = new int[m.FrameLength];
            Marshal.Copy(m.FrameX, x, 0, m.FrameLength);
            Marshal.Copy(m.FrameY, y, 0, m.FrameLength);
            Frame = new Point[m.FrameLength];

            for (int i = 0; i < m.FrameLength; i++) {
                Frame[i] = new Point(x[i], y[i]);
            }

            return v;
        }

        /// <summary>
        /// Accepts only 8-bit data with 1, 3 or 4 channels and expands each pixel to four bytes in
        /// B, G, R, A order. Gray is copied to all three colour bytes, 3-channel data gets alpha
        /// 255, and 4-channel data keeps its own alpha. Source rows are read as packed Width ×
        /// Channel bytes, e.g. a 2×1 CV_8UC3 frame has 6 source bytes and 8 output bytes.
        /// </summary>
        public bool MatDataToBitmap32(MatData Data, out Bitmap Bitmap32)
        {
            var t = GetImageType(Data);

            int Channel;
            int l;

            // l is the byte length of one source row; Channel is the step between pixels within
            // it.
            switch (t) {
                case ImageType.CV_8UC1:
                    Channel = 1;
                    l = Data.Width * Channel;
                    break;
                case ImageType.CV_8UC3:
                    Channel = 3;
                    l = Data.Width * Channel;
                    break;
                case ImageType.CV_8UC4:
                    Channel = 4;
                    l = Data.Width * Channel;
                    break;
                default:
                    Bitmap32 = null;
                    return false;
            }

            var bm = new byte[Data.Width * Data.Height * Data.Channel];
            Marshal.Copy(Data.BitmapData, bm, 0, bm.Length);

            var bm32 = new byte[Data.Width * Data.Height * 4];

            // Destination rows are Width × 4 bytes with no padding, which matches the row layout
            // of a 32-bit Bitmap.
            for (int y = 0; y < Data.Height; y++) {
                var src_lineHead = Data.Width * y * Channel;
                var dst_lineHead = Data.Width * y * 4;

                for (int src = 0, dst = 0; src < l; src += Channel, dst += 4) {
                    switch (t) {
                        case ImageType.CV_8UC1:
                            bm32[dst_lineHead + dst] = bm[src_lineHead + src]; //B
                            bm32[dst_lineHead + dst + 1] = bm[src_lineHead + src]; //G
                            bm32[dst_lineHead + dst + 2] = bm[src_lineHead + src]; //R
                            bm32[dst_lineHead + dst + 3] = 255;//A;
                            break;
                        case ImageType.CV_8UC3:
                            bm32[dst_lineHead + dst] = bm[src_lineHead + src]; //B
                            bm32[dst_lineHead + dst + 1] = bm[src_lineHead + src + 1]; //G
                            bm32[dst_lineHead + dst + 2] = bm[src_lineHead + src + 2]; //R
                            bm32[dst_lineHead + dst + 3] = 255;//A;
                            break;
                        case ImageType.CV_8UC4:
                            bm32[dst_lineHead + dst] = bm[src_lineHead + src]; //B
                            bm32[dst_lineHead + dst + 1] = bm[src_lineHead + src + 1]; //G
                            bm32[dst_lineHead + dst + 2] = bm[src_lineHead + src + 2]; //R
                            bm32[dst_lineHead + dst + 3] = bm[src_lineHead + src + 3];
                            break;
                        default:
                            Bitmap32 = null;
                            return false;
                    }
                }
            }

            // Format32bppRgb does not use the fourth byte, so alpha copied from 4-channel data has
            // no effect on the result.
            Bitmap32 = new Bitmap(Data.Width, Data.Height, PixelFormat.Format32bppRgb);
            var bd = Bitmap32.LockBits(new Rectangle(0, 0, Data.Width, Data.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
            Marshal.Copy(bm32, 0, bd.Scan0, bm32.Length);
            Bitmap32.UnlockBits(bd);

            return true;
        }

        /// <summary>
        /// Enum.ToObject accepts any int, so an unlisted Type yields an unnamed ImageType that
        /// falls to the default case in MatDataToBitmap32.
        /// </summary>
        private ImageType GetImageType(MatData Data)
        {
            return (ImageType)Enum.ToObject(typeof(ImageType), Data.Type);
        }

        /// <summary>
        /// Marshalled by ref and by out to the native side, so its field order must match the
        /// native descriptor; BitmapData points to pixel memory this struct does not own.
        /// </summary>
        public struct MatData
        {
            public int Type;
            public int Depth;
            public int Channel;
            public int Width;
            public int Height;
            public bool Cont;
            public IntPtr BitmapData;
        };

        /// <summary>
        /// Filled by the native status call; GetStatus copies it into the matching public fields.
        /// </summary>
        public struct Status
        {
            public int Width;
            public int Height;
            public long FrameCount;
            public double FrameRate;
        };

        /// <summary>
        /// Copies Height × Stride bytes from the locked bitmap into a newly allocated unmanaged
        /// buffer and frees the previous buffer first, so each call invalidates the MatData from
        /// the call before. A successful result is always labelled CV_8UC4, even for
        /// Format32bppRgb. A null bitmap or a bitmap that is not 32-bit returns false with an empty
        /// MatData.
        /// </summary>
        public unsafe bool Btimap32ToMatData(Bitmap Bitmap32, out MatData Data)
        {
            if (Bitmap32 == null) {
                Data = new MatData();
                return false;
            }

            if (Bitmap32.PixelFormat != PixelFormat.Format32bppRgb && Bitmap32.PixelFormat != PixelFormat.Format32bppArgb) {
                Data = new MatData();
                return false;
            }

            var rect = new Rectangle(0, 0, Bitmap32.Width, Bitmap32.Height);
            var bd = Bitmap32.LockBits(rect, ImageLockMode.ReadOnly, Bitmap32.PixelFormat);

            // Stride covers one full row as it lies in memory, e.g. 2560 bytes for a 32-bit bitmap
            // 640 pixels wide.
            int len = bd.Height * bd.Stride;

            if (_matBuffer != IntPtr.Zero) {
                Marshal.FreeHGlobal(_matBuffer);
            }
            _matBuffer = Marshal.AllocHGlobal(len);
            Buffer.MemoryCopy((void*)bd.Scan0, (void*)_matBuffer, len, len);

            // The bitmap is unlocked only after the copy, so native code works on the copy and
            // never on the bitmap's own memory.
            Bitmap32.UnlockBits(bd);

            // BitmapData points into an unmanaged copy that stays valid until the next conversion
            // or Dispose.
            Data = new MatData
            {
                Type = (int)ImageType.CV_8UC4, //Rgb
                Depth = CV_8U,
                Channel = 4,
                Width = Bitmap32.Width,
                Height = Bitmap32.Height,
                Cont = true,
                BitmapData = _matBuffer,
            };
            return true;
        }

        /// <summary>
        /// Signatures of the native table entries. Several entries share one signature, e.g.
        /// FnAction8 for each filter that takes only a MatData and FnAction0 for each call that
        /// takes only the handle.
        /// </summary>
        private delegate void FnAction0(IntPtr self);
        
        private delegate bool FnAction1(IntPtr self, string StrValue, int Count);
        
        private delegate void FnAction10(IntPtr self, ref MatData Data, byte[] ScalarMin, byte[] ScalarMax);

        private delegate bool FnAction11(IntPtr self, ref MatData Data, ref QrData Code);

        private delegate bool FnAction2(IntPtr self, int IntValue, int Count);

        private delegate bool FnAction3(IntPtr self, out Status Data);

        private delegate bool FnAction4(IntPtr self, out MatData Data);

        private delegate bool FnAction5(
            IntPtr self, string FileName, int FourCC, double FrameRate, int Width, int Height, bool Color);

        private delegate bool FnAction6(IntPtr self, double Data);

        private delegate bool FnAction7(IntPtr self, long Data);

        private delegate bool FnAction8(IntPtr self, ref MatData Data);

        private delegate void FnAction9(IntPtr self, ref MatData Data, int Threshold);

        /// <summary>
        /// Used in both directions: the managed side fills in the drawing options and colours, and
        /// the native side fills in CodeLength, Code, FrameLength, FrameX and FrameY, which
        /// GetQrCode then reads.
        /// </summary>
        private struct QrData
        {
            public int CodeLength;
            public IntPtr Code;
            public int FrameLength;
            public IntPtr FrameX;
            public IntPtr FrameY;
            public bool DrawFrame;
            public int FrameWidth;
            public bool DrawCode;
            public double FontScale;
            public byte FrameColorR;
            public byte FrameColorG;
            public byte FrameColorB;
            public byte TextColorR;
            public byte TextColorG;
            public byte TextColorB;
        };
    }
}
