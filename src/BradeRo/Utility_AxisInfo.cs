using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    /// <summary>
    /// 軸の表示設定（フォント・色・線・外枠・文字の配置）
    /// <br/>Fonts are disposed by Dispose; Clone copies them, so a copy never shares a Font with
    /// its source (AppSetting's templates dispose theirs when replaced).
    /// </summary>
    [Serializable()]
    public class Utility_AxisInfo : IClone<Utility_AxisInfo>, IDisposable
    {
        /// <summary>
        /// 文字の配置：Utility_AxisText.Set の座標に対して文字の矩形をどこに置くか
        /// <br/>(enMidTop: the point is the middle of the rectangle's top edge, and so on.)
        /// </summary>
        public enum Alignement
        {
            enLeftTop,
            enLeftMid,
            enLeftBottom,
            enMidTop,
            enMidMid,
            enMidBottom,
            enRightTop,
            enRightMid,
            enRightBottom
        }

        // 目盛の文字フォント
        private Font gTextFont;
        // 指数のフォント
        private Font gExpFont;
        // 文字の色
        private Color gTextColor = CommonColor.Axis_TextColor;
        // 背景色
        private Color gBackColor = CommonColor.Axis_BackColor;
        // 目盛線のペン
        private Utility_Pen gLinePen = new Utility_Pen(1, CommonColor.Axis_LineColor, DashStyle.Solid);
        // 外枠のペン
        private Utility_FramePen gFramePen = new Utility_FramePen();
        // 文字の配置
        private Alignement gAligne = Alignement.enLeftTop;
        // Disposeの２度目防止
        private bool gDisposed;

        /// <summary>
        /// コンストラクタ（フォントは未設定）
        /// </summary>
        public Utility_AxisInfo()
        {
        }

        public Font TextFont
        {
            get { return gTextFont; }
            set { gTextFont = value; }
        }
        public Font ExpFont
        {
            get { return gExpFont; }
            set { gExpFont = value; }
        }
        public Color TextColor
        {
            get { return gTextColor; }
            set { gTextColor = value; }
        }
        public Color BackColor
        {
            get { return gBackColor; }
            set { gBackColor = value; }
        }
        public Utility_Pen LinePen
        {
            get { return gLinePen; }
            set { gLinePen = value; }
        }
        public Utility_FramePen FramePen
        {
            get { return gFramePen; }
            set { gFramePen = value; }
        }
        public Alignement Aligne
        {
            get { return gAligne; }
            set { gAligne = value; }
        }

        /// <summary>
        /// ディープコピーを出力
        /// </summary>
        /// <returns></returns>
        public Utility_AxisInfo Clone()
        {
            return Utility_Object.DeepClone(this);
        }

        /// <summary>
        /// 破棄する（フォントを解放。再入可能）
        /// </summary>
        public void Dispose()
        {
            if (gDisposed) { return; }
            gTextFont?.Dispose();
            gExpFont?.Dispose();
            gDisposed = true;
        }
    }
}
