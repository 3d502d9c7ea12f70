// Stand-in for the managed Media Foundation wrapper, written from its callers in src/BradeRo.
// Memory buffers (managed arrays, pinned while locked) and samples.

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MediaFoundation
{
    /// <summary>
    /// A block of memory with a maximum and a current length. The memory is a managed array,
    /// pinned from the first Lock to the matching Unlock (or until the buffer is collected, for a
    /// caller that never unlocks).
    /// </summary>
    [ComVisible(true)]
    internal sealed class MemoryBuffer : IMFMediaBuffer
    {
        private readonly byte[] gData;
        private int gCurrentLength;
        private GCHandle gPin;
        private int gLockCount;

        public MemoryBuffer(int MaxLength)
        {
            gData = new byte[Math.Max(0, MaxLength)];
        }

        ~MemoryBuffer()
        {
            if (gPin.IsAllocated)
            {
                gPin.Free();
            }
        }

        public HResult Lock(out IntPtr ppbBuffer, out int pcbMaxLength, out int pcbCurrentLength)
        {
            lock (gData)
            {
                if (gLockCount++ == 0)
                {
                    gPin = GCHandle.Alloc(gData, GCHandleType.Pinned);
                }
                ppbBuffer = gPin.AddrOfPinnedObject();
            }
            pcbMaxLength = gData.Length;
            pcbCurrentLength = gCurrentLength;
            return HR.S_OK;
        }

        public HResult Unlock()
        {
            lock (gData)
            {
                if (gLockCount == 0)
                {
                    return HR.MF_E_INVALIDREQUEST;
                }
                if (--gLockCount == 0)
                {
                    gPin.Free();
                }
            }
            return HR.S_OK;
        }

        public HResult SetCurrentLength(int cbCurrentLength)
        {
            if (cbCurrentLength < 0 || cbCurrentLength > gData.Length)
            {
                return HR.E_INVALIDARG;
            }
            gCurrentLength = cbCurrentLength;
            return HR.S_OK;
        }

        /// <summary>
        /// The memory.
        /// </summary>
        internal byte[] Data
        {
            get { return gData; }
        }

        internal int MaxLength
        {
            get { return gData.Length; }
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
            System.Buffer.BlockCopy(Source, 0, Buffer.gData, 0, Count);
            Buffer.gCurrentLength = Count;
            return Buffer;
        }

        /// <summary>
        /// A copy of the current data.
        /// </summary>
        internal byte[] ToBytes()
        {
            byte[] Data = new byte[gCurrentLength];
            System.Buffer.BlockCopy(gData, 0, Data, 0, gCurrentLength);
            return Data;
        }
    }

    /// <summary>
    /// A list of buffers with a time stamp and a duration (100-ns units). ComVisible, so that
    /// MF_VideoReader.MftConvert can pass it through Marshal.GetIUnknownForObject. Mono keeps an
    /// object passed that way alive for good, so releasing a sample (COMBase.SafeRelease) lets go
    /// of its buffers; the buffers live on while a caller holds them.
    /// </summary>
    [ComVisible(true)]
    internal sealed class Sample : IMFSample, IDisposable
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

        /// <summary>
        /// Lets go of the buffers (the sample's last release).
        /// </summary>
        public void Dispose()
        {
            lock (gBuffers)
            {
                gBuffers.Clear();
            }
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
