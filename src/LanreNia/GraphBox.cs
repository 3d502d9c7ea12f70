/*
 * GraphBox is a ShapeBox canvas that draws one GraphSeries and layers extra controls on top of it:
 * a hint label and marker for the nearest data point, cursor and measurement tool bars, context
 * menus and, for video data, a seek bar. Mouse input is routed by gMouseMode. Normal and edit
 * modes go to the base canvas behaviour, shape modes draw or area-select shape objects, and a
 * press that never moves more than gOneClickWidth pixels is treated as a click that selects a
 * series. Canvas moves and zooms are turned into plot-space deltas and raised as sync events, so
 * other boxes can follow through PlotMoveSync, PlotScaleSync and PlotSyncEnd. The series' canvas
 * scale object is shared with the tool bar and is re-read after conversions. ShowHint records
 * gHintDataIndex, and selection, cursor choice and the graph menu all depend on it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// A graph view built on the shape canvas. It is also the owner the tool bar calls back through
    /// the OnTool* handlers. It has two constructors: one with no arguments that has no top parent
    /// and builds an empty series, and one that binds an existing series and, for video data, a
    /// seek bar.
    /// </summary>
    public class GraphBox : ShapeBox, IToolOwner<GraphBox>
    {
        #region Event

        /// <summary>
        /// Raised at the end of CanvasMove. EventArgsEx.MovePlotDelta carries the move in plot
        /// units rather than pixels, so a listener can pass it straight to PlotMoveSync on another
        /// box whose pixel scale may differ.
        /// </summary>
        public event EventHandler CanvasMoveSyncEx;
        /// <summary>
        /// Raised by CanvasScale after a zoom passes the range check. ScalePlotPos holds the zoom
        /// centre in plot units and Scale holds the factors, which together match the arguments of
        /// PlotScaleSync.
        /// </summary>
        public event EventHandler CanvasScaleSyncEx;
        /// <summary>
        /// Raised from DrawImage only when the draw status is enDeformEnd, with the box Id in
        /// EventArgsEx. This tells synced boxes that a move or zoom gesture is over.
        /// </summary>
        public event EventHandler CanvasSyncEndEx;

        /// <summary>
        /// The tool mouse events carry the box Id and the screen position of the pointer. They are
        /// raised only for tools that are not in the cursor group and only while the box has a
        /// parent; see OnToolDown, OnToolMove and OnToolUp. MoveToolCur also raises
        /// GraphToolMouseMove, with the vertical cursor bar as sender.
        /// </summary>
        public event EventHandler GraphToolMouseDown;
        public event EventHandler GraphToolMouseMove;
        public event EventHandler GraphToolMouseUp;
        public event EventHandler GraphToolMoveByKey;
        public event KeyEventHandler GraphToolKeyDownEx;

        /// <summary>
        /// SeriesSelect fires when a click toggles a series; SeriesDragStart fires when a press
        /// lands on an already selected series in normal mode; ShapeSelect fires when a shape is
        /// hit or newly drawn.
        /// </summary>
        public event EventHandler SeriesSelect;
        public event EventHandler SeriesDragStart;
        public event EventHandler ShapeSelect;

        /// <summary>
        /// These mouse events are raised again with coordinates converted into gTopParent's client
        /// space. They are raised only when a top parent was supplied, so they stay silent for a
        /// box built with the parameterless constructor.
        /// </summary>
        public event MouseEventHandler MouseDownEx;
        public event MouseEventHandler MouseMoveEx;
        public event MouseEventHandler MouseUpEx;

        /// <summary>
        /// Raised for a press and release that stayed within gOneClickWidth pixels. OnMouseUp
        /// raises it in edit and shape modes. AutoCanvasStop raises it when the click hits no
        /// series.
        /// </summary>
        public event EventHandler OneClickSelect;

        /// <summary>
        /// OnGraphOpeningReq raises this with an empty EventArgsEx and reads back GraphData, so the
        /// listener decides which graphs are checked for convertibility.
        /// </summary>
        public event EventHandler SelectGraphRequest;
        public event EventHandler Changed_Series;
        public event EventHandler Click_SeriesRemove;
        public event EventHandler Click_PlayEnabled;
        public event EventHandler Click_BackColor;
        public event EventHandler Click_Zoom;
        public event EventHandler Click_Convert;

        /// <summary>
        /// The seek events repeat the seek bar's own events with this box as sender. Move and
        /// origin-move also make the seek bar visible.
        /// </summary>
        public event EventHandler SeekMove;
        public event EventHandler SeekMoveEnd;
        public event EventHandler SeekOrgMove;
        public event EventHandler SeekOrgMoveEnd;
        public event EventHandler SeekPlayClickOn;
        public event EventHandler SeekPlayClickOff;
        public event EventHandler SeekPauseClickOn;
        public event EventHandler SeekPauseClickOff;
        public event EventHandler SeekStepBackClick;
        public event EventHandler SeekStepFwdClick;

        /// <summary>
        /// Raised first whenever any of the three context menus is about to open, before the menu
        /// state is filled in.
        /// </summary>
        public event EventHandler PlayStopReq;

        /// <summary>
        /// Passed to GraphMessage and to every series conversion, so warnings and errors from this
        /// box and from its series reach the same listeners.
        /// </summary>
        public event EventHandler MessageEvent;
        #endregion

        #region Field

        /// <summary>
        /// Stays null with the parameterless constructor; every place that raises a MouseXxxEx
        /// event checks it first.
        /// </summary>
        private readonly Control gTopParent;

        /// <summary>
        /// Read-only, but the data constructor replaces this default instance with the supplied
        /// series before Create runs, so every later call works on the caller's series.
        /// </summary>
        private readonly GraphSeries gSeries = new GraphSeries();

        /// <summary>
        /// gHint shows the nearest point's coordinates next to the cursor; gHintMarker is a small
        /// square centred on that point. Both are child controls of the box.
        /// </summary>
        private LabelEx gHint;
        private Marker gHintMarker;

        /// <summary>
        /// Coordinates of the last marked point, formatted with the hint digit setting.
        /// OnHintMarker_CopyXY copies these strings as they are.
        /// </summary>
        private readonly String[] gHintXY = new String[2];
        /// <summary>
        /// Unformatted data values of the last marked point. The origin menu items convert these
        /// back to plot units.
        /// </summary>
        private readonly Double[] gHintXY_Data = new Double[2];
        /// <summary>
        /// Series point index under the hint marker, or -1 when none. ShowHint resets it on every
        /// call, and selection, dragging, cursor choice and the graph menu all read it.
        /// </summary>
        private Int32 gHintDataIndex = -1;

        /// <summary>
        /// When false, ShowHint still places the marker and stores the coordinates but keeps the
        /// label hidden.
        /// </summary>
        private bool gHintEnabled = true;

        /// <summary>
        /// Pixel read from a shape's background image under the cursor during OnMouseMove.
        /// ShowLabelText appends it only while the enabled flag is set, and the flag is cleared at
        /// the start of every move.
        /// </summary>
        private bool gShapeRgbEnabled;
        private Color gShapeRgb = Color.White;

        /// <summary>
        /// The current interaction mode. SetStatus forces it to enNormal for wavelet, bitmap and
        /// video data.
        /// </summary>
        private GraphMouseMode gMouseMode;
        /// <summary>
        /// Set to enMoveStart while a shape or area-select drag is in progress and reset to
        /// enStandby when it ends. Shape hover and hit handling through Snach only runs in standby.
        /// </summary>
        private GraphMouseState gMouseState = GraphMouseState.enStandby;

        /// <summary>
        /// The one-click tracker: enMoveStart from each press until the pointer moves
        /// gOneClickWidth or more pixels on either axis (then enMoveCont), and back to enStandby
        /// after release handling.
        /// </summary>
        private GraphMouseState gOneClickState = GraphMouseState.enStandby;
        private readonly Int32 gOneClickWidth = 3;

        /// <summary>
        /// The last location seen by any mouse handler. OnMouseMove drops events whose location
        /// equals it, so repeated moves to the same pixel do no work.
        /// </summary>
        private Point gMouseOldPoint;

        /// <summary>
        /// True between a successful DeformStart and DeformEnd. While it is set, GetCursor keeps
        /// the current cursor in shape modes instead of switching to the cross.
        /// </summary>
        private bool gMouseDeform;

        /// <summary>
        /// Always created, but only added to Controls and wired for video data; for other data it
        /// stays a detached control whose properties are still written by FrameEnabled and read by
        /// the video menu.
        /// </summary>
        private readonly SeekBarPanel gSeek = new SeekBarPanel();

        private GraphContext gMenuGraph;
        private VideoContext gMenuVideo;
        private Utility_ToolMenu gMenuTool;
        private Utility_ShapeMenu gMenuShape;
        private ColorDialog gColorDialog;

        private Utility_ToolsBar<GraphBox> gGraphTools;

        /// <summary>
        /// When true, right-press context menus and the hover hint are suppressed and the label
        /// shows placeholder text; turning it on also clears the series selection.
        /// </summary>
        private bool gAudioPlayHide;

        /// <summary>
        /// Toggled only through the zoom menu items or the Zoom property; the box itself does
        /// nothing with it except report it back to the menus and raise Click_Zoom.
        /// </summary>
        private bool gZoom;

        /// <summary>
        /// Copy of the last canvas that the series drew. When the series declines to draw,
        /// DrawGraph stretches this copy over the box instead of leaving the canvas as it is.
        /// </summary>
        private Bitmap gOldCanvasBitmap;

        /// <summary>
        /// The base class MouseState captured at press time. AutoCanvasStop treats the gesture as a
        /// click only if this was enStandby.
        /// </summary>
        private ShapeMouseState gOneClickBaseState;

        /// <summary>
        /// Where the current press began; the one-click threshold is measured from here.
        /// </summary>
        private Point gOneClickStaPoint;

        #endregion

        #region Constructor / Destructor

        public GraphBox()
        {
            Create();
        }

        /// <summary>
        /// Binds the box to an existing series and uses Id for the base canvas. Series
        /// notifications from the video player are hooked here, not in Create, so the parameterless
        /// constructor never receives them.
        /// </summary>
        public GraphBox(Control TopParent, Int32 Id, GraphSeries Data) : base(Id)
        {
            gTopParent = TopParent;

            gSeries = Data;
            // AddNewHide is held true on the series only while Create runs and is set to false
            // afterwards, whatever it was before.
            gSeries.AddNewHide = true;
            Create();
            gSeries.AddNewHide = false;

            gSeries.NotifyVideoPlayer += new EventHandler(OnNotifyVideoPlayer);
            gSeries.ErrorVideoPlayer += new EventHandler(OnErrorVideoPlayer);

            // Video setup: the seek range runs from 0 to the series' last time in seconds, and the
            // bar is docked at the bottom but stays hidden until a mouse move or a seek drag shows
            // it.
            if (gSeries.DataType == DataType.enDataVideo)
            {
                gSeek.Start = 0.0;
                gSeek.End = gSeries.LastTimeSec;
                gSeek.Dock = DockStyle.Bottom;
                gSeek.Visible = false;

                gSeek.SeekMove += new EventHandler(OnSeekMove);
                gSeek.SeekMoveEnd += new EventHandler(OnSeekMoveEnd);

                gSeek.OrgMove += new EventHandler(OnSeekOrgMove);
                gSeek.OrgMoveEnd += new EventHandler(OnSeekOrgMoveEnd);

                gSeek.PlayClickOn += new EventHandler(OnSeekPlayClickOn);
                gSeek.PlayClickOff += new EventHandler(OnSeekPlayClickOff);
                gSeek.PauseClickOn += new EventHandler(OnSeekPauseClickOn);
                gSeek.PauseClickOff += new EventHandler(OnSeekPauseClickOff);

                gSeek.StepBackClick += new EventHandler(OnSeekStepBackClick);
                gSeek.StepFwdClick += new EventHandler(OnSeekStepFwdClick);

                Controls.Add(gSeek);
                gSeek.BringToFront();

                // Both the recording and playback rates start at the rate stored in the series. If
                // the series reports none, the seek bar keeps its own defaults.
                Double RecordFrameRate;
                if (gSeries.GetFrameRate(out RecordFrameRate))
                {
                    gSeek.RecordFrameRate = RecordFrameRate;
                    gSeek.PlayFrameRate = RecordFrameRate;
                }
            }
        }

        /// <summary>
        /// Shared setup for both constructors. It builds the menus, hint controls and tool bar, and
        /// wires menu events to handlers. The tool bar takes this box's Id and the series' canvas
        /// scale object, so Create must run after gSeries is set.
        /// </summary>
        private void Create()
        {
            ResizeScale = true;

            GridType = ShapeGridStyle.enNon;
            GridInterval = 1;
            gShapePenData.FillColor = Color.White;

            DrawPrefer = ShapeDrawPref.enSelect;

            // The built-in context menu is cleared; ContextGraph and ContextShape show the custom
            // menus by hand on a right press.
            ContextMenuStrip = null;
            gMenuGraph = new GraphContext();
            gMenuVideo = new VideoContext();
            gMenuTool = new Utility_ToolMenu();
            gMenuShape = new Utility_ShapeMenu();

            gMenuGraph.OpeningReq += new EventHandler(OnGraphOpeningReq);
            gMenuGraph.Click_HintMarkerCopy += new EventHandler(OnHintMarker_CopyXY);
            gMenuGraph.Click_HintMarkerOrigX += new EventHandler(OnHintMarker_OrigX);
            gMenuGraph.Click_HintMarkerOrigY += new EventHandler(OnHintMarker_OrigY);
            gMenuGraph.Click_HintMarkerOrigXY += new EventHandler(OnHintMarker_OrigXY);
            gMenuGraph.Click_SeriesRemove += new EventHandler(OnSeries_Remove);
            // Changed, Closed and Click of the series menu all go to OnSeries, so each change
            // while the menu is open and the final close or click apply the same width, colour and
            // marker lists.
            gMenuGraph.Changed_Series += new EventHandler(OnSeries);
            gMenuGraph.Closed_Series += new EventHandler(OnSeries);
            gMenuGraph.Click_Series += new EventHandler(OnSeries);
            gMenuGraph.Click_GridColor += new EventHandler(OnGridColor);
            gMenuGraph.Click_BackColor += new EventHandler(OnBackColor);
            gMenuGraph.Click_PlayEnabled += new EventHandler(OnPlayEnabled);
            gMenuGraph.Click_Zoom += new EventHandler(OnZoom);
            gMenuGraph.Click_Convert += new EventHandler(OnGraphConvert);

            gMenuVideo.OpeningReq += new EventHandler(OnVideoOpeningReq);
            gMenuVideo.Click_GridColor += new EventHandler(OnGridColor);
            gMenuVideo.Click_BackColor += new EventHandler(OnBackColor);
            gMenuVideo.Click_Zoom += new System.EventHandler(OnZoom);
            gMenuVideo.Click_RecordFps += new System.EventHandler(OnRecordFps);
            gMenuVideo.Click_PlayFps += new System.EventHandler(OnPlayFps);
            gMenuVideo.Changed_Convert += new System.EventHandler(OnVideoConvert);
            gMenuVideo.Closed_Convert += new System.EventHandler(OnVideoConvert);
            gMenuVideo.Click_Convert += new System.EventHandler(OnVideoConvert);

            gMenuTool.ClickCopy += new EventHandler(OnTool_Copy);

            gMenuShape.OpeningReq += new EventHandler(OnShapeOpeningReq);
            // Pen and cap changes, closes and clicks all route to OnShape_Pen, and font events to
            // OnShape_Font, so each intermediate change is applied as well as the final one.
            gMenuShape.Changed_Pen += new EventHandler(OnShape_Pen);
            gMenuShape.Closed_Pen += new EventHandler(OnShape_Pen);
            gMenuShape.Click_Pen += new EventHandler(OnShape_Pen);
            gMenuShape.Changed_Cap += new EventHandler(OnShape_Pen);
            gMenuShape.Closed_Cap += new EventHandler(OnShape_Pen);
            gMenuShape.Click_Cap += new EventHandler(OnShape_Pen);
            gMenuShape.Changed_Font += new EventHandler(OnShape_Font);
            gMenuShape.Closed_Font += new EventHandler(OnShape_Font);
            gMenuShape.Click_Font += new EventHandler(OnShape_Font);
            gMenuShape.Click_BringToTop += new EventHandler(OnShape_BringToTop);
            gMenuShape.Click_BringToBack += new EventHandler(OnShape_BringToBack);

            gHint = new LabelEx
            {
                BackColor = Color.White,
                Height = CommonValue.HintHeight,
                TextPadding = 0,
                Visible = false
            };
            Controls.Add(gHint);

            // Marker size is GraphMarkerWidth scaled by the DPI factor and truncated to whole
            // pixels. Its mouse events feed this box's own handlers, which swap the Marker sender
            // for this, so pressing on the marker behaves like pressing on the graph.
            gHintMarker = new Marker
            {
                FillColor = Color.Black,
                Bounds = new Rectangle(0, 0, (Int32)(CommonValue.GraphMarkerWidth * AppInfo.AppSetting.DpiScale()),
                    (Int32)(CommonValue.GraphMarkerWidth * AppInfo.AppSetting.DpiScale())),
                Visible = false
            };
            gHintMarker.MouseDownEx += new MouseEventHandler(OnMouseDown);
            gHintMarker.MouseMoveEx += new MouseEventHandler(OnMouseMove);
            gHintMarker.MouseUpEx += new MouseEventHandler(OnMouseUp);
            gHintMarker.MouseWheelEx += new MouseEventHandler(OnMouseWheel);
            Controls.Add(gHintMarker);

            // The tool bar subscribes to this box through AddEvent and shares the series' canvas
            // scale object, so tool positions follow the graph's scale without copying it.
            gGraphTools = new Utility_ToolsBar<GraphBox>(this) { Id = Id };
            gGraphTools.AddEvent(this);
            gGraphTools.CanvasScale = gSeries.GetCanvasScaleRef();
            gGraphTools.SetMoveEnabled(GraphCanvasConst.ToolMoveEnabled);
            SetGraphToolShowType();

            gShapePenData.FillColor = Color.White;
        }

        Boolean gDisposed;
        /// <summary>
        /// The gDisposed flag makes repeated calls harmless. Children are taken out of Controls
        /// before they are disposed, and the series is cleared when disposing managed resources.
        /// </summary>
        protected override void Dispose(Boolean Disposing)
        {
            if (!gDisposed)
            {
                if (Disposing)
                {
                    Controls.Remove(gHint);
                    Controls.Remove(gHintMarker);
                    Controls.Remove(gSeek);

                    gSeries?.Clear();

                    gHint?.Dispose();
                    gHintMarker?.Dispose();

                    gMenuGraph?.Dispose();
                    gMenuTool?.Dispose();
                    gMenuShape?.Dispose();

                    gColorDialog?.Dispose();

                    gGraphTools?.Dispose();
                    gOldCanvasBitmap?.Dispose();

                    gSeek?.Dispose();
                }

                gDisposed = true;
                base.Dispose(Disposing);
            }
        }
        #endregion

        #region Other
        /// <summary>
        /// In shape modes keys go to the base canvas handling. Otherwise any Shift or Alt
        /// combination is ignored, no Ctrl combination acts, and of the unmodified keys only Delete
        /// has an effect: it raises Click_SeriesRemove, as the graph menu's remove item does.
        /// </summary>
        protected override void OnKeyDown(Object sender, KeyEventArgs e)
        {
            if (gMouseMode == GraphMouseMode.enShapeLineFit ||
                gMouseMode == GraphMouseMode.enShapeExpFit ||
                gMouseMode == GraphMouseMode.enShapeRectMemo ||
                gMouseMode == GraphMouseMode.enShapeLine ||
                gMouseMode == GraphMouseMode.enShapeCircle ||
                gMouseMode == GraphMouseMode.enShapeAreaSelect ||
                gMouseMode == GraphMouseMode.enShapeAreaRemove)
            {
                base.OnKeyDown(sender, e);
            }
            else
            {
                if (e.Shift == false && e.Alt == false)
                {
                    if (e.Control == true)
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.C:
                                {
                                    break;
                                }
                            case Keys.V:
                                {
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                    }
                    else
                    {
                        switch (e.KeyCode)
                        {
                            case Keys.Escape:
                            case Keys.Left:
                            case Keys.Up:
                            case Keys.Right:
                            case Keys.Down:
                            case Keys.Select:
                            case Keys.Print:
                            case Keys.Execute:
                            case Keys.Snapshot:
                            case Keys.Insert:
                                {
                                    break;
                                }
                            case Keys.Delete:
                                {
                                    Click_SeriesRemove?.Invoke(this, new EventArgs());
                                    break;
                                }
                            case Keys.Help:
                            case Keys.D0:
                            case Keys.D1:
                            case Keys.D2:
                            case Keys.D3:
                            case Keys.D4:
                            default:
                                {
                                    break;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes tool key presses on unchanged, keeping the tool's own sender.
        /// </summary>
        public void OnToolKeyDownEx(Object sender, KeyEventArgs e)
        {
            GraphToolKeyDownEx?.Invoke(sender, e);
        }

        /// <summary>
        /// The hint is hidden because its position was computed for the old size. The cursor bars
        /// are resized and the graph is redrawn for the new client area.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            HideHint();
            gGraphTools.ResizeCursor();
            DrawGraph();
        }
        #endregion

        #region Property
        public GraphSeries Series
        {
            get { return gSeries; }
        }

        /// <summary>
        /// Like most properties here, the setter returns early when the value is unchanged, so a
        /// redraw happens only on a real change.
        /// </summary>
        public Boolean MarkerEnabled
        {
            get { return gSeries.MarkerEnabled; }
            set
            {
                if (gSeries.MarkerEnabled == value) return;
                gSeries.MarkerEnabled = value;
                DrawGraph();
            }
        }

        public Boolean GridEnabled
        {
            get { return gSeries.GridEnabled; }
            set
            {
                if (gSeries.GridEnabled == value) return;
                gSeries.GridEnabled = value;
                DrawGraph();
            }
        }

        public GraphType GraphType
        { get { return gSeries.GraphType; } }

        public DataType DataType
        { get { return gSeries.DataType; } }

        /// <summary>
        /// Besides redrawing, it marks the series data as changed, since sync affects what the
        /// series computes before it draws.
        /// </summary>
        public Boolean SyncEnabled
        {
            get { return gSeries.SyncEnabled; }
            set
            {
                if (gSeries.SyncEnabled == value) return;
                gSeries.SyncEnabled = value;
                gSeries.DataChanged = true;
                DrawGraph();
            }
        }

        public String MainTitle
        {
            get { return gSeries.MainTitle; }
            set
            {
                if (gSeries.MainTitle == value) return;
                gSeries.MainTitle = value;
            }
        }

        public List<String> SubTitle
        {
            get { return gSeries.SubTitle; }
            set { gSeries.SubTitle = value; }
        }

        /// <summary>
        /// Setting true hides the hint every time and also hides the seek bar of a video box unless
        /// the bar is busy. The flags on the series and the tool bar are then written only if
        /// either differs.
        /// </summary>
        public Boolean OutOfAreaHide
        {
            set
            {
                if (value)
                {
                    if (gSeries.DataType== DataType.enDataVideo)
                    {
                        if (!gSeek.Busy) gSeek.Visible = false;
                    }
                    HideHint();
                }

                if (gSeries.OutOfAreaHide == value && gGraphTools.OutOfAreaHide == value) return;
                gSeries.OutOfAreaHide = value;
                gGraphTools.OutOfAreaHide = value;
            }
        }

        /// <summary>
        /// Hides or shows series and tools together while the canvas is being deformed. CanvasMove
        /// and CanvasScale set both flags directly, and AutoCanvasStop clears them.
        /// </summary>
        public Boolean DeformHide
        {
            get { return gSeries.DeformHide; }
            set
            {
                if (gSeries.DeformHide == value && gGraphTools.DeformHide == value) return;
                gSeries.DeformHide = value;
                gGraphTools.DeformHide = value;
                if (value) HideHint();
            }
        }

        /// <summary>
        /// Also sets the base ResizeDraw to the opposite value, so the canvas skips resize drawing
        /// while the hide flag is on.
        /// </summary>
        public Boolean ResizeHide
        {
            set
            {
                if (gSeries.ResizeHide == value && gGraphTools.ResizeHide == value) return;
                gSeries.ResizeHide = value;
                gGraphTools.ResizeHide = value;
                ResizeDraw = !value;
                if (value) HideHint();
            }
        }

        public Boolean UnSelectedHide
        {
            set
            {
                if (gSeries.UnSelectedHide == value && gGraphTools.UnSelectedHide == value) return;
                gSeries.UnSelectedHide = value;
                gGraphTools.UnSelectedHide = value;
            }
        }

        public Boolean MinimizeHide
        {
            set
            {
                if (gSeries.MinimizeHide == value) return;
                gSeries.MinimizeHide = value;
            }
        }

        public Boolean AddNewHide
        {
            set
            {
                if (gSeries.AddNewHide == value) return;
                gSeries.AddNewHide = value;
            }
        }

        /// <summary>
        /// Only turning it on has an immediate effect: the series selection is cleared without a
        /// redraw.
        /// </summary>
        public Boolean AudioPlayHide
        {
            set
            {
                if (gAudioPlayHide == value) return;
                gAudioPlayHide = value;
                if (gAudioPlayHide == true)
                {
                    gSeries.ClearSeriesSelect();
                }
            }
        }

        public Boolean Zoom
        {
            get { return gZoom; }
            set
            {
                if (gZoom == value) return;
                gZoom = value;
            }
        }

        /// <summary>
        /// Stores the colour in the series and passes it to the tool bar lines and the hint marker,
        /// which is redrawn at once. The graph itself is not redrawn here; the colour dialog
        /// handlers call DrawGraph after setting it.
        /// </summary>
        public Color BackColor
        {
            get { return gSeries.BackColor; }
            set
            {
                if (gSeries.BackColor == value) return;
                gSeries.BackColor = value;
                gGraphTools.LineBackColor = value;
                gHintMarker.BackColor = value;
                gHintMarker.Draw();
            }
        }

        public Color AreaColor
        {
            set
            {
                if (gSeries.AreaColor == value) return;
                gSeries.AreaColor = value;
            }
        }

        public new Int32 Id
        {
            get { return base.Id; }
            set
            {
                if (base.Id == value) return;
                base.Id = value;
            }
        }

        public Boolean HintEnabled
        {
            get { return gHintEnabled; }
            set
            {
                if (gHintEnabled == value) return;
                gHintEnabled = value;
            }
        }

        public Utility_ToolsBar<GraphBox> GraphTools
        { get { return gGraphTools; } }

        /// <summary>
        /// The getter reads the series list; the setter hands the same list to both the series and
        /// the seek bar.
        /// </summary>
        public List<Boolean> FrameEnabled
        {
            get { return gSeries.FrameEnabled; }
            set { gSeries.FrameEnabled = value; gSeek.FrameEnabled = value; }
        }

        public SeekBarPanel Seek
        {
            get { return gSeek; }
        }
        #endregion

        #region Method

        #region Status
        /// <summary>
        /// Does nothing unless _Id is this box's Id. Otherwise it applies the selected state to
        /// tools and series, refreshes the edit highlight, and re-applies the mouse mode so the
        /// base canvas mode and cursor match gMouseMode.
        /// </summary>
        public void SetStatus(Int32 _Id, Boolean Selected)
        {
            if (Id != _Id) return;
            gGraphTools.UnSelectedHide = !Selected;
            gSeries.UnSelectedHide = !Selected;
            EditSelect();
            SetBaseMouseMode(gMouseMode);
        }

        /// <summary>
        /// For wavelet, bitmap and video data the requested mode is replaced by enNormal before
        /// anything else runs, so these boxes never enter edit or shape modes.
        /// </summary>
        public void SetStatus(GraphMouseMode Mode, Boolean Selected, Utility_ToolEnabled ToolEnabled)
        {
            if (gSeries.DataType == DataType.enDataWavelet || gSeries.DataType == DataType.enDataBitmap ||
                gSeries.DataType == DataType.enDataVideo)
            {
                Mode = GraphMouseMode.enNormal;
            }

            Boolean ModeChanged = gMouseMode != Mode;
            gMouseMode = Mode;
            SetStatus(Id, Selected);
            gGraphTools.SetEnabled(ToolEnabled);
            // Shape selection is cleared after a mode change so no selection from the previous
            // mode remains.
            if (ModeChanged) { ClearShapeSelect(); }
        }

        public void SetStatus(Utility_ToolEnabled ToolEnabled)
        {
            gGraphTools.SetEnabled(ToolEnabled);
        }

        public void SetGraphToolShowType()
        {
            gGraphTools.ShowTypeMesBarV = AppInfo.AppSetting.ShowTypeMesBarV;
            gGraphTools.ShowTypeMesBarH = AppInfo.AppSetting.ShowTypeMesBarH;
            gGraphTools.ShowTypeEditBarV = AppInfo.AppSetting.ShowTypeEditBarV;
        }

        public Boolean GetAxisArea(Graphics GraphicObjX, Graphics GraphicObjY, Graphics GraphicObjLT, List<String> TextLT, List<Point> CanvasPosLT,
            out Int32 AxisX_Height, out Int32 AxisY_Width)
        {
            return gSeries.GetAxisArea(GraphicObjX, GraphicObjY, GraphicObjLT, TextLT, CanvasPosLT,
                    out AxisX_Height, out AxisY_Width);
        }

        public Boolean GetPlayEnabled(out List<GraphData> Data)
        {
            return gSeries.GetPlayEnabled(out Data);
        }

        /// <summary>
        /// Points the tool bar at whatever scale object the series holds now; Convert_End does the
        /// same after a conversion.
        /// </summary>
        public void UpdateGraphTool()
        {
            gGraphTools.CanvasScale = gSeries.GetCanvasScaleRef();
        }
        #endregion

        #region Series
        /// <summary>
        /// May be called off the UI thread, so the frame is handed to the UI thread with
        /// BeginInvoke. When the arguments ask for it, EndInvoke blocks the caller until the frame
        /// has been stored and drawn.
        /// </summary>
        private void OnNotifyVideoPlayer(Object sender, EventArgs e)
        {
            MouvieEventArgsEx Parm = (MouvieEventArgsEx)e;
            NotifyVideoPlayerDelegate Ntf = new NotifyVideoPlayerDelegate(NotifyVideoPlayer);
            IAsyncResult AR = BeginInvoke(Ntf, e);
            if (Parm.EndInvoke) EndInvoke(AR);
        }
        private delegate void NotifyVideoPlayerDelegate(EventArgs e);
        /// <summary>
        /// Runs on the UI thread: stores the frame and its time in the series, then redraws.
        /// </summary>
        private void NotifyVideoPlayer(EventArgs e)
        {
            MouvieEventArgsEx Parm = (MouvieEventArgsEx)e;
            gSeries.SetVideoImage(Parm.Bitmap32, Parm.CrtTime100ns);
            DrawGraph();
        }

        /// <summary>
        /// Uses the same marshalling as the video frame notification, then reports the player's
        /// error text through MessageEvent.
        /// </summary>
        private void OnErrorVideoPlayer(Object sender, EventArgs e)
        {
            MouvieEventArgsEx Parm = (MouvieEventArgsEx)e;
            ErrorVideoPlayerDelegate Err = new ErrorVideoPlayerDelegate(ErrorVideoPlayer);
            IAsyncResult AR = BeginInvoke(Err, e);
            if (Parm.EndInvoke) EndInvoke(AR);
        }
        private delegate void ErrorVideoPlayerDelegate(EventArgs e);
        private void ErrorVideoPlayer(EventArgs e)
        {
            MouvieEventArgsEx Parm = (MouvieEventArgsEx)e;
            GraphMessage.SendMessage(GraphMessageType.Mes_Error, Parm.Error, MessageEvent);
        }

        private void OnSeekMove(Object sender, EventArgs e)
        {
            gSeek.Visible = true;
            SeekMove?.Invoke(this, e);
        }

        private void OnSeekMoveEnd(Object sender, EventArgs e)
        {
            SeekMoveEnd?.Invoke(this, e);
        }

        private void OnSeekOrgMove(Object sender, EventArgs e)
        {
            gSeek.Visible = true;
            SeekOrgMove?.Invoke(this, e);
        }

        private void OnSeekOrgMoveEnd(Object sender, EventArgs e)
        {
            SeekOrgMoveEnd?.Invoke(this, e);
        }

        private void OnSeekPlayClickOn(Object sender, EventArgs e)
        {
            SeekPlayClickOn?.Invoke(this, e);
        }

        private void OnSeekPlayClickOff(Object sender, EventArgs e)
        {
            SeekPlayClickOff?.Invoke(this, e);
        }

        private void OnSeekPauseClickOn(Object sender, EventArgs e)
        {
            SeekPauseClickOn?.Invoke(this, e);
        }

        private void OnSeekPauseClickOff(Object sender, EventArgs e)
        {
            SeekPauseClickOff?.Invoke(this, e);
        }

        private void OnSeekStepBackClick(Object sender, EventArgs e)
        {
            SeekStepBackClick?.Invoke(this, e);
        }

        private void OnSeekStepFwdClick(Object sender, EventArgs e)
        {
            SeekStepFwdClick?.Invoke(this, e);
        }
        #endregion

        #region Draw

        /// <summary>
        /// Every base draw request goes through DrawGraph so the series is painted first; the
        /// deform-end status additionally raises CanvasSyncEndEx.
        /// </summary>
        public override void DrawImage(ShapeDrawStatus Status, Boolean OverWrite)
        {
            DrawGraph(Status);

            if (Status == ShapeDrawStatus.enDeformEnd)
            {
                EventArgsEx Parm = new EventArgsEx { Id = Id };
                CanvasSyncEndEx?.Invoke(this, Parm);
            }
        }

        public void DrawGraph()
        {
            DrawGraph(ShapeDrawStatus.enNormal);
        }
        /// <summary>
        /// If the series reports it did not draw and an earlier canvas copy exists, that copy is
        /// stretched over the full box with nearest-neighbour sampling, provided the box has a
        /// non-zero size. Otherwise the copy is replaced with a clone of the current canvas. Either
        /// way the base draws on top with overwrite on.
        /// </summary>
        public void DrawGraph(ShapeDrawStatus Status)
        {
            if (gSeries.DrawGraph(gGraphicObj) == false && gOldCanvasBitmap != null)
            {
                if (Width != 0 && Height != 0)
                {
                    gGraphicObj.InterpolationMode = InterpolationMode.NearestNeighbor;
                    gGraphicObj.DrawImage(gOldCanvasBitmap, 0, 0, Width, Height);
                }
            }
            else
            {
                gOldCanvasBitmap?.Dispose();
                gOldCanvasBitmap = (Bitmap)gCanvasBitmap.Clone();
            }

            base.DrawImage(Status, true);
        }

        #endregion

        #region 

        /// <summary>
        /// Converts the pixel move into plot units by dividing by the current scale. For example,
        /// DeltaX of 50 pixels with Scale_X 25 gives a plot move of 2. Series and tools are hidden
        /// for the duration of the deform, the series and base canvas are both moved, and the plot
        /// delta is raised for synced boxes.
        /// </summary>
        protected override void CanvasMove(Double DeltaX, Double DeltaY)
        {
            Double PlotMoveX = DeltaX / gSeries.GetCanvasScaleRef().Scale_X;
            Double PlotMoveY = DeltaY / gSeries.GetCanvasScaleRef().Scale_Y;

            gSeries.DeformHide = true;
            gGraphTools.DeformHide = true;
            HideHint();

            gSeries.PlotMove(PlotMoveX, PlotMoveY);
            base.CanvasMove(DeltaX, DeltaY);

            EventArgsEx Parm = new EventArgsEx
            {
                Id = Id,
                MovePlotDelta = new DblPoint(PlotMoveX, PlotMoveY)
            };

            CanvasMoveSyncEx?.Invoke(this, Parm);
        }

        /// <summary>
        /// The receiving side of a move sync: the plot delta is turned back into pixels with this
        /// box's own scale. For example, a plot delta of 2 with Scale_X 10 is a 20-pixel move. It
        /// neither raises sync events nor sets the deform-hide flags.
        /// </summary>
        public void PlotMoveSync(Double PlotDeltaX, Double PlotDeltaY)
        {
            HideHint();

            var CanvasDeltaX = PlotDeltaX * gSeries.GetCanvasScaleRef().Scale_X;
            var CanvasDeltaY = PlotDeltaY * gSeries.GetCanvasScaleRef().Scale_Y;

            gSeries.PlotMove(PlotDeltaX, PlotDeltaY);
            base.CanvasMove(CanvasDeltaX, CanvasDeltaY);
        }

        /// <summary>
        /// The zoom is first tried on a clone of the scale. If either the X or Y plot range would
        /// shrink below DoubleUtil.EPS, a ScaleLimitOver warning is sent and nothing is changed.
        /// Only then are series and base canvas scaled around the plot point under PosX and PosY.
        /// </summary>
        protected override void CanvasScale(Double PosX, Double PosY, Double ScaleX, Double ScaleY)
        {
            Double PlotPosX = gSeries.GetCanvasScaleRef().GetCanvasToPlotX(PosX);
            Double PlotPosY = gSeries.GetCanvasScaleRef().GetCanvasToPlotY(PosY);

            AreaScale CheckScale = gSeries.GetCanvasScaleRef().Clone();
            CheckScale.PlotScale(PlotPosX, PlotPosY, ScaleX, ScaleY);

            if (Math.Abs(CheckScale.PlotMaxX - CheckScale.PlotMinX) < DoubleUtil.EPS)
            {
                GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.ScaleLimitOver, MessageEvent);
                return;
            }

            if (Math.Abs(CheckScale.PlotMaxY - CheckScale.PlotMinY) < DoubleUtil.EPS)
            {
                GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.ScaleLimitOver, MessageEvent);
                return;
            }

            gSeries.DeformHide = true;
            gGraphTools.DeformHide = true;
            HideHint();

            gSeries.PlotScale(PlotPosX, PlotPosY, ScaleX, ScaleY);
            base.CanvasScale(PosX, PosY, ScaleX, ScaleY);

            EventArgsEx Parm = new EventArgsEx
            {
                Id = Id,
                ScalePlotPos = new DblPoint(PlotPosX, PlotPosY),
                Scale = new DblPoint(ScaleX, ScaleY)
            };

            CanvasScaleSyncEx?.Invoke(this, Parm);
        }

        /// <summary>
        /// The receiving side of a zoom sync. The plot centre is mapped to this box's canvas pixels
        /// before the base canvas scales, so each box zooms around the same data point whatever its
        /// size.
        /// </summary>
        public void PlotScaleSync(Double PlotPosX, Double PlotPosY, Double ScaleX, Double ScaleY)
        {
            HideHint();

            var CanvasPosX = gSeries.GetCanvasScaleRef().GetPlotToCanvasX(PlotPosX);
            var CanvasPosY = gSeries.GetCanvasScaleRef().GetPlotToCanvasY(PlotPosY);

            gSeries.PlotScale(PlotPosX, PlotPosY, ScaleX, ScaleY);
            base.CanvasScale(CanvasPosX, CanvasPosY, ScaleX, ScaleY);
        }

        /// <summary>
        /// Ends a synced gesture by stopping the automatic canvas measurement and redrawing with
        /// enDeformEnd, which in turn raises CanvasSyncEndEx from DrawImage.
        /// </summary>
        public void PlotSyncEnd()
        {
            AutoCanvasMeasureStop();
            DrawGraph(ShapeDrawStatus.enDeformEnd);
        }

        /// <summary>
        /// Clears the automatic canvas measurement only while a deform is in progress, as signalled
        /// by the series' DeformHide flag.
        /// </summary>
        public void StopAutoCanvas()
        {
            if (gSeries.DeformHide)
            {
                AutoCanvasMeasureClear();
            }
        }

        public void CanvasMoveAndScale(Double DiffPosX, Double DiffPosY, Double MousePosX, Double MousePosY,
                                                       Double ScaleX, Double ScaleY)
        {
            base.CanvasMoveAndScale(DiffPosX, DiffPosY, MousePosX, MousePosY, ScaleX, ScaleY);
        }

        #endregion

        #region Mouse
        /// <summary>
        /// Updates the status label for every data type. For image types it then returns with
        /// gHintDataIndex at -1, so they never get a marker or a selectable point. For other data
        /// it snaps to the nearest series point, places the marker and, if enabled, the label.
        /// </summary>
        private void ShowHint(Int32 MousePosX, Int32 MousePosY)
        {
            Double DataX = gSeries.GetCanvasScaleRef().GetCanvasToDataX(MousePosX);
            Double DataY = gSeries.GetCanvasScaleRef().GetCanvasToDataY(MousePosY);

            String RgbValue = "";

            // For wavelet data the value under the cursor is added to the label only when the
            // series reports the point as inside the image.
            if (gSeries.DataType == DataType.enDataWavelet)
            {
                Double PlotX = gSeries.GetCanvasScaleRef().GetCanvasToPlotX(MousePosX);
                Double PlotY = gSeries.GetCanvasScaleRef().GetCanvasToPlotY(MousePosY);
                if (gSeries.GetImageData(PlotX, PlotY, out Boolean Enabled, out Double Value))
                {
                    if (Enabled) RgbValue = ",  " + Value.ToString(AppInfo.AppSetting.GetHintDigit());
                }
            }

            if (gSeries.DataType == DataType.enDataBitmap || gSeries.DataType == DataType.enDataCamera ||
                gSeries.DataType == DataType.enDataVideo)
            {
                Double PlotX = gSeries.GetCanvasScaleRef().GetCanvasToPlotX(MousePosX);
                Double PlotY = gSeries.GetCanvasScaleRef().GetCanvasToPlotY(MousePosY);
                if (gSeries.GetImageData(PlotX, PlotY, out Boolean Enabled, out Int32 Value))
                {
                    if (Enabled)
                    {
                        // BitConverter gives the bytes in machine order, which on little-endian
                        // hardware puts alpha in byte 3 and blue in byte 0. For example,
                        // 0xFF102030 shows as A:255 R:16 G:32 B:48.
                        Byte[] Data = BitConverter.GetBytes(Value);
                        RgbValue = ",  A:" + Data[3] + " R:" + Data[2] + " G:" + Data[1] + " B:" + Data[0];
                    }
                }
            }

            ShowLabelText("( " + DataX.ToString(AppInfo.AppSetting.GetHintDigit()) + ",  " +
                                 DataY.ToString(AppInfo.AppSetting.GetHintDigit()) + RgbValue + " )");

            // Reset before the nearest-point search, so a failed search or an image type leaves no
            // stale index for selection or dragging.
            gHintDataIndex = -1;

            if (gSeries.DataType == DataType.enDataWavelet || gSeries.DataType == DataType.enDataBitmap ||
                gSeries.DataType == DataType.enDataCamera || gSeries.DataType == DataType.enDataVideo)
            { return; }

            // GetNearestPoint rewrites MousePosX and MousePosY to the point's canvas position, so
            // the marker is centred on the data point and not on the cursor. With width 9 and X
            // 100, Left becomes 100 - 4 + 1 = 97.
            if (gSeries.GetNearestPoint(ref MousePosX, ref MousePosY, out Double PosX, out Double PosY, out Int32 Index))
            {
                gHintMarker.Visible = true;
                gHintMarker.BringToFront();
                gHintMarker.Left = MousePosX - gHintMarker.Width / 2 + 1;
                gHintMarker.Top = MousePosY - gHintMarker.Height / 2 + 1;

                gHintXY_Data[0] = PosX;
                gHintXY_Data[1] = PosY;
                gHintDataIndex = Index;
            }
            else
            {
                HideHint(); return;
            }

            // The marker's coordinates are kept for 座標ｺﾋﾟｰ even when the hint text is off.
            gHintXY[0] = PosX.ToString(AppInfo.AppSetting.GetHintDigit());
            gHintXY[1] = PosY.ToString(AppInfo.AppSetting.GetHintDigit());

            if (gHintEnabled == false)
            {
                if (gHint.Visible == true) { gHint.Visible = false; Refresh(); }
                return;
            }

            // SetText returning false hides both hint controls instead of showing an empty or
            // stale label.
            if (!gHint.SetText(gHintXY[0] + ",  " + gHintXY[1])) { HideHint(); return; }

            gHint.Visible = true;
            gHint.BringToFront();

            // Four candidate label positions, each 10 pixels away from the point: lower-left,
            // upper-left, upper-right and lower-right. The first one fully inside the client area
            // wins. If none fits, lower-right is used even though it is clipped.
            Rectangle HintR0 = new Rectangle(MousePosX - gHint.Width - 10, MousePosY + 10, gHint.Width, gHint.Height);
            Rectangle HintR1 = new Rectangle(MousePosX - gHint.Width - 10, MousePosY - gHint.Height - 10, gHint.Width, gHint.Height);
            Rectangle HintR2 = new Rectangle(MousePosX + 10, MousePosY - gHint.Height - 10, gHint.Width, gHint.Height);
            Rectangle HintR3 = new Rectangle(MousePosX + 10, MousePosY + 10, gHint.Width, gHint.Height);
            Rectangle Area = new Rectangle(0, 0, Bounds.Width, Bounds.Height);
            if (Utility.IsRectangleInRectangle(Area, HintR0)) { gHint.Left = HintR0.X; gHint.Top = HintR0.Y; }
            else if (Utility.IsRectangleInRectangle(Area, HintR1)) { gHint.Left = HintR1.X; gHint.Top = HintR1.Y; }
            else if (Utility.IsRectangleInRectangle(Area, HintR2)) { gHint.Left = HintR2.X; gHint.Top = HintR2.Y; }
            else if (Utility.IsRectangleInRectangle(Area, HintR3)) { gHint.Left = HintR3.X; gHint.Top = HintR3.Y; }
            else { gHint.Left = HintR3.X; gHint.Top = HintR3.Y; }

            Refresh();
        }

        /// <summary>
        /// The sampled shape pixel is appended only when OnMouseMove found one during this move.
        /// The text goes to the shared application label, not to gHint.
        /// </summary>
        private void ShowLabelText(String Text)
        {
            if (gShapeRgbEnabled)
            {
                String A = gShapeRgb.A.ToString();
                String R = gShapeRgb.R.ToString();
                String G = gShapeRgb.G.ToString();
                String B = gShapeRgb.B.ToString();

                Text += "   A" + A + ", R" + R + ",  G" + G + ",  B" + B;
            }
            AppInfo.AppResource.LabelText = Text;
        }

        private void HideLabelText()
        {
            AppInfo.AppResource.LabelText = "( ---, --- )";
        }

        /// <summary>
        /// Refresh runs only when something was actually visible, which avoids a repaint on every
        /// call from move, zoom and resize paths.
        /// </summary>
        private void HideHint()
        {
            if (gHint.Visible || gHintMarker.Visible)
            {
                gHint.Visible = false;
                gHintMarker.Visible = false;
                Refresh();
            }
        }

        protected override void OnMouseDoubleClick(Object sender, MouseEventArgs e)
        {
            base.OnMouseDoubleClick(sender, e);
        }

        /// <summary>
        /// The one-click state and base state are captured on every press. In shape modes a hit on
        /// an existing shape takes priority, either consumed by Snach or, on a right press, opening
        /// the shape menu. Otherwise the shape selection is cleared, a right press opens the graph
        /// menu, and a left press is passed on to the mode's handler.
        /// </summary>
        protected override void OnMouseDown(Object sender, MouseEventArgs e)
        {
            try
            {
                Focus();

                // Presses forwarded from the hint marker are treated as presses on the graph
                // itself, so events raised from here and base handling see this box as the sender.
                if (sender.GetType() == typeof(Marker))
                {
                    sender = this;
                }

                gOneClickState = GraphMouseState.enMoveStart;
                gOneClickBaseState = MouseState;
                gMouseState = GraphMouseState.enStandby;
                if (gMouseMode == GraphMouseMode.enShapeLineFit || gMouseMode == GraphMouseMode.enShapeExpFit ||
                    gMouseMode == GraphMouseMode.enShapeRectMemo || gMouseMode == GraphMouseMode.enShapeLine || gMouseMode == GraphMouseMode.enShapeCircle ||
                    gMouseMode == GraphMouseMode.enShapeAreaSelect || gMouseMode == GraphMouseMode.enShapeAreaRemove)
                {
                    if (SnachDetectShape(e, out ShapeInfo DetectInfo))
                    {
                        ShapeSelect?.Invoke(this, new EventArgs());

                        HideHint();
                        if (Snach(ShapeMouseAction.enDown, e, out ShapeDrawPref Pref))
                        {
                            return;
                        }

                        if (gAudioPlayHide == false) { ContextShape(DetectInfo, e); }
                        return;
                    }
                }

                ClearShapeSelect();
                if (gAudioPlayHide == false && ContextGraph(sender, e)) { return; }

                if (e.Button == MouseButtons.Right) return;

                if (gTopParent != null)
                {
                    Point CrtPos = gTopParent.PointToClient(PointToScreen(e.Location));
                    MouseDownEx?.Invoke(sender, new MouseEventArgs(e.Button, e.Clicks, CrtPos.X, CrtPos.Y, e.Delta));
                }

                switch (gMouseMode)
                {
                    case GraphMouseMode.enNormal:
                        {
                            // In normal mode, pressing on a series that is already selected starts
                            // a series drag with the selected data instead of a canvas move. If
                            // the selected data cannot be read, the press is dropped without
                            // reaching the base handler.
                            if (gHintDataIndex >= 0 && gSeries.GetSeriesSelect(gHintDataIndex))
                            {
                                if (!gSeries.GetSeriesSelect(out List<GraphData> Data)) { break; }
                                SeriesDragStart?.Invoke(this, new EventArgsEx { GraphData = Data });
                                return;
                            }
                            base.OnMouseDown(sender, e);
                            break;
                        }

                    case GraphMouseMode.enEdit:
                        {
                            base.OnMouseDown(sender, e);
                            break;
                        }

                    case GraphMouseMode.enShapeLineFit:
                    case GraphMouseMode.enShapeExpFit:
                    case GraphMouseMode.enShapeRectMemo:
                    case GraphMouseMode.enShapeLine:
                    case GraphMouseMode.enShapeCircle:
                        {
                            HideHint();
                            ShapeStart(e);
                            break;
                        }

                    case GraphMouseMode.enShapeAreaSelect:
                    case GraphMouseMode.enShapeAreaRemove:
                        {
                            HideHint();
                            ShapeAreaSelectStart(e);
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
            finally
            {
                // Runs even after the early returns, so the next move compares against this press
                // and the click threshold is measured from here.
                gMouseOldPoint = e.Location;
                gOneClickStaPoint = e.Location;
            }
        }

        /// <summary>
        /// Handles hover and drags. It shows the seek bar, tracks the click threshold, lets shape
        /// hover feedback take over in standby, samples shape image colour, updates the hint, and
        /// raises MouseMoveEx. Drag handling by mode starts only once the one-click threshold is
        /// exceeded.
        /// </summary>
        protected override void OnMouseMove(Object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right) { return; }

                if (gMouseOldPoint == e.Location) { return; }

                if (sender.GetType() == typeof(Marker))
                {
                    sender = this;
                }

                if (gMouseState == GraphMouseState.enStandby && gSeries.DataType == DataType.enDataVideo) gSeek.Visible = true;

                if (gOneClickState == GraphMouseState.enMoveStart)
                {
                    // With gOneClickWidth 3, a move from (10,10) to (12,10) is still a click
                    // candidate, while one to (13,10) turns into enMoveCont and lets the drag
                    // begin.
                    if ((Math.Abs(gOneClickStaPoint.X - e.X) >= gOneClickWidth) ||
                        (Math.Abs(gOneClickStaPoint.Y - e.Y) >= gOneClickWidth))
                    { gOneClickState = GraphMouseState.enMoveCont; }
                }

                // In standby, shape hover feedback from Snach can end the move here. In enSelect
                // mode it always ends it. In enConnect mode it ends it only when coming from
                // enSelect, after erasing the connector.
                if (gMouseState == GraphMouseState.enStandby && Snach(ShapeMouseAction.enMove, e, out ShapeDrawPref OldDrawPrefer))
                {
                    HideHint();

                    switch (DrawPrefer)
                    {
                        case ShapeDrawPref.enSelect:
                            {
                                return;
                            }

                        case ShapeDrawPref.enConnect:
                            {
                                if (OldDrawPrefer == ShapeDrawPref.enSelect)
                                {
                                    gConnect.Erase();
                                    return;
                                }
                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }
                }

                Cursor = GetCursor();

                gShapeRgbEnabled = false;
                if (gMouseState == GraphMouseState.enStandby && SnachDetectShape(e, out ShapeInfo ShapeInfo))
                {
                    if (GetShapeObject(ShapeInfo.Index.Id) is ShapeObject Obj)
                    {
                        if (Obj.GetTip(ShapeInfo.Index.Tip, out ShapeTip Tip))
                        {
                            if (Tip.BackImage_Ref is Bitmap Base)
                            {
                                // The cursor is made relative to the tip's client rectangle. With
                                // stretch on, it is scaled to image pixels: a tip 200 wide showing
                                // an image 100 wide maps X 150 to 75. The second bound check
                                // covers unstretched images smaller than the tip.
                                var X = (Int32)(e.X - (Obj.Left + Tip.RegClientRect.X));
                                var Y = (Int32)(e.Y - (Obj.Top + Tip.RegClientRect.Y));

                                var Width = Tip.RegClientRect.Width;
                                var Height = Tip.RegClientRect.Height;
                                var Strech = Tip.BackImageStretch;

                                // Points outside the tip rectangle or the image are not read, so
                                // GetPixel only gets in-range coordinates.
                                if (0 <= X && X < Width && 0 <= Y && Y < Height)
                                {
                                    if (Strech)
                                    {
                                        X = (Int32)((X * Base.Width) / Width);
                                        Y = (Int32)((Y * Base.Height) / Height);
                                    }
                                    if (X < Base.Width && Y < Base.Height)
                                    {
                                        gShapeRgb = Base.GetPixel(X, Y);
                                        gShapeRgbEnabled = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // The hint only follows a hovering pointer (no button pressed) and not during
                // automatic canvas moves. Hovering over any of the listed tool ids hides it
                // instead.
                if (e.Button == MouseButtons.None && MouseState != ShapeMouseState.enCanvasMoveAuto)
                {
                    if (gGraphTools.CheckContain(7) || gGraphTools.CheckContain(8) ||
                        gGraphTools.CheckContain(13) || gGraphTools.CheckContain(14) || gGraphTools.CheckContain(15) ||
                        gGraphTools.CheckContain(16) || gGraphTools.CheckContain(11) || gGraphTools.CheckContain(12))
                    {
                        HideHint();
                    }
                    else if (gAudioPlayHide == false)
                    {
                        ShowHint(e.X, e.Y);
                    }
                    else
                    {
                        HideLabelText();
                    }
                }

                if (gTopParent != null)
                {
                    Point CrtPos = gTopParent.PointToClient(PointToScreen(e.Location));
                    MouseMoveEx?.Invoke(sender, new MouseEventArgs(e.Button, e.Clicks, CrtPos.X, CrtPos.Y, e.Delta));
                }

                // Bitmap and video boxes can be dragged in any direction; other data follows the
                // configured scroll direction.
                if (gSeries.DataType == DataType.enDataBitmap || gSeries.DataType == DataType.enDataVideo)
                { MoveDir = ShapeDirection.enFree; }
                else { MoveDir = GraphInfo.ScrollDir; }

                // While the press may still be a click, only the cross cursor follows the pointer
                // and the mode's drag handling is skipped.
                if (gOneClickState == GraphMouseState.enMoveStart)
                {
                    MoveToolCur(e, true);
                    return;
                }

                switch (gMouseMode)
                {
                    case GraphMouseMode.enNormal:
                        {
                            base.OnMouseMove(sender, e);
                            break;
                        }

                    case GraphMouseMode.enEdit:
                        {
                            base.OnMouseMove(sender, e);
                            break;
                        }

                    case GraphMouseMode.enShapeLineFit:
                    case GraphMouseMode.enShapeExpFit:
                    case GraphMouseMode.enShapeRectMemo:
                    case GraphMouseMode.enShapeLine:
                    case GraphMouseMode.enShapeCircle:
                        {
                            Shape(e);
                            break;
                        }

                    case GraphMouseMode.enShapeAreaSelect:
                    case GraphMouseMode.enShapeAreaRemove:
                        {
                            ShapeAreaSelect(e);
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }

                MoveToolCur(e, true);
            }
            finally
            {
                gMouseOldPoint = e.Location;
            }
        }

        /// <summary>
        /// Ignored when no press was recorded or for the right button. Normal mode returns right
        /// after the base handler, so neither OneClickSelect nor the state reset happen here for
        /// that mode; AutoCanvasStop covers them. Other modes raise OneClickSelect if the pointer
        /// never passed the threshold.
        /// </summary>
        protected override void OnMouseUp(Object sender, MouseEventArgs e)
        {
            try
            {
                if (gOneClickState == GraphMouseState.enStandby) { return; }

                if (e.Button == MouseButtons.Right) { return; }

                if (sender.GetType() == typeof(Marker))
                {
                    sender = this;
                }

                // In standby a release consumed by Snach (shape handling) ends the gesture here,
                // so MouseUpEx is not raised for it.
                if (gMouseState == GraphMouseState.enStandby && Snach(ShapeMouseAction.enUp, e, out ShapeDrawPref OldDrawPrefer)) { return; }

                if (gTopParent != null)
                {
                    Point CrtPos = gTopParent.PointToClient(PointToScreen(e.Location));
                    MouseUpEx?.Invoke(sender, new MouseEventArgs(e.Button, e.Clicks, CrtPos.X, CrtPos.Y, e.Delta));
                }

                switch (gMouseMode)
                {
                    case GraphMouseMode.enNormal:
                        {
                            base.OnMouseUp(sender, e);
                            return;
                        }

                    case GraphMouseMode.enEdit:
                        {
                            base.OnMouseUp(sender, e);
                            break;
                        }

                    case GraphMouseMode.enShapeLineFit:
                    case GraphMouseMode.enShapeExpFit:
                    case GraphMouseMode.enShapeRectMemo:
                    case GraphMouseMode.enShapeLine:
                    case GraphMouseMode.enShapeCircle:
                        {
                            ShapeEnd(e);
                            break;
                        }

                    case GraphMouseMode.enShapeAreaSelect:
                    case GraphMouseMode.enShapeAreaRemove:
                        {
                            ShapeAreaSelectEnd(e);
                            break;
                        }

                    default:
                        {
                            return;
                        }
                }

                if (gOneClickState == GraphMouseState.enMoveStart)
                { OneClickSelect?.Invoke(sender, new EventArgs()); }

                gOneClickState = GraphMouseState.enStandby;
            }
            finally
            {
                gMouseOldPoint = e.Location;
            }
        }

        /// <summary>
        /// Wheel zoom runs only with no button held and a non-zero delta, and only for the box or
        /// its marker. Bitmap and video boxes zoom freely; other data keeps the configured scroll
        /// direction.
        /// </summary>
        protected override void OnMouseWheel(Object sender, MouseEventArgs e)
        {
            if (e.Delta == 0) { return; }
            if (e.Button != MouseButtons.None) { return; }

            if (sender.GetType() == typeof(Marker))
            {
                sender = this;
            }

            if (sender == this)
            {
                if (gSeries.DataType == DataType.enDataBitmap || gSeries.DataType == DataType.enDataVideo)
                { ResizeDir = ShapeDirection.enFree; }
                else { ResizeDir = GraphInfo.ScrollDir; }

                ScaleInterval = ShapeConst.ScaleInterval;
                base.OnMouseWheel(sender, e);
            }
        }

        /// <summary>
        /// A right press first tries the graph or tool menu. Cursor-group bars and hint labels are
        /// treated as presses on the graph with the same coordinates. For other tools a press is
        /// reported through GraphToolMouseDown with screen coordinates, once the box has a parent.
        /// </summary>
        public virtual void OnToolDown(Object sender, MouseEventArgs e)
        {
            if (gAudioPlayHide == false && ContextGraph(sender, e)) { return; }

            if (e.Button == MouseButtons.Right) return;

            if (sender.GetType() == typeof(Utility_ToolBar))
            {
                if (((Utility_ToolBar)sender).GroupType == Utility_ToolBar.ToolGroupType.enCur)
                {
                    OnMouseDown(this, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
                    return;
                }
            }
            else if (sender.GetType() == typeof(LabelEx))
            {
                OnMouseDown(this, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
                return;
            }

            if (Parent == null) return;

            HideHint();
            EventArgsEx Parm = new EventArgsEx { Id = Id, ScreenPos = PointToScreen(e.Location) };
            GraphToolMouseDown?.Invoke(sender, Parm);
        }

        /// <summary>
        /// Cursor-group bars and hint labels are forwarded as graph moves. For other bars, while
        /// they are being dragged, horizontal, vertical and edit bars snap to the nearest series
        /// point if they allow moving, and the move is reported in screen coordinates.
        /// </summary>
        public virtual void OnToolMove(Object sender, MouseEventArgs e)
        {
            if (sender.GetType() == typeof(Utility_ToolBar))
            {
                if (((Utility_ToolBar)sender).GroupType == Utility_ToolBar.ToolGroupType.enCur)
                {
                    OnMouseMove(this, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
                    return;
                }
            }
            else if (sender.GetType() == typeof(LabelEx))
            {
                OnMouseMove(this, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
                return;
            }

            if (e.Button == MouseButtons.Right || Parent == null) return;

            HideHint();
            Utility_ToolBar Tool = (Utility_ToolBar)sender;

            if (Tool.Moving)
            {
                if (Tool.Type == Utility_ToolBar.ToolType.enBarV ||
                     Tool.Type == Utility_ToolBar.ToolType.enBarH ||
                     Tool.Type == Utility_ToolBar.ToolType.enEditBarV)
                {
                    if (Tool.MoveEnabled) BarToNearestPoint(Tool, e.Location);
                    EventArgsEx Parm = new EventArgsEx { Id = Id, ScreenPos = PointToScreen(e.Location) };
                    GraphToolMouseMove?.Invoke(sender, Parm);
                }
            }
        }

        /// <summary>
        /// Mirrors OnToolDown for the release, without the context-menu check.
        /// </summary>
        public virtual void OnToolUp(Object sender, MouseEventArgs e)
        {
            if (sender.GetType() == typeof(Utility_ToolBar))
            {
                if (((Utility_ToolBar)sender).GroupType == Utility_ToolBar.ToolGroupType.enCur)
                {
                    OnMouseUp(this, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
                    return;
                }
            }
            else if (sender.GetType() == typeof(LabelEx))
            {
                OnMouseUp(this, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
                return;
            }

            if (e.Button == MouseButtons.Right || Parent == null) return;

            HideHint();
            EventArgsEx Parm = new EventArgsEx { Id = Id, ScreenPos = PointToScreen(e.Location) };
            GraphToolMouseUp?.Invoke(sender, Parm);
        }

        /// <summary>
        /// Only cursor-group bars and hint labels pass the wheel on to the graph; wheel events from
        /// other tools are dropped.
        /// </summary>
        public virtual void OnToolWheel(Object sender, MouseEventArgs e)
        {
            if (sender.GetType() == typeof(Utility_ToolBar))
            {
                if (((Utility_ToolBar)sender).GroupType == Utility_ToolBar.ToolGroupType.enCur)
                {
                    OnMouseWheel(this, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
                    return;
                }
            }
            else if (sender.GetType() == typeof(LabelEx))
            {
                OnMouseWheel(this, new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
                return;
            }
        }

        public virtual void OnToolMoveByKey(Object sender, MouseEventArgs e)
        {
            EventArgsEx Parm = new EventArgsEx { Id = Id, ScreenPos = PointToScreen(e.Location) };
            GraphToolMoveByKey?.Invoke(sender, Parm);
        }

        /// <summary>
        /// Converts the mouse position to plot units and moves the bar to the nearest series point.
        /// If no point is found, PlotPos is left as the mouse position, so the bar simply follows
        /// the pointer.
        /// </summary>
        private void BarToNearestPoint(Utility_ToolBar Tool, Point MousePos)
        {
            if (Tool == null) { return; }
            if (!Tool.Moving) { return; }

            DblPoint PlotPos = new DblPoint
            {
                X = gSeries.GetCanvasScaleRef().GetCanvasToPlotX(MousePos.X),
                Y = gSeries.GetCanvasScaleRef().GetCanvasToPlotY(MousePos.Y)
            };

            GetNearestPoint(Tool, ref PlotPos);

            Tool.PlotMove(PlotPos.X, PlotPos.Y);
        }

        /// <summary>
        /// Tool ids 1, 2, 5 and 6 search the series by X, ids 3 and 4 by Y. On success both
        /// coordinates of PlotPos are replaced by the found point. Any other id, a null tool or a
        /// failed search returns false and leaves PlotPos untouched.
        /// </summary>
        public Boolean GetNearestPoint(Utility_ToolBar Tool, ref DblPoint PlotPos)
        {
            if (Tool == null) { return false; }

            Boolean Direct;
            Double NearestPlotX;
            Double NearestPlotY;

            switch (Tool.Id)
            {
                case 1:
                case 2:
                    {
                        Direct = gSeries.GetNearestPlotX(PlotPos.X, out NearestPlotX, out NearestPlotY);
                        if (!Direct) { return false; }
                        break;
                    }
                case 3:
                case 4:
                    {
                        Direct = gSeries.GetNearestPlotY(PlotPos.Y, out NearestPlotX, out NearestPlotY);
                        if (!Direct) { return false; }
                        break;
                    }
                case 5:
                case 6:
                    {
                        Direct = gSeries.GetNearestPlotX(PlotPos.X, out NearestPlotX, out NearestPlotY);
                        if (!Direct) { return false; }
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }

            PlotPos = new DblPoint(NearestPlotX, NearestPlotY);

            return true;
        }

        #endregion

        #region Func

        public void EditOrigin(Double DeltaPlotX, Double DeltaPlotY)
        {
            gSeries.EditOrigin(DeltaPlotX, DeltaPlotY);
        }

        /// <summary>
        /// The edit highlight is switched on only in edit mode while the box is selected, and off
        /// in every other case. A redraw follows only when the series reports a change.
        /// </summary>
        private void EditSelect()
        {
            Boolean Reqest;
            if (gMouseMode == GraphMouseMode.enEdit)
            {
                if (!gSeries.UnSelectedHide)
                { Reqest = gSeries.EditSelect(true, CommonColor.EditColor); }
                else Reqest = gSeries.EditSelect(false, CommonColor.EditColor);
            }
            else
            {
                Reqest = gSeries.EditSelect(false, CommonColor.EditColor);
            }

            if (Reqest) DrawGraph();
        }

        public void ClearSeriesSelect()
        {
            gSeries.ClearSeriesSelect();
            gSeries.DataChanged = true;
            DrawGraph();
        }

        /// <summary>
        /// Toggles the series under the hint marker. Without Shift, every other selection is
        /// cleared first. For example, clicking an already selected series with no Shift leaves
        /// nothing selected. A hit always redraws; a miss redraws only if clearing changed
        /// something. The return value tells whether a series was hit.
        /// </summary>
        public Boolean SetSeriesSelect()
        {
            Boolean Selected = false;
            Boolean Clear = true;
            if (gHintDataIndex != -1)
            {
                Boolean SelectEnabled = !gSeries.GetSeriesSelect(gHintDataIndex);
                if (Utility.Is_ShiftKey_Pressed() == false) { gSeries.ClearSeriesSelect(); }

                gSeries.SetSeriesSelect(gHintDataIndex, SelectEnabled);

                SeriesSelect?.Invoke(this, new EventArgs());
                Selected = true;
                Cursor = AppInfo.AppResource.GetHandCursor(AppInfo.AppSetting.DpiScale());
            }
            else
            {
                Clear = gSeries.ClearSeriesSelect();
                Cursor = GetCursor();
            }

            if (Clear)
            {
                gSeries.DataChanged = true;
                DrawGraph();
            }
            return Selected;
        }
        #endregion

        #region Shape Callback

        /// <summary>
        /// ShapeStart, Shape and ShapeEnd hand shape drawing to the base canvas and keep
        /// gMouseState in step, so the standby-only checks are skipped while a drag is in progress.
        /// </summary>
        private void ShapeStart(MouseEventArgs e)
        {
            base.OnMouseDown(this, e);
            gMouseState = GraphMouseState.enMoveStart;
        }

        private void Shape(MouseEventArgs e)
        {
            base.OnMouseMove(this, e);
        }

        private void ShapeEnd(MouseEventArgs e)
        {
            base.OnMouseUp(this, e);
            gMouseState = GraphMouseState.enStandby;
        }

        /// <summary>
        /// Called by the base canvas when a shape drag finishes. It picks the pen, text type and
        /// select mode for the current mode and creates the object. It then names it, adds a
        /// formula box for fit shapes, applies white-filled mark pens and selects the new shape.
        /// </summary>
        protected override Boolean ShapeEnd(ShapeTextType TxtType, Font TxtFont, Color TxtColor, ShapePen Pen,
            ShapeDirection DeformDir, ShapeObjectProperty ObjectProperty, out Int32 Id)
        {
            Boolean Ret;
            ShapePen PenX;

            switch (gMouseMode)
            {
                case GraphMouseMode.enShapeLineFit:
                    {
                        Ret = base.ShapeEnd(ShapeTextType.enNon, TextFont, TextColor, ShapePen_Tip.Pen, ShapeDirection.enFree,
                            new ShapeObjectProperty(false, true, false) { SelectMode = ShapeSelectMode.enTipLine }, out Id);
                        break;
                    }

                case GraphMouseMode.enShapeExpFit:
                    {
                        Ret = base.ShapeEnd(ShapeTextType.enNon, TextFont, TextColor, ShapePen_Tip.Pen, ShapeDirection.enFree,
                            new ShapeObjectProperty(false, true, false) { SelectMode = ShapeSelectMode.enTipFrame }, out Id);
                        break;
                    }

                case GraphMouseMode.enShapeRectMemo:
                    {
                        Ret = base.ShapeEnd(ShapeTextType.enText, TextFont, TextColor, PenData, ShapeDirection.enFree,
                            new ShapeObjectProperty(false, true, true) { SelectMode = ShapeSelectMode.enTipFrame }, out Id);
                        break;
                    }

                case GraphMouseMode.enShapeLine:
                    {
                        PenX = PenData;
                        PenX.FillColor = Color.Transparent;
                        Ret = base.ShapeEnd(ShapeTextType.enNon, TextFont, TextColor, PenX, ShapeDirection.enFree,
                            new ShapeObjectProperty(false, true, true) { SelectMode = ShapeSelectMode.enTipLine }, out Id);
                        break;
                    }

                case GraphMouseMode.enShapeCircle:
                default:
                    {
                        PenX = PenData;
                        PenX.FillColor = Color.Transparent;
                        Ret = base.ShapeEnd(ShapeTextType.enNon, TextFont, TextColor, PenX, ShapeDirection.enFree,
                            new ShapeObjectProperty(false, true, true) { SelectMode = ShapeSelectMode.enTipFrame }, out Id);
                        break;
                    }
            }

            // When the base refuses the shape nothing further happens; a missing object after
            // creation also returns false.
            if (Ret == false) { return Ret; }

            ShapeInfo Info = new ShapeInfo();
            Info.Index.Id = Id;
            var SrcObject = GetObject(Info);
            if(SrcObject==null) { return false; }

            ShapeObject FrmObject = null;

            // A fresh GUID suffix is shared by the fit shape and its formula box;
            // UpdateFormulaTextTip finds the box again by swapping the name prefix while keeping
            // this suffix.
            String Guid = System.Guid.NewGuid().ToString();

            switch (gMouseMode)
            {
                case GraphMouseMode.enShapeLineFit:
                    {
                        SrcObject.Name = "TipLineFit" + Guid;
                        // The formula box starts 30 pixels above the fit shape's top-left corner,
                        // and its text and size are filled in by the UpdateFormulaTextTip call
                        // that follows.
                        if (AddFormulaTextTip(SrcObject.Bounds.X, SrcObject.Bounds.Y - 30, out FrmObject))
                        {
                            FrmObject.Name = "TipLineText" + Guid;
                        }
                        UpdateFormulaTextTip (new List<ShapeObject>() { SrcObject });
                        break;
                    }

                case GraphMouseMode.enShapeExpFit:
                    {
                        SrcObject.Name = "TipExpFit" + Guid;
                        if (AddFormulaTextTip(SrcObject.Bounds.X, SrcObject.Bounds.Y - 30, out FrmObject))
                        {
                            FrmObject.Name = "TipExpText" + Guid;
                        }
                        UpdateFormulaTextTip(new List<ShapeObject>() { SrcObject });
                        break;
                    }

                case GraphMouseMode.enShapeRectMemo:
                    {
                        SrcObject.Name = "TipRectMemo";
                        SrcObject.SetTextBox(0);
                        break;
                    }

                case GraphMouseMode.enShapeLine:
                    {
                        SrcObject.Name = "TipLine";
                        break;
                    }

                case GraphMouseMode.enShapeCircle:
                    {
                        SrcObject.Name = "TipCircle";
                        break;
                    }
            }
 
            ShapePen MarkPen = ShapePen_TipMark.Pen;
            ShapePen FrameMarkPen = ShapePen_FrameMark.Pen;
            MarkPen.FillColor = Color.White;
            FrameMarkPen.FillColor = Color.White;
            SrcObject.SetPen(ShapeTipComponent.enTipMark, 0, MarkPen);
            SrcObject.SetPen(ShapeTipComponent.enFrameMark, 0, FrameMarkPen);

            if (FrmObject != null) {        
                FrmObject.SetPen(ShapeTipComponent.enTip, 0, MarkPen);
                FrmObject.SetPen(ShapeTipComponent.enTipMark, 0, MarkPen);
                FrmObject.SetPen(ShapeTipComponent.enFrameMark, 0, FrameMarkPen);
            } 

            // Mouse event masking is turned off and the new shape becomes the selection, so it can
            // be moved or resized straight away.
            SetMouseEventMask(false);
            SetSelect(SrcObject.ObjectProperty.SelectMode, Id, 0, false, false);
            ShapeSelect?.Invoke(this, new EventArgs());

            return Ret;
        }

        #endregion

        #region Select

        /// <summary>
        /// A left-button press with zero clicks is built from the real position, whatever button
        /// was pressed, so the base starts a rubber band. The band is drawn with a transparent
        /// fill.
        /// </summary>
        public void ShapeAreaSelectStart(MouseEventArgs e)
        {
            base.OnMouseDown(this, new MouseEventArgs(MouseButtons.Left, 0, e.X, e.Y, 0));

            RubberObj.PenData.FillColor = Color.Transparent;
            gMouseState = GraphMouseState.enMoveStart;
        }

        /// <summary>
        /// Runs only while the base rubber band is active; other moves in area modes are ignored.
        /// </summary>
        public void ShapeAreaSelect(MouseEventArgs e)
        {
            if (MouseState != ShapeMouseState.enRubberCont) { return; }

            RubberObj.DrawEnabled = true;
            base.OnMouseMove(this, new MouseEventArgs(MouseButtons.Left, 0, e.X, e.Y, 0));
        }

        /// <summary>
        /// The release completes the base selection. In remove mode every object the band selected
        /// is then deleted before the redraw.
        /// </summary>
        public void ShapeAreaSelectEnd(MouseEventArgs e)
        {
            base.OnMouseUp(this, new MouseEventArgs(MouseButtons.Left, 0, e.X, e.Y, 0));

            if (gMouseMode == GraphMouseMode.enShapeAreaRemove)
            {
                RemoveObject(out List<String> ObjIndex);
            }

            DrawGraph();
            gMouseState = GraphMouseState.enStandby;
        }

        public void ClearShapeSelect()
        {
            ClrSelect();
        }
        #endregion

        #region LocalFunc

        #region AutoCanvas

        /// <summary>
        /// DeformHide is read before it is cleared, so only a gesture that neither moved nor zoomed
        /// the canvas counts as a click. That click must also still be under the threshold and
        /// begin from an idle base state. It then tries to toggle a series and raises
        /// OneClickSelect only if no series was hit.
        /// </summary>
        protected override void AutoCanvasStop()
        {
            Boolean Deform = gSeries.DeformHide;

            UpdateTip(false);
            gSeries.DeformHide = false;
            gGraphTools.DeformHide = false;

            base.AutoCanvasStop();

            if (Deform == false && gOneClickState == GraphMouseState.enMoveStart &&
                gOneClickBaseState == ShapeMouseState.enStandby)
            {
                if (!SetSeriesSelect()) { OneClickSelect?.Invoke(this, new EventArgs()); }
            }

            gOneClickState = GraphMouseState.enStandby;
        }
        #endregion

        #region Deform

        protected override Boolean DeformStart(MouseEventArgs org_e, ShapeInfo DeformInfo)
        {
            Boolean Ret = base.DeformStart(org_e, DeformInfo);
            if (Ret == false) return Ret;

            gMouseDeform = true;

            return Ret;
        }

        /// <summary>
        /// Clears the deform flag before the base call, so the cursor logic sees the end even when
        /// the base fails. After a successful deform, formula boxes of any moved fit shapes are
        /// recalculated.
        /// </summary>
        protected override Boolean DeformEnd(ShapeInfo DeformInfo, out List<ShapeObject> DeformedObject)
        {
            gMouseDeform = false;

            Boolean Ret = base.DeformEnd(DeformInfo, out DeformedObject);
            if (Ret == false) return Ret;

            if (Ret)
            {
                if (DeformInfo.SelectMode == ShapeSelectMode.enTipLine ||
                    DeformInfo.SelectMode == ShapeSelectMode.enTipFrame)
                {
                    DeformEnd(DeformedObject);
                }
            }

            UpdateFormulaTextTip(DeformedObject);

            return Ret;
        }
        #endregion

        #region Mouse State

        public void SetBaseMouseMode()
        {
            SetBaseMouseMode(gMouseMode);
        }

        /// <summary>
        /// Maps each graph mode to a base canvas mode and the shape type to draw. Normal and edit
        /// share the base normal mode with cursor binding. Shape modes draw lines, polygons,
        /// rectangles or arcs freely, and area modes use a rectangle in base select mode. The base
        /// mode is set only when it differs.
        /// </summary>
        private void SetBaseMouseMode(GraphMouseMode Mode)
        {
            ShapeMouseMode MouseMode;
            Boolean BindCursor;

            switch (Mode)
            {
                case GraphMouseMode.enNormal:
                    {
                        MouseMode = ShapeMouseMode.enNormal;
                        BindCursor = true;
                        break;
                    }

                case GraphMouseMode.enEdit:
                    {
                        MouseMode = ShapeMouseMode.enNormal;
                        BindCursor = true;
                        break;
                    }

                case GraphMouseMode.enShapeLineFit:
                case GraphMouseMode.enShapeExpFit:
                case GraphMouseMode.enShapeRectMemo:
                case GraphMouseMode.enShapeLine:
                case GraphMouseMode.enShapeCircle:
                    {
                        switch (Mode)
                        {
                            case GraphMouseMode.enShapeLineFit:
                                {
                                    DrawShapeType = ShapeElementType.enLine;
                                    break;
                                }

                            case GraphMouseMode.enShapeExpFit:
                                {
                                    DrawShapeType = ShapeElementType.enPolygonExp;
                                    break;
                                }

                            case GraphMouseMode.enShapeRectMemo:
                                {
                                    DrawShapeType = ShapeElementType.enRectangle;
                                    break;
                                }

                            case GraphMouseMode.enShapeLine:
                                {
                                    DrawShapeType = ShapeElementType.enLine;
                                    break;
                                }

                            case GraphMouseMode.enShapeCircle:
                                {
                                    DrawShapeType = ShapeElementType.enArc;
                                    break;
                                }
                        }

                        AreaSelectDir = ShapeDirection.enFree;

                        MouseMode = ShapeMouseMode.enDrawShape;
                        BindCursor = false;
                        break;
                    }
                case GraphMouseMode.enShapeAreaSelect:
                case GraphMouseMode.enShapeAreaRemove:
                    {
                        DrawShapeType = ShapeElementType.enRectangle;
                        AreaSelectDir = ShapeDirection.enFree;

                        MouseMode = ShapeMouseMode.enSelect;
                        BindCursor = false;
                        break;
                    }

                default:
                    {
                        MouseMode = ShapeMouseMode.enNormal;
                        BindCursor = true;
                        break;
                    }
            }

            if (this.MouseMode != MouseMode) SetMouseMode(MouseMode);
            SetMouseEventMask(BindCursor);

            Cursor = GetCursor();
        }
        #endregion

        #region Func

        /// <summary>
        /// Creates a text box from a zero-size rectangle at the given point, filled in
        /// gShapePenData and outlined with the current pen. A single-space text and padding equal
        /// to the pen width are set so later measuring and resizing have a text tip to work with.
        /// </summary>
        private Boolean AddFormulaTextTip(Int32 PosX, Int32 PosY, out ShapeObject SrcObject)
        {
            if (!ShapeElement_Utility.CreateElement(ShapeElementType.enRectangle, gShapePenData,
                new List<DblPoint>() { new DblPoint(PosX, PosY), new DblPoint(PosX, PosY) }, out ShapeElement Element))
            { SrcObject = null; return false; }

            if (Element == null) { SrcObject = null; return false; }

            ShapePen SrcPen = PenData;
            List<ShapeElement> Elements = new List<ShapeElement>();
            Elements.Add(Element);
            ShapeTip Tip = new ShapeTip(Elements)
            {
                TextType = ShapeTextType.enText,
                TextFont = TextFont,
                TextColor = TextColor,
                Text = " ",
                TextPadding = new DblPoint(SrcPen.Width, SrcPen.Width)
            };
            Tip.SetPen(ShapeTipComponent.enTip, SrcPen);

            AddObject(new ShapeObjectProperty(false, true, false) { SelectMode = ShapeSelectMode.enTipFrame },
                new List<ShapeTip>() { Tip }, out SrcObject);

            return true;
        }
        /// <summary>
        /// For every fit shape in the list, finds its formula box by name, computes the formula
        /// from the shape's first two points, and resizes the box to the measured text. Non-fit
        /// shapes and fit shapes without a box are skipped. A failure to build the new rectangle
        /// returns false at once, without the final redraw.
        /// </summary>
        private Boolean UpdateFormulaTextTip(List<ShapeObject> ShapeObjects)
        {
            if (ShapeObjects == null || ShapeObjects.Count == 0) { return false; }

            foreach (var Shape in ShapeObjects)
            {
                String Id;
                String FormulaText = "";

                List<ShapeTip> Tips = null;
                ShapeObject TexrShape = null;

                if (Shape.Name.Contains("TipLineFit"))
                {
                    Id = "TipLineText" + Shape.Name.Replace("TipLineFit", "");
                    TexrShape = gShapeObjects.Find(x => x.Name == Id);
                    if (TexrShape == null) { continue; }

                    Shape.GetTips(out Tips);

                    DblPoint Start = Tips[0].Elements[0].Data[0];
                    DblPoint End = Tips[0].Elements[0].Data[1];
                    FormulaLine(Start.X, Start.Y, End.X, End.Y, out FormulaText);
                }
                else if (Shape.Name.Contains("TipExpFit"))
                {
                    Id = "TipExpText" + Shape.Name.Replace("TipExpFit", "");
                    TexrShape = gShapeObjects.Find(x => x.Name == Id);
                    if (TexrShape == null) { continue; }

                    Shape.GetTips(out Tips);

                    DblPoint Start = Tips[0].Elements[0].Data[0];
                    DblPoint End = Tips[0].Elements[0].Data[1];
                    FormulaExp(Start.X, End.X, out FormulaText);
                }
                else
                {
                    continue;
                }

                if (FormulaText != "" && TexrShape.GetTips(out List<ShapeTip> FrmTips))
                {
                    Utility.GetStringRect(gGraphicObj, FormulaText, FrmTips[0].TextFont, null, out Rectangle StringRect);
                    // Width and height are grown by the text's own offset, then by twice the
                    // padding, minus the pen width, plus one. For example, a measured rectangle
                    // (2, 3, 80, 20) with padding 2 and pen 1 gives 80 + 2 + 4 - 1 + 1 = 86 by 20
                    // + 3 + 4 - 1 + 1 = 27, anchored at the box's first point.
                    StringRect.Width += StringRect.X;
                    StringRect.Height += StringRect.Y;

                    StringRect.X = (Int32)FrmTips[0].Elements[0].Data[0].X;
                    StringRect.Y = (Int32)FrmTips[0].Elements[0].Data[0].Y;
                    StringRect.Width += (Int32)FrmTips[0].TextPadding.X * 2 - FrmTips[0].ElementsPen.Width + 1;
                    StringRect.Height += (Int32)FrmTips[0].TextPadding.Y * 2 - FrmTips[0].ElementsPen.Width + 1;

                    if (!ShapeElement_Utility.CreateElement(ShapeElementType.enRectangle, FrmTips[0].ElementsPen,
                        new List<DblPoint>() { new DblPoint(StringRect.X, StringRect.Y),
                                               new DblPoint(StringRect.X + StringRect.Width, StringRect.Y + StringRect.Height) }, out ShapeElement Element) ||
                        Element == null)
                    { return false; }
                    FrmTips[0].SetData(new List<ShapeElement>() { Element });

                    TexrShape.SetBounds();
                    TexrShape.SetTextBox(0);
                    FrmTips[0].Text = FormulaText;
                }
            }

            DrawGraph(ShapeDrawStatus.enNormal);
            return true;
        }

        /// <summary>
        /// The two canvas points are truncated to whole pixels and converted to data values, and
        /// log axes are replaced by their base-10 logs. The line coefficients a, b and c then give
        /// slope -a/b and intercept -c/b.
        /// </summary>
        private void FormulaLine(Double X0, Double Y0, Double X1, Double Y1, out String FormulaStr)
        {
            Double Data_X0 = gSeries.GetCanvasScaleRef().GetCanvasToDataX((Int32)X0);
            Double Data_Y0 = gSeries.GetCanvasScaleRef().GetCanvasToDataY((Int32)Y0);
            Double Data_X1 = gSeries.GetCanvasScaleRef().GetCanvasToDataX((Int32)X1);
            Double Data_Y1 = gSeries.GetCanvasScaleRef().GetCanvasToDataY((Int32)Y1);

            switch (gSeries.GraphType)
            {
                case GraphType.enGraphLogX:
                    {
                        Data_X0 = Math.Log10(Data_X0);
                        Data_X1 = Math.Log10(Data_X1);
                        break;
                    }

                case GraphType.enGraphLogY:
                    {
                        Data_Y0 = Math.Log10(Data_Y0);
                        Data_Y1 = Math.Log10(Data_Y1);
                        break;
                    }

                case GraphType.enGraphLogXY:
                    {
                        Data_X0 = Math.Log10(Data_X0);
                        Data_X1 = Math.Log10(Data_X1);
                        Data_Y0 = Math.Log10(Data_Y0);
                        Data_Y1 = Math.Log10(Data_Y1);
                        break;
                    }
            }

            Utility.GetLineCoefficient(new DblPoint(Data_X0, Data_Y0), new DblPoint(Data_X1, Data_Y1),
                                       out Double a, out Double b, out Double c);

            // Both coefficients zero means the two points gave no line, so the text is three
            // question marks. a zero gives a horizontal line Y = -c/b, and b zero gives a vertical
            // line X = -c/a.
            if (DoubleUtil.Eq(a, 0.0) && DoubleUtil.Eq(b, 0.0))
            {
                FormulaStr = "???";
            }
            else if (DoubleUtil.Eq(a, 0.0))
            {
                var GainB = (-c / b).ToString(AppInfo.AppSetting.GetHintDigit());
                FormulaStr = "Y=" + GainB;
            }
            else if (DoubleUtil.Eq(b, 0.0))
            {
                var GainA = (-c / a).ToString(AppInfo.AppSetting.GetHintDigit());
                FormulaStr = "X=" + GainA;
            }
            else
            {
                var Slope = -a / b;
                var Intercept = -c / b;
                FormulaStr = CommonText.Slope + " " + Slope.ToString(AppInfo.AppSetting.GetHintDigit()) + "\r\n" +
                             CommonText.Intercept + " " + Intercept.ToString(AppInfo.AppSetting.GetHintDigit());

                // On a log-Y graph the slope is also shown as the base 10^slope: points (0, 10)
                // and (2, 1000) become (0, 1) and (2, 3), giving slope 1, intercept 1 and base 10.
                // On a log-XY graph the slope is shown again as the power.
                switch (gSeries.GraphType)
                {
                    case GraphType.enGraphLogY:
                        {
                            Slope = Math.Pow (10, Slope);
                            FormulaStr += "\r\n" +
                                  CommonText.BaseOfExp + " " + Slope.ToString(AppInfo.AppSetting.GetHintDigit());
                            break;
                        }
                    case GraphType.enGraphLogXY:
                        {
                            FormulaStr += "\r\n" +
                                  CommonText.PowerOfExp + " " + Slope.ToString(AppInfo.AppSetting.GetHintDigit());
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Uses only the X extent of the shape: the time constant is 0.2 times the data-space
        /// width. A shape spanning X 1.0 to 6.0 shows 1.0.
        /// </summary>
        private void FormulaExp(Double X0, Double X1, out String FormulaStr)
        {
            Double Data_X0 = gSeries.GetCanvasScaleRef().GetCanvasToDataX((Int32)X0);
            Double Data_X1 = gSeries.GetCanvasScaleRef().GetCanvasToDataX((Int32)X1);
            Double Tc = Math.Abs(Data_X0 - Data_X1) * 0.2;
            FormulaStr = CommonText.TimeConstant + " " + Tc.ToString(AppInfo.AppSetting.GetHintDigit());
        }

        private void DeformEnd(List<ShapeObject> DeformedObjects)
        {
            if (DeformedObjects == null || DeformedObjects.Count == 0) { return; }

            foreach (ShapeObject Obj in DeformedObjects)
            {
                if (Obj.GetTips(out List<ShapeTip> Tips) == false) return;
            }
        }

        /// <summary>
        /// Recomputes the bounds of every shape object, for example after the scale has changed,
        /// and redraws only when asked.
        /// </summary>
        public void UpdateTip(Boolean Draw)
        {
            foreach (ShapeObject gObj in gShapeObjects)
            {
                gObj.SetBounds();
            }

            if (Draw == true) DrawGraph();
        }

        /// <summary>
        /// Searches from the last object back to the first, so the topmost shape under the cursor
        /// wins. The Id returned is this box's Id, not an object index. With Selected true,
        /// unselected tips are passed over and the search goes on to lower objects.
        /// </summary>
        public Boolean GetMouseOnTip(Boolean Selected, out Int32 Id, out ShapeTip Tip)
        {
            for (Int32 ObjIndex = gShapeObjects.Count - 1; ObjIndex >= 0; ObjIndex--)
            {
                ShapeInfo DetectInfo = new ShapeInfo();
                Point Client = gShapeObjects[ObjIndex].PointToClient(Cursor.Position);
                Point PointXY = new Point(Client.X, Client.Y);
                if (gShapeObjects[ObjIndex].DetectShape(PointXY.X, PointXY.Y, DetectInfo))
                {
                    if (gShapeObjects[ObjIndex].GetTip(DetectInfo.Index.Tip, out Tip))
                    {
                        Id = base.Id;
                        if (Selected)
                        {
                            if (Tip.Select) return true;
                        }
                        else { return true; }
                    }
                }
            }
            Id = -1;
            Tip = null;
            return false;
        }

        /// <summary>
        /// True when any entry of the first list returned by GetSelectTip is set; the second list
        /// is not examined.
        /// </summary>
        public Boolean CheckSelectedTip()
        {
            GetSelectTip(out List<List<Boolean>> ObjLstElement, out List<List<Boolean>> TipElements);
            for (Int32 i = 0; i < ObjLstElement.Count; i++)
            {
                for (Int32 j = 0; j < ObjLstElement[i].Count; j++)
                {
                    if (ObjLstElement[i][j])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The base cursor update is replaced by nothing here; this class assigns Cursor from
        /// GetCursor itself in SetBaseMouseMode, OnMouseMove and SetSeriesSelect.
        /// </summary>
        protected override void SetCursor()
        {
        }

        /// <summary>
        /// Normal mode shows the hand cursor over a selected series and the arrow elsewhere. Shape
        /// and area modes show the cross, except during a shape deform, when the current cursor is
        /// kept.
        /// </summary>
        public override Cursor GetCursor()
        {
            switch (gMouseMode)
            {
                case GraphMouseMode.enNormal:
                    {
                        if (gHintDataIndex >= 0 && gSeries.GetSeriesSelect(gHintDataIndex))
                        { return AppInfo.AppResource.GetHandCursor(AppInfo.AppSetting.DpiScale()); }
                        return CursorEx.Get(ShapeCursorType.enArrow);
                    }

                case GraphMouseMode.enEdit:
                    {
                        return CursorEx.Get(ShapeCursorType.enArrow);
                    }

                case GraphMouseMode.enShapeLineFit:
                case GraphMouseMode.enShapeExpFit:
                case GraphMouseMode.enShapeRectMemo:
                case GraphMouseMode.enShapeLine:
                case GraphMouseMode.enShapeCircle:
                    {
                        if (gMouseDeform) { return Cursor; }
                        return CursorEx.Get(ShapeCursorType.enCross);
                    }

                case GraphMouseMode.enShapeAreaSelect:
                case GraphMouseMode.enShapeAreaRemove:
                    {
                        if (gMouseDeform) { return Cursor; }
                        return CursorEx.Get(ShapeCursorType.enCross);
                    }

                default:
                    {
                        return CursorEx.Get(ShapeCursorType.enArrow);
                    }
            }
        }

        #region Cross Cursor

        public void MoveToolCurToCrtPos()
        {
            Point CrtPos = PointToClient(Cursor.Position);
            MoveToolCur(new MouseEventArgs(MouseButtons.None, 0, CrtPos.X, CrtPos.Y, 0), false);
        }

        /// <summary>
        /// Does nothing while the tool bar hides its cursor. The vertical bar spans the full height
        /// at the pointer's X and the horizontal bar the full width at its Y, each only if it
        /// allows moving. The optional message is raised with the vertical bar as sender.
        /// </summary>
        public void MoveToolCur(MouseEventArgs e, Boolean SendMessage)
        {
            if (gGraphTools.CursorHide == true) return;

            if (gGraphTools.CurBarV.MoveEnabled)
            {
                var CrtPos_S = new DblPoint(e.X, 0);
                var CrtPos_E = new DblPoint(e.X, Height);
                gGraphTools.CurBarV.SetCanvasPosition(CrtPos_S, CrtPos_E);
            }

            if (gGraphTools.CurBarH.MoveEnabled)
            {
                var CrtPos_S = new DblPoint(0, e.Y);
                var CrtPos_E = new DblPoint(Width, e.Y);
                gGraphTools.CurBarH.SetCanvasPosition(CrtPos_S, CrtPos_E);
            }

            if (SendMessage == true)
            {
                EventArgsEx Parm = new EventArgsEx { Id = Id, ScreenPos = PointToScreen(e.Location) };
                GraphToolMouseMove?.Invoke(gGraphTools.CurBarV, Parm);
            }
        }
        #endregion

        #region Context

        /// <summary>
        /// Handles right presses only. From a hint label it opens the copy menu for the listed ids,
        /// which are the ones OnTool_Copy handles, and ignores other labels. From anything else it
        /// opens the video menu for bitmap and video data and the graph menu otherwise, and reports
        /// the press as handled.
        /// </summary>
        private Boolean ContextGraph(Object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) { return false; }

            if (sender.GetType() == typeof(LabelEx))
            {
                if (((LabelEx)sender).Id == 13 || ((LabelEx)sender).Id == 14 ||
                    ((LabelEx)sender).Id == 15 || ((LabelEx)sender).Id == 16 ||
                    ((LabelEx)sender).Id == 11 || ((LabelEx)sender).Id == 12)
                {
                    gMenuTool.ToolId = ((LabelEx)sender).Id;

                    HideHint();
                    gMenuTool?.Show(this, e.Location);

                    return true;
                }
                return false;
            }

            if (gSeries.DataType == DataType.enDataBitmap || gSeries.DataType == DataType.enDataVideo)
            { gMenuVideo.Show(this, e.Location); }
            else { gMenuGraph.Show(this, e.Location); }

            return true;
        }

        /// <summary>
        /// Opens the shape menu only in shape and area modes, after selecting the frame of the tip
        /// under the cursor so the menu acts on it.
        /// </summary>
        private Boolean ContextShape(ShapeInfo DetectInfo, MouseEventArgs e)
        {
            if (DetectInfo == null) { return false; }
            if (e.Button != MouseButtons.Right) { return false; }

            if (gMouseMode == GraphMouseMode.enShapeLineFit || gMouseMode == GraphMouseMode.enShapeExpFit ||
                gMouseMode == GraphMouseMode.enShapeRectMemo || gMouseMode == GraphMouseMode.enShapeLine || gMouseMode == GraphMouseMode.enShapeCircle ||
                gMouseMode == GraphMouseMode.enShapeAreaSelect || gMouseMode == GraphMouseMode.enShapeAreaRemove)
            {
                SetSelect(ShapeSelectMode.enTipFrame, DetectInfo.Index.Id, DetectInfo.Index.Tip, false, true);
                gMenuShape?.Show(this, e.Location);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prepares the graph menu. Convert is offered when the series can convert and, if the
        /// setting asks for it, when every graph returned through SelectGraphRequest can convert
        /// too. Hint items need a marked point, series items need a selection, and the per-series
        /// lists are built in the same order as SeriesIndex.
        /// </summary>
        private void OnGraphOpeningReq(Object sender, EventArgs e)
        {
            PlayStopReq?.Invoke(this, new EventArgs());

            Boolean ConvertEnabled = gSeries.Convertible;
            if (ConvertEnabled && GraphInfo.ConvertSelected == true)
            {
                EventArgsEx ConvertParm = new EventArgsEx();
                SelectGraphRequest?.Invoke(this, ConvertParm);
                if (ConvertParm.GraphData != null)
                {
                    foreach (GraphData Data in ConvertParm.GraphData)
                    {
                        if (Data.Convertible == false)
                        { ConvertEnabled = false; break; }
                    }
                }
            }

            GraphContext.EventArgsEx Parm = (GraphContext.EventArgsEx)e;
            if (gHintDataIndex != -1)
            {
                Parm.HintMarkerMenuEnabled = true;
            }
            else
            {
                // With no marked point, the hint is hidden as the menu opens so the disabled items
                // match what is on screen.
                HideHint();
                Parm.HintMarkerMenuEnabled = false;
            }

            if (gSeries.GetSeriesSelect(out List<Int32> Index))
            {
                Parm.SeriesMenuEnabled = true;
                Parm.ZoomMenuEnabled = true;
                Parm.ConvertMenuEnabled = ConvertEnabled;
                Parm.SeriesSyncEnabled = gSeries.SyncEnabled;
                Parm.SeriesIndex = Index;
                Parm.SeriesWidth = new List<Int32>();
                Parm.SeriesColor = new List<Color>();
                Parm.SeriesMarker = new List<ShapeMarkerStyle>();

                foreach (Int32 List in Index)
                {
                    Parm.SeriesWidth.Add(gSeries.GetLineWidth(List));
                    Parm.SeriesColor.Add(gSeries.GetLineColor(List));
                    Parm.SeriesMarker.Add(gSeries.GetMarkerStyle(List));
                }

                Parm.Zoom = gZoom;
            }
            else
            {
                Parm.SeriesMenuEnabled = false;
                Parm.ZoomMenuEnabled = true;
                Parm.ConvertMenuEnabled = ConvertEnabled;
                Parm.SeriesSyncEnabled = gSeries.SyncEnabled;
                Parm.SeriesIndex = null;
                Parm.SeriesWidth = null;
                Parm.SeriesColor = null;
                Parm.SeriesMarker = null;

                Parm.Zoom = gZoom;
            }

            // One play flag per series position, from 0 to Count - 1; OnPlayEnabled writes them
            // back by the same positions.
            Parm.SeriesPlay = new List<Boolean>();
            for (Int32 i = 0; i < gSeries.Count; i++)
            { Parm.SeriesPlay.Add(gSeries.GetPlayEnabled(i)); }
        }

        /// <summary>
        /// Fills the video menu with the zoom flag, both frame rates as default number strings, and
        /// the series' current conversion type.
        /// </summary>
        private void OnVideoOpeningReq(Object sender, EventArgs e)
        {
            PlayStopReq?.Invoke(this, new EventArgs());

            VideoContext.EventArgsEx Parm = (VideoContext.EventArgsEx)e;
            Parm.Zoom = gZoom;
            var Record = gSeek.RecordFrameRate;
            var Play = gSeek.PlayFrameRate;
            Parm.RecordFpsStr = Record.ToString();
            Parm.PlayFpsStr = Play.ToString();
            Parm.ConvertType = gSeries.GetConvertType();
        }

        /// <summary>
        /// Enables menu groups from the selected tips' elements. Fill colour is offered for
        /// rectangles, closed polygons and arcs whose Data[7].Y equals 360. Caps are offered for
        /// lines and polygons, the mid cap for rectangles and polygons, and fonts for text tips. If
        /// nothing is selected, the menu arguments are left untouched.
        /// </summary>
        private void OnShapeOpeningReq(Object sender, EventArgs e)
        {
            PlayStopReq?.Invoke(this, new EventArgs());

            Utility_ShapeMenu.EventArgsEx Parm = (Utility_ShapeMenu.EventArgsEx)e;

            List<ShapeTip> Tips = GetSelectTip(out List<ShapeInfo> DetectInfo);
            if (Tips == null || Tips.Count == 0) { return; }

            Parm.PenWidthMenuEnabled = true;
            Parm.PenColorMenuEnabled = true;
            Parm.PenStyleMenuEnabled = true;
            Parm.PenBackColorMenuEnabled = false;

            foreach (ShapeTip Tip in Tips)
            {
                foreach (ShapeElement Element in Tip.Elements)
                {
                    if (Element.Type == ShapeElementType.enRectangle || Element.Type == ShapeElementType.enClosedPolygon ||
                        (Element.Type == ShapeElementType.enArc && DoubleUtil.Eq(Element.Data[7].Y, 360)))
                    { Parm.PenBackColorMenuEnabled = true; }
                }
            }

            Parm.CapStartMenuEnabled = false;
            Parm.CapEndMenuEnabled = false;

            foreach (ShapeTip Tip in Tips)
            {
                foreach (ShapeElement Element in Tip.Elements)
                {
                    if (Element.Type == ShapeElementType.enLine || Element.Type == ShapeElementType.enPolygon)
                    {
                        Parm.CapStartMenuEnabled = true;
                        Parm.CapEndMenuEnabled = true;
                    }
                }
            }

            Parm.CapMidMenuEnabled = false;

            foreach (ShapeTip Tip in Tips)
            {
                foreach (ShapeElement Element in Tip.Elements)
                {
                    if (Element.Type == ShapeElementType.enRectangle || Element.Type == ShapeElementType.enPolygon ||
                        Element.Type == ShapeElementType.enClosedPolygon)
                    {
                        Parm.CapMidMenuEnabled = true;
                    }
                }
            }

            Parm.FontSizeMenuEnabled = false;
            Parm.FontColorMenuEnabled = false;
            Parm.FontNameMenuEnabled = false;
            Parm.FontStyleMenuEnabled = false;

            foreach (ShapeTip Tip in Tips)
            {
                if (Tip.TextType == ShapeTextType.enText)
                {
                    Parm.FontSizeMenuEnabled = true;
                    Parm.FontColorMenuEnabled = true;
                    Parm.FontNameMenuEnabled = true;
                    Parm.FontStyleMenuEnabled = true;
                }
            }
            Parm.BringMenuEnabled = false;
            if (Tips.Count != 0) { Parm.BringMenuEnabled = true; }

            Parm.SelectedInfo = DetectInfo;
            Parm.PenDataCommon = PenData;
            Parm.TextFontCommon = TextFont;
            Parm.TextColorCommon = TextColor;
            Parm.PenData = new List<ShapePen>();
            Parm.TextFont = new List<Font>();
            Parm.TextColor = new List<Color>();

            foreach (ShapeTip Tip in Tips)
            {
                Parm.PenData.Add(Tip.ElementsPen);
                Parm.TextFont.Add(Tip.TextFont);
                Parm.TextColor.Add(Tip.TextColor);
            }
        }

        /// <summary>
        /// Repackages the menu's lists into the base canvas context arguments and sends them as a
        /// pen message through RecieveMessage, which applies them to the selected shapes.
        /// OnShape_Font does the same with the font message.
        /// </summary>
        private void OnShape_Pen(Object sender, EventArgs e)
        {
            Utility_ShapeMenu.EventArgsEx CntxParm = (Utility_ShapeMenu.EventArgsEx)e;
            ShapeContextEventArgs ParmX = new ShapeContextEventArgs
            {
                SelectedInfo = CntxParm.SelectedInfo,
                PenDataCommon = CntxParm.PenDataCommon,
                TextFontCommon = CntxParm.TextFontCommon,
                TextColorCommon = CntxParm.TextColorCommon,
                PenData = CntxParm.PenData,
                TextFont = CntxParm.TextFont,
                TextColor = CntxParm.TextColor
            };

            ShapeEventArgs Parm = new ShapeEventArgs { Id = 0, Msg = ShapeBoxMessage.MES_MENU_PEN, ShapeContextArgs = ParmX };
            RecieveMessage(this, Parm);
        }

        private void OnShape_Font(Object sender, EventArgs e)
        {
            Utility_ShapeMenu.EventArgsEx CntxParm = (Utility_ShapeMenu.EventArgsEx)e;
            ShapeContextEventArgs ParmX = new ShapeContextEventArgs
            {
                SelectedInfo = CntxParm.SelectedInfo,
                PenDataCommon = CntxParm.PenDataCommon,
                TextFontCommon = CntxParm.TextFontCommon,
                TextColorCommon = CntxParm.TextColorCommon,
                PenData = CntxParm.PenData,
                TextFont = CntxParm.TextFont,
                TextColor = CntxParm.TextColor
            };

            ShapeEventArgs Parm = new ShapeEventArgs { Id = 0, Msg = ShapeBoxMessage.MES_MENU_FONT, ShapeContextArgs = ParmX };
            RecieveMessage(this, Parm);
        }

        /// <summary>
        /// Changes the drawing order of the selected shapes and redraws so the new order shows.
        /// </summary>
        private void OnShape_BringToTop(Object sender, EventArgs e)
        {
            BringToTop(); DrawGraph();
        }

        private void OnShape_BringToBack(Object sender, EventArgs e)
        {
            BringToBack(); DrawGraph();
        }

        /// <summary>
        /// Copies the last marked point as comma-separated text when ClipboardWrite is 0, and
        /// tab-separated otherwise. For example, 1.23 and 4.56 become "1.23,4.56". The data stays
        /// on the clipboard after the application exits.
        /// </summary>
        private void OnHintMarker_CopyXY(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("HintMarker_CopyXY");
            if (GraphInfo.ClipboardWrite == 0)
            {
                Clipboard.SetDataObject(gHintXY[0] + "," + gHintXY[1], true);
            }
            else Clipboard.SetDataObject(gHintXY[0] + "\t" + gHintXY[1], true);
            AppInfo.AppSetting.SetProcessEnd("HintMarker_CopyXY");
        }

        /// <summary>
        /// Shifts the plot origin by minus the marked point's plot X, so that point lands at zero:
        /// a plot X of 3.5 gives EditOrigin(-3.5, 0). The Y and XY variants work the same way on
        /// their axes.
        /// </summary>
        private void OnHintMarker_OrigX(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("HintMarker_OrigX");
            Double PlotX = gSeries.GetCanvasScaleRef().GetDataToPlotX(gHintXY_Data[0]);
            gSeries.EditOrigin(-1 * PlotX, 0);
            DrawGraph();
            AppInfo.AppSetting.SetProcessEnd("HintMarker_OrigX");
        }

        private void OnHintMarker_OrigY(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("HintMarker_OrigY");
            Double PlotY = gSeries.GetCanvasScaleRef().GetDataToPlotY(gHintXY_Data[1]);
            gSeries.EditOrigin(0, -1 * PlotY);
            DrawGraph();
            AppInfo.AppSetting.SetProcessEnd("HintMarker_OrigY");
        }

        private void OnHintMarker_OrigXY(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("HintMarker_OrigXY");
            Double PlotX = gSeries.GetCanvasScaleRef().GetDataToPlotX(gHintXY_Data[0]);
            Double PlotY = gSeries.GetCanvasScaleRef().GetDataToPlotY(gHintXY_Data[1]);
            gSeries.EditOrigin(-1 * PlotX, -1 * PlotY);
            DrawGraph();
            AppInfo.AppSetting.SetProcessEnd("HintMarker_OrigXY");
        }

        /// <summary>
        /// Applies width, colour and marker from parallel lists, where element i of each list
        /// belongs to SeriesIndex[i]. It then marks the data as changed, redraws and raises
        /// Changed_Series. An empty or missing index list does nothing.
        /// </summary>
        private void OnSeries(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("Series");
            GraphContext.EventArgsEx Parm = (GraphContext.EventArgsEx)e;
            if (Parm.SeriesIndex == null || Parm.SeriesIndex.Count == 0) { return; }

            for (Int32 i = 0; i < Parm.SeriesIndex.Count; i++)
            {
                Int32 Index = Parm.SeriesIndex[i];
                gSeries.SetLineWidth(Index, Parm.SeriesWidth[i]);
                gSeries.SetLineColor(Index, Parm.SeriesColor[i]);
                gSeries.SetMarkerStyle(Index, Parm.SeriesMarker[i]);
            }

            gSeries.DataChanged = true;
            DrawGraph();
            Changed_Series?.Invoke(this, new EventArgs());
            AppInfo.AppSetting.SetProcessEnd("Series");
        }

        private void OnSeries_Remove(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("Series_Remove");
            Click_SeriesRemove?.Invoke(this, new EventArgs());
            AppInfo.AppSetting.SetProcessEnd("Series_Remove");
        }

        /// <summary>
        /// Opens a colour dialog at the cursor, starting from the current grid colour. Click and
        /// change both apply the colour at once for live preview, and closing unhooks the handlers
        /// and disposes the dialog.
        /// </summary>
        private void OnGridColor(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("BackColor");
            gColorDialog = new ColorDialog();
            gColorDialog.ClickColor += new EventHandler(OnGridColor_Click);
            gColorDialog.ChangedColor += new EventHandler(OnGridColor_Changed);
            gColorDialog.CloseColor += new EventHandler(OnGridColor_Close);
            gColorDialog.StaColor = gSeries.GridColor;
            gColorDialog.Left = Cursor.Position.X;
            gColorDialog.Top = Cursor.Position.Y;
            gColorDialog.ShowDialog();
            AppInfo.AppSetting.SetProcessEnd("BackColor");
        }

        private void OnGridColor_Click(Object sender, EventArgs e)
        {
            ColorDialog.EventArgsEx Parm = (ColorDialog.EventArgsEx)e;

            gSeries.GridColor = Parm.Color;
            DrawGraph();
        }

        private void OnGridColor_Changed(Object sender, EventArgs e)
        {
            ColorDialog.EventArgsEx Parm = (ColorDialog.EventArgsEx)e;

            gSeries.GridColor = Parm.Color;
            DrawGraph();
        }

        private void OnGridColor_Close(Object sender, EventArgs e)
        {
            gColorDialog.ClickColor -= new EventHandler(OnGridColor_Click);
            gColorDialog.ChangedColor -= new EventHandler(OnGridColor_Changed);
            gColorDialog.CloseColor -= new EventHandler(OnGridColor_Close);
            gColorDialog.Dispose();
            gColorDialog = null;
        }


        private void OnBackColor(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("BackColor");
            gColorDialog = new ColorDialog();
            gColorDialog.ClickColor += new EventHandler(OnBackColor_Click);
            gColorDialog.ChangedColor += new EventHandler(OnBackColor_Changed);
            gColorDialog.CloseColor += new EventHandler(OnBackColor_Close);
            gColorDialog.StaColor = gSeries.BackColor;
            gColorDialog.Left = Cursor.Position.X;
            gColorDialog.Top = Cursor.Position.Y;
            gColorDialog.ShowDialog();
            AppInfo.AppSetting.SetProcessEnd("BackColor");
        }

        /// <summary>
        /// Goes through the BackColor property, so the tool lines and marker are updated too, then
        /// redraws and passes the dialog's arguments to listeners.
        /// </summary>
        private void OnBackColor_Click(Object sender, EventArgs e)
        {
            ColorDialog.EventArgsEx Parm = (ColorDialog.EventArgsEx)e;

            BackColor = Parm.Color;
            DrawGraph();
            Click_BackColor?.Invoke(this, Parm);
        }

        private void OnBackColor_Changed(Object sender, EventArgs e)
        {
            ColorDialog.EventArgsEx Parm = (ColorDialog.EventArgsEx)e;

            BackColor = Parm.Color;
            DrawGraph();
            Click_BackColor?.Invoke(this, Parm);
        }

        private void OnBackColor_Close(Object sender, EventArgs e)
        {
            gColorDialog.ClickColor -= new EventHandler(OnBackColor_Click);
            gColorDialog.ChangedColor -= new EventHandler(OnBackColor_Changed);
            gColorDialog.CloseColor -= new EventHandler(OnBackColor_Close);
            gColorDialog.Dispose();
            gColorDialog = null;
        }

        private void OnPlayEnabled(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("PlayEnabled");
            GraphContext.EventArgsEx Parm = (GraphContext.EventArgsEx)e;

            for (Int32 i = 0; i < Parm.SeriesPlay.Count; i++)
            {
                gSeries.SetPlayEnabled(i, Parm.SeriesPlay[i]);
            }

            gSeries.DataChanged = true;
            DrawGraph();
            Click_PlayEnabled?.Invoke(this, new EventArgs());
            AppInfo.AppSetting.SetProcessEnd("PlayEnabled");
        }

        /// <summary>
        /// Reads the zoom flag from whichever menu type sent the event; any other sender is ignored
        /// without raising Click_Zoom.
        /// </summary>
        private void OnZoom(Object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(GraphContext))
            {
                GraphContext.EventArgsEx Parm_G = (GraphContext.EventArgsEx)e;
                gZoom = Parm_G.Zoom;
            }
            else if (sender.GetType() == typeof(VideoContext))
            {
                VideoContext.EventArgsEx Parm_V = (VideoContext.EventArgsEx)e;
                gZoom = Parm_V.Zoom;
            }
            else
            { return; }
            Click_Zoom?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Sets the new recording rate on both the seek bar and the series before the video times
        /// are reapplied.
        /// </summary>
        private void OnRecordFps(Object sender, EventArgs e)
        {
            VideoContext.EventArgsEx Parm = (VideoContext.EventArgsEx)e;
            // The current and origin times are then reapplied, converted from seek seconds with
            // PlayerConst.PlayTimeUnit, so the frame position follows the new rate.
            gSeek.RecordFrameRate = Parm.RecordFps;
            gSeries.SetRecordFrameRate(Parm.RecordFps);
            gSeries.SetVideoTime100ns((Int64)(gSeek.Crt * PlayerConst.PlayTimeUnit), (Int64)(gSeek.Org * PlayerConst.PlayTimeUnit));
        }

        /// <summary>
        /// Updates the playback rate on the seek bar and the series, then reapplies the current and
        /// origin times converted from seek seconds, as OnRecordFps does.
        /// </summary>
        private void OnPlayFps(Object sender, EventArgs e)
        {
            VideoContext.EventArgsEx Parm = (VideoContext.EventArgsEx)e;
            gSeek.PlayFrameRate = Parm.PlayFps;
            gSeries.SetPlayFrameRate(Parm.PlayFps);
            gSeries.SetVideoTime100ns((Int64)(gSeek.Crt * PlayerConst.PlayTimeUnit), (Int64)(gSeek.Org * PlayerConst.PlayTimeUnit));
        }

        /// <summary>
        /// A failure while changing the conversion type is reported through MessageEvent instead of
        /// escaping from the menu handler.
        /// </summary>
        private void OnVideoConvert(Object sender, EventArgs e)
        {
            try
            {
                VideoContext.EventArgsEx Parm = (VideoContext.EventArgsEx)e;
                gSeries.SetConvertType(Parm.ConvertType);
                gSeries.DataChanged = true;
                DrawGraph();
            }
            catch(Exception ex)
            {
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, MessageEvent);
            }
        }

        /// <summary>
        /// Copies the text of the hint label whose id the menu was opened for; ids without a label
        /// copy nothing.
        /// </summary>
        private void OnTool_Copy(Object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("Tool_Copy");
            if (sender.GetType() == typeof(Utility_ToolMenu))
            {
                Int32 Id = ((Utility_ToolMenu)sender).ToolId;
                if (Id == 13) { Clipboard.SetDataObject(gGraphTools.HintMesBarV1.GetText(), true); }
                if (Id == 14) { Clipboard.SetDataObject(gGraphTools.HintMesBarV2.GetText(), true); }
                if (Id == 15) { Clipboard.SetDataObject(gGraphTools.HintMesBarH1.GetText(), true); }
                if (Id == 16) { Clipboard.SetDataObject(gGraphTools.HintMesBarH2.GetText(), true); }
                if (Id == 11) { Clipboard.SetDataObject(gGraphTools.HintMesArrowV.GetText(), true); }
                if (Id == 12) { Clipboard.SetDataObject(gGraphTools.HintMesArrowH.GetText(), true); }
            }
            AppInfo.AppSetting.SetProcessEnd("Tool_Copy");
        }

        /// <summary>
        /// Only forwards the chosen conversion and extra type to listeners. The conversion itself
        /// runs when a listener calls one of the Convert_* methods.
        /// </summary>
        private void OnGraphConvert(Object sender, EventArgs e)
        {
            GraphContext.EventArgsEx Parm = (GraphContext.EventArgsEx)e;
            GraphEventArgs ParmX = new GraphEventArgs
            {
                Type = GraphMessageType.Mes_Non,
                ConvertType = Parm.ConvertType,
                ExtraType = Parm.ExtraType
            };
            Click_Convert?.Invoke(this, ParmX);
        }

        #endregion

        #endregion

        #endregion

        #region Convert

        /// <summary>
        /// Every Convert_* method follows one pattern. A tip is created holding the current scale,
        /// and the series conversion runs. On success Convert_End re-points the tool bar at the new
        /// scale and moves all shapes into the tip. On failure Tip is set to null and false is
        /// returned.
        /// </summary>
        public Boolean Convert_BinaryLogic(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_BinaryLogic(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }
        public Boolean Convert_BinaryAnalog(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_BinaryAnalog(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }
        public Boolean Convert_BinaryNoiseRemove(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_BinaryNoiseRemove(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }
        public Boolean Convert_BinaryDuty(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_BinaryDuty(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }
        public Boolean Convert_BinaryFreq(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_BinaryFreq(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }
        public Boolean Convert_BinaryTrialgle(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_BinaryTrialgle(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }
        public Boolean Convert_BinaryInvert(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_BinaryInvert(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }
        public Boolean Convert_BinaryAccum(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_BinaryAccum(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }

        public Boolean Convert_Log(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_Log(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }

        public Boolean Convert_Fft(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_Fft(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }

        public Boolean Convert_Sound(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_Sound(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }

        public Boolean Convert_Wavelet(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_Wavelet(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }
        /// <summary>
        /// Same pattern as the other conversions, with the extra filter type passed on to the
        /// series.
        /// </summary>
        public Boolean Convert_Filter(GraphConvertType Type, String ExtraType, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_Filter(Type, ExtraType, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }

        public Boolean Convert_Math(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_Math(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }

        public Boolean Convert_Decimate(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_Decimate(Type, MessageEvent))
            { return Convert_End(Tip); }

            Tip = null;
            return false;
        }

        public Boolean Convert_Area(GraphConvertType Type, out GraphTip Tip)
        {
            Convert_Start(out Tip);
            if (gSeries.Convert_Area(Type, MessageEvent))
            { return Convert_End(Tip); }
            
            Tip = null;
            return false;
        }

        /// <summary>
        /// Runs the area conversion without saving or removing shapes and without updating the tool
        /// bar scale.
        /// </summary>
        public Boolean Convert_AreaDirect(GraphConvertType Type)
        {
            return gSeries.Convert_AreaDirect(Type, MessageEvent);
        }

        private void Convert_Start(out GraphTip Tip)
        {
            Tip = new GraphTip
            {
                CanvasScale = gSeries.GetCanvasScaleRef(),
            };
        }
        /// <summary>
        /// The tool bar is re-pointed first because the conversion may have given the series a new
        /// scale object. The shapes are then saved against a freshly constructed AreaScale.
        /// </summary>
        private Boolean Convert_End(GraphTip Tip)
        {
            gGraphTools.CanvasScale = gSeries.GetCanvasScaleRef();
            return RemoveTip(Tip, new AreaScale());
        }

        #region Tip

        /// <summary>
        /// Writes the connectors and shape objects into the tip's streams, relative to the given
        /// scale. Then it selects every object and deletes it, and restores the base mouse mode.
        /// AddTip is the counterpart that recreates them. Returns false only for a null tip.
        /// </summary>
        public Boolean RemoveTip(GraphTip Tip, AreaScale CanvasScale)
        {
            if (Tip == null) return false;

            UtilityGraphTip.GetTipStream(this, CanvasScale, out Tip.ConnectStream, out Tip.ShapeObjStream);

            SetMouseEventMask(false);
            SetSelectAll();
            RemoveObject(out List<String> Out);
            SetBaseMouseMode();
            return true;
        }

        /// <summary>
        /// Recreates the shapes saved in the tip relative to the given scale, then re-applies the
        /// mouse mode so the canvas state matches gMouseMode.
        /// </summary>
        public void AddTip(GraphTip Tip, AreaScale CanvasScale)
        {
            if (Tip == null) return;
            UtilityGraphTip.SetTipObject(this, CanvasScale, Tip.ConnectStream, Tip.ShapeObjStream);
            SetBaseMouseMode();
        }
        #endregion

        #endregion

        /// <summary>
        /// Shared argument type for this box's own events. Each event fills only its own fields: Id
        /// and ScreenPos for tool events, MovePlotDelta for move sync, ScalePlotPos and Scale for
        /// zoom sync, and GraphData for drag start and the graph selection request.
        /// </summary>
        public class EventArgsEx : EventArgs
        {
            public Int32 Id;
            public Point ScreenPos;

            public DblPoint PlotStart;
            public DblPoint PlotCrt;

            public DblPoint MovePlotDelta;
            public DblPoint ScalePlotPos;
            public DblPoint Scale;

            public List<GraphData> GraphData;
        }
        #endregion
    }
}
