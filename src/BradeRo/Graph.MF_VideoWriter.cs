/*
 * Encodes a series of bitmaps into a video file through a Media Foundation sink writer. OpenWriter
 * starts Media Foundation and builds a writer with one video stream whose input subtype comes from
 * InputCodec and output subtype from OutputCodec, both with the same size, frame rate and 1:1
 * pixel aspect. GetSample copies a bitmap's pixels into a timestamped IMFSample, Write passes each
 * sample to that stream, and Dispose finalizes the file, releases the writer and shuts Media
 * Foundation down. OpenWriter therefore has to succeed before any Write.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using MediaFoundation;
using MediaFoundation.Misc;
using MediaFoundation.ReadWrite;

namespace BradeRo
{
    /////////////////////////////////////////////////////////
    public class MF_VideoWriter : COMBase, IDisposable
    {
        /// <summary>
        /// Held from a successful OpenWriter until Release; Write refuses to run while it is null.
        /// </summary>
        private IMFSinkWriter gWriter;
        /// <summary>
        /// Stream index returned by AddStream, passed to every WriteSample call.
        /// </summary>
        private int gWriterStreamIndex;

        private bool gDisposed;


        public MF_VideoWriter()
        {
        }

        /// <summary>
        /// Release runs only on an explicit Dispose; the finalizer path only marks the object
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool Disposing)
        {
            if (!gDisposed)
            {
                if (Disposing)
                {
                    //dispose managed resources
                    Release();
                }
            }
            gDisposed = true;
        }
        ~MF_VideoWriter()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Release()
        {
            // Finalize_ completes the output file before the writer reference is dropped;
            // MFShutdown pairs with the MFStartup in GetWriter.
            gWriter?.Finalize_();
            SafeRelease(gWriter);
            gWriter = null;
            MFExtern.MFShutdown();
        }
        public HResult OpenWriter(string FileName, int Width, int Height, int FrameRate, int Denominator, MF_Codec InputCodec, MF_Codec OutputCodec)
        {
            // On failure the partly built state is torn down, Media Foundation shutdown included,
            // and one failure HRESULT is returned in place of any detail.
            if (GetWriter(FileName, Width, Height, FrameRate, Denominator, InputCodec, OutputCodec, out gWriterStreamIndex, out gWriter) != HResult.S_OK)
            {
                Release();
                return unchecked((HResult)0x80004005);
            }
            return HResult.S_OK;
        }

        /// <summary>
        /// Static, so a writer can be built without an instance; on success the caller owns Writer
        /// and has to finalize and release it.
        /// </summary>
        public static HResult GetWriter(
                            string FileName, int Width, int Height, int FrameRate, int Denominator, MF_Codec InputCodec, MF_Codec OutputCodec,
                            out int WriterStreamIndex, out IMFSinkWriter Writer)
        {
            Writer = null;

            IMFMediaType OutputMediaType = null;
            IMFMediaType InputMediaType = null;

            try
            {
                // A null or empty name fails before Media Foundation is started.
                if (FileName == null || FileName == "")
                {
                    WriterStreamIndex = 0;
                    Writer = null;
                    return unchecked((HResult)0x80004005);
                }
                // Each ThrowExceptionForHR turns a failed HRESULT into an exception, which the
                // catch below turns into a failure result.
                MFError.ThrowExceptionForHR(MFExtern.MFStartup(0x10070, MFStartup.Full));

                MFError.ThrowExceptionForHR(MFExtern.MFCreateSinkWriterFromURL(FileName, null, null, out Writer));

                MFError.ThrowExceptionForHR(MFExtern.MFCreateMediaType(out OutputMediaType));
                // Output type: the encoded format written to the file.
                MFError.ThrowExceptionForHR(OutputMediaType.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video));
                MFError.ThrowExceptionForHR(MF_CodecItems.GetMediaType(OutputCodec, out Guid OutputClsid));
                MFError.ThrowExceptionForHR(OutputMediaType.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, OutputClsid));
                MFError.ThrowExceptionForHR(OutputMediaType.SetUINT32(MFAttributesClsid.MF_MT_INTERLACE_MODE, 2));
                MFError.ThrowExceptionForHR(MFExtern.MFSetAttributeSize(OutputMediaType, MFAttributesClsid.MF_MT_FRAME_SIZE, Width, Height));
                MFError.ThrowExceptionForHR(MFExtern.MFSetAttributeRatio(OutputMediaType, MFAttributesClsid.MF_MT_FRAME_RATE, FrameRate, Denominator));
                MFError.ThrowExceptionForHR(MFExtern.MFSetAttributeRatio(OutputMediaType, MFAttributesClsid.MF_MT_PIXEL_ASPECT_RATIO, 1, 1));

                // Input type: the format of the samples given to Write, which the sink writer
                // converts to the output type.
                MFError.ThrowExceptionForHR(MFExtern.MFCreateMediaType(out InputMediaType));
                MFError.ThrowExceptionForHR(InputMediaType.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video));
                MFError.ThrowExceptionForHR(MF_CodecItems.GetMediaType(InputCodec, out Guid InputClsid));
                MFError.ThrowExceptionForHR(InputMediaType.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, InputClsid));
                MFError.ThrowExceptionForHR(InputMediaType.SetUINT32(MFAttributesClsid.MF_MT_INTERLACE_MODE, 2));
                MFError.ThrowExceptionForHR(MFExtern.MFSetAttributeSize(InputMediaType, MFAttributesClsid.MF_MT_FRAME_SIZE, Width, Height));
                MFError.ThrowExceptionForHR(MFExtern.MFSetAttributeRatio(InputMediaType, MFAttributesClsid.MF_MT_FRAME_RATE, FrameRate, Denominator));
                MFError.ThrowExceptionForHR(MFExtern.MFSetAttributeRatio(InputMediaType, MFAttributesClsid.MF_MT_PIXEL_ASPECT_RATIO, 1, 1));

                // The average bitrate is one bit per pixel per frame; 1280x720 at 30/1 gives
                // 921,600 * 30 = 27,648,000 bits per second.
                MFError.ThrowExceptionForHR(OutputMediaType.SetUINT32(MFAttributesClsid.MF_MT_AVG_BITRATE, Width * Height * FrameRate / Denominator));

                // The stream is added with the output type and then given its input type;
                // BeginWriting follows both, before any sample is written.
                MFError.ThrowExceptionForHR(Writer.AddStream(OutputMediaType, out WriterStreamIndex));
                MFError.ThrowExceptionForHR(Writer.SetInputMediaType(WriterStreamIndex, InputMediaType, null));
                MFError.ThrowExceptionForHR(Writer.BeginWriting());

                return HResult.S_OK;
            }
            catch
            {
                WriterStreamIndex = 0;
                // A writer created before a later step failed is released here; the caller only
                // sees null.
                SafeRelease(Writer);
                Writer = null;
                return unchecked((HResult)0x80004005);
            }
            finally
            {
                // The local media-type references are released on success and failure alike.
                SafeRelease(OutputMediaType);
                SafeRelease(InputMediaType);

            }
        }


        public HResult Write(IMFSample Sample)
        {
            // Without an open writer or a sample nothing is written, and any writer error is
            // folded into the same failure HRESULT.
            if (Sample == null || gWriter == null)
            {
                return unchecked((HResult)0x80004005);
            }
            if (gWriter.WriteSample(gWriterStreamIndex, Sample) != HResult.S_OK)
            {
                return unchecked((HResult)0x80004005);
            }

            return HResult.S_OK;
        }


        /// <summary>
        /// Builds one frame; both times are in 100-ns units, so frame n at 30 fps starts at n *
        /// 333,333 and lasts 333,333.
        /// </summary>
        public static bool GetSample(Bitmap Bitmap32, long TimeStamp100ns, long Duration100ns, out IMFSample Sample)
        {
            IMFMediaBuffer Buffer = null;
            BitmapData Data = null;

            try
            {
                //// CreateSample
                if (Bitmap32 == null)
                {
                    Sample = null;
                    return false;
                }

                // Lock
                var Rect = new Rectangle(0, 0, Bitmap32.Width, Bitmap32.Height);
                // Locked read-only in the bitmap's own pixel format, so the bytes are copied as
                // stored, with no conversion to the writer's input type.
                Data = Bitmap32.LockBits(Rect, ImageLockMode.ReadOnly, Bitmap32.PixelFormat);
                // Stride spans a full row, padding included; a 640x480 32-bit bitmap has stride
                // 2560 and gives 1,228,800 bytes.
                int Length = Data.Height * Data.Stride;
                byte[] Temp = new byte[Length];
                // The pixels are staged in a managed array, then copied into the locked Media
                // Foundation buffer.
                Marshal.Copy(Data.Scan0, Temp, 0, Length);

                // Buffer
                MFError.ThrowExceptionForHR(MFExtern.MFCreateMemoryBuffer(Length, out Buffer));

                // Copy
                MFError.ThrowExceptionForHR(Buffer.Lock(out IntPtr Ptr, out int _, out int _));
                Marshal.Copy(Temp, 0, Ptr, Length);
                // The current length marks how many bytes of the buffer hold valid data.
                Buffer.SetCurrentLength(Length);

                // Sample
                MFError.ThrowExceptionForHR(MFExtern.MFCreateSample(out Sample));
                MFError.ThrowExceptionForHR(Sample.AddBuffer(Buffer));
                MFError.ThrowExceptionForHR(Sample.SetSampleTime(TimeStamp100ns));
                MFError.ThrowExceptionForHR(Sample.SetSampleDuration(Duration100ns));

                return true;
            }
            catch
            {
                Sample = null;
                return false;
            }
            finally
            {
                // Cleanup runs on both paths: the bitmap and the buffer are unlocked and this
                // method's buffer reference is released, while the sample keeps the buffer added
                // to it.
                if (Data != null)
                {
                    Bitmap32.UnlockBits(Data);
                }
                if (Buffer != null)
                {
                    Buffer.Unlock();
                }
                SafeRelease(Buffer);
            }
        }

    }

}
