/*
 * ShapeBox is a PictureBox that holds drawable shape objects as child controls and runs all
 * editing through itself. Mouse, wheel and key events on the box, plus messages that children
 * raise into RecieveMessage, are converted to box coordinates and then dispatched by the pair
 * gMouseMode and gMouseState. That dispatch drives panning with inertia, wheel zoom, rubber-band
 * drawing, area selection, fixed-shape placement and tip deformation. Shapes live in
 * gShapeObjects, where position i carries Id i + 3, and the connection records in gConnect name
 * shapes by those Ids, so reordering, removal, copy and paste rewrite both together. When
 * gDrawToParent is set, DrawImage paints every shape into the box's own bitmap; otherwise the
 * children stay visible and paint themselves. Copy, cut, paste and file I/O go through
 * ShapeStream, with Ids moved to a zero base for storage and appended after the last live Id on
 * paste.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BradeRo
{
    /// <summary>
    /// 形状ボックスのクラス
    /// </summary>
    public class ShapeBox : PictureBox
    {
        // 各コントロールのIdテーブル
        public enum ShapeId
        {
            /// <summary>
            /// Ids 0 to 2 are fixed: 0 is the box's own menu messages, 1 is gConnectObject and 2 is
            /// gRubberObject. Shape objects start at 3, so list position i maps to Id i + 3; for
            /// example Id 5 is gShapeObjects[2]. GetShapeObjectIndex, the branches in
            /// RecieveMessage and all the Id rewriting rely on this mapping.
            /// </summary>
            C_ID_SHAPE_MENU = 0,
            C_ID_SHAPE_CONNECTOBJ = 1,
            C_ID_SHAPE_RUBBEROBJ = 2,
            C_ID_SHAPE_OBJ = 3,
        }

        // ================================================================
        // ■データ
        // ----------------------------------------------------------------
        protected List<ShapeObject> gShapeObjects = new List<ShapeObject>();
        /// <summary>
        /// Graphics drawing onto gCanvasBitmap. Both are rebuilt together by CreateGraphics
        /// whenever the control is resized to a positive size, and both are released together by
        /// InitGraphics. DrawImage does nothing while this field is null.
        /// </summary>
        protected Graphics gGraphicObj = null;
        /// <summary>
        /// Off-screen canvas. DrawImage clears it, draws the grid on it and, in parent-draw mode,
        /// the shapes, then assigns it to Image. The CanvasBitmap property hands out clones of it.
        /// </summary>
        protected Bitmap gCanvasBitmap = null;

        /// <summary>
        /// When false, OnResize still updates the scale and rebuilds the canvas but skips every
        /// repaint.
        /// </summary>
        private bool gResizeDraw = true;
        /// <summary>
        /// Limits canvas panning. CanvasMove zeroes the X delta for enVerticalFree and the Y delta
        /// for enHorizontalFree, and turns enNon or any other value into no movement.
        /// </summary>
        private ShapeDirection gMoveDir = ShapeDirection.enFree;
        /// <summary>
        /// The same limit for wheel zoom in CanvasScale: only the free axis is scaled, and enNon
        /// disables the zoom.
        /// </summary>
        private ShapeDirection gResizeDir = ShapeDirection.enFree;

        private bool gResizeScale = false;          // TRUE:リサイズ時にスケールを変更(ズームする),FALSE:リサイズ時にスケールを変更しない
        /// <summary>
        /// When this is enEventMask, Key_Down ignores every key, including keys that children
        /// forward through MES_KEY_DOWN.
        /// </summary>
        private ShapeEvent gKeyEventMask = ShapeEvent.enNon;
        /// <summary>
        /// When this is enEventMask, every mouse and wheel handler returns before touching the mode
        /// or state. OnMouseDown still records the position and takes focus before it returns.
        /// </summary>
        private ShapeEvent gMouseEventMask = ShapeEvent.enNon;

        /// <summary>
        /// Measures drag speed and wheel input, and owns the timer that drives the inertia pan and
        /// the end of a wheel zoom. It is cleared whenever a drag pan starts or an automatic state
        /// ends.
        /// </summary>
        private Utility_MouseEvent gMeasureMouse = new Utility_MouseEvent();
        /// <summary>
        /// Last mouse position in box coordinates. OnMouseMove and OnMouseUp compute each event's
        /// drag delta against it and then overwrite it.
        /// </summary>
        private Point gMouseOldPoint = new Point();
        /// <summary>
        /// Connection records between shape tips, addressed by object Id and tip index. It also
        /// shows and erases the connection indicator on gConnectObject.
        /// </summary>
        protected ShapeConnect gConnect = null;

        /// <summary>
        /// Rubber-band helper over gRubberObject. It holds the points of the figure or selection
        /// rectangle being dragged, and its Type is fixed when a drag starts.
        /// </summary>
        private ShapeRubber gRubber = null;
        /// <summary>
        /// This work object (Id 1) and gRubberObject (Id 2) are created once in CreateWorkObject.
        /// They are child controls but are not in gShapeObjects, so Id rewriting, selection and
        /// hit-testing never touch them.
        /// </summary>
        private ShapeObject gConnectObject = null;
        private ShapeObject gRubberObject = null;

        /// <summary>
        /// Tool parameter for enDrawShape. This field, gDrawFixedShape and gAreaSelectDir are set
        /// one at a time by the menu messages in RecieveMessage, which clear the other two each
        /// time.
        /// </summary>
        private ShapeElementType gDrawShapeType = ShapeElementType.enNon;
        private ShapeTipStream gDrawFixedShape = null;
        /// <summary>
        /// Direction for area selection. SetAreaSelectData stretches the band to the full width for
        /// enVerticalFree and to the full height for enHorizontalFree.
        /// </summary>
        private ShapeDirection gAreaSelectDir = ShapeDirection.enNon;

        /// <summary>
        /// Timer interval handed to gMeasureMouse when a wheel step arms the zoom-end timer.
        /// </summary>
        public int ScaleInterval = ShapeConst.ScaleInterval;
        private ShapePen gGridPen = ShapePen_Grid.Pen;          // グリッド線:線種

        /// <summary>
        /// Maps plot coordinates to pixels. AffineSet and AffineReset re-project shapes from its
        /// Scale_X, Scale_Y, PlotMinX and PlotMinY, and panning and zoom update it alongside the
        /// shapes.
        /// </summary>
        protected AreaScale gCanvasScale = null;
        private ShapeGridStyle gGridType = ShapePen_Grid.Type;  // グリッド線:線の表示
        /// <summary>
        /// Grid spacing in pixels. It also sets the step for Utility.GetGridPosition wherever
        /// points snap to the grid. DrawGrid draws nothing when it is 1 or less.
        /// </summary>
        private int gGridInterval = ShapePen_Grid.Interval;     // グリッド線:間隔

        /// <summary>
        /// Current tool; gMouseState is the step within that tool. A wheel zoom parks the tool in
        /// gMouseModePush and runs in enNormal until AutoCanvasMeasureStop puts it back.
        /// </summary>
        private ShapeMouseMode gMouseMode = ShapeMouseMode.enNormal;
        private ShapeMouseState gMouseState = ShapeMouseState.enStandby;
        private ShapeMouseMode gMouseModePush = ShapeMouseMode.enNormal;

        /// <summary>
        /// Whether hovering and drawing prefer connection points (enConnect) or selection
        /// (enSelect). SetDrawPrefer copies it to every shape object, and ClrSelect resets it to
        /// ShapeConst.DrawPrefer.
        /// </summary>
        private ShapeDrawPref gDrawPrefer = ShapeConst.DrawPrefer;
        private ShapeCursor gCursor = new ShapeCursor();

        /// <summary>
        /// Default pen for shapes drawn next. Its fields are overwritten by SetPenData, and
        /// ShapeEnd hands a clone of it to each new shape.
        /// </summary>
        protected ShapePen gShapePenData = null;
        private Font gTextFont = null;
        private Color gTextColor = Color.Black;

        // Dispose
        private bool gDisposed = false;

        /// <summary>
        /// Fixed for the life of the instance. True means the box paints every shape into
        /// gCanvasBitmap and the shape controls are hidden; false leaves the controls visible so
        /// they paint themselves. Smoothing, visibility and every repaint decision branch on it.
        /// </summary>
        private readonly bool gDrawToParent = ShapeConst.DrawToParent;    // TRUE:親描画,FALSE:子描画

        public int Id = 0;

        /// <summary>
        /// Both constructors defer to Create; this one passes 0 as the Id.
        /// </summary>
        public ShapeBox()
        {
            Create(0);
        }

        public ShapeBox(int _Id)
        {
            Create(_Id);
        }

        /// <summary>
        /// Sets the box up in a fixed order. It wires the box's events, builds the two work
        /// objects, makes a canvas at the current size and turns on double-buffered user painting.
        /// It then configures the scale in graphic axis mode anchored left and top, and copies the
        /// default tip pen, font and font colour. The canvas made here is replaced by
        /// CreateGraphics on the first resize to a positive size. The font is a new instance, so
        /// disposing gTextFont later in SetFont, the TextFont setter or Dispose leaves
        /// ShapePen_Tip.Font untouched.
        /// </summary>
        public void Create(int _Id)
        {
            // 初期設定

            // Form設定
            Id = _Id;
            // Events on the box itself and the messages children forward end up in these same
            // handlers. RecieveMessage calls them after converting the child's coordinates.
            this.MouseDoubleClick += OnMouseDoubleClick;
            this.MouseDown += OnMouseDown;
            this.MouseMove += OnMouseMove;
            this.MouseUp += OnMouseUp;
            this.MouseWheel += OnMouseWheel;

            KeyDown += OnKeyDown;

            // gConnectObject,gRubberObject
            CreateWorkObject();

            // サイズ初期化
            gCanvasBitmap = new Bitmap(this.Width, this.Height);
            gGraphicObj = System.Drawing.Graphics.FromImage(gCanvasBitmap);

            // UserPaint with AllPaintingInWmPaint and DoubleBuffer lets each Refresh repaint the
            // assigned canvas image with double buffering.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            // スケール設定
            gCanvasScale = new AreaScale()
            {
                PlotIsLogX = false,
                PlotIsLogY = false,
                Axis = AreaScale.AxisType.enGraphic,
                ResizeX = AreaScale.ResizeXType.enLeft,
                ResizeY = AreaScale.ResizeYType.enTop,
            };
            gCanvasScale.CanvasRescale(this.Width, this.Height, (double)(this.Width), 0, (double)(this.Height), 0);

            gShapePenData = BradeRo.ShapePen_Tip.Pen;
            gTextFont = new Font(BradeRo.ShapePen_Tip.Font.Name, BradeRo.ShapePen_Tip.Font.Size, BradeRo.ShapePen_Tip.Font.Style);
            gTextColor = BradeRo.ShapePen_Tip.FontColor;
        }

        /// <summary>
        /// Builds the connection indicator (Id 1) and the rubber band (Id 2). Each gets one empty
        /// tip, all three property flags off, a subscription to RecieveMessage and masked mouse
        /// handling of its own. Both are added as child controls raised to the front and wrapped in
        /// ShapeConnect and ShapeRubber. AddControl and PasteObject raise the pair again after each
        /// insertion, so new shapes stay beneath them.
        /// </summary>
        private void CreateWorkObject()
        {
            // gConnectObject
            List<ShapeTip> _Tips1 = new List<ShapeTip>();
            _Tips1.Add(new ShapeTip());
            ShapeObjectProperty _Property1 = new ShapeObjectProperty(false, false, false);
            gConnectObject = new ShapeObject(1, _Tips1, gDrawToParent, _Property1);
            gConnectObject.Visible = true;

            // gRubberObject
            List<ShapeTip> _Tips2 = new List<ShapeTip>();
            _Tips2.Add(new ShapeTip());
            ShapeObjectProperty _Property2 = new ShapeObjectProperty(false, false, false);
            gRubberObject = new ShapeObject(2, _Tips2, gDrawToParent, _Property2);
            gRubberObject.Visible = true;

            gConnectObject.MessageEvent += RecieveMessage;
            gRubberObject.MessageEvent += RecieveMessage;

            // プロパティ設定
            gConnectObject.MouseEventMask = ShapeEvent.enEventMask;
            gRubberObject.MouseEventMask = ShapeEvent.enEventMask;

            // コントロール設定
            this.Controls.Add(gConnectObject);
            this.Controls.Add(gRubberObject);
            gConnectObject.BringToFront();
            gRubberObject.BringToFront();

            // クラス
            gConnect = new ShapeConnect(gConnectObject);
            gRubber = new ShapeRubber(gRubberObject);
        }

        /// <summary>
        /// Releases the Graphics before its bitmap and detaches Image, so the PictureBox no longer
        /// refers to a disposed bitmap. The null-conditional calls make it a no-op when nothing
        /// exists yet.
        /// </summary>
        private void InitGraphics()
        {
            gGraphicObj?.Dispose();
            gCanvasBitmap?.Dispose();
            gGraphicObj = null;
            gCanvasBitmap = null;
            this.Image = null;
        }

        /// <summary>
        /// Replaces the canvas with a bitmap of the given size. Shapes and text are anti-aliased
        /// only when the box paints the shapes itself; child-draw mode uses plain rendering and the
        /// system text default.
        /// </summary>
        private void CreateGraphics(int _Width, int _Height)
        {
            InitGraphics();
            gCanvasBitmap = new Bitmap(_Width, _Height);
            gGraphicObj = System.Drawing.Graphics.FromImage(gCanvasBitmap);

            gGraphicObj.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            if (gDrawToParent == true)
            {
                gGraphicObj.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                gGraphicObj.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            }
            else
            {
                gGraphicObj.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                gGraphicObj.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            }
        }

        /// <summary>
        /// Dispose pattern guarded by gDisposed, so a second call does nothing. Managed cleanup
        /// removes and disposes both work objects and every shape object, empties the list, and
        /// releases the canvas, the measurement helper and the font. It clears the connect and
        /// rubber helpers before base disposal runs.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (gDisposed == false)
            {
                if (Disposing == true)
                {
                    this.Controls?.Remove(gConnectObject);
                    gConnectObject?.Dispose();

                    this.Controls.Remove(gRubberObject);
                    gRubberObject?.Dispose();


                    foreach (var item in gShapeObjects)
                    {
                        this.Controls.Remove(item);
                        item?.Dispose();
                    }
                    gShapeObjects?.Clear();

                    InitGraphics();
                    gMeasureMouse?.Dispose();
                    gConnect?.Clear();
                    gRubber?.Clear();

                    gTextFont?.Dispose();
                }

                gDisposed = true;
                base.Dispose(Disposing);
            }
        }

        /// <summary>
        /// Key handler for the box. Children's key presses reach the same logic through
        /// MES_KEY_DOWN in RecieveMessage, which calls Key_Down directly.
        /// </summary>
        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            Key_Down(e);
        }

        /// <summary>
        /// Keyboard editing. Ctrl+C copies the selection to the clipboard, Ctrl+X copies and then
        /// deletes, Ctrl+V pastes, Delete removes the selection and the arrow keys move the
        /// selected tips by one pixel. Any combination that includes Shift or Alt is ignored, as is
        /// every key while gKeyEventMask is enEventMask.
        /// </summary>
        public void Key_Down(KeyEventArgs e)
        {
            if (gKeyEventMask == ShapeEvent.enEventMask)
            {
                return;
            }

            if (e.Shift == false && e.Alt == false)
            {
                MemoryStream _MemoryStream;
                IDataObject _DataObject;
                List<string> _Removed;

                if (e.Control == true)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.C:
                            // CopyToMemeoryStream serialises the selected tips only. A null stream
                            // means copying failed, and the clipboard is then left as it was.
                            CopyToMemeoryStream(out _MemoryStream);
                            if (_MemoryStream != null)
                            {
                                // Passing true asks Windows Forms to keep the data on the
                                // clipboard after the application exits.
                                System.Windows.Forms.Clipboard.SetDataObject(_MemoryStream, true);
                            }
                        break;
                        case Keys.X:
                            CopyToMemeoryStream(out _MemoryStream);
                            if (_MemoryStream != null)
                            {
                                System.Windows.Forms.Clipboard.SetDataObject(_MemoryStream, true);
                                // The selection is deleted only after a stream has been produced
                                // and placed on the clipboard, so a failed copy never removes
                                // shapes.
                                RemoveObject(out _Removed);
                            }
                        break;
                        case Keys.V:
                            _DataObject = System.Windows.Forms.Clipboard.GetDataObject();
                            // Only a MemoryStream, the format the copy path writes, is accepted;
                            // any other clipboard content is ignored.
                            if (_DataObject != null && _DataObject.GetDataPresent(typeof(System.IO.MemoryStream)) == true)
                            {
                                _MemoryStream = _DataObject.GetData(typeof(System.IO.MemoryStream)) as System.IO.MemoryStream;
                                if (_MemoryStream != null)
                                {
                                    PasteFromMemeoryStream(_MemoryStream);
                                }
                            }
                        break;
                    }
                }
                else
                {
                    switch (e.KeyCode)
                    {
                        case Keys.Delete:
                            RemoveObject(out _Removed);
                        break;
                        case Keys.Up:
                            // The first argument true limits the move to selected tips. Screen Y
                            // grows downwards, so Up moves by -1 and Down by +1.
                            AffineMove(true, 0, -1);
                        break;
                        case Keys.Down:
                            AffineMove(true, 0, 1);
                        break;
                        case Keys.Left:
                            AffineMove(true, -1, 0);
                        break;
                        case Keys.Right:
                            AffineMove(true, 1, 0);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// リサイズ時に呼ばれるイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // A zero or negative size, as when the control is minimised or collapsed, would make
            // an invalid bitmap, so everything after the base handling is skipped.
            if (this.Width <= 0 || this.Height <= 0)
            {
                return;
            }

            // With gResizeScale, shapes are first reset using the old scale, the scale is rescaled
            // to the new size and the shapes are projected again, so they zoom with the control.
            // Otherwise CanvasResize updates the scale and the shapes are projected without the
            // reset step.
            if (gResizeScale == true)
            {
                AffineReset(gShapeObjects);
                gCanvasScale.CanvasRescale(this.Width, this.Height);
                AffineSet(gShapeObjects);
            }
            else
            {
                gCanvasScale.CanvasResize(this.Width, this.Height);
                AffineSet(gShapeObjects);
            }

            // The canvas is rebuilt only after the scale is updated, so the following DrawImage
            // paints into a bitmap that matches the new size.
            CreateGraphics(this.Width, this.Height);

            if (gResizeDraw == true)
            {
                DrawImage(ShapeDrawStatus.enNormal, false);
                // In child-draw mode the box's DrawImage paints only the grid, so each object is
                // also asked to repaint itself.
                if (gDrawToParent == false)
                {
                    foreach (ShapeObject _ShapeObject in gShapeObjects)
                    {
                        _ShapeObject.DrawImage(ShapeDrawStatus.enNormal);
                    }
                }
            }
        }

        /// <summary>
        /// 子供からのメッセージ受信
        //   子供の座標系 ⇔ 親(ShapeBox)の座標系
        ///  RecieveMessage関数内で座標変換する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RecieveMessage(object sender, EventArgs e)
        {
            // Entry point for every child message. The cast is unchecked, so arguments that are
            // not ShapeEventArgs throw InvalidCastException. Dispatch is by sender Id: 0 is a menu
            // command, 3 and up is a shape object, and 1 or 2 is a work object.
            ShapeEventArgs _ShapeEventArgs = (ShapeEventArgs)e;
            ShapeObjectEventArgs _ObjArgs = _ShapeEventArgs.ShapeObjectArgs;
            ShapeContextEventArgs _ContextArgs = _ShapeEventArgs.ShapeContextArgs;

            // Shifts the child's mouse location and info point into box coordinates in place
            // before any dispatch, so every handler below sees box coordinates.
            ChildToParent(_ShapeEventArgs);

            // 自分自身(Id == 0)からのメッセージ
            // gConnectObject(Id == 1)
            // gRubberObject(Id == 2)
            // ShapeObject(Id >= 3)
            if (_ShapeEventArgs.Id == 0 && _ContextArgs != null)
            {
                // Each of the first three menu commands sets its own tool field and clears the
                // other two. An empty value drops back to enNormal. SetMouseMode then also clears
                // the selection, masks the shapes, erases the indicator and updates the cursor.
                switch (_ShapeEventArgs.Msg)
                {
                    case ShapeBoxMessage.MES_MENU_SELECT_DIR:
                        gDrawShapeType = ShapeElementType.enNon;
                        gAreaSelectDir = _ContextArgs.AreaSelectDir;
                        gDrawFixedShape = null;
                        if (gAreaSelectDir == ShapeDirection.enNon)
                        {
                            SetMouseMode(ShapeMouseMode.enNormal);
                        }
                        else
                        {
                            SetMouseMode(ShapeMouseMode.enSelect);
                        }
                    break;
                    case ShapeBoxMessage.MES_MENU_DRAW_SHAPE:
                        gDrawShapeType = _ContextArgs.DrawShapeType;
                        gAreaSelectDir = ShapeDirection.enNon;
                        gDrawFixedShape = null;
                        if (gDrawShapeType == ShapeElementType.enNon)
                        {
                            SetMouseMode(ShapeMouseMode.enNormal);
                        }
                        else
                        {
                            SetMouseMode(ShapeMouseMode.enDrawShape);
                        }
                    break;
                    case ShapeBoxMessage.MES_MENU_FIXED_SHAPE:
                        gDrawShapeType = ShapeElementType.enNon;
                        gAreaSelectDir = ShapeDirection.enNon;
                        gDrawFixedShape = _ContextArgs.DrawFixedShape;
                        if (gDrawFixedShape == null)
                        {
                            SetMouseMode(ShapeMouseMode.enNormal);
                        }
                        else
                        {
                            SetMouseMode(ShapeMouseMode.enFixedShape);
                        }
                    break;
                    case ShapeBoxMessage.MES_MENU_SHAPE_EDIT:
                        // The info is cloned, so forcing tip-line mode and dropping the group
                        // frame leaves the menu's own ShapeInfo as it was.
                        ShapeInfo _ShapeInfo = _ContextArgs.Info.Clone();
                        _ShapeInfo.SelectMode = ShapeSelectMode.enTipLine;
                        _ShapeInfo.GroupFrame = false;
                        SetSelect(_ShapeInfo);
                    break;
                    case ShapeBoxMessage.MES_MENU_PEN:
                        SetPenData(_ContextArgs);
                    break;
                    case ShapeBoxMessage.MES_MENU_FONT:
                        SetFont(_ContextArgs);
                    break;
                    case ShapeBoxMessage.MES_MENU_GRID_TYPE:
                        // Grid type and interval arrive as separate commands, so the half that is
                        // not sent is kept from the current field.
                        SetGrid(_ContextArgs.GridType, gGridInterval);
                    break;
                    case ShapeBoxMessage.MES_MENU_GRID_INTERVAL:
                        SetGrid(gGridType, _ContextArgs.GridInterval);
                    break;
                    case ShapeBoxMessage.MES_MENU_FILE_READ:
                        FileRead();
                    break;
                    case ShapeBoxMessage.MES_MENU_FILE_WRITE:
                        // The current control size is written with the file as the canvas size.
                        FileWrite(_ContextArgs.FileType, this.Width, this.Height);
                    break;
                }

            }
            else if (_ShapeEventArgs.Id >= 3 && _ObjArgs != null)
            {
                // Messages from shape objects are replayed as if they had happened on the box,
                // already in box coordinates.
                switch (_ShapeEventArgs.Msg)
                {
                    case ShapeBoxMessage.MES_KEY_UP:
                        // no code
                    break;
                    case ShapeBoxMessage.MES_KEY_DOWN:
                        Key_Down(_ObjArgs.KeyEvent);
                    break;
                    case ShapeBoxMessage.MES_MOUSE_DBLCLICK:
                        OnMouseDoubleClick(this, _ObjArgs.MouseEvent);
                    break;
                    case ShapeBoxMessage.MES_MOUSE_DOWN:
                        OnMouseDown(this, _ObjArgs.MouseEvent);
                    break;
                    case ShapeBoxMessage.MES_MOUSE_MOVE:
                        OnMouseMove(this, _ObjArgs.MouseEvent);
                    break;
                    case ShapeBoxMessage.MES_MOUSE_UP:
                        OnMouseUp(this, _ObjArgs.MouseEvent);
                    break;
                    case ShapeBoxMessage.MES_DEFORM_START:
                        // A tip drag inside a child arrives as start, continue and end messages,
                        // and these map onto DeformStart, DeformCont and DeformEnd.
                        DeformStart(_ObjArgs.MouseEvent, _ObjArgs.Info);
                    break;
                    case ShapeBoxMessage.MES_DEFORM_CONT:
                        DeformCont(_ObjArgs.MouseEvent, _ObjArgs.Info);
                    break;
                    case ShapeBoxMessage.MES_DEFORM_END:
                        List<ShapeObject> _DeformedObjects;
                        DeformEnd(_ObjArgs.Info, out _DeformedObjects);
                    break;
                    case ShapeBoxMessage.MES_CURSOR_CHANGED:
                        // The reporting object's cursor is copied to the box and to every shape,
                        // so the same cursor shows wherever the pointer is over the box.
                        SetCursor(_ShapeEventArgs.Id);
                    break;
                    case ShapeBoxMessage.MES_SELECTED:
                        SetSelect(_ObjArgs.Info);
                    break;
                    case ShapeBoxMessage.MES_ONECLICK_UNSELECTED:
                        // Without Shift held this clears every selection; with Shift held it
                        // clears only the reported tip.
                        ClrSelect(_ObjArgs.Info);
                    break;
                }

            }
            else if (_ShapeEventArgs.Id >= 1 && _ObjArgs != null)
            {
                // 子供からの指示が有効 = gMouseMode ///////////////////////////////

                // gMouseMode == ShapeMouseMode.enDrawShape
                // -> _ShapeEventArgs.Id == 1,_ShapeEventArgs.Id == 2 
                if (gMouseMode == ShapeMouseMode.enDrawShape)
                {
                    // Only Ids 1 and 2 reach this branch, because Id 3 and up took the previous
                    // one. The work objects' mouse events are replayed only while drawing or
                    // area-selecting, which lets a drag continue when the pointer passes over the
                    // rubber band or the connection indicator.
                    switch (_ShapeEventArgs.Msg)
                    {
                        case ShapeBoxMessage.MES_MOUSE_DBLCLICK:
                            OnMouseDoubleClick(this, _ObjArgs.MouseEvent);
                        break;
                        case ShapeBoxMessage.MES_MOUSE_DOWN:
                            OnMouseDown(this, _ObjArgs.MouseEvent);
                        break;
                        case ShapeBoxMessage.MES_MOUSE_MOVE:
                            OnMouseMove(this, _ObjArgs.MouseEvent);
                        break;
                        case ShapeBoxMessage.MES_MOUSE_UP:
                            OnMouseUp(this, _ObjArgs.MouseEvent);
                        break;
                    }
                }

                // gMouseMode == ShapeMouseMode.enSelect
                // -> _ShapeEventArgs.Id == 1,_ShapeEventArgs.Id == 2 
                if (gMouseMode == ShapeMouseMode.enSelect)
                {
                    switch (_ShapeEventArgs.Msg)
                    {
                        case ShapeBoxMessage.MES_MOUSE_DBLCLICK:
                            OnMouseDoubleClick(this, _ObjArgs.MouseEvent);
                        break;
                        case ShapeBoxMessage.MES_MOUSE_DOWN:
                            OnMouseDown(this, _ObjArgs.MouseEvent);
                        break;
                        case ShapeBoxMessage.MES_MOUSE_MOVE:
                            OnMouseMove(this, _ObjArgs.MouseEvent);
                        break;
                        case ShapeBoxMessage.MES_MOUSE_UP:
                            OnMouseUp(this, _ObjArgs.MouseEvent);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// パレットから変更(ペン)
        /// MES_DATA_MENU_PEN
        /// </summary>
        private void SetPenData(ShapeContextEventArgs ContextArgs)
        {
            // Any missing piece makes the method return silently. PenData is read at the same
            // index as SelectedInfo, so the palette must send one pen per selected tip in the same
            // order; a shorter PenData list throws ArgumentOutOfRangeException inside the loop.
            if(ContextArgs == null)
            {
                return;
            }
            if(ContextArgs.SelectedInfo == null || ContextArgs.SelectedInfo.Count == 0)
            {
                return;
            }
            if(ContextArgs.PenDataCommon == null)
            {
                return;
            }
            if(ContextArgs.PenData == null || ContextArgs.PenData.Count == 0)
            {
                return;
            }

            // グローバル変数
            gShapePenData.Color = ContextArgs.PenDataCommon.Color;
            // The common pen becomes the default for shapes drawn next.
            gShapePenData.Width = ContextArgs.PenDataCommon.Width;
            gShapePenData.Style = ContextArgs.PenDataCommon.Style;
            gShapePenData.CapStartData.Type = ContextArgs.PenDataCommon.CapStartData.Type;
            gShapePenData.CapEndData.Type = ContextArgs.PenDataCommon.CapEndData.Type;
            gShapePenData.CapMidData.Type = ContextArgs.PenDataCommon.CapMidData.Type;
            gShapePenData.FillColor = ContextArgs.PenDataCommon.FillColor;

            // Outline colour and outline fill take the line colour, here for the default pen and
            // below for each tip's pen.
            gShapePenData.OutLineColor = gShapePenData.Color;
            gShapePenData.OutLineFillColor = gShapePenData.Color;

            for (int i = 0; i < ContextArgs.SelectedInfo.Count; i++)
            {
                // GetTip finds the object by Index.Id and the tip by Index.Tip. Entries that no
                // longer resolve return null and are skipped.
                ShapeTip _Tip = GetTip(ContextArgs.SelectedInfo[i]);
                if (_Tip != null)
                {
                    // The tip's own pen is edited and then passed back through SetPen with the tip
                    // index, so the object applies it to that tip.
                    ShapePen _Pen = _Tip.ElementsPen;
                    _Pen.Color = ContextArgs.PenData[i].Color;
                    _Pen.Width = ContextArgs.PenData[i].Width;
                    _Pen.Style = ContextArgs.PenData[i].Style;
                    _Pen.CapStartData.Type = ContextArgs.PenData[i].CapStartData.Type;
                    _Pen.CapEndData.Type = ContextArgs.PenData[i].CapEndData.Type;
                    _Pen.CapMidData.Type = ContextArgs.PenData[i].CapMidData.Type;
                    _Pen.FillColor = ContextArgs.PenData[i].FillColor;

                    // Each tip's outline follows the common colour rather than its own new pen
                    // colour.
                    _Pen.OutLineColor = gShapePenData.Color;
                    _Pen.OutLineFillColor = gShapePenData.Color;

                    GetObject(ContextArgs.SelectedInfo[i]).SetPen(ShapeTipComponent.enTip, ContextArgs.SelectedInfo[i].Index.Tip, _Pen);
                }
            }
            // The box canvas is repainted only in parent-draw mode, where it is the surface that
            // shows the shapes.
            if (gDrawToParent == true)
            {
                DrawImage(ShapeDrawStatus.enNormal, false);
            }
        }

        /// <summary>
        /// パレットから変更(フォント)
        /// MES_DATA_MENU_FONT
        /// </summary>
        private void SetFont(ShapeContextEventArgs ContextArgs)
        {
            // The same early exits as SetPenData, plus a check on TextColor. TextFont and
            // TextColor are indexed in parallel with SelectedInfo, so each needs at least as many
            // entries.
            if (ContextArgs == null)
            {
                return;
            }
            if (ContextArgs.SelectedInfo == null || ContextArgs.SelectedInfo.Count == 0)
            {
                return;
            }
            if (ContextArgs.TextFontCommon == null)
            {
                return;
            }
            if (ContextArgs.TextFont == null || ContextArgs.TextFont.Count == 0)
            {
                return;
            }
            if (ContextArgs.TextColor == null || ContextArgs.TextColor.Count == 0)
            {
                return;
            }

            // グローバル変数
            // ■要注意■　前回のFontを残しておく必要がある場合,dispose
            //　※このクラスのコンストラクタ、フォントとしてValueで受けている為。
            gTextFont?.Dispose();
            gTextFont = new Font(ContextArgs.TextFontCommon.Name, ContextArgs.TextFontCommon.Size, ContextArgs.TextFontCommon.Style);
            // Stored as the default for shapes created later; ShapeEnd and FixedShapeEnd hand
            // clones of the font to new shapes.
            gTextColor = ContextArgs.TextColorCommon;

            for (int i = 0; i < ContextArgs.SelectedInfo.Count; i++)
            {
                ShapeTip _Tip = GetTip(ContextArgs.SelectedInfo[i]);
                if (_Tip != null)
                {
                    // Each object receives its own entries from TextFont and TextColor for the
                    // addressed tip index.
                    GetObject(ContextArgs.SelectedInfo[i]).SetFont(ContextArgs.SelectedInfo[i].Index.Tip, ContextArgs.TextFont[i], ContextArgs.TextColor[i]);
                }
            }
            if (gDrawToParent == true)
            {
                DrawImage(ShapeDrawStatus.enNormal, false);
            }
        }

        // ================================================================
        // ■プロパティ
        // ----------------------------------------------------------------
        /// <summary>
        /// 描画時に親描画/子供描画を判定(読み取り専用)
        /// </summary>
        public bool DrawToParent { get { return gDrawToParent; } }

        /// <summary>
        /// Canvasをコピーして返す
        /// </summary>
        public System.Drawing.Bitmap CanvasBitmap
        {
            get
            {
                // Returns a clone, which the caller owns and must dispose; null when no canvas is
                // held.
                return (Bitmap)gCanvasBitmap?.Clone();
            }
        }

        /// <summary>
        /// リサイズ時に倍率を再計算するか(append)
        /// </summary>
        public bool ResizeScale
        {
            // Write-only; only OnResize reads the stored value.
            set { gResizeScale = value; }
        }

        /// <summary>
        /// リサイズ時に再描画するか(append)
        /// </summary>
        public bool ResizeDraw
        {
            set { gResizeDraw = value; }
            get { return gResizeDraw; }
        }

        /// <summary>
        /// キーイベント機能をON/OFFする(append)
        /// </summary>
        public ShapeEvent KeyEventMask
        {
            get { return gKeyEventMask; }
            set { gKeyEventMask = value; }
        }

        /// <summary>
        /// マウスイベント機能をON/OFFする
        /// </summary>
        public ShapeEvent MouseEventMask
        {
            set
            {
                gMouseEventMask = value;
            }
            get
            {
                return gMouseEventMask;
            }
        }

        public ShapeDirection MoveDir
        {
            set { gMoveDir = value; }
            get { return gMoveDir; }
        }

        public ShapeDirection ResizeDir
        {
            set { gResizeDir = value;  }
            get { return gResizeDir; }
        }

        public ShapeGridStyle GridType
        {
            // Setting either grid property repaints straight away through SetGrid.
            set { SetGrid(value, gGridInterval); }
            get { return gGridType; }
        }

        public int GridInterval
        {
            set { SetGrid(gGridType, value); }
            get { return gGridInterval; }
        }

        /// <summary>
        /// マウスモード
        /// </summary>
        public ShapeMouseMode MouseMode
        {
            // Setting the mode goes through SetMouseMode, so the state, selection, masks,
            // indicator and cursor are reset as well.
            set { SetMouseMode(value); }
            get { return gMouseMode; }
        }

        /// <summary>
        /// マウスの状態(読み取り専用)
        /// </summary>
        public ShapeMouseState MouseState
        {
            get { return gMouseState; }
        }

        public ShapeRubber RubberObj
        {
            get { return gRubber; }
        }

        /// <summary>
        /// 描画時の優先設定
        /// </summary>
        public ShapeDrawPref DrawPrefer
        {
            // The value is also copied to every existing shape object.
            set { SetDrawPrefer(value); }
            get { return gDrawPrefer; }
        }

        /// <summary>
        /// 形状モード
        /// </summary>
        public ShapeElementType DrawShapeType
        {
            set
            {
                // Unlike the menu commands in RecieveMessage, these three setters change only
                // their own field; the mode, the selection and the other two tool fields stay as
                // they are.
                gDrawShapeType = value;
            }
            get
            {
                return gDrawShapeType;
            }
        }

        public ShapeTipStream DrawFixedShape
        {
            set
            {
                gDrawFixedShape = value;
            }
            get
            {
                return gDrawFixedShape;
            }
        }

        public ShapeDirection AreaSelectDir
        {
            set
            {
                gAreaSelectDir = value;
            }
            get
            {
                return gAreaSelectDir;
            }
        }

        public ShapeCursor CursorEx
        {
            get { return gCursor; }
        }

        /// <summary>
        /// ペンの状態
        /// </summary>
        public ShapePen PenData
        {
            // Clones in both directions, so editing the returned pen does not affect the box and
            // the caller's instance is never kept.
            set { gShapePenData = value.Clone(); }
            get { return gShapePenData.Clone(); }
        }

        /// <summary>
        /// フォントの状態
        /// </summary>
        public Font TextFont
        {
            set
            {
                // The old font is disposed and a clone of the value is kept, so the caller may
                // dispose its own instance. The getter builds a new Font on each call, which the
                // caller must dispose.
                gTextFont?.Dispose();
                gTextFont = (Font)value.Clone();
            }
            get
            {
                return new Font(gTextFont.Name, gTextFont.Size, gTextFont.Style);
            }
        }

        public Color TextColor
        {
            set { gTextColor = value; }
            get { return gTextColor; }
        }

        // ================================================================
        // ■メソッド

        // ----------------------------------------------------------------
        // ●設定
        public ShapeObject GetShapeObject(int Id)
        {
            // Maps an Id to a list position (Id - 3). Ids out of range, including the fixed Ids 0
            // to 2, give null.
            int Index = GetShapeObjectIndex(Id);
            if (Index == -1)
            {
                return null;
            }
            else
            {
                return gShapeObjects[Index];
            }
        }

        private int GetShapeObjectIndex(int Id)
        {
            // With four objects, Id 5 gives index 2. Id 2 gives -1, and Id 7 gives 4, which is
            // past the end, so it also returns -1.
            int Index = Id - (int)ShapeId.C_ID_SHAPE_OBJ;
            if (0 <= Index && Index < gShapeObjects.Count)
            {
                return Index;
            }
            else
            {
                return -1;
            }
        }

        // マウスモードに応じて図形のマウスイベントを禁止/許可
        private void SetMouseEventMask()
        {
            // Only enSelect lets shape objects take mouse events themselves. The other listed
            // modes mask them, and Snach still calls the objects' ...Ex handlers directly. A mode
            // not listed here leaves the masks unchanged.
            switch (gMouseMode)
            {
                case ShapeMouseMode.enNormal:
                    SetMouseEventMask(true);
                    break;
                case ShapeMouseMode.enSelect:
                    SetMouseEventMask(false);
                    break;
                case ShapeMouseMode.enDrawShape:
                    SetMouseEventMask(true);
                    break;
                case ShapeMouseMode.enFixedShape:
                    SetMouseEventMask(true);
                    break;
            }
        }

        public void SetMouseEventMask(bool Mask)
        {
            // true sets enEventMask on every shape object; false sets enNon on every one.
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                if (Mask == true)
                {
                    _ShapeObject.MouseEventMask = ShapeEvent.enEventMask;
                }
                else
                {
                    _ShapeObject.MouseEventMask = ShapeEvent.enNon;
                }
            }
        }

        /// <summary>
        /// Stored for OnMouseMove and the shape-creation paths, and copied to each existing object.
        /// </summary>
        private void SetDrawPrefer(ShapeDrawPref Prefer)
        {
            gDrawPrefer = Prefer;
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                _ShapeObject.DrawPrefer = Prefer;
            }
        }

        // 選択された図形のTip取得
        public List<ShapeTip> GetSelectTip(out List<ShapeInfo> Info)
        {
            // Gathers selected tips object by object in list order. Each object's info list is
            // appended in the same order, alongside its tips.
            List<ShapeTip> _SelectTips = new List<ShapeTip>();
            Info = new List<ShapeInfo>();
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                List<ShapeTip> _Tips;
                List<ShapeInfo> _Info;
                _Tips = _ShapeObject.GetSelectTip(out _Info);
                if (_Tips.Count != 0)
                {
                    _SelectTips.AddRange(_Tips);
                    Info.AddRange(_Info);
                }
            }
            return _SelectTips;
        }

        // 図形の選択
        // 選択する位置のみ処理を行う
        public void SetSelect(ShapeInfo SelectInfo)
        {
            // Single selection without Shift, taken from the info's mode, Id, tip index and
            // group-frame flag.
            SetSelect(SelectInfo.SelectMode, SelectInfo.Index.Id, SelectInfo.Index.Tip, SelectInfo.GroupFrame, false);
        }

        public void SetSelect(ShapeSelectMode _SelectMode, int _Id, int _TipIndex, bool _GroupFrame, bool Shift)
        {
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                // The request goes to every object, and each object compares _Id with its own.
                _ShapeObject.SetSelect(_SelectMode, _Id, _TipIndex, _GroupFrame, Shift);
            }
            if (gDrawToParent == true)
            {
                DrawImage(ShapeDrawStatus.enNormal, false);
            }
        }

        /// <summary>
        /// Rubber-band selection. It clears everything, then, for each tip whose bounding rectangle
        /// passes the containment test against Area, adds a tip-frame selection with the additive
        /// flag set. Tips whose extents cannot be computed or turned into a rectangle stay
        /// unselected. The canvas is repainted only in parent-draw mode.
        /// </summary>
        public void SetSelect(Rectangle Area)
        {
            ClrSelect();

            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                ShapeTips _Shape = GetShape(_ShapeObject);
                if (_Shape != null)
                {
                    List<ShapeTip> _Tips = GetTips(_Shape);
                    if (_Tips != null)
                    {
                        List<int> _TipIndex = new List<int>();  // 選択するTipのIndex

                        // 範囲内判定
                        for (int i = 0; i < _Tips.Count; i++)
                        {
                            // 面積計算
                            double x_max, x_min, y_max, y_min;
                            Rectangle tips_area;
                            // GetMaxMin returns the tip's extents with zero offsets, and
                            // GetRectangle converts them to a Rectangle; both must succeed before
                            // the tip is tested.
                            if (_Tips[i].GetMaxMin(false, ShapeTipComponent.enTip, 0, 0, out x_max, out x_min, out y_max, out y_min) == true
                                && Utility.GetRectangle(0, 0, x_max, x_min, y_max, y_min, out tips_area) == true)
                            {
                                // Utility.IsRectangleInRectangle makes the decision, with Area
                                // passed as the first rectangle and the tip's bounds as the
                                // second.
                                if (Utility.IsRectangleInRectangle(Area, tips_area) == true)
                                {
                                    _TipIndex.Add(i);
                                }
                            }
                        }

                        // 選択するTipのIndexが1つ以上ある場合は
                        // Tipの先頭を領域選択(貫通シグナルの判定用)
                        bool _First = true;
                        foreach (int index in _TipIndex)
                        {
                            ShapeInfo _Info = new ShapeInfo();
                            _Info.Index.Id = _ShapeObject.Id;
                            _Info.Index.Tip = index;
                            _Info.SelectMode = ShapeSelectMode.enTipFrame;
                            _ShapeObject.SetSelect(_Info, true);

                            if (_First == true)
                            {
                                _ShapeObject.SetSelect(_Info, true);
                                _First = false;
                            }
                        }
                    }
                }
            }

            if (gDrawToParent == true)
            {
                DrawImage(ShapeDrawStatus.enNormal, false);
            }
        }

        /// <summary>
        /// Clears the selection, then adds a tip-frame selection for every tip of every object
        /// whose shape yields its tips.
        /// </summary>
        public void SetSelectAll()
        {
            ClrSelect();

            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                ShapeTips _Shape = GetShape(_ShapeObject);
                List<ShapeTip> _Tips;
                if (_Shape != null && _Shape.GetTips(out _Tips) == true)
                {
                    for (int i = 0; i < _Tips.Count; i++)
                    {
                        ShapeInfo _Info = new ShapeInfo();
                        _Info.Index.Id = _ShapeObject.Id;
                        _Info.Index.Tip = i;
                        _Info.SelectMode = ShapeSelectMode.enTipFrame;
                        _ShapeObject.SetSelect(_Info, true);
                        _ShapeObject.SetSelect(_Info, true);
                    }
                }
            }
        }

        // 図形の選択解除
        public void ClrSelect()
        {
            List<ShapeTip> _Tip;
            List<ShapeInfo> _Info;

            // When no tip is selected nothing happens, not even a repaint, so calls from
            // SetMouseMode and OnMouseDown with an empty selection cost one scan.
            _Tip = GetSelectTip(out _Info);
            if (gShapeObjects.Count == 0 || _Tip == null || _Tip.Count == 0)
            {
                return;
            }

            // Each object is sent an enNon selection carrying its own Id.
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                ShapeInfo _SelectInfo = new ShapeInfo();
                _SelectInfo.Index.Id = _ShapeObject.Id;
                _SelectInfo.SelectMode = ShapeSelectMode.enNon;
                _ShapeObject.SetSelect(_SelectInfo, false);
            }

            // グループ選択用のShapeTipをDrawPreferで制御しているので、
            // 全て解除する場合もDrawPreferを設定する必要がある
            SetDrawPrefer(ShapeConst.DrawPrefer);

            if (gDrawToParent == true)
            {
                DrawImage(ShapeDrawStatus.enNormal, false);
            }
        }

        public void ClrSelect(ShapeInfo ClearInfo)
        {

            List<ShapeTip> _Tip;
            List<ShapeInfo> _Info;

            _Tip = GetSelectTip(out _Info);
            if (gShapeObjects.Count == 0 || _Tip == null || _Tip.Count == 0)
            {
                return;
            }

            // With Shift held, every object is asked to clear the reported tip, and the rest of
            // the selection stays. Without Shift, the full ClrSelect runs, including its own reset
            // and repaint, and this method returns.
            if (Utility.Is_ShiftKey_Pressed() == true)
            {
                foreach (ShapeObject _ShapeObject in gShapeObjects)
                {
                    ShapeInfo _SelectInfo = new ShapeInfo();
                    _SelectInfo.Index.Id = ClearInfo.Index.Id;
                    _SelectInfo.Index.Tip = ClearInfo.Index.Tip;
                    _SelectInfo.SelectMode = ShapeSelectMode.enNon;

                    _ShapeObject.ClearSelect(_SelectInfo);
                }
            }
            else
            {
                ClrSelect();
                return;
            }

            // グループ選択用のShapeTipをDrawPreferで制御しているので、
            // 全て解除する場合もDrawPreferを設定する必要がある
            SetDrawPrefer(ShapeConst.DrawPrefer);

            if (gDrawToParent == true)
            {
                DrawImage(ShapeDrawStatus.enNormal, false);
            }
        }

        // -----------------------------------------------------------------------
        // ●
        // SetMouseMode関数を実行
        public void SetMouseMode(ShapeMouseMode _Mode)
        {
            // 現在の操作モードの終了処理
            gMouseMode = _Mode;
            // Any drag in progress is dropped by returning to standby before the selection, masks,
            // indicator and cursor are updated for the new mode.
            gMouseState = ShapeMouseState.enStandby;

            ClrSelect();

            // ドラッグ中のイベント禁止
            SetMouseEventMask();

            // 接続ラインの消去
            gConnect.Erase();

            // 操作モードの終了処理(カーソル)
            SetCursor();
        }

        /// <summary>
        /// Stores both values and repaints at once. An interval of 1 or less makes DrawGrid skip
        /// drawing.
        /// </summary>
        private void SetGrid(ShapeGridStyle _Type, int _Interval)
        {
            gGridType = _Type;
            gGridInterval = _Interval;
            DrawImage(ShapeDrawStatus.enNormal, false);
        }

        // ----------------------------------------------------------------
        // ●表示順序変更

        /// <summary>
        /// 指定した図形を最前面に移動させる
        /// </summary>
        public void BringToTop()
        {
            // Selected objects keep their relative order and move to the end of the list.
            // DrawImage paints in list order and Snach tests from the end, so after this they are
            // painted last and hit first. Ids and connection records are then renumbered to match
            // the new positions.
            List<ShapeObject> _Selected = GetSelectedObject();
            if (_Selected == null || _Selected.Count == 0)
            {
                return;
            }

            List<ShapeObject> tShapeObjects = new List<ShapeObject>(gShapeObjects);
            foreach (ShapeObject Selected in _Selected)
            {
                tShapeObjects.Remove(Selected);
            }

            gShapeObjects = new List<ShapeObject>();
            gShapeObjects.AddRange(tShapeObjects);
            gShapeObjects.AddRange(_Selected);

            // オブジェクトのID調整
            SetShapeObjectId();
        }

        /// <summary>
        /// 指定した図形を最背面に移動させる
        /// </summary>
        public void BringToBack()
        {
            // Mirror of BringToTop: selected objects move to the start of the list, so they are
            // painted first and hit-tested last.
            List<ShapeObject> _Selected = GetSelectedObject();
            if (_Selected == null || _Selected.Count == 0)
            {
                return;
            }

            List<ShapeObject> tShapeObjects = new List<ShapeObject>(gShapeObjects);
            foreach (ShapeObject Selected in _Selected)
            {
                tShapeObjects.Remove(Selected);
            }

            gShapeObjects = new List<ShapeObject>();
            gShapeObjects.AddRange(_Selected);
            gShapeObjects.AddRange(tShapeObjects);

            // オブジェクトのID調整
            SetShapeObjectId();
        }

        // IDの再割り当て
        private void SetShapeObjectId()
        {
            // Uses two passes so Ids never collide. First every connection Id is shifted by Count
            // + 3, which puts it above every live Id; then each object's shifted old Id is
            // replaced with the Id of its new position. Example: three objects reordered from Ids
            // [3,4,5] to [4,5,3] give an offset of 6, so connection Ids become 9 to 11, then 10
            // becomes 3, 11 becomes 4 and 9 becomes 5. In a single pass, a record already changed
            // from 4 to 3 would wrongly become 5 when old Id 3 is processed.
            int OffsetId = gShapeObjects.Count + (int)ShapeId.C_ID_SHAPE_OBJ;
            foreach (ShapeConnectInfo item in gConnect.GetData())
            {
                item.MyInfo.Index.Id += OffsetId;
                item.OtherInfo.Index.Id += OffsetId;
            }

            for (int i = 0; i < gShapeObjects.Count; i++)
            {
                // tempId is this object's old Id after the shift; records that match it take the
                // Id of position i.
                int tempId = gShapeObjects[i].Id + OffsetId;
                foreach (ShapeConnectInfo item in gConnect.GetData())
                {
                    if (item.MyInfo.Index.Id == tempId)
                    {
                        item.MyInfo.Index.Id = i + (int)ShapeId.C_ID_SHAPE_OBJ;
                    }
                    if (item.OtherInfo.Index.Id == tempId)
                    {
                        item.OtherInfo.Index.Id = i + (int)ShapeId.C_ID_SHAPE_OBJ;
                    }
                }
                gShapeObjects[i].Id = i + (int)ShapeId.C_ID_SHAPE_OBJ;
            }
        }

        // ----------------------------------------------------------------
        // ●リストの操作
        private List<ShapeObject> GetSelectedObject()
        {
            // An object counts as selected when any of its tips is selected or, with no tip
            // selected, when its group frame is. The method returns null as soon as any object has
            // no shape.
            List<ShapeObject> Selected = new List<ShapeObject>();
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                ShapeTips _Shape = GetShape(_ShapeObject);
                if (_Shape == null)
                {
                    return null;
                }

                bool TipSelect = false;
                for (int i = 0; i < _Shape.Count; i++)
                {
                    if (_Shape.GetSelect(i) == true)
                    {
                        Selected.Add(_ShapeObject);
                        TipSelect = true;
                        break;
                    }
                }
                if (TipSelect == false && _Shape.GroupFrameSelect == true)
                {
                    Selected.Add(_ShapeObject);
                }
            }
            return Selected;
        }

        // ----------------------------------------------------------------
        // ●共通
        // 図形追加
        public bool AddTips(int _Id, ShapeObjectProperty ObjectProperty, List<ShapeTip> Tips, ref ShapeObject _ShapeObject)
        {
            // Builds or extends _ShapeObject from Tips. A null reference gets a new object from
            // the first tip, with later tips appended; a non-null one has every tip appended. It
            // then assigns _Id and wires the object through SetObjectProperty. A null or empty
            // list, or any tip that fails, returns false, and tips already added stay in the
            // object.
            if (Tips == null || Tips.Count == 0)
            {
                return false;
            }

            foreach (ShapeTip Tip in Tips)
            {
                if (AddTip(ObjectProperty, Tip, ref _ShapeObject) == false)
                {
                    // 図形追加失敗
                    return false;
                }
            }

            // 形状からShapeObjectを作成
            _ShapeObject.Id = _Id;

            // 図形追加成功
            return (SetObjectProperty(_ShapeObject));
        }

        // 図形追加(Tip単位)
        private bool AddTip(ShapeObjectProperty ObjectProperty, ShapeTip Tip, ref ShapeObject _ShapeObject)
        {
            if (Tip == null)
            {
                // 形状なし
                return false;
            }

            // A new object starts with Id 0 until AddTips assigns the real one. Later tips are
            // appended to its shape, and SetBounds recomputes the control bounds.
            if (_ShapeObject == null)
            {
                // ShapeObjectを作成
                List<ShapeTip> _Tips = new List<ShapeTip>();
                _Tips.Add(Tip);
                _ShapeObject = new ShapeObject(0, _Tips, gDrawToParent, ObjectProperty);

                return true;
            }
            else
            {
                // TipsにTipを追加
                ShapeTips _Shape;
                if (!_ShapeObject.GetShape(out _Shape))
                {
                    return false;
                }
                _Shape.AddData(Tip);
                _ShapeObject.SetBounds();
            }

            // 図形追加成功
            return true;
        }

        /// <summary>
        /// Hooks a prepared object into the box. It rejects null and objects without data, hides
        /// the object in parent-draw mode because the canvas shows it, subscribes RecieveMessage
        /// and copies the box's draw mode. Newly built shapes go through it, as do shapes read from
        /// the clipboard or a file.
        /// </summary>
        private bool SetObjectProperty(ShapeObject _ShapeObject)
        {
            if(_ShapeObject == null)
            {
                return false;
            }
            if(_ShapeObject.DataEnabled == false)
            {
                return false;
            }
            if (gDrawToParent == true)
            {
                _ShapeObject.Visible = false;
            }
            else
            {
                _ShapeObject.Visible = true;
            }
            _ShapeObject.MessageEvent += RecieveMessage;
            _ShapeObject.DrawToParent = gDrawToParent;

            return true;
        }

        /// <summary>
        /// 図形(1組)を追加
        /// </summary>
        /// <param name="ObjectProperty"></param>
        /// <param name="Tips"></param>
        /// <returns></returns>
        public bool AddObject(ShapeObjectProperty ObjectProperty, List<ShapeTip> Tips, out ShapeObject _ShapeObject)
        {
            // The new Id is the next position Id. This holds because AddControl appends the object
            // to the end of the list.
            int _Id = gShapeObjects.Count + (int)ShapeId.C_ID_SHAPE_OBJ;
            _ShapeObject = null;

            if(false == AddTips(_Id, ObjectProperty, Tips, ref _ShapeObject))
            {
                return false;
            }

            AddControl(_ShapeObject);
            return true;
        }

        /// <summary>
        /// Appends without checking the Id, so callers pass an object whose Id equals Count + 3 to
        /// keep Id and position aligned. The mouse masks are refreshed, the work objects are raised
        /// above the new control and the canvas is repainted.
        /// </summary>
        public void AddControl(ShapeObject _ShapeObject)
        {
            gShapeObjects.Add(_ShapeObject);

            SetMouseEventMask();
            this.Controls.Add(_ShapeObject);

            _ShapeObject.BringToFront();

            gConnectObject.BringToFront();
            gRubberObject.BringToFront();

            DrawImage(ShapeDrawStatus.enNormal, false);
        }

        /// <summary>
        /// instanceを描画
        /// </summary>
        public virtual void DrawImage(ShapeDrawStatus Status, bool OverWrite)
        {
            // Paints the canvas. Unless OverWrite is set, it is cleared to the back colour; the
            // grid goes on next, then in parent-draw mode each shape in list order with the given
            // status. Assigning Image and calling Refresh shows the result, and nothing happens
            // before a canvas exists.
            if (gGraphicObj == null)
            {
                return;
            }

            if (OverWrite == false)
            {
                gGraphicObj.Clear(this.BackColor);
            }
            DrawGrid(gGraphicObj);

            if (gDrawToParent == true)
            {
                foreach (ShapeObject _ShapeObject in gShapeObjects)
                {
                    _ShapeObject.DrawImage(Status, gGraphicObj);
                }
            }

            this.Image = gCanvasBitmap;
            this.Refresh();
        }

        private void DrawGrid(System.Drawing.Graphics GraphicObj)
        {
            if(GraphicObj == null)
            {
                return;
            }

            // An interval of 1 would cover every pixel, and 0 or less never advances, so no grid is drawn.
            if (gGridInterval <= 1)
            {
                return;
            }

            // A GDI+ pen is built from the grid ShapePen and disposed at the end of the method. A
            // zero width or a transparent colour draws nothing.
            Pen gPen = new Pen(gGridPen.Color, (float)gGridPen.Width);
            gPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
            gPen.DashStyle = gGridPen.Style;

            PointF[] gPoints = new PointF[2];
            if (gPen.Width != 0 && gPen.Color != Color.Transparent)
            {
                switch (gGridType)
                {
                    case ShapeGridStyle.enDot:
                        // Dots are one-pixel segments at every grid crossing from (0,0). A
                        // 10-pixel interval on a 100 by 50 control gives 10 columns by 5 rows, 50
                        // dots.
                        for (int x = 0; x < this.Width; x += gGridInterval)
                        {
                            for (int y = 0; y < this.Height; y += gGridInterval)
                            {
                                gPoints[0] = new PointF(x, y);
                                gPoints[1] = new PointF(x + 1, y);
                                GraphicObj.DrawLines(gPen, gPoints);
                            }
                        }
                        break;

                    case ShapeGridStyle.enLine:
                    case ShapeGridStyle.enDotLine:
                        // Both line styles share the loops below; enLine forces a solid dash,
                        // while enDotLine keeps the grid pen's dash style.
                        if (gGridType == ShapeGridStyle.enLine)
                        {
                            gPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        }
                        // Vertical lines sit at x = 0, interval, 2 × interval and so on while x is
                        // below the width; horizontal lines follow the same steps down the height.
                        for (int x = 0; x < this.Width; x += gGridInterval)
                        {
                            gPoints[0] = new PointF(x, 0);
                            gPoints[1] = new PointF(x, this.Height);
                            GraphicObj.DrawLines(gPen, gPoints);
                        }
                        for (int y = 0; y < this.Height; y += gGridInterval)
                        {
                            gPoints[0] = new PointF(0, y);
                            gPoints[1] = new PointF(this.Width, y);
                            GraphicObj.DrawLines(gPen, gPoints);
                        }
                        break;

                    default:
                        break;
                }
            }
            gPen.Dispose();
        }

        // ----------------------------------------------------------------
        // ●「スケール変更操作」/「操作終了時の移動」操作
        // 時間を使った操作はおかしな動作になりやすいので
        // 操作の切れる動作を検出して 処理を終わる
        private void AutoCanvasMoveEvent(object sender, EventArgs e)
        {
            // Timer tick after a pan drag is released. While the state is enCanvasMoveAuto, the
            // canvas keeps moving by the speed gMeasureMouse reports. Once GetMouseSpeed returns
            // true, the motion ends with a final repaint. Ticks that arrive after the state has
            // changed are ignored.
            if (gMouseState != ShapeMouseState.enCanvasMoveAuto)
            {
                return;
            }

            DblPoint _Speed;
            if (gMeasureMouse.GetMouseSpeed(out _Speed) == true)
            {
                AutoCanvasStop();
                return;
            }
            CanvasMove(_Speed);
        }

        /// <summary>
        /// Timer tick after a wheel step. It only waits for GetWheelTime to return true and then
        /// ends the zoom state; the scaling itself has already happened in OnMouseWheel.
        /// </summary>
        private void AutoCanvasScaleEvent(object sender, EventArgs e)
        {
            if (gMouseState != ShapeMouseState.enCanvasScaleAuto)
            {
                return;
            }

            double _Power;
            if (gMeasureMouse.GetWheelTime(out _Power) == true)
            {
                AutoCanvasStop();
                return;
            }
        }

        /// <summary>
        /// Ends an automatic pan or zoom, but only in normal mode. It resets the measurement,
        /// restores a parked tool and repaints with enDeformEnd, and in child-draw mode each object
        /// also repaints.
        /// </summary>
        protected virtual void AutoCanvasStop()
        {
            if (gMouseMode != ShapeMouseMode.enNormal)
            {
                return;
            }
            if (gMouseState != ShapeMouseState.enCanvasMoveAuto && gMouseState != ShapeMouseState.enCanvasScaleAuto)
            {
                return;
            }

            AutoCanvasMeasureStop();

            DrawImage(ShapeDrawStatus.enDeformEnd, false);
            if (gDrawToParent == false)
            {
                foreach (ShapeObject _ShapeObject in gShapeObjects)
                {
                    _ShapeObject.DrawImage(ShapeDrawStatus.enDeformEnd);
                }
            }
        }

        public void AutoCanvasMeasureStop()
        {
            // Clears gMeasureMouse, restores the tool a wheel zoom parked and returns to standby.
            gMeasureMouse.Clear();

            if (gMouseModePush != ShapeMouseMode.enNormal)
            {
                gMouseMode = gMouseModePush;
                gMouseModePush = ShapeMouseMode.enNormal;
            }

            gMouseState = ShapeMouseState.enStandby;
        }

        /// <summary>
        /// Like AutoCanvasMeasureStop, but leaves gMouseMode and any parked tool as they are.
        /// </summary>
        public void AutoCanvasMeasureClear()
        {
            gMeasureMouse.Clear();

            gMouseState = ShapeMouseState.enStandby;
        }

        private void CanvasMove(DblPoint DiffPos)
        {
            // Applies gMoveDir to a pan delta. enVerticalFree drops X and enHorizontalFree drops
            // Y, then both fall into the free case. enNon and any other value move nothing and
            // clear the measurement.
            switch (gMoveDir)
            {
                case ShapeDirection.enVerticalFree:
                    DiffPos.X = 0;
                    goto case ShapeDirection.enFree;
                case ShapeDirection.enHorizontalFree:
                    DiffPos.Y = 0;
                    goto case ShapeDirection.enFree;
                case ShapeDirection.enFree:
                    CanvasMove(DiffPos.X, DiffPos.Y);
                    break;
                case ShapeDirection.enNon:
                default:
                    gMeasureMouse.Clear();
                    break;
            }
        }

        protected virtual void CanvasMove(double DiffPosX, double DiffPosY)
        {
            // The scale is moved by the negated delta and every shape by the delta itself.
            // Connection records are then refreshed from the moved shapes.
            gCanvasScale.CanvasMove(-DiffPosX, -DiffPosY);

            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                _ShapeObject.CanvasMove(ShapeAffineType.enUpdate, DiffPosX, DiffPosY);
            }

            gConnect.UpdateInfo(gShapeObjects);
            List<int> MyInfoId;
            gConnect.SetMyInfo(gShapeObjects, out MyInfoId);

            // Repaints with the move status during the drag. In child-draw mode the box is also
            // refreshed so the child controls repaint.
            DrawImage(ShapeDrawStatus.enDeformMove, false);
            if (gDrawToParent == false)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Turns a wheel measure w into a zoom factor of 1 + 2 / log10(|w|)^3, with |w| raised to
        /// at least 10. Examples: |w| up to 10 gives 3, 100 gives 1.25 and 1000 gives about 1.074.
        /// A positive w zooms in by the factor; zero or negative uses the reciprocal, so 100 gives
        /// 1/1.25 = 0.8. gResizeDir then holds one axis at 1 or refuses, returning false for enNon
        /// or any other value.
        /// </summary>
        private bool CanvasScale(DblPoint MousePos, double WheelTime)
        {
            // 倍率計算
            bool Plus = false;
            if (WheelTime > 0)
            {
                Plus = true;
            }
            WheelTime = Math.Abs(WheelTime);
            if (0 <= WheelTime && WheelTime < 10)
            {
                WheelTime = 10;
            }
            WheelTime = 1 / Math.Log10(WheelTime);
            WheelTime *= WheelTime * WheelTime * 2;
            double ScaleX = 1 + WheelTime;
            double ScaleY = 1 + WheelTime;
            if (Plus == false)
            {
                ScaleX = 1 / ScaleX;
                ScaleY = 1 / ScaleY;
            }

            switch (gResizeDir)
            {
                case ShapeDirection.enVerticalFree:
                    ScaleX = 1;
                    goto case ShapeDirection.enFree;
                case ShapeDirection.enHorizontalFree:
                    ScaleY = 1;
                    goto case ShapeDirection.enFree;
                case ShapeDirection.enFree:
                    CanvasScale(MousePos.X, MousePos.Y, ScaleX, ScaleY);
                    return true;
                case ShapeDirection.enNon:
                    break;               
            }
            return false;
        }

        /// <summary>
        /// Scales the plot around the mouse point, applies the same factors to every shape,
        /// refreshes connection records and repaints with the resize status.
        /// </summary>
        protected virtual void CanvasScale(double MousePosX, double MousePosY, double ScaleX, double ScaleY)
        {
            gCanvasScale.CanvasScale(MousePosX, MousePosY, ScaleX, ScaleY);
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                _ShapeObject.CanvasScale(ShapeAffineType.enUpdate, MousePosX, MousePosY, ScaleX, ScaleY);
            }

            gConnect.UpdateInfo(gShapeObjects);
            List<int> MyInfoId;
            gConnect.SetMyInfo(gShapeObjects, out MyInfoId);

            DrawImage(ShapeDrawStatus.enDeformResize, false);
            if (gDrawToParent == false)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Pan and zoom in one call. The translation is applied and connections refreshed first, so
        /// the zoom then works on the already moved shapes and plot.
        /// </summary>
        public void CanvasMoveAndScale(double DiffPosX, double DiffPosY, double MousePosX, double MousePosY, double ScaleX, double ScaleY)
        {
            gCanvasScale.CanvasMove(-DiffPosX, -DiffPosY);
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                _ShapeObject.CanvasMove(ShapeAffineType.enUpdate, DiffPosX, DiffPosY);
            }
            gConnect.UpdateInfo(gShapeObjects);
            List<int> MyInfoId;
            gConnect.SetMyInfo(gShapeObjects, out MyInfoId);

            gCanvasScale.CanvasScale(MousePosX, MousePosY, ScaleX, ScaleY);
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                _ShapeObject.CanvasScale(ShapeAffineType.enUpdate, MousePosX, MousePosY, ScaleX, ScaleY);
            }
            gConnect.UpdateInfo(gShapeObjects);
            gConnect.SetMyInfo(gShapeObjects, out MyInfoId);

            DrawImage(ShapeDrawStatus.enDeformResize, false);
            if (gDrawToParent == false)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Calls each object's AffineSet with true, passing the current scale factors and plot
        /// minima. OnResize calls this before a rescale, and the clipboard and file writers call it
        /// on copies before serialising.
        /// </summary>
        private void AffineReset(List<ShapeObject> _ShapeObjects)
        {
            foreach (ShapeObject one in _ShapeObjects)
            {
                double px_min = gCanvasScale.PlotMinX;
                double py_min = gCanvasScale.PlotMinY;
                one.AffineSet(true, gCanvasScale.Scale_X, gCanvasScale.Scale_Y, px_min, py_min);
            }
        }

        /// <summary>
        /// Same arguments as AffineReset but with false. It projects shapes onto the current scale
        /// after a resize or a paste.
        /// </summary>
        private void AffineSet(List<ShapeObject> _ShapeObjects)
        {
            foreach (ShapeObject one in _ShapeObjects)
            {
                double px_min = gCanvasScale.PlotMinX;
                double py_min = gCanvasScale.PlotMinY;
                one.AffineSet(false, gCanvasScale.Scale_X, gCanvasScale.Scale_Y, px_min, py_min);
            }
        }

        /// <summary>
        /// Moves tips by a pixel delta: SelectedTip limits the move to selected tips, otherwise
        /// every tip moves. Each moved tip refreshes its data, every object redraws its affine
        /// state whether or not it moved, and the canvas repaints.
        /// </summary>
        public void AffineMove(bool SelectedTip, double DiffX, double DiffY)
        {
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                List<ShapeTip> Tips;
                bool _Selected;

                if (SelectedTip == true)
                {
                    _Selected = _ShapeObject.GetSelectTips(out Tips);
                }
                else
                {
                    _Selected = _ShapeObject.GetTips(out Tips);
                }
                if (_Selected == true)
                {
                    foreach (ShapeTip Tip in Tips)
                    {
                        Tip.AffineMove(ShapeAffineType.enUpdate, DiffX, DiffY, 0, 0);
                        Tip.UpdateData();
                    }
                }
                _ShapeObject.AffineDrawImage(ShapeDrawStatus.enNormal);
            }
            DrawImage(ShapeDrawStatus.enNormal, false);
            if (gDrawToParent == false)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// A double-click matters only outside normal mode. In standby, a shape that claims the
        /// click consumes it. While a polygon is being drawn, the click closes the figure at that
        /// point and sets enRubberContUpWait, so the trailing mouse-up adds no extra vertex.
        /// </summary>
        protected virtual void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            Point newPos = new Point(e.X, e.Y);

            if (gMouseMode == ShapeMouseMode.enNormal || gMouseEventMask == ShapeEvent.enEventMask)
            {
                return;
            }
            ShapeDrawPref _DetectResult;
            if (gMouseState == ShapeMouseState.enStandby && Snach(ShapeMouseAction.enDblClick, e, out _DetectResult) == true)
            {
                return;
            }
            if (gMouseMode == ShapeMouseMode.enDrawShape)
            {
                if (gDrawShapeType == ShapeElementType.enPolygon || gDrawShapeType == ShapeElementType.enClosedPolygon)
                {
                    switch (gMouseState)
                    {
                        case ShapeMouseState.enStandby:
                            // no code
                            break;
                        case ShapeMouseState.enRubberCont:
                            ShapeEnd(newPos);
                            gMouseState = ShapeMouseState.enRubberContUpWait;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Records the press position and takes focus, so shortcuts and arrow keys reach Key_Down.
        /// In standby, a shape hit by Snach handles the press.
        /// </summary>
        protected virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
            Point newPos = new Point(e.X, e.Y);
            gMouseOldPoint = newPos;
            this.Focus();

            if (gMouseMode == ShapeMouseMode.enNon || gMouseEventMask == ShapeEvent.enEventMask)
            {
                return;
            }
            ShapeDrawPref _DetectResult;
            if (gMouseState == ShapeMouseState.enStandby && Snach(ShapeMouseAction.enDown, e, out _DetectResult) == true)
            {
                return;
            }
            // A right press that no shape took ends here, leaving the selection and state
            // untouched.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                return;
            }

            // Every other left or middle press clears the selection before the tool reacts.
            ClrSelect();

            switch (gMouseMode)
            {
                case ShapeMouseMode.enNormal:
                    switch (gMouseState)
                    {
                        case ShapeMouseState.enStandby:
                        case ShapeMouseState.enCanvasMoveAuto:
                        case ShapeMouseState.enCanvasMoveCont:
                        case ShapeMouseState.enCanvasScaleAuto:
                            // A press in standby or in any pan or zoom state restarts measurement
                            // and begins a fresh drag pan. That also stops an inertia pan or zoom,
                            // because their timer ticks check for their own state.
                            gMeasureMouse.Clear();
                            gMouseState = ShapeMouseState.enCanvasMoveCont;
                            break;
                        default:
                            // Any other state in normal mode falls back to standby without
                            // panning.
                            gMouseState = ShapeMouseState.enStandby;
                            break;
                    }
                    break;

                case ShapeMouseMode.enSelect:
                    if (gMouseState == ShapeMouseState.enStandby)
                    {
                        AreaSelectStart(newPos);
                        gMouseState = ShapeMouseState.enRubberCont;
                    }
                    break;

                case ShapeMouseMode.enDrawShape:
                    // Polygons do not start on press; OnMouseUp places their vertices.
                    if ((gDrawShapeType != ShapeElementType.enPolygon && gDrawShapeType != ShapeElementType.enClosedPolygon)
                        && gMouseState == ShapeMouseState.enStandby)
                    {
                        ShapeStart(newPos);
                        gMouseState = ShapeMouseState.enRubberCont;
                    }
                    break;

                case ShapeMouseMode.enFixedShape:
                    if (gMouseState == ShapeMouseState.enStandby)
                    {
                        FixedShapeStart(newPos);
                        gMouseState = ShapeMouseState.enRubberCont;
                    }
                    break;
            }
        }

        /// <summary>
        /// Acts only when the position has changed, with DiffPos as the delta since the last event.
        /// In standby, a shape that claims the move ends processing when selection is preferred.
        /// With connection preferred, it ends processing only when the shape reports a selection
        /// hit, after erasing the indicator. Otherwise the cursor is refreshed and the move drives
        /// the pan, rubber band, drawing or fixed-shape sizing.
        /// </summary>
        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            Point curPos = new Point(e.X, e.Y);
            if (gMouseOldPoint != curPos)
            {
                DblPoint DiffPos = new DblPoint(curPos.X - gMouseOldPoint.X, curPos.Y - gMouseOldPoint.Y);
                gMouseOldPoint = curPos;

                if (gMouseMode == ShapeMouseMode.enNon || gMouseEventMask == ShapeEvent.enEventMask)
                {
                    return;
                }
                ShapeDrawPref _DetectResult;
                if (gMouseState == ShapeMouseState.enStandby && Snach(ShapeMouseAction.enMove, e, out _DetectResult) == true)
                {
                    switch (gDrawPrefer)
                    {
                        case ShapeDrawPref.enConnect:
                            if (_DetectResult == ShapeDrawPref.enSelect)
                            {
                                gConnect.Erase();
                                return;
                            }
                            break;
                        case ShapeDrawPref.enSelect:
                            return;
                    }
                }

                SetCursor();

                switch (gMouseMode)
                {
                    case ShapeMouseMode.enNormal:
                        switch (gMouseState)
                        {
                            case ShapeMouseState.enCanvasMoveCont:
                                CanvasMove(DiffPos);

                                double _X, _Y;
                                // Each drag delta is recorded, so AutoCanvasMoveEvent can keep
                                // moving at the measured speed after release.
                                gMeasureMouse.SetMouseSpeed(DiffPos, out _X, out _Y);
                                break;
                            case ShapeMouseState.enCanvasMoveAuto:
                            case ShapeMouseState.enCanvasScaleAuto:
                            default:
                                // no code
                                break;
                        }
                        break;

                    case ShapeMouseMode.enSelect:
                        if (gMouseState == ShapeMouseState.enRubberCont)
                        {
                            AreaSelectCont(curPos);
                        }
                        break;

                    case ShapeMouseMode.enDrawShape:
                        if (gMouseState == ShapeMouseState.enRubberCont)
                        {
                            ShapeCont(curPos);
                        }
                        else
                        {
                            // 仮線を描画
                            if (gDrawPrefer == ShapeDrawPref.enConnect)
                            {
                                // Between presses the pointer is still checked against connection
                                // points, so the indicator shows before a line or polygon starts.
                                DblPoint Point = new DblPoint(curPos);
                                ShapeInfo _Info;
                                DetectConnect(gDrawShapeType, null, ref Point, out _Info);
                            }
                        }
                        break;

                    case ShapeMouseMode.enFixedShape:
                        if (gMouseState == ShapeMouseState.enRubberCont)
                        {
                            FixedShapeCont(curPos);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A release in normal mode records the final delta and starts the inertia timer. In select
        /// mode it completes the area selection. For polygons each release places a vertex, and the
        /// first release starts the figure. Other drawn shapes and fixed shapes are completed here.
        /// </summary>
        protected virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
            Point curPos = new Point(e.X, e.Y);
            DblPoint DiffPos = new DblPoint(curPos.X - gMouseOldPoint.X, curPos.Y - gMouseOldPoint.Y);
            gMouseOldPoint = curPos;

            if (gMouseMode == ShapeMouseMode.enNon || gMouseEventMask == ShapeEvent.enEventMask)
            {
                return;
            }
            ShapeDrawPref _DetectResult;
            if (gMouseState == ShapeMouseState.enStandby && Snach(ShapeMouseAction.enUp, e, out _DetectResult) == true)
            {
                return;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                return;
            }


            switch (gMouseMode)
            {
                case ShapeMouseMode.enNormal:
                    double _X, _Y;
                    gMeasureMouse.SetMouseSpeed(DiffPos, out _X, out _Y);

                    // From here AutoCanvasMoveEvent keeps panning on each tick until GetMouseSpeed
                    // returns true.
                    gMeasureMouse.TimerStart(new EventHandler(AutoCanvasMoveEvent));
                    gMouseState = ShapeMouseState.enCanvasMoveAuto;
                    break;

                case ShapeMouseMode.enSelect:
                    if (gMouseState == ShapeMouseState.enRubberCont)
                    {
                        AreaSelectEnd(curPos);
                        gMouseState = ShapeMouseState.enStandby;
                    }
                    break;

                case ShapeMouseMode.enDrawShape:
                    if (gDrawShapeType == ShapeElementType.enPolygon || gDrawShapeType == ShapeElementType.enClosedPolygon)
                    {
                        switch (gMouseState)
                        {
                            // The first release clears the selection and starts the polygon; later
                            // releases each add a vertex while the band stays active.
                            case ShapeMouseState.enStandby:
                                ClrSelect();
                                ShapeStart(curPos);
                                gMouseState = ShapeMouseState.enRubberCont;
                                break;
                            case ShapeMouseState.enRubberCont:
                                ShapeNextStart(curPos);
                                gMouseState = ShapeMouseState.enRubberCont;
                                break;
                            case ShapeMouseState.enRubberContUpWait:
                                // The release that follows a closing double-click only returns to
                                // standby.
                                gMouseState = ShapeMouseState.enStandby;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        if (gMouseState == ShapeMouseState.enRubberCont)
                        {
                            ShapeEnd(curPos);
                            gMouseState = ShapeMouseState.enStandby;
                        }
                    }
                    break;

                case ShapeMouseMode.enFixedShape:
                    // Fixed-shape completion runs on every left release in this mode, whatever
                    // gMouseState holds.
                    FixedShapeEnd(curPos);
                    gMouseState = ShapeMouseState.enStandby;
                    break;
            }
        }

        /// <summary>
        /// Wheel zoom is ignored when the delta is zero or any button is held. gMeasureMouse
        /// converts the delta into a power or rejects the event. The canvas is then scaled around
        /// the pointer, a timer is armed to detect the end, and a tool other than enNormal is
        /// parked so the zoom runs in normal mode until AutoCanvasMeasureStop restores it.
        /// </summary>
        protected virtual void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta == 0)
            {
                return;
            }
            if (e.Button != 0)
            {
                return;
            }

            DblPoint MousePos = new DblPoint(e.X, e.Y);

            if (gMouseMode == ShapeMouseMode.enNon || gMouseEventMask == ShapeEvent.enEventMask)
            {
                return;
            }

            double _Power;
            if (gMeasureMouse.SetWheelTime(e.Delta, out _Power) == false)
            {
                return;
            }

            CanvasScale(MousePos, _Power);
            gMeasureMouse.TimerStart(new EventHandler(AutoCanvasScaleEvent), this.ScaleInterval);

            // A second wheel step during the zoom finds the mode already normal, so the parked
            // tool is kept rather than overwritten.
            if (gMouseMode != ShapeMouseMode.enNormal)
            {
                gMouseModePush = gMouseMode;
                gMouseMode = ShapeMouseMode.enNormal;
            }

            gMouseState = ShapeMouseState.enCanvasScaleAuto;
        }

        // ----------------------------------------------------------------
        // ●

        /// <summary>
        /// 操作対象図形を探し出す
        ///   detail
        ///      図形の検出は上位の子図形から検出する
        /// </summary>
        public bool Snach(ShapeMouseAction Action, MouseEventArgs e, out ShapeDrawPref DetectResult)
        {
            // Hit-tests from the end of the list, the topmost shape, downwards, translating the
            // event into each object's local coordinates. The first object whose ...Ex handler
            // returns true ends the search. For moves, DetectResult holds the report of the last
            // object asked, which after a full miss is the first object in the list. For other
            // actions it stays enNon.
            DetectResult = ShapeDrawPref.enNon;
            if (gShapeObjects == null || gShapeObjects.Count == 0)
            {
                return false;
            }

            for (int i = gShapeObjects.Count - 1; i >= 0; i--)
            {
                bool _Result = false;
                MouseEventArgs CarryOver_e = new MouseEventArgs(e.Button, e.Clicks, e.X - gShapeObjects[i].Left, e.Y - gShapeObjects[i].Top, e.Delta);
                switch (Action)
                {
                    case ShapeMouseAction.enDblClick:
                        _Result = gShapeObjects[i].OnMouseDoubleClickEx(this, CarryOver_e);
                        break;
                    case ShapeMouseAction.enDown:
                        _Result = gShapeObjects[i].OnMouseDownEx(this, CarryOver_e);
                        break;
                    case ShapeMouseAction.enMove:
                        _Result = gShapeObjects[i].OnMouseMoveEx(this, CarryOver_e, out DetectResult);
                        break;
                    case ShapeMouseAction.enUp:
                        _Result = gShapeObjects[i].OnMouseUpEx(this, CarryOver_e);
                        break;
                }

                if (_Result == true)
                {
                    return true;
                }
            }

            // 子ExgShape内で検出までは行っているが、
            // 検出している図形が操作禁止状態であったならば、
            // 検出結果としては存在しないことにして、下位の図形を検出させる。
            return false;
        }

        /// <summary>
        /// マウス座標の先にある図形
        /// </summary>
        public bool SnachDetectShape(MouseEventArgs e, out ShapeInfo DetectInfo)
        {
            // The same top-down search using DetectShape. One DetectInfo instance is handed to
            // each object in turn, and it is set to null when no shape is found.
            if (gShapeObjects == null || gShapeObjects.Count == 0)
            {
                DetectInfo = null;
                return false;
            }

            DetectInfo = new ShapeInfo();

            for (int i = gShapeObjects.Count - 1; i >= 0; i--)
            {
                MouseEventArgs CarryOver_e = new MouseEventArgs(e.Button, e.Clicks, e.X - gShapeObjects[i].Left, e.Y - gShapeObjects[i].Top, e.Delta);

                if (gShapeObjects[i].DetectShape(CarryOver_e.X, CarryOver_e.Y, DetectInfo) == true)
                {
                    return true;
                }
            }

            DetectInfo = null;
            return false;
        }

        // ----------------------------------------------------------------
        // ●カーソル設定

        protected virtual void SetCursor(int Id)
        {
            // カーソル
            ShapeObject _ShapeObject = GetShapeObject(Id);
            // Unknown Ids, including the work objects' 1 and 2 that GetShapeObject rejects, leave
            // the cursor unchanged.
            if (_ShapeObject == null)
            {
                return;
            }

            Cursor _Cursor = _ShapeObject.Cursor;
            this.Cursor = _ShapeObject.Cursor;
            foreach (ShapeObject _Shape in gShapeObjects)
            {
                _Shape.Cursor = _Cursor;
            }
        }

        // SetCursor関数から
        // 操作/操作状態と同名の GetCursor()関数を実行
        protected virtual void SetCursor()
        {
            // The box and every shape get the cursor for the current tool, so the cursor is the
            // same wherever the pointer is.
            this.Cursor = GetCursor();
            foreach (ShapeObject it in gShapeObjects)
            {
                it.Cursor = this.Cursor;
            }
        }

        public virtual Cursor GetCursor()
        {
            // enSelect and any other mode fall to the default arrow.
            switch (gMouseMode)
            {
                case ShapeMouseMode.enNormal:
                    return gCursor.Get(ShapeCursorType.enArrow);
                case ShapeMouseMode.enDrawShape:
                case ShapeMouseMode.enFixedShape:
                    return gCursor.Get(ShapeCursorType.enCross);

                default:
                    return gCursor.Get(ShapeCursorType.enArrow);
            }
        }

        // ----------------------------------------------------------------
        // ●図形の作成

        private void ShapeStart(Point Pos)
        {
            // The start point snaps to a detected connection point when connection is preferred,
            // or to the grid when none is found. With selection preferred, the raw position is
            // used.
            DblPoint NewPos = new DblPoint(Pos);

            // 接続判定
            ShapeInfo _DetectInfo;
            if (gDrawPrefer == ShapeDrawPref.enConnect && DetectConnect(gDrawShapeType, null, ref NewPos, out _DetectInfo) == false)
            {
                NewPos = Utility.GetGridPosition(new DblPoint(Pos), gGridInterval);
            }

            gRubber.SetData(ShapeRubber.Command.enStart, gDrawShapeType, NewPos);
            gRubber.Draw();
        }

        private void ShapeNextStart(Point Pos)
        {
            DblPoint NewPos = new DblPoint(Pos);

            // 接続判定
            ShapeInfo _DetectInfo;
            // Uses gRubber.Type, fixed when the figure started, for the same connection-or-grid
            // snapping.
            if (gDrawPrefer == ShapeDrawPref.enConnect && DetectConnect(gRubber.Type, null, ref NewPos, out _DetectInfo) == false)
            {
                NewPos = Utility.GetGridPosition(new DblPoint(Pos), gGridInterval);
            }
            gRubber.SetData(ShapeRubber.Command.enNextStart, NewPos);
            gRubber.Draw();
        }

        private void ShapeCont(Point Pos)
        {
            DblPoint NewPos = new DblPoint(Pos);

            // 接続判定
            ShapeInfo _DetectInfo;
            if (gDrawPrefer == ShapeDrawPref.enConnect && DetectConnect(gRubber.Type, null, ref NewPos, out _DetectInfo) == false)
            {
                NewPos = Utility.GetGridPosition(new DblPoint(Pos), gGridInterval);
            }
            gRubber.SetData(ShapeRubber.Command.enCont, NewPos);
            gRubber.Draw();
        }

        /// <summary>
        /// Completes the rubber figure at a snapped end point, removes the band and builds the real
        /// shape. The shape uses copies of the default font, colour and pen, free deformation and
        /// all three property flags set.
        /// </summary>
        private bool ShapeEnd(Point Pos)
        {
            DblPoint NewPos = new DblPoint(Pos);

            // 接続判定
            ShapeInfo _DetectInfo;
            if (gDrawPrefer == ShapeDrawPref.enConnect && DetectConnect(gRubber.Type, null, ref NewPos, out _DetectInfo) == false)
            {
                NewPos =Utility.GetGridPosition(new DblPoint(Pos), gGridInterval);
            }
            gRubber.SetData(ShapeRubber.Command.enEnd, NewPos);
            gRubber.Erase();

            int Id;
            // Font and pen are cloned, so the new shape owns copies that do not change when the
            // box's defaults change or are disposed.
            return ShapeEnd(ShapeTextType.enNon, (Font)gTextFont.Clone(), gTextColor, gShapePenData.Clone(), ShapeDirection.enFree, new ShapeObjectProperty(true, true, true), out Id);
        }

        public void ShapeErase()
        {
            gRubber.Erase();
        }

        /// <summary>
        /// Converts the finished rubber points into an element. A dot keeps only its first point,
        /// an arc has an extra point (0, 360) appended to the rubber data, and unsupported types
        /// return false with Id -1. Lines and polygons keep a copy of their points for connection
        /// detection. The element is wrapped in a new tip carrying the given text settings and pen,
        /// then added as an object.
        /// </summary>
        protected virtual bool ShapeEnd(ShapeTextType TxtType, Font TxtFont, Color TxtColor, ShapePen Pen, ShapeDirection DeformDir, ShapeObjectProperty ObjectProperty, out int Id)
        {
            List<DblPoint> NewData;

            switch(gRubber.Type)
            {
                case ShapeElementType.enDot:
                    NewData = new List<DblPoint>(){ new DblPoint(gRubber.Data[0]) };
                    break;
                case ShapeElementType.enLine:
                case ShapeElementType.enRectangle:
                case ShapeElementType.enPolygon:
                case ShapeElementType.enClosedPolygon:
                case ShapeElementType.enPolygonExp:
                    NewData = gRubber.Data;
                    break;
                case ShapeElementType.enArc:
                    gRubber.Data.Add(new DblPoint(0, 360));
                    NewData = gRubber.Data;
                    break;

                default:
                    Id = -1;
                    return false;
            }

            ShapeElement _Element;
            if (ShapeElement_Utility.CreateElement(gRubber.Type, gShapePenData, NewData, out _Element) == false)
            {
                Id = -1;
                return false;
            }
            if (_Element == null)
            {
                Id = -1;
                return false;
            }

            List<DblPoint> _ConnectData = null;
            if (gRubber.Type == ShapeElementType.enLine || gRubber.Type == ShapeElementType.enPolygon)
            {
                // 配線は接続可能
                _ConnectData = Utility_IList<DblPoint>.Copy(_Element.Data);
            }

            ShapeTip _Tip = null;
            if (ShapeElement_Utility.AddElement(_Element, ref _Tip) == false)
            {
                Id = -1;
                return false;
            }

            _Tip.TextType = TxtType;
            _Tip.TextFont = TxtFont;
            _Tip.TextColor = TxtColor;
            _Tip.SetPen(ShapeTipComponent.enTip, Pen);

            return AddShapeObject(_Tip, (Font)gTextFont.Clone(), gTextColor, null, DeformDir, _ConnectData, ObjectProperty.Clone(), out Id);
        }

        /// <summary>
        /// Applies the font, colour, optional pen and deformation direction to the tip, then
        /// creates an object at the next position Id and adds it as a control. For drawn lines and
        /// polygons with connection preferred, it records connections found at their points.
        /// Returns the new Id, or -1 when creation fails.
        /// </summary>
        private bool AddShapeObject(ShapeTip Tip, Font TxtFont, Color TxtColor, ShapePen Pen, ShapeDirection DeformDir, List<DblPoint> ConnectPoint, ShapeObjectProperty Property, out int Id)
        {
            if (TxtFont != null)
            {
                Tip.TextFont = TxtFont;
            }
            Tip.TextColor = TxtColor;
            if (Pen != null)
            {
                Tip.SetPen(ShapeTipComponent.enTip, Pen);
            }
            Tip.DeformDir = DeformDir;

            int _Id = gShapeObjects.Count + (int)ShapeId.C_ID_SHAPE_OBJ;
            ShapeObject _ShapeObject = null;
            if (AddTips(_Id, Property, new List<ShapeTip>() { Tip }, ref _ShapeObject) == false)
            {
                Id = -1;
                return false;
            }


            ShapePen tPen = new ShapePen(gShapePenData);
            tPen.FillColor = System.Drawing.Color.Green;

            ShapeTip _Tip_A = Tip.Clone();
            ShapeTip _Tip_B = Tip.Clone();
            _Tip_B.SetPen(ShapeTipComponent.enTip, tPen);

            _Tip_A.AffineMove(ShapeAffineType.enUpdate, 10, 10, 0, 0);
            _Tip_B.AffineMove(ShapeAffineType.enUpdate, 20, 20, 0, 0);

            _ShapeObject.DrawPrefer = gDrawPrefer;
            _ShapeObject.MouseEventMask = ShapeEvent.enEventMask;

            // AffineResize with zero offset and unit factors leaves the geometry as drawn.
            _ShapeObject.AffineResize(ShapeAffineType.enUpdate, 0, 0, 1, 1);
            AddControl(_ShapeObject);

            // 接続判定
            List<ShapeConnectInfo> _ConnectInfo;
            // The new object is looked up by Id because AddControl has just appended it.
            // DetectConnect may move ConnectPoint entries onto the connection positions it finds.
            if (ConnectPoint != null && gDrawPrefer == ShapeDrawPref.enConnect && DetectConnect(gRubber.Type, gShapeObjects.Find(x => x.Id == _Id), ref ConnectPoint, out _ConnectInfo) == true)
            {
                // 接続情報をセット
                gConnect.Add(gShapeObjects, _ConnectInfo);
            }

            Id = _Id;
            return true;
        }

        // ----------------------------------------------------------------
        protected virtual void AreaSelectStart(Point Pos)
        {
            // The selection band is always a rectangle from the raw press point, with no grid or
            // connection snapping.
            gRubber.SetData(ShapeRubber.Command.enStart, ShapeElementType.enRectangle, new DblPoint(Pos));
            gRubber.Draw();
        }

        protected virtual void AreaSelectCont(Point Pos)
        {
            gRubber.SetData(ShapeRubber.Command.enCont, new DblPoint(Pos));
            SetAreaSelectData();
            gRubber.Draw();
        }

        /// <summary>
        /// Completes the band, applies the direction constraint, selects the tips inside the
        /// rectangle and removes the band. The returned rectangle is whatever GetRectangle
        /// produced, and nothing is selected when that call fails.
        /// </summary>
        protected virtual Rectangle AreaSelectEnd(Point Pos)
        {
            gRubber.SetData(ShapeRubber.Command.enEnd, new DblPoint(Pos));
            SetAreaSelectData();

            Rectangle _Area;
            if (Utility.GetRectangle(0, 0, gRubber.Data, out _Area) == true)
            {
                SetSelect(_Area);
            }

            gRubber.Erase();
            return _Area;
        }

        private void SetAreaSelectData()
        {
            // Constrains a two-point band. enVerticalFree stretches X from 0 to Width - 1, and
            // enHorizontalFree stretches Y from 0 to Height - 1. On a 200-pixel-wide box, a drag
            // from (30,40) to (80,90) under enVerticalFree becomes (0,40) to (199,90).
            switch (gAreaSelectDir)
            {
                case ShapeDirection.enVerticalFree:
                    if (gRubber.Data.Count == 2)
                    {
                        gRubber.Data[0] = new DblPoint(0, gRubber.Data[0].Y);
                        gRubber.Data[1] = new DblPoint(this.Width - 1, gRubber.Data[1].Y);
                    }
                    break;
                case ShapeDirection.enHorizontalFree:
                    if (gRubber.Data.Count == 2)
                    {
                        gRubber.Data[0] = new DblPoint(gRubber.Data[0].X, 0);
                        gRubber.Data[1] = new DblPoint(gRubber.Data[1].X, this.Height - 1);
                    }
                    break;
                case ShapeDirection.enFree:
                default:
                    // no code
                    break;
            }
        }

        // ----------------------------------------------------------------
        // ●
        private void FixedShapeStart(Point Pos)
        {
            // Fixed shapes are sized by a grid-snapped rectangle; connection snapping is not used.
            DblPoint NewPos = Utility.GetGridPosition(new DblPoint(Pos), gGridInterval);
            gRubber.SetData(ShapeRubber.Command.enStart, ShapeElementType.enRectangle, NewPos);
            gRubber.Draw();
        }

        private void FixedShapeCont(Point Pos)
        {
            DblPoint NewPos = Utility.GetGridPosition(new DblPoint(Pos), gGridInterval);
            gRubber.SetData(ShapeRubber.Command.enCont, NewPos);
            gRubber.Draw();
        }

        /// <summary>
        /// Clones the template tip from gDrawFixedShape, scales it into the dragged rectangle and
        /// adds it with the template's object property. It needs gDrawFixedShape to be set, which
        /// the menu command ensures before entering enFixedShape. A rectangle that cannot be built
        /// adds nothing.
        /// </summary>
        private void FixedShapeEnd(Point Pos)
        {
            DblPoint NewPos = Utility.GetGridPosition(new DblPoint(Pos), gGridInterval);
            gRubber.SetData(ShapeRubber.Command.enEnd, NewPos);
            gRubber.Erase();

            // 図形をコピー
            ShapeTip _Tip = gDrawFixedShape.TipData.Clone();

            // Plotサイズを取得
            Rectangle _Area;
            if (Utility.GetRectangle(0, 0, gRubber.Data, out _Area) == false)
            {
                return;
            }

            // 座標をPlotサイズにスケーリングする
            ShapeStream.Scale(_Area.X, _Area.Y, _Area.Width, _Area.Height, _Tip);

            int Id;
            AddShapeObject(_Tip, (Font)gTextFont.Clone(), gTextColor, null, ShapeDirection.enFree, null, gDrawFixedShape.ObjectProperty.Clone(), out Id);
        }

        // ----------------------------------------------------------------
        // ●連続線判定項目
        //   子OBJ　→　親BOX
        protected virtual bool DeformStart(MouseEventArgs org_e, ShapeInfo DeformInfo)
        {
            // Begins a tip drag reported by a child. It gathers the shapes of all selected objects
            // and finds the dragged object's shape by Id. Each object then gets the grid-snapped
            // press point in its own coordinates, the dragged tip index and both shapes. Nothing
            // starts when the dragged object is not found.
            if (DeformInfo == null)
            {
                return false;
            }

            DblPoint GridPos = Utility.GetGridPosition(new DblPoint(org_e.X, org_e.Y), gGridInterval);

            // (検出)選択中の形状で形状リストを作成
            List<ShapeTips> All_Shape = new List<ShapeTips>();
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                ShapeTips _Shape = GetShape(_ShapeObject);
                if (_ShapeObject.GetSelect() == true && _Shape != null)
                {
                    All_Shape.Add(_Shape);
                }
            }

            ShapeTips Shape;
            Shape = GetShape(gShapeObjects.Find(x => x.Id == DeformInfo.Index.Id));
            if (Shape != null)
            {
                foreach (ShapeObject _ShapeObject in gShapeObjects)
                {
                    DblPoint cs;
                    if(ParentToChild(_ShapeObject, GridPos, out cs) == true)
                    {
                        _ShapeObject.DeformStart(DeformInfo, gGridInterval, cs, DeformInfo.Index.Tip, Shape, All_Shape);
                    }
                }
            }

            return true;
        }

        protected virtual void DeformCont(MouseEventArgs org_e, ShapeInfo DeformInfo)
        {
            if (DeformInfo == null)
            {
                return;
            }

            // Each drag step snaps the point to a connection point when the dragged tip is a line
            // or polygon in tip-line mode, or else to the grid, and sends it to every object in
            // local coordinates. Connection records are then refreshed, and the objects SetMyInfo
            // reports have their bounds recomputed and are rendered. Last, every object adjusts
            // its bounds with that Id list.
            DblPoint Org = new DblPoint(org_e.X, org_e.Y);

            // 接続判定
            DblPoint Point = Org;
            ShapeInfo _Info;
            if (DetectConnect(DeformInfo, gShapeObjects.Find(x => x.Id == DeformInfo.Index.Id), ref Point, out _Info) == false)
            {
                Point = Utility.GetGridPosition(new DblPoint(org_e.X, org_e.Y), gGridInterval);
            }

            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                DblPoint cs;
                if (ParentToChild(_ShapeObject, Point, out cs) == true)
                {
                    _ShapeObject.DeformCont(new Point((int)cs.X, (int)cs.Y));
                }
            }
            // myInfoId receives the Ids that SetMyInfo reports; only those objects are re-bounded
            // and redrawn in the loop below.
            List<int> myInfoId = new List<int>();
            gConnect.SetOtherInfo(gShapeObjects);
            if (gConnect.SetMyInfo(gShapeObjects, out myInfoId) == true)
            {
                foreach (int item in myInfoId)
                {
                    ShapeObject _ShapeObject = gShapeObjects.Find(id => id.Id == item);
                    if (_ShapeObject != null)
                    {
                        _ShapeObject.ResizeDraw = false;        // swap off
                        _ShapeObject.SetBounds();
                        _ShapeObject.DrawImage(ShapeDrawStatus.enNormal);     // deform set only
                        _ShapeObject.ResizeDraw = true;         // swap on
                    }
                }
            }

            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                DblPoint cs;
                if (ParentToChild(_ShapeObject, Point, out cs) == true)
                {
                    _ShapeObject.DeformContBounds(new Point((int)cs.X, (int)cs.Y), myInfoId);
                }
            }


            if (gDrawToParent == true)
            {
                DrawImage(ShapeDrawStatus.enDeform, false);
            }
            else
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Ends the drag on every object and collects those whose DeformEnd returns true. For a
        /// tip-line drag, the element point at Index.Mark is checked for a connection and recorded,
        /// and a Mark of -1 skips that check. The indicator is then erased and, in parent-draw
        /// mode, the canvas repainted.
        /// </summary>
        protected virtual bool DeformEnd(ShapeInfo DeformInfo, out List<ShapeObject> DeformedObjects)
        {
            // 引数エラー
            if (DeformInfo == null)
            {
                DeformedObjects = null;
                return false;
            }

            // 変形図形のリストを作成
            DeformedObjects = new List<ShapeObject>();
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                bool Result = _ShapeObject.DeformEnd();
                List<int> _MyInfoId;
                gConnect.SetMyInfo(gShapeObjects, out _MyInfoId);
                _ShapeObject.DeformEndBounds(Result, DeformInfo);
                if (Result == true)
                {
                    DeformedObjects.Add(_ShapeObject);
                }
            }

            // 終点判定処理
            if (DeformInfo.SelectMode == ShapeSelectMode.enTipLine)
            {
                ShapeObject _ShapeObject = GetObject(DeformInfo);
                ShapeElement _Element = GetElement(DeformInfo);

                if (_ShapeObject != null && _Element != null && DeformInfo.Index.Mark != -1)
                {
                    List<DblPoint> ConnectStart = new List<DblPoint>() { _Element.Data[DeformInfo.Index.Mark] };
                    List<ShapeConnectInfo> ConnectInfo;
                    if (DetectConnect(DeformInfo,  _ShapeObject, ref ConnectStart, out ConnectInfo) == true)
                    {
                        // 接続情報をセット
                        gConnect.Add(gShapeObjects, ConnectInfo);
                    }
                }
            }
            // 接続ラインの消去
            gConnect.Erase();

            // 位置調整
            if (gDrawToParent == true)
            {
                DrawImage(ShapeDrawStatus.enDeformEnd, false);
            }

            return true;
        }

        // ----------------------------------------------------------------
        // ●接続判定
        private bool DetectConnect(ShapeInfo DeformInfo, ShapeObject PointObject, ref DblPoint Point, out ShapeInfo DetectInfo)
        {
            // Single-point connection check for a drag. Only tip-line mode qualifies, and the type
            // of the element under DeformInfo chooses the rule.
            if(DeformInfo == null)
            {
                DetectInfo = new ShapeInfo();
                return false;
            }
            if (DeformInfo.SelectMode != ShapeSelectMode.enTipLine)
            {
                DetectInfo = new ShapeInfo();
                return false;
            }

            return DetectConnect(GetElementType(DeformInfo), PointObject, ref Point, out DetectInfo);
        }

        /// <summary>
        /// Only lines and polygons can attach, and a non-connectable PointObject stops at once.
        /// Every other object is tried in list order. A hit on a line or polygon element is refused
        /// outright without trying further objects. A hit that gConnect.Draw accepts returns true
        /// with Point moved onto the connection point. A full miss erases the indicator.
        /// </summary>
        private bool DetectConnect(ShapeElementType PointType, ShapeObject PointObject, ref DblPoint Point, out ShapeInfo DetectInfo)
        {
            switch (PointType)
            {
                case ShapeElementType.enLine:
                case ShapeElementType.enPolygon:
                    if (PointObject != null)
                    {
                        if (PointObject.ObjectProperty.Connectable == false)
                        {
                            DetectInfo = new ShapeInfo();
                            return false;
                        }
                    }

                    foreach (ShapeObject _ShapeObject in gShapeObjects)
                    {
                        if (PointObject == null || _ShapeObject != PointObject)
                        {
                            if (DetectConnect(ref Point, _ShapeObject, out DetectInfo) == true)
                            {
                                ShapeElement _Element = GetElement(DetectInfo);
                                if (_Element != null)
                                {
                                    if (_Element.Type == ShapeElementType.enLine || _Element.Type == ShapeElementType.enPolygon)
                                    {
                                        // 線or多角形には接続しない
                                        DetectInfo = new ShapeInfo();
                                        return false;
                                    }
                                }
                                ShapeTip _Tip = GetTip(DetectInfo);
                                if (gConnect.Draw(DetectInfo, _Tip) == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    gConnect.Erase();
                    DetectInfo = new ShapeInfo();
                    return false;

                case ShapeElementType.enDot:
                case ShapeElementType.enRectangle:
                case ShapeElementType.enArc:
                case ShapeElementType.enPolygonExp:
                default:
                    DetectInfo = new ShapeInfo();
                    return false;
            }
        }

        // ----------------------------------------------------------------
        private bool DetectConnect(ShapeInfo DeformInfo, ShapeObject PointObject, ref List<DblPoint> Point, out List<ShapeConnectInfo> ConnectInfo)
        {
            // List version of the drag check, with the same tip-line and element-type rules.
            if (DeformInfo == null)
            {
                ConnectInfo = new List<ShapeConnectInfo>();
                return false;
            }
            if (DeformInfo.SelectMode != ShapeSelectMode.enTipLine)
            {
                ConnectInfo = new List<ShapeConnectInfo>();
                return false;
            }

            return DetectConnect(GetElementType(DeformInfo), PointObject, ref Point, out ConnectInfo);
        }

        // 接続したいTipで使われているのが、[enConnect,enLine,enPolygon]
        private bool DetectConnect(ShapeElementType PointType, ShapeObject PointObject, ref List<DblPoint> Point, out List<ShapeConnectInfo> ConnectInfo)
        {
            // For each point, a target is sought among the other objects. When one is found, the
            // snapped point is also tested on PointObject itself, giving MyInfo for its own tip
            // and OtherInfo for the target. Both carry the snapped point, the caller's list entry
            // is moved onto it and a record is added. With PointObject null the second test fails,
            // so no record is made. Returns false when no point connected.
            switch (PointType)
            {
                case ShapeElementType.enLine:
                case ShapeElementType.enPolygon:
                    ConnectInfo = new List<ShapeConnectInfo>();
                    foreach (DblPoint OrgPoint in Point)
                    {
                        DblPoint pPoint = new DblPoint(OrgPoint);
                        ShapeInfo pDetectInfo, pransInfo;

                        if (DetectConnect(PointType, PointObject, ref pPoint, out pDetectInfo) == true && DetectConnect(ref pPoint, PointObject, out pransInfo) == true)
                        {
                            OrgPoint.X = pPoint.X;
                            OrgPoint.Y = pPoint.Y;

                            pransInfo.Data = new DblPoint(OrgPoint);
                            pDetectInfo.Data = new DblPoint(OrgPoint);
                            ShapeConnectInfo temp = new ShapeConnectInfo();
                            temp.MyInfo = pransInfo;
                            temp.OtherInfo = pDetectInfo;
                            ConnectInfo.Add(temp);
                        }
                    }

                    if (ConnectInfo.Count == 0)
                    {
                        ConnectInfo = new List<ShapeConnectInfo>();
                        return false;
                    }
                    return true;

                case ShapeElementType.enDot:
                case ShapeElementType.enRectangle:
                case ShapeElementType.enArc:
                case ShapeElementType.enPolygonExp:
                default:
                    ConnectInfo = new List<ShapeConnectInfo>();
                    return false;
            }
        }

        // ----------------------------------------------------------------
        // ●
        private bool DetectConnect(ref DblPoint Point, ShapeObject TargetObject, out ShapeInfo DetectInfo)
        {
            // Tests one object at a box point. It converts the point to local coordinates
            // truncated to int, converts the found info back to box coordinates and moves Point
            // onto the reported position.
            if (TargetObject == null)
            {
                DetectInfo = new ShapeInfo();
                return false;
            }

            DblPoint Child;
            if (ParentToChild(TargetObject, Point, out Child) == true)
            {
                ShapeInfo _DetectInfo = new ShapeInfo();
                if (TargetObject.DetectConnect((int)Child.X, (int)Child.Y, _DetectInfo) == true)
                {
                    ChildToParent(_DetectInfo, out DetectInfo);
                    Point = new DblPoint(DetectInfo.Data);
                    return true;
                }
            }

            DetectInfo = new ShapeInfo();
            return false;
        }

        /// <summary>
        /// Local coordinates are the box position minus the control's Left and Top. For example,
        /// (120,80) over an object at (100,50) becomes (20,30), and ChildToParent adds the offset
        /// back.
        /// </summary>
        private bool ParentToChild(ShapeObject _ShapeObject, DblPoint Pos, out DblPoint Child)
        {
            if(_ShapeObject == null)
            {
                Child = new DblPoint();
                return false;
            }
            Child = new DblPoint(Pos.X - _ShapeObject.Left, Pos.Y - _ShapeObject.Top);
            return true;
        }

        private bool ChildToParent(ShapeObject _ShapeObject, DblPoint Pos, out DblPoint Parent)
        {
            if (_ShapeObject == null)
            {
                Parent = new DblPoint();
                return false;
            }
            Parent = new DblPoint(Pos.X + _ShapeObject.Left, Pos.Y + _ShapeObject.Top);
            return true;
        }

        /// <summary>
        /// Converts a child's message in place. Menu messages (Id 0) and messages without object
        /// arguments are left alone. The sender is chosen by Id among the two work objects and the
        /// shapes. The mouse event is rebuilt at the shifted location and the info point shifted
        /// the same way. An Id that matches nothing leaves the message in child coordinates.
        /// </summary>
        private void ChildToParent(ShapeEventArgs Child)
        {
            if (Child == null)
            {
                return;
            }
            if (Child.Id == (int)ShapeId.C_ID_SHAPE_MENU || Child.ShapeObjectArgs == null)
            {
                return;
            }

            ShapeObject _ShapeObject = null;
            if (Child.Id == (int)ShapeId.C_ID_SHAPE_CONNECTOBJ)
            {
                _ShapeObject = gConnectObject;
            }
            else if (Child.Id == (int)ShapeId.C_ID_SHAPE_RUBBEROBJ)
            {
                _ShapeObject = gRubberObject;
            }
            else
            {
                _ShapeObject = gShapeObjects.Find(x => x.Id == Child.Id);
            }

            if (_ShapeObject != null)
            {
                if (Child.ShapeObjectArgs.MouseEvent != null)
                {
                    int _X = Child.ShapeObjectArgs.MouseEvent.Location.X + _ShapeObject.Left;
                    int _Y = Child.ShapeObjectArgs.MouseEvent.Location.Y + (int)_ShapeObject.Top;
                    Child.ShapeObjectArgs.MouseEvent = new MouseEventArgs(Child.ShapeObjectArgs.MouseEvent.Button, Child.ShapeObjectArgs.MouseEvent.Clicks, _X, _Y, Child.ShapeObjectArgs.MouseEvent.Delta);
                }
                if (Child.ShapeObjectArgs.Info != null)
                {
                    Child.ShapeObjectArgs.Info.Data.X += _ShapeObject.Left;
                    Child.ShapeObjectArgs.Info.Data.Y += _ShapeObject.Top;
                }
            }
        }
        /// <summary>
        /// Parent is the same instance as Child, so the caller's info is shifted in place. An
        /// unknown Id leaves the coordinates unchanged.
        /// </summary>
        private void ChildToParent(ShapeInfo Child, out ShapeInfo Parent)
        {
            if (Child == null)
            {
                Parent = new ShapeInfo();
                return;
            }

            ShapeObject _ShapeObject = gShapeObjects.Find(x => x.Id == Child.Index.Id);
            Parent = Child;
            if (_ShapeObject != null)
            {
                Parent.Data.X = Child.Data.X + _ShapeObject.Left;
                Parent.Data.Y = Child.Data.Y + _ShapeObject.Top;
            }
        }

        // ================================================================
        // ■クリップボード等　　ドラッグ＆ドロップ 関数
        // ----------------------------------------------------------------
        // メソッド引数  CopyObject,CopyConnect
        //        参照Do
        // ----------------------------------------------------------------

        // ●すべての図形の複製
        //  総括-メソッド
        private bool CopyAllObject(out List<ShapeObject> CopyObjects, out ShapeConnect CopyConnect)
        {
            // Deep-copies every object. The connection set is cloned, and each object's tips are
            // copied and rebuilt into a new object with the same Id and property, which is not
            // added as a control. Returns false when no copy succeeded.
            CopyConnect = gConnect.Clone();

            CopyObjects = new List<ShapeObject>();
            for (int i = 0; i < gShapeObjects.Count; i++)
            {
                List<ShapeTip> _Tips = Utility_List<ShapeTip>.Copy(GetTips(gShapeObjects[i]));

                ShapeObject _ShapeObject = null;
                if (AddTips(gShapeObjects[i].Id, gShapeObjects[i].ObjectProperty, _Tips, ref _ShapeObject) == true)
                {
                    CopyObjects.Add(_ShapeObject);
                }
            }

            if (CopyObjects.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定図形の複製を行う
        /// </summary>
        /// <param name="BaseId"></param>
        /// <param name="CopyObjects"></param>
        /// <param name="CopyConnect"></param>
        /// <returns></returns>
        private bool CopyObject(int BaseId, out List<ShapeObject> CopyObjects, out ShapeConnect CopyConnect)
        {
            // 選択図形の取得
            List<List<bool>> _SelectIndex;
            List<List<bool>> _NotSelectIndex;
            // Builds a copy that holds only the selected tips. Selection flags come from the live
            // objects, everything is copied, and then unselected tips are removed from the copy
            // with no control collection, so nothing on screen changes. The survivors are
            // renumbered from BaseId, and objects with no selected tip leave the copy entirely.
            if (GetSelectTip(out _SelectIndex, out _NotSelectIndex) == false)
            {
                CopyObjects = null;
                CopyConnect = null;
                return false;
            }

            if (CopyAllObject(out CopyObjects, out CopyConnect) == false)
            {
                CopyObjects = null;
                CopyConnect = null;
                return false;
            }

            // 選択図形以外を削除
            List<string> RemoveTips;
            if (RemoveObject(CopyObjects, CopyConnect, _NotSelectIndex, BaseId, null, out RemoveTips) == false)
            {
                CopyObjects = null;
                CopyConnect = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 複製図形をペースト
        /// </summary>
        /// <param name="Objects"></param>
        /// <param name="_Connect"></param>
        /// <returns></returns>
        protected virtual bool PasteObject(List<ShapeObject> _ShapeObjects, ShapeConnect _Connect)
        {
            // 図形がなければ終了
            if (_ShapeObjects == null || _ShapeObjects.Count == 0 || _Connect == null)
            {
                return false;
            }

            // Pasted Ids continue after the last live Id, or start at 3 on an empty box. Copies
            // arrive numbered from 0, so adding the offset places them in sequence: with live Ids
            // 3 to 5, pasted objects 0 and 1 become 6 and 7, and their connection records shift by
            // the same amount.
            int offsetId = (int)ShapeId.C_ID_SHAPE_OBJ;
            if (gShapeObjects.Count != 0)
            {
                offsetId = gShapeObjects.Last().Id + 1;
            }

            if (ChangeId(_ShapeObjects, _Connect, offsetId) == false)
            {
                return false;
            }
            // Pasted objects are projected onto the current scale, because copies were reset
            // before they were serialised.
            AffineSet(_ShapeObjects);

            // Control,接続用リストに追加
            gShapeObjects.AddRange(_ShapeObjects);
            foreach (ShapeObject _ShapeObject in _ShapeObjects)
            {
                this.Controls.Add(_ShapeObject);
                _ShapeObject.BringToFront();
            }
            gConnectObject.BringToFront();
            gRubberObject.BringToFront();

            // 接続情報
            gConnect.Add(gShapeObjects, _Connect.GetData());

            // After the records are merged, the old selection is dropped and each pasted object is
            // selected whole, with group frame and additive flags set.
            ClrSelect();

            foreach (ShapeObject _ShapeObject in _ShapeObjects)
            {
                _ShapeObject.PasteTextBox();

                _ShapeObject.SetSelect(ShapeSelectMode.enTipFrame, _ShapeObject.Id, 0, true, true);
            }

            if (gDrawToParent == true)
            {
                DrawImage(ShapeDrawStatus.enNormal, false);
            }
            return true; ;
        }

        /// <summary>
        /// 選択図形を削除
        /// </summary>
        /// <param name="Objects"></param>
        public bool RemoveObject(out List<string> RemovedTips)
        {
            // Deletes the current selection from the live list. Whole-object group-frame
            // selections count, controls are removed and Ids are renumbered from 3. RemovedTips
            // returns the tip names gathered during removal.
            List<List<bool>> _SelectIndex;
            List<List<bool>> _NotSelectIndex;
            if (GetSelectTip(out _SelectIndex, out _NotSelectIndex) == false)
            {
                RemovedTips = null;
                return false;
            }
            return RemoveObject(gShapeObjects, gConnect, _SelectIndex, (int)ShapeId.C_ID_SHAPE_OBJ, this.Controls, out RemovedTips);
        }

        // 指定図形のDo
        private bool RemoveObject(List<ShapeObject> _ShapeObjects, ShapeConnect Connect, List<List<bool>> RemoveIndex, int BaseId, Control.ControlCollection _Controls, out List<string> RemovedTips)
        {
            // Removes flagged tips from a list of objects while keeping connection records
            // consistent. TipsStruct records each object's original position and tip indexes, and
            // is used afterwards to map records from their old Id and tip to the new ones.
            if (_ShapeObjects == null || _ShapeObjects.Count == 0 || Connect == null || RemoveIndex == null || RemoveIndex.Count == 0)
            {
                RemovedTips = null;
                return false;
            }

            List<ShapeTips> Shapes;
            List<ShapeStruct> TipsStruct;
            if (GetShapes(_ShapeObjects, out Shapes, out TipsStruct) == false)
            {
                RemovedTips = null;
                return false;
            }

            // Records that touch removed tips are dropped first, while the indexes still describe
            // the old layout.
            Connect.Remove(Shapes, RemoveIndex);

            RemovedTips = new List<string>();

            // Both loops run backwards, so removing tip j or object i never shifts an index that
            // is still to be visited.
            for (int i = RemoveIndex.Count - 1; i >= 0; i--)
            {
                for (int j = RemoveIndex[i].Count - 1; j >= 0; j--)
                {
                    if (RemoveIndex[i][j] == true)
                    {
                        // Before tip j goes, the names of all tips the object holds at that moment
                        // are appended to RemovedTips.
                        List<ShapeTip> _Tip;
                        if (_ShapeObjects[i].GetTips(out _Tip) == true)
                        {
                            foreach (ShapeTip item in _Tip)
                            {
                                RemovedTips.Add(item.Name);
                            }
                        }

                        // Removes the value j, which is still present because TipIndex began as
                        // 0..n-1 and higher values went first. TipIndex thus ends up listing the
                        // old indexes of the remaining tips.
                        TipsStruct[i].TipIndex.Remove(j);
                        // An object left with no tips loses its TipsStruct entry, is removed from
                        // the controls when a collection is given, and is disposed and taken out
                        // of the list.
                        if (_ShapeObjects[i].RemoveData(j) == 0)
                        {
                            ShapeStruct _ShapeStruct = TipsStruct.Find(x => x.ObjIndex == i);
                            TipsStruct.Remove(_ShapeStruct);

                            if (_Controls != null)
                            {
                                _Controls.Remove(_ShapeObjects[i]);
                            }
                            _ShapeObjects[i].Dispose();
                            _ShapeObjects.RemoveAt(i);
                        }
                    }
                }
            }


            //　↑削除された図形の接続情報を取得。
            //　下に続く処理は削除対象ではない図形の接続情報を取得と、それ更新されたインデックスと図形IDへ変更する処理。
            //　↓この処理を行わないと、削除された図形より下にある図形への接続情報が残ってしまい、
            //　正常な再描画が行われなくなる。


            // 接続情報変更
            List<ShapeConnectInfo> ConnectInfo = Connect.GetData();
            // Example with BaseId 3: objects at positions 0, 1 and 2 (Ids 3, 4, 5), where position
            // 1 lost all its tips. The surviving entries have ObjIndex 0 and 2, so the object that
            // was Id 5 becomes Id 4. A record naming Id 5 and old tip k is rewritten to Id 4 and
            // k's new position. Old Ids are taken as ObjIndex + 3, which requires the list to be
            // numbered from 3 on entry.
            for (int i = 0; i < TipsStruct.Count; i++)
            {
                for (int j = 0; j < TipsStruct[i].TipIndex.Count; j++)
                {
                    _ShapeObjects[i].Id = i + BaseId;

                    int tempId = TipsStruct[i].ObjIndex + (int)ShapeId.C_ID_SHAPE_OBJ;
                    int tempIndex = TipsStruct[i].TipIndex[j];
                    foreach (ShapeConnectInfo item in ConnectInfo.FindAll(x => x.MyInfo.Index.Id == tempId && x.MyInfo.Index.Tip == tempIndex))
                    {
                        if (item != null)
                        {
                            item.MyInfo.Index.Id = i + BaseId;
                            item.MyInfo.Index.Tip = j;
                        }
                    }
                    foreach (ShapeConnectInfo item in ConnectInfo.FindAll(x => x.OtherInfo.Index.Id == tempId && x.OtherInfo.Index.Tip == tempIndex))
                    {
                        if (item != null)
                        {
                            item.OtherInfo.Index.Id = i + BaseId;
                            item.OtherInfo.Index.Tip = j;
                        }
                    }
                }
            }

            // Only the live path, which passes a control collection, repaints.
            if (_Controls != null)
            {
                DrawImage(ShapeDrawStatus.enNormal, false);
            }
            return true;
        }

        /// <summary>
        /// 複数の図形を設定
        /// </summary>
        /// <param name="Tips"></param>
        /// <returns></returns>
        public bool SetObject(List<List<ShapeTip>> Tips, List<ShapeConnectInfo> ConnectInfo, List<ShapeObjectProperty> ObjectProperty)
        {
            // Adds one object per tip list, pairing Tips[i] with ObjectProperty[i], then registers
            // the connection records that refer to them. It stops at the first failure, and
            // objects added before that point remain.
            if (Tips == null || Tips.Count == 0 || ObjectProperty == null || ObjectProperty.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < Tips.Count; i++)
            {
                if (SetObject(Tips[i], ObjectProperty[i]) == false)
                {
                    return false;
                }
            }

            if (ConnectInfo != null && ConnectInfo.Count != 0)
            {
                gConnect.Add(gShapeObjects, ConnectInfo);
            }

            return true;
        }

        /// <summary>
        /// 単独
        /// </summary>
        /// <param name="Tips"></param>
        /// <returns></returns>
        public bool SetObject(List<ShapeTip> Tips, ShapeObjectProperty ObjectProperty)
        {
            // Adds one object at the next position Id, prepared like a drawn shape with the box's
            // draw preference, masked mouse handling and an identity resize. It then creates the
            // object's text box and repaints.
            int _Id = gShapeObjects.Count + (int)ShapeId.C_ID_SHAPE_OBJ;

            ShapeObject _ShapeObject = null;
            if (AddTips(_Id, ObjectProperty, Tips, ref _ShapeObject) == false)
            {
                return false;
            }

            _ShapeObject.DrawPrefer = gDrawPrefer;
            _ShapeObject.MouseEventMask = ShapeEvent.enEventMask;
            _ShapeObject.AffineResize(ShapeAffineType.enUpdate, 0, 0, 1, 1);
            AddControl(_ShapeObject);

            _ShapeObject.SetTextBox();
            DrawImage(ShapeDrawStatus.enNormal, false);

            return true;
        }


        // ================================================================
        /// <summary>
        /// 選択図形をクリップボードに記録
        /// </summary>
        /// <returns></returns>
        private bool CopyToMemeoryStream(out System.IO.MemoryStream _MemoryStream)
        {
            // Copies the selection with Ids starting at 0, resets the copies out of the current
            // scale and serialises objects and connection records into a new stream. On failure it
            // returns false with a null stream.
            List<ShapeObject> CopyObjects;
            ShapeConnect CopyConnect;
            if (CopyObject(0, out CopyObjects, out CopyConnect) == true)
            {
                AffineReset(CopyObjects);
                ShapeStream.GetMemoryStream(CopyObjects, CopyConnect.GetData(), out _MemoryStream);
                return true;
            }
            _MemoryStream = null;
            return false;
        }

        /// <summary>
        /// クリップボードから図形をペースト
        /// </summary>
        /// <param name="_MemoryStream"></param>
        /// <returns></returns>
        private bool PasteFromMemeoryStream(System.IO.MemoryStream _MemoryStream)
        {
            // Reads objects and connection records back from the stream, prepares each object with
            // SetObjectProperty and pastes them. The first object that cannot be prepared aborts
            // the whole paste.
            if (_MemoryStream == null)
            {
                return false;
            }

            List<ShapeObject> ShapeObjects;
            List<ShapeConnectInfo> ConnectInfo;

            if (ShapeStream.GetObjects(_MemoryStream, out ShapeObjects, out ConnectInfo) == true)
            {
                foreach (ShapeObject _ShapeObject in ShapeObjects)
                {
                    if (SetObjectProperty(_ShapeObject ) == false)
                    {
                        return false;
                    }
                }

                return PasteObject(ShapeObjects, new ShapeConnect(null, ConnectInfo));
            }
            return false;
        }

        /// <summary>
        /// ファイルから図形を読み込み
        /// </summary>
        private void FileRead()
        {
            // Loads objects and connection records through ShapeStream.Read and pastes them after
            // the existing shapes, as the clipboard path does.
            List<ShapeObject> ShapeObjects;
            List<ShapeConnectInfo> ConnectInfo;
            ShapeStream.Read(out ShapeObjects, out ConnectInfo);
            foreach (ShapeObject _ShapeObject in ShapeObjects)
            {
                if (SetObjectProperty(_ShapeObject) == false)
                {
                    return;
                }
            }
            PasteObject(ShapeObjects, new ShapeConnect(null, ConnectInfo));
        }

        /// <summary>
        /// 図形をファイルに書き込み
        /// </summary>
        private void FileWrite(ShapeFileType FileType, int CanvasWidth, int CanvasHeight)
        {
            // 全図形
            List<ShapeObject> CopyObjects;
            // Writes every shape. It copies everything, subtracts 3 so Ids start at 0, resets the
            // copies out of the current scale and writes them with the canvas size. Working on
            // copies leaves the live Ids and geometry untouched.
            ShapeConnect CopyConnect;
            if (CopyAllObject(out CopyObjects, out CopyConnect) == false)
            {
                return;
            }

            // IDをオフセット分戻す
            if (ChangeId(CopyObjects, CopyConnect, -(int)ShapeId.C_ID_SHAPE_OBJ) == false)
            {
                return;
            }

            AffineReset(CopyObjects);
            ShapeStream.Wrtie(FileType, CopyObjects, CopyConnect.GetData(), CanvasWidth, CanvasHeight);
        }

        /// <summary>
        /// 図形全ての選択TIPのインデックスリスト取得
        /// </summary>
        /// <param name="SelectIndex">選択TIPのインデックスリスト</param>
        /// <param name="NotSelectIndex">非選択TIPのインデックスリスト</param>
        /// <returns></returns>
        public bool GetSelectTip(out List<List<bool>> SelectIndex, out List<List<bool>> NotSelectIndex)
        {
            // Returns two parallel per-object lists of per-tip flags. An object with no tip
            // selected but its group frame selected counts as fully selected: for three tips,
            // Select becomes [true,true,true] and NotSelect [false,false,false]. If any object has
            // no shape, both lists come back empty with false.
            SelectIndex = new List<List<bool>>();
            NotSelectIndex = new List<List<bool>>();

            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                ShapeTips _Shape = GetShape(_ShapeObject);
                if (_Shape == null)
                {
                    // 取得失敗
                    SelectIndex = new List<List<bool>>();
                    NotSelectIndex = new List<List<bool>>();
                    return false;
                }

                List<bool> Select = new List<bool>();
                List<bool> NotSelect = new List<bool>();
                for (int i = 0; i < _Shape.Count; i++)
                {
                    if (_Shape.GetSelect(i) == true)
                    {
                        Select.Add(true);
                        NotSelect.Add(false);
                    }
                    else
                    {
                        Select.Add(false);
                        NotSelect.Add(true);
                    }
                }

                int SelectCount = 0;
                for (int i = 0; i < _Shape.Count; i++)
                {
                    if (Select[i] == true)
                    {
                        SelectCount++;
                    }
                }
                if (SelectCount == 0 && _Shape.GroupFrameSelect == true)
                {
                    for (int i = 0; i < _Shape.Count; i++)
                    {
                        Select[i] = true;
                        NotSelect[i] = false;
                    }
                }

                SelectIndex.Add(Select);
                NotSelectIndex.Add(NotSelect);
            }

            return true;
        }

        /// <summary>
        /// ShapeObjects内の図形群のShapeを取得
        /// </summary>
        /// <param name="_ShapeObjects">対象の図形群のリスト</param>
        /// <param name="Shapes">図形配置リスト</param>
        /// <param name="TipsStruct">Tip配置構造体リスト</param>
        /// <returns></returns>
        private bool GetShapes(List<ShapeObject> _ShapeObjects, out List<ShapeTips> Shapes, out List<ShapeStruct> TipsStruct)
        {
            // Fails on a null or empty list or on any object without a shape. Otherwise it returns
            // each object's shape plus a ShapeStruct holding its position and tip indexes
            // 0..Count-1.
            if (_ShapeObjects == null || _ShapeObjects.Count == 0)
            {
                Shapes = null;
                TipsStruct = null;
                return false;
            }

            Shapes = new List<ShapeTips>();
            TipsStruct = new List<ShapeStruct>();

            // 図形配置取得
            for (int i = 0; i < _ShapeObjects.Count; i++)
            {
                ShapeTips _Shape = GetShape(_ShapeObjects[i]);
                if (_Shape == null)
                {
                    Shapes = null;
                    TipsStruct = null;
                    return false;
                }

                Shapes.Add(_Shape);
            }

            // 図形配置からTip配置構造体のリストを作成
            for (int i = 0; i < Shapes.Count; i++)
            {
                ShapeStruct _TipIndex = new ShapeStruct();
                _TipIndex.ObjIndex = i;
                _TipIndex.TipIndex = new List<int>();
                for (int j = 0; j < Shapes[i].Count; j++)
                {
                    _TipIndex.TipIndex.Add(j);
                }
                TipsStruct.Add(_TipIndex);
            }

            return true;
        }

        /// <summary>
        /// シェイプ系の図形操作用の構造体
        /// </summary>
        private class ShapeStruct
        {
            /// <summary>
            /// ObjIndex is the object's position when the struct was built. TipIndex holds the
            /// original indexes of its remaining tips, so position k in the list maps new tip index
            /// k to the old index.
            /// </summary>
            public int ObjIndex;
            public List<int> TipIndex;
        }

        /// <summary>
        /// 図形を操作
        /// </summary>
        /// <param name="Info">指定情報</param>
        /// <returns>指定に一致した図形オブジェクト。無ければNULL</returns>
        public ShapeObject GetObject(ShapeInfo Info)
        {
            // Lookup is by Id rather than position, and List.Find returns the first match.
            if (Info == null)
            {
                return null;
            }

            return gShapeObjects.Find(x => x.Id == Info.Index.Id);
        }

        /// <summary>
        /// 図形のShapeを取得
        /// </summary>
        /// <param name="_ShapeObject"></param>
        /// <param name="Shape"></param>
        /// <returns></returns>
        public ShapeTips GetShape(ShapeObject Obj)
        {
            // Null when the object is null or its GetShape fails.
            if (Obj == null)
            {
                return null;
            }

            ShapeTips Shape;
            if (Obj.GetShape(out Shape) == true)
            {
                return Shape;
            }
            return null;
        }

        /// <summary>
        /// 図形のShapeを取得
        /// </summary>
        /// <param name="Info">操作指定</param>
        /// <returns></returns>
        public ShapeTips GetShape(ShapeInfo Info)
        {
            // Finds the object by Index.Id first, then asks it for its shape.
            if (Info == null)
            {
                return null;
            }

            ShapeObject _ShapeObject = GetObject(Info);
            ShapeTips _Shape;

            if (_ShapeObject != null && _ShapeObject.GetShape(out _Shape) == true)
            {
                return _Shape;
            }

            return null;
        }

        /// <summary>
        /// ShapeObjects内の図形をTipに分割
        /// </summary>
        /// <param name="Tips">Tips</param>
        /// <param name="ConnectInfo">接続情報</param>
        /// <param name="ObjectProperty">図形属性</param>
        /// <returns></returns>
        public bool GetTips(out List<List<ShapeTip>> Tips, out List<ShapeConnectInfo> ConnectInfo, out List<ShapeObjectProperty> ObjectProperty)
        {
            // Exports everything SetObject can rebuild: per object in list order, its tip list and
            // property, plus the records from gConnect.GetData. Fails if any object has no tips or
            // there are no objects.
            Tips = new List<List<ShapeTip>>();
            ObjectProperty = new List<ShapeObjectProperty>();
            foreach (ShapeObject _ShapeObject in gShapeObjects)
            {
                List<ShapeTip> _Tips = GetTips(_ShapeObject);
                if (_Tips == null)
                {
                    Tips = null;
                    ConnectInfo = null;
                    ObjectProperty = null;
                    return false;
                }
                Tips.Add(_Tips);
                ObjectProperty.Add(_ShapeObject.ObjectProperty);
            }

            ConnectInfo = gConnect.GetData();

            if (Tips.Count == 0 || ObjectProperty.Count == 0)
            {
                Tips = null;
                ConnectInfo = null;
                ObjectProperty = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 図形から図形線を取得
        /// </summary>
        /// <param name="Obj"></param>
        /// <returns></returns>
        public List<ShapeTip> GetTips(ShapeObject Obj)
        {
            // Goes through the object's shape to its tip list; null if either step fails.
            if (Obj == null)
            {
                return null;
            }

            ShapeTips Shape;
            List<ShapeTip> _Tips;
            if (Obj.GetShape(out Shape) == true)
            {
                if (Shape.GetTips(out _Tips) == true)
                {
                    return _Tips;
                }
            }

            return null;
        }

        /// <summary>
        /// 図形Tipから図形線を取得
        /// </summary>
        /// <param name="Shape"></param>
        /// <returns></returns>
        public List<ShapeTip> GetTips(ShapeTips Shape)
        {
            if (Shape == null)
            {
                return null;
            }

            List<ShapeTip> _Tips;
            if (Shape.GetTips(out _Tips) == true)
            {
                return _Tips;
            }

            return null;
        }

        /// <summary>
        /// 図形から図形線を取得
        /// </summary>
        /// <param name="Info">操作指定</param>
        /// <returns></returns>
        public List<ShapeTip> GetTips(ShapeInfo Info)
        {
            // Finds the object by Index.Id and asks it for its tips directly.
            if (Info == null)
            {
                return null;
            }

            ShapeObject _ShapeObject = GetObject(Info);
            List<ShapeTip> _Tips;

            if (_ShapeObject != null && _ShapeObject.GetTips(out _Tips) == true)
            {
                return _Tips;
            }

            return null;
        }

        /// <summary>
        /// Tipを操作
        /// </summary>
        /// <param name="Info"></param>
        /// <returns></returns>
        public ShapeTip GetTip(ShapeInfo Info)
        {
            // Finds the object by Index.Id and the tip by Index.Tip; null if either is missing.
            if (Info == null)
            {
                return null;
            }

            ShapeObject _ShapeObject = GetObject(Info);
            ShapeTip _Tip;

            if (_ShapeObject != null && _ShapeObject.GetTip(Info.Index.Tip, out _Tip) == true)
            {
                return _Tip;
            }
            return null;
        }

        /// <summary>
        /// Uses Index.Element as well, to reach a single element inside the addressed tip.
        /// </summary>
        private ShapeElement GetElement(ShapeInfo Info)
        {
            if (Info == null)
            {
                return null;
            }
            ShapeObject _ShapeObject = GetObject(Info);
            ShapeElement _Element;
            if (_ShapeObject != null && _ShapeObject.GetElement(Info.Index.Tip, Info.Index.Element, out _Element) == true)
            {
                return _Element;
            }
            return null;
        }

        /// <summary>
        /// Gives enNon when the info or element cannot be resolved, and the connection checks treat
        /// enNon as not connectable.
        /// </summary>
        private ShapeElementType GetElementType(ShapeInfo Info)
        {
            if (Info == null)
            {
                return ShapeElementType.enNon;
            }

            ShapeElement _Element = GetElement(Info);
            if (_Element != null)
            {
                return _Element.Type;
            }

            return ShapeElementType.enNon;
        }

        /// <summary>
        /// Adds OffsetId to every object Id and to both ends of every connection record, so they
        /// stay consistent. Fails on an empty object list or a null record list.
        /// </summary>
        private bool ChangeId(List<ShapeObject> _ShapeObjects, ShapeConnect _Connect, int OffsetId)
        {
            if (ChangeShapeObjectId(_ShapeObjects, OffsetId) == false)
            {
                return false;
            }
            if (ChangeConnectId(_Connect.GetData(), OffsetId) == false)
            {
                return false;
            }
            return true;
        }

        private bool ChangeId(List<ShapeObject> _ShapeObjects, List<ShapeConnectInfo> _Connect, int OffsetId)
        {
            if (ChangeShapeObjectId(_ShapeObjects, OffsetId) == false)
            {
                return false;
            }
            if (ChangeConnectId(_Connect, OffsetId) == false)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// A negative offset, as FileWrite passes with -3, moves Ids to a zero base.
        /// </summary>
        private bool ChangeShapeObjectId(List<ShapeObject> _ShapeObjects, int OffsetId)
        {
            if (_ShapeObjects == null || _ShapeObjects.Count == 0)
            {
                return false;
            }

            foreach (ShapeObject _ShapeObject in _ShapeObjects)
            {
                _ShapeObject.Id += OffsetId;
            }
            return true;
        }


        /// <summary>
        /// An empty record list succeeds; only null fails.
        /// </summary>
        private bool ChangeConnectId(List<ShapeConnectInfo> _Connect, int OffsetId)
        {
            if (_Connect == null)
            {
                return false;
            }

            foreach (ShapeConnectInfo Connect in _Connect)
            {
                Connect.MyInfo.Index.Id += OffsetId;
                Connect.OtherInfo.Index.Id += OffsetId;
            }
            return true;
        }
    }
}
