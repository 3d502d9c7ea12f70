/*
 * Provides the graph context menu's captions, Japanese at index 0 and English at index 1 of each
 * backing array, chosen on every read by LanguageIndex. The texts cover copying marker
 * coordinates, moving the marker position to the origin along X, Y or both, and deleting a series.
 * They also cover series line width, colour and marker type, grid and background colours, audio
 * playback of a series, magnification and an (Auto) label.
 */
using System.Windows.Forms;

namespace BradeRo
{
    // ポリライングラフの名称クラス
    public static class GraphContextMenu
    {
        public static string CopyAxis
        {
            get { return gCopyAxis[LanguageIndex]; }
        }
        private static readonly string[] gCopyAxis =
        {
            "座標ｺﾋﾟｰ",
            "Copy Marker Coordinate",
        };
        public static string MoveToOrig
        {
            get { return gMoveToOrig[LanguageIndex]; }
        }
        private static readonly string[] gMoveToOrig =
        {
            "ﾏｰｶ位置の原点移動",
            "Move Marker to Origin",
        };
        /// <summary>
        /// In English these three move-to-origin captions are just X, Y and Both XY, whereas the
        /// Japanese ones each add the word for moving.
        /// </summary>
        public static string MoveToOrigX
        {
            get { return gMoveToOrigX[LanguageIndex]; }
        }
        private static readonly string[] gMoveToOrigX =
        {
            "X移動",
            "X",
        };
        public static string MoveToOrigY
        {
            get { return gMoveToOrigY[LanguageIndex]; }
        }
        private static readonly string[] gMoveToOrigY =
        {
            "Y移動",
            "Y",
        };
        public static string MoveToOrigXY
        {
            get { return gMoveToOrigXY[LanguageIndex]; }
        }
        private static readonly string[] gMoveToOrigXY =
        {
            "XY移動",
            "Both XY",
        };
        public static string RemoveSeries
        {
            get { return gRemoveSeries[LanguageIndex]; }
        }
        private static readonly string[] gRemoveSeries =
        {
            "系列削除",
            "Delete Series",
        };
        public static string SeriesWidth
        {
            get { return gSeriesWidth[LanguageIndex]; }
        }
        private static readonly string[] gSeriesWidth =
        {
            "系列幅",
            "Series Line Width",
        };
        public static string SeriesColor
        {
            get { return gSeriesColor[LanguageIndex]; }
        }
        private static readonly string[] gSeriesColor =
        {
            "系列色",
            "Series Color",
        };
        public static string SeriesMarker
        {
            get { return gSeriesMarker[LanguageIndex]; }
        }
        private static readonly string[] gSeriesMarker =
        {
            "ﾏｰｶｰﾀｲﾌﾟ",
            "Marker Type",
        };
        public static string GridColor
        {
            get { return gGridColor[LanguageIndex]; }
        }
        private static readonly string[] gGridColor =
        {
            "ｸﾞﾘｯﾄﾞ色",
            "Grid Color",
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
        public static string PlayAudio
        {
            get { return gPlayAudio[LanguageIndex]; }
        }
        private static readonly string[] gPlayAudio =
        {
            "系列ｵｰﾃﾞｨｵ再生",
            "Audio Playback",
        };
        public static string Zoom
        {
            get { return gZoom[LanguageIndex]; }
        }
        private static readonly string[] gZoom =
        {
            "拡大表示",
            "Magnify",
        };
        /// <summary>
        /// The parentheses are part of the stored text in both languages, so callers show them
        /// verbatim.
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
        /// <summary>
        /// Starts at 0 for Japanese; set it to 1 for English. Any other value makes every getter
        /// above throw IndexOutOfRangeException.
        /// </summary>
        public static int LanguageIndex = 0;
        #endregion // フィールド
    }
}
