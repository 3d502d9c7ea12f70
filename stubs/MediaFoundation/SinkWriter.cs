// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo
// (MF_AudioData.WriteAudioData). The sink writer: one audio stream written as a WAV file.

using System;
using System.IO;
using System.Text;
using MediaFoundation.ReadWrite;

namespace MediaFoundation
{
    /// <summary>
    /// Sink writer making a WAV file: PCM (WAVE_FORMAT_PCM) or 32-bit float
    /// (WAVE_FORMAT_IEEE_FLOAT), as the stream's type says. There is no encoder: the input type
    /// must have the output type's format. Video streams are refused (MF_E_INVALIDMEDIATYPE).
    /// </summary>
    internal sealed class WavSinkWriter : IMFSinkWriter, IDisposable
    {
        private readonly string gPath;
        private Attributes gOutputType;
        private Attributes gInputType;
        private FileStream gFile;
        private long gDataBytes;
        private bool gFinalized;
        private bool gFloat;
        private int gChannels;
        private int gRate;
        private int gBits;

        public WavSinkWriter(string Url)
        {
            gPath = Path.DirectorySeparatorChar == '/' ? Url.Replace('\\', '/') : Url;
        }

        /// <summary>
        /// Closes the file if Finalize_ was not called (the file then stays incomplete).
        /// </summary>
        public void Dispose()
        {
            gFile?.Dispose();
            gFile = null;
        }

        public HResult AddStream(IMFMediaType pTargetMediaType, out int pdwStreamIndex)
        {
            pdwStreamIndex = 0;
            if (gOutputType != null || gFile != null || gFinalized)
            {
                return HR.MF_E_INVALIDREQUEST;
            }
            if (!(pTargetMediaType is Attributes Type) || !ReadFormat(Type, out gFloat, out gChannels, out gRate, out gBits))
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
            gOutputType = new Attributes();
            Type.CopyAllItems(gOutputType);
            return HR.S_OK;
        }

        public HResult SetInputMediaType(int dwStreamIndex, IMFMediaType pInputMediaType, IMFAttributes pEncodingParameters)
        {
            if (dwStreamIndex != 0 || gOutputType == null)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            if (!(pInputMediaType is Attributes Type) || !ReadFormat(Type, out bool IsFloat, out int Channels, out int Rate, out int Bits) ||
                IsFloat != gFloat || Channels != gChannels || Rate != gRate || Bits != gBits)
            {
                return HR.MF_E_INVALIDMEDIATYPE;
            }
            gInputType = new Attributes();
            Type.CopyAllItems(gInputType);
            return HR.S_OK;
        }

        /// <summary>
        /// Creates the file and writes a header to be completed by Finalize_.
        /// </summary>
        public HResult BeginWriting()
        {
            if (gOutputType == null || gFile != null || gFinalized)
            {
                return HR.MF_E_INVALIDREQUEST;
            }
            try
            {
                gFile = new FileStream(gPath, FileMode.Create, FileAccess.Write);
                WriteHeader();
                return HR.S_OK;
            }
            catch (Exception ex)
            {
                gFile?.Dispose();
                gFile = null;
                return ex is UnauthorizedAccessException ? unchecked((HResult)0x80070005) : HR.E_FAIL;
            }
        }

        /// <summary>
        /// Appends the data of every buffer of the sample.
        /// </summary>
        public HResult WriteSample(int dwStreamIndex, IMFSample pSample)
        {
            if (dwStreamIndex != 0)
            {
                return HR.MF_E_INVALIDSTREAMNUMBER;
            }
            if (gFile == null)
            {
                return HR.MF_E_INVALIDREQUEST;
            }
            if (!(pSample is Sample Data))
            {
                return HR.E_INVALIDARG;
            }
            foreach (IMFMediaBuffer Item in Data.Buffers)
            {
                if (Item is MemoryBuffer Buffer)
                {
                    byte[] Bytes = Buffer.ToBytes();
                    gFile.Write(Bytes, 0, Bytes.Length);
                    gDataBytes += Bytes.Length;
                }
            }
            return HR.S_OK;
        }

        /// <summary>
        /// Completes the header with the sizes and closes the file.
        /// </summary>
        public HResult Finalize_()
        {
            if (gFile == null)
            {
                return HR.MF_E_INVALIDREQUEST;
            }
            try
            {
                if ((gDataBytes & 1) != 0)
                {
                    gFile.WriteByte(0);
                }
                gFile.Position = 0;
                WriteHeader();
                gFile.Dispose();
                gFile = null;
                gFinalized = true;
                return HR.S_OK;
            }
            catch
            {
                Dispose();
                return HR.E_FAIL;
            }
        }

        /// <summary>
        /// RIFF header: fmt (with fact for float) and the data chunk head, sized by gDataBytes.
        /// </summary>
        private void WriteHeader()
        {
            int BlockAlign = gChannels * gBits / 8;
            int FormatSize = gFloat ? 18 : 16;
            int FactSize = gFloat ? 12 : 0;
            long RiffSize = 4 + (8 + FormatSize) + FactSize + 8 + gDataBytes + (gDataBytes & 1);
            BinaryWriter Writer = new BinaryWriter(gFile, Encoding.ASCII, true);
            Writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            Writer.Write((uint)RiffSize);
            Writer.Write(Encoding.ASCII.GetBytes("WAVE"));
            Writer.Write(Encoding.ASCII.GetBytes("fmt "));
            Writer.Write(FormatSize);
            Writer.Write((short)(gFloat ? 3 : 1));
            Writer.Write((short)gChannels);
            Writer.Write(gRate);
            Writer.Write(gRate * BlockAlign);
            Writer.Write((short)BlockAlign);
            Writer.Write((short)gBits);
            if (gFloat)
            {
                Writer.Write((short)0);
                Writer.Write(Encoding.ASCII.GetBytes("fact"));
                Writer.Write(4);
                Writer.Write((uint)(gDataBytes / Math.Max(1, BlockAlign)));
            }
            Writer.Write(Encoding.ASCII.GetBytes("data"));
            Writer.Write((uint)gDataBytes);
            Writer.Flush();
        }

        /// <summary>
        /// Reads an audio type: PCM (8/16/24/32 bits, 16 if not given) or float (32 bits).
        /// </summary>
        private static bool ReadFormat(Attributes Type, out bool IsFloat, out int Channels, out int Rate, out int Bits)
        {
            Guid Subtype = Type.GetGuidOr(MFAttributesClsid.MF_MT_SUBTYPE);
            IsFloat = Subtype == MFMediaType.Float;
            Channels = (int)Type.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_NUM_CHANNELS, 0);
            Rate = (int)Type.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_SAMPLES_PER_SECOND, 0);
            Bits = (int)Type.GetUInt32Or(MFAttributesClsid.MF_MT_AUDIO_BITS_PER_SAMPLE, IsFloat ? 32u : 16u);
            if (Type.GetGuidOr(MFAttributesClsid.MF_MT_MAJOR_TYPE) != MFMediaType.Audio || Channels <= 0 || Rate <= 0)
            {
                return false;
            }
            return IsFloat ? Bits == 32 : Subtype == MFMediaType.PCM && (Bits == 8 || Bits == 16 || Bits == 24 || Bits == 32);
        }
    }
}
