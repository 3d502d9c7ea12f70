/*
 * Builds menu items that can carry an integer value and paint a picture for it (a color, dash
 * pattern, line cap or marker), and walks trees of such items by group name to add, check, enable,
 * remove or collect them. The static GetMenu* factories turn a list or an enum into items that
 * share one group name. Each item's Value is either an index into the source list, an enum value,
 * or a packed color. Clicking a leaf toggles Checked and raises ClickEx, and painting while an
 * item is highlighted raises IndexChanged. Closing a drop-down raises ChildClosed unless an item
 * in it was just clicked, which a private flag shared by the two drop-down handlers tracks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    public class ToolStripMenuEx : ToolStripMenuItem
    {
        /// <summary>
        /// Chooses what OnPaint draws from Value: nothing, a color swatch, a dash pattern, a start
        /// cap, an end cap or a marker.
        /// </summary>
        public enum ImgeType
        {
            enNon = 0,
            enColor,
            enDash,
            enCapStart,
            enCapEnd,
            enMarker
        };
        /// <summary>
        /// Its meaning depends on Type and on the factory that built the item: a list index, an
        /// enum value cast to int, or a color packed by Utility.ColorToInt. -1 marks an item with
        /// no value.
        /// </summary>
        public int Value = -1;
        /// <summary>
        /// Gates both the picture drawn in OnPaint and the matching in SetChecked(string, int);
        /// items made by the valueless AddChild overload keep it false.
        /// </summary>
        public bool ValueEnabled;
        /// <summary>
        /// When true, a SetChecked match in this item's subtree also checks this item's direct
        /// parent; every GetMenu* factory sets it false.
        /// </summary>
        public bool CheckParent = true;
        public ImgeType Type;
        public event EventHandler ClickEx;
        public event EventHandler IndexChanged;
        public event EventHandler ChildClosed;
        /// <summary>
        /// Set by a child click and consumed by the next drop-down close, so that close does not
        /// raise ChildClosed.
        /// </summary>
        private bool gCloseMask;
        /// <summary>
        /// Wires the base events to the handlers below once per instance; ClickEx, IndexChanged and
        /// ChildClosed are raised only from those handlers and from OnPaint.
        /// </summary>
        public ToolStripMenuEx() : base()
        {
            Click += OnClick;
            this.DropDownClosed += OnChildClosed;
            this.DropDownItemClicked += OnChildClicked;
        }
        #region   Event
        /// <summary>
        /// The base item paints first, then the picture is drawn over it across the full Width and
        /// Height. Anti-aliasing is switched on only around the color, marker and cap drawings and
        /// set back to None afterwards.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            switch (Type)
            {
                case ImgeType.enColor:
                    {
                        if (ValueEnabled)
                        {
                            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                            ToolStripDraw.DrawColor(e.Graphics, Utility.IntToColor(Value), Width, Height);
                            e.Graphics.SmoothingMode = SmoothingMode.None;
                        }
                    }
                    break;
                case ImgeType.enDash:
                    {
                        if (ValueEnabled)
                            ToolStripDraw.DrawDashStyle(e.Graphics, (DashStyle)Value, Width, Height);
                    }
                    break;
                case ImgeType.enMarker:
                    {
                        if (ValueEnabled)
                        {
                            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                            ToolStripDraw.DrawMarkerStyle(e.Graphics, (ShapeMarkerStyle)Value, Width, Height);
                            e.Graphics.SmoothingMode = SmoothingMode.None;
                        }
                    }
                    break;
                // A start-cap item draws Value's cap at the start and a square cap at the end; the
                // enCapEnd case mirrors this. The first argument is 7 for square and round caps
                // and 5 for the other listed types. A cap value outside these cases draws nothing.
                case ImgeType.enCapStart:
                    {
                        if (ValueEnabled)
                        {
                            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                            switch ((ShapeCapData.CapType)Value)
                            {
                                case ShapeCapData.CapType.enSquar:
                                case ShapeCapData.CapType.enRound:
                                    ToolStripDraw.DrawCap(7, e.Graphics, (ShapeCapData.CapType)Value
                                                , ShapeCapData.CapType.enSquar, Width, Height);
                                    break;
                                case ShapeCapData.CapType.enCircle:
                                case ShapeCapData.CapType.enRectangle:
                                case ShapeCapData.CapType.enReversedTraiangle:
                                    ToolStripDraw.DrawCap(5, e.Graphics, (ShapeCapData.CapType)Value
                                                , ShapeCapData.CapType.enSquar, Width, Height);
                                    break;
                                case ShapeCapData.CapType.enArrowLine:
                                case ShapeCapData.CapType.enArrowTraiangle:
                                case ShapeCapData.CapType.enArrowNarrow:
                                    ToolStripDraw.DrawCap(5, e.Graphics, (ShapeCapData.CapType)Value
                                                , ShapeCapData.CapType.enSquar, Width, Height);
                                    break;
                            }
                            e.Graphics.SmoothingMode = SmoothingMode.None;
                        }
                    }
                    break;
                case ImgeType.enCapEnd:
                    {
                        if (ValueEnabled)
                        {
                            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                            switch ((ShapeCapData.CapType)Value)
                            {
                                case ShapeCapData.CapType.enSquar:
                                case ShapeCapData.CapType.enRound:
                                    ToolStripDraw.DrawCap(7, e.Graphics, ShapeCapData.CapType.enSquar
                                                , (ShapeCapData.CapType)Value, Width, Height);
                                    break;
                                case ShapeCapData.CapType.enCircle:
                                case ShapeCapData.CapType.enRectangle:
                                case ShapeCapData.CapType.enReversedTraiangle:
                                    ToolStripDraw.DrawCap(5, e.Graphics, ShapeCapData.CapType.enSquar
                                                , (ShapeCapData.CapType)Value, Width, Height);
                                    break;
                                case ShapeCapData.CapType.enArrowLine:
                                case ShapeCapData.CapType.enArrowTraiangle:
                                case ShapeCapData.CapType.enArrowNarrow:
                                    ToolStripDraw.DrawCap(5, e.Graphics, ShapeCapData.CapType.enSquar
                                                , (ShapeCapData.CapType)Value, Width, Height);
                                    break;
                            }
                            e.Graphics.SmoothingMode = SmoothingMode.None;
                        }
                    }
                    break;
                case ImgeType.enNon:
                    break;
                default:
                    break;
            }
            // Fires on every repaint while the item is highlighted, before any click, so handlers
            // can preview the value; one hover may raise it several times.
            if (Selected)
            {
                IndexChanged?.Invoke(this, new EventArgs());
            }
        }
        /// <summary>
        /// Only leaf items toggle their own check mark; items with a drop-down just forward the
        /// click. ClickEx runs after the toggle, so handlers see the new Checked state.
        /// </summary>
        private void OnClick(object sender, EventArgs e)
        {
            if (DropDownItems.Count == 0)
            {
                Checked = !Checked;
            }
            ClickEx?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Skips exactly one close after an item click and clears the flag, so ChildClosed reports
        /// a drop-down dismissed without choosing an item.
        /// </summary>
        protected void OnChildClosed(object sender, EventArgs e)
        {
            if (gCloseMask)
            {
                gCloseMask = false;
                return;
            }
            ChildClosed?.Invoke(this, new EventArgs());
        }
        protected void OnChildClicked(object sender, EventArgs e)
        {
            gCloseMask = true;
        }
        #endregion
        /// <summary>
        /// Reinitialises this item as a valued entry with no picture. Handlers are added, never
        /// replaced, so calling Set twice with the same delegate subscribes it twice; null handlers
        /// are skipped.
        /// </summary>
        public void Set(string _GroupName, string _Text, int _Value, bool _CheckParent, EventHandler ClickEvent, EventHandler ChangeEvent = null, EventHandler ClosedEvent = null)
        {
            Name = _GroupName;
            Text = _Text;
            ValueEnabled = true;
            Value = _Value;
            Type = ImgeType.enNon;
            CheckParent = _CheckParent;
            if (ClickEvent != null)
            {
                ClickEx += ClickEvent;
            }
            if (ChangeEvent != null)
            {
                IndexChanged += ChangeEvent;
            }
            if (ClosedEvent != null)
            {
                ChildClosed += ClosedEvent;
            }
        }
        /// <summary>
        /// A null Menu is ignored; each non-null handler is appended to its event.
        /// </summary>
        public static void SetEvent(ToolStripMenuEx Menu, EventHandler ClickEvent, EventHandler ChangeEvent, EventHandler ClosedEvent)
        {
            if (Menu == null)
                return;
            if (ClickEvent != null)
            {
                Menu.ClickEx += ClickEvent;
            }
            if (ChangeEvent != null)
            {
                Menu.IndexChanged += ChangeEvent;
            }
            if (ClosedEvent != null)
            {
                Menu.ChildClosed += ClosedEvent;
            }
        }
        /// <summary>
        /// Creates a valued child through CreateChild and appends it to this item's drop-down. The
        /// child is returned so callers can nest further items under it.
        /// </summary>
        public ToolStripMenuEx AddChild(string _GroupName, string _Text, int _Value, bool _CheckParent, EventHandler ClickEvent = null, EventHandler ChangeEvent = null, EventHandler ClosedEvent = null)
        {
            ToolStripMenuEx ret = CreateChild(_GroupName, _Text, _Value, _CheckParent, ClickEvent, ChangeEvent, ClosedEvent);
            this.DropDownItems.Add(ret);
            return ret;
        }
        /// <summary>
        /// The child gets ValueEnabled false and Value -1, so it paints no picture and
        /// SetChecked(string, int) never matches it directly, though the search still passes on to
        /// its own children. Unlike the other overload, all three handlers must be passed, null
        /// allowed.
        /// </summary>
        public ToolStripMenuEx AddChild(string _GroupName, string _Text, bool _CheckParent, EventHandler ClickEvent, EventHandler ChangeEvent, EventHandler ClosedEvent)
        {
            ToolStripMenuEx ret = new ToolStripMenuEx();
            ret.Name = _GroupName;
            ret.Text = _Text;
            ret.ValueEnabled = false;
            ret.Value = -1;
            ret.Type = ImgeType.enNon;
            ret.CheckParent = _CheckParent;
            if (ClickEvent != null)
            {
                ret.ClickEx += ClickEvent;
            }
            if (ChangeEvent != null)
            {
                ret.IndexChanged += ChangeEvent;
            }
            if (ClosedEvent != null)
            {
                ret.ChildClosed += ClosedEvent;
            }
            this.DropDownItems.Add(ret);
            return ret;
        }
        public void AddSeparator()
        {
            this.DropDownItems.Add(new ToolStripSeparator());
        }
        /// <summary>
        /// Builds a detached valued item without adding it anywhere; the caller places it.
        /// </summary>
        public ToolStripMenuEx CreateChild(string _GroupName, string _Text, int _Value, bool _CheckParent, EventHandler ClickEvent, EventHandler ChangeEvent, EventHandler ClosedEvent)
        {
            ToolStripMenuEx ret = new ToolStripMenuEx();
            ret.Set(_GroupName, _Text, _Value, _CheckParent, ClickEvent, ChangeEvent, ClosedEvent);
            return ret;
        }
        /// <summary>
        /// Removes from the last index down so the indexes still to visit stay valid while the
        /// collection shrinks.
        /// </summary>
        public void RemoveChild()
        {
            if (DropDownItems.Count == 0)
            {
                return;
            }
            for (int loop = DropDownItems.Count - 1; loop >= 0; loop--)
            {
                DropDownItems.RemoveAt(loop);
            }
        }
        /// <summary>
        /// Removes each listed item from this item's direct drop-down only; nested items are not
        /// searched.
        /// </summary>
        public void RemoveChild(List<ToolStripMenuEx> Child)
        {
            if (Child == null || Child.Count == 0)
                return;
            if (DropDownItems.Count == 0)
            {
                return;
            }
            for (int loop = 0; loop < Child.Count; loop++)
            {
                DropDownItems.Remove(Child[loop]);
            }
        }
        /// <summary>
        /// Sets Checked on this item and recursively on every exact-type descendant.
        /// </summary>
        public void SetChecked(bool _Checked)
        {
            Checked = _Checked;
            for (int loop = 0; loop < DropDownItems.Count; loop++)
            {
                // The exact-type test skips separators, plain menu items and any subclass of this
                // type, so their subtrees are neither changed nor searched. The same test is used
                // in SetChecked(string, int), SetEnabled and GetItems.
                if (DropDownItems[loop].GetType() == typeof(ToolStripMenuEx))
                {
                    ((ToolStripMenuEx)DropDownItems[loop]).SetChecked(_Checked);
                }
            }
        }
        /// <summary>
        /// Depth-first search for the first leaf whose Name, ValueEnabled and Value all match; that
        /// leaf is checked and true is returned. Siblings after the match are not visited, and
        /// nothing is unchecked. Example: a root with "Size" children of values 0 to 3 gets
        /// SetChecked("Size", 2); the third child is checked, and the root only if that child's
        /// CheckParent is true. Items with children never match themselves, even when their name
        /// and value fit.
        /// </summary>
        public bool SetChecked(string _GroupName, int _Value)
        {
            if (Name == _GroupName && DropDownItems.Count == 0 && ValueEnabled && Value == _Value)
            {
                Checked = true;
                return true;
            }
            for (int loop = 0; loop < DropDownItems.Count; loop++)
            {
                if (DropDownItems[loop].GetType() == typeof(ToolStripMenuEx))
                {
                    if (((ToolStripMenuEx)DropDownItems[loop]).SetChecked(_GroupName, _Value) == true)
                    {
                        // Only the direct parent reacts to the matching child's flag. Higher up,
                        // the grandparent sees a true return and tests this item's own
                        // CheckParent.
                        if (((ToolStripMenuEx)DropDownItems[loop]).CheckParent == true)
                            Checked = true;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Propagates Enabled down the whole subtree of exact-type items.
        /// </summary>
        public void SetEnabled(bool _Enabled)
        {
            Enabled = _Enabled;
            for (int loop = 0; loop < DropDownItems.Count; loop++)
            {
                if (DropDownItems[loop].GetType() == typeof(ToolStripMenuEx))
                {
                    ((ToolStripMenuEx)DropDownItems[loop]).SetEnabled(_Enabled);
                }
            }
        }
        /// <summary>
        /// Collects the topmost items whose Name equals the group; once an item matches, its
        /// descendants are not searched. The caller supplies the list, which must not be null.
        /// </summary>
        public void GetItems(string _GroupName, List<ToolStripMenuEx> _Items)
        {
            if (Name == _GroupName)
            {
                _Items.Add(this);
                return;
            }
            for (int loop = 0; loop < DropDownItems.Count; loop++)
            {
                if (DropDownItems[loop].GetType() == typeof(ToolStripMenuEx))
                {
                    ((ToolStripMenuEx)DropDownItems[loop]).GetItems(_GroupName, _Items);
                }
            }
        }
        /// <summary>
        /// Value holds the position in the list, not the number, so a handler must look the number
        /// up in the same list. Text shows the number through double.ToString.
        /// </summary>
        public static void GetMenuValue(
            string GroupName,
            EventHandler ClickEvent,
            EventHandler ChangeEvent,
            EventHandler ClosedEvent,
            List<double> Value,
            out List<ToolStripMenuEx> Menu)
        {
            Menu = new List<ToolStripMenuEx>();
            for (int loop = 0; loop < Value.Count; loop++)
            {
                ToolStripMenuEx add = new ToolStripMenuEx();
                add.Name = GroupName;
                add.Text = Value[loop].ToString();
                add.ValueEnabled = true;
                add.Value = loop;
                add.Type = ImgeType.enNon;
                add.CheckParent = false;
                SetEvent(add, ClickEvent, ChangeEvent, ClosedEvent);
                Menu.Add(add);
            }
        }
        /// <summary>
        /// Works like GetMenuValue for strings: Value is the index and Text is the string itself.
        /// </summary>
        public static void GetMenuString(
            string GroupName,
            EventHandler ClickEvent,
            EventHandler ChangeEvent,
            EventHandler ClosedEvent,
            List<string> Str,
            out List<ToolStripMenuEx> Menu)
        {
            Menu = new List<ToolStripMenuEx>();
            for (int loop = 0; loop < Str.Count; loop++)
            {
                ToolStripMenuEx add = new ToolStripMenuEx();
                add.Name = GroupName;
                add.Text = Str[loop];
                add.ValueEnabled = true;
                add.Value = loop;
                add.Type = ImgeType.enNon;
                add.CheckParent = false;
                SetEvent(add, ClickEvent, ChangeEvent, ClosedEvent);
                Menu.Add(add);
            }
        }
        /// <summary>
        /// Text is empty so only the color swatch shows. Value stores the color itself as an int,
        /// so SetChecked compares packed colors rather than positions.
        /// </summary>
        public static void GetMenuColor(
            string GroupName,
            EventHandler ClickEvent,
            EventHandler ChangeEvent,
            EventHandler ClosedEvent,
            List<Color> ColorPallet,
            out List<ToolStripMenuEx> Menu)
        {
            Menu = new List<ToolStripMenuEx>();
            for (int loop = 0; loop < ColorPallet.Count; loop++)
            {
                ToolStripMenuEx add = new ToolStripMenuEx();
                add.Name = GroupName;
                add.Text = "";
                add.ValueEnabled = true;
                add.Value = Utility.ColorToInt(ColorPallet[loop]);
                add.Type = ImgeType.enColor;
                add.CheckParent = false;
                add.Dock = DockStyle.Fill;
                SetEvent(add, ClickEvent, ChangeEvent, ClosedEvent);
                Menu.Add(add);
            }
        }
        /// <summary>
        /// One item per DashStyle member except Custom, with the enum value as Value.
        /// </summary>
        public static void GetMenuLineStyle(
            string GroupName,
            EventHandler ClickEvent,
            EventHandler ChangeEvent,
            EventHandler ClosedEvent,
            out List<ToolStripMenuEx> Menu)
        {
            Menu = new List<ToolStripMenuEx>();
            foreach (int st in Enum.GetValues(typeof(DashStyle)))
            {
                if (st == (int)DashStyle.Custom)
                {
                    continue;
                }
                ToolStripMenuEx add = new ToolStripMenuEx();
                add.Name = GroupName;
                add.Text = "";
                add.ValueEnabled = true;
                add.Value = st;
                add.Type = ImgeType.enDash;
                add.CheckParent = false;
                add.Dock = DockStyle.Fill;
                SetEvent(add, ClickEvent, ChangeEvent, ClosedEvent);
                Menu.Add(add);
            }
        }
        /// <summary>
        /// The Type argument decides how the items paint; enCapStart draws them as start caps and
        /// enCapEnd as end caps.
        /// </summary>
        public static void GetMenuCapStyle(
            string GroupName,
            ImgeType Type,
            EventHandler ClickEvent,
            EventHandler ChangeEvent,
            EventHandler ClosedEvent,
            out List<ToolStripMenuEx> Menu)
        {
            Menu = new List<ToolStripMenuEx>();
            foreach (int st in Enum.GetValues(typeof(ShapeCapData.CapType)))
            {
                ToolStripMenuEx add = new ToolStripMenuEx();
                add.Name = GroupName;
                add.Text = "";
                add.ValueEnabled = true;
                add.Value = st;
                add.Type = Type;
                add.CheckParent = false;
                add.Dock = DockStyle.Fill;
                SetEvent(add, ClickEvent, ChangeEvent, ClosedEvent);
                Menu.Add(add);
            }
        }
        /// <summary>
        /// One item per ShapeMarkerStyle member, painted as that marker.
        /// </summary>
        public static void GetMenuMarkerStyle(
            string GroupName,
            EventHandler ClickEvent,
            EventHandler ChangeEvent,
            EventHandler ClosedEvent,
            out List<ToolStripMenuEx> Menu)
        {
            Menu = new List<ToolStripMenuEx>();
            foreach (int st in Enum.GetValues(typeof(ShapeMarkerStyle)))
            {
                ToolStripMenuEx add = new ToolStripMenuEx();
                add.Name = GroupName;
                add.Text = "";
                add.ValueEnabled = true;
                add.Value = st;
                add.Type = ImgeType.enMarker;
                add.CheckParent = false;
                add.Dock = DockStyle.Fill;
                SetEvent(add, ClickEvent, ChangeEvent, ClosedEvent);
                Menu.Add(add);
            }
        }
        /// <summary>
        /// Value is the index into FontFamily, so handlers must index the same list; a new list
        /// needs newly built items.
        /// </summary>
        public static void GetMenuFontName(
            string GroupName,
            EventHandler ClickEvent,
            EventHandler ChangeEvent,
            EventHandler ClosedEvent,
            List<FontFamily> FontFamily,
            out List<ToolStripMenuEx> Menu)
        {
            Menu = new List<ToolStripMenuEx>();
            for (int loop = 0; loop < FontFamily.Count; loop++)
            {
                ToolStripMenuEx add = new ToolStripMenuEx();
                add.Name = GroupName;
                add.Text = FontFamily[loop].Name;
                add.ValueEnabled = true;
                add.Value = loop;
                add.Type = ImgeType.enNon;
                add.CheckParent = false;
                SetEvent(add, ClickEvent, ChangeEvent, ClosedEvent);
                Menu.Add(add);
            }
        }
        /// <summary>
        /// Regular is skipped because it is the zero value and cannot be toggled as a flag. Value
        /// holds each style's bit and Text its enum name.
        /// </summary>
        public static void GetMenuFontStyle(
            string GroupName,
            EventHandler ClickEvent,
            EventHandler ChangeEvent,
            EventHandler ClosedEvent,
            out List<ToolStripMenuEx> Menu)
        {
            Menu = new List<ToolStripMenuEx>();
            foreach (int st in Enum.GetValues(typeof(FontStyle)))
            {
                if (st == (int)FontStyle.Regular)
                    continue;
                ToolStripMenuEx add = new ToolStripMenuEx();
                add.Name = GroupName;
                add.Text = ((FontStyle)st).ToString();
                add.ValueEnabled = true;
                add.Value = st;
                add.Type = ImgeType.enNon;
                add.CheckParent = false;
                add.Dock = DockStyle.Fill;
                SetEvent(add, ClickEvent, ChangeEvent, ClosedEvent);
                Menu.Add(add);
            }
        }
    }
}
