/*
 * A TextBox that draws grey watermark text while it is empty, insets its text by a horizontal and
 * a vertical padding, and can scroll itself back to the top-left. Painting is hooked in WndProc
 * after the native paint. IME composition messages switch a flag that hides the watermark while a
 * composition is open. Padding is sent through SendMessage whenever it is set or the box is
 * cleared.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace BradeRo
{
    public class TextBoxEx : TextBox, IDisposable
    {
        #region Constructor

        public TextBoxEx()
        {
            VisibleChanged += OnVisibleChanged;
        }

        /// <summary>
        /// The flag makes sure a repeated Dispose call reaches the base class only once.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!gDisposed)
            {
                gDisposed = true;
                base.Dispose(Disposing);
            }
        }

        /// <summary>
        /// Empties the text and returns the padding, watermark and IME state to their defaults,
        /// then applies the padding again.
        /// </summary>
        public void Clear()
        {
            base.Clear();
            gDpi = 0;
            gPaddingH = Utility_TextBox.BasePadding;
            gPaddingV = Utility_TextBox.BasePadding;
            gWatermarkText = "";
            gCompositing = false;
            SetPadding();
        }
        #endregion

        #region Public

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == 0x000F) // WM_PAINT = 0x000F
            {
                using (var Graph = CreateGraphics())
                {
                    OnPaint(new PaintEventArgs(Graph, ClientRectangle));

                    if (!gCompositing && string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(gWatermarkText))
                    {
                        var R = ClientRectangle;
                        R.Offset(1, 1);
                        TextRenderer.DrawText(Graph, gWatermarkText, Font, R, Color.Gray, TextFormatFlags.Default);
                    }
                }
            }
            if (m.Msg == 0x010D) // WM_IME_STARTCOMPOSITION = 0x010D
            {
                gCompositing = true;
            }
            if (m.Msg == 0x010E) // WM_IME_ENDCOMPOSITION = 0x010E
            {
                gCompositing = false;
            }
        }
        /// <summary>
        /// Records in gDpi the horizontal DPI of the graphics it paints on; Clear resets it to 0.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            if (gDpi != pe.Graphics.DpiX)
            {
                gDpi = pe.Graphics.DpiX;
            }
        }

        /// <summary>
        /// Brings the box in front of its siblings each time it becomes visible, for example when
        /// ShowTextBox sets Visible to true.
        /// </summary>
        protected virtual void OnVisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                BringToFront();
            }
        }

        public string WatermarkText
        {
            get { return gWatermarkText; }
            set { gWatermarkText = value; Invalidate(); }
        }

        /// <summary>
        /// Values are stored as doubles but cut down to whole pixels when SetPadding applies them.
        /// </summary>
        public DblPoint Padding
        {
            get { return new DblPoint(gPaddingH, gPaddingV); }
            set
            {
                gPaddingH = value.X;
                gPaddingV = value.Y;
                SetPadding();
            }
        }
        public void ShowTop()
        {
            SendMessage(Handle, 0x0115, (IntPtr)6, IntPtr.Zero); // WM_VSCROLL, SB_TOP
            SendMessage(Handle, 0x0114, (IntPtr)6, IntPtr.Zero); // WM_HSCROLL, SB_LEFT
        }
        #endregion

        #region Extended
        [DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true, CharSet = CharSet.Auto)]
        static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, ref Rect lParam);
        [DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true, CharSet = CharSet.Auto)]
        static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wparam, ref Point pt);
        [DllImport("user32.dll", EntryPoint = "SendMessage", SetLastError = true, CharSet = CharSet.Auto)]
        static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Four consecutive ints in Left, Top, Right, Bottom order, passed by reference through the
        /// Rect overload of SendMessage. The Width and Height setters move only Right and Bottom.
        /// </summary>
        struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public int Width { get { return Right - Left; } set { Right = Left + value; } }
            public int Height { get { return Bottom - Top; } set { Bottom = Top + value; } }
        }
        #endregion

        #region Private 変数
        private double gDpi = 0;
        private double gPaddingH = Utility_TextBox.BasePadding;
        private double gPaddingV = Utility_TextBox.BasePadding;
        private bool gDisposed = false;
        private string gWatermarkText = "";
        private bool gCompositing;
        #endregion

        #region Private
        /// <summary>
        /// Builds a rectangle inset from the client area by the padding on every side and sends it
        /// to the native control. For example, a 100 by 20 client area with padding 3.7 and 3 gives
        /// (3, 3) to (97, 17). Reading Handle creates the window if it does not exist yet.
        /// </summary>
        private void SetPadding()
        {
            var R = new Rect()
            {
                Left = (int)gPaddingH,
                Top = (int)gPaddingV
            };
            var S = ClientSize;
            R.Right = S.Width - (int)gPaddingH;
            R.Bottom = S.Height - (int)gPaddingV;
            SendMessage(Handle, 0x00B3, IntPtr.Zero, ref R);
        }
        #endregion
    }
}
