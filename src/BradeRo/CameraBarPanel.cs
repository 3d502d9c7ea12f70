/*
 * A horizontal strip holds three CheckButtons of type enCheckOnOff for play, pause and record,
 * laid side by side and sized from a DPI-scaled panel height. Each button's ClickOnEx and
 * ClickOffEx are re-raised as the panel's own PlayClickOn/Off, PauseClickOn/Off and
 * RecordClickOn/Off events. The *On properties pass check state straight to the buttons. The
 * *Enabled setters first recolor the button glyph and then set Enabled, so glyph color tracks the
 * enabled state. FrameEnabled maps a four-item list onto gFramePen's edge flags in left, top,
 * right, bottom order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    public class CameraBarPanel : ResizeMovePanel , IDisposable
    {
        public event EventHandler PlayClickOn;
        public event EventHandler PlayClickOff;
        public event EventHandler PauseClickOn;
        public event EventHandler PauseClickOff;
        public event EventHandler RecordClickOn;
        public event EventHandler RecordClickOff;
        /// <summary>
        /// Left and top edges use FrameColor1 and right and bottom use FrameColor2; FrameEnabled
        /// reads and writes this pen's per-edge flags.
        /// </summary>
        public Utility_FramePen gFramePen;

        private readonly CheckButton gPlay = new CheckButton();
        private readonly CheckButton gPause = new CheckButton();
        private readonly CheckButton gRecord = new CheckButton();

        private bool gDisposed = false;

        public CameraBarPanel() : base()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true); //画面ちらつき防止

            // The int cast truncates: a base height of 20 at scale 1.5 would give 30, and at 1.25
            // would give 25. Every button size below is derived from this Height.
            Height = (int)((double )CameraBarConst.PanelHeight * AppInfo.AppSetting.DpiScale());

            gPlay.Type = CheckButton.ButtonType.enCheckOnOff;
            gPlay.ImageType = SmallButton.DrawType.enArrowRight;
            gPlay.Top = 1;
            // Top 1 and Height - 2 leave a one-pixel margin above and below, and Width equals
            // Height - 2 too, so each button is square.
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

            gRecord.Type = CheckButton.ButtonType.enCheckOnOff;
            gRecord.ImageType = SmallButton.DrawType.enRecord;
            gRecord.Top = 1;
            gRecord.Width = Height - 2;
            gRecord.Height = Height - 2;
            gRecord.ClickOnEx += OnRecordClickOn;
            gRecord.ClickOffEx += OnRecordClickOff;
            gRecord.FillColor = CommonColor.DefaultBackColor;

            // After this block, play and record are enabled, pause is disabled, and none are
            // checked.
            gPlay.Enabled = true;
            gPause.Enabled = true;
            gRecord.Enabled = true;
            gPlay.CheckOn = false;
            gPause.CheckOn = false;
            gRecord.CheckOn = false;
            gPlay.Enabled = true;
            gPause.Enabled = false;
            gRecord.Enabled = true;

            // Enabled is set directly here rather than through PauseEnabled, so the pause glyph is
            // greyed by hand. Record starts in RecordColor, the same color RecordEnabled restores
            // when re-enabled.
            gPause.ImagePenColor = CameraBarConst.DisableColor;
            gPause.ImageFillColor = CameraBarConst.DisableColor;
            gRecord.ImagePenColor = CameraBarConst.RecordColor;
            gRecord.ImageFillColor = CameraBarConst.RecordColor;

            gFramePen = new Utility_FramePen();
            gFramePen.LeftPen.Color = CommonColor.FrameColor1;
            gFramePen.TopPen.Color = CommonColor.FrameColor1;
            gFramePen.RightPen.Color = CommonColor.FrameColor2;
            gFramePen.BottomPen.Color = CommonColor.FrameColor2;

            Controls.Add(gPlay);
            Controls.Add(gPause);
            Controls.Add(gRecord);
        }
        // IDisposableの実装（Disposeパターン）
        protected override void Dispose(bool Disposing)
        {
            // Repeated Dispose calls return here, so the child buttons are not removed or disposed
            // twice.
            if (gDisposed)
                return;

            // Children are removed and disposed only on the explicit Dispose path; the flag and
            // the base call run either way.
            if (Disposing)
            {
                Controls.Remove(gPlay);
                Controls.Remove(gPause);
                Controls.Remove(gRecord);

                gPlay?.Dispose();
                gPause?.Dispose();
                gRecord?.Dispose();
            }

            gDisposed = true;
            base.Dispose(Disposing);
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Buttons are chained from x = 1, each starting at the previous one's Right; with
            // Height 30 the 28-pixel buttons sit at 1, 29 and 57.
            gPlay.Left = 1;
            gPause.Left = gPlay.Right;
            gRecord.Left = gPause.Right;
        }
        public List<bool> FrameEnabled
        {
            // Returns a new list each time, so editing the returned list changes nothing; assign a
            // list back to apply it.
            get { return new List<bool>() { gFramePen.LeftEnabled, gFramePen.TopEnabled, gFramePen.RightEnabled, gFramePen.BottomEnabled }; }
            set
            {
                // A null list, or one without exactly four items, is ignored and the current flags
                // stay.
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
                // The glyph is grey when disabled and EnabledColor when enabled; the colors are
                // set before Enabled changes.
                if (!value)
                {
                    gPlay.ImagePenColor = CameraBarConst.DisableColor;
                    gPlay.ImageFillColor = CameraBarConst.DisableColor;
                }
                else
                {
                    gPlay.ImagePenColor = CameraBarConst.EnabledColor;
                    gPlay.ImageFillColor = CameraBarConst.EnabledColor;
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
                    gPause.ImagePenColor = CameraBarConst.DisableColor;
                    gPause.ImageFillColor = CameraBarConst.DisableColor;
                }
                else
                {
                    gPause.ImagePenColor = CameraBarConst.EnabledColor;
                    gPause.ImageFillColor = CameraBarConst.EnabledColor;
                }
                gPause.Enabled = value;
            }
        }
        //Record
        public bool RecordOn
        {
            get { return gRecord.CheckOn; }
            set { gRecord.CheckOn = value; }
        }
        public bool RecordEnabled
        {
            get { return gRecord.Enabled; }
            set
            {
                // Unlike play and pause, re-enabling record restores RecordColor rather than
                // EnabledColor.
                if (!value)
                {
                    gRecord.ImagePenColor = CameraBarConst.DisableColor;
                    gRecord.ImageFillColor = CameraBarConst.DisableColor;
                }
                else
                {
                    gRecord.ImagePenColor = CameraBarConst.RecordColor;
                    gRecord.ImageFillColor = CameraBarConst.RecordColor;
                }
                gRecord.Enabled = value;
            }
        }
        /// <summary>
        /// Each handler re-raises with the panel as sender and a new EventArgs, so subscribers see
        /// the panel rather than the inner button.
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
        private void OnRecordClickOn(object sender, EventArgs e)
        {
            RecordClickOn?.Invoke(this, new EventArgs());
        }
        private void OnRecordClickOff(object sender, EventArgs e)
        {
            RecordClickOff?.Invoke(this, new EventArgs());
        }
    }
}
