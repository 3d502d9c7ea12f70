/*
 * Saves and restores the application's settings as a UTF-8 text file at the path from
 * GraphInfo.GetInfoFile, one "Title:\tValue" line per setting. WriteFile emits a version line,
 * then the settings in a fixed order. ReadFile reads the version and, for version 1, reads the
 * lines back in that same order straight into the static setting fields, then rebuilds the
 * conversion and filter parameters and applies the font. The titles are never checked on reading,
 * so the order is the format: adding, removing or moving a setting must change both sides
 * together. A failed read or write deletes the file.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// Stateless helper whose read and write sequences must stay positionally in step; each
    /// WriteLine in WriteFile pairs with one ReadLine in a Read_*_Type1 method, in the same order.
    /// </summary>
    public static class InfoFile
    {
        ///------------------------------------------------------------
        /// <summary>
        ///   デリミタ</summary>
        ///------------------------------------------------------------
        public const string Delimiter = ":\t";

        ///------------------------------------------------------------
        /// <summary>
        ///   インフォファイルのエンコード</summary>
        ///------------------------------------------------------------
        public const string InfoEncode = "utf-8";

        ///------------------------------------------------------------
        /// <summary>
        ///   インフォファイルのバージョン</summary>
        ///------------------------------------------------------------
        public const int InfoVersion = 1;

        ///============================================================
        /// <summary>
        ///   インフォファイルを読み込みます</summary>
        ///============================================================
        public static bool ReadFile()
        {
            // Held outside the try so the catch block can dispose it when a read step fails
            // partway through.
            MassStringLine MassReaderLine = null;

            // ファイルの確認
            string FileName = GraphInfo.GetInfoFile();

            // Every failure inside the try reaches the shared catch, which disposes the reader and
            // deletes the file.
            try
            {
                // A missing file counts as success: the settings keep their current values and
                // none of the rebuild steps below run.
                if (File.Exists(FileName) == false) return true;

                // The file is read one line at a time through this reader, so each ReadLine call
                // consumes exactly one line.
                MassReaderLine = new MassStringLine(FileName, Encoding.GetEncoding(InfoEncode));

                // ファイル バージョン
                string Version;
                // Receives the end-of-file flag, which is not checked here; a missing version line
                // is caught by ReadLine's false result.
                bool EndOfFile;
                // Filled while the base section is read but applied only after all sections,
                // through SetFont below.
                bool InstalledFont;
                // The version line is read as a string, so "1" is compared as text and not parsed
                // as a number.
                UtilityError.ThrowException(ReadLine(MassReaderLine, out Version, out EndOfFile),
                    GraphError.InfoFileRead, ExceptSubCode.enSub00);

                // Only layout 1 exists; its sections are read in the order WriteFile writes them:
                // menu flags, base, convert, language, extra filters.
                if (Version == "1")
                {
                    Read_GraphMenu_Type1(MassReaderLine);
                    // Must run before the convert section because both advance the same reader;
                    // swapping calls would put values into the wrong fields.
                    Read_FormGraphInfo_Base_Type1(MassReaderLine, out InstalledFont);
                    Read_FormGraphInfo_Convert_Type1(MassReaderLine);
                    // The language line sits between the convert section and the filter count in
                    // the file, so this call must come before the extra filter read.
                    Read_Others_Type1(MassReaderLine);
                    // Reads last because it consumes a count followed by a variable number of
                    // lines to the end of the data.
                    Read_FormGraphInfo_ExtraFilter_Type1(MassReaderLine);
                }
                else
                {
                    // An unknown version returns false but, unlike the catch path, leaves the file
                    // in place.
                    MassReaderLine?.Dispose();
                    return false;
                }
                
                // 変換パラメータの作成
                GraphConvertInfo.CreateConvert();
                // These rebuilds use the values just loaded, so they must follow every section
                // read; the IIR and FIR steps come after the convert parameters are created.
                VideoConvertInfo.CreateConvert();
                GraphConvertInfo.CreateIirFilter();
                GraphConvertInfo.CreateFirFilter();

                // フォント設定
                AppInfo.AppSetting.SetFont(InstalledFont);

                // ファイルクローズ
                MassReaderLine?.Dispose();
                // Reaching here means every line of the expected layout was read and parsed.
                return true;
            }
            catch
            {
                // 強制ファイルクローズ
                MassReaderLine?.Dispose();

                // ファイルを削除
                if (File.Exists(FileName) == true) File.Delete(FileName);

                // The file was deleted above, so the next ReadFile finds no file and keeps the
                // current settings.
                return false;
            }
        }

        ///============================================================
        /// <summary>
        ///   ファイルを出力します</summary>
        ///============================================================
        public static bool WriteFile()
        {
            // Held outside the try so the catch block can dispose it and then delete a partly
            // written file.
            MassStringBuilder MassWriterLine = null;

            // The same path ReadFile uses, so a later read loads this output.
            string FileName = GraphInfo.GetInfoFile();

            // Each WriteLine result is passed to UtilityError.ThrowException with the write error
            // code; any exception reaching the catch removes the file.
            try
            {
                // Output is gathered in this builder; each setting becomes one line via WriteLine.
                MassWriterLine = new MassStringBuilder(FileName, Encoding.GetEncoding(InfoEncode));

                // ファイル バージョン
                UtilityError.ThrowException(WriteLine(MassWriterLine, "File Version   ", InfoVersion),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);

                // 標線操作
                UtilityError.ThrowException(WriteLine(MassWriterLine, "Marker         ", GraphInfo.MarkerEnabled),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // The titles are padded to fifteen characters so the values line up; the reader
                // ignores titles, so only their order matters.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "CurBarV        ", GraphInfo.CursorVEnabled),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the third read in Read_GraphMenu_Type1.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "CurBarH        ", GraphInfo.CursorHEnabled),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Last of the four menu flags read by Read_GraphMenu_Type1.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "Grid           ", GraphInfo.GridEnabled),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);

                // FormGraphInfo Base
                UtilityError.ThrowException(WriteLine(MassWriterLine, "HintDigit      ", AppInfo.AppSetting.HintDigit),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Start of the base section read by Read_FormGraphInfo_Base_Type1; HintDigit above
                // is its first value.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "AreaFillValue  ", GraphInfo.AreaFillValue),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Written through ToString, which gives the enum member name; reading parses it
                // back with Enum.TryParse after CheckEnum has confirmed the name list.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "FileFormat     ", GraphConvertInfo.FileFormat),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // The WriteType value; its member names are checked against the fixed list in
                // CheckEnum before writing.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "FileFormatWord ", GraphConvertInfo.FileFormatWord),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Booleans are written as "True" or "False", which bool.TryParse reads back
                // without regard to case.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "IgnoreHeader   ", GraphConvertInfo.TsvCsvIgnoreHeader),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the PointInterpolation read in the base section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "Interpolation  ", GraphConvertInfo.PointInterpolation),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the DecimateDisp read in the base section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "DecimateDisp   ", GraphInfo.DecimateDisp),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the DecimateFile read in the base section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "DecimateFile   ", GraphConvertInfo.DecimateFile),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the ClipboardWrite read in the base section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "ClipboardWrite ", GraphInfo.ClipboardWrite),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // The drag-out setting is stored as an extension string; reading maps it back with
                // Utility.GetExtensionEnum.
                string WriteExt = Utility.GetExtensionStr(GraphInfo.DragOutFile);
                // Paired with the string read of the extension in the base section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "DragOutFile    ", WriteExt),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Read back into the InstalledFont output that ReadFile later passes to SetFont.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "InstalledFont  ", AppInfo.AppSetting.GetInstalledFont()),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the FontType read that follows InstalledFont.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "FontType       ", AppInfo.AppSetting.FontType),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the TextEncode read in the base section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "TextEncode     ", AppInfo.AppSetting.TextEncode),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the Aspect read in the base section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "Aspect         ", AppInfo.AppSetting.Aspect),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);

                // The codec list is created on first use so the lookup below has entries to
                // search.
                if (MF_CodecItems.CodecItems == null) MF_CodecItems.Create();
                // The codec is stored by name rather than by its Type value; reading looks the
                // name up again.
                MF_CodecItem StdCodec = MF_CodecItems.CodecItems.Find(x => x.Type == AppInfo.AppSetting.MF_ReaderCodec);

                // Written when the configured type has no list entry, which the reader maps back
                // to enYUY2.
                string CodecName = "YUY2";
                if (StdCodec != null) CodecName = StdCodec.Name;
                // Last line of the base section; Read_FormGraphInfo_Base_Type1 reads it as a codec
                // name.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "Codec          ", CodecName),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);

                // FormGraphInfo Convert
                UtilityError.ThrowException(WriteLine(MassWriterLine, "ConvertSelected", GraphInfo.ConvertSelected),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Start of the convert section read by Read_FormGraphInfo_Convert_Type1, after
                // ConvertSelected above.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "LogMinus       ", GraphInfo.LogMinus),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Integers go through ToString and int.TryParse, both with the current culture.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "FftLength      ", GraphConvertInfo.FftLength),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the WaveletLength read in the convert section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "WaveletLength  ", GraphConvertInfo.WaveletLength),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the WindowFunction read; its member names must match the list
                // checked in CheckEnum.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "WindowFunction ", GraphConvertInfo.WindowFunction),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the FftDecibel read in the convert section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "FftDecibel     ", GraphInfo.FftDecibel),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the MediaDataPCM read in the convert section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "MediaDataPCM   ", GraphConvertInfo.MediaDataPCM),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Scalar doubles are written and parsed with the current culture, unlike arrays,
                // which use the invariant culture.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "AudioSamplingF ", GraphConvertInfo.AudioSamplingF),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the AnaThresholdAuto read in the convert section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "ThresholdAuto  ", GraphConvertInfo.AnaThresholdAuto),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Paired with the AnaThresholdValue read in the convert section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "ThresholdValue ", GraphConvertInfo.AnaThresholdValue),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Last value of the convert section.
                UtilityError.ThrowException(WriteLine(MassWriterLine, "NoiseWidth     ", GraphConvertInfo.NoiseWidth),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);

                // Others
                UtilityError.ThrowException(WriteLine(MassWriterLine, "Lanuage        ", AppInfo.AppSetting.Lanuage),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);

                // FilterExtra
                UtilityError.ThrowException(WriteLine(MassWriterLine, "FilterExtraCnt ", GraphConvertInfo.FiltersExtra.Count),
                    GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                // Each filter takes exactly four lines, Name, SamplingF, A, B, in the order the
                // reader's state machine expects; with a count of 2 the block holds eight lines
                // after the count.
                foreach (var Extra in GraphConvertInfo.FiltersExtra)
                {
                    // All four filter lines share one title; only their position tells them apart
                    // when reading.
                    UtilityError.ThrowException(WriteLine(MassWriterLine, "FilterExtra    ", Extra.Name),
                        GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                    // Paired with the SamplingF read in case 1 of the filter reader.
                    UtilityError.ThrowException(WriteLine(MassWriterLine, "FilterExtra    ", Extra.SamplingF),
                        GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                    // Written as comma-separated invariant-culture numbers, for example "0.5,1,2".
                    UtilityError.ThrowException(WriteLine(MassWriterLine, "FilterExtra    ", Extra.A),
                        GraphError.InfoFileWrite, ExceptSubCode.enSub00);

                    // B is always written so that every filter keeps four lines; an empty value
                    // makes the reader set B to null.
                    if (Extra.B == null || Extra.B.Length == 0)
                    {
                        // バンドパスでない場合は空欄
                        UtilityError.ThrowException(WriteLine(MassWriterLine, "FilterExtra    ", ""),
                            GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                    }
                    else
                    {
                        // バンドパスの場合
                        UtilityError.ThrowException(WriteLine(MassWriterLine, "FilterExtra    ", Extra.B),
                            GraphError.InfoFileWrite, ExceptSubCode.enSub00);
                    }
                }

                // ファイルクローズ
                MassWriterLine?.Dispose();
                // The file now holds the version line plus every setting in the layout ReadFile
                // expects.
                return true;
            }
            catch
            {
                // 強制ファイルクローズ
                MassWriterLine?.Dispose();

                // ファイルを削除
                if (File.Exists(FileName) == true) File.Delete(FileName);

                // Deleting the file means the next ReadFile finds no file and keeps the current
                // values.
                return false;
            }
        }





        // 一行読込
        private static bool ReadLine<T>(MassStringLine SrcData, out T Result, out bool EndOfFile)
        {
            // A missing reader is reported as both a failure and end of file.
            if (SrcData == null)
            {
                // Out parameters must be assigned on every path, so each failure branch sets a
                // default before returning.
                Result = default;
                // Only this check and the null-line check below set the end-of-file flag; parse
                // failures leave it false.
                EndOfFile = true;  // データが読み込めない場合もEndOfファイル
                return false;
            }

            // 一行読む
            string strReader = SrcData.GetLine();

            // ファイル終端？
            if (strReader == null)
            {
                // GetLine's null result is the only way a real end of data is signalled to
                // callers.
                Result = default;
                EndOfFile = true;
                // The filter reader checks this flag and stops cleanly instead of failing.
                return false;
            }

            // コロンで分割して、数値を取得
            string[] strColumn = Regex.Split(strReader, Delimiter);

            // A line without the delimiter is a format error but not end of file.
            if (strColumn == null || strColumn.Length <= 1)
            {
                Result = default;
                EndOfFile = false;
                return false;
            }

            // 方を指定
            if (typeof(T) == typeof(string))
            {
                // Strings are taken as they stand, so an empty value (as written for a missing B)
                // succeeds for string.
                Result = (T)(object)strColumn[1];
            }
            else if (typeof(T) == typeof(bool))
            {
                // Accepts "True"/"False" in any case, matching bool.ToString output.
                if (bool.TryParse(strColumn[1], out bool wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object is required to convert the concrete value to the generic
                // T.
                Result = (T)(object)wValue;
            }
            else if (typeof(T) == typeof(double))
            {
                // Parsed with the current culture, matching the culture-dependent ToString used
                // when writing.
                if (double.TryParse(strColumn[1], out double wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object converts the parsed double to T.
                Result = (T)(object)wValue;
            }
            else if (typeof(T) == typeof(int))
            {
                // Fails on values outside the int range as well as non-numeric text.
                if (int.TryParse(strColumn[1], out int wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object converts the parsed int to T.
                Result = (T)(object)wValue;
            }

            // Enum
            else if (typeof(T) == typeof(FileType))
            {
                // Enum.TryParse matches member names as written by ToString; it also accepts
                // numeric text.
                if (Enum.TryParse(strColumn[1], out FileType wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object converts the parsed enum to T.
                Result = (T)(object)wValue;
            }
            else if (typeof(T) == typeof(WriteType))
            {
                // Parses the WriteType member name written by WriteFile.
                if (Enum.TryParse(strColumn[1], out WriteType wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object converts the parsed WriteType to T.
                Result = (T)(object)wValue;
            }
            else if (typeof(T) == typeof(FontFamiType))
            {
                // Parses the FontFamiType member name written by WriteFile.
                if (Enum.TryParse(strColumn[1], out FontFamiType wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object converts the parsed FontFamiType to T.
                Result = (T)(object)wValue;
            }
            else if (typeof(T) == typeof(Utility_Fft.Window))
            {
                // Parses the window function member name written by WriteFile.
                if (Enum.TryParse(strColumn[1], out Utility_Fft.Window wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object converts the parsed window value to T.
                Result = (T)(object)wValue;
            }
            else if (typeof(T) == typeof(LogProcess))
            {
                // Parses the LogProcess member name written by WriteFile.
                if (Enum.TryParse(strColumn[1], out LogProcess wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object converts the parsed LogProcess to T.
                Result = (T)(object)wValue;
            }
            else if (typeof(T) == typeof(DecibelType))
            {
                // Parses the DecibelType member name written by WriteFile.
                if (Enum.TryParse(strColumn[1], out DecibelType wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object converts the parsed DecibelType to T.
                Result = (T)(object)wValue;
            }
            else if (typeof(T) == typeof(LanguageType))
            {
                // Parses the LanguageType member name written by WriteFile.
                if (Enum.TryParse(strColumn[1], out LanguageType wValue) == false)
                {
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // Boxing through object converts the parsed LanguageType to T.
                Result = (T)(object)wValue;
            }
            else if (typeof(T) == typeof(double[]))
            {
                // Splitting an empty value yields one empty string, which the next check treats as
                // failure.
                string[] strNums = Regex.Split(strColumn[1], ",");

                // データ配列状態なしで作成された可能性
                if (strNums == null || strNums.Length == 0 || strNums[0] == "")
                {
                    // The filter reader turns this failure into a null B for filters written with
                    // an empty line.
                    Result = default;
                    EndOfFile = false;
                    return false;
                }

                // One element per comma-separated field; "0.5,1,2" gives three values.
                double[] dblNums = new double[strNums.Length];

                // Any single bad field fails the whole array, and no partial result is returned.
                for (int i = 0; i < strNums.Length; i++)
                {
                    // The invariant culture matches the writer, so the decimal point is always
                    // "."; commas are already removed by the split.
                    if (double.TryParse(strNums[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double wValue) == false)
                    {
                        Result = default;
                        EndOfFile = false;
                        return false;
                    }

                    // Stores each parsed field in order, so the array keeps the written order.
                    dblNums[i] = wValue;
                }

                // Boxing through object converts the finished array to T.
                Result = (T)(object)dblNums;
            }
            else
            {
                // error
                Result = default;
                // A type not handled above fails with end-of-file false, as a format error does.
                EndOfFile = false;
                // Callers receive false and the default value for this unhandled type.
                return false;
            }

            // Success path: a value of type T was parsed from the line.
            EndOfFile = false;
            // The line was consumed and its value stored in Result.
            return true;
        }

        // ファイル書き込み
        private static bool WriteLine<T>(MassStringBuilder DstData, string Title, T Data)
        {
            // Fails without writing anything when no builder is given.
            if (DstData == null) return false;

            // An enum whose member names no longer match the fixed list in CheckEnum makes the
            // write fail, and WriteFile then deletes the file.
            if (CheckEnum<T>() == false) return false;

            // Holds the full text of one line before it is added to the builder.
            string buf;

            // 一次元配列
            if (typeof(T) == typeof(double[]))
            {
                // Array lines start with the same title and delimiter as scalar lines.
                buf = Title + Delimiter;

                // The double round trip through object is needed to cast a generic T to the
                // concrete array.
                double[] DataNums = (double[])(object)Data;
                // Values are joined with commas and no trailing comma; {0.5, 1, 2} becomes
                // "0.5,1,2".
                for (int i = 0; i < DataNums.Length; i++)
                {
                    // Invariant culture so ReadLine's invariant parse reads the same numbers on
                    // any system locale.
                    buf += DataNums[i].ToString(CultureInfo.InvariantCulture);
                    // A comma goes between values only, never after the last one.
                    if (i != DataNums.Length - 1) buf += ",";
                }
            }
            else
            {
                // Uses ToString with the current culture: enums give member names, bools
                // "True"/"False".
                buf = Title + Delimiter + Data.ToString();
            }

            // The line text and its terminator are added in two calls; either failing fails the
            // write.
            if (DstData.Add(buf) == false) return false;
            // Each setting ends with CRLF so the reader sees one value per line.
            if (DstData.Add("\r\n") == false) return false;

            // Both the line text and its terminator were added.
            return true;
        }

        // タイプ１：FormGraphMenu
        private static void Read_GraphMenu_Type1(MassStringLine Src)
        {
            // Reads directly into the static fields via out, so each field is overwritten as soon
            // as its line parses.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.MarkerEnabled, out bool _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // The end-of-file flag is discarded; a missing line already fails through ReadLine's
            // false result.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.CursorVEnabled, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Third of the four menu flags, in write order.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.CursorHEnabled, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Last menu flag; the base section starts on the next line.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.GridEnabled, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
        }

        // タイプ１：FormGraphMenu->Base
        private static void Read_FormGraphInfo_Base_Type1(MassStringLine Src, out bool InstalledFont)
        {
            // FormGraphInfo Base
            UtilityError.ThrowException(ReadLine(Src, out AppInfo.AppSetting.HintDigit, out bool _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Second base value, after HintDigit.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.AreaFillValue, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Parsed through the FileType branch of ReadLine.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.FileFormat, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Parsed through the WriteType branch of ReadLine.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.FileFormatWord, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the IgnoreHeader line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.TsvCsvIgnoreHeader, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the Interpolation line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.PointInterpolation, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the DecimateDisp line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.DecimateDisp, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the DecimateFile line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.DecimateFile, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the ClipboardWrite line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.ClipboardWrite, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // The drag-out setting arrives as the extension text written by
            // Utility.GetExtensionStr.
            UtilityError.ThrowException(ReadLine(Src, out string ext, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);

            // Converted back to the setting's value type, mirroring the conversion done before
            // writing.
            GraphInfo.DragOutFile = Utility.GetExtensionEnum(ext);

            // フォント指定
            UtilityError.ThrowException(ReadLine(Src, out InstalledFont, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Read after the InstalledFont flag, as written.
            UtilityError.ThrowException(ReadLine(Src, out AppInfo.AppSetting.FontType, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the TextEncode line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out AppInfo.AppSetting.TextEncode, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the Aspect line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out AppInfo.AppSetting.Aspect, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);

            // 入力コーデック取得
            UtilityError.ThrowException(ReadLine(Src, out string Codec, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // The codec list is created on first use so the name lookup has entries to search.
            if (MF_CodecItems.CodecItems == null) MF_CodecItems.Create();
            // Matches on Name because WriteFile stores the codec's name, not its type.
            MF_CodecItem StdCodec = MF_CodecItems.CodecItems.Find(x => x.Name == Codec);

            // Default used when the stored name matches no list entry.
            MF_Codec ReaderCodec = MF_Codec.enYUY2;
            if (StdCodec != null) ReaderCodec = StdCodec.Type;
            // Always assigned, so an unmatched name resets the reader codec to YUY2.
            AppInfo.AppSetting.MF_ReaderCodec = ReaderCodec;
        }

        // タイプ１：FormGraphMenu->Convert
        private static void Read_FormGraphInfo_Convert_Type1(MassStringLine Src)
        {
            // Start of the convert section, read in WriteFile's order.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.ConvertSelected, out bool _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Parsed through the LogProcess branch of ReadLine.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.LogMinus, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the FftLength line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.FftLength, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the WaveletLength line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.WaveletLength, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Parsed through the window function branch of ReadLine.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.WindowFunction, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Parsed through the DecibelType branch of ReadLine.
            UtilityError.ThrowException(ReadLine(Src, out GraphInfo.FftDecibel, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the MediaDataPCM line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.MediaDataPCM, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the AudioSamplingF line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.AudioSamplingF, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the ThresholdAuto line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.AnaThresholdAuto, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Paired with the ThresholdValue line in WriteFile.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.AnaThresholdValue, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Last value of the convert section.
            UtilityError.ThrowException(ReadLine(Src, out GraphConvertInfo.NoiseWidth, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
        }

        // バージョン１：FilterExtra
        private static void Read_FormGraphInfo_ExtraFilter_Type1(MassStringLine Src)
        {
            // The list is replaced before reading, so filters held before the load are dropped
            // even if reading fails later.
            GraphConvertInfo.FiltersExtra = new List<FilterExtra>();

            // 初期化
            int Number = 0;
            // Name, SamplingF and A carry values from earlier steps of the state machine into the
            // step that builds the filter.
            string Name = "";
            // Overwritten by the SamplingF read before any filter is built.
            double SamplingF = 10000d;
            // Overwritten by the A read before any filter is built.
            double[] A = null;
            // Assigned only in the final step of each filter.
            double[] B;

            // Result of the current ReadLine, passed to ThrowException.
            bool Ret;
            // Set only by the Name and B reads; ends the loop at end of data.
            bool EndOfFile = false;

            // The filter count line written by WriteFile.
            Ret = ReadLine(Src, out int FilterExtraCnt, out _);
            // A missing or unparsable count is passed to ThrowException like any other read
            // failure.
            UtilityError.ThrowException(Ret, GraphError.InfoFileRead, ExceptSubCode.enSub00);

            // A count of zero or less skips the loop and leaves an empty list.
            while (EndOfFile == false && FilterExtraCnt > 0)
            {
                // Number steps 0 to 3 through the four lines of one filter and returns to 0 after
                // a filter is added.
                switch (Number)
                {
                    // Step 0 reads the filter name.
                    case 0:
                        // End of data at a name line ends reading early, keeping the filters
                        // already added.
                        Ret = ReadLine(Src, out Name, out EndOfFile);
                        if (EndOfFile == true) return;
                        // A name line that fails for any other reason is passed to ThrowException.
                        UtilityError.ThrowException(Ret, GraphError.InfoFileRead, ExceptSubCode.enSub00);
                        // Moves to the SamplingF step.
                        Number++;
                        // Leaves the switch for the next loop pass.
                        break;
                    // Step 1 reads the sampling frequency.
                    case 1:
                        // Uses ReadLine's double branch with the current culture.
                        Ret = ReadLine(Src, out SamplingF, out _);
                        // Failure is passed to ThrowException.
                        UtilityError.ThrowException(Ret, GraphError.InfoFileRead, ExceptSubCode.enSub00);
                        // Moves to the A step.
                        Number++;
                        // Leaves the switch for the next loop pass.
                        break;
                    // Step 2 reads the A coefficient array.
                    case 2:
                        // A must hold at least one number; an empty line fails.
                        Ret = ReadLine(Src, out A, out _);
                        // Failure is passed to ThrowException.
                        UtilityError.ThrowException(Ret, GraphError.InfoFileRead, ExceptSubCode.enSub00);
                        // Moves to the B step.
                        Number++;
                        // Leaves the switch for the next loop pass.
                        break;
                    // Step 3 reads B and completes the filter.
                    case 3:
                        // This read is not passed to ThrowException, so a bad or empty B line does
                        // not stop loading.
                        Ret = ReadLine(Src, out B, out EndOfFile);
                        // The empty line written when B was null or empty gives a failed parse
                        // here and restores B as null.
                        if (Ret == false) B = null;

                        // Added even when this B read hit end of data; the loop then stops through
                        // EndOfFile.
                        GraphConvertInfo.FiltersExtra.Add(new FilterExtra(Name, SamplingF, A, B));
                        // Back to step 0 for the next filter's name line.
                        Number = 0;
                        // After the last filter the count reaches zero and the loop ends.
                        FilterExtraCnt--;
                        // Leaves the switch for the next loop pass.
                        break;
                }
            }

        }

        // その他
        private static void Read_Others_Type1(MassStringLine Src)
        {
            // The language line sits between the convert section and the filter count.
            UtilityError.ThrowException(ReadLine(Src, out LanguageType Lang, out _),
                GraphError.InfoFileRead, ExceptSubCode.enSub00);
            // Assigned only after the parse succeeded.
            AppInfo.AppSetting.Lanuage = Lang;
        }




        /// <summary>
        ///   enumのファイル記載文字列が想定しているかを確認します</summary>
        public static bool CheckEnum<T>()
        {
            // Each table has one row listing the enum member names the file format expects, so a
            // renamed, added or removed member is detected before writing.
            string[,] FileTypeDef    = { { "enFileNon", "enGraphXYYY", "enGraphXYXY", "enGraphWYYY" } };
            // Expected names for WriteType.
            string[,] WriteTypeDef   = { { "enCsv", "enTsv", "enBmp" } };
            // Expected names for FontFamiType.
            string[,] FontFamiTypeDef  = { { "enInstalled", "enStandardJp", "enStandardEn" } };
            // Expected names for the window function enum.
            string[,] WindowType  = { { "enNon", "enHamming", "enHanning", "enBlackman" } };
            // Expected names for LogProcess.
            string[,] LogProcessDef  = { { "enDataThrough", "enMinimum", "enError" } };
            // Expected names for DecibelType.
            string[,] DecibelTypeDef = { { "enNon", "enPowerSpectram", "enLinearSpectram" } };
            // Expected names for LanguageType.
            string[,] LanguageTypeDef = { { "enJapanese", "enEnglish" } };

            // string,bool,double,intはチェックしない
            if (typeof(T) == typeof(string)) return true;
            else if (typeof(T) == typeof(bool)) return true;
            else if (typeof(T) == typeof(double)) return true;
            else if (typeof(T) == typeof(int)) return true;

            // Enum
            else if (typeof(T) == typeof(FileType))
            {
                // The enum's current member names are compared with the fixed list.
                string[] Crt = Enum.GetNames(typeof(FileType));
                // A mismatch here makes WriteLine fail for FileType values.
                return CheckEnum(FileTypeDef, Crt);
            }
            else if (typeof(T) == typeof(WriteType))
            {
                // Compares WriteType's current names with its list.
                string[] Crt = Enum.GetNames(typeof(WriteType));
                // A mismatch makes WriteLine fail for WriteType values.
                return CheckEnum(WriteTypeDef, Crt);
            }
            else if (typeof(T) == typeof(FontFamiType))
            {
                // Compares FontFamiType's current names with its list.
                string[] Crt = Enum.GetNames(typeof(FontFamiType));
                // A mismatch makes WriteLine fail for FontFamiType values.
                return CheckEnum(FontFamiTypeDef, Crt);
            }
            else if (typeof(T) == typeof(Utility_Fft.Window))
            {
                // Compares the window enum's current names with its list.
                string[] Crt = Enum.GetNames(typeof(Utility_Fft.Window));
                // A mismatch makes WriteLine fail for window values.
                return CheckEnum(WindowType, Crt);
            }
            else if (typeof(T) == typeof(LogProcess))
            {
                // Compares LogProcess's current names with its list.
                string[] Crt = Enum.GetNames(typeof(LogProcess));
                // A mismatch makes WriteLine fail for LogProcess values.
                return CheckEnum(LogProcessDef, Crt);
            }
            else if (typeof(T) == typeof(DecibelType))
            {
                // Compares DecibelType's current names with its list.
                string[] Crt = Enum.GetNames(typeof(DecibelType));
                // A mismatch makes WriteLine fail for DecibelType values.
                return CheckEnum(DecibelTypeDef, Crt);
            }
            else if (typeof(T) == typeof(LanguageType))
            {
                // Compares LanguageType's current names with its list.
                string[] Crt = Enum.GetNames(typeof(LanguageType));
                // A mismatch makes WriteLine fail for LanguageType values.
                return CheckEnum(LanguageTypeDef, Crt);
            }

            // Array
            else if (typeof(T) == typeof(double[])) return true;
            else return false;
        }

        /// <summary>
        /// Passes only when Define's single row and Crt hold the same names with the same count;
        /// order does not matter.
        /// </summary>
        private static bool CheckEnum(string[,] Define ,string[] Crt)
        {
            // 定義数チェック
            if (Define.GetLength(0) != 1) return false;

            // 定義を格納
            List<string> D = new List<string>();

            // Copies the row into a list so matched names can be removed one at a time.
            for (int i = 0; i < Define.GetLength(1); i++) D.Add(Define[0, i]);

            // 定義数が異なる場合は不一致で返す
            if (D.Count != Crt.Length) return false;

            // 現状のEnumを一つずつ定義と突き合わせる
            for (int i = 0; i < Crt.Length; i++)
            {
                // Remove drops one occurrence per match; with Define {a, b, c} and Crt {a, b, d}
                // the counts are equal but c is left over, so the check fails.
                if (D.Contains(Crt[i])) D.Remove(Crt[i]);
            }

            // 全ての定義が現状のEnumと一致しない場合は不一致
            if (D.Count != 0) return false;

            // Every defined name was matched by a current member name.
            return true;
        }
    }
}
