/*
 * Supplies the dotted pen, with a width of 1, for the graph's sub grid; it differs from the main
 * grid pen only in color.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// pen of Graph sub grid. 
    /// </summary>
    public static class GraphPen_SubGrid
    {
        public static Utility_Pen Pen
        {
            get
            {
                // Returns a new pen each time, so callers never share one instance.
                return new Utility_Pen() { Width = PenWidth, Color = CommonColor.SubGridColor, Style = PenStyle };
            }
        }

        public static readonly int PenWidth = 1;
        public static readonly DashStyle PenStyle = DashStyle.Dot;
    }
}
