/*
 * Two growable buffers of doubles with the same Get, Set, Add, AddRange, Last, GetArray and Length
 * members. MassBufferList keeps the values in a List<double>; MassBufferFile keeps them in a
 * temporary file, appending through a FileStream and reading or overwriting through a
 * memory-mapped view covering a window of the file. The file class switches between those modes on
 * demand: appends close any mapping, and indexed access closes the stream and maps a window
 * starting at the requested element. On failure the file class releases its handles and rethrows
 * UtilityException or hands other exceptions to UtilityError.ThrowException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;

namespace BradeRo
{
    public class MassBufferList : IDisposable
    {
        private List<double> gData = null;

        // コンストラクタ
        public MassBufferList()
        {
            this.gData = new List<double>();
        }

        public MassBufferList(int Size)
        {
            // Starts with Size zeros, so Get and Set can address indexes 0 to Size-1 at once.
            this.gData = Enumerable.Repeat(0.0, Size).ToList();
        }


        // IDisposableを継承しているので、オブジェクト破棄前にDisposeを明示的に呼び出しが必要
        private bool gDisposed = false;

        /// <summary>
        /// Only the Disposing path clears the list; the finalizer path just marks the object
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool Disposing)
        {
            if (!this.gDisposed)
            {
                if (Disposing) 
                {
                    this.gData?.Clear();
                    this.gData = null;
                }
                this.gDisposed = true;
            }
        }

        // exeの場合はディストラクタが必要
        ~MassBufferList()
        {
            this.Dispose(false);
        }

        // IDisposableインターフェース
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        // プロパティ
        public int Length
        {
            get { return this.gData.Count; }
        }

        public bool Get(int Index, out double Data)
        {
            // Out-of-range indexes return false with Data 0 rather than throwing.
            if(Index < 0 || Index >= this.gData.Count)
            {
                Data = 0.0;
                return false;
            }

            Data = this.gData[Index];

            return true;
        }

        public double Last()
        {
            // LINQ Last throws InvalidOperationException on an empty list, unlike
            // MassBufferFile.Last, which returns its cached value, 0 when empty.
            return this.gData.Last<double>();
        }

        public bool Set(int Index, double Data)
        {
            if(Index < 0 || Index >= this.gData.Count)
            {
                return false;
            }

            this.gData[Index] = Data;

            return true;
        }

        public bool Add(double Data)
        {
            this.gData.Add(Data);
            return true;
        }

        public bool AddRange(double[] Data)
        {
            // Null or empty input returns false and adds nothing.
            if(Data == null || Data.Length == 0)
            {
                return false;
            }

            this.gData.AddRange(Data);
            return true;
        }

        public bool GetArray(out double[] Data)
        {
            // ToArray returns a new array, so changes to it do not reach the buffer.
            Data = this.gData.ToArray();
            return true;
        }
    }

    /// <summary>
    /// Elements are raw doubles laid end to end in the temp file, so element i starts at byte i *
    /// gDataWidth.
    /// </summary>
    public class MassBufferFile : IDisposable
    {
        // メモリマップドファイルと、一時ファイル（仮想記憶アドレス空間とマップ）
        private MemoryMappedFile gMmf = null;
        private MemoryMappedViewAccessor gMmf_Accessor = null;
        private FileStream gFileStream = null; // メモリマップ前にMemoryMappedFile.CreateFromFileでロックされると書けないのでガードが必要
        private string gTempFileName = "";

        // 要素数
        private int gLength = 0;
        /// <summary>
        /// Cached last element so Last needs no file access; kept current by Add, AddRange and Set
        /// on the final index.
        /// </summary>
        private double gLast = 0;

        // アクセサの情報
        private int gDataWidth = 0;
        /// <summary>
        /// File byte position where the current view starts; Get and Set subtract it to get the
        /// view-relative offset.
        /// </summary>
        private int gOffset = 0;

        // コンストラクタ
        public MassBufferFile()
        {
            try
            {
                // Create only picks and clears the file path; nothing is opened until the first
                // append or indexed access.
                this.Create();
            }
            catch (Exception e)
            {
                this.Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    // Release runs first, so a half-built object keeps no open handles.
                    UtilityError.ThrowException(false, MemoryError.MassBufferFile, ExceptSubCode.enSub00, e);
                }
            }
        }

        public MassBufferFile(int Size)
        {
            try
            {
                this.Create();
                this.SetFileStream();

                // Writing Size copies of the bytes of 0.0 makes the file Size elements long, and
                // gLength counts each write.
                byte[] Bytes = BitConverter.GetBytes(0.0);

                // 個数記録
                for (int i = 0; i < Size; i++)
                {
                    this.gFileStream.Write(Bytes, 0, Bytes.Length);
                    this.gLength++;
                }
            }
            catch (Exception e)
            {
                this.Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassBufferFile, ExceptSubCode.enSub00, e);
                }
            }
        }

        private void Create()
        {
            try
            {
                // Any file left at the temp path is deleted so the buffer starts empty and gLength
                // 0 matches the file.
                this.gTempFileName = AppInfo.AppSetting.GetTempFile(AppInfo.AppSetting.MassBufDblName);

                if (File.Exists(this.gTempFileName))
                {
                    File.Delete(this.gTempFileName);
                }

                // Size of a double in bytes, used for every byte offset.
                this.gDataWidth = Marshal.SizeOf(typeof(double));
            }
            catch(Exception e)
            {
                this.Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassBufferFile, ExceptSubCode.enSub00, e);
                }
            }
        }

        // IDisposableを継承しているので、オブジェクト破棄前にDisposeを明示的に呼び出しが必要
        private bool gDisposed = false;

        protected virtual void Dispose(bool Disposing)
        {
            if (!this.gDisposed)
            {
                if (Disposing)
                {
                    // Handles are closed before the delete because an open stream or mapping holds
                    // the file. The finalizer path skips both, so the file stays if Dispose is
                    // never called.
                    this.Release();

                    // ファイル削除
                    if (File.Exists(this.gTempFileName))
                    {
                        File.Delete(this.gTempFileName);
                    }
                }

                this.gDisposed = true;
            }
        }

        // exeの場合はディストラクタが必要
        ~MassBufferFile()
        {
            this.Dispose(false);
        }

        // IDisposableインターフェース
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes view, mapping and stream and nulls them so the next SetAccessor or SetFileStream
        /// reopens; gLength and the file itself are kept.
        /// </summary>
        private void Release()
        {
            // メモリマップ開放
            this.gMmf_Accessor?.Dispose();
            this.gMmf?.Dispose();
            this.gFileStream?.Dispose();

            this.gMmf_Accessor = null;
            this.gMmf = null;
            this.gFileStream = null;
        }

        // プロパティ
        public int Length
        {
            get { return this.gLength; }
        }

        public bool Get(int Index, out double Data)
        {
            try
            {
                // SetAccessor checks the index and makes sure a view covers it. Example: a view
                // starting at element 1000 has gOffset 8000, so element 1002 is read at view
                // offset 16.
                if (!this.SetAccessor(Index))
                {
                    Data = 0.0;
                    return false;
                }

                // 値取得
                this.gMmf_Accessor.Read<double>(Index * this.gDataWidth - this.gOffset, out Data);

                return true;
            }
            catch(Exception e)
            {
                this.Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassBufferFileGet, ExceptSubCode.enSub00, e);
                    // Reached only if ThrowException returns.
                    Data = 0;
                    return false;
                }
            }
        }

        public double Last()
        {
            return this.gLast;
        }

        public bool Set(int Index, double Data)
        {
            try
            {
                if (!this.SetAccessor(Index))
                {
                    return false;
                }

                // 値設定
                this.gMmf_Accessor.Write<double>(Index * this.gDataWidth - this.gOffset, ref Data);

                // Keeps the Last cache in step when the final element is overwritten.
                if(Index == this.gLength - 1)
                {
                    this.gLast = Data;
                }

                return true;
            }
            catch (Exception e)
            {
                this.Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassBufferFileSet, ExceptSubCode.enSub00, e);
                    return false;
                }
            }
        }

        public bool Add(double Data)
        {
            try
            {
                // Switches to append mode, closing any mapping first; the bytes go to the file
                // end, after all existing elements.
                this.SetFileStream();

                byte[] Bytes = BitConverter.GetBytes(Data);
                this.gFileStream.Write(Bytes, 0, Bytes.Length);

                this.gLength++;
                this.gLast = Data;
                return true;
            }
            catch (Exception e)
            {
                this.Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassBufferFileAdd, ExceptSubCode.enSub00, e);
                    return false;
                }
            }
        }

        public bool AddRange(double[] Data)
        {
            try
            {
                // Null or empty input returns false before any mode switch.
                if (Data == null || Data.Length == 0)
                {
                    return false;
                }

                this.SetFileStream();

                for (int i = 0; i < Data.Length; i++)
                {
                    byte[] Bytes = BitConverter.GetBytes(Data[i]);
                    this.gFileStream.Write(Bytes, 0, Bytes.Length);

                    this.gLength++;
                }

                this.gLast = Data.Last<double>();

                return true;
            }
            catch (Exception e)
            {
                this.Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassBufferFileAddRange, ExceptSubCode.enSub00, e);
                    return false;
                }
            }
        }

        public bool GetArray(out double[] Data)
        {
            // Reads through Get one element at a time, so views are remapped as the index passes
            // each window; a failed read discards the array and returns null.
            Data = new double[this.gLength];

            for (int i = 0; i < this.gLength; i++)
            {
                if (!this.Get(i, out Data[i]))
                {
                    Data = null;
                    return false;
                }
            }

            return true;
        }


        // メモリマップアクセサの設定
        private bool SetAccessor(int Index)
        {
            // Also fails on an empty buffer, since gLength is 0.
            if (Index < 0 || Index >= this.gLength)
            {
                return false;
            }

            // アドレス領域
            int PosAddress = Index * this.gDataWidth;

            // Reuses the current view when it already covers the element's start byte.
            if (this.gMmf_Accessor != null && PosAddress >= this.gOffset && PosAddress < this.gOffset + this.gMmf_Accessor.Capacity)
            {
                return true;
            }

            // メモリマップ開放
            this.gFileStream?.Dispose();
            this.gFileStream = null;

            // The stream is closed just above so pending appends reach the file before it is
            // mapped; the old view is flushed so its writes are kept before a new mapping replaces
            // it.
            this.gMmf_Accessor?.Flush();
            this.gMmf_Accessor?.Dispose();
            this.gMmf?.Dispose();

            // メモリマップ開始
            this.gMmf = MemoryMappedFile.CreateFromFile(this.gTempFileName);

            // ビューの大きさは設定値までに制限
            int Length = this.gLength * this.gDataWidth - PosAddress;
            // The view runs from the element to the end of the data, capped at MassBufDblViewSize
            // bytes; e.g. 10 elements, index 4: start 32, length 48 if under the cap.
            if (Length > AppInfo.AppSetting.MassBufDblViewSize)
            {
                Length = AppInfo.AppSetting.MassBufDblViewSize;
            }

            this.gMmf_Accessor = this.gMmf.CreateViewAccessor(PosAddress, Length);
            this.gOffset = PosAddress;

            return true;
        }

        private void SetFileStream()
        {
            // An open stream means append mode is already active.
            if(this.gFileStream != null)
            {
                return;
            }

            // メモリマップ開放
            this.gMmf_Accessor?.Flush();
            // Flushes view writes into the file and drops the mapping so the file can be opened
            // for writing.
            this.gMmf_Accessor?.Dispose();
            this.gMmf?.Dispose();

            this.gMmf_Accessor = null;
            this.gMmf = null;

            // Append continues after the existing elements; Create is used when no file exists
            // yet.
            if (File.Exists(this.gTempFileName))
            {
                this.gFileStream = new FileStream(this.gTempFileName, FileMode.Append, FileAccess.Write);
            }
            else
            {
                this.gFileStream = new FileStream(this.gTempFileName, FileMode.Create, FileAccess.Write);
            }
        }
    }
}
