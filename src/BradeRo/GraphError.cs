/*
 * Supplies the error message texts that other parts of the program show or pass along, each in
 * Japanese or English. Every public property is a getter that indexes a private two-element string
 * array with the shared static LanguageIndex, so the language is chosen when a message is read,
 * not when the class loads. The one method builds a message around caller-supplied values and
 * picks its wording with a switch on the same index. LanguageIndex must be 0 or 1 before any
 * property is read, because nothing here clamps or checks it.
 */
namespace BradeRo
{
    /// <summary>
    /// Static and never instantiated, so its only state is LanguageIndex plus the readonly arrays.
    /// The type's static initialization fills the arrays before any of its static members is first
    /// used, so a property can be read at any point once the program is running.
    /// </summary>
    public static class GraphError
    {
        /// <summary>
        /// [0]を日本語、[1]を英語とする
        /// 将来の拡張を考えて、static classのまま配列方式とする
        /// </summary>
        public static int LanguageIndex = 0;                               // 0:日本語、1:英語
        #region Public Class

        /// <summary>
        /// Each property repeats one pattern: look up its own private array at LanguageIndex on
        /// every read. Because the index is read on each call, setting LanguageIndex to 1 makes all
        /// later reads English, while strings already fetched keep the old language. An index
        /// outside 0..1 makes the array access throw IndexOutOfRangeException rather than fall back
        /// to a default.
        /// </summary>
        public static string NotCompatibleFile { get { return gNotCompatibleFile[LanguageIndex]; } }
        public static string NotCompatibleType { get { return gNotCompatibleType[LanguageIndex]; } }
        public static string FileExists { get { return gFileExists[LanguageIndex]; } }
        public static string NullData { get { return gNullData[LanguageIndex]; } }
        /// <summary>
        /// Covers an empty clipboard on the read side; WriteToClipboard further down covers the
        /// write side.
        /// </summary>
        public static string NoDataInClipboard { get { return gNoDataInClipboard[LanguageIndex]; } }
        public static string NoConvertData { get { return gNoConvertData[LanguageIndex]; } }
        /// <summary>
        /// The Read* texts from here on name a failure while loading one specific input format.
        /// They hold no placeholder for details, so any cause or file name has to be appended by
        /// whoever uses them.
        /// </summary>
        public static string ReadBitmapFile { get { return gReadBitmapFile[LanguageIndex]; } }
        public static string ReadVideoFile { get { return gReadVideoFile[LanguageIndex]; } }
        public static string ReadCsvTsvFile { get { return gReadCsvTsvFile[LanguageIndex]; } }
        public static string ReadBinaryFile { get { return gReadBinaryFile[LanguageIndex]; } }
        /// <summary>
        /// This text and the header, data, time, hardware-header and model texts below it cover one
        /// device family's binary format, kept apart from the generic binary read text just above.
        /// </summary>
        public static string ReadBinaryHiokiFile { get { return gReadBinaryHiokiFile[LanguageIndex]; } }
        public static string ReadWaveFile { get { return gReadWaveFile[LanguageIndex]; } }
        public static string GetCsvTsvData { get { return gGetCsvTsvData[LanguageIndex]; } }
        public static string GetCsvTsvTitle { get { return gGetCsvTsvTitle[LanguageIndex]; } }
        public static string GetFilterData { get { return gGetFilterData[LanguageIndex]; } }
        public static string ReadAudioData { get { return gReadAudioData[LanguageIndex]; } }
        public static string AudioFormat { get { return gAudioFormat[LanguageIndex]; } }
        public static string ReadHiokiHeader8840 { get { return gReadHiokiHeader8840[LanguageIndex]; } }
        public static string ReadHiokiHeader { get { return gReadHiokiHeader[LanguageIndex]; } }
        public static string ReadHiokiData { get { return gReadHiokiData[LanguageIndex]; } }
        public static string HiokiTimeData { get { return gHiokiTimeData[LanguageIndex]; } }
        public static string HiokiHwHeader { get { return gHiokiHwHeader[LanguageIndex]; } }
        public static string HiokiModel { get { return gHiokiModel[LanguageIndex]; } }
        /// <summary>
        /// These byte-array and record conversion texts differ only in the target of the conversion
        /// (integer, string, or decimal), so the one chosen tells which conversion failed.
        /// </summary>
        public static string ByteToString { get { return gByteToString[LanguageIndex]; } }
        public static string GetInt64 { get { return gGetInt64[LanguageIndex]; } }
        public static string GetString { get { return gGetString[LanguageIndex]; } }
        public static string GetInt64_Str { get { return gGetInt64_Str[LanguageIndex]; } }
        public static string GetRecord { get { return gGetRecord[LanguageIndex]; } }
        public static string GetRecordInt64 { get { return gGetRecordInt64[LanguageIndex]; } }
        public static string GetRecordDbl { get { return gGetRecordDbl[LanguageIndex]; } }
        /// <summary>
        /// Its text adds that the data may be too large, which points the user at the size of what
        /// was written rather than at its format.
        /// </summary>
        public static string WriteToClipboard { get { return gWriteToClipboard[LanguageIndex]; } }
        public static string WriteCsvTsvFile { get { return gWriteCsvTsvFile[LanguageIndex]; } }
        public static string WriteBinaryFile { get { return gWriteBinaryFile[LanguageIndex]; } }
        public static string WriteWaveFile { get { return gWriteWaveFile[LanguageIndex]; } }
        public static string WriteFilterFile { get { return gWriteFilterFile[LanguageIndex]; } }
        public static string WriteSectionedTextGraphs { get { return gWriteSectionedTextGraphs[LanguageIndex]; } }
        public static string WriteSectionedBinaryGraphs { get { return gWriteSectionedBinaryGraphs[LanguageIndex]; } }
        public static string WriteAudioData { get { return gWriteAudioData[LanguageIndex]; } }
        /// <summary>
        /// Its text states a count rule: exactly one wave data item is expected, so the same
        /// message covers both zero items and more than one.
        /// </summary>
        public static string AudioDataCount { get { return gAudioDataCount[LanguageIndex]; } }
        public static string GetSectionedGraphs { get { return gGetSectionedGraphs[LanguageIndex]; } }
        public static string GetXYpoint { get { return gGetXYpoint[LanguageIndex]; } }
        public static string GetXpointSort { get { return gGetXpointSort[LanguageIndex]; } }
        public static string GetXpoint { get { return gGetXpoint[LanguageIndex]; } }
        public static string GetYpoint { get { return gGetYpoint[LanguageIndex]; } }
        /// <summary>
        /// These two texts separate fetching a data column by index from fetching it by sampling,
        /// so the message shows which route failed.
        /// </summary>
        public static string GetXpointByIndex { get { return gGetXpointByIndex[LanguageIndex]; } }
        public static string GetXpointBySampling { get { return gGetXpointBySampling[LanguageIndex]; } }
        public static string GetAreaX { get { return gGetAreaX[LanguageIndex]; } }
        public static string GetInterpolationData { get { return gGetInterpolationData[LanguageIndex]; } }
        public static string DataToPlotData { get { return gDataToPlotData[LanguageIndex]; } }
        public static string ReSampling { get { return gReSampling[LanguageIndex]; } }
        /// <summary>
        /// Both Convert_ texts describe conversions that start from normal data; Convert_End covers
        /// the later step of turning the converted data into a graph.
        /// </summary>
        public static string Convert_NormalToTriangle { get { return gConvert_NormalToTriangle[LanguageIndex]; } }
        public static string Convert_NormalToChangingPoint { get { return gConvert_NormalToChangingPoint[LanguageIndex]; } }
        public static string Convert_End { get { return gConvert_End[LanguageIndex]; } }
        public static string AddNewGraph { get { return gAddNewGraph[LanguageIndex]; } }
        /// <summary>
        /// Decimating plot data has its own text, apart from the plain conversion to plot data
        /// above.
        /// </summary>
        public static string GetDecimatePlotData { get { return gGetDecimatePlotData[LanguageIndex]; } }
        public static string GetAreaEdit { get { return gGetAreaEdit[LanguageIndex]; } }
        /// <summary>
        /// Unlike most entries this reads as a rule, not a failed step: a calculation across
        /// differing graph types is refused.
        /// </summary>
        public static string CheckGraphType { get { return gCheckGraphType[LanguageIndex]; } }
        public static string GetBinaryWidth { get { return gGetBinaryWidth[LanguageIndex]; } }
        /// <summary>
        /// Fourier and Gabor cover the two transform paths, FFT/DFT and the Gabor wavelet
        /// transform, as their texts say.
        /// </summary>
        public static string Fourier { get { return gFourier[LanguageIndex]; } }
        public static string Gabor { get { return gGabor[LanguageIndex]; } }
        public static string GetInterval { get { return gGetInterval[LanguageIndex]; } }
        public static string CheckLength { get { return gCheckLength[LanguageIndex]; } }
        public static string DeltaT { get { return gDeltaT[LanguageIndex]; } }
        public static string GetThreshold { get { return gGetThreshold[LanguageIndex]; } }
        public static string FilterType { get { return gFilterType[LanguageIndex]; } }
        public static string SamplingType { get { return gSamplingType[LanguageIndex]; } }
        /// <summary>
        /// Its text says zero or less, so it fits a check that rejects a sampling frequency of
        /// exactly 0 as well as negatives; SamplingFisTooLow below covers the separate upper limit
        /// on the cutoff.
        /// </summary>
        public static string MinusSamplingF { get { return gMinusSamplingF[LanguageIndex]; } }
        public static string SetDataRef { get { return gSetDataRef[LanguageIndex]; } }
        /// <summary>
        /// GetArray, Add and AddRange all speak of memory(file), one storage reached through three
        /// operations: reading data, adding one item, and adding an array.
        /// </summary>
        public static string GetArray { get { return gGetArray[LanguageIndex]; } }
        public static string Add { get { return gAdd[LanguageIndex]; } }
        public static string AddRange { get { return gAddRange[LanguageIndex]; } }
        public static string ConversionErr { get { return gConversionErr[LanguageIndex]; } }
        /// <summary>
        /// Its text covers taking a logarithm of a value at or below zero, which lies outside the
        /// domain of the logarithm.
        /// </summary>
        public static string LogMinusErr { get { return gLogMinusErr[LanguageIndex]; } }
        public static string GetConvertType { get { return gGetConvertType[LanguageIndex]; } }
        public static string GetSamplingF { get { return gGetSamplingF[LanguageIndex]; } }
        public static string GetFreqCurve { get { return gGetFreqCurve[LanguageIndex]; } }
        /// <summary>
        /// The IIR coefficient texts run one per filter shape, followed by shared texts for the
        /// transfer function and general coefficient steps.
        /// </summary>
        public static string GetIirFilterLowPass { get { return gGetIirFilterLowPass[LanguageIndex]; } }
        public static string GetIirFilterHiPass { get { return gGetIirFilterHiPass[LanguageIndex]; } }
        public static string GetIirFilterBandPass { get { return gGetIirFilterBandPass[LanguageIndex]; } }
        public static string GetIirFilterNotch { get { return gGetIirFilterNotch[LanguageIndex]; } }
        public static string GetIirFilterLowShelf { get { return gGetIirFilterLowShelf[LanguageIndex]; } }
        public static string GetIirFilterHiShelf { get { return gGetIirFilterHiShelf[LanguageIndex]; } }
        public static string GetIirFilterPeaking { get { return gGetIirFilterPeaking[LanguageIndex]; } }
        public static string GetIirFilterAllPass { get { return gGetIirFilterAllPass[LanguageIndex]; } }
        public static string GetIir { get { return gGetIir[LanguageIndex]; } }
        /// <summary>
        /// These two texts share one Japanese wording and differ only in the English suffix (1) or
        /// (2), so with LanguageIndex 0 the message alone does not tell which of the two steps
        /// failed.
        /// </summary>
        public static string GetIirFilterA_1 { get { return gGetIirFilterA_1[LanguageIndex]; } }
        public static string GetIirFilterA_2 { get { return gGetIirFilterA_2[LanguageIndex]; } }
        public static string GetIirFilterCoef { get { return gGetIirFilterCoef[LanguageIndex]; } }
        public static string GetIirFilterC { get { return gGetIirFilterC[LanguageIndex]; } }
        public static string GetIirFreqCurve { get { return gGetIirFreqCurve[LanguageIndex]; } }
        public static string GetFir { get { return gGetFir[LanguageIndex]; } }
        public static string GetFirFilterCoef { get { return gGetFirFilterCoef[LanguageIndex]; } }
        public static string GetFirFreqCurve { get { return gGetFirFreqCurve[LanguageIndex]; } }
        public static string WindowFilter { get { return gWindowFilter[LanguageIndex]; } }
        public static string GetExtraFreqCurve { get { return gGetExtraFreqCurve[LanguageIndex]; } }
        /// <summary>
        /// The Audio* texts cover playback: opening the file, playing, and querying the duration
        /// and the slowest and fastest playback rates.
        /// </summary>
        public static string AudioOpen { get { return gAudioOpen[LanguageIndex]; } }
        public static string AudioPlay { get { return gAudioPlay[LanguageIndex]; } }
        public static string AudioGetDurationTime { get { return gAudioGetDurationTime[LanguageIndex]; } }
        public static string AudioGetSlowestTimeRate { get { return gAudioGetSlowestTimeRate[LanguageIndex]; } }
        public static string AudioGetFastestTimeRate { get { return gAudioGetFastestTimeRate[LanguageIndex]; } }
        public static string SyncroApp { get { return gSyncroApp[LanguageIndex]; } }
        /// <summary>
        /// Unlike the rest, this text tells the user what to do next, restart by hand, once the
        /// automatic restart has failed.
        /// </summary>
        public static string RestartProgram { get { return gRestartProgram[LanguageIndex]; } }
        public static string InfoFileRead { get { return gInfoFileRead[LanguageIndex]; } }
        public static string InfoFileWrite { get { return gInfoFileWrite[LanguageIndex]; } }
        /// <summary>
        /// Last property. A new message needs both a property here and a private array below with
        /// exactly two entries in the same language order, or reads with LanguageIndex 1 throw.
        /// </summary>
        public static string SetConvertType { get { return gSetConvertType[LanguageIndex]; } }
        #endregion
        #region Function
        /// <summary>
        /// Builds the message for a cutoff frequency that is not below half the sampling frequency.
        /// Both arguments are inserted as given, so the caller decides number format and units; a
        /// null argument concatenates as empty. Example: with LanguageIndex 1, CutOffStr "600" and
        /// SamplingFStr "1000" give "Does not meet the condition of [Cutoff 600 &lt; Sampling freq
        /// 1000 / 2]", the condition failing because 600 is not below 500.
        /// </summary>
        public static string SamplingFisTooLow(string CutOffStr, string SamplingFStr)
        {
            // Starts empty so that a LanguageIndex matching no case returns an empty string
            // instead of throwing, unlike the properties above.
            string err = "";

            // A switch rather than a two-element array, because the values sit inside the sentence
            // and the surrounding words differ between the two languages.
            switch (LanguageIndex)
            {
                case 0:
                    err = "[ｶｯﾄｵﾌ周波数" + CutOffStr + " < ﾃﾞｰﾀのｻﾝﾌﾟﾘﾝｸﾞ周波数" + SamplingFStr + " / 2]を満たしていません";
                    break;

                case 1:
                    err = "Does not meet the condition of [Cutoff " + CutOffStr + " < Sampling freq " + SamplingFStr + " / 2]";
                    break;
            }
            // Returned as built; the inserted values are not trimmed or reformatted here.
            return err;
        }
        #endregion
        #region Private Class

        /// <summary>
        /// Each array holds exactly two entries, index 0 Japanese and index 1 English, matching the
        /// range LanguageIndex may take. readonly keeps each array reference fixed, and private
        /// access keeps code outside the class from changing its elements. The arrays come after
        /// the properties in the file; that works only because the properties are getters that run
        /// after static initialization. A static field initializer placed above that read these
        /// arrays would instead see null, since such initializers run in textual order.
        /// </summary>
        private static readonly string[] gNotCompatibleFile = { "未対応ﾌｧｲﾙ", "Unsupported file" };
        private static readonly string[] gNotCompatibleType = { "指定ﾀｲﾌﾟの異常", "Abnormality of specified type" };
        private static readonly string[] gFileExists = { "ﾌｧｲﾙが存在しない", "The file does not exist" };
        /// <summary>
        /// Generic text for null or otherwise bad input, for cases that no more specific entry
        /// fits.
        /// </summary>
        private static readonly string[] gNullData = { "NULL等のﾃﾞｰﾀ異常", "Data error such as NULL" };
        private static readonly string[] gNoDataInClipboard = { "ｸﾘｯﾌﾟｯﾌﾟﾎﾞｰﾄﾞにﾃﾞｰﾀが存在しない", "There is no data in the clipboard" };
        private static readonly string[] gNoConvertData = { "変換ﾃﾞｰﾀなしでの異常", "Abnormality without conversion data" };
        private static readonly string[] gReadBitmapFile = { "ﾋﾞｯﾄﾏｯﾌﾟﾌｧｲﾙ読込みでの異常", "Abnormality when reading Bitmap files" };
        private static readonly string[] gReadVideoFile = { "ﾋﾞﾃﾞｵﾌｧｲﾙ読込みでの異常", "Abnormality when reading Video files" };
        private static readonly string[] gReadCsvTsvFile = { "CSV・TSVﾌｧｲﾙ読込みでの異常", "Abnormality when reading CSV/TSV files" };
        private static readonly string[] gReadBinaryFile = { "ﾊﾞｲﾅﾘｰﾌｧｲﾙ読込みでの異常", "Abnormality in reading the binary file" };
        private static readonly string[] gReadBinaryHiokiFile = { "Hiokiﾊﾞｲﾅﾘｰﾌｧｲﾙ読込みでの異常", "Abnormality in reading Hioki binary file" };
        private static readonly string[] gReadWaveFile = { "Waveﾌｧｲﾙ読込みでの異常", "Abnormality when reading wave file" };
        private static readonly string[] gGetCsvTsvData = { "CSV・TSVﾃﾞｰﾀ取得での異常", "Abnormality in CSV/TSV data acquisition" };
        private static readonly string[] gGetCsvTsvTitle = { "CSV・TSVﾀｲﾄﾙ取得での異常", "Abnormality in CSV/TSV title acquisition" };
        private static readonly string[] gGetFilterData = { "ﾌｨﾙﾀﾃﾞｰﾀ取得での異常", "Abnormality in filter data acquisition" };
        private static readonly string[] gReadAudioData = { "Waveﾃﾞｰﾀ取得での異常", "Abnormality in acquiring wave data" };
        private static readonly string[] gAudioFormat = { "Waveﾌｫｰﾏｯﾄの異常", "Wave format abnormality" };
        private static readonly string[] gReadHiokiHeader8840 = { "Hioki8840ﾍｯﾀﾞ取得での異常", "Abnormality in Hioki8840 header acquisition" };
        private static readonly string[] gReadHiokiHeader = { "Hiokiﾍｯﾀﾞ取得での異常", "Abnormality in Hioki header acquisition" };
        private static readonly string[] gReadHiokiData = { "Hiokiﾃﾞｰﾀ取得での異常", "Abnormality in Hioki data acquisition" };
        private static readonly string[] gHiokiTimeData = { "Hioki時間単位のﾃﾞｰﾀ異常", "Hioki hourly data error" };
        private static readonly string[] gHiokiHwHeader = { "HiokiﾍｯﾀﾞHW取得での異常", "Abnormality in Hioki header HW acquisition" };
        private static readonly string[] gHiokiModel = { "Hioki機器名取得での異常", "Abnormality in acquiring Hioki device name" };
        private static readonly string[] gByteToString = { "ﾊﾞｲﾄから文字列変換での異常", "Abnormality in character string conversion from byte" };
        private static readonly string[] gGetInt64 = { "ﾊﾞｲﾄ配列から整数変換での異常", "Abnormality in integer conversion from byte array" };
        private static readonly string[] gGetString = { "ﾊﾞｲﾄ配列から文字列変換での異常", "Abnormality in character string conversion from byte array" };
        private static readonly string[] gGetInt64_Str = { "ﾊﾞｲﾄ配列から整数・文字列変換での異常", "Abnormality in integer/character string conversion from byte array" };
        private static readonly string[] gGetRecord = { "ﾚｺｰﾄﾞ取得での異常", "Abnormality in record acquisition" };
        private static readonly string[] gGetRecordInt64 = { "ﾚｺｰﾄﾞ取得で整数・文字列変換での異常", "Abnormality in integer/character string conversion when record acquisition" };
        private static readonly string[] gGetRecordDbl = { "ﾚｺｰﾄﾞ取得で小数点・文字列変換での異常", "Abnormality in decimal point/character string conversion when getting record" };
        /// <summary>
        /// The only entry whose text, in both languages, names a likely cause of the failure.
        /// </summary>
        private static readonly string[] gWriteToClipboard = { "ｸﾘｯﾌﾟﾎﾞｰﾄﾞ書込みでの異常(ﾃﾞｰﾀが大きすぎる可能性あり)", "Abnormality in clipboard writing (data may be too large)" };
        private static readonly string[] gWriteCsvTsvFile = { "CSV・TSVﾌｧｲﾙ書込みでの異常", "Abnormality in CSV/TSV file writing" };
        private static readonly string[] gWriteBinaryFile = { "ﾊﾞｲﾅﾘｰﾌｧｲﾙ書込みでの異常", "Abnormality in binary file writing" };
        private static readonly string[] gWriteWaveFile = { "Waveﾌｧｲﾙ書込みでの異常", "Abnormality in writing wave file" };
        private static readonly string[] gWriteFilterFile = { "ﾌｨﾙﾀﾌｧｲﾙ書込みでの異常", "Abnormality in filter file writing" };
        private static readonly string[] gWriteSectionedTextGraphs = { "TSV・CSV区間ﾃﾞｰﾀ書込みでの異常", "Abnormality when writing TSV/CSV section data" };
        private static readonly string[] gWriteSectionedBinaryGraphs = { "ﾊﾞｲﾅﾘｰ区間ﾃﾞｰﾀ書込みでの異常", "Abnormality in writing binary section data" };
        private static readonly string[] gWriteAudioData = { "Waveﾃﾞｰﾀ書込みでの異常", "Abnormality when writing wave data" };
        private static readonly string[] gAudioDataCount = { "Waveﾃﾞｰﾀの数が1つでない", "The number of Wave data is not one" };
        private static readonly string[] gGetSectionedGraphs = { "複数ｸﾞﾗﾌﾃﾞｰﾀ取得での異常", "Abnormality in acquiring multiple graph data" };
        private static readonly string[] gGetXYpoint = { "XYﾃﾞｰﾀ点取得での異常", "Abnormality in acquiring XY data points" };
        private static readonly string[] gGetXpointSort = { "ｲﾝﾃﾞｯｸｽ基準Xﾃﾞｰﾀｿｰﾄでの異常", "Abnormality in X data sort by index" };
        private static readonly string[] gGetXpoint = { "X_POINT取得での異常", "Abnormality in acquiring X_POINT" };
        private static readonly string[] gGetYpoint = { "Y_POINT取得での異常", "Abnormality in acquiring Y_POINT" };
        private static readonly string[] gGetXpointByIndex = { "ｲﾝﾃﾞｯｸｽによるﾃﾞｰﾀ列取得での異常", "Abnormality in data column acquisition by index" };
        private static readonly string[] gGetXpointBySampling = { "ｻﾝﾌﾟﾘﾝｸﾞによるﾃﾞｰﾀ列取得での異常", "Abnormality in data column acquisition by sampling" };
        private static readonly string[] gGetAreaX = { "指定区間ﾃﾞｰﾀ取得での異常", "Abnormality in acquiring specified section data" };
        private static readonly string[] gGetInterpolationData = { "変化点補正ﾃﾞｰﾀ取得での異常", "Abnormality when acquiring change point correction data" };
        private static readonly string[] gDataToPlotData = { "ﾌﾟﾛｯﾄﾃﾞｰﾀ変換の異常", "Abnormal plot data conversion" };
        private static readonly string[] gReSampling = { "ﾘｻﾝﾌﾟﾘﾝｸﾞでの異常", "Abnormality in resampling" };
        private static readonly string[] gConvert_NormalToTriangle = { "ﾉｰﾏﾙから位相中心ﾃﾞｰﾀ変換での異常", "Abnormality in phase center data conversion from normal data" };
        private static readonly string[] gConvert_NormalToChangingPoint = { "ﾉｰﾏﾙから変化点ﾃﾞｰﾀ変換での異常", "Abnormality in conversion from normal data to change point data" };
        private static readonly string[] gConvert_End = { "変換ﾃﾞｰﾀのｸﾞﾗﾌ化で異常", "Abnormal due to graphing of conversion data" };
        private static readonly string[] gAddNewGraph = { "ｸﾞﾗﾌ追加で異常", "Abnormality due to addition of graph" };
        private static readonly string[] gGetDecimatePlotData = { "ﾃﾞｰﾀ間引きでの異常", "Abnormality in data thinning" };
        private static readonly string[] gGetAreaEdit = { "編集ﾃﾞｰﾀのｸﾞﾗﾌ化で異常", "Abnormal due to graphing of editing data" };
        private static readonly string[] gCheckGraphType = { "異なるｸﾞﾗﾌﾀｲﾌﾟの計算はできない", "It is not possible to calculate different graph types" };
        private static readonly string[] gGetBinaryWidth = { "ﾊﾟﾙｽ幅取得での異常", "Abnormality in pulse width acquisition" };
        private static readonly string[] gFourier = { "FFT・DFTでの異常", "Abnormality in FFT/DFT" };
        private static readonly string[] gGabor = { "ｶﾞﾎﾞｰﾙｳｪｰﾌﾞﾚｯﾄ変換での異常", "Abnormality in Gabor Wavelet Transform" };
        private static readonly string[] gGetInterval = { "ｻﾝﾌﾟﾘﾝｸﾞ周波数・周期取得での異常", "Abnormality in sampling frequency/cycle acquisition" };
        private static readonly string[] gCheckLength = { "ｻﾝﾌﾟﾘﾝｸﾞﾃﾞｰﾀが短すぎる", "Sampling data is too short" };
        private static readonly string[] gDeltaT = { "ｻﾝﾌﾟﾘﾝｸﾞ時間の異常", "Abnormal sampling time" };
        private static readonly string[] gGetThreshold = { "閾値取得での異常", "Abnormality in threshold acquisition" };
        private static readonly string[] gFilterType = { "ﾌｨﾙﾀﾀｲﾌﾟの異常", "Filter type abnormality" };
        private static readonly string[] gSamplingType = { "ｻﾝﾌﾟﾘﾝｸﾞﾀｲﾌﾟの異常", "Sampling type abnormality" };
        private static readonly string[] gMinusSamplingF = { "ｻﾝﾌﾟﾘﾝｸﾞ周波数が0以下", "Sampling frequency is 0 or less" };
        private static readonly string[] gSetDataRef = { "ﾃﾞｰﾀのｸﾞﾗﾌ化で異常", "Abnormal due to graphing of data" };
        private static readonly string[] gGetArray = { "ﾒﾓﾘ(ﾌｧｲﾙ)からのﾃﾞｰﾀ取得での異常", "Abnormality in data acquisition from memory(file)" };
        private static readonly string[] gAdd = { "ﾒﾓﾘ(ﾌｧｲﾙ)ﾃﾞｰﾀ追加での異常", "Abnormality due to addition of memory(file) data" };
        private static readonly string[] gAddRange = { "ﾒﾓﾘ(ﾌｧｲﾙ)への配列追加での異常", "Abnormality when adding an array to a memory(file)" };
        /// <summary>
        /// The English entry is a single run-together word rather than a sentence, so it reads
        /// differently from its Japanese pair and from the other English texts.
        /// </summary>
        private static readonly string[] gConversionErr = { "変換異常", "ConversionErr" };
        private static readonly string[] gLogMinusErr = { "0以下のﾛｸﾞ変換での異常", "Anomaly in log conversion below 0" };
        private static readonly string[] gGetConvertType = { "変換ﾀｲﾌﾟ取得での異常", "Abnormality in conversion type acquisition" };
        private static readonly string[] gGetSamplingF = { "ｻﾝﾌﾟﾘﾝｸﾞ周波数取得での異常", "Abnormality in sampling frequency acquisition" };
        private static readonly string[] gGetFreqCurve = { "IIR・FIR 周波数応答計算での異常", "Abnormality in IIR/FIR frequency response calculation" };
        private static readonly string[] gGetIirFilterLowPass = { "IIR ﾛｰﾊﾟｽﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR low-pass filter coefficient acquisition" };
        private static readonly string[] gGetIirFilterHiPass = { "IIR ﾊｲﾊﾟｽﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR high-pass filter coefficient acquisition" };
        private static readonly string[] gGetIirFilterBandPass = { "IIR ﾊﾞﾝﾄﾞﾊﾟｽﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR bandpass filter coefficient acquisition" };
        private static readonly string[] gGetIirFilterNotch = { "IIR ﾉｯﾁﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR notch filter coefficient acquisition" };
        private static readonly string[] gGetIirFilterLowShelf = { "IIR ﾛｰｼｪﾙﾌﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR low shelf filter coefficient acquisition" };
        private static readonly string[] gGetIirFilterHiShelf = { "IIR ﾊｲｼｪﾙﾌﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR high shelf filter coefficient acquisition" };
        private static readonly string[] gGetIirFilterPeaking = { "IIR ﾋﾟｰｷﾝｸﾞﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR peaking filter coefficient acquisition" };
        private static readonly string[] gGetIirFilterAllPass = { "IIR ｵｰﾙﾊﾟｽﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR all-pass filter coefficient acquisition" };
        private static readonly string[] gGetIir = { "IIR 伝達関数計算での異常", "Abnormality in IIR transfer function calculation" };
        private static readonly string[] gGetIirFilterA_1 = { "IIR A特性ﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR A-weighted filter coefficient acquisition(1)" };
        private static readonly string[] gGetIirFilterA_2 = { "IIR A特性ﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR A-weighted filter coefficient acquisition(2)" };
        private static readonly string[] gGetIirFilterCoef = { "IIR ﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR filter coefficient acquisition" };
        private static readonly string[] gGetIirFilterC = { "IIR C特性ﾌｨﾙﾀ係数取得での異常", "Abnormality in IIR C-weighted filter coefficient acquisition" };
        private static readonly string[] gGetIirFreqCurve = { "IIR 周波数応答計算での異常", "IIR frequency response calculation abnormal" };
        private static readonly string[] gGetFir = { "FIR ﾃﾞｼﾞﾀﾙﾌｨﾙﾀでの異常", "Abnormality in FIR filter" };
        private static readonly string[] gGetFirFilterCoef = { "FIR ﾌｨﾙﾀ係数取得での異常", "Abnormality in FIR filter coefficient acquisition" };
        private static readonly string[] gGetFirFreqCurve = { "FIR 周波数応答計算での異常", "Anomaly in FIR frequency response calculation" };
        private static readonly string[] gWindowFilter = { "FIR 窓関数での異常", "Anomaly in FIR window function" };
        private static readonly string[] gGetExtraFreqCurve = { "拡張ﾌｨﾙﾀ 周波数応答計算での異常", "Abnormality in extra filter frequency response calculation" };
        private static readonly string[] gAudioOpen = { "ｵｰﾃﾞｨｵ再生ﾌｧｲﾙｵｰﾌﾟﾝでの異常", "Abnormality in audio playback file open" };
        private static readonly string[] gAudioPlay = { "ｵｰﾃﾞｨｵ再生での異常", "Abnormality in audio playback" };
        private static readonly string[] gAudioGetDurationTime = { "ｵｰﾃﾞｨｵ再生時間取得での異常", "Abnormality when acquiring audio playback time" };
        private static readonly string[] gAudioGetSlowestTimeRate = { "ｵｰﾃﾞｨｵ再生速度ﾚｰﾄ最小取得での異常", "Abnormality in the minimum acquisition of audio playback speed rate" };
        private static readonly string[] gAudioGetFastestTimeRate = { "ｵｰﾃﾞｨｵ再生速度ﾚｰﾄ最大取得での異常", "Abnormality in the maximum acquisition of audio playback speed rate" };
        /// <summary>
        /// The two languages say different things: the Japanese text says the apps cannot be
        /// synchronized, while the English one names inter-application communication.
        /// </summary>
        private static readonly string[] gSyncroApp = { "ｱﾌﾟﾘ同期ができません", "Abnormality in inter-application communication" };
        private static readonly string[] gRestartProgram = { "自動再起動に失敗しました。手動で再起動して下さい", "Failed to restart automatically. Reboot manually" };
        private static readonly string[] gInfoFileRead = { "Infoﾌｧｲﾙを読込みできませんでした", "The Info file could not be read" };
        private static readonly string[] gInfoFileWrite = { "Infoﾌｧｲﾙを書込みできませんでした", "The Info file could not be Write" };
        /// <summary>
        /// Last array; its property is SetConvertType, the last property of the public region. An
        /// entry added after it needs a matching property there.
        /// </summary>
        private static readonly string[] gSetConvertType = { "ﾋﾞﾃﾞｵ変換ｾｯﾄの異常", "Video conversion set error" };

        #endregion
    }
}
