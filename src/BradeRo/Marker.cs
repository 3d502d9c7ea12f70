/*
 * A Label that shows a solid block of FillColor framed by a 1-pixel line in its BackColor. It
 * passes its mouse events on to subscribers, with positions in its parent's coordinates. Draw
 * builds the image and runs again on every resize. The public Ex delegate fields are the hooks
 * that the mouse handlers call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
    public class Marker : Label
    {
        #region Constructor
        public Marker()
        {
            Create();
        }

        private void Create()
        {
            BackColor = Color.White;
            MouseDoubleClick += OnMouseDoubleClick;
            MouseDown += OnMouseDown;
            MouseMove += OnMouseMove;
            MouseUp += OnMouseUp;
            MouseWheel += OnMouseWheel;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Draw();
        }
        #endregion

        #region Public

        /// <summary>
        /// Renders into a new bitmap the size of the label, and returns early when the width or
        /// height is zero or negative. The frame rectangle is one pixel smaller than the bounds so
        /// its right and bottom edges fall inside the bitmap. Changing FillColor or BackColor shows
        /// only after Draw runs again.
        /// </summary>
        public void Draw()
        {
            if (Width <= 0 || Height <= 0)
            {
                return;
            }
            var BM = new Bitmap(Width, Height);
            var GR = Graphics.FromImage(BM);
            var ItemBounds = new Rectangle(0, 0, Bounds.Width - 1, Bounds.Height - 1);

            GR.Clear(FillColor);
            using (var Pen = new Pen(BackColor, 1))
            {
                GR.DrawRectangle(Pen, ItemBounds);
            }
            Image = BM;
            GR.Dispose();
        }

        /// <summary>
        /// These are plain delegate fields, not events, so callers assign or combine handlers
        /// directly; a null field means nobody is notified.
        /// </summary>
        public MouseEventHandler MouseDoubleEx;
        public MouseEventHandler MouseDownEx;
        public MouseEventHandler MouseMoveEx;
        public MouseEventHandler MouseUpEx;
        public MouseEventHandler MouseWheelEx;

        /// <summary>
        /// A public field, not a property, so setting it does not redraw; call Draw afterwards.
        /// </summary>
        public Color FillColor = Color.Black;

        #endregion

        #region Private

        /// <summary>
        /// Each mouse handler converts the current cursor position to the parent's client
        /// coordinates and uses that in place of e.X and e.Y, so subscribers get positions in the
        /// same space as the parent's own mouse events. Button, clicks and delta are passed on
        /// unchanged. Nothing is raised while the marker has no parent.
        /// </summary>
        protected virtual void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (Parent == null)
            {
                return;
            }
            var P = Parent.PointToClient(Cursor.Position);
            var Ex = new MouseEventArgs(e.Button, e.Clicks, P.X, P.Y, e.Delta);
            MouseDoubleEx?.Invoke(this, Ex);
        }
        protected virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (Parent == null)
            {
                return;
            }
            var P = Parent.PointToClient(Cursor.Position);
            var Ex = new MouseEventArgs(e.Button, e.Clicks, P.X, P.Y, e.Delta);
            MouseDownEx?.Invoke(this, Ex);
        }

        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (Parent == null)
            {
                return;
            }
            var P = Parent.PointToClient(Cursor.Position);
            var Ex = new MouseEventArgs(e.Button, e.Clicks, P.X, P.Y, e.Delta);
            MouseMoveEx?.Invoke(this, Ex);
        }

        protected virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (Parent == null)
            {
                return;
            }
            var P = Parent.PointToClient(Cursor.Position);
            var Ex = new MouseEventArgs(e.Button, e.Clicks, P.X, P.Y, e.Delta);
            MouseUpEx?.Invoke(this, Ex);
        }

        protected virtual void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (Parent == null)
            {
                return;
            }
            var P = Parent.PointToClient(Cursor.Position);
            var Ex = new MouseEventArgs(e.Button, e.Clicks, P.X, P.Y, e.Delta);
            MouseWheelEx?.Invoke(this, Ex);
        }

        #endregion
    }
}
