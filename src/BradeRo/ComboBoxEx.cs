using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
    /// <summary>
    /// A drop-down list whose entries are owner-drawn centred. It raises IndexChanged when the
    /// selection changes, either from the Index setter or from drawing.
    /// </summary>
    public class ComboBoxEx : ToolStripComboBox
    {
        private int gSelectedIndex;

        public event EventHandler IndexChanged;     // 선택 인덱스 변경 됐을 경우 이벤트

        //==========================================================================================
        // 기능        : 생성자
        // 입력        : 
        // 출력        : 
        // 작성일      : 2019.9.10
        // 수정일      : 2019.9.10
        //==========================================================================================
        public ComboBoxEx()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;                     // 리스트 타입 지정
            ComboBox.DrawMode = DrawMode.OwnerDrawFixed;                    // 그리기 타입
            ComboBox.DrawItem += new DrawItemEventHandler(DrawItemEvent);   // 그리기 이벤트 처리
            Dock = DockStyle.Fill;
        }

        //==========================================================================================
        // 기능        : 선택 인덱스 입력
        //==========================================================================================
        public int Index
        {
            set
            {
                // Only the upper bound is checked. An index at or beyond Items.Count is ignored
                // silently and raises no event.
                if (value < Items.Count)
                {
                    gSelectedIndex = value;
                    SelectedIndex = value;
                    IndexChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        //==========================================================================================
        // 기능        : 그리기 이벤트 처리
        // 입력        : sender = 이벤트를 발생한 객체
        //               e = 이벤트 정보
        // 출력        : 
        // 작성일      : 2019.9.10
        // 수정일      : 2019.9.10
        //==========================================================================================
        private void DrawItemEvent(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();     // 백그라운드 그리기

            // 콤보박스 객체 및 아이템 텍스트, 글자 크기, 컬러 얻기
            var cb = (ComboBox)sender;
            // 아이템 텍스트 갖고 오기
            var itemText = (e.Index > -1) ? cb.Items[e.Index].ToString() : cb.Text;
            // 아이템 텍스트 폰트 크기 갖고 오기
            var font = new Font(cb.Font.FontFamily, cb.Font.Size);

            // 활성조건 체크
            Brush brush;
            if (!cb.Enabled)
            {
                brush = new SolidBrush(SystemColors.ControlDark);
            }
            else
            {
                brush = new SolidBrush(e.ForeColor);
            }

            // 글자 정렬변수 계산
            var sizef = e.Graphics.MeasureString(itemText, cb.Font);
            // Centres the text in the item bounds. For example, bounds 100 wide and text 40 wide
            // give x = 30.
            var x = (e.Bounds.Width - sizef.Width) / 2;
            var y = (e.Bounds.Height - sizef.Height) / 2;

            // 문자열 표시
            e.Graphics.DrawString(itemText, font, brush, e.Bounds.X + x, e.Bounds.Y + y);

            // 선택 변경 체크
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {     // 선택 상태일 경우
                // The selected item is redrawn often, so IndexChanged fires only when
                // SelectedIndex differs from the last one seen here.
                if (gSelectedIndex != SelectedIndex)
                {   // 선택값이 변경됐을 경우
                    IndexChanged?.Invoke(this, new EventArgs());
                }
                gSelectedIndex = SelectedIndex;
            }

            font.Dispose();
            brush.Dispose();
            e.DrawFocusRectangle();
        }
    }
}
