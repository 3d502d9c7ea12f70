/*
 * Supplies the pen for drawing the graph line, combining a width of 1, a solid dash style and the
 * line color from CommonColor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// pen of graph line. 
    /// </summary>
    public static class GraphPen_Line
    {
        public static Utility_Pen Pen
        {
            get
            {
                // Builds a new pen on every read, so a caller that changes one pen's settings does
                // not affect later reads.
                return new Utility_Pen() { Width = PenWidth, Color = CommonColor.Graph_LineColor, Style = PenStyle };
            }
        }

        public static readonly int PenWidth = 1;
        public static readonly DashStyle PenStyle = DashStyle.Solid;
    }
}
