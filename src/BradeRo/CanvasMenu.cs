/*
 * Holds the menu captions for the graphics canvas in two languages and returns the one for the
 * language chosen at the moment of the call. Each caption is a private two-element string array,
 * and a matching public read-only property indexes it with the shared LanguageIndex field.
 * Changing LanguageIndex switches every later property read at once. Strings a caller has already
 * fetched, such as text copied into a menu item, keep their old wording until they are read again.
 * The class has no instances and no setup call, because static field initializers fill the arrays
 * before any of them is read.
 */
namespace BradeRo
{
    /// <summary>
    /// ｸﾞﾗﾌｨｯｸｽｷｬﾝﾊﾞｽｸﾗｽ
    /// </summary>
    public static class CanvasMenu
    {
        /// <summary>
        /// Shared by every property below and never checked. Only 0 and 1 are valid, since each
        /// table has exactly two entries. Setting 2 or -1 makes the next read of any caption throw
        /// IndexOutOfRangeException rather than fall back to a default. Nothing is notified when it
        /// changes, so callers must re-read the captions to refresh what they display.
        /// </summary>
        public static int LanguageIndex = 0; // 0:Japanese, 1:English
        /// <summary>
        /// Each property does one array lookup per call and caches nothing. For example, with
        /// LanguageIndex = 1, MenuFile returns gMenuFile[1], "File"; after LanguageIndex is set to
        /// 0, the same property returns element 0 of that array.
        /// </summary>
        public static string MenuFile { get { return gMenuFile[LanguageIndex]; } }
        public static string MenuSelect { get { return gMenuSelect[LanguageIndex]; } }
        public static string MenuEdit { get { return gMenuEdit[LanguageIndex]; } }
        public static string MenuDisp { get { return gMenuDisp[LanguageIndex]; } }
        public static string MenuScroll { get { return gMenuScroll[LanguageIndex]; } }
        public static string MenuMeasure { get { return gMenuMeasure[LanguageIndex]; } }
        public static string MenuCopy { get { return gMenuCopy[LanguageIndex]; } }
        public static string MenuShape { get { return gMenuShape[LanguageIndex]; } }
        public static string MenuSyncro { get { return gMenuSyncro[LanguageIndex]; } }
        public static string MenuInfo { get { return gMenuInfo[LanguageIndex]; } }
        public static string MenuLang { get { return gMenuLang[LanguageIndex]; } }
        /// <summary>
        /// Items under the File menu; the English labels are Open, Open Camera, Save(Selected) and
        /// Quit.
        /// </summary>
        public static string MenuFileRead { get { return gMenuFileRead[LanguageIndex]; } }
        public static string MenuFileCamera { get { return gMenuFileCamera[LanguageIndex]; } }
        public static string MenuFileWrite { get { return gMenuFileWrite[LanguageIndex]; } }
        public static string MenuFileClose { get { return gMenuFileClose[LanguageIndex]; } } // "終了"
        /// <summary>
        /// Items under the Select menu; in English, SyncOn reads "Syncro", the same text as the
        /// top-level MenuSyncro caption, so the text alone does not tell the two entries apart.
        /// </summary>
        public static string MenuSelectAll { get { return gMenuSelectAll[LanguageIndex]; } } // "全選択"
        public static string MenuSelectMinimize { get { return gMenuSelectMinimize[LanguageIndex]; } } // "最小化"
        public static string MenuSelectRemove { get { return gMenuSelectRemove[LanguageIndex]; } } // "削除"
        public static string MenuSelectComb { get { return gMenuSelectComb[LanguageIndex]; } } // "合成"
        public static string MenuSelectUnComb { get { return gMenuSelectUnComb[LanguageIndex]; } } // "合成解除"
        public static string MenuSelectAutoCol { get { return gMenuSelectAutoCol[LanguageIndex]; } }
        public static string MenuSelectSyncOn { get { return gMenuSelectSyncOn[LanguageIndex]; } } // "同期ｾｯﾄ"
        public static string MenuSelectSyncOff { get { return gMenuSelectSyncOff[LanguageIndex]; } } // "同期解除"
        /// <summary>
        /// The Edit menu has four groups (remove, rewrite, save to file, copy). Each group is a
        /// parent caption followed by three range choices, all measured from cursor 5 or between
        /// cursors 5 and 6.
        /// </summary>
        public static string MenuEditRemove { get { return gMenuEditRemove[LanguageIndex]; } } // "削除"
        public static string MenuEditRemove1L { get { return gMenuEditRemove1L[LanguageIndex]; } } // "ﾊﾞｰ5の左"
        public static string MenuEditRemove1R { get { return gMenuEditRemove1R[LanguageIndex]; } } // "ﾊﾞｰ5の右"
        public static string MenuEditRemove12 { get { return gMenuEditRemove12[LanguageIndex]; } } // "ﾊﾞｰ5と6の間"
        /// <summary>
        /// The Fill properties return the "Rewrite" group's captions, not a fill command, as the
        /// tables below show.
        /// </summary>
        public static string MenuEditFill { get { return gMenuEditFill[LanguageIndex]; } } // "上書き"
        public static string MenuEditFill1L { get { return gMenuEditFill1L[LanguageIndex]; } } // "ﾊﾞｰ5の左"
        public static string MenuEditFill1R { get { return gMenuEditFill1R[LanguageIndex]; } } // "ﾊﾞｰ5の右"
        public static string MenuEditFill12 { get { return gMenuEditFill12[LanguageIndex]; } } // "ﾊﾞｰ5と6の間"
        public static string MenuEditWrite { get { return gMenuEditWrite[LanguageIndex]; } } // "ﾌｧｲﾙ保存"
        public static string MenuEditWrite1L { get { return gMenuEditWrite1L[LanguageIndex]; } } // "ﾊﾞｰ5の左"
        public static string MenuEditWrite1R { get { return gMenuEditWrite1R[LanguageIndex]; } } // "ﾊﾞｰ5の右"
        public static string MenuEditWrite12 { get { return gMenuEditWrite12[LanguageIndex]; } } // "ﾊﾞｰ5と6の間"
        public static string MenuEditCopy { get { return gMenuEditCopy[LanguageIndex]; } } // "ｺﾋﾟｰ"
        public static string MenuEditCopy1L { get { return gMenuEditCopy1L[LanguageIndex]; } } // "ﾊﾞｰ5の左"
        public static string MenuEditCopy1R { get { return gMenuEditCopy1R[LanguageIndex]; } } // "ﾊﾞｰ5の右"
        public static string MenuEditCopy12 { get { return gMenuEditCopy12[LanguageIndex]; } } // "ﾊﾞｰ5と6の間"
        /// <summary>
        /// The origin entry has a single child, which sets the origin at the position of cursor 5.
        /// </summary>
        public static string MenuEditOrigin { get { return gMenuEditOrigin[LanguageIndex]; } } // "原点移動"
        public static string MenuEditOrigin5 { get { return gMenuEditOrigin5[LanguageIndex]; } } // "ﾊﾞｰ5位置を原点"
        /// <summary>
        /// Display toggles and the redraw command; they read only the tables and hold no on or off
        /// state of their own.
        /// </summary>
        public static string MenuDispMarker { get { return gMenuDispMarker[LanguageIndex]; } } // "ﾏｰｶｰ"
        public static string MenuDispCurBarH { get { return gMenuDispCurBarH[LanguageIndex]; } } // "水平ｶｰｿﾙ"
        public static string MenuDispCurBarV { get { return gMenuDispCurBarV[LanguageIndex]; } } // "垂直ｶｰｿﾙ"
        public static string MenuDispHint { get { return gMenuDispHint[LanguageIndex]; } } // "ﾋﾝﾄ"
        public static string MenuDispGrid { get { return gMenuDispGrid[LanguageIndex]; } } // "ｸﾞﾘｯﾄﾞ"
        public static string MenuDispReDraw { get { return gMenuDispReDraw[LanguageIndex]; } } // "再表示"
        /// <summary>
        /// In English, the vertical scroll caption carries "(Unsync)", while the horizontal one
        /// does not.
        /// </summary>
        public static string MenuScrollH { get { return gMenuScrollH[LanguageIndex]; } } // "水平"
        public static string MenuScrollV { get { return gMenuScrollV[LanguageIndex]; } } // "垂直(非同期)"
        /// <summary>
        /// The measuring cursors are numbered across both directions: the English labels give
        /// V-Cursor1 and V-Cursor2 for the vertical pair and H-Cursor3 and H-Cursor4 for the
        /// horizontal pair. Numbers 5 and 6 are left to the Edit range cursors.
        /// </summary>
        public static string MenuMesBarV1 { get { return gMenuMesBarV1[LanguageIndex]; } } // "垂直ﾊﾞｰ1"
        public static string MenuMesBarV2 { get { return gMenuMesBarV2[LanguageIndex]; } } // "垂直ﾊﾞｰ2"
        public static string MenuMesBarH1 { get { return gMenuMesBarH1[LanguageIndex]; } } // "水平ﾊﾞｰ3"
        public static string MenuMesBarH2 { get { return gMenuMesBarH2[LanguageIndex]; } } // "水平ﾊﾞｰ4"
        /// <summary>
        /// The last Measure item; its English label is "Nearest Point".
        /// </summary>
        public static string MenuMesNearest { get { return gMenuMesNearest[LanguageIndex]; } } // "近傍点移動"
        /// <summary>
        /// Copy/Paste items: data copy of the selection, a screen copy of the selection, and paste.
        /// </summary>
        public static string MenuCopyData { get { return gMenuCopyData[LanguageIndex]; } } // "選択ｺﾋﾟｰ"
        public static string MenuCopyBmp { get { return gMenuCopyBmp[LanguageIndex]; } } // "選択ﾊｰﾄﾞｺﾋﾟｰ"
        public static string MenuCopyPaste { get { return gMenuCopyPaste[LanguageIndex]; } } // "ﾍﾟｰｽﾄ"
        /// <summary>
        /// Draw menu items: two fitting commands, a rectangle note, line, circle, and select or
        /// remove by area.
        /// </summary>
        public static string MenuShapeLineFit { get { return gMenuShapeLineFit[LanguageIndex]; } } // "直線ﾌｨｯﾃｨﾝｸﾞ"
        public static string MenuShapeExpFit { get { return gMenuShapeExpFit[LanguageIndex]; } } // "指数ﾌｨｯﾃｨﾝｸﾞ"
        public static string MenuShapeRectMemo { get { return gMenuShapeRectMemo[LanguageIndex]; } } // "矩形ﾒﾓ"
        public static string MenuShapeLine { get { return gMenuShapeLine[LanguageIndex]; } } // "直線"
        public static string MenuShapeCircle { get { return gMenuShapeCircle[LanguageIndex]; } } // "円"
        public static string MenuShapeAreaSelect { get { return gMenuShapeAreaSelect[LanguageIndex]; } } // "ｴﾘｱ指定で選択"
        public static string MenuShapeAreaRemove { get { return gMenuShapeAreaRemove[LanguageIndex]; } } // "ｴﾘｱ指定で削除"
        /// <summary>
        /// Syncro menu items; the English label of MenuSyncroInfo, "Details", is the same as the
        /// top-level MenuInfo caption.
        /// </summary>
        public static string MenuSyncroPlay { get { return gMenuSyncroPlay[LanguageIndex]; } } // "同期再生"
        public static string MenuSyncroPause { get { return gMenuSyncroPause[LanguageIndex]; } } // "同期ﾎﾟｰｽﾞ"
        public static string MenuSyncroInfo { get { return gMenuSyncroInfo[LanguageIndex]; } } // "同期詳細"
        public static string MenuSyncroApp { get { return gMenuSyncroApp[LanguageIndex]; } } // "ｱﾌﾟﾘ同期"
        /// <summary>
        /// The language names return the same string whichever index is active, so a user can still
        /// find their language when the menu is showing the other one.
        /// </summary>
        public static string MenuLangJpn { get { return gMenuLangJpn[LanguageIndex]; } }
        public static string MenuLangEng { get { return gMenuLangEng[LanguageIndex]; } } // "English"

        /// <summary>
        /// Every table is a pair in the order set by LanguageIndex. Any new caption needs both
        /// elements, and the Japanese text must come first. A table with one element would throw on
        /// an English read. Extra elements would never be reached, because the index is only 0 or
        /// 1.
        /// </summary>
        private static readonly string[] gMenuFile = new string[] { "ﾌｧｲﾙ", "File" };
        private static readonly string[] gMenuSelect = new string[] { "選択", "Select" };
        private static readonly string[] gMenuEdit = new string[] { "編集", "Edit" };
        private static readonly string[] gMenuDisp = new string[] { "表示", "Display" };
        private static readonly string[] gMenuScroll = new string[] { "ｽｸﾛｰﾙ", "Scroll" };
        private static readonly string[] gMenuMeasure = new string[] { "計測", "Measure" };
        private static readonly string[] gMenuCopy = new string[] { "ｺﾋﾟｰ・ﾍﾟｰｽﾄ", "Copy/Paste" };
        private static readonly string[] gMenuShape = new string[] { "作図", "Draw" };
        private static readonly string[] gMenuSyncro = new string[] { "同期", "Syncro" };
        private static readonly string[] gMenuInfo = new string[] { "詳細", "Details" };
        /// <summary>
        /// The Language menu keeps the same English word in both slots, so the way to switch back
        /// is labelled the same in either language.
        /// </summary>
        private static readonly string[] gMenuLang = new string[] { "Language", "Language" };

        /// <summary>
        /// Sub-item tables follow the same two-element layout as the top-level captions above.
        /// </summary>
        private static readonly string[] gMenuFileRead = new string[] { "開く", "Open" };
        private static readonly string[] gMenuFileCamera = new string[] { "ｶﾒﾗを開く", "Open Camera" };
        private static readonly string[] gMenuFileWrite = new string[] { "選択保存", "Save(Selected)" };
        private static readonly string[] gMenuFileClose = new string[] { "終了", "Quit" };
        private static readonly string[] gMenuSelectAll = new string[] { "全選択", "Select All" };
        private static readonly string[] gMenuSelectMinimize = new string[] { "最小化", "Minimize" };
        private static readonly string[] gMenuSelectRemove = new string[] { "削除", "Delete" };
        private static readonly string[] gMenuSelectComb = new string[] { "合成", "Combine" };
        private static readonly string[] gMenuSelectUnComb = new string[] { "合成解除", "UnCombine" };
        private static readonly string[] gMenuSelectAutoCol = new string[] { "自動配色", "Auto Color" };
        /// <summary>
        /// In English this entry is "Syncro", while its Japanese slot differs from that of
        /// gMenuSyncro, so the two languages do not have matching sets of distinct labels.
        /// </summary>
        private static readonly string[] gMenuSelectSyncOn = new string[] { "同期ｾｯﾄ", "Syncro" };
        private static readonly string[] gMenuSelectSyncOff = new string[] { "同期解除", "Unsyncro" };
        private static readonly string[] gMenuEditRemove = new string[] { "削除", "Remove" };
        /// <summary>
        /// The remove, rewrite, save and copy groups each hold their own arrays with the same three
        /// range texts. Changing the wording in one group does not change the others, so every copy
        /// must be edited to keep them the same.
        /// </summary>
        private static readonly string[] gMenuEditRemove1L = new string[] { "ﾊﾞｰ5の左", "Left of the Cursor5" };
        private static readonly string[] gMenuEditRemove1R = new string[] { "ﾊﾞｰ5の右", "Right of the Cursor5" };
        private static readonly string[] gMenuEditRemove12 = new string[] { "ﾊﾞｰ5と6の間", "Between Cursor5-6" };
        private static readonly string[] gMenuEditFill = new string[] { "上書き", "Rewrite" };
        private static readonly string[] gMenuEditFill1L = new string[] { "ﾊﾞｰ5の左", "Left of the Cursor5" };
        private static readonly string[] gMenuEditFill1R = new string[] { "ﾊﾞｰ5の右", "Right of the Cursor5" };
        private static readonly string[] gMenuEditFill12 = new string[] { "ﾊﾞｰ5と6の間", "Between Cursor5-6" };
        private static readonly string[] gMenuEditWrite = new string[] { "ﾌｧｲﾙ保存", "Save File" };
        private static readonly string[] gMenuEditWrite1L = new string[] { "ﾊﾞｰ5の左", "Left of the Cursor5" };
        private static readonly string[] gMenuEditWrite1R = new string[] { "ﾊﾞｰ5の右", "Right of the Cursor5" };
        private static readonly string[] gMenuEditWrite12 = new string[] { "ﾊﾞｰ5と6の間", "Between Cursor5-6" };
        private static readonly string[] gMenuEditCopy = new string[] { "ｺﾋﾟｰ", "Copy" };
        private static readonly string[] gMenuEditCopy1L = new string[] { "ﾊﾞｰ5の左", "Left of the Cursor5" };
        private static readonly string[] gMenuEditCopy1R = new string[] { "ﾊﾞｰ5の右", "Right of the Cursor5" };
        private static readonly string[] gMenuEditCopy12 = new string[] { "ﾊﾞｰ5と6の間", "Between Cursor5-6" };
        private static readonly string[] gMenuEditOrigin = new string[] { "原点移動", "Shift Origin" };
        /// <summary>
        /// The English label is shortened to "Cursor5 Pos to Orig".
        /// </summary>
        private static readonly string[] gMenuEditOrigin5 = new string[] { "ﾊﾞｰ5位置を原点", "Cursor5 Pos to Orig" };
        private static readonly string[] gMenuDispMarker = new string[] { "ﾏｰｶｰ", "Marker" };
        private static readonly string[] gMenuDispCurBarH = new string[] { "水平ｶｰｿﾙ", "H-Cursor" };
        private static readonly string[] gMenuDispCurBarV = new string[] { "垂直ｶｰｿﾙ", "V-Cursor" };
        private static readonly string[] gMenuDispHint = new string[] { "ﾋﾝﾄ", "Hint" };
        private static readonly string[] gMenuDispGrid = new string[] { "ｸﾞﾘｯﾄﾞ", "Grid" };
        private static readonly string[] gMenuDispReDraw = new string[] { "再表示", "Redraw" };
        private static readonly string[] gMenuScrollH = new string[] { "水平", "Horizontal" };
        private static readonly string[] gMenuScrollV = new string[] { "垂直(非同期)", "Vertical(Unsync)" };
        /// <summary>
        /// The Japanese labels use the same 1 to 4 numbering as the English V-Cursor and H-Cursor
        /// labels.
        /// </summary>
        private static readonly string[] gMenuMesBarV1 = new string[] { "垂直ﾊﾞｰ1", "V-Cursor1" };
        private static readonly string[] gMenuMesBarV2 = new string[] { "垂直ﾊﾞｰ2", "V-Cursor2" };
        private static readonly string[] gMenuMesBarH1 = new string[] { "水平ﾊﾞｰ3", "H-Cursor3" };
        private static readonly string[] gMenuMesBarH2 = new string[] { "水平ﾊﾞｰ4", "H-Cursor4" };
        private static readonly string[] gMenuMesNearest = new string[] { "近傍点移動", "Nearest Point" };
        private static readonly string[] gMenuCopyData = new string[] { "選択ｺﾋﾟｰ", "Copy(Selected)" };
        /// <summary>
        /// In English, "Screen Copy(Selected)" marks this as the image copy, as opposed to the data
        /// copy in gMenuCopyData above.
        /// </summary>
        private static readonly string[] gMenuCopyBmp = new string[] { "選択ﾊｰﾄﾞｺﾋﾟｰ", "Screen Copy(Selected)" };
        private static readonly string[] gMenuCopyPaste = new string[] { "ﾍﾟｰｽﾄ", "Paste" };
        private static readonly string[] gMenuShapeLineFit = new string[] { "直線ﾌｨｯﾃｨﾝｸﾞ", "Line Approx" };
        private static readonly string[] gMenuShapeExpFit = new string[] { "指数ﾌｨｯﾃｨﾝｸﾞ", "Exp Approx" };
        /// <summary>
        /// The English label "Notes" is shorter than the Japanese one and does not mention a
        /// rectangle.
        /// </summary>
        private static readonly string[] gMenuShapeRectMemo = new string[] { "矩形ﾒﾓ", "Notes" };
        private static readonly string[] gMenuShapeLine = new string[] { "直線", "Line" };
        private static readonly string[] gMenuShapeCircle = new string[] { "円", "Circle" };
        /// <summary>
        /// Both area entries use "Shape" in English, while the Japanese labels name the area
        /// selection.
        /// </summary>
        private static readonly string[] gMenuShapeAreaSelect = new string[] { "ｴﾘｱ指定で選択", "Select Shape" };
        private static readonly string[] gMenuShapeAreaRemove = new string[] { "ｴﾘｱ指定で削除", "Remove Shape" };
        private static readonly string[] gMenuSyncroPlay = new string[] { "同期再生", "Playback" };
        private static readonly string[] gMenuSyncroPause = new string[] { "同期ﾎﾟｰｽﾞ", "Pause" };
        /// <summary>
        /// "Details" here is the same string as in gMenuInfo, so the two can be told apart only by
        /// their parent menu.
        /// </summary>
        private static readonly string[] gMenuSyncroInfo = new string[] { "同期詳細", "Details" };
        private static readonly string[] gMenuSyncroApp = new string[] { "ｱﾌﾟﾘ同期", "App Syncro" };
        /// <summary>
        /// Both slots hold the same text, so MenuLangJpn gives the same result for index 0 and
        /// index 1.
        /// </summary>
        private static readonly string[] gMenuLangJpn = new string[] { "Japanese", "Japanese" };
        /// <summary>
        /// Matches gMenuLangJpn: the English language name is the same in both slots, so it reads
        /// the same under either language.
        /// </summary>
        private static readonly string[] gMenuLangEng = new string[] { "English", "English" };
    }
}
