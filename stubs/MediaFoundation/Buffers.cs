// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// Memory buffers (unmanaged memory, freed when the buffer is collected) and samples.

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MediaFoundation
{
    /// <summary>
    /// A block of unmanaged memory with a maximum and a current length. The memory lives until
    /// the buffer object is collected, because samples and callers share buffers without counting
    /// references.
    /// </summary>
    [ComVisible(true)]
    internal sealed class MemoryBuffer : IMFMediaBuffer
    {
        private IntPtr gData;
        private readonly int gMaxLength;
        private int gCurrentLength;

        public MemoryBuffer(int MaxLength)
        {
            gMaxLength = Math.Max(0, MaxLength);
            gData = Marshal.AllocHGlobal(Math.Max(1, gMaxLength));
            GC.AddMemoryPressure(Math.Max(1, gMaxLength));
        }

        ~MemoryBuffer()
        {
            if (gData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(gData);
                GC.RemoveMemoryPressure(Math.Max(1, gMaxLength));
                gData = IntPtr.Zero;
            }
        }

        public HResult Lock(out IntPtr ppbBuffer, out int pcbMaxLength, out int pcbCurrentLength)
        {
            ppbBuffer = gData;
            pcbMaxLength = gMaxLength;
            pcbCurrentLength = gCurrentLength;
            return HR.S_OK;
        }

        public HResult Unlock()
        {
            return HR.S_OK;
        }

        public HResult SetCurrentLength(int cbCurrentLength)
        {
            if (cbCurrentLength < 0 || cbCurrentLength > gMaxLength)
            {
                return HR.E_INVALIDARG;
            }
            gCurrentLength = cbCurrentLength;
            return HR.S_OK;
        }

        /// <summary>
        /// Start of the memory.
        /// </summary>
        internal IntPtr Data
        {
            get { return gData; }
        }

        internal int MaxLength
        {
            get { return gMaxLength; }
        }

        internal int CurrentLength
        {
            get { return gCurrentLength; }
        }

        /// <summary>
        /// A buffer holding a copy of Count bytes of Source.
        /// </summary>
        internal static MemoryBuffer FromBytes(byte[] Source, int Count)
        {
            MemoryBuffer Buffer = new MemoryBuffer(Count);
            Marshal.Copy(Source, 0, Buffer.gData, Count);
            Buffer.gCurrentLength = Count;
            return Buffer;
        }

        /// <summary>
        /// A copy of the current data.
        /// </summary>
        internal byte[] ToBytes()
        {
            byte[] Data = new byte[gCurrentLength];
            Marshal.Copy(gData, Data, 0, gCurrentLength);
            return Data;
        }
    }

    /// <summary>
    /// A list of buffers with a time stamp and a duration (100-ns units). ComVisible, so that
    /// MF_VideoReader.MftConvert can pass it through Marshal.GetIUnknownForObject.
    /// </summary>
    [ComVisible(true)]
    internal sealed class Sample : IMFSample
    {
        private readonly List<IMFMediaBuffer> gBuffers = new List<IMFMediaBuffer>();
        private long gTime;
        private long gDuration;

        public HResult AddBuffer(IMFMediaBuffer pBuffer)
        {
            if (pBuffer == null)
            {
                return HR.E_POINTER;
            }
            lock (gBuffers)
            {
                gBuffers.Add(pBuffer);
            }
            return HR.S_OK;
        }

        public HResult GetBufferByIndex(int dwIndex, out IMFMediaBuffer ppBuffer)
        {
            lock (gBuffers)
            {
                if (dwIndex < 0 || dwIndex >= gBuffers.Count)
                {
                    ppBuffer = null;
                    return HR.E_INVALIDARG;
                }
                ppBuffer = gBuffers[dwIndex];
            }
            return HR.S_OK;
        }

        public HResult SetSampleTime(long hnsSampleTime)
        {
            gTime = hnsSampleTime;
            return HR.S_OK;
        }

        public HResult SetSampleDuration(long hnsSampleDuration)
        {
            gDuration = hnsSampleDuration;
            return HR.S_OK;
        }

        internal long Time
        {
            get { return gTime; }
        }

        internal long Duration
        {
            get { return gDuration; }
        }

        /// <summary>
        /// The buffers, in order.
        /// </summary>
        internal IMFMediaBuffer[] Buffers
        {
            get
            {
                lock (gBuffers)
                {
                    return gBuffers.ToArray();
                }
            }
        }

        /// <summary>
        /// A sample with one buffer holding a copy of Count bytes of Data.
        /// </summary>
        internal static Sample FromBytes(byte[] Data, int Count, long Time, long Duration)
        {
            Sample NewSample = new Sample();
            NewSample.gBuffers.Add(MemoryBuffer.FromBytes(Data, Count));
            NewSample.gTime = Time;
            NewSample.gDuration = Duration;
            return NewSample;
        }
    }
}
