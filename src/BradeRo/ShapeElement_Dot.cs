/*
 * Handles dot elements of type enDot or enConnect, where each point in Data is a separate dot. It
 * builds the element, draws each point as a short stroke, hit-tests points with a square box and
 * reports bounds. Every method but GetData first runs CheckElement, so a null, empty, pen-less or
 * wrongly typed element yields false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    public static class ShapeElement_Dot
    {
        public const string Name = "Dot";
        /// <summary>
        /// The type comes from the caller, so the same builder serves both dot types. Any non-empty
        /// point list is accepted.
        /// </summary>
        public static bool GetData(ShapeElementType Type, ShapePen PenData, bool PenIsFill, List<DblPoint> P, out ShapeElement DstData)
        {
            if (PenData == null || P == null || P.Count == 0)
            {
                DstData = null;
                return false;
            }
            DstData = new ShapeElement(Type, P, PenData, PenIsFill);
            return true;
        }
        public static bool GetTipMarkData(ShapeElement Element, out List<DblPoint> DstData)
        {
            if (!CheckElement(Element))
            {
                DstData = null;
                return false;
            }
            DstData = Utility_IList<DblPoint>.Copy(Element.Data);
            return true;
        }
        /// <summary>
        /// Dots offer no connection marks: even a valid element gives null and false.
        /// </summary>
        public static bool GetConnectMarkData(ShapeElement Element, out List<DblPoint> DstData)
        {
            if (!CheckElement(Element))
            {
                DstData = null;
                return false;
            }
            DstData = null;
            return false;
        }
        public static bool Draw(double OffsetX, double OffsetY, ShapeElement Element, Graphics GraphicObj)
        {
            Pen tPen;

            if (!CheckElement(Element))
            {
                return false;
            }
            // Each dot is a horizontal stroke as long as the pen is wide, centred on the point, so
            // the pen's own thickness makes it roughly a width-by-width square. For width 4 at
            // (10,10), the stroke runs from (8,10) to (12,10).
            tPen = new Pen(Element.PenData.Color, (float)Element.PenData.Width);
            tPen.Alignment = PenAlignment.Center;
            tPen.DashStyle = Element.PenData.Style;
            foreach (DblPoint item in Element.Data)
            {
                PointF[] tP = new PointF[]
                {
                    new PointF((float)(item.X + OffsetX - tPen.Width / 2f), (float)(item.Y + OffsetY)),
                    new PointF((float)(item.X + OffsetX + tPen.Width / 2f), (float)(item.Y + OffsetY))
                };
                // Without a Graphics, nothing is drawn but the method still returns true.
                if (GraphicObj != null)
                {
                    GraphicObj.DrawLine(tPen, tP[0].X, tP[0].Y, tP[1].X, tP[1].Y);
                }
            }
            tPen.Dispose();
            return true;
        }
        public static bool Detect(double OffsetX, double OffsetY, ShapeElement Element, double X, double Y, out int DataIndex)
        {
            DataIndex = -1;
            if (!CheckElement(Element))
            {
                return false;
            }
            // The hit box side is the larger of ShapeConst.DetectSize and the pen width.
            double tSize = ShapeConst.DetectSize;
            if (tSize < Element.PenData.Width)
            {
                tSize = Element.PenData.Width;
            }
            for (DataIndex = 0; DataIndex < Element.Data.Count; DataIndex++)
            {
                // The box is centred on the offset point, and the int casts truncate towards zero.
                // Side 10 at (20,30) gives the box (15,25,10,10), which Rectangle.Contains accepts
                // for integer X from 15 to 24 and Y from 25 to 34.
                double tX = -tSize / 2.0 + OffsetX + Element.Data[DataIndex].X;
                double tY = -tSize / 2.0 + OffsetY + Element.Data[DataIndex].Y;
                Rectangle tRec = new Rectangle((int)tX, (int)tY, (int)tSize, (int)tSize);
                // When boxes overlap, the point with the lowest index wins.
                if (tRec.Contains((int)X, (int)Y))
                {
                    return true;
                }
            }
            DataIndex = -1;
            return false;
        }
        public static bool DetectCrossPoint(double OffsetX, double OffsetY, ShapeElement Element, ref double X, ref double Y)
        {
            if (!CheckElement(Element))
            {
                return false;
            }
            if (ShapeElement_Dot.Detect(OffsetX, OffsetY, Element, X, Y, out int DataIndex))
            {
                // Snaps to the stored point without the offset, so callers receive data
                // coordinates.
                X = Element.Data[DataIndex].X;
                Y = Element.Data[DataIndex].Y;
                return true;
            }
            return false;
        }
        public static bool GetMaxMin(bool Original, double OffsetX, double OffsetY, ShapeElement Element, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (!CheckElement(Element))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }
            // Original selects OrgData, although CheckElement validated only Data.
            if (Original)
            {
                return ShapeElement_Utility.GetMaxMin(OffsetX, OffsetY, Element.OrgData, out MaxX, out MinX, out MaxY, out MinY);
            }
            return ShapeElement_Utility.GetMaxMin(OffsetX, OffsetY, Element.Data, out MaxX, out MinX, out MaxY, out MinY);
        }
        public static bool CheckElement(ShapeElement Element)
        {
            if (Element == null || (Element.Type != ShapeElementType.enDot && Element.Type != ShapeElementType.enConnect) || Element.Data == null || Element.Data.Count == 0 || Element.PenData == null)
            {
                return false;
            }
            return true;
        }
    }
}
