using System;
using System.Collections.Generic;
using System.Drawing;

namespace BradeRo
{
    /// <summary>
    /// グラフの軸（X軸・Y軸・左上）の目盛文字を配置して描く
    /// <br/>The X axis strip lies above the plot with the plot's X and width, so X canvas
    /// positions are strip positions; the Y axis strip lies left of the plot with its Y and
    /// height. Set* lays the texts out in strip-size independent coordinates, Draw* places
    /// them in the strip it draws into (ticks on the edge next to the plot, texts beside
    /// them, unit at the far end of the strip).
    /// </summary>
    [Serializable()]
    public class Utility_Axis : IClone<Utility_Axis>, IDisposable
    {
        // 目盛線の長さ（Utility_Draw の軸領域の計算の 7）
        private const int TickLength = 7;
        // X軸：目盛線と文字の間（Utility_Draw の軸領域の計算の 2）
        private const int TextGapX = 2;
        // X軸：単位の文字と右端の間
        private const int UnitMarginX = 3;

        /// <summary>
        /// 1 本の軸の目盛文字
        /// </summary>
        [Serializable()]
        private class AxisScale
        {
            // 目盛ごとの文字
            public List<Utility_AxisText> Texts = new List<Utility_AxisText>();
            // 目盛のキャンバス座標
            public List<int> Canvas = new List<int>();
            // 単位
            public string Unit = "";
            // 全目盛文字を囲む矩形
            public Rectangle Rect;
            // セット済みか
            public bool Enabled;

            /// <summary>
            /// クリアする
            /// </summary>
            public void Clear()
            {
                foreach (Utility_AxisText Text in Texts) { Text.Dispose(); }
                Texts.Clear();
                Canvas.Clear();
                Unit = "";
                Rect = new Rectangle();
                Enabled = false;
            }
        }

        // 軸情報
        private readonly Utility_AxisInfo gInfoX;
        private readonly Utility_AxisInfo gInfoY;
        private readonly Utility_AxisInfo gInfoLT;
        // 目盛文字
        private readonly AxisScale gScaleX = new AxisScale();
        private readonly AxisScale gScaleY = new AxisScale();
        // 左上の文字
        private readonly List<Utility_AxisText> gTextLT = new List<Utility_AxisText>();
        private Rectangle gRectLT;
        private bool gSetLT;
        // Disposeの２度目防止
        private bool gDisposed;

        /// <summary>
        /// コンストラクタ
        /// <br/>The infos are copied (fonts included), so the graph can change its own and the
        /// templates can be disposed. X texts are centred under their tick point (enMidTop), Y
        /// texts right-aligned and centred on it (enRightMid); LT keeps its info's alignment.
        /// </summary>
        /// <param name="X">X軸の情報（テンプレート）</param>
        /// <param name="Y">Y軸の情報（テンプレート）</param>
        /// <param name="LT">左上の情報（テンプレート）</param>
        public Utility_Axis(Utility_AxisInfo X, Utility_AxisInfo Y, Utility_AxisInfo LT)
        {
            gInfoX = X?.Clone();
            gInfoY = Y?.Clone();
            gInfoLT = LT?.Clone();
            if (gInfoX != null) { gInfoX.Aligne = Utility_AxisInfo.Alignement.enMidTop; }
            if (gInfoY != null) { gInfoY.Aligne = Utility_AxisInfo.Alignement.enRightMid; }
        }

        public Utility_AxisInfo InfoX { get { return gInfoX; } }
        public Utility_AxisInfo InfoY { get { return gInfoY; } }
        public Utility_AxisInfo InfoLT { get { return gInfoLT; } }

        /// <summary>
        /// ディープコピーを出力
        /// </summary>
        /// <returns></returns>
        public Utility_Axis Clone()
        {
            return Utility_Object.DeepClone(this);
        }

        /// <summary>
        /// 破棄する（再入可能）
        /// </summary>
        public void Dispose()
        {
            if (gDisposed) { return; }
            gScaleX.Clear();
            gScaleY.Clear();
            ClearLT();
            gInfoX?.Dispose();
            gInfoY?.Dispose();
            gInfoLT?.Dispose();
            gDisposed = true;
        }

        //----
        // X軸
        //----

        /// <summary>
        /// X軸の目盛文字をセットする
        /// <br/>Each text is laid out with Utility_AxisText.Set at (Canvas[i], 0), then all are
        /// shifted so the texts' top is 0: GetRectX is then (left, 0, width, height of the
        /// texts). On a log axis Plot holds decade exponents and the text shows 10^Plot.
        /// False (and nothing set) when an argument is missing, the lists are empty or of
        /// different lengths, or a text can't be measured.
        /// </summary>
        /// <param name="GraphicObj">計測に使うGraphic</param>
        /// <param name="Interval">主目盛の間隔（線形軸の指数を決める）</param>
        /// <param name="IsLog">片対数軸か</param>
        /// <param name="Unit">単位</param>
        /// <param name="Plot">目盛のプロット座標</param>
        /// <param name="Canvas">目盛のキャンバス座標</param>
        /// <returns></returns>
        public bool SetX(Graphics GraphicObj, double Interval, bool IsLog, string Unit, List<double> Plot, List<int> Canvas)
        {
            return SetScale(GraphicObj, gInfoX, gScaleX, true, Interval, IsLog, Unit, Plot, Canvas);
        }

        /// <summary>
        /// X軸を描画する
        /// <br/>Fills the strip with BackColor, draws a tick (LinePen, TickLength long) up from
        /// the bottom edge at each canvas X inside the strip with its text above it, the texts'
        /// bottom TickLength + 2 + 2 × LinePen.Width above the bottom edge, and the unit at
        /// the right end on the same line; a text overlapping the unit is left out, a text
        /// running past the left or right edge is moved inside.
        /// </summary>
        /// <param name="GraphicObj"></param>
        /// <returns></returns>
        public bool DrawX(Graphics GraphicObj)
        {
            if (GraphicObj == null || gInfoX == null || !gScaleX.Enabled) { return false; }
            RectangleF Bounds = GraphicObj.VisibleClipBounds;
            Rectangle UnitRect = GetUnitRect(GraphicObj, gInfoX, gScaleX.Unit, true);
            // 文字の帯の高さ（目盛文字と単位の高い方）
            int BandHeight = Math.Max(gScaleX.Rect.Height, UnitRect.Bottom);
            int OffsetY = (int)Bounds.Bottom - TickLength - TextGapX - (gInfoX.LinePen.Width * 2) - BandHeight;
            UnitRect.Offset(0, OffsetY);
            // 背景
            GraphicObj.Clear(gInfoX.BackColor);
            // 目盛線と目盛文字
            using (Pen LinePen = gInfoX.LinePen.GetPen())
            {
                for (int i = 0; i < gScaleX.Texts.Count; ++i)
                {
                    int X = gScaleX.Canvas[i];
                    if (X < (int)Bounds.Left || X >= (int)Bounds.Right) { continue; }
                    GraphicObj.DrawLine(LinePen, X, (int)Bounds.Bottom - 1, X, (int)Bounds.Bottom - TickLength);
                    // 端で切れる文字は内側へ寄せる
                    int ShiftX = GetShiftInto(gScaleX.Texts[i].Rect.X, gScaleX.Texts[i].Rect.Right, (int)Bounds.Left, (int)Bounds.Right - 1);
                    gScaleX.Texts[i].Draw(GraphicObj, gInfoX, UnitRect, ShiftX, OffsetY);
                }
            }
            // 単位
            DrawUnit(GraphicObj, gInfoX, gScaleX.Unit, UnitRect);
            return true;
        }

        /// <summary>
        /// X軸の目盛文字を囲む矩形（SetX の座標：上端 0、X はキャンバス座標）
        /// </summary>
        /// <returns></returns>
        public Rectangle GetRectX()
        {
            return gScaleX.Rect;
        }

        /// <summary>
        /// X軸の単位の矩形（SetX の座標：上端 0、右端は GraphicObj の右端 − 3）
        /// <br/>Empty when there is no unit. Like Utility_AxisText, the text is drawn 2 below
        /// the rectangle's top and the rectangle ends at the text's ink.
        /// </summary>
        /// <param name="GraphicObj">X軸を描くGraphic（幅を使う）</param>
        /// <returns></returns>
        public Rectangle GetUnitRectX(Graphics GraphicObj)
        {
            return GetUnitRect(GraphicObj, gInfoX, gScaleX.Unit, true);
        }

        //----
        // Y軸
        //----

        /// <summary>
        /// Y軸の目盛文字をセットする
        /// <br/>Each text is laid out with Utility_AxisText.Set at (0, Canvas[i]), then all are
        /// shifted so the texts' left is 0: GetRectY is then (0, top, width of the widest
        /// text, height). Otherwise as SetX.
        /// </summary>
        /// <param name="GraphicObj">計測に使うGraphic</param>
        /// <param name="Interval">主目盛の間隔（線形軸の指数を決める）</param>
        /// <param name="IsLog">片対数軸か</param>
        /// <param name="Unit">単位</param>
        /// <param name="Plot">目盛のプロット座標</param>
        /// <param name="Canvas">目盛のキャンバス座標</param>
        /// <returns></returns>
        public bool SetY(Graphics GraphicObj, double Interval, bool IsLog, string Unit, List<double> Plot, List<int> Canvas)
        {
            return SetScale(GraphicObj, gInfoY, gScaleY, false, Interval, IsLog, Unit, Plot, Canvas);
        }

        /// <summary>
        /// Y軸を描画する
        /// <br/>Fills the strip with BackColor, draws a tick (LinePen, TickLength long) left
        /// from the right edge at each canvas Y inside the strip with its text left of it, the
        /// texts' right edge TickLength + 2 × LinePen.Width left of the right edge, and the unit
        /// at the top, right-aligned like the texts; a text overlapping the unit is left out, a
        /// text running past the top or bottom edge is moved inside.
        /// </summary>
        /// <param name="GraphicObj"></param>
        /// <returns></returns>
        public bool DrawY(Graphics GraphicObj)
        {
            if (GraphicObj == null || gInfoY == null || !gScaleY.Enabled) { return false; }
            RectangleF Bounds = GraphicObj.VisibleClipBounds;
            // 文字の右端
            int TextRight = (int)Bounds.Right - TickLength - (gInfoY.LinePen.Width * 2);
            int OffsetX = TextRight - gScaleY.Rect.Right;
            Rectangle UnitRect = GetUnitRect(GraphicObj, gInfoY, gScaleY.Unit, false);
            UnitRect.Offset(TextRight - UnitRect.Width, (int)Bounds.Top);
            // 背景
            GraphicObj.Clear(gInfoY.BackColor);
            // 目盛線と目盛文字
            using (Pen LinePen = gInfoY.LinePen.GetPen())
            {
                for (int i = 0; i < gScaleY.Texts.Count; ++i)
                {
                    int Y = gScaleY.Canvas[i];
                    if (Y < (int)Bounds.Top || Y >= (int)Bounds.Bottom) { continue; }
                    GraphicObj.DrawLine(LinePen, (int)Bounds.Right - 1, Y, (int)Bounds.Right - TickLength, Y);
                    // 端で切れる文字は内側へ寄せる
                    int ShiftY = GetShiftInto(gScaleY.Texts[i].Rect.Y, gScaleY.Texts[i].Rect.Bottom, (int)Bounds.Top, (int)Bounds.Bottom - 1);
                    gScaleY.Texts[i].Draw(GraphicObj, gInfoY, UnitRect, OffsetX, ShiftY);
                }
            }
            // 単位
            DrawUnit(GraphicObj, gInfoY, gScaleY.Unit, UnitRect);
            return true;
        }

        /// <summary>
        /// Y軸の目盛文字を囲む矩形（SetY の座標：左端 0、Y はキャンバス座標）
        /// </summary>
        /// <returns></returns>
        public Rectangle GetRectY()
        {
            return gScaleY.Rect;
        }

        /// <summary>
        /// Y軸の単位の矩形（SetY の座標：左上 (0, 0)。描画時は目盛文字と右揃え）
        /// <br/>Empty when there is no unit.
        /// </summary>
        /// <param name="GraphicObj"></param>
        /// <returns></returns>
        public Rectangle GetUnitRectY(Graphics GraphicObj)
        {
            return GetUnitRect(GraphicObj, gInfoY, gScaleY.Unit, false);
        }

        //----
        // 左上
        //----

        /// <summary>
        /// 左上の文字をセットする
        /// <br/>Text[i] is laid out with Utility_AxisText.Set at Pos[i] (InfoLT.Aligne).
        /// False (and nothing set) when a list is missing or empty, the lengths differ, a text
        /// is empty or can't be measured.
        /// </summary>
        /// <param name="GraphicObj"></param>
        /// <param name="Text">文字</param>
        /// <param name="Pos">位置</param>
        /// <returns></returns>
        public bool SetLT(Graphics GraphicObj, List<string> Text, List<Point> Pos)
        {
            ClearLT();
            if (GraphicObj == null || !CheckInfo(gInfoLT)) { return false; }
            if (Text == null || Pos == null || Text.Count == 0 || Text.Count != Pos.Count) { return false; }
            // 原点から文字の右下まで
            Rectangle Rect = new Rectangle();
            for (int i = 0; i < Text.Count; ++i)
            {
                if (string.IsNullOrEmpty(Text[i])) { ClearLT(); return false; }
                Utility_AxisText AxisText = new Utility_AxisText();
                // 指数なしは "0"（描画されない）
                if (!AxisText.Set(GraphicObj, gInfoLT, Text[i], "0", Pos[i].X, Pos[i].Y))
                {
                    AxisText.Dispose();
                    ClearLT();
                    return false;
                }
                gTextLT.Add(AxisText);
                Rect = Rectangle.Union(Rect, AxisText.Rect);
            }
            gRectLT = Rect;
            gSetLT = true;
            return true;
        }

        /// <summary>
        /// 左上を描画する（BackColor で塗ってから文字）
        /// </summary>
        /// <param name="GraphicObj"></param>
        /// <returns></returns>
        public bool DrawLT(Graphics GraphicObj)
        {
            if (GraphicObj == null || gInfoLT == null || !gSetLT) { return false; }
            GraphicObj.Clear(gInfoLT.BackColor);
            foreach (Utility_AxisText AxisText in gTextLT)
            {
                AxisText.Draw(GraphicObj, gInfoLT, new Rectangle(), 0, 0);
            }
            return true;
        }

        /// <summary>
        /// 左上の文字の領域：原点 (0, 0) から全文字の右下まで
        /// <br/>(text "Sync" at (3, 3) gives (0, 0, 3 + its width, 3 + its height)).
        /// </summary>
        /// <returns></returns>
        public Rectangle GetRectLT()
        {
            return gRectLT;
        }

        //----
        // 内部処理
        //----

        /// <summary>
        /// 目盛文字をセットする（SetX/SetY の本体）
        /// </summary>
        private static bool SetScale(Graphics GraphicObj, Utility_AxisInfo Info, AxisScale Scale, bool AxisX, double Interval, bool IsLog, string Unit, List<double> Plot, List<int> Canvas)
        {
            Scale.Clear();
            if (GraphicObj == null || !CheckInfo(Info)) { return false; }
            if (Plot == null || Canvas == null || Plot.Count == 0 || Plot.Count != Canvas.Count) { return false; }
            Rectangle Rect = new Rectangle();
            for (int i = 0; i < Plot.Count; ++i)
            {
                // 片対数軸のプロット座標は10のべき指数
                double Data = IsLog ? Math.Pow(10, Plot[i]) : Plot[i];
                if (!Utility_Draw.GetScaleText(Data, Interval, IsLog, out string Text, out string Exp))
                {
                    Scale.Clear();
                    return false;
                }
                // 指数なしは "0"（描画されない）
                if (Exp == "") { Exp = "0"; }
                Utility_AxisText AxisText = new Utility_AxisText();
                if (!AxisText.Set(GraphicObj, Info, Text, Exp, AxisX ? Canvas[i] : 0, AxisX ? 0 : Canvas[i]))
                {
                    AxisText.Dispose();
                    Scale.Clear();
                    return false;
                }
                Rect = (i == 0) ? AxisText.Rect : Rectangle.Union(Rect, AxisText.Rect);
                Scale.Texts.Add(AxisText);
                Scale.Canvas.Add(Canvas[i]);
            }
            // X軸は文字の上端、Y軸は文字の左端を 0 に揃える
            int ShiftX = AxisX ? 0 : -Rect.X;
            int ShiftY = AxisX ? -Rect.Y : 0;
            foreach (Utility_AxisText AxisText in Scale.Texts)
            {
                AxisText.Rect.Offset(ShiftX, ShiftY);
                AxisText.TextPos.Offset(ShiftX, ShiftY);
                AxisText.ExpPos.Offset(ShiftX, ShiftY);
            }
            Rect.Offset(ShiftX, ShiftY);
            Scale.Rect = Rect;
            Scale.Unit = Unit ?? "";
            Scale.Enabled = true;
            return true;
        }

        /// <summary>
        /// 範囲 [Min, Max] からはみ出す文字を内側へ寄せる移動量（Start..End は文字の範囲）
        /// </summary>
        private static int GetShiftInto(int Start, int End, int Min, int Max)
        {
            if (End > Max) { return Max - End; }
            if (Start < Min) { return Min - Start; }
            return 0;
        }

        /// <summary>
        /// 単位の矩形を算出する（なければ空の矩形）
        /// </summary>
        private static Rectangle GetUnitRect(Graphics GraphicObj, Utility_AxisInfo Info, string Unit, bool AxisX)
        {
            if (GraphicObj == null || !CheckInfo(Info) || string.IsNullOrEmpty(Unit)) { return new Rectangle(); }
            if (!Utility.GetStringRect(GraphicObj, Unit, Info.TextFont, null, out Rectangle Size)) { return new Rectangle(); }
            // Utility_AxisText と同じ大きさの取り方（文字は 2 下げて描く）
            int Width = Size.X + Size.Width;
            int Height = Size.Y + Size.Height + 2;
            if (AxisX)
            {
                return new Rectangle((int)GraphicObj.VisibleClipBounds.Right - UnitMarginX - Width, 0, Width, Height);
            }
            return new Rectangle(0, 0, Width, Height);
        }

        /// <summary>
        /// 単位を描画する
        /// </summary>
        private static void DrawUnit(Graphics GraphicObj, Utility_AxisInfo Info, string Unit, Rectangle UnitRect)
        {
            if (string.IsNullOrEmpty(Unit) || UnitRect.Width == 0 || UnitRect.Height == 0) { return; }
            using (SolidBrush Brush = new SolidBrush(Info.TextColor))
            {
                GraphicObj.DrawString(Unit, Info.TextFont, Brush, UnitRect.X, UnitRect.Y + 2);
            }
        }

        /// <summary>
        /// 軸情報が揃っているか
        /// </summary>
        private static bool CheckInfo(Utility_AxisInfo Info)
        {
            return Info != null && Info.TextFont != null && Info.ExpFont != null && Info.LinePen != null;
        }

        /// <summary>
        /// 左上の文字をクリアする
        /// </summary>
        private void ClearLT()
        {
            foreach (Utility_AxisText AxisText in gTextLT) { AxisText.Dispose(); }
            gTextLT.Clear();
            gRectLT = new Rectangle();
            gSetLT = false;
        }
    }
}
