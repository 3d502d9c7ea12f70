/*
 * Provides two-language UI texts for file-type names, open/save prompts and numeric labels
 * (CommonText), and fixed sizes, marker widths, bar ids and pick lists for graph drawing
 * (CommonValue). Each CommonText property indexes a private two-element array with LanguageIndex
 * at the moment it is read: index 0 gives the Japanese text and index 1 the English. CommonValue
 * is mostly compile-time constants derived from Axis_FontSize and AxisX_Padding, plus two mutable
 * lists of selectable sizes.
 */
using System.Collections.Generic;

namespace BradeRo
{
    public static class CommonText
    {
        public static string TextFile
        {
            get { return gTextFile[LanguageIndex];}
        }
        public static string SoundFile
        {
            get { return gSoundFile[LanguageIndex]; }
        }
        public static string VideoFile
        {
            get { return gVideoFile[LanguageIndex]; }
        }
        public static string BinaryFile
        {
            get { return gBinaryFile[LanguageIndex];}
        }
        public static string FilterFile
        {
            get { return gFilterFile[LanguageIndex]; }
        }
        public static string AllFile
        {
            get { return gAllFile[LanguageIndex]; }
        }
        public static string OpenFile
        {
            get { return gOpenFile[LanguageIndex]; }
        }
        public static string SaveFile
        {
            get { return gSaveFile[LanguageIndex]; }
        }
        public static string Slope
        {
            get { return gSlope[LanguageIndex]; }
        }
        public static string Intercept
        {
            get { return gIntercept[LanguageIndex]; }
        }
        public static string BaseOfExp
        {
            get { return gBaseOfExp[LanguageIndex]; }
        }
        public static string PowerOfExp
        {
            get { return gPowerOfExp[LanguageIndex]; }
        }
        public static string TimeConstant
        {
            get { return gTimeConstant[LanguageIndex]; }
        }
        public static string Gain
        {
            get { return gGain[LanguageIndex]; }
        }
        public static string Phase
        {
            get { return gPhase[LanguageIndex]; }
        }
        public static string Bit
        {
            get { return gBit[LanguageIndex]; }
        }
        public static string FontName
        {
            get { return gFontName[LanguageIndex]; }
        }
        public static string Detail
        {
            get { return gDetail[LanguageIndex]; }
        }
        public static string Log
        {
            get { return gLog[LanguageIndex]; }
        }
        /// <summary>
        /// This field is public, mutable and unchecked. Only 0 and 1 are valid because every array
        /// below has exactly two entries, and any other value makes the next property read throw
        /// IndexOutOfRangeException. It is separate from the LanguageIndex fields of
        /// GraphConvertName and VideoConvertName, so switching language means setting each of them.
        /// </summary>
        public static int LanguageIndex = 0;
        /// <summary>
        /// A new text follows the same pattern: a private array with Japanese at index 0 and
        /// English at index 1, exposed through a getter. An array with fewer than two entries makes
        /// its getter throw when English is selected.
        /// </summary>
        private static readonly string[] gTextFile = new string[] { "テキストファイル", "Text Files" };
        private static readonly string[] gSoundFile = new string[] { "音声ファイル", "Audio Files" };
        private static readonly string[] gVideoFile = new string[] { "動画ファイル", "Video Files" };
        private static readonly string[] gBinaryFile = new string[] { "バイナリファイル", "binary Files" };
        private static readonly string[] gFilterFile = new string[] { "フィルタファイル", "Filter Files" };
        private static readonly string[] gAllFile = new string[] { "全てのファイル", "All Files" };
        private static readonly string[] gOpenFile = new string[] { "開くファイルを選択してください", "Open Files" };
        private static readonly string[] gSaveFile = new string[] { "保存先のファイルを選択してください", "Save File" };
        private static readonly string[] gSlope = new string[] { "傾き ", "Slope" };
        private static readonly string[] gIntercept = new string[] { "切片", "Intercept" };
        private static readonly string[] gBaseOfExp = new string[] { "指数の底 ", "Base of Exp" };
        private static readonly string[] gPowerOfExp = new string[] { "指数の累乗 ", "Power of Exp" };
        private static readonly string[] gTimeConstant = new string[] { "時定数", "TimeConstant" };
        private static readonly string[] gGain = new string[] { "ｹﾞｲﾝ", "Gain" };
        private static readonly string[] gPhase = new string[] { "位相", "Phase" };
        private static readonly string[] gBit = new string[] { "ﾋﾞｯﾄ", "Bit" };
        /// <summary>
        /// The font name is the same in both languages, so LanguageIndex does not change which font
        /// is returned.
        /// </summary>
        private static readonly string[] gFontName = new string[] { "MS UI Gothic", "MS UI Gothic" };
        private static readonly string[] gDetail = new string[] { "詳細", "Details" };
        private static readonly string[] gLog = new string[] { "ﾛｸﾞ", "Log" };

        /// <summary>
        /// Unlike the texts above, this is one public mutable string with no language variant, so
        /// any caller can overwrite it for all readers.
        /// </summary>
        public static string CV_CameraName = "Camera";
    }
    /// <summary>
    /// The const values are copied into each caller at compile time, so a change here reaches
    /// callers in other assemblies only after they are rebuilt. FontSize and PenWidth are ordinary
    /// static lists read at run time instead.
    /// </summary>
    public static class CommonValue
    {
        public const int Axis_FontSize = 9;
        /// <summary>
        /// These sizes derive from Axis_FontSize (9): Axis_FontExpSize and Tool_IdFontSize are 8,
        /// Axis_Ruler is 7 and Axis_FontPaddingX is 2. Changing the base size shifts all of them
        /// together.
        /// </summary>
        public const int Axis_FontExpSize = Axis_FontSize - 1;
        public const int Title_PaddingH = 1;
        public const int Tool_HintFontSize = Axis_FontSize;
        public const int Tool_IdFontSize = Axis_FontExpSize;

        public const int Axis_Ruler = Axis_FontSize - 2;
        public const int Axis_FontPaddingX = Axis_FontSize - 7;
        public const int AxisX_Padding = 10;
        public const int AxisY_Padding = 0;
        /// <summary>
        /// Ten times AxisX_Padding, so 100 while the padding is 10.
        /// </summary>
        public const int AxisX_Interval = AxisX_Padding * 10;
        public const double AxisY_Interval = 3;
        public const int Axis_UnitPosX = 0;
        /// <summary>
        /// Integer division: 9 / 4 gives 2, not 2.25.
        /// </summary>
        public const int Axis_UnitPosY = Axis_FontSize / 4;
        public const int TitleLength = 200;
        public const int ContextMarkerWidth = 8;
        public const int GraphMarkerWidth = 4;
        public const int NoiseMarkerWidth = 8;
        public const int CenterMarkerWidth = 8;

        public const int SeekBar_Padding = 1;
        public const int CameraBar_Padding = 1;
        //時間軸
        public const float TimeRateMin = 0.00001f;
        public const int TimeRateMinInt = 10000;

        //全グラフ共通
        //カーソル
        public const int CurBarV_Id = 9;
        /// <summary>
        /// The id groups in this class use each value from 1 to 18 exactly once: measure bars 1-4,
        /// edit bars 5-6, arrows 7-8, cursor bars 9-10 and hints 11-18. A new id needs a value
        /// outside that range to stay distinct.
        /// </summary>
        public const int CurBarH_Id = 10;

        //測定
        public const int MesBarV1_Id = 1;
        public const int MesBarV2_Id = 2;
        public const int MesBarH1_Id = 3;
        public const int MesBarH2_Id = 4;

        //編集
        public const int EditBarV1_Id = 5;
        public const int EditBarV2_Id = 6;

        //矢印
        public const int MesArrowV_Id = 7;
        public const int MesArrowH_Id = 8;

        //メッセージ
        public const int HintMesArrowV_Id = 11;
        /// <summary>
        /// Hint ids are not a fixed offset from the ids whose names they share (MesArrowV_Id 7
        /// against 11, MesBarV1_Id 1 against 13), so pairing them needs the names, not arithmetic.
        /// </summary>
        public const int HintMesArrowH_Id = 12;
        public const int HintMesBarV1_Id = 13;
        public const int HintMesBarV2_Id = 14;
        public const int HintMesBarH1_Id = 15;
        public const int HintMesBarH2_Id = 16;
        public const int HintEditBarV1_Id = 17;
        public const int HintEditBarV2_Id = 18;

        public const double HintPosV = 15;
        public const double HintPosH = 7;
        public const double MesArrowV_Ratio = 0.05;
        /// <summary>
        /// Computed as 1.0 - 0.05 = 0.95, so the two ratios always add up to 1.
        /// </summary>
        public const double MesArrowH_Ratio = 1.0 - MesArrowV_Ratio;
        public const int HintHeight = 15;
        /// <summary>
        /// Seventeen ascending sizes from 7 to 72, including the fractional 10.5, which needs
        /// double elements. The field is not readonly, so the whole list can be replaced as well as
        /// edited.
        /// </summary>
        public static List<double> FontSize = new List<double>()
        {
             7,
             8,
             9,
             10,
             10.5,
             11,
             12,
             14,
             16,
             18,
             20,
             22,
             24,
             26,
             28,
             32,
             72,
        };

        /// <summary>
        /// Five odd widths from 1 to 9. As with FontSize, both the field and its contents can
        /// change at run time.
        /// </summary>
        public static List<double> PenWidth = new List<double>() { 1,3,5,7,9};
    }
}
