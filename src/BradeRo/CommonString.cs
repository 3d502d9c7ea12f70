/*
 * Supplies display names in Japanese and English for graph conversions (GraphConvertName) and
 * video conversions (VideoConvertName). Every property reads a private two-element array at its
 * own class's LanguageIndex on each call, with index 0 for Japanese and 1 for English. A caller
 * that stored a returned string therefore keeps the old language after LanguageIndex changes.
 * Group* properties name categories and the others name single operations. Several entries share
 * identical text, so the displayed string alone does not always identify one operation.
 */
namespace BradeRo
{
    /// <summary>
    /// Has its own LanguageIndex, independent of CommonText and VideoConvertName. Every array here
    /// has exactly two entries, so only 0 and 1 are valid, and any other index throws
    /// IndexOutOfRangeException when a property is read.
    /// </summary>
    public static class GraphConvertName
    {
        public static string GroupBinary
        {
            // This text is the same as VideoConvertName.GroupBinary but lives in a separate array,
            // so translating one leaves the other unchanged.
            get { return gGroupBinary[LanguageIndex]; }
        }
        public static string GroupLog
        {
            get { return gGroupLog[LanguageIndex]; }
        }
        public static string GroupFft
        {
            get { return gGroupFft[LanguageIndex]; }
        }
        public static string GroupSound
        {
            get { return gGroupSound[LanguageIndex]; }
        }
        public static string GroupWavelet
        {
            get { return gGroupWavelet[LanguageIndex]; }
        }
        public static string GroupFilter
        {
            get { return gGroupFilter[LanguageIndex]; }
        }
        public static string GroupFilterEx
        {
            get { return gGroupFilterEx[LanguageIndex]; }
        }
        public static string GroupMath
        {
            get { return gGroupMath[LanguageIndex]; }
        }
        public static string GroupArea
        {
            get { return gGroupArea[LanguageIndex]; }
        }
        public static string GroupDecimate
        {
            get { return gGroupDecimate[LanguageIndex]; }
        }
        /*2値変換(Binary)*/
        public static string BinaryLogic
        {
            // Binary labels pair short Japanese texts, mostly in half-width katakana, with much
            // longer English phrases. For example, ｱﾅﾛｸﾞ2値化 has 7 characters against 22 for
            // Binarization Threshold, so English labels can need noticeably more room.
            get { return gBinaryLogic[LanguageIndex]; }
        }
        public static string BinaryAnalog
        {
            get { return gBinaryAnalog[LanguageIndex]; }
        }
        public static string BinaryNoiseDetect
        {
            get { return gBinaryNoiseDetect[LanguageIndex]; }
        }
        public static string BinaryNoiseRemove
        {
            get { return gBinaryNoiseRemove[LanguageIndex]; }
        }
        /// <summary>
        /// Duty comes in Hi and Lo variants only, while frequency and accumulation each add a Both
        /// variant, giving three labels apiece.
        /// </summary>
        public static string BinaryDutyHi
        {
            get { return gBinaryDutyHi[LanguageIndex]; }
        }
        public static string BinaryDutyLo
        {
            get { return gBinaryDutyLo[LanguageIndex]; }
        }
        public static string BinaryFreqHi
        {
            get { return gBinaryFreqHi[LanguageIndex]; }
        }
        public static string BinaryFreqLo
        {
            get { return gBinaryFreqLo[LanguageIndex]; }
        }
        public static string BinaryFreqBoth
        {
            get { return gBinaryFreqBoth[LanguageIndex]; }
        }
        public static string BinaryTriangle
        {
            get { return gBinaryTriangle[LanguageIndex]; }
        }
        /// <summary>
        /// Its Japanese text 反転 is the same as VideoConvertName.GroupReverse and
        /// VideoConvertName.Invert, so the three cannot be told apart by Japanese text alone.
        /// </summary>
        public static string BinaryInvert
        {
            get { return gBinaryInvert[LanguageIndex]; }
        }
        public static string BinaryAccumHi
        {
            get { return gBinaryAccumHi[LanguageIndex]; }
        }
        public static string BinaryAccumLo
        {
            get { return gBinaryAccumLo[LanguageIndex]; }
        }
        public static string BinaryAccumBoth
        {
            get { return gBinaryAccumBoth[LanguageIndex]; }
        }
        /*Log変換*/
        public static string LogX
        {
            // LogX, LogY and LogXY name only the axis; the Log10 wording appears only in GroupLog.
            get { return gLogX[LanguageIndex]; }
        }
        public static string LogY
        {
            get{ return gLogY[LanguageIndex]; }
        }
        public static string LogXY
        {
            get{ return gLogXY[LanguageIndex]; }
        }
        /*FFT変換*/
        public static string Fft_A
        {
            // Fft_A, Fft_C and Fft_Z hold the same texts as Wavelet_A, Wavelet_C and Wavelet_Z,
            // each in its own array, so editing an FFT label does not change the matching wavelet
            // label.
            get { return gFft_A[LanguageIndex]; }
        }
        public static string Fft_C
        {
            get { return gFft_C[LanguageIndex]; }
        }
        public static string Fft_Z
        {
            get { return gFft_Z[LanguageIndex]; }
        }
        /*音圧変換(Sound)*/
        public static string SoundLaFast
        {
            // The six Sound arrays cover each of the A, C and Z weightings with both Fast and
            // Slow.
            get { return gSoundLaFast[LanguageIndex];}
        }
        public static string SoundLaSlow
        {
            get { return gSoundLaSlow[LanguageIndex]; }
        }
        public static string SoundLcFast
        {
            get { return gSoundLcFast[LanguageIndex]; }
        }
        public static string SoundLcSlow
        {
            get { return gSoundLcSlow[LanguageIndex]; }
        }
        public static string SoundLzFast
        {
            get { return gSoundLzFast[LanguageIndex]; }
        }
        public static string SoundLzSlow
        {
            get { return gSoundLzSlow[LanguageIndex]; }
        }
        /*ウエーブレット変換*/
        public static string Wavelet_A
        {
            get { return gWavelet_A[LanguageIndex]; }
        }
        public static string Wavelet_C
        {
            get { return gWavelet_C[LanguageIndex];}
        }
        public static string Wavelet_Z
        {
            get { return gWavelet_Z[LanguageIndex]; }
        }
        /*デジタルフィルタ(Filter)：IIR*/
        public static string FilterIirLowPass
        {
            // IIR labels carry no prefix, while the FIR labels below start with FIR, so the same
            // filter kind shows different text in each family (LoPass against FIR LoPass).
            get { return gFilterIirLowPass[LanguageIndex]; }
        }
        public static string FilterIirHiPass
        {
            get{ return gFilterIirHiPass[LanguageIndex];}
        }
        public static string FilterIirBandPass
        {
            get{ return gFilterIirBandPass[LanguageIndex];}
        }
        public static string FilterIirNotch
        {
            get { return gFilterIirNotch[LanguageIndex];}
        }
        public static string FilterIirLowShelf
        {
            get{ return gFilterIirLowShelf[LanguageIndex];}
        }
        public static string FilterIirHiShelf
        {
            get{ return gFilterIirHiShelf[LanguageIndex];}
        }
        public static string FilterIirPeaking
        {
            get { return gFilterIirPeaking[LanguageIndex];}
        }
        public static string FilterIirAllPass
        {
            get{ return gFilterIirAllPass[LanguageIndex];}
        }
        /*デジタルフィルタ(Filter)：FIR*/
        public static string FilterFirLowPass
        {
            get { return gFilterFirLowPass[LanguageIndex]; }
        }
        public static string FilterFirHiPass
        {
            get{ return gFilterFirHiPass[LanguageIndex];}
        }
        public static string FilterFirBandPass
        {
            get{ return gFilterFirBandPass[LanguageIndex];}
        }
        public static string FilterFirNotch
        {
            get { return gFilterFirNotch[LanguageIndex];}
        }
        /// <summary>
        /// Same text as GroupFilterEx in both languages, held in a separate array.
        /// </summary>
        public static string FilterExtra
        {
            get { return gFilterExtra[LanguageIndex];}
        }
        /*数学演算(Arithmetic)*/
        public static string Math_TimeIntegral
        {
            // The two Time labels name integration and differentiation over time, while
            // Math_Integral and Math_Diff name accumulation and difference of Y values.
            get { return gMath_TimeIntegral[LanguageIndex]; }
        }
        public static string Math_TimeDiff
        {
            get { return gMath_TimeDiff[LanguageIndex]; }
        }
        public static string Math_Integral
        {
            get { return gMath_Integral[LanguageIndex]; }
        }
        public static string Math_Diff
        {
            get { return gMath_Diff[LanguageIndex];}
        }
        public static string Math_Arithmetic
        {
            get { return gMath_Arithmetic[LanguageIndex]; }
        }
        public static string Math_Add
        {
            get { return gMath_Add[LanguageIndex]; }
        }
        /// <summary>
        /// Each arithmetic operation has a name and a separate Symbol property. The Japanese
        /// symbols are full-width characters (＋, －, ×, ÷) and the English ones are ASCII (+, -, x,
        /// /), so both the character and its width change with LanguageIndex.
        /// </summary>
        public static string Math_Add_Symbol
        {
            get { return gMath_Add_Symbol[LanguageIndex]; }
        }
        public static string Math_Sub
        {
            get { return gMath_Sub[LanguageIndex]; }
        }
        public static string Math_Sub_Symbol
        {
            get { return gMath_Sub_Symbol[LanguageIndex]; }
        }
        public static string Math_Mul
        {
            get { return gMath_Mul[LanguageIndex]; }
        }
        /// <summary>
        /// The English multiplication symbol is the letter x, not ×.
        /// </summary>
        public static string Math_Mul_Symbol
        {
            get { return gMath_Mul_Symbol[LanguageIndex]; }
        }
        public static string Math_Div
        {
            get { return gMath_Div[LanguageIndex]; }
        }
        public static string Math_Div_Symbol
        {
            get { return gMath_Div_Symbol[LanguageIndex]; }
        }
        public static string Math_XY
        {
            get { return gMath_XY[LanguageIndex]; }
        }
        public static string Math_XY_Symbol
        {
            get { return gMath_XY_Symbol[LanguageIndex]; }
        }
        /*全ての演算*/
        public static string Decimate
        {
            // Decimate's English text matches GroupDecimate's (Thinning Out), while the Japanese
            // texts differ (ﾃﾞｰﾀ間引き against 間引き).
            get { return gDecimate[LanguageIndex];}
        }
        public static string AreaRemove
        {
            get { return gAreaRemove[LanguageIndex]; }
        }
        public static string AreaFill
        {
            get { return gAreaFill[LanguageIndex];}
        }
        /// <summary>
        /// Public and mutable, and read by every getter in this class on each call. Setting it to 1
        /// switches every GraphConvertName text to English at once, without touching the other
        /// classes' LanguageIndex fields.
        /// </summary>
        public static int LanguageIndex = 0;
        /// <summary>
        /// Each array keeps Japanese at index 0 and English at index 1. Its getter is the property
        /// with the same name without the g prefix.
        /// </summary>
        private static readonly string[] gGroupBinary = new string[] { "2値変換", "Binary" };
        private static readonly string[] gGroupLog = new string[] { "Log10変換", "Log10" };
        private static readonly string[] gGroupFft = new string[] { "FFT変換", "Fft" };
        private static readonly string[] gGroupSound = new string[] { "音圧変換", "Sound Pressure" };
        private static readonly string[] gGroupWavelet = new string[] { "ｳｴｰﾌﾞﾚｯﾄ変換", "Wavelet" };
        private static readonly string[] gGroupFilter = new string[] { "ﾃﾞｼﾞﾀﾙﾌｨﾙﾀ", "Filter" };
        private static readonly string[] gGroupFilterEx = new string[] { "拡張ﾌｨﾙﾀ", "Extra Filter" };
        private static readonly string[] gGroupMath = new string[] { "算術演算", "Arithmetic Operation" };
        private static readonly string[] gGroupArea = new string[] { "ｴﾘｱ", "Edit Area" };
        private static readonly string[] gGroupDecimate = new string[] { "間引き", "Thinning Out" };
        private static readonly string[] gBinaryLogic = new string[] { "変化点ﾃﾞｰﾀ2値化", "Binarization Changing Point" };
        private static readonly string[] gBinaryAnalog = new string[] { "ｱﾅﾛｸﾞ2値化", "Binarization Threshold" };
        private static readonly string[] gBinaryNoiseDetect = new string[] { "2値ｸﾞﾗﾌﾉｲｽﾞ検出", "Noize Detection" };
        private static readonly string[] gBinaryNoiseRemove = new string[] { "2値ｸﾞﾗﾌﾉｲｽﾞ削除", "Noize Rejection" };
        private static readonly string[] gBinaryDutyHi = new string[] { "Dutyﾊｲ", "Duty Hi-Pulse" };
        private static readonly string[] gBinaryDutyLo = new string[] { "Dutyﾛｰ", "Duty Lo-Pulse" };
        private static readonly string[] gBinaryFreqHi = new string[] { "周波数ﾊｲｴｯｼﾞ", "Frequency Hi-Edge" };
        private static readonly string[] gBinaryFreqLo = new string[] { "周波数ﾛｰｴｯｼﾞ", "Frequency Lo-Edge" };
        private static readonly string[] gBinaryFreqBoth = new string[] { "周波数両ｴｯｼﾞ", "Frequency Both-Edge" };
        private static readonly string[] gBinaryTriangle = new string[] { "中心位相", "Center Point" };
        private static readonly string[] gBinaryInvert = new string[] { "反転", "Pulse Invert" };
        private static readonly string[] gBinaryAccumHi = new string[] { "ﾊﾟﾙｽ積算ﾊｲｴｯｼﾞ", "Accumulation Hi-Edge" };
        private static readonly string[] gBinaryAccumLo = new string[] { "ﾊﾟﾙｽ積算ﾛｰｴｯｼﾞ", "Accumulation Lo-Edge" };
        private static readonly string[] gBinaryAccumBoth = new string[] { "ﾊﾟﾙｽ積算両ｴｯｼﾞ", "Accumulation Both-Edge" };
        private static readonly string[] gLogX = new string[] { "X軸", "X" };
        private static readonly string[] gLogY = new string[] { "Y軸", "Y" };
        private static readonly string[] gLogXY =new string[] { "XY軸", "Both XY" };
        private static readonly string[] gFft_A =new string[] { "A特性", "A-Weighted" };
        private static readonly string[] gFft_C =new string[] { "C特性", "C-Weighted" };
        private static readonly string[] gFft_Z =new string[] { "Z特性", "Z-Weighted" };
        private static readonly string[] gSoundLaFast =new string[] { "A特性Fast", "A-Weighted Fast" };
        private static readonly string[] gSoundLaSlow =new string[] { "A特性Slow", "A-Weighted Slow" };
        private static readonly string[] gSoundLcFast =new string[] { "C特性Fast", "C-Weighted Fast" };
        private static readonly string[] gSoundLcSlow =new string[] { "C特性Slow", "C-Weighted Slow" };
        private static readonly string[] gSoundLzFast =new string[] { "Z特性Fast", "Z-Weighted Fast" };
        private static readonly string[] gSoundLzSlow =new string[] { "Z特性Slow", "Z-Weighted Slow" };
        private static readonly string[] gWavelet_A = new string[] { "A特性", "A-Weighted" };
        private static readonly string[] gWavelet_C = new string[] { "C特性", "C-Weighted" };
        private static readonly string[] gWavelet_Z = new string[] { "Z特性", "Z-Weighted" };
        private static readonly string[] gFilterIirLowPass = new string[] { "ﾛｰﾊﾟｽ", "LoPass" };
        private static readonly string[] gFilterIirHiPass = new string[] { "ﾊｲﾊﾟｽ", "HiPass" };
        private static readonly string[] gFilterIirBandPass = new string[] { "ﾊﾞﾝﾄﾞﾊﾟｽ", "BandPass" };
        private static readonly string[] gFilterIirNotch = new string[] { "ﾉｯﾁ", "Notch" };
        private static readonly string[] gFilterIirLowShelf = new string[] { "ﾛｰｼｪﾙﾌ", "LoShelf" };
        private static readonly string[] gFilterIirHiShelf = new string[] { "ﾊｲｼｪﾙﾌ", "HiShelf" };
        private static readonly string[] gFilterIirPeaking = new string[] { "ﾋﾟｰｷﾝｸﾞ", "Peaking" };
        private static readonly string[] gFilterIirAllPass = new string[] { "ｵｰﾙﾊﾟｽ", "AllPass" };
        private static readonly string[] gFilterFirLowPass = new string[] { "FIR ﾛｰﾊﾟｽ", "FIR LoPass" };
        private static readonly string[] gFilterFirHiPass = new string[] { "FIR ﾊｲﾊﾟｽ", "FIR HiPass" };
        private static readonly string[] gFilterFirBandPass = new string[] { "FIR ﾊﾞﾝﾄﾞﾊﾟｽ", "FIR BandPass" };
        private static readonly string[] gFilterFirNotch = new string[] { "FIR ﾉｯﾁ", "FIR Notch" };
        private static readonly string[] gFilterExtra = new string[] { "拡張ﾌｨﾙﾀ", "Extra Filter" };
        private static readonly string[] gMath_TimeIntegral = new string[] { "時間積分", "Time Integration" };
        private static readonly string[] gMath_TimeDiff = new string[] { "時間微分", "Time Derivative" };
        private static readonly string[] gMath_Integral = new string[] { "Y値積算", "Accumulation Y" };
        private static readonly string[] gMath_Diff = new string[] { "Y値差分", "Difference Y" };
        private static readonly string[] gMath_Arithmetic = new string[] { "四則演算", "Four Arithmetic Operation" };
        private static readonly string[] gMath_Add = new string[] { "加算", "Addition" };
        private static readonly string[] gMath_Add_Symbol = new string[] { "＋", "+" };
        private static readonly string[] gMath_Sub = new string[] { "引算", "Subtraction" };
        private static readonly string[] gMath_Sub_Symbol = new string[] { "－", "-" };
        private static readonly string[] gMath_Mul = new string[] { "乗算", "Multiplication" };
        private static readonly string[] gMath_Mul_Symbol = new string[] { "×", "x" };
        private static readonly string[] gMath_Div = new string[] { "除算", "Division" };
        private static readonly string[] gMath_Div_Symbol = new string[] { "÷", "/" };
        private static readonly string[] gMath_XY = new string[] { "XY合成", "X-Y Composition" };
        private static readonly string[] gMath_XY_Symbol = new string[] { "XY合成", "X-Y Composition" };
        private static readonly string[] gDecimate = new string[] { "ﾃﾞｰﾀ間引き", "Thinning Out" };
        private static readonly string[] gAreaRemove = new string[] { "ｴﾘｱ削除", "Remove Area" };
        private static readonly string[] gAreaFill = new string[] { "ｴﾘｱ内ﾃﾞｰﾀ変更", "Fill Area" };
        
    }
    /// <summary>
    /// Has its own LanguageIndex and two-entry arrays, with the same rule as GraphConvertName:
    /// index 0 for Japanese, 1 for English.
    /// </summary>
    public static class VideoConvertName
    {
        /// <summary>
        /// Group* properties here name the video categories, and the rest name single image
        /// operations.
        /// </summary>
        public static string GroupReverse
        {
            get { return gGroupReverse[LanguageIndex]; }
        }
        public static string GroupBinary
        {
            get { return gGroupBinary[LanguageIndex]; }
        }
        public static string GroupColor
        {
            get { return gGroupColor[LanguageIndex]; }
        }
        public static string GroupCode
        {
            get { return gGroupColor[LanguageIndex]; }
        }
        public static string GroupRecognition
        {
            get { return gGroupRecognition[LanguageIndex];}
        }
        public static string ReverseH
        {
            get { return gReverseH[LanguageIndex]; }
        }
        public static string ReverseV
        {
            get { return gReverseV[LanguageIndex]; }
        }
        public static string Binary
        {
            get { return gBinary[LanguageIndex]; }
        }
        public static string BinaryLabeling
        {
            get { return gBinaryLabeling[LanguageIndex]; }
        }
        public static string Dilation
        {
            get { return gDilation[LanguageIndex]; }
        }
        public static string Erosion
        {
            get { return gErosion[LanguageIndex]; }
        }
        public static string Grayscale
        {
            get { return gGrayscale[LanguageIndex]; }
        }
        public static string Invert
        {
            get { return gInvert[LanguageIndex]; }
        }
        public static string ColorExtraction
        {
            get { return gColorExtraction[LanguageIndex]; }
        }
        public static string QrCode
        {
            get { return gQrCode[LanguageIndex]; }
        } 
        /// <summary>
        /// Public and mutable like the other LanguageIndex fields. It is read on every getter call,
        /// and only 0 or 1 index into the two-entry arrays below.
        /// </summary>
        public static int LanguageIndex = 0;
        /// <summary>
        /// GroupReverse and Invert share the Japanese text 反転 but differ in English (Reversal,
        /// Inversion), so only the English labels tell them apart.
        /// </summary>
        private static readonly string[] gGroupReverse = new string[] { "反転", "Reversal" };
        private static readonly string[] gGroupBinary = new string[] { "2値変換", "Binary" };
        private static readonly string[] gGroupColor = new string[] { "色変換", "Color" };
        private static readonly string[] gGroupRecognition = new string[] { "認識", "Recognition" };
        private static readonly string[] gReverseH = new string[] { "上下", "Up and Down" };
        private static readonly string[] gReverseV = new string[] { "左右", "Left and Right" };
        private static readonly string[] gBinary = new string[] { "2値化", "Binarization" };
        private static readonly string[] gBinaryLabeling = new string[] { "2値ﾗﾍﾞﾘﾝｸﾞ", "Binary labeling" };
        private static readonly string[] gDilation = new string[] { "膨張", "Dilation" };
        private static readonly string[] gErosion = new string[] { "収縮", "Erosion" };
        private static readonly string[] gGrayscale = new string[] { "ｸﾞﾚｰｽｹｰﾙ", "Grayscale" };
        private static readonly string[] gInvert = new string[] { "反転", "Inversion" };
        private static readonly string[] gColorExtraction = new string[] { "色抽出", "Color extraction" };
        private static readonly string[] gQrCode = new string[] { "QRｺｰﾄﾞ", "QR code" };


    }
}
