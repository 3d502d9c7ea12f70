/*
 * Shows a borderless color-picker window and reports the user's choice through events rather than
 * a return value. The constructor builds the color tables in SetColor, turns every color into a
 * CheckButton in SetColorObj, and sets the form height; the resize that follows places the buttons
 * through SetLayout. Hovering a swatch raises ChangedColor with its color, and leaving it raises
 * ChangedColor with StaColor. Clicking a swatch or Default raises ClickColor, then CloseColor,
 * then hides the form through the Cancel button. A DialogHeader in the top panel drags and cancels
 * the window, and WndProc asks DWM to draw a thin frame around it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BradeRo;

namespace LanreNia
{
    public class ColorDialog : Form
    {
        /// <summary>
        /// Ten groups of one color each; SetColorObj reads it, so SetColor must run first.
        /// </summary>
        List<List<Color>> gBaseColor;

        /// <summary>
        /// Ten groups of six colors each, in the same order as the buttons in gOtherColorObj.
        /// </summary>
        List<List<Color>> gOtherColor;

        /// <summary>
        /// Same shape and order as gBaseColor: one CheckButton per color. SetLayout and OnClosed
        /// read it.
        /// </summary>
        List<List<CheckButton>> gBaseColorObj;

        /// <summary>
        /// Same shape and order as gOtherColor, built by SetColorObj from it.
        /// </summary>
        List<List<CheckButton>> gOtherColorObj;

        private IContainer components = null;
        private Button btnCancel;
        private Panel pnlBaseColor;
        private Panel pnlOtherColor;
        private Button btnDefault;
        private Panel pnlButtons;
        private Panel pnlHeader;

        /// <summary>
        /// Sizes in pixels. Only HdHeight is multiplied by the DPI scale; the padding values are
        /// used unscaled in SetLayout.
        /// </summary>
        public static class ColorDialogConst
        {
            public static readonly int HdHeight = 14;
            public static readonly int ColorPaddhingW = 4;
            public static readonly int ColorPaddhingH = 4;
        }

        #region イベント
        /// <summary>
        /// Raised with the picked color when a swatch or Default is clicked, always before
        /// CloseColor.
        /// </summary>
        public event EventHandler ClickColor;
        /// <summary>
        /// Raised while hovering, with the hovered color on enter and with StaColor on leave.
        /// </summary>
        public event EventHandler ChangedColor;
        /// <summary>
        /// Raised with an EventArgsEx whose Color is left at Transparent, so handlers get no color
        /// from it.
        /// </summary>
        public event EventHandler CloseColor;
        public class EventArgsEx : EventArgs
        {
            public Color Color = Color.Transparent;
        }
        #endregion

        /// <summary>
        /// Color that ChangedColor reports when the pointer leaves a swatch; it stays Black unless
        /// a caller assigns it.
        /// </summary>
        public Color StaColor = Color.Black;

        public ColorDialog()
        {
            // Must run first, because every line below uses the controls it creates.
            this.InitializeComponent();

            // Replaces the designer captions with the texts from ColorDialogMenu.
            this.btnDefault.Text = ColorDialogMenu.Default;
            this.btnCancel.Text = ColorDialogMenu.Cancel;

            this.pnlBaseColor.Dock = DockStyle.Top;
            this.pnlOtherColor.Dock = DockStyle.Top;

            // Panels take the form's back color so the gaps between swatches match the window.
            this.pnlBaseColor.BackColor = this.BackColor;
            this.pnlOtherColor.BackColor = this.BackColor;


            this.btnDefault.Click += this.OnClickDefault;
            this.btnCancel.Click += this.OnClickCancel;

            // With no border and a manual start position, Show places the window itself and the
            // header stands in for the title bar.
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;

            //ヘッダー
            this.pnlHeader.Height = (int)(ColorDialogConst.HdHeight * AppInfo.AppSetting.DpiScale());
            {
                // The header control fills pnlHeader; its MoveEx drags the form and its
                // CloseClickEx is handled like Cancel.
                var pnlHeader = new DialogHeader()
                {
                    Dock = DockStyle.Fill,
                };
                pnlHeader.MoveEx += this.OnMoveHeader;
                pnlHeader.CloseClickEx += this.OnCancelHeader;
                this.pnlHeader.Controls.Add(pnlHeader);
            }

            // SetColor must come before SetColorObj, which enumerates gBaseColor and gOtherColor
            // and would throw on null lists.
            this.SetColor();

            this.SetColorObj();

            // Height ends one pixel below the button panel; setting it after the buttons exist
            // lets the resize that follows run SetLayout on them.
            this.Height = this.pnlButtons.Bottom + 1;
        }

        /// <summary>
        /// 標準色を設定
        /// </summary>
        private void SetColor()
        {
            //標準色
            {
                // Each standard color is its own one-element group, so gBaseColorObj also holds
                // ten groups of one button.
                var ls192_0_0 = new List<Color>() { Color.FromArgb(0xFF, 192, 0, 0) } ; // 濃                 
                var ls255_0_0 = new List<Color>() { Color.FromArgb(0xFF, 255, 0, 0), };// 標準
                var ls255_192_0 = new List<Color>() { Color.FromArgb(0xFF, 255, 192, 0), }; // 淡
                var ls255_255_0 = new List<Color>() { Color.FromArgb(0xFF, 255, 255, 0), };
                var ls146_208_80 = new List<Color>() { Color.FromArgb(0xFF, 146, 208, 80), }; // 淡
                var ls0_176_80 = new List<Color>() { Color.FromArgb(0xFF, 0, 176, 80), };// 濃
                var ls0_176_240 = new List<Color>() { Color.FromArgb(0xFF, 0, 176, 240), };// 淡
                var ls0_112_192 = new List<Color>() { Color.FromArgb(0xFF, 0, 112, 192), };// 標準
                var ls0_32_96 = new List<Color>() { Color.FromArgb(0xFF, 0, 32, 96), };// 濃
                var ls112_48_160 = new List<Color>() { Color.FromArgb(0xFF, 112, 48, 160), };// 標準

                // 標準色の配色
                this.gBaseColor = new List<List<Color>>()
                {
                    ls192_0_0,
                    ls255_0_0,
                    ls255_192_0,

                    ls255_255_0,
                    ls146_208_80,

                    ls0_176_80,
                    ls0_176_240,
                    ls0_112_192,
                    ls0_32_96,
                    ls112_48_160,
                };
            }

            // テーマ別
            {
                // Each of the ten theme groups holds six colors; the first entry of each list is
                // the one on the first line of its initializer.
                var ls = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF),//白、背景1
                    Color.FromArgb(0xFF, 0xF2, 0xF2, 0xF2),
                    Color.FromArgb(0xFF, 0xD9, 0xD9, 0xD9),
                    Color.FromArgb(0xFF, 0xBF, 0xBF, 0xBF),
                    Color.FromArgb(0xFF, 0xA6, 0xA6, 0xA6),
                    Color.FromArgb(0xFF, 0x80, 0x80, 0x80),

                };

                var ls1 = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0x00, 0x00, 0x00),//黒、テキスト1
                    Color.FromArgb(0xFF, 0x80, 0x80, 0x80),
                    Color.FromArgb(0xFF, 0x59, 0x59, 0x59),
                    Color.FromArgb(0xFF, 0x40, 0x40, 0x40),
                    Color.FromArgb(0xFF, 0x26, 0x26, 0x26),
                    Color.FromArgb(0xFF, 0x0D, 0x0D, 0x0D),
                };

                var ls2 = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0xE7, 0xE6, 0xE6),
                    Color.FromArgb(0xFF, 0xD0, 0xCE, 0xCE),
                    Color.FromArgb(0xFF, 0xAE, 0xAA, 0xAA),
                    Color.FromArgb(0xFF, 0x75, 0x71, 0x71),
                    Color.FromArgb(0xFF, 0x3A, 0x38, 0x38),
                    Color.FromArgb(0xFF, 0x16, 0x16, 0x16),
                };
                var ls3 = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0x44, 0x54, 0x6A),
                    Color.FromArgb(0xFF, 0xD6, 0xDC, 0xE4),
                    Color.FromArgb(0xFF, 0xAC, 0xB9, 0xCA),
                    Color.FromArgb(0xFF, 0x84, 0x97, 0xB0),
                    Color.FromArgb(0xFF, 0x33, 0x3F, 0x4F),
                    Color.FromArgb(0xFF, 0x22, 0x2B, 0x35),
                };

                var ls4 = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0x44, 0x72, 0xc4),
                    Color.FromArgb(0xFF, 0xd9, 0xe1, 0xf2),
                    Color.FromArgb(0xFF, 0xB4, 0xc6, 0xe7),
                    Color.FromArgb(0xFF, 0x8e, 0xa9, 0xdb),
                    Color.FromArgb(0xFF, 0x30, 0x54, 0x96),
                    Color.FromArgb(0xFF, 0x20, 0x37, 0x64),
                };
                var ls5 = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0xed, 0x7d, 0x31),
                    Color.FromArgb(0xFF, 0xfc, 0xe4, 0xd6),
                    Color.FromArgb(0xFF, 0xf8, 0xcb, 0xad),
                    Color.FromArgb(0xFF, 0xf4, 0xb1, 0x84),
                    Color.FromArgb(0xFF, 0xc6, 0x59, 0x11),
                    Color.FromArgb(0xFF, 0x83, 0x3c, 0x0c),
                };
                var ls6 = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0xa5, 0xa5, 0xa5),
                    Color.FromArgb(0xFF, 0xeD, 0xeD, 0xeD),
                    Color.FromArgb(0xFF, 0xd9, 0xd9, 0xd9),
                    Color.FromArgb(0xFF, 0xc9, 0xc9, 0xc9),
                    Color.FromArgb(0xFF, 0x7b, 0x7b, 0x7b),
                    Color.FromArgb(0xFF, 0x52, 0x52, 0x52),
                };
                var ls7 = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0xFF, 0xC0, 0x00),
                    Color.FromArgb(0xFF, 0xFF, 0xF2, 0xCC),
                    Color.FromArgb(0xFF, 0xFF, 0xE6, 0x99),
                    Color.FromArgb(0xFF, 0xFF, 0xD9, 0x66),
                    Color.FromArgb(0xFF, 0xBF, 0x8f, 0x00),
                    Color.FromArgb(0xFF, 0x80, 0x60, 0x00),
                };
                var ls8 = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0x5b, 0x9b, 0xd5),
                    Color.FromArgb(0xFF, 0xdd, 0xeb, 0xf7),
                    Color.FromArgb(0xFF, 0xbd, 0xd7, 0xee),
                    Color.FromArgb(0xFF, 0x9B, 0xC2, 0xe6),
                    Color.FromArgb(0xFF, 0x2f, 0x75, 0xb5),
                    Color.FromArgb(0xFF, 0x1f, 0x4e, 0x78),
                };
                var ls9 = new List<Color>()
                {
                    Color.FromArgb(0xFF, 0x70, 0xAD, 0x47),
                    Color.FromArgb(0xFF, 0xE2, 0xEF, 0xDA),
                    Color.FromArgb(0xFF, 0xC6, 0xE0, 0xB4),
                    Color.FromArgb(0xFF, 0xA9, 0xD0, 0x8E),
                    Color.FromArgb(0xFF, 0x54, 0x82, 0x35),
                    Color.FromArgb(0xFF, 0x37, 0x56, 0x23),
                };

                // Group order here is the order SetLayout receives in gOtherColorObj.
                this.gOtherColor = new List<List<Color>>()
                {
                    ls,
                    ls1,
                    ls2,
                    ls3,

                    ls4,
                    ls5,

                    ls6,

                    ls7,
                    ls8,
                    ls9,
                };
            }
        }

        /// <summary>
        /// 色ボタンを作成
        /// </summary>
        private void SetColorObj()
        {
            //標準色
            this.gBaseColorObj = new List<List<CheckButton>>();
            // Builds one button list per color group, keeping the index of every color so
            // gBaseColorObj[i][j] is the button for gBaseColor[i][j].
            foreach (var item in this.gBaseColor)
            {
                var ls = new List<CheckButton>();
                foreach (var item2 in item)
                {
                    // FillColor is what the click and hover handlers report, so the color shown
                    // and the color raised always match.
                    var colorObj = new CheckButton()
                    {
                        Type = CheckButton.ButtonType.enOnce,
                        CheckOnColor = item2,
                        MouseOnColor = item2,
                        FillColor = item2,

                    };

                    // Every swatch shares the same three handlers; they tell swatches apart only
                    // by the sender's FillColor.
                    colorObj.ClickOnEx += this.OnClickColorObj;
                    colorObj.MouseEnterEx += this.OnMouseOnColorObj;
                    colorObj.MouseLeaveEx += this.OnMouseOffColorObj;

                    ls.Add(colorObj);
                }

                this.gBaseColorObj.Add(ls);
            }

            //テーマ色
            this.gOtherColorObj = new List<List<CheckButton>>();
            // Same construction as above for the theme colors.
            foreach (var item in this.gOtherColor)
            {
                var ls = new List<CheckButton>();
                foreach (var item2 in item)
                {
                    var colorObj = new CheckButton()
                    {
                        Type = CheckButton.ButtonType.enOnce,
                        CheckOnColor = item2,
                        MouseOnColor = item2,
                        FillColor = item2,

                    };

                    colorObj.ClickOnEx += this.OnClickColorObj;
                    colorObj.MouseEnterEx += this.OnMouseOnColorObj;
                    colorObj.MouseLeaveEx += this.OnMouseOffColorObj;

                    ls.Add(colorObj);
                }

                this.gOtherColorObj.Add(ls);
            }

            // Buttons are added to the panels only after both lists are complete; their positions
            // are set later by SetLayout.
            foreach (var ls in this.gBaseColorObj)
            {
                this.pnlBaseColor.Controls.AddRange(ls.ToArray());
            }

            foreach (var ls in this.gOtherColorObj)
            {
                this.pnlOtherColor.Controls.AddRange(ls.ToArray());
            }
        }

        /// <summary>
        /// Runs when the form is closed, not when Cancel hides it, so the swatches survive repeated
        /// Show and Hide. Each button is removed from its panel before it is disposed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            foreach (var ls in this.gBaseColorObj)
            {
                foreach (var item in ls)
                {
                    // パネルから削除
                    this.pnlBaseColor.Controls.Remove(item);

                    // ディスポーズ
                    item?.Dispose();
                }
            }

            foreach (var ls in this.gOtherColorObj)
            {
                foreach (var item in ls)
                {
                    // パネルから削除
                    this.pnlOtherColor.Controls.Remove(item);

                    // ディスポーズ
                    item?.Dispose();
                }
            }
        }

        /// <summary>
        /// Every resize, including the height set in the constructor, re-tiles both panels.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            this.SetLayout();
        }

        /// <summary>
        /// Centers the window on the mouse pointer; for a pointer at 500,300 and a 242 by 199 form,
        /// Left is 379 and Top is 200 with integer division.
        /// </summary>
        public new void Show()
        {
            // 左右上下位置を自動調整
            this.Left = Cursor.Position.X - (this.Width / 2);
            this.Top = Cursor.Position.Y - (this.Height / 2);
            this.BringToFront();
            base.Show();
        }

        /// <summary>
        /// Unlike Show, this keeps whatever position the form already has. The windows that were
        /// enabled are enabled again afterwards: Mono leaves them disabled when the dialog ends by
        /// Hide.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            // Snapshot of forms enabled before the modal loop; only these are re-enabled, so forms
            // that were already disabled stay disabled.
            List<Form> EnabledForms = Application.OpenForms.Cast<Form>().Where(x => x.Enabled).ToList();
            this.BringToFront();
            DialogResult Result = base.ShowDialog();
            EnabledForms.ForEach(x => x.Enabled = true);
            return Result;
        }

        /// <summary>
        /// Computes an area inset by the padding on every side of each panel and hands it, with the
        /// gap lists, to TileAligne. With the designer size 242 by 30 for pnlBaseColor, the area is
        /// at 4,4 and 234 by 22.
        /// </summary>
        private void SetLayout()
        {
            {
                // Nine entries, against ten groups in gBaseColorObj.
                var cols = new List<int>() {
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                };
                // One entry here, and each base group holds one button.
                var rows = new List<int>() {
                    0,
                };
                var rect = new Rectangle()
                {
                    X = ColorDialogConst.ColorPaddhingW,
                    Y = ColorDialogConst.ColorPaddhingH,
                    Width = this.pnlBaseColor.Width - (ColorDialogConst.ColorPaddhingW * 2),
                    Height = this.pnlBaseColor.Height - (ColorDialogConst.ColorPaddhingH * 2),
                };

                GroupLayout<CheckButton>.TileAligne(rect, cols, rows, this.gBaseColorObj);
            }

            {
                var cols = new List<int>() {
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                    ColorDialogConst.ColorPaddhingW,
                };
                // Five entries, against six buttons in each theme group; only the first is
                // non-zero.
                var rows = new List<int>() {
                    ColorDialogConst.ColorPaddhingH,
                    0,
                    0,
                    0,
                    0,
                };
                var rect = new Rectangle()
                {
                    X = ColorDialogConst.ColorPaddhingW,
                    Y = ColorDialogConst.ColorPaddhingH,
                    Width = this.pnlOtherColor.Width - (ColorDialogConst.ColorPaddhingW * 2),
                    Height = this.pnlOtherColor.Height - (ColorDialogConst.ColorPaddhingH * 2),
                };

                // TileAligne receives the nested list, so its group and button order come straight
                // from gOtherColor.
                GroupLayout<CheckButton>.TileAligne(rect, cols, rows, this.gOtherColorObj);
            }
        }

        /// <summary>
        /// Reports CommonColor.DefaultBackColor as the choice, then closes through the same path as
        /// a swatch click.
        /// </summary>
        private void OnClickDefault(object sender, EventArgs e)
        {
            var arg = new EventArgsEx()
            {
                Color = CommonColor.DefaultBackColor,
            };
            this.ClickColor?.Invoke(this, arg);
            this.CloseColor?.Invoke(this, new EventArgsEx());
            // PerformClick runs OnClickCancel, which hides the form.
            this.btnCancel.PerformClick();
        }

        /// <summary>
        /// Hides instead of closing, so OnClosed does not run and the swatches are kept for the
        /// next Show.
        /// </summary>
        private void OnClickCancel(object sender, EventArgs e)
        {
            //キャンセル
            this.CloseColor?.Invoke(this, new EventArgsEx());
            this.Hide();
        }

        /// <summary>
        /// The handler is attached only to CheckButtons in SetColorObj, so the cast yields the
        /// clicked swatch. The order is ClickColor with its FillColor, then CloseColor, then
        /// Cancel, which hides the form.
        /// </summary>
        private void OnClickColorObj(object sender, EventArgs e)
        {
            var sourceColor = sender as CheckButton;

            var arg = new EventArgsEx();

            arg.Color = sourceColor.FillColor;

            this.ClickColor?.Invoke(this, arg);
            this.CloseColor?.Invoke(this, new EventArgsEx());
            this.btnCancel.PerformClick();
        }

        /// <summary>
        /// Gives a live preview: subscribers get each hovered swatch's FillColor through
        /// ChangedColor.
        /// </summary>
        private void OnMouseOnColorObj(object sender, EventArgs e)
        {
            var sourceColor = sender as CheckButton;

            var arg = new EventArgsEx();

            arg.Color = sourceColor.FillColor;

            this.ChangedColor?.Invoke(this, arg);
        }

        /// <summary>
        /// Undoes the preview by reporting StaColor. Once the form is hidden, leaving a swatch
        /// raises nothing.
        /// </summary>
        private void OnMouseOffColorObj(object sender, EventArgs e)
        {
            if (!this.Visible) { return; } //閉じている

            var arg = new EventArgsEx()
            {
                Color = this.StaColor,
            };
            this.ChangedColor?.Invoke(this, arg);
        }

        /// <summary>
        /// The header's close action goes through the Cancel button, so it raises CloseColor and
        /// hides like Cancel does.
        /// </summary>
        private void OnCancelHeader(object sender, EventArgs e)
        {
            this.btnCancel.PerformClick();
        }

        /// <summary>
        /// e.X and e.Y are added to the current position as offsets; at 100,50 with e at 5,-3 the
        /// form moves to 105,47, keeping its size.
        /// </summary>
        private void OnMoveHeader(object sender, MouseEventArgs e)
        {
            var X = this.Bounds.X + e.X;
            var Y = this.Bounds.Y + e.Y;
            this.SetBounds(X, Y, this.Width, this.Height);
        }

        #region 枠の色を変更

        // Win32のWM_NCPAINT定数
        private const int WM_NCPAINT = 0x85;

        /// <summary>
        /// Extends the DWM frame into the client area by the given margins.
        /// </summary>
        [DllImport("dwmapi.dll")]
        private static extern int DwmExtendFrameIntoClientArea(
            IntPtr hwnd, ref MARGINS margins);

        /// <summary>
        /// Sets one DWM attribute from an int passed by reference along with its byte size.
        /// </summary>
        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(
            IntPtr hwnd, DWMWINDOWATTRIBUTE attr,
            ref int attrValue, int attrSize);

        /// <summary>
        /// Reports whether DWM composition is on; WndProc calls the other two functions only when
        /// it is.
        /// </summary>
        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(
            out bool enabled);

        // ウィンドウ属性セッティング用の列挙体
        private enum DWMWINDOWATTRIBUTE : uint
        {
            /// <summary>
            /// Values start at 1 and follow on, so NCRenderingPolicy is 2 to match the DWM
            /// attribute numbering.
            /// </summary>
            NCRenderingEnabled = 1,
            NCRenderingPolicy,
            TransitionsForceDisabled,
            AllowNCPaint,
            CaptionButtonBounds,
            NonClientRtlLayout,
            ForceIconicRepresentation,
            Flip3DPolicy,
            ExtendedFrameBounds,
            HasIconicBitmap,
            DisallowPeek,
            ExcludedFromPeek,
            Cloak,
            Cloaked,
            FreezeRepresentation
        }

        // ウィンドウの描写領域
        private struct MARGINS
        {
            /// <summary>
            /// Field order matches the DWM MARGINS layout: left, right, top, bottom.
            /// </summary>
            public int leftWidth;
            public int rightWidth;
            public int topHeight;
            public int bottomHeight;
        }

        /// <summary>
        /// Each WM_NCPAINT on Windows NT 6 or later, outside the designer and with composition on,
        /// sets the DWM rendering policy and extends the frame by one pixel on every side, which
        /// draws a thin frame around the borderless form. The message is always passed on to the
        /// base handler afterwards.
        /// </summary>
        [System.Security.Permissions.PermissionSet(
            System.Security.Permissions.SecurityAction.Demand,
            Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            // 描写が行われたとき
            if (m.Msg == WM_NCPAINT && !this.DesignMode &&
                Environment.OSVersion.Platform == PlatformID.Win32NT &&
                Environment.OSVersion.Version.Major >= 6)
            {
                // DWMの機能が有効
                bool enabled;
                DwmIsCompositionEnabled(out enabled);
                if (enabled)
                {
                    // 2 is the enabled setting of the DWM non-client rendering policy, and 4 is
                    // the byte size of the int passed.
                    int attrval = 2;
                    int attrsize = 4;
                    // フレームを残す設定を変更
                    DwmSetWindowAttribute(Handle,
                        DWMWINDOWATTRIBUTE.NCRenderingPolicy, ref attrval, attrsize);
                    // A one-pixel margin on every side is what makes the DWM frame show at the
                    // edges of the form.
                    MARGINS m1 = new MARGINS
                    {
                        leftWidth = 1,
                        rightWidth = 1,
                        topHeight = 1,
                        bottomHeight = 1
                    };
                    // フレームを再描写して変更を反映させる
                    DwmExtendFrameIntoClientArea(
                        Handle, ref m1);
                }
            }
            base.WndProc(ref m);
        }

        #endregion

        /// <summary>
        /// Disposes the designer container only when called from Dispose; the swatch buttons are
        /// disposed in OnClosed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: all four panels dock to the top, and because docking goes in reverse
        /// order of adding, the header ends on top, followed by the base colors, the theme colors
        /// and the buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.pnlBaseColor = new Panel();
            this.pnlOtherColor = new Panel();
            this.btnDefault = new Button();
            this.pnlButtons = new Panel();
            this.pnlHeader = new Panel();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(122, 5);
            this.btnCancel.Margin = new Padding(5, 4, 5, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(117, 30);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "ｷｬﾝｾﾙ";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlBaseColor
            // 
            this.pnlBaseColor.Dock = DockStyle.Top;
            this.pnlBaseColor.Location = new Point(0, 25);
            this.pnlBaseColor.Margin = new Padding(5, 4, 5, 4);
            this.pnlBaseColor.Name = "pnlBaseColor";
            this.pnlBaseColor.Size = new Size(242, 30);
            this.pnlBaseColor.TabIndex = 2;
            // 
            // pnlOtherColor
            // 
            this.pnlOtherColor.Dock = DockStyle.Top;
            this.pnlOtherColor.Location = new Point(0, 55);
            this.pnlOtherColor.Margin = new Padding(5, 4, 5, 4);
            this.pnlOtherColor.Name = "pnlOtherColor";
            this.pnlOtherColor.Size = new Size(242, 115);
            this.pnlOtherColor.TabIndex = 3;
            // 
            // btnDefault
            // 
            this.btnDefault.Location = new Point(3, 5);
            this.btnDefault.Margin = new Padding(5, 4, 5, 4);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new Size(117, 30);
            this.btnDefault.TabIndex = 4;
            this.btnDefault.Text = "ﾃﾞﾌｫﾙﾄ色";
            this.btnDefault.UseVisualStyleBackColor = true;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnDefault);
            this.pnlButtons.Dock = DockStyle.Top;
            this.pnlButtons.Location = new Point(0, 170);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new Size(242, 39);
            this.pnlButtons.TabIndex = 5;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Location = new Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(242, 25);
            this.pnlHeader.TabIndex = 6;
            // 
            // ColorDialog
            // 
            this.AutoScaleDimensions = new SizeF(10F, 18F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(242, 224);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pnlOtherColor);
            this.Controls.Add(this.pnlBaseColor);
            this.Controls.Add(this.pnlHeader);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(5, 4, 5, 4);
            this.Name = "ColorDialog";
            this.Text = "ColorDialog";
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
