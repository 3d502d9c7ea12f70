/*
 * Provides the video context menu's captions for recording and playback frame rates and an (Auto)
 * entry, each a Japanese/English pair chosen by this class's LanguageIndex, 0 for Japanese and 1
 * for English.
 */
using System.Windows.Forms;

namespace BradeRo
{
    // ポリラインビデオの名称クラス
    public static class VideoContextMenu
    {
        public static string RecordFps
        {
            get { return gRecordFps[LanguageIndex]; }
        }
        private static readonly string[] gRecordFps =
        {
            "録画FPS",
            "Recording FPS",
        };
        public static string PlayFps
        {
            get { return gPlayFps[LanguageIndex]; }
        }
        private static readonly string[] gPlayFps =
        {
            "再生FPS",
            "Playback FPS",
        };
        /// <summary>
        /// Same texts as GraphContextMenu.Auto, but held in a separate array and switched by this
        /// class's own LanguageIndex.
        /// </summary>
        public static string Auto
        {
            get { return gAuto[LanguageIndex]; }
        }
        private static readonly string[] gAuto =
        {
            "(自動)",
            "(Auto)",
        };
        #region フィールド
        public static int LanguageIndex = 0;
        #endregion // フィールド
    }
}
