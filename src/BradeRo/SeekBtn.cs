/*
 * Draws a seek thumb and lets the user drag or resize it, reporting each step through its events.
 * Draw renders the shape into a fresh bitmap, rebuilds the control's Region from it and assigns it
 * to Image; it runs whenever the size differs from the current bitmap. During a drag, ResizeMove
 * computes new bounds for the grabbed handle and clamps them to the minimum size. It then lets
 * ResizeMoveStart handlers rewrite those bounds, applies them and raises ResizeMoveCont. A mouse
 * up after a drag raises ResizeMoveEnd.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BradeRo
{
    public class SeekBtn : ResizeMovePanel, IDisposable
    {
        private BorderFrameType gFrameType = BorderFrameType.enConvexFrame;
        private readonly int gShadowWidth = SeekBarConst.ShadowWidth;
        private Color gInnerColor = CommonColor.Seek_BtnBackColor;
        private Color gEdgeColor = CommonColor.Seek_BtnEdgeColor;
        private Bitmap gCanvasBitmap = null;

        private bool gDisposed = false;

        public event EventHandler ResizeMoveStart;
        public event EventHandler ResizeMoveCont;
        public event EventHandler ResizeMoveEnd;

        public SeekBtn()
        {
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer,
                true);
        }

        /// <summary>
        /// The flag makes repeated Dispose calls no-ops.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!gDisposed)
            {
                gDisposed = true;
                base.Dispose(Disposing);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (gCanvasBitmap == null || gCanvasBitmap.Width != Width || gCanvasBitmap.Height != Height)
            {
                Draw();
            }
        }

        /// <summary>
        /// These three setters do not redraw; the change shows only after Draw runs, for example on
        /// a resize.
        /// </summary>
        public BorderFrameType FrameType
        {
            set { gFrameType = value; }
        }

        public Color InnerColor
        {
            set { gInnerColor = value; }
        }

        public Color EdgeColor
        {
            set { gEdgeColor = value; }
        }

        public void Draw()
        {
            // A zero-sized Bitmap would throw, so an unsized control keeps its previous image and
            // region.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            gCanvasBitmap?.Dispose();
            gCanvasBitmap = new Bitmap(Width, Height);

            Color edgeColor = gEdgeColor;
            Color innerColor = gInnerColor;

            switch (gFrameType)
            {
                // enNon draws a down-pointing triangle with the full top edge and an apex centred
                // 4 px above the bottom, for example (0,0), (10,0), (5,6) on an 11x10 control.
                // Smoothing is off, and the outline is drawn before the fill.
                case BorderFrameType.enNon:
                    using (var canvasGraphics = Graphics.FromImage(gCanvasBitmap))
                    {
                        var points = new PointF[3];
                        points[0] = new PointF(0, 0);
                        points[1] = new PointF(Width - 1, 0);
                        points[2] = new PointF(Width / 2, Height - 4);
                        canvasGraphics.PixelOffsetMode = PixelOffsetMode.None;
                        canvasGraphics.SmoothingMode = SmoothingMode.None;
                        var pen = new Pen(edgeColor, 1) { Alignment = PenAlignment.Center };
                        var brush = new SolidBrush(innerColor);
                        canvasGraphics.DrawPolygon(pen, points);
                        canvasGraphics.FillPolygon(brush, points);
                        pen.Dispose();
                        brush.Dispose();
                    }
                    break;
                case BorderFrameType.enConvexFrame:
                    Utility.GetConvexFrame(gCanvasBitmap, edgeColor, innerColor, gShadowWidth);
                    break;
                case BorderFrameType.enHollowFrame:
                    Utility.GetHollowFrame(gCanvasBitmap, innerColor, gShadowWidth);
                    break;
                case BorderFrameType.enConvexFrameLine:
                    Utility.GetConvexFrameLine(gCanvasBitmap, innerColor, gShadowWidth);
                    break;
                case BorderFrameType.enHollowFrameLine:
                    Utility.GetHollowFrameLine(gCanvasBitmap, innerColor, gShadowWidth);
                    break;
            }
            // Region is rebuilt from the newly drawn bitmap on each Draw, so the control's shape
            // is recomputed along with its image.
            Region = Utility.CreateRegionFromBitmap(
                gCanvasBitmap,
                gCanvasBitmap.Width + 1,
                0,
                gCanvasBitmap.Height + 1,
                0);

            Image = gCanvasBitmap;
            Refresh();
        }

        protected override void ResizeMove(
            MousePos _Pos,
            int DiffX,
            int DiffY,
            ref System.Drawing.Point Position)
        {
            // With resizing and moving turned off, drags do nothing and no events are raised.
            if (!ResizeMoveEnabled)
            {
                return;
            }

            // rect starts from the current Bounds, and each handle changes only the edges it owns.
            // Position is moved opposite to any change of X or Y, because the top-left corner is
            // the origin of client coordinates. Changes to only the right or bottom edge leave it
            // alone.
            Rectangle rect = Bounds;
            switch (_Pos)
            {
                case MousePos.enLeftTop:
                    rect.X += DiffX;
                    rect.Y += DiffY;
                    rect.Width -= DiffX;
                    rect.Height -= DiffY;
                    Position.X -= DiffX;
                    Position.Y -= DiffY;
                    break;
                case MousePos.enRightTop:
                    rect.Y += DiffY;
                    rect.Width += DiffX;
                    rect.Height -= DiffY;
                    Position.Y -= DiffY;
                    break;
                case MousePos.enRightBottom:
                    rect.Width += DiffX;
                    rect.Height += DiffY;
                    break;
                case MousePos.enLeftBottom:
                    rect.X += DiffX;
                    rect.Width -= DiffX;
                    rect.Height += DiffY;
                    Position.X -= DiffX;
                    break;
                case MousePos.enLeft:
                    rect.X += DiffX;
                    rect.Width -= DiffX;
                    Position.X -= DiffX;
                    break;
                case MousePos.enTop:
                    rect.Y += DiffY;
                    rect.Height -= DiffY;
                    Position.Y -= DiffY;
                    break;
                case MousePos.enRight:
                    rect.Width += DiffX;
                    break;
                case MousePos.enBottom:
                    rect.Height += DiffY;
                    break;
                case MousePos.enMoveLeft:
                    rect.X += DiffX;
                    Position.X -= DiffX;
                    break;
                case MousePos.enMoveTop:
                    rect.Y += DiffY;
                    Position.Y -= DiffY;
                    break;
                case MousePos.enMoveRight:
                    rect.X += DiffX;
                    Position.X -= DiffX;
                    break;
                case MousePos.enMoveBottom:
                    rect.Y += DiffY;
                    Position.Y -= DiffY;
                    break;
                case MousePos.enMoveAll:
                    rect.X += DiffX;
                    rect.Y += DiffY;
                    Position.X -= DiffX;
                    Position.Y -= DiffY;
                    break;
                default:
                    // Unknown positions return before clamping, so the bounds do not change and no
                    // events are raised.
                    return;
            }
            // The size is clamped; when a left or top edge was dragged, X and Y are pulled back so
            // the opposite edge stays put.
            if (rect.Width < MinWidth)
            {
                // Example: Bounds X 100, width 30 and MinWidth 10, with the left edge dragged by
                // 25, give rect.X 125 and width 5. The right edge is unchanged, so X becomes 120
                // and Position.X gets 5 back, a net -20 that matches the real move. The width then
                // becomes 10.
                if (rect.X != Bounds.X && rect.Right == Bounds.Right)
                {
                    Position.X += rect.X - (Bounds.Right - MinWidth);
                    rect.X = Bounds.Right - MinWidth;
                }
                rect.Width = MinWidth;
            }
            if (rect.Height < MinHeight)
            {
                if (rect.Y != Bounds.Y && rect.Bottom == Bounds.Bottom)
                {
                    Position.Y += rect.Y - (Bounds.Bottom - MinHeight);
                    rect.Y = Bounds.Bottom - MinHeight;
                }
                rect.Height = MinHeight;
            }

            // Despite its name, this is raised on every step, before the bounds are applied, and a
            // handler may rewrite Rect to constrain them.
            if (ResizeMoveStart != null)
            {
                var Event = new EventArgsEx { Rect = rect };
                ResizeMoveStart(this, Event);
                rect = Event.Rect;
            }
            SetBounds(
                rect.X,
                rect.Y,
                rect.Width,
                rect.Height);
            // Raised after the bounds are set, with an empty Rect.
            ResizeMoveCont?.Invoke(this, new EventArgsEx());
        }

        protected override void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Only a mouse up that ends an ongoing move raises ResizeMoveEnd, and it is raised
            // before the base mouse-up handling runs.
            if (State == ResizeMovePanel.MouseState.enMoveCont)
            {
                ResizeMoveEnd?.Invoke(this, new EventArgsEx());
            }
            base.OnMouseUp(sender, e);
        }

        /// <summary>
        /// Rect is a public field, so ResizeMoveStart handlers can pass a changed rectangle back to
        /// ResizeMove.
        /// </summary>
        public class EventArgsEx : EventArgs
        {
            public Rectangle Rect;

            public EventArgsEx() : base() { }
        }
    }

}
