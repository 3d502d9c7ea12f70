/*
 * Supplies the axis context menu's captions in two languages; each property indexes a two-entry
 * array, Japanese first and English second, with this class's own LanguageIndex, so the text
 * follows that index on every read.
 */
using System.Windows.Forms;

namespace BradeRo
{
    // ポリライングラフの名称クラス
    public static class AxisContextMenu
    {
        public static string Unit
        {
            get { return gUnit[LanguageIndex]; }
        }
        private static readonly string[] gUnit =
        {
            "表示単位",
            "Unit",
        };
        public static string Min
        {
            get { return gMin[LanguageIndex]; }
        }
        private static readonly string[] gMin =
        {
            "表示最小値",
            "Scale Min",
        };
        public static string Max
        {
            get { return gMax[LanguageIndex]; }
        }
        private static readonly string[] gMax =
        {
            "表示最大値",
            "Scale Max",
        };
        public static string BackColor
        {
            get { return gBackColor[LanguageIndex]; }
        }
        private static readonly string[] gBackColor =
        {
            "背景色",
            "Background Color",
        };
        #region フィールド
        /// <summary>
        /// Must be 0 or 1 to match the array lengths; any other value makes every getter throw
        /// IndexOutOfRangeException.
        /// </summary>
        public static int LanguageIndex = 0;
        #endregion // フィールド
    }
}
