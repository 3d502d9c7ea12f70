/*
 * Supplies the dotted pen, with a width of 1, for the graph's main grid, using the main grid color
 * from CommonColor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// pen of graph main grid. 
    /// </summary>
    public static class GraphPen_MainGrid
    {
        public static Utility_Pen Pen
        {
            get
            {
                // A new pen is built per read, so the width and style always reflect the two
                // readonly fields below.
                return new Utility_Pen() { Width = PenWidth, Color = CommonColor.MainGridColor, Style = PenStyle };
            }
        }

        public static readonly int PenWidth = 1;
        public static readonly DashStyle PenStyle = DashStyle.Dot;
    }
}
