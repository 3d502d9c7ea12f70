/*
 * Holds the texts of the polyline control's shape-editing context menu. Two kinds of members sit
 * side by side: const strings that are Japanese only and ignore LanguageIndex, and properties
 * backed by Japanese/English array pairs that follow it. The properties cover frame colour, width,
 * style and fill, end caps, corner rounding, yes/no, connection editing, text size, colour, style
 * and font, and moving a shape to the front or back. The selection, drawing, grid and file
 * captions exist only as constants.
 */
namespace BradeRo
{
    // ポリラインコントロール 図形のコンテキストダイアログの名称
    public static class ShapeContextMenu
    {
        /// <summary>
        /// These const strings are fixed at compile time and never change with LanguageIndex, so
        /// these menu entries stay Japanese under both language settings.
        /// </summary>
        public const string Select = "選択";
        /// <summary>
        /// The text begins with a tab character, which becomes part of the caption wherever it is
        /// used.
        /// </summary>
        public const string SelectFree = "\tﾌﾘｰ";
        public const string SelectX = "X方向";
        public const string SelectY = "Y方向";
        public const string Draw = "図形描画";
        public const string DrawLine = "直線";
        public const string DrawRectangle = "矩形";
        public const string DrawPolygon = "ﾎﾟﾘｺﾞﾝ";
        public const string DrawClosedPolygon = "閉ﾎﾟﾘｺﾞﾝ";
        public const string DrawArc = "円弧";
        public const string Shape = "定型図形";
        public const string Point = "頂点編集";
        public const string Pen = "ﾌﾚｰﾑ";
        /// <summary>
        /// From here on each language-aware caption reads its array at LanguageIndex: 0 yields the
        /// Japanese text and 1 the English one.
        /// </summary>
        public static string PenColor
        {
            get { return gPenColor[LanguageIndex]; }
        }
        private static readonly string[] gPenColor =
        {
            "図形ﾌﾚｰﾑ色",
            "Shapes Color",
        };
        public static string PenWidth
        {
            get { return gPenWidth[LanguageIndex]; }
        }
        private static readonly string[] gPenWidth =
        {
            "図形ﾌﾚｰﾑ幅",
            "Shapes Widht",
        };
        public static string PenStyle
        {
            get { return gPenStyle[LanguageIndex]; }
        }
        private static readonly string[] gPenStyle =
        {
            "図形ﾌﾚｰﾑ種",
            "Shapes Type",
        };
        public static string PenBackColor
        {
            get { return gPenBackColor[LanguageIndex]; }
        }
        private static readonly string[] gPenBackColor =
        {
            "図形塗潰し色",
            "Shapes Fill Color",
        };
        public static string PenCapStart
        {
            get { return gPenCapStart[LanguageIndex]; }
        }
        private static readonly string[] gPenCapStart =
        {
            "開始端点",
            "Start of Arrow",
        };
        public static string PenCapEnd
        {
            get { return gPenCapEnd[LanguageIndex]; }
        }
        private static readonly string[] gPenCapEnd =
        {
            "終了端点",
            "End of Arrow",
        };
        public static string PenCapMid
        {
            get { return gPenCapMid[LanguageIndex]; }
        }
        private static readonly string[] gPenCapMid =
        {
            "角丸め",
            "Rounded Corner",
        };
        public static string Yes
        {
            get { return gYes[LanguageIndex]; }
        }
        private static readonly string[] gYes =
        {
            "あり",
            "Yes",
        };
        public static string No
        {
            get { return gNo[LanguageIndex]; }
        }
        private static readonly string[] gNo =
        {
            "なし",
            "No",
        };
        public static string Connect
        {
            get { return gConnect[LanguageIndex]; }
        }
        private static readonly string[] gConnect =
        {
            "端点接続",
            "Edit Connection",
        };
        /// <summary>
        /// These constants repeat the Japanese texts of PenCapStart, PenCapEnd, PenCapMid, Yes and
        /// No but stay Japanese whatever LanguageIndex holds; code that should switch language has
        /// to use the properties instead.
        /// </summary>
        public const string PenStartCap = "開始端点";
        public const string PenEndCap = "終了端点";
        public const string PenMidCap = "角丸め";
        public const string PenMidCapYes = "あり";
        public const string PenMidCapNo = "なし";
        public const string Font = "文字";
        public static string FontSize
        {
            get { return gFontSize[LanguageIndex]; }
        }
        private static readonly string[] gFontSize =
        {
            "文字ｻｲｽﾞ",
            "Text Size",
        };
        public static string FontColor
        {
            get { return gFontColor[LanguageIndex]; }
        }
        private static readonly string[] gFontColor =
        {
            "文字色",
            "Text Color",
        };
        public static string FontStyle
        {
            get { return gFontStyle[LanguageIndex]; }
        }
        private static readonly string[] gFontStyle =
        {
            "文字ｽﾀｲﾙ",
            "Text Style",
        };
        public static string FontName
        {
            get { return gFontName[LanguageIndex]; }
        }
        private static readonly string[] gFontName =
        {
            "文字ﾌｫﾝﾄ名",
            "Fonts",
        };
        /// <summary>
        /// BringToTop and BringToBack return the per-language captions for changing a shape's
        /// stacking order.
        /// </summary>
        public static string BringToTop
        {
            get { return gBringToTop[LanguageIndex]; }
        }
        private static readonly string[] gBringToTop =
        {
            "最前面へ移動",
            "Bring to the front",
        };
        public static string BringToBack
        {
            get { return gBringToBack[LanguageIndex]; }
        }
        private static readonly string[] gBringToBack =
        {
            "最背面へ移動",
            "Bring to the back",
        };
        /// <summary>
        /// Grid and file captions have no English counterpart, and GridNo carries the same text as
        /// PenMidCapNo.
        /// </summary>
        public const string Grid = "ｸﾞﾘｯﾄﾞ";
        public const string GridDot = "ﾄﾞｯﾄ";
        public const string GridLine = "ﾗｲﾝ";
        public const string GridDottedLine = "点線";
        public const string GridNo = "なし";
        public const string File = "ﾌｧｲﾙ";
        public const string FileRead = "読込み";
        public const string FileWrite = "保存";
        public const string FileWirteBmp = "Bitmap保存";
        public const string FileWritePng = "Png保存";
        public const string FileWriteIcon = "Icon保存";
        public const string FileWriteCursor = "Cursor保存";
        #region フィールド
        /// <summary>
        /// Affects only the properties, not the const members; it must stay 0 or 1 because every
        /// array holds exactly two entries, otherwise the getters throw.
        /// </summary>
        public static int LanguageIndex = 0;
        #endregion // フィールド
    }
}
