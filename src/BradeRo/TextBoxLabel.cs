using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

namespace BradeRo
{
    /// <summary>
    /// A label that paints a cached canvas and overlays an in-place text box for editing. It
    /// forwards mouse events in parent coordinates.
    /// </summary>
    public class TextBoxLabel : Label, IDisposable
    {
        //==========================================================================================
        // 내부 변수
        //==========================================================================================
        public enum EditMethod
        {
            enMouseDown = 0,
            enMouseDblClick,
        }

        private readonly TextBoxData gTextBoxData;    // 텍스트박스
        private Bitmap gCanvasBitmap;                   // 도화지
        public EditMethod EditStartMethod = EditMethod.enMouseDblClick;     // 편집방식 지정
        public bool Editable;       // 편집가능유무
        public bool EditStatus;     // 편집상태
        private Color gFillColor = Color.LightGray;     // 도화지 배경색상
        private Timer gTimer;

        private string gWatermarkText = "";
        private readonly int gTimerInt = 100;

        public event EventHandler MouseEnterEx;             // 마우스 엔터 이벤트
        public event EventHandler MouseLeaveEx;             // 마우스 리브 이벤트
        public event MouseEventHandler MouseDoubleEx;       // 마우스 더블클릭 이벤트
        public event MouseEventHandler MouseDownEx;         // 마우스 다운 이벤트
        public event MouseEventHandler MouseMoveEx;         // 마우스 무브 이벤트
        public event MouseEventHandler MouseUpEx;           // 마우스 업 이벤트
        public event EventHandler TextBoxChanged;           // 텍스트박스 값 변경 이벤트

        //==========================================================================================
        // 기능        : 생성자
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        public TextBoxLabel()
        {
            // UserPaint and double buffering let OnPaint blit the cached canvas without the base
            // Label painting over it or flickering.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            gTextBoxData = new TextBoxData
            {
                TextBoxControl = this
            };

            gTextBoxData.Multiline = false;
            gTextBoxData.Leave += OnTextBoxLeave;
            gTextBoxData.KeyDown += OnTextBoxEnterKey;

            MouseDown += OnMouseDown;
            MouseMove += OnMouseMove;
            MouseUp += OnMouseUp;
            MouseDoubleClick += OnMouseDoubleClick;
            MouseEnter += OnMouseEnter;
            MouseLeave += OnMouseLeave;

            // The canvas exists from construction, so OnPaint has something to draw before the
            // first resize.
            gCanvasBitmap = new Bitmap(Width, Height);
            Draw();
        }

        //==========================================================================================
        // 기능        : 소멸자 (Object.Dispose 호출)
        // 입력        : Disposing = 관리 리소스 해지여부
        // 출력        : 
        // 작성일      : 2019.8.21
        // 수정일      : 2019.8.21
        //==========================================================================================
        protected override void Dispose(bool Disposing)
        {
            // The flag makes a repeated Dispose a no-op. This keeps the base dispose and the
            // release of owned resources from running twice.
            if (!gDisposed)
            {
                if (Disposing)
                {
                    gTextBoxData?.Dispose();
                    gCanvasBitmap?.Dispose();
                    gTimer?.Dispose();
                }

                gDisposed = true;
                base.Dispose(Disposing);
            }
        }
        private bool gDisposed;

        //==========================================================================================
        // 기능        : 윈도우 호출 처리
        // 입력        : m = 윈도우 메시지
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // The message value 15 is WM_PAINT. After the normal paint, the canvas is painted
            // again through a fresh Graphics, and the grey hint is drawn on top only while Text is
            // empty and a hint is set.
            if (m.Msg == 15)
            {       // WM_PAINT
                // CreateGraphics returns a new device context that must be disposed on every
                // paint.
                using (var curObj = CreateGraphics())
                {
                    OnPaint(new PaintEventArgs(curObj, ClientRectangle));

                    if (string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(gWatermarkText))
                    {
                        var rect = ClientRectangle;
                        // Offsetting by one pixel places the hint where the text itself would
                        // start inside the border.
                        rect.Offset(1, 1);
                        TextRenderer.DrawText(curObj, gWatermarkText, Font, rect, Color.Gray, TextFormatFlags.Default);
                    }
                }
            }
        }

        //==========================================================================================
        // 기능        : 도화지 크기가 변경될때에 호출한다.
        // 입력        : e = 이벤트 정보
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Draw();
        }

        //==========================================================================================
        // 기능        : 도화지를 그린다.
        // 입력        : e = 이벤트 정보
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (gCanvasBitmap != null)
            {
                e.Graphics.DrawImage(gCanvasBitmap, 0, 0);
            }
        }

        //==========================================================================================
        // 기능        : 도화지 비트맵을 반환한다.
        // 입력        : 
        // 출력        : 도화지 비트맵
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        public Bitmap CanvasBitmap => (Bitmap)gCanvasBitmap?.Clone();

        //==========================================================================================
        // 기능        : 편집값 입력/출력
        //==========================================================================================
        public string Text
        {
            // This hides Label.Text. The value lives in gTextBoxData, so code that reaches the
            // control through a Label reference reads the base property instead.
            get => gTextBoxData.Text;
            set
            {
                // Equal values skip SetText, which avoids a redraw and a Refresh on every
                // assignment.
                if (gTextBoxData.Text != value)
                {
                    SetText(value);
                }
            }
        }

        //==========================================================================================
        // 기능        : 도화지 배경색상 입력/출력
        //==========================================================================================
        public Color FillColor
        {
            get => gFillColor;
            set
            {
                if (gFillColor != value)
                {
                    gFillColor = value;
                    Draw();
                }
            }
        }

        //==========================================================================================
        // 기능        : 텍스트 색상 입력/출력
        //==========================================================================================
        public Color TextColor
        {
            set
            {
                gTextBoxData.TextColor = value;
                Draw();
            }
            get => gTextBoxData.TextColor;
        }

        //==========================================================================================
        // 기능        : 편집 공백
        // 입력        : 
        // 출력        : 
        // 작성일      : 2020.4.11
        // 수정일      : 2020.4.11
        //==========================================================================================
        public string WatermarkText
        {
            get => gWatermarkText;
            set
            {
                gWatermarkText = value;
                gTextBoxData.WatermarkText = value;
                Invalidate();
            }
        }

        //==========================================================================================
        // 기능        : 폰트 정보 설정 한다.
        // 입력        : _Font = 폰트
        // 출력        : 
        // 작성일      : 2019.8.21
        // 수정일      : 2020.03.30 Label 폰트도 같이 설정 하도록 수정
        //==========================================================================================
        public void SetFont(Font _Font)
        {
            // The Label keeps its own clone for the watermark drawing, while the caller's Font
            // object is handed to gTextBoxData as is.
            Font = (Font)_Font.Clone();
            gTextBoxData.Font = _Font;
            Draw();
        }

        //==========================================================================================
        // 기능        : 텍스트를 변경하고 도화지를 다시 그린다.
        // 입력        : _Text = 텍스트
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        private void SetText(string _Text)
        {
            gTextBoxData.Text = _Text;
            Draw();
        }

        //==========================================================================================
        // 기능        : 도화지를 그린다.
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        public void Draw()
        {
            // A Bitmap cannot have a zero or negative size, so a collapsed control keeps its old
            // canvas.
            if (Width <= 0 || Height <= 0) return;

            // The previous canvas is disposed before it is replaced, so repeated resizes and text
            // changes do not leak GDI bitmaps.
            gCanvasBitmap?.Dispose();
            gCanvasBitmap = new Bitmap(Width, Height);

            var curObj = Graphics.FromImage(gCanvasBitmap);
            curObj.Clear(gFillColor);

            // Text is rendered onto the canvas only when gTextBoxData reports CharEnabled;
            // otherwise the canvas holds just the fill colour.
            if (gTextBoxData.CharEnabled)
            {
                gTextBoxData.Draw(curObj, 0, 0);
            }

            curObj.Dispose();
            // Refresh repaints immediately, so the new canvas shows before the caller continues.
            Refresh();
        }

        //==========================================================================================
        // 기능        : 포인터 눌림 이벤트
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 마우스 정보
        // 출력        : 
        // 작성일      : 2019.9.10
        // 수정일      : 2019.9.10
        //==========================================================================================
        protected virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
            // In mouse-down edit mode a press starts editing and raises no MouseDownEx. In
            // double-click mode the press is forwarded instead.
            if (EditStartMethod == EditMethod.enMouseDown)
            {       // 편집 시작
                EditStart();
            }
            else
            {
                // The cursor position is converted to Parent client coordinates, so subscribers
                // receive positions in the parent's space rather than this control's. Parent must
                // be non-null here.
                var gPos = Parent.PointToClient(Cursor.Position);
                var _e = new MouseEventArgs(e.Button, e.Clicks, gPos.X, gPos.Y, e.Delta);
                MouseDownEx?.Invoke(this, _e);
            }
        }

        //==========================================================================================
        // 기능        : 마우스 무브 이벤트
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 마우스 정보
        // 출력        : 
        // 작성일      : 2019.9.10
        // 수정일      : 2019.9.10
        //==========================================================================================
        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            var gPos = Parent.PointToClient(Cursor.Position);
            var _e = new MouseEventArgs(e.Button, e.Clicks, gPos.X, gPos.Y, e.Delta);
            MouseMoveEx?.Invoke(this, _e);
        }

        //==========================================================================================
        // 기능        : 마우스 업 이벤트
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 마우스 정보
        // 출력        : 
        // 작성일      : 2019.9.10
        // 수정일      : 2019.9.10
        //==========================================================================================
        protected virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
            var gPos = Parent.PointToClient(Cursor.Position);
            var _e = new MouseEventArgs(e.Button, e.Clicks, gPos.X, gPos.Y, e.Delta);
            MouseUpEx?.Invoke(this, _e);
        }

        //==========================================================================================
        // 기능        : 포인터 더블클릭 이벤트
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 마우스 정보
        // 출력        : 
        // 작성일      : 2019.9.10
        // 수정일      : 2019.9.10
        //==========================================================================================
        protected virtual void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // MouseDoubleEx is raised whether or not editing starts.
            if (EditStartMethod == EditMethod.enMouseDblClick)
            {       // 편집 시작
                EditStart();
            }

            var gPos = Parent.PointToClient(Cursor.Position);
            var _e = new MouseEventArgs(e.Button, e.Clicks, gPos.X, gPos.Y, e.Delta);
            MouseDoubleEx?.Invoke(this, _e);
        }

        //==========================================================================================
        // 기능        : 마우스가 컨트롤 영역에 들어올 경우 이벤트
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 마우스 정보
        // 출력        : 
        // 작성일      : 2019.9.10
        // 수정일      : 2019.9.10
        //==========================================================================================
        protected virtual void OnMouseEnter(object sender, EventArgs e)
        {
            // With no MouseLeaveEx subscriber, a polling timer is started on enter and stopped on
            // leave. When subscribers exist, the built-in MouseLeave event alone raises
            // MouseLeaveEx.
            if (MouseLeaveEx == null)
            {       // 마우스 리브 이벤트 사용 안 할 경우
                TimerStart();
            }
            MouseEnterEx?.Invoke(this, new EventArgs());
        }

        //==========================================================================================
        // 기능        : 마우스가 컨트롤 영역에서 나갈 경우 이벤트
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 마우스 정보
        // 출력        : 
        // 작성일      : 2019.9.10
        // 수정일      : 2019.9.10
        //==========================================================================================
        protected virtual void OnMouseLeave(object sender, EventArgs e)
        {
            if (MouseLeaveEx == null)
            {       // 마우스 리브 이벤트 사용 안 할 경우
                TimerStop();
            }
            MouseLeaveEx?.Invoke(this, new EventArgs());
        }

        //==========================================================================================
        // 기능        : 타이머를 가동 한다.
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.9.4
        // 수정일      : 2019.9.4
        //==========================================================================================
        private void TimerStart()
        {
            // This guard allows at most one timer at a time, so repeated enter events do not stack
            // timers.
            if (gTimer == null)
            {
                gTimer = new Timer();
                gTimer.Tick += OnTimer;
                gTimer.Interval = gTimerInt;
                gTimer.Start();
            }
        }

        //==========================================================================================
        // 기능        : 타이머를 중지 한다.
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.9.4
        // 수정일      : 2019.9.4
        //==========================================================================================
        private void TimerStop()
        {
            gTimer?.Stop();
            // The timer is disposed and the field set to null, so the next TimerStart builds a
            // fresh one.
            gTimer?.Dispose();

            gTimer = null;
        }

        //==========================================================================================
        // 기능        : 타이머 이벤트 (현재)
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 이벤트 정보
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        private void OnTimer(object sender, EventArgs e)
        {
            // Every 100 ms the cursor is tested against the client area. Once it is outside, the
            // timer stops before MouseLeaveEx is raised, so a handler cannot see a running timer.
            var kRect = new Rectangle(0, 0, Width, Height);

            // 마우스 경계 밖으로 나갈경우 이벤트 발생 처리
            if (!kRect.Contains(PointToClient(Cursor.Position)))
            {
                TimerStop();
                MouseLeaveEx?.Invoke(this, new EventArgs());
            }
        }

        //==========================================================================================
        // 기능        : 입력박스가 포커싱을 잃을 경우 처리
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 이벤트 정보
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        private void OnTextBoxLeave(object sender, EventArgs e)
        {
            // When editing is disabled, losing focus or pressing Enter leaves the text and the
            // hidden state unchanged.
            if (!Editable) return;      // 수정 불가능하면 종료
            EditEnd();
        }

        //==========================================================================================
        // 기능        : 입력박스 키 눌림 처리
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 이벤트 정보
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        private void OnTextBoxEnterKey(object sender, KeyEventArgs e)
        {
            if (!Editable) return;      // 수정 불가능하면 종료
            if (e.KeyCode == Keys.Return)
            {       // 'Enter' 키 눌림
                // Handled stops Enter from reaching the single-line text box, where it would
                // otherwise sound or be processed.
                e.Handled = true;
                EditEnd();
            }
        }

        //==========================================================================================
        // 기능        : 편집 시작
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        private void EditStart()
        {
            // The Focused check keeps a second click during editing from resizing and reshowing
            // the box.
            if (Editable && !gTextBoxData.Focused)
            {
                // The edit box covers the whole label in its own coordinates, starting at the
                // top-left.
                gTextBoxData.Bounds = new Rectangle(0, 0, Bounds.Width, Bounds.Height);
                gTextBoxData.ShowTextBox();
                gTextBoxData.Focused = true;
                EditStatus = true;
            }
        }

        //==========================================================================================
        // 기능        : 편집 종료
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.8.16
        // 수정일      : 2019.8.16
        //==========================================================================================
        private void EditEnd()
        {
            // The edited value is committed before the box is hidden and the canvas redrawn, so
            // Draw renders the new text. TextBoxChanged fires last and sees the final state.
            gTextBoxData.SetText();
            EditStatus = false;
            gTextBoxData.HideTextBox();
            Draw();
            TextBoxChanged?.Invoke(this, new EventArgs());
        }
    }
}
