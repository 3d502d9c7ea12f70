/*
 * Holds the application's fixed drawing colors as static readonly System.Drawing.Color fields,
 * plus two color lists. A few base colors (DefaultColor, DefaultSelectColor, DefaultBackColor,
 * DefaultEdgeColor) are defined first, and many role-specific fields copy one of them, so changing
 * a base color recolors every field that copies it. MarkerPalette holds ten colors. Palette holds
 * the same ten in the same order and adds Color.Transparent at index 10. Both lists are readonly
 * only as references, so any caller can still add, remove or replace entries, and every reader
 * sees the change.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BradeRo
{
    public static class CommonColor
    {
        /// <summary>
        /// Each four-argument FromArgb here takes alpha first, then red, green and blue, so a
        /// leading 255 means fully opaque. Static field initializers run in textual order, so these
        /// base colors must stay above every field and list that copies them. An alias moved above
        /// its source would read the default Color (Color.Empty) instead.
        /// </summary>
        public static readonly Color DefaultColor = Color.FromArgb(255,  80,  80,  80);
        public static readonly Color DefaultSelectColor = Color.FromArgb(255, 205, 230, 235);
        public static readonly Color DefaultBackColor = Color.FromArgb(255, 230, 230, 230);
        public static readonly Color DefaultEdgeColor = Color.FromArgb(255, 255, 255, 165);
        /// <summary>
        /// MenuSelectColor, AxisLT_SelectedBackColor, Title_SelectBackColor, Header_BackColor and
        /// Seek_BarColor all copy DefaultSelectColor. Editing that base changes all of them
        /// together, while giving one of them its own FromArgb value detaches only that one.
        /// </summary>
        public static readonly Color MenuSelectColor = DefaultSelectColor;
        public static readonly Color EditColor = Color.FromArgb(255, 180,  20,  10);
        /// <summary>
        /// Alpha 180 of 255 leaves this fill about 71% opaque, so what lies beneath shows through
        /// when it is blended.
        /// </summary>
        public static readonly Color AreaColor = Color.FromArgb(180, 253, 230,  95);
        public static readonly Color Axis_LineColor = DefaultColor;
        public static readonly Color Axis_TextColor = DefaultColor;
        public static readonly Color Axis_BackColor = DefaultBackColor;
        public static readonly Color AxisLT_SelectedBackColor = DefaultSelectColor;
        public static readonly Color MainGridColor = DefaultColor;
        public static readonly Color SubGridColor = Color.MediumPurple;
        public static readonly Color FrameColor1 = Color.FromArgb(255, 150, 150, 150);
        public static readonly Color FrameColor2 = Color.FromArgb(255, 150, 150, 150);
        public static readonly Color SeparetorBackColor = DefaultBackColor;
        public static readonly Color Graph_LineColor = DefaultColor;
        public static readonly Color Graph_BackColor = DefaultBackColor;        
        public static readonly Color Graph_SyncCenterColor = Color.FromArgb(255, 0, 176, 240);
        public static readonly Color Graph_PlayCenterColor = Color.FromArgb(255, 255, 192, 0);
        /// <summary>
        /// Alpha 220 of 255 makes this white about 86% opaque.
        /// </summary>
        public static readonly Color Graph_ThumbnailBackColor = Color.FromArgb(220, 255, 255, 255);
        public static readonly Color Title_MaxBackColor = DefaultBackColor;
        public static readonly Color Title_MaxEdgeColor = Color.Gray;
        public static readonly Color Title_MinBackColor = DefaultBackColor;
        public static readonly Color Title_MinEdgeColor = DefaultEdgeColor;
        public static readonly Color Title_SelectBackColor = DefaultSelectColor;
        public static readonly Color Title_SelectEdgeColor = DefaultEdgeColor;
        public static readonly Color MenuBtn_ShadowColor = Color.FromArgb(255, 190, 190, 190);
        public static readonly Color MenuBtn_TopBackColor = SystemColors.Control;
        public static readonly Color MenuBtn_ChildBackColor = Color.FromArgb(255, 225, 240, 235);
        public static readonly Color MenuBtn_CheckOnColor = Color.FromArgb(255, 255, 240, 160);
        public static readonly Color MenuBtn_MouseOnColor = Color.FromArgb(255, 255, 240, 160);
        public static readonly Color MesBtn_BackColor = DefaultBackColor;
        public static readonly Color MesBtn_CheckOnColor = DefaultBackColor;
        public static readonly Color MesBtn_MouseOnColor = DefaultBackColor;
        public static readonly Color Tool_LineBackColor = DefaultBackColor;
        public static readonly Color Tool_CurBarColor = Color.FromArgb(255, 0, 0, 0);
        public static readonly Color Tool_MesBarColor = Color.FromArgb(255, 80, 50, 250);
        /// <summary>
        /// This has the same ARGB as EditColor but is a separate literal, so changing one does not
        /// change the other.
        /// </summary>
        public static readonly Color Tool_EditBarColor = Color.FromArgb(255, 180,  20,  10);
        /// <summary>
        /// Alpha 50 of 255 makes this white only about 20% opaque, a faint wash.
        /// </summary>
        public static readonly Color Tool_HintBackColor = Color.FromArgb( 50, 255, 255, 255);
        public static readonly Color Tool_IdFocusedColor = Color.Red;
        public static readonly Color Tool_IdColor = Color.White;
        public static readonly Color Header_BackColor = DefaultSelectColor;
        public static readonly Color Header_EdgeColor = DefaultEdgeColor;
        public static readonly Color Text_NormalBackColor = Color.White;
        public static readonly Color Text_WarningBackColor = Color.Yellow;
        public static readonly Color Seek_BtnBackColor = Color.FromArgb(255, 255, 240, 160);
        public static readonly Color Seek_BtnEdgeColor = DefaultEdgeColor;
        public static readonly Color Seek_BarBackColor = DefaultBackColor;
        public static readonly Color Seek_BarEdgeColor = DefaultEdgeColor;
        public static readonly Color Seek_BarColor = DefaultSelectColor;
        /// <summary>
        /// The three-argument FromArgb overload sets alpha to 255, so both Org colors are opaque.
        /// </summary>
        public static readonly Color Org_BackColor = Color.FromArgb(40, 40, 40);
        public static readonly Color Org_EdgeColor = Color.FromArgb(40, 40, 40);

        //マーカカラー
        public static readonly List<Color> MarkerPalette = new List<Color>()
        {
            DefaultColor,
            Color.Magenta,
            Color.Yellow,
            Color.BlueViolet,
            Color.Blue,
            Color.Lime,
            Color.Red,
            Color.Purple,
            Color.Black,
            Color.White,
        };

        //汎用色リスト
        public static readonly List<Color> Palette = new List<Color>()
        {
            /*各色に反映させたい為、順番変更禁止*/
            DefaultColor,
            Color.Magenta,
            Color.Yellow,
            Color.BlueViolet,
            Color.Blue,
            Color.Lime,
            Color.Red,
            Color.Purple,
            Color.Black,
            Color.White,
            Color.Transparent,
        };
    }
}
