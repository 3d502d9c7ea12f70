/*
 * Holds the tool context menu's Copy caption as a Japanese/English pair picked by LanguageIndex, 0
 * for Japanese and 1 for English.
 */
using System.Windows.Forms;

namespace BradeRo
{
    // ポリラインコントロールの名称クラス
    public static class ToolContextMenu
    {
        public static string Copy
        {
            get { return gCopy[LanguageIndex]; }
        }
        private static readonly string[] gCopy =
        {
            "ｺﾋﾟｰ",
            "Copy",
        };
        #region フィールド
        public static int LanguageIndex = 0;
        #endregion // フィールド
    }
}
