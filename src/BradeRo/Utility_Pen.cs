using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    /// <summary>
    /// 線の描画設定（幅・色・線種）
    /// <br/>Holds only the settings, not a System.Drawing.Pen, so it stays [Serializable];
    /// GetPen makes a new Pen each call, which the caller disposes.
    /// </summary>
    [Serializable()]
    public class Utility_Pen : IClone<Utility_Pen>
    {
        // 線幅
        private int gWidth = 1;
        // 線の色
        private Color gColor = CommonColor.DefaultColor;
        // 線種
        private DashStyle gStyle = DashStyle.Solid;

        /// <summary>
        /// コンストラクタ（幅 1、既定色、実線）
        /// </summary>
        public Utility_Pen()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Width">線幅</param>
        /// <param name="Color">線の色</param>
        /// <param name="Style">線種</param>
        public Utility_Pen(int Width, Color Color, DashStyle Style)
        {
            gWidth = Width;
            gColor = Color;
            gStyle = Style;
        }

        /// <summary>
        /// 線幅
        /// </summary>
        public int Width
        {
            get { return gWidth; }
            set { gWidth = value; }
        }

        /// <summary>
        /// 線の色
        /// </summary>
        public Color Color
        {
            get { return gColor; }
            set { gColor = value; }
        }

        /// <summary>
        /// 線種
        /// </summary>
        public DashStyle Style
        {
            get { return gStyle; }
            set { gStyle = value; }
        }

        /// <summary>
        /// コピーを出力
        /// </summary>
        /// <returns></returns>
        public Utility_Pen Clone()
        {
            return new Utility_Pen(gWidth, gColor, gStyle);
        }

        /// <summary>
        /// 同じ設定か比較する（色は ARGB 値で比較。null は不一致）
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool CheckSame(Utility_Pen Data)
        {
            if (Data == null) { return false; }
            if (gWidth != Data.gWidth) { return false; }
            if (gColor.ToArgb() != Data.gColor.ToArgb()) { return false; }
            if (gStyle != Data.gStyle) { return false; }
            return true;
        }

        /// <summary>
        /// 描画用のペンを作成する（呼び出し側で Dispose する）
        /// </summary>
        /// <returns></returns>
        public Pen GetPen()
        {
            return new Pen(gColor, gWidth) { DashStyle = gStyle };
        }
    }
}
