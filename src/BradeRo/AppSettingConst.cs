/*
 * Holds the shared vocabulary of the BradeRo code: fixed application settings, Win32 and Rich Edit
 * message numbers, string keys for user actions, and many enums for graph conversion, media
 * codecs, serial messages and shape editing. Nearly every member is a compile-time constant or an
 * enum member with a fixed number, so other code reads these values rather than computing them.
 * The one piece of mutable shared state is the static language field in AppSettingConst. Four
 * small generic interfaces describe how a plotting canvas, its tools and its data exchange mouse
 * events, scale, extents, bounds and copies. GraphConvertType here must stay numerically in step
 * with the enum of the same name in LanreNia, and VideoMessageType repeats the values of
 * LanreNia.GraphMessageType.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
    /// <summary>
    /// Const members are copied into every caller when it is compiled, so a change here only
    /// reaches another assembly after that assembly is rebuilt. Lanuage is the only member that can
    /// change at run time.
    /// </summary>
    public static class AppSettingConst
    {
        public const bool AppSyncro = false;                        //アプリとの同期
        #region LocalRegistry App Value
        /// <summary>
        /// Not const, so any code can assign it at run time and every reader sees the latest value;
        /// until something writes to it, it holds the enum default.
        /// </summary>
        public static BradeRo.LanguageType Lanuage;    //言語
        public const int HintDigit = 6;                             //カーソル情報表示の小数点以下桁数
        public const bool InstalledFont = false;                    //使用可能フォントの表示
        public const BradeRo.FontFamiType FontType =
            BradeRo.FontFamiType.enStandardJp;         //フォント指定
        public const string TextEncode = "shift_jis";               //文字コード
        public const bool Aspect = false;                           //アスペクト比
        #endregion
        #region LocalRegistry App Value
        /// <summary>
        /// Holds MF_Codec.enYUY2, whose explicit value is 23; because MF_Codec numbers are written
        /// out, reordering that enum's lines does not change this constant's integer.
        /// </summary>
        public const BradeRo.MF_Codec
            MF_ReaderCodec = MF_Codec.enYUY2;                       //MediaFoundationのCodec
        /// <summary>
        /// Each shared buffer is described by a ViewSize and Name pair. Both buffer pairs set the
        /// size to 0, while the two command pairs further down use 10.
        /// </summary>
        public const int MassBufDblViewSize = 0;                    //ViewSize
        public const string MassBufDblName = "MassBuffer";          //Name
        public const int MassBufStrViewSize = 0;                    //ViewSize
        public const string MassBufStrName = "MassStrBuffer";       //Name
        public const double SyncroTimeRate = 1.0;                   //同期再生の再生レート
        public const double SyncroVolume = 0.5;                     //同期再生のボリューム
        /// <summary>
        /// The device and video command pairs have the same size, 10, but different names, so the
        /// two names never coincide.
        /// </summary>
        public const int DeviceCmdSize = 10;                        //ViewSize
        public const string DeviceCmdName = "DeviceCmdmemory";      //Name
        public const int VideoCmdSize = 10;                         //ViewSize
        public const string VideoCmdName = "VideoCmdmemory";        //Name
        #endregion
    }

    public enum LogProcess
    {
        enDataThrough =     0,      //データのみを処理
        enMinimum =         1,      //最小限のログ処理を追加
        enError =           2,      //例外処理
    }
    /// <summary>
    /// Only the first two members have explicit values; the rest count on from 1, so
    /// enGraphNormalChangingPoint is 2, enGraphLogX 3, enGraphLogY 4 and enGraphLogXY 5. Inserting
    /// a member after enGraphNormal shifts all four.
    /// </summary>
    public enum GraphType
    {
        enGraphNon =    0,
        enGraphNormal = 1,
        enGraphNormalChangingPoint,
        enGraphLogX,                // は対数軸
        enGraphLogY,                // は対数軸
        enGraphLogXY                // は対数軸
    }

    public enum WriteType
    {
        enCsv =    0, 	//csv形式
        enTsv =    1,   //tsv形式
        enBmp =    2,   //bmp形式
    }

    public enum AxisIntervalY
    {
        enIndividual =  0,//X軸とは独立して値を決定する
        enYfollowsX = 1,  //X軸に従って値を決定する
    }
    /// <summary>
    /// Value 0 means no layout is chosen, and 1 to 3 name column layouts.
    /// LanreNia.GraphConvertInfoConst.FileFormat selects enGraphXYYY, value 1.
    /// </summary>
    public enum FileType
    {
        enFileNon = 0, 	//ファイル指定なし
        enGraphXYYY =  1,  //ファイル規定：XY..Y
        enGraphXYXY =  2,  //ファイル規定：XY..XY
        enGraphWYYY =   3    //ファイル規定：Tab XY..Y 
    }

    public static class CameraInfoConst
    {
        public const double CamWriteFps = 15.0;   // Display.Fpsと同値
    }

    /// <summary>
    /// Each value must equal the platform's number exactly, because Windows identifies a message by
    /// its number alone.
    /// </summary>
    public static class WinProcConst
    {
        public const int WM_USER = 0x0400;

        //WndProc Controler
        public const int WM_PAINT = 0x000f;
        public const int WM_SIZE = 0x0005;
        public const int WM_LBUTTONDOWN = 0x0201;
        /// <summary>
        /// The two IME messages come as a pair around text entered through an input method, start
        /// composition before end composition.
        /// </summary>
        public const int WM_IME_STARTCOMPOSITION = 0x010D;
        public const int WM_IME_ENDCOMPOSITION = 0x010E;
        //行間設定
        public const int EM_SETPARAFORMAT = 1095;
        /// <summary>
        /// EM_SETPARAFORMAT above is WM_USER + 71 = 1024 + 71 = 1095, and EM_GETPARAFORMAT is
        /// WM_USER + 61 = 1085.
        /// </summary>
        public const int EM_GETPARAFORMAT = 1085;
        /// <summary>
        /// PFM_LINESPACING is a mask bit, not a message: set in the mask of the paragraph-format
        /// structure sent with the two messages above, it marks the line-spacing fields as the ones
        /// to apply or read.
        /// </summary>
        public const uint PFM_LINESPACING = 0x100;      //LINESPACING行間
        //下寄せスクロール
        public const int EM_SETRECT = 0xb3;
        /// <summary>
        /// EM_SETSCROLLPOS is WM_USER + 222 = 1024 + 222 = 1246, whereas EM_SETRECT, 0xB3, is a
        /// plain edit-control message below WM_USER.
        /// </summary>
        public const int EM_SETSCROLLPOS = 1246;
    }

    /// <summary>
    /// Every handler takes MouseEventArgs except OnToolKeyDownEx, which takes KeyEventArgs;
    /// OnToolMoveByKey still receives mouse arguments, so a key-driven move arrives in mouse form.
    /// </summary>
    public interface IToolOwner<T>          //View(PlotCanvas)はImageToolBoxのイベントを受ける
    {
        void OnToolDown(object sender, MouseEventArgs e);
        void OnToolMove(object sender, MouseEventArgs e);
        void OnToolUp(object sender, MouseEventArgs e);
        void OnToolWheel(object sender, MouseEventArgs e);
        void OnToolMoveByKey(object sender, MouseEventArgs e);
        void OnToolKeyDownEx(object sender, KeyEventArgs e);
    }
    /// <summary>
    /// Both extent methods return four values through out parameters in the order max X, min X, max
    /// Y, min Y, plus a bool result. Callers must match that order, since swapping a max and a min
    /// still compiles.
    /// </summary>
    public interface IDataOwner<T>          //Toolは座標系スケールや最大最小値が必要
    {
        AreaScale GetCanvasScaleRef();
        bool GetCanvasPlotMaxMin(out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY);
        bool GetPlotMaxMin(out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY);
    }

    /// <summary>
    /// Bounds and SetBounds carry the same four numbers in two forms, a Rectangle or separate X, Y,
    /// Width and Height; the frame settings are read and written as a List&lt;bool&gt;.
    /// </summary>
    public interface IBounds<T>             //PlotCanvasの外形サイズ（縁取り線・フレームも含める）
    {
        Rectangle Bounds { get; set; }      //Top, Left, Width, Height
        int Top { get; set; }               //窓位置
        void SetBounds(int X, int Y, int Width, int Height);
        void SetFrame(List<bool> para);
        List<bool> GetFrame();
    }

    /// <summary>
    /// Clone returns the typed T, unlike ICloneable.Clone, which returns object, so callers need no
    /// cast.
    /// </summary>
    public interface IClone<T>
    {
        T Clone();
    }

    /// <summary>
    /// String keys for user actions and events. Most values spell their own field name, but
    /// CameraPlayRecOn and CameraPlayRecOff hold "CameraPlayRecordOn" and "CameraPlayRecordOff", so
    /// text that is compared or stored must use the values, not the field names.
    /// </summary>
    public static class ProcessName
    {
        //ファイル入出力
        public const string FileRead = "FileRead";
        public const string FileCamera = "FileCamera";
        public const string FileWrite = "FileWrite";
        //描画処理
        public const string DispMarker = "DispMarker";
        public const string DispCurBarV = "DispCurBarV";
        public const string DispCurBarH = "DispCurBarH";
        public const string DispHint = "DispHint";
        public const string DispGrid = "DispGrid";
        public const string DispReDraw = "DispReDraw";
        //スクロールバー制御
        public const string ScrollV = "ScrollV";
        public const string ScrollH = "ScrollH";
        //カーソルバー制御
        public const string MesBarV = "MesBarV";
        public const string MesBarH = "MesBarH";
        public const string MesNearest = "MesNearest";
        //コピー
        public const string CopyData = "CopyData";
        public const string CopyBmp = "CopyBmp";
        public const string CopyPaste = "CopyPaste";
        //starting syncro playing
        public const string SyncroPlayStart = "SyncroPlayStart";
        public const string SyncroPlayStop = "SyncroPlayStop";
        public const string SyncroPlayPause = "SyncroPlayPause";
        public const string SyncroPlayRePlay = "SyncroPlayRePlay";
        public const string SyncroPlayStep = "SyncroPlayStep";

        //starting camera playing
        public const string CameraSelect = "CameraSelect";
        public const string CameraPlayStart = "CameraPlayStart";
        public const string CameraPlayStop = "CameraPlayStop";
        public const string CameraPlayPause = "CameraPlayPause";
        public const string CameraPlayRePlay = "CameraPlayRePlay";
        public const string CameraPlayRecOn = "CameraPlayRecordOn";
        public const string CameraPlayRecOff = "CameraPlayRecordOff";
        public const string CameraUsbChanged = "CameraUsbChanged";

        //with another software
        public const string SyncroApp = "SyncroApp";
        //Selected Area Mode
        public const string SelectAll = "SelectAll";
        public const string SelectMinimize = "SelectMinimize";
        public const string SelectRemove = "SelectRemove";
        public const string SelectComb = "SelectComb";
        public const string SelectUnComb = "SelectUnComb";
        public const string SelectAutoCol = "SelectAutoCol";
        public const string SelectSyncOn = "SelectSyncOn";
        public const string SelectSyncOff = "SelectSyncOff";
        //Edit Mode
        public const string EditRemove = "EditRemove";
        public const string EditFill = "EditFill";
        public const string EditWrite = "EditWrite";
        public const string EditCopy = "EditCopy";
        public const string EditOrigin = "EditOrigin";
        //Figure Mode
        public const string ShapeLineFit = "ShapeLineFit";
        public const string ShapeExpFit = "ShapeExpFit";
        public const string ShapeRectMemo = "ShapeRectMemo";
        public const string ShapeLine = "ShapeLine";
        public const string ShapeCircle = "ShapeCircle";
        public const string ShapeAreaSelect = "ShapeAreaSelect";
        public const string ShapeAreaRemove = "ShapeAreaRemove";
        //言語
        public const string LangJpn = "LangJpn";
        public const string LangEng = "LangEng ";

        //Copy Paste
        public const string CopyCntlC = "CopyCntlC";
        public const string PasteCntlV = "PasteCntlV";
        //フォーム
        public const string FormClose = "FormClose";
        public const string TitleClose = "TitleClose";
        public const string TitleMinimize = "TitleMinimize";
        public const string TitleMaximize = "TitleMaximize";
        public const string TitlePanelChanged = "TitlePanelChanged";
        //FFTのフィルター
        public const string FilterCurve = "FilterCurve";
        public const string ExportFilter = "ExportFilter";
        public const string ImportFilter = "ImportFilter";
        public const string DropFile = "DropFile";
        public const string DropSeries = "DropSeries";
        //Zoom
        public const string Zoom = "Zoom";
        public const string HintMarker_CopyXY = "HintMarker_CopyXY";
        public const string HintMarker_OrigX = "HintMarker_OrigX";
        public const string HintMarker_OrigY = "HintMarker_OrigY";
        public const string HintMarker_OrigXY = "HintMarker_OrigXY";
        public const string Series_Remove = "Series_Remove";
        public const string Series = "Series";
        public const string BackColor = "BackColor";
        public const string PlayEnabled = "PlayEnabled";
        public const string Tool_Copy = "Tool_Copy";
        //Axh
        public const string AxisBackChanged = "AxisBackChanged";
        public const string AxisUnitChanged = "AxisUnitChanged";
        public const string AxisAreaChanged = "AxisAreaChanged";
        public const string AxisFontChanged = "AxisFontChanged";
    }

    /// <summary>
    /// Values 1 and 2 are the convex and hollow frames, and 3 and 4 are the same two styles with a
    /// line added.
    /// </summary>
    public enum BorderFrameType
    {
        enNon = 0,
        enConvexFrame = 1,
        enHollowFrame = 2,
        enConvexFrameLine = 3,
        enHollowFrameLine = 4,
    }

    /// <summary>
    /// Three binary kinds take 1 to 3, ahead of enDataNormal at 4; the bitmap, camera and video
    /// sources follow at 6 to 8.
    /// </summary>
    public enum DataType
    {
        enDataNon = 0,
        enDataBinaryPulse = 1,
        enDataBinaryTriangle = 2,
        enDataBinary = 3,
        enDataNormal = 4,
        enDataWavelet = 5,
        enDataBitmap = 6,
        enDataCamera = 7,
        enDataVideo = 8,
    }

    public enum DecibelType
    {
        enNon = 0,
        enPowerSpectram = 1,
        enLinearSpectram = 2,
    }

    /// <summary>
    /// Thirty sub-codes, enSub00 to enSub29, each with a value equal to the two digits in its name.
    /// </summary>
    public enum ExceptSubCode
    {
        enSub00 = 0,
        enSub01 = 1,
        enSub02 = 2,
        enSub03 = 3,
        enSub04 = 4,
        enSub05 = 5,
        enSub06 = 6,
        enSub07 = 7,
        enSub08 = 8,
        enSub09 = 9,
        enSub10 = 10,
        enSub11 = 11,
        enSub12 = 12,
        enSub13 = 13,
        enSub14 = 14,
        enSub15 = 15,
        enSub16 = 16,
        enSub17 = 17,
        enSub18 = 18,
        enSub19 = 19,
        enSub20 = 20,
        enSub21 = 21,
        enSub22 = 22,
        enSub23 = 23,
        enSub24 = 24,
        enSub25 = 25,
        enSub26 = 26,
        enSub27 = 27,
        enSub28 = 28,
        enSub29 = 29,
    }

    /// <summary>
    /// LanreNia.GraphConvertInfoConst.FilterSamplingType uses enGraph, value 0.
    /// </summary>
    public enum FilterSampling
    {
        enGraph = 0,
        enCutOff20 = 1,
        enFix = 2,
    }

    public enum FontFamiType
    {
        enInstalled = 0,
        enStandardJp = 1,
        enStandardEn = 2,
    }

    /// <summary>
    /// The values run 0 to 55 in the same order as LanreNia.GraphConvertType. Integer casts between
    /// the two enums hold only while both lists stay in step.
    /// </summary>
    public enum GraphConvertType
    {
        enNon = 0,
        enBinaryLogic = 1,
        enBinaryAnalog = 2,
        enBinaryNoiseDetect = 3,
        enBinaryNoiseRemove = 4,
        enBinaryDutyHi = 5,
        enBinaryDutyLo = 6,
        enBinaryFreqHi = 7,
        enBinaryFreqLo = 8,
        enBinaryFreqBoth = 9,
        enBinaryTriangle = 10,
        enBinaryInvert = 11,
        enBinaryAccumHi = 12,
        enBinaryAccumLo = 13,
        enBinaryAccumBoth = 14,
        enLogX = 15,
        enLogY = 16,
        enLogXY = 17,
        /// <summary>
        /// The FFT and wavelet groups each come in A, C and Z variants; the sound-level group adds
        /// a fast and slow form of each, giving six members from 21 to 26.
        /// </summary>
        enFft_A = 18,
        enFft_C = 19,
        enFft_Z = 20,
        enSoundLaFast = 21,
        enSoundLaSlow = 22,
        enSoundLcFast = 23,
        enSoundLcSlow = 24,
        enSoundLzFast = 25,
        enSoundLzSlow = 26,
        enWavelet_A = 27,
        enWavelet_C = 28,
        enWavelet_Z = 29,
        /// <summary>
        /// IIR filters occupy 30 to 37 and FIR filters 38 to 41, with enFilterExtra alone at 42.
        /// </summary>
        enFilterIirLowPass = 30,
        enFilterIirHiPass = 31,
        enFilterIirBandPass = 32,
        enFilterIirNotch = 33,
        enFilterIirLowShelf = 34,
        enFilterIirHiShelf = 35,
        enFilterIirPeaking = 36,
        enFilterIirAllPass = 37,
        enFilterFirLowPass = 38,
        enFilterFirHiPass = 39,
        enFilterFirBandPass = 40,
        enFilterFirNotch = 41,
        enFilterExtra = 42,
        /// <summary>
        /// The math group runs from 43 to 52, and enDecimate, enAreaRemove and enAreaFill close the
        /// list at 53 to 55.
        /// </summary>
        enMath_TimeIntegral = 43,
        enMath_TimeDiff = 44,
        enMath_Integral = 45,
        enMath_Diff = 46,
        enMath_Arithmetic = 47,
        enMath_Add = 48,
        enMath_Sub = 49,
        enMath_Mul = 50,
        enMath_Div = 51,
        enMath_XY = 52,
        enDecimate = 53,
        enAreaRemove = 54,
        enAreaFill = 55,
    }

    /// <summary>
    /// enJapanese is 0, so it is the value of any LanguageType that has not been assigned,
    /// including AppSettingConst.Lanuage before anything writes to it.
    /// </summary>
    public enum LanguageType
    {
        enJapanese = 0,
        enEnglish = 1,
    }

    /// <summary>
    /// 106 members with explicit consecutive values 0 to 105. enDefault sits at 26 rather than 0,
    /// so default(MF_Codec) is enMP4S, not enDefault.
    /// </summary>
    public enum MF_Codec
    {
        enMP4S = 0,
        enMP4V = 1,
        enI420 = 2,
        enIYUV = 3,
        enMJPG = 4,
        enDV25 = 5,
        enDV50 = 6,
        enDVC = 7,
        enDVH1 = 8,
        enDVHD = 9,
        enDVSD = 10,
        enDVSL = 11,
        enM4S2 = 12,
        enMP43 = 13,
        enMPG1 = 14,
        enMSS1 = 15,
        enMSS2 = 16,
        enWMV1 = 17,
        enWMV2 = 18,
        enWMV3 = 19,
        enWVC1 = 20,
        enRGB32 = 21,
        enRGB24 = 22,
        enYUY2 = 23,
        enUYVY = 24,
        enYVYU = 25,
        enDefault = 26,
        env410 = 27,
        env216 = 28,
        env210 = 29,
        enP016 = 30,
        enP010 = 31,
        enP216 = 32,
        enH264 = 33,
        enMPEG2 = 34,
        enALAC = 35,
        enFLAC = 36,
        enVP90 = 37,
        enVP80 = 38,
        enH265 = 39,
        enHEVC_ES = 40,
        enHEVC = 41,
        enO420 = 42,
        enP210 = 43,
        enY42T = 44,
        enY41T = 45,
        enY41P = 46,
        enMPEG = 47,
        enMP3 = 48,
        enMSP1 = 49,
        enY416 = 50,
        enY410 = 51,
        enY216 = 52,
        enY210 = 53,
        enYV12 = 54,
        enNV12 = 55,
        enNV11 = 56,
        enYVU9 = 57,
        enAYUV = 58,
        enAI44 = 59,
        enDRM = 60,
        enDTS = 61,
        enAAC = 62,
        enADTS = 63,
        enARGB32 = 64,
        enMPEG2Program = 65,
        enMPEG2Transport = 66,
        enMFVideo_Base_HDCP = 67,
        enMFVideo_H264_HDCP = 68,
        enMFAudio_Base_HDCP = 69,
        enMFAudio_ADTS_HDCP = 70,
        enMFAudio_AAC_HDCP = 71,
        enMFAudio_Dolby_AC3_HDCP = 72,
        enMFAudio_PCM_HDCP = 73,
        enMFAudio_LPCM = 74,
        enMFAudio_Vorbis = 75,
        enMFAudio_Dolby_DDPlus = 76,
        enMFAudio_Dolby_AC3 = 77,
        enMFVideo_H264_ES = 78,
        enWMASPDIF = 79,
        enWMAudio_Lossless = 80,
        enWMAudioV9 = 81,
        enWMAudioV8 = 82,
        enDolby_AC3_SPDIF = 83,
        enFloat = 84,
        enPCM = 85,
        enBase = 86,
        enStream = 87,
        enFileTransfer = 88,
        enBinary = 89,
        enHTML = 90,
        enImage = 91,
        enScript = 92,
        enSAMI = 93,
        enProtected = 94,
        enVideo = 95,
        enAudio = 96,
        enV216_MS = 97,
        enAMR_WB = 98,
        enRGB8 = 99,
        enRGB565 = 100,
        enRGB555 = 101,
        enMFMPEG4Format = 102,
        enAMR_WP = 103,
        enAMR_NB = 104,
        enV410_MS = 105,
    }

    /// <summary>
    /// Only enOk is 0, so a zero-initialised status reads as success.
    /// </summary>
    public enum MF_ReadStatus
    {
        enOk = 0,
        enNoData = 1,
        enError = 2,
    }

    public enum MaxMinLayout
    {
        enNon = 0,
        enMin = 1,
        enMax = 2,
    }

    public enum SerialComFrame
    {
        enValiable = 0,
        enFixedTopCode = 1,
        enNoControl = 2,
    }

    /// <summary>
    /// Values 1 to 8 are ordinary frame, monitor and port-change notices, and every value from 9 to
    /// 24 carries the ERR prefix. A single threshold at 9 separates errors only as long as new
    /// errors are added at the end.
    /// </summary>
    public enum SerialComMessage
    {
        MES_NON = 0,
        MES_RCV_FRAME = 1,
        MES_SND_FRAME = 2,
        MES_RCV_MONITOR = 3,
        MES_SND_MONITOR = 4,
        MES_RCV_MONITOR_NO_CONTROL = 5,
        MES_SND_MONITOR_NO_CONTROL = 6,
        MES_CHG_SERIAL_PORT = 7,
        MES_CHG_SERIAL_PORT_INDEX = 8,
        MES_ERR_RCV_BUFFER_OVER = 9,
        MES_ERR_RCV_NOT_DAT = 10,
        MES_ERR_RCV_NO_SUPPORT = 11,
        MES_ERR_RCV_TABLE = 12,
        MES_ERR_ACK_NO_DATA = 13,
        MES_ERR_ACK_SND_DATA = 14,
        MES_ERR_ACK_STATE = 15,
        MES_ERR_NACK_SND_DATA = 16,
        MES_ERR_RETRY = 17,
        MES_ERR_SND_NULL_DATA = 18,
        MES_ERR_SND_TABLE = 19,
        MES_ERR_SND_NO_SUPPORT = 20,
        MES_ERR_RCV_EVENT = 21,
        MES_ERR_SND_EVENT = 22,
        MES_ERR_OPEN_EVENT = 23,
        MES_ERR_CLOSE_EVENT = 24,
    }

    public enum ShapeAffineType
    {
        enTemporary = 0,
        enUpdate = 1,
        enUpdatePointMove = 2,
        enOrgMove = 3,
    }

    /// <summary>
    /// Start and end points take 0 and 1, the two rectangle corners and rotation take 2 to 4, and
    /// their Org copies take 5 to 7. enMaxCount, 8, equals the number of entries before it, which
    /// holds only while it stays last.
    /// </summary>
    public enum ShapeArcIndex
    {
        enStaPos = 0,
        enEndPos = 1,
        enRect00 = 2,
        enRect01 = 3,
        enRotate = 4,
        enOrgRect00 = 5,
        enOrgRect01 = 6,
        enOrgRotate = 7,
        enMaxCount = 8,
    }

    /// <summary>
    /// Key and mouse input sits at 1 to 6, deformation at 7 to 9 in start, continue and end order,
    /// and the menu messages fill 10 to 19.
    /// </summary>
    public enum ShapeBoxMessage
    {
        MES_NON = 0,
        MES_KEY_DOWN = 1,
        MES_KEY_UP = 2,
        MES_MOUSE_DBLCLICK = 3,
        MES_MOUSE_DOWN = 4,
        MES_MOUSE_MOVE = 5,
        MES_MOUSE_UP = 6,
        MES_DEFORM_START = 7,
        MES_DEFORM_CONT = 8,
        MES_DEFORM_END = 9,
        MES_MENU_SELECT_DIR = 10,
        MES_MENU_DRAW_SHAPE = 11,
        MES_MENU_FIXED_SHAPE = 12,
        MES_MENU_SHAPE_EDIT = 13,
        MES_MENU_PEN = 14,
        MES_MENU_FONT = 15,
        MES_MENU_GRID_TYPE = 16,
        MES_MENU_GRID_INTERVAL = 17,
        MES_MENU_FILE_READ = 18,
        MES_MENU_FILE_WRITE = 19,
        MES_CURSOR_CHANGED = 20,
        MES_SELECTED = 21,
        MES_ONECLICK_UNSELECTED = 22,
    }

    public enum ShapeCursorType
    {
        enArrow = 0,
        enFinger = 1,
        enFingerGrip = 2,
        enHand = 3,
        enHandGrip = 4,
        enCross = 5,
        enSizeAll = 6,
        enSizeRightDown = 7,
        enSizeVertical = 8,
        enSizeRightUp = 9,
        enSizeHorizontal = 10,
    }

    public enum ShapeDirection
    {
        enNon = 0,
        enFree = 1,
        enVerticalFree = 2,
        enHorizontalFree = 3,
    }

    public enum ShapeDrawPref
    {
        enNon = 0,
        enSelect = 1,
        enConnect = 2,
    }

    public enum ShapeDrawStatus
    {
        enNormal = 0,
        enDeform = 1,
        enDeformMove = 2,
        enDeformResize = 3,
        enDeformEnd = 4,
    }

    public enum ShapeElementType
    {
        enNon = 0,
        enDot = 1,
        enConnect = 2,
        enLine = 3,
        enRectangle = 4,
        enPolygon = 5,
        enClosedPolygon = 6,
        enArc = 7,
        enPolygonExp = 8,
    }

    public enum ShapeEvent
    {
        enNon = 0,
        enEventMask = 1,
    }

    public enum ShapeFileType
    {
        enShapeStream = 0,
        enBitmap = 1,
        enPng = 2,
        enCursor = 3,
        enIcon = 4,
    }

    public enum ShapeGridStyle
    {
        enNon = 0,
        enDot = 1,
        enLine = 2,
        enDotLine = 3,
    }

    public enum ShapeMarkerStyle
    {
        enCircle = 0,
        enSquare = 1,
        enTriangle = 2,
        enSquareCross = 3,
        enCross = 4,
    }

    public enum ShapeMaskType
    {
        enNon = 0,
        enUnVisibled = 1,
    }

    public enum ShapeMouseAction
    {
        enNon = 0,
        enDblClick = 1,
        enDown = 2,
        enMove = 3,
        enUp = 4,
    }

    public enum ShapeMouseMode
    {
        enNon = 0,
        enNormal = 1,
        enSelect = 2,
        enDrawShape = 3,
        enFixedShape = 4,
    }

    public enum ShapeMouseState
    {
        enNon = 0,
        enStandby = 1,
        enRubberCont = 2,
        enRubberContUpWait = 3,
        enCanvasMoveCont = 4,
        enCanvasMoveAuto = 5,
        enCanvasScaleAuto = 6,
    }

    /// <summary>
    /// enNon is -1, so a default or zero-initialised ShapePosition is enFrameLine_Top rather than
    /// enNon, and a field meant to hold no position must be set to enNon explicitly. Frame lines
    /// take 0 to 3, frame marks 4 to 11 (corners first, then edge midpoints), and the tip and
    /// connect positions 12 to 16.
    /// </summary>
    public enum ShapePosition
    {
        enNon = -1,
        enFrameLine_Top = 0,
        enFrameLine_Right = 1,
        enFrameLine_Bottom = 2,
        enFrameLine_Left = 3,
        enFrameMark_LeftTop = 4,
        enFrameMark_RightTop = 5,
        enFrameMark_RightBottom = 6,
        enFrameMark_LeftBottom = 7,
        enFrameMark_TopMid = 8,
        enFrameMark_RightMid = 9,
        enFrameMark_BottomMid = 10,
        enFrameMark_LeftMid = 11,
        enTipLine = 12,
        enTipMark = 13,
        enTipInner = 14,
        enConnectMark = 15,
        enTipConnect = 16,
    }

    public enum ShapeSelectMode
    {
        enNon = 0,
        enTipLine = 1,
        enTipFrame = 2,
        enText = 3,
    }

    public enum ShapeTextType
    {
        enNon = 0,
        enText = 1,
    }

    public enum ShapeTipComponent
    {
        enTip = 0,
        enFrame = 1,
        enTipMark = 2,
        enFrameMark = 3,
        enConnectMark = 4,
    }

    public enum ShowType
    {
        enAnyTime = 0,
        enSelected = 1,
    }

    public enum VideoConvertType
    {
        enNon = 0,
        enReverseH = 1,
        enReverseV = 2,
        enBinary = 3,
        enBinaryLabeling = 4,
        enDilation = 5,
        enErosion = 6,
        enGrayscale = 7,
        enInvert = 8,
        enColorExtraction = 9,
        enQrCode = 10,
    }

    public enum VideoEncorder
    {
        enMediaFoundation = 0,
        enOpenCv = 1,
    }

    /// <summary>
    /// The three file names have no directory part, so where they land depends on the path they are
    /// combined with, or on the current directory.
    /// </summary>
    public static class VideoInfoConst
    {
        public const bool CursorVEnabled = false;
        public const bool CursorHEnabled = false;
        public const bool GridEnabled = false;
        public const string LogFile = "Log.txt";
        public const string InfoFile = "Info.txt";
        public const string TempWaveFile = "temp.wav";
    }

    /// <summary>
    /// Names and values 0 to 5 match LanreNia.GraphMessageType, whose members are numbered
    /// implicitly. A cast between the two keeps its meaning only while both lists keep this order.
    /// </summary>
    public enum VideoMessageType
    {
        Mes_Non = 0,
        Mes_Progress = 1,
        Mes_ProgressEnd = 2,
        Mes_Warning = 3,
        Mes_Error = 4,
        Mes_Convert = 5,
    }
}
