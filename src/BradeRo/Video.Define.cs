/*
 * Holds the polyline video's settings as static state, a smaller counterpart of GraphInfo with
 * cursor and grid flags, bare file names, image size lists and Y-axis padding. Initializaion
 * restores all of them to the values given by the field initializers. The Get...File helpers build
 * full paths the same way GraphInfo does.
 */
using System.Collections.Generic;

namespace BradeRo
{
    //------------------------------------------------------------
    // Polyline Videoの定義変数
    //------------------------------------------------------------
    // ポリラインビデオのデフォルト値
    //++++++++++++++++++++++++++++++
    public static class VideoInfo
    {
        public static void Initializaion()
        {
            CursorVEnabled = false;   // 垂直方向カーソー
            CursorHEnabled = false;   // 水平方向カーソー
            GridEnabled = false;        // 格子線
            LogFile = "Log.txt";            // ﾛｸﾞﾌｧｲﾙ名（ﾊﾟｽなし）
            InfoFile = "Info.txt";          // 情報ﾌｧｲﾙ名（ﾊﾟｽなし）
            TempWaveFile = "temp.wav";      // 一時保存ﾌｧｲﾙ名（ﾊﾟｽなし）
            // 画像ｻｲｽﾞ
            VideoPointSize = null;
            VideoByteSize = null;
            // Y軸最小最大の自動決定の場合の余白
            PaddingTop = 0.2;    // 上部余白
            PaddingBottom = 0.1;    // 下部余白
        }

        public static void ClearConvert()
        {
        }
        public static string GetLogFile()
        {
            // With the default names, GraphInfo and VideoInfo both resolve to Log.txt and Info.txt
            // in the executable's directory, so the two classes point at the same files unless one
            // of the name fields is changed.
            string dir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            return dir + "\\" + VideoInfo.LogFile;
        }
        public static string GetInfoFile()
        {
            string dir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            return dir + "\\" + VideoInfo.InfoFile;
        }
        public static string GetTempWaveFile()
        {
            // Likewise the temp.wav path equals GraphInfo's while both keep the default name, so
            // RemoveTempWaveFiles on either class removes the same file.
            return TemporaryFolder.GetPath() + "\\" + VideoInfo.TempWaveFile;
        }
        // ﾌｧｲﾙ削除
        public static void RemoveTempWaveFiles()
        {
            string path = TemporaryFolder.GetPath() + "\\" + VideoInfo.TempWaveFile;
            TemporaryFolder.RemoveFile(path);
        }
        //---------------------------
        // 動作ﾌﾗｸﾞ，変数
        public static bool CursorVEnabled = false;           // 垂直方向カーソー
        public static bool CursorHEnabled = false;           // 水平方向カーソー
        public static bool GridEnabled = false;                // 格子線
        // 経過ﾛｸﾞﾌｧｲﾙ
        public static string LogFile = "Log.txt";            // ﾛｸﾞﾌｧｲﾙ名
        // 情報ﾌｧｲﾙ
        public static string InfoFile = "Info.txt";            // 情報ﾌｧｲﾙ名
        // WAV形式の一時ﾌｧｲﾙ
        public static string TempWaveFile = "temp.wav";        // 一時保存ﾌｧｲﾙ名
        /// <summary>
        /// Null until assigned elsewhere; Initializaion sets both back to null.
        /// </summary>
        public static List<int> VideoPointSize = null;       // 画像のドット数
        public static List<int> VideoByteSize = null;       // 画像のバイト数
        // Y軸最小最大の自動決定の場合の余白
        public static double PaddingTop = 0.2;    // 上部余白
        public static double PaddingBottom = 0.1;    // 下部余白
    }
}
