using System.Windows.Forms;
using System.Collections.Generic;
using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// New graph tip.
    /// </summary>
    public class GraphTip
    {
        /// <summary>
        /// The canvas scale.
        /// </summary>
        public AreaScale CanvasScale;
        /// <summary>
        /// The shape object stream.
        /// </summary>
        public GraphBoxFile.ShapeObjStream[] ShapeObjStream;
        /// <summary>
        /// The connect stream.
        /// </summary>
        public GraphBoxFile.ConnectStream[] ConnectStream;
    }

    /// <summary>
    /// Holds a group of shape tips separately from GraphTip, which keeps the canvas scale with the
    /// saved shape and connection streams; the list may be null until assigned.
    /// </summary>
    public class GraphTipObject 
    {
        /// <summary>
        /// The tip.
        /// </summary>
        public List<ShapeTip> TipGroup;
    }
}
