/*
 * Holds fixed user-facing message text for memory, shared-memory and buffer failures, and for
 * graph and video warnings. Each message is a two-slot array, with Japanese at slot 0 and English
 * at slot 1. Each of the three static classes owns a separate public LanguageIndex, and every
 * read-only property indexes its private array with that class's current value. The language is
 * therefore chosen when a message is read, not when it is stored. Callers must set each class's
 * LanguageIndex to 0 or 1 before reading, and nothing here ties the three indexes together.
 */
namespace BradeRo
{
    /// <summary>
    /// Messages for failures in string memory, string buffers, shared command memory and
    /// memory-file buffers; the class does nothing beyond selecting one of two texts.
    /// </summary>
    public static class MemoryError
    {
        /// <summary>
        /// Selects the message language for this class only: 0 gives the first array entry and 1
        /// the second. Any other value, such as 2 or -1, makes every property getter throw
        /// IndexOutOfRangeException when read, because no range check sits between this field and
        /// the array lookup.
        /// </summary>
        public static int LanguageIndex = 0;


        /// <summary>
        /// Private arrays are static readonly, so the array reference can never be replaced. Each
        /// holds exactly two entries, in the same language order as every other array in this file.
        /// </summary>
        private static readonly string[] gNullData = new string[]
        {
            "NULL等のﾃﾞｰﾀ異常",                        // 0 - "Japanese"
            "Data error such as NULL"        // 1 - "English"
        };
        /// <summary>
        /// Looks the text up on every read instead of caching it. With LanguageIndex = 1 this
        /// returns the English entry, and changing the field later changes what the next read
        /// returns.
        /// </summary>
        public static string NullData { get { return gNullData[LanguageIndex]; } }



        private static readonly string[] gMassStringLine = new string[]
        {
            "文字列用ﾒﾓﾘ生成での異常",                        // 0 - "Japanese"
            "Abnormality in memory generation for character strings"        // 1 - "English"
        };
        /// <summary>
        /// Each failure point gets its own property even where texts are close, so callers can
        /// report where a fault arose; this one concerns creating string memory, and the next one
        /// concerns reading it.
        /// </summary>
        public static string MassStringLine { get { return gMassStringLine[LanguageIndex]; } }



        private static readonly string[] gMassStringLineGetLine = new string[]
        {
            "文字列用ﾒﾓﾘ読込みでの異常",                        // 0 - "Japanese"
            "Abnormality in reading memory for character strings"        // 1 - "English"
        };
        public static string MassStringLineGetLine { get { return gMassStringLineGetLine[LanguageIndex]; } }



        private static readonly string[] gMassStringBuilder = new string[]
        {
            "文字列ﾊﾞｯﾌｧ生成での異常",                        // 0 - "Japanese"
            "Abnormality in character string buffer generation"        // 1 - "English"
        };
        /// <summary>
        /// The builder messages split into three steps (creation, adding data and taking all text),
        /// so a caller can pick the one matching the step that failed.
        /// </summary>
        public static string MassStringBuilder { get { return gMassStringBuilder[LanguageIndex]; } }




        private static readonly string[] gMassStringBuilderAdd = new string[]
        {
            "文字列ﾊﾞｯﾌｧﾃﾞｰﾀ追加での異常",                        // 0 - "Japanese"
            "Abnormality when adding character string buffer data"        // 1 - "English"
        };
        public static string MassStringBuilderAdd { get { return gMassStringBuilderAdd[LanguageIndex]; } }



        private static readonly string[] gMassStringBuilderToString = new string[]
        {
            "文字列ﾊﾞｯﾌｧ全ﾃｷｽﾄ取得での異常",                        // 0 - "Japanese"
            "Abnormality in acquiring all texts of the character string buffer"        // 1 - "English"
        };
        public static string MassStringBuilderToString { get { return gMassStringBuilderToString[LanguageIndex]; } }



        private static readonly string[] gSharedCmdMemory = new string[]
        {
            "共有ﾒﾓﾘ生成での異常",                        // 0 - "Japanese"
            "Abnormality in shared memory generation"        // 1 - "English"
        };
        /// <summary>
        /// The five shared command memory messages cover creation, a timer-driven read, a command
        /// read, an emptiness check and a command write; the timer read and the plain read keep
        /// separate texts.
        /// </summary>
        public static string SharedCmdMemory { get { return gSharedCmdMemory[LanguageIndex]; } }



        private static readonly string[] gSharedCmdMemoryOnReadTimer = new string[]
        {
            "共有ﾒﾓﾘﾀｲﾏｰ読込みでの異常",                        // 0 - "Japanese"
            "Abnormality when reading shared memory timer"        // 1 - "English"
        };
        public static string SharedCmdMemoryOnReadTimer { get { return gSharedCmdMemoryOnReadTimer[LanguageIndex]; } }



        private static readonly string[] gSharedCmdMemoryRead = new string[]
        {
            "共有ﾒﾓﾘｺﾏﾝﾄﾞ読込みでの異常",                        // 0 - "Japanese"
            "Abnormality in reading shared memory command"        // 1 - "English"
        };
        public static string SharedCmdMemoryRead { get { return gSharedCmdMemoryRead[LanguageIndex]; } }



        private static readonly string[] gSharedCmdMemoryIsCmdEmpty = new string[]
        {
            "共有ﾒﾓﾘｴﾝﾌﾟﾃｨﾁｪｯｸでの異常",                        // 0 - "Japanese"
            "Abnormality in shared memory check"        // 1 - "English"
        };
        public static string SharedCmdMemoryIsCmdEmpty { get { return gSharedCmdMemoryIsCmdEmpty[LanguageIndex]; } }



        private static readonly string[] gSharedCmdMemoryWrite = new string[]
        {
            "共有ﾒﾓﾘｺﾏﾝﾄﾞ書込みでの異常",                        // 0 - "Japanese"
            "Abnormality when writing a shared memory command"        // 1 - "English"
        };
        public static string SharedCmdMemoryWrite { get { return gSharedCmdMemoryWrite[LanguageIndex]; } }




        private static readonly string[] gMassBufferFile = new string[]
        {
            "ﾒﾓﾘﾌｧｲﾙ生成での異常",                        // 0 - "Japanese"
            "Abnormality in memory file generation"        // 1 - "English"
        };
        /// <summary>
        /// The memory file messages likewise map one text to each operation: creation, getting
        /// data, setting data, adding one item and adding an array.
        /// </summary>
        public static string MassBufferFile { get { return gMassBufferFile[LanguageIndex]; } }




        private static readonly string[] gMassBufferFileGet = new string[]
        {
            "ﾒﾓﾘﾌｧｲﾙﾃﾞｰﾀ取得での異常",                        // 0 - "Japanese"
            "Abnormality in acquiring memory file data"        // 1 - "English"
        };
        public static string MassBufferFileGet { get { return gMassBufferFileGet[LanguageIndex]; } }



        private static readonly string[] gMassBufferFileSet = new string[]
        {
            "ﾒﾓﾘﾌｧｲﾙﾃﾞｰﾀｾｯﾄでの異常",                        // 0 - "Japanese"
            "Abnormality in data set to memory file"        // 1 - "English"
        };
        public static string MassBufferFileSet { get { return gMassBufferFileSet[LanguageIndex]; } }




        private static readonly string[] gMassBufferFileAdd = new string[]
        {
            "ﾒﾓﾘﾌｧｲﾙﾃﾞｰﾀ追加での異常",                        // 0 - "Japanese"
            "Abnormality due to addition of memory file data"        // 1 - "English"
        };
        public static string MassBufferFileAdd { get { return gMassBufferFileAdd[LanguageIndex]; } }




        private static readonly string[] gMassBufferFileAddRange = new string[]
        {
            "ﾒﾓﾘﾌｧｲﾙ配列追加での異常",                        // 0 - "Japanese"
            "Abnormality when adding an array to the memory file"        // 1 - "English"
        };
        public static string MassBufferFileAddRange { get { return gMassBufferFileAddRange[LanguageIndex]; } }
    }




    /// <summary>
    /// Warnings and prompts for graph conversion, scaling, filtering and playback. Several texts
    /// state what was done to the data, such as passing it through or outputting zero, so they
    /// describe handling that has already taken place.
    /// </summary>
    public static class GraphWarning
    {
        /// <summary>
        /// Separate from MemoryError.LanguageIndex and VideoWarning.LanguageIndex; setting one
        /// leaves the others unchanged, so a language switch has to set each class that should
        /// follow it.
        /// </summary>
        public static int LanguageIndex = 0;



        /// <summary>
        /// Paired with the next message: both report values at or below zero met in a log
        /// calculation. This text says those values were passed through, while the next says they
        /// were written as zero, so the caller must pick the one matching how it treated them.
        /// </summary>
        private static readonly string[] gConvertLogMinusThrough = new string[]
        {
            "警告：ﾛｸﾞ計算でｾﾞﾛ以下のﾃﾞｰﾀがあります。ﾃﾞｰﾀｽﾙｰしました",                        // 0 - "Japanese"
            "Warning: There is data below zero in the log calculation. That data has been passed through"        // 1 - "English"
        };
        public static string ConvertLogMinusThrough { get { return gConvertLogMinusThrough[LanguageIndex]; } }





        private static readonly string[] gConvertLogMinusMinimum = new string[]
        {
            "警告：ﾛｸﾞ計算でｾﾞﾛ以下のﾃﾞｰﾀがあります。ｾﾞﾛとして出力しました",                        // 0 - "Japanese"
            "Warning: There is data below zero in the log calculation. The data was output as zero"        // 1 - "English"
        };
        public static string ConvertLogMinusMinimum { get { return gConvertLogMinusMinimum[LanguageIndex]; } }
        
        



        /// <summary>
        /// Reports that a conversion ran at lower accuracy because of a low sampling frequency; the
        /// text says the conversion still finished.
        /// </summary>
        private static readonly string[] gConvertLowFreq = new string[]
        {
            "警告：ｻﾝﾌﾟﾘﾝｸﾞ周波数が低く、低変換精度で変換しました",                        // 0 - "Japanese"
            "Warning: Sampling frequency is low and converted with low conversion accuracy"        // 1 - "English"
        };
        public static string ConvertLowFreq { get { return gConvertLowFreq[LanguageIndex]; } }




        /// <summary>
        /// Tells the user the waveform was shorter than the sampling length and a DFT was run
        /// instead.
        /// </summary>
        private static readonly string[] gConvertLowSamplingDft = new string[]
        {
            "警告：波形がｻﾝﾌﾟﾘﾝｸﾞ長より短くDFTで実行",                        // 0 - "Japanese"
            "Warning: Waveform is shorter than sampling length and executed by DFT"        // 1 - "English"
        };
        public static string ConvertLowSamplingDft { get { return gConvertLowSamplingDft[LanguageIndex]; } }




        /// <summary>
        /// The text states that a division result was set to 0, so it describes code that has
        /// already substituted 0 where a division by zero could occur.
        /// </summary>
        private static readonly string[] gConvertDivZero = new string[]
        {
            "警告：ｾﾞﾛ除算の可能性があります。除算結果は0としました",                        // 0 - "Japanese"
            "Warning: There is a possibility of division by zero. The division result is 0"        // 1 - "English"
        };
        public static string ConvertDivZero { get { return gConvertDivZero[LanguageIndex]; } }



        /// <summary>
        /// Same texts as VideoWarning.ScaleLimitOver, but read through this class's own
        /// LanguageIndex.
        /// </summary>
        private static readonly string[] gScaleLimitOver = new string[]
        {
            "警告：ｸﾞﾗﾌ拡大限界",                        // 0 - "Japanese"
            "Warning: Graph expansion limit"        // 1 - "English"
        };
        public static string ScaleLimitOver { get { return gScaleLimitOver[LanguageIndex]; } }



        /// <summary>
        /// Warns that the data's sampling frequency is too low relative to the cutoff frequency for
        /// the filter to have its effect.
        /// </summary>
        private static readonly string[] gFilterLowFreq = new string[]
        {
            "警告：ｶｯﾄｵﾌ周波数に対し、ﾃﾞｰﾀのｻﾝﾌﾟﾘﾝｸﾞ周波数が低くﾌｨﾙﾀ効果が期待できません",                        // 0 - "Japanese"
            "Warning: The sampling frequency of the data is too low for the cutoff frequency, and the filter effect cannot be expected."        // 1 - "English"
        };
        public static string FilterLowFreq { get { return gFilterLowFreq[LanguageIndex]; } }



        /// <summary>
        /// Same texts as VideoWarning.OutOfTimeRate; the two are independent copies, so editing one
        /// leaves the other unchanged.
        /// </summary>
        private static readonly string[] gOutOfTimeRate = new string[]
        {
            "警告：再生速度ﾚｰﾄがｻﾎﾟｰﾄ範囲外です",                        // 0 - "Japanese"
            "WARNING: Playback speed rate is out of support range"        // 1 - "English"
        };
        public static string OutOfTimeRate { get { return gOutOfTimeRate[LanguageIndex]; } }


        /// <summary>
        /// Unlike the warnings above, this and the next two texts carry no warning prefix; they are
        /// prompts or notices about graph selection and convertibility.
        /// </summary>
        private static readonly string[] gSelectGraphAndClick = new string[]
        {
            "ｸﾞﾗﾌを選択してからｸﾘｯｸしてください",                        // 0 - "Japanese"
            "Select a graph and then click"        // 1 - "English"
        };
        public static string SelectGraphAndClick { get { return gSelectGraphAndClick[LanguageIndex]; } }



        private static readonly string[] gSelectGraph = new string[]
        {
            "ｸﾞﾗﾌを選択してください",                        // 0 - "Japanese"
            "Select a graph"        // 1 - "English"
        };
        public static string SelectGraph { get { return gSelectGraph[LanguageIndex]; } }



        private static readonly string[] gConvertEnable = new string[]
        {
            "変換できないｸﾞﾗﾌが含まれています",                        // 0 - "Japanese"
            "Contains graphs that cannot be converted"        // 1 - "English"
        };
        public static string ConvertEnable { get { return gConvertEnable[LanguageIndex]; } }
    }



    /// <summary>
    /// Warnings and a prompt for the video side. Two of its three texts repeat GraphWarning entries
    /// word for word, while the last asks for a video rather than a graph.
    /// </summary>
    public static class VideoWarning
    {
        /// <summary>
        /// Independent language switch for this class; it must be set alongside
        /// GraphWarning.LanguageIndex if both should show the same language.
        /// </summary>
        public static int LanguageIndex = 0;


        private static readonly string[] gScaleLimitOver = new string[]
        {
            "警告：ｸﾞﾗﾌ拡大限界",                        // 0 - "Japanese"
            "Warning: Graph expansion limit"        // 1 - "English"
        };
        public static string ScaleLimitOver { get { return gScaleLimitOver[LanguageIndex]; } }



        private static readonly string[] gOutOfTimeRate = new string[]
        {
            "警告：再生速度ﾚｰﾄがｻﾎﾟｰﾄ範囲外です",                        // 0 - "Japanese"
            "WARNING: Playback speed rate is out of support range"        // 1 - "English"
        };
        public static string OutOfTimeRate { get { return gOutOfTimeRate[LanguageIndex]; } }


        /// <summary>
        /// Video counterpart of GraphWarning.SelectGraphAndClick.
        /// </summary>
        private static readonly string[] gSelectVideoAndClick = new string[]
        {
            "ﾋﾞﾃﾞｵを選択してからｸﾘｯｸしてください",                        // 0 - "Japanese"
            "Select a video and then click"        // 1 - "English"
        };
        public static string SelectVideoAndClick { get { return gSelectVideoAndClick[LanguageIndex]; } }
    }
}
