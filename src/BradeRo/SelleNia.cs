/*
 * Draws small preview swatches for toolstrip items, and provides containers that hold large text
 * or double data either in memory or in file-backed storage, plus a shared-memory command queue
 * between processes. Every ToolStripDraw method first passes its size through GetDrawArea, which
 * turns the full item size into an inset rectangle. MassStringLine, MassStringBuilder and
 * MassBuffer each pick their storage once, in the constructor, from an AppInfo.AppSetting buffer
 * size: zero or less keeps data in memory, larger uses a reader, writer or file store.
 * SharedCmdMemory has one reader instance that creates the mapping and polls it on a timer, and
 * writer instances that open it per call and append one command.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using static BradeRo.ShapeCapData;

namespace BradeRo
{
    //===============================================
    // Toolstripä¸ã®æç»ã«åããdll
    //===============================================


    public static class ToolStripDraw
    {
        // ä¸è²ã®æç»
        public static void DrawColor(Graphics GraphicObj, Color _Color, int Width, int Height)
        {
            // Width and Height are passed by ref, so after this call they hold the shrunk swatch
            // size and every point below uses the inset values, not the item size.
            GetDrawArea(out int Left, out int Top, ref Width,ref Height);

            Point[] tPoints = {
                new Point(Left, Top ),
                new Point(Left + Width, Top ),
                new Point(Left + Width, Top + Height),
                new Point(Left, Top + Height),
                new Point(Left, Top ) };
            // Transparent is matched by ARGB value rather than by Color equality, which would also
            // compare the color name; any color with the same ARGB value, even one built with
            // FromArgb, takes this branch and is filled white.
            if (_Color.ToArgb() == Color.Transparent.ToArgb())
            {
                GraphicObj.FillPolygon(new SolidBrush(Color.White), tPoints);
            }
            else
            {
                GraphicObj.FillPolygon(new SolidBrush(_Color), tPoints);
            }

            // Transparent swatches get a gray frame and a corner-to-corner diagonal on top of the
            // white fill; the diagonal is the only mark that separates them from a plain white
            // swatch.
            if (_Color.ToArgb() == Color.Transparent.ToArgb())
            {
                using (Pen _LinePen = new Pen(Color.Gray, 1)
                {
                    Alignment = System.Drawing.Drawing2D.PenAlignment.Center,
                    DashStyle = System.Drawing.Drawing2D.DashStyle.Solid,
                })
                {
                    // Width - 1 and Height - 1 keep the one-pixel outline on the same pixels as
                    // the fill, since DrawRectangle covers one pixel more than the given width and
                    // height.
                    GraphicObj.DrawRectangle(_LinePen, new Rectangle(Left, Top, Width - 1, Height - 1));
                    GraphicObj.DrawLine(_LinePen, new Point(Left, Top), new Point(Left + Width - 1, Top + Height - 1));
                }
            }
            // White gets the same gray frame without the diagonal, so its edge still shows; a
            // color that is neither white nor transparent is drawn as fill only.
            if (_Color.ToArgb() == Color.White.ToArgb())
            {
                using (Pen _LinePen = new Pen(Color.Gray, 1)
                {
                    Alignment = System.Drawing.Drawing2D.PenAlignment.Center,
                    DashStyle = System.Drawing.Drawing2D.DashStyle.Solid,
                })
                {
                    GraphicObj.DrawRectangle(_LinePen, new Rectangle(Left, Top, Width - 1, Height - 1));
                }
            }
        }

        // éç·ã®æç»
        public static void DrawDashStyle(Graphics GraphicObj, System.Drawing.Drawing2D.DashStyle Dash, int Width, int Height)
        {
            GetDrawArea(out int Left, out int Top, ref Width, ref Height);

            // A single horizontal segment across the vertical middle of the inset area; the
            // DblPoint values are cast back to int for DrawLine. Example: Top 1 and Height 16 put
            // the line at y = 9.
            List<DblPoint> tDblPoints = new List<DblPoint>()
            {
                new DblPoint(Left, Top + Height / 2),
                new DblPoint(Left + Width, Top + Height / 2)
            };

            // Pen width 2 keeps the dash pattern visible at swatch size; the pen is disposed by
            // the using block.
            using (Pen pen = new Pen(Color.Black, 2)
            {
                Alignment = System.Drawing.Drawing2D.PenAlignment.Center,
                DashStyle = Dash
            })
            {
                GraphicObj.DrawLine(pen, (int)tDblPoints[0].X, (int)tDblPoints[0].Y, (int)tDblPoints[1].X, (int)tDblPoints[1].Y);
            }
        }

        // ãã¼ã«ã¼ã®æç»
        public static void DrawMarkerStyle(Graphics GraphicObj,ShapeMarkerStyle Style, int Width, int Height)
        {
            GetDrawArea(out int Left, out int Top, ref Width, ref Height);

            // The marker is always 8 by 8 pixels whatever the area size, so it can reach past a
            // very small area.
            int Size = 8;

            // Center of the inset area. With Left 26 and Width 60, X = (26 + 26 + 60) / 2 = 56;
            // integer division drops any half pixel.
            int X = (Left + Left + Width) / 2;
            int Y = (Top + Top + Height) / 2;

            // Offsetting by half the size centers the 8-pixel marker on (X, Y); black and
            // transparent are passed as its two colors.
            ShapeElement_Utility.DrawMarker(GraphicObj, Style, Color.Black, Color.Transparent, X - Size / 2, Y - Size / 2, Size, Size);
        }

        // åç«¯ã®æç»
        public static void DrawCap(int PenWidth, Graphics GraphicObj, CapType CapStart, CapType CapEnd, int Width, int Height)
        {
            GetDrawArea(out int Left, out int Top, ref Width, ref Height);

            // Every pen property that affects the cap preview is overwritten here, so the preview
            // is black with a one-pixel outline whatever values ShapePen_Tip.Pen held before.
            ShapePen TmpPen = ShapePen_Tip.Pen;
            TmpPen.Width = PenWidth;
            TmpPen.Color = Color.Black;
            TmpPen.FillColor = Color.Black;
            TmpPen.OutLineColor = Color.Black;
            TmpPen.OutLineFillColor = Color.Black;
            TmpPen.OutLineWidth = 1;

            // Both caps are scaled with the same PenWidth that sets the stroke width.
            TmpPen.CapStartData.SetData(CapStart, PenWidth);
            TmpPen.CapEndData.SetData(CapEnd, PenWidth);

            // Same horizontal midline as DrawDashStyle, so cap previews line up with dash previews
            // of the same size.
            List<DblPoint> Points = new List<DblPoint>()
            {
                new DblPoint(Left, Top + Height / 2),
                new DblPoint(Left + Width, Top + Height / 2)
            };

            // Builds a line element from the pen and the two points; the element carries the cap
            // data set above.
            ShapeElement_Line.GetData(TmpPen, false, Points, out ShapeElement Element);

            // Drawing is done solely through ShapeCap.DrawCap with zero x and y offsets; no
            // DrawLine call is made in this method.
            ShapeCap.DrawCap(0, 0, Element, GraphicObj);
        }

        /// <summary>
        /// Turns a full item size into an inset area: width keeps 80 percent minus the height, the
        /// left edge skips the original height plus a tenth of the new width, and height and top
        /// become 80 percent and a tenth of that. Width 100, Height 20 gives Width 60, Left 26,
        /// Height 16, Top 1. Width and Left are computed before Height changes, so both use the
        /// original Height.
        /// </summary>
        public static void GetDrawArea(out int Left, out int Top, ref int Width, ref int Height)
        {
            Width = (Width * 8) / 10 - Height;

            Left = Width / 10 + Height;

            Height = (Height * 8) / 10;
            Top = Height / 10;

            // Only an exact zero is replaced by 2, so a tiny item still gets a drawable area; Left
            // and Top stay as computed.
            if (Width == 0)
            {
                Width = 2;
            }
            if (Height == 0)
            {
                Height = 2;
            }
        }
    }

    //===============================================
    // Massãã¼ã¿å¦çã«ãããæ±ç¨ã¯ã©ã¹
    //===============================================

    // StringLineReader
    public class MassStringLine : IDisposable
    {
        /// <summary>
        /// A constructor sets only one of the three sources: the line array when MassBufDblViewSize
        /// is zero or less, otherwise the StringReader or StreamReader. GetLine tests them in this
        /// order.
        /// </summary>
        private readonly string[]? gStringLines;
        private readonly StringReader? gStringReader;
        private readonly StreamReader? gStreamReader;
        /// <summary>
        /// gLength and gPosition share a unit that depends on the source: lines for the array,
        /// characters for the StringReader, bytes of the file for the StreamReader.
        /// </summary>
        private readonly long gLength;
        private long gPosition;
        /// <summary>
        /// Progress state for Position: gProgressCrt counts steps from 0 to 100, gProgressNext is
        /// the gPosition value that unlocks the next step, and gProgressDelta is the gPosition
        /// distance between steps.
        /// </summary>
        private long gProgressCrt;
        private long gProgressNext;
        private readonly long gProgressDelta;
        private bool gDisposed;

        /// <summary>
        /// StringLineã¯ã©ã¹ã®ã³ã³ã¹ãã©ã¯ã¿
        /// </summary>
        /// <param name="Data">å¦çå¯¾è±¡ã®æå­å</param>
        public MassStringLine(string Data)
        {
            try
            {
                if (AppInfo.AppSetting.MassBufDblViewSize <= 0)
                {
                    // CRLF comes first in the alternation, so a Windows line break gives one split
                    // rather than an empty line between CR and LF. Text ending in a line break
                    // yields an empty last element, so one line followed by a break gives two
                    // lines, the second empty.
                    this.gStringLines = Regex.Split(Data, "\r\n|\r|\n");
                    this.gLength = this.gStringLines.Length;
                    // Under 100 units the step is 0, so every Position read moves the progress
                    // forward until it reaches Length.
                    this.gProgressDelta = this.gLength / 100;
                    this.gProgressNext = this.gProgressDelta;
                }
                else
                {
                    // Large text is not split up front; lines are pulled one at a time and the
                    // character count of the whole text is the progress total.
                    this.gStringReader = new StringReader(Data);

                    this.gLength = Data.Length;
                    this.gProgressDelta = this.gLength / 100;
                    this.gProgressNext = this.gProgressDelta;
                }
            }
            catch (Exception e)
            {
                // Release disposes whatever reader was already opened. A UtilityException is
                // rethrown unchanged; any other exception is passed to UtilityError.ThrowException
                // with this constructor's error codes.
                this.Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassStringLine, ExceptSubCode.enSub00, e);
                }
            }
        }

        /// <summary>
        /// StringLineã¯ã©ã¹ã®ã³ã³ã¹ãã©ã¯ã¿
        /// </summary>
        /// <param name="FileName">å¦çå¯¾è±¡ã®ãã¡ã¤ã«å</param>
        public MassStringLine(string FileName, Encoding Encode)
        {
            try
            {
                // A null or empty name is reported through UtilityError.ThrowException; if that
                // raises a UtilityException, the catch below rethrows it as it is instead of
                // wrapping it again.
                if (FileName == null || FileName == "")
                {
                    UtilityError.ThrowException(false, MemoryError.NullData, ExceptSubCode.enSub00, null);
                }

                if (AppInfo.AppSetting.MassBufDblViewSize <= 0)
                {
                    // In line-array mode the file is decoded with the AppSetting.TextEncode code
                    // page; the Encode argument is used only by the StreamReader branch.
                    gStringLines = File.ReadAllLines(FileName, Encoding.GetEncoding(AppInfo.AppSetting.TextEncode));
                    gLength = gStringLines.Length;
                    gProgressDelta = gLength / 100;
                    gProgressNext = gProgressDelta;
                }
                else
                {
                    // The StreamReader takes over the FileStream, so disposing the reader in
                    // Release also closes the file. gLength is the file size in bytes.
                    FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                    gStreamReader = new StreamReader(fs, Encode);
                    gLength = gStreamReader.BaseStream.Length;
                    gProgressDelta = gLength / 100;
                    gProgressNext = gProgressDelta;
                }
            }
            catch (Exception e)
            {
                Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassStringLine, ExceptSubCode.enSub01, e);
                }
            }
        }

        /// <summary>
        /// éæ¾å¦ç
        /// </summary>
        protected virtual void Dispose(bool Disposing)
        {
            // Standard dispose pattern: only an explicit Dispose call releases the readers, while
            // the finalizer path skips Release because those managed objects may already be
            // finalized. gDisposed makes repeated calls harmless.
            if (!this.gDisposed)
            {
                if (Disposing)
                {
                    this.Release();
                }

                this.gDisposed = true;
            }
        }

        /// <summary>
        /// ã¢ã³ããã¼ã¸ã£ãªãã¸ã§ã¯ãéå±¤ã®å¦ç
        /// </summary>
        ~MassStringLine()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// ãªãã¸ã§ã¯ã¯ãªã¢å¦ç
        /// </summary>
        public new void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// å¦çã®éæ¾
        /// </summary>
        private void Release()
        {
            // At most one of these is non-null for an instance; the line array needs no release.
            this.gStreamReader?.Dispose();
            this.gStringReader?.Dispose();
        }

        /// <summary>
        /// ããããã¼ã¿ã®ç·é·ãåå¾
        /// </summary>
        public int Length
        {
            // The progress scale is fixed at 100 steps regardless of data size; Position reports a
            // value on this scale.
            get
            {
                return 100;
            }
        }

        /// <summary>
        /// ãã¼ã¿ã®çç¾å¨ä½ç½®ãè¿ã
        /// </summary>
        public int Position
        {
            get
            {
                // Reading Position changes state: each read advances at most one step, and only
                // once gPosition has reached the next threshold, so a caller polling after many
                // lines catches up one step per read. Example: 1000 lines give a step of 10; with
                // 25 lines read and no earlier step, reads return 1, then 2, then 3, and keep
                // returning 3 until more lines are read.
                if (this.gProgressNext <= this.gPosition && this.gProgressCrt < this.Length)
                {
                    this.gProgressCrt++;
                    this.gProgressNext += this.gProgressDelta;
                    return (int)this.gProgressCrt;
                }
                else
                {
                    // Between steps the value shown is one ahead of the counter, capped at Length,
                    // so it never reports 0.
                    return (int)Math.Min(this.gProgressCrt + 1, this.Length);
                }
            }
        }

        /// <summary>
        /// æå­åã®åå¾
        /// </summary>
        /// <returns>æå­å</returns>
        public string? GetLine()
        {
            try
            {
                string? ReadData = null;

                // GetLine returns null at the end of data in every mode: the array index reaching
                // gLength, or ReadLine returning null.
                if (this.gStringLines != null)
                {
                    if (this.gPosition < this.gLength)
                    {
                        ReadData = this.gStringLines[this.gPosition++];
                    }
                }
                else if (this.gStringReader != null)
                {
                    ReadData = this.gStringReader.ReadLine();
                    if (ReadData != null)
                    {
                        // Position grows by the characters of the returned line only; the line
                        // break characters are not counted.
                        this.gPosition += ReadData.Length;
                    }
                    else
                    {
                        this.gPosition = this.gLength - 1;
                    }

                }
                else if (this.gStreamReader != null)
                {
                    ReadData = this.gStreamReader.ReadLine();
                    // The base stream position reflects how much the StreamReader has buffered,
                    // not the lines returned, so progress moves in buffer-sized jumps.
                    gPosition = this.gStreamReader.BaseStream.Position;
                }

                return ReadData;
            }
            catch (Exception e)
            {
                // Any read failure disposes the readers before the error is reported or rethrown.
                Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassStringLineGetLine, ExceptSubCode.enSub00, e);
                    return null;    // Not Reach
                }
            }
        }
    }

    // MassStringBuilder
    public class MassStringBuilder : IDisposable
    {
        /// <summary>
        /// The constructor chooses the storage once: gData in memory, or gFileStream and
        /// gStreamWriter for a file. Add and ToString test gData first.
        /// </summary>
        private FileStream? gFileStream;
        private StreamWriter? gStreamWriter;
        private readonly StringBuilder? gData;
        /// <summary>
        /// True means Release deletes gFileName. The default constructor keeps it true for its
        /// temporary file; the named-file constructor sets it false so the caller's file remains.
        /// </summary>
        private readonly bool gTempolary = true;
        private readonly string gFileName = "";
        private readonly Encoding gEncode = Encoding.Unicode;
        public int Length;
        private bool gDisposed;

        /// <summary>
        /// StringBuilderã¯ã©ã¹ã®ã³ã³ã¹ãã©ã¯ã¿
        /// </summary>
        public MassStringBuilder()
        {
            try
            {
                // This class reads MassBufStrViewSize, a separate setting from the
                // MassBufDblViewSize that MassStringLine and MassBuffer use.
                if (AppInfo.AppSetting.MassBufStrViewSize <= 0)
                {
                    gData = new StringBuilder();
                }
                else
                {
                    gTempolary = true;
                    // FileMode.Create truncates any existing temporary file of that name, so each
                    // builder starts empty.
                    gFileName = AppInfo.AppSetting.GetTempFile(AppInfo.AppSetting.MassBufStrName);
                    gFileStream = new FileStream(gFileName, FileMode.Create, FileAccess.Write);
                    gStreamWriter = new StreamWriter(gFileStream, gEncode);
                }
            }
            catch (Exception e)
            {
                Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassStringBuilder, ExceptSubCode.enSub00, e);
                }
            }
        }
        /// <summary>
        /// Writes to a caller-named file, deleted first if it exists, that survives Release. A null
        /// or empty name returns with no storage at all: Add then returns false and ToString
        /// returns null.
        /// </summary>
        public MassStringBuilder(string FileName, Encoding Encode)
        {
            try
            {
                if (FileName == null || FileName == "")
                {
                    return;
                }

                gFileName = FileName;
                gEncode = Encode;

                if (File.Exists(gFileName))
                {
                    File.Delete(gFileName);
                }

                gTempolary = false;
                gFileStream = new FileStream(gFileName, FileMode.Create, FileAccess.Write);
                gStreamWriter = new StreamWriter(gFileStream, gEncode);
            }
            catch (Exception e)
            {
                Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassStringBuilder, ExceptSubCode.enSub00, e);
                }
            }
        }

        /// <summary>
        /// éæ¾å¦ç
        /// </summary>
        protected virtual void Dispose(bool Disposing)
        {
            if (!gDisposed)
            {
                if (Disposing)
                {
                    Release();
                }

                gDisposed = true;
            }
        }

        /// <summary>
        /// ã¢ã³ããã¼ã¸ã£ãªãã¸ã§ã¯ãéå±¤ã®å¦ç
        /// </summary>
        ~MassStringBuilder()
        {
            Dispose(false);
        }

        /// <summary>
        /// ãªãã¸ã§ã¯ã¯ãªã¢å¦ç
        /// </summary>
        public new void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// å¦çã®éæ¾
        /// </summary>
        private void Release()
        {
            // The writer is disposed before the stream so its buffered text is flushed; the file
            // is deleted only when it is temporary, so in named-file mode a failure leaves the
            // partial file on disk.
            gStreamWriter?.Dispose();
            gFileStream?.Dispose();

            if (gTempolary && File.Exists(gFileName))
            {
                File.Delete(gFileName);
            }
        }

        /// <summary>
        /// æå­åã®è¿½å å¦ç
        /// </summary>
        /// <param name="Text">è¿½å ãããæå­å</param>
        /// <returns>æ­£å¸¸ætrueãç°å¸¸æfalse</returns>
        public bool Add(string Text)
        {
            try
            {
                // Null or empty text appends nothing and returns false, the same value returned
                // when no store exists.
                if (Text == null || Text.Length == 0)
                {
                    return false;
                }

                if (gData != null)
                {
                    gData.Append(Text);
                    return true;
                }
                else if (gStreamWriter != null)
                {
                    // StreamWriter buffers the text, so the file may not hold it yet; ToString
                    // flushes by disposing the writer first.
                    gStreamWriter.Write(Text);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassStringBuilderAdd, ExceptSubCode.enSub00, e);
                    return false;   // Not Reach
                }
            }
        }

        /// <summary>
        /// MassStringBuilderã¯ã©ã¹ã®ToStringå¦ç
        /// </summary>
        /// <returns>æå­å</returns>
        public override string? ToString()
        {
            try
            {
                if (gData != null)
                {
                    return gData.ToString();
                }
                else if (gStreamWriter != null)
                {
                    // To read back buffered text, the writer and stream are closed, which flushes
                    // everything, the whole file is read, and the file is reopened in Append mode
                    // so later Add calls continue after the existing text. Each call rereads the
                    // full file.
                    gStreamWriter.Dispose();
                    gFileStream.Dispose();
                    gFileStream = new FileStream(gFileName, FileMode.Open, FileAccess.Read);

                    string? Return = null;

                    // The using block disposes the reader and with it the read-mode FileStream
                    // before gFileStream is replaced.
                    using (StreamReader reader = new StreamReader(gFileStream, gEncode))
                    {
                        Return = reader.ReadToEnd();
                    }

                    gFileStream = new FileStream(gFileName, FileMode.Append, FileAccess.Write);
                    gStreamWriter = new StreamWriter(gFileStream, gEncode);

                    return Return;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // A failure releases the builder; in temporary-file mode this deletes the file, so
                // the text gathered so far is lost.
                Release();

                if (e is UtilityException)
                {
                    throw;
                }
                else
                {
                    UtilityError.ThrowException(false, MemoryError.MassStringBuilderToString, ExceptSubCode.enSub00, e);
                    return null;   // Not Reach
                }
            }
        }
    }

    // SharedCmdMemory
    public class SharedCmdMemory : IDisposable
    {
        /// <summary>
        /// å±æã¡ã¢ãªã®ãã¼ 
        /// </summary>
        public struct Header
        {
            /// <summary>
            /// After the reader zero-fills the mapping both indices are 0, so the queue starts
            /// empty and the first command goes to slot 1, not slot 0. The queue is empty whenever
            /// WriteIndex equals ReadIndex.
            /// </summary>
            public Int16 WriteIndex;        //æ¸ãè¾¼ã¿ Index  0ï½èª­ãã§ãªãåå®¹
            public Int16 ReadIndex;         //èª­ã¿è¾¼ã¿ Index  1ï½æ¸ãã§ãªãåå®¹
            /// <summary>
            /// IndexCount is the slot count, written once by the creating reader from the
            /// constructor's Length.
            /// </summary>
            public Int16 IndexCount;        //Indexæ°
        };

        /// <summary>
        /// Byte offsets of the Header fields inside the mapping; they assume three packed Int16
        /// values in declaration order, a 6-byte header.
        /// </summary>
        public class HeaderPos
        {
            public static readonly int WriteIndexPos = 0;   // æ¸ãè¾¼ã¿ Index
            public static readonly int ReadIndexPos   = 2;  // èª­ãè¾¼ã¿ Index
            public static readonly int IndexCountPos  = 4;  // Indexæ°
        }

        /// <summary>
        /// æ¸ãè¾¼ã¿ãã¼ã¿ 
        /// </summary>
        public struct Command
        {
            public byte Cmd;    //ã³ãã³ã
            /// <summary>
            /// Write never sets Reserve, so it is always 0 in written commands.
            /// </summary>
            public byte Reserve;//ä½¿ç¨ç¦æ­¢ å¥æ°å¢çã®é½åã§ä½¿ç¨
            /// <summary>
            /// ByValArray marshals Text inline as exactly 1000 bytes, making the marshalled Command
            /// 1002 bytes; Write always allocates an array of that size.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
            public byte[] Text; //æå­å
        }

        /// <summary>
        /// ã³ãã³ã 
        /// </summary>
        public enum CmdType
        {
            /// <summary>
            /// The numeric values are what is stored in the Cmd byte, so reader and writer
            /// processes must agree on this order.
            /// </summary>
            enRemoveAll = 0,    // å¨åé¤ 
            enAddFileList,      // ãã¡ã¤ã«è¿½å 
            enClearFileList,    // ãã¡ã¤ã«éä¸ãã¯ãªã¢ 
            enShowFileList      // ãã¡ã¤ã«éä¸ãè¡¨ç¤º
        }

        /// <summary>
        /// å±æã¡ã¢ãªã®ç¨é  
        /// </summary>
        public enum MemoryType
        {
            /// <summary>
            /// enRead creates and polls the mapping; enWrite opens it inside each IsCmdEmpty or
            /// Write call, and those two return false on a reader instance.
            /// </summary>
            enRead = 0,
            enWrite
        }

        /// <summary>
        /// These events are raised from Read during a timer tick, so handlers run on the thread
        /// that owns the Windows Forms timer.
        /// </summary>
        public event EventHandler? RemoveAll;
        public event EventHandler? AddFileList;
        public event EventHandler? ClearFileList;
        public event EventHandler? ShowFileList;
        /// <summary>
        /// Raised after any failure while polling or writing, once Release has stopped the timer
        /// and closed the mapping; a reader instance does not reopen itself.
        /// </summary>
        public event EventHandler? ErrClosed;

        private readonly MemoryType gType;
        private MemoryMappedFile? gMmf;
        private MemoryMappedViewAccessor? gMmf_Accessor;
        /// <summary>
        /// A Windows Forms timer, so ticks are delivered through the message loop of the thread
        /// that created it.
        /// </summary>
        private Timer? gReadTimer = null;

        private Header gHeader;
        private Command gReadCommand;
        /// <summary>
        /// Set as soon as a command is read and cleared only by the ReadText getter; while set,
        /// every tick returns early. Handlers of any command, not only AddFileList, must read
        /// ReadText or the reader stops consuming.
        /// </summary>
        private bool gReadLock = false; // æ¸ãè¾¼ã¿ä¸­

        private readonly string gFileName = "";         // å±æã¡ã¢ãªã®ãã¡ã¤ã«å
        private readonly int gHeaderSize;               // Headerãµã¤ãº
        private readonly int gCmdBufSize;               // ã³ãã³ããããã¡ãµã¤ãº
        /// <summary>
        /// Poll interval in milliseconds; at most one command is consumed per tick, so at most ten
        /// per second.
        /// </summary>
        private readonly int gReadTimerInt = 100;	    // Readã¿ã¤ãã¼ã®æ³¢é¢æ°
        private String gReadText = "";
        /// <summary>
        /// Size of the Text field in bytes; it must equal SizeConst on Command.Text.
        /// </summary>
        private readonly int gTextSize = 1000;          // æå­åå¾1000æå­ã®ã³ãã³ã
        private bool gDisposed = false;

        public SharedCmdMemory(MemoryType Type, string FileName, int Length)
        {
            gType = Type;
            gFileName = FileName;
            // Marshal.SizeOf gives the unmanaged sizes, which are what the offsets inside the
            // mapping are based on.
            this.gHeaderSize = Marshal.SizeOf(gHeader);
            this.gCmdBufSize = Length * Marshal.SizeOf(gReadCommand);

            if (gType == MemoryType.enRead)
            {
                try
                {
                    // A reader first checks whether a mapping of this name already exists, for
                    // example one held by another running reader. If it opens, this instance does
                    // nothing more: it keeps no mapping, starts no timer and never raises events.
                    MemoryMappedFile tMmfCheck = MemoryMappedFile.OpenExisting(gFileName);
                    tMmfCheck.CreateViewAccessor().Dispose();

                    tMmfCheck.Dispose();
                }
                catch
                {
                    try
                    {
                        // Only when opening failed does the reader create the mapping, zero every
                        // byte so both indices start at 0, and store the slot count.
                        int Capacity = this.gHeaderSize + (this.gCmdBufSize * Length);
                        this.gMmf = IsWindows ? MemoryMappedFile.CreateNew(this.gFileName, Capacity)
                            : MemoryMappedFile.CreateFromFile(ShmFilePath, FileMode.OpenOrCreate, this.gFileName, Capacity);
                        this.gMmf_Accessor = gMmf.CreateViewAccessor();
                        for (int loop = 0; loop < Capacity; ++loop)
                        {
                            // Clearing byte by byte also resets a reused backing file, whose old
                            // indices and commands would otherwise remain.
                            gMmf_Accessor.Write(loop, (byte)0);
                        }
                        // The count is stored as two bytes in BitConverter's native byte order,
                        // matching the accessor's Int16 reads on the same machine.
                        byte[] WR = BitConverter.GetBytes((Int16)Length);
                        gMmf_Accessor.WriteArray(HeaderPos.IndexCountPos, WR, 0, 2);

                        // Only the reader that created the mapping polls it.
                        this.ReadTimerStart();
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
                            UtilityError.ThrowException(false, MemoryError.SharedCmdMemory, ExceptSubCode.enSub00, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// éæ¾å¦ç
        /// </summary>
	    protected virtual void Dispose(bool Disposing)
        {
            if (!this.gDisposed)
            {
                if (Disposing)
                {
                    this.Release();
                }

                this.gDisposed = true;
            }
        }

        /// <summary>
        /// ã¢ã³ããã¼ã¸ã£ãªãã¸ã§ã¯ãéå±¤ã®å¦ç
        /// </summary>
        ~SharedCmdMemory()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// ãªãã¸ã§ã¯ã¯ãªã¢å¦ç
        /// </summary>
        public new void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// éæ¾å¦ç
        /// </summary>
        private void Release()
        {
            // The timer is stopped first so no tick runs against a disposed accessor. Owner is
            // captured before ReleaseMmf clears gMmf; only a reader that created the mapping
            // deletes the backing file, and only off Windows.
            ReadTimerStop();
            bool Owner = gMmf != null && gType == MemoryType.enRead;
            ReleaseMmf();
            if (Owner && !IsWindows) { File.Delete(ShmFilePath); }
        }

        // Windows 以外 (Mono) では名前付き共有メモリが他のプロセスから見えないため、
        // 共有メモリの名前のファイル (/dev/shm) で裏打ちする (強制終了したプロセスが残したファイルはそのまま使う)
        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;
        private string ShmFilePath => Path.Combine("/dev/shm", gFileName);

        /// <summary>
        /// MMFã®éæ¾å¦ç
        /// </summary>
        private void ReleaseMmf()
        {
            // The view is disposed before the mapping it belongs to; nulling both lets OnReadTimer
            // and Read see the closed state through their null checks.
            gMmf_Accessor?.Dispose();
            gMmf?.Dispose();

            gMmf = null;
            gMmf_Accessor = null;
        }

        public Command ReadCommand
        {
            get
            {
                // Returns the command most recently read, including its raw Text bytes; unlike
                // ReadText it does not clear gReadLock.
                return gReadCommand;
            }
        }

        public string ReadText
        {
            get
            {
                // Reading this property re-enables polling as a side effect. The text is only
                // updated by an AddFileList command, so for other commands it still holds the
                // previous text.
                gReadLock = false;
                return gReadText;
            }
        }

        #region ReadCommand è¦ç´ å¾åå¦ç

        private void ReadTimerStart()
        {
            // Creates at most one timer; ReadTimerStop disposes it and sets the field back to
            // null.
            if (gReadTimer == null)
            {
                gReadTimer = new Timer();
                gReadTimer.Tick += new EventHandler(OnReadTimer);
                gReadTimer.Interval = gReadTimerInt;
                gReadTimer.Start();
            }
        }

        private void ReadTimerStop()
        {
            gReadTimer?.Stop();
            gReadTimer?.Dispose();
            gReadTimer = null;
        }

        /// <summary>
        /// Each tick reads the three header values; when the indices differ, the slot after
        /// ReadIndex, wrapping at IndexCount, holds the oldest unread command and is passed to
        /// Read.
        /// </summary>
        protected virtual void OnReadTimer(object? sender,EventArgs e)
        {
            try
            {
                if (gType == MemoryType.enWrite)
                {
                    return;
                }
                else if (gReadLock)
                {
                    return;
                }
                else if (gMmf_Accessor == null || !gMmf_Accessor.CanRead)
                {
                    return;
                }
    
                // æ¸ãè¾¼ã¿IndexåèªãcurrentCount
                gMmf_Accessor.Read(HeaderPos.WriteIndexPos, out Int16 WriteIndex);

                // èª­ãã§ãªãIndexã¨external_sizeIndexãåç§
                gMmf_Accessor.Read(HeaderPos.ReadIndexPos, out Int16 ReadIndex);
                gMmf_Accessor.Read(HeaderPos.IndexCountPos, out Int16 IndexCount);
                if (WriteIndex != ReadIndex)
                {
                    // Example: with IndexCount 4 and ReadIndex 3 the next slot is 0.
                    IncIndex(ref ReadIndex,IndexCount);

                    //æ¸ãè¾¼ã¿Indexæ´æ°
                    Read(ReadIndex);
                }
            }
            catch
            {
                // Any exception closes the channel and raises ErrClosed; with the timer stopped no
                // further ticks arrive.
                Release();
                ErrClosed?.Invoke(this, new EventArgs());
            }
        }

        private bool Read(Int16 ReadIndex)
        {
            try
            {
                if (gType == MemoryType.enWrite)
                {
                    return false;
                }
                if (gReadLock)
                {
                    return false;
                }
                if (gMmf_Accessor == null || !gMmf_Accessor.CanRead)
                {
                    return false;
                }

                // The whole slot is copied out of the mapping and the first Command in it is
                // unmarshalled; fixed pins the array so the pointer stays valid during
                // PtrToStructure, which needs unsafe code enabled.
                byte[] buf = new byte[gCmdBufSize];

                gMmf_Accessor.ReadArray(this.gHeaderSize + (this.gCmdBufSize * ReadIndex), buf, 0, this.gCmdBufSize);
                unsafe
                {
                    fixed (byte* pSrc = buf)
                    {
                        IntPtr ptr = (IntPtr)pSrc;
                        gReadCommand = (Command)Marshal.PtrToStructure(ptr, typeof(Command));
                    }
                }

                // èª­ãè¾¼ã¿Indexæ´æ°
                gMmf_Accessor.Write(HeaderPos.ReadIndexPos, ReadIndex);
                // The slot is marked consumed in the header and the lock set before any event
                // fires, so a handler that throws leaves the command consumed; the exception
                // reaches the catch below and closes the channel.
                gReadLock = true;

                switch (gReadCommand.Cmd)
                {
                    case (byte)CmdType.enRemoveAll:
                        RemoveAll?.Invoke(this, new EventArgs());
                        break;
                    case (byte)CmdType.enAddFileList:
                        // æå­åã®NULLæå­ä»¥éãå¤æ­
                        int TmpCnt = Array.IndexOf(gReadCommand.Text, (byte)0);
                        // The text is decoded as UTF-8 up to the first zero byte; Write always
                        // zeroes the last of the 1000 bytes, so text it wrote has one.
                        gReadText = Encoding.UTF8.GetString(gReadCommand.Text, 0, TmpCnt);
                        AddFileList?.Invoke(this, new EventArgs());
                        break;
                    case (byte)CmdType.enClearFileList:
                        ClearFileList?.Invoke(this, new EventArgs());
                        break;
                    case (byte)CmdType.enShowFileList:
                        ShowFileList?.Invoke(this, new EventArgs());
                        break;
                    // Unknown command bytes are consumed and still set gReadLock, which only a
                    // ReadText read clears.
                    default:
                        break;
                }
                return true;
            }
            catch
            {
                this.Release();
                ErrClosed?.Invoke(this, new EventArgs());
                return false;
            }
        }
        #endregion

        #region WriteCommand è¦ç´ æ¸ãè¾¼ã¿å¦ç

        /// <summary>
        /// Opens the mapping a reader created and returns false when none exists yet. Off Windows,
        /// capacity 0 maps the backing file at its current size. Callers release it again with
        /// ReleaseMmf, since the mapping is not kept between calls.
        /// </summary>
        private Boolean OpenWriteMmf()
        {
            try
            {
                if (gType == MemoryType.enRead)
                {
                    return false;
                }

                gMmf = IsWindows ? MemoryMappedFile.OpenExisting(gFileName)
                    : MemoryMappedFile.CreateFromFile(ShmFilePath, FileMode.Open, null, 0);
                gMmf_Accessor = gMmf.CreateViewAccessor();
                return true;
            }
            catch
            {
                gMmf = null;
                gMmf_Accessor = null;
                return false;
            }
        }

        /// <summary>
        /// True when the reader has consumed every written command. False is also returned for a
        /// reader instance or when no mapping exists, so false alone does not mean commands are
        /// pending.
        /// </summary>
        public Boolean IsCmdEmpty()
        {
            try
            {
                if (gType == MemoryType.enRead)
                {
                    return false;
                }

                if (!OpenWriteMmf())
                {
                    return false;
                }

                // æ¸ãè¾¼ã¿Indexãè¦ããå¤å®
                gMmf_Accessor.Read(HeaderPos.WriteIndexPos, out Int16 WriteIndex);
                gMmf_Accessor.Read(HeaderPos.ReadIndexPos, out Int16 ReadIndex);
                gMmf_Accessor.Read(HeaderPos.IndexCountPos, out Int16 IndexCount);

                ReleaseMmf();

                return (WriteIndex == ReadIndex);
            }
            catch
            {
                Release();
                ErrClosed?.Invoke(this, new EventArgs());
                return false;
            }
        }

        /// <summary>
        /// Returns false without writing when the queue is full, that is when the advanced
        /// WriteIndex would land on ReadIndex, so one slot always stays unused. With IndexCount 4,
        /// WriteIndex 2 and ReadIndex 3, the next write is refused until the reader moves on.
        /// </summary>
        public Boolean Write(CmdType Cmd, String Text)
        {
            try
            {
                if (gType == MemoryType.enRead)
                {
                    return false;
                }

                if (!OpenWriteMmf())
                {
                    return false;
                }

                // æ¸ãè¾¼ã¿Indexãè¦ããå¤å®
                gMmf_Accessor.Read(HeaderPos.WriteIndexPos, out Int16 WriteIndex);
                gMmf_Accessor.Read(HeaderPos.ReadIndexPos, out Int16 ReadIndex);
                gMmf_Accessor.Read(HeaderPos.IndexCountPos, out Int16 IndexCount);

                IncIndex(ref WriteIndex,IndexCount);

                if (WriteIndex == ReadIndex)
                {
                    ReleaseMmf();
                    return false;
                }

                // UTF-8 bytes beyond 999 are dropped because the last byte is forced to 0 below,
                // and a multi-byte character crossing that limit is cut. Bytes after the text are
                // zero, which Read uses as the terminator.
                byte[] Tmp = Encoding.UTF8.GetBytes(Text);

                Command CommandData = new Command
                {
                    Cmd = (byte)Cmd
                };

                CommandData.Text = new byte[this.gTextSize];
                for (int loop = 0; loop < this.gTextSize; ++loop)
                {
                    if (loop < Tmp.Length)
                    {
                        CommandData.Text[loop] = Tmp[loop];
                    }
                    else
                    {
                        CommandData.Text[loop] = 0;
                    }
                }

                // æå­åãå¤ãå ´åãNULLæå­ãè¨­å®
                CommandData.Text[this.gTextSize - 1] = 0;

                // The struct is marshalled into unmanaged memory and copied back as a byte array
                // of the slot size so WriteArray can store it.
                byte[] buf = new byte[gCmdBufSize];

                IntPtr ptr = Marshal.AllocHGlobal(gCmdBufSize);
                Marshal.StructureToPtr(CommandData, ptr, false);
                Marshal.Copy(ptr, buf, 0, gCmdBufSize);
                Marshal.FreeHGlobal(ptr);

                // The slot is written before WriteIndex is published, so the reader, which acts
                // when it sees WriteIndex change, never reads a slot that is still being filled.
                gMmf_Accessor.WriteArray(this.gHeaderSize + (this.gCmdBufSize * WriteIndex), buf, 0, this.gCmdBufSize);
                gMmf_Accessor.Write(HeaderPos.WriteIndexPos, WriteIndex);

                // The writer keeps nothing open between calls.
                ReleaseMmf();
                return true;
            }
            catch
            {
                this.Release();
                ErrClosed?.Invoke(this, new EventArgs());
                return false;
            }
        }

        /// <summary>
        /// Writes a binary record to DstStream and does not touch the shared memory. Layout: title
        /// count as one byte, one byte per Type entry, one per DataType entry, TitleLength as
        /// Int16, data count as Int32, each main title then each subtitle through
        /// Utility.StringToByte, all X values, then each Y series, numbers in BitConverter byte
        /// order.
        /// </summary>
        public Boolean WriteBinaryFile(List<GraphType> Type, List<DataType> DataType, Int16 TitleLength, List<String> MainTitle, List<String> SubTitle,
            double[] SrcDataX, List<double[]> SrcDataY, FileStream DstStream)
        {
            // Nothing is written unless the title, subtitle, data type and Y series counts all
            // match and X is non-empty; the Type count is not compared, so it alone decides how
            // many type bytes follow.
            if (MainTitle == null || MainTitle.Count == 0 || SubTitle == null || SubTitle.Count == 0 || SrcDataX == null ||
                SrcDataX.Length == 0 || SrcDataY == null || SrcDataY.Count == 0 ||
                MainTitle.Count != DataType.Count || MainTitle.Count != SubTitle.Count || MainTitle.Count != SrcDataY.Count ||
                DstStream == null)
            {
                return false;
            }

            Int32 DataCnt = SrcDataX.Length;

            // Every Y series must have exactly as many values as X, so the single data count
            // written below fits all series.
            foreach (double[] TmpDblData in SrcDataY)
            {
                if (TmpDblData == null || TmpDblData.Length != DataCnt)
                {
                    return false;
                }
            }

            // ã¿ã¤ãã«æ°
            byte[] NumData = { (byte)MainTitle.Count };
            // The (byte) cast keeps only the low 8 bits, so the stored count is exact only up to
            // 255 titles.
            DstStream.Write(NumData, 0, NumData.Length);

            // ãµã¤ã³ãã¿ã¤ã
            for (int loop = 0;loop < Type.Count;++loop)
            {
                // Each enum value is written as one byte, which holds values 0 to 255.
                NumData[0] = (byte)Type[loop];
                DstStream.Write(NumData, 0, NumData.Length);
            }
            
            // ãã¼ã¿ã¿ã¤ã
            for (int loop = 0; loop < DataType.Count; ++loop)
            {
                NumData[0] = (byte)DataType[loop];
                DstStream.Write(NumData, 0, NumData.Length);
            }

            // ã¿ã¤ãã«æå­ãµã¤ãº
            byte[] TitleLen = BitConverter.GetBytes(TitleLength);
            DstStream.Write(TitleLen, 0, TitleLen.Length);

            // ãã¼ã¿æ°
            byte[] NumTmp = BitConverter.GetBytes(DataCnt);
            DstStream.Write(NumTmp, 0, NumTmp.Length);

            // ã¡ã¤ã³ã¿ã¤ãã«
            for (int loop = 0; loop < MainTitle.Count; ++loop)
            {
                // Each title is converted with the same TitleLength; the number of bytes written
                // is whatever StringToByte returns.
                Utility.StringToByte(MainTitle[loop], TitleLength ,out byte[]? TempData);
                DstStream.Write(TempData, 0, TempData.Length);
            }

            // ãµããã¤ãã«
            for (int loop = 0; loop < SubTitle.Count; ++loop)
            {
                Utility.StringToByte(SubTitle[loop], TitleLength, out byte[]? TempData);
                DstStream.Write(TempData, 0, TempData.Length);
            }

            // ãã¼ã¿X
            for (int loop = 0; loop < SrcDataX.Length; ++loop)
            {
                byte[] TempData = BitConverter.GetBytes(SrcDataX[loop]);
                DstStream.Write(TempData, 0, TempData.Length);
            }

            // ãã¼ã¿Y
            for (int loop0 = 0; loop0 < SrcDataY.Count; ++loop0)
            {
                for (int loop1 = 0; loop1 < SrcDataY[loop0].Length; ++loop1)
                {
                    double TmpDbl = SrcDataY[loop0][loop1];
                    // A Y value equal to double.MaxValue is written as 0; X values are written
                    // unchanged.
                    if(TmpDbl == double.MaxValue)
                    {
                        TmpDbl = 0;
                    }
                    byte[] TempData = BitConverter.GetBytes(TmpDbl);
                    DstStream.Write(TempData, 0, TempData.Length);
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Advances a ring index and wraps to 0 at IndexMax, so indices run from 0 to IndexMax - 1.
        /// Example: IndexMax 4 turns 3 into 0.
        /// </summary>
        private void IncIndex(ref Int16 Index, Int16 IndexMax)
        {
            Index++;
            if (Index >= IndexMax)
            {
                Index = 0;
            }
        }
    }

    // ã¸ã§ã¦ã­ã¼MassBuffer
    public class MassBuffers : IDisposable
    {
        /// <summary>
        /// Each entry is one series; entries added through Add or the constructor are disposed by
        /// Dispose.
        /// </summary>
        private readonly List<MassBuffer> gBuffer = new List<MassBuffer>();

        public MassBuffers()
        {

        }

        /// <summary>
        /// Creates Count empty buffers, each choosing list or file storage from the current
        /// setting; a Count of 0 or less creates none.
        /// </summary>
        public MassBuffers(int Count)
        {
            MassBuffer? tBuffer = null;

            try
            {
                for (int loop = 0; loop < Count; ++loop)
                {
                    tBuffer = new MassBuffer();
                    gBuffer.Add(tBuffer);
                }
            }
            catch
            {
                tBuffer?.Dispose();

                throw;
            }
        }

        /// <summary>
        /// ãªãã¸ã§ã¯ã¯ãªã¢å¦ç
        /// </summary>
        public new void Dispose()
        {
            // Disposes each contained buffer but leaves it in the list, so the indexer still
            // returns it afterwards.
            foreach(MassBuffer tBuffer in gBuffer)
            {
                tBuffer?.Dispose();
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ããããã¼ã¿ã®è¦ç´ åå¾
        /// </summary>
        public MassBuffer? this[int i]
        {
            // An out-of-range get returns null and an out-of-range set is ignored, so the indexer
            // cannot grow the collection.
            get
            {
                if (0 <= i && i < gBuffer.Count)
                {
                    return gBuffer[i];
                }
                return null;
            }
            set
            {
                if (0 <= i && i < gBuffer.Count)
                {
                    gBuffer[i] = value;
                }
            }
        }

        /// <summary>
        /// ããããã¼ã¿ã®æ°ãåå¾
        /// </summary>
        public int Count
        {
            get
            {
                return gBuffer.Count;
            }
        }

        /// <summary>
        /// è¦ç´ ã®è¿½å 
        /// </summary>
        /// <param name="Data">è¿½å ãããã¼ã¿</param>
        public bool Add(double[] Data)
        {
            if (Data == null || Data.Length == 0)
            {
                return false;
            }

            // The new buffer is kept even when AddRange fails; the return value only reports that
            // AddRange result.
            MassBuffer tMassBuffer = new MassBuffer();
            bool ReturnVal = tMassBuffer.AddRange(Data);
            gBuffer.Add(tMassBuffer);

            return ReturnVal;
        }
        /// <summary>
        /// Null or zero-length buffers are rejected; an accepted buffer is stored by reference and
        /// disposed later by Dispose.
        /// </summary>
        public bool Add(MassBuffer Data)
        {
            if (Data == null || Data.Length == 0)
            {
                return false;
            }

            gBuffer.Add(Data);
            return true;
        }

        /// <summary>
        /// é åã®åå¾
        /// </summary>
        public bool GetArray(int BufferIndex, out double[]? Data)
        {
            // Rejects an empty collection or an index outside it before delegating to the chosen
            // buffer.
            if (gBuffer == null || gBuffer.Count == 0 || BufferIndex < 0 || BufferIndex >= gBuffer.Count)
            {
                Data = null;
                return false;
            }

            return gBuffer[BufferIndex].GetArray(out Data);
        }

        /// <summary>
        /// å¤å¤ãã¼ã¿ã®ç´ æ´åå¦ç
        /// </summary>
        /// <param name="Data">ç´ æ´åãããã¼ã¿</param>
        /// <returns>æ­£å¸¸æã¯trueãç°å¸¸æã¯false</returns>
        public bool GetArray(out double[,]? Data)
        {
            if (gBuffer == null || gBuffer.Count == 0)
            {
                Data = null;
                return false;
            }

            // All buffers must match the first one's length, since the result is a rectangular
            // rows-by-columns array. Example: three buffers of 4 values give a 3 by 4 array; if
            // the second held 5 values, Data would be null and the result false.
            int Columns = gBuffer[0].Length;
            for (int Rows = 1; Rows < gBuffer.Count; ++Rows)
            {
                if (gBuffer[Rows].Length != Columns)
                {
                    Data = null;
                    return false;
                }
            }

            Data = new double[gBuffer.Count, Columns];
            for (int Rows = 0; Rows < gBuffer.Count; ++Rows)
            {
                for (int Columns2 = 0; Columns2 < gBuffer[Rows].Length; ++Columns2)
                {
                    // Any element that cannot be read discards the partial array.
                    if (!gBuffer[Rows].Get(Columns2, out double Dbl))
                    {
                        Data = null;
                        return false;
                    }

                    Data[Rows, Columns2] = Dbl;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Holds a sequence of doubles and forwards each call to one backing store, MassBufferList or
    /// MassBufferFile, picked in the constructor.
    /// </summary>
    public class MassBuffer : IDisposable
    {
        private readonly MassBufferList? gBufferList;
        private readonly MassBufferFile? gBufferFile;
        private bool gDisposed;

        /// <summary>
        /// ã³ã³ã¹ãã©ã¯ã¿
        /// </summary>
        public MassBuffer()
        {
            // Uses the same MassBufDblViewSize setting as MassStringLine; changing the setting
            // later does not affect existing buffers.
            if (AppInfo.AppSetting.MassBufDblViewSize <= 0)
            {
                this.gBufferList = new MassBufferList();
            }
            else
            {
                this.gBufferFile = new MassBufferFile();
            }
        }

        /// <summary>
        /// Size is handed unchanged to whichever backing store is chosen.
        /// </summary>
        public MassBuffer(int Size)
        {
            if (AppInfo.AppSetting.MassBufDblViewSize <= 0)
            {
                this.gBufferList = new MassBufferList(Size);
            }
            else
            {
                this.gBufferFile = new MassBufferFile(Size);
            }
        }

        /// <summary>
        /// éæ¾å¦ç
        /// </summary>
        protected virtual void Dispose(bool Disposing)
        {
            if (!this.gDisposed)
            {
                if (Disposing)
                {
                    // Only one of the two is non-null; the finalizer path does not dispose them.
                    this.gBufferList?.Dispose();
                    this.gBufferFile?.Dispose();
                }

                this.gDisposed = true;
            }
        }

        /// <summary>
        /// ã¢ã³ããã¼ã¸ã£ãªãã¸ã§ã¯ãéå±¤ã®å¦ç
        /// </summary>
        ~MassBuffer()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// ãªãã¸ã§ã¯ã¯ãªã¢å¦ç
        /// </summary>
        public new void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// è¦ç´ æ°ã®åå¾
        /// </summary>
        public int Length
        {
            get
            {
                if (gBufferList != null)
                {
                    return gBufferList.Length;
                }
                else if (gBufferFile != null)
                {
                    return gBufferFile.Length;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// è¦ç´ ãåå¾
        /// </summary>
        public double this[int i]
        {
            // The success flag from Get is discarded, so a failed read returns whatever Data the
            // backing store set; Get exposes the flag.
            get
            {
                Get(i, out double Return);
                return Return;
            }
            set
            {
                // The setter likewise discards the result of Set.
                Set(i, value);
            }
        }

        /// <summary>
        /// ææå¾ã®è¦ç´ ãåå¾ãã
        /// </summary>
        /// <returns>ææå¾ã®è¦ç´ </returns>
        public double Last()
        {
            // Delegates to the backing store; 0 is returned only when none exists.
            if (gBufferList != null)
            {
                return gBufferList.Last();
            }
            else if (gBufferFile != null)
            {
                return gBufferFile.Last();
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// è¦ç´ ã®è¿½å 
        /// </summary>
        /// <param name="Data">è¿½å ãããè¦ç´ </param>
        /// <returns>æ­£å¸¸æã¯trueãç°å¸¸æã¯false</returns>
        public Boolean Add(double Data)
        {
            if (gBufferList != null)
            {
                return gBufferList.Add(Data);
            }
            else
            {
                // False when the file store is missing, otherwise the store's own result.
                return gBufferFile != null && gBufferFile.Add(Data);
            }
        }

        /// <summary>
        /// è¦ç´ ã®è¿½å 
        /// </summary>
        /// <param name="Data">è¿½å ãããè¦ç´ </param>
        /// <returns>æ­£å¸¸æã¯trueãç°å¸¸æã¯false</returns>
        public Boolean AddRange(double[] Data)
        {
            if (gBufferList != null)
            {
                return gBufferList.AddRange(Data);
            }
            else
            {
                return gBufferFile != null && gBufferFile.AddRange(Data);
            }
        }

        /// <summary>
        /// æå®ãã¤ã³ããã¯ã¹ã®è¦ç´ åå¾
        /// </summary>
        /// <param name="Index">æå®ãã¤ã³ããã¯ã¹</param>
        /// <param name="Data">åå¾ããè¦ç´ </param>
        /// <returns>æ­£å¸¸æã¯trueãç°å¸¸æã¯false</returns>
        public bool Get(int Index, out double Data)
        {
            if (gBufferList != null)
            {
                return gBufferList.Get(Index, out Data);
            }
            else if (gBufferFile != null)
            {
                return gBufferFile.Get(Index, out Data);
            }
            else
            {
                Data = 0;
                return false;
            }
        }

        /// <summary>
        /// æå®ãã¤ã³ããã¯ã¹ã®è¦ç´ è¨­å®
        /// </summary>
        /// <param name="Index">æå®ãã¤ã³ããã¯ã¹</param>
        /// <param name="Data">åå¾ããè¦ç´ </param>
        /// <returns>æ­£å¸¸æã¯trueãç°å¸¸æã¯false</returns>
        private Boolean Set(int Index, double Data)
        {
            // Set is private and reached only through the indexer setter.
            if (gBufferList != null)
            {
                return gBufferList.Set(Index, Data);
            }
            else
            {
                return gBufferFile != null && gBufferFile.Set(Index, Data);
            }
        }

        /// <summary>
        /// ã¡ã¢ãªã¼å¨ä½ã®é åãåå¾ãã
        /// </summary>
        /// <param name="Data">é åãã³ãã¼ãããããã¼ã¿</param>
        /// <returns>æ­£å¸¸æã¯trueãç°å¸¸æã¯false</returns>
        public bool GetArray(out double[] Data)
        {
            // Whether Data is a copy or shared with the store is decided by the backing store's
            // GetArray.
            if (gBufferList != null)
            {
                return gBufferList.GetArray(out Data);
            }
            else if (gBufferFile != null)
            {
                return gBufferFile.GetArray(out Data);
            }
            else
            {
                Data = null;
                return false;
            }
        }
    }
}
