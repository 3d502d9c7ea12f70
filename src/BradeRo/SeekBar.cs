/*
 * Draws a seek track as a hollow-framed bitmap with a filled bar growing from its left inner edge;
 * BarPos sets the bar's width. Setting BarPos, or a change of size, rebuilds the bitmap in Draw
 * and assigns it to Image. GetBarPos converts a parent x coordinate into the bar width that puts
 * the bar's end at that point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BradeRo
{
    public class SeekBar : ResizeMovePanel, IDisposable
    {
        private readonly BorderFrameType gFrameType = BorderFrameType.enHollowFrame;
        private readonly int gShadowWidth = SeekBarConst.ShadowWidth;
        private readonly Color gInnerColor = CommonColor.Seek_BarBackColor;
        private readonly Color gEdgeColor = CommonColor.Seek_BarEdgeColor;
        private readonly Color gBarColor = CommonColor.Seek_BarColor;
        private Bitmap gCanvasBitmap = null;
        private int gBarPos = 0;

        private bool gDisposed = false;

        public SeekBar()
        {
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.DoubleBuffer,
                true);
            BackColor = Color.Transparent;
        }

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
            // Redraws only when the size really differs from the current bitmap, so resize events
            // with an unchanged size skip the rebuild.
            if (gCanvasBitmap == null || gCanvasBitmap.Width != Width || gCanvasBitmap.Height != Height)
            {
                Draw();
            }
        }

        public int BarPos
        {
            // Redraws on every set, even when the value is unchanged; there is no getter.
            set
            {
                gBarPos = value;
                Draw();
            }
        }

        /// <summary>
        /// Subtracts the control's Left and the frame inset. With Left 20 and a shadow width of 2,
        /// parent x 70 gives 48; Draw then fills from x 2 to x 50, which is parent x 70.
        /// </summary>
        public int GetBarPos(int ParentPos)
        {
            return ParentPos - Left - gShadowWidth;
        }

        public void Draw()
        {
            // A zero-sized Bitmap would throw, so nothing is drawn until the control has an area.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            gCanvasBitmap?.Dispose();
            gCanvasBitmap = new Bitmap(Width, Height);

            Color iEdgeColor = gEdgeColor;
            Color iInnerColor = gInnerColor;

            switch (gFrameType)
            {
                case BorderFrameType.enNon:
                    Graphics canvasGraphics = Graphics.FromImage(gCanvasBitmap);
                    canvasGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                    canvasGraphics.Clear(iInnerColor);
                    canvasGraphics.Dispose();
                    break;
                case BorderFrameType.enConvexFrame:
                    Utility.GetConvexFrame(gCanvasBitmap, iEdgeColor, iInnerColor, gShadowWidth);
                    break;
                case BorderFrameType.enHollowFrame:
                    Utility.GetHollowFrame(gCanvasBitmap, iInnerColor, gShadowWidth);
                    break;
                case BorderFrameType.enConvexFrameLine:
                    Utility.GetConvexFrameLine(gCanvasBitmap, iInnerColor, gShadowWidth);
                    break;
                case BorderFrameType.enHollowFrameLine:
                    Utility.GetHollowFrameLine(gCanvasBitmap, iInnerColor, gShadowWidth);
                    break;
            }

            Graphics graphics = Graphics.FromImage(gCanvasBitmap);
            // bar
            var BarRect = new Rectangle(gShadowWidth, gShadowWidth, gBarPos, Height - (gShadowWidth * 2));
            using (var barBrush = new SolidBrush(gBarColor))
            {
                graphics.FillRectangle(barBrush, BarRect);
            }
            graphics.Dispose();

            Image = gCanvasBitmap;
            Refresh();
        }
    }
}
