/*
 * Holds the display settings for one graph data set: marker and grid switches, graph and data
 * types, line, grid and frame pens, colors, a plotted X area, a temporary selection flag and a
 * sampling value. The constructor and Clear assign the same defaults from GraphPen_* and
 * CommonColor, Clone returns a deep copy through Utility_Object.DeepClone, and CheckSame compares
 * two instances field by field.
 */
using System;
using System.Drawing;
using BradeRo;

namespace LanreNia
{
    [Serializable]
    public class GraphDataProp : IClone<GraphDataProp>
    {
        public bool MarkerEnabled = false;
        public bool GridEnabled = true;
        public ShapeMarkerStyle MarkerStyle = ShapeMarkerStyle.enSquare;
        public GraphType GraphType = GraphType.enGraphNormal;
        public DataType DataType = DataType.enDataNormal;

        public Utility_Pen LinePen;
        public Utility_Pen MainGridPen;
        public Utility_Pen SubGridPen;
        public Utility_FramePen FramePen;
        public System.Drawing.Color BackColor;

        /// <summary>
        /// Both bounds start at 0, so the default area spans no width.
        /// </summary>
        public double AreaPlotMinX;
        public double AreaPlotMaxX;
        public System.Drawing.Color AreaColor;

        public bool TempSelected;
        public System.Drawing.Color TempSelectedCol = System.Drawing.Color.Red;

        public double SamplingF;

        public GraphDataProp()
        {
            //入力範囲
            LinePen = GraphPen_Line.Pen;
            // Only the constructor creates FramePen; Clear reuses this object and sets just its
            // four pen colors.
            FramePen = new Utility_FramePen();
            MainGridPen = GraphPen_MainGrid.Pen; ;
            SubGridPen = GraphPen_SubGrid.Pen; ;
            BackColor = CommonColor.Graph_BackColor;

            AreaPlotMinX = 0;
            AreaPlotMaxX = 0;
            AreaColor = CommonColor.AreaColor;

            // Left and top edges get FrameColor1 and right and bottom edges get FrameColor2.
            FramePen.LeftPen.Color = CommonColor.FrameColor1;
            FramePen.TopPen.Color = CommonColor.FrameColor1;
            FramePen.RightPen.Color = CommonColor.FrameColor2;
            FramePen.BottomPen.Color = CommonColor.FrameColor2;

        }

        public GraphDataProp Clone()
        {
                return ( Utility_Object.DeepClone(this) );
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Clear()
        {
            // Resets every field to the constructor's defaults. TempSelected and SamplingF are set
            // explicitly here, while the constructor leaves them at false and 0.
            MarkerEnabled = false;
            GridEnabled = true;
            MarkerStyle = ShapeMarkerStyle.enSquare;
            GraphType = GraphType.enGraphNormal;
            DataType = DataType.enDataNormal;

            LinePen = GraphPen_Line.Pen;
            FramePen.LeftPen.Color = CommonColor.FrameColor1;
            FramePen.TopPen.Color = CommonColor.FrameColor1;
            FramePen.RightPen.Color = CommonColor.FrameColor2;
            FramePen.BottomPen.Color = CommonColor.FrameColor2;
            MainGridPen = GraphPen_MainGrid.Pen; ;
            SubGridPen = GraphPen_SubGrid.Pen; ;
            BackColor = CommonColor.Graph_BackColor;

            AreaPlotMinX = 0;
            AreaPlotMaxX = 0;
            AreaColor = CommonColor.AreaColor;

            TempSelected = false;
            TempSelectedCol = System.Drawing.Color.Red;

            SamplingF = 0;
        }

        /// <summary>
        /// Returns false at the first field that differs. Pens are compared with their own
        /// CheckSame, and colors and doubles with the != operator. Data must not be null, or the
        /// first field access throws.
        /// </summary>
        public Boolean CheckSame(GraphDataProp Data)
        {
            if (this.MarkerEnabled != Data.MarkerEnabled) return false;
            if (this.GridEnabled != Data.GridEnabled) return false;
            if (this.MarkerStyle != Data.MarkerStyle) return false;
            if (this.GraphType != Data.GraphType) return false;
            if (this.DataType != Data.DataType) return false;
            if (!this.LinePen.CheckSame(Data.LinePen)) return false;
            if (!this.FramePen.CheckSame(Data.FramePen)) return false;
            if (!this.MainGridPen.CheckSame(Data.MainGridPen)) return false;
            if (!this.SubGridPen.CheckSame(Data.SubGridPen)) return false;
            if (this.BackColor != Data.BackColor) return false;
            // With != on doubles, NaN never equals itself, so two instances whose AreaPlotMinX is
            // NaN compare as different.
            if (this.AreaPlotMinX != Data.AreaPlotMinX) return false;
            if (this.AreaPlotMaxX != Data.AreaPlotMaxX) return false;
            if (this.AreaColor != Data.AreaColor) return false;

            if (this.TempSelected != Data.TempSelected) return false;
            if (this.TempSelectedCol != Data.TempSelectedCol) return false;

            if (this.SamplingF != Data.SamplingF) return false;

            return true;
        }
    }
}
