using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BradeRo
{
    /// <summary>
    /// Windows cursor (.cur) files and cursors made from bitmaps, in managed code only (no user32),
    /// so that it runs under Mono as well as on Windows.
    /// A .cur file is an ICONDIR (6 bytes: reserved 0, type 2, image count), one ICONDIRENTRY per
    /// image (16 bytes: width, height, colours, reserved, hotspot x, hotspot y, data size, data
    /// offset) and the image data, each either a PNG file or a BMP DIB without file header: a
    /// BITMAPINFOHEADER whose height counts both masks, the colour table, the XOR (colour) rows and
    /// the 1-bit AND (transparency) rows, both bottom-up and padded to 4 bytes.
    /// Cursors are made by writing a .cur into memory and reading it with <c>new Cursor(Stream)</c>,
    /// which Mono implements (monochrome on X11) and which needs DIB images (PNG images are read
    /// here but not by Mono's Cursor).
    /// </summary>
    public static class CustomCursor
    {
        //---- .cur の構造
        private const int gDirSize = 6;             // ICONDIR
        private const int gEntrySize = 16;          // ICONDIRENTRY
        private const int gInfoSize = 40;           // BITMAPINFOHEADER
        private const int gTypeIcon = 1;
        private const int gTypeCursor = 2;
        private const int gMaxEntrySize = 256;      // ICONDIRENTRY の幅・高さは 1 バイト(0 = 256)
        private static readonly byte[] gPngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        //---- ここで作ったカーソル(CaptureCursor 用)
        /// <summary>
        /// The cursors CreateCursor and FromImage made, with the image and hotspot each was made
        /// from, so that CaptureCursor can give them back (neither Mono's Cursor nor X11 returns a
        /// custom cursor's image or hotspot). Entries whose cursor was collected are dropped.
        /// </summary>
        private static readonly List<MadeCursor> gMadeCursors = new List<MadeCursor>();
        private static readonly object gMadeLock = new object();

        private sealed class MadeCursor
        {
            public WeakReference<Cursor> Owner;
            public IntPtr Handle;
            public Bitmap Image;
            public Point HotSpot;
        }

        //----------------------------------------------------------------------------------------
        #region Read
        /// <summary>
        /// Reads every image of a .cur (or .ico) held in the stream, with its hotspot, in file
        /// order. Images come as 32-bit ARGB bitmaps of their real size; PNG images and DIB images
        /// of 1, 4, 8, 16, 24 and 32 bits (AND mask applied) are read, others are skipped. An icon
        /// file gives the centre as hotspot. A stream that is no cursor gives two empty lists.
        /// The whole buffer is read, whatever the stream's position.
        /// </summary>
        public static void GetBitmap(MemoryStream CurStream, out List<Bitmap> Images, out List<Point> HotSpots)
        {
            Images = new List<Bitmap>();
            HotSpots = new List<Point>();
            if (CurStream == null)
            {
                return;
            }
            byte[] Data = CurStream.ToArray();
            if (Data.Length < gDirSize)
            {
                return;
            }
            int Reserved = ReadUInt16(Data, 0);
            int Type = ReadUInt16(Data, 2);
            int Count = ReadUInt16(Data, 4);
            if (Reserved != 0 || (Type != gTypeCursor && Type != gTypeIcon))
            {
                return;
            }
            for (int i = 0; i < Count; i++)
            {
                int Entry = gDirSize + i * gEntrySize;
                if (Entry + gEntrySize > Data.Length)
                {
                    break;
                }
                int HotX = ReadUInt16(Data, Entry + 4);
                int HotY = ReadUInt16(Data, Entry + 6);
                long Size = ReadUInt32(Data, Entry + 8);
                long Offset = ReadUInt32(Data, Entry + 12);
                if (Offset < 0 || Offset >= Data.Length)
                {
                    continue;
                }
                // 末尾を越える大きさは、ファイルに残っている分だけ読む
                int Length = (int)Math.Min(Size, Data.Length - Offset);
                Bitmap Image = null;
                try
                {
                    if (IsPng(Data, (int)Offset, Length))
                    {
                        Image = ReadPng(Data, (int)Offset, Length);
                    }
                    else
                    {
                        Image = ReadDib(Data, (int)Offset, Length);
                    }
                }
                catch
                {
                    Image = null;
                }
                if (Image == null)
                {
                    continue;
                }
                if (Type == gTypeIcon)
                {
                    HotX = Image.Width / 2;
                    HotY = Image.Height / 2;
                }
                Images.Add(Image);
                HotSpots.Add(new Point(HotX, HotY));
            }
        }

        private static bool IsPng(byte[] Data, int Offset, int Length)
        {
            if (Length < gPngSignature.Length)
            {
                return false;
            }
            for (int i = 0; i < gPngSignature.Length; i++)
            {
                if (Data[Offset + i] != gPngSignature[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A PNG image, copied into a 32-bit ARGB bitmap that does not keep the stream.
        /// </summary>
        private static Bitmap ReadPng(byte[] Data, int Offset, int Length)
        {
            using (MemoryStream Png = new MemoryStream(Data, Offset, Length, false))
            using (Image Source = Image.FromStream(Png))
            {
                return new Bitmap(Source);
            }
        }

        /// <summary>
        /// A DIB image: BITMAPINFOHEADER, colour table, XOR rows, AND rows (both bottom-up). A
        /// 32-bit image with any alpha uses its alpha; otherwise a set AND bit is transparent, or
        /// opaque black when the colour is not black (Windows inverts the screen there).
        /// </summary>
        private static Bitmap ReadDib(byte[] Data, int Offset, int Length)
        {
            if (Length < gInfoSize)
            {
                return null;
            }
            int HeaderSize = ReadInt32(Data, Offset);
            int Width = ReadInt32(Data, Offset + 4);
            int Height = Math.Abs(ReadInt32(Data, Offset + 8)) / 2;     // XOR と AND の合計
            int BitCount = ReadUInt16(Data, Offset + 14);
            int Compression = ReadInt32(Data, Offset + 16);
            int ColorsUsed = ReadInt32(Data, Offset + 32);
            if (HeaderSize < gInfoSize || Width <= 0 || Height <= 0 || Width > 4096 || Height > 4096)
            {
                return null;
            }
            // BI_RGB、または 16/32 bit の BI_BITFIELDS(標準のマスクとして読む)
            if (Compression != 0 && !(Compression == 3 && (BitCount == 16 || BitCount == 32)))
            {
                return null;
            }
            if (BitCount != 1 && BitCount != 4 && BitCount != 8 && BitCount != 16 && BitCount != 24 && BitCount != 32)
            {
                return null;
            }
            int Colors = 0;
            if (BitCount <= 8)
            {
                Colors = (ColorsUsed > 0 && ColorsUsed <= (1 << BitCount)) ? ColorsUsed : (1 << BitCount);
            }
            int Position = Offset + HeaderSize;
            if (Compression == 3 && HeaderSize == gInfoSize)
            {
                Position += 12;                                         // 3 つのカラーマスク
            }
            int End = Offset + Length;
            int[] Palette = new int[Colors];
            for (int i = 0; i < Colors; i++)
            {
                if (Position + 4 > End)
                {
                    return null;
                }
                Palette[i] = (int)(ReadUInt32(Data, Position) & 0x00FFFFFF);
                Position += 4;
            }
            int XorStride = ((Width * BitCount + 31) / 32) * 4;
            int AndStride = ((Width + 31) / 32) * 4;
            int XorStart = Position;
            int AndStart = XorStart + XorStride * Height;
            if (AndStart > End)
            {
                return null;
            }
            // AND マスクが無い(切れている)ファイルは全面不透明として読む
            bool HasMask = AndStart + AndStride * Height <= End;

            int[] Pixels = new int[Width * Height];
            bool HasAlpha = false;
            for (int y = 0; y < Height; y++)
            {
                int Row = XorStart + (Height - 1 - y) * XorStride;
                for (int x = 0; x < Width; x++)
                {
                    int Argb;
                    switch (BitCount)
                    {
                        case 1:
                            Argb = Palette[(Data[Row + (x >> 3)] >> (7 - (x & 7))) & 0x01];
                            break;
                        case 4:
                            Argb = Palette[(Data[Row + (x >> 1)] >> ((x & 1) == 0 ? 4 : 0)) & 0x0F];
                            break;
                        case 8:
                            Argb = Palette[Data[Row + x]];
                            break;
                        case 16:
                            {
                                int Value = ReadUInt16(Data, Row + x * 2);
                                int R = (Value >> 10) & 0x1F;
                                int G = (Value >> 5) & 0x1F;
                                int B = Value & 0x1F;
                                Argb = ((R << 3 | R >> 2) << 16) | ((G << 3 | G >> 2) << 8) | (B << 3 | B >> 2);
                            }
                            break;
                        case 24:
                            Argb = Data[Row + x * 3] | (Data[Row + x * 3 + 1] << 8) | (Data[Row + x * 3 + 2] << 16);
                            break;
                        default:
                            Argb = (int)ReadUInt32(Data, Row + x * 4);
                            if ((Argb & unchecked((int)0xFF000000)) != 0)
                            {
                                HasAlpha = true;
                            }
                            break;
                    }
                    Pixels[y * Width + x] = Argb;
                }
            }
            for (int y = 0; y < Height; y++)
            {
                int Row = AndStart + (Height - 1 - y) * AndStride;
                for (int x = 0; x < Width; x++)
                {
                    int i = y * Width + x;
                    if (BitCount == 32 && HasAlpha)
                    {
                        continue;
                    }
                    bool Transparent = HasMask && ((Data[Row + (x >> 3)] >> (7 - (x & 7))) & 0x01) != 0;
                    int Rgb = Pixels[i] & 0x00FFFFFF;
                    if (!Transparent)
                    {
                        Pixels[i] = unchecked((int)0xFF000000) | Rgb;
                    }
                    else if (Rgb != 0)
                    {
                        Pixels[i] = unchecked((int)0xFF000000);                 // 反転表示の画素
                    }
                    else
                    {
                        Pixels[i] = 0;
                    }
                }
            }
            return FromPixels(Pixels, Width, Height);
        }
        #endregion

        //----------------------------------------------------------------------------------------
        #region Make
        /// <summary>
        /// Copies a cursor image for <c>new Cursor(bmp.GetHicon())</c>, whose hotspot is the centre
        /// of the image: the result is a 32-bit ARGB bitmap twice as wide and twice as high, the
        /// image placed so that its hotspot falls on the centre, the rest transparent. An image
        /// without any transparent pixel first loses its lower-left colour (as
        /// Bitmap.MakeTransparent()). HotSpot is clamped into the image and returned as the new
        /// hotspot, the centre (Width, Height). This is why a colour cursor's captured bitmap is
        /// twice its drawn size (AppResource.ColorCursor). Null for a null or empty image, or on
        /// failure.
        /// </summary>
        public static Bitmap GetBitmap(Bitmap Image, ref Point HotSpot)
        {
            if (Image == null || Image.Width <= 0 || Image.Height <= 0)
            {
                return null;
            }
            try
            {
                int Width = Image.Width;
                int Height = Image.Height;
                int[] Source = GetPixels(Image);

                //まずはコピーして透過処理する
                bool Opaque = true;
                foreach (int Argb in Source)
                {
                    if ((uint)Argb < 0xFF000000u)
                    {
                        Opaque = false;
                        break;
                    }
                }
                if (Opaque)
                {
                    int Key = Source[(Height - 1) * Width];
                    for (int i = 0; i < Source.Length; i++)
                    {
                        if (Source[i] == Key)
                        {
                            Source[i] = 0;
                        }
                    }
                }

                // ホットスポットが中心に来るよう、2 倍の大きさに置く
                int HotX = Math.Max(0, Math.Min(Width - 1, HotSpot.X));
                int HotY = Math.Max(0, Math.Min(Height - 1, HotSpot.Y));
                int OffsetX = Width - HotX;
                int OffsetY = Height - HotY;
                int[] Target = new int[Width * 2 * Height * 2];
                for (int y = 0; y < Height; y++)
                {
                    Array.Copy(Source, y * Width, Target, (y + OffsetY) * Width * 2 + OffsetX, Width);
                }
                Bitmap Result = FromPixels(Target, Width * 2, Height * 2);
                HotSpot = new Point(Width, Height);
                return Result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Makes a cursor of the image with the hotspot (HotX, HotY) (clamped into the image), and
        /// remembers the image for CaptureCursor. The image is used as it is (its alpha is its
        /// transparency) and not kept. The caller disposes the cursor. Null for a null image or on
        /// failure.
        /// </summary>
        public static Cursor CreateCursor(Bitmap Image, int HotX, int HotY)
        {
            if (Image == null || Image.Width <= 0 || Image.Height <= 0)
            {
                return null;
            }
            try
            {
                int Width = Image.Width;
                int Height = Image.Height;
                int[] Pixels = GetPixels(Image);
                Point HotSpot = new Point(Math.Max(0, Math.Min(Width - 1, HotX)), Math.Max(0, Math.Min(Height - 1, HotY)));

                // Mono は幅が 32 の倍数でないカーソルの透過を誤るので、右を透明で埋める
                int CursorWidth = (Width + 31) / 32 * 32;
                int[] Padded = new int[CursorWidth * Height];
                for (int y = 0; y < Height; y++)
                {
                    Array.Copy(Pixels, y * Width, Padded, y * CursorWidth, Width);
                }
                byte[] File = WriteCur(new List<int[]> { Padded }, new List<Size> { new Size(CursorWidth, Height) }, new List<Point> { HotSpot });
                Cursor Result;
                using (MemoryStream CurStream = new MemoryStream(File))
                {
                    Result = new Cursor(CurStream);
                }
                Remember(Result, FromPixels(Pixels, Width, Height), HotSpot);
                return Result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Makes a cursor of the image and writes it as a .cur file (one 32-bit image with its AND
        /// mask) to FilePath (nothing is written for a null or empty path). The cursor is the part
        /// of the image from Origin to its lower right; HotSpot is in the image's coordinates
        /// (clamped into that part). A part larger than 256 pixels, the most a .cur entry holds, is
        /// scaled down to fit, hotspot with it. Null for a null image or when the file cannot be
        /// written.
        /// </summary>
        public static Cursor FromImage(Bitmap Image, Point HotSpot, Point Origin, string FilePath)
        {
            if (Image == null || Image.Width <= 0 || Image.Height <= 0)
            {
                return null;
            }
            Bitmap Part = null;
            try
            {
                int Left = Math.Max(0, Math.Min(Image.Width - 1, Origin.X));
                int Top = Math.Max(0, Math.Min(Image.Height - 1, Origin.Y));
                int Width = Image.Width - Left;
                int Height = Image.Height - Top;
                int[] Source = GetPixels(Image);
                int[] Pixels = new int[Width * Height];
                for (int y = 0; y < Height; y++)
                {
                    Array.Copy(Source, (y + Top) * Image.Width + Left, Pixels, y * Width, Width);
                }
                int HotX = HotSpot.X - Left;
                int HotY = HotSpot.Y - Top;

                // .cur の 1 画像は 256 画素まで
                if (Width > gMaxEntrySize || Height > gMaxEntrySize)
                {
                    double Scale = Math.Min((double)gMaxEntrySize / Width, (double)gMaxEntrySize / Height);
                    int NewWidth = Math.Max(1, (int)(Width * Scale));
                    int NewHeight = Math.Max(1, (int)(Height * Scale));
                    using (Bitmap Whole = FromPixels(Pixels, Width, Height))
                    using (Bitmap Scaled = new Bitmap(NewWidth, NewHeight, PixelFormat.Format32bppArgb))
                    {
                        using (Graphics g = Graphics.FromImage(Scaled))
                        {
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                            g.DrawImage(Whole, new Rectangle(0, 0, NewWidth, NewHeight));
                        }
                        Pixels = GetPixels(Scaled);
                    }
                    HotX = (int)(HotX * Scale);
                    HotY = (int)(HotY * Scale);
                    Width = NewWidth;
                    Height = NewHeight;
                }
                HotX = Math.Max(0, Math.Min(Width - 1, HotX));
                HotY = Math.Max(0, Math.Min(Height - 1, HotY));

                if (!string.IsNullOrEmpty(FilePath))
                {
                    byte[] File = WriteCur(new List<int[]> { Pixels }, new List<Size> { new Size(Width, Height) }, new List<Point> { new Point(HotX, HotY) });
                    System.IO.File.WriteAllBytes(FilePath, File);
                }
                Part = FromPixels(Pixels, Width, Height);
                return CreateCursor(Part, HotX, HotY);
            }
            catch
            {
                return null;
            }
            finally
            {
                if (Part != null)
                {
                    Part.Dispose();
                }
            }
        }

        /// <summary>
        /// The .cur file of the images (32-bit ARGB pixels, row by row from the top) with their
        /// hotspots: every image a 32-bit DIB with its AND mask (set where alpha &lt; 128).
        /// </summary>
        private static byte[] WriteCur(List<int[]> Images, List<Size> Sizes, List<Point> HotSpots)
        {
            using (MemoryStream Stream = new MemoryStream())
            using (BinaryWriter Writer = new BinaryWriter(Stream))
            {
                Writer.Write((ushort)0);
                Writer.Write((ushort)gTypeCursor);
                Writer.Write((ushort)Images.Count);
                int Offset = gDirSize + gEntrySize * Images.Count;
                for (int i = 0; i < Images.Count; i++)
                {
                    int Width = Sizes[i].Width;
                    int Height = Sizes[i].Height;
                    int Length = gInfoSize + Width * 4 * Height + ((Width + 31) / 32) * 4 * Height;
                    Writer.Write((byte)(Width >= gMaxEntrySize ? 0 : Width));
                    Writer.Write((byte)(Height >= gMaxEntrySize ? 0 : Height));
                    Writer.Write((byte)0);                                  // 色数
                    Writer.Write((byte)0);                                  // 予約
                    Writer.Write((ushort)HotSpots[i].X);
                    Writer.Write((ushort)HotSpots[i].Y);
                    Writer.Write(Length);
                    Writer.Write(Offset);
                    Offset += Length;
                }
                for (int i = 0; i < Images.Count; i++)
                {
                    int Width = Sizes[i].Width;
                    int Height = Sizes[i].Height;
                    int[] Pixels = Images[i];
                    int AndStride = ((Width + 31) / 32) * 4;
                    // BITMAPINFOHEADER
                    Writer.Write(gInfoSize);
                    Writer.Write(Width);
                    Writer.Write(Height * 2);
                    Writer.Write((ushort)1);                                // planes
                    Writer.Write((ushort)32);                               // bit count
                    Writer.Write(0);                                        // BI_RGB
                    Writer.Write(Width * 4 * Height + AndStride * Height);
                    Writer.Write(0);
                    Writer.Write(0);
                    Writer.Write(0);
                    Writer.Write(0);
                    // XOR (BGRA、下から)
                    for (int y = Height - 1; y >= 0; y--)
                    {
                        for (int x = 0; x < Width; x++)
                        {
                            int Argb = Pixels[y * Width + x];
                            Writer.Write(((uint)Argb >> 24) == 0 ? 0 : Argb);
                        }
                    }
                    // AND (1 = 透明、下から)
                    byte[] Row = new byte[AndStride];
                    for (int y = Height - 1; y >= 0; y--)
                    {
                        Array.Clear(Row, 0, AndStride);
                        for (int x = 0; x < Width; x++)
                        {
                            if (((uint)Pixels[y * Width + x] >> 24) < 128)
                            {
                                Row[x >> 3] |= (byte)(0x80 >> (x & 7));
                            }
                        }
                        Writer.Write(Row);
                    }
                }
                Writer.Flush();
                return Stream.ToArray();
            }
        }
        #endregion

        //----------------------------------------------------------------------------------------
        #region Capture
        /// <summary>
        /// The image of the current cursor (Cursor.Current) as a new 32-bit ARGB bitmap, its
        /// hotspot in (x, y). A cursor made here (CreateCursor, FromImage) gives back its image and
        /// hotspot. Otherwise, on Windows the cursor handle is read as an icon (hotspot: the cursor's
        /// HotSpot); under Mono the cursor draws itself (a cursor read from a stream or a standard
        /// one; one made with GetHicon draws nothing there) with its reported hotspot (0, 0 on X11).
        /// Never null: a cursor that gives no image gives a transparent one of the system cursor
        /// size.
        /// </summary>
        public static Bitmap CaptureCursor(ref int x, ref int y)
        {
            Cursor Current = null;
            try
            {
                Current = Cursor.Current;
            }
            catch
            {
                Current = null;
            }
            if (Current != null)
            {
                //ここで作ったカーソル
                lock (gMadeLock)
                {
                    foreach (MadeCursor Item in gMadeCursors)
                    {
                        Cursor Owner;
                        if (Item.Owner.TryGetTarget(out Owner)
                            && (ReferenceEquals(Owner, Current) || (Item.Handle != IntPtr.Zero && Item.Handle == Current.Handle)))
                        {
                            x = Item.HotSpot.X;
                            y = Item.HotSpot.Y;
                            return new Bitmap(Item.Image);
                        }
                    }
                }
                //Windows：ハンドルはアイコンとして読める
                if (!IsMono() && Current.Handle != IntPtr.Zero)
                {
                    try
                    {
                        using (Icon CursorIcon = Icon.FromHandle(Current.Handle))
                        {
                            Bitmap Result = CursorIcon.ToBitmap();
                            Point HotSpot = Current.HotSpot;
                            x = HotSpot.X;
                            y = HotSpot.Y;
                            return Result;
                        }
                    }
                    catch
                    {
                    }
                }
                //カーソル自身に描かせる
                try
                {
                    Size CursorSize = Current.Size;
                    if (CursorSize.Width <= 0 || CursorSize.Height <= 0)
                    {
                        CursorSize = GetSystemCursorSize();
                    }
                    Bitmap Result = new Bitmap(CursorSize.Width, CursorSize.Height, PixelFormat.Format32bppArgb);
                    using (Graphics g = Graphics.FromImage(Result))
                    {
                        Current.Draw(g, new Rectangle(Point.Empty, CursorSize));
                    }
                    Point HotSpot = Current.HotSpot;
                    x = HotSpot.X;
                    y = HotSpot.Y;
                    return Result;
                }
                catch
                {
                }
            }
            Size Blank = GetSystemCursorSize();
            x = 0;
            y = 0;
            return new Bitmap(Blank.Width, Blank.Height, PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Keeps the image and hotspot of a cursor made here, dropping entries whose cursor is gone.
        /// </summary>
        private static void Remember(Cursor Made, Bitmap Image, Point HotSpot)
        {
            lock (gMadeLock)
            {
                for (int i = gMadeCursors.Count - 1; i >= 0; i--)
                {
                    Cursor Owner;
                    if (!gMadeCursors[i].Owner.TryGetTarget(out Owner))
                    {
                        gMadeCursors[i].Image.Dispose();
                        gMadeCursors.RemoveAt(i);
                    }
                }
                gMadeCursors.Add(new MadeCursor
                {
                    Owner = new WeakReference<Cursor>(Made),
                    Handle = Made.Handle,
                    Image = Image,
                    HotSpot = HotSpot,
                });
            }
        }

        private static Size GetSystemCursorSize()
        {
            try
            {
                Size CursorSize = SystemInformation.CursorSize;
                if (CursorSize.Width > 0 && CursorSize.Height > 0)
                {
                    return CursorSize;
                }
            }
            catch
            {
            }
            return new Size(32, 32);
        }

        private static bool IsMono()
        {
            return Type.GetType("Mono.Runtime") != null;
        }
        #endregion

        //----------------------------------------------------------------------------------------
        #region Pixels
        /// <summary>
        /// The image's pixels as 32-bit ARGB, row by row from the top.
        /// </summary>
        private static int[] GetPixels(Bitmap Image)
        {
            int Width = Image.Width;
            int Height = Image.Height;
            int[] Pixels = new int[Width * Height];
            BitmapData Bits = Image.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < Height; y++)
                {
                    Marshal.Copy(new IntPtr(Bits.Scan0.ToInt64() + (long)Bits.Stride * y), Pixels, y * Width, Width);
                }
            }
            finally
            {
                Image.UnlockBits(Bits);
            }
            return Pixels;
        }

        /// <summary>
        /// A new 32-bit ARGB bitmap of the pixels (row by row from the top).
        /// </summary>
        private static Bitmap FromPixels(int[] Pixels, int Width, int Height)
        {
            Bitmap Image = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            BitmapData Bits = Image.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < Height; y++)
                {
                    Marshal.Copy(Pixels, y * Width, new IntPtr(Bits.Scan0.ToInt64() + (long)Bits.Stride * y), Width);
                }
            }
            finally
            {
                Image.UnlockBits(Bits);
            }
            return Image;
        }

        private static int ReadUInt16(byte[] Data, int Offset)
        {
            return Data[Offset] | (Data[Offset + 1] << 8);
        }

        private static int ReadInt32(byte[] Data, int Offset)
        {
            return Data[Offset] | (Data[Offset + 1] << 8) | (Data[Offset + 2] << 16) | (Data[Offset + 3] << 24);
        }

        private static long ReadUInt32(byte[] Data, int Offset)
        {
            return (uint)ReadInt32(Data, Offset);
        }
        #endregion
    }
}
