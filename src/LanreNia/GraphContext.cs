/*
 * Builds and drives the right-click menu for a graph: hint-marker actions, series removal and
 * styling, grid and background colours, audio playback, zoom, and grouped conversion commands.
 * Every command is passed to the owner as one of the public events rather than handled here. Each
 * time the menu opens, it first resets and disables its items, then raises OpeningReq with a fresh
 * EventArgsEx. The owner fills that object in, and its flags re-enable items while its series
 * lists are kept as the state for later clicks. Series-style events return copies of those kept
 * lists with one attribute overwritten. The filter submenus are rebuilt on each opening so the
 * current cut-off values stay listed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// Holds the graph context menu itself. Menu items carry an int in ToolStripMenuEx.Value, which
    /// the handlers cast back to Edit or GraphConvertType, or read as a frequency or decimation
    /// divisor.
    /// </summary>
    class GraphContext : ContextMenuStrip
    {
        /// <summary>
        /// Raised from OnOpening with an EventArgsEx whose menu flags start true. If no handler is
        /// attached, every command item stays disabled for that opening.
        /// </summary>
        public event EventHandler OpeningReq;

        /// <summary>
        /// These four and Click_SeriesRemove carry an empty EventArgs with this menu as sender.
        /// OnClick_Edit routes all of them except the copy event.
        /// </summary>
        public event EventHandler Click_HintMarkerCopy;
        public event EventHandler Click_HintMarkerOrigX;
        public event EventHandler Click_HintMarkerOrigY;
        public event EventHandler Click_HintMarkerOrigXY;

        public event EventHandler Click_SeriesRemove;
        /// <summary>
        /// Changed_Series, Closed_Series and Click_Series all carry an EventArgsEx holding copies
        /// of the series lists captured at opening.
        /// </summary>
        public event EventHandler Changed_Series;
        public event EventHandler Closed_Series;
        public event EventHandler Click_Series;
        public event EventHandler Click_GridColor;
        public event EventHandler Click_BackColor;
        public event EventHandler Click_PlayEnabled;
        public event EventHandler Click_Zoom;
        /// <summary>
        /// Shared by every conversion submenu. Unlike the other events, its sender is the clicked
        /// ToolStripMenuEx rather than this menu, and the args carry ConvertType plus, for extra
        /// filters, ExtraType.
        /// </summary>
        public event EventHandler Click_Convert;

        private readonly ToolStripMenuEx gHintMarkerCopy;
        private readonly ToolStripMenuEx gHintMarkerOrig;
        private readonly ToolStripSeparator gSep_1;
        private readonly ToolStripMenuEx gSeriesRemove;
        private readonly ToolStripSeparator gSep_2;
        private readonly ToolStripMenuEx gSeriesPlay;
        private readonly ToolStripSeparator gSep_3;
        private readonly ToolStrip_SeriesMenu gSeries;
        private readonly ToolStripMenuEx gGridColor;
        private readonly ToolStripMenuEx gBackColor;
        private readonly ToolStripSeparator gSep_4;
        private readonly ToolStripMenuEx gZoom;
        private readonly ToolStripSeparator gSep_5;
        private readonly ToolStripMenuEx gConvertBinary;
        private readonly ToolStripMenuEx gConvertLog;
        private readonly ToolStripMenuEx gConvertFft;
        private readonly ToolStripMenuEx gConvertSound;
        private readonly ToolStripMenuEx gConvertWavelet;
        private readonly ToolStripMenuEx gConvertFilter;
        private readonly ToolStripMenuEx gConvertFilterEx;
        private readonly ToolStripMenuEx gConvertMath;
        private readonly ToolStripMenuEx gConvertDecimate;

        /// <summary>
        /// Captured from the EventArgsEx filled by the OpeningReq handler. The lists are the
        /// handler's own instances, not copies, so they must stay valid until the menu closes.
        /// </summary>
        public bool gSeriesSyncEnabled;
        /// <summary>
        /// Indexes of the series the menu acts on. A count of exactly one makes OnOpening mark the
        /// current width, colour and marker in gSeries.
        /// </summary>
        public List<Int32> gSeriesIndex;
        public List<Int32> gStaSeriesWidth;
        public List<Color> gStaSeriesColor;
        public List<ShapeMarkerStyle> gStaSeriesMarker;
        public List<bool> gStaSeriesPlay;

        /// <summary>
        /// One argument type used both ways. On opening, the owner fills in series lists and the
        /// *MenuEnabled flags. Outgoing events fill only the fields that matter to them.
        /// </summary>
        public class EventArgsEx : EventArgs
        {
            public bool SeriesSyncEnabled;
            public List<Int32> SeriesIndex;
            public List<Int32> SeriesWidth;
            public List<Color> SeriesColor;
            public List<ShapeMarkerStyle> SeriesMarker;
            public List<bool> SeriesPlay;
            public bool Zoom;
            public GraphConvertType ConvertType;
            /// <summary>
            /// The four *MenuEnabled flags default to true, so an OpeningReq handler must set one
            /// to false to disable its group. SeriesSyncEnabled defaults to false, so audio play
            /// stays disabled unless the handler sets it.
            /// </summary>
            public bool HintMarkerMenuEnabled = true;
            public bool SeriesMenuEnabled = true;
            public bool ZoomMenuEnabled = true;
            public bool ConvertMenuEnabled = true;
            /// <summary>
            /// Set only for extra filter entries, which all share the value enFilterExtra and are
            /// told apart by their menu text.
            /// </summary>
            public string ExtraType = "";
        };

        /// <summary>
        /// Values stored in the Value of the move-to-origin children and of the remove item.
        /// OnClick_Edit switches on them, and a value not listed falls through without raising
        /// anything.
        /// </summary>
        public enum Edit
        {
            enNon = 0,
            enHintMarker_OrigX = 1,
            enHintMarker_OrigY = 2,
            enHintMarker_OrigXY = 3,

            enSeries_Remove = 4,
        };

        /// <summary>
        /// The order of the Items.Add calls fixes the top-to-bottom order of the menu, with
        /// separators between the groups. Each submenu is filled right after its parent item has
        /// been added.
        /// </summary>
        public GraphContext() : base()
        {
            // Hooks the base Opening event so the reset and the OpeningReq round trip run before
            // every display.
            Opening += new System.ComponentModel.CancelEventHandler(OnOpening);

            // Set takes a value of 0 here because this item has its own handler and never goes
            // through a switch on Value.
            gHintMarkerCopy = new ToolStripMenuEx();
            gHintMarkerCopy.Set("", GraphContextMenu.CopyAxis, 0, false, OnClick_HintMarkerCopy);
            Items.Add(gHintMarkerCopy);

            gHintMarkerOrig = new ToolStripMenuEx();
            gHintMarkerOrig.Text = GraphContextMenu.MoveToOrig;
            gSep_1 = new ToolStripSeparator();
            Items.Add(gHintMarkerOrig);
            Items.Add(gSep_1);

            gSeriesRemove = new ToolStripMenuEx();
            gSep_2 = new ToolStripSeparator();
            // The remove item shares OnClick_Edit with the move-to-origin children, and its
            // enSeries_Remove value selects the Click_SeriesRemove branch.
            gSeriesRemove.Set("", GraphContextMenu.RemoveSeries, (int)Edit.enSeries_Remove, false, OnClick_Edit);
            Items.Add(gSeriesRemove);
            Items.Add(gSep_2);

            // Adds the X, Y and XY children under gHintMarkerOrig. It has to run after that item
            // is created, and gHintMarkerOrig itself gets no click handler.
            SetMenu_Edit();

            // gSeries is given this menu's Items collection at this point in the build, between
            // the remove separator and the grid and background colour items. Its change, close and
            // click events are forwarded as this menu's series events.
            gSeries = new ToolStrip_SeriesMenu(Items);
            gSeries.Changed_Width += OnChanged_SeriesWidth;
            gSeries.Changed_Color += OnChanged_SeriesColor;
            gSeries.Changed_Marker += OnChanged_SeriesMarker;
            gSeries.Closed_Series += OnClosed_Series;
            gSeries.Click_Width += OnClick_SeriesWidth;
            gSeries.Click_Color += OnClick_SeriesColor;
            gSeries.Click_Marker += OnClick_SeriesMarker;

            gGridColor = new ToolStripMenuEx();
            gBackColor = new ToolStripMenuEx();
            gSep_3 = new ToolStripSeparator();
            gGridColor.Set("", GraphContextMenu.GridColor, 0, false, OnClick_GridColor);
            gBackColor.Set("", GraphContextMenu.BackColor, 0, false, OnClick_BackColor);
            Items.Add(gGridColor);
            Items.Add(gBackColor);
            Items.Add(gSep_3);

            gSeriesPlay = new ToolStripMenuEx();
            gSep_4 = new ToolStripSeparator();
            gSeriesPlay.Set("", GraphContextMenu.PlayAudio, 0, false, OnClick_PlayEnabled);
            Items.Add(gSeriesPlay);
            Items.Add(gSep_4);

            gZoom = new ToolStripMenuEx();
            gSep_5 = new ToolStripSeparator();
            gZoom.Set("", GraphContextMenu.Zoom, 0, false, OnClick_Zoom);
            Items.Add(gZoom);
            Items.Add(gSep_5);

            // The nine conversion parents get only a text label here. Their children, each tagged
            // with a GraphConvertType or a number, come from the SetMenu_* calls below.
            gConvertBinary = new ToolStripMenuEx();
            gConvertBinary.Text = GraphConvertName.GroupBinary;
            gConvertLog = new ToolStripMenuEx();
            gConvertLog.Text = GraphConvertName.GroupLog;
            gConvertFft = new ToolStripMenuEx();
            gConvertFft.Text = GraphConvertName.GroupFft;
            gConvertSound = new ToolStripMenuEx();
            gConvertSound.Text = GraphConvertName.GroupSound;
            gConvertWavelet = new ToolStripMenuEx();
            gConvertWavelet.Text = GraphConvertName.GroupWavelet;
            gConvertFilter = new ToolStripMenuEx();
            gConvertFilter.Text = GraphConvertName.GroupFilter;
            gConvertFilterEx = new ToolStripMenuEx();
            gConvertFilterEx.Text = GraphConvertName.GroupFilterEx;
            gConvertMath = new ToolStripMenuEx();
            gConvertMath.Text = GraphConvertName.GroupMath;
            gConvertDecimate = new ToolStripMenuEx();
            gConvertDecimate.Text = GraphConvertName.GroupDecimate;

            Items.Add(gConvertBinary);
            Items.Add(gConvertLog);
            Items.Add(gConvertFft);
            Items.Add(gConvertSound);
            Items.Add(gConvertWavelet);
            Items.Add(gConvertFilter);
            Items.Add(gConvertFilterEx);
            Items.Add(gConvertMath);
            Items.Add(gConvertDecimate);

            // Builds the initial content of each conversion submenu once. The binary labels and
            // the two filter submenus are refreshed again in OnOpening.
            SetMenu_Binary();
            SetMenu_Log();
            SetMenu_Fft();
            SetMenu_Sound();
            SetMenu_Wavelet();
            SetMenu_Filter();
            SetMenu_FilterEx();
            SetMenu_Math();
            SetMenu_Decimate();
        }

        /// <summary>
        /// Runs on every opening in a fixed order: reset the direct items, disable all command
        /// groups, ask the owner through OpeningReq, apply its flags and state, mark series and
        /// play checks, then refresh the conversion submenus. Without an OpeningReq handler, the
        /// stored series state from an earlier opening is kept and reused.
        /// </summary>
        private void OnOpening(object sender, EventArgs e)
        {
            // 子の初期値
            for (int row = 0; row < Items.Count; row++)
            {
                // An exact type comparison, so only direct items whose runtime type is
                // ToolStripMenuEx are reset. Separators and derived types are skipped. Both the
                // standard Checked and Enabled properties and the Set* methods are cleared, which
                // clears any check left from the last opening, such as zoom or play.
                if (Items[row].GetType() == typeof(ToolStripMenuEx))
                {
                    ((ToolStripMenuEx)Items[row]).Checked = false;
                    ((ToolStripMenuEx)Items[row]).Enabled = true;

                    ((ToolStripMenuEx)Items[row]).SetChecked(false);
                    ((ToolStripMenuEx)Items[row]).SetEnabled(true);
                }
            }

            // 無効
            gHintMarkerCopy.Enabled = false;
            // Disable by default so that a menu with no OpeningReq subscriber offers no commands.
            // The block after the event turns items back on from the args.
            gHintMarkerOrig.Enabled = false;
            gSeriesRemove.Enabled = false;
            gSeries.WidthEnabled = false;
            gSeries.ColorEnabled = false;
            gSeries.MarkerEnabled = false;
            gSeriesPlay.Enabled = false;
            gZoom.Enabled = false;
            gConvertBinary.Enabled = false;
            gConvertLog.Enabled = false;
            gConvertFft.Enabled = false;
            gConvertSound.Enabled = false;
            gConvertWavelet.Enabled = false;
            gConvertFilter.Enabled = false;
            gConvertFilterEx.Enabled = false;
            gConvertMath.Enabled = false;
            gConvertDecimate.Enabled = false;

            // お知らせ
            if (OpeningReq != null)
            {
                // A fresh args object each time, so every flag starts at its field default. Only
                // what the handler sets changes it.
                EventArgsEx arg = new EventArgsEx();
                OpeningReq(this, arg);

                // 有効
                gHintMarkerCopy.Enabled = arg.HintMarkerMenuEnabled;
                // Hint-marker, series, zoom and conversion groups each follow one flag. The play
                // item follows SeriesSyncEnabled instead of a menu flag.
                gHintMarkerOrig.Enabled = arg.HintMarkerMenuEnabled;
                gSeriesRemove.Enabled = arg.SeriesMenuEnabled;
                gSeries.WidthEnabled = arg.SeriesMenuEnabled;
                gSeries.ColorEnabled = arg.SeriesMenuEnabled;
                gSeries.MarkerEnabled = arg.SeriesMenuEnabled;
                gSeriesPlay.Enabled = arg.SeriesSyncEnabled;
                gZoom.Enabled = arg.ZoomMenuEnabled;
                gConvertBinary.Enabled = arg.ConvertMenuEnabled;
                gConvertLog.Enabled = arg.ConvertMenuEnabled;
                gConvertFft.Enabled = arg.ConvertMenuEnabled;
                gConvertSound.Enabled = arg.ConvertMenuEnabled;
                gConvertWavelet.Enabled = arg.ConvertMenuEnabled;
                gConvertFilter.Enabled = arg.ConvertMenuEnabled;
                gConvertFilterEx.Enabled = arg.ConvertMenuEnabled;
                gConvertMath.Enabled = arg.ConvertMenuEnabled;
                gConvertDecimate.Enabled = arg.ConvertMenuEnabled;

                // お知らせ：その他
                gSeriesSyncEnabled = arg.SeriesSyncEnabled;
                // These store the handler's list references. They become the base that
                // GetSeries*Arg and OnClosed_Series copy from.
                gSeriesIndex = arg.SeriesIndex;
                gStaSeriesWidth = arg.SeriesWidth;
                gStaSeriesColor = arg.SeriesColor;
                gStaSeriesMarker = arg.SeriesMarker;
                gStaSeriesPlay = arg.SeriesPlay;
                gZoom.Checked = arg.Zoom;

                // The first element of each list becomes the current value shown by gSeries. An
                // empty or null list leaves the previous value in place.
                if (arg.SeriesWidth != null && arg.SeriesWidth.Count > 0) gSeries.CrtWidth = arg.SeriesWidth[0];
                if (arg.SeriesColor != null && arg.SeriesColor.Count > 0) gSeries.CrtColor = arg.SeriesColor[0];
                if (arg.SeriesMarker != null && arg.SeriesMarker.Count > 0) gSeries.CrtMarker = arg.SeriesMarker[0];
            }

            // 系列
            if (gSeriesIndex != null && gSeriesIndex.Count == 1) gSeries.SetCheck(gSeries.CrtWidth, gSeries.CrtColor, gSeries.CrtMarker);

            // 音
            if (gSeriesPlay.Enabled)
            {
                // Play is checked only when every series has play on. For example, [true, false,
                // true] gives unchecked, and an empty list gives checked. The loop needs
                // gStaSeriesPlay to be non-null whenever SeriesSyncEnabled was true.
                bool allPlay = true;
                for (int idx = 0; idx < gStaSeriesPlay.Count; idx++)
                {
                    if (gStaSeriesPlay[idx] == false)
                    {
                        allPlay = false;
                        break;
                    }
                }
                // This check is what OnClick_PlayEnabled later reads through item.Checked to set
                // all flags at once.
                gSeriesPlay.Checked = allPlay;
            }

            // 子の更新
            UpDateMenu_Binary();
            // Rebuilds the IIR and FIR filter submenus so a cut-off value changed by an earlier
            // click appears as its own entry. UpDateMenu_Binary only relabels existing items.
            UpDateMenu_Filter();
            UpDateMenu_FilterEx();
        }

        /////////////////////
        // ヒントマーカー
        /////////////////////
        private void OnClick_HintMarkerCopy(object sender, EventArgs e)
        {
            // The sender is not needed here. The event carries an empty EventArgs.
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            if (Click_HintMarkerCopy != null) Click_HintMarkerCopy(this, new EventArgs());
        }

        /////////////////////
        // 編集
        /////////////////////
        private void SetMenu_Edit()
        {
            // All three children share the group name "Edit" and OnClick_Edit. Their Edit values
            // choose which origin event is raised.
            gHintMarkerOrig.AddChild("Edit", GraphContextMenu.MoveToOrigX, (int)Edit.enHintMarker_OrigX, false, OnClick_Edit);
            gHintMarkerOrig.AddChild("Edit", GraphContextMenu.MoveToOrigY, (int)Edit.enHintMarker_OrigY, false, OnClick_Edit);
            gHintMarkerOrig.AddChild("Edit", GraphContextMenu.MoveToOrigXY, (int)Edit.enHintMarker_OrigXY, false, OnClick_Edit);
        }

        /// <summary>
        /// Single dispatcher for the move-to-origin children and the remove item. It reads
        /// item.Value as Edit, and values not in the switch raise nothing.
        /// </summary>
        private void OnClick_Edit(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            switch ((Edit)item.Value)
            {
                case Edit.enHintMarker_OrigX: if (Click_HintMarkerOrigX != null) Click_HintMarkerOrigX(this, new EventArgs()); break;
                case Edit.enHintMarker_OrigY: if (Click_HintMarkerOrigY != null) Click_HintMarkerOrigY(this, new EventArgs()); break;
                case Edit.enHintMarker_OrigXY: if (Click_HintMarkerOrigXY != null) Click_HintMarkerOrigXY(this, new EventArgs()); break;

                case Edit.enSeries_Remove: if (Click_SeriesRemove != null) Click_SeriesRemove(this, new EventArgs()); break;
            }
        }

        /////////////////////
        // 系列
        /////////////////////
        private void OnChanged_SeriesWidth(object sender, EventArgs e)
        {
            // Changed_Series and Click_Series get the same payload from the same builders. The two
            // events differ only in which gSeries event triggered them.
            if (Changed_Series != null) Changed_Series(this, GetSeriesWidthArg(e));
        }

        private void OnChanged_SeriesColor(object sender, EventArgs e)
        {
            if (Changed_Series != null) Changed_Series(this, GetSeriesColorArg(e));
        }

        private void OnChanged_SeriesMarker(object sender, EventArgs e)
        {
            if (Changed_Series != null) Changed_Series(this, GetSeriesStyleArg(e));
        }

        /// <summary>
        /// Sends back unmodified copies of the width, colour and marker lists captured at opening.
        /// SeriesPlay and the flags keep their defaults. The three lists must have been supplied at
        /// opening, since the List copy constructor rejects null.
        /// </summary>
        private void OnClosed_Series(object sender, EventArgs e)
        {
            EventArgsEx arg = new EventArgsEx();
            arg.SeriesIndex = gSeriesIndex;
            // Copies are sent so a handler can change them without touching the snapshot held in
            // the gSta* fields.
            arg.SeriesWidth = new List<int>(gStaSeriesWidth);
            arg.SeriesColor = new List<Color>(gStaSeriesColor);
            arg.SeriesMarker = new List<ShapeMarkerStyle>(gStaSeriesMarker);

            if (Closed_Series != null) Closed_Series(this, arg);
        }

        /// <summary>
        /// Click handlers reuse the same builders as the change handlers, so both events carry
        /// identical contents for the same choice.
        /// </summary>
        private void OnClick_SeriesWidth(object sender, EventArgs e)
        {
            if (Click_Series != null) Click_Series(this, GetSeriesWidthArg(e));
        }

        private void OnClick_SeriesColor(object sender, EventArgs e)
        {
            if (Click_Series != null) Click_Series(this, GetSeriesColorArg(e));
        }

        private void OnClick_SeriesMarker(object sender, EventArgs e)
        {
            if (Click_Series != null) Click_Series(this, GetSeriesStyleArg(e));
        }

        /// <summary>
        /// Copies all three snapshot lists and overwrites every width with the one chosen in
        /// gSeries. Colours and markers keep their per-series values. For example, widths [1, 3, 2]
        /// and a chosen 4 give [4, 4, 4]. SeriesIndex is passed as the same list, not a copy.
        /// </summary>
        private EventArgsEx GetSeriesWidthArg(EventArgs e)
        {
            EventArgsEx arg = new EventArgsEx();
            arg.SeriesIndex = gSeriesIndex;
            arg.SeriesWidth = new List<int>(gStaSeriesWidth);
            arg.SeriesColor = new List<Color>(gStaSeriesColor);
            arg.SeriesMarker = new List<ShapeMarkerStyle>(gStaSeriesMarker);

            // e must be the ToolStrip_SeriesMenu.EventArgsEx raised by gSeries. Any other
            // EventArgs type fails this cast.
            ToolStrip_SeriesMenu.EventArgsEx arg2 = (ToolStrip_SeriesMenu.EventArgsEx)e;
            for (int idx = 0; idx < arg.SeriesWidth.Count; idx++) arg.SeriesWidth[idx] = arg2.Width;

            return arg;
        }

        /// <summary>
        /// Same pattern as GetSeriesWidthArg, but every colour entry is replaced by the chosen
        /// colour and widths and markers pass through as copies.
        /// </summary>
        private EventArgsEx GetSeriesColorArg(EventArgs e)
        {
            EventArgsEx arg = new EventArgsEx();
            arg.SeriesIndex = gSeriesIndex;
            arg.SeriesWidth = new List<int>(gStaSeriesWidth);
            arg.SeriesColor = new List<Color>(gStaSeriesColor);
            arg.SeriesMarker = new List<ShapeMarkerStyle>(gStaSeriesMarker);

            ToolStrip_SeriesMenu.EventArgsEx arg2 = (ToolStrip_SeriesMenu.EventArgsEx)e;
            for (int idx = 0; idx < arg.SeriesColor.Count; idx++) arg.SeriesColor[idx] = arg2.Color;

            return arg;
        }

        /// <summary>
        /// Same pattern again for the marker style. Only SeriesMarker is overwritten, with every
        /// entry set to arg2.Marker.
        /// </summary>
        private EventArgsEx GetSeriesStyleArg(EventArgs e)
        {
            EventArgsEx arg = new EventArgsEx();
            arg.SeriesIndex = gSeriesIndex;
            arg.SeriesWidth = new List<int>(gStaSeriesWidth);
            arg.SeriesColor = new List<Color>(gStaSeriesColor);
            arg.SeriesMarker = new List<ShapeMarkerStyle>(gStaSeriesMarker);

            ToolStrip_SeriesMenu.EventArgsEx arg2 = (ToolStrip_SeriesMenu.EventArgsEx)e;
            for (int idx = 0; idx < arg.SeriesMarker.Count; idx++) arg.SeriesMarker[idx] = arg2.Marker;

            return arg;
        }

        /////////////////////
        // グリッド・背景
        /////////////////////
        private void OnClick_GridColor(object sender, EventArgs e)
        {
            // Grid and background colour only signal the request. No colour value travels with the
            // event.
            if (Click_GridColor != null) Click_GridColor(this, new EventArgs());
        }

        private void OnClick_BackColor(object sender, EventArgs e)
        {
            if (Click_BackColor != null) Click_BackColor(this, new EventArgs());
        }

        /// <summary>
        /// Applies the play item's Checked state to every series. For example, a snapshot [true,
        /// false] with the item checked gives [true, true]. The count matches gStaSeriesPlay, which
        /// must be non-null because the item is enabled only when SeriesSyncEnabled was true.
        /// </summary>
        private void OnClick_PlayEnabled(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            // Copied so the stored snapshot stays as it was at opening.
            List<bool> newEnabled = new List<bool>(gStaSeriesPlay);

            // すべて操作
            for (int idx = 0; idx < newEnabled.Count; idx++) newEnabled[idx] = item.Checked;
            // Only SeriesPlay is filled in. SeriesIndex is not sent with this event.
            EventArgsEx newArg = new EventArgsEx();
            newArg.SeriesPlay = newEnabled;

            if (Click_PlayEnabled != null) Click_PlayEnabled(this, newArg);
        }

        /// <summary>
        /// Passes the item's Checked state as Zoom. OnOpening set that state from the owner's
        /// arg.Zoom.
        /// </summary>
        private void OnClick_Zoom(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            EventArgsEx arg = new EventArgsEx();
            arg.Zoom = item.Checked;

            if (Click_Zoom != null) Click_Zoom(this, arg);
        }

        /////////////////////
        // 変換
        /////////////////////
        private void SetMenu_Binary()
        {
            // Each entry becomes one child under gConvertBinary, in this order. Its Value is the
            // enum's int and its text comes from GraphConvertInfo.
            GraphConvertType[] convs = new GraphConvertType[] {
                GraphConvertType.enBinaryLogic,
                GraphConvertType.enBinaryAnalog,
                GraphConvertType.enBinaryNoiseDetect,
                GraphConvertType.enBinaryNoiseRemove,

                GraphConvertType.enBinaryDutyHi,
                GraphConvertType.enBinaryDutyLo,
                GraphConvertType.enBinaryFreqHi,
                GraphConvertType.enBinaryFreqLo,
                GraphConvertType.enBinaryFreqBoth,
                GraphConvertType.enBinaryTriangle,
                GraphConvertType.enBinaryInvert,
                
                GraphConvertType.enBinaryAccumHi,
                GraphConvertType.enBinaryAccumLo,
                GraphConvertType.enBinaryAccumBoth
            };

            // The group string comes from GraphConvertInfo for each type. UpDateMenu_Binary later
            // looks the items up with GraphConvertName.GroupBinary, so the two have to match.
            foreach (var conv in convs)
            {
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                gConvertBinary.AddChild(group, name, (int)conv, false, OnClick_Binary);
            }
        }

        /// <summary>
        /// Relabels three binary children with the settings now in GraphConvertInfo. Each label is
        /// rebuilt from the base name, so suffixes do not pile up over repeated openings.
        /// </summary>
        private void UpDateMenu_Binary()
        {
            List<ToolStripMenuEx> items = new List<ToolStripMenuEx>();
            // Collects the children under the GroupBinary group. Items are then found by Value, so
            // their position in the list does not matter.
            gConvertBinary.GetItems(GraphConvertName.GroupBinary, items);

            ToolStripMenuEx item;
            string parentName;

            item = items.Find(x => x.Value == (int)GraphConvertType.enBinaryAnalog);
            parentName = GraphConvertInfo.GetConvertName(GraphConvertType.enBinaryAnalog);
            // With automatic threshold on, the Auto suffix is used. Otherwise the threshold value
            // is shown in parentheses, for example a value of 2.5 shows as name(2.5).
            if (GraphConvertInfo.AnaThresholdAuto)
            {
                item.Text = parentName + GraphContextMenu.Auto;
            }
            else
            {
                item.Text = parentName + "(" + GraphConvertInfo.AnaThresholdValue.ToString() + ")";
            }

            // Both noise entries show the same NoiseWidth setting, formatted by
            // Utility.GetStrTime.
            item = items.Find(x => x.Value == (int)GraphConvertType.enBinaryNoiseDetect);
            parentName = GraphConvertInfo.GetConvertName(GraphConvertType.enBinaryNoiseDetect);
            item.Text = parentName + "(" + Utility.GetStrTime(GraphConvertInfo.NoiseWidth) + ")";

            item = items.Find(x => x.Value == (int)GraphConvertType.enBinaryNoiseRemove);
            parentName = GraphConvertInfo.GetConvertName(GraphConvertType.enBinaryNoiseRemove);
            item.Text = parentName + "(" + Utility.GetStrTime(GraphConvertInfo.NoiseWidth) + ")";
        }

        /// <summary>
        /// Value is the GraphConvertType assigned in SetMenu_Binary. The same cast-and-forward
        /// pattern is repeated for the log, FFT, sound, wavelet and math groups.
        /// </summary>
        private void OnClick_Binary(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = (GraphConvertType)item.Value;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void SetMenu_Log()
        {
            // The three log variants listed in menu order. Their handler only forwards the type.
            GraphConvertType[] convs = new GraphConvertType[]
                {
                    GraphConvertType.enLogX,
                    GraphConvertType.enLogY,
                    GraphConvertType.enLogXY
                };

            foreach (var conv in convs)
            {
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                gConvertLog.AddChild(group, name, (int)conv, false, OnClick_Log);
            }
        }

        private void OnClick_Log(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = (GraphConvertType)item.Value;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        /// <summary>
        /// FFT variants. They are built once in the constructor and, unlike the filters, are not
        /// rebuilt on opening.
        /// </summary>
        private void SetMenu_Fft()
        {
            GraphConvertType[] convs = new GraphConvertType[]
                {
                    GraphConvertType.enFft_A,
                    GraphConvertType.enFft_C,
                    GraphConvertType.enFft_Z
            };

            foreach (var conv in convs)
            {
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                gConvertFft.AddChild(group, name, (int)conv, false, OnClick_Fft);
            }
        }
        private void OnClick_Fft(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = (GraphConvertType)item.Value;
            
            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        /// <summary>
        /// Six sound variants listed in menu order. Selecting one sends only its GraphConvertType.
        /// </summary>
        private void SetMenu_Sound()
        {
            GraphConvertType[] convs = new GraphConvertType[]
            {
                GraphConvertType.enSoundLaFast,
                GraphConvertType.enSoundLaSlow,
                GraphConvertType.enSoundLcFast,
                GraphConvertType.enSoundLcSlow,
                GraphConvertType.enSoundLzFast,
                GraphConvertType.enSoundLzSlow
            };

            foreach (var conv in convs)
            {
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                gConvertSound.AddChild(group, name, (int)conv, false, OnClick_Sound);
            }
        }
        private void OnClick_Sound(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = (GraphConvertType)item.Value;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        /// <summary>
        /// Wavelet variants mirror the FFT list's A, C, Z suffixes and use the same forwarding
        /// handler.
        /// </summary>
        private void SetMenu_Wavelet()
        {
            GraphConvertType[] convs = new GraphConvertType[]
            {
                GraphConvertType.enWavelet_A,
                GraphConvertType.enWavelet_C,
                GraphConvertType.enWavelet_Z
            };

            foreach (var conv in convs)
            {
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                gConvertWavelet.AddChild(group, name, (int)conv, false, OnClick_Wavelet);
            }
        }

        private void OnClick_Wavelet(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = (GraphConvertType)item.Value;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        /// <summary>
        /// Builds one parent per IIR filter type, with no click handler of its own. Under each
        /// parent, AddFreq adds frequency children whose handler stores the chosen value as that
        /// filter's CutOff before raising Click_Convert. The eight blocks differ only in the enum
        /// value and the handler.
        /// </summary>
        private void SetMenu_Filter()
        {
            {
                GraphConvertType conv = GraphConvertType.enFilterIirLowPass;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                // This AddChild overload takes no handler and returns the new item, so the
                // filter-type entry is only a container for its frequency children.
                ToolStripMenuEx item0 = gConvertFilter.AddChild(group, name, (int)conv, false);

                // The filter's current SamplingType and CutOff decide whether AddFreq adds the
                // current cut-off as an extra entry.
                FilterIir iir = GraphConvertInfo.GetFilterIir(conv);
                AddFreq(item0, group, iir.SamplingType, iir.CutOff, OnClick_Filter_IirLowPass);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterIirHiPass;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilter.AddChild(group, name, (int)conv, false);

                FilterIir iir = GraphConvertInfo.GetFilterIir(conv);
                AddFreq(item0, group, iir.SamplingType, iir.CutOff, OnClick_Filter_IirHiPass);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterIirBandPass;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilter.AddChild(group, name, (int)conv, false);

                FilterIir iir = GraphConvertInfo.GetFilterIir(conv);
                AddFreq(item0, group, iir.SamplingType, iir.CutOff, OnClick_Filter_IirBandPass);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterIirNotch;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilter.AddChild(group, name, (int)conv, false);

                FilterIir iir = GraphConvertInfo.GetFilterIir(conv);
                AddFreq(item0, group, iir.SamplingType, iir.CutOff, OnClick_Filter_IirNotch);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterIirLowShelf;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilter.AddChild(group, name, (int)conv, false);

                FilterIir iir = GraphConvertInfo.GetFilterIir(conv);
                AddFreq(item0, group, iir.SamplingType, iir.CutOff, OnClick_Filter_IirLowShelf);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterIirHiShelf;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilter.AddChild(group, name, (int)conv, false);

                FilterIir iir = GraphConvertInfo.GetFilterIir(conv);
                AddFreq(item0, group, iir.SamplingType, iir.CutOff, OnClick_Filter_IirHiShelf);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterIirPeaking;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilter.AddChild(group, name, (int)conv, false);

                FilterIir iir = GraphConvertInfo.GetFilterIir(conv);
                AddFreq(item0, group, iir.SamplingType, iir.CutOff, OnClick_Filter_IirPeaking);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterIirAllPass;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilter.AddChild(group, name, (int)conv, false);

                FilterIir iir = GraphConvertInfo.GetFilterIir(conv);
                AddFreq(item0, group, iir.SamplingType, iir.CutOff, OnClick_Filter_IirAllPass);
            }
        }

        /// <summary>
        /// Clears and rebuilds the IIR submenu on every opening, so a cut-off stored by a previous
        /// click shows up among the fixed frequencies.
        /// </summary>
        private void UpDateMenu_Filter()
        {
            gConvertFilter.RemoveChild();
            SetMenu_Filter();
        }

        /// <summary>
        /// Adds one child per frequency, with the frequency truncated to int as both the label
        /// source and the Value. The click handlers write that Value back as the cut-off.
        /// </summary>
        private void AddFreq(ToolStripMenuEx Menu, string Group, FilterSampling Type, double FilterCutOff, EventHandler Handler)
        {
            // Fixed choices offered for every filter, whatever its sampling type.
            List<double> freqs = new List<double>() { 50, 500, 5000, 50000 };

            // Only these two sampling types also list the current cut-off. Duplicates are removed
            // and the list is sorted. For example, a cut-off of 1000 gives 50, 500, 1000, 5000,
            // 50000, while 500 leaves the four fixed values.
            if (Type == FilterSampling.enCutOff20 || Type == FilterSampling.enFix)
            {
                freqs.Add(FilterCutOff);
                freqs = freqs.Distinct().ToList();
                freqs.Sort();
            }

            // Distinct works on double values, so a cut-off such as 500.4 stays separate in the
            // list but is labelled and valued as 500 after the int cast.
            for (int idx = 0; idx < freqs.Count; idx++)
            {
                string name = Utility.GetStrFreq((int)freqs[idx]);

                // The int Value is what a click stores back into CutOff, so fractional cut-offs
                // are not carried through the menu.
                int value = (int)(freqs[idx]);
                Menu.AddChild(Group, name, value, false, Handler);
            }
        }

        /// <summary>
        /// Stores the clicked frequency as the low-pass cut-off in the shared GraphConvertInfo
        /// settings before notifying. A Click_Convert handler therefore already sees the new value,
        /// and the next opening lists it. The other IIR and FIR handlers below repeat this for
        /// their own filter type.
        /// </summary>
        private void OnClick_Filter_IirLowPass(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            // This is a write to shared state, not a value carried in the args. The event itself
            // only names the filter type.
            GraphConvertInfo.GetFilterIir(GraphConvertType.enFilterIirLowPass).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterIirLowPass;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_IirHiPass(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterIir(GraphConvertType.enFilterIirHiPass).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterIirHiPass;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_IirBandPass(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterIir(GraphConvertType.enFilterIirBandPass).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterIirBandPass;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_IirNotch(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterIir(GraphConvertType.enFilterIirNotch).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterIirNotch;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_IirLowShelf(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterIir(GraphConvertType.enFilterIirLowShelf).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterIirLowShelf;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_IirHiShelf(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterIir(GraphConvertType.enFilterIirHiShelf).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterIirHiShelf;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_IirPeaking(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterIir(GraphConvertType.enFilterIirPeaking).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterIirPeaking;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_IirAllPass(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterIir(GraphConvertType.enFilterIirAllPass).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterIirAllPass;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        /// <summary>
        /// Builds the four fixed FIR filter entries with their frequency children, the same way
        /// SetMenu_Filter does, but reading FilterFir settings.
        /// </summary>
        private void SetMenu_FilterEx()
        {
            {
                GraphConvertType conv = GraphConvertType.enFilterFirLowPass;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilterEx.AddChild(group, name, (int)conv, false);

                FilterFir fir = GraphConvertInfo.GetFilterFir(conv);
                AddFreq(item0, group, fir.SamplingType, fir.CutOff, OnClick_Filter_FirLowPass);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterFirHiPass;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilterEx.AddChild(group, name, (int)conv, false);

                FilterFir fir = GraphConvertInfo.GetFilterFir(conv);
                AddFreq(item0, group, fir.SamplingType, fir.CutOff, OnClick_Filter_FirHiPass);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterFirBandPass;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilterEx.AddChild(group, name, (int)conv, false);

                FilterFir fir = GraphConvertInfo.GetFilterFir(conv);
                AddFreq(item0, group, fir.SamplingType, fir.CutOff, OnClick_Filter_FirBandPass);
            }
            {
                GraphConvertType conv = GraphConvertType.enFilterFirNotch;
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                ToolStripMenuEx item0 = gConvertFilterEx.AddChild(group, name, (int)conv, false);

                FilterFir fir = GraphConvertInfo.GetFilterFir(conv);
                AddFreq(item0, group, fir.SamplingType, fir.CutOff, OnClick_Filter_FirNotch);
            }
        }

        /// <summary>
        /// Rebuilds the FIR submenu on every opening. After the fixed entries, each filter in
        /// GraphConvertInfo.FiltersExtra is appended by name, so the extra entries are taken from
        /// FiltersExtra each time.
        /// </summary>
        private void UpDateMenu_FilterEx()
        {
            gConvertFilterEx.RemoveChild();
            SetMenu_FilterEx();

            // Extra filters are added in the order FiltersExtra enumerates them, each through
            // AddMenu_FilterEx.
            foreach (var filter in GraphConvertInfo.FiltersExtra)
            {
                AddMenu_FilterEx(filter.Name);
            }
        }

        /// <summary>
        /// Same store-then-notify pattern as the IIR handlers, writing CutOff on the FIR low-pass
        /// settings.
        /// </summary>
        private void OnClick_Filter_FirLowPass(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterFir(GraphConvertType.enFilterFirLowPass).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterFirLowPass;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_FirHiPass(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterFir(GraphConvertType.enFilterFirHiPass).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterFirHiPass;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_FirBandPass(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterFir(GraphConvertType.enFilterFirBandPass).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterFirBandPass;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        private void OnClick_Filter_FirNotch(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            GraphConvertInfo.GetFilterFir(GraphConvertType.enFilterFirNotch).CutOff = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enFilterFirNotch;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        /// <summary>
        /// Every extra entry has Value enFilterExtra, so the menu text is what tells the receiver
        /// which extra filter was picked.
        /// </summary>
        private void OnClick_Filter_Extra (object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = (GraphConvertType)item.Value;
            // ExtraType carries the item's current Text, which is the name passed to
            // AddMenu_FilterEx.
            arg.ExtraType = item.Text;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        /// <summary>
        /// Appends one named extra filter entry under the FIR submenu, in the GroupFilterEx group.
        /// On the next opening the submenu is rebuilt from FiltersExtra.
        /// </summary>
        public void AddMenu_FilterEx(string FilterStr)
        {
            string group = GraphConvertName.GroupFilterEx;

            // No frequency children are added here, so the entry itself is clickable and routes to
            // OnClick_Filter_Extra.
            gConvertFilterEx.AddChild(group, FilterStr, (int)GraphConvertType.enFilterExtra, false, OnClick_Filter_Extra);
        }

        /// <summary>
        /// Math conversions, each a single clickable child with no sub-choices.
        /// </summary>
        private void SetMenu_Math()
        {
            GraphConvertType[] convs = new GraphConvertType[]
            {
                GraphConvertType.enMath_TimeIntegral,
                GraphConvertType.enMath_TimeDiff,
                GraphConvertType.enMath_Integral,
                GraphConvertType.enMath_Diff,
                GraphConvertType.enMath_Arithmetic
            };

            foreach (var conv in convs)
            {
                string group = GraphConvertInfo.GetConvertGroup(conv);
                string name = GraphConvertInfo.GetConvertName(conv);
                gConvertMath.AddChild(group, name, (int)conv, false, OnClick_Math);
            }
        }

        /// <summary>
        /// Forwards the math type unchanged. Any further parameters are left to the Click_Convert
        /// handler.
        /// </summary>
        private void OnClick_Math(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = (GraphConvertType)item.Value;
            
            if (Click_Convert != null) Click_Convert(sender, arg);
        }

        /// <summary>
        /// The decimation children use the divisor as their Value, not a GraphConvertType. The
        /// group name still comes from enDecimate.
        /// </summary>
        private void SetMenu_Decimate()
        {
            string group = GraphConvertInfo.GetConvertGroup(GraphConvertType.enDecimate);

            // Labels and values must stay paired: "1/10" carries 10, "1/100" carries 100, and so
            // on up to 10000.
            gConvertDecimate.AddChild(group, "1/10", 10, false, OnClick_Decimate);
            gConvertDecimate.AddChild(group, "1/100", 100, false, OnClick_Decimate);
            gConvertDecimate.AddChild(group, "1/1000", 1000, false, OnClick_Decimate);
            gConvertDecimate.AddChild(group, "1/10000", 10000, false, OnClick_Decimate);

        }

        /// <summary>
        /// Stores the clicked divisor in the shared GraphInfo.DecimateInterval, then raises
        /// Click_Convert with enDecimate. For example, choosing "1/1000" sets the interval to 1000
        /// before the handler runs.
        /// </summary>
        private void OnClick_Decimate(object sender, EventArgs e)
        {
            ToolStripMenuEx item = (ToolStripMenuEx)sender;
            // Set before the event so the Click_Convert handler reads the new interval. The args
            // carry only the type, not the divisor.
            GraphInfo.DecimateInterval = item.Value;

            EventArgsEx arg = new EventArgsEx();
            arg.ConvertType = GraphConvertType.enDecimate;

            if (Click_Convert != null) Click_Convert(sender, arg);
        }
    }
}
