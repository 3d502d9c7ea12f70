/*
 * Holds the polyline graph's settings as process-wide static state. GraphInfoConst keeps the
 * default values, mostly as compile-time constants, while GraphInfo keeps the mutable copies that
 * the program reads and changes. Initializaion writes every GraphInfo field back to its default,
 * and ClearBase and ClearConvert reset only their own smaller subsets. The Get...File helpers join
 * a bare file name field to a directory to form a full path. Because every field is static, a
 * change made anywhere is seen by all code that reads these classes.
 */
using System.Collections.Generic;

namespace BradeRo
{
    //------------------------------------------------------------
    // ポリライングラフの定義変数
    //------------------------------------------------------------
    //++++++++++++++++++++++++++++++
    // ポリライングラフのデフォルト値などの既定値
    public static class GraphInfoConst
    {
        /// <summary>
        /// const values are copied into calling code at compile time, so a changed default here
        /// only reaches callers once they are rebuilt.
        /// </summary>
        public const bool MarkerEnabled = false;    // 極値マーカ
        public const bool CursorVEnabled = false;   // 垂直方向カーソー
        public const bool CursorHEnabled = false;   // 水平方向カーソー
        public const bool HintEnabled = true;       // ヒント
        public const bool GridEnabled = false;        // 格子線
        /// <summary>
        /// Unlike its neighbours this default is a static field, not a const, so it can change at
        /// run time; GraphInfo.ScrollDir starts from it and Initializaion copies it again on every
        /// reset.
        /// </summary>
        public static ShapeDirection ScrollDir = ShapeDirection.enHorizontalFree;    // スクロール方向
        public const double AreaFillValue = 0.0;        // 塗り潰し領域の基準値
        public const bool DecimateDisp = true;    // 表示時の間引(Next系列が繋がる線幅が1ﾄﾞｯﾄのとき)
        public const int DecimateInterval = 10;    // 間引の間隔(Sampling周波数の1/n)
        public const WriteType ClipboardWrite = WriteType.enTsv;                // 座標ｺﾋﾟｰ時の書込みﾌｫｰﾏｯﾄ
        public const Utility.FileExtension DragOutFile = Utility.FileExtension.enSsg;   // ﾄﾞﾗｯｸﾞｱｳﾄしたときのﾌｧｲﾙ拡張子ﾀｲﾌﾟ
        public const bool ConvertSelected = false;              // 変換系統の操作が対象とする系列選択
        public const LogProcess LogMinus = LogProcess.enDataThrough;            // Logで負のとき：0=そのまま，1=絶対値，2=0に置換
        public const DecibelType FftDecibel = DecibelType.enPowerSpectram;      // FFTのｽﾍﾟｸﾄﾗﾑ表示：0=ﾊﾟﾜｰの二乗/n，1=ﾊﾟﾜｰ/n
        // 経過ﾛｸﾞﾌｧｲﾙ
        public const string LogFile = "Log.txt";            // ﾛｸﾞﾌｧｲﾙ名
        // 情報ﾌｧｲﾙ
        public const string InfoFile = "Info.txt";          // 情報ﾌｧｲﾙ名
        // WAV形式の一時ﾌｧｲﾙ
        public const string TempWaveFile = "temp.wav";      // 一時保存ﾌｧｲﾙ名
    }
    // ポリライングラフのデフォルト値
    public static class GraphInfo
    {
        /// <summary>
        /// Resets every GraphInfo field, including the image size lists, padding and decimation
        /// interval, to the same values as the field initializers below; apart from ScrollDir the
        /// literals repeat those in GraphInfoConst, so changing a default means editing both
        /// places.
        /// </summary>
        public static void Initializaion()
        {
            MarkerEnabled = false;    // 極値マーカ
            CursorVEnabled = false;   // 垂直方向カーソー
            CursorHEnabled = false;   // 水平方向カーソー
            HintEnabled = true;       // ヒント
            GridEnabled = false;        // 格子線
            AreaFillValue = 0.0;        // 塗り潰し領域の基準値
            DecimateDisp = true;    // 表示時の間引(Next系列が繋がる線幅が1ﾄﾞｯﾄのとき)
            ClipboardWrite = WriteType.enTsv;                // 座標ｺﾋﾟｰ時の書込みﾌｫｰﾏｯﾄ
            DragOutFile = Utility.FileExtension.enSsg;   // ﾄﾞﾗｯｸﾞｱｳﾄしたときのﾌｧｲﾙ拡張子ﾀｲﾌﾟ
            ConvertSelected = false;              // 変換系統の操作が対象とする系列選択
            LogMinus = LogProcess.enDataThrough;            // Logで負のとき：0=そのまま，1=絶対値，2=0に置換
            FftDecibel = DecibelType.enPowerSpectram;      // FFTのｽﾍﾟｸﾄﾗﾑ表示：0=ﾊﾟﾜｰの二乗/n，1=ﾊﾟﾜｰ/n
            LogFile = "Log.txt";            // ﾛｸﾞﾌｧｲﾙ名（ﾊﾟｽなし）
            InfoFile = "Info.txt";          // 情報ﾌｧｲﾙ名（ﾊﾟｽなし）
            TempWaveFile = "temp.wav";      // 一時保存ﾌｧｲﾙ名（ﾊﾟｽなし）
            ScrollDir = GraphInfoConst.ScrollDir;
            // 画像ｻｲｽﾞ
            GraphPointSize = null;
            // Both size lists go back to null, so readers see exactly the state they had before
            // the lists were first assigned.
            GraphByteSize = null;
            // Y軸最小最大の自動決定の場合の余白
            PaddingTop = 0.2;    // 上部余白
            PaddingBottom = 0.1;    // 下部余白
            // 表示時の間引ﾄﾞｯﾄ
            DecimateInterval = 10;
        }
        // 基本Clearの作り直し
        public static void ClearBase()
        {
            // Only the fill value, decimation flag and the two output formats are reset here;
            // marker, cursor, hint and grid flags keep their current values.
            AreaFillValue = 0.0;    // 塗り潰し領域の基準値
            DecimateDisp = true;    // 表示時の間引(Next系列が繋がる線幅が1ﾄﾞｯﾄのとき)
            ClipboardWrite = WriteType.enTsv;                // 座標ｺﾋﾟｰ時の書込みﾌｫｰﾏｯﾄ
            DragOutFile = Utility.FileExtension.enSsg;   // ﾄﾞﾗｯｸﾞｱｳﾄしたときのﾌｧｲﾙ拡張子ﾀｲﾌﾟ
        }
        // 変換Clearの作り直し
        public static void ClearConvert()
        {
            // Resets only the conversion options (series selection, negative-value handling for
            // Log, FFT display type), leaving display flags and file names untouched.
            ConvertSelected = false;    // 変換系統の操作が対象とする系列選択をﾘｾｯﾄ
            LogMinus = LogProcess.enDataThrough; // Logで負のとき：0=そのまま，1=絶対値，2=0に置換
            FftDecibel = DecibelType.enPowerSpectram; // FFTのｽﾍﾟｸﾄﾗﾑ表示：0=ﾊﾟﾜｰの二乗/n，1=ﾊﾟﾜｰ/n
        }
        // ﾌｧｲﾙ名取得
        public static string GetLogFile()
        {
            // Uses the directory of the running executable, so with the default LogFile the result
            // is that directory followed by a backslash and Log.txt; LogFile is read at call time,
            // so a renamed file is picked up immediately.
            string dir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            return dir + "\\" + GraphInfo.LogFile;
        }
        public static string GetInfoFile()
        {
            // Built the same way as GetLogFile, giving Info.txt in the executable's directory by
            // default.
            string dir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            return dir + "\\" + GraphInfo.InfoFile;
        }
        public static string GetTempWaveFile()
        {
            // Unlike the log and info files, the temporary WAV file lives in the directory
            // returned by TemporaryFolder.GetPath, not beside the executable.
            return TemporaryFolder.GetPath() + "\\" + GraphInfo.TempWaveFile;
        }
        // ﾌｧｲﾙ削除
        public static void RemoveTempWaveFiles()
        {
            // Builds the same path as GetTempWaveFile and passes that single path to
            // TemporaryFolder.RemoveFile.
            string path = TemporaryFolder.GetPath() + "\\" + GraphInfo.TempWaveFile;
            TemporaryFolder.RemoveFile(path);
        }
        //---------------------------
        // 動作ﾌﾗｸﾞ，変数
        public static bool MarkerEnabled = false;            // 極値マーカ
        public static bool CursorVEnabled = false;           // 垂直方向カーソー
        public static bool CursorHEnabled = false;           // 水平方向カーソー
        public static bool HintEnabled = true;              // ヒント
        public static bool GridEnabled = false;                // 格子線
        public static double AreaFillValue = 0.0;                // 塗り潰し領域の基準値
        public static bool DecimateDisp = true;            // 表示時の間引(Next系列が繋がる線幅が1ﾄﾞｯﾄのとき)
        public static WriteType ClipboardWrite = WriteType.enTsv;			// 座標ｺﾋﾟｰ時の書込みﾌｫｰﾏｯﾄ
        public static Utility.FileExtension DragOutFile = Utility.FileExtension.enSsg;		// ﾄﾞﾗｯｸﾞｱｳﾄしたときのﾌｧｲﾙ拡張子ﾀｲﾌﾟ
        public static bool ConvertSelected = false;          // 変換系統の操作が対象とする系列選択
        public static LogProcess LogMinus = LogProcess.enDataThrough;    // Logで負のとき：0=そのまま，1=絶対値，2=0に置換
        public static DecibelType FftDecibel = DecibelType.enPowerSpectram;  // FFTのｽﾍﾟｸﾄﾗﾑ表示：0=ﾊﾟﾜｰの二乗/n，1=ﾊﾟﾜｰ/n
        // 経過ﾛｸﾞﾌｧｲﾙ
        public static string LogFile = "Log.txt";            // ﾛｸﾞﾌｧｲﾙ名（ﾊﾟｽなし）
        // 情報ﾌｧｲﾙ
        public static string InfoFile = "Info.txt";            // 情報ﾌｧｲﾙ名（ﾊﾟｽなし）
        // WAV形式の一時ﾌｧｲﾙ
        public static string TempWaveFile = "temp.wav";        // 一時保存ﾌｧｲﾙ名（ﾊﾟｽなし）
        public static ShapeDirection ScrollDir = GraphInfoConst.ScrollDir;    // スクロール方向
        /// <summary>
        /// Both lists start as null and Initializaion sets them back to null; they stay null until
        /// assigned elsewhere.
        /// </summary>
        public static List<int> GraphPointSize = null;       // 画像のドット数
        public static List<int> GraphByteSize = null;       // 画像のバイト数
        // Y軸最小最大の自動決定の場合の余白
        public static double PaddingTop = 0.2;    // 上部余白
        /// <summary>
        /// Initializaion restores these to 0.2 and 0.1; neither ClearBase nor ClearConvert touches
        /// them.
        /// </summary>
        public static double PaddingBottom = 0.1;    // 下部余白
        // 表示時の間引ﾄﾞｯﾄ
        public static int DecimateInterval = 10;   // 間引の間隔(Sampling周波数の1/n)
    }
    ////////////////////////////////////////////////////////////////////////////////
}
