/*
 * Builds four font submenus (size, color, style and family name) into a supplied
 * ToolStripItemCollection and turns their item events into events carrying an EventArgsEx. Each
 * argument starts from the current font held in the Crt* fields and replaces only the field the
 * item chose, so a listener always gets a complete font description. Changed_* events come from
 * hovering an item, Click_* events from clicking it, and Closed_Font from closing a submenu
 * without choosing. Child items are grouped under the names "Size", "Color", "Style" and "Name",
 * which the SetCheck_* methods search for. The four top items have an empty name, so they never
 * match.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BradeRo
{
    public class ToolStrip_FontMenu
    {
        /// <summary>
        /// These field defaults apply only to a bare instance, since GetCrtArg overwrites all four
        /// fields.
        /// </summary>
        public class EventArgsEx : EventArgs
        {
            public double Size;
            public Color Color = Color.Black;
            public FontStyle Style = FontStyle.Bold;
            public string Name = "";
            public EventArgsEx() : base() { }
        }
        #region ToolStrip
        /// <summary>
        /// The current font is the base of every event argument. Within this class only the
        /// constructor assigns these fields, so the owner must keep them current for the arguments
        /// to be right.
        /// </summary>
        public double CrtSize;
        public Color CrtColor = Color.Black;
        public FontStyle CrtStyle = FontStyle.Bold;
        public string CrtName = "";
        public event EventHandler Changed_Size;
        public event EventHandler Changed_Color;
        public event EventHandler Changed_Style;
        public event EventHandler Changed_Name;
        public event EventHandler Closed_Font;
        public event EventHandler Click_Size;
        public event EventHandler Click_Color;
        public event EventHandler Click_Style;
        public event EventHandler Click_Name;
        private readonly ToolStripMenuEx gSize;
        private readonly ToolStripMenuEx gColor;
        private readonly ToolStripMenuEx gStyle;
        private readonly ToolStripMenuEx gName;
        /// <summary>
        /// Values in the name submenu are indexes into this list; UpDateMenu_FontName replaces the
        /// list and the submenu together to keep them aligned.
        /// </summary>
        public List<FontFamily> gFamilies;
        /// <summary>
        /// Records the font type setting the name submenu was built for, so UpDateMenu_FontName can
        /// tell whether a rebuild is needed.
        /// </summary>
        private FontFamiType gType = FontFamiType.enStandardJp;
        /// <summary>
        /// The family list must be read before SetMenu_Font, because the name items are built from
        /// it. The top items get only the Closed handler, and their children get only the Click and
        /// Changed handlers.
        /// </summary>
        public ToolStrip_FontMenu(System.Windows.Forms.ToolStripItemCollection Items)
        {
            gType = AppInfo.AppSetting.FontType;
            gFamilies = AppInfo.AppSetting.FontFamilies;

            CrtSize = 9;
            CrtColor = CommonColor.Axis_TextColor;
            CrtStyle = FontStyle.Regular;
            CrtName = CommonText.FontName;
            gSize = new ToolStripMenuEx();
            gColor = new ToolStripMenuEx();
            gStyle = new ToolStripMenuEx();
            gName = new ToolStripMenuEx();
            gSize.Set("", ShapeContextMenu.FontSize, 0
                , false, null, null, OnClosed_Font);
            gColor.Set("", ShapeContextMenu.FontColor, 0
                , false, null, null, OnClosed_Font);
            gStyle.Set("", ShapeContextMenu.FontStyle, 0
                , false, null, null, OnClosed_Font);
            gName.Set("", ShapeContextMenu.FontName, 0
                , false, null, null, OnClosed_Font);
            Items.Add(gSize);
            Items.Add(gColor);
            Items.Add(gStyle);
            Items.Add(gName);
            SetMenu_Font();
        }
        public bool SizeEnabled { set { gSize.Enabled = value; } }
        public bool ColorEnabled { set { gColor.Enabled = value; } }
        public bool StyleEnabled { set { gStyle.Enabled = value; } }
        public bool NameEnabled { set { gName.Enabled = value; } }
        /// <summary>
        /// Returns a fresh snapshot of the current font, so each handler can change one field
        /// without touching the Crt* fields.
        /// </summary>
        private EventArgsEx GetCrtArg()
        {
            EventArgsEx ret = new EventArgsEx();
            ret.Size = CrtSize;
            ret.Color = CrtColor;
            ret.Style = CrtStyle;
            ret.Name = CrtName;
            return ret;
        }
        /// <summary>
        /// Checks the items matching the given font; check marks set by earlier calls remain.
        /// </summary>
        public void SetCheck_Font(double FontSize, Color FontColor, string FontName, FontStyle FontStyle)
        {
            SetCheck_Size(gSize, FontSize);
            SetCheck_Color(gColor, FontColor);
            SetCheck_Style(gStyle, FontStyle);
            SetCheck_Name(gName, FontName, gFamilies);
        }
        private void SetMenu_Font()
        {
            SetMenu_Size(gSize, OnClick_Size, OnChanged_Size, null);
            SetMenu_Color(gColor, OnClick_Color, OnChanged_Color, null);
            SetMenu_Style(gStyle, OnClick_Style, OnChanged_Style, null);
            SetMenu_Name(gName, OnClick_Name, OnChanged_Name, null, gFamilies);
        }
        /// <summary>
        /// Rebuilds the name submenu only when the application's font type setting differs from the
        /// one it was built with. The old items are cleared first so the new indexes start at zero.
        /// </summary>
        public void UpDateMenu_FontName()
        {
            if (gType == AppInfo.AppSetting.FontType)
                return;
            if (gName.DropDownItems != null && gName.DropDownItems.Count != 0)
                gName.DropDownItems.Clear();
            gType = AppInfo.AppSetting.FontType;
            gFamilies = AppInfo.AppSetting.FontFamilies;
            SetMenu_Name(gName, OnClick_Name, OnChanged_Name, null, gFamilies);
        }
        #endregion
        #region   event Changed
        /// <summary>
        /// The sender is the hovered size item; its Value indexes CommonValue.FontSize, the same
        /// list the submenu was built from.
        /// </summary>
        private void OnChanged_Size(object sender, EventArgs e)
        {
            ToolStripMenuEx tsmi = (ToolStripMenuEx)sender;
            var arg = GetCrtArg();
            arg.Size = CommonValue.FontSize[tsmi.Value];
            Changed_Size?.Invoke(this, arg);
        }
        private void OnChanged_Color(object sender, EventArgs e)
        {
            ToolStripMenuEx tsmi = (ToolStripMenuEx)sender;
            var arg = GetCrtArg();
            arg.Color = Utility.IntToColor(tsmi.Value);
            Changed_Color?.Invoke(this, arg);
        }
        /// <summary>
        /// Hovering happens before a click toggles Checked, so an unchecked item previews adding
        /// its style bit and a checked one previews removing it. For example, with Bold current and
        /// an unchecked Italic hovered, the argument carries Bold | Italic.
        /// </summary>
        private void OnChanged_Style(object sender, EventArgs e)
        {
            FontStyle style;
            ToolStripMenuEx tsmi = (ToolStripMenuEx)sender;
            if (!tsmi.Checked)
            {
                style = CrtStyle | (FontStyle)tsmi.Value;
            }
            else
            {
                style = CrtStyle & ~((FontStyle)tsmi.Value);
            }
            var arg = GetCrtArg();
            arg.Style = style;
            Changed_Style?.Invoke(this, arg);
        }
        private void OnChanged_Name(object sender, EventArgs e)
        {
            ToolStripMenuEx tsmi = (ToolStripMenuEx)sender;
            var arg = GetCrtArg();
            arg.Name = gFamilies[tsmi.Value].Name;
            Changed_Name?.Invoke(this, arg);
        }
        /// <summary>
        /// Raised when a top submenu closes without an item in it having been clicked, carrying the
        /// unchanged current font.
        /// </summary>
        private void OnClosed_Font(object sender, EventArgs e)
        {
            EventArgsEx arg = GetCrtArg();
            Closed_Font?.Invoke(this, arg);
        }
        #endregion

        #region   event Click
        private void OnClick_Size(object sender, EventArgs e)
        {
            ToolStripMenuEx tsmi = (ToolStripMenuEx)sender;
            var arg = GetCrtArg();
            arg.Size = CommonValue.FontSize[tsmi.Value];
            Click_Size?.Invoke(this, arg);
        }
        private void OnClick_Color(object sender, EventArgs e)
        {
            ToolStripMenuEx tsmi = (ToolStripMenuEx)sender;
            var arg = GetCrtArg();
            arg.Color = Utility.IntToColor(tsmi.Value);
            Click_Color?.Invoke(this, arg);
        }
        /// <summary>
        /// By the time ClickEx fires, OnClick has already toggled Checked, so the test is the
        /// reverse of OnChanged_Style: Checked now means the bit was just added.
        /// </summary>
        private void OnClick_Style(object sender, EventArgs e)
        {
            FontStyle style;
            ToolStripMenuEx tsmi = (ToolStripMenuEx)sender;
            if (tsmi.Checked)
            {
                style = CrtStyle | (FontStyle)tsmi.Value;
            }
            else
            {
                style = CrtStyle & ~((FontStyle)tsmi.Value);
            }
            var arg = GetCrtArg();
            arg.Style = style;
            Click_Style?.Invoke(this, arg);
        }
        private void OnClick_Name(object sender, EventArgs e)
        {
            ToolStripMenuEx tsmi = (ToolStripMenuEx)sender;
            var arg = GetCrtArg();
            arg.Name = gFamilies[tsmi.Value].Name;
            Click_Name?.Invoke(this, arg);
        }
        #endregion
        #region   public Method
        /// <summary>
        /// Finds the size equal to Data and checks the item whose Value is that size's index. When
        /// no size equals Data, Find yields 0, IndexOf then returns -1 unless 0 is in the list, and
        /// no item has Value -1.
        /// </summary>
        public void SetCheck_Size(ToolStripMenuEx Menu, double Data)
        {
            if (Menu == null)
                return;
            Menu.SetChecked("Size", CommonValue.FontSize.IndexOf(CommonValue.FontSize.Find(x => { return (x == Data); })));
        }
        public void SetCheck_Color(ToolStripMenuEx Menu, Color Data)
        {
            if (Menu == null)
                return;
            // Colors are compared as packed ints, so only an exact palette entry gets checked.
            Menu.SetChecked("Color", Utility.ColorToInt(Data));
        }
        /// <summary>
        /// Each set bit checks its own item; a Regular style has no item and checks nothing.
        /// </summary>
        public void SetCheck_Style(ToolStripMenuEx Menu, FontStyle Data)
        {
            if (Menu == null)
                return;
            if ((Data & FontStyle.Bold) != 0)
            {
                Menu.SetChecked("Style", (int)FontStyle.Bold);
            }
            if ((Data & FontStyle.Italic) != 0)
            {
                Menu.SetChecked("Style", (int)FontStyle.Italic);
            }
            if ((Data & FontStyle.Strikeout) != 0)
            {
                Menu.SetChecked("Style", (int)FontStyle.Strikeout);
            }
            if ((Data & FontStyle.Underline) != 0)
            {
                Menu.SetChecked("Style", (int)FontStyle.Underline);
            }
        }
        public void SetCheck_Name(ToolStripMenuEx Menu, string Data, List<FontFamily> FontFamilies)
        {
            if (Menu == null || FontFamilies == null)
                return;
            // When no family has the name, Find yields null, IndexOf returns -1 and nothing is
            // checked.
            Menu.SetChecked("Name", FontFamilies.IndexOf(FontFamilies.Find(x => { return (x.Name == Data); })));
        }
        public void SetMenu_Size(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null)
                return;
            List<ToolStripMenuEx> items;
            // The new items are appended after any existing ones, so calling this twice on one
            // menu lists the sizes twice.
            ToolStripMenuEx.GetMenuValue(
                "Size", Click, Changed, Closed
                , CommonValue.FontSize
                , out items);
            Menu.DropDownItems.AddRange(items.ToArray());
        }
        public void SetMenu_Color(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null)
                return;
            List<ToolStripMenuEx> items;
            ToolStripMenuEx.GetMenuColor(
                "Color", Click, Changed, Closed
                , CommonColor.Palette
                , out items);
            Menu.DropDownItems.AddRange(items.ToArray());
        }
        public void SetMenu_Style(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null)
                return;
            List<ToolStripMenuEx> items;
            ToolStripMenuEx.GetMenuFontStyle(
                "Style", Click, Changed, Closed
                , out items);
            Menu.DropDownItems.AddRange(items.ToArray());
        }
        public void SetMenu_Name(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed, List<FontFamily> FontFamilies)
        {
            if (Menu == null)
                return;
            List<ToolStripMenuEx> items;
            ToolStripMenuEx.GetMenuFontName(
                "Name", Click, Changed, Closed
                , FontFamilies
                , out items);
            Menu.DropDownItems.AddRange(items.ToArray());
        }
        #endregion

    }
}
