/*
 * Holds the user-facing labels of a settings screen as Japanese and English pairs and returns the
 * one for the current language. Each private array keeps the Japanese text at index 0 and the
 * English text at index 1. Each public read-only property indexes its own array with the shared
 * static LanguageIndex at the moment it is read. Callers set LanguageIndex and then read the
 * properties. Nothing is cached, so a later change of LanguageIndex affects only reads made after
 * it.
 */
namespace BradeRo
{
    using System;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// LanguageIndex, declared just below, is the only mutable state, and any code can set it. The
    /// valid values are 0 for Japanese and 1 for English, matching the two-element arrays. No
    /// getter checks the range, so any other value, such as 2 or -1, makes every property throw
    /// IndexOutOfRangeException when read. A string already returned keeps its language after a
    /// switch, so displayed texts must be read again to change language.
    /// </summary>
    public static class GraphInfoMenu
    {
        // 言語番号
        public static int LanguageIndex = 0;

        //        -----  日本語    英語
        private static readonly string[] gMenuBase = { "基本", "Basic" };
        /// <summary>
        /// Section captions continue in the same pattern. Only the order inside each array matters,
        /// not the order of the arrays. Swapping the two elements of one array makes only that
        /// label appear in the other language.
        /// </summary>
        private static readonly string[] gMenuConvert = { "変換", "Conversion" };
        private static readonly string[] gMenuFilter = { "ﾌｨﾙﾀ", "Filter" };
        private static readonly string[] gMenuSeries = { "演算", "Arithmetic" };
        private static readonly string[] gMenuMassBuffer = { "ﾒﾓﾘ", "Memory" };
        private static readonly string[] gMenuSyncro = { "同期", "Syncro" };
        private static readonly string[] gMenuLog = { "ﾛｸﾞ", "Log" };
        private static readonly string[] gMenuLicense = { "ﾗｲｾﾝｽ", "Licence" };

        /// <summary>
        /// General setting texts. readonly fixes only the array reference; the elements themselves
        /// could be overwritten. These arrays are private and no member of this class writes to
        /// them, so the texts stay as initialised.
        /// </summary>
        private static readonly string[] gOctave = { "ｵｸﾀｰﾌﾞ", "Octave" };
        private static readonly string[] gLogFileStr = { "ﾛｸﾞﾌｧｲﾙ名", "Log file name" };
        private static readonly string[] gHintDigit = { "ﾋﾝﾄ表示の小数点桁数", "Number of decimal places in Hint" };
        private static readonly string[] gAreaFill = { "ｴﾘｱ上書き数値", "Rewrite value in Area" };

        /// <summary>
        /// Caption for the column-layout texts that follow. Each layout text is a separate pair
        /// with its own property.
        /// </summary>
        private static readonly string[] gFileFormat = { "Tsv/Csvﾌｧｲﾙﾌｫｰﾏｯﾄ", "Tsv/Csv File format" };
        /// <summary>
        /// Layout with one time column followed by data columns. The pipe characters are part of
        /// the text this class returns; nothing here splits or parses them.
        /// </summary>
        private static readonly string[] gGraphXYYY = { "時間 | ﾃﾞｰﾀ | ﾃﾞｰﾀ | ﾃﾞｰﾀ | ﾃﾞｰﾀ | ...", "Time | Data | Data | Data | Data | ..." };
        /// <summary>
        /// Alternating layout: each data column follows its own time column, unlike the previous
        /// text, where all data columns share one time column.
        /// </summary>
        private static readonly string[] gGraphXYXY = { "時間 | ﾃﾞｰﾀ | 時間 | ﾃﾞｰﾀ | 時間 | ...", "Time | Data | Time | Data | Time | ..." };
        /// <summary>
        /// Layout led by a keyword column. The sample shows the keyword again after two data
        /// columns, marking a new group.
        /// </summary>
        private static readonly string[] gGraphWYYY = { "ｷｰﾜｰﾄﾞ | ﾃﾞｰﾀ | ﾃﾞｰﾀ | ｷｰﾜｰﾄﾞ | ﾃﾞｰﾀ | ...", "KeyWord | Data | Data | KeyWord | Data | ..." };
        private static readonly string[] gFileFormatWord = { "ｷｰﾜｰﾄﾞ", "Keyword" };

        /// <summary>
        /// Options for reading, writing, copying and display. Each pair is independent, so
        /// rewording one changes only the property of the same name without the g prefix.
        /// </summary>
        private static readonly string[] gTsvCsvIgnoreHeader = { "Tsv,Csvﾌｧｲﾙ読込みでﾍｯﾀﾞｰを無視する", "Ignore headers reading Tsv/Csv files" };
        private static readonly string[] gInterpolation = { "ﾌｧｲﾙ書込みでﾎﾟｲﾝﾄを補間する", "Complement points by writing a file" };
        private static readonly string[] gDecimateDisp = { "表示間引き", "Thinning out graph display" };
        private static readonly string[] gDecimateFile = { "ﾌｧｲﾙ・ｸﾘｯﾌﾟﾎﾞｰﾄﾞ間引き", "Thinning out graph write/copy" };
        private static readonly string[] gClipboardWrite = { "ｸﾘｯﾌﾟﾎﾞｰﾄﾞ書込み", "Clipboard writing" };
        private static readonly string[] gDragoutFile = { "ﾄﾞﾗｯｸﾞｱｳﾄﾌｧｲﾙ", "Drag-out file" };
        private static readonly string[] gInstalledFont = { "ﾌｫﾝﾄ選択で全てのｲﾝｽﾄｰﾙﾌｫﾝﾄを使う", "Use all installation fonts in font selection" };
        private static readonly string[] gTextEncode = { "文字ｴﾝｺｰﾄﾞ", "Font encode" };
        private static readonly string[] gVideoAspect = { "ﾋﾞﾃﾞｵｱｽﾍﾟｸﾄ比固定", "Video fixed aspect" };
        private static readonly string[] gVideoEncode = { "ﾋﾞﾃﾞｵｴﾝｺｰﾄﾞ", "Video encode" };

        /// <summary>
        /// Conversion texts. The three LogMinus entries after the next caption name the choices for
        /// one setting. Each choice is still its own array, read through its own property.
        /// </summary>
        private static readonly string[] gConvertSelected = { "選択ｸﾞﾗﾌの一括変換", "Batch conversion of selected graphs" };
        private static readonly string[] gLogMinus = { "0以下のLog変換", "Log conversion below zero" };
        private static readonly string[] gLogMinusDataThrough = { "ﾃﾞｰﾀｽﾙｰ", "Data-through" };
        private static readonly string[] gLogMinusMinimum = { "最小値で変換", "Convert at minimum" };
        private static readonly string[] gLogMinusError = { "ｴﾗｰ", "Error" };
        /// <summary>
        /// Sampling-length captions for the Fourier and wavelet transforms, followed by the caption
        /// for the window function.
        /// </summary>
        private static readonly string[] gFftLength = { "ﾌｰﾘｴ変換ｻﾝﾌﾟﾘﾝｸﾞ数", "Length of fourier" };
        private static readonly string[] gWaveletLength = { "ｳｪｰﾌﾞﾚｯﾄ変換ｻﾝﾌﾟﾘﾝｸﾞ数", "Length of wavelet" };
        private static readonly string[] gFftWindow = { "ﾌｰﾘｴ窓関数", "Fourier window function" };
        /// <summary>
        /// Caption for decibel conversion, followed by its three choices: none, power spectrum and
        /// linear spectrum. Each choice is a separate pair.
        /// </summary>
        private static readonly string[] gDecibel = { "ﾃﾞｼﾍﾞﾙ変換", "Decibel conversion" };
        private static readonly string[] gDecibelNon = { "なし", "None" };
        private static readonly string[] gDecibelPower = { "ﾊﾟﾜｰｽﾍﾟｸﾄﾙ", "Power spectrum" };
        private static readonly string[] gDecibelLinear = { "ﾘﾆｱｽﾍﾟｸﾄﾙ", "Linear spectrum" };
        /// <summary>
        /// Audio texts: one caption for the reading format and one for the write frequency.
        /// </summary>
        private static readonly string[] gAudioDataType = { "音声ﾌｧｲﾙ読込み形式", "Audio file reading format" };
        private static readonly string[] gAudioSamplingF = { "音声ﾌｧｲﾙ書込み周波数", "Audio file write frequency" };
        /// <summary>
        /// The next pair reads only "Value" in English, so it carries no meaning apart from this
        /// threshold caption.
        /// </summary>
        private static readonly string[] gAnaThresholdAuto = { "ｱﾅﾛｸﾞ2値化自動閾値", "Automatic threshold in binarization" };
        private static readonly string[] gAnaThresholdValue = { "閾値", "Value" };
        /// <summary>
        /// Two captions about pulse noise, the second a longer sentence, followed by the width
        /// label.
        /// </summary>
        private static readonly string[] gNoise1 = { "2値ﾊﾟﾙｽのﾉｲｽﾞ検索と削除", "Pulse noise search and deletion" };
        private static readonly string[] gNoise2 = { "前方から検索し指定幅以下のﾊﾟﾙｽを検索・削除", "Search/Detect for pulses within the specified width" };
        private static readonly string[] gNoiseWidth = { "ﾉｲｽﾞ幅", "Width" };
        
        /// <summary>
        /// IIR filter texts. Cutoff, bandwidth and the sampling-frequency choices have the same
        /// content as the FIR group below, but they are separate arrays. Rewording one group
        /// therefore leaves the other unchanged.
        /// </summary>
        private static readonly string[] gFilterIirType = { "IIRﾌｨﾙﾀ", "IIR Filter" };
        private static readonly string[] gFilterIirCutOff = { "ｶｯﾄｵﾌ", "Cutoff" };
        private static readonly string[] gFilterIirBandWidth = { "ﾊﾞﾝﾄﾞ幅", "Bandwidth" };
        private static readonly string[] gFilterIirQ = { "Q値", "Q value" };
        private static readonly string[] gFilterIirGain = { "ｹﾞｲﾝ", "Gain" };
        /// <summary>
        /// Caption for choosing the sampling frequency. Its three options follow: the graph's own
        /// value, twenty times the cutoff, or a fixed value in Hz.
        /// </summary>
        private static readonly string[] gFilterIir = { "ｻﾝﾌﾟﾘﾝｸﾞ周波数選択", "Sampling frequency" };
        private static readonly string[] gFilterIirSampGraph = { "ｸﾞﾗﾌのｻﾝﾌﾟﾘﾝｸﾞ周波数", "Use graph values" };
        private static readonly string[] gFilterIirSampCutOff20 = { "ｶｯﾄｵﾌ周波数の20倍", "Cutoff x 20" };
        private static readonly string[] gFilterIirSampFix = { "固定値入力(Hz)", "Fixed value(Hz)" };
        private static readonly string[] gFilterIirExport = { "ｴｸｽﾎﾟｰﾄ", "Export" };
        private static readonly string[] gFilterIirShow = { "特性表示", "Display" };
        private static readonly string[] gFilterIirUpdate = { "更新", "Update" };

        /// <summary>
        /// FIR group, which mirrors the IIR one, except that window and tap texts take the place of
        /// the Q and gain texts.
        /// </summary>
        private static readonly string[] gFilterFirType = { "FIRﾌｨﾙﾀ", "FIR Filter" };
        private static readonly string[] gFilterFirCutOff = { "ｶｯﾄｵﾌ", "Cutoff" };
        private static readonly string[] gFilterFirBandWidth = { "ﾊﾞﾝﾄﾞ幅", "Bandwidth" };
        private static readonly string[] gFilterFirWindow = { "窓関数", "Window" };
        private static readonly string[] gFilterFirTap = { "ﾀｯﾌﾟ数", "Tap" };
        /// <summary>
        /// Same caption and three options as in the IIR group, held in their own arrays.
        /// </summary>
        private static readonly string[] gFilterFir = { "ｻﾝﾌﾟﾘﾝｸﾞ周波数選択", "Sampling frequency" };
        private static readonly string[] gFilterFirSampGraph = { "ｸﾞﾗﾌのｻﾝﾌﾟﾘﾝｸﾞ周波数", "Use graph values" };
        private static readonly string[] gFilterFirSampCutOff20 = { "ｶｯﾄｵﾌ周波数の20倍", "Cutoff x 20" };
        private static readonly string[] gFilterFirSampFix = { "固定値入力(Hz)", "Fixed value(Hz)" };
        private static readonly string[] gFilterFirExport = { "ｴｸｽﾎﾟｰﾄ", "Export" };
        private static readonly string[] gFilterFirShow = { "特性表示", "Display" };
        private static readonly string[] gFilterFirUpdate = { "更新", "Update" };

        /// <summary>
        /// The user filter group has only type, display and import texts; it has no export or
        /// update text.
        /// </summary>
        private static readonly string[] gFilterExtraType = { "拡張ﾌｨﾙﾀ  (ﾕｰｻﾞ登録)", "User's filter" };
        private static readonly string[] gFilterExtraShow = { "特性表示", "Display" };
        private static readonly string[] gFilterExtraImport = { "ｲﾝﾎﾟｰﾄ", "Import" };

        /// <summary>
        /// Texts for arithmetic between two series. gSeriesCalcA and gSeriesCalcB hold identical
        /// pairs, yet they are distinct arrays, so either label can be reworded alone.
        /// </summary>
        private static readonly string[] gSeriesCalc1 = { "系列の四則演算", "Series arithmetic operation" };
        private static readonly string[] gSeriesCalc2 = { "対数ｸﾞﾗﾌはﾉｰﾏﾙに戻し計算", "Log graph is calculated back to normal" };
        private static readonly string[] gSeriesCalcA = { "系列名", "Series" };
        private static readonly string[] gSeriesCopy = { "ｺﾋﾟｰして演算", "Source copy" };
        private static readonly string[] gSeriesCalcB = { "系列名", "Series" };
        private static readonly string[] gSeriesCalc = { "計算実行", "Calc" };

        /// <summary>
        /// Texts for arithmetic between a series and a constant. This group matches the previous
        /// one, except that the B label names a constant.
        /// </summary>
        private static readonly string[] gSeriesConstCalc1 = { "系列の定数四則演算", "Series constant operation" };
        private static readonly string[] gSeriesConstCalc2 = { "対数ｸﾞﾗﾌはﾉｰﾏﾙに戻し計算", "Log graph is calculated back to normal" };
        private static readonly string[] gSeriesConstCalcA = { "系列名", "Series" };
        private static readonly string[] gSeriesConstCopy = { "ｺﾋﾟｰして演算", "Source copy" };
        private static readonly string[] gSeriesConstCalcB = { "定数", "Constant" };
        private static readonly string[] gSeriesConstCalc = { "計算実行", "Calc" };

        /// <summary>
        /// Memory texts. A size caption, a "(bytes)" suffix and a file-name label appear twice,
        /// once for each buffer kind, each in its own arrays.
        /// </summary>
        private static readonly string[] gFileBuffer = { "ﾌｧｲﾙをﾒﾓﾘｰとして使う", "Use the file as a memory" };
        private static readonly string[] gMassBuffer = { "変数用ﾋﾞﾕｰｻｲｽﾞ", "View size of variable" };
        private static readonly string[] gMassBufferByte = { "(ﾊﾞｲﾄ)", "(bytes)" };
        private static readonly string[] gMassBufferName = { "ﾌｧｲﾙ名", "File name" };
        private static readonly string[] gMassStrBuffer = { "文字列用ﾋﾞﾕｰｻｲｽﾞ", "View size of string" };
        private static readonly string[] gMassStrBufferByte = { "(ﾊﾞｲﾄ)", "(bytes)" };
        private static readonly string[] gMassStrBufferName = { "ﾌｧｲﾙ名", "File name" };

        /// <summary>
        /// Playback speed and volume captions, each followed by its low and high end labels. The
        /// range caption follows the speed labels.
        /// </summary>
        private static readonly string[] gSyncroTimeRate = { "同期再生速度", "Playback speed" };
        private static readonly string[] gSyncroTimeRateLo = { "低速", "Slow" };
        private static readonly string[] gSyncroTimeRateHi = { "高速", "Fast" };
        private static readonly string[] gSyncroTimeRateRange = { "速度ﾚﾝｼﾞ", "Speed range " };
        private static readonly string[] gSyncroVolume = { "音量", "Volume" };
        private static readonly string[] gSyncroVolumeLo = { "低", "Low" };
        private static readonly string[] gSyncroVolumeHi = { "高", "High" };


        /// <summary>
        /// Command-size captions. The following file-name labels have the same content as those in
        /// the memory group, but they are separate arrays.
        /// </summary>
        private static readonly string[] gDeviceCmdSize = { "ﾃﾞﾊﾞｲｽI/F用ｺﾏﾝﾄﾞｻｲｽﾞ", "Command Size for Device I/F" };
        private static readonly string[] gDeviceCmd = { "ﾌｧｲﾙ名", "File name" };
        private static readonly string[] gVideoCmdSize = { "ﾋﾞﾃﾞｵI/F用ｺﾏﾝﾄﾞｻｲｽﾞ", "Command Size for Video I/F" };
        private static readonly string[] gVideoCmd = { "ﾌｧｲﾙ名", "File name" };

        /// <summary>
        /// Texts for the status and log-file displays.
        /// </summary>
        private static readonly string[] gStatus = { "状態表示", "Status" };
        private static readonly string[] gLogFile = { "ﾛｸﾞﾌｧｲﾙ表示", "Log file" };

        /// <summary>
        /// Button texts. gOk reads "Update" in English, the same content as the filter update
        /// pairs, but it is its own array.
        /// </summary>
        private static readonly string[] gClearAll = { "全て規定値に戻す", "Default all" };
        private static readonly string[] gClear = { "規定値に戻す", "Default" };
        private static readonly string[] gOk = { "更新", "Update" };


        // ---------------
        // R  プロパティ
        // ---------------

        public static string MenuBase                   { get { return gMenuBase[LanguageIndex]; } }
        /// <summary>
        /// Every getter reads LanguageIndex again on each call. With LanguageIndex 1 this returns
        /// "Conversion"; with 0 it returns "変換". There are no setters, so the result changes only
        /// through LanguageIndex.
        /// </summary>
        public static string MenuConvert                { get { return gMenuConvert[LanguageIndex]; } }
        public static string MenuFilter                 { get { return gMenuFilter[LanguageIndex]; } }
        public static string MenuSeries                 { get { return gMenuSeries[LanguageIndex]; } }
        public static string MenuMassBuffer             { get { return gMenuMassBuffer[LanguageIndex]; } }
        public static string MenuSyncro                 { get { return gMenuSyncro[LanguageIndex]; } }
        public static string MenuLog                    { get { return gMenuLog[LanguageIndex]; } }
        public static string MenuLicense                { get { return gMenuLicense[LanguageIndex]; } }

        /// <summary>
        /// Naming rule for all properties: property X returns gX[LanguageIndex]. A new label needs
        /// an array with two entries and a matching getter. An array with only one entry would
        /// throw once LanguageIndex is 1.
        /// </summary>
        public static string Octave                     { get { return gOctave[LanguageIndex]; } }
        public static string LogFileStr                 { get { return gLogFileStr[LanguageIndex]; } }
        public static string HintDigit                  { get { return gHintDigit[LanguageIndex]; } }
        public static string AreaFill                   { get { return gAreaFill[LanguageIndex]; } }


        /// <summary>
        /// Format getters. The three Graph getters return the whole layout line, pipe characters
        /// included.
        /// </summary>
        public static string FileFormat                 { get { return gFileFormat[LanguageIndex]; } }
        public static string GraphXYYY                       { get { return gGraphXYYY[LanguageIndex]; } }
        public static string GraphXYXY                       { get { return gGraphXYXY[LanguageIndex]; } }
        public static string GraphWYYY                       { get { return gGraphWYYY[LanguageIndex]; } }
        public static string FileFormatWord             { get { return gFileFormatWord[LanguageIndex]; } }

        /// <summary>
        /// Getters for the reading, writing, display, font and video options, one per array above.
        /// </summary>
        public static string TsvCsvIgnoreHeader         { get { return gTsvCsvIgnoreHeader[LanguageIndex]; } }
        public static string Interpolation              { get { return gInterpolation[LanguageIndex]; } }
        public static string DecimateDisp               { get { return gDecimateDisp[LanguageIndex]; } }
        public static string DecimateFile               { get { return gDecimateFile[LanguageIndex]; } }
        public static string ClipboardWrite             { get { return gClipboardWrite[LanguageIndex]; } }
        public static string DragoutFile                { get { return gDragoutFile[LanguageIndex]; } }
        public static string InstalledFont              { get { return gInstalledFont[LanguageIndex]; } }
        public static string TextEncode                 { get { return gTextEncode[LanguageIndex]; } }
        public static string VideoAspect                { get { return gVideoAspect[LanguageIndex]; } }
        public static string VideoEncode                { get { return gVideoEncode[LanguageIndex]; } }

        /// <summary>
        /// Conversion getters. Choice texts such as LogMinusDataThrough or DecibelPower are
        /// separate properties, so a caller building a list of choices reads each one.
        /// </summary>
        public static string ConvertSelected            { get { return gConvertSelected[LanguageIndex]; } }
        public static string LogMinus                   { get { return gLogMinus[LanguageIndex]; } }
        public static string LogMinusDataThrough        { get { return gLogMinusDataThrough[LanguageIndex]; } }
        public static string LogMinusMinimum            { get { return gLogMinusMinimum[LanguageIndex]; } }
        public static string LogMinusError              { get { return gLogMinusError[LanguageIndex]; } }
        public static string FftLength                  { get { return gFftLength[LanguageIndex]; } }
        public static string WaveletLength              { get { return gWaveletLength[LanguageIndex]; } }
        public static string FftWindow                  { get { return gFftWindow[LanguageIndex]; } }
        public static string Decibel                    { get { return gDecibel[LanguageIndex]; } }
        public static string DecibelNon                 { get { return gDecibelNon[LanguageIndex]; } }
        public static string DecibelPower               { get { return gDecibelPower[LanguageIndex]; } }
        public static string DecibelLinear              { get { return gDecibelLinear[LanguageIndex]; } }
        public static string AudioDataType              { get { return gAudioDataType[LanguageIndex]; } }
        public static string AudioSamplingF             { get { return gAudioSamplingF[LanguageIndex]; } }

        /// <summary>
        /// Threshold and noise getters, which follow the same pattern as all the others.
        /// </summary>
        public static string AnaThresholdAuto              { get { return gAnaThresholdAuto[LanguageIndex];} }
        public static string AnaThresholdValue             { get { return gAnaThresholdValue[LanguageIndex];} }
        public static string Noise1                     { get { return gNoise1[LanguageIndex];} }
        public static string Noise2                     { get { return gNoise2[LanguageIndex];} }
        public static string NoiseWidth                 { get { return gNoiseWidth[LanguageIndex];} }


        /// <summary>
        /// IIR getters. FilterIir returns the caption for the sampling-frequency choice; the
        /// caption naming the filter itself comes from FilterIirType.
        /// </summary>
        public static string FilterIirType              { get { return gFilterIirType[LanguageIndex]; } }
        public static string FilterIirCutOff            { get { return gFilterIirCutOff[LanguageIndex]; } }
        public static string FilterIirBandWidth         { get { return gFilterIirBandWidth[LanguageIndex]; } }
        public static string FilterIirQ                 { get { return gFilterIirQ[LanguageIndex]; } }
        public static string FilterIirGain              { get { return gFilterIirGain[LanguageIndex]; } }
        public static string FilterIir                  { get { return gFilterIir[LanguageIndex]; } }
        public static string FilterIirSampGraph         { get { return gFilterIirSampGraph[LanguageIndex]; } }
        public static string FilterIirSampCutOff20      { get { return gFilterIirSampCutOff20[LanguageIndex]; } }
        public static string FilterIirSampFix           { get { return gFilterIirSampFix[LanguageIndex]; } }
        public static string FilterIirExport            { get { return gFilterIirExport[LanguageIndex]; } }
        public static string FilterIirShow              { get { return gFilterIirShow[LanguageIndex]; } }
        public static string FilterIirUpdate            { get { return gFilterIirUpdate[LanguageIndex]; } }

        /// <summary>
        /// FIR getters, counterparts of the IIR ones. FilterFir likewise returns the
        /// sampling-frequency caption.
        /// </summary>
        public static string FilterFirType              { get { return gFilterFirType[LanguageIndex]; } }
        public static string FilterFirCutOff            { get { return gFilterFirCutOff[LanguageIndex]; } }
        public static string FilterFirBandWidth         { get { return gFilterFirBandWidth[LanguageIndex]; } }
        public static string FilterFirWindow            { get { return gFilterFirWindow[LanguageIndex]; } }
        public static string FilterFirTap               { get { return gFilterFirTap[LanguageIndex]; } }
        public static string FilterFir                  { get { return gFilterFir[LanguageIndex]; } }
        public static string FilterFirSampGraph         { get { return gFilterFirSampGraph[LanguageIndex]; } }
        public static string FilterFirSampCutOff20      { get { return gFilterFirSampCutOff20[LanguageIndex]; } }
        public static string FilterFirSampFix           { get { return gFilterFirSampFix[LanguageIndex]; } }
        public static string FilterFirExport            { get { return gFilterFirExport[LanguageIndex]; } }
        public static string FilterFirShow              { get { return gFilterFirShow[LanguageIndex]; } }
        public static string FilterFirUpdate            { get { return gFilterFirUpdate[LanguageIndex]; } }

        /// <summary>
        /// User filter getters. Only display and import texts exist for this group.
        /// </summary>
        public static string FilterExtraType            { get { return gFilterExtraType[LanguageIndex]; } }
        public static string FilterExtraShow            { get { return gFilterExtraShow[LanguageIndex]; } }
        public static string FilterExtraImport          { get { return gFilterExtraImport[LanguageIndex]; } }

        /// <summary>
        /// SeriesCalcA and SeriesCalcB currently return the same text in both languages, because
        /// their arrays hold identical pairs.
        /// </summary>
        public static string SeriesCalc1                { get { return gSeriesCalc1[LanguageIndex]; } }
        public static string SeriesCalc2                { get { return gSeriesCalc2[LanguageIndex]; } }
        public static string SeriesCalcA                { get { return gSeriesCalcA[LanguageIndex]; } }
        public static string SeriesCopy                 { get { return gSeriesCopy[LanguageIndex]; } }
        public static string SeriesCalcB                { get { return gSeriesCalcB[LanguageIndex]; } }
        public static string SeriesCalc                 { get { return gSeriesCalc[LanguageIndex]; } }

        /// <summary>
        /// Getters for arithmetic with a constant. SeriesConstCalcB returns the constant label, not
        /// a series label.
        /// </summary>
        public static string SeriesConstCalc1           { get { return gSeriesConstCalc1[LanguageIndex]; } }
        public static string SeriesConstCalc2           { get { return gSeriesConstCalc2[LanguageIndex]; } }
        public static string SeriesConstCalcA           { get { return gSeriesConstCalcA[LanguageIndex]; } }
        public static string SeriesConstCopy            { get { return gSeriesConstCopy[LanguageIndex]; } }
        public static string SeriesConstCalcB           { get { return gSeriesConstCalcB[LanguageIndex]; } }
        public static string SeriesConstCalc            { get { return gSeriesConstCalc[LanguageIndex]; } }

        /// <summary>
        /// Getters for the memory texts of the first buffer kind.
        /// </summary>
        public static string FileBuffer                 { get { return gFileBuffer[LanguageIndex]; } }
        public static string MassBuffer                 { get { return gMassBuffer[LanguageIndex]; } }
        public static string MassBufferByte             { get { return gMassBufferByte[LanguageIndex]; } }
        public static string MassBufferName             { get { return gMassBufferName[LanguageIndex]; } }

        public static string MassStrBuffer              { get { return gMassStrBuffer[LanguageIndex]; } }
        public static string MassStrBufferByte          { get { return gMassStrBufferByte[LanguageIndex]; } }
        public static string MassStrBufferName          { get { return gMassStrBufferName[LanguageIndex]; } }

        /// <summary>
        /// Playback speed and volume getters, including the low and high end labels.
        /// </summary>
        public static string SyncroTimeRate             { get { return gSyncroTimeRate[LanguageIndex]; } }
        public static string SyncroTimeRateLo           { get { return gSyncroTimeRateLo[LanguageIndex]; } }
        public static string SyncroTimeRateHi           { get { return gSyncroTimeRateHi[LanguageIndex]; } }
        public static string SyncroTimeRateRange        { get { return gSyncroTimeRateRange[LanguageIndex]; } }
        public static string SyncroVolume               { get { return gSyncroVolume[LanguageIndex]; } }
        public static string SyncroVolumeLo             { get { return gSyncroVolumeLo[LanguageIndex]; } }
        public static string SyncroVolumeHi             { get { return gSyncroVolumeHi[LanguageIndex]; } }

        /// <summary>
        /// DeviceCmd and VideoCmd return file-name labels, while the Size getters return the
        /// command-size captions.
        /// </summary>
        public static string DeviceCmdSize              { get { return gDeviceCmdSize[LanguageIndex]; } }
        public static string DeviceCmd                  { get { return gDeviceCmd[LanguageIndex]; } }
        public static string VideoCmdSize               { get { return gVideoCmdSize[LanguageIndex]; } }
        public static string VideoCmd                   { get { return gVideoCmd[LanguageIndex]; } }

        /// <summary>
        /// Getters for the status and log-file display texts.
        /// </summary>
        public static string Status                     { get { return gStatus[LanguageIndex]; } }
        public static string LogFile                    { get { return gLogFile[LanguageIndex]; } }

        /// <summary>
        /// Button getters. Ok returns "Update" in English and "更新" in Japanese, the same texts that
        /// FilterIirUpdate and FilterFirUpdate return.
        /// </summary>
        public static string ClearAll                   { get { return gClearAll[LanguageIndex]; } }
        public static string Clear                      { get { return gClear[LanguageIndex]; } }
        public static string Ok                         { get { return gOk[LanguageIndex]; } }


    }

}
