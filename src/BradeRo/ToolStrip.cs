/*
 * Builds three groups of context-menu submenus on a caller's ToolStripItemCollection: series
 * width, color and marker; pen width, color, dash style and back color; and line caps for start,
 * end and mid. Each constructor creates one ToolStripMenuEx parent per attribute, adds it to the
 * collection, and fills it with child items from the static ToolStripMenuEx builders. Child clicks
 * and changes go to private handlers. Each handler copies the public Crt* fields into a fresh
 * EventArgsEx, overwrites the one attribute that child item stands for, and raises the matching
 * public event. The SetCheck methods work the other way, marking the child that matches a given
 * value.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    /// <summary>
    /// Manages the width, color and marker submenus of a graph series. Construct it with the target
    /// item collection; the constructor adds and populates the submenus itself.
    /// </summary>
    public class ToolStrip_SeriesMenu
    {
        //==============================================================
        public class EventArgsEx : EventArgs
        {
            public int Width;
            public Color Color = Color.Black;
            public ShapeMarkerStyle Marker = ShapeMarkerStyle.enSquare;
            public EventArgsEx(){}
        };
        //==============================================================
        public ToolStrip_SeriesMenu(ToolStripItemCollection Items)
        {
            //--------------------------------------
            gWidth = new ToolStripMenuEx();
            gColor = new ToolStripMenuEx();
            gMarker  = new ToolStripMenuEx();
            //---------------------------------------
            gWidth.Set("", GraphContextMenu.SeriesWidth, 0, false, null, null, OnClosed_Series);
            gColor.Set("", GraphContextMenu.SeriesColor, 0, false, null, null, OnClosed_Series);
            gMarker.Set("", GraphContextMenu.SeriesMarker, 0, false, null, null, OnClosed_Series);
            //---------------------------------------
            Items.Add(gWidth);
            Items.Add(gColor);
            Items.Add(gMarker);
            //---------------------------------------
            SetMenu();
        }

        /// <summary>
        /// The enable switches are write-only; they enable or disable a whole submenu, and there is
        /// no getter to read the state back.
        /// </summary>
        public bool WidthEnabled
        {
            set { gWidth.Enabled = value; }
        }

        public bool ColorEnabled
        {
            set { gColor.Enabled = value; }
        }

        public bool MarkerEnabled
        {
            set { gMarker.Enabled = value; }
        }

        /// <summary>
        /// Each call returns a new object built from the Crt* fields, so a handler can overwrite
        /// one field without touching shared state. For example, with CrtWidth 2 and CrtColor Red,
        /// picking a marker yields Width 2, Color Red and the new Marker.
        /// </summary>
        private EventArgsEx GetCrtArg()
        {
            return new EventArgsEx()
            {
                Width = CrtWidth,
                Color = CrtColor,
                Marker = CrtMarker,
            };
        }

        public bool CrtPlay;
        /// <summary>
        /// The class only reads these fields, in GetCrtArg; a selection does not write back to
        /// them, so the caller must keep them in step with the real series.
        /// </summary>
        public int CrtWidth = 1;
        public Color CrtColor = Color.Black;
        public ShapeMarkerStyle CrtMarker = ShapeMarkerStyle.enSquare;

        private readonly ToolStripMenuEx gWidth;
        private readonly ToolStripMenuEx gColor;
        private readonly ToolStripMenuEx gMarker;

        //==============================================================
        //Event
        public event EventHandler Changed_Width;
        public event EventHandler Changed_Color;
        public event EventHandler Changed_Marker;
        public event EventHandler Closed_Series;
        //Event
        public event EventHandler Click_Width;
        public event EventHandler Click_Color;
        public event EventHandler Click_Marker;

        //Function
        public void SetCheck(int Width, Color Color, ShapeMarkerStyle Marker)
        {
            SetCheck_Width(gWidth, Width);
            SetCheck_Color(gColor, Color);
            SetCheck_Marker(gMarker, Marker);
        }

        /// <summary>
        /// Passes null as the child close handler, so close notifications come only through the
        /// parents' OnClosed_Series.
        /// </summary>
        private void SetMenu()
        {
            SetMenu_Width(gWidth, OnClick_Width, OnChanged_Width, null);
            SetMenu_Color(gColor, OnClick_Color, OnChanged_Color, null);
            SetMenu_Marker(gMarker, OnClick_Marker, OnChanged_Marker, null);
        }

        /// <summary>
        /// The sender's Value is taken as an index into CommonValue.PenWidth, the same list
        /// SetMenu_Width builds the children from; for example, Value 2 gives PenWidth[2],
        /// converted to int.
        /// </summary>
        private void OnChanged_Width(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Width = (int)CommonValue.PenWidth[mM.Value];
            Changed_Width?.Invoke(this, _e);
        }

        /// <summary>
        /// Value is an integer color code decoded by Utility.IntToColor; SetCheck_Color encodes
        /// with Utility.ColorToInt, so the two conversions must stay inverse for checks to line up.
        /// </summary>
        private void OnChanged_Color(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Color = Utility.IntToColor(mM.Value);
            Changed_Color?.Invoke(this, _e);
        }

        /// <summary>
        /// Value is the marker enum value itself, matching the (int) cast in SetCheck_Marker.
        /// </summary>
        private void OnChanged_Marker(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Marker = (ShapeMarkerStyle)mM.Value;
            Changed_Marker?.Invoke(this, _e);
        }

        /// <summary>
        /// A close carries no selection, so subscribers receive only the current Crt* state.
        /// </summary>
        private void OnClosed_Series(object sender, EventArgs e)
        {
            EventArgsEx _e = GetCrtArg();
            Closed_Series?.Invoke(this, _e);
        }

        /// <summary>
        /// Builds the same payload as OnChanged_Width but raises Click_Width; which of the two
        /// fires is decided by ToolStripMenuEx.
        /// </summary>
        private void OnClick_Width(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Width = (int)CommonValue.PenWidth[mM.Value];
            Click_Width?.Invoke(this, _e);
        }

        private void OnClick_Color(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Color = Utility.IntToColor(mM.Value);
            Click_Color?.Invoke(this, _e);
        }

        private void OnClick_Marker(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Marker = (ShapeMarkerStyle)mM.Value;
            Click_Marker?.Invoke(this, _e);
        }

        /// <summary>
        /// Passing a null menu is a no-op, as in every SetCheck_ and SetMenu_ method here.
        /// </summary>
        public void SetCheck_Width(ToolStripMenuEx Menu, int Data)
        {
            if (Menu == null) return;
            // Converts the width value to its position in PenWidth, the same index used as Value
            // when the children were built. If the list held 1, 2 and 4 and Data were 4, Index
            // would be 2. When Data is absent, Find returns the element type's default and IndexOf
            // gives that value's index, or -1.
            int Index = CommonValue.PenWidth.IndexOf(CommonValue.PenWidth.Find(x => (x == Data)));
            // The "Width" key matches the key SetMenu_Width passes to GetMenuValue; keys here and
            // in the builders must stay paired.
            Menu.SetChecked("Width", Index);
        }

        public void SetCheck_Color(ToolStripMenuEx Menu, Color Data)
        {
            if (Menu == null) return;
            Menu.SetChecked("Color", Utility.ColorToInt(Data));
        }

        public void SetCheck_Marker(ToolStripMenuEx Menu, ShapeMarkerStyle Data)
        {
            if (Menu == null) return;
            Menu.SetChecked("MarkerStyle", (int)Data);
        }

        /// <summary>
        /// Builds one child per PenWidth entry and appends them to the parent. Because AddRange
        /// appends, a second call on the same parent would add a duplicate set.
        /// </summary>
        public void SetMenu_Width(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            ToolStripMenuEx.GetMenuValue("Width", Click, Changed, Closed, CommonValue.PenWidth, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }

        public void SetMenu_Color(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            // Series colors come from CommonColor.MarkerPalette, whereas the pen menu's color
            // submenus use CommonColor.Palette.
            ToolStripMenuEx.GetMenuColor("Color", Click, Changed, Closed, CommonColor.MarkerPalette, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }

        public void SetMenu_Marker(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            ToolStripMenuEx.GetMenuMarkerStyle("MarkerStyle", Click, Changed, Closed, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }
    }

    /// <summary>
    /// Manages the width, color, dash style and back color submenus of a shape's pen. It follows
    /// the same construction, event and check pattern as ToolStrip_SeriesMenu, with four parents
    /// instead of three.
    /// </summary>
    public class ToolStrip_PenMenu
    {
        //==============================================================
        public class EventArgsEx : EventArgs
        {
            public int Width;
            public Color Color = Color.Black;
            public DashStyle Style;
            public Color BackColor = Color.Black;
            public EventArgsEx() { }
        };
        //==============================================================
        public ToolStrip_PenMenu(ToolStripItemCollection Items)
        {
            //--------------------------------------
            gWidth = new ToolStripMenuEx();
            gColor = new ToolStripMenuEx();
            gStyle = new ToolStripMenuEx();
            gBackColor = new ToolStripMenuEx();
            //---------------------------------------
            gWidth.Set("", ShapeContextMenu.PenWidth, 0, false, null, null, OnClosed_Pen);
            gColor.Set("", ShapeContextMenu.PenColor, 0, false, null, null, OnClosed_Pen);
            gStyle.Set("", ShapeContextMenu.PenStyle, 0, false, null, null, OnClosed_Pen);
            gBackColor.Set("", ShapeContextMenu.PenBackColor, 0, false, null, null, OnClosed_Pen);
            //---------------------------------------
            Items.Add(gWidth);
            Items.Add(gColor);
            Items.Add(gStyle);
            Items.Add(gBackColor);
            //---------------------------------------
            SetMenu_Pen();
        }

        public bool WidthEnabled
        {
            set { gWidth.Enabled = value; }
        }

        public bool ColorEnabled
        {
            set { gColor.Enabled = value; }
        }


        public bool StyleEnabled
        {
            set { gStyle.Enabled = value; }
        }

        public bool BackColorEnabled
        {
            set { gBackColor.Enabled = value; }
        }

        /// <summary>
        /// Snapshots the four Crt* fields into a fresh payload for each event.
        /// </summary>
        private EventArgsEx GetCrtArg()
        {
            return new EventArgsEx()
            {
                Width = CrtWidth,
                Color = CrtColor,
                Style = CrtStyle,
                BackColor = CrtBackColor,
            };
        }

        /// <summary>
        /// The defaults are width 1, black line and back colors, and a solid dash. Only GetCrtArg
        /// reads them, and the caller must update them.
        /// </summary>
        public int CrtWidth = 1;
        public Color CrtColor = Color.Black;
        public Color CrtBackColor = Color.Black;
        public DashStyle CrtStyle = DashStyle.Solid;

        private readonly ToolStripMenuEx gWidth;
        private readonly ToolStripMenuEx gColor;
        private readonly ToolStripMenuEx gStyle;
        private readonly ToolStripMenuEx gBackColor;

        //==============================================================
        //Event
        public event EventHandler Changed_Width;
        public event EventHandler Changed_Color;
        public event EventHandler Changed_Style;
        public event EventHandler Changed_BackColor;
        public event EventHandler Closed_Pen;
        //Event
        public event EventHandler Click_Width;
        public event EventHandler Click_Color;
        public event EventHandler Click_Style;
        public event EventHandler Click_BackColor;

        //==============================================================

        //Function
        public void SetCheck_Pen(int PenWidth, Color PenColor, DashStyle PenStyle, Color PenBackColor)
        {
            SetCheck_Width(gWidth, PenWidth);
            SetCheck_Color(gColor, PenColor);
            SetCheck_Style(gStyle, PenStyle);
            SetCheck_BackColor(gBackColor, PenBackColor);
        }

        /// <summary>
        /// Wires each child list to its click and change handlers; no child close handler is set,
        /// so closes surface only through OnClosed_Pen.
        /// </summary>
        private void SetMenu_Pen()
        {
            SetMenu_PenWidth(gWidth, OnClick_Width, OnChanged_Width, null);
            SetMenu_PenColor(gColor, OnClick_Color, OnChanged_Color, null);
            SetMenu_PenStyle(gStyle, OnClick_Style, OnChanged_Style, null);
            SetMenu_PenBackColor(gBackColor, OnClick_BackColor, OnChanged_BackColor, null);
        }

        private void OnChanged_Width(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            // Value indexes CommonValue.PenWidth, the list the width children were built from.
            _e.Width = (int)CommonValue.PenWidth[mM.Value];
            Changed_Width?.Invoke(this, _e);
        }

        private void OnChanged_Color(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Color = Utility.IntToColor(mM.Value);
            Changed_Color?.Invoke(this, _e);
        }

        private void OnChanged_Style(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            // Value is cast straight to DashStyle, mirroring the (int) cast in SetCheck_Style.
            _e.Style = (DashStyle)mM.Value;
            Changed_Style?.Invoke(this, _e);
        }

        private void OnChanged_BackColor(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            // Back color uses the same integer encoding as the line color, decoded by
            // Utility.IntToColor.
            _e.BackColor = Utility.IntToColor(mM.Value);
            Changed_BackColor?.Invoke(this, _e);
        }

        /// <summary>
        /// Reports the current pen state when any of the four parents closes.
        /// </summary>
        private void OnClosed_Pen(object sender, EventArgs e)
        {
            EventArgsEx _e = GetCrtArg();
            Closed_Pen?.Invoke(this, _e);
        }

        /// <summary>
        /// Click handlers compute the same payloads as their change counterparts but raise the
        /// Click_ events.
        /// </summary>
        private void OnClick_Width(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Width = (int)CommonValue.PenWidth[mM.Value];
            Click_Width?.Invoke(this, _e);
        }

        private void OnClick_Color(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Color = Utility.IntToColor(mM.Value);
            Click_Color?.Invoke(this, _e);
        }

        private void OnClick_Style(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Style = (DashStyle)mM.Value;
            Click_Style?.Invoke(this, _e);
        }

        private void OnClick_BackColor(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.BackColor = Utility.IntToColor(mM.Value);
            Click_BackColor?.Invoke(this, _e);
        }

        public void SetCheck_Width(ToolStripMenuEx Menu, int Data)
        {
            if (Menu == null) return;
            // Maps the width value to its index in PenWidth so it matches the children's Value; an
            // absent width resolves as described for the series menu.
            int Index = CommonValue.PenWidth.IndexOf(CommonValue.PenWidth.Find(x => (x == Data)));
            Menu.SetChecked("Width", Index);
        }

        public void SetCheck_Color(ToolStripMenuEx Menu, Color Data)
        {
            if (Menu == null) return;
            Menu.SetChecked("Color", Utility.ColorToInt(Data));
        }

        public void SetCheck_Style(ToolStripMenuEx Menu, DashStyle Data)
        {
            if (Menu == null) return;
            // The "DashStyle" key pairs with GetMenuLineStyle in SetMenu_PenStyle, and the enum
            // value is used directly as the item value.
            Menu.SetChecked("DashStyle", (int)Data);
        }

        public void SetCheck_BackColor(ToolStripMenuEx Menu, Color Data)
        {
            if (Menu == null) return;
            // The back color submenu uses its own "BackColor" key, matching SetMenu_PenBackColor,
            // so it is checked separately from the line color.
            Menu.SetChecked("BackColor", Utility.ColorToInt(Data));
        }

        public void SetMenu_PenWidth(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            ToolStripMenuEx.GetMenuValue("Width", Click, Changed, Closed, CommonValue.PenWidth, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }

        public void SetMenu_PenColor(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            // Both pen color submenus are built from CommonColor.Palette, so a color is encoded
            // the same way in either.
            ToolStripMenuEx.GetMenuColor("Color", Click, Changed, Closed, CommonColor.Palette, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }

        public void SetMenu_PenStyle(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            ToolStripMenuEx.GetMenuLineStyle("DashStyle", Click, Changed, Closed, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }

        public void SetMenu_PenBackColor(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            ToolStripMenuEx.GetMenuColor("BackColor", Click, Changed, Closed, CommonColor.Palette, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }
    }

    /// <summary>
    /// Manages the start, end and mid cap submenus of a shape's line. Start and end offer cap
    /// styles, while mid is a yes/no choice mapped onto two cap types.
    /// </summary>
    public class ToolStrip_CapMenu
    {
        //==============================================================
        public class EventArgsEx : EventArgs
        {
            public ShapeCapData.CapType Start;
            public ShapeCapData.CapType End;
            public ShapeCapData.CapType Mid;
            public EventArgsEx() { }
        };
        //==============================================================
        public ToolStrip_CapMenu(ToolStripItemCollection Items)
        {
            // YesNo must exist before SetMenu_Cap runs, because SetMenu_Mid builds the mid
            // children from it. Its order fixes index 0 as No and index 1 as Yes, which the mid
            // handlers and SetCheck_Mid rely on.
            YesNo = new List<string>() { ShapeContextMenu.No, ShapeContextMenu.Yes};
            //--------------------------------------
            gStart = new ToolStripMenuEx();
            gEnd = new ToolStripMenuEx();
            gMid = new ToolStripMenuEx();
            //---------------------------------------
            gStart.Set("", ShapeContextMenu.PenCapStart, 0, false, null, null, OnClosed_Cap);
            gEnd.Set("", ShapeContextMenu.PenCapEnd, 0, false, null, null, OnClosed_Cap);
            gMid.Set("", ShapeContextMenu.PenCapMid, 0, false, null, null, OnClosed_Cap);
            //---------------------------------------
            Items.Add(gStart);
            Items.Add(gEnd);
            Items.Add(gMid);
            //---------------------------------------
            SetMenu_Cap();
        }

        public bool StartEnabled
        {
            set { gStart.Enabled = value; }
        }

        public bool EndEnabled
        {
            set { gEnd.Enabled = value; }
        }


        public bool MidEnabled
        {
            set { gMid.Enabled = value; }
        }

        /// <summary>
        /// Snapshots CrtStart, CrtEnd and CrtMid into a new payload for each event.
        /// </summary>
        private EventArgsEx GetCrtArg()
        {
            return new EventArgsEx()
            {
                Start = CrtStart,
                End = CrtEnd,
                Mid = CrtMid,
            };
        }

        /// <summary>
        /// These fields start at the CapType value 0 and are only read by GetCrtArg; the caller
        /// keeps them current.
        /// </summary>
        public ShapeCapData.CapType CrtStart;
        public ShapeCapData.CapType CrtEnd;
        public ShapeCapData.CapType CrtMid;

        public List<string> YesNo;

        private readonly ToolStripMenuEx gStart;
        private readonly ToolStripMenuEx gEnd;
        private readonly ToolStripMenuEx gMid;

        //==============================================================
        //Event
        public event EventHandler Changed_Start;
        public event EventHandler Changed_End;
        public event EventHandler Changed_Mid;
        public event EventHandler Closed_Cap;
        //Event
        public event EventHandler Click_Start;
        public event EventHandler Click_End;
        public event EventHandler Click_Mid;

        //==============================================================

        //Function
        public void SetCheck_Cap(ShapeCapData.CapType CapSta, ShapeCapData.CapType CapEnd, ShapeCapData.CapType CapMid)
        {
            SetCheck_Start(gStart, (ShapeCapData.CapType)CapSta);
            SetCheck_End(gEnd, (ShapeCapData.CapType)CapEnd);
            SetCheck_Mid(gMid, (ShapeCapData.CapType)CapMid);
        }

        private void SetMenu_Cap()
        {
            SetMenu_Start(gStart, OnClick_Start, OnChanged_Start, null);
            SetMenu_End(gEnd, OnClick_End, OnChanged_End, null);
            SetMenu_Mid(gMid, OnClick_Mid, OnChanged_Mid, null);
        }

        private void OnChanged_Start(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            // The start item's Value is the cap enum value itself, the same integer SetCheck_Start
            // marks.
            _e.Start = (ShapeCapData.CapType)mM.Value;
            Changed_Start?.Invoke(this, _e);
        }

        private void OnChanged_End(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.End = (ShapeCapData.CapType)mM.Value;
            Changed_End?.Invoke(this, _e);
        }

        private void OnChanged_Mid(object sender, EventArgs e)
        {
            ToolStripMenuEx mMtp = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();

            // The mid submenu has only No and Yes, so Value 1 (Yes) becomes enRound and any other
            // value, such as 0 for No, becomes enSquar; the mid cap can only be one of these two.
            if (mMtp.Value == 1)
            {
                _e.Mid = ShapeCapData.CapType.enRound;
            }
            else
            {
                _e.Mid = ShapeCapData.CapType.enSquar;
            }
            Changed_Mid?.Invoke(this, _e);
        }

        /// <summary>
        /// Reports the current cap state when any cap parent closes.
        /// </summary>
        private void OnClosed_Cap(object sender, EventArgs e)
        {
            EventArgsEx _e = GetCrtArg();
            Closed_Cap?.Invoke(this, _e);
        }

        private void OnClick_Start(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.Start = (ShapeCapData.CapType)mM.Value;
            Click_Start?.Invoke(this, _e);
        }

        private void OnClick_End(object sender, EventArgs e)
        {
            ToolStripMenuEx mM = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();
            _e.End = (ShapeCapData.CapType)mM.Value;
            Click_End?.Invoke(this, _e);
        }

        private void OnClick_Mid(object sender, EventArgs e)
        {
            ToolStripMenuEx mMtp = (ToolStripMenuEx)sender;
            EventArgsEx _e = GetCrtArg();

            // Uses the same Yes-to-enRound, otherwise-enSquar mapping as OnChanged_Mid, so click
            // and change payloads agree.
            if (mMtp.Value == 1)
            {
                _e.Mid = ShapeCapData.CapType.enRound;
            }
            else
            {
                _e.Mid = ShapeCapData.CapType.enSquar;
            }
            Click_Mid?.Invoke(this, _e);
        }

        public void SetCheck_Start(ToolStripMenuEx Menu, ShapeCapData.CapType Data)
        {
            if (Menu == null) return;
            Menu.SetChecked("CapSta", (int)Data);
        }

        public void SetCheck_End(ToolStripMenuEx Menu, ShapeCapData.CapType Data)
        {
            if (Menu == null) return;
            Menu.SetChecked("CapEnd", (int)Data);
        }

        public void SetCheck_Mid(ToolStripMenuEx Menu, ShapeCapData.CapType Data)
        {
            if (Menu == null) return;

            // This is the inverse of the mid handlers: enRound checks Yes at index 1, and every
            // other cap type checks No at index 0, so a style like enSquar shows as No.
            if (Data == ShapeCapData.CapType.enRound)
            {
                Menu.SetChecked("CapMid", 1);
            }
            else
            {
                Menu.SetChecked("CapMid", 0);
            }
        }

        public void SetMenu_Start(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            // Start and end use the same builder and differ only in key ("CapSta" or "CapEnd") and
            // image type, so each list draws its own cap preview.
            ToolStripMenuEx.GetMenuCapStyle("CapSta", ToolStripMenuEx.ImgeType.enCapStart, Click, Changed, Closed, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }

        public void SetMenu_End(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            ToolStripMenuEx.GetMenuCapStyle("CapEnd", ToolStripMenuEx.ImgeType.enCapEnd, Click, Changed, Closed, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }

        public void SetMenu_Mid(ToolStripMenuEx Menu, EventHandler Click, EventHandler Changed, EventHandler Closed)
        {
            if (Menu == null) return;
            // The mid children are plain text items built from YesNo under the "CapMid" key, and
            // their Value is the list index, 0 or 1.
            ToolStripMenuEx.GetMenuString("CapMid", Click, Changed, Closed,YesNo, out List<ToolStripMenuEx> mMenu);
            Menu.DropDownItems.AddRange(mMenu.ToArray());
        }
    }
}
