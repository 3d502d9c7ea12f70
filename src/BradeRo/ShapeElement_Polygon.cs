/*
 * Handles polygon elements, which are drawn as open polylines of three or more points. The element
 * Draw goes through ShapeCap for end caps. The overload taking a LineJoin is the plain stroke that
 * ShapeCap itself uses for the line body. Hit-testing, connection marks and bounds follow the line
 * element, with bounds including the caps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    public static class ShapeElement_Polygon
    {
        public const string Name = "Polygon";
        public static bool GetData(ShapePen PenData, bool PenIsFill, List<DblPoint> P, out ShapeElement DstData)
        {
            // Fewer than three points are rejected.
            if (PenData == null || P == null || P.Count <= 2)
            {
                DstData = null;
                return false;
            }
            DstData = new ShapeElement(ShapeElementType.enPolygon, P, PenData, PenIsFill);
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
        public static bool GetConnectMarkData(ShapeElement Element, out List<DblPoint> DstData)
        {
            if (!CheckElement(Element))
            {
                DstData = null;
                return false;
            }
            DblPoint tCenterAngle;
            return ShapeElement_Utility.GetLineCenter(Element, out DstData, out tCenterAngle);
        }
        public static bool Draw(double OffsetX, double OffsetY, ShapeElement Element, Graphics GraphicObj)
        {
            if (!CheckElement(Element))
            {
                return false;
            }
            return ShapeCap.DrawCap(OffsetX, OffsetY, Element, GraphicObj);
        }
        /// <summary>
        /// A plain stroke with no caps and no fill. It accepts two or more points, so ShapeCap can
        /// pass it a capped two-point line. Each coordinate has the offset added and is rounded
        /// half away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
        /// </summary>
        public static bool Draw(double OffsetX, double OffsetY, List<DblPoint> Data, ShapePen PenData, System.Drawing.Drawing2D.LineJoin Round, Graphics GraphicObj)
        {
            if (Data == null || Data.Count <= 1 || PenData == null)
            {
                return false;
            }
            Pen tPen = new Pen(PenData.Color, (float)PenData.Width);
            tPen.Alignment = PenAlignment.Center;
            tPen.DashStyle = PenData.Style;
            tPen.LineJoin = Round;
            Point[] array = new Point[Data.Count];
            for (int i = 0; i < array.Length; i++)
            {
                double num = Math.Round(Data[i].X + OffsetX, 0, MidpointRounding.AwayFromZero);
                double num2 = Math.Round(Data[i].Y + OffsetY, 0, MidpointRounding.AwayFromZero);
                array[i] = new Point((int)num, (int)num2);
            }
            // A zero-width or transparent pen draws nothing but still counts as success.
            if (GraphicObj != null && tPen.Width != 0f && tPen.Color != Color.Transparent)
            {
                // DrawLines leaves the shape open; the last point is not joined back to the first.
                GraphicObj.DrawLines(tPen, array);
            }
            tPen.Dispose();
            return true;
        }
        public static bool Detect(double OffsetX, double OffsetY, ShapeElement Element, double X, double Y, out int DataIndex)
        {
            if (!CheckElement(Element))
            {
                DataIndex = -1;
                return false;
            }
            return ShapeElement_Utility.DetectLine(OffsetX, OffsetY, Element, X, Y, out DataIndex);
        }
        public static bool DetectCrossPoint(double OffsetX, double OffsetY, ShapeElement Element, int DataIndex, ref double X, ref double Y)
        {
            if (!CheckElement(Element))
            {
                return false;
            }
            return ShapeElement_Utility.DetectLineCrossPoint(OffsetX, OffsetY, Element, DataIndex, ref X, ref Y);
        }
        public static bool GetMaxMin(bool Original, double OffsetX, double OffsetY, ShapeElement Element, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (!CheckElement(Element))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }
            if (Original)
            {
                // As for lines, the bounds include the end caps.
                return ShapeCap.GetCapMaxMin(OffsetX, OffsetY, Element.OrgData, Element.PenData, out MaxX, out MinX, out MaxY, out MinY);
            }
            return ShapeCap.GetCapMaxMin(OffsetX, OffsetY, Element.Data, Element.PenData, out MaxX, out MinX, out MaxY, out MinY);
        }
        public static bool CheckElement(ShapeElement Element)
        {
            if (Element == null || Element.Type != ShapeElementType.enPolygon || Element.Data == null || Element.Data.Count <= 2)
            {
                return false;
            }
            return true;
        }
    }
}
