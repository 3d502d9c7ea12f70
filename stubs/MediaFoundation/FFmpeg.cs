// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// Probing and decoding hand on to Debian's ffprobe and ffmpeg, run as processes with the raw
// data coming through a pipe. This file holds the process helpers, what ffprobe tells about a
// file (MediaInfo, StreamInfo) and the uncompressed video formats the stand-in decodes to.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace MediaFoundation
{
    /// <summary>
    /// Runs ffmpeg and ffprobe.
    /// </summary>
    internal static class FFmpeg
    {
        /// <summary>
        /// The path as ffmpeg needs it. The callers build paths with "\" (dir + "\\temp.wav"),
        /// which Mono maps with MONO_IOMAP=all but ffmpeg does not, so on Unix "\" becomes "/"
        /// when the file exists under that name.
        /// </summary>
        public static string LocalPath(string Url)
        {
            if (Path.DirectorySeparatorChar == '/' && Url.IndexOf('\\') >= 0 && File.Exists(Url.Replace('\\', '/')))
            {
                return Url.Replace('\\', '/');
            }
            return Url;
        }

        /// <summary>
        /// One command-line argument, quoted.
        /// </summary>
        public static string Quote(string Argument)
        {
            return "\"" + Argument.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// Starts a program with stdout as a pipe (read it from StandardOutput.BaseStream) and
        /// stderr drained in the background.
        /// </summary>
        public static Process Start(string Program, string Arguments, bool RedirectInput)
        {
            ProcessStartInfo Info = new ProcessStartInfo(Program, Arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = RedirectInput,
            };
            Process NewProcess = Process.Start(Info);
            NewProcess.ErrorDataReceived += (s, e) => { };
            NewProcess.BeginErrorReadLine();
            return NewProcess;
        }

        /// <summary>
        /// Runs a program to its end and gives its standard output as text.
        /// </summary>
        public static string Run(string Program, string Arguments, out int ExitCode)
        {
            using (Process Child = Start(Program, Arguments, false))
            {
                string Output = Child.StandardOutput.ReadToEnd();
                Child.WaitForExit();
                ExitCode = Child.ExitCode;
                return Output;
            }
        }

        /// <summary>
        /// Ends a process if it still runs and lets go of it.
        /// </summary>
        public static void Stop(Process Child)
        {
            if (Child == null)
            {
                return;
            }
            try
            {
                if (!Child.HasExited)
                {
                    Child.Kill();
                    Child.WaitForExit(2000);
                }
            }
            catch
            {
                // already gone
            }
            Child.Dispose();
        }

        /// <summary>
        /// Reads until Data is full or the stream ends; gives the number of bytes read.
        /// </summary>
        public static int ReadFull(Stream Source, byte[] Data, int Count)
        {
            int Total = 0;
            while (Total < Count)
            {
                int Read = Source.Read(Data, Total, Count - Total);
                if (Read <= 0)
                {
                    break;
                }
                Total += Read;
            }
            return Total;
        }

        /// <summary>
        /// Seconds as ffmpeg reads them ("12.3456789").
        /// </summary>
        public static string Seconds(double Value)
        {
            return Value.ToString("0.#########", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The Media Foundation base GUID with Code in its first four bytes.
        /// </summary>
        public static Guid SubtypeOf(int Code)
        {
            return new Guid(Code, 0x0000, 0x0010, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71);
        }

        /// <summary>
        /// The Media Foundation base GUID with a four-character code.
        /// </summary>
        public static Guid SubtypeOf(string FourCC)
        {
            FourCC = (FourCC + "    ").Substring(0, 4);
            return SubtypeOf(FourCC[0] | (FourCC[1] << 8) | (FourCC[2] << 16) | (FourCC[3] << 24));
        }
    }

    /// <summary>
    /// One audio or video stream as ffprobe tells it.
    /// </summary>
    internal sealed class StreamInfo
    {
        public int Index;
        public bool IsVideo;
        public string CodecName = "";
        public string CodecTag = "";
        public string PixelFormat = "";
        public string SampleFormat = "";
        public int Width;
        public int Height;
        public int RateNumerator = 25;
        public int RateDenominator = 1;
        public int AspectNumerator = 1;
        public int AspectDenominator = 1;
        public int SampleRate;
        public int Channels;
        public int BitsPerSample;
        public int BitRate;
        /// <summary>
        /// ffprobe's color_space ("bt709", "smpte170m" …), "" if not told.
        /// </summary>
        public string ColorSpace = "";

        /// <summary>
        /// The stream's own media type, as GetNativeMediaType gives it.
        /// </summary>
        public Attributes NativeType()
        {
            Attributes Type = new Attributes();
            if (IsVideo)
            {
                Type.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Video);
                Type.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, VideoSubtype());
                Type.PutPair(MFAttributesClsid.MF_MT_FRAME_SIZE, Width, Height);
                Type.PutPair(MFAttributesClsid.MF_MT_FRAME_RATE, RateNumerator, RateDenominator);
                Type.PutPair(MFAttributesClsid.MF_MT_PIXEL_ASPECT_RATIO, AspectNumerator, AspectDenominator);
                Type.SetUINT32(MFAttributesClsid.MF_MT_INTERLACE_MODE, 2);
                PutMatrix(Type);
            }
            else
            {
                Type.SetGUID(MFAttributesClsid.MF_MT_MAJOR_TYPE, MFMediaType.Audio);
                Type.SetGUID(MFAttributesClsid.MF_MT_SUBTYPE, AudioSubtype());
                Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_NUM_CHANNELS, Channels);
                Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_SAMPLES_PER_SECOND, SampleRate);
                if (BitsPerSample > 0)
                {
                    Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, BitsPerSample);
                    Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_BLOCK_ALIGNMENT, Channels * BitsPerSample / 8);
                    Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_AVG_BYTES_PER_SECOND, SampleRate * Channels * BitsPerSample / 8);
                }
                else if (BitRate > 0)
                {
                    Type.SetUINT32(MFAttributesClsid.MF_MT_AUDIO_AVG_BYTES_PER_SECOND, BitRate / 8);
                }
            }
            if (BitRate > 0)
            {
                Type.SetUINT32(MFAttributesClsid.MF_MT_AVG_BITRATE, BitRate);
            }
            return Type;
        }

        /// <summary>
        /// Puts the colour matrix into a video type if the file tells it.
        /// </summary>
        public void PutMatrix(Attributes Type)
        {
            if (ColorSpace == "bt709")
            {
                Type.SetUINT32(VideoFormat.YuvMatrixKey, VideoFormat.MatrixBt709);
            }
            else if (ColorSpace == "smpte170m" || ColorSpace == "bt470bg")
            {
                Type.SetUINT32(VideoFormat.YuvMatrixKey, VideoFormat.MatrixBt601);
            }
        }

        /// <summary>
        /// Subtype of a video codec: Media Foundation's GUID where one is known, else the
        /// stream's FourCC.
        /// </summary>
        private Guid VideoSubtype()
        {
            switch (CodecName)
            {
                case "h264": return MFMediaType.H264;
                case "hevc": return MFMediaType.HEVC;
                case "mpeg4": return MFMediaType.MP4V;
                case "msmpeg4v3": return MFMediaType.MP43;
                case "mpeg1video": return MFMediaType.MPG1;
                case "mpeg2video": return MFMediaType.MPEG2;
                case "mjpeg": return MFMediaType.MJPG;
                case "wmv1": return MFMediaType.WMV1;
                case "wmv2": return MFMediaType.WMV2;
                case "wmv3": return MFMediaType.WMV3;
                case "vc1": return MFMediaType.WVC1;
                case "vp8": return MFMediaType.VP80;
                case "vp9": return MFMediaType.VP90;
                case "dvvideo": return MFMediaType.DVSD;
                case "rawvideo":
                    VideoFormat Raw = VideoFormat.FromPixelFormat(PixelFormat);
                    if (Raw != null)
                    {
                        return Raw.Subtype;
                    }
                    break;
            }
            if (CodecTag.Length == 4 && CodecTag.IndexOf('[') < 0)
            {
                return FFmpeg.SubtypeOf(CodecTag);
            }
            return FFmpeg.SubtypeOf(CodecName.ToUpperInvariant());
        }

        /// <summary>
        /// Subtype of an audio codec: the WAVE format tag Media Foundation uses.
        /// </summary>
        private Guid AudioSubtype()
        {
            if (CodecName.StartsWith("pcm_f", StringComparison.Ordinal))
            {
                return MFMediaType.Float;
            }
            if (CodecName.StartsWith("pcm_", StringComparison.Ordinal))
            {
                return MFMediaType.PCM;
            }
            switch (CodecName)
            {
                case "mp3": return MFMediaType.MP3;
                case "mp2":
                case "mp1": return MFMediaType.MPEG;
                case "aac": return MFMediaType.AAC;
                case "flac": return MFMediaType.FLAC;
                case "alac": return MFMediaType.ALAC;
                case "dts": return MFMediaType.DTS;
                case "wmav2": return FFmpeg.SubtypeOf(0x0161);
            }
            return FFmpeg.SubtypeOf(CodecName.ToUpperInvariant());
        }
    }

    /// <summary>
    /// What ffprobe tells about a media file: its duration and its first video and audio stream.
    /// </summary>
    internal sealed class MediaInfo
    {
        /// <summary>
        /// Path handed to ffmpeg.
        /// </summary>
        public string Path;
        /// <summary>
        /// Duration in 100-ns units; -1 if unknown.
        /// </summary>
        public long Duration100ns = -1;
        public StreamInfo Video;
        public StreamInfo Audio;

        /// <summary>
        /// Probes a file: 0x80070002 if it does not exist, MF_E_UNSUPPORTED_BYTESTREAM_TYPE if
        /// ffprobe finds no audio or video in it.
        /// </summary>
        public static HResult Probe(string Url, out MediaInfo Info)
        {
            Info = null;
            if (string.IsNullOrEmpty(Url))
            {
                return HR.E_INVALIDARG;
            }
            string LocalPath = FFmpeg.LocalPath(Url);
            if (!File.Exists(LocalPath))
            {
                return HR.E_FILE_NOT_FOUND;
            }

            string Output;
            int ExitCode;
            try
            {
                Output = FFmpeg.Run("ffprobe", "-v error -show_format -show_streams -of flat " + FFmpeg.Quote(LocalPath), out ExitCode);
            }
            catch
            {
                // ffprobe missing
                return HR.E_FAIL;
            }
            if (ExitCode != 0)
            {
                return HR.MF_E_UNSUPPORTED_BYTESTREAM_TYPE;
            }

            Dictionary<string, string> Values = new Dictionary<string, string>();
            foreach (string Line in Output.Split('\n'))
            {
                int Equal = Line.IndexOf('=');
                if (Equal > 0)
                {
                    Values[Line.Substring(0, Equal)] = Line.Substring(Equal + 1).Trim().Trim('"');
                }
            }

            MediaInfo NewInfo = new MediaInfo { Path = LocalPath };
            double Seconds = ToDouble(Values, "format.duration");
            for (int i = 0; Values.ContainsKey("streams.stream." + i + ".index"); i++)
            {
                StreamInfo Stream = ReadStream(Values, "streams.stream." + i + ".");
                if (Stream == null)
                {
                    continue;
                }
                if (Stream.IsVideo && NewInfo.Video == null)
                {
                    NewInfo.Video = Stream;
                }
                else if (!Stream.IsVideo && NewInfo.Audio == null)
                {
                    NewInfo.Audio = Stream;
                }
                if (Seconds <= 0)
                {
                    Seconds = Math.Max(Seconds, ToDouble(Values, "streams.stream." + i + ".duration"));
                }
            }
            // ffprobe prints durations to the microsecond; a stream's duration in its own time
            // base gives the exact value when it is the same length (e.g. 100000 samples at 48 kHz).
            for (int i = 0; Values.ContainsKey("streams.stream." + i + ".index"); i++)
            {
                if (ToRatio(Text(Values, "streams.stream." + i + ".time_base"), out int Numerator, out int Denominator))
                {
                    double Exact = ToDouble(Values, "streams.stream." + i + ".duration_ts") * Numerator / Denominator;
                    if (Math.Abs(Exact - Seconds) < 2e-6)
                    {
                        Seconds = Exact;
                    }
                }
            }
            if (NewInfo.Video == null && NewInfo.Audio == null)
            {
                return HR.MF_E_UNSUPPORTED_BYTESTREAM_TYPE;
            }
            if (Seconds > 0)
            {
                NewInfo.Duration100ns = (long)Math.Round(Seconds * 1e7);
            }
            Info = NewInfo;
            return HR.S_OK;
        }

        /// <summary>
        /// The stream under Prefix, or null if it is neither audio nor a moving picture (cover art
        /// counts as neither).
        /// </summary>
        private static StreamInfo ReadStream(Dictionary<string, string> Values, string Prefix)
        {
            string Type = Text(Values, Prefix + "codec_type");
            if (Type != "video" && Type != "audio")
            {
                return null;
            }
            if (Type == "video" && ToInt(Values, Prefix + "disposition.attached_pic") == 1)
            {
                return null;
            }
            StreamInfo Stream = new StreamInfo
            {
                Index = ToInt(Values, Prefix + "index"),
                IsVideo = Type == "video",
                CodecName = Text(Values, Prefix + "codec_name"),
                CodecTag = Text(Values, Prefix + "codec_tag_string"),
                PixelFormat = Text(Values, Prefix + "pix_fmt"),
                SampleFormat = Text(Values, Prefix + "sample_fmt"),
                Width = ToInt(Values, Prefix + "width"),
                Height = ToInt(Values, Prefix + "height"),
                SampleRate = ToInt(Values, Prefix + "sample_rate"),
                Channels = ToInt(Values, Prefix + "channels"),
                BitRate = ToInt(Values, Prefix + "bit_rate"),
                ColorSpace = Text(Values, Prefix + "color_space"),
            };
            if (Stream.IsVideo)
            {
                if (Stream.Width <= 0 || Stream.Height <= 0)
                {
                    return null;
                }
                if (!ToRatio(Text(Values, Prefix + "avg_frame_rate"), out Stream.RateNumerator, out Stream.RateDenominator) &&
                    !ToRatio(Text(Values, Prefix + "r_frame_rate"), out Stream.RateNumerator, out Stream.RateDenominator))
                {
                    Stream.RateNumerator = 25;
                    Stream.RateDenominator = 1;
                }
                if (!ToRatio(Text(Values, Prefix + "sample_aspect_ratio"), out Stream.AspectNumerator, out Stream.AspectDenominator))
                {
                    Stream.AspectNumerator = 1;
                    Stream.AspectDenominator = 1;
                }
            }
            else
            {
                if (Stream.SampleRate <= 0 || Stream.Channels <= 0)
                {
                    return null;
                }
                // Bit depth only for uncompressed audio, as Media Foundation's native types have it.
                if (Stream.CodecName.StartsWith("pcm_", StringComparison.Ordinal))
                {
                    Stream.BitsPerSample = ToInt(Values, Prefix + "bits_per_sample");
                }
            }
            return Stream;
        }

        private static string Text(Dictionary<string, string> Values, string Key)
        {
            return Values.TryGetValue(Key, out string Value) ? Value : "";
        }

        private static int ToInt(Dictionary<string, string> Values, string Key)
        {
            return int.TryParse(Text(Values, Key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int Value) ? Value : 0;
        }

        private static double ToDouble(Dictionary<string, string> Values, string Key)
        {
            return double.TryParse(Text(Values, Key), NumberStyles.Float, CultureInfo.InvariantCulture, out double Value) ? Value : 0;
        }

        /// <summary>
        /// Reads "a/b" or "a:b" with both parts positive.
        /// </summary>
        private static bool ToRatio(string Value, out int Numerator, out int Denominator)
        {
            Numerator = 0;
            Denominator = 0;
            string[] Parts = Value.Split('/', ':');
            return Parts.Length == 2 &&
                int.TryParse(Parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out Numerator) &&
                int.TryParse(Parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out Denominator) &&
                Numerator > 0 && Denominator > 0;
        }
    }

    /// <summary>
    /// An uncompressed video format: its subtype, the ffmpeg pixel format that gives it and the
    /// layout of a frame (rows top-down, no padding).
    /// </summary>
    internal sealed class VideoFormat
    {
        /// <summary>
        /// How the bytes of a frame are laid out.
        /// </summary>
        public enum LayoutKind
        {
            /// <summary>4:2:2, two pixels in four bytes; the offsets tell where Y0, U, Y1, V are.</summary>
            Packed422,
            /// <summary>4:2:0, Y plane then two quarter planes (U first unless SwapUV).</summary>
            Planar420,
            /// <summary>4:2:0, Y plane then one plane of interleaved U, V.</summary>
            SemiPlanar420,
            /// <summary>Three bytes B, G, R.</summary>
            Bgr24,
            /// <summary>Four bytes B, G, R, X/A.</summary>
            Bgr32,
        }

        /// <summary>
        /// Key of the colour matrix in a video type (MF_MT_YUV_MATRIX); set from the file.
        /// </summary>
        public static readonly Guid YuvMatrixKey = new Guid("3e23d450-2c75-4d25-a00e-b91670d12327");
        public const uint MatrixBt709 = 1;
        public const uint MatrixBt601 = 2;

        public Guid Subtype;
        public string PixelFormat;
        public LayoutKind Layout;
        /// <summary>
        /// Packed422: byte offsets of Y0, U, Y1, V in a pair of pixels.
        /// </summary>
        public int[] Offsets;
        /// <summary>
        /// Planar420: V plane before U plane (YV12).
        /// </summary>
        public bool SwapUV;

        private static readonly VideoFormat[] gFormats =
        {
            new VideoFormat { Subtype = MFMediaType.YUY2, PixelFormat = "yuyv422", Layout = LayoutKind.Packed422, Offsets = new[] { 0, 1, 2, 3 } },
            new VideoFormat { Subtype = MFMediaType.UYVY, PixelFormat = "uyvy422", Layout = LayoutKind.Packed422, Offsets = new[] { 1, 0, 3, 2 } },
            new VideoFormat { Subtype = MFMediaType.YVYU, PixelFormat = "yvyu422", Layout = LayoutKind.Packed422, Offsets = new[] { 0, 3, 2, 1 } },
            new VideoFormat { Subtype = MFMediaType.I420, PixelFormat = "yuv420p", Layout = LayoutKind.Planar420 },
            new VideoFormat { Subtype = MFMediaType.IYUV, PixelFormat = "yuv420p", Layout = LayoutKind.Planar420 },
            new VideoFormat { Subtype = MFMediaType.YV12, PixelFormat = "yuv420p", Layout = LayoutKind.Planar420, SwapUV = true },
            new VideoFormat { Subtype = MFMediaType.NV12, PixelFormat = "nv12", Layout = LayoutKind.SemiPlanar420 },
            new VideoFormat { Subtype = MFMediaType.RGB24, PixelFormat = "bgr24", Layout = LayoutKind.Bgr24 },
            new VideoFormat { Subtype = MFMediaType.RGB32, PixelFormat = "bgr0", Layout = LayoutKind.Bgr32 },
            new VideoFormat { Subtype = MFMediaType.ARGB32, PixelFormat = "bgra", Layout = LayoutKind.Bgr32 },
        };

        /// <summary>
        /// The format of a subtype, or null if the stand-in does not decode to it.
        /// </summary>
        public static VideoFormat FromSubtype(Guid Subtype)
        {
            foreach (VideoFormat Format in gFormats)
            {
                if (Format.Subtype == Subtype)
                {
                    return Format;
                }
            }
            return null;
        }

        /// <summary>
        /// The format of an ffmpeg pixel format, or null.
        /// </summary>
        public static VideoFormat FromPixelFormat(string PixelFormat)
        {
            foreach (VideoFormat Format in gFormats)
            {
                if (Format.PixelFormat == PixelFormat)
                {
                    return Format;
                }
            }
            return null;
        }

        /// <summary>
        /// Bytes in one row of the first plane.
        /// </summary>
        public int Stride(int Width)
        {
            switch (Layout)
            {
                case LayoutKind.Packed422:
                    return (Width + 1) / 2 * 4;
                case LayoutKind.Bgr24:
                    return Width * 3;
                case LayoutKind.Bgr32:
                    return Width * 4;
                default:
                    return Width;
            }
        }

        /// <summary>
        /// Bytes in one frame.
        /// </summary>
        public int FrameSize(int Width, int Height)
        {
            switch (Layout)
            {
                case LayoutKind.Planar420:
                case LayoutKind.SemiPlanar420:
                    return Width * Height + 2 * ((Width + 1) / 2) * ((Height + 1) / 2);
                default:
                    return Stride(Width) * Height;
            }
        }
    }
}
