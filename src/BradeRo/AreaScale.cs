/*
 * Maps between three coordinate spaces for a chart area: data values, plot values (data passed
 * through log10 when an axis is logarithmic) and integer canvas pixels. The state is a canvas
 * rectangle (gX, gY, gWidth, gHeight), a plot range per axis and a scale in pixels per plot unit,
 * and every conversion reads all three together. Resize, rescale, move and zoom methods rewrite
 * that state and then raise Changed, so listeners can redraw. Axis chooses whether canvas Y grows
 * with plot Y (enGraphic) or against it (enNormal), and ResizeX/ResizeY choose which edge keeps
 * its plot value when the canvas size changes.
 */
using System;

namespace BradeRo
{
    [Serializable]
    public class AreaScale
    {
        // 表示位置
        private int gX = 0;
        /// <summary>
        /// The rectangle starts at gX/gY in canvas pixels; every canvas conversion subtracts this
        /// origin before dividing by the scale.
        /// </summary>
        private int gY = 0;
        private int gWidth = 0;
        private int gHeight = 0;
        /// <summary>
        /// Unit labels are only stored, copied and compared here, but setting either one through
        /// its property raises Changed.
        /// </summary>
        private string gUnitX = "";
        private string gUnitY = "";

        // 最大・最小座標
        private double gPlotMinX = 0;
        /// <summary>
        /// Plot-space range of the area; under log axes these hold log10 values, not data values.
        /// </summary>
        private double gPlotMaxX = 0;
        private double gPlotMinY = 0;
        private double gPlotMaxY = 0;

        // 片対数プロット
        public bool PlotIsLogX = false;
        /// <summary>
        /// Public fields, so assigning them raises no Changed; when true, GetDataToPlot applies
        /// log10 and GetPlotToData applies 10 to the power.
        /// </summary>
        public bool PlotIsLogY = false;

        // 座標軸
        public AreaScale.AxisType Axis = AreaScale.AxisType.enGraphic;

        /// <summary>
        /// enGraphic: canvas Y increases with plot Y, screen style; enNormal: plot Y increases
        /// upward, so canvas Y is mirrored within gHeight.
        /// </summary>
        public enum AxisType
        {
            enGraphic = 0,
            enNormal = 1
        }

        // X軸リサイズ
        public AreaScale.ResizeXType ResizeX = AreaScale.ResizeXType.enLeft;

        /// <summary>
        /// Chooses the edge that keeps its plot value in CanvasResizeX: enLeft pins the left edge,
        /// enRight the right edge.
        /// </summary>
        public enum ResizeXType
        {
            enLeft = 0,
            enRight = 1
        }

        // Y軸リサイズ
        public AreaScale.ResizeYType ResizeY = AreaScale.ResizeYType.enTop;

        public enum ResizeYType
        {
            enTop = 0,
            enBottom = 1
        }

        // 倍率
        private double gScaleX = 1;
        /// <summary>
        /// Pixels per plot unit on each axis, 1 by default; canvas-to-plot conversions divide by
        /// it.
        /// </summary>
        private double gScaleY = 1;

        // 変化時のイベント
        public event EventHandler Changed;


        public AreaScale()
        {
        }

        /// <summary>
        /// Copies the rectangle, units, plot range and scale; PlotIsLogX/Y, Axis, ResizeX and
        /// ResizeY keep their defaults here, whereas Clone copies them as well.
        /// </summary>
        public AreaScale(AreaScale SrcData)
        {
            gX = SrcData.gX;
            gY = SrcData.gY;
            this.gWidth = SrcData.gWidth;
            this.gHeight = SrcData.gHeight;
            this.UnitX = SrcData.UnitX;
            this.UnitY = SrcData.UnitY;

            this.gPlotMinX = SrcData.gPlotMinX;
            this.gPlotMaxX = SrcData.gPlotMaxX;
            this.gPlotMinY = SrcData.gPlotMinY;
            this.gPlotMaxY = SrcData.gPlotMaxY;

            this.gScaleX = SrcData.gScaleX;
            this.gScaleY = SrcData.gScaleY;
        }

        /// <summary>
        /// The object initializer may set private fields because it runs inside the class;
        /// UnitX/UnitY go through their setters, which raise Changed on the new object before
        /// anyone can subscribe.
        /// </summary>
        public AreaScale Clone()
        {
            return new AreaScale() {
                gX = this.gX, gY = this.gY, gWidth = this.gWidth, gHeight = this.gHeight, UnitX = this.UnitX, UnitY = this.UnitY,
                gPlotMinX = this.gPlotMinX, gPlotMaxX = this.gPlotMaxX, gPlotMinY = this.gPlotMinY, gPlotMaxY = this.gPlotMaxY,
                PlotIsLogX = this.PlotIsLogX, PlotIsLogY = this.PlotIsLogY, Axis = this.Axis,
                ResizeX = this.ResizeX, ResizeY = this.ResizeY,
                gScaleX = this.gScaleX, gScaleY = this.gScaleY
            };
        }

        /// <summary>
        /// Restores every field to its initial value; the UnitX and UnitY setters each raise
        /// Changed and the final Invoke adds one more, so listeners get three notifications.
        /// </summary>
        public void Clear()
        {
            this.gX = 0;
            this.gY = 0;
            this.gWidth = 0;
            this.gHeight = 0;

            this.UnitX = "";
            this.UnitY = "";
            this.gPlotMinX = 0;
            this.gPlotMaxX = 0;
            this.gPlotMinY = 0;
            this.gPlotMaxY = 0;

            this.PlotIsLogX = false;
            this.PlotIsLogY = false;
            this.Axis = AreaScale.AxisType.enGraphic;
            this.ResizeX = AreaScale.ResizeXType.enLeft;
            this.ResizeY = AreaScale.ResizeYType.enTop;


            this.gScaleX = 1;
            this.gScaleY = 1;

            this.Changed?.Invoke(this, new EventArgs());
        }

        // プロパティ
        public int X
        {
            get { return this.gX; }
        }

        public int Y
        {
            get { return this.gY; }
        }

        public int Width
        {
            get { return this.gWidth; }
        }

        public int Height
        {
            get { return this.gHeight; }
        }

        public string UnitX
        {
            get
            {
                return this.gUnitX;
            }
            set
            {
                this.gUnitX = value;

                this.Changed?.Invoke(this, new EventArgs());
            }
        }

        public string UnitY
        {
            get
            {
                return this.gUnitY;
            }
            set
            {
                this.gUnitY = value;

                this.Changed?.Invoke(this, new EventArgs());
            }
        }

        public double PlotMinX
        {
            get { return this.gPlotMinX; }
        }

        public double PlotMinY
        {
            get { return this.gPlotMinY; }
        }

        public double PlotMaxX
        {
            get { return this.gPlotMaxX; }
        }

        public double PlotMaxY
        {
            get { return this.gPlotMaxY; }
        }

        public double Scale_X
        {
            get { return this.gScaleX; }
        }

        public double Scale_Y
        {
            get { return this.gScaleY; }
        }

        // 比較
        public bool CheckSame(AreaScale Data)
        {
            // Field-by-field equality over every stored setting; doubles compare exactly, so
            // ranges differing only by rounding count as different. Changed subscribers are not
            // compared.
            if (this.gX != Data.gX) return false;
            if (this.gY != Data.gY) return false;
            if (this.gWidth != Data.gWidth) return false;
            if (this.gHeight != Data.gHeight) return false;

            if (this.UnitX != Data.UnitX) return false;
            if (this.UnitY != Data.UnitY) return false;

            if (this.gPlotMinX != Data.gPlotMinX) return false;
            if (this.gPlotMaxX != Data.gPlotMaxX) return false;
            if (this.gPlotMinY != Data.gPlotMinY) return false;
            if (this.gPlotMaxY != Data.gPlotMaxY) return false;

            if (this.PlotIsLogX != Data.PlotIsLogX) return false;
            if (this.PlotIsLogY != Data.PlotIsLogY) return false;
            if (this.Axis != Data.Axis) return false;

            if (this.ResizeX != Data.ResizeX) return false;
            if (this.ResizeY != Data.ResizeY) return false;

            if (this.gScaleX != Data.gScaleX) return false;
            if (this.gScaleY != Data.gScaleY) return false;

            return true;
        }

        // 設定
        // 横
        public void SetX(int _X, int _Width, double _MaxX, double _MinX, double _ScaleX)
        {
            // Argument order is maximum before minimum. The scale is stored as given, not derived
            // from width and range, so callers pass a matching one, e.g. width 200 over 0..50
            // needs 4.
            this.gX = _X;
            this.gWidth = _Width;
            this.gPlotMaxX = _MaxX;
            this.gPlotMinX = _MinX;
            this.gScaleX = _ScaleX;

            this.Changed?.Invoke(this, new EventArgs());
        }

        // 縦
        public void SetY(int _Y, int _Height, double _MaxY, double _MinY, double _ScaleY)
        {
            // Same contract as SetX for the vertical axis: max before min, scale taken as given.
            this.gY = _Y;
            this.gHeight = _Height;
            this.gPlotMaxY = _MaxY;
            this.gPlotMinY = _MinY;
            this.gScaleY = _ScaleY;

            this.Changed?.Invoke(this, new EventArgs());
        }

        // Canvasリサイズ
        public void CanvasResize(int _CanvasWidth, int _CanvasHeight)
        {
            // Each axis updates on its own and raises its own Changed, so one call notifies twice.
            this.CanvasResizeX(_CanvasWidth);
            this.CanvasResizeY(_CanvasHeight);
        }

        public void CanvasResizeX(int _CanvasWidth)
        {
            // The area keeps its origin and stretches to the canvas edge; a canvas narrower than
            // gX still leaves a width of 1 pixel.
            int Width = _CanvasWidth - this.gX;
            if (Width <= 0) Width = 1;

            double MinX, MaxX;
            switch(this.ResizeX)
            {
                // Both ends are converted with the old state before any field changes; the scale
                // stays, so extra pixels reveal more range. Example: gX 10, width 100, scale 2,
                // min 0 and canvas width 210 give width 200 and range 0..100.
                case AreaScale.ResizeXType.enLeft:
                    MinX = this.GetCanvasToPlotX(this.gX);
                    MaxX = this.GetCanvasToPlotX(_CanvasWidth);
                    break;

                // Pins the old right edge gX + gWidth and puts the new left end Width pixels
                // before it. Same numbers: canvas 110 maps to 50 and canvas -90 maps to -50, so
                // the range becomes -50..50.
                case AreaScale.ResizeXType.enRight:
                    MinX = this.GetCanvasToPlotX((this.gX + this.gWidth) - Width);
                    MaxX = this.GetCanvasToPlotX(this.gX + this.gWidth);
                    break;

                // An unknown mode leaves the state untouched and raises nothing.
                default:
                    return;
            }

            this.gWidth = Width;
            this.gPlotMinX = MinX;
            this.gPlotMaxX = MaxX;

            this.Changed?.Invoke(this, new EventArgs());
        }

        public void CanvasResizeY(int _CanvasHeight)
        {
            int Height = _CanvasHeight - this.gY;
            if (Height <= 0) Height = 1;

            double MinY, MaxY;
            switch (this.ResizeY)
            {
                case AreaScale.ResizeYType.enTop:
                    MinY = this.GetCanvasToPlotY(this.gY);
                    MaxY = this.GetCanvasToPlotY(_CanvasHeight);
                    break;

                case AreaScale.ResizeYType.enBottom:
                    MinY = this.GetCanvasToPlotY((this.gY + this.gHeight) - Height);
                    MaxY = this.GetCanvasToPlotY(this.gY + this.gHeight);
                    break;

                default:
                    return;
            }

            // Under enNormal the top canvas row maps to the larger plot value, so the two results
            // come out reversed; swapping keeps min below max.
            if (this.Axis == AreaScale.AxisType.enNormal)
            {
                double ObjY = MinY;
                MinY = MaxY;
                MaxY = ObjY;
            }

            this.gHeight = Height;
            this.gPlotMinY = MinY;
            this.gPlotMaxY = MaxY;

            this.Changed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Opposite of CanvasResize: the plot range stays fixed and the scale is recomputed to fit
        /// it into the new size, e.g. width 200 over 0..50 gives 4.
        /// </summary>
        public void CanvasRescale(int _CanvasWidth, int _CanvasHeight)
        {
            this.gWidth = _CanvasWidth - this.gX;
            this.gHeight = _CanvasHeight - this.gY;

            if (this.gWidth <= 0) this.gWidth = 1;
            if (this.gHeight <= 0) this.gHeight = 1;

            this.gScaleX = this.gWidth / (this.gPlotMaxX - this.gPlotMinX);
            this.gScaleY = this.gHeight / (this.gPlotMaxY - this.gPlotMinY);

            this.Changed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The new range is stored first because the two-argument overload derives the scale from
        /// it.
        /// </summary>
        public void CanvasRescale(int _CanvasWidth, int _CanvasHeight, double _MaxX, double _MinX, double _MaxY, double _MinY)
        {
            this.gPlotMinX = _MinX;
            this.gPlotMaxX = _MaxX;
            this.gPlotMinY = _MinY;
            this.gPlotMaxY = _MaxY;

            this.CanvasRescale(_CanvasWidth,  _CanvasHeight);
        }

        // 座標ベースでの移動
        public void CanvasMove(double DeltaX, double DeltaY)
        {
            // Pixels become plot units by dividing by the scale, e.g. 20 pixels at scale 4 shift
            // the range by 5. Min and max move together, so span and scale are unchanged.
            double PlotDeltaX = DeltaX / this.gScaleX;
            double PlotDeltaY;

            switch(this.Axis)
            {
                case AreaScale.AxisType.enGraphic:
                    PlotDeltaY = DeltaY / this.gScaleY;
                    break;
                // Canvas Y grows downward while plot Y grows upward here, so the delta is negated.
                case AreaScale.AxisType.enNormal:
                    PlotDeltaY = -DeltaY / this.gScaleY;
                    break;
                default:
                    return;
            }

            this.gPlotMinX += PlotDeltaX;
            this.gPlotMaxX += PlotDeltaX;
            this.gPlotMinY += PlotDeltaY;
            this.gPlotMaxY += PlotDeltaY;

            this.Changed?.Invoke(this, new EventArgs());
        }

        // 数値座標ベースの移動
        public void PlotMove(double PlotDeltaX, double PlotDeltaY)
        {
            // Deltas are already in plot units; only the enNormal flip is applied.
            if (this.Axis == AreaScale.AxisType.enNormal)
            {
                PlotDeltaY = -PlotDeltaY;
            }

            this.gPlotMinX += PlotDeltaX;
            this.gPlotMaxX += PlotDeltaX;
            this.gPlotMinY += PlotDeltaY;
            this.gPlotMaxY += PlotDeltaY;

            this.Changed?.Invoke(this, new EventArgs());
        }

        // 座標ベースでの拡大縮小
        public void CanvasScale(double _CanvasPosX, double _CanvasPosY, double _ScaleX, double _ScaleY)
        {
            // PlotPosXとPlotPosYは指定範囲内とする
            this.ScaleX(this.GetCanvasToPlotX(_CanvasPosX), _ScaleX);
            this.ScaleY(this.GetCanvasToPlotY(_CanvasPosY), _ScaleY);
            // ScaleX and ScaleY raise nothing themselves, so this single Changed covers both axes.
            this.Changed?.Invoke(this, new EventArgs());
        }

        // 数値座標ベースでの拡大縮小
        public void PlotScale(double _PlotPosX, double _PlotPosY, double _ScaleX, double _ScaleY)
        {
            // PlotPosXとPlotPosYは指定範囲内とする
            this.ScaleX(_PlotPosX, _ScaleX);
            // Same as CanvasScale with the pivot already given in plot units.
            this.ScaleY(_PlotPosY, _ScaleY);
            this.Changed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Divides each end's distance from the pivot by _Scale, so values above 1 zoom in and
        /// below 1 zoom out while the pivot keeps its place in the range. Example: range 0..100,
        /// pivot 50, scale 2 give 25..75.
        /// </summary>
        private void ScaleX(double _PlotPosX, double _Scale)
        {
            // gPlotPosXを中心に倍率をかけた演算
            this.gPlotMinX = _PlotPosX - (_PlotPosX - this.gPlotMinX) / _Scale;
            this.gPlotMaxX = (this.gPlotMaxX - _PlotPosX) / _Scale + _PlotPosX;

            // Rederived so the narrowed range still fills gWidth pixels; in the example above,
            // width 200 over 25..75 gives 4.
            this.gScaleX = this.gWidth / (this.gPlotMaxX - this.gPlotMinX);
        }

        private void ScaleY(double _PlotPosY, double _Scale)
        {
            // gPlotPosYを中心に倍率をかけた演算
            this.gPlotMinY = _PlotPosY - (_PlotPosY - this.gPlotMinY) / _Scale;
            this.gPlotMaxY = (this.gPlotMaxY - _PlotPosY) / _Scale + _PlotPosY;

            this.gScaleY = this.gHeight / (this.gPlotMaxY - this.gPlotMinY);
        }

        // 座標変換
        // プロット座標の表示座標への変換
        public int GetPlotToCanvasX(double PlotX)
        {
            // Rounds half away from zero, then GetInt clamps to int range; e.g. min 0, scale 4, gX
            // 10: plot 2.6 gives 20.4 and pixel 20.
            return this.GetInt(Math.Round((PlotX - this.gPlotMinX) * this.gScaleX + this.gX, 0, MidpointRounding.AwayFromZero));
        }

        public int GetPlotToCanvasY(double PlotY)
        {
            switch (this.Axis)
            {
                case AreaScale.AxisType.enGraphic:
                    // This branch has no Math.Round, so GetInt's cast truncates toward zero
                    // instead of rounding.
                    return this.GetInt((PlotY - this.gPlotMinY) * gScaleY + this.gY);

                case AreaScale.AxisType.enNormal:
                    // Mirrors within the area: plot min lands on the bottom row gY + gHeight and
                    // larger values move up.
                    return this.GetInt(Math.Round(this.gHeight - (PlotY - this.gPlotMinY) * this.gScaleY + this.gY, 0, MidpointRounding.AwayFromZero));

                default:
                    // Unrecognised Axis values map to canvas 0.
                    return 0;
            }
        }

        /// <summary>
        /// Pins values outside int range to int.MaxValue or int.MinValue before the cast, so points
        /// far outside the view still yield an extreme pixel coordinate.
        /// </summary>
        private int GetInt(double Data)
        {
            if (Data > int.MaxValue)
            {
                return int.MaxValue;
            }
            else if (Data < int.MinValue)
            {
                return int.MinValue;
            }

            return (int)Data;
        }

        // データ座標から表示座標への変換
        public int GetDataToCanvasX(double DataX)
        {
            // Data to plot (log10 when set), then plot to pixels.
            return this.GetPlotToCanvasX(this.GetDataToPlotX(DataX));
        }

        public int GetDataToCanvasY(double DataY)
        {
            return this.GetPlotToCanvasY(this.GetDataToPlotY(DataY));
        }

        // 表示座標からデータ座標への変換
        public double GetCanvasToDataX(int _CanvasPosX)
        {
            // Inverse path: pixel to plot, then plot to data via 10 to the power when logarithmic.
            return this.GetPlotToDataX(this.GetCanvasToPlotX(_CanvasPosX));
        }

        public double GetCanvasToDataY(int _CanvasPosY)
        {
            return this.GetPlotToDataY(this.GetCanvasToPlotY(_CanvasPosY));
        }

        // 表示座標からプロット座標への変換
        public double GetCanvasToPlotX(double _CanvasPosX)
        {
            // Inverse of GetPlotToCanvasX without rounding, so it returns fractional plot values.
            return (_CanvasPosX - this.gX) / this.gScaleX + this.gPlotMinX;
        }

        public double GetCanvasToPlotY(double _CanvasPosY)
        {
            double Value = _CanvasPosY - this.gY;
            switch (this.Axis)
            {
                case AreaScale.AxisType.enGraphic:
                    return Value / this.gScaleY + this.gPlotMinY;

                case AreaScale.AxisType.enNormal:
                    // Undoes the enNormal mirror: distance up from the bottom of the area divided
                    // by the scale.
                    return (this.gHeight - Value) / this.gScaleY + this.gPlotMinY;
            }

            return 0;
        }

        // 数値座標変換
        public double GetDataToPlotX(double DataX)
        {
            // Math.Log10 returns negative infinity for 0 and NaN for negative values.
            if (this.PlotIsLogX)
            {
                return Math.Log10(DataX);
            }

            return DataX;
        }

        public double GetDataToPlotY(double DataY)
        {
            if (this.PlotIsLogY)
            {
                return Math.Log10(DataY);
            }

            return DataY;
        }

        // 数値座標変換
        public double GetPlotToDataX(double PlotX)
        {
            // Reverses GetDataToPlotX, e.g. plot 2 gives data 100.
            if (this.PlotIsLogX)
            {
                return Math.Pow(10, PlotX);
            }

            return PlotX;
        }

        public double GetPlotToDataY(double PlotY)
        {
            if (this.PlotIsLogY)
            {
                return Math.Pow(10, PlotY);
            }

            return PlotY;
        }
    }
}
