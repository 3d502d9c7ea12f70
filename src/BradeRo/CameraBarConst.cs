/*
 * Holds read-only layout and colour values for the camera bar user control; being static readonly
 * fields, every user sees the same values.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BradeRo
{
    public static class CameraBarConst
    {
        // CameraBarユーザコントロールのPanel高さ
        public static readonly int PanelHeight = 20;

        // 使用不能・使用可能・録画中の色
        public static readonly Color DisableColor = Color.FromArgb(150, 150, 150);
        public static readonly Color EnabledColor = Color.Black;
        public static readonly Color RecordColor = Color.Red;
    }
}
