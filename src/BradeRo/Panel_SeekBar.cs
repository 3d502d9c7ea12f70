/*
 * A playback panel holds play, pause, step-back and step-forward buttons, followed by a seek bar
 * carrying two horizontally draggable knobs: gSeekBtn for the value gCrt and gOrgBtn for gOrg,
 * both within gStart to gEnd. SetSeek and SetOrg clamp a value and convert it to a knob pixel
 * position. GetSeek and GetOrg convert a knob's pixel position back to a value, so each drag step
 * or click recomputes the value from where the knob ended up. Dragging raises SeekMove or OrgMove
 * on each step and SeekMoveEnd or OrgMoveEnd on release, with Busy true in between. The range is
 * rescaled by PlayFrameRate over RecordFrameRate from the unscaled Start and End values. OnResize
 * re-lays out the buttons and re-places both knobs from their stored values.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BradeRo
{
    /// <summary>
    /// Base pixel sizes are multiplied by DpiScale where used. ShadowWidth is the inset kept at
    /// each end of the seek bar, and the two colors tint button glyphs for the disabled and enabled
    /// states.
    /// </summary>
    public static class SeekBarConst
    {
        public static readonly int ShadowWidth = 2;
        public static readonly int PanelHeight = 20;
        public static readonly int SeekBarHeight = 8;
        public static readonly int SeekBtnWidth = 9;
        public static readonly int SeekBtnHeight = 9;
        public static readonly Color DisableColor = Color.FromArgb(150, 150, 150);
        public static readonly Color EnabledColor = Color.Black;
    }

    public class SeekBarPanel : ResizeMovePanel, IDisposable
    {
        /// <summary>
        /// gStart and gEnd bound the current, frame-rate-scaled range; gOrgStart and gOrgEnd keep
        /// the values last given to Start and End, from which the frame-rate setters rescale.
        /// </summary>
        private double gStart = 0;          //0
        /// <summary>
        /// Absolute value of the seek knob within gStart to gEnd; the public Crt is this minus
        /// gOrg.
        /// </summary>
        private double gCrt;                //0
        private double gEnd = 1;            //1
        private double gOrgStart = 0;       //0
        private double gOrg;                //0
        private double gOrgEnd = 1;         //1
        /// <summary>
        /// Rebuilt on every DrawBar call, with the previous bitmap disposed first.
        /// </summary>
        private Bitmap gCanvasBitmap = null;
        public Utility_FramePen gFramePen;
        /// <summary>
        /// Stays 0 until RecordFrameRate is set, and PlayFrameRate is ignored while it is 0.
        /// </summary>
        private double gRecordFrameRate;
        private double gPlayFrameRate;

        /// <summary>
        /// Set true at drag start and on each drag step, and set false only when a drag ends.
        /// </summary>
        public bool Busy = false;

        public event EventHandler SeekMove;
        public event EventHandler SeekMoveEnd;

        public event EventHandler OrgMove;
        public event EventHandler OrgMoveEnd;

        public event EventHandler PlayClickOn;
        public event EventHandler PlayClickOff;
        public event EventHandler PauseClickOn;
        public event EventHandler PauseClickOff;
        public event EventHandler StepBackClick;
        public event EventHandler StepFwdClick;

        private readonly CheckButton gPlay = new CheckButton();
        private readonly CheckButton gPause = new CheckButton();
        private readonly CheckButton gStepBack = new CheckButton();
        private readonly CheckButton gStepFwd = new CheckButton();
        private readonly SeekBar gSeekBar = new SeekBar();
        private readonly SeekBtn gSeekBtn = new SeekBtn();

        private readonly SeekBtn gOrgBtn = new SeekBtn();

        private bool gDisposed = false;

        public SeekBarPanel() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true); //画面ちらつき防止

            Height = (int)((double)SeekBarConst.PanelHeight * AppInfo.AppSetting.DpiScale());

            gPlay.Type = CheckButton.ButtonType.enCheckOnOff;
            gPlay.ImageType = SmallButton.DrawType.enArrowRight;
            gPlay.Top = 1;
            gPlay.Width = Height - 2;
            gPlay.Height = Height - 2;
            gPlay.ClickOnEx += OnPlayClickOn;
            gPlay.ClickOffEx += OnPlayClickOff;
            gPlay.FillColor = CommonColor.DefaultBackColor;

            gPause.Type = CheckButton.ButtonType.enCheckOnOff;
            gPause.ImageType = SmallButton.DrawType.enPause;
            gPause.Top = 1;
            gPause.Width = Height - 2;
            gPause.Height = Height - 2;
            gPause.ClickOnEx += OnPauseClickOn;
            gPause.ClickOffEx += OnPauseClickOff;
            gPause.FillColor = CommonColor.DefaultBackColor;

            gStepBack.Type = CheckButton.ButtonType.enPress;
            gStepBack.ImageType = SmallButton.DrawType.enStepBack;
            gStepBack.Top = 1;
            gStepBack.Width = Height - 2;
            gStepBack.Height = Height - 2;
            gStepBack.ClickOnEx += OnStepBackClick;
            gStepBack.FillColor = CommonColor.DefaultBackColor;

            gStepFwd.Type = CheckButton.ButtonType.enPress;
            gStepFwd.ImageType = SmallButton.DrawType.enStepFwd;
            gStepFwd.Top = 1;
            gStepFwd.Width = Height - 2;
            gStepFwd.Height = Height - 2;
            gStepFwd.ClickOnEx += OnStepFwdClick;
            gStepFwd.FillColor = CommonColor.DefaultBackColor;

            gPlay.Enabled = true;
            gPause.Enabled = true;
            gStepBack.Enabled = true;
            gStepFwd.Enabled = true;
            gPlay.CheckOn = false;
            gPause.CheckOn = false;
            gStepBack.CheckOn = false;
            gStepFwd.CheckOn = false;
            gPlay.Enabled = true;
            gPause.Enabled = false;
            gStepBack.Enabled = true;
            gStepFwd.Enabled = true;

            gPause.ImagePenColor = SeekBarConst.DisableColor;
            gPause.ImageFillColor = SeekBarConst.DisableColor;

            gFramePen = new Utility_FramePen();
            gFramePen.LeftPen.Color = CommonColor.FrameColor1;
            gFramePen.TopPen.Color = CommonColor.FrameColor1;
            gFramePen.RightPen.Color = CommonColor.FrameColor2;
            gFramePen.BottomPen.Color = CommonColor.FrameColor2;

            // The bar is centered vertically; a 20-pixel panel and an 8-pixel bar at scale 1 give
            // Top 6.
            gSeekBar.Height = (int)((double)SeekBarConst.SeekBarHeight * AppInfo.AppSetting.DpiScale());
            gSeekBar.Top = (Height - gSeekBar.Height) / 2;

            // The seek knob's top sits at the bar's middle, and gOrgBtn's top sits half a bar
            // height above the bar. With bar Top 6 and height 8 they start at 10 and 2, one
            // hanging below the bar and one above it.
            gSeekBtn.Top = gSeekBar.Top + gSeekBar.Height / 2;
            gSeekBtn.Width = (int)((double)SeekBarConst.SeekBtnWidth * AppInfo.AppSetting.DpiScale());
            gSeekBtn.Height = (int)((double)SeekBarConst.SeekBtnHeight * AppInfo.AppSetting.DpiScale());
            // Only the left and right move positions are added to PosEnabled for this knob.
            gSeekBtn.PosEnabled.Add(MousePos.enMoveLeft);
            gSeekBtn.PosEnabled.Add(MousePos.enMoveRight);
            gSeekBtn.ResizeMoveStart += OnSeekBtnMoveStart;
            gSeekBtn.ResizeMoveCont += OnSeekBtnMove;
            gSeekBtn.ResizeMoveEnd += OnSeekBtnMoveEnd;

            gOrgBtn.FrameType = BorderFrameType.enNon;
            gOrgBtn.InnerColor = CommonColor.Org_BackColor;
            gOrgBtn.EdgeColor = CommonColor.Org_EdgeColor;
            gOrgBtn.Top = gSeekBar.Top - gSeekBar.Height / 2;
            gOrgBtn.Width = (int)((double)SeekBarConst.SeekBtnWidth * AppInfo.AppSetting.DpiScale());
            gOrgBtn.Height = (int)((double)SeekBarConst.SeekBtnHeight * AppInfo.AppSetting.DpiScale());
            gOrgBtn.PosEnabled.Add(MousePos.enMoveLeft);
            gOrgBtn.PosEnabled.Add(MousePos.enMoveRight);
            gOrgBtn.ResizeMoveStart += OnOrgBtnMoveStart;
            gOrgBtn.ResizeMoveCont += OnOrgBtnMove;
            gOrgBtn.ResizeMoveEnd += OnOrgBtnMoveEnd;

            // In WinForms the first-added control is on top, so both knobs draw over gSeekBar, and
            // gOrgBtn draws over gSeekBtn where they overlap.
            Controls.Add(gPlay);
            Controls.Add(gPause);
            Controls.Add(gStepBack);
            Controls.Add(gStepFwd);
            Controls.Add(gOrgBtn);
            Controls.Add(gSeekBtn);
            Controls.Add(gSeekBar);

            // A click on the panel or on the bar itself jumps the seek knob to the cursor.
            OneClickSelect += OnOneClickSelect;
            gSeekBar.OneClickSelect += OnOneClickSelect;
        }

        // IDisposableの実装（Disposeパターン）
        protected override void Dispose(bool Disposing)
        {
            // Repeated Dispose calls return here, so the children are not removed or disposed
            // twice.
            if (gDisposed)
                return;

            if (Disposing)
            {
                Controls.Remove(gPlay);
                Controls.Remove(gPause);
                Controls.Remove(gStepBack);
                Controls.Remove(gStepFwd);
                Controls.Remove(gSeekBar);
                Controls.Remove(gSeekBtn);
                Controls.Remove(gOrgBtn);

                gPlay?.Dispose();
                gPause?.Dispose();
                gStepBack?.Dispose();
                gStepFwd?.Dispose();
                gSeekBar?.Dispose();
                gSeekBtn?.Dispose();
                gOrgBtn?.Dispose();
            }

            gDisposed = true;
            base.Dispose(Disposing);
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // With an 18-pixel button width the buttons sit at 1, 19, 37 and 55, so gStepFwd.Right
            // is 73. A 300-wide panel then gives the bar Left 73 and Width 226, leaving one pixel
            // on the right.
            gPlay.Left = 1;
            gPause.Left = gPlay.Right;
            gStepBack.Left = gPause.Right;
            gStepFwd.Left = gStepBack.Right;

            gSeekBar.Left = gStepFwd.Right;
            gSeekBar.Width = Width - gStepFwd.Right - 1;
            // The bar width just changed, so both knobs are re-placed from their stored absolute
            // values rather than kept at their old pixel positions; these calls also run DrawBar.
            SetSeek(gCrt);
            SetOrg(gOrg);
        }
        public System.Collections.Generic.List<bool> FrameEnabled
        {
            // Returns a new list, so assign one back to change the frame flags; the setter ignores
            // null or a count other than four.
            get { return new System.Collections.Generic.List<bool>() { gFramePen.LeftEnabled, gFramePen.TopEnabled, gFramePen.RightEnabled, gFramePen.BottomEnabled }; }
            set
            {
                if (value == null || value.Count != 4)
                    return;

                gFramePen.LeftEnabled = value[0];
                gFramePen.TopEnabled = value[1];
                gFramePen.RightEnabled = value[2];
                gFramePen.BottomEnabled = value[3];
            }
        }
        //Play
        public bool PlayOn
        {
            get { return gPlay.CheckOn; }
            set { gPlay.CheckOn = value; }
        }
        public bool PlayEnabled
        {
            get { return gPlay.Enabled; }
            set
            {
                if (!value)
                {
                    gPlay.ImagePenColor = SeekBarConst.DisableColor;
                    gPlay.ImageFillColor = SeekBarConst.DisableColor;
                }
                else
                {
                    gPlay.ImagePenColor = SeekBarConst.EnabledColor;
                    gPlay.ImageFillColor = SeekBarConst.EnabledColor;
                }
                gPlay.Enabled = value;
            }
        }
        //Pause
        public bool PauseOn
        {
            get { return gPause.CheckOn; }
            set { gPause.CheckOn = value; }
        }
        public bool PauseEnabled
        {
            get { return gPause.Enabled; }
            set
            {
                if (!value)
                {
                    gPause.ImagePenColor = SeekBarConst.DisableColor;
                    gPause.ImageFillColor = SeekBarConst.DisableColor;
                }
                else
                {
                    gPause.ImagePenColor = SeekBarConst.EnabledColor;
                    gPause.ImageFillColor = SeekBarConst.EnabledColor;
                }
                gPause.Enabled = value;
            }
        }
        /// <summary>
        /// Write-only. gStart takes the value as given and is rescaled only when a frame-rate
        /// setter next runs.
        /// </summary>
        public double Start
        {
            set
            {
                gStart = value;
                gOrgStart = value;
            }
        }
        public double Crt
        {
            // Crt is relative to gOrg, and the setter adds gOrg back before clamping. With gOrg 10
            // and gEnd 12, setting Crt to 5 asks for 15, which clamps to 12, and Crt then reads 2.
            get { return gCrt - gOrg; }
            set { SetSeek(value + gOrg);}
        }
        public double End
        {
            set
            {
                gEnd = value;
                gOrgEnd = value;
            }
        }
        public double Org
        {
            get { return gOrg; }
        }
        /// <summary>
        /// A zero rate is ignored. The range becomes the unscaled bounds times PlayFrameRate over
        /// RecordFrameRate; gOrgEnd 100 with play 30 and record 60 gives gEnd 50. gOrg and gCrt are
        /// then read back from the knobs' unchanged pixel positions, so the knobs stay put while
        /// their values change. Until PlayFrameRate is set it is 0, and the range becomes 0 to 0.
        /// </summary>
        public double RecordFrameRate
        {
            get { return gRecordFrameRate; }
            set
            {
                if (DoubleUtil.Eq(value,0.0))
                    return;

                gRecordFrameRate = value;
                gStart = gOrgStart * gPlayFrameRate / gRecordFrameRate;
                gEnd = gOrgEnd * gPlayFrameRate / gRecordFrameRate;
                gOrg = GetOrg();
                gCrt = GetSeek();
            }
        }
        public double PlayFrameRate
        {
            get { return gPlayFrameRate; }
            set
            {
                // The guard checks the stored record rate, not the new value, so PlayFrameRate
                // takes effect only after RecordFrameRate is nonzero; a play rate of 0 is
                // accepted.
                if (DoubleUtil.Eq(gRecordFrameRate, 0.0))
                    return;

                gPlayFrameRate = value;
                gStart = gOrgStart * gPlayFrameRate / gRecordFrameRate;
                gEnd = gOrgEnd * gPlayFrameRate / gRecordFrameRate;
                gOrg = GetOrg();
                gCrt = GetSeek();
            }
        }
        private void SetSeek(double Pos)
        {
            // Out-of-range values are clamped to gStart or gEnd before the knob is placed, and
            // gCrt stores the clamped value.
            if (Pos < gStart)
                Pos = gStart;
            if (Pos > gEnd)
                Pos = gEnd;
            // Scaling uses the offset of Pos from gStart divided by the range length.
            int W = (int)(((double)gSeekBar.Width - (double)SeekBarConst.ShadowWidth * 2 - (double)gSeekBtn.Width) * (Pos - gStart) / (gEnd - gStart));

            // The knob's left edge is offset by the bar's Left plus the shadow inset. Bar Left 73
            // and Width 226 with a 9-pixel knob leave 226 - 4 - 9 = 213 usable pixels, so Pos 25
            // in 0 to 100 gives W 53 and Left 128.
            gSeekBtn.Left = W + gSeekBar.Left + SeekBarConst.ShadowWidth;

            gCrt = Pos;
            DrawBar();
        }
        private void SetOrg(double Pos)
        {
            if (Pos < gStart)
                Pos = gStart;
            if (Pos > gEnd)
                Pos = gEnd;
            // Same clamping and pixel mapping as SetSeek, but it places gOrgBtn; gOrg stores the
            // clamped value.
            int W = (int)(((double)gSeekBar.Width - (double)SeekBarConst.ShadowWidth * 2 - (double)gSeekBtn.Width) * (Pos - gStart) / (gEnd - gStart));

            gOrgBtn.Left = W + gSeekBar.Left + SeekBarConst.ShadowWidth;
            gOrg = Pos;
            DrawBar();
        }
        private void OnOneClickSelect(object sender, EventArgs e)
        {
            // The knob's center goes to the cursor's x in panel coordinates, and GetSeek then
            // converts that pixel back to a value. SeekMove and SeekMoveEnd fire back to back as
            // one complete seek.
            gSeekBtn.Left = PointToClient(Cursor.Position).X - gSeekBtn.Width / 2;
            gCrt = GetSeek();

            DrawBar();

            SeekMove?.Invoke(this, new EventArgs());
            SeekMoveEnd?.Invoke(this, new EventArgs());
            Refresh();
        }
        private void DrawBar()
        {
            // Setting Height in the constructor can trigger OnResize, which reaches here before
            // gFramePen is created; this check skips drawing in that case.
            if (gFramePen == null)
                return;

            gCanvasBitmap?.Dispose();
            // The canvas matches the panel size and is filled with the default background before
            // it becomes Image.
            gCanvasBitmap = new Bitmap(Width, Height);
            using (Graphics Graph = Graphics.FromImage(gCanvasBitmap))
            {
                BackColor = Color.Transparent;

                Rectangle InnerRect;
                // When the bottom frame edge is enabled, the inner rectangle is one pixel shorter:
                // a 300 by 20 panel gives 1,1,297,17 instead of 1,1,297,18.
                if (gFramePen.BottomEnabled)
                    InnerRect = new Rectangle(1, 1, Width - 2 - 1, Height - 2 - 1);
                else
                    InnerRect = new Rectangle(1, 1, Width - 2 - 1, Height - 2);

                Pen FramePen = new Pen(CommonColor.DefaultBackColor, 1)
                {
                    Alignment = PenAlignment.Center
                };
                Brush FillBrush = new SolidBrush(CommonColor.DefaultBackColor);

                Graph.DrawRectangle(FramePen, InnerRect);
                Graph.FillRectangle(FillBrush, InnerRect);

                FramePen.Dispose();
                FillBrush.Dispose();

                Image = gCanvasBitmap;
            }
            // BarPos is taken from the seek knob's center pixel, not from gOrgBtn.
            gSeekBar.BarPos = gSeekBar.GetBarPos(gSeekBtn.Left + gSeekBtn.Width / 2);
        }
        private void OnSeekBtnMoveStart(object sender, EventArgs e)
        {
            // Requires SeekBtn to pass EventArgsEx. The proposed rectangle in it is pulled back
            // inside the bar's shadow insets; with limits 75 and 297, a 9-wide rect at X 290 is
            // moved to X 288.
            SeekBtn.EventArgsEx _e = (SeekBtn.EventArgsEx)e;
            int Left = gSeekBar.Left + SeekBarConst.ShadowWidth;
            int Right = gSeekBar.Right - SeekBarConst.ShadowWidth;
            if (_e.Rect.X < Left)
                _e.Rect.X = Left;
            if (Right < _e.Rect.X + _e.Rect.Width)
                _e.Rect.X -= (_e.Rect.X + _e.Rect.Width) - Right;
            Busy = true;
        }
        private void OnSeekBtnMove(object sender, EventArgs e)
        {
            // Each drag step recomputes gCrt from the knob's new pixel position.
            gCrt = GetSeek();

            DrawBar();

            SeekMove?.Invoke(this, new EventArgs());
            Refresh();
            Busy = true;
        }
        private void OnSeekBtnMoveEnd(object sender, EventArgs e)
        {
            // gCrt is not recomputed here; it keeps the value from the last drag step.
            DrawBar();
            SeekMoveEnd?.Invoke(this, new EventArgs());
            Refresh();
            Busy = false;
        }
        /// <summary>
        /// Pixel to value: range start plus bar position times range length over usable width. Example: 93 pixels of
        /// 187 over a 0 to 100 range gives about 49.7, since pixel rounding loses part.
        /// </summary>
        private double GetSeek()
        {
            int P = gSeekBar.GetBarPos(gSeekBtn.Left);
            double W = (double)gSeekBar.Width - (double)SeekBarConst.ShadowWidth * 2 - (double)gSeekBtn.Width;
            return gStart + P * (gEnd - gStart) / W;
        }
        private void OnOrgBtnMoveStart(object sender, EventArgs e)
        {
            // Same clamping as OnSeekBtnMoveStart, applied to the gOrgBtn drag.
            SeekBtn.EventArgsEx _e = (SeekBtn.EventArgsEx)e;
            int Left = gSeekBar.Left + SeekBarConst.ShadowWidth;
            int Right = gSeekBar.Right - SeekBarConst.ShadowWidth;
            if (_e.Rect.X < Left)
                _e.Rect.X = Left;
            if (Right < _e.Rect.X + _e.Rect.Width)
                _e.Rect.X -= (_e.Rect.X + _e.Rect.Width) - Right;
            Busy = true;
        }
        private void OnOrgBtnMove(object sender, EventArgs e)
        {
            // Only gOrg changes on this drag and gCrt keeps its stored value, so Crt, being gCrt
            // minus gOrg, reads differently after the move.
            gOrg = GetOrg();

            DrawBar();

            OrgMove?.Invoke(this, new EventArgs());
            Refresh();
            Busy = true;
        }
        private void OnOrgBtnMoveEnd(object sender, EventArgs e)
        {
            DrawBar();
            OrgMoveEnd?.Invoke(this, new EventArgs());
            Refresh();
            Busy = false;
        }

        /// <summary>
        /// Public, and also called by both frame-rate setters. It uses gSeekBtn.Width for the
        /// usable width, which equals gOrgBtn's because both are sized from the same constants.
        /// </summary>
        public double GetOrg()
        {
            int P = gSeekBar.GetBarPos(gOrgBtn.Left);
            double W = (double)gSeekBar.Width - (double)SeekBarConst.ShadowWidth * 2 - (double)gSeekBtn.Width;
            return gStart + P * (gEnd - gStart) / W;
        }
        /// <summary>
        /// Button handlers re-raise as the panel's own events, with the panel as sender and a new
        /// EventArgs.
        /// </summary>
        private void OnPlayClickOn(object sender, EventArgs e)
        {
            PlayClickOn?.Invoke(this, new EventArgs());
        }
        private void OnPlayClickOff(object sender, EventArgs e)
        {
            PlayClickOff?.Invoke(this, new EventArgs());
        }
        private void OnPauseClickOn(object sender, EventArgs e)
        {
            PauseClickOn?.Invoke(this, new EventArgs());
        }
        private void OnPauseClickOff(object sender, EventArgs e)
        {
            PauseClickOff?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// The step buttons are enPress buttons with only ClickOnEx wired, so they raise no off
        /// event.
        /// </summary>
        private void OnStepBackClick(object sender, EventArgs e)
        {
            StepBackClick?.Invoke(this, new EventArgs());
        }
        private void OnStepFwdClick(object sender, EventArgs e)
        {
            StepFwdClick?.Invoke(this, new EventArgs());
        }
    }
}
