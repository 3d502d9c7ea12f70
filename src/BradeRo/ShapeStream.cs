/*
 * Saves and loads drawn shapes for the editor, exports them as bitmap, PNG, icon or cursor files,
 * and loads the fixed parts library from a text file and a binary file. Sheet data travels as a
 * ShapeObjectsStream: GetObjectsStream and GetTipsStream flatten each ShapeObject into
 * ShapeTipStream records tagged with Id and Index, and the private GetObjects groups them back by
 * Id and orders them by Index. Images are painted by DrawBitmap, which every image and cursor
 * writer shares. Fixed parts are parsed by a keyword state machine in ReadText, merged with the
 * binary file, and the merged list is written back to that binary file. Every file method reports
 * through Response, and each method closes its stream or bitmap in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace BradeRo
{
    public static class ShapeStream
    {
        /// <summary>
        /// Results shared by all file methods: enStreamOk on success, enStreamErrEvent when an
        /// exception is caught, enStreamErrExist when the path is empty or the file to read is
        /// missing, and enStreamErr when a helper returns false or null.
        /// </summary>
        public enum Response
        {
            enStreamOk = 0, //正常終了
            enStreamErrEvent, //処理エラー
            enStreamErrExist,   //ファイルが存在しない
            enStreamErr, //処理エラー
        }
        /// <summary>
        /// Parser states for ReadText; each one names the value that the next non-keyword word on
        /// the line will fill.
        /// </summary>
        private enum FileState
        {
            enNon = 0,
            enGroupName,
            enTipName,
            enTextType,
            enPenWidth,
            enPenColor,
            enPenStyle,
            enFillColor,
            enType,
            enData,
        }
        #region Read/Write

        /// <summary>
        /// ストリームファイルの読み込み
        /// </summary>
        /// <param name="_ShapeObjects"></param>
        /// <param name="_Connect"></param>
        /// <returns></returns>
        public static Response Read(out List<ShapeObject> _ShapeObjects, out List<ShapeConnectInfo> _Connect)
        {
            //ファイル名(パスを含む)
            string FilePath = Directory.GetCurrentDirectory() + "\\" + "Stream.bin";
            // The sheet file always sits in the working directory under the fixed name Stream.bin,
            // so it is the same file that Wrtie writes for enShapeStream.
            return ReadShapeStream(FilePath, out _ShapeObjects, out _Connect);
        }
        /// <summary>
        /// ファイルに書き込む
        /// </summary>
        /// <param name="FileType"></param>
        /// <param name="_ShapeObjects"></param>
        /// <param name="_Connect"></param>
        /// <param name="CanvasWidth"></param>
        /// <param name="CanvasHeight"></param>
        /// <returns></returns>

        public static Response Wrtie(ShapeFileType FileType, List<ShapeObject> _ShapeObjects, List<ShapeConnectInfo> _Connect, int CanvasWidth, int CanvasHeight)
        {
            //ファイル名(パスを含む)
            string FilePath = Directory.GetCurrentDirectory() + "\\" + "Stream";
            // The file name is fixed and each file type only adds its extension, so every format
            // overwrites its own single file in the working directory; any other ShapeFileType
            // value returns enStreamErr and writes nothing.
            switch (FileType)
            {
                case ShapeFileType.enShapeStream:
                    return WriteShapeStream(FilePath + ".bin", _ShapeObjects, _Connect);
                case ShapeFileType.enBitmap:
                    return WriteImage(FilePath + ".bmp", ImageFormat.Bmp, _ShapeObjects, CanvasWidth, CanvasHeight);
                case ShapeFileType.enPng:
                    return WriteImage(FilePath + ".png", ImageFormat.Png, _ShapeObjects, CanvasWidth, CanvasHeight);
                case ShapeFileType.enIcon:
                    return WriteImage(FilePath + ".ico", ImageFormat.Icon, _ShapeObjects, CanvasWidth, CanvasHeight);
                case ShapeFileType.enCursor:
                    return WriteCursor(FilePath + ".cur", _ShapeObjects);
                default:
                    return Response.enStreamErr;
            }
        }
        /// <summary>
        /// 図形情報のファイルからの読み込み
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="_ShapeObjects"></param>
        /// <param name="_Connect"></param>
        /// <returns></returns>
        private static Response ReadShapeStream(string FilePath, out List<ShapeObject> _ShapeObjects, out List<ShapeConnectInfo> _Connect)
        {
            // Declared outside the try block so that finally can close it on every return path,
            // including the early returns inside try.
            FileStream fs = null;
            try
            {
                // A missing file gives enStreamErrExist with both out lists null, which lets
                // callers tell a missing file apart from one that cannot be read.
                if (FilePath == ""
                    || !File.Exists(FilePath)
                    )
                {
                    _ShapeObjects = null;
                    _Connect = null;
                    return Response.enStreamErrExist;
                }
                //ファイルを開く
                fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
                // The root object of the file must be a ShapeObjectsStream; any other type makes
                // the cast throw, and the catch turns that into enStreamErrEvent.
                BinaryFormatter bf = new BinaryFormatter();
                //戻り値は指定したクラスにキャストします
                ShapeObjectsStream ReadData = (ShapeObjectsStream)bf.Deserialize(fs);
                // The private GetObjects regroups the flat tip records into ShapeObjects and sets
                // both out lists to null when the stream holds no tips.
                if (!GetObjects(ReadData, out _ShapeObjects, out _Connect))
                {
                    return Response.enStreamErr;
                }
                return Response.enStreamOk;
            }
            catch
            {
                // Any exception, whether from opening, deserializing or rebuilding, ends up here,
                // so the caller never receives partly filled lists.
                _ShapeObjects = null;
                _Connect = null;
                return Response.enStreamErrEvent;
            }
            finally
            {
                // fs stays null when the method returns before opening the file, so only a stream
                // that was actually opened gets closed.
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        /// <summary>
        /// 図形情報のファイルへの書き込み
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="_ShapeObjects"></param>
        /// <param name="_Connect"></param>
        /// <returns></returns>
        private static Response WriteShapeStream(string FilePath, List<ShapeObject> _ShapeObjects, List<ShapeConnectInfo> _Connect)
        {
            // FileMode.Create starts a new file or empties an existing Stream.bin before anything
            // is written to it.
            FileStream MemoryStreamObjectsObjects = null;
            try
            {
                if (FilePath == "")
                {
                    return Response.enStreamErrExist;
                }
                //ファイルを開く
                MemoryStreamObjectsObjects = new FileStream(FilePath, FileMode.Create, FileAccess.Write);
                // Serialization goes into memory through the same GetMemoryStream that callers
                // outside this class use, so a file and an in-memory copy hold identical bytes.
                if (!GetMemoryStream(_ShapeObjects, _Connect, out MemoryStream WriteData))
                {
                    return Response.enStreamErr;
                }
                // MemoryStream.WriteTo copies the whole buffer whatever Position is, so the stream
                // does not need rewinding after Serialize leaves it at the end.
                WriteData.WriteTo(MemoryStreamObjectsObjects);
                return Response.enStreamOk;
            }
            catch
            {
                return Response.enStreamErrEvent;
            }
            finally
            {
                if (MemoryStreamObjectsObjects != null)
                {
                    MemoryStreamObjectsObjects.Close();
                }
            }
        }
        /// <summary>
        /// 画像ファイルへの書き込みを行う
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Format"></param>
        /// <param name="_ShapeObjects"></param>
        /// <param name="CanvasWidth"></param>
        /// <param name="CanvasHeight"></param>
        /// <returns></returns>
        private static Response WriteImage(string FilePath, ImageFormat Format, 
                                            List<ShapeObject> _ShapeObjects,
                                            int CanvasWidth, int CanvasHeight)
        {
            // The bitmap is disposed in finally whether Save succeeds or throws.
            Bitmap bmp = null;
            try
            {
                if (FilePath == "")
                {
                    return Response.enStreamErrExist;
                }
                // A start of (0,0) with the full canvas size makes DrawBitmap return the entire
                // canvas, blank areas included, in contrast to the trimmed cursor image.
                bmp = DrawBitmap(_ShapeObjects,0,0, CanvasWidth, CanvasHeight);
                if (bmp == null)
                {
                    return Response.enStreamErr;
                }
                // The file extension chosen in Wrtie and the Format passed in here are kept in
                // step by the switch there.
                bmp.Save(FilePath, Format);
                return Response.enStreamOk;
            }
            catch
            {
                return Response.enStreamErrEvent;
            }
            finally
            {
                if (bmp != null)
                {
                    bmp.Dispose();
                }
            }
        }

        /// <summary>
        /// カーソルファイルの書き込み
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="_ShapeObjects"></param>
        /// <returns></returns>
        private static Response WriteCursor(string FilePath, List<ShapeObject> _ShapeObjects)
        {
            // Builds a cursor image cropped to the bounding box of all shapes plus a 2-pixel
            // margin, rather than the full canvas.
            Bitmap bmp = null;
            try
            {
                if (FilePath == "")
                {
                    return Response.enStreamErrExist;
                }
                // Holds two corners per shape, its minimum and its maximum, so that one
                // Utility.GetMaxMin call over the list yields the box around every shape.
                List<DblPoint> Points = new List<DblPoint>();
                double MaxX = 0;
                double MinX = 0;
                double MaxY = 0;
                double MinY = 0;
                foreach (ShapeObject item in _ShapeObjects)
                {
                    // DrawToParent is set to true on each of the caller's objects before its shape
                    // is read, and the method never sets it back.
                    item.DrawToParent = true;
                    if (!item.GetShape(out ShapeTips WriteShapeTips))
                    {
                        return Response.enStreamErr;
                    }
                    // The per-object extents come from the ShapeTips of that object; any object
                    // without a shape or without extents aborts the whole export with enStreamErr.
                    if (!WriteShapeTips.GetMaxMin(ShapeTipComponent.enTip, 0, 0, out MaxX, out MinX, out MaxY, out MinY))
                    {
                        return Response.enStreamErr;
                    }
                    Points.Add(new DblPoint(MinX, MinY));
                    Points.Add(new DblPoint(MaxX, MaxY));
                }
                // This call reuses MaxX, MinX, MaxY and MinY, overwriting the last object's values
                // with the overall box.
                if (!Utility.GetMaxMin(Points, out MaxX, out MinX, out MaxY, out MinY))
                {
                    return Response.enStreamErr;
                }
                // The margin keeps anti-aliased edges inside the image. For example, a box from X
                // 10 to 40 becomes 8 to 42, and the lower sides are clamped at 0 so the crop never
                // starts at a negative pixel.
                double Margin = 2;
                MinX = Math.Max(MinX - Margin, 0);
                MinY = Math.Max(MinY - Margin, 0);
                MaxX = MaxX + Margin;
                MaxY = MaxY + Margin;

                // Coordinates are truncated to int and one pixel is added so the far edge is
                // included: with MinX 8 and MaxX 42 the width is (int)34 + 1 = 35.
                bmp = DrawBitmap(_ShapeObjects, (int)MinX, (int)MinY, (int)(MaxX - MinX) + 1, (int)(MaxY - MinY) + 1);
                if (bmp == null)
                {
                    return Response.enStreamErr;
                }
                // CustomCursor.FromImage receives the file path, and a null result is treated as
                // failure; success is judged only by a non-null Cursor.
                Cursor Cursor = CustomCursor.FromImage(bmp, System.Drawing.Point.Empty, System.Drawing.Point.Empty, FilePath);
                if (Cursor == null)
                {
                    return Response.enStreamErr;
                }
                return Response.enStreamOk;
            }
            catch
            {
                return Response.enStreamErrEvent;
            }
            finally
            {
                if (bmp != null)
                {
                    bmp.Dispose();
                }
            }
        }
        /// <summary>
        /// 共通ビットマップ書き込み
        /// </summary>
        /// <param name="_ShapeObjects"></param>
        /// <param name="StartX"></param>
        /// <param name="StartY"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <returns></returns>
        private static Bitmap DrawBitmap(List<ShapeObject> _ShapeObjects, int StartX, int StartY, int Width, int Height)
        {
            // The bitmap is made large enough to reach StartX+Width by StartY+Height so shapes can
            // be drawn at their sheet coordinates with no offset; the Clone below then cuts out
            // the wanted area.
            Bitmap bmp = new Bitmap(StartX+ Width, StartY+Height);
            Graphics g = Graphics.FromImage(bmp);
            // Anti-aliasing and a white background apply to every export, so images never have
            // transparent pixels.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.White);
            foreach (ShapeObject item in _ShapeObjects)
            {
                item.DrawImage(ShapeDrawStatus.enNormal, g);
            }
            g.Dispose();
            // The returned bitmap covers only the rectangle that starts at (StartX, StartY). With
            // StartX 8 and Width 35, a 43-pixel-wide drawing is cut down to pixels 8 through 42.
            return bmp.Clone(new Rectangle(StartX, StartY, Width, Height), bmp.PixelFormat);
        }
        #endregion
        #region Read

        #region Fixed
        /// <summary>
        /// 固定部品 読み込みと保存
        /// </summary>
        /// <param name="ReadData"></param>
        /// <returns></returns>
        public static Response ReadFixedShapes(out List<ShapeTipStream> ReadData)
        {
            //テキスト固定部品ファイル名(パスを含む)
            string FilePathText = Directory.GetCurrentDirectory() + "\\" + ShapeConst.FiexedShape_Dat;
            //バイナリ固定部品ファイル名(パスを含む)
            string FilePathBinary = Directory.GetCurrentDirectory() + "\\" + ShapeConst.FiexedShape_Bin;
            //テキストから読んで
            Response ResultText = ReadText(FilePathText, AppInfo.AppSetting.TextEncode, out List<ShapeTipStream> ReadDataText);
            //バイナリから読んで
            Response ResultBinary = ReadBinary(FilePathBinary, out List<ShapeTipStream> ReadDataBinary);
            // Both sources loaded. Text entries go in first, so when a group and tip name pair
            // appears in both files, the text version wins, and repeats within one file keep their
            // first occurrence.
            if (ResultText == Response.enStreamOk
                && ResultBinary == Response.enStreamOk)
            {
                //マージして、バイナリ保存
                ReadData = new List<ShapeTipStream>();
                // Duplicate detection compares both GroupName and TipName, so parts with the same
                // tip name in different groups are all kept.
                foreach (ShapeTipStream tip in ReadDataText)
                {
                    if(ReadData.Find(x=>x.GroupName==tip.GroupName && x.TipName==tip.TipName) == null)
                    {
                        ReadData.Add(tip);
                    }
                }
                foreach (ShapeTipStream tip in ReadDataBinary)
                {
                    if (ReadData.Find(x => x.GroupName == tip.GroupName && x.TipName == tip.TipName) == null)
                    {
                        ReadData.Add(tip);
                    }
                }
                // A non-empty merge is written back to the binary file, so later runs can load
                // parts from that file alone when the text file is missing.
                if (ReadData.Count != 0)
                {
                    WriteBinary(FilePathBinary, ReadData);
                    return Response.enStreamOk;
                }
                ReadData = null;
                // Both files loaded but neither held a part: ReadData is null and the returned
                // code is ResultBinary, which in this branch is enStreamOk.
                return ResultBinary;
            }
            else if (ResultText == Response.enStreamOk)
            {
                // Only the text file loaded; its list becomes the result and, if it is not empty,
                // also creates the binary file.
                ReadData = ReadDataText;
                if (ReadData.Count != 0)
                {
                    WriteBinary(FilePathBinary, ReadData);
                    return Response.enStreamOk;
                }
                ReadData = null;
                // An empty text list returns the code from the failed binary read with ReadData
                // null.
                return ResultBinary;
            }
            else if (ResultBinary == Response.enStreamOk)
            {
                // Only the binary file loaded; it is returned as it is and not written again.
                ReadData = ReadDataBinary;
                if (ReadData.Count != 0)
                {
                    return Response.enStreamOk;
                }
                ReadData = null;
                return ResultText;
            }
            // Neither source loaded; the text read's code is reported.
            ReadData = null;
            return ResultText;
        }
        /// <summary>
        /// テキストファイルからの読み込み
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="Encording"></param>
        /// <param name="ReadData"></param>
        /// <returns></returns>
        public static Response ReadText(string FilePath, string Encording, out List<ShapeTipStream> ReadData)
        {
            // Parses the fixed parts text format sketched below. A word that matches a keyword
            // switches state, flushes any pending Data into an element, or ends a tip; every other
            // word fills whatever the current state asks for.
            StreamReader sr = null;
            try
            {
                // Per-tip working values; all of them except PenProtect are reset when <TipEnd>
                // stores a tip.
                FileState State = FileState.enNon;
                string GroupName = "";
                string TipName = "";
                ShapePen Pen = new ShapePen();
                bool PenProtect = false;
                string Type = "";
                List<double> Data = new List<double>();
                List<ShapeElement> Elements = new  List<ShapeElement>();
                ShapeTextType TextType = ShapeTextType.enNon;

                // The existence check comes before the reader is opened, so a missing file never
                // reaches the catch.
                if (FilePath == ""
                    || !File.Exists(FilePath)
                    )
                {
                    ReadData = null;
                    return Response.enStreamErrExist;
                }
                // An empty encoding name means the StreamReader default; otherwise the name is
                // resolved with Encoding.GetEncoding, and an unknown name throws and ends in
                // enStreamErrEvent.
                if (Encording == "")
                {
                    sr = new StreamReader(FilePath);
                }
                else
                {
                    sr = new StreamReader(FilePath, System.Text.Encoding.GetEncoding(Encording));
                }
                // Lines are split only on CRLF pairs; the words inside each line come from
                // Utility.GetWords.
                string[] Lines = Regex.Split(sr.ReadToEnd(), "\r\n");
                ReadData = new List<ShapeTipStream>();
/*
<STREAM_SHAPE_FIXED_FILE>

GroupName : AAA
TipName : TipName1

TextType : enUpper
PenWidth : 2 PenColor : Red PenStyle : Solid FillColor : Black
<PEN_PROTECT_START>

Type : Dot
Data : 2 2

Type : Line
Data : 2 3 10 20

Type : Rectangle
Data : 2 3 4 5

Type : Rectangle
Data : 10 20 30 40

<PEN_PROTECT_END>

Type : Arc
Data : 10 20 30 40 90 180 45 135

<TipEnd>

***/
                for (int i=0;i<Lines.Length;i++)
                { 
                    //コメント
                    int comSt = Lines[i].IndexOf("//");
                    // Everything from "//" to the end of the line is ignored.
                    if (comSt >= 0)
                    {
                        Lines[i] = Lines[i].Substring(0, comSt);
                    }
                    comSt = Lines[i].IndexOf("/*");
                    if (comSt >= 0)
                    {
                        Lines[i] = Lines[i].Substring(0, comSt);
                    }
                    string[] Words = Utility.GetWords(Lines[i]);
                    foreach (string item in Words)
                    {
                        // Keywords are tested before the state value, so a word spelled like a
                        // keyword is never taken as a name or a value.
                        switch (item)
                        {
                            //データタイプ
                            case "GroupName":
                                // Each keyword except "Data" first turns the pending coordinates
                                // into an element using the current Pen and PenProtect, so an
                                // element is built with the pen settings that were in force when
                                // its data ended, before any new PenWidth or PenColor takes
                                // effect.
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                State = FileState.enGroupName;
                                break;
                            case "TipName":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                State = FileState.enTipName;
                                break;
                            case "TextType":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                State = FileState.enTextType;
                                break;
                            case "PenWidth":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                State = FileState.enPenWidth;
                                break;
                            case "PenColor":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                State = FileState.enPenColor;
                                break;
                            case "PenStyle":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                State = FileState.enPenStyle;
                                break;
                            case "FillColor":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                State = FileState.enFillColor;
                                break;
                            case "Type":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                State = FileState.enType;
                                break;
                            // "Data" does not flush, because it follows the Type that its numbers
                            // belong to.
                            case "Data":
                                State = FileState.enData;
                                break;
                            // Pending data is flushed with the old flag before the flag changes,
                            // so elements after this marker and before <PEN_PROTECT_END> are built
                            // with PenIsFill true.
                            case "<PEN_PROTECT_START>":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                PenProtect = true;
                                break;
                            case "<PEN_PROTECT_END>":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                PenProtect = false;
                                break;
                            // Only this marker adds a tip to ReadData; words after the last
                            // <TipEnd> build nothing.
                            case "<TipEnd>":
                                if (Data.Count != 0)
                                {
                                    SetElements(Pen, PenProtect, ref Type, Data, Elements);
                                }
                                //格納
                                ShapeTip Tip = new ShapeTip(Elements)
                                {
                                    TextType = TextType,
                                    DeformDir = ShapeConst.FiexedDeformDir
                                };
                                // Id and Index of -1 mark the entry as a library part rather than
                                // a piece of a sheet object, and the object properties come from
                                // the ShapeConst fixed values.
                                ShapeTipStream Stream = new ShapeTipStream()
                                {
                                    GroupName = GroupName,
                                    TipName = TipName,
                                    Id = -1,
                                    Index = -1,
                                    TipData = Tip,
                                    ObjectProperty = new ShapeObjectProperty()
                                    {
                                        GroupEnable = ShapeConst.FiexedGroupEnable,
                                        Selectable = ShapeConst.FiexedSelectable,
                                        Connectable = ShapeConst.FiexedConnectable
                                    }
                                };
                                ReadData.Add(Stream);
                                // Clears the per-tip values and starts fresh Pen, Data and
                                // Elements objects, so the stored tip keeps the ones it was built
                                // from.
                                GroupName = "";
                                TipName = "";
                                Pen = new ShapePen();
                                Type = "";
                                Data = new List<double>();
                                Elements = new List<ShapeElement>();
                                TextType = ShapeTextType.enNon;
                                State = FileState.enNon;
                                break;
                            default:
                                // Single-value states take exactly one word and return to enNon,
                                // so a second word after GroupName is ignored.
                                switch (State)
                                {
                                    case FileState.enGroupName:
                                        GroupName = item;
                                        State = FileState.enNon;
                                        break;
                                    case FileState.enTipName:
                                        TipName = item;
                                        State = FileState.enNon;
                                        break;
                                    case FileState.enTextType:
                                        // An unknown text type name is skipped and the previous
                                        // TextType is kept.
                                        if (Enum.TryParse(item, out ShapeTextType enTextType))
                                        {
                                            TextType = enTextType;
                                        }
                                        State = FileState.enNon;
                                        break;
                                    case FileState.enPenWidth:
                                        // A non-integer width is skipped and the previous width is
                                        // kept.
                                        if (int.TryParse(item, out int width))
                                        {
                                            Pen.Width = width;
                                        }
                                        State = FileState.enNon;
                                        break;
                                    case FileState.enPenColor:
                                        // Color.FromName never throws; an unknown name gives a
                                        // color with zero ARGB components rather than an error.
                                        Pen.Color = Color.FromName(item);
                                        State = FileState.enNon;
                                        break;
                                    case FileState.enPenStyle:
                                        // Style names other than the five listed leave Pen.Style
                                        // unchanged.
                                        switch (item)
                                        {
                                            case "Dash":
                                                Pen.Style = DashStyle.Dash;
                                                break;
                                            case "DashDot":
                                                Pen.Style = DashStyle.DashDot;
                                                break;
                                            case "DashDotDot":
                                                Pen.Style = DashStyle.DashDotDot;
                                                break;
                                            case "Dot":
                                                Pen.Style = DashStyle.Dot;
                                                break;
                                            case "Solid":
                                                Pen.Style = DashStyle.Solid;
                                                break;
                                        }
                                        State = FileState.enNon;
                                        break;
                                    case FileState.enFillColor:
                                        Pen.FillColor = Color.FromName(item);
                                        State = FileState.enNon;
                                        break;
                                    // The state is not reset here, so if several words follow Type
                                    // the last one becomes the element type.
                                    case FileState.enType:
                                        Type = item;
                                        break;
                                    case FileState.enData:
                                        // Numbers accumulate until the first non-number word; that
                                        // word is dropped and parsing returns to enNon. For "Data
                                        // 2 3 10 20" the list becomes 2, 3, 10, 20.
                                        if (double.TryParse(item, out double result))
                                        {
                                            Data.Add(result);
                                        }
                                        else
                                        {
                                            State = FileState.enNon;
                                        }
                                        break;
                                }
                                break;
                        }
                    }
                }
                // Reaching the end of the lines counts as success even when no <TipEnd> was found,
                // in which case ReadData is an empty list.
                return Response.enStreamOk;
            }
            catch
            {
                ReadData = null;
                return Response.enStreamErrEvent;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }
        /// <summary>
        /// 解析した情報からパーツを作る
        /// </summary>
        /// <param name="Pen"></param>
        /// <param name="PenIsFill"></param>
        /// <param name="Type"></param>
        /// <param name="Data"></param>
        /// <param name="Elements"></param>
        /// <returns></returns>
        private static bool SetElements(ShapePen Pen,bool PenIsFill, ref string Type, List<double> Data, List<ShapeElement> Elements)
        {
            // When Elements is null, the pending pen, type and data are discarded and false is
            // returned; ReadText ignores this result.
            if (Elements == null)
            {
                Pen.Clear();
                Type = "";
                Data.Clear();
                return false;
            }
            // A successful element is appended in file order. On failure, for example an unknown
            // Type or an odd number count, Pen.Clear resets the pen for the shapes that follow.
            if (CreateElement(Pen, PenIsFill, Type, Data, out ShapeElement Element))
            {
                Elements.Add(Element);
            }
            else
            {
                Pen.Clear();
            }
            // Type is passed by ref and cleared here together with Data, so the next element
            // starts with empty values and ReadText sees the change.
            Type = "";
            Data.Clear();
            return true;
        }
        /// <summary>
        /// タイプから図形オブジェクトを作る
        /// </summary>
        /// <param name="Pen"></param>
        /// <param name="PenIsFill"></param>
        /// <param name="Type"></param>
        /// <param name="Data"></param>
        /// <param name="Element"></param>
        /// <returns></returns>
        private static bool CreateElement(ShapePen Pen, bool PenIsFill, string Type, List<double> Data, out ShapeElement Element)
        {
            // Data must hold a non-zero, even count of numbers because it is read as X,Y pairs.
            if (Pen == null || Data == null || Data.Count==0 || Data.Count%2 != 0)
            {
                Element= null;
                return false;
            }
            bool Result = false;
            List<DblPoint> Points = new List<DblPoint>();
            // Pairs become points in order: 2 3 10 20 gives (2,3) and (10,20), and the eight Arc
            // numbers in the sample give four points.
            for (int i=0;i<Data.Count;i=i+2)
            {
                Points.Add(new DblPoint(Data[i], Data[i+1]));
            }
            // The type names here are case-sensitive and must match the text file exactly; each
            // GetData decides for itself whether the point count fits its shape.
            switch (Type)
            {
                case "Dot":
                    Result = ShapeElement_Dot.GetData(ShapeElementType.enDot, Pen, PenIsFill, Points, out Element);
                    break;
                case "Line":
                    Result = ShapeElement_Line.GetData(Pen, PenIsFill, Points, out Element);
                    break;
                case "Rectangle":
                    Result = ShapeElement_Rectangle.GetData(Pen, PenIsFill, Points, out Element);
                    break;
                case "Polygon":
                    Result = ShapeElement_Polygon.GetData(Pen, PenIsFill, Points, out Element);
                    break;
                case "ClosedPolygon":
                    Result = ShapeElement_ClosedPolygon.GetData(Pen, PenIsFill, Points, out Element);
                    break;
                case "Arc":
                    Result = ShapeElement_Arc.GetData(Pen, PenIsFill, Points, out Element);
                    break;
                case "PolygonExp":
                    Result = ShapeElement_PolygonExp.GetData(Pen, PenIsFill, Points, out Element);
                    break;
                // An unknown type name leaves Result false, so the method reports failure.
                default:
                    Element = null;
                    break;
            }
            // Makes sure a failed build never passes out a partial element, whatever a GetData
            // left in Element.
            if (!Result)
            {
                Element = null;
            }
            return Result;
        }
        /// <summary>
        /// バイナリファイルへの書き込み
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="WriteData"></param>
        /// <returns></returns>
        private static Response WriteBinary(string FilePath, List<ShapeTipStream> WriteData)
        {
            FileStream fs = null;
            try
            {
                if (FilePath == "")
                {
                    return Response.enStreamErrExist;
                }
                //ファイルを開く
                fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write);
                // The list is wrapped in a ShapeTipsStream, which is the same root type that
                // ReadBinary casts to, so the two methods must change together.
                BinaryFormatter bf = new BinaryFormatter();
                ShapeTipsStream bfData = new ShapeTipsStream
                {
                    TipsData = WriteData
                };
                // Serialize writes straight to the file; an exception halfway through is reported
                // as enStreamErrEvent and may leave a partly written file.
                bf.Serialize(fs, bfData);
                return Response.enStreamOk;
            }
            catch
            {
                return Response.enStreamErrEvent;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        /// <summary>
        /// バイナリファイルからの読み込み
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="ReadData"></param>
        /// <returns></returns>
        private static Response ReadBinary(string FilePath, out List<ShapeTipStream> ReadData)
        {
            // Loads a library list that WriteBinary wrote; the file's root object must be a
            // ShapeTipsStream.
            FileStream fs = null;
            try
            {
                if (FilePath == ""
                    || !File.Exists(FilePath)
                    )
                {
                    ReadData = null;
                    return Response.enStreamErrExist;
                }
                //ファイルを開く
                fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read);
                BinaryFormatter bf = new BinaryFormatter();
                //戻り値は指定したクラスにキャストします
                ShapeTipsStream bfData = (ShapeTipsStream)bf.Deserialize(fs);
                // The list inside the wrapper is handed out directly as the method's result.
                ReadData = bfData.TipsData;
                return Response.enStreamOk;
            }
            catch
            {
                ReadData = null;
                return Response.enStreamErrEvent;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        #endregion
        #endregion
        #region From/To MemoryStreamObject
        /// <summary>
        /// テキストファイル格納図情報⇒メモリストリーム⇒図情報
        /// </summary>
        /// <param name="_MemoryStreamObjects"></param>
        /// <param name="_ShapeObjects"></param>
        /// <param name="_Connect"></param>
        /// <returns></returns>
        public static bool GetObjects(MemoryStream _MemoryStreamObjects, out List<ShapeObject> _ShapeObjects, out List<ShapeConnectInfo> _Connect)
        {
            // A null stream gives false with both lists null. Exceptions from Deserialize are not
            // caught here and reach the caller.
            if (_MemoryStreamObjects == null)
            {
                _ShapeObjects = null;
                _Connect = null;
                return false;
            }
            BinaryFormatter bf = new BinaryFormatter();
            // Rewinding is required because a stream just filled by GetMemoryStream is positioned
            // at its end, and Deserialize reads from the current position.
            _MemoryStreamObjects.Position = 0;
            //戻り値は指定したクラスにキャストします
            ShapeObjectsStream ReadData = (ShapeObjectsStream)bf.Deserialize(_MemoryStreamObjects);
            // The lists are nulled again on failure, so false always comes with two null lists.
            if (!GetObjects(ReadData, out _ShapeObjects, out _Connect))
            {
                _ShapeObjects = null;
                _Connect = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// ObjectsStream⇒図情報
        /// </summary>
        /// <param name="_ShapeObjectsStream"></param>
        /// <param name="_ShapeObjects"></param>
        /// <param name="_Connect"></param>
        /// <returns></returns>
        private static bool GetObjects(ShapeObjectsStream _ShapeObjectsStream, out List<ShapeObject> _ShapeObjects, out List<ShapeConnectInfo> _Connect)
        {
            // Rebuilds sheet objects from the flat tip records that GetTipsStream created for each
            // object.
            if (_ShapeObjectsStream == null)
            {
                _ShapeObjects = null;
                _Connect = null;
                return false;
            }
            // Connections are copied with Utility_List.Copy rather than returned as the stored
            // list.
            _Connect = Utility_List<ShapeConnectInfo>.Copy(_ShapeObjectsStream.Connect);
            //シート全体の図情報リストの読み込み
            List<ShapeTipStream> ObjectData = new List<ShapeTipStream>();
            // The tips of all objects are flattened into one list; the grouping is restored below
            // from each record's Id.
            foreach (ShapeTipsStream item in _ShapeObjectsStream.ObjectData)
            {
                foreach (ShapeTipStream item2 in item.TipsData)
                {
                    ObjectData.Add(item2);
                }
            }
            // A stream with no tips is a failure, and _Connect, already assigned above, is reset
            // to null as well.
            if (ObjectData.Count == 0)
            {
                _ShapeObjects = null;
                _Connect = null;
                return false;
            }
            //リストをまとめる
            _ShapeObjects = new List<ShapeObject>();
            // Ids are tried from 0 up to the total tip count minus one. Two objects with Ids 0 and
            // 1 holding 3 and 2 tips give a count of 5, so Ids 0 through 4 are searched and
            // objects 0 and 1 are rebuilt.
            int Id = 0;
            while (Id < ObjectData.Count)
            {
                //Idが同じは同じ図形オブジェクト
                List<ShapeTipStream> GetObjectData = ObjectData.FindAll(x => x.Id == Id);
                // Id values with no tips are skipped, so gaps in the numbering do not create empty
                // objects.
                if (GetObjectData != null && GetObjectData.Count != 0)
                {
                    //IndexでSort
                    GetObjectData.Sort((a, b) => a.Index - b.Index);
                    //パーツを作る
                    List<ShapeTip> Parts = new List<ShapeTip>();
                    // After the sort by Index, the parts are in the order that GetTipsStream
                    // numbered them, and each object takes the ObjectProperty of its first part.
                    for (int i = 0; i < GetObjectData.Count; i++)
                    {
                        Parts.Add(GetObjectData[i].TipData);
                    }
                    //図形情報の格納
                    _ShapeObjects.Add(new ShapeObject(Id, Parts, true, GetObjectData[0].ObjectProperty));
                }
                // The rebuilt objects keep their stored Id values, because the loop variable is
                // passed straight to the ShapeObject constructor.
                Id++;
            }
            return true;
        }
        /// <summary>
        /// TipsStreamから図形の情報を取り出す
        /// TipsStreamから取り出す情報
        ///　・Id(必ず一回戻す)
        ///　・この図形のIndexNo = 配置取り出し番号
        ///　・ShapeTip
        ///　・(ObjectPropertyは呼び出し元で格納)
        ///　・(Connectは1つに対して、リスナーとして指定がないので、呼び出し元で格納)
        /// </summary>
        /// <param name="_TipStream"></param>
        /// <param name="_Id"></param>
        /// <param name="_TipIndex"></param>
        /// <param name="_ShapeTip"></param>
        /// <returns></returns>
        private static bool GetTip(ShapeTipStream _TipStream, out int _Id, out int _TipIndex, out ShapeTip _ShapeTip)
        {
            // Reads an Id and a tip index from the GroupName and TipName strings of a record and
            // returns the result of TipData.Clone().
            if (_TipStream == null)
            {
                _Id = 0;
                _TipIndex = 0;
                _ShapeTip = null;
                return false;
            }
            // Both names must parse as integers; otherwise all three outputs are reset and false
            // is returned.
            if (!int.TryParse(_TipStream.GroupName, out _Id)
                ||!int.TryParse(_TipStream.TipName, out _TipIndex))
            {
                _Id = 0;
                _TipIndex = 0;
                _ShapeTip = null;
                return false;
            }
            // The tip is returned through TipData.Clone() rather than as the stored TipData
            // itself.
            _ShapeTip = _TipStream.TipData.Clone();
            return true;
        }


        /// <summary>
        /// 図情報⇒メモリストリーム⇒テキストファイル格納
        /// </summary>
        /// <param name="_ShapeObjects"></param>
        /// <param name="_Connect"></param>
        /// <param name="_MemoryStreamObjects"></param>
        /// <returns></returns>
        public static bool GetMemoryStream(List<ShapeObject> _ShapeObjects, List<ShapeConnectInfo> _Connect, out MemoryStream _MemoryStreamObjects)
        {
            // Fails with a null stream when the object list is null or empty, or when any object
            // cannot be flattened.
            if (!GetObjectsStream(_ShapeObjects, _Connect, out ShapeObjectsStream _ShapeObjectsStream))
            {
                _MemoryStreamObjects = null;
                return false;
            }
            // The returned stream is left positioned at its end after Serialize; GetObjects
            // rewinds it before reading, and WriteTo does not depend on the position.
            _MemoryStreamObjects = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(_MemoryStreamObjects, _ShapeObjectsStream);
            return true;

        }
        /// <summary>
        /// 図情報⇒メモリストリーム⇒テキストファイル格納
        /// </summary>
        /// <param name="_ShapeObjects"></param>
        /// <param name="_Connect"></param>
        /// <param name="_ShapeObjectsStream"></param>
        /// <returns></returns>
        private static bool GetObjectsStream(List<ShapeObject> _ShapeObjects, List<ShapeConnectInfo> _Connect, out ShapeObjectsStream _ShapeObjectsStream)
        {
            // An empty sheet is a failure, so neither Stream.bin nor a memory stream is produced
            // for it.
            if (_ShapeObjects == null || _ShapeObjects.Count==0)
            {
                _ShapeObjectsStream = null;
                return false;
            }
            // Connections are stored through Utility_List.Copy instead of referencing the caller's
            // list.
            _ShapeObjectsStream = new ShapeObjectsStream
            {
                Connect = Utility_List<ShapeConnectInfo>.Copy(_Connect)
            };
            // Objects are added in list order, and one failure discards the whole stream.
            foreach (ShapeObject item in _ShapeObjects)
            {
                if (!GetTipsStream(item, item.ObjectProperty, out ShapeTipsStream Data))
                {
                    _ShapeObjectsStream = null;
                    return false;
                }
                _ShapeObjectsStream.ObjectData.Add(Data);
            }
            return true;
        }
        /// <summary>
        /// 図形情報⇒ストリーム
        /// </summary>
        /// <param name="_ShapeObject"></param>
        /// <param name="ObjectProperty"></param>
        /// <param name="_TipsStream"></param>
        /// <returns></returns>
        private static bool GetTipsStream(ShapeObject _ShapeObject, ShapeObjectProperty ObjectProperty, out ShapeTipsStream _TipsStream)
        {
            // GetTips provides the parts of the object; a null object or a failed GetTips gives
            // false and a null stream.
            if (_ShapeObject == null || !_ShapeObject.GetTips(out List<ShapeTip> WriteItems))
            {
                _TipsStream = null;
                return false;
            }
            // Every part record carries the object's Id, which the private GetObjects later uses
            // to group the parts again.
            int Id = _ShapeObject.Id;
            _TipsStream = new ShapeTipsStream();
            for (int i = 0; i < WriteItems.Count; i++)
            {
                // Index is the position of the part in the GetTips list, so sorting by Index
                // restores that order. GroupName and TipName stay empty because sheet parts are
                // identified by Id and Index, and the stored tip and property are the results of
                // Clone().
                ShapeTipStream Data = new ShapeTipStream
                {
                    GroupName = "",
                    TipName = "",
                    Id = Id,
                    Index = i,
                    TipData = WriteItems[i].Clone(),
                    ObjectProperty = ObjectProperty.Clone()
                };
                _TipsStream.TipsData.Add(Data);
            }
            return true;
        }
        #endregion

        #region region Utility
        /// <summary>
        /// グループ名が同じものを返す
        /// </summary>
        /// <param name="GroupName"></param>
        /// <param name="SrcData"></param>
        /// <returns></returns>
        public static List<ShapeTipStream> Find(string GroupName, List<ShapeTipStream> SrcData)
        {
            // Returns every entry whose GroupName matches exactly, or an empty list if none match.
            return SrcData.FindAll(x => x.GroupName == GroupName);
        }
        /// <summary>
        /// TipDataとして返す
        /// </summary>
        /// <param name="GroupName"></param>
        /// <param name="TipName"></param>
        /// <param name="SrcData"></param>
        /// <returns></returns>
        public static ShapeTipStream Find(string GroupName, string TipName, List<ShapeTipStream> SrcData)
        {
            // Filters by group first and then returns the first entry with a matching TipName, or
            // null if there is none; ReadFixedShapes keeps each pair unique, so at most one entry
            // can match in its result.
            List<ShapeTipStream> Data = SrcData.FindAll(x => x.GroupName == GroupName);
            if (Data != null)
            {
                return Data.Find(x => x.TipName == TipName);
            }
            return null;
        }
        /// <summary>
        /// 指定サイズにTipDataをスケーリングして返す
        /// </summary>
        /// <param name="OffsetX"></param>
        /// <param name="OffsetY"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <param name="SrcData"></param>
        /// <returns></returns>
        public static bool Scale(double OffsetX, double OffsetY, double Width, double Height, List<ShapeTipStream> SrcData)
        {
            // Scales each tip in place; the first failure returns false and leaves the earlier
            // tips already changed.
            foreach (ShapeTipStream item in SrcData)
            {
                if(!Scale(OffsetX, OffsetY, Width, Height, item.TipData))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 指定サイズにTipDataをスケーリングして返す
        /// </summary>
        /// <param name="OffsetX"></param>
        /// <param name="OffsetY"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <param name="SrcData"></param>
        /// <returns></returns>
        public static bool Scale(double OffsetX, double OffsetY, double Width, double Height, ShapeTip SrcData)
        {
            // Resizes a tip so its bounding box measures Width by Height, then moves it by OffsetX
            // and OffsetY. The tip is changed in place, and any exception is reported as false.
            try
            {
                double MaxX, MinX, MaxY, MinY;
                // The current extents of the whole tip come from GetMaxMin and are the base of the
                // scale factors.
                if (!SrcData.GetMaxMin(false, ShapeTipComponent.enTip, 0, 0, out MaxX, out MinX, out MaxY, out MinY))
                {
                    return false;
                }
                //ScaleX, ScaleYの計算
                double ScaleX = Width / (MaxX - MinX);
                // Each factor is the target size divided by the current size: a tip spanning X 10
                // to 30 with Width 40 gives ScaleX 40 / 20 = 2.
                double ScaleY = Height / (MaxY - MinY);
                // enUpdate applies the resize to the tip itself, and the move that follows uses
                // the same mode.
                if (!SrcData.AffineResize(ShapeAffineType.enUpdate, 0, 0, ScaleX, ScaleY))
                {
                    return false;
                }
                // The move runs after the resize, so OffsetX and OffsetY are applied to the
                // already scaled tip.
                if (!SrcData.AffineMove(ShapeAffineType.enUpdate, OffsetX, OffsetY, 0, 0))
                {
                    return false;
                }

                return true;
            }
            catch
            {
                // Exceptions thrown by the affine or extent calls come back as false, just like an
                // explicit failure.
                return false;
            }
        }
        #endregion
    }
}
