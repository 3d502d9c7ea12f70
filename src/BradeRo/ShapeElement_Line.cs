/*
 * Handles two-point line elements, with each method but GetData first running CheckElement.
 * Drawing and bounds go through ShapeCap, so the end caps are drawn and counted. Hit-testing and
 * connection marks use the shared ShapeElement_Utility helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BradeRo
{
    public static class ShapeElement_Line
    {
        public const string Name = "Line";
        /// <summary>
        /// Exactly two points are required, and the type is fixed to enLine.
        /// </summary>
        public static bool GetData(ShapePen PenData, bool PenIsFill, List<DblPoint> P, out ShapeElement DstData)
        {
            if (PenData == null || P == null || P.Count != 2)
            {
                DstData = null;
                return false;
            }
            DstData = new ShapeElement(ShapeElementType.enLine, P, PenData, PenIsFill);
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
            // Only the centre points are returned; the angle output is dropped.
            return ShapeElement_Utility.GetLineCenter(Element, out DstData, out tCenterAngle);
        }
        public static bool Draw(double OffsetX, double OffsetY, ShapeElement Element, Graphics GraphicObj)
        {
            if (!CheckElement(Element))
            {
                return false;
            }
            // Drawing needs the pen's cap settings, so it goes through ShapeCap rather than a
            // plain stroke.
            return ShapeCap.DrawCap(OffsetX, OffsetY, Element, GraphicObj);
        }
        public static bool Detect(double OffsetX, double OffsetY, ShapeElement Element, double X, double Y, out int DataIndex)
        {
            if (!CheckElement(Element))
            {
                DataIndex = -1;
                return false;
            }
            // DataIndex is whatever DetectLine reports; it is -1 when the element is rejected.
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
                // The bounds include the caps, so they can extend past the two points.
                return ShapeCap.GetCapMaxMin(OffsetX, OffsetY, Element.OrgData, Element.PenData, out MaxX, out MinX, out MaxY, out MinY);
            }
            return ShapeCap.GetCapMaxMin(OffsetX, OffsetY, Element.Data, Element.PenData, out MaxX, out MinX, out MaxY, out MinY);
        }
        public static bool CheckElement(ShapeElement Element)
        {
            if (Element == null || Element.Type != ShapeElementType.enLine || Element.Data == null || Element.Data.Count != 2)
            {
                return false;
            }
            return true;
        }
    }
}
