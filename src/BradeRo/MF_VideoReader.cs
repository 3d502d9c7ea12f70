/*
 * Reads video frames from a URL through the Media Foundation source reader and turns them into
 * 32-bit RGB bitmaps. OpenReader starts Media Foundation and points the reader's first video
 * stream at the requested output subtype. It also builds a video-processor transform to RGB32,
 * records size, frame rate, aspect, source subtype bytes and duration, then probes the stream's
 * end to trim the duration to what can actually be read. The two GetBitmap overloads either read
 * the next sample or seek to a time, and SampleToBitmap passes that sample through the transform
 * before copying its bytes into a Bitmap. The reader, transform, current time and duration are
 * shared by these methods; OpenReader must succeed first, and failures in the reading paths
 * release the reader and shut Media Foundation down.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using MediaFoundation;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;
using MediaFoundation.Transform;

namespace BradeRo
{
    /// <summary>
    /// Owns one source reader and its transform; both COM objects are given up in Release, which
    /// runs from Dispose or from a failed read, after which every read returns enError until
    /// OpenReader succeeds again.
    /// </summary>
    public class MF_VideoReader : COMBase , IDisposable
    {
        /// <summary>
        /// Stream index passed to ReadSample and the media-type calls so the reader selects its
        /// first video stream rather than a numbered one.
        /// </summary>
        private const int FirstVideoStream = unchecked((int)0xFFFFFFFC);
        /// <summary>
        /// Stream index used only with GetPresentationAttribute, so the duration is asked of the
        /// media source itself rather than of a stream.
        /// </summary>
        private const int MediaSourceStream = unchecked((int)0xFFFFFFFF);

        private IMFSourceReader gReader;
        /// <summary>
        /// Null before OpenReader, after Release, or when GetReader did not build a transform;
        /// SampleToBitmap then uses the reader's buffer unchanged.
        /// </summary>
        private IMFTransform gTransform;
        /// <summary>
        /// Readonly and set to true, so GetReader always builds the transform.
        /// </summary>
        private readonly bool gTransformEnabled = true;
        private int gWidth;
        private int gHeight;
        private double gFrameRate;
        private double gAspect;
        private byte[] gFourCC;
        /// <summary>
        /// Time stamp of the last sample read, in 100-ns units; -1 before OpenReader, 0 after
        /// opening and after failed seeks, and compared with the duration by GetBitmap and SeekTo.
        /// </summary>
        private long gCrtTime100ns = -1;
        /// <summary>
        /// Starts as the source's reported duration and can be shortened by the probe in
        /// OpenReader; SeekTo clamps every target to it.
        /// </summary>
        private long gDurationTime100ns = -1;
        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool gDisposed;

        public MF_VideoReader()
        {
            //Nothing to do
        }

        protected virtual void Dispose(bool Disposing)
        {
            // Only the Dispose() path releases the COM objects and shuts Media Foundation down;
            // the finalizer path only marks the object disposed.
            if (!gDisposed)
            {
                if (Disposing)
                {
                    Release();
                }

                gDisposed = true;
            }
        }
        ~MF_VideoReader()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases reader and transform, then calls MFShutdown to pair with the MFStartup in
        /// GetReader; several failure paths call it, so it can run more than once on one instance.
        /// </summary>
        private void Release()
        {
            SafeRelease(gReader);
            SafeRelease(gTransform);

            // Nulling the fields makes the gReader == null checks in the reading methods fail fast
            // from now on.
            gReader = null;
            gTransform = null;

            MFExtern.MFShutdown();
        }

        public bool TransformEnabled
        {
            get { return gTransformEnabled; }
        }

        public int Width
        {
            get { return gWidth; }
        }

        public int Height
        {
            get { return gHeight; }
        }

        public double FrameRate
        {
            get { return gFrameRate; }
        }

        public double Aspect
        {
            get { return gAspect; }
        }

        public byte[] FourCC
        {
            get { return gFourCC; }
        }

        public long CrtTime100ns
        {
            get { return gCrtTime100ns; }
        }

        public long DurationTime100ns
        {
            get { return gDurationTime100ns; }
        }

        //*******************************************************************
        //*******************************************************************
        public MF_ReadStatus GetBitmap(long TargetTime100ns, out Bitmap Bitmap32)
        {
            // Returns the frame at or just after TargetTime100ns: SeekTo clamps the time, rewinds
            // when needed and reads forward, then SampleToBitmap converts the sample it hands
            // back. A closed reader, an enError from SeekTo or any exception releases everything,
            // while enNoData leaves the reader open.
            if (gReader == null)
            {
                Bitmap32 = null;
                Release();
                return MF_ReadStatus.enError;
            }

            IMFSample VSample = null;
            try
            {
                // Only the two failure outcomes are handled here; enOk falls through to the
                // conversion with VSample now owned by this method.
                switch (SeekTo(TargetTime100ns, out VSample))
                {
                    case MF_ReadStatus.enNoData:
                        Bitmap32 = null;
                        return MF_ReadStatus.enNoData;
                    case MF_ReadStatus.enError:
                        Bitmap32 = null;
                        Release();
                        return MF_ReadStatus.enError;
                }

                IMFMediaBuffer Buffer;
                MF_ReadStatus Ret = SampleToBitmap(VSample, gTransform, gWidth, gHeight, out Buffer, out Bitmap32);
                // The buffer made by SampleToBitmap is released here, once the bitmap holds its
                // own copy of the pixels.
                SafeRelease(Buffer);
                return Ret;
            }
            catch
            {
                Bitmap32 = null;
                Release();
                return MF_ReadStatus.enError;
            }
            finally
            {
                // SeekTo gives its sample away without releasing it, so this is the only release
                // of that sample.
                SafeRelease(VSample);
            }
        }

        //*******************************************************************
        //Get next available bitmap
        //*******************************************************************
        public MF_ReadStatus GetBitmap(out Bitmap Bitmap32)
        {
            // Reads the next sample in stream order without seeking and converts it; unlike the
            // timed overload there is no clamping, only the check that the last time stamp has not
            // passed the duration.
            if (gReader == null)
            {
                Bitmap32 = null;
                Release();
                return MF_ReadStatus.enError;
            }

            IMFSample VSample = null;
            try
            {
                // With a duration of 100000, a last time stamp of exactly 100000 still allows one
                // more read; 100001 returns enNoData.
                if (gCrtTime100ns > gDurationTime100ns)
                {
                    Bitmap32 = null;
                    return MF_ReadStatus.enNoData;
                }

                // The stream flags are discarded, so the end of the stream shows up only as a null
                // sample, which SampleToBitmap turns into enNoData.
                MFError.ThrowExceptionForHR(gReader.ReadSample(FirstVideoStream,
                    0, out _, out _, out gCrtTime100ns, out VSample));

                IMFMediaBuffer Buffer;
                MF_ReadStatus Ret = SampleToBitmap(VSample, gTransform, gWidth, gHeight, out Buffer, out Bitmap32);
                SafeRelease(Buffer);
                return Ret;
            }
            catch
            {
                Bitmap32 = null;
                Release();
                return MF_ReadStatus.enError;
            }
            finally
            {
                SafeRelease(VSample);
            }
        }

        //******************************************************
        //******************************************************
        public static MF_ReadStatus SampleToBitmap(IMFSample Sample, IMFTransform Transform, int Width, int Height,
            out IMFMediaBuffer MediaBuffer, out Bitmap Bitmap32)
        {
            try
            {
                // A null sample means nothing was read; the caller gets enNoData and no buffer to
                // release.
                if (Sample == null)
                {
                    MediaBuffer = null;
                    Bitmap32 = null;
                    return MF_ReadStatus.enNoData;
                }

                // With a transform, MftConvert produces a new RGB32 buffer; without one, the
                // sample's first buffer is used as delivered, so its layout must already match a
                // 32-bit Width by Height bitmap.
                if (Transform != null)
                {
                    MFError.ThrowExceptionForHR(MftConvert(Transform, Width, Height, Sample,
                        out MediaBuffer));
                }
                else
                {
                    Sample.GetBufferByIndex(0, out MediaBuffer);
                }

                // Lock yields the data pointer and the length actually filled; only that many
                // bytes are copied.
                HResult Ret = MediaBuffer.Lock(out IntPtr DataPtr, out _, out Int32 ActiveSize);
                MFError.ThrowExceptionForHR(Ret);

                // An empty buffer yields enNoData with null outputs.
                if (ActiveSize == 0)
                {
                    MediaBuffer = null;
                    Bitmap32 = null;
                    return MF_ReadStatus.enNoData;
                }

                // The pixels are copied to managed memory so the media buffer can be unlocked
                // before the bitmap is built.
                Byte[] Data = new byte[ActiveSize];
                Marshal.Copy(DataPtr, Data, 0, Data.Length);

                Ret = MediaBuffer.Unlock();
                MFError.ThrowExceptionForHR(Ret);

                // Format32bppRgb stores 4 bytes per pixel with the fourth ignored, matching the
                // RGB32 layout asked of the transform.
                Bitmap32 = new Bitmap(Width, Height, PixelFormat.Format32bppRgb);
                BitmapData Decompressed = Bitmap32.LockBits(
                                             new Rectangle(0, 0, Width, Height),
                                             ImageLockMode.WriteOnly,
                                             PixelFormat.Format32bppRgb);
                // Stride can be negative for bottom-up bitmaps, so its absolute value times Height
                // gives the bitmap's byte size; 640 by 480 gives a stride of 2560 and 1228800
                // bytes.
                long BitmapSize = (long)Math.Abs(Decompressed.Stride) * Height;
                // Copying the smaller size keeps a long buffer from overrunning the bitmap and a
                // short one from being read past its end; a short buffer leaves the rest of the
                // bitmap unwritten.
                int CopyLength = (int)Math.Min((long)Data.Length, BitmapSize);
                // The bytes go in as one block from Scan0, so rows line up only when the source
                // row pitch equals the bitmap stride.
                Marshal.Copy(Data, 0, Decompressed.Scan0, CopyLength);
                Bitmap32.UnlockBits(Decompressed);

                return MF_ReadStatus.enOk;
            }
            catch
            {
                // Any exception gives enError with both outputs null; this method is static and
                // never touches the reader.
                MediaBuffer = null;
                Bitmap32 = null;
                return MF_ReadStatus.enError;
            }
        }

        //*******************************************************************
        //SeekTo
        //*******************************************************************
        public MF_ReadStatus SeekTo(long TargetTime100ns)
        {
            // Positions the reader at the frame at or after TargetTime100ns and discards that
            // frame, so a following GetBitmap() without a time returns the frame after it.
            MF_ReadStatus Ret = SeekTo(TargetTime100ns, out IMFSample Sample);
            SafeRelease(Sample);
            return Ret;
        }

        //*******************************************************************
        //SeekTo (for the internal use)
        //Don't release the Sample either
        //*******************************************************************
        private MF_ReadStatus SeekTo(long TargetTime100ns, out IMFSample Sample)
        {            
            // Clamps the target, rewinds only when it lies at or before the current time, and
            // otherwise reads forward from where the reader already is. The returned sample
            // belongs to the caller, and every sample skipped on the way is released.
            try
            {
                if (gReader == null)
                {
                    gCrtTime100ns = 0;
                    Sample = null;
                    return MF_ReadStatus.enError;
                }

                // A target of -5 becomes 0, and one beyond the duration becomes the duration.
                if (TargetTime100ns < 0)
                {
                    TargetTime100ns = 0;
                }
                else if (TargetTime100ns > gDurationTime100ns)
                {
                    TargetTime100ns = gDurationTime100ns;
                }

                // An equal target also rewinds, because the sample at gCrtTime100ns has already
                // been consumed and reading on would give the next one.
                if (TargetTime100ns <= gCrtTime100ns)
                {
                    //Reposition
                    if (!Seek(TargetTime100ns))
                    {
                        // A failed repositioning resets the current time to 0 and reports enError
                        // with no sample.
                        gCrtTime100ns = 0;
                        Sample = null;
                        return MF_ReadStatus.enError;
                    }
                }

                Sample = null;
                // Reading stops at the first time stamp at or past the target, or at the duration;
                // with frames at 0, 400000, 800000 and 1200000 and a target of 1000000, the
                // 1200000 frame is returned.
                do
                {
                    // Drops the sample from the previous pass; on the first pass Sample is still
                    // null.
                    SafeRelease(Sample);                    
                    MFError.ThrowExceptionForHR(gReader.ReadSample(FirstVideoStream,
                        0, out _, out _, out gCrtTime100ns, out Sample));
                    // A null sample before the target is reached means the stream ran out;
                    // OpenReader relies on this enNoData to find the readable end.
                    if (Sample == null)
                    {
                        return MF_ReadStatus.enNoData;
                    }
                } while (gCrtTime100ns < TargetTime100ns && gCrtTime100ns < gDurationTime100ns);

                return MF_ReadStatus.enOk;
            }
            catch
            {
                // Any exception calls MFShutdown, resets the current time to 0 and returns enError
                // with no sample.
                MFExtern.MFShutdown();
                gCrtTime100ns = 0;
                Sample = null;
                return MF_ReadStatus.enError;
            }
        }

        //*******************************************************************
        // Seek
        //*******************************************************************
        public bool Seek(long TargetTime)
        {
            // Moves the reader with SetCurrentPosition, where the empty time-format GUID means the
            // value is in 100-ns units. No sample is read and gCrtTime100ns is left unchanged, so
            // callers set it themselves. It returns false when there is no reader or the call
            // throws.
            try
            {
                if (gReader == null)
                {
                    return false;
                }

                PropVariant Var = new PropVariant(TargetTime);

                MFError.ThrowExceptionForHR(gReader.SetCurrentPosition(Guid.Empty, Var));

                Var.Clear();

                return true;
            }
            catch
            {
                MFExtern.MFShutdown();
                return false;
            }
        }
        //*******************************************************************
        //OpenReader
        //*******************************************************************
        public bool OpenReader(string URL, MF_Codec ReaderOutputCodec)
        {
            // GetReader writes gReader and gTransform straight through its out parameters; on
            // failure everything is released and false is returned before any metadata is stored.
            if (!GetReader(URL, ReaderOutputCodec, out int VWidth, out int VHeight, out double VFrameRate, out double VAspect, out byte[] VfourCC,
                out long VDurationTime100ns, out gReader, out gTransform))
            {
                Release();
                return false;
            }

            gWidth = VWidth;
            gHeight = VHeight;
            gFrameRate = VFrameRate;
            gAspect = VAspect;
            gFourCC = VfourCC;
            // Zero marks the start, which lets the probe's SeekTo calls read forward instead of
            // rewinding.
            gCrtTime100ns = 0;
            gDurationTime100ns = VDurationTime100ns;

            //Handle some corrupted files
            long Gap = (long)((1.0 / gFrameRate) * PlayerConst.PlayTimeUnit);
            if (Gap == 10)
            {
                Gap = 10;
            }
            // The probe begins a tenth of PlayerConst.PlayTimeUnit before the reported end; Gap is
            // one frame period in the same units.
            long TargetTime = gDurationTime100ns - PlayerConst.PlayTimeUnit / 10;

            // A duration shorter than that offset would give a negative start, so it is held at 0.
            if (TargetTime < 0)
            {
                TargetTime = 0;
            }

            // Seeking first means the SeekTo below, seeing a target above the current time of 0,
            // reads forward from near the end rather than from the start.
            Seek(TargetTime);
            // The loop steps forward one Gap at a time from the last frame read. If it reaches the
            // reported duration, that duration holds and the reader rewinds to the start. If the
            // stream runs dry first, the duration ends one Gap before the target that found no
            // frame (at the last frame read, once one was) so that later seeks land on readable
            // frames.
            while (true)
            {
                // Each pass reads up to TargetTime; enOk keeps stepping, enNoData fixes the
                // duration, and anything else ends the open with false.
                switch (SeekTo(TargetTime))
                {
                    case MF_ReadStatus.enOk:
                        // SeekTo clamps to the duration, so a TargetTime at or past it means a
                        // frame was found there and the reported duration is kept.
                        if (TargetTime >= gDurationTime100ns)
                        {
                            // Rewinding and resetting the time makes the first GetBitmap start at
                            // the beginning.
                            Seek(0);
                            gCrtTime100ns = 0;
                            return true;
                        }
                        break;
                    case MF_ReadStatus.enNoData:
                        // With Gap 400000, a last frame at 9600000 and no frame for TargetTime
                        // 10000000, the duration becomes 9600000.
                        gDurationTime100ns = TargetTime - Gap;
                        Seek(0);
                        gCrtTime100ns = 0;
                        return true;
                    default:
                        return false;
                }
                // The next target is one frame period past the frame just read, so a jump in time
                // stamps moves the probe along with it.
                TargetTime = gCrtTime100ns + Gap;
            }
        }

        //*******************************************************************
        //GetReader
        //*******************************************************************
        private bool GetReader(string URL, MF_Codec ReaderOutputCodec,
            out int Width, out int Height, out double FrameRate, out double Aspect, out byte[] Fourcc,
            out long DurationTime100ns, out IMFSourceReader Reader, out IMFTransform Transform)
        {
            // Starts Media Foundation and creates a source reader for URL. The first video
            // stream's current type is copied with its major type and subtype replaced, and set as
            // the reader output so the reader decodes to the chosen subtype. Then it builds the
            // transform, reads the negotiated size, frame rate and pixel aspect, and takes the
            // source subtype and duration from the native type and the source.
            IMFMediaType MediaType = null;
            IMFMediaType NativeMediaType = null;
            Reader = null;
            Transform = null;
            try
            {
                // A null or empty URL returns false before MFStartup, with every output at its
                // default.
                if (URL == null || URL == "")
                {
                    Width = 0;
                    Height = 0;
                    Aspect = 0;
                    FrameRate = 0;
                    Fourcc = null;
                    DurationTime100ns = -1;
                    Reader = null;
                    Transform = null;
                    return false;
                }

                HResult Ret = MFExtern.MFStartup(MFExtern.MF_VERSION, MFStartup.Full);
                MFError.ThrowExceptionForHR(Ret);

                Ret = MFExtern.MFCreateSourceReaderFromURL(URL, null, out Reader);
                MFError.ThrowExceptionForHR(Ret);

                Ret = Reader.GetCurrentMediaType(FirstVideoStream, out NativeMediaType);
                MFError.ThrowExceptionForHR(Ret);

                Ret = MFExtern.MFCreateMediaType(out MediaType);
                MFError.ThrowExceptionForHR(Ret);

                // A full copy carries frame size, rate and the other attributes over; only the two
                // GUIDs below are changed.
                Ret = NativeMediaType.CopyAllItems(MediaType);
                MFError.ThrowExceptionForHR(Ret);

                Ret = MediaType.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video);
                MFError.ThrowExceptionForHR(Ret);

                // Maps the requested codec to the subtype GUID the reader should output.
                MF_CodecItems.GetMediaType(ReaderOutputCodec, out Guid CodecID);
                MFError.ThrowExceptionForHR(Ret);

                Ret = MediaType.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, CodecID);
                MFError.ThrowExceptionForHR(Ret);

                Ret = Reader.SetCurrentMediaType(FirstVideoStream,
                    null, MediaType);
                MFError.ThrowExceptionForHR(Ret);

                if (gTransformEnabled)
                {
                    // The transform takes the reader's output type as input and produces RGB32
                    // built from the native type.
                    Ret = SetMft(NativeMediaType, MediaType, out Transform);
                    MFError.ThrowExceptionForHR(Ret);
                }
                else
                {
                    Transform = null;
                }

                // Reads the type back as the reader settled it, so size, rate and aspect reflect
                // the output actually in use.
                Ret = Reader.GetCurrentMediaType(FirstVideoStream, out MediaType);
                MFError.ThrowExceptionForHR(Ret);

                Ret = MFExtern.MFGetAttributeSize(MediaType, MFAttributesClsid.MF_MT_FRAME_SIZE, out Width, out Height);
                MFError.ThrowExceptionForHR(Ret);

                Ret = MFExtern.MFGetAttributeRatio(MediaType, MFAttributesClsid.MF_MT_FRAME_RATE, out int Denominator, out int TimingUnit);
                MFError.ThrowExceptionForHR(Ret);
                // The first value is divided by the second; 30000 and 1001 give about 29.97 frames
                // per second.
                FrameRate = (double)Denominator / TimingUnit;

                Ret = MFExtern.MFGetAttributeRatio(MediaType, MFAttributesClsid.MF_MT_PIXEL_ASPECT_RATIO, out Denominator, out TimingUnit);
                MFError.ThrowExceptionForHR(Ret);
                // Same division for the pixel aspect ratio; 1 and 1 give 1.0 for square pixels.
                Aspect = (double)Denominator / TimingUnit;

                SafeRelease(MediaType);
                MediaType = null;

                // Native type index 0 describes the stream as stored, so the subtype read from it
                // is the source format rather than the decoded one.
                Ret = Reader.GetNativeMediaType(FirstVideoStream, 0, out MediaType);
                MFError.ThrowExceptionForHR(Ret);

                Ret = MediaType.GetGUID(MFAttributesClsid.MF_MT_SUBTYPE, out Guid CCode);
                MFError.ThrowExceptionForHR(Ret);

                PropVariant Var = new PropVariant();

                // MF_PD_DURATION is an unsigned 64-bit count of 100-ns units, read as a long
                // below.
                Reader.GetPresentationAttribute(MediaSourceStream,
                    MFAttributesClsid.MF_PD_DURATION, Var);

                DurationTime100ns = (long)Var.GetULong();

                Var.Dispose();

                // ToByteArray puts the GUID's first field in little-endian order, and for subtypes
                // built from a four-character code that field holds the code, so these four bytes
                // read in character order.
                byte[] Tmp = CCode.ToByteArray();

                Fourcc = new byte[4];
                Fourcc[0] = Tmp[0];
                Fourcc[1] = Tmp[1];
                Fourcc[2] = Tmp[2];
                Fourcc[3] = Tmp[3];

                return true;
            }
            catch
            {
                // The failure path releases whatever was created, defaults every output and shuts
                // Media Foundation down.
                SafeRelease(Reader);
                SafeRelease(Transform);

                Width = 0;
                Height = 0;
                Aspect = 0;
                FrameRate = 0;
                Fourcc = null;
                DurationTime100ns = -1;
                Reader = null;
                Transform = null;
                MFExtern.MFShutdown();

                return false;
            }
            finally
            {
                // Both types are released on success and failure alike; the reader keeps its own
                // references.
                SafeRelease(MediaType);
                SafeRelease(NativeMediaType);
            }
        }

        //*******************************************************************
        // SetMft
        //*******************************************************************
        public static HResult SetMft(IMFMediaType CrtMediaType, IMFMediaType InputMediaType, out IMFTransform Transform)
        {
            // Builds an RGB32 output type from a copy of CrtMediaType, enumerates video-processor
            // transforms, activates the first, then sets the input type and the output type in
            // that order. It returns 0 with the transform on success, or a failure code with a
            // null transform.
            IMFActivate[] ActivateArray = null;
            try
            {
                // Without a template type there is nothing to build the output from.
                if (CrtMediaType == null)
                {
                    Transform = null;
                    return unchecked((HResult)0x80004005);
                }

                MFError.ThrowExceptionForHR(MFExtern.MFCreateMediaType(out IMFMediaType Type));
                MFError.ThrowExceptionForHR(CrtMediaType.CopyAllItems(Type));

                MFError.ThrowExceptionForHR(Type.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video));
                // Only major type and subtype change; frame size, rate and the other copied
                // attributes carry over from the template.
                MFError.ThrowExceptionForHR(Type.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MFMediaType.RGB32));

                MFError.ThrowExceptionForHR(MFExtern.MFGetAttributeSize(Type, MFAttributesClsid.MF_MT_FRAME_SIZE, out int Width, out _));

                // Four bytes per RGB32 pixel; a width of 1920 gives a stride of 7680, and a
                // positive stride means top-down rows, matching the single-block copy from Scan0
                // in SampleToBitmap.
                MFError.ThrowExceptionForHR(Type.SetUINT32(MFAttributesClsid.MF_MT_DEFAULT_STRIDE, Width*4));

                // These flags widen the enumeration to synchronous, asynchronous, hardware and
                // restricted transforms alike.
                MFT_EnumFlag flags = MFT_EnumFlag.AsyncMFT
                               | MFT_EnumFlag.Hardware
                               | MFT_EnumFlag.FieldOfUse
                               | MFT_EnumFlag.LocalMFT
                               | MFT_EnumFlag.TranscodeOnly
                               | MFT_EnumFlag.SyncMFT;

                MFError.ThrowExceptionForHR(MFExtern.MFTEnumEx(MFTransformCategory.MFT_CATEGORY_VIDEO_PROCESSOR,
                               flags, null, null, out ActivateArray, out _));

                // Only the first enumerated transform is activated and used.
                MFError.ThrowExceptionForHR(ActivateArray[0].ActivateObject(typeof(IMFTransform).GUID, out object Obj));

                Transform = (IMFTransform)Obj;
                SafeRelease(ActivateArray[0]);

                MFError.ThrowExceptionForHR(Transform.SetInputType(0, InputMediaType, 0));
                MFError.ThrowExceptionForHR(Transform.SetOutputType(0, Type, 0));
                return 0;
            }
            catch
            {
                Transform = null;
                return unchecked((HResult)0x80004005);
            }
            finally
            {
                if (ActivateArray != null)
                {
                    SafeRelease(ActivateArray[0]);
                }
            }
        }

        //*******************************************************************
        // MftConvert
        //*******************************************************************
        private static HResult MftConvert(IMFTransform Transform, int Width, int Height, IMFSample SrcSample, out IMFMediaBuffer DstBuffer)
        {
            // Pushes one sample into the transform, supplies an output sample unless the stream
            // info flag shows the transform provides its own, and pulls the converted output. It
            // hands back the output's first buffer and flushes the transform. DstBuffer must be
            // released by the caller.
            IMFSample Sample = null;
            IMFMediaType Type = null;
            try
            {
                if (Transform == null || SrcSample == null)
                {
                    DstBuffer = null;
                    return unchecked((HResult)0x80004005);
                }

                Transform.ProcessInput(0, SrcSample, 0);

                MFError.ThrowExceptionForHR(Transform.GetOutputStreamInfo(0, out MFTOutputStreamInfo OutputInfo));

                MFTOutputDataBuffer[] DataBuffer = new MFTOutputDataBuffer[1];
                DataBuffer[0].dwStreamID = 0;
                DataBuffer[0].dwStatus = 0;
                DataBuffer[0].pSample = IntPtr.Zero;
                DataBuffer[0].pEvents = null;

                // Only when this flag is clear is an output sample made here; otherwise pSample
                // stays zero for the transform to fill.
                if (((int)OutputInfo.dwFlags & 0x00000100) == 0)
                {
                    // Sized for RGB32 at the given frame size; 640 by 480 gives 1228800 bytes.
                    MFError.ThrowExceptionForHR(CreateSingleBufferIMFSample(Width * Height * 4, out Sample));
                    DataBuffer[0].pSample = Marshal.GetIUnknownForObject(Sample);
                }

                HResult Ret = Transform.ProcessOutput(0, 1, DataBuffer, out _);
                // On this return code with this status, the output type is reset to the first
                // available type with an RGB32 subtype and the transform is flushed; the pSample
                // entry is then read below as before.
                if (Ret == unchecked((HResult)0xC00D6D61) && (int)DataBuffer[0].dwStatus == 0x100)
                {
                    MFError.ThrowExceptionForHR(Transform.GetOutputAvailableType(0, 0, out Type));

                    MFError.ThrowExceptionForHR(Type.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, MFMediaType.RGB32));
                    MFError.ThrowExceptionForHR(Transform.SetOutputType(0, Type, 0));
                    MFError.ThrowExceptionForHR(Transform.ProcessMessage(MFTMessageType.CommandFlush, IntPtr.Zero));
                }

                // Wraps the output sample pointer as an object to take its first buffer.
                MFError.ThrowExceptionForHR(((IMFSample)Marshal.GetObjectForIUnknown(DataBuffer[0].pSample)).GetBufferByIndex(0, out DstBuffer));

                Marshal.Release(DataBuffer[0].pSample);

                // The flush clears anything still queued, so the next call's input is processed on
                // its own.
                MFError.ThrowExceptionForHR(Transform.ProcessMessage(MFTMessageType.CommandFlush, IntPtr.Zero));

                return 0;
            }
            catch
            {
                DstBuffer = null;
                MFExtern.MFShutdown();
                return unchecked((HResult)0x80004005);
            }
            finally
            {
                // Releases the sample made here and any renegotiated type on every path.
                SafeRelease(Sample);
                SafeRelease(Type);
            }
        }

        //*******************************************************************
        // CreateSingleBufferIMFSample
        // MFT Input IMFSample must has only one media buffer
        //*******************************************************************
        private static HResult CreateSingleBufferIMFSample(int BufferSize, out IMFSample MediaSample)
        {
            // Makes an empty sample holding one memory buffer of BufferSize bytes; the local
            // buffer reference is released in finally, since after AddBuffer the sample holds its
            // own.
            IMFMediaBuffer Buffer = null;
            try
            {
                MFError.ThrowExceptionForHR(MFExtern.MFCreateSample(out MediaSample));
                MFError.ThrowExceptionForHR(MFExtern.MFCreateMemoryBuffer(BufferSize, out Buffer));

                HResult Ret = MediaSample.AddBuffer(Buffer);
                MFError.ThrowExceptionForHR(Ret);
                // Returns the AddBuffer result, which is a success code once it reaches this line.
                return Ret;
            }
            catch
            {
                MediaSample = null;
                return unchecked((HResult)0x80004005);
            }
            finally
            {
                SafeRelease(Buffer);
            }
        }

        //*******************************************************************
        // GetMediaFormat 
        //*******************************************************************
        public static HResult GetMediaFormat(IMFMediaType MediaType,
            out MF_Codec DeviceCodec, out int Width, out int Height, 
            out double FrameRate, out double FrameRateMax, out double FrameRateMin, 
            out int Denominator, out int DenominatorMax, out int DenominatorMin)
        {
            // Confirms a video major type, then reads codec, frame size and frame rate with its
            // range; any thrown failure zeroes every output and returns a failure code.
            try
            {
                MFError.ThrowExceptionForHR(IsVideoType(MediaType, out bool IsVideo));
                // A non-video type gets the same all-zero outputs and failure code.
                if (!IsVideo)
                {
                    DeviceCodec = MF_Codec.enDefault;
                    Width = 0;
                    Height = 0;
                    FrameRate = 0;
                    FrameRateMax = 0;
                    FrameRateMin = 0;
                    Denominator = 0;
                    DenominatorMax = 0;
                    DenominatorMin = 0;
                    return unchecked((HResult)0x80004005);
                }

                MFError.ThrowExceptionForHR(GetVideoCodec(MediaType, out DeviceCodec));
                MFError.ThrowExceptionForHR(GetFrameSize(MediaType, out Width, out Height));

                GetStride(MediaType, out int Stride);
                GetSampleSize(MediaType, out int Length);

                MFError.ThrowExceptionForHR(GetFrameRate(MediaType, 
                    out FrameRate, out FrameRateMax, out FrameRateMin,
                    out Denominator, out DenominatorMax, out DenominatorMin));

                return 0;
            }
            catch
            {
                DeviceCodec = MF_Codec.enDefault;
                Width = 0;
                Height = 0;
                FrameRate = 0;
                FrameRateMax = 0;
                FrameRateMin = 0;
                Denominator = 0;
                DenominatorMax = 0;
                DenominatorMin = 0;
                return unchecked((HResult)0x80004005);
            }
        }

        //*******************************************************************
        // IsVideoType
        //*******************************************************************
        private static HResult IsVideoType(IMFMediaType MediaType, out bool IsVideo)
        {
            try
            {
                // Reports video only when the major type item is a GUID equal to the video type; a
                // missing item throws and gives failure.
                if (MediaType == null)
                {
                    IsVideo = false;
                    return unchecked((HResult)0x80004005);
                }

                PropVariant PropVar = new PropVariant();
                MFError.ThrowExceptionForHR(MediaType.GetItem(MFAttributesClsid.MF_MT_MAJOR_TYPE, PropVar));

                IsVideo = false;
                if ((PropVar.GetVariantType() == PropVariant.VariantType.Guid) &&
                    (PropVar.GetGuid() == MFMediaType.Video))
                {
                    IsVideo = true;
                }
                return 0;
            }
            catch
            {
                IsVideo = false;
                return unchecked((HResult)0x80004005);
            }
        }

        //*******************************************************************
        // GetVideoCodec
        //*******************************************************************
        private static HResult GetVideoCodec(IMFMediaType MediaType, out MF_Codec Codec)
        {
            try
            {
                // Reads the subtype GUID and maps it to a codec; a non-GUID value leaves
                // enDefault.
                if (MediaType == null)
                {
                    Codec = MF_Codec.enDefault;
                    return unchecked((HResult)0x80004005);
                }

                PropVariant PropVar = new PropVariant();
                MFError.ThrowExceptionForHR(MediaType.GetItem(MFAttributesClsid.MF_MT_SUBTYPE, PropVar));

                Codec = MF_Codec.enDefault;
                if (PropVar.GetVariantType() == PropVariant.VariantType.Guid)
                {
                    MF_CodecItems.GetMediaType(PropVar.GetGuid(), out Codec);
                }
                return 0;
            }
            catch
            {
                Codec = MF_Codec.enDefault;
                return unchecked((HResult)0x80004005);
            }
        }

        //*******************************************************************
        // GetFrameSize
        //*******************************************************************
        private static HResult GetFrameSize(IMFMediaType MediaType, out int Width, out int Height)
        {
            try
            {
                if (MediaType == null)
                {
                    Width = 0;
                    Height = 0;
                    return unchecked((HResult)0x80004005);
                }

                PropVariant PropVar = new PropVariant();
                MFError.ThrowExceptionForHR(MediaType.GetItem(MFAttributesClsid.MF_MT_FRAME_SIZE, PropVar));
                // MF_MT_FRAME_SIZE packs the width in the upper 32 bits and the height in the
                // lower, so 640 by 480 is stored as (640 << 32) | 480.
                MFExtern.Unpack2UINT32AsUINT64((long)PropVar.GetULong(), out Width, out Height);
                return 0;
            }
            catch
            {
                Width = 0;
                Height = 0;
                return unchecked((HResult)0x80004005);
            }
        }

        //*******************************************************************
        // GetStride
        //*******************************************************************
        private static HResult GetStride(IMFMediaType MediaType, out int Stride)
        {
            try
            {
                if (MediaType == null)
                {
                    Stride = 0;
                    return unchecked((HResult)0x80004005);
                }

                PropVariant PropVar = new PropVariant();
                MFError.ThrowExceptionForHR(MediaType.GetItem(MFAttributesClsid.MF_MT_DEFAULT_STRIDE, PropVar));
                // The attribute is stored as an unsigned 32-bit value, and the cast to int
                // restores a negative stride; a stored 4294964736 becomes -2560.
                Stride = (int)PropVar.GetULong();
                return 0;
            }
            catch
            {
                Stride = 0;
                return unchecked((HResult)0x80004005);
            }
        }

        //*******************************************************************
        // GetSampleSize
        //*******************************************************************
        private static HResult GetSampleSize(IMFMediaType MediaType, out int Length)
        {
            try
            {
                if (MediaType == null)
                {
                    Length = 0;
                    return unchecked((HResult)0x80004005);
                }

                PropVariant PropVar = new PropVariant();
                MFError.ThrowExceptionForHR(MediaType.GetItem(MFAttributesClsid.MF_MT_SAMPLE_SIZE, PropVar));
                // A missing MF_MT_SAMPLE_SIZE throws and gives a failure code with Length 0.
                Length = (int)PropVar.GetULong();
                return 0;
            }
            catch
            {
                Length = 0;
                return unchecked((HResult)0x80004005);
            }
        }

        //*******************************************************************
        // GetFrameRate
        //*******************************************************************
        private static HResult GetFrameRate(IMFMediaType MediaType,
            out double FrameRate, out double FrameRateMax, out double FrameRateMin,
            out int Denominator, out int DenominatorMax, out int DenominatorMin)
        {
            try
            {
                // Each of the three attributes gives a numerator and a denominator, and each rate
                // is their quotient, so 30 over 1 gives 30.0. If any one is missing, every output
                // is zeroed.
                MFError.ThrowExceptionForHR(MFExtern.MFGetAttributeRatio(MediaType, MFAttributesClsid.MF_MT_FRAME_RATE, 
                    out int Rate, out Denominator));
                FrameRate = (double)Rate / Denominator;

                MFError.ThrowExceptionForHR(MFExtern.MFGetAttributeRatio(MediaType, MFAttributesClsid.MF_MT_FRAME_RATE_RANGE_MIN, 
                    out Rate, out DenominatorMin));
                FrameRateMin = (double)Rate / DenominatorMin;

                MFError.ThrowExceptionForHR(MFExtern.MFGetAttributeRatio(MediaType, MFAttributesClsid.MF_MT_FRAME_RATE_RANGE_MAX, 
                    out Rate,out DenominatorMax));
                FrameRateMax = (double)Rate / DenominatorMax;

                return 0;
            }
            catch
            {
                FrameRate = 0;
                FrameRateMax = 0;
                FrameRateMin = 0;
                Denominator = 0;
                DenominatorMax = 0;
                DenominatorMin = 0;
                return unchecked((HResult)0x80004005);
            }
        }
    }
}
