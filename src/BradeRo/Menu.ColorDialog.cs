/*
 * Holds the colour dialog's Default and Cancel captions, each a Japanese/English pair picked by
 * this class's LanguageIndex, 0 for Japanese and 1 for English.
 */
namespace BradeRo
{
    public static class ColorDialogMenu
    {
        public static string Default
        {
            get { return gDefault[LanguageIndex]; }
        }
        private static readonly string[] gDefault =
        {
            "ﾃﾞﾌｫﾙﾄ",
            "Default",
        };
        public static string Cancel
        {
            get { return gCancel[LanguageIndex]; }
        }
        private static readonly string[] gCancel =
        {
            "ｷｬﾝｾﾙ",
            "Cancel",
        };
        #region フィールド
        public static int LanguageIndex = 0;
        #endregion // フィールド
    }
}
