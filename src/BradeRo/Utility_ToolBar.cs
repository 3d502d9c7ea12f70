/*
 * Implements a movable overlay line control for a plotting canvas: a cursor, measurement bar, edit
 * bar or arrow, each vertical or horizontal. The line is kept as a start and end point in both
 * canvas pixels and plot units, converted through an AreaScale that must be set before any
 * positioning works. SetCanvasPosition or SetPlotPosition fills both pairs, SetPosition sizes the
 * control around the line, and SetBounds places it so the line's client start sits on the canvas
 * start. Draw renders the line, caps and Id into CanvasBitmap and builds the Region that Detect
 * hit-tests against. Mouse handlers run a Standby, MoveStart, MoveCont state machine and re-raise
 * each mouse event with coordinates in the parent's client space.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
    public class Utility_ToolBar : Panel
    {
        #region "定数／型"

        /// <summary>
        /// The V types are laid out as a vertical line and any movement shifts only X; the H types
        /// are horizontal and shift only Y. GroupType folds these seven kinds into four groups.
        /// </summary>
        public enum ToolType { enCurV, enCurH, enBarV, enBarH, enEditBarV, enArrowV, enArrowH }
        public enum ToolGroupType { enNon, enCur, enBar, enEdit, enArrow }
        /// <summary>
        /// End shape for each end of the line. enRectangle goes to the shape layer as its
        /// enRectangle cap and enArrow as its enSquar cap. enNon draws no cap and, for bars, also
        /// suppresses the Id at that end.
        /// </summary>
        public enum CapType { enNon = 0, enRectangle, enArrow }
        /// <summary>
        /// gMouseState goes from enStandby to enMoveStart on a detected non-right press, to
        /// enMoveCont on the first move after it, and back to enStandby on any button release; this
        /// class never assigns enNon.
        /// </summary>
        public enum MouseState { enNon = 0, enStandby, enMoveStart, enMoveCont }

        /// <summary>
        /// Payload of MouseDetect. MousePos is in the parent's client coordinates. DetectEnabled
        /// starts true so a handler can set it false to veto the hit, and Detect reads it back
        /// after the handlers run.
        /// </summary>
        public class EventArgsEx : EventArgs
        {
            public Point MousePos;
            public bool DetectEnabled = true;
        }

        #endregion

        /// <summary>
        /// Every *Ex event carries the cursor position converted to the parent's client coordinates
        /// rather than this control's own, so all tool bars on one parent report positions in the
        /// same space.
        /// </summary>
        public event MouseEventHandler MouseDownEx;
        public event MouseEventHandler MouseMoveEx;
        public event MouseEventHandler MouseUpEx;
        public event MouseEventHandler MouseWheelEx;
        /// <summary>
        /// Raised only for arrow types, after the control has already moved itself by the drag
        /// delta.
        /// </summary>
        public event MouseEventHandler MouseMoveArrow;
        /// <summary>
        /// Carries a point one pixel away from the truncated canvas start; this control does not
        /// move itself on a key press.
        /// </summary>
        public event MouseEventHandler MoveByKey;
        public event KeyEventHandler KeyDownEx;
        /// <summary>
        /// Raised from Detect through SendMessage with a null sender.
        /// </summary>
        public event EventHandler MouseDetect;

        #region "変数定義"

        /// <summary>
        /// Create reads this to choose colours and caps, so assigning it after construction changes
        /// the layout, movement and hit rules but not the colours already chosen.
        /// </summary>
        public ToolType Type;

        /// <summary>
        /// Line endpoints in canvas pixels, which SetBounds uses as the control's location within
        /// the parent, and the matching plot-unit points. The methods below keep the two pairs in
        /// step through gCanvasScale.
        /// </summary>
        private DblPoint gCanvasStart = new DblPoint();
        private DblPoint gCanvasEnd = new DblPoint();
        private DblPoint gPlotStart = new DblPoint();
        private DblPoint gPlotEnd = new DblPoint();

        /// <summary>
        /// Line endpoints in this control's own client coordinates, filled by SetPosition. The
        /// readonly instances are changed field by field rather than replaced.
        /// </summary>
        private readonly DblPoint gClientStart = new DblPoint();
        private readonly DblPoint gClientEnd = new DblPoint();

        private bool gMoveEnabled = true;
        /// <summary>
        /// While false, the positioning, moving and drawing methods return at once, so the control
        /// keeps its last bounds and bitmap.
        /// </summary>
        private bool gShowEnabled;
        /// <summary>
        /// When true, bar types lose their caps and Id whenever they are unfocused and the cursor
        /// is outside the parent.
        /// </summary>
        private bool gOutOfAreaHide;

        public int LineWidth = 1;
        public Color LineColor = Color.Black;
        /// <summary>
        /// Drawn two pixels wider underneath the line, giving it a one-pixel border on each side.
        /// </summary>
        private Color gLineBackColor = CommonColor.Tool_LineBackColor;
        /// <summary>
        /// Cap size before DPI scaling. SetPosition and Draw both use (int)(CapW * DpiScale), which
        /// truncates, so 7 at a scale of 1.25 gives 8.
        /// </summary>
        public int CapW = 7;
        public int CapLineWidth = 1;

        /// <summary>
        /// Each Draw disposes the previous bitmap and allocates one at the current size, and
        /// Dispose releases the last one.
        /// </summary>
        public Bitmap CanvasBitmap;
        public CapType CapTypeSta = CapType.enNon;
        public CapType CapTypeEnd = CapType.enNon;
        public int Id;

        private MouseState gMouseState = MouseState.enStandby;
        /// <summary>
        /// Last mouse position in client coordinates. CanvasMove and PlotMove shift it by each
        /// relocation so that it stays on the same screen point.
        /// </summary>
        private Point gMouseOldPoint;
        /// <summary>
        /// Until this is set, SetCanvasPosition, SetPlotPosition, CanvasMove, PlotMove and MoveSync
        /// all return without doing anything.
        /// </summary>
        private AreaScale gCanvasScale;

        #endregion

        /// <summary>
        /// Type keeps its default enCurV here, so Create applies the cursor colour.
        /// </summary>
        public Utility_ToolBar()
        {
            Create();
        }
        /// <summary>
        /// The fields are assigned before Create because Create's switch reads Type.
        /// </summary>
        public Utility_ToolBar(int _Id, ToolType _Type, int _CapW)
        {
            Id = _Id;
            Type = _Type;
            CapW = _CapW;
            Create();
        }

        /// <summary>
        /// Turns on double-buffered user painting so that OnPaint only has to blit CanvasBitmap. It
        /// then hooks the control's own mouse and focus events and picks default caps and line
        /// colour for Type. Bars start capless; the OutOfAreaHide setter is what gives them
        /// rectangle caps.
        /// </summary>
        private void Create()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            MouseDown += OnMouseDown;
            MouseMove += OnMouseMove;
            MouseUp += OnMouseUp;
            MouseWheel += OnMouseWheel;
            Enter += OnEnter;
            Leave += OnLeave;

            switch (Type) 
            {
                case ToolType.enCurV:
                case ToolType.enCurH:
                    CapTypeSta = CapType.enNon;
                    CapTypeEnd = CapType.enNon;
                    LineColor = CommonColor.Tool_CurBarColor;
                    break;
                case ToolType.enBarV:
                    CapTypeSta = CapType.enNon;
                    CapTypeEnd = CapType.enNon;
                    LineColor = CommonColor.Tool_MesBarColor;
                    break;
                case ToolType.enBarH:
                    CapTypeSta = CapType.enNon;
                    CapTypeEnd = CapType.enNon;
                    LineColor = CommonColor.Tool_MesBarColor;
                    break;
                case ToolType.enEditBarV:
                    CapTypeSta = CapType.enNon;
                    CapTypeEnd = CapType.enNon;
                    LineColor = CommonColor.Tool_EditBarColor;
                    break;
                case ToolType.enArrowV:
                case ToolType.enArrowH:
                    CapTypeSta= CapType.enArrow;
                    CapTypeEnd= CapType.enArrow;
                    LineColor = CommonColor.Tool_MesBarColor;
                    break;
                default:
                    break;
            }
        }

        #region "Disposed"
        private bool gDisposed;
        /// <summary>
        /// gDisposed guards against a second call. The bitmap is released only on the Disposing
        /// path, and base.Dispose runs once.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!gDisposed)
            {
                if (Disposing)
                {
                    //マネージ リソースの解放処理をここに入れる
                    CanvasBitmap?.Dispose();
                }

                gDisposed = true;
                base.Dispose(Disposing);
            }
        }
        #endregion

        #region "外部イベント通知関数"
        /// <summary>
        /// Raises the handler with a null sender and returns the same args object, so the caller
        /// sees any DetectEnabled change a handler made. With no handler, the value passed in comes
        /// back unchanged.
        /// </summary>
        public EventArgsEx SendMessage(bool DetectEnabled, Point MousePos, EventHandler MessageEvent)
        {
            var e = new EventArgsEx() { DetectEnabled = DetectEnabled, MousePos = MousePos };

            if (MessageEvent != null)
            {
                MessageEvent(null, e);
            }

            return e;
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The visible line is whatever the last Draw left in CanvasBitmap, drawn at the
            // control origin.
            if (CanvasBitmap != null) { e.Graphics.DrawImage(CanvasBitmap, 0, 0); }
        }

        /// <summary>
        /// Left and Right apply only to vertical bars, and Up and Down only to horizontal bars. An
        /// arrow key on any other type is swallowed without raising KeyDownEx, while every other
        /// key is forwarded.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The start point is truncated, not rounded, so a canvas X of 100.7 gives 100 and Left
            // reports 99.
            var ClientMousePos = new Point((int)gCanvasStart.X, (int)gCanvasStart.Y);

            switch (e.KeyCode)
            {
                case Keys.Left:
                    if (Type == ToolType.enBarV | Type == ToolType.enEditBarV)
                    {
                        var e1 = new MouseEventArgs(MouseButtons.None, 0, ClientMousePos.X - 1, ClientMousePos.Y, 0);
                        MoveByKey?.Invoke(this, e1);
                    }
                    break;
                case Keys.Right:
                    if (Type == ToolType.enBarV | Type == ToolType.enEditBarV)
                    {
                        var e1 = new MouseEventArgs(MouseButtons.None, 0, ClientMousePos.X + 1, ClientMousePos.Y, 0);
                        MoveByKey?.Invoke(this, e1);
                    }
                    break;
                case Keys.Up:
                    if (Type == ToolType.enBarH)
                    {
                        var e1 = new MouseEventArgs(MouseButtons.None, 0, ClientMousePos.X, ClientMousePos.Y - 1, 0);
                        MoveByKey?.Invoke(this, e1);
                    }
                    break;
                case Keys.Down:
                    if (Type == ToolType.enBarH)
                    {
                        var e1 = new MouseEventArgs(MouseButtons.None, 0, ClientMousePos.X, ClientMousePos.Y + 1, 0);
                        MoveByKey?.Invoke(this, e1);
                    }
                    break;

                default:
                    KeyDownEx?.Invoke(this, e);
                    break;
            }
        }

        #region "プロパティ"
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// The getter and setter both clone, so callers never share the internal point. Setting it
        /// does not convert to plot units, resize or redraw.
        /// </summary>
        public DblPoint CanvasStart
        {
            get
            {
                return gCanvasStart.Clone();
            }
            set
            {
                gCanvasStart = value.Clone();
            }
        }
        public DblPoint CanvasEnd
        {
            get
            {
                return gCanvasEnd.Clone();
            }
            set
            {
                gCanvasEnd = value.Clone();
            }
        }
        /// <summary>
        /// Read-only; the plot points change only through the positioning and move methods.
        /// </summary>
        public DblPoint PlotStart
        {
            get { return gPlotStart.Clone(); }
        }
        public DblPoint PlotEnd
        {
            get { return gPlotEnd.Clone(); }
        }

        /// <summary>
        /// Setting the same value does nothing. Turning it on redraws at once; turning it off only
        /// stops later updates and leaves the current image and bounds.
        /// </summary>
        public bool ShowEnabled { get { return gShowEnabled; } set 
                { 
                    if (gShowEnabled== value) { return; }

                        gShowEnabled= value;
                    if (value) { Draw(); }
                } }
        public bool MoveEnabled { get { return gMoveEnabled; } set
                {
                    if (gMoveEnabled== value) { return; }

                    gMoveEnabled= value;
                } }
        public ToolGroupType GroupType
        {
            get
            {
                switch (Type)
                {
                    case ToolType.enCurV:
                    case ToolType.enCurH:
                        return ToolGroupType.enCur;
                    case ToolType.enBarV:
                    case ToolType.enBarH:
                        return ToolGroupType.enBar;
                    case ToolType.enEditBarV:
                        return ToolGroupType.enEdit;
                    case ToolType.enArrowV:
                    case ToolType.enArrowH:
                        return ToolGroupType.enArrow;
                    default:
                        return ToolGroupType.enNon;
                }
            }
        }
        /// <summary>
        /// Moving becomes true only after a move event has followed the press. Right after the
        /// press the state is enMoveStart, so Standby and Moving are both false.
        /// </summary>
        public bool Standby
        {
            get { if (gMouseState == MouseState.enStandby) { return true; } else { return false; } }
        }
        public bool Moving
        {
            get { if (gMouseState == MouseState.enMoveCont) { return true; } else { return false; } }
        }

        public AreaScale CanvasScale
        {
            set { gCanvasScale = value; }
        }
        /// <summary>
        /// Setting this also resets the caps. An unfocused bar with hiding turned on loses both
        /// caps. Otherwise, vertical bars and edit bars get a rectangle at the start and horizontal
        /// bars get one at the end. The two conditions are complementary, so every bar type
        /// redraws, while cursor and arrow types keep their caps and are not redrawn.
        /// </summary>
        public bool OutOfAreaHide
        {
            get { return gOutOfAreaHide; }
            set
            {
                gOutOfAreaHide= value;

                // Unlike the check in Draw, this one ignores where the mouse is; it strips caps
                // from any unfocused bar once hiding is turned on.
                if (!this.Focused & value)
                {
                    if (Type == ToolType.enBarV | Type == ToolType.enBarH | Type == ToolType.enEditBarV)
                    {
                        CapTypeSta= CapType.enNon;
                        CapTypeEnd= CapType.enNon;

                        Draw();
                        return;
                    }
                }
                if (this.Focused | !value)
                {
                    if (Type == ToolType.enBarV)
                    {
                        CapTypeSta= CapType.enRectangle;
                        CapTypeEnd= CapType.enNon;

                        Draw();
                        return;
                    }
                }
                if (this.Focused | !value)
                {
                    if (Type == ToolType.enBarH)
                    {
                        CapTypeSta= CapType.enNon;
                        CapTypeEnd= CapType.enRectangle;

                        Draw();
                        return;
                    }
                }
                if (this.Focused | !value)
                {
                    if (Type == ToolType.enEditBarV)
                    {
                        CapTypeSta= CapType.enRectangle;
                        CapTypeEnd= CapType.enNon;

                        Draw();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Write-only; each assignment redraws at once.
        /// </summary>
        public Color LineBackColor
        {
            set
            {
                gLineBackColor = value;
                Draw();
            }
        }
        #endregion

        /// <summary>
        /// Converts both canvas endpoints to plot units through the scale and passes both pairs to
        /// SetPosition, which stores clones rather than the caller's points.
        /// </summary>
        public void SetCanvasPosition(DblPoint _CanvasStart, DblPoint _CanvasEnd)
        //Draw Position *****
        {
            if (gCanvasScale == null) { return; } //描画スケールがなければ　エラー
            if (!gShowEnabled) { return; }

            //キャンバス位置からプロット位置に変換
            var PS = new DblPoint() { X = gCanvasScale.GetCanvasToPlotX(_CanvasStart.X), Y = gCanvasScale.GetCanvasToPlotY(_CanvasStart.Y) };
            var PE = new DblPoint() { X = gCanvasScale.GetCanvasToPlotX(_CanvasEnd.X), Y = gCanvasScale.GetCanvasToPlotY(_CanvasEnd.Y) };

            SetPosition(_CanvasStart, _CanvasEnd, PS, PE);
        }

        /// <summary>
        /// The reverse of SetCanvasPosition: plot endpoints are converted to canvas pixels, then
        /// both pairs go to SetPosition.
        /// </summary>
        public void SetPlotPosition(DblPoint _PlotStart, DblPoint _PlotEnd)
        //Draw Position *****
        {
            if (gCanvasScale == null) { return; } //描画スケールがなければ　エラー
            if (!gShowEnabled) { return; }

            //プロット位置からキャンバス位置に変換
            var CS = new DblPoint() { X = gCanvasScale.GetPlotToCanvasX(_PlotStart.X), Y = gCanvasScale.GetPlotToCanvasY(_PlotStart.Y) };
            var CE = new DblPoint() { X = gCanvasScale.GetPlotToCanvasX(_PlotEnd.X), Y = gCanvasScale.GetPlotToCanvasY(_PlotEnd.Y) };

            SetPosition(CS, CE, _PlotStart, _PlotEnd);
        }

        /// <summary>
        /// Stores both coordinate pairs, then sizes the control. The thickness comes from the tool
        /// type and the length from the canvas distance between the endpoints.
        /// </summary>
        private void SetPosition(DblPoint _CanvasStart, DblPoint _CanvasEnd, DblPoint _PlotStart, DblPoint _PlotEnd)
        //Draw Position *****
        {
            if (gCanvasScale == null) { return; } //描画スケールがなければ　エラー
            if (!gShowEnabled) { return; }

            gCanvasStart = _CanvasStart.Clone();
            gCanvasEnd = _CanvasEnd.Clone();
            gPlotStart = _PlotStart.Clone();
            gPlotEnd = _PlotEnd.Clone();

            // The old size is kept so the bitmap is rebuilt only when SetBounds changes Width or
            // Height; a pure move reuses the existing bitmap and Region.
            int OldWidth = Width;
            int OldHeight = Height;

            int W = this.Width;
            int H = this.Height;

            //SetBounds用サイズ
            switch (Type)
            {
                // A cursor is one line wide plus one pixel on each side, e.g. LineWidth 1 gives 3.
                case ToolType.enCurV:
                    W = LineWidth + 2;
                    break;
                case ToolType.enCurH:
                    H = LineWidth + 2;
                    break;

                case ToolType.enBarV:
                case ToolType.enEditBarV:
                case ToolType.enArrowV:

                    // Leaves room for a cap on both sides of the line plus the cap outline. CapW
                    // 7, scale 1.0 and CapLineWidth 1 give 7*2 + 1*2 = 16; a LineWidth larger than
                    // that wins.
                    W = (int)(CapW * AppInfo.AppSetting.DpiScale()) * 2 + (CapLineWidth * 2);
                    if (W < LineWidth) { W = LineWidth; }
                    break;

                case ToolType.enBarH:
                case ToolType.enArrowH:

                    H = (int)(CapW * AppInfo.AppSetting.DpiScale()) * 2 + (CapLineWidth * 2);
                    if (H < LineWidth) { H = LineWidth; }
                    break;

                // Unknown types return here, but the coordinate pairs above have already been
                // stored.
                default:
                    return;
            }

            switch (Type)
            {
                case ToolType.enCurV:
                case ToolType.enBarV:
                case ToolType.enEditBarV:
                case ToolType.enArrowV:
                    // The line runs down the control's centre column; with W 16, client X is 8 at
                    // both ends.
                    gClientStart.X = W / 2;
                    gClientEnd.X = W / 2;

                    // The length is the absolute distance rounded away from zero, e.g. Y 100.4 and
                    // 300.9 give 200.5, which rounds to 201. The control still extends downward
                    // from the start point, whichever end is larger.
                    H = (int)Math.Round(Math.Abs(gCanvasStart.Y - gCanvasEnd.Y), 0, MidpointRounding.AwayFromZero);
                    gClientStart.Y = 0;
                    gClientEnd.Y = H;

                    SetBounds(W, H);
                    break;

                case ToolType.enCurH:
                case ToolType.enBarH:
                case ToolType.enArrowH:
                    gClientStart.Y = H / 2;
                    gClientEnd.Y = H / 2;

                    W = (int)Math.Round(Math.Abs(gCanvasStart.X - gCanvasEnd.X), 0, MidpointRounding.AwayFromZero);
                    gClientStart.X = 0;
                    gClientEnd.X = W;

                    SetBounds(W, H);
                    break;

                default:
                    return;
            }

            if (OldWidth != Width || OldHeight != Height) { Draw(); }
        }

        /// <summary>
        /// Places the control so its client start sits on the canvas start. A vertical bar with
        /// client X 8 and canvas start (120.4, 100.5) goes to (112, 101), both rounded away from
        /// zero.
        /// </summary>
        private void SetBounds(int _Width, int _Height)
        {
            int X = (int)Math.Round(gCanvasStart.X - gClientStart.X, 0, MidpointRounding.AwayFromZero);
            int Y = (int)Math.Round(gCanvasStart.Y - gClientStart.Y, 0, MidpointRounding.AwayFromZero);

            SetBounds(X, Y, _Width, _Height);
        }

        /// <summary>
        /// Rebuilds CanvasBitmap at the current size, then the Region from it, then repaints. A
        /// zero-sized control or a tool with ShowEnabled off returns before touching either.
        /// </summary>
        public void Draw()
        //描画処理 *****
        {
            if (Width <= 0 || Height <= 0) { return; }
            if (!gShowEnabled) { return; }

            //マウスが範囲外（キャンバス表示エリアの外）に出たかどうかの判定　マウスが表示エリアの外だと描画エリアの際にアロー（グリット）が描画し無いため
            if (Parent != null)
            {
                // The live cursor position is tested, so the outcome depends on where the mouse is
                // when Draw runs, not on the event that caused the call.
                var ParentRect = new Rectangle(0, 0, Parent.Width, Parent.Height);
                bool ParentMouseDetect = ParentRect.Contains(Parent.PointToClient(Cursor.Position));
                if (!this.Focused && !ParentMouseDetect && gOutOfAreaHide)
                {
                    // Only caps are cleared here; within this class they come back only when the
                    // OutOfAreaHide setter runs again.
                    if (Type == ToolType.enBarV || Type == ToolType.enBarH || Type == ToolType.enEditBarV)
                    {
                        CapTypeSta = CapType.enNon;
                        CapTypeEnd = CapType.enNon;
                    }
                }
            }

            CanvasBitmap?.Dispose();
            CanvasBitmap = new Bitmap(Width, Height);

            using (var P = global::System.Drawing.Graphics.FromImage(CanvasBitmap))
            {
                //背景ツール線を描画
                var CL = new List<DblPoint>() { new DblPoint(gClientStart), new DblPoint(gClientEnd) };
                // This background pass is two pixels wider than the line, leaving a one-pixel
                // gLineBackColor border on each side.
                var SP = new ShapePen() { Color = gLineBackColor, Width = LineWidth+2, OutLineColor = Color.Transparent, OutLineFillColor = Color.Transparent };
                ShapeElement line;
                ShapeElement_Utility.CreateElement(ShapeElementType.enLine, SP, CL, out line);
                ShapeElement_Line.Draw(0, 0, line, P);

                //ツール線を描画
                SP = new ShapePen() { Color = LineColor, Width = LineWidth, OutLineColor = Color.Transparent, OutLineFillColor = Color.Transparent };
                ShapeCapData CD1 = new ShapeCapData();
                ShapeCapData CD2 = new ShapeCapData();

                switch (CapTypeSta)
                {
                    case CapType.enRectangle:
                    case CapType.enArrow:
                        var capsize = (int)(CapW * AppInfo.AppSetting.DpiScale());
                        if (CapTypeSta == CapType.enRectangle)
                        {
                            CD1.SetData(ShapeCapData.CapType.enRectangle, capsize);
                        }
                        else
                        {
                            CD1.SetData(ShapeCapData.CapType.enSquar, capsize);
                        }
                        SP.CapStartData = CD1;
                        SP.OutLineColor = gLineBackColor;
                        SP.OutLineFillColor = LineColor;
                        break;
                }

                switch (CapTypeEnd)
                {
                    case CapType.enRectangle:
                    case CapType.enArrow:
                        var capsize = (int)(CapW * AppInfo.AppSetting.DpiScale());
                        if (CapTypeEnd == CapType.enRectangle)
                        {
                            CD2.SetData(ShapeCapData.CapType.enRectangle, capsize);
                        }
                        else
                        {
                            CD2.SetData(ShapeCapData.CapType.enSquar, capsize);
                        }
                        SP.CapEndData = CD2;
                        SP.OutLineColor = gLineBackColor;
                        SP.OutLineFillColor = LineColor;
                        break;
                }

                ShapeElement_Utility.CreateElement(ShapeElementType.enLine, SP, CL, out line);
                ShapeElement_Line.Draw(0, 0, line, P);

                //Idを描画　バーツールのみ
                DrawId(P);
            }

            // Bounds.X equals Left and Bounds.Y equals Top, so these arguments reduce to Width +
            // 1, 0, Height + 1, 0. Detect hit-tests against the resulting Region, so it stays
            // null, and hits fail, until the first Draw.
            this.Region = Utility.CreateRegionFromBitmap(CanvasBitmap,
                                Bounds.X - Left + Bounds.Width + 1, //+1してるのはコントロールの端線が表示されているため
                                Bounds.X - Left,
                                Bounds.Y - Top + Bounds.Height + 1, //+1してるのはコントロールの端線が表示されているため
                                Bounds.Y - Top);

            // Refresh repaints right away, so OnPaint shows the new bitmap immediately.
            Refresh();
        }

        /// <summary>
        /// Writes Id in 8-point text inside a square as wide as the bar's thickness, at each capped
        /// end: top or left for the start, bottom or right for the end. Uncapped ends get no text,
        /// and a failed text measurement draws nothing.
        /// </summary>
        private void DrawId(Graphics GraphicObj)
        {

            //PtInRectごとにツールが一体化されたと考えるが　バーツール　ごとに一体化する
            //IDを描画
            if (Type != ToolType.enBarH & Type != ToolType.enBarV & Type != ToolType.enEditBarV) { return; }

            // diam is the bar's thickness, the smaller of the two sides.
            int diam = Width > Height ? Height : Width;

            Rectangle textRect;
            using (var TempFont = new Font(CommonText.FontName, 8))
            {
                if (!Utility.GetStringRect(GraphicObj, Id.ToString(), TempFont, null, out textRect)) { return; }
            }

            if (CapTypeSta != CapType.enNon)
            {
                // Centres the text in the square, corrected by the measured rect origin. diam 16,
                // text width 7 and textRect.X 1 give (16 - 7) / 2 - 1 = 3 with integer division;
                // negative results clamp to 0.
                int X = (diam - textRect.Width) / 2 - textRect.X;
                int Y = (diam - textRect.Height) / 2 - textRect.Y;
                if (X < 0) { X = 0; }
                if (Y < 0) { Y = 0; }

                Color FontBrushColor;
                // The colour follows focus, which is why Enter and Leave both redraw.
                if (Focused)
                {
                    FontBrushColor = CommonColor.Tool_IdFocusedColor;
                }
                else
                {
                    FontBrushColor = CommonColor.Tool_IdColor;
                }

                //文字の描画
                using (var TempFont = new Font(CommonText.FontName, 8))
                {
                    GraphicObj.DrawString(Id.ToString(), TempFont, new SolidBrush(FontBrushColor), X, Y);
                }
            }

            if (CapTypeEnd != CapType.enNon)
            {
                int X, Y;

                switch (Type)
                {
                    case ToolType.enBarH:
                        // Shifts the centred position into the last diam pixels of the width, i.e.
                        // the right end.
                        X = (diam - textRect.Width) / 2 - textRect.X + Width - diam + 1;  //+1してるのはコントロールの端線が表示されているため
                        Y = (diam - textRect.Height) / 2 - textRect.Y;
                        break;

                    case ToolType.enBarV:
                    case ToolType.enEditBarV:
                        X = (diam - textRect.Width) / 2 - textRect.X;
                        Y = (diam - textRect.Height) / 2 - textRect.Y + Height - diam + 1;  //+1してるのはコントロールの端線が表示されているため
                        break;

                    default:
                        return;
                }

                // The extra pixel on both axes is applied only to the end label.
                X += 1;
                Y += 1;

                Color FontBrushColor;
                if (Focused)
                {
                    FontBrushColor = CommonColor.Tool_IdFocusedColor;
                }
                else
                {
                    FontBrushColor = CommonColor.Tool_IdColor;
                }

                //文字の描画
                using (var TempFont = new Font(CommonText.FontName, 8))
                {
                    GraphicObj.DrawString(Id.ToString(), TempFont, new SolidBrush(FontBrushColor), X, Y);
                }
            }
        }

        #region "競合マウスイベント関数"

        /// <summary>
        /// Focus changes the Id colour and, with OutOfAreaHide, whether Draw strips the caps, so
        /// both focus events redraw.
        /// </summary>
        private void OnEnter(object sender, EventArgs e)
        {
            Draw();
        }
        private void OnLeave(object sender, EventArgs e)
        {
            Draw();
        }

        /// <summary>
        /// The finally block runs on every path, so a right click, a miss, or a press while already
        /// moving still updates gMouseOldPoint and raises MouseDownEx.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Focus is taken before the button test, so a right click still focuses the tool.
                this.Focus();

                if (e.Button == MouseButtons.Right) { return; }

                //検出判定
                if (!Detect(e.Location)) { return; }

                //マウス状態チェック
                if (gMouseState != MouseState.enStandby) { return; }

                //移動開始
                gMouseState = MouseState.enMoveStart;
            }
            finally
            {
                // Recording the press point here makes the first drag delta in OnMouseMove measure
                // from it.
                gMouseOldPoint = e.Location;

                //マウスイベントの送信
                if (Parent != null)
                {
                    // The position comes from Cursor.Position mapped to the parent, not from
                    // e.Location, so it is in the parent's client space.
                    var MousePos = Parent.PointToClient(Cursor.Position);

                    var e1 = new MouseEventArgs(e.Button, e.Clicks, MousePos.X, MousePos.Y, e.Delta);
                    MouseDownEx?.Invoke(this, e1);
                }
            }
        }
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right) { return; }
                // A move to the stored point is dropped here, though finally still raises
                // MouseMoveEx. After CanvasMove corrects gMouseOldPoint, an event at the same
                // screen position matches it and is skipped.
                if (gMouseOldPoint == e.Location) { return; }

                switch (gMouseState)
                {
                    case MouseState.enMoveStart:
                    case MouseState.enMoveCont:
                        // Only arrow types move themselves during a drag. Other types just advance
                        // to enMoveCont, and the position is reported through MouseMoveEx.
                        if (Type == ToolType.enArrowV || Type == ToolType.enArrowH)
                        {
                            //キャンバスの移動
                            var DeltaX = e.Location.X - gMouseOldPoint.X;
                            var DeltaY = e.Location.Y - gMouseOldPoint.Y;

                            // For example, with an old X of 8 and an event X of 10, the delta is
                            // 2. The stored point becomes 10, then CanvasMove moves the control 2
                            // right and corrects it back to 8, where the cursor now sits in client
                            // space.
                            gMouseOldPoint = e.Location;

                            CanvasMove(DeltaX, DeltaY);

                            if (Parent != null)
                            {
                                var MousePos = Parent.PointToClient(Cursor.Position);

                                var e1 = new MouseEventArgs(e.Button, e.Clicks, MousePos.X, MousePos.Y, e.Delta);
                                MouseMoveArrow?.Invoke(this, e1);
                            }
                        }

                        gMouseState = MouseState.enMoveCont;
                        break;

                    default:

                        //検出判定
                        Detect(e.Location);

                        // In Standby, a move only updates the hover cursor through Detect and
                        // refreshes the reference point.
                        gMouseOldPoint = e.Location;
                        break;
                }
            }
            finally
            {
                //マウスイベントの送信
                if (Parent != null)
                {
                    var MousePos = Parent.PointToClient(Cursor.Position);

                    var e1 = new MouseEventArgs(e.Button, e.Clicks, MousePos.X, MousePos.Y, e.Delta);
                    MouseMoveEx?.Invoke(this, e1);
                }
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Any button release, right included, ends a drag.
            gMouseState = MouseState.enStandby;
            gMouseOldPoint = e.Location;

            if (Parent != null)
            {
                var MousePos = Parent.PointToClient(Cursor.Position);

                var e1 = new MouseEventArgs(e.Button, e.Clicks, MousePos.X, MousePos.Y, e.Delta);
                MouseUpEx?.Invoke(this, e1);
            }
        }

        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            //マウスイベントの送信
            if (Parent != null)
            {
                var MousePos = Parent.PointToClient(Cursor.Position);

                var e1 = new MouseEventArgs(e.Button, e.Clicks, MousePos.X, MousePos.Y, e.Delta);
                MouseWheelEx?.Invoke(this, e1);
            }
        }
        #endregion

        #region "外部関数"

        /// <summary>
        /// Shifts both canvas endpoints by the delta, zeroing the component the type may not move
        /// along. It then recomputes the plot points and relocates without resizing, so no redraw
        /// happens. Cursor types zero both deltas, so they stay put but still get their plot points
        /// recomputed and bounds reapplied.
        /// </summary>
        public void CanvasMove(double CanvasDeltaX, double CanvasDeltaY)
        //キャンバスを基準にした移動　-------------------------
        {
            if (gCanvasScale == null) { return; } //描画スケールがなければ　エラー

            if (!ShowEnabled) { return; }

            switch (Type)
            {
                case ToolType.enCurV:
                    CanvasDeltaX = 0;
                    CanvasDeltaY = 0;
                    break;
                case ToolType.enCurH:
                    CanvasDeltaX = 0;
                    CanvasDeltaY = 0;
                    break;

                case ToolType.enBarV:
                    CanvasDeltaY = 0;
                    break;
                case ToolType.enBarH:
                    CanvasDeltaX = 0;
                    break;

                case ToolType.enEditBarV:
                    CanvasDeltaY = 0;
                    break;

                case ToolType.enArrowV:
                    //横方向のみ可能
                    CanvasDeltaY = 0;
                    break;
                case ToolType.enArrowH:
                    //縦方向のみ可能
                    CanvasDeltaX = 0;
                    break;

                default: return;
            }

            //キャンバスの移動
            gCanvasStart += new DblPoint(CanvasDeltaX, CanvasDeltaY);
            gCanvasEnd += new DblPoint(CanvasDeltaX, CanvasDeltaY);

            //プロットの移動
            gPlotStart.X = gCanvasScale.GetCanvasToPlotX(gCanvasStart.X);
            gPlotStart.Y = gCanvasScale.GetCanvasToPlotY(gCanvasStart.Y);
            gPlotEnd.X = gCanvasScale.GetCanvasToPlotX(gCanvasEnd.X);
            gPlotEnd.Y = gCanvasScale.GetCanvasToPlotY(gCanvasEnd.Y);

            SetBounds(Width, Height);

            //補正
            gMouseOldPoint.X = (int)Math.Round(gMouseOldPoint.X - CanvasDeltaX, 0, MidpointRounding.AwayFromZero);
            gMouseOldPoint.Y = (int)Math.Round(gMouseOldPoint.Y - CanvasDeltaY, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Sets the plot coordinate along the type's axis and keeps the other. It then converts
        /// both endpoints back to canvas pixels and relocates. Arrow types are rejected.
        /// </summary>
        public void PlotMove(double TrgPlotX, double TrgPlotY)
        //プロット基準の移動
        {
            if (gCanvasScale == null) { return; } //描画スケールがなければ　エラー

            if (!ShowEnabled) { return; }

            //プロット位置を指定することで　ツールバーの移動を行っている
            //SetBounds,Drawは　キャンバス位置が移動したときのみ実行
            switch (Type)
            {
                case ToolType.enCurV:
                    gPlotStart = new DblPoint(TrgPlotX, gPlotStart.Y);
                    gPlotEnd = new DblPoint(TrgPlotX, gPlotEnd.Y);
                    break;
                case ToolType.enCurH:
                    gPlotStart = new DblPoint(gPlotStart.X, TrgPlotY);
                    gPlotEnd = new DblPoint(gPlotEnd.X, TrgPlotY);
                    break;

                case ToolType.enBarV:
                    gPlotStart = new DblPoint(TrgPlotX, gPlotStart.Y);
                    gPlotEnd = new DblPoint(TrgPlotX, gPlotEnd.Y);
                    break;
                case ToolType.enBarH:
                    gPlotStart = new DblPoint(gPlotStart.X, TrgPlotY);
                    gPlotEnd = new DblPoint(gPlotEnd.X, TrgPlotY);
                    break;

                case ToolType.enEditBarV:
                    gPlotStart = new DblPoint(TrgPlotX, gPlotStart.Y);
                    gPlotEnd = new DblPoint(TrgPlotX, gPlotEnd.Y);
                    break;

                default:
                    return;
            }

            //キャンバスの移動
            var OldPoint = gCanvasStart.Clone();

            gCanvasStart.X = gCanvasScale.GetPlotToCanvasX(gPlotStart.X);
            gCanvasStart.Y = gCanvasScale.GetPlotToCanvasY(gPlotStart.Y);
            gCanvasEnd.X = gCanvasScale.GetPlotToCanvasX(gPlotEnd.X);
            gCanvasEnd.Y = gCanvasScale.GetPlotToCanvasY(gPlotEnd.Y);

            SetBounds(Width, Height);

            var DeltaX = gCanvasStart.X - OldPoint.X;
            var DeltaY = gCanvasStart.Y - OldPoint.Y;

            //補正
            gMouseOldPoint.X = (int)Math.Round(gMouseOldPoint.X - DeltaX, 0, MidpointRounding.AwayFromZero);
            gMouseOldPoint.Y = (int)Math.Round(gMouseOldPoint.Y - DeltaY, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Writes the given canvas X and plot X directly, without going through the scale, and only
        /// for vertical types, so the caller must pass a matching pair. Horizontal and arrow types
        /// return unchanged. Unlike CanvasMove and PlotMove, it leaves gMouseOldPoint alone.
        /// </summary>
        public void MoveSync(double TrgCanvasX, double TrgPlotX)
        //同期移動時に使用する
        {
            if (gCanvasScale == null) { return; } //描画スケールがなければ　エラー

            if (!ShowEnabled) { return; }

            switch (Type)
            {
                case ToolType.enCurV:
                    gCanvasStart = new DblPoint(TrgCanvasX, gCanvasStart.Y);
                    gCanvasEnd = new DblPoint(TrgCanvasX, gCanvasEnd.Y);
                    gPlotStart = new DblPoint(TrgPlotX, gPlotStart.Y);
                    gPlotEnd = new DblPoint(TrgPlotX, gPlotEnd.Y);
                    break;

                case ToolType.enCurH:
                    return;

                case ToolType.enBarV:
                    gCanvasStart = new DblPoint(TrgCanvasX, gCanvasStart.Y);
                    gCanvasEnd = new DblPoint(TrgCanvasX, gCanvasEnd.Y);
                    gPlotStart = new DblPoint(TrgPlotX, gPlotStart.Y);
                    gPlotEnd = new DblPoint(TrgPlotX, gPlotEnd.Y);
                    break;

                case ToolType.enBarH:
                    return;

                case ToolType.enEditBarV:
                    gCanvasStart = new DblPoint(TrgCanvasX, gCanvasStart.Y);
                    gCanvasEnd = new DblPoint(TrgCanvasX, gCanvasEnd.Y);
                    gPlotStart = new DblPoint(TrgPlotX, gPlotStart.Y);
                    gPlotEnd = new DblPoint(TrgPlotX, gPlotEnd.Y);
                    break;

                default:
                    return;
            }

            SetBounds(Width, Height);
        }

        #endregion

        #region "内部関数(検出判定など)"

        /// <summary>
        /// Decides whether a client point hits a draggable part and sets the cursor along the way.
        /// A missing Region, a MouseDetect veto, a miss or a cursor-type tool all end with the
        /// arrow cursor and false.
        /// </summary>
        private bool Detect(Point P)
        {
            if (Region == null)
            {
                Cursor = Cursors.Arrow;
                return false;
            }

            //検出処理
            if (Parent != null)
            {
                // MouseDetect listeners get the point in parent coordinates, while the Region test
                // below uses the original client point.
                var P2 = Parent.PointToClient(PointToScreen(P));

                var e = SendMessage(true, P2, MouseDetect);

                if (!e.DetectEnabled)
                {
                    Cursor = Cursors.Arrow;
                    return false;
                }
            }

            if (Region.IsVisible(P))
            {
                switch (Type)
                {
                    // Cursor types can be hit but are never draggable. Breaking here returns
                    // false, so OnMouseDown never starts a drag for them.
                    case ToolType.enCurV:
                    case ToolType.enCurH:
                        break;
                    case ToolType.enBarV:
                        Cursor = Cursors.SizeWE;
                        return true;
                    case ToolType.enBarH:
                        Cursor = Cursors.SizeNS;
                        return true;
                    case ToolType.enEditBarV:
                        Cursor = Cursors.SizeWE;
                        return true;
                    case ToolType.enArrowV:
                        Cursor = Cursors.SizeWE;
                        return true;
                    case ToolType.enArrowH:
                        Cursor = Cursors.SizeNS;
                        return true;
                    default: break;
                }
            }

            Cursor = Cursors.Arrow;
            return false;
        }
        #endregion
    }
}
