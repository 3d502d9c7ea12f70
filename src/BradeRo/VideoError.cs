/*
 * Supplies fixed error text for video and image handling: type checks, bitmap and video file
 * reads, application syncing, restart, the Info file, video reader and writer steps, pixel buffer
 * access, image filters, QR code recognition and conversions between Mat, bitmap and byte data.
 * Every message is a private two-entry array, Japanese at index 0 and English at index 1. Each is
 * exposed through a read-only property that indexes it with this class's LanguageIndex on each
 * read. The class holds no other state, and LanguageIndex must hold 0 or 1 before any property is
 * read.
 */
using System;

namespace BradeRo
{
    /// <summary>
    /// Property names match operations rather than categories, so a caller reports the step that
    /// failed by choosing the property of the same name.
    /// </summary>
    public static class VideoError
    {
        /// <summary>
        /// Not linked to MemoryError.LanguageIndex or the warning classes. A value outside 0 and 1,
        /// for example 2, makes every getter here throw IndexOutOfRangeException, since the value
        /// is used as an array index unchecked.
        /// </summary>
        public static int LanguageIndex = 0;


        /// <summary>
        /// Arrays are static readonly and private, so only code inside this class could change
        /// their entries. Each has exactly two entries in the same language order.
        /// </summary>
        private static readonly string[] gNotCompatibleType = new string[]
        {
            "指定ﾀｲﾌﾟの異常",                       // 0 - "Japanese"
            "Abnormality of specified type"       // 1 - "English"
        };
        /// <summary>
        /// The getter runs the lookup anew each time: with LanguageIndex set to 0 it returns the
        /// Japanese text, and a later change to 1 affects the next read.
        /// </summary>
        public static string NotCompatibleType { get { return gNotCompatibleType[LanguageIndex]; } }



        /// <summary>
        /// Same texts as MemoryError.NullData, but kept as a separate array and indexed by this
        /// class's own LanguageIndex, so the two can show different languages at once.
        /// </summary>
        private static readonly string[] gNullData = new string[]
        {
            "NULL等のﾃﾞｰﾀ異常",                          // 0 - "Japanese"
            "Data error such as NULL"         // 1 - "English"
        };
        public static string NullData { get { return gNullData[LanguageIndex]; } }



        private static readonly string[] gReadBitmapFile = new string[]
        {
            "ﾋﾞｯﾄﾏｯﾌﾟﾌｧｲﾙ読込みでの異常",                       // 0 - "Japanese"
            "Abnormality when reading Bitmap files"       // 1 - "English"
        };
        public static string ReadBitmapFile { get { return gReadBitmapFile[LanguageIndex]; } }


        private static readonly string[] gReadVideoFile = new string[]
        {
            "ﾋﾞﾃﾞｵﾌｧｲﾙ読込みでの異常",                       // 0 - "Japanese"
            "Abnormality when reading Video files"       // 1 - "English"
        };
        public static string ReadVideoFile { get { return gReadVideoFile[LanguageIndex]; } }



        /// <summary>
        /// Reported when the application cannot synchronize with another application.
        /// </summary>
        private static readonly string[] gSyncroApp = new string[]
        {
            "ｱﾌﾟﾘ同期ができません",                       // 0 - "Japanese"
            "Abnormality in inter-application communication"       // 1 - "English"
        };
        public static string SyncroApp { get { return gSyncroApp[LanguageIndex]; } }




        /// <summary>
        /// Asks the user to restart manually, stating that the automatic restart failed.
        /// </summary>
        private static readonly string[] gRestartProgram = new string[]
        {
            "自動再起動に失敗しました。手動で再起動して下さい",                        // 0 - "Japanese"
            "Failed to restart automatically. Reboot manually"    // 1 - "English"
        };
        public static string RestartProgram { get { return gRestartProgram[LanguageIndex]; } }


        /// <summary>
        /// Read and write failures on the Info file have separate texts, so a caller can tell the
        /// user which direction failed.
        /// </summary>
        private static readonly string[] gInfoFileRead = new string[]
        {
            "Infoﾌｧｲﾙを読込みできませんでした",                       // 0 - "Japanese"
            "The Info file could not be read"       // 1 - "English"
        };
        public static string InfoFileRead { get { return gInfoFileRead[LanguageIndex]; } }


        private static readonly string[] gInfoFileWrite = new string[]
        {
            "Infoﾌｧｲﾙを書込みできませんでした",                       // 0 - "Japanese"
            "The Info file could not be Write"       // 1 - "English"
        };
        public static string InfoFileWrite { get { return gInfoFileWrite[LanguageIndex]; } }





        /// <summary>
        /// The next group follows the order of video operations: opening a reader or writer,
        /// seeking, reading, taking sample data or a bitmap, and writing.
        /// </summary>
        private static readonly string[] gOpenReader = new string[]
        {
            "ﾋﾞﾃﾞｵﾘｰﾀﾞｵｰﾌﾟﾝでの異常",                       // 0 - "Japanese"
            "Anomaly with video reader open"       // 1 - "English"
        };
        public static string OpenReader { get { return gOpenReader[LanguageIndex]; } }


        private static readonly string[] gOpenWriter = new string[]
        {
            "ﾋﾞﾃﾞｵﾗｲﾀｰｵｰﾌﾟﾝでの異常",                       // 0 - "Japanese"
            "Anomaly with video writer open"       // 1 - "English"
        };
        public static string OpenWriter { get { return gOpenWriter[LanguageIndex]; } }


        /// <summary>
        /// Its Japanese text equals that of SeekIndex below, while the English wording differs
        /// slightly; the two remain separate properties.
        /// </summary>
        private static readonly string[] gSeek = new string[]
        {
            "ﾋﾞﾃﾞｵｼｰｸでの異常",                       // 0 - "Japanese"
            "Anomaly with video seek"       // 1 - "English"
        };
        public static string Seek { get { return gSeek[LanguageIndex]; } }


        private static readonly string[] gRead = new string[]
        {
            "ﾋﾞﾃﾞｵ読込みでの異常",                       // 0 - "Japanese"
            "Anomaly with video reading"       // 1 - "English"
        };
        public static string Read { get { return gRead[LanguageIndex]; } }


        private static readonly string[] gGetSample = new string[]
        {
            "ﾋﾞﾃﾞｵﾃﾞｰﾀ取得での異常",                       // 0 - "Japanese"
            "Anomaly with video data acquisition"       // 1 - "English"
        };
        public static string GetSample { get { return gGetSample[LanguageIndex]; } }


        private static readonly string[] gGetBitmap = new string[]
        {
            "ﾋﾞﾃﾞｵﾋﾞｯﾄﾏｯﾌﾟ取得での異常",                       // 0 - "Japanese"
            "Anomaly with video bitmap acquisition"       // 1 - "English"
        };
        public static string GetBitmap { get { return gGetBitmap[LanguageIndex]; } }



        private static readonly string[] gWrite = new string[]
        {
            "ﾋﾞﾃﾞｵ書込みでの異常",                       // 0 - "Japanese"
            "Anomaly with video writing"       // 1 - "English"
        };
        public static string Write { get { return gWrite[LanguageIndex]; } }



        private static readonly string[] gGetImageData = new string[]
        {
            "画像ﾃﾞｰﾀ取得での異常",                        // 0 - "Japanese"
            "Abnormality in Image data acquisition"        // 1 - "English"
        };
        public static string GetImageData { get { return gGetImageData[LanguageIndex]; } }



        private static readonly string[] gSetDataRef = new string[]
        {
            "ﾃﾞｰﾀのﾋﾞﾃﾞｵ化で異常",                        // 0 - "Japanese"
            "Anomalies in data videoization"        // 1 - "English"
        };
        public static string SetDataRef { get { return gSetDataRef[LanguageIndex]; } }



        /// <summary>
        /// Array range failures share a single text that names no operation.
        /// </summary>
        private static readonly string[] gRangeOver = new string[]
        {
            "配列範囲超えでの異常",                        // 0 - "Japanese"
            "Abnormality beyond the array range"        // 1 - "English"
        };
        public static string RangeOver { get { return gRangeOver[LanguageIndex]; } }



        /// <summary>
        /// Inside this class the simple name Convert resolves to this property, not to
        /// System.Convert brought in by the using directive. Any code added here that needs the
        /// framework class must therefore write System.Convert.
        /// </summary>
        private static readonly string[] gConvert = new string[]
        {
            "変換での異常",                        // 0 - "Japanese"
            "Anomaly in convert"        // 1 - "English"
        };
        public static string Convert { get { return gConvert[LanguageIndex]; } }



        /// <summary>
        /// A shorter conversion text alongside Convert; both exist, and the property name alone
        /// decides which one a caller gets.
        /// </summary>
        private static readonly string[] gConversionErr = new string[]
        {
            "変換異常",                        // 0 - "Japanese"
            "ConversionErr"        // 1 - "English"
        };
        public static string ConversionErr { get { return gConversionErr[LanguageIndex]; } }



        /// <summary>
        /// This and the following members cover bitmap steps: getting a bitmap, turning it into Mat
        /// data, getting and setting its byte array, and a pixel format check.
        /// </summary>
        private static readonly string[] gGetBitmap32 = new string[]
        {
            "ﾋﾞｯﾄﾏｯﾌﾟ取得での異常",                       // 0 - "Japanese"
            "Anomaly in bitmap acquisition"       // 1 - "English"
        };
        public static string GetBitmap32 { get { return gGetBitmap32[LanguageIndex]; } }



        private static readonly string[] gBtimap32ToMatData = new string[]
        {
            "ﾏｯﾄﾃﾞｰﾀ取得での異常",                        // 0 - "Japanese"
            "Anomaly in mat acquisition"        // 1 - "English"
        };
        public static string Btimap32ToMatData { get { return gBtimap32ToMatData[LanguageIndex]; } }



        private static readonly string[] gGetByteData32 = new string[]
        {
            "ﾋﾞｯﾄﾏｯﾌﾟ配列取得での異常",                       // 0 - "Japanese"
            "Anomaly in bitmap array acquisition"       // 1 - "English"
        };
        public static string GetByteData32 { get { return gGetByteData32[LanguageIndex]; } }



        private static readonly string[] gSetByteData32 = new string[]
        {
            "ﾋﾞｯﾄﾏｯﾌﾟ配列ｾｯﾄでの異常",                        // 0 - "Japanese"
            "Anomaly in bitmap array set"        // 1 - "English"
        };
        public static string SetByteData32 { get { return gSetByteData32[LanguageIndex]; } }



        /// <summary>
        /// Inside this class PixelFormat names this string property, so any pixel format type used
        /// here would have to be written with its namespace.
        /// </summary>
        private static readonly string[] gPixelFormat = new string[]
        {
            "ﾋﾞｯﾄﾏｯﾌﾟﾌｫｰﾏｯﾄでの異常",                        // 0 - "Japanese"
            "Anomaly in bitmap format"        // 1 - "English"
        };
        public static string PixelFormat { get { return gPixelFormat[LanguageIndex]; } }



        /// <summary>
        /// Lock and unlock failures have distinct texts, letting a caller report which half of a
        /// lock-unlock pair went wrong.
        /// </summary>
        private static readonly string[] gConvert_Lock32 = new string[]
        {
            "ﾋﾞｯﾄﾏｯﾌﾟﾛｯｸでの異常",                       // 0 - "Japanese"
            "Anomaly in bitmap lock"       // 1 - "English"
        };
        public static string Convert_Lock32 { get { return gConvert_Lock32[LanguageIndex]; } }



        private static readonly string[] gConvert_UnLock32 = new string[]
        {
            "ﾋﾞｯﾄﾏｯﾌﾟｱﾝﾛｯｸでの異常",                        // 0 - "Japanese"
            "Anomaly in bitmap Unlock"        // 1 - "English"
        };
        public static string Convert_UnLock32 { get { return gConvert_UnLock32[LanguageIndex]; } }





        /// <summary>
        /// Reported when reading the FOURCC code of a video fails.
        /// </summary>
        private static readonly string[] gGetFourCC = new string[]
        {
            "FOURCC取得での異常",                        // 0 - "Japanese"
            "Anomaly in FOURCC acquisition"        // 1 - "English"
        };
        public static string GetFourCC { get { return gGetFourCC[LanguageIndex]; } }



        private static readonly string[] gSeekIndex = new string[]
        {
            "ﾋﾞﾃﾞｵｼｰｸでの異常",                        // 0 - "Japanese"
            "Anomaly in video seek"        // 1 - "English"
        };
        public static string SeekIndex { get { return gSeekIndex[LanguageIndex]; } }



        /// <summary>
        /// Covers writing the video file, kept separate from Write, which covers writing video.
        /// </summary>
        private static readonly string[] gFileWrite = new string[]
        {
            "ﾋﾞﾃﾞｵﾌｧｲﾙ書込みでの異常",                        // 0 - "Japanese"
            "Abnormality in video file writing"        // 1 - "English"
        };
        public static string FileWrite { get { return gFileWrite[LanguageIndex]; } }



        /// <summary>
        /// Message for a failure when setting the video conversion type.
        /// </summary>
        private static readonly string[] gSetConvertType = new string[]
        {
            "ﾋﾞﾃﾞｵ変換ｾｯﾄの異常",                        // 0 - "Japanese"
            "Video conversion set error"        // 1 - "English"
        };
        public static string SetConvertType { get { return gSetConvertType[LanguageIndex]; } }



        /// <summary>
        /// Flip messages name the axis: ReverseH for the horizontal axis and ReverseV for the
        /// vertical axis.
        /// </summary>
        private static readonly string[] gReverseH = new string[]
        {
            "水平軸基準の反転異常",                        // 0 - "Japanese"
            "Horizontal axis reference inversion abnormality"        // 1 - "English"
        };
        public static string ReverseH { get { return gReverseH[LanguageIndex]; } }



        private static readonly string[] gReverseV = new string[]
        {
            "垂直軸基準の反転異常",                        // 0 - "Japanese"
            "Vertical axis reference inversion abnormality"        // 1 - "English"
        };
        public static string ReverseV { get { return gReverseV[LanguageIndex]; } }



        /// <summary>
        /// This and the following members cover image filters: color inversion, dilation, erosion,
        /// grayscale, binarization, labeling and color range extraction.
        /// </summary>
        private static readonly string[] gInvert = new string[]
        {
            "色反転での異常",                        // 0 - "Japanese"
            "Abnormality in color inversion"        // 1 - "English"
        };
        public static string Invert { get { return gInvert[LanguageIndex]; } }



        private static readonly string[] gDilation = new string[]
        {
            "膨張での異常",                        // 0 - "Japanese"
            "Abnormality in dilation"        // 1 - "English"
        };
        public static string Dilation { get { return gDilation[LanguageIndex]; } }



        private static readonly string[] gErosion = new string[]
        {
            "収縮での異常",                        // 0 - "Japanese"
            "Abnormality in erosion"        // 1 - "English"
        };
        public static string Erosion { get { return gErosion[LanguageIndex]; } }



        private static readonly string[] gRgbToGray = new string[]
        {
            "ｸﾞﾚｰｽｹｰﾙでの異常",                        // 0 - "Japanese"
            "Abnormality in grayscale"        // 1 - "English"
        };
        public static string RgbToGray { get { return gRgbToGray[LanguageIndex]; } }



        private static readonly string[] gGrayToBinary = new string[]
        {
            "2値化での異常",                        // 0 - "Japanese"
            "Abnormality in binarization"        // 1 - "English"
        };
        public static string GrayToBinary { get { return gGrayToBinary[LanguageIndex]; } }



        /// <summary>
        /// Holds the same texts as GrayToBinary, so both binarization paths show identical wording;
        /// editing one array leaves the other as it is.
        /// </summary>
        private static readonly string[] gGrayToBinaryByThreshold = new string[]
        {
            "2値化での異常",                        // 0 - "Japanese"
            "Abnormality in binarization"        // 1 - "English"
        };
        public static string GrayToBinaryByThreshold { get { return gGrayToBinaryByThreshold[LanguageIndex]; } }



        private static readonly string[] gBinaryLabeling = new string[]
        {
            "ﾗﾍﾞﾘﾝｸﾞでの異常",                        // 0 - "Japanese"
            "Abnormality in labeling"        // 1 - "English"
        };
        public static string BinaryLabeling { get { return gBinaryLabeling[LanguageIndex]; } }



        private static readonly string[] gInRange = new string[]
        {
            "色抽出での異常",                        // 0 - "Japanese"
            "Abnormality in color extraction"        // 1 - "English"
        };
        public static string InRange { get { return gInRange[LanguageIndex]; } }




        /// <summary>
        /// Message for failed QR code recognition.
        /// </summary>
        private static readonly string[] gGetQrCode = new string[]
        {
            "QRｺｰﾄﾞ認識での異常",                        // 0 - "Japanese"
            "Abnormality in QR code recognition"        // 1 - "English"
        };
        public static string GetQrCode { get { return gGetQrCode[LanguageIndex]; } }





        /// <summary>
        /// Conversion from Mat back to a bitmap; pairs with Btimap32ToMatData for the opposite
        /// direction.
        /// </summary>
        private static readonly string[] gMatDataToBitmap32 = new string[]
        {
            "Matからﾋﾞｯﾄﾏｯﾌﾟ変換での異常",                        // 0 - "Japanese"
            "Abnormality in bitmap conversion from Mat"        // 1 - "English"
        };
        public static string MatDataToBitmap32 { get { return gMatDataToBitmap32[LanguageIndex]; } }



        /// <summary>
        /// Covers turning a byte array into a string; like every other member, it reads this
        /// class's LanguageIndex on each access.
        /// </summary>
        private static readonly string[] gByteToString = new string[]
        {
            "ﾊﾞｲﾄから文字列変換での異常",                        // 0 - "Japanese"
            "Abnormality in string conversion from byte array"        // 1 - "English"
        };
        public static string ByteToString { get { return gByteToString[LanguageIndex]; } }
    }
}
