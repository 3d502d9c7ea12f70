using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
    /// <summary>
    /// A label that resizes itself to its text plus padding and paints a cached bitmap.
    /// </summary>
    public class LabelEx : Label
    {
        private Bitmap gCanvasBitmap;       // 캔바스 비트맵
        public int Id;      // 식별자
        private bool gResizeDraw = true; // 드로우
        private string gText = "";  // 텍스트
        private int gTextPadding = 2;   // TEXT와 Label 사이의 간격

        // 마우스 이벤트
        public MouseEventHandler MouseDoubleEx;     // 더블클릭
        public MouseEventHandler MouseDownEx;       // 왼쪽 버튼 누름
        public MouseEventHandler MouseMoveEx;       // 마우스 위치
        public MouseEventHandler MouseUpEx;         // 왼쪽 버튼 땜
        public MouseEventHandler MouseWheelEx;      // 마우스 휠

        //==========================================================================================
        // 기능        : 초기화
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.11.21
        // 수정일      : 2019.11.21
        //==========================================================================================
        public LabelEx()
        {
            // 메모리 소모량 절약을 위해서 더블버퍼링을 설정하지 않음
            // 폼에 사용하는 패널은 설정함
            Create();
        }

        //==========================================================================================
        // 기능        : 초기화
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.11.21
        // 수정일      : 2019.11.21
        //==========================================================================================
        private void Create()
        {
            SetBounds(0, 0, 100, 100);
            MouseDoubleClick += OnMouseDoubleClick;
            MouseDown += OnMouseDown;
            MouseMove += OnMouseMove;
            MouseUp += OnMouseUp;
            MouseWheel += OnMouseWheel;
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

            // Draw changes Width and Height, which fires OnResize. The flag stops that resize from
            // re-entering Draw.
            if (gResizeDraw)
            {
                Draw();
            }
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
        // 기능        : TEXT와 Label 사이의 간격 입력
        //==========================================================================================
        public int TextPadding
        {
            set
            {
                gTextPadding = value;
                Draw();
            }
        }

        //==========================================================================================
        // 기능        : 텍스트 입력한다 및 텍스트 길이로 크기를 조정한다.
        // 입력        : _Text = 텍스트
        // 출력        : true = 텍스트 입력/크기조정 정상
        // 작성일      : 2019.11.21
        // 수정일      : 2019.11.21
        //==========================================================================================
        public bool SetText(string _Text)
        {
            gText = _Text;
            return Draw();
        }

        //==========================================================================================
        // 기능        : 텍스트를 반환한다.
        // 입력        : 
        // 출력        : 텍스트
        // 작성일      : 2019.11.22
        // 수정일      : 2019.11.22
        //==========================================================================================
        public string GetText()
        {
            return gText;
        }

        //==========================================================================================
        // 기능        : 버튼을 그린다.
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.11.21
        // 수정일      : 2019.11.21
        //==========================================================================================
        public bool Draw()
        {
            if (Width <= 0 || Height <= 0) return false;

            gResizeDraw = false;

            // 텍스트 크기에 맞게 버튼 크기 조정하기
            var c_Bitmap1 = new Bitmap(Width, Height);
            var c_Graphics1 = Graphics.FromImage(c_Bitmap1);
            // When GetStringPos fails, the size and canvas stay as they were and the flag is
            // restored before returning false.
            if (!Utility.GetStringPos(c_Graphics1, TextAlign, gText, Font, out var textX, out var textY, out var textRectangle))
            {      // 문자열 위치 정보 얻기 (그림 그리기 필요 없음)
                c_Graphics1?.Dispose();
                c_Bitmap1?.Dispose();
                gResizeDraw = true;
                return false;
            }

            // 버튼 크기를 텍스트 사이즈로 변경
            Width = textRectangle.X * 2 + textRectangle.Width + (gTextPadding * 2);
            Height = textRectangle.Y * 2 + textRectangle.Height + (gTextPadding * 2);

            c_Graphics1?.Dispose();
            c_Bitmap1?.Dispose();

            // 버튼을 준비 한다.
            var c_Bitmap = new Bitmap(Width, Height);
            var c_Graphics = Graphics.FromImage(c_Bitmap);
            c_Graphics.Clear(BackColor);

            if (Enabled)
            {       // 버튼이 활성 조건이면
                // Text is drawn shifted by the padding to match the enlarged size above.
                c_Graphics.DrawString(gText, Font, Brushes.Black, textX + gTextPadding, textY + gTextPadding);
            }
            else
            {     // 버튼이 비활성 조건이면
                c_Graphics.DrawString(gText, Font, Brushes.LightGray, textX + gTextPadding, textY + gTextPadding);
            }

            gResizeDraw = true;
            c_Graphics.Dispose();
            // The previous canvas bitmap is replaced without being disposed.
            gCanvasBitmap = c_Bitmap;        // 버튼 처리가 완료되면 출력 캔버스에 표시한다.
            Refresh();
            return true;
        }

        //==========================================================================================
        // 기능        : 컨트롤 내장 이벤트 처리
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 이벤트 정보
        // 출력        : 
        // 작성일      : 2019.11.21
        // 수정일      : 2019.11.21
        //==========================================================================================
        protected virtual void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Forwarded coordinates need a parent, so events on an orphaned label are dropped.
            if (Parent == null) return;

            var gPos = Parent.PointToClient(Cursor.Position);
            var _e = new MouseEventArgs(e.Button, e.Clicks, gPos.X, gPos.Y, e.Delta);
            MouseDoubleEx?.Invoke(this, _e);
        }

        protected virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (Parent == null) return;

            var gPos = Parent.PointToClient(Cursor.Position);
            var _e = new MouseEventArgs(e.Button, e.Clicks, gPos.X, gPos.Y, e.Delta);
            MouseDownEx?.Invoke(this, _e);
        }

        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (Parent == null) return;

            var gPos = Parent.PointToClient(Cursor.Position);
            var _e = new MouseEventArgs(e.Button, e.Clicks, gPos.X, gPos.Y, e.Delta);
            MouseMoveEx?.Invoke(this, _e);
        }

        protected virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (Parent == null) return;

            var gPos = Parent.PointToClient(Cursor.Position);
            var _e = new MouseEventArgs(e.Button, e.Clicks, gPos.X, gPos.Y, e.Delta);
            MouseUpEx?.Invoke(this, _e);
        }

        protected virtual void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (Parent == null) return;

            var gPos = Parent.PointToClient(Cursor.Position);
            var _e = new MouseEventArgs(e.Button, e.Clicks, gPos.X, gPos.Y, e.Delta);
            MouseWheelEx?.Invoke(this, _e);
        }
    }
}
