/*
 * Provides the Japanese and English texts for the camera selection dialog, covering its title, the
 * lists of available and chosen web and IP cameras, and the add, remove, play and cancel entries.
 * Every property returns the entry of its two-element array at LanguageIndex, so the language is
 * chosen at the moment each getter runs rather than once.
 */
namespace BradeRo
{
    public static class CameraDialogMenu
    {
        public static string Header
        {
            get { return gHeader[LanguageIndex]; }
        }
        private static readonly string[] gHeader =
        {
            "ｶﾒﾗ選択",
            "Camera selection",
        };
        public static string WebName
        {
            get { return gWebName[LanguageIndex]; }
        }
        private static readonly string[] gWebName =
        {
            "利用可能Webｶﾒﾗ",
            "Available Web cameras",
        };
        public static string SelectedWebName
        {
            get { return gSelectedWebName[LanguageIndex]; }
        }
        private static readonly string[] gSelectedWebName =
        {
            "接続するWebｶﾒﾗ",
            "Web camera to connect",
        };
        public static string AddIpName
        {
            get { return gAddIpName[LanguageIndex]; }
        }
        private static readonly string[] gAddIpName =
        {
            "利用可能IPｶﾒﾗ追加",
            "Added available IP cameras",
        };
        public static string IpName
        {
            get { return gIpName[LanguageIndex]; }
        }
        private static readonly string[] gIpName =
        {
            "利用可能IPｶﾒﾗ",
            "Available IP cameras",
        };
        public static string RemoveIpName
        {
            get { return gRemoveIpName[LanguageIndex]; }
        }
        private static readonly string[] gRemoveIpName =
        {
            "削除",
            "Remove",
        };
        public static string SelectedIpName
        {
            get { return gSelectedIpName[LanguageIndex]; }
        }
        private static readonly string[] gSelectedIpName =
        {
            "接続するIPｶﾒﾗ",
            "IP camera to connect",
        };
        public static string Play
        {
            get { return gPlay[LanguageIndex]; }
        }
        private static readonly string[] gPlay =
        {
            "再生",
            "Playback",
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
        /// <summary>
        /// Index 0 picks the Japanese texts and 1 the English ones; this field is separate from the
        /// LanguageIndex fields of the other menu classes, so switching language means setting each
        /// of them, and values outside 0..1 make the getters throw.
        /// </summary>
        public static int LanguageIndex = 0;
        #endregion // フィールド
    }
}
