/*
 * Converts graph series (GraphData lists) to and from clipboard text and bitmaps, CSV/TSV text, a
 * binary .sb layout, .mem recorder files, audio files and filter coefficient files. Readers fill
 * per-series X/Y buffers and build each GraphData through RemovePointInterpolation. Writers first
 * align all graphs on one X list via GetSectionedGraphs and GetXYpoint, where double.MaxValue
 * marks a missing Y that CheckData drops on output. Inner helpers rethrow UtilityException and
 * wrap other exceptions with UtilityError.ThrowException. The clipboard methods (apart from
 * CheckClipboard), ReadFile, WriteFile and the filter-file methods catch everything, report
 * through MessageEvent and return false. Results depend on GraphConvertInfo settings read at call
 * time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BradeRo;
using static BradeRo.Utility;

namespace LanreNia
{
    /// <summary>
    /// Holds no state of its own apart from the two public extension arrays at the end. Everything
    /// else it reads comes from GraphConvertInfo and AppInfo.AppSetting at the moment of each call,
    /// so changing those settings changes how later reads and writes behave.
    /// </summary>
    public static class UtilityGraph
    {
        #region クリップボード

        /// <summary>クリップボードチェック</summary>
        public static bool CheckClipboard(int DataCheckMax)
        {
            // Answers whether a paste is possible without building graphs. A file drop counts when
            // at least one path's extension is in ReadExtension.Val. Text counts when
            // GetCsvTsvData in check mode finds a numeric value within the first DataCheckMax
            // lines. Any exception, including one raised by ThrowException, ends in the bare catch
            // and gives false, so callers get no reason.
            try
            {
                IDataObject Iobj = Clipboard.GetDataObject();
                if (Iobj.GetDataPresent(DataFormats.FileDrop))
                {
                    bool Exist = false;
                    // The loop does not stop at the first match, but the result can only turn
                    // true; paths with other extensions never make it false again.
                    foreach (string FilePath in (string[])Iobj.GetData(DataFormats.FileDrop, false))
                    {
                        FileExtension Extension = GetExtension(FilePath);
                        if (ReadExtension.Val.Contains(Extension)) { Exist = true; }
                    }
                    return Exist;
                }
                if (Iobj.GetDataPresent(DataFormats.Text))
                {
                    // A null text is treated like missing data and gives false.
                    string CbString = (string)Iobj.GetData(DataFormats.Text);

                    if (CbString == null)
                    {
                        UtilityError.ThrowException(
                            c: false,
                            ReferencedMessage: "",
                            subCode: ExceptSubCode.enSub00);
                        return false;
                    }

                    MassStringLine Data = new MassStringLine(CbString);
                    var DummyGraph = default(List<GraphData>);
                    bool Check = GetCsvTsvData(true, DataCheckMax, Data, out DummyGraph, null);
                    // A false Check is passed to ThrowException here, and whatever that raises is
                    // absorbed by the catch below and becomes false. A true Check falls through to
                    // return true.
                    UtilityError.ThrowException(
                        c: Check,
                        ReferencedMessage: "",
                        subCode: ExceptSubCode.enSub01);
                    return true;
                }
                // Clipboard content that is neither a file drop nor text, such as an image, cannot
                // be pasted as data.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>クリップボードから読込み</summary>
        public static bool ReadClipboard(out List<string> FileName, out List<GraphData> DstData, EventHandler MessageEvent)
        {
            // Returns one of two results. A file drop yields the dropped paths in FileName with
            // DstData null, and reading those files is left to the caller. Text yields parsed
            // graphs in DstData with FileName null. When neither format is present it still
            // returns true with both outputs null, so callers must check for null rather than rely
            // on the return value alone.
            try
            {
                // Both outputs must be assigned before any return; setting them here first also
                // covers the path where the clipboard holds neither format.
                FileName = null;
                DstData = null;

                IDataObject Iobj = Clipboard.GetDataObject();
                if (Iobj.GetDataPresent(DataFormats.FileDrop))
                {
                    // Every dropped path is passed on as is; unlike CheckClipboard, extensions are
                    // not checked here.
                    string[] File = (string[])Iobj.GetData(DataFormats.FileDrop, false);
                    FileName = new List<string>();
                    FileName.AddRange(File);
                    return true;
                }

                if (Iobj.GetDataPresent(DataFormats.Text))
                {
                    // An early progress tick before parsing. GetCsvTsvData sends its own ticks and
                    // end message, and the finally below sends another end.
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                    string CbString = (string)Iobj.GetData(DataFormats.Text);

                    if (CbString == null)
                    {
                        UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NoDataInClipboard,
                        subCode: ExceptSubCode.enSub00);
                        return false;
                    }

                    MassStringLine Data = new MassStringLine(CbString);
                    // Full read mode: DataCheck is false, so the limit argument 0 is not consulted
                    // and every line is parsed.
                    bool DataXY = GetCsvTsvData(false, 0, Data, out DstData, MessageEvent);
                        UtilityError.ThrowException(
                        c: DataXY,
                        ReferencedMessage: GraphError.GetCsvTsvData,
                        subCode: ExceptSubCode.enSub01);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Both outputs are cleared so that a partly built result never reaches the caller
                // after a failure.
                FileName = null;
                DstData = null;
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, MessageEvent);
                return false;
            }
            finally
            {
                // Sent on every path, including the file-drop branch that never sent a progress
                // tick, so a progress display is closed whatever the outcome.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>クリップボードに特化データを書込み</summary>
        public static bool WriteDataToClipboard(List<string> MainTitle, List<GraphData> SrcData, bool SelectArea, string Delimiter, EventHandler MessageEvent)
        {
            // Declared outside try so the finally can dispose it even when construction or
            // formatting fails.
            MassStringBuilder StrBuilder = null;
            try
            {
                // Clearing first means that if formatting or setting fails, the clipboard is left
                // empty instead of holding older content next to an error message.
                Clipboard.Clear();

                StrBuilder = new MassStringBuilder();
                // Same formatter the CSV/TSV file writer uses, so clipboard text and saved files
                // share one layout; Delimiter decides the separator.
                bool Check = WriteSectionedTextGraphs(MainTitle, SrcData, SelectArea, StrBuilder, Delimiter, MessageEvent);
                UtilityError.ThrowException(
                    c: Check,
                    ReferencedMessage: GraphError.WriteSectionedTextGraphs,
                    subCode: ExceptSubCode.enSub00);

                // copy: true asks Windows Forms to keep the data on the clipboard after this
                // application exits. ToString is taken here, before the finally disposes
                // StrBuilder.
                Clipboard.SetDataObject(StrBuilder.ToString(), true);

                // Reads the clipboard back to confirm the text actually landed: first that the
                // text format is present, then that its content is not null.
                IDataObject Iobj = Clipboard.GetDataObject();
                UtilityError.ThrowException(
                    c: Iobj.GetDataPresent(DataFormats.Text),
                    ReferencedMessage: GraphError.WriteToClipboard,
                    subCode: ExceptSubCode.enSub01);
                if ((string)Iobj.GetData(DataFormats.Text) == null)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.WriteToClipboard,
                        subCode: ExceptSubCode.enSub02);
                }

                return true;
            }
            catch (Exception ex)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, MessageEvent);
                return false;
            }
            finally
            {
                StrBuilder?.Dispose();
            }
        }

        /// <summary>クリップボードに画像を書込み</summary>
        public static bool WriteBmpToClipBoard(Bitmap SrcBmp, EventHandler MessageEvent)
        {
            try
            {
                // Clears before setting the bitmap, and copy: true keeps it available after the
                // application exits. Failures are reported over MessageEvent rather than thrown.
                Clipboard.Clear();
                Clipboard.SetDataObject(
                    data: SrcBmp,
                    copy: true);
                return true;
            }
            catch (Exception ex)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, MessageEvent);
                return false;
            }
        }

        /// <summary>ビットマップ画像がクリップボードに書き込めない環境対策のため、ﾃﾝﾎﾟﾗﾘﾌｧｲﾙを作成</summary>
        private static bool WriteBmpFileToClipBoard(string FileName, Bitmap SrcBmp, EventHandler MessageEvent)
        {
            try
            {
                // Places the image on the clipboard as a file instead of as bitmap data. The
                // bitmap is saved in BMP format to a temporary path from
                // AppInfo.AppSetting.GetTempFile, and the clipboard receives a one-entry file-drop
                // list naming that path. The file is left in place after return, because a later
                // paste reads it from disk.
                Clipboard.Clear();

                string FilePath = AppInfo.AppSetting.GetTempFile(FileName);
                SrcBmp.Save(FilePath, ImageFormat.Bmp);

                Clipboard.SetFileDropList(new StringCollection { FilePath });
                return true;
            }
            catch (Exception ex)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, MessageEvent);
                return false;
            }
        }

        #endregion

        #region 読込み

        /// <summary>ファイルの読込み</summary>
        public static bool ReadFile(string FileName, out List<GraphData> DstData, EventHandler MessageEvent)
        {
            try
            {
                // Dispatches on the extension alone; file content is not examined. Extensions
                // listed in ReadExtension.Val but without a branch here, such as the video ones
                // and enSsg, fall to the final else and fail as NotCompatibleFile.
                FileExtension Extension = GetExtension(FileName);
                    if (Extension == FileExtension.enCsv || Extension == FileExtension.enTsv)
                    {
                        // Each reader's boolean result goes to ThrowException with its own message
                        // and subCode, so the error report names which reader failed.
                        UtilityError.ThrowException(
                            c: ReadCsvTsvFile(FileName, out DstData, MessageEvent),
                            ReferencedMessage: GraphError.ReadCsvTsvFile,
                            subCode: ExceptSubCode.enSub00);
                    }
                else if (Extension == FileExtension.enSb)
                    {
                        UtilityError.ThrowException(
                            c: ReadBinaryFile(FileName, out DstData, MessageEvent),
                            ReferencedMessage: GraphError.ReadBinaryFile,
                            subCode: ExceptSubCode.enSub01);
                    }
                else if (Extension == FileExtension.enMem)
                {
                    UtilityError.ThrowException(
                        c: ReadBinaryHiokiFile(FileName, out DstData, MessageEvent),
                        ReferencedMessage: GraphError.ReadBinaryHiokiFile,
                        subCode: ExceptSubCode.enSub02);
                    // The .mem reader gives every graph a fixed main title; it is replaced here by
                    // the file name, as for audio files. CSV/TSV and .sb graphs keep the titles
                    // found inside the file.
                    foreach (GraphData Data in DstData)
                    { Data.MainTitle = Path.GetFileName(FileName); }
                }
                else if (Extension == FileExtension.enWav ||
                         Extension == FileExtension.enMp3 ||
                         Extension == FileExtension.enM4a)
                {
                    UtilityError.ThrowException(
                        c: ReadWaveFile(FileName, out DstData, MessageEvent),
                        ReferencedMessage: GraphError.ReadWaveFile,
                        subCode: ExceptSubCode.enSub03);
                    foreach (GraphData Data in DstData)
                    { Data.MainTitle = Path.GetFileName(FileName); }
                }
                else
                {
                    // DstData is an out parameter, so it is set before ThrowException is called on
                    // the unsupported-extension path.
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NotCompatibleFile,
                        subCode: ExceptSubCode.enSub04);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // On any failure the caller gets null graphs, false and an error message over
                // MessageEvent.
                DstData = null;
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, MessageEvent);
                return false;
            }
        }

        /// <summary>CSV/TSVファイルの読込み</summary>
        private static bool ReadCsvTsvFile(string FileName, out List<GraphData> DstData, EventHandler MessageEvent)
        {
            try
            {
                // Repeats the existence and extension checks so this reader also holds on its own;
                // ReadFile only calls it for enCsv and enTsv.
                if (!File.Exists(FileName))
                {
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.FileExists,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                FileExtension Extension = GetExtension(FileName);

                if (Extension != FileExtension.enCsv && Extension != FileExtension.enTsv)
                {
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NotCompatibleFile,
                        subCode: ExceptSubCode.enSub01);
                    return false;
                }

                // The text is decoded with the encoding named by the application setting
                // TextEncode, the same setting the CSV/TSV and filter writers use, so reading and
                // writing share one encoding.
                MassStringLine Data = new MassStringLine(FileName, Encoding.GetEncoding(AppInfo.AppSetting.TextEncode));
                // Read mode over the whole file. A false result, which includes a file without any
                // numeric row, is reported as GetCsvTsvData.
                bool DataXY = GetCsvTsvData(false, 0, Data, out DstData, MessageEvent);
                UtilityError.ThrowException(
                    c: DataXY,
                    ReferencedMessage: GraphError.GetCsvTsvData,
                    subCode: ExceptSubCode.enSub02);
                return true;
            }
            catch (Exception ex)
            {
                DstData = null;
                // A UtilityException already carries its message and subCode and is passed up
                // unchanged. Anything else is wrapped with this method's message, subCode enSub03
                // and the original exception. The same pattern recurs in the other private readers
                // and writers.
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.ReadCsvTsvFile,
                        subCode: ExceptSubCode.enSub03,
                    ThrowException: ex);
                return false;
            }
        }

        /// <summary>データのチェック、または読込み</summary>
        private static bool GetCsvTsvData(bool DataCheck, int DataCheckMax, MassStringLine Data, out List<GraphData> DstData, EventHandler MessageEvent)
        {
            // One pass over the lines serves both check and read modes. Lines before the first row
            // whose first cell parses as a number are header lines that may carry a FileType
            // token, GraphType tokens, DataType tokens and title text. That first numeric row
            // fixes the column count, and every later line is treated as data. The buffers are
            // declared before try so the finally disposes them on every exit, including the early
            // check-mode returns.
            MassBuffers SrcDataX = null;
            MassBuffers SrcDataY = null;

            try
            {
                string Text;
                // Number of Y values stored so far across all series; in check mode it is the only
                // thing the result depends on.
                int SrcCount = 0;
                FileType FileFormat = FileType.enFileNon;

                List<GraphType> GraphTypeList = new List<GraphType>();
                List<DataType> DataTypeList = new List<DataType>();
                // Holds the two most recent title lines: index 0 is the newest (nearest the data)
                // and index 1 the one before it. A third title line pushes the oldest out.
                List<string[]> HeaderWord = new List<string[]> { null, null, };

                // Maps each column of a data row to a series index, or -1 for a column that
                // supplies X. It is built once, from the first data row, and reused for every
                // later row.
                List<int> SeriesNum = null;

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                // Null input is a caller error and is reported as NullData rather than as an empty
                // result.
                if (Data == null)
                {
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                int Index = 0;
                while ((Text = Data.GetLine()) != null)
                {
                    Index++;

                    #region Exit条件

                    if (DataCheck && Index > DataCheckMax)
                    {
                        DstData = null;
                        if (SrcCount == 0)
                        { return false; }
                        else
                        { return true; }
                    }

                    #endregion

                    if (Text == "") { continue; }
                    // Splits on either tab or comma, so the same parser handles CSV and TSV, and a
                    // line mixing both separators splits at each.
                    string[] Words = Regex.Split(Text, @"\t|,");

                    #region Data記録準備

                    // The first row whose first cell is numeric switches the parser to data mode.
                    // One buffer is made per column after the first, so a row of 5 cells gives 4
                    // series buffers. In XYXY layout some of these buffers never receive values
                    // and are dropped later.
                    if (SrcDataX == null && Words != null && Words.Length != 0 && double.TryParse(Words[0], out _))
                    {
                        SrcDataX = new MassBuffers(Words.Length - 1);
                        SrcDataY = new MassBuffers(Words.Length - 1);
                    }

                    #endregion

                    #region ヘッダの読込み

                    if (SrcDataX == null)
                    {
                        #region ファイル種別

                        bool FileTypeOk = false;
                        // Only the first line that contains a FileType token sets the format.
                        // Later header lines cannot change it, and their FileTypeOk stays false.
                        if (FileFormat == FileType.enFileNon)
                        {
                            for (int i = 0; i < Words.Length; i++)
                            {
                                if (GetStrToEnum(Words[i], out FileType Type)) { FileFormat = Type; FileTypeOk = true; }
                            }
                        }

                        #endregion

                        #region グラフの種別

                        bool GraphTypeOk = false;
                        // GraphType tokens are collected in column order from the first line that
                        // has any. SetHeaderXYYY writes the FileType token and the GraphType
                        // tokens on one line, so that line sets both.
                        if (GraphTypeList.Count == 0)
                        {
                            for (int i = 0; i < Words.Length; i++)
                            {
                                if (GetStrToEnum(Words[i], out GraphType Type)) { GraphTypeList.Add(Type); GraphTypeOk = true; }
                            }
                        }

                        #endregion

                        #region データの種別

                        bool DataTypeOk = false;
                        // DataType tokens are taken the same way, from the first line that has
                        // any.
                        if (DataTypeList.Count == 0)
                        {
                            for (int i = 0; i < Words.Length; i++)
                            {
                                if (GetStrToEnum(Words[i], out DataType Type)) { DataTypeList.Add(Type); DataTypeOk = true; }
                            }
                        }

                        #endregion

                        #region ヘッダ(データタイトル、識別子)

                        // A header line that set none of the three kinds is taken as a title line,
                        // unless TsvCsvIgnoreHeader is on. The previous newest line moves to index
                        // 1, so after the lines "A,B" and "t,u", index 0 holds t,u and index 1
                        // holds A,B.
                        if (!GraphConvertInfo.TsvCsvIgnoreHeader && !FileTypeOk && !GraphTypeOk && !DataTypeOk)
                        { if (HeaderWord != null) { HeaderWord[1] = HeaderWord[0]; } HeaderWord[0] = new string[Words.Length]; for (int i = 0; i < Words.Length; i++) { HeaderWord[0][i] = Words[i]; } }

                        #endregion
                    }

                    #endregion

                    #region データの読込み

                    if (SrcDataX != null)
                    {
                        #region ヘッダからデータ系列の数を出す

                        // Without a FileType token in the header, the layout comes from the
                        // FileFormat setting.
                        if (FileFormat == FileType.enFileNon)
                        { FileFormat = GraphConvertInfo.FileFormat; }

                        if (SeriesNum == null)
                        {
                            List<int> NotUseList = new List<int>();
                            NotUseList = new List<int>();

                            // NotUseList collects the X columns. XYYY uses only column 0. XYXY
                            // uses every even column, so a 4-cell row has X at 0 and 2. WYYY uses
                            // the columns whose header cell contains FileFormatWord; that needs
                            // title lines, so it is refused when headers are ignored.
                            switch (FileFormat)
                            {
                                case FileType.enGraphXYYY:
                                    NotUseList.Add(0);
                                    break;

                                case FileType.enGraphXYXY:
                                    for (int i = 0; i < Words.Length; i++)
                                    { if (i % 2 == 0) { NotUseList.Add(i); } }
                                    break;

                                case FileType.enGraphWYYY:
                                    if (GraphConvertInfo.TsvCsvIgnoreHeader)
                                    {
                                        DstData = null;
                                        UtilityError.ThrowException(
                                            c: false,
                                            ReferencedMessage: GraphError.GetCsvTsvData,
                                            subCode: ExceptSubCode.enSub01);
                                        return false;
                                    }
                                    // Searches the newest title line first and stops at the first
                                    // line that marks any column. SetHeaderXYYY and SetHeaderXYXY
                                    // put FileFormatWord into their last header line, which is
                                    // index 0 here.
                                    for (int i = 0; i < HeaderWord.Count; i++)
                                    {
                                        if (HeaderWord[i] != null)
                                        {
                                            for (int n = 0; n < HeaderWord[i].Length; n++)
                                            { if (HeaderWord[i][n].Contains(GraphConvertInfo.FileFormatWord)) { NotUseList.Add(n); } }
                                            if (NotUseList.Count != 0) { break; }
                                        }
                                    }
                                    break;

                                // Any other FileType, including enFileNon from the setting, is
                                // reported as NotCompatibleType.
                                default:
                                    DstData = null;
                                    UtilityError.ThrowException(
                                        c: false,
                                        ReferencedMessage: GraphError.NotCompatibleType,
                                        subCode: ExceptSubCode.enSub02);
                                    return false;
                            }

                            // Numbers the Y columns consecutively and leaves X columns at -1.
                            // Example: XYXY with 4 cells gives [-1, 0, -1, 1]; XYYY with 3 cells
                            // gives [-1, 0, 1].
                            SeriesNum = new List<int>();
                            int DivNum = 0;
                            bool Exist = false;
                            for (int i = 0; i < Words.Length; i++)
                            {
                                if (NotUseList.Contains(i))
                                { SeriesNum.Add(-1); }
                                else
                                {
                                    SeriesNum.Add(DivNum++);
                                    Exist = true;
                                }
                            }

                            // A layout in which every column is an X column has no series and is
                            // rejected.
                            UtilityError.ThrowException(
                                c: Exist,
                                ReferencedMessage: GraphError.GetCsvTsvData,
                                subCode: ExceptSubCode.enSub03);
                        }

                        #endregion

                        // Appends the row to the series buffers; this overload handles the first
                        // data row and all later ones alike.
                        GetCsvTsvData(SeriesNum, Words, SrcDataX, SrcDataY, ref SrcCount);
                    }

                    #endregion

                    // Progress is reported as the read position against the total length of the
                    // source.
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Data.Length, Data.Position, MessageEvent);
                }

                #region データがない

                // In check mode, a source shorter than DataCheckMax lines ends here; the answer is
                // again whether any value was stored.
                if (DataCheck)
                {
                    DstData = null;
                    if (SrcCount == 0)
                    { return false; }
                    else
                    { return true; }
                }

                // No numeric row at all, or no series buffer, gives false without ThrowException;
                // callers report it under their own message.
                if (SrcDataX == null ||
                    SrcDataX.Count == 0 ||
                    SrcDataY == null ||
                    SrcDataY.Count == 0)
                {
                    DstData = null;
                    return false;
                }

                #endregion

                #region データ種別が足りないときの補完

                // Pads the type lists to one entry per buffer with Normal defaults. Example: one
                // GraphType token and three buffers give [token, Normal, Normal]. Tokens are
                // matched to series by position, so a header with fewer tokens only types the
                // first series.
                for (int i = 0; i < SrcDataX.Count; i++)
                { if (i >= GraphTypeList.Count) { GraphTypeList.Add(GraphType.enGraphNormal); } }
                for (int i = 0; i < SrcDataX.Count; i++)
                { if (i >= DataTypeList.Count) { DataTypeList.Add(DataType.enDataNormal); } }

                #endregion

                #region データを昇順に

                // A series whose first X is larger than its last is reversed in place, X and Y
                // together, so descending input becomes ascending. Only the two ends are compared
                // and the values are not sorted: 3,2,1 becomes 1,2,3, while 1,3,2 is left as read.
                for (int A = 0; A < SrcDataX.Count; A++)
                {
                    if (SrcDataX[A].Length != 0 && SrcDataX[A][0] > SrcDataX[A].Last())
                    {
                        for (int S = 0; S < SrcDataX[A].Length / 2; S++)
                        {
                            double tmpX = SrcDataX[A][S];
                            double tmpY = SrcDataY[A][S];
                            SrcDataX[A][S] = SrcDataX[A][SrcDataX[A].Length - 1 - S];
                            SrcDataY[A][S] = SrcDataY[A][SrcDataY[A].Length - 1 - S];
                            SrcDataX[A][SrcDataX[A].Length - 1 - S] = tmpX;
                            SrcDataY[A][SrcDataY[A].Length - 1 - S] = tmpY;
                        }
                    }
                }

                #endregion

                #region ヘッダの抽出

                // HeaderWord[0], the line nearest the data, goes into the local MainTitle, and
                // HeaderWord[1] goes into SubTitle. The call below passes them to
                // RemovePointInterpolation the other way round. GraphData.SubTitle therefore comes
                // from the nearest line and GraphData.MainTitle from the one above it, the order
                // in which SetHeaderXYYY writes main titles and then sub titles.
                GetCsvTsvTitle(SeriesNum, HeaderWord[0], out string[] MainTitle, SrcDataX.Count);
                GetCsvTsvTitle(SeriesNum, HeaderWord[1], out string[] SubTitle, SrcDataX.Count);

                #endregion

                DstData = new List<GraphData>();
                for (int i = 0; i < SrcDataX.Count; i++)
                {
                    // Buffers that received no values are skipped, so the list can be shorter than
                    // the buffer count, and indexes in DstData need not match column positions. If
                    // every buffer is empty, the method still returns true with an empty list.
                    if (SrcDataX[i].Length != 0 && SrcDataY[i].Length != 0)
                    {
                        RemovePointInterpolation(GraphTypeList[i], DataTypeList[i], SubTitle[i], MainTitle[i], SrcDataX[i], SrcDataY[i], out GraphData GraphDat, MessageEvent);
                        { DstData.Add(GraphDat); }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                DstData = null;
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.GetCsvTsvData,
                    subCode: ExceptSubCode.enSub04,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                // The buffers are disposed on every exit; by then RemovePointInterpolation has
                // finished reading them.
                SrcDataX?.Dispose();
                SrcDataY?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>CSV/TSVファイルのヘッダの取得</summary>
        private static void GetCsvTsvTitle(List<int> SeriesNum, string[] Title, out string[] DstTitle, int DataLength)
        {
            // A title line of at least two cells loses the cells that sit above X columns, leaving
            // one title per series. Example: "time,a,b" with SeriesNum [-1, 0, 1] becomes [a, b].
            // A one-cell line is kept as is, so its only cell titles series 0.
            if (Title != null && Title.Length >= 2)
            {
                List<string> List = new List<string>();
                for (int i = 0; i < Title.Length; i++)
                { if (SeriesNum[i] != -1) { List.Add(Title[i]); } }  //含まれていればタイトルを除外
                Title = List.ToArray();
            }

            // The result has exactly DataLength entries: missing titles become empty strings and
            // surplus ones are dropped. With DataLength 3 and titles [a, b], the result is [a, b,
            // ""].
            List<string> DataList = new List<string>();
            for (int i = 0; i < DataLength; i++)
            {
                if (Title == null) { DataList.Add(""); }
                else if (i < Title.Length) { DataList.Add(Title[i]); }
                else { DataList.Add(""); }
            }

            DstTitle = DataList.ToArray();
        }

        /// <summary>CSV/TSVファイルのデータの取得</summary>
        private static void GetCsvTsvData(List<int> SeriesNum, string[] Word, MassBuffers DataX, MassBuffers DataY, ref int Count)
        {
            // Incomplete arguments make the row a no-op rather than an error. Count is raised by
            // one for each value stored.
            if (SeriesNum == null || SeriesNum.Count == 0 ||
                Word == null || Word.Length == 0 ||
                DataX == null ||
                DataY == null)
            { return; }

            double Tmp = 0.0;

            // Tmp carries the X value from the nearest X column to the left, so in WYYY layout
            // each Y column is paired with the X column before it. A Y column with no X column to
            // its left pairs with 0.0.
            for (int i = 0; i < Word.Length; i++)
            {
                // With n cells on the first data row there are n-1 buffers and n SeriesNum
                // entries. This check stops at column n, so cells beyond the first row's width are
                // ignored.
                if (i - 1 >= DataX.Count) { break; }

                if (SeriesNum[i] == -1)
                { //X値候補
                    // An X cell that is not a number makes the loop skip the following cell as
                    // well, and TryParse leaves Tmp at 0 for the Y cells after that.
                    if (!double.TryParse(Word[i], out Tmp)) { i++; }
                    continue;
                }

                // Non-numeric or empty Y cells are skipped, so the series of one file can end up
                // with different lengths.
                if (double.TryParse(Word[i], out double DblData))
                { //データ追加
                    int d = SeriesNum[i];
                    // A series index outside the buffers abandons the rest of the row.
                    if (d >= DataX.Count || d >= DataY.Count) { return; }
                    DataX[d].Add(Tmp);
                    DataY[d].Add(DblData);
                    Count++;
                }
            }
        }

        #endregion

        #region バイナリ読込み

        /// <summary>バイナリファイルの読込み</summary>
        private static bool ReadBinaryFile(string FileName, out List<GraphData> DstData, EventHandler MessageEvent)
        {
            // Reads the layout written by WriteSectionedBinaryGraphs, in this order: one byte
            // series count C, C GraphType bytes, C DataType bytes, an Int16 title width L, an
            // Int32 point count N, C main titles and then C sub titles of L bytes each, N doubles
            // of shared X, and C blocks of N doubles of Y. Multi-byte numbers go through
            // BitConverter, so they use the machine's byte order, as the writer does.
            FileStream DstStream = null;

            MassBuffer Time = null;
            MassBuffers DataX = null;
            MassBuffers DataY = null;

            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                UtilityError.ThrowException(
                    c: File.Exists(FileName),
                    ReferencedMessage: GraphError.FileExists,
                    subCode: ExceptSubCode.enSub00);

                FileExtension Extension = GetExtension(FileName);
                if (Extension != FileExtension.enSb)
                {
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NotCompatibleFile,
                        subCode: ExceptSubCode.enSub01);
                    return false;
                }

                #endregion

                DstStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                byte[] SrcData = new byte[] { 0 };

                #region データ数

                DstStream.Read(SrcData, 0, SrcData.Length);
                // The series count is one byte, so a file can describe at most 255 series.
                int Count = SrcData[0];
                SrcData = new byte[Count];

                #endregion

                #region グラフ種別

                DstStream.Read(SrcData, 0, SrcData.Length);
                GraphType[] ByteGraph = new GraphType[Count];
                for (int i = 0; i < Count; i++)
                {
                    ByteGraph[i] = GraphType.enGraphNormal;
                    // Bytes that do not map to a GraphType fall back to Normal; DataType bytes
                    // below are treated the same way.
                    if (GetIntToEnum(SrcData[i], out GraphType Type)) { ByteGraph[i] = Type; }
                }

                #endregion

                #region データ種別

                SrcData = new byte[Count];
                DstStream.Read(SrcData, 0, SrcData.Length);
                DataType[] ByteData = new DataType[Count];
                for (int i = 0; i < Count; i++)
                {
                    ByteData[i] = DataType.enDataNormal;
                    if (GetIntToEnum(SrcData[i], out DataType Type)) { ByteData[i] = Type; }
                }

                #endregion

                #region １データの最大文字数

                SrcData = new byte[2];
                DstStream.Read(SrcData, 0, SrcData.Length);
                // Width of each title field in bytes. WriteFile passes 200, but the reader takes
                // whatever the file states.
                short Length = BitConverter.ToInt16(SrcData, 0);

                #endregion

                #region データ数

                SrcData = new byte[4];
                DstStream.Read(SrcData, 0, SrcData.Length);
                // Points per series. Every series shares the same X block, so one count serves
                // all.
                int Count2 = BitConverter.ToInt32(SrcData, 0);

                #endregion

                #region データタイトルの取得

                // Titles are fixed-width fields of L bytes each, converted to text by
                // Utility.ByteToString.
                SrcData = new byte[Length];
                string[] MainTitle = new string[Count];
                for (int i = 0; i < Count; i++)
                {
                    DstStream.Read(SrcData, 0, SrcData.Length);
                    Utility.ByteToString(SrcData, out string sData);
                    MainTitle[i] = sData;
                }

                #endregion

                #region 識別子タイトルの取得

                SrcData = new byte[Length];
                string[] SubTitle = new string[Count];
                for (int i = 0; i < Count; i++)
                {
                    DstStream.Read(SrcData, 0, SrcData.Length);
                    Utility.ByteToString(SrcData, out string sData);
                    SubTitle[i] = sData;
                }

                #endregion

                #region データの取得

                // The shared X values are read once into Time and looked up by index for every
                // series below.
                Time = new MassBuffer();
                SrcData = new byte[8];
                for (int i = 0; i < Count2; i++)
                {
                    DstStream.Read(SrcData, 0, SrcData.Length);
                    Time.Add(BitConverter.ToDouble(SrcData, 0));
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Count2, i, MessageEvent);
                }

                DataX = new MassBuffers(Count);
                DataY = new MassBuffers(Count);
                for (int i = 0; i < Count; i++)
                {
                    for (int n = 0; n < Count2; n++)
                    {
                        DstStream.Read(SrcData, 0, SrcData.Length);
                        double dd = BitConverter.ToDouble(SrcData, 0);
                        // Values that CheckData rejects are dropped together with their X. These
                        // include the double.MaxValue markers the writer stores for points outside
                        // a graph's range, so a series can end up with fewer than N points.
                        if (CheckData(dd))
                        {
                            DataX[i].Add(Time[n]);
                            DataY[i].Add(dd);
                        }
                        // Progress restarts from zero for each series.
                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Count2, n, MessageEvent);
                    }
                }

                DstData = new List<GraphData>();
                for (int i = 0; i < Count; i++)
                {
                    if (DataX[i].Length != 0 && DataY[i].Length != 0)
                    {
                        // Unlike the CSV/TSV path, titles are passed in parameter order: MainTitle
                        // from the first title block, SubTitle from the second.
                        RemovePointInterpolation(ByteGraph[i], ByteData[i], MainTitle[i], SubTitle[i], DataX[i], DataY[i], out GraphData GraphDat, MessageEvent);
                        { DstData.Add(GraphDat); }
                    }
                }
                return true;

                #endregion
            }
            catch (Exception ex)
            {
                DstData = null;
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.ReadBinaryFile,
                    subCode: ExceptSubCode.enSub02,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                DstStream?.Dispose();

                Time?.Dispose();
                DataX?.Dispose();
                DataY?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>日置バイナリファイルの読込み</summary>
        private static bool ReadBinaryHiokiFile(string FileName, out List<GraphData> DstData, EventHandler MessageEvent)
        {
            // Handles two header variants. A file starting with the 9-character id checked below
            // gets the fixed-offset 1024-byte header reader; anything else gets the 512-byte
            // record reader. Both fill a HiokiFile that ReadHiokiData uses to decode samples. Each
            // channel then becomes a graph, and when triggers are found, all graphs are shifted by
            // one common X offset.
            MassBuffers Value = null;
            MassBuffers Time = null;

            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                UtilityError.ThrowException(
                    c: File.Exists(FileName),
                    ReferencedMessage: GraphError.FileExists,
                    subCode: ExceptSubCode.enSub00);

                FileExtension Extension = GetExtension(FileName);
                if (Extension != FileExtension.enMem)
                {
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NotCompatibleFile,
                        subCode: ExceptSubCode.enSub01);
                    return false;
                }

                #endregion

                byte[] b = new byte[9];
                // Only the first 9 bytes are read here; the header readers open the file again
                // themselves.
                using (FileStream HiokiStream = new FileStream(FileName, FileMode.Open, FileAccess.Read)) { HiokiStream.Read(b, 0, b.Length); }
                UtilityError.ThrowException(
                    c: Utility.ByteToString(b, out string head),
                    ReferencedMessage: GraphError.ByteToString,
                    subCode: ExceptSubCode.enSub02);

                HiokiFile HiokiHeader;
                if (head == "HIOKI8825")
                {
                    UtilityError.ThrowException(
                        c: ReadHiokiHeader8840(FileName, out HiokiHeader),
                        ReferencedMessage: GraphError.ReadHiokiHeader8840,
                        subCode: ExceptSubCode.enSub03);
                }
                else
                {
                    UtilityError.ThrowException(
                        c: ReadHiokiHeader(FileName, out HiokiHeader),
                        ReferencedMessage: GraphError.ReadHiokiHeader,
                        subCode: ExceptSubCode.enSub04);
                }

                // The names are the reverse of the content. ReadHiokiData puts times into its
                // DataX parameter (Value here) and samples into DataY (Time here), and they are
                // passed on in that order, so each graph has time as X and the sample as Y.
                Value = new MassBuffers(HiokiHeader.Channel.Count);
                Time = new MassBuffers(HiokiHeader.Channel.Count);
                UtilityError.ThrowException(
                    c: ReadHiokiData(FileName, HiokiHeader, Value, Time),
                    ReferencedMessage: GraphError.ReadHiokiData,
                    subCode: ExceptSubCode.enSub05);

                DstData = new List<GraphData>();
                // Both header readers fill the trigger lists once per channel, so index i
                // addresses the same channel in Channel, TrigerEnabled, TrigerUp and TrigerLevel.
                for (int i = 0; i < HiokiHeader.Channel.Count; i++)
                {
                    if (Value[i].Length != 0 && Time[i].Length != 0)
                    {
                        // Every channel graph is built with Normal graph and data types, a fixed
                        // main title and sub titles numbered from CH-1. ReadFile later replaces
                        // the main title with the file name.
                        RemovePointInterpolation(
                            GraphType: GraphType.enGraphNormal,
                            DataType: DataType.enDataNormal,
                            MainTitle: "Hioki",
                            SubTitle: "CH-" + (i + 1),
                            SrcDataX: Value[i],
                            SrcDataY: Time[i],
                            DstData: out GraphData GraphDat,
                            MessageEvent: MessageEvent);

                        bool Enable = false;
                        if (HiokiHeader.TrigerEnabled[i])
                        {
                            double Shift = 0.0;
                            // Finds the first point at or above the level (rising, TrigerUp) or at
                            // or below it (falling), and stores the negated X of that point.
                            // Example: a rising trigger at level 0.5, first met at X 0.002, gives
                            // Shift -0.002.
                            for (int n = 0; n < GraphDat.PlotDataX_Ref.Length; n++)
                            {
                                if (HiokiHeader.TrigerUp[i])
                                {
                                    if (GraphDat.PlotDataY_Ref[n] >= HiokiHeader.TrigerLevel[i])
                                    {
                                        Shift = -GraphDat.PlotDataX_Ref[n]; Enable = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (GraphDat.PlotDataY_Ref[n] <= HiokiHeader.TrigerLevel[i])
                                    {
                                        Shift = -GraphDat.PlotDataX_Ref[n]; Enable = true;
                                        break;
                                    }
                                }
                            }
                            if (Enable) { HiokiHeader.TrigerShift.Add(Shift); }
                        }

                        DstData.Add(GraphDat);
                    }
                }

                // HiokiHeader.TrigerShift holds one entry per channel whose trigger was found, so it
                // is not indexed by channel.
                List<double> TrigerShift = new List<double>(HiokiHeader.TrigerShift);
                if (TrigerShift.Count != 0)
                {
                    double MovedTime = 0.0;
                    // With OR triggering, the first channel to trigger (the largest shift) sets
                    // the origin, and otherwise the last one (the smallest). The chosen shift moves
                    // every graph's origin by the same amount, so the channels stay aligned with
                    // each other.
                    if (HiokiHeader.TrigerOr)
                    { MovedTime = TrigerShift.Max(); }
                    else
                    { MovedTime = TrigerShift.Min(); }
                    foreach (GraphData Dat in DstData)
                    { Dat.EditOrigin(MovedTime, 0.0); }
                }

                return true;
            }
            catch (Exception ex)
            {
                DstData = null;
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.ReadBinaryHiokiFile,
                    subCode: ExceptSubCode.enSub06,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                Value?.Dispose();
                Time?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>日置ファイルデータを取得</summary>
        private static bool ReadHiokiData(string FileName, HiokiFile HiokiHeader, MassBuffers DataX, MassBuffers DataY)
        {
            // Decodes Dtcnt points per channel from the data block. The block start and the
            // formula depend on Tip. Samples are two bytes each, high byte first in every formula,
            // and interleaved by channel: point 0 of every channel, then point 1, and so on. Each
            // raw count is multiplied by the channel's AmpRangeDbl and divided by VoltageLength,
            // with Scale and Offset applied only for Tip 40 and 41. X values are then generated
            // from the time header fields.
            FileStream DataStream = null;

            try
            {
                #region 変数チェック

                if (DataX == null || DataY == null)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                DataStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);

                byte[] SrcData = new byte[2];
                switch (HiokiHeader.Tip)
                {
                    case 40:
                
                        // The block start for Tip 40 is 1024 bytes per Hd plus
                        // Dtcnt*2*(Channel.Count-1). Example: Hd 2, Dtcnt 1000 and 3 channels give
                        // 2048 + 4000 = 6048.
                        long Index40 = 1024 * HiokiHeader.Hd + HiokiHeader.Dtcnt * 2 * (HiokiHeader.Channel.Count - 1);
                        DataStream.Seek(Index40, SeekOrigin.Begin);
                        for (int i = 0; i < HiokiHeader.Dtcnt; i++)
                        {
                            for (int j = 0; j < HiokiHeader.Channel.Count; j++)
                            {
                                DataStream.Read(SrcData, 0, SrcData.Length);
                                // The raw value is (first byte - 8) * 256 + second byte. Example:
                                // bytes 0x09 0x10 give 256 + 16 = 272. With AmpRangeDbl 0.5,
                                // VoltageLength 80, Scale 1 and Offset 0, the sample is 272 * 0.5
                                // / 80 = 1.7.
                                double val = ((((SrcData[0] - 8) * 256 + SrcData[1]) * HiokiHeader.AmpRangeDbl[j]) / HiokiHeader.VoltageLength * HiokiHeader.Scale[j]) + HiokiHeader.Offset[j];
                                DataY[j].Add(val);
                            }
                        }
                        break;

                    case 41:
                
                        // Tip 41, 47, 8880 and 86 all start at 512 bytes per Hd, directly after
                        // the header blocks that ReadHiokiHeader walked.
                        long Index41 = 512 * HiokiHeader.Hd;
                        DataStream.Seek(Index41, SeekOrigin.Begin);
                        for (int kk = 0; kk < HiokiHeader.Dtcnt; kk++)
                        {
                            for (int jj = 0; jj < HiokiHeader.Channel.Count; jj++)
                            {
                                DataStream.Read(SrcData, 0, SrcData.Length);
                                // (b0 & 0x7F) - (b0 & 0x80) reads the first byte as a signed
                                // value, so the pair is a signed 16-bit count. Example: 0xFF 0x38
                                // gives (127 - 128) * 256 + 56 = -200.
                                double val41 = (((((SrcData[0] & 0x7F) - (SrcData[0] & 0x80)) * 256) + SrcData[1]) * HiokiHeader.AmpRangeDbl[jj] / HiokiHeader.VoltageLength * HiokiHeader.Scale[jj]) + HiokiHeader.Offset[jj];
                                DataY[jj].Add(val41);
                            }
                        }
                        break;

                    case 47:

                        long Index47 = 512 * HiokiHeader.Hd;
                        DataStream.Seek(Index47, SeekOrigin.Begin);
                        for (int rr = 0; rr < HiokiHeader.Dtcnt; rr++)
                        {
                            for (int jj = 0; jj < HiokiHeader.Channel.Count; jj++)
                            {
                                DataStream.Read(SrcData, 0, SrcData.Length);
                                // Scale and Offset are not applied in this branch or in the Tip
                                // 8880 branch; the result is the range-scaled count only.
                                double val47 = ((((SrcData[0] - 0x40) * 256) + SrcData[1] - 0x4000) * HiokiHeader.AmpRangeDbl[jj] / HiokiHeader.VoltageLength);
                                DataY[jj].Add(val47);
                            }
                        }
                        break;

                    case 8880:

                        long Index8880 = 512 * HiokiHeader.Hd;
                        DataStream.Seek(Index8880, SeekOrigin.Begin);
                        for (int i = 0; i < HiokiHeader.Dtcnt; i++)
                        {
                            for (int j = 0; j < HiokiHeader.Channel.Count; j++)
                            {
                                DataStream.Read(SrcData, 0, SrcData.Length);
                                // Unsigned count minus 0x2000. Example: 0x20 0x10 gives 8208 -
                                // 8192 = 16.
                                double val = ((SrcData[0] * 256 + SrcData[1] - 0x2000) * HiokiHeader.AmpRangeDbl[j] / HiokiHeader.VoltageLength);
                                DataY[j].Add(val);
                            }
                        }
                        break;

                    case 86:
                        {
                            long Index86 = 512 * HiokiHeader.Hd;
                            DataStream.Seek(Index86, SeekOrigin.Begin);
                            // The Tip 86 branch first reads the 8-byte tag at the block start;
                            // GetString reports whether the bytes converted to text.
                            bool BoolFunc = GetString(DataStream, 8, out string head);
                            UtilityError.ThrowException(
                                c: BoolFunc,
                                ReferencedMessage: "ﾊﾞｲﾅﾘｰﾌｧｲﾙ読込みでの異常",
                                subCode: ExceptSubCode.enSub01);
                            if (head != "LWBBWINF")
                            {
                                UtilityError.ThrowException(
                                    c: BoolFunc,
                                    ReferencedMessage: "ﾊﾞｲﾅﾘｰﾌｧｲﾙ読込みでの異常",
                                    subCode: ExceptSubCode.enSub02);
                            }

                            long Pos = 512 * HiokiHeader.Hd + 16; DataStream.Seek(Pos, SeekOrigin.Begin);
                            GetInt32(DataStream, out int DataMan);

                            Pos = 512 * HiokiHeader.Hd + 32;
                            float[,] gain = new float[15, 3];
                            int idx = 0;
                            while (true)
                            {
                                DataStream.Seek(Pos, SeekOrigin.Begin);
                                BoolFunc = GetString(DataStream, 8, out head);
                                UtilityError.ThrowException(
                                    c: BoolFunc,
                                    ReferencedMessage: "ﾊﾞｲﾅﾘｰﾌｧｲﾙ読込みでの異常",
                                    subCode: ExceptSubCode.enSub03);
                                if (head != "SXACAWMN") { break; }

                                DataStream.Seek(Pos + 14, SeekOrigin.Begin);
                                GetInt16(DataStream, out short DataHeader2);

                                DataStream.Seek(Pos + DataHeader2 + 49, SeekOrigin.Begin);
                                GetInt32(DataStream, out DataMan);
                                DataStream.Seek(Pos + DataHeader2 + 50, SeekOrigin.Begin);
                                GetByte(DataStream, out byte DataExp);
                                if (DataExp > 127) { gain[idx, 0] = DataMan * 10^DataExp - 256; } else { gain[idx, 0] = DataMan * 10^DataExp; }

                                DataStream.Seek(Pos + DataHeader2 + 54, SeekOrigin.Begin);
                                GetInt32(DataStream, out DataMan);
                                DataStream.Seek(Pos + DataHeader2 + 55, SeekOrigin.Begin);
                                GetByte(DataStream, out DataExp);
                                if (DataExp > 127) { gain[idx, 1] = DataMan * 10^DataExp - 256; } else { gain[idx, 1] = DataMan * 10^DataExp; }

                                DataStream.Seek(Pos + DataMan + 59, SeekOrigin.Begin);
                                GetInt16(DataStream, out DataHeader2);
                                gain[idx, 2] = DataHeader2;
                            }
                        }
                        break;
                }

                double timeRange = 0.0;
                // Picks the divisor that turns the time unit into seconds. The order matters: "ms"
                // and "us" also contain "s", so they are tested first. "mi" comes last and divides
                // by 1/60, which multiplies by 60. Any other unit is a HiokiTimeData error.
                if (HiokiHeader.TimeRangeStr.Contains("ms")) { timeRange = 1000.0; }
                else if (HiokiHeader.TimeRangeStr.Contains("us")) { timeRange = 1000000.0; }
                else if (HiokiHeader.TimeRangeStr.Contains("s")) { timeRange = 1.0; }
                else if (HiokiHeader.TimeRangeStr.Contains("mi")) { timeRange = 1.0 / 60.0; }
                else
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.HiokiTimeData,
                        subCode: ExceptSubCode.enSub04);
                    return false;
                }
                for (int i = 0; i < HiokiHeader.Dtcnt; i++)
                {
                    // The time of point i is i * TimeRange / TimeLength in the header unit, then
                    // converted to seconds. Example: TimeRange 5, unit ms and TimeLength 100 give
                    // a step of 0.05 ms = 0.00005 s, so point 200 lands at 0.01 s. Every channel
                    // gets the same X values.
                    double val = (i * (double)HiokiHeader.TimeRange / HiokiHeader.TimeLength) / timeRange;
                    for (int j = 0; j < HiokiHeader.Channel.Count; j++)
                    { DataX[j].Add(val); }
                }

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.ReadHiokiData,
                    subCode: ExceptSubCode.enSub05,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                DataStream?.Dispose();
            }
        }

        private static void GetByte(FileStream FileStream, out byte DstData)
        {
            // Reads at the stream's current position, so callers Seek first; the position moves on
            // by the bytes read. Byte order for the 16- and 32-bit variants is left to the Utility
            // converters.
            byte[] SrcData = new byte[1];
            FileStream.Read(SrcData, 0, SrcData.Length);
            DstData = SrcData[0];
        }
        private static void GetInt16(FileStream FileStream, out short DstData)
        {
            byte[] SrcData = new byte[2];
            FileStream.Read(SrcData, 0, SrcData.Length);
            Utility.ByteToInt16(SrcData[0], SrcData[1], out DstData);
        }
        private static void GetInt32(FileStream FileStream, out int DstData)
        {
            byte[] SrcData = new byte[4];
            FileStream.Read(SrcData, 0, SrcData.Length);
            Utility.ByteToInt32(SrcData[0], SrcData[1], SrcData[2], SrcData[3], out DstData);
        }
        private static bool GetString(FileStream FileStream, int ByteLength, out string DstData)
        {
            // On a failed text conversion, DstData is set to the empty string and false is
            // returned.
            byte[] SrcData = new byte[ByteLength];
            FileStream.Read(SrcData, 0, SrcData.Length);
            if (!Utility.ByteToString(SrcData, out DstData))
            {
                DstData = "";
                return false;
            }

            return true;
        }

        /// <summary>日置ファイルのヘッダ情報を取得 -日置8840専用</summary>
        private static bool ReadHiokiHeader8840(string FileName, out HiokiFile HiokiHeader)
        {
            // Parses the 1024-byte fixed header, where each field is ASCII text at a fixed byte
            // offset, read through the byte-offset helpers GetInt64, GetString and GetInt64_Str.
            // Tip, TimeLength and VoltageLength are fixed for this variant. Every channel gets
            // Scale 1, Offset 0 and no trigger.
            FileStream FileStream = null;

            try
            {
                HiokiHeader = new HiokiFile
                {
                    Tip = 40,
                    TimeLength = 100,
                    VoltageLength = 80,
                };

                FileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                byte[] b = new byte[1024];
                FileStream.Read(b, 0, b.Length);

                // The point count follows the 9-byte "HIOKI8825" id.
                UtilityError.ThrowException(
                    c: GetInt64(b, 9, 7, out HiokiHeader.Dtcnt),
                    ReferencedMessage: GraphError.GetInt64,
                    subCode: ExceptSubCode.enSub00);
                // Hd comes from the 2 bytes at offset 16 and feeds the Tip 40 data offset in
                // ReadHiokiData.
                UtilityError.ThrowException(
                    c: GetInt64(b, 16, 2, out HiokiHeader.Hd),
                    ReferencedMessage: GraphError.GetInt64,
                    subCode: ExceptSubCode.enSub01);

                UtilityError.ThrowException(
                    c: GetString(b, 25, 8, out HiokiHeader.TrigerDate),
                    ReferencedMessage: GraphError.GetString,
                    subCode: ExceptSubCode.enSub02);
                UtilityError.ThrowException(
                    c: GetString(b, 34, 8, out HiokiHeader.TrigerTime),
                    ReferencedMessage: GraphError.GetString,
                    subCode: ExceptSubCode.enSub03);

                UtilityError.ThrowException(
                    c: GetInt64_Str(b, 76, 8, out HiokiHeader.RecordDiv, out string Str76),
                    ReferencedMessage: GraphError.GetInt64_Str,
                    subCode: ExceptSubCode.enSub04);
                // A RecordDiv field with the suffix kDIV is scaled by 1000: "5kDIV" gives digits 5
                // and suffix kDIV, so RecordDiv becomes 5000.
                if (Str76 == "kDIV") { HiokiHeader.RecordDiv = HiokiHeader.RecordDiv * 1000; }
                // TimeRange keeps its unit suffix in TimeRangeStr, which ReadHiokiData uses to
                // pick the divisor to seconds.
                UtilityError.ThrowException(
                    c: GetInt64_Str(b, 94, 9, out HiokiHeader.TimeRange, out HiokiHeader.TimeRangeStr),
                    ReferencedMessage: GraphError.GetInt64_Str,
                    subCode: ExceptSubCode.enSub05);

                // Eight flag bytes from offset 117 enable channels: a '1' at 117 + ch adds channel
                // ch + 1, and its range field is read from 139 + 28 * ch. Example: ch 2 uses flag
                // byte 119 and range bytes 195 to 204.
                for (int ch = 0; ch < 8; ch++)
                {
                    if (b[117 + ch] == '1')
                    {
                        HiokiHeader.Channel.Add(ch + 1);

                        UtilityError.ThrowException(
                            c: GetInt64_Str(b, 139 + (ch * 28), 10, out long AmpRange, out string AmpRangeStr),
                            ReferencedMessage: GraphError.GetInt64_Str,
                            subCode: ExceptSubCode.enSub06);

                        GetVoltage(AmpRange, AmpRangeStr, out double AmpRangeDbl);
                        HiokiHeader.AmpRangeDbl.Add(AmpRangeDbl);
                        HiokiHeader.AmpRange.Add(AmpRange);
                        HiokiHeader.AmpRangeStr.Add(AmpRangeStr);
                        HiokiHeader.Scale.Add(1.0);
                        HiokiHeader.Offset.Add(0.0);
                        // No trigger fields either: the channel gets the same placeholders as an
                        // untriggered channel of the record header, so its trigger is off.
                        HiokiHeader.TrigerLevel.Add(0);
                        HiokiHeader.TrigerUp.Add(true);
                        HiokiHeader.TrigerEnabled.Add(false);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                HiokiHeader = null;
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.ReadHiokiHeader8840,
                    subCode: ExceptSubCode.enSub07,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                FileStream?.Dispose();
            }
        }
        /// <summary>
        /// Splits a fixed-width text field into a number and a unit: only digits are kept for
        /// IntData, and everything else goes to StrData. Example: "500mV" gives 500 and "mV". Signs
        /// and decimal points are not digits, so "1.5V" gives 15 and ".V".
        /// </summary>
        private static bool GetInt64_Str(byte[] SrcData, int ByteIndex, int ByteLength, out long IntData, out string StrData)
        {
            byte[] DataByte = GetByte(SrcData, ByteIndex, ByteLength);
            if (DataByte == null)
            {
                IntData = 0; StrData = "";
                return false;
            }
            if (!Utility.ByteToString(DataByte, out string DblStr))
            {
                IntData = 0; StrData = "";
                return false;
            }
            if (!Utility.StringToInt64(Regex.Replace(DblStr, @"[^0-9]", ""), out IntData))
            {
                IntData = 0; StrData = "";
                return false;
            }
            StrData = Regex.Replace(DblStr, @"[0-9]", "");
            return true;
        }
        /// <summary>
        /// Parses the whole field as a double through Utility.StringToDbl, with no unit split; any
        /// failure gives 0 and false.
        /// </summary>
        private static bool GetDbl(byte[] SrcData, int ByteIndex, int ByteLength, out double DblData)
        {
            byte[] DataByte = GetByte(SrcData, ByteIndex, ByteLength);
            if (DataByte == null)
            {
                DblData = 0;
                return false;
            }
            if (!Utility.ByteToString(DataByte, out string DblStr))
            {
                DblData = 0;
                return false;
            }
            if (!Utility.StringToDbl(DblStr, out DblData))
            {
                DblData = 0;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Whole-field integer parse. A field with a unit suffix fails here, which is why unit
        /// fields go through GetInt64_Str.
        /// </summary>
        private static bool GetInt64(byte[] SrcData, int ByteIndex, int ByteLength, out long IntData)
        {
            byte[] DataByte = GetByte(SrcData, ByteIndex, ByteLength);
            if (DataByte == null)
            {
                IntData = 0;
                return false;
            }
            if (!Utility.ByteToString(DataByte, out string DblStr))
            {
                IntData = 0;
                return false;
            }
            if (!Utility.StringToInt64(DblStr, out IntData))
            {
                IntData = 0;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the field text, or "" with false when the byte range or the conversion fails.
        /// </summary>
        private static bool GetString(byte[] SrcData, int ByteIndex, int ByteLength, out string DstData)
        {
            byte[] DataByte = GetByte(SrcData, ByteIndex, ByteLength);
            if (DataByte == null)
            {
                DstData = "";
                return false;
            }
            if (!Utility.ByteToString(DataByte, out DstData))
            {
                DstData = "";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Copies ByteLength bytes starting at ByteIndex. Any index past the end makes the whole
        /// result null, so a truncated header turns into false from the calling helper. Example: a
        /// 1024-byte header with index 1020 and length 10 gives null.
        /// </summary>
        private static byte[] GetByte(byte[] SrcData, int ByteIndex, int ByteLength)
        {
            #region 変数チェック

            if (SrcData == null || SrcData.Length == 0 || ByteIndex < 0 || ByteLength < 0)
            { return null; }

            #endregion

            byte[] b = new byte[ByteLength];
            for (int i = 0; i < ByteLength; i++)
            {
                int Index = ByteIndex + i;
                if (Index < 0 || Index >= SrcData.Length) { return null; }
                b[i] = SrcData[Index];
            }
            return b;
        }

        /// <summary>日置ファイルのヘッダ情報を取得</summary>
        private static bool ReadHiokiHeader(string FileName, out HiokiFile HiokiHeader)
        {
            // Parses the 512-byte record header. The first block is cut into 12-byte records
            // addressed by record number; for example, record 14 covers bytes 168 to 179. Record 0
            // must read "HW". The other records give the header block count Hd, the Tip selector,
            // the point count, the time and voltage fields and the OR trigger flag. The blocks
            // that follow are scanned for channel descriptions.
            FileStream FileStream = null;

            try
            {
                HiokiHeader = new HiokiFile();

                FileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                byte[] b = new byte[512];
                FileStream.Read(b, 0, b.Length);

                UtilityError.ThrowException(
                    c: GetRecord(b, 0, 12, out string type),
                    ReferencedMessage: GraphError.GetRecord,
                    subCode: ExceptSubCode.enSub00);
                // A first record other than "HW" is reported as HiokiHwHeader.
                if (type != "HW")
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.HiokiHwHeader,
                        subCode: ExceptSubCode.enSub01);
                }

                UtilityError.ThrowException(
                    c: GetRecord(b, 1, 12, out HiokiHeader.Hd),
                    ReferencedMessage: GraphError.GetRecord,
                    subCode: ExceptSubCode.enSub02);

                UtilityError.ThrowException(
                    c: GetRecord(b, 2, 12, out string MR),
                    ReferencedMessage: GraphError.GetRecord,
                    subCode: ExceptSubCode.enSub03);
                // The text of record 2 selects Tip, which chooses the decoding branch in
                // ReadHiokiData; unlisted texts are reported as HiokiModel.
                if (MR == "8807" || MR == "8835" || MR == "8841") { HiokiHeader.Tip = 41; }
                else if (MR == "MR8880") { HiokiHeader.Tip = 8880; }
                else if (MR == "8847") { HiokiHeader.Tip = 47; }
                else if (MR == "886") { HiokiHeader.Tip = 86; }
                else
                {
                    HiokiHeader.Tip = 0;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.HiokiModel,
                        subCode: ExceptSubCode.enSub04);
                }

                UtilityError.ThrowException(
                    c: GetRecord(b, 4, 12, out type),
                    ReferencedMessage: GraphError.GetRecord,
                    subCode: ExceptSubCode.enSub05);
                HiokiHeader.RmsFlg = false;
                if (type == "RMS") { HiokiHeader.RmsFlg = true; }

                UtilityError.ThrowException(
                    c: GetRecordInt64(b, 5, 12, out HiokiHeader.RecordDiv, out _),
                    ReferencedMessage: GraphError.GetRecordInt64,
                    subCode: ExceptSubCode.enSub06);
                UtilityError.ThrowException(
                    c: GetRecord(b, 6, 12, out HiokiHeader.Dtcnt),
                    ReferencedMessage: GraphError.GetRecord,
                    subCode: ExceptSubCode.enSub07);

                UtilityError.ThrowException(
                    c: GetRecord(b, 7, 12, out HiokiHeader.TrigerDate),
                    ReferencedMessage: GraphError.GetRecord,
                    subCode: ExceptSubCode.enSub08);
                UtilityError.ThrowException(
                    c: GetRecord(b, 8, 12, out HiokiHeader.TrigerTime),
                    ReferencedMessage: GraphError.GetRecord,
                    subCode: ExceptSubCode.enSub09);

                // TimeLength defaults to 100 and is read from record 10 for every Tip except 8880.
                HiokiHeader.TimeLength = 100;
                if (HiokiHeader.Tip != 8880)
                {
                    UtilityError.ThrowException(
                        c: GetRecord(b, 10, 12, out HiokiHeader.TimeLength),
                        ReferencedMessage: GraphError.GetRecord,
                        subCode: ExceptSubCode.enSub10);
                }

                UtilityError.ThrowException(
                    c: GetRecordInt64(b, 11, 12, out HiokiHeader.TimeRange, out HiokiHeader.TimeRangeStr),
                    ReferencedMessage: GraphError.GetRecordInt64,
                    subCode: ExceptSubCode.enSub11);
                UtilityError.ThrowException(
                    c: GetRecord(b, 14, 12, out HiokiHeader.VoltageLength),
                    ReferencedMessage: GraphError.GetRecord,
                    subCode: ExceptSubCode.enSub12);

                UtilityError.ThrowException(
                    c: GetRecord(b, 18, 12, out string or),
                    ReferencedMessage: GraphError.GetRecord,
                    subCode: ExceptSubCode.enSub13);
                // TrigerOr is set only when record 18 reads "OR"; otherwise it keeps its default
                // false.
                if (or == "OR") { HiokiHeader.TrigerOr = true; }

                // Hd counts the header blocks including the first, so blocks 1 to Hd-1 are read in
                // sequence from the still-open stream. The data block read by ReadHiokiData begins
                // at 512 * Hd, right after them.
                for (int i = 1; i < HiokiHeader.Hd; i++)
                {
                    FileStream.Read(b, 0, b.Length);
                    UtilityError.ThrowException(
                        c: GetRecord(b, 0, 12, out string hc),
                        ReferencedMessage: GraphError.GetRecord,
                        subCode: ExceptSubCode.enSub14);
                    // Each block headed "HC" describes one channel; other blocks are passed over.
                    // Every HC block adds exactly one entry to each channel list, so the lists
                    // stay index-aligned with Channel.
                    if (hc == "HC")
                    {
                        UtilityError.ThrowException(
                            c: GetRecord(b, 1, 12, out long ch),
                            ReferencedMessage: GraphError.GetRecord,
                            subCode: ExceptSubCode.enSub15);
                        HiokiHeader.Channel.Add(ch);

                        UtilityError.ThrowException(
                            c: GetRecordInt64(b, 4, 12, out long ret, out string str),
                            ReferencedMessage: GraphError.GetRecordInt64,
                            subCode: ExceptSubCode.enSub16);
                        GetVoltage(ret, str, out double reti);
                        HiokiHeader.AmpRangeDbl.Add(reti);
                        HiokiHeader.AmpRange.Add(ret);
                        HiokiHeader.AmpRangeStr.Add(str);

                        // Record 10 holds the trigger level with its unit. When it is empty or
                        // does not parse, the channel gets trigger off, level 0 and slope up.
                        // Otherwise the slope is rising when record 13 contains "UP".
                        if (GetRecordDbl(b, 10, 12, out double lev, out str))
                        {
                            GetVoltage(lev, str, out double levi);
                            HiokiHeader.TrigerLevel.Add(levi);
                            UtilityError.ThrowException(
                                c: GetRecord(b, 13, 12, out str),
                                ReferencedMessage: GraphError.GetRecord,
                                subCode: ExceptSubCode.enSub17);
                            if (str.Contains("UP"))
                            { HiokiHeader.TrigerUp.Add(true); }
                            else
                            { HiokiHeader.TrigerUp.Add(false); }
                            HiokiHeader.TrigerEnabled.Add(true);
                        }
                        else
                        {
                            HiokiHeader.TrigerLevel.Add(0);
                            HiokiHeader.TrigerUp.Add(true);
                            HiokiHeader.TrigerEnabled.Add(false);
                        }

                        // Records 22 to 24 give the scale text, scale factor and offset that
                        // ReadHiokiData applies in its Tip 41 branch.
                        UtilityError.ThrowException(
                            c: GetRecord(b, 22, 12, out str),
                            ReferencedMessage: GraphError.GetRecord,
                            subCode: ExceptSubCode.enSub18);
                        HiokiHeader.ScaleStr.Add(str);
                        UtilityError.ThrowException(
                            c: GetRecord(b, 23, 12, out double sf),
                            ReferencedMessage: GraphError.GetRecord,
                            subCode: ExceptSubCode.enSub19);
                        HiokiHeader.Scale.Add(sf);
                        UtilityError.ThrowException(
                            c: GetRecord(b, 24, 12, out sf),
                            ReferencedMessage: GraphError.GetRecord,
                            subCode: ExceptSubCode.enSub20);
                        HiokiHeader.Offset.Add(sf);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                HiokiHeader = null;
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.ReadHiokiHeader,
                    subCode: ExceptSubCode.enSub21,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                FileStream?.Dispose();
            }
        }
        /// <summary>
        /// Scales to volts by unit. nV, uV, mV and kV are tested before plain V, because each of
        /// them also contains V. Example: 200 with "mV" gives 0.2. A text without any of these
        /// units leaves the number unchanged.
        /// </summary>
        private static void GetVoltage(double DblData, string StrData, out double Voltage)
        {
            if (StrData.Contains("nV")) { Voltage = DblData / 1000000000.0; return; }
            if (StrData.Contains("uV")) { Voltage = DblData / 1000000.0; return; }
            if (StrData.Contains("mV")) { Voltage = DblData / 1000; return; }
            if (StrData.Contains("kV")) { Voltage = DblData * 1000; return; }
            if (StrData.Contains("V")) { Voltage = DblData; return; }
            Voltage = DblData;
        }
        /// <summary>
        /// Record-addressed version of GetInt64_Str: the digits form the number and the other
        /// characters form the unit.
        /// </summary>
        private static bool GetRecordInt64(byte[] SrcData, int RecordIndex, int RecordLength, out long IntData, out string StrData)
        {
            byte[] DataByte = GetRecord(SrcData, RecordIndex, RecordLength);
            if (DataByte == null)
            {
                IntData = 0; StrData = "";
                return false;
            }
            if (!Utility.ByteToString(DataByte, out string DblStr))
            {
                IntData = 0; StrData = "";
                return false;
            }
            if (!Utility.StringToInt64(Regex.Replace(DblStr, @"[^0-9]", ""), out IntData))
            {
                IntData = 0; StrData = "";
                return false;
            }
            StrData = Regex.Replace(DblStr, @"[0-9]", "");
            return true;
        }
        /// <summary>
        /// An empty field counts as absent, which ReadHiokiHeader reads as a channel without a
        /// trigger.
        /// </summary>
        private static bool GetRecordDbl(byte[] SrcData, int RecordIndex, int RecordLength, out double DblData, out string StrData)
        {
            byte[] DataByte = GetRecord(SrcData, RecordIndex, RecordLength);
            if (DataByte == null)
            {
                DblData = 0; StrData = "";
                return false;
            }
            if (!Utility.ByteToString(DataByte, out string DblStr))
            {
                DblData = 0; StrData = "";
                return false;
            }
            if (DblStr == "")
            {
                DblData = 0; StrData = "";
                return false;
            }
            // The sign and decimal point are kept with the digits here. For example, "-1.5V" gives
            // -1.5 and "V".
            if (!Utility.StringToDbl(Regex.Replace(DblStr, @"[^0-9.\-]", ""), out DblData))
            {
                DblData = 0; StrData = "";
                return false;
            }
            StrData = Regex.Replace(DblStr, @"[0-9.\-]", "");
            return true;
        }
        /// <summary>
        /// This overload and the two that follow parse a whole record as double, long or string,
        /// each returning zero or an empty value with false on failure.
        /// </summary>
        private static bool GetRecord(byte[] SrcData, int RecordIndex, int RecordLength, out double DblData)
        {
            byte[] DataByte = GetRecord(SrcData, RecordIndex, RecordLength);
            if (DataByte == null)
            {
                DblData = 0;
                return false;
            }
            if (!Utility.ByteToString(DataByte, out string DblStr))
            {
                DblData = 0;
                return false;
            }
            if (!Utility.StringToDbl(DblStr, out DblData))
            {
                DblData = 0;
                return false;
            }
            return true;
        }
        private static bool GetRecord(byte[] SrcData, int RecordIndex, int RecordLength, out long IntData)
        {
            byte[] DataByte = GetRecord(SrcData, RecordIndex, RecordLength);
            if (DataByte == null)
            {
                IntData = 0;
                return false;
            }
            if (!Utility.ByteToString(DataByte, out string DblStr))
            {
                IntData = 0;
                return false;
            }
            if (!Utility.StringToInt64(DblStr, out IntData))
            {
                IntData = 0;
                return false;
            }
            return true;
        }
        private static bool GetRecord(byte[] SrcData, int RecordIndex, int RecordLength, out string DstData)
        {
            byte[] DataByte = GetRecord(SrcData, RecordIndex, RecordLength);
            if (DataByte == null)
            {
                DstData = "";
                return false;
            }
            if (!Utility.ByteToString(DataByte, out DstData))
            {
                DstData = "";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Record n occupies bytes n * RecordLength up to (n + 1) * RecordLength - 1, so with
        /// length 12, record 24 is bytes 288 to 299. A record reaching past the array gives null.
        /// </summary>
        private static byte[] GetRecord(byte[] SrcData, int RecordIndex, int RecordLength)
        {
            #region 変数チェック

            if (SrcData == null || SrcData.Length == 0 || RecordIndex < 0 || RecordLength < 0)
            { return null; }

            #endregion

            byte[] b = new byte[RecordLength];
            for (int i = 0; i < RecordLength; i++)
            {
                int Index = RecordIndex * RecordLength + i;
                if (Index < 0 || Index >= SrcData.Length) { return null; }
                b[i] = SrcData[Index];
            }
            return b;
        }

        /// <summary>時間リサンプリング型WAVﾌｧｲﾙの読込み</summary>
        private static bool ReadWaveFile(string FileName, out List<GraphData> DstData, EventHandler MessageEvent)
        {
            // Reads audio through MF_AudioData into two sample buffers and builds an X array from
            // sample index and rate. It returns one graph per channel that is not silent.
            MassBuffer DataL = null;
            MassBuffer DataR = null;

            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                if (!File.Exists(FileName))
                {
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.FileExists,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                FileExtension Extension = GetExtension(FileName);
                if (Extension != FileExtension.enWav &&
                    Extension != FileExtension.enMp3 &&
                    Extension != FileExtension.enM4a)
                {
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NotCompatibleFile,
                        subCode: ExceptSubCode.enSub01);
                    return false;
                }

                #endregion

                // Float or PCM reading follows the MediaDataPCM setting, as WriteWaveFile does for
                // writing.
                MF_AudioData.MediaDataType m = MF_AudioData.MediaDataType.enFloat;
                if (GraphConvertInfo.MediaDataPCM)
                { m = MF_AudioData.MediaDataType.enPCM; }

                DataL = new MassBuffer();
                DataR = new MassBuffer();
                UtilityError.ThrowException(
                    c: MF_AudioData.ReadAudioData(FileName, m, DataL, DataR, out MF_AudioDataInfo MF_AudioDataInfo),
                    ReferencedMessage: GraphError.ReadAudioData,
                    subCode: ExceptSubCode.enSub02);
                // The names cross over: VR is copied from DataL and is published with SubTitle
                // "L", while VL comes from DataR and is published with SubTitle "R".
                UtilityError.ThrowException(
                    c: DataL.GetArray(out double[] VR),
                    ReferencedMessage: GraphError.GetArray,
                    subCode: ExceptSubCode.enSub03);
                // Each buffer is disposed, and Utility.ReleaseMemoryByGc is called, right after
                // its array copy is taken and before the other channel is copied.
                DataL?.Dispose();
                Utility.ReleaseMemoryByGc();

                UtilityError.ThrowException(
                    c: DataR.GetArray(out double[] VL),
                    ReferencedMessage: GraphError.GetArray,
                    subCode: ExceptSubCode.enSub04);
                DataR?.Dispose();
                Utility.ReleaseMemoryByGc();

                // A channel is kept only if at least one sample has a magnitude above
                // DoubleUtil.EPS, so an all-zero channel produces no graph.
                bool ch0R = false, ch1R = false;
                double Time = 0;
                double[] TL = null;
                double[] TR = null;
                switch (MF_AudioDataInfo.Channels)
                {
                    case 1:
                        TL = new double[VR.Length];
                        for (int i = 0; i < VR.Length; i++)
                        {
                            // X is the sample index over the sample rate: at 44100 samples per
                            // second, sample 44100 sits at 1.0 s.
                            TL[i] = Time++ / MF_AudioDataInfo.SamplePerSec;
                            if (!ch0R && Math.Abs(VR[i]) > DoubleUtil.EPS) { ch0R = true; }
                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, VR.Length, i, MessageEvent);
                        }
                        break;

                    case 2:
                        TL = new double[VR.Length];
                        TR = new double[VR.Length];
                        for (int i = 0; i < VR.Length; i++)
                        {
                            TL[i] = Time++ / MF_AudioDataInfo.SamplePerSec;
                            // The right channel gets its own array holding the same times, so the
                            // two graphs do not share one X array.
                            TR[i] = TL[i];

                            if (!ch0R && Math.Abs(VR[i]) > DoubleUtil.EPS) { ch0R = true; }
                            if (!ch1R && Math.Abs(VL[i]) > DoubleUtil.EPS) { ch1R = true; }
                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, VR.Length, i, MessageEvent);
                        }
                        break;

                    // More than two channels, or none, is reported as AudioFormat.
                    default:
                        DstData = null;
                        UtilityError.ThrowException(
                            c: false,
                            ReferencedMessage: GraphError.AudioFormat,
                            subCode: ExceptSubCode.enSub05);
                        return false;
                }

                DstData = new List<GraphData>();

                if (ch0R)
                {
                    GraphData DGR = new GraphData();
                    UtilityError.ThrowException(
                        c: DGR.SetDataRef(TL, VR, GraphType.enGraphNormal, DataType.enDataNormal),
                        ReferencedMessage: GraphError.SetDataRef,
                        subCode: ExceptSubCode.enSub06);
                    DGR.SubTitle = "L";
                    // The source rate is stored on each graph; WriteWaveFile writes at the highest
                    // nonzero SamplingF among the graphs it is given.
                    DGR.SamplingF = MF_AudioDataInfo.SamplePerSec;
                    DstData.Add(DGR);
                }

                if (ch1R)
                {
                    GraphData DGL = new GraphData();
                    UtilityError.ThrowException(
                        c: DGL.SetDataRef(TR, VL, GraphType.enGraphNormal, DataType.enDataNormal),
                        ReferencedMessage: GraphError.SetDataRef,
                        subCode: ExceptSubCode.enSub07);
                    DGL.SubTitle = "R";
                    DGL.SamplingF = MF_AudioDataInfo.SamplePerSec;
                    DstData.Add(DGL);
                }

                // All channels silent means there is nothing to return; this is reported as
                // NoConvertData.
                if (DstData.Count == 0)
                {
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NoConvertData,
                        subCode: ExceptSubCode.enSub08);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                DstData = null;
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.ReadWaveFile,
                    subCode: ExceptSubCode.enSub09,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                DataL?.Dispose();
                DataR?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>フィルタファイルの読込み</summary>
        public static bool ReadFilterFile(string[] FileName, out List<FilterExtra> Filter, EventHandler MessageEvent)
        {
            // Reads several filter files into one list. Each path must have the .fil extension and
            // exist. The first failing file makes the whole call return false with Filter null,
            // discarding filters already read from earlier files.
            MassStringLine Data = null;

            try
            {
                #region 変数チェック

                if (FileName == null || FileName.Length == 0)
                {
                    Filter = null; return false;
                }

                #endregion

                Filter = new List<FilterExtra>();

                foreach (string f in FileName)
                {
                    FileExtension Extension = GetExtension(f);
                    if (Extension != FileExtension.enFil)
                    {
                        Filter = null;
                        UtilityError.ThrowException(
                            c: false,
                            ReferencedMessage: GraphError.NotCompatibleFile,
                            subCode: ExceptSubCode.enSub00);
                        return false;
                    }

                    if (!File.Exists(f))
                    {
                        Filter = null;
                        UtilityError.ThrowException(
                            c: false,
                            ReferencedMessage: GraphError.FileExists,
                            subCode: ExceptSubCode.enSub01);
                        return false;
                    }

                    Data = new MassStringLine(f, Encoding.GetEncoding(AppInfo.AppSetting.TextEncode));
                    UtilityError.ThrowException(
                        c: GetFilterData(Data, Filter),
                        ReferencedMessage: GraphError.GetFilterData,
                        subCode: ExceptSubCode.enSub02);
                }

                return true;
            }
            catch (Exception ex)
            {
                Filter = null;
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, MessageEvent);
                return false;
            }
            finally
            {
                Data?.Dispose();
            }
        }

        /// <summary>フィルタファイルの読込み</summary>
        private static bool GetFilterData(MassStringLine Data, List<FilterExtra> Filter)
        {
            #region 変数チェック

            // Reads filters as a line-by-line state machine on Config. State 0 takes the name from
            // the first cell, 1 the sampling frequency, 2 "IIR" or "FIR", 3 the A coefficients,
            // and 4, for IIR only, the B coefficients. After each filter Config returns to 0, so
            // one file may hold several filters in sequence.
            if (Data == null || Filter == null)
            {
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.NullData,
                    subCode: ExceptSubCode.enSub00);
                return false;
            }

            #endregion

            string Type = "";
            double SamplingF = 0.0;
            double[] A = null;

            int Config = 0;
            int FilterType = 0;
            string Text;
            // Example file: "LP", "48000", "FIR" and "0.25,0.5,0.25" on four lines yields one
            // FilterExtra with three A coefficients and B null. Blank lines are skipped without
            // changing state.
            while ((Text = Data.GetLine()) != null)
            {
                if (Text == "") { continue; }
                string[] Words = Regex.Split(Text, @"\t|,");

                switch (Config)
                {
                    case 0: //タイトル取得
                        Type = Words[0];
                        Config++;
                        break;

                    case 1:
                        // Numbers use the invariant culture, matching WriteFilterFile, so a
                        // decimal point is expected whatever the machine's regional settings.
                        UtilityError.ThrowException(
                            c: double.TryParse(Words[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out SamplingF),
                            ReferencedMessage: GraphError.GetFilterData,
                            subCode: ExceptSubCode.enSub01);
                        Config++;
                        break;

                    case 2:
                        // An unknown type word is reported through ThrowException, and Config
                        // stays at 2.
                        if (Words[0] == "IIR") { FilterType = 2; Config++; }
                        else if (Words[0] == "FIR") { FilterType = 1; Config++; }
                        else
                        {
                            UtilityError.ThrowException(
                                c: false,
                                ReferencedMessage: GraphError.GetFilterData,
                                subCode: ExceptSubCode.enSub02);
                        }
                        break;

                    case 3:
                        A = new double[Words.Length];
                        for (int i = 0; i < Words.Length; i++)
                        {
                            UtilityError.ThrowException(
                                c: double.TryParse(Words[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out A[i]),
                                ReferencedMessage: GraphError.GetFilterData,
                                subCode: ExceptSubCode.enSub03);
                        }
                        // For IIR the A line is kept and the next line is read as B; for FIR the
                        // filter is complete, with B null.
                        if (FilterType == 2) { Config++; continue; }
                        Filter.Add(new FilterExtra(Type, SamplingF, A, null)); Config = 0;
                        break;

                    case 4:
                        double[] B = new double[Words.Length];
                        for (int i = 0; i < Words.Length; i++)
                        {
                            UtilityError.ThrowException(
                                c: double.TryParse(Words[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out B[i]),
                                ReferencedMessage: GraphError.GetFilterData,
                                subCode: ExceptSubCode.enSub04);
                        }
                        Filter.Add(new FilterExtra(Type, SamplingF, A, B)); Config = 0;
                        break;
                }
            }

            // Lines that end in the middle of a filter add nothing for that filter, and the method
            // still returns true.
            return true;
        }

        #endregion

        #region ファイルの書込み

        /// <summary>ファイルの書込み</summary>
        public static bool WriteFile(List<string> MainTitle, string FileName, List<GraphData> SrcData, bool SelectArea, EventHandler MessageEvent)
        {
            // Chooses the writer by extension: .csv with comma, .tsv with tab, .sb with a 200-byte
            // title field width, and .wav. Every other extension, including enSsg from
            // SaveExtension.Val, is reported as NotCompatibleFile.
            try
            {
                FileExtension Extension = GetExtension(FileName);
                if (Extension == FileExtension.enCsv)
                {
                    UtilityError.ThrowException(
                        c: WriteCsvTsvFile(MainTitle, FileName, SrcData, SelectArea, ",", MessageEvent),
                        ReferencedMessage: GraphError.WriteCsvTsvFile,
                        subCode: ExceptSubCode.enSub00);
                }
                else if (Extension == FileExtension.enTsv)
                {
                    UtilityError.ThrowException(
                        c: WriteCsvTsvFile(MainTitle, FileName, SrcData, SelectArea, "\t", MessageEvent),
                        ReferencedMessage: GraphError.WriteCsvTsvFile,
                        subCode: ExceptSubCode.enSub01);
                }
                else if (Extension == FileExtension.enSb)
                {
                    UtilityError.ThrowException(
                        c: WriteBinaryFile(200, MainTitle, FileName, SrcData, SelectArea, MessageEvent),
                        ReferencedMessage: GraphError.WriteBinaryFile,
                        subCode: ExceptSubCode.enSub02);
                }
                else if (Extension == FileExtension.enWav)
                {
                    UtilityError.ThrowException(
                        c: WriteWaveFile(FileName, SrcData, SelectArea, MessageEvent),
                        ReferencedMessage: GraphError.WriteWaveFile,
                        subCode: ExceptSubCode.enSub03);
                }
                else
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NotCompatibleFile,
                        subCode: ExceptSubCode.enSub04);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, MessageEvent);
                return false;
            }
        }

        /// <summary>CSV/TSVファイルの書込み</summary>
        private static bool WriteCsvTsvFile(List<string> MainTitle, string FileName, List<GraphData> SrcData, bool SelectArea, string Delimiter, EventHandler MessageEvent)
        {
            MassStringBuilder DstData = null;
            try
            {
                // Output goes into a MassStringBuilder created for FileName with the TextEncode
                // encoding; it is disposed in finally on every path.
                DstData = new MassStringBuilder(FileName, Encoding.GetEncoding(AppInfo.AppSetting.TextEncode));
                UtilityError.ThrowException(
                    c: WriteSectionedTextGraphs(MainTitle, SrcData, SelectArea, DstData, Delimiter, MessageEvent),
                    ReferencedMessage: GraphError.WriteSectionedTextGraphs,
                    subCode: ExceptSubCode.enSub00);
                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.WriteCsvTsvFile,
                    subCode: ExceptSubCode.enSub01,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                DstData?.Dispose();
            }
        }

        /// <summary>区切りテキストファイルとクリップボードで使用する</summary>
        private static bool WriteSectionedTextGraphs(List<string> MainTitle, List<GraphData> SrcData_Ref, bool SelectArea, MassStringBuilder DstData, string Delimiter, EventHandler MessageEvent)
        {
            // Formats graphs as delimited text in the layout named by the FileFormat setting. XYYY
            // and WYYY both produce XYYY output, with every graph put on one shared X list by
            // GetSectionedGraphs. XYXY sections each graph on its own, so every graph keeps its
            // own X values. MainTitle needs at least one entry per graph, since the header writers
            // index it by graph.
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                if (MainTitle == null || MainTitle.Count == 0 ||
                    SrcData_Ref == null || SrcData_Ref.Count == 0 ||
                    DstData == null)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                List<GraphData> SrcData = null;
                FileType FileFormat = GraphConvertInfo.FileFormat;
                switch (FileFormat)
                {
                    case FileType.enGraphXYYY:
                    // WYYY is written in XYYY form with the enGraphXYYY token, so reading it back
                    // yields XYYY.
                    case FileType.enGraphWYYY:
                        UtilityError.ThrowException(
                            c: GetSectionedGraphs(SrcData_Ref, SelectArea, out SrcData, MessageEvent),
                            ReferencedMessage: GraphError.GetSectionedGraphs,
                            subCode: ExceptSubCode.enSub01);
                        SetHeaderXYYY(MainTitle, SrcData, DstData, Delimiter);
                        SetDataXYYY(SrcData, DstData, Delimiter, MessageEvent);
                        break;

                    case FileType.enGraphXYXY:
                        // Sectioning one graph at a time keeps each graph's own X values instead
                        // of merging them; Dst[0] is the single result.
                        SrcData = new List<GraphData>();
                        foreach (GraphData Data in SrcData_Ref)
                        {
                            UtilityError.ThrowException(
                                c: GetSectionedGraphs(new List<GraphData> { Data }, SelectArea, out List<GraphData> Dst, MessageEvent),
                                ReferencedMessage: GraphError.GetSectionedGraphs,
                                subCode: ExceptSubCode.enSub02);
                            SrcData.Add(Dst[0]);
                        }
                        SetHeaderXYXY(MainTitle, SrcData, DstData, Delimiter);
                        SetDataXYXY(SrcData, DstData, Delimiter, MessageEvent);
                        break;

                    default:
                        UtilityError.ThrowException(
                            c: false,
                            ReferencedMessage: GraphError.NotCompatibleType,
                            subCode: ExceptSubCode.enSub03);
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.WriteSectionedTextGraphs,
                    subCode: ExceptSubCode.enSub04,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>ヘッダを書込む</summary>
        private static void SetHeaderXYYY(List<string> MainTitle, List<GraphData> SrcData, MassStringBuilder DstData, string Delimiter)
        {
            #region 変数チェック

            // Writes four lines for XYYY. For two graphs and ",", they read "enGraphXYYY,T0,T1",
            // ",D0,D1", ",M0,M1" and "W,S0,S1", where W is FileFormatWord. The leading empty cells
            // keep each entry above its Y column. The enum member names are what the reader's
            // GetStrToEnum calls are tried against.
            if (SrcData == null || SrcData.Count == 0 || DstData == null) 
            {
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.NullData,
                    subCode: ExceptSubCode.enSub00);
                return;
            }

            #endregion

            DstData.Add(FileType.enGraphXYYY.ToString()); DstData.Add(Delimiter);

            for (int i = 0; i < SrcData.Count; i++)
            {
                GraphType Type = SrcData[i].GraphType;
                // Written as Normal, so the header never carries a ChangingPoint type.
                if (Type == GraphType.enGraphNormalChangingPoint) { Type = GraphType.enGraphNormal; } //回避コード
                DstData.Add(Type.ToString());
                if (i == SrcData.Count - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); }
            }

            DstData.Add(Delimiter);

            for (int i = 0; i < SrcData.Count; i++)
            {
                DstData.Add(SrcData[i].DataType.ToString());
                if (i == SrcData.Count - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); }
            }

            DstData.Add(Delimiter);

            for (int i = 0; i < SrcData.Count; i++)
            {
                DstData.Add(MainTitle[i]);
                if (i == SrcData.Count - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); }
            }

            // FileFormatWord in the first cell of the last header line marks column 0 as the X
            // column for a WYYY reader; this line becomes HeaderWord[0] when read.
            DstData.Add(GraphConvertInfo.FileFormatWord); DstData.Add(Delimiter);

            for (int i = 0; i < SrcData.Count; i++)
            {
                DstData.Add(SrcData[i].SubTitle);
                if (i == SrcData.Count - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); }
            }
        }

        /// <summary>ヘッダを書込む</summary>
        private static void SetHeaderXYXY(List<string> MainTitle, List<GraphData> SrcData, MassStringBuilder DstData, string Delimiter)
        {
            #region 変数チェック

            // Each graph takes an X and a Y column, so type entries are separated by two
            // delimiters to stay above the Y columns. For two graphs the lines are
            // "enGraphXYXY,T0,,T1", ",D0,,D1", ",M0,,M1" and "W,S0,W,S1".
            if (SrcData == null || SrcData.Count == 0 || DstData == null) 
            {
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.NullData,
                    subCode: ExceptSubCode.enSub00);
                return;
            }

            #endregion

            DstData.Add(FileType.enGraphXYXY.ToString()); DstData.Add(Delimiter);

            for (int i = 0; i < SrcData.Count; i++)
            {
                GraphType Type = SrcData[i].GraphType;
                if (Type == GraphType.enGraphNormalChangingPoint) { Type = GraphType.enGraphNormal; }
                DstData.Add(Type.ToString());
                if (i == SrcData.Count - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); DstData.Add(Delimiter); }
            }

            DstData.Add(Delimiter);

            for (int i = 0; i < SrcData.Count; i++)
            {
                DstData.Add(SrcData[i].DataType.ToString());
                if (i == SrcData.Count - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); DstData.Add(Delimiter); }
            }

            for (int i = 0; i < SrcData.Count; i++)
            {
                DstData.Add(Delimiter);
                DstData.Add(MainTitle[i]);
                if (i == SrcData.Count - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); }
            }

            for (int i = 0; i < SrcData.Count; i++)
            {
                DstData.Add(GraphConvertInfo.FileFormatWord); DstData.Add(Delimiter);
                DstData.Add(SrcData[i].SubTitle);
                if (i == SrcData.Count - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); }
            }
        }

        /// <summary>データを書込む</summary>
        private static void SetDataXYYY(List<GraphData> SrcData, MassStringBuilder DstData, string Delimiter, EventHandler MessageEvent)
        {
            try
            {
                #region 変数チェック

                if (SrcData == null || SrcData.Count == 0 || DstData == null) 
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return;
                }

                #endregion

                // After GetSectionedGraphs, each graph was given the same X array from GetXYpoint,
                // so index X is valid in every graph. Missing points, held as double.MaxValue
                // after sectioning, become empty cells, so a row can read "0.5,1.2,,3.4".
                for (int X = 0; X < SrcData[0].PlotDataX_Ref.Length; X++)
                {
                    DstData.Add(SrcData[0].PlotDataX_Ref[X].ToString());
                    DstData.Add(Delimiter);
                    for (int Y = 0; Y < SrcData.Count; Y++)
                    {
                        string Del = Delimiter;
                        // The last column ends the row with CRLF in place of the delimiter.
                        if (Y == SrcData.Count - 1) { Del = "\r\n"; }

                        double d = SrcData[Y].PlotDataY_Ref[X];
                        if (CheckData(d))
                        {
                            DstData.Add(d.ToString());
                            DstData.Add(Del);
                        }
                        else { DstData.Add(Del); }
                    }

                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcData[0].PlotDataX_Ref.Length, X, MessageEvent);
                }
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>データを書込む</summary>
        private static void SetDataXYXY(List<GraphData> SrcData, MassStringBuilder DstData, string Delimiter, EventHandler MessageEvent)
        {
            try
            {
                #region 変数チェック

                // Rows run to the length of the longest graph. Each graph advances its own cursor
                // through GetDataXYXY, which skips points CheckData rejects. A graph that runs out
                // writes an empty X,Y pair: with graphs of 3 and 1 valid points, the last two rows
                // read "x,y,," with the second pair empty.
                if (SrcData == null || SrcData.Count == 0 || DstData == null) 
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return;
                }

                #endregion

                //書き込みを終えたIndex番号を格納
                List<int> CrtIndex = new List<int>();
                for (int i = 0; i < SrcData.Count; i++) { CrtIndex.Add(0); }

                //各グラフのデータ要素数を取得
                List<int> Length = new List<int>();
                // Lengths count all points, invalid ones included. MaxIndex can therefore exceed
                // the number of valid points, and trailing rows may be empty for every graph.
                for (int i = 0; i < SrcData.Count; i++) { Length.Add(SrcData[i].PlotDataX_Ref.Length); }

                //一番データの多いグラフを基準にXYXYを作る
                int MaxIndex = Length.Max();
                for (int j = 0; j < MaxIndex; j++)
                {
                    for (int i = 0; i < SrcData.Count; i++)
                    {
                        string Del = Delimiter;
                        if (i == SrcData.Count - 1) { Del = "\r\n"; }

                        int Index = CrtIndex[i];
                        if (GetDataXYXY(ref Index, SrcData[i], out double X, out double Y))
                        {
                            CrtIndex[i] = Index;

                            DstData.Add(X.ToString());
                            DstData.Add(Delimiter);
                            DstData.Add(Y.ToString());
                            DstData.Add(Del);
                        }
                        else
                        {
                            CrtIndex[i] = Index;

                            DstData.Add(Delimiter);
                            DstData.Add(Del);
                        }
                    }

                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, MaxIndex, j, MessageEvent);
                }
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }
        /// <summary>
        /// Returns the next pair at or after ReadIndex whose X and Y both pass CheckData, leaving
        /// ReadIndex just past it; rejected pairs are consumed on the way. When none remains, it
        /// returns false with zeros.
        /// </summary>
        private static bool GetDataXYXY(ref int ReadIndex, GraphData SrcData, out double DstDataX, out double DstDataY)
        {
            if (ReadIndex < SrcData.PlotDataX_Ref.Length)
            {
                while (ReadIndex < SrcData.PlotDataX_Ref.Length)
                {
                    DstDataX = SrcData.PlotDataX_Ref[ReadIndex];
                    DstDataY = SrcData.PlotDataY_Ref[ReadIndex];

                    ReadIndex++;
                    if (CheckData(DstDataX) && CheckData(DstDataY))
                    { return true; }
                }
            }

            DstDataX = 0.0;
            DstDataY = 0.0;
            return false;
        }

        /// <summary>バイナリファイルの書込み</summary>
        private static bool WriteBinaryFile(short TitleLength, List<string> MainTitle, string FileName, List<GraphData> SrcData, bool SelectArea, EventHandler MessageEvent)
        {
            FileStream DstStream = null;
            try
            {
                // FileMode.Create replaces any existing file. Unlike WriteCsvTsvFile, the catch
                // below wraps every exception, UtilityException included, under WriteBinaryFile.
                DstStream = new FileStream(FileName, FileMode.Create, FileAccess.Write);

                UtilityError.ThrowException(
                    c: WriteSectionedBinaryGraphs(TitleLength, MainTitle, SrcData, SelectArea, DstStream, MessageEvent),
                    ReferencedMessage: GraphError.WriteSectionedBinaryGraphs,
                    subCode: ExceptSubCode.enSub00);
                return true;
            }
            catch (Exception ex)
            {
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.WriteBinaryFile,
                    subCode: ExceptSubCode.enSub01,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                DstStream?.Dispose();
            }
        }

        /// <summary>バイナリの書込み</summary>
        private static bool WriteSectionedBinaryGraphs(short TitleLength, List<string> MainTitle, List<GraphData> SrcData_Ref, bool SelectArea, FileStream DstStream, EventHandler MessageEvent)
        {
            // Writes the layout ReadBinaryFile reads. All graphs are first put on one shared X
            // list by GetSectionedGraphs, so the X block is written once, from the first graph,
            // and each Y block has the same length.
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                if (MainTitle == null || MainTitle.Count == 0 ||
                    SrcData_Ref == null || SrcData_Ref.Count == 0 ||
                    DstStream == null)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                List<GraphData> Data;
                UtilityError.ThrowException(
                    c: GetSectionedGraphs(SrcData_Ref, SelectArea, out Data, MessageEvent),
                    ReferencedMessage: GraphError.GetSectionedGraphs,
                    subCode: ExceptSubCode.enSub01);

                // The count is cast to one byte, so it records counts up to 255.
                byte[] b = new byte[] { (byte)SrcData_Ref.Count };
                DstStream.Write(b, 0, b.Length);

                // GraphType and DataType are each stored as one byte per graph, in graph order;
                // ReadBinaryFile maps unknown bytes back to Normal.
                for (int i = 0; i < Data.Count; i++) { b = new byte[] { (byte)Data[i].GraphType }; DstStream.Write(b, 0, b.Length); }
                for (int i = 0; i < Data.Count; i++) { b = new byte[] { (byte)Data[i].DataType }; DstStream.Write(b, 0, b.Length); }

                // The title width is written as a 2-byte Int16 and the point count as a 4-byte
                // Int32, both in machine byte order through BitConverter.
                b = BitConverter.GetBytes(TitleLength);
                DstStream.Write(b, 0, b.Length);
                b = BitConverter.GetBytes(Data[0].PlotDataX_Ref.Length);
                DstStream.Write(b, 0, b.Length);

                for (int i = 0; i < Data.Count; i++)
                {
                    // Each title goes through Utility.StringToByte with width TitleLength; the
                    // reader reads titles back with the width stored above.
                    Utility.StringToByte(MainTitle[i], TitleLength, out b);
                    DstStream.Write(b, 0, b.Length);
                }
                for (int i = 0; i < Data.Count; i++)
                {
                    Utility.StringToByte(Data[i].SubTitle, TitleLength, out b);
                    DstStream.Write(b, 0, b.Length);
                }

                // The shared X values are written once, taken from the first graph.
                for (int i = 0; i < Data[0].PlotDataX_Ref.Length; i++)
                {
                    b = BitConverter.GetBytes(Data[0].PlotDataX_Ref[i]);
                    DstStream.Write(b, 0, b.Length);
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Data[0].PlotDataX_Ref.Length, i, MessageEvent);
                }

                // Y values are written series after series, including the double.MaxValue markers
                // for points outside a graph's range; ReadBinaryFile drops those again through
                // CheckData.
                for (int i = 0; i < Data.Count; i++)
                {
                    for (int n = 0; n < Data[i].PlotDataY_Ref.Length; n++)
                    {
                        b = BitConverter.GetBytes(Data[i].PlotDataY_Ref[n]);
                        DstStream.Write(b, 0, b.Length);
                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Data[i].PlotDataY_Ref.Length, n, MessageEvent);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.WriteSectionedBinaryGraphs,
                    subCode: ExceptSubCode.enSub02,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>Wavファイルの書込み</summary>
        public static bool WriteWaveFile(string FileName, List<GraphData> SrcData, bool SelectArea, EventHandler MessageEvent)
        {
            // Mixes the graphs into one audio stream. The rate is the AudioSamplingF setting
            // unless some graph carries a nonzero SamplingF, in which case the highest of those is
            // used: graphs at 44100 and 48000 give 48000.
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                if (SrcData == null)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion
                
                double SamplingF = GraphConvertInfo.AudioSamplingF;

                double maxSF = 0.0;
                int cnt = 0;
                foreach (GraphData Data in SrcData)
                { if (Data.SamplingF != 0.0) { cnt++; } if (Data.SamplingF > maxSF) { maxSF = Data.SamplingF; } }
                if (cnt != 0) { SamplingF = maxSF; }

                // Convert_Arithmetic with enMath_Add combines all graphs at that rate into the
                // single graph SrcDataA.
                UtilityError.ThrowException(
                    c: Utility_GraphConvert.Convert_Arithmetic(GraphConvertType.enMath_Add, SelectArea, SamplingF, SrcData, out GraphData SrcDataA, MessageEvent),
                    ReferencedMessage: Utility_GraphConvert.GetConvertError(GraphConvertType.enMath_Add),
                    subCode: ExceptSubCode.enSub01);

                double DstT = 0.0;
                double deltaT = 1.0 / SamplingF;
                List<float> DstData = new List<float>();
                // Pads with zeros from time 0 up to the first X, one per sample period. Example: a
                // first X of 0.01 s at 1000 Hz gives 10 zero samples before the data.
                while (SrcDataA.PlotDataX_Ref[0] > DstT)
                {
                    DstData.Add(0);
                    DstT = DstT + deltaT;
                }
                // Samples at negative X are left out; the rest are appended in order as 32-bit
                // floats.
                for (int i = 0; i < SrcDataA.PlotDataX_Ref.Length; i++)
                { if (SrcDataA.PlotDataX_Ref[i] >= 0) { DstData.Add((float)SrcDataA.PlotDataY_Ref[i]); } }

                MF_AudioData.MediaDataType m = MF_AudioData.MediaDataType.enFloat;
                if (GraphConvertInfo.MediaDataPCM)
                { m = MF_AudioData.MediaDataType.enPCM; }

                // An existing file is deleted before writing.
                if (File.Exists(FileName)) { File.Delete(FileName); }
                UtilityError.ThrowException(
                    c: MF_AudioData.WriteAudioData(FileName, m, (uint)SamplingF, DstData.ToArray()),
                    ReferencedMessage: GraphError.WriteAudioData,
                    subCode: ExceptSubCode.enSub02);
                return true;
            }
            catch (Exception ex)
            {
                // Every failure, UtilityException included, is wrapped under WriteWaveFile.
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.WriteWaveFile,
                    subCode: ExceptSubCode.enSub03,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>フィルタの書込み</summary>
        public static bool WriteFilterFile(string FileName, List<string> Filter, string Delimiter, EventHandler MessageEvent)
        {
            // Writes each filter name in Filter by calling the private overload with the same
            // FileName. An empty or null list returns false without any message.
            try
            {
                if (Filter == null || Filter.Count == 0)
                { return false; }

                if (GetExtension(FileName) == FileExtension.enFil)
                {
                    foreach (string Fil in Filter)
                    {
                        UtilityError.ThrowException(
                            c: WriteFilterFile(FileName, Fil, Delimiter),
                            ReferencedMessage: GraphError.WriteFilterFile,
                            subCode: ExceptSubCode.enSub00);
                    }
                }
                else
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NotCompatibleFile,
                        subCode: ExceptSubCode.enSub01);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, MessageEvent);
                return false;
            }
        }
        private static bool WriteFilterFile(string FileName, string Filter, string Delimiter)
        {
            // Writes one filter in the layout GetFilterData reads: the filter text, the sampling
            // frequency, "IIR" or "FIR", the A coefficients and, when present, the B coefficients,
            // each line ending in CRLF. The filter text is resolved as IIR, FIR or stored
            // coefficients, tried in that order; the first non-null result decides the branch.
            MassStringBuilder DstData = null;

            try
            {
                DstData = new MassStringBuilder(FileName, Encoding.GetEncoding(AppInfo.AppSetting.TextEncode));

                FilterIir iir = GraphConvertInfo.GetFilterIir(Filter);
                FilterFir fir = GraphConvertInfo.GetFilterFir(Filter);
                FilterExtra extra = GraphConvertInfo.GetFilterExtra(Filter);

                DstData.Add(Filter);
                DstData.Add("\r\n");

                double SamplingF;
                double[] A = null;
                double[] B = null;
                if (iir != null)
                {
                    SamplingF = iir.SamplingF;
                    // GetSamplingF receives SamplingF by reference together with the sampling type
                    // and cutoff. The value it leaves is the one written and used for the
                    // coefficients.
                    UtilityError.ThrowException(
                        c: Utility_GraphConvert.GetSamplingF(iir.SamplingType, iir.CutOff, ref SamplingF),
                        ReferencedMessage: GraphError.GetSamplingF,
                        subCode: ExceptSubCode.enSub00);
                    // The invariant culture keeps a decimal point, which GetFilterData parses with
                    // the invariant culture.
                    DstData.Add(SamplingF.ToString(CultureInfo.InvariantCulture));
                    DstData.Add("\r\n");
                    DstData.Add("IIR");
                    DstData.Add("\r\n");

                    bool rt = Utility_GraphConvert.GetConvertType(Filter, out GraphConvertType GraphConvertType);
                    UtilityError.ThrowException(
                        c: rt,
                        ReferencedMessage: GraphError.GetConvertType,
                        subCode: ExceptSubCode.enSub01);
                    rt = Utility_GraphConvert.GetIirFilterCoef(GraphConvertType, iir, SamplingF, out A, out B, null);
                    UtilityError.ThrowException(
                        c: rt,
                        ReferencedMessage: GraphError.GetIirFilterCoef,
                        subCode: ExceptSubCode.enSub02);
                }
                else if (fir != null)
                {
                    SamplingF = fir.SamplingF;
                    UtilityError.ThrowException(
                        c: Utility_GraphConvert.GetSamplingF(fir.SamplingType, fir.CutOff, ref SamplingF),
                        ReferencedMessage: GraphError.GetSamplingF,
                        subCode: ExceptSubCode.enSub03);
                    DstData.Add(SamplingF.ToString(CultureInfo.InvariantCulture));
                    DstData.Add("\r\n");
                    DstData.Add("FIR");
                    DstData.Add("\r\n");

                    bool rt = Utility_GraphConvert.GetConvertType(Filter, out GraphConvertType GraphConvertType);
                    UtilityError.ThrowException(
                        c: rt,
                        ReferencedMessage: GraphError.GetConvertType,
                        subCode: ExceptSubCode.enSub04);
                    rt = Utility_GraphConvert.GetFirFilterCoef(GraphConvertType, fir, SamplingF, out A, null);
                    UtilityError.ThrowException(
                        c: rt,
                        ReferencedMessage: GraphError.GetIirFilterCoef,
                        subCode: ExceptSubCode.enSub05);
                }
                else if (extra != null)
                {
                    DstData.Add(extra.SamplingF.ToString(CultureInfo.InvariantCulture));
                    DstData.Add("\r\n");
                    // Stored coefficients count as IIR when both A and B have entries, and as FIR
                    // when only A has; neither case is reported through ThrowException.
                    if (extra.A != null && extra.A.Length != 0 && extra.B != null && extra.B.Length != 0) { DstData.Add("IIR"); }
                    else if (extra.A != null && extra.A.Length != 0) { DstData.Add("FIR"); }
                    else
                    {
                        UtilityError.ThrowException(
                            c: false,
                            ReferencedMessage: GraphError.WriteFilterFile,
                            subCode: ExceptSubCode.enSub06);
                    }
                    DstData.Add("\r\n");
                    A = extra.A;
                    B = extra.B;
                }
                else
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.FilterType,
                        subCode: ExceptSubCode.enSub07);
                }

                // Coefficients are separated by the Delimiter argument; GetFilterData splits on
                // either tab or comma.
                for (int n = 0; n < A.Length; n++)
                {
                    DstData.Add(A[n].ToString(CultureInfo.InvariantCulture));
                    if (n == A.Length - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); }
                }

                // FIR output stops after the A line, as GetFilterData expects: in state 3 it
                // completes a FIR filter without reading B.
                if (B == null || B.Length == 0) { return true; }

                for (int n = 0; n < B.Length; n++)
                {
                    DstData.Add(B[n].ToString(CultureInfo.InvariantCulture));
                    if (n == B.Length - 1) { DstData.Add("\r\n"); } else { DstData.Add(Delimiter); }
                }

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.WriteFilterFile,
                    subCode: ExceptSubCode.enSub08,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                DstData?.Dispose();
            }
        }

        #endregion
        #region 補正データ

        /// <summary>グラフのﾃﾞｰﾀを区間に切り詰める(MassArrays.MassBufferを使用する場合)</summary>
        private static bool GetSectionedGraphs(List<GraphData> SrcData_Ref, bool SelectArea, out List<GraphData> DstData, EventHandler MessageEvent)
        {
            // Makes a sectioned copy of each graph. All graphs are put on one shared X list
            // covering the selected area or the whole data. GetXYpoint is called with sampling 0,
            // so that list is the union of existing points, and a point outside a graph's own
            // range holds double.MaxValue.
            MassBuffers XArray = null;
            MassBuffers YArray = null;
            try
            {
                #region 変数チェック

                if (SrcData_Ref == null || SrcData_Ref.Count == 0)
                {
                    DstData = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                XArray = new MassBuffers();
                YArray = new MassBuffers();
                UtilityError.ThrowException(
                    c: GetXYpoint(SrcData_Ref, SelectArea, 0.0, XArray, YArray, MessageEvent),
                    ReferencedMessage: GraphError.GetXYpoint,
                    subCode: ExceptSubCode.enSub01);

                DstData = new List<GraphData>();
                for (int i = 0; i < SrcData_Ref.Count; i++)
                {
                    // Titles come from the source graph; the data are set below from the shared
                    // grid.
                    GraphData GraphDat = new GraphData
                    {
                        MainTitle = SrcData_Ref[i].MainTitle,
                        SubTitle = SrcData_Ref[i].SubTitle,
                    };

                    // If either array cannot be taken, the graph is still added, with titles but
                    // without data.
                    bool b1 = XArray.GetArray(i, out double[] X);
                    bool b2 = YArray.GetArray(i, out double[] Y);
                    GraphType gt;
                    // ChangingPoint is stored as Normal in the copy, so the writers receive only
                    // the plain type.
                    if (SrcData_Ref[i].GraphType == GraphType.enGraphNormalChangingPoint) { gt = GraphType.enGraphNormal; }
                    else { gt = SrcData_Ref[i].GraphType; }
                    if (b1 && b2)
                    {
                        UtilityError.ThrowException(
                            c: GraphDat.SetDataRef(X, Y, gt, SrcData_Ref[i].DataType),
                            ReferencedMessage: GraphError.SetDataRef,
                            subCode: ExceptSubCode.enSub02);
                    }
                    DstData.Add(GraphDat);
                }
                return true;
            }
            catch (Exception ex)
            {
                DstData = null;
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.GetSectionedGraphs,
                    subCode: ExceptSubCode.enSub03,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                XArray?.Dispose();
                YArray?.Dispose();
            }
        }

        /// <summary>グラフの同じX座標上の値を取得</summary>
        public static bool GetXYpoint(List<GraphData> SrcData_Ref, bool SelectArea, double SamplingF, MassBuffers InterpolationX, MassBuffers InterpolationY, EventHandler MessageEvent)
        {
            // Builds the shared grid. GetXpoint gives the sorted X list and each graph's search
            // tables, then for every X, GetYpoint finds one or more Y per graph. Where some graph
            // has several points at one X, the X is repeated so every graph has a value in each
            // row. Example: at X 1, graph A has Y 0 and 5 and graph B has 2, giving rows (1, 0, 2)
            // and (1, 5, 2).
            MassBuffer Xpoint = null;
            MassBuffers DataX = null;
            MassBuffers DataY = null;
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                if (SrcData_Ref == null || SrcData_Ref.Count == 0 ||
                    InterpolationX == null ||
                    InterpolationY == null)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                Xpoint = new MassBuffer();
                DataX = new MassBuffers();
                DataY = new MassBuffers();
                UtilityError.ThrowException(
                    c: GetXpoint(SrcData_Ref, SelectArea, SamplingF, Xpoint, DataX, DataY, MessageEvent),
                    ReferencedMessage: GraphError.GetXpoint,
                    subCode: ExceptSubCode.enSub01);

                List<int> Idx = new List<int>();
                // One search cursor per graph. Xpoint is ascending, so each search resumes where
                // the previous one stopped instead of rescanning.
                for (int j = 0; j < SrcData_Ref.Count; j++) { Idx.Add(0); }

                List<double> DstX = new List<double>();
                List<List<double>> DstY = new List<List<double>>();
                for (int i = 0; i < SrcData_Ref.Count; i++)
                { DstY.Add(new List<double>()); }

                for (int i = 0; i < Xpoint.Length; i++)
                {
                    UtilityError.ThrowException(
                        c: GetYpoint(Idx, DataX, DataY, Xpoint[i], out List<double[]> Y),
                        ReferencedMessage: GraphError.GetYpoint,
                        subCode: ExceptSubCode.enSub02);

                    // Y[0].Length is the row count for this X, since GetYpoint padded every
                    // graph's list to the same length.
                    for (int n = 0; n < Y[0].Length; n++) { DstX.Add(Xpoint[i]); }

                    for (int j = 0; j < SrcData_Ref.Count; j++)
                    {
                        for (int n = 0; n < Y[0].Length; n++)
                        { DstY[j].Add(Y[j][n]); }
                    }
                    
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Xpoint.Length, i, MessageEvent);
                }

                UtilityError.ThrowException(
                    c: GetAreaX(SrcData_Ref, SelectArea, out List<double> MaxX, out List<double> MinX),
                    ReferencedMessage: GraphError.GetAreaX,
                    subCode: ExceptSubCode.enSub03);

                // Values outside a graph's own X range are overwritten with double.MaxValue, even
                // where GetYpoint found one, and CheckData later treats them as missing. Every
                // graph receives the same DstX array.
                for (int j = 0; j < SrcData_Ref.Count; j++)
                {
                    for (int n = 0; n < DstX.Count; n++)
                    {
                        if (DstX[n] < MinX[j] || MaxX[j] < DstX[n])
                        { DstY[j][n] = double.MaxValue; }
                    }

                    UtilityError.ThrowException(
                        c: InterpolationX.Add(DstX.ToArray()),
                        ReferencedMessage: GraphError.Add,
                        subCode: ExceptSubCode.enSub04);
                    UtilityError.ThrowException(
                        c: InterpolationY.Add(DstY[j].ToArray()),
                        ReferencedMessage: GraphError.Add,
                        subCode: ExceptSubCode.enSub05);
                }

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.GetXYpoint,
                    subCode: ExceptSubCode.enSub06,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                Xpoint?.Dispose();
                DataX?.Dispose();
                DataY?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }
        public static bool GetXpoint(List<GraphData> SrcData_Ref, bool SelectArea, double SamplingF, MassBuffer Xpoint, MassBuffers InterpolationX, MassBuffers InterpolationY, EventHandler MessageEvent)
        {
            // A SamplingF below DoubleUtil.EPS, including 0 and negatives, takes the union of the
            // graphs' existing X values; otherwise a regular grid at that rate is made.
            if (SamplingF < DoubleUtil.EPS)
            { return GetXpointByIndex(SrcData_Ref, SelectArea, Xpoint, InterpolationX, InterpolationY, MessageEvent); }
            else
            { return GetXpointBySampling(SrcData_Ref, SelectArea, SamplingF, Xpoint, InterpolationX, InterpolationY, MessageEvent); }
        }
        private static bool GetXpointByIndex(List<GraphData> SrcData_Ref, bool SelectArea, MassBuffer Xpoint, MassBuffers InterpolationX, MassBuffers InterpolationY, EventHandler MessageEvent)
        {
            // Collects each graph's interpolation points within the overall range [MinM, MaxM] and
            // merges them, through GetXpointSort, into one ascending list without repeats. MinM is
            // put at the front of the first list and MaxM after the first graph's points, so both
            // ends of the range appear in the result even if no graph has a point there.
            MassBuffers DataX = null;
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                if (SrcData_Ref == null || SrcData_Ref.Count == 0 ||
                    Xpoint == null ||
                    InterpolationX == null ||
                    InterpolationY == null)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                UtilityError.ThrowException(
                    c: GetAreaX(SrcData_Ref, SelectArea, out List<double> MaxX, out List<double> MinX),
                    ReferencedMessage: GraphError.GetAreaX,
                    subCode: ExceptSubCode.enSub01);
                double MinM = MinX.Min();
                double MaxM = MaxX.Max();
                DataX = new MassBuffers(SrcData_Ref.Count);
                DataX[0].Add(MinM);

                for (int i = 0; i < SrcData_Ref.Count; i++)
                {
                    MassBuffer mx = null;
                    MassBuffer my = null;
                    bool f1 = false, f2 = false;
                    try
                    {
                        mx = new MassBuffer();
                        my = new MassBuffer();

                        // GetInterpolationData fills mx and my using the graph's own type and the
                        // DecimateFile setting; these become the search tables GetYpoint uses.
                        UtilityError.ThrowException(
                            c: SrcData_Ref[i].GetInterpolationData(SrcData_Ref[i].GraphType, GraphConvertInfo.DecimateFile, mx, my, MessageEvent),
                            ReferencedMessage: GraphError.GetInterpolationData,
                            subCode: ExceptSubCode.enSub02);

                        UtilityError.ThrowException(
                            c: InterpolationX.Add(mx),
                            ReferencedMessage: GraphError.Add,
                            subCode: ExceptSubCode.enSub03);
                        // Once added, a buffer belongs to InterpolationX or InterpolationY. f1 and
                        // f2 record that, so the catch disposes only buffers not yet handed over
                        // before rethrowing.
                        f1 = true;

                        UtilityError.ThrowException(
                            c: InterpolationY.Add(my),
                            ReferencedMessage: GraphError.Add,
                            subCode: ExceptSubCode.enSub04);
                        f2 = true;

                        for (int n = 0; n < mx.Length; n++)
                        {
                            double dd = mx[n];
                            // Points outside [MinM, MaxM] are left out of the X list, while the
                            // full tables are kept for searching.
                            if (MinM <= dd && dd <= MaxM) { DataX[i].Add(dd); }
                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, mx.Length, n, MessageEvent);
                        }

                        if (i == 0) { DataX[0].Add(MaxM); }
                    }
                    catch
                    {
                        if (!f1) { mx?.Dispose(); }
                        if (!f2) { my?.Dispose(); }
                        throw;
                    }
                }

                UtilityError.ThrowException(
                    c: GetXpointSort(DataX, Xpoint),
                    ReferencedMessage: GraphError.GetXpointSort,
                    subCode: ExceptSubCode.enSub05);

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.GetXpointByIndex,
                    subCode: ExceptSubCode.enSub06,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                DataX?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }
        /// <summary>
        /// Merges ascending lists into one ascending list of distinct values. Each list has a
        /// cursor; the smallest current value is emitted, and every list showing that value moves
        /// on, skipping repeats. Example: [0, 1, 3] and [1, 2] give 0, 1, 2, 3. double.MaxValue
        /// serves as the exhausted marker, so a stored value equal to it also ends its list.
        /// </summary>
        private static bool GetXpointSort(MassBuffers SrcData, MassBuffer Xpoint)
        {
            try
            {
                #region 変数チェック

                if (SrcData == null || SrcData.Count == 0 ||
                    Xpoint == null)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                int[] Idx = new int[SrcData.Count];
                double[] MinData = new double[SrcData.Count];
                for (int i = 0; i < SrcData.Count; i++)
                {
                    int Index = -1;
                    // The start index -1 makes the first call return element 0.
                    MinData[i] = GetNextXpointSortData(double.MaxValue, SrcData[i], ref Index);
                    Idx[i] = Index;
                }

                while (true)
                {
                    bool Exit = true;
                    for (int i = 0; i < MinData.Length; i++)
                    {
                        if (MinData[i] != double.MaxValue)
                        {
                            Exit = false;
                            break;
                        }
                    }
                    if (Exit) { break; }

                    // Several lists can share the minimum; all of them advance, which is what
                    // removes duplicates across lists.
                    double MinV = MinData.Min();

                    List<int> MinI = new List<int>();
                    for (int i = 0; i < MinData.Length; i++)
                    {
                        if (MinData[i] == MinV)
                        { MinI.Add(i); }
                    }

                    Xpoint.Add(MinV);

                    for (int i = 0; i < MinI.Count; i++)
                    {
                        int q = Idx[MinI[i]];
                        MinData[MinI[i]] = GetNextXpointSortData(MinV, SrcData[MinI[i]], ref q);
                        Idx[MinI[i]] = q;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.GetXpointSort,
                    subCode: ExceptSubCode.enSub01,
                    ThrowException: ex);
                return false;
            }
        }

        /// <summary>1行下のデータを取得</summary>
        private static double GetNextXpointSortData(double CrtMinData, MassBuffer SrcData, ref int SrcIndex)
        {
            #region 変数チェック

            // Moves the cursor one step and returns that value, skipping entries equal to
            // CrtMinData by recursion. Example: [1, 1, 1, 2] with the cursor on the first 1 and
            // CrtMinData 1 returns 2 with the cursor on index 3. Past the end it returns
            // double.MaxValue.
            if (SrcData == null)
            {
                return double.MaxValue;
            }

            #endregion

            int Index = SrcIndex + 1;
            if (0 <= Index && Index < SrcData.Length)
            {
                SrcIndex++;
                if (SrcData[SrcIndex] == CrtMinData) { return GetNextXpointSortData(CrtMinData, SrcData, ref SrcIndex); }
                return SrcData[SrcIndex];
            }
            return double.MaxValue;
        }

        /// <summary>一定間隔でﾃﾞｰﾀを出す</summary>
        private static bool GetXpointBySampling(List<GraphData> SrcData_Ref, bool SelectArea, double SamplingF, MassBuffer Xpoint, MassBuffers InterpolationX, MassBuffers InterpolationY, EventHandler MessageEvent)
        {
            // Builds a regular grid from the overall minimum with step 1/SamplingF and adds the
            // maximum when the grid misses it. Example: range 0 to 0.25 at 10 Hz gives 0, 0.1, 0.2
            // and 0.25. Each graph's interpolation tables are prepared as in GetXpointByIndex. A
            // failure for one graph is not rethrown: its unhanded buffers are disposed and the
            // loop goes on.
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                #region 変数チェック

                if (SrcData_Ref == null || SrcData_Ref.Count == 0 ||
                    Xpoint == null ||
                    InterpolationX == null ||
                    InterpolationY == null)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                UtilityError.ThrowException(
                    c: GetAreaX(SrcData_Ref, SelectArea, out List<double> MaxX, out List<double> MinX),
                    ReferencedMessage: GraphError.GetAreaX,
                    subCode: ExceptSubCode.enSub01);
                double MinM = MinX.Min();
                double MaxM = MaxX.Max();

                for (int i = 0; i < SrcData_Ref.Count; i++)
                {
                    MassBuffer mx = null;
                    MassBuffer my = null;
                    bool f1 = false, f2 = false;
                    try
                    {
                        mx = new MassBuffer();
                        my = new MassBuffer();

                        UtilityError.ThrowException(
                            c: SrcData_Ref[i].GetInterpolationData(SrcData_Ref[i].GraphType, GraphConvertInfo.DecimateFile, mx, my, MessageEvent),
                            ReferencedMessage: GraphError.GetInterpolationData,
                            subCode: ExceptSubCode.enSub02);

                        UtilityError.ThrowException(
                            c: InterpolationX.Add(mx),
                            ReferencedMessage: GraphError.Add,
                            subCode: ExceptSubCode.enSub03);
                        f1 = true;

                        UtilityError.ThrowException(
                            c: InterpolationY.Add(my),
                            ReferencedMessage: GraphError.Add,
                            subCode: ExceptSubCode.enSub04);
                        f2 = true;

                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcData_Ref.Count, i, MessageEvent);
                    }
                    catch
                    {
                        if (!f1) { mx?.Dispose(); }
                        if (!f2) { my?.Dispose(); }
                    }
                }

                double deltaT = 1.0 / SamplingF;
                // A step below DoubleUtil.EPS is reported as DeltaT.
                if (deltaT < DoubleUtil.EPS)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.DeltaT,
                        subCode: ExceptSubCode.enSub05);
                    return false;
                }

                List<double> DataX = new List<double>();
                double crtT = MinM;
                while (crtT <= MaxM)
                {
                    DataX.Add(crtT);
                    crtT = crtT + deltaT;
                }
                if (DataX.Last() != MaxM) { DataX.Add(MaxM); }

                UtilityError.ThrowException(
                    c: Xpoint.AddRange(DataX.ToArray()),
                    ReferencedMessage: GraphError.AddRange,
                    subCode: ExceptSubCode.enSub06);

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.GetXpointBySampling,
                    subCode: ExceptSubCode.enSub07,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>グラフの同じX座標上の値を取得</summary>
        private static bool GetYpoint(List<int> SearchIdx, MassBuffers InterpolationX, MassBuffers InterpolationY, double DataX, out List<double[]> DataY)
        {
            // Looks up one X in every graph's search tables, starting at that graph's cursor and
            // storing the new cursor back. A graph with no match gets [double.MaxValue]. Lists are
            // then padded to equal length by repeating their last value, so [0, 5] and [2] become
            // [0, 5] and [2, 2]. SearchIdx needs one entry per table in InterpolationX.
            try
            {
                #region 変数チェック

                if (SearchIdx == null || SearchIdx.Count == 0 ||
                    InterpolationX == null ||
                    InterpolationY == null)
                {
                    DataY = null;
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.NullData,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                #endregion

                List<List<double>> Y = new List<List<double>>();
                for (int i = 0; i < InterpolationX.Count; i++)
                {
                    int Index = SearchIdx[i];
                    List<double> DstY = new List<double>();
                    if (!GetData(InterpolationX[i], InterpolationY[i], ref Index, DataX, DstY))
                    { DstY = new List<double>() { double.MaxValue }; }
                    SearchIdx[i] = Index;

                    Y.Add(DstY);
                }

                //データ要素数を合わせる
                List<int> Length = new List<int>();
                for (int i = 0; i < Y.Count; i++) { Length.Add(Y[i].Count); }
                int MaxIndex = Length.Max();
                for (int i = 0; i < Y.Count; i++)
                {
                    int lim = MaxIndex - Y[i].Count;
                    double last = Y[i].Last();
                    for (int n = lim; n > 0; n--) { Y[i].Add(last); }
                }

                DataY = new List<double[]>();
                for (int i = 0; i < Y.Count; i++)
                { DataY.Add(Y[i].ToArray()); }
                return true;
            }
            catch (Exception ex)
            {
                DataY = null;
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.GetYpoint,
                    subCode: ExceptSubCode.enSub01,
                    ThrowException: ex);
                return false;
            }
        }

        /// <summary>検索用配列から検索する</summary>
        public static bool GetData(MassBuffer SearchDataX, MassBuffer SearchDataY, ref int SearchIdx, double DataX, List<double> DataY)
        {
            #region 変数チェック

            // Linear scan from SearchIdx over ascending X. An exact hit collects Y for every
            // consecutive point with that X and leaves SearchIdx on the last of them. A target
            // between two points gives one interpolated value, or double.MaxValue when
            // PointInterpolation is off, with SearchIdx on the left point. Returns false when the
            // target lies before the cursor's point or beyond the last point.
            if (SearchDataX == null || SearchDataX.Length == 0 ||
                SearchDataY == null || SearchDataY.Length == 0 ||
                DataY == null)
            {
                return false;
            }

            #endregion

            for (int i = SearchIdx; i < SearchDataX.Length; i++)
            {
                if (DataX < SearchDataX[i]) { break; }
                if (SearchDataX[i] == DataX)
                {
                    DataY.Add(SearchDataY[i]);
                    SearchIdx = i;
                    i++;
                    for (; i < SearchDataX.Length; i++)
                    {
                        if (SearchDataX[i] != DataX) { break; }
                        DataY.Add(SearchDataY[i]);
                        SearchIdx = i;
                    }
                    return true;
                }

                // Checks the gap between point i and i+1 with strict inequalities, so exact hits
                // are left to the branch above.
                if (i + 1 <= SearchDataX.Length - 1 && SearchDataX[i] < DataX && SearchDataX[i + 1] > DataX)
                {
                    if (GraphConvertInfo.PointInterpolation)
                    {
                        double x1 = SearchDataX[i];
                        double y1 = SearchDataY[i];
                        double x2 = SearchDataX[i + 1];
                        double y2 = SearchDataY[i + 1];
                        // Straight-line interpolation: between (1, 10) and (3, 30), X 2 gives 10 +
                        // (20 / 2) * 1 = 20.
                        DataY.Add((((y2 - y1) / (x2 - x1)) * (DataX - x1)) + y1);
                        SearchIdx = i;
                    }
                    else
                    {
                        DataY.Add(double.MaxValue);
                        SearchIdx = i;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>ファイル/表示区間内のX座標の最大値、最小値を取得(Param:SelectAreaがtrueで表示区間差、falseでﾌｧｲﾙ全体)</summary>
        public static bool GetAreaX(List<GraphData> SrcData_Ref, bool SelectArea, out List<double> MaxX, out List<double> MinX)
        {
            #region 変数チェック

            // Returns one max/min pair per graph, in graph order; one failing graph makes both
            // lists null and the result false.
            if (SrcData_Ref == null || SrcData_Ref.Count == 0)
            {
                MaxX = null; MinX = null;
                return false;
            }

            #endregion

            MaxX = new List<double>();
            MinX = new List<double>();
            foreach (GraphData Data in SrcData_Ref)
            {
                if (!GetAreaX(Data, SelectArea, out double X1, out double X2))
                {
                    MaxX = null; MinX = null;
                    return false;
                }
                MaxX.Add(X1);
                MinX.Add(X2);
            }

            return true;
        }

        /// <summary>ファイル/表示区間内のX座標の最大値、最小値を取得(Param:SelectAreaがtrueで表示区間差、falseでﾌｧｲﾙ全体)</summary>
        private static bool GetAreaX(GraphData SrcData_Ref, bool SelectArea, out double MaxX, out double MinX)
        {
            #region 変数チェック

            // With SelectArea and a selected area, the area bounds are used; otherwise the data's
            // own bounds. The outputs are ordered max first, then min.
            if (SrcData_Ref == null)
            {
                MaxX = 0;
                MinX = 0;
                return false;
            }

            #endregion

            if (SelectArea)
            {
                if (SrcData_Ref.AreaSelected)
                {
                    MaxX = SrcData_Ref.AreaDataMaxX;
                    MinX = SrcData_Ref.AreaDataMinX;
                }
                else if (!SrcData_Ref.GetDataMaxMin(out MaxX, out MinX, out _, out _))
                {
                    MaxX = 0;
                    MinX = 0;
                    return false;
                }
            }
            else if (!SrcData_Ref.GetDataMaxMin(out MaxX, out MinX, out _, out _))
            {
                MaxX = 0;
                MinX = 0;
                return false;
            }

            return true;
        }

        /// <summary>ﾃﾞｰﾀを再ｻﾝﾌﾟﾘﾝｸﾞ</summary>
        public static bool ReSampling(double SamplingF, MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            // Resamples one series on a regular grid from its first to its last X with step
            // 1/SamplingF, computing Y by linear interpolation while a cursor walks the source,
            // which must be in ascending X. A negative SamplingF copies the data unchanged.
            // SamplingF 0 gives an infinite step, so only the first X is produced.
            try
            {
                if (SamplingF < 0)
                {
                    for (int i = 0; i < SrcDataX.Length; i++)
                    {
                        DstDataX.Add(SrcDataX[i]);
                        DstDataY.Add(SrcDataY[i]);
                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                    }
                    return true;
                }


                double deltaT = 1.0 / SamplingF;
                if (deltaT < DoubleUtil.EPS)
                {
                    UtilityError.ThrowException(
                        c: false,
                        ReferencedMessage: GraphError.DeltaT,
                        subCode: ExceptSubCode.enSub00);
                    return false;
                }

                double crtT = SrcDataX[0];
                while (crtT <= SrcDataX.Last())
                {
                    DstDataX.Add(crtT);
                    crtT = crtT + deltaT;
                }


                int SearchIndex = 0;
                for (int i = 0; i < DstDataX.Length; i++)
                {
                    double DataX = DstDataX[i];

                    // When the grid point lies past the next source point, the cursor moves on and
                    // i-- repeats the same grid point. Example: source X [0, 1, 2] and grid point
                    // 1.5 with the cursor at 0: the cursor moves to 1, then 1 < 1.5 < 2
                    // interpolates.
                    if (SearchIndex + 1 <= SrcDataX.Length - 1 && DataX > SrcDataX[SearchIndex + 1])
                    {
                        i--;
                        SearchIndex++;
                        continue;
                    }

                    if (SrcDataX[SearchIndex] == DataX) { DstDataY.Add(SrcDataY[SearchIndex]); }
                    else if (SearchIndex + 1 <= SrcDataX.Length - 1 && SrcDataX[SearchIndex] < DataX && SrcDataX[SearchIndex + 1] > DataX)
                    {
                        double x1 = SrcDataX[SearchIndex];
                        double y1 = SrcDataY[SearchIndex];
                        double x2 = SrcDataX[SearchIndex + 1];
                        double y2 = SrcDataY[SearchIndex + 1];
                        DstDataY.Add((((y2 - y1) / (x2 - x1)) * (DataX - x1)) + y1);
                    }
                    else if (SearchIndex + 1 <= SrcDataX.Length - 1 && SrcDataX[SearchIndex] < DataX && SrcDataX[SearchIndex + 1] >= DataX)
                    {
                        i--;
                        SearchIndex++;
                        continue;
                    }

                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, DstDataX.Length, i, MessageEvent);
                }

                // A grid point that no branch could place leaves DstDataY shorter than DstDataX,
                // which is reported here as a ReSampling error.
                if (DstDataX.Length != DstDataY.Length) { UtilityError.ThrowException(c: false, ReferencedMessage: GraphError.ReSampling, subCode: ExceptSubCode.enSub01); return false; }
                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException) { throw; }
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.ReSampling,
                    subCode: ExceptSubCode.enSub02,
                    ThrowException: ex);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>座標系のX軸を指数値から数値に変換</summary>
        public static bool PlotDataToData(GraphType Type, ref double DataX, ref double DataY)
        {
            // Turns one plotted point back into data values. Log axes hold log10 values, so a LogX
            // plot X of 2 becomes 100. Normal and ChangingPoint return true unchanged; enGraphNon
            // and unknown types return false.
            try
            {
                switch (Type)
                {
                    case GraphType.enGraphLogX:
                        DataX = Math.Pow(10, DataX);
                        goto case GraphType.enGraphNormal;

                    case GraphType.enGraphLogY:
                        DataY = Math.Pow(10, DataY);
                        goto case GraphType.enGraphNormal;

                    case GraphType.enGraphLogXY:
                        DataX = Math.Pow(10, DataX);
                        DataY = Math.Pow(10, DataY);
                        goto case GraphType.enGraphNormal;

                    case GraphType.enGraphNormal:
                    case GraphType.enGraphNormalChangingPoint:
                        return true;

                    case GraphType.enGraphNon:
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>座標系のXを数値から指数値に変換</summary>
        private static bool DataToPlotData(GraphType Type, double[] DataX, double[] DataY)
        {
            #region 変数チェック

            // Converts whole arrays in place, the inverse of PlotDataToData. Math.Log10 returns
            // negative infinity for 0 and NaN for negative numbers instead of throwing, so such
            // values pass through into the graph.
            if (DataX == null || DataX.Length == 0 ||
                DataY == null || DataY.Length == 0 ||
                DataX.Length != DataY.Length)
            {
                return false;
            }

            #endregion

            try
            {
                switch (Type)
                {
                    case GraphType.enGraphLogX:
                        for (int i = 0; i < DataX.Length; i++)
                        { DataX[i] = Math.Log10(DataX[i]); }
                        goto case GraphType.enGraphNormal;

                    case GraphType.enGraphLogY:
                        for (int i = 0; i < DataY.Length; i++)
                        { DataY[i] = Math.Log10(DataY[i]); }
                        goto case GraphType.enGraphNormal;

                    case GraphType.enGraphLogXY:
                        for (int i = 0; i < DataX.Length; i++)
                        { DataX[i] = Math.Log10(DataX[i]); }
                        for (int i = 0; i < DataY.Length; i++)
                        { DataY[i] = Math.Log10(DataY[i]); }
                        goto case GraphType.enGraphNormal;

                    case GraphType.enGraphNormal:
                    case GraphType.enGraphNormalChangingPoint:
                        return true;

                    case GraphType.enGraphNon:
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>リサンプリングさせたデータから補間ﾃﾞｰﾀを削除したデータを取得(MassArrays.MassBufの要素が少ないとき利用可能)</summary>
        private static void RemovePointInterpolation(GraphType GraphType, DataType DataType, string MainTitle, string SubTitle, MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData, EventHandler MessageEvent)
        {
            // Builds a GraphData according to DataType. BinaryPulse and Binary data go through the
            // Utility_GraphConvert conversion routines and do not use GraphType. All other data is
            // copied to arrays, converted to log10 where GraphType has a log axis, stored with
            // SetDataRef and passed to RemoveSame.
            switch (DataType)
            {
                case DataType.enDataBinaryPulse:
                    UtilityError.ThrowException(
                        c: Utility_GraphConvert.Convert_LogicToBinary(-1, SrcDataX, SrcDataY, out DstData, MessageEvent),
                        ReferencedMessage: Utility_GraphConvert.GetConvertError(GraphConvertType.enBinaryLogic),
                        subCode: ExceptSubCode.enSub00);
                    DstData.MainTitle = MainTitle;
                    DstData.SubTitle = SubTitle;
                    break;

                case DataType.enDataBinary:
                    UtilityError.ThrowException(
                        c: Utility_GraphConvert.Convert_NormalToChangingPoint(DataType.enDataBinary, SrcDataX, SrcDataY, out DstData, MessageEvent),
                        ReferencedMessage: GraphError.Convert_NormalToChangingPoint,
                        subCode: ExceptSubCode.enSub02);
                    DstData.MainTitle = MainTitle;
                    DstData.SubTitle = SubTitle;
                    break;

                default:
                    DstData = new GraphData() { MainTitle = MainTitle, SubTitle = SubTitle };
                    UtilityError.ThrowException(
                        c: SrcDataX.GetArray(out double[] X),
                        ReferencedMessage: GraphError.GetArray,
                        subCode: ExceptSubCode.enSub03);
                    UtilityError.ThrowException(
                        c: SrcDataY.GetArray(out double[] Y),
                        ReferencedMessage: GraphError.GetArray,
                        subCode: ExceptSubCode.enSub04);
                    UtilityError.ThrowException(
                        c: DataToPlotData(GraphType, X, Y),
                        ReferencedMessage: GraphError.DataToPlotData,
                        subCode: ExceptSubCode.enSub05);
                    UtilityError.ThrowException(
                        c: DstData.SetDataRef(X, Y, GraphType, DataType),
                        ReferencedMessage: GraphError.SetDataRef,
                        subCode: ExceptSubCode.enSub06);
                    DstData.RemoveSame();
                    break;
            }
        }

        /// <summary>グラフﾞ表示の拡大率が一致するか確認する</summary>
        public static bool CheckGraphType(List<GraphData> SrcData_Ref)
        {
            #region 変数チェック

            // Treats Normal and ChangingPoint as the same type and requires every graph to match
            // the first; a single graph always passes.
            if (SrcData_Ref == null || SrcData_Ref.Count == 0)
            {
                UtilityError.ThrowException(
                    c: false,
                    ReferencedMessage: GraphError.NullData,
                    subCode: ExceptSubCode.enSub00);
                return false;
            }

            #endregion

            GraphType Type = SrcData_Ref[0].GraphType;
            if (Type == GraphType.enGraphNormal ||
                Type == GraphType.enGraphNormalChangingPoint) { Type = GraphType.enGraphNormal; }

            for (int i = 1; i < SrcData_Ref.Count; i++)
            {
                GraphType A = SrcData_Ref[i].GraphType;
                if (A == GraphType.enGraphNormal ||
                    A == GraphType.enGraphNormalChangingPoint) { A = GraphType.enGraphNormal; }

                if (Type != A) { return false; }
            }
            return true;
        }

        /// <summary>グラフﾞ表示の拡大率が一致するか確認する</summary>
        public static bool CheckGraphType(GraphType A, GraphType B)
        {
            // Pair version, with the same equivalence of Normal and ChangingPoint.
            if (A == GraphType.enGraphNormal ||
                A == GraphType.enGraphNormalChangingPoint) { A = GraphType.enGraphNormal; }
            if (B == GraphType.enGraphNormal ||
                B == GraphType.enGraphNormalChangingPoint) { B = GraphType.enGraphNormal; }

            if (A != B) { return false; }
            return true;
        }

        /// <summary>変換対象のデータかを確認する</summary>
        private static bool CheckData(double Data)
        {
            // Values at or above half of double.MaxValue count as missing; this includes the
            // double.MaxValue markers and positive infinity. NaN fails the comparison and
            // therefore counts as valid, as do large negative values.
            if (Data >= double.MaxValue / 2) { return false; }
            return true;
        }

        #endregion

        #region クラス

        public static class SaveExtension
        {
            /// <summary>
            /// Extensions offered for saving; WriteFile itself has branches only for csv, tsv, sb
            /// and wav.
            /// </summary>
            public static FileExtension[] Val =
            {
                FileExtension.enCsv,
                FileExtension.enTsv,
                FileExtension.enWav,
                FileExtension.enSb,
                FileExtension.enSsg,
            };
        }

        public static class ReadExtension
        {
            /// <summary>
            /// Extensions accepted when CheckClipboard looks at dropped files. ReadFile has
            /// branches only for csv, tsv, sb, mem, wav, mp3 and m4a, and reports the others as
            /// NotCompatibleFile.
            /// </summary>
            public static FileExtension[] Val =
            {
                FileExtension.enCsv,
                FileExtension.enTsv,
                FileExtension.enMp3,
                FileExtension.enM4a,
                FileExtension.enWav,
                FileExtension.enWmv,
                FileExtension.enAvi,
                FileExtension.enMov,
                FileExtension.enMp4,
                FileExtension.enSb,
                FileExtension.enSsg,
                FileExtension.enMem,
            };
        }

        /// <summary>日置ﾌｧｲﾙ情報格納用クラス</summary>
        public class HiokiFile
        {
            /// <summary>
            /// Header values shared by the two header readers and ReadHiokiData. Tip selects the
            /// decoding branch in ReadHiokiData; the header readers set it to 40, 41, 47, 86 or
            /// 8880, and to 0 only just before reporting an unknown model.
            /// </summary>
            public int Tip = 0;
            /// <summary>
            /// Header block count. ReadHiokiHeader reads blocks 1 to Hd-1, and the data starts at
            /// 512 * Hd; for Tip 40 the start is computed from 1024 * Hd instead.
            /// </summary>
            public long Hd = 0;
            public bool RmsFlg = false;
            /// <summary>
            /// Points per channel; ReadHiokiData reads this many samples for each channel and
            /// generates as many X values.
            /// </summary>
            public long Dtcnt = 0;
            public string TrigerDate = "";
            public string TrigerTime = "";
            public long RecordDiv = 0;
            /// <summary>
            /// TimeRange divided by TimeLength is the time step, in the unit named by TimeRangeStr.
            /// </summary>
            public long TimeLength = 0;
            /// <summary>
            /// Divisor applied to every raw sample count after it is multiplied by AmpRangeDbl.
            /// </summary>
            public long VoltageLength = 0;
            public long TimeRange = 0;
            public string TimeRangeStr = "";
            public bool TrigerOr = false;
            /// <summary>
            /// Channel, AmpRange, AmpRangeDbl, AmpRangeStr, Scale, Offset, TrigerEnabled,
            /// TrigerLevel and TrigerUp get one entry per channel from each header reader, so one
            /// index means one channel in all of them.
            /// </summary>
            public List<long> Channel = new List<long>();
            public List<long> AmpRange = new List<long>();
            /// <summary>
            /// Amp range converted to volts by GetVoltage; this is the multiplier ReadHiokiData
            /// uses.
            /// </summary>
            public List<double> AmpRangeDbl = new List<double>();
            public List<string> AmpRangeStr = new List<string>();
            /// <summary>
            /// Filled only by the record-header reader, so it is empty for files read with the
            /// fixed-offset reader.
            /// </summary>
            public List<string> ScaleStr = new List<string>();
            public List<double> Scale = new List<double>();
            public List<double> Offset = new List<double>();
            public List<bool> TrigerEnabled = new List<bool>();
            /// <summary>
            /// Trigger level in volts, compared directly with the converted samples when searching
            /// for the trigger point.
            /// </summary>
            public List<double> TrigerLevel = new List<double>();
            public List<bool> TrigerUp = new List<bool>();
            public List<double> TrigerShift = new List<double>();
        }

        #endregion
    }
}
