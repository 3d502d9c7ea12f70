/*
 * Default settings shared by TextBoxData and TextBoxEx: they set the starting field values in
 * those classes and are what Clear restores. BasePadding is also added to every padding set
 * through TextBoxData.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
    public static class Utility_TextBox
    {
        public static readonly BorderStyle BorderStyle
                = BorderStyle.None;

        public static readonly ImeMode ImeMode
                = ImeMode.NoControl;

        public static readonly ScrollBars ScrollBars
                = ScrollBars.None;

        public static readonly int BasePadding = 3;

        public static readonly bool MultiLine = false;

        public static readonly string FontName
                = CommonText.FontName;

        public static readonly float FontSize = 9f;

        public static readonly FontStyle FontStyle
                = FontStyle.Regular;

        public static readonly Color TextColor
                = Color.Black;

        /// <summary>
        /// Returns a new Font on each read; the caller owns it and should dispose it.
        /// </summary>
        public static Font Font
        {
            get { return new Font(FontName, FontSize, FontStyle); }
        }
    }
}
