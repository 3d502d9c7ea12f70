/*
 * Shows a bitmap for one graph axis and turns mouse drags and context-menu choices into outward
 * events. X and Y panels attach a BradeRo.Utility_AxisMenu and translate its events through
 * gCanvasScale. When the menu opens, the plot-space limits are converted to data values. Values
 * the user enters go the other way, from data to plot space. CanvasScale must therefore be set
 * before the menu is used. Drags raise AxisResize and AxisResizeEnd, and colour picks from a
 * ColorDialog are relayed as AxisBackColor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanreNia
{
    public class GraphAxisPanel : BradeRo.ResizeMovePanel, IDisposable
    {
        /// <summary>
        /// Fixed at construction. enLT panels get no menu and are not stretched on resize.
        /// </summary>
        private readonly AxisType gType;
        /// <summary>
        /// A field rather than a property, since OnResize passes it by ref to StretchDraw.
        /// </summary>
        public Bitmap CanvasBitmap;

        public enum AxisType
        {
            enX,
            enY,
            enLT
        }
        public event EventHandler AxisResize;
        public event EventHandler AxisResizeEnd;
        public event EventHandler Click_Unit;
        public event EventHandler Click_MinValue;
        public event EventHandler Click_MaxValue;
        public event EventHandler Click_BackColor;
        public event EventHandler AxisBackColor;
        public event EventHandler OpeningFontReq;
        public event EventHandler Click_Font;
        public event EventHandler PlayStopReq;
        readonly BradeRo.Utility_AxisMenu gMenu;
        BradeRo.AreaScale gCanvasScale;
        readonly ColorDialog gColorDialog;
        private bool gDisposed;

        public GraphAxisPanel(AxisType Type)
        {
            gType = Type;
            // Sized from Width and Height as they stand when the constructor runs.
            CanvasBitmap = new Bitmap(Width, Height);
            if (gType != AxisType.enLT)
            {
                gMenu = new BradeRo.Utility_AxisMenu();
                // A context menu strip that is already assigned is kept. gMenu's handlers are
                // still subscribed in that case.
                if (ContextMenuStrip == null)
                {
                    ContextMenuStrip = gMenu;
                }
                gMenu.OpeningReq += new EventHandler(OnOpeningReq);
                gMenu.Click_Unit += new EventHandler(OnUnit);
                gMenu.Click_MinValue += new EventHandler(OnMinValue);
                gMenu.Click_MaxValue += new EventHandler(OnMaxValue);
                gMenu.Click_BackColor += new EventHandler(OnBackColor);

                // Three font events all end in OnFont and so raise Click_Font.
                gMenu.Changed_Font += new EventHandler(OnFont);
                gMenu.Closed_Font += new EventHandler(OnFont);
                gMenu.Click_Font += new EventHandler(OnFont);
            }

            // Created for every axis type, enLT included, although only OnBackColor shows it.
            gColorDialog = new ColorDialog();
            gColorDialog.ClickColor += new EventHandler(OnColorDialog_Click_Color);
            gColorDialog.ChangedColor += new EventHandler(OnColorDialog_Changed_Color);
        }

        protected override void Dispose(bool Disposing)
        {
            // gDisposed makes repeated calls do nothing, so base.Dispose runs only once.
            if (!gDisposed)
            {
                if (Disposing)
                {
                    CanvasBitmap?.Dispose();

                    gMenu?.Dispose();

                    gColorDialog?.Dispose();
                }
                gDisposed = true;
                base.Dispose(Disposing);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // For X and Y panels, the existing bitmap is rescaled to the new size with
            // nearest-neighbour sampling and reassigned to Image, so the control shows the updated
            // bitmap.
            if ((CanvasBitmap != null) && (gType != AxisType.enLT))
            {
                BradeRo.Utility.StretchDraw(InterpolationMode.NearestNeighbor, Width, Height, ref CanvasBitmap);
                Image = CanvasBitmap;
                Refresh();
            }
        }

        /// <summary>
        /// Write-only. The menu handlers for X and Y dereference the stored scale.
        /// </summary>
        public BradeRo.AreaScale CanvasScale
        {
            set
            {
                gCanvasScale = value;
            }
        }

        /// <summary>
        /// Refresh is optional, so a caller can set the image now and repaint later.
        /// </summary>
        public void Draw(bool RefreshEnabled)
        {
            if (CanvasBitmap != null)
            {
                Image = CanvasBitmap;
                if (RefreshEnabled)
                {
                    Refresh();
                }
            }
        }

        protected override void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            base.OnMouseDoubleClick(sender, e);
        }
        /// <summary>
        /// A right-click never reaches the base handler, so it cannot start a move or resize. The
        /// context menu takes it instead.
        /// </summary>
        protected override void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            base.OnMouseDown(sender, e);
        }
        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            // Raised on every mouse move while the base state is enMoveCont.
            if (State == MouseState.enMoveCont)
            {
                AxisResize?.Invoke(this, new EventArgs());
            }
        }
        protected override void OnMouseUp(object sender, MouseEventArgs e)
        {
            // The state is read before base.OnMouseUp runs.
            if (State == MouseState.enMoveCont)
            {
                AxisResizeEnd?.Invoke(this, new EventArgs());
            }
            base.OnMouseUp(sender, e);
        }

        private void OnOpeningReq(object sender, EventArgs e)
        {
            // Raised before any arguments are filled in.
            PlayStopReq?.Invoke(this, new EventArgs());
            // The menu is expected to send EventArgsEx. Any other argument type makes this cast
            // throw.
            BradeRo.Utility_AxisMenu.EventArgsEx ee = (BradeRo.Utility_AxisMenu.EventArgsEx)e;
            switch (gType)
            {
                case AxisType.enX:
                    ee.LogType = gCanvasScale.PlotIsLogX;
                    ee.Unit = gCanvasScale.UnitX;
                    // Each plot-space limit is converted to a data value and formatted with the
                    // hint-digit format. OpeningFontReq then receives the same filled ee.
                    ee.MinValueStr = gCanvasScale.GetPlotToDataX(gCanvasScale.PlotMinX).ToString(BradeRo.AppInfo.AppSetting.GetHintDigit());
                    ee.MaxValueStr = gCanvasScale.GetPlotToDataX(gCanvasScale.PlotMaxX).ToString(BradeRo.AppInfo.AppSetting.GetHintDigit());
                    OpeningFontReq?.Invoke(this, ee);
                    break;
                case AxisType.enY:
                    ee.LogType = gCanvasScale.PlotIsLogY;
                    ee.Unit = gCanvasScale.UnitY;
                    ee.MinValueStr = gCanvasScale.GetPlotToDataY(gCanvasScale.PlotMinY).ToString(BradeRo.AppInfo.AppSetting.GetHintDigit());
                    ee.MaxValueStr = gCanvasScale.GetPlotToDataY(gCanvasScale.PlotMaxY).ToString(BradeRo.AppInfo.AppSetting.GetHintDigit());
                    OpeningFontReq?.Invoke(this, ee);
                    break;
                case AxisType.enLT:
                    break;
            }
        }
        private void OnUnit(object sender, EventArgs e)
        {
            Click_Unit?.Invoke(this, e);
        }
        private void OnMinValue(object sender, EventArgs e)
        {
            BradeRo.Utility_AxisMenu.EventArgsEx ee = (BradeRo.Utility_AxisMenu.EventArgsEx)e;
            switch (gType)
            {
                case AxisType.enX:
                    // The entered data value is converted to plot space in place, so
                    // Click_MinValue listeners get a plot-space value.
                    ee.MinValue = gCanvasScale.GetDataToPlotX(ee.MinValue);
                    break;
                case AxisType.enY:
                    ee.MinValue = gCanvasScale.GetDataToPlotY(ee.MinValue);
                    break;
                case AxisType.enLT:
                    // enLT returns before the event, so it is never raised for that type.
                    return;
            }
            Click_MinValue?.Invoke(this, ee);
        }
        private void OnMaxValue(object sender, EventArgs e)
        {
            BradeRo.Utility_AxisMenu.EventArgsEx ee = (BradeRo.Utility_AxisMenu.EventArgsEx)e;
            switch (gType)
            {
                case AxisType.enX:
                    // Same conversion as OnMinValue, applied to MaxValue.
                    ee.MaxValue = gCanvasScale.GetDataToPlotX(ee.MaxValue);
                    break;
                case AxisType.enY:
                    ee.MaxValue = gCanvasScale.GetDataToPlotY(ee.MaxValue);
                    break;
                case AxisType.enLT:
                    return;
            }
            Click_MaxValue?.Invoke(this, ee);
        }
        private void OnBackColor(object sender, EventArgs e)
        {
            // Raised before ee.BackColor is read, so a handler that sets BackColor changes the
            // dialog's starting colour.
            Click_BackColor?.Invoke(this, e);

            BradeRo.Utility_AxisMenu.EventArgsEx ee = (BradeRo.Utility_AxisMenu.EventArgsEx)e;
            gColorDialog.StaColor = ee.BackColor;
            // The dialog opens at the cursor's screen position and is shown modally.
            gColorDialog.Left = Cursor.Position.X;
            gColorDialog.Top = Cursor.Position.Y;
            gColorDialog.ShowDialog();
        }
        private void OnFont(object sender, EventArgs e)
        {
            Click_Font?.Invoke(this, e);
        }
        /// <summary>
        /// Clicks and changes in the dialog are both relayed as AxisBackColor with the dialog's own
        /// arguments.
        /// </summary>
        private void OnColorDialog_Click_Color(object sender, EventArgs e)
        {
            AxisBackColor?.Invoke(this, e);
        }
        private void OnColorDialog_Changed_Color(object sender, EventArgs e)
        {
            AxisBackColor?.Invoke(this, e);
        }
    }
}
