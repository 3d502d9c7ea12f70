/*
 * Draws a title bar as a bitmap and turns mouse actions on it into events for whatever hosts it. A
 * resize runs Set, which insets a rectangle by the frame thickness, lays out the close and max/min
 * buttons in it and then calls Draw. Draw rebuilds the canvas bitmap with the frame and caption
 * text and assigns it to Image. The buttons stay hidden until the pointer enters the header or a
 * button, and are hidden again once the pointer is outside the header's bounds. Dragging never
 * moves the header itself; it only reports the delta through MoveEx.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BradeRo
{
    public class DialogHeader : ResizeMovePanel, IDisposable
    {
        public event MouseEventHandler MoveEx;
        public event EventHandler CloseClickEx;
        public event EventHandler MinimizeClickEx;
        public event EventHandler MaximizeClickEx;

        private readonly SmallButtons gSmallButton;
        private readonly int gShadowWidth = TitlePanelConst.ShadowWidth;
        private Color gInnerColor = CommonColor.Header_BackColor;
        private Color gEdgeColor = CommonColor.Header_EdgeColor;
        /// <summary>
        /// Owned canvas; each Draw disposes the previous one before creating its replacement, and
        /// Dispose releases the last one.
        /// </summary>
        private Bitmap gCanvasBitmap = null;
        private BorderFrameType gFrameType;

        private bool gDisposed = false;

        public DialogHeader()
        {
            gSmallButton = new SmallButtons(this);
            gSmallButton.MaxMin.Enabled = false;

            // Both buttons share one click handler, which tells them apart by their Type. Their
            // enter and leave events go to the header's own handlers, so hovering a button counts
            // as hovering the header.
            gSmallButton.Close.Click += OnSmallClick;
            gSmallButton.MaxMin.Click += OnSmallClick;
            gSmallButton.Close.MouseEnterEx += OnMouseEnter;
            gSmallButton.MaxMin.MouseEnterEx += OnMouseEnter;
            gSmallButton.Close.MouseLeaveEx += OnMouseLeave;
            gSmallButton.MaxMin.MouseLeaveEx += OnMouseLeave;

            gSmallButton.Hide = true;

            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer,
                true);
        }

        protected override void Dispose(bool Disposing)
        {
            // The flag makes a second Dispose a no-op; the buttons and bitmap are released only on
            // the managed (Disposing) path.
            if (!gDisposed)
            {
                if (Disposing)
                {
                    gSmallButton?.Dispose();
                    gCanvasBitmap?.Dispose();
                }
                gDisposed = true;
                base.Dispose(Disposing);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Set();
        }

        public SmallButtons SmallBtn => gSmallButton;

        public BorderFrameType Frame
        {
            get { return gFrameType; }
            set
            {
                // Redraws only on an actual change. Set is not called here, so the button inset
                // follows the new frame only at the next resize.
                if (gFrameType != value)
                {
                    gFrameType = value;
                    Draw();
                }
            }
        }

        public bool ResizeHide
        {
            set
            {
                if (value)
                {
                    Visible = false;
                    return;
                }
                Visible = true;
            }
        }

        /// <summary>
        /// This setter and EdgeColor only store the value without redrawing, so the color appears
        /// at the next Draw or resize.
        /// </summary>
        public Color InnerColor
        {
            set { gInnerColor = value; }
        }

        public Color EdgeColor
        {
            set { gEdgeColor = value; }
        }

        private void Set()
        {
            int Border = 0;

            // Frame thickness is one shadow layer for the plain convex and hollow frames, two for
            // the line variants and none for enNon. With ShadowWidth 2 and enConvexFrameLine on a
            // 100x50 header, Border is 4 and BaseRect is (4, 4, 92, 42).
            switch (gFrameType)
            {
                case BorderFrameType.enConvexFrame:
                    Border = gShadowWidth;
                    break;
                case BorderFrameType.enHollowFrame:
                    Border = gShadowWidth;
                    break;
                case BorderFrameType.enConvexFrameLine:
                    Border = gShadowWidth * 2;
                    break;
                case BorderFrameType.enHollowFrameLine:
                    Border = gShadowWidth * 2;
                    break;
                case BorderFrameType.enNon:
                    break;
                default:
                    break;
            }

            var BaseRect = new Rectangle(
                Border,
                Border,
                Width - Border * 2,
                Height - Border * 2
                );

            gSmallButton.Set(MaxMinLayout.enMin, BaseRect);

            Draw();
        }

        public void Draw()
        {
            // A zero-sized Bitmap would throw, so a collapsed or not-yet-sized header keeps its
            // old image.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            gCanvasBitmap?.Dispose();
            gCanvasBitmap = new Bitmap(Width, Height);

            Graphics canvasGraphics;
            Color edgeColor = gEdgeColor;
            Color innerColor = gInnerColor;

            switch (gFrameType)
            {
                case BorderFrameType.enNon:
                    canvasGraphics = Graphics.FromImage(gCanvasBitmap);
                    canvasGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                    canvasGraphics.Clear(innerColor);
                    canvasGraphics.Dispose();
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
            canvasGraphics = Graphics.FromImage(gCanvasBitmap);
            canvasGraphics.SmoothingMode = SmoothingMode.AntiAlias;

            // The caption is drawn only when GetStringPos reports a position. It is shifted right
            // by one font height from the middle-left spot.
            if (Utility.GetStringPos(canvasGraphics,
                                     ContentAlignment.MiddleLeft,
                                     Text,
                                     Font,
                                     out int PosX,
                                     out int PosY,
                                     out Rectangle _))
            {
                canvasGraphics.DrawString(Text, Font, Brushes.Black, PosX + Font.Height, PosY);
            }
            canvasGraphics.Dispose();
            Image = gCanvasBitmap;
            Refresh();
        }

        protected override void OnMouseEnter(object sender, EventArgs e)
        {
            base.OnMouseEnter(sender, e);
            gSmallButton.Hide = false;
        }

        /// <summary>
        /// Leave also fires when the pointer moves from the header onto a button, so the buttons
        /// are hidden only if the cursor is really outside the header rectangle.
        /// </summary>
        protected override void OnMouseLeave(object sender, EventArgs e)
        {
            base.OnMouseLeave(sender, e);

            var ControlRect = new Rectangle(0, 0, Width, Height);
            if (!ControlRect.Contains(PointToClient(Cursor.Position)))
            {
                gSmallButton.Hide = true;
            }
        }

        /// <summary>
        /// Repeats the outside-bounds test on each tick from the base class, so the buttons also
        /// get hidden when no leave event is handled here.
        /// </summary>
        protected override void OnTimer(object sender, EventArgs e)
        {
            var ControlRect = new Rectangle(0, 0, Width, Height);
            if (!ControlRect.Contains(PointToClient(Cursor.Position)))
            {
                gSmallButton.Hide = true;
            }
        }

        /// <summary>
        /// sender is cast without a check, so it must be a SmallButton. The button's Type, not
        /// which button raised the event, picks the event; other types are ignored.
        /// </summary>
        protected virtual void OnSmallClick(object sender, EventArgs e)
        {
            var Btn = (SmallButton)sender;
            switch (Btn.Type)
            {
                case SmallButton.DrawType.enClose:
                    CloseClickEx?.Invoke(this, new EventArgs());
                    break;
                case SmallButton.DrawType.enMinimize:
                    MinimizeClickEx?.Invoke(this, new EventArgs());
                    break;
                case SmallButton.DrawType.enMaximize:
                    MaximizeClickEx?.Invoke(this, new EventArgs());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Every point counts as a move handle, so the header never offers a resize edge.
        /// </summary>
        protected override MousePos Detect(int PosX, int PosY)
        {
            Cursor = Cursors.SizeAll;
            return MousePos.enMoveAll;
        }

        /// <summary>
        /// The header's bounds are not changed here. The delta goes out through MoveEx as the X and
        /// Y of the args, and Position is shifted back by it, the same adjustment
        /// SeekBtn.ResizeMove makes after moving itself.
        /// </summary>
        protected override void ResizeMove(MousePos Pos, int DiffX, int DiffY, ref System.Drawing.Point Position)
        {
            MoveEx?.Invoke(this, new MouseEventArgs(MouseButtons.None, 0, DiffX, DiffY, 0));
            Position.X -= DiffX;
            Position.Y -= DiffY;
        }
    }

    public static class TitlePanelConst
    {
        public static readonly int ShadowWidth = 2;
        public static readonly int PaddingH = 5;
        public static readonly int PaddingV = 5;
        public static readonly Font BaseFont = new Font(CommonText.FontName, 9);
        public static readonly int Width = 100;
        public static readonly int Height = 50;
    }
}
