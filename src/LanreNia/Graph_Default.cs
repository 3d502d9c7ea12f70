using System.Drawing.Drawing2D;

using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// Defaults for Graph.
    /// </summary>
    public static class Graph_Default
    {
        /// <summary>
        /// if the data is near the mouse point at this height ,the data is detected.
        /// </summary>
        public static readonly int MouseDetect = 10;
    }
}
