/*
 * Keeps the look and text of a TextBoxEx in serializable fields, applies them to a live text box,
 * and can draw the text one character at a time onto any Graphics. The text box and its host
 * control are not serialized. Clone copies the settings, builds a new text box and re-attaches the
 * Leave and KeyDown handlers recorded by the custom event accessors. ShowTextBox and HideTextBox
 * add the text box to, and remove it from, the host set through TextBoxControl. SetText caches
 * each character and its pixel position, and Draw uses those caches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
    [Serializable]
    public class TextBoxData : IClone<TextBoxData>, IDisposable
    {
        /// <summary>
        /// The settings fields start from the Utility_TextBox defaults, and Clear resets them to
        /// the same values.
        /// </summary>
        private ImeMode gImeMode = Utility_TextBox.ImeMode;

        [NonSerialized]
        private Control gTextBoxControl;
        [NonSerialized]
        private TextBoxEx gTextBox = new TextBoxEx();
        private BorderStyle gBorderStyle = Utility_TextBox.BorderStyle;

        private ScrollBars gScrollBars = Utility_TextBox.ScrollBars;
        private string gFontName = Utility_TextBox.FontName;
        private float gFontSize = Utility_TextBox.FontSize;
        private FontStyle gFontStyle = Utility_TextBox.FontStyle;

        private Color gTextColor = Utility_TextBox.TextColor;
        private bool gMultiLine = Utility_TextBox.MultiLine;
        private double gPaddingH = Utility_TextBox.BasePadding;
        private double gPaddingV = Utility_TextBox.BasePadding;
        private string gWatermarkText = "";

        /// <summary>
        /// Parallel caches filled by SetText: at index i, gCharPos[i] is the position of
        /// gCharactor[i] inside the text box, and gCharactorStr[i] is that character as a string.
        /// They stay null until SetText runs, and Clear sets them to null again.
        /// </summary>
        private List<Point> gCharPos;
        private char[] gCharactor;
        private string[] gCharactorStr;

        /// <summary>
        /// Every handler added through the Leave and KeyDown events is recorded here, so that Clone
        /// can re-attach it and Clear can detach it.
        /// </summary>
        private readonly List<EventHandler> gLeaveHander = new List<EventHandler>();
        private readonly List<KeyEventHandler> gKeyDownHander = new List<KeyEventHandler>();

        public TextBoxData()
        {
            SetTextBoxProperty(gTextBox);
        }

        /// <summary>
        /// Pushes the stored settings onto a text box. Text is restored from the character cache
        /// only once that cache has been filled, so a new object leaves the box's text as it is.
        /// </summary>
        private void SetTextBoxProperty(TextBoxEx _TextBox)
        {
            if (_TextBox == null){
                return;
            }
            _TextBox.ImeMode = gImeMode;
            _TextBox.BorderStyle = gBorderStyle;
            _TextBox.ScrollBars = gScrollBars;
            _TextBox.Font = new Font(gFontName, gFontSize, gFontStyle);
            _TextBox.Multiline = gMultiLine;
            _TextBox.Padding = new DblPoint(gPaddingH, gPaddingV);
            if (gCharactor != null)
            {
                _TextBox.Text = new string(gCharactor);
            }
            _TextBox.WatermarkText = gWatermarkText;
        }

        /// <summary>
        /// Takes the text box off its host first, then disposes it.
        /// </summary>
        public void Dispose()
        {
            gTextBoxControl?.Controls.Remove(gTextBox);
            gTextBox?.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handler lists are emptied while DeepClone runs and restored in the finally block, so
        /// this object keeps its handlers even if cloning throws. The copy then gets a new
        /// TextBoxEx, and the same handlers through its own accessors, which record them again and
        /// attach them to that box. It also gets this object's settings and no host, so
        /// TextBoxControl must be set on it before ShowTextBox has any effect.
        /// </summary>
        public new TextBoxData Clone()
        {
            var LeaveCopy = gLeaveHander.ToArray();
            var KeyDownCopy = gKeyDownHander.ToArray();
            gLeaveHander.Clear();
            gKeyDownHander.Clear();
            TextBoxData NewObj;
            try
            {
                NewObj = Utility_Object.DeepClone(this);
            }
            finally
            {
                gLeaveHander.AddRange(LeaveCopy);
                gKeyDownHander.AddRange(KeyDownCopy);
            }
            NewObj.gTextBox = new TextBoxEx();
            foreach (var E in LeaveCopy)
            {
                NewObj.Leave += E;
            }
            foreach (var E in KeyDownCopy)
            {
                NewObj.KeyDown += E;
            }
            SetTextBoxProperty(NewObj.gTextBox);
            NewObj.gTextBoxControl = null;
            return NewObj;
        }
        /// <summary>
        /// Detaches every recorded handler from the text box, removes the box from its host and
        /// resets it. The settings then go back to the Utility_TextBox defaults, and the host and
        /// character caches are dropped. The text box itself is reused, and the recorded handler
        /// lists are kept.
        /// </summary>
        public void Clear()
        {
            foreach (var E in gLeaveHander)
            {
                gTextBox.Leave -= E;
            }
            foreach (var E in gKeyDownHander)
            {
                gTextBox.KeyDown -= E;
            }
            gTextBoxControl?.Controls.Remove(gTextBox);
            gTextBox.Clear();
            
            gImeMode = Utility_TextBox.ImeMode;
            gTextBoxControl = null;
            gBorderStyle = Utility_TextBox.BorderStyle;
            gScrollBars = Utility_TextBox.ScrollBars;
            gFontName = Utility_TextBox.FontName;
            gFontSize = Utility_TextBox.FontSize;
            gFontStyle = Utility_TextBox.FontStyle;
            gTextColor = Utility_TextBox.TextColor;
            gMultiLine = Utility_TextBox.MultiLine;
            gPaddingH = Utility_TextBox.BasePadding;
            gPaddingV = Utility_TextBox.BasePadding;
            gCharPos = null;
            gCharactor = null;
            gCharactorStr = null;
        }

        /// <summary>
        /// Write-once: a host can be set only while none is held. Clear, or a new Clone, makes it
        /// settable again.
        /// </summary>
        public Control TextBoxControl
        {
            set { if (gTextBoxControl == null) gTextBoxControl = value; }
        }

        public BorderStyle BorderStyle
        {
            get { return gBorderStyle; }
            set { gBorderStyle = value; }
        }

        public ScrollBars ScrollBars
        {
            get { return gScrollBars; }
            set { gScrollBars = value; }
        }

        /// <summary>
        /// The getter builds a new Font on each call, so the caller owns it and should dispose it.
        /// The setter stores the name, size and style and gives the text box its own copy.
        /// </summary>
        public Font Font
        {
            get { return new Font(gFontName, gFontSize, gFontStyle); }
            set
            {
                gFontName = value.Name;
                gFontSize = value.Size;
                gFontStyle = value.Style;
                gTextBox.Font = (Font)value.Clone();
            }
        }

        public Color TextColor
        {
            get { return gTextColor; }
            set { gTextColor = value; }
        }

        public bool Multiline
        {
            // Reads the live text box, not gMultiLine.
            get { return gTextBox.Multiline; }
            set
            {
                gMultiLine = value;
                gTextBox.Multiline = value;
            }
        }

        /// <summary>
        /// The setter adds Utility_TextBox.BasePadding to the value, but the getter returns the
        /// stored total. For example, setting (2, 1) with a base of 3 stores 5 and 4, applies them
        /// to the text box, and a later get returns (5, 4).
        /// </summary>
        public DblPoint Padding
        {
            get { return new DblPoint(gPaddingH, gPaddingV); }
            set
            {
                gPaddingH = value.X + Utility_TextBox.BasePadding;
                gPaddingV = value.Y + Utility_TextBox.BasePadding;
                gTextBox.Padding = new DblPoint(gPaddingH, gPaddingV);
            }
        }

        public string Text
        {
            get { return gTextBox.Text; }
            // Setting the text also refreshes the character caches through SetText.
            set
            {
                gTextBox.Text = value;
                SetText();
            }
        }

        public string WatermarkText
        {
            get { return gWatermarkText; }
            set
            {
                gWatermarkText = value;
                gTextBox.WatermarkText = value;
            }
        }

        /// <summary>
        /// True once SetText has cached at least one character.
        /// </summary>
        public bool CharEnabled
        {
            get
            {
                if (gCharactor == null || gCharactor.Length == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public bool Focused
        {
            get { return gTextBox.Focused; }
            // Setting false does nothing; focus is only ever requested here, never taken away.
            set
            {
                if (value) gTextBox.Focus();
            }
        }

        public Rectangle Bounds
        {
            get { return gTextBox.Bounds; }
            // Padding is re-sent after a bounds change because TextBoxEx builds its padded
            // rectangle from the current client size.
            set { gTextBox.Bounds = value; gTextBox.Padding = new DblPoint(gPaddingH, gPaddingV); }
        }

        public Region Region
        {
            set { gTextBox.Region = value; }
        }

        /// <summary>
        /// The custom accessors record each handler and also wire it to the text box, which lets
        /// Clone and Clear find it later.
        /// </summary>
        public event EventHandler Leave
        {
            add { gLeaveHander.Add(value); gTextBox.Leave += value; }
            remove { gLeaveHander.Remove(value); gTextBox.Leave -= value; }
        }

        public event KeyEventHandler KeyDown
        {
            add { gKeyDownHander.Add(value); gTextBox.KeyDown += value; }
            remove { gKeyDownHander.Remove(value); gTextBox.KeyDown -= value; }
        }

        /// <summary>
        /// Removing before adding puts the text box back into the host's controls even if it was
        /// already there. Nothing happens while there is no host.
        /// </summary>
        public void ShowTextBox()
        {
            if (gTextBoxControl != null)
            {
                gTextBoxControl.Controls.Remove(gTextBox);
                gTextBoxControl.Controls.Add(gTextBox);
                gTextBox.Visible = true;
            }
        }
        public void HideTextBox()
        {
            if (gTextBoxControl != null)
            {
                gTextBoxControl.Controls.Remove(gTextBox);
                gTextBox.Visible = false;
            }
        }

        /// <summary>
        /// Rebuilds the caches from the text box's current text: one position per character from
        /// GetPositionFromCharIndex, the characters themselves, and a single-character string for
        /// each. Always returns true.
        /// </summary>
        public bool SetText()
        {
            gCharPos?.Clear();
            gCharPos = new List<Point>();
            gCharactor = new char[gTextBox.Text.Length];
            for (var i = 0; i < gTextBox.Text.Length; i++)
            {
                gCharPos.Add(gTextBox.GetPositionFromCharIndex(i));
            }
            gCharactor = gTextBox.Text.ToCharArray();
            gCharactorStr = new string[gCharactor.Length];
            for (var i = 0; i < gCharactor.Length; i++)
            {
                gCharactorStr[i] = gCharactor[i].ToString();
            }
            return true;
        }


        /// <summary>
        /// Draws each cached character at its text-box position shifted by the offsets; for
        /// example, a character at (12, 3) with offsets (100, 50) lands at (112, 53). The caches
        /// are rebuilt first, so the output follows the text box's current text and layout. The
        /// Font getter returns a new instance, which is why it is disposed at the end.
        /// </summary>
        public void Draw(Graphics GraphicObj, int OffsetX, int OffsetY)
        {
            if (GraphicObj == null)
            {
                return;
            }
            SetText();
            gTextBox.SelectAll();
            var TextFormat = new StringFormat(StringFormat.GenericTypographic)
            {
                Alignment = StringAlignment.Near
            };
            Brush TextBrush = new SolidBrush(gTextColor);
            var TextFont = Font;
            for (var i = 0; i < gCharactorStr.Length; i++)
            {
                var X = OffsetX + gCharPos[i].X;
                var Y = OffsetY + gCharPos[i].Y;
                GraphicObj.DrawString(gCharactorStr[i]
                                        , TextFont
                                        , TextBrush
                                        , new Point(X, Y)
                                        , TextFormat);
            }
            TextFont.Dispose();
        }
    }
}
