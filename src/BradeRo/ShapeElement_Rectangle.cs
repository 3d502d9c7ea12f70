/*
 * Handles rectangle elements stored as four corners. GetData expands two opposite corners into
 * those four. Draw fills and outlines them without caps, after clipping to the visible area.
 * Detect and DetectCrossPoint close the ring by repeating the first corner before using the line
 * helpers. Overloads that take raw point lists allow drawing and hit-testing without a
 * ShapeElement.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BradeRo
{
    public static class ShapeElement_Rectangle
    {
        public const string Name = "Rectangle";
        /// <summary>
        /// Example: (0,0) and (10,5) become (0,0), (10,0), (10,5), (0,5), walking the edges in
        /// order from the first corner.
        /// </summary>
        public static bool GetData(ShapePen PenData, bool PenIsFill, List<DblPoint> P, out ShapeElement DstData)
        {
            if (PenData == null || P == null || P.Count != 2)
            {
                DstData = null;
                return false;
            }
            List<DblPoint> list = new List<DblPoint>
            {
                new DblPoint(P[0].X, P[0].Y),
                new DblPoint(P[1].X, P[0].Y),
                new DblPoint(P[1].X, P[1].Y),
                new DblPoint(P[0].X, P[1].Y)
            };
            DstData = new ShapeElement(ShapeElementType.enRectangle, list, PenData, PenIsFill);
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
            // Returns the edge centres from GetLineCenter, plus the extra point it reports,
            // appended as the last mark.
            DblPoint tCenter;
            if (!ShapeElement_Utility.GetLineCenter(Element, out DstData, out tCenter))
            {
                DstData = null;
                return false;
            }
            DstData.Add(tCenter);
            return true;
        }
        public static bool Draw(double OffsetX, double OffsetY, ShapeElement Element, Graphics GraphicObj)
        {
            if (!CheckElement(Element))
            {
                return false;
            }
            return Draw(OffsetX, OffsetY, Element.Data, Element.PenData, GraphicObj);
        }
        /// <summary>
        /// Joins follow CapMidData as in ShapeCap: rounded for enRound, mitred otherwise. Only the
        /// count of four points is checked before drawing.
        /// </summary>
        public static bool Draw(double OffsetX, double OffsetY, IList<DblPoint> Data, ShapePen PenData, Graphics GraphicObj)
        {
            System.Drawing.Drawing2D.LineJoin tRound;

            if (PenData == null || !ShapeElement_Rectangle.CheckData(Data))
            {
                return false;
            }
            tRound = System.Drawing.Drawing2D.LineJoin.Miter;
            if (PenData.CapMidData.Type == ShapeCapData.CapType.enRound)
            {
                tRound = System.Drawing.Drawing2D.LineJoin.Round;
            }
            Pen tPen = new Pen(PenData.Color, (float)PenData.Width);
            tPen.Alignment = PenAlignment.Center;
            tPen.DashStyle = PenData.Style;
            tPen.LineJoin = tRound;
            Point[] array = new Point[Data.Count];
            for (int i = 0; i < array.Length; i++)
            {
                // The offset is added, then the value is rounded half away from zero, as in
                // ShapeElement_Polygon.Draw.
                double num = Math.Round(Data[i].X + OffsetX, 0, MidpointRounding.AwayFromZero);
                double num2 = Math.Round(Data[i].Y + OffsetY, 0, MidpointRounding.AwayFromZero);
                array[i] = new Point((int)num, (int)num2);
            }
            if (GraphicObj != null)
            {
                // Uses corners 0 and 2 as opposite corners and clips the box to just beyond the visible area.
                // This keeps huge off-screen coordinates out of GDI+, but it assumes the points
                // are still axis-aligned.
                Point P2 = array[0];
                Point P3 = array[2];
                Point p = new Point((int)GraphicObj.VisibleClipBounds.Left, (int)GraphicObj.VisibleClipBounds.Top);
                Point p2 = new Point((int)GraphicObj.VisibleClipBounds.Right, (int)GraphicObj.VisibleClipBounds.Bottom);
                Rectangle rectangle = Utility.GetRectangle(P2, P3);
                Rectangle rectangle2 = Utility.GetRectangle(p, p2);
                // The margin is the pen width rounded up plus one, so width 2.5 gives 4.
                int tMargin = (int)Math.Ceiling(tPen.Width) + 1;
                rectangle2.Inflate(tMargin, tMargin);
                rectangle.Intersect(rectangle2);
                // If the box lies entirely outside the inflated visible area, nothing is drawn and
                // false is returned.
                if (rectangle.IsEmpty)
                {
                    return false;
                }
                // The corners are rebuilt from the clipped box in the order top-left, top-right,
                // bottom-right, bottom-left.
                array[0] = new Point(rectangle.X, rectangle.Y);
                array[1] = new Point(rectangle.X + rectangle.Width, rectangle.Y);
                array[2] = new Point(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
                array[3] = new Point(rectangle.X, rectangle.Y + rectangle.Height);
            }
            if (GraphicObj != null)
            {
                // The fill goes first so the outline is painted over it. It is skipped for a
                // transparent fill colour or when FillMask is set.
                if (PenData.FillColor != Color.Transparent && !PenData.FillMask)
                {
                    GraphicObj.FillPolygon(new SolidBrush(PenData.FillColor), array);
                }
                // A zero-width or transparent pen skips the outline but the call still succeeds.
                if (tPen.Width != 0f && tPen.Color != Color.Transparent)
                {
                    GraphicObj.DrawPolygon(tPen, array);
                }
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
            return ShapeElement_Rectangle.Detect(OffsetX, OffsetY, Element.Data, Element.PenData, X, Y, out DataIndex);
        }
        public static bool Detect(double OffsetX, double OffsetY, IList<DblPoint> Data, ShapePen PenData, double X, double Y, out int DataIndex)
        {
            if (!CheckData(Data))
            {
                DataIndex = -1;
                return false;
            }
            // The first corner is appended so that DetectLine also tests the closing edge from
            // corner 3 back to corner 0.
            List<DblPoint> list = Utility_IList<DblPoint>.Copy(Data);
            list.Add(Data[0]);
            return ShapeElement_Utility.DetectLine(OffsetX, OffsetY, list, PenData, X, Y, out DataIndex);
        }
        public static bool DetectCrossPoint(double OffsetX, double OffsetY, ShapeElement Element, int DataIndex, ref double X, ref double Y)
        {
            if (!CheckElement(Element))
            {
                return false;
            }
            return ShapeElement_Rectangle.DetectCrossPoint(OffsetX, OffsetY, Element.Data, DataIndex, ref X, ref Y);
        }
        public static bool DetectCrossPoint(double OffsetX, double OffsetY, IList<DblPoint> Data, int DataIndex, ref double X, ref double Y)
        {
            if (!CheckData(Data))
            {
                return false;
            }
            // The same closed five-point ring as in Detect, so DataIndex refers to that ring.
            List<DblPoint> list = Utility_IList<DblPoint>.Copy(Data);
            list.Add(Data[0]);
            return ShapeElement_Utility.DetectLineCrossPoint(OffsetX, OffsetY, list, DataIndex, ref X, ref Y);
        }
        public static bool GetMaxMin(bool Original, double OffsetX, double OffsetY, ShapeElement Element, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (!CheckElement(Element))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }
            // Plain point bounds are used; rectangles are drawn without caps, so no cap geometry
            // is added.
            if (Original)
            {
                return ShapeElement_Utility.GetMaxMin(OffsetX, OffsetY, Element.OrgData, out MaxX, out MinX, out MaxY, out MinY);
            }
            return ShapeElement_Utility.GetMaxMin(OffsetX, OffsetY, Element.Data, out MaxX, out MinX, out MaxY, out MinY);
        }
        public static bool CheckElement(ShapeElement Element)
        {
            if (Element == null || Element.Type != ShapeElementType.enRectangle || Element.Data == null || Element.Data.Count != 4 || Element.PenData == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only the count is checked; point order and alignment are not.
        /// </summary>
        public static bool CheckData(IList<DblPoint> Data)
        {
            if (Data == null || Data.Count != 4)
            {
                return false;
            }
            return true;
        }
    }
}
