/*
 * Static helpers for shape elements: a type-dispatching factory, pointer hit-tests for polylines
 * and elliptical arcs, snapping onto a segment or ellipse, bounding boxes, marker drawing and
 * degree-based angle math. GetLineArea turns each segment into a closed polygon; DetectLine
 * reports the hit segment's index, which DetectLineCrossPoint uses to snap the pointer onto it.
 * Arc code reads points by position: Data[2] and Data[3] are opposite corners of the ellipse box,
 * Data[0] and Data[1] set start and end angles about its center, Data[4].X the direction. Angles
 * are degrees in [0, 360), as the quadrant helpers assume; no state is kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace BradeRo
{
    public static class ShapeElement_Utility
    {
        /// <summary>
        /// 요소 생성
        /// </summary>
        public static bool CreateElement(ShapeElementType Type, ShapePen Pen, List<DblPoint> Data, out ShapeElement Element)
        {
            // Stays false for any type the switch does not handle, so unknown types report failure
            // with a null Element.
            bool Status = false;

            // Each known type forwards Pen and Data to that element class's GetData with the same
            // false flag, and its result becomes the return value; only the dot case also passes
            // Type along.
            switch (Type)
            {
                case ShapeElementType.enDot:
                    Status = ShapeElement_Dot.GetData(Type, Pen, false, Data, out Element);
                    break;
                case ShapeElementType.enLine:
                    Status = ShapeElement_Line.GetData(Pen, false, Data, out Element);
                    break;
                case ShapeElementType.enRectangle:
                    Status = ShapeElement_Rectangle.GetData(Pen, false, Data, out Element);
                    break;
                case ShapeElementType.enPolygon:
                    Status = ShapeElement_Polygon.GetData(Pen, false, Data, out Element);
                    break;
                case ShapeElementType.enClosedPolygon:
                    Status = ShapeElement_ClosedPolygon.GetData(Pen, false, Data, out Element);
                    break;
                case ShapeElementType.enArc:
                    Status = ShapeElement_Arc.GetData(Pen, false, Data, out Element);
                    break;
                case ShapeElementType.enPolygonExp:
                    Status = ShapeElement_PolygonExp.GetData(Pen, false, Data, out Element);
                    break;
                default:
                    Element = null;
                    break;
            }

            return Status;
        }

        /// <summary>
        /// 요소 추가
        /// </summary>
        public static bool AddElement(ShapeElement Element, ref ShapeTip Tip)
        {
            // A null element is rejected before Tip is touched, so an existing tip is never
            // altered by a failed add.
            if (Element == null)
            {
                return false;
            }

            // Tip is passed by ref because a missing tip is replaced by a new one holding just
            // this element, and the caller's variable then points to it; otherwise
            // ShapeTip.AddData decides success.
            if (Tip == null)
            {
                List<ShapeElement> ListElement = new List<ShapeElement>() { Element };
                Tip = new ShapeTip(ListElement);
                return true;
            }
            else
            {
                return Tip.AddData(Element);
            }
        }

        /// <summary>
        /// 톱라인 중심 찾기
        /// </summary>
        public static bool GetLineCenter(ShapeElement Element, out List<DblPoint> DstData, out DblPoint LastData)
        {
            // At least two points are needed to form a segment; on failure both outputs are still
            // assigned, an empty list and a default point.
            if(Element == null || Element.Data.Count <= 1)
            {
                DstData = new List<DblPoint>();
                LastData = new DblPoint();
                return false;
            }

            DstData = new List<DblPoint>();

            DblPoint SrcData = Element.Data[0];
            // Walks consecutive pairs, so n points give n-1 midpoints in segment order. Example:
            // (0,0), (4,0), (4,2) yield (2,0) and (4,1).
            for(int i=1; i<Element.Data.Count; i++)
            {
                DstData.Add(new DblPoint((SrcData.X + Element.Data[i].X) / 2, (SrcData.Y + Element.Data[i].Y) / 2));
                SrcData = Element.Data[i];
            }
            // Midpoint of the first and last points, i.e. of the segment that would close the
            // path; for the example above that is (2,1).
            LastData = new DblPoint((Element.Data.First().X + Element.Data.Last().X) / 2, (Element.Data.First().Y + Element.Data.Last().Y) / 2);
            return true;
        }

        /// <summary>
        /// 선 요색 영역 표시
        /// </summary>
        public static bool DrawLineArea(double OffsetX, double OffsetY, ShapeElement Element, Graphics GraphicObj)
        {
            if (GraphicObj == null)
            {
                return false;
            }

            // The dotted pen is created up front and disposed on both return paths below,
            // including the early failure.
            Pen PenData = new Pen(ShapeConst.DetectPenColor, (float)(ShapeConst.DetectPenWidth));
            PenData.DashStyle = DashStyle.Dot;

            List<Point[]> DetectData;
            // Fails when the element has fewer than two points, in which case nothing is drawn.
            if(!GetLineArea(OffsetX, OffsetY, Element, out DetectData))
            {
                PenData.Dispose();
                return false;
            }

            foreach(var Data in DetectData)
            {
                GraphicObj.DrawLines(PenData, Data);
            }
            PenData.Dispose();
            return true;
        }

        /// <summary>
        /// 선에서 충돌 확인
        /// </summary>
        public static bool DetectLine(double OffsetX, double OffsetY, ShapeElement Element, double X, double Y, out int DataIndex)
        {
            // The pointer is truncated to whole pixels before the polygon test, and DataIndex is
            // the first segment whose area contains it; segment i runs from Data[i] to Data[i +
            // 1], the same index DetectLineCrossPoint expects.
            List<Point[]> DetectData;
            if (GetLineArea(OffsetX, OffsetY, Element, out DetectData))
            {
                for (DataIndex = 0; DataIndex < DetectData.Count; DataIndex++)
                {
                    var Data = DetectData[DataIndex];
                    if (Utility.IsPointInPolygon(new Point((int)(X), (int)(Y)), Data) == true)
                    {
                        return true;
                    }
                }
            }
            // Reached when no polygon contains the point or the area could not be built; -1 marks
            // no hit.
            DataIndex = -1;
            return false;
        }

        /// <summary>
        /// Same search as the element overload, working on a bare point list and pen instead of an
        /// element.
        /// </summary>
        public static bool DetectLine(double OffsetX, double OffsetY, IList<DblPoint> Data, ShapePen PenData, double X, double Y, out int DataIndex)
        {
            List<Point[]> DetectData;
            if (GetLineArea(OffsetX, OffsetY, Data, PenData, out DetectData))
            {
                for (DataIndex = 0; DataIndex < DetectData.Count; DataIndex++)
                {
                    var Data1 = DetectData[DataIndex];
                    if (Utility.IsPointInPolygon(new Point((int)(X), (int)(Y)), Data1) == true)
                    {
                        return true;
                    }
                }
            }
            DataIndex = -1;
            return false;
        }

        /// <summary>
        /// 선 영역 찾기
        /// </summary>
        public static bool GetLineArea(double OffsetX, double OffsetY, ShapeElement Element, out List<Point[]> DetectData)
        {
            // Guards the element before its Data and PenData are handed to the list overload.
            if(Element == null || Element.Data == null || Element.Data.Count <=1)
            {
                DetectData = null;
                return false;
            }

            return GetLineArea(OffsetX, OffsetY, Element.Data, Element.PenData, out DetectData);
        }

        /// <summary>
        /// 선 영역 찾기
        /// </summary>
        public static bool GetLineArea(double OffsetX, double OffsetY, IList<DblPoint> Data, ShapePen PenData, out List<Point[]> DetectData)
        {
            if (Data == null || Data.Count <= 1)
            {
                DetectData = null;
                return false;
            }

            // Offsets are applied to copies, so the caller's points are never shifted.
            List<DblPoint> CopyData = new List<DblPoint>();
            for (int i = 0; i < Data.Count; i++)
            {
                CopyData.Add(new DblPoint(Data[i].X + OffsetX, Data[i].Y + OffsetY));
            }

            // The hit width is at least ShapeConst.DetectSize and grows to the pen width when the
            // pen is thicker, so thick lines stay clickable over their whole stroke.
            double DetectSize = ShapeConst.DetectSize;
            if (DetectSize < PenData.Width)
            {
                DetectSize = PenData.Width;
            }
            DetectData = new List<Point[]>();
            // One polygon per consecutive pair of points, so n points give n-1 polygons whose list
            // index equals the segment index.
            for (int i = 0; i < CopyData.Count - 1; i++)
            {
                Point[] Data1 = Utility.GetExpandedRect(CopyData[i], CopyData[i + 1], DetectSize);
                // The expanded rectangle is copied into an array one longer with its first corner
                // repeated at the end, so DrawLines strokes a closed outline; the same closed
                // array goes to IsPointInPolygon.
                Point[] SrcData = new Point[Data1.Length + 1];
                for (int j = 0; j < SrcData.Length - 1; j++)
                {
                    SrcData[j] = Data1[j];
                }
                SrcData[SrcData.Length - 1] = Data1[0];
                DetectData.Add(SrcData);
            }
            return true;
        }

        /// <summary>
        /// 선에서 충돌 누름점 찾기
        /// </summary>
        public static bool DetectLineCrossPoint(double OffsetX, double OffsetY, ShapeElement Element, int DataIndex, ref double X, ref double Y)
        {
            // DataIndex must leave room for DataIndex + 1; when the check fails, X and Y keep
            // their input values.
            if (Element == null || Element.Data == null || Element.Data.Count <= 1 || DataIndex >= Element.Data.Count - 1)
            {
                return false;
            }
            DblPoint P1 = new DblPoint(Element.Data[DataIndex].X + OffsetX, Element.Data[DataIndex].Y + OffsetY);
            DblPoint P2 = new DblPoint(Element.Data[DataIndex + 1].X + OffsetX, Element.Data[DataIndex + 1].Y + OffsetY);

            DblPoint Src = new DblPoint(X, Y);
            DblPoint Cross;
            // Projects the pointer onto the segment line; both segment ends are shifted by the
            // offset first, so the result in X and Y is in the same offset space as the input
            // pointer.
            Utility.IntersectPointToLine(P1, P2, Src, out Cross);

            X = Cross.X;
            Y = Cross.Y;

            return true;
        }

        /// <summary>
        /// List-based twin of the overload above, with the same bounds check and projection.
        /// </summary>
        public static bool DetectLineCrossPoint(double OffsetX, double OffsetY, IList<DblPoint> Data, int DataIndex, ref double X, ref double Y)
        {
            if (Data == null || Data.Count <= 1 || DataIndex >= Data.Count - 1)
            {
                return false;
            }
            DblPoint P1 = new DblPoint(Data[DataIndex].X + OffsetX, Data[DataIndex].Y + OffsetY);
            DblPoint P2 = new DblPoint(Data[DataIndex + 1].X + OffsetX, Data[DataIndex + 1].Y + OffsetY);

            DblPoint Src = new DblPoint(X, Y);
            DblPoint Cross;
            Utility.IntersectPointToLine(P1, P2, Src, out Cross);

            X = Cross.X;
            Y = Cross.Y;

            return true;
        }

        /// <summary>
        /// 최대 최수 좌표 찾기
        /// </summary>
        public static bool GetMaxMin(double OffsetX, double OffsetY, IList<DblPoint> Data,
            out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            // Empty or null input clears the outputs through ClearMaxMin and returns false.
            if (Data == null || Data.Count == 0)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }
            else
            {
                // Extremes are found on the raw points and the offset is added afterwards, which
                // is equivalent because a translation does not change which point is extreme.
                if (!Utility.GetMaxMin(Data, out MaxX, out MinX, out MaxY, out MinY))
                {
                    Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                    return false;
                }
                MaxX += OffsetX;
                MinX += OffsetX;
                MaxY += OffsetY;
                MinY += OffsetY;
                return true;
            }
        }

        /// <summary>
        /// Same body as the IList overload; a List argument binds here because it is the more
        /// specific parameter type.
        /// </summary>
        public static bool GetMaxMin(double OffsetX, double OffsetY, List<DblPoint> Data,
            out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (Data == null || Data.Count == 0)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }
            else
            {
                if (!Utility.GetMaxMin(Data, out MaxX, out MinX, out MaxY, out MinY))
                {
                    Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                    return false;
                }
                MaxX += OffsetX;
                MinX += OffsetX;
                MaxY += OffsetY;
                MinY += OffsetY;
                return true;
            }
        }

        /// <summary>
        /// 활에서 충돌 확인
        /// </summary>
        public static bool DetectArc(double OffsetX, double OffsetY, ShapeElement Element, double X, double Y, out int DataIndex)
        {
            // Arc elements carry exactly ShapeConst.ArcParamCount points; any other count is
            // treated as no hit.
            if (Element == null || Element.Data == null || Element.Data.Count != ShapeConst.ArcParamCount)
            {
                DataIndex = -1;
                return false;
            }

            // Pointer position relative to the ellipse center in offset space; the center is the
            // midpoint of the box corners Data[2] and Data[3].
            double dXVal = X - (Element.Data[2].X + Element.Data[3].X) / 2 - OffsetX;
            double dYVal = Y - (Element.Data[2].Y + Element.Data[3].Y) / 2 - OffsetY;
            double Angle;
            GetAngle(dXVal, dYVal, out Angle);

            // Center and endpoints are all unshifted, so the start and end angles measured here
            // match the offset-space angle of the pointer above.
            DblPoint Center = new DblPoint((Element.Data[2].X + Element.Data[3].X) / 2, (Element.Data[2].Y + Element.Data[3].Y) / 2);
            DblPoint ValueS = Element.Data[0];
            DblPoint ValueE = Element.Data[1];

            double StartAngle;
            GetAngle(ValueS, Center, out StartAngle);
            double EndAngle;
            GetAngle(ValueE, Center, out EndAngle);

            // First rejects pointers whose direction from the center lies outside the arc's
            // angular span; Data[4].X selects which way the span runs from start to end.
            if (!CheckAngleContains(StartAngle, EndAngle, Element.Data[4].X, Angle))
            {
                DataIndex = -1;
                return false;
            }


            List<Rectangle> DetectData;
            if (GetArcArea(OffsetX, OffsetY, Element, out DetectData))
            {
                // Two rectangles mean an outer ellipse grown by the hit width and an inner one
                // shrunk by it; the pointer must lie between them.
                if (DetectData.Count == 2)
                {
                    double Height;

                    //바깥쪽
                    Height = dYVal * DetectData[0].Width / DetectData[0].Height;

                    double dX = DetectData[0].Width / 2.0;
                    if (dX * dX < dXVal * dXVal + Height * Height)
                    {
                        DataIndex = -1;
                        return false;
                    }

                    //안쪽
                    Height = dYVal * DetectData[1].Width / DetectData[1].Height;
                    // With an inner 80x30 ellipse the same pointer gives Height ≈ 53.3 and 2844 >
                    // 1600, so it lies outside the inner ellipse and counts as a hit.
                    dX = DetectData[1].Width / 2.0;
                    if (dX * dX > dXVal * dXVal + Height * Height)
                    {
                        DataIndex = -1;
                        return false;
                    }

                    DataIndex = 0;
                    return true;
                }
                else
                {
                    // When the inner ellipse was dropped as too thin, the fallback is a plain box
                    // test against the outer rectangle with the pointer truncated to pixels.
                    if (DetectData[0].Contains((int)(X), (int)(Y)) == true)
                    {
                        DataIndex = 0;
                        return true;
                    }
                }
            }
            DataIndex = -1;
            return false;
        }

        /// <summary>
        /// 호 영역 찾기
        /// </summary>
        public static bool GetArcArea(double OffsetX, double OffsetY, ShapeElement Element, out List<Rectangle> DetectData)
        {
            if (Element == null || Element.Data == null || Element.Data.Count != ShapeConst.ArcParamCount)
            {
                DetectData = null;
                return false;
            }

            // The ellipse box comes from the two corner points, with the offset applied by
            // GetRectangle.
            List<DblPoint> ListData = new List<DblPoint>() { Element.Data[2], Element.Data[3] };
            Rectangle BoundaryRect;
            if(!Utility.GetRectangle(OffsetX, OffsetY, ListData, out BoundaryRect))
            {
                DetectData = null;
                return false;
            }

            // As for lines, the hit width is DetectSize or the pen width, whichever is larger.
            double DetectSize = ShapeConst.DetectSize;
            if (DetectSize < Element.PenData.Width)
            {
                DetectSize = Element.PenData.Width;
            }

            // The outer rectangle grows each side by half the hit width and the inner one shrinks
            // by the same amount, with truncation to int. Example: box (10,10,100,60) and width 6
            // give (7,7,106,66) and (13,13,94,54).
            DetectData = new List<Rectangle>() {
                new Rectangle((int)(BoundaryRect.X - DetectSize / 2), (int)(BoundaryRect.Y - DetectSize / 2), (int)(BoundaryRect.Width + DetectSize), (int)(BoundaryRect.Height + DetectSize)),
                new Rectangle((int)(BoundaryRect.X + DetectSize / 2), (int)(BoundaryRect.Y + DetectSize / 2), (int)(BoundaryRect.Width - DetectSize), (int)(BoundaryRect.Height - DetectSize))
            };

            // An inner rectangle with no positive width or height is removed, so callers receive
            // one rectangle instead of two.
            if (DetectData[1].Width < DoubleUtil.EPS || DetectData[1].Height < DoubleUtil.EPS)
            {
                DetectData.RemoveAt(1);
            }

            return true;
        }

        /// <summary>
        /// 타원에서 충돌 누름점 찾기
        /// </summary>
        public static bool DetectEllipseCrossPoint(double OffsetX, double OffsetY, ShapeElement Element, double X, double Y, out DblPoint Cross)
        {
            // Snaps the pointer onto the ellipse outline along the ray from the center through the
            // pointer, using only the box corners Data[2] and Data[3].
            if (Element == null || Element.Data == null || Element.Data.Count != ShapeConst.ArcParamCount)
            {
                Cross = new DblPoint();
                return false;
            }


            // The direction is measured in offset space, matching the offset GetEllipseCrossPoint
            // applies to its result.
            double dXVal = X - (Element.Data[2].X + Element.Data[3].X) / 2 - OffsetX;
            double dYVal = Y - (Element.Data[2].Y + Element.Data[3].Y) / 2 - OffsetY;
            double Angle;
            GetAngle(dXVal, dYVal, out Angle);

            if (!GetEllipseCrossPoint(OffsetX, OffsetY, new List<DblPoint>() { Element.Data[2], Element.Data[3]}, Angle, out Cross))
            {
                Cross = new DblPoint();
                return false;
            }


            return true;
        }

        /// <summary>
        /// Finds the point on the axis-aligned ellipse bounded by two corner points that lies in
        /// direction Angle from the center; the result includes the offset.
        /// </summary>
        public static bool GetEllipseCrossPoint(double OffsetX, double OffsetY, List<DblPoint> Data, double Angle, out DblPoint Cross)
        {
            if (Data == null || Data.Count != 2)
            {
                Cross = new DblPoint();
                return false;
            }

            double MaxX;
            double MinX;
            double MaxY;
            double MinY;
            if (!Utility.GetMaxMin(new List<DblPoint>() { Data[0], Data[1] }, out MaxX, out MinX, out MaxY, out MinY))
            {
                Cross = new DblPoint();
                return false;
            }

            // Semi-axes are half the box extents, so the corner order does not matter.
            double dRadiusX = (MaxX - MinX) / 2;
            double dRadiusY = (MaxY - MinY) / 2;

            Cross = new DblPoint();

            // Angles within 0.5° of an axis snap to it and use the radius directly, which avoids
            // the tangent growing without bound near 90° and 270°; quadrant 0 is +X, 1 is +Y, 2 is
            // -X, 3 is -Y.
            if (CheckSquareAngle(ref Angle))
            {
                switch (GetQuad(Angle))
                {
                    case 0:
                        Cross.X = dRadiusX;
                        Cross.Y = 0;
                        break;
                    case 1:
                        Cross.X = 0;
                        Cross.Y = dRadiusY;
                        break;
                    case 2:
                        Cross.X = -dRadiusX;
                        Cross.Y = 0;
                        break;
                    case 3:
                        Cross.X = 0;
                        Cross.Y = -dRadiusY;
                        break;
                    default:
                        Cross = new DblPoint();
                        return false;
                }
            }
            else
            {
                double Tan;
                int Quad;
                // GetTan folds the angle into its first-quadrant reference angle, so Tan is
                // non-negative and Quad says which signs to restore.
                if(!GetTan(Angle, out Tan, out Quad))
                {
                    Cross = new DblPoint();
                    return false;
                }

                // Intersecting y = t·x with x²/a² + y²/b² = 1 gives x = ab / sqrt(b² + a²t²) and y
                // = t·x. Example: a = 4, b = 2, 45° gives x = y ≈ 1.79, which satisfies the
                // ellipse equation.
                double dTemp = dRadiusY * dRadiusY + dRadiusX * dRadiusX * Tan * Tan;
                dTemp = Math.Sqrt(dTemp);

                Cross.X = dRadiusX * dRadiusY / dTemp;
                Cross.Y = dRadiusX * dRadiusY * Tan / dTemp;

                // Restores signs by quadrant: 90–180° has negative X, 180–270° both negative,
                // 270–360° negative Y.
                switch (Quad)
                {
                    case 1:
                        Cross.X = -Cross.X;
                        break;
                    case 2:
                        Cross.X = -Cross.X;
                        Cross.Y = -Cross.Y;
                        break;
                    case 3:
                        Cross.Y = -Cross.Y;
                        break;
                    case 0:
                        break;
                    default:
                        Cross = new DblPoint();
                        return false;
                }
            }
            // Converts from center-relative to absolute coordinates; the center is the box minimum
            // plus the radius, then the offset is added.
            Cross.X += MinX + OffsetX + dRadiusX;
            Cross.Y += MinY + OffsetY + dRadiusY;

            return true;
        }

        /// <summary>
        /// 호 점 이동 찾기
        /// </summary>
        public static bool GetArcPointMove(int Index, double OffsetX, double OffsetY, ShapeElement Element, double X, double Y, out DblPoint Delta)
        {
            // Delta is how far to move endpoint Index (0 or 1) so that it lands on the ellipse
            // under the pointer; any other Index returns true with a zero Delta.
            if (Element == null || Element.Data == null || Element.Data.Count != ShapeConst.ArcParamCount)
            {
                Delta = new DblPoint();
                return false;
            }

            DblPoint Cross;
            if (!DetectEllipseCrossPoint(OffsetX, OffsetY, Element, X, Y, out Cross))
            {
                Delta = new DblPoint();
                return false;
            }

            Delta = new DblPoint();
            // The offset is removed so Cross is in the same unshifted space as Element.Data.
            Cross.X -= OffsetX;
            Cross.Y -= OffsetY;
            if (Index == 0)
            {
                Delta.X = Cross.X - Element.Data[0].X;
                Delta.Y = Cross.Y - Element.Data[0].Y;

                double dDeltaX = Element.Data[1].X - Cross.X;
                double dDeltaY = Element.Data[1].Y - Cross.Y;
                // When the new position comes within DetectSize of the other endpoint on both
                // axes, Delta is extended to land exactly on it. Example: other end (50,20), Cross
                // (48,21), DetectSize 5 adds (2,-1), so the moved point ends at (50,20).
                if (Math.Abs(dDeltaX) <= ShapeConst.DetectSize && Math.Abs(dDeltaY) <= ShapeConst.DetectSize)
                {
                    Delta.X += dDeltaX;
                    Delta.Y += dDeltaY;
                }
            }
            if (Index == 1)
            {
                // Mirror of the Index 0 case for the second endpoint, snapping to the first one.
                Delta.X = Cross.X - Element.Data[1].X;
                Delta.Y = Cross.Y - Element.Data[1].Y;

                double dDeltaX = Element.Data[0].X - Cross.X;
                double dDeltaY = Element.Data[0].Y - Cross.Y;
                if (Math.Abs(dDeltaX) <= ShapeConst.DetectSize && Math.Abs(dDeltaY) <= ShapeConst.DetectSize)
                {
                    Delta.X += dDeltaX;
                    Delta.Y += dDeltaY;
                }
            }

            return true;
        }

        /// <summary>
        /// 호에서 최대 최소 좌표 찾기
        /// </summary>
        public static bool GetArcMaxMin(double OffsetX, double OffsetY, IList<DblPoint> Data, ShapePen PenData,
            out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            // Bounding box of an arc: its two endpoints plus every axis extreme of the ellipse
            // that the sweep passes through, widened to the center for filled arcs.
            if (Data == null || Data.Count != ShapeConst.ArcParamCount || PenData == null)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            DblPoint Center = new DblPoint((Data[2].X + Data[3].X) / 2, (Data[2].Y + Data[3].Y) / 2);

            double StartAngle;
            GetAngle(Data[0], Center, out StartAngle);
            double EndAngle;
            GetAngle(Data[1], Center, out EndAngle);

            // GetAngle returns [0, 360), so both quadrants start in 0–3.
            int StartQuad = GetQuad(StartAngle);
            int EndQuad = GetQuad(EndAngle);

            // With a zero flag the walk runs from start to end with increasing angle; EndQuad
            // gains 4 when that walk wraps past 0° or the angles are equal (full ellipse), so
            // EndQuad - StartQuad counts the axis boundaries crossed.
            if (Data[4].X == 0)
            {
                if (StartAngle > EndAngle)
                {
                    EndQuad += 4;
                }
                else if (StartAngle == EndAngle)
                {
                    EndQuad += 4;
                }
            }
            else
            {
                // For a nonzero flag the quadrants swap so the same increasing walk runs from end
                // to start. Example: flag 0, start 300° (quadrant 3), end 30° (quadrant 0) gives
                // EndQuad 4, adding only the +X extreme.
                int dTemp = StartQuad;
                StartQuad = EndQuad;
                EndQuad = dTemp;

                if (StartAngle < EndAngle)
                {
                    EndQuad += 4;
                }
                else if (StartAngle == EndAngle)
                {
                    EndQuad += 4;
                }
            }

            double MaxXVal, MinXVal, MaxYVal, MinYVal;
            if(!Utility.GetMaxMin(new List<DblPoint>() { Data[2], Data[3]},
                out MaxXVal, out MinXVal, out MaxYVal, out MinYVal))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            double dRadiusX = (MaxXVal - MinXVal) / 2;
            double dRadiusY = (MaxYVal - MinYVal) / 2;

            // A degenerate ellipse whose larger radius is below EPS yields a 1x1 box at its corner
            // instead of the axis walk.
            if (dRadiusX >= dRadiusY)
            {
                if (dRadiusX < DoubleUtil.EPS)
                {
                    MaxX = MinXVal + OffsetX + 1;
                    MinX = MinXVal + OffsetX;
                    MaxY = MinYVal + OffsetY + 1;
                    MinY = MinYVal + OffsetY;
                    return true;
                }
            }
            else
            {
                if (dRadiusY < DoubleUtil.EPS)
                {
                    MaxX = MinXVal + OffsetX + 1;
                    MinX = MinXVal + OffsetX;
                    MaxY = MinYVal + OffsetY + 1;
                    MinY = MinYVal + OffsetY;
                    return true;
                }
            }

            // dMinRadius holds the larger radius and dRadiusRatio the smaller over the larger;
            // axis points are placed on a circle of the larger radius and the other axis is scaled
            // by the ratio afterwards.
            double dMinRadius = dRadiusX;
            double dRadiusRatio = dRadiusY / dRadiusX;
            bool bXRadius = true;

            if (dRadiusX < dRadiusY)
            {
                dMinRadius = dRadiusY;
                dRadiusRatio = dRadiusX / dRadiusY;
                bXRadius = false;
            }

            List<DblPoint> ListData = new List<DblPoint>();
            // Each case adds the axis points at the boundaries crossed in increasing angle order:
            // 90° is (0, r), 180° is (-r, 0), 270° is (0, -r), 360° is (r, 0); a sweep crossing
            // four boundaries gets all four.
            switch (StartQuad)
            {
                case 0:
                    switch (EndQuad)
                    {
                        case 0:
                            break;
                        case 1:
                            ListData.Add(new DblPoint(0, dMinRadius));
                            break;
                        case 2:
                            ListData.Add(new DblPoint(0, dMinRadius));
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            break;
                        case 3:
                            ListData.Add(new DblPoint(0, dMinRadius));
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            break;
                        default:
                            ListData.Add(new DblPoint(0, dMinRadius));
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            break;
                    }
                    break;
                case 1:
                    switch (EndQuad)
                    {
                        case 1:
                            break;
                        case 2:
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            break;
                        case 3:
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            break;
                        case 4:
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            break;
                        default:
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            ListData.Add(new DblPoint(0, dMinRadius));
                            break;
                    }
                    break;
                case 2:
                    switch (EndQuad)
                    {
                        case 2:
                            break;
                        case 3:
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            break;
                        case 4:
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            break;
                        case 5:
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            ListData.Add(new DblPoint(0, dMinRadius));
                            break;
                        default:
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            ListData.Add(new DblPoint(0, dMinRadius));
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            break;
                    }
                    break;
                case 3:
                    switch (EndQuad)
                    {
                        case 3:
                            break;
                        case 4:
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            break;
                        case 5:
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            ListData.Add(new DblPoint(0, dMinRadius));
                            break;
                        case 6:
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            ListData.Add(new DblPoint(0, dMinRadius));
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            break;
                        default:
                            ListData.Add(new DblPoint(dMinRadius, 0));
                            ListData.Add(new DblPoint(0, dMinRadius));
                            ListData.Add(new DblPoint(-dMinRadius, 0));
                            ListData.Add(new DblPoint(0, -dMinRadius));
                            break;
                    }
                    break;
                default:
                    Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                    return false;
            }

            // Assigning members of the foreach variable compiles only because DblPoint is a
            // reference type, so these freshly built points are updated in place: the shorter axis
            // is scaled, then moved to the absolute center.
            foreach (DblPoint Src in ListData)
            {
                if (bXRadius)
                {
                    Src.Y *= dRadiusRatio;
                }
                else
                {
                    Src.X *= dRadiusRatio;
                }

                Src.X += MinXVal + dRadiusX;
                Src.Y += MinYVal + dRadiusY;
            }

            //처음 점과 마지막 점 추가
            ListData.Add(Data[0]);
            // The endpoints are added as-is; they are only read afterwards.
            ListData.Add(Data[1]);

            // Extremes over axis points and endpoints give the outline's box.
            if (!Utility.GetMaxMin(ListData, out MaxX, out MinX, out MaxY, out MinY))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            // The box is rebuilt from its two corners; when FillColor is not Transparent the
            // center is added too, so a filled region reaching the center stays inside the box.
            ListData = new List<DblPoint>() { new DblPoint(MinX, MinY), new DblPoint(MaxX, MaxY)};
            if (PenData.FillColor != Color.Transparent)
            {
                //내부가 채워졌으면 중심 추가
                ListData.Add(new DblPoint(MinXVal + dRadiusX, MinYVal + dRadiusY));
            }

            if (!Utility.GetMaxMin(ListData, out MaxX, out MinX, out MaxY, out MinY))
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }

            // The offset is applied once at the end, after all extremes are known.
            MaxX += OffsetX;
            MinX += OffsetX;
            MaxY += OffsetY;
            MinY += OffsetY;

            return true;
        }

        /// <summary>
        /// 방향 (0:SH, 1:XD)
        /// </summary>
        public static int GetArcRotate(ShapeElement Element)
        {
            // Starts from the sign of Data[7].Y, then flips once for each axis on which the
            // Data[3] - Data[2] span has the opposite sign from the OrgData span; mirroring on
            // both axes flips twice and cancels. Needs at least eight Data points and four OrgData
            // points, and a zero span counts as non-negative.
            int iRotat = 0;
            if (Element.Data[7].Y < 0) { iRotat = 1; }
            if ((Element.OrgData[3].X - Element.OrgData[2].X >= 0 && Element.Data[3].X - Element.Data[2].X >= 0) == false &&
                (Element.OrgData[3].X - Element.OrgData[2].X < 0 && Element.Data[3].X - Element.Data[2].X < 0) == false)
            {
                if (iRotat == 1)
                {
                    iRotat = 0;
                }
                else
                {
                    iRotat = 1;
                }
            }

            if ((Element.OrgData[3].Y - Element.OrgData[2].Y >= 0 && Element.Data[3].Y - Element.Data[2].Y >= 0) == false &&
                (Element.OrgData[3].Y - Element.OrgData[2].Y < 0 && Element.Data[3].Y - Element.Data[2].Y < 0) == false)
            {
                if (iRotat == 1)
                {
                    iRotat = 0;
                }
                else
                {
                    iRotat = 1;
                }
            }
            return iRotat;
        }

        /// <summary>
        /// 마크 그리기
        /// </summary>
        public static void DrawMarker(Graphics GraphicObj, ShapeMarkerStyle Type, Color MarkerColor, Color OutLineColor, 
            int X, int Y, int Width, int Height)
        {
            // A one-pixel pen centered on the path, used for every shape's outline and disposed at
            // the end.
            Pen PenVarker = new Pen(MarkerColor, 1);
            PenVarker.Alignment = PenAlignment.Center;
            PenVarker.DashStyle = DashStyle.Solid;

            int Border = 1;

            //테두리 표시
            if (OutLineColor != Color.Transparent)
            {
                // The outline is a filled rectangle one pixel larger on every side plus one extra
                // pixel, since DrawRectangle covers Width + 1 pixels. Example: X 10, Width 6 fills
                // 9 through 17 under a marker stroked over 10 through 16.
                GraphicObj.FillRectangle(new SolidBrush(OutLineColor), X - Border, Y - Border, Width + Border*2 + 1, Height + Border*2 + 1);
            }

            // Solid shapes are stroked and then filled in the same color; the two cross styles
            // only stroke lines, and an unhandled style draws just the outline rectangle.
            switch (Type)
            {
                case ShapeMarkerStyle.enCircle:
                    GraphicObj.DrawEllipse(PenVarker, X, Y, Width, Height);
                    GraphicObj.FillEllipse(new SolidBrush(MarkerColor), X, Y, Width, Height);
                    break;
                case ShapeMarkerStyle.enSquare:
                    GraphicObj.DrawRectangle(PenVarker, X, Y, Width, Height);
                    GraphicObj.FillRectangle(new SolidBrush(MarkerColor), X, Y, Width, Height);
                    break;
                case ShapeMarkerStyle.enTriangle:
                    Point[] PointData = new Point[] {
                    new Point((int)(X + Width/2), Y),
                    new Point((int)(X + Width), (int)(Y + Height)),
                    new Point(X, (int)(Y + Height))};
                    GraphicObj.DrawPolygon(PenVarker, PointData);
                    GraphicObj.FillPolygon(new SolidBrush(MarkerColor), PointData);
                    break;
                case ShapeMarkerStyle.enSquareCross:
                    // Plus-shaped marker through the horizontal and vertical midpoints, as opposed
                    // to the diagonal enCross below.
                    GraphicObj.DrawLine(PenVarker, new Point((int)(X + Width / 2), Y), new Point(X + Width / 2, Y + Height));
                    GraphicObj.DrawLine(PenVarker, new Point(X, (int)(Y + Height / 2)), new Point(X + Width, Y + Height / 2));
                    break;
                case ShapeMarkerStyle.enCross:
                    GraphicObj.DrawLine(PenVarker, new Point(X, Y), new Point(X + Width, Y + Height));
                    GraphicObj.DrawLine(PenVarker, new Point(X + Width, Y), new Point(X, Y + Height));
                    break;
            }
            PenVarker.Dispose();
        }

        /// <summary>
        /// 각도 찾기
        /// </summary>
        public static void GetAngle(DblPoint Data, DblPoint Center, out double Angle)
        {
            // Angle of the vector from Center to Data, measured by the raw overload.
            GetAngle(Data.X - Center.X, Data.Y - Center.Y, out Angle);
        }

        public static void GetAngle(DblPoint Data, out double Angle)
        {
            GetAngle(Data.X, Data.Y, out Angle);
        }

        public static void GetAngle(double X, double Y, out double Angle)
        {
            // Atan2 gives -180 to 180 degrees; negatives are moved up by 360 so the result lies in
            // [0, 360). Example: (0, -1) gives -90, stored as 270.
            Angle = Math.Atan2(Y, X) * 180 / Math.PI;

            if (Angle < 0)
            {
                Angle += 360;
            }
            if (Angle >= 360)
            {
                Angle -= 360;
            }
        }
        public static int GetQuad(double Angle)
        {
            // The cast truncates before the division, so 89.9 gives 0 and 179.9 gives 1; negative
            // angles also truncate toward zero, so callers pass normalized angles.
            return (int)Angle / 90;
        }

        public static bool GetTan(double Angle, out double Tan, out int Quad)
        {
            // Normalizes first, then counts whole 90° steps to get the quadrant and folds the
            // angle into its reference angle. Example: 120° gives Quad 1, reference 60°, Tan ≈
            // 1.732; the caller restores signs. Always returns true.
            CheckAngle(ref Angle);
            Quad = 0;
            for (double i = Angle; i >= 90; i -= 90)
            {
                Quad += 1;
            }

            switch (Quad)
            {
                case 1: Angle = 180 - Angle; break;
                case 2: Angle -= 180; break;
                case 3: Angle = 360 - Angle; break;
                case 0: break;
            }

            Tan = Math.Tan(Angle / 180 * Math.PI);
            return true;
        }

        public static void CheckAngle(ref double Angle)
        {
            // Loops rather than a single step, so any multiple of 360 is removed. Example: -450
            // becomes 270 and 725 becomes 5.
            while (Angle < 0)
            {
                Angle += 360;
            }

            while (Angle >= 360)
            {
                Angle -= 360;
            }
        }

        /// <summary>
        /// Normalizes, then snaps angles within 0.5° of 0, 90, 180, 270 or 360 onto the axis and
        /// reports true. Example: 89.7 becomes 90 and returns true; 45 stays 45 and returns false.
        /// </summary>
        public static bool CheckSquareAngle(ref double Angle)
        {
            CheckAngle(ref Angle);

            double Delta = (double)(0.5);
            bool bSquare = false;

            if (0 <= Angle && Angle < Delta)
            {
                Angle = 0;
                bSquare = true;
            }
            if (90 - Delta < Angle && Angle < 90 + Delta)
            {
                Angle = 90;
                bSquare = true;
            }
            if (180 - Delta < Angle && Angle < 180 + Delta)
            {
                Angle = 180;
                bSquare = true;
            }
            if (270 - Delta < Angle && Angle < 270 + Delta)
            {
                Angle = 270;
                bSquare = true;
            }
            if (360 - Delta < Angle && Angle < 360)
            {
                Angle = 0;
                bSquare = true;
            }
            return bSquare;
        }

        /// <summary>
        /// Tells whether Angle lies on the arc from StartAngle to EndAngle with inclusive bounds;
        /// Angle itself is not normalized, so callers pass GetAngle results.
        /// </summary>
        public static bool CheckAngleContains(double StartAngle, double EndAngle, double Rotate, double Angle)
        {
            bool bStatus = false;

            CheckAngle(ref StartAngle);
            CheckAngle(ref EndAngle);

            // Equal start and end angles are treated as a full ellipse, so every direction is
            // contained.
            if (Math.Abs(StartAngle - EndAngle) < DoubleUtil.EPS)
            {
                bStatus = true;
            }
            else
            {
                // Rotate 0 sweeps with increasing angle, wrapping past 360 when start exceeds end.
                // Example: start 300, end 30 contains 10 but not 200.
                if (Rotate == 0)
                {
                    if (StartAngle > EndAngle)
                    {
                        if ((StartAngle <= Angle && Angle <= 360) || (0 <= Angle && Angle <= EndAngle))
                        {
                            bStatus = true;
                        }
                    }
                    else
                    {
                        if (StartAngle <= Angle && Angle <= EndAngle)
                        {
                            bStatus = true;
                        }
                    }
                }
                else
                {
                    // Any nonzero Rotate sweeps with decreasing angle, so the contained range is
                    // the complement of the increasing case. Example: start 30, end 300 contains
                    // 10 and 330 but not 200.
                    if (StartAngle < EndAngle)
                    {
                        if ((0 <= Angle && Angle <= StartAngle) || (EndAngle <= Angle && Angle <= 360))
                        {
                            bStatus = true;
                        }
                    }
                    else
                    {
                        if (EndAngle <= Angle && Angle <= StartAngle)
                        {
                            bStatus = true;
                        }
                    }
                }
            }
            return bStatus;
        }

        /// <summary>
        /// Signed sweep from start to end: positive for Rotate 0, negative otherwise, following the
        /// same direction rules as CheckAngleContains.
        /// </summary>
        public static void GetDeltaAngle(double StartAngle, double EndAngle, double Rotate, out double DeltaAngle)
        {
            CheckAngle(ref StartAngle);
            CheckAngle(ref EndAngle);

            if (Math.Abs(StartAngle - EndAngle) < DoubleUtil.EPS)
            {
                // Equal angles mean a full ellipse; this returns +360 even when Rotate is nonzero,
                // because it exits before the negation.
                DeltaAngle = 360;
                return;
            }

            if (Rotate == 0)
            {
                if (StartAngle > EndAngle)
                {
                    // Example: start 300, end 30 gives 360 - 300 + 30 = 90.
                    DeltaAngle = 360 - StartAngle + EndAngle;
                    return;
                }
                else
                {
                    DeltaAngle = EndAngle - StartAngle;
                }
            }
            else
            {
                //바뀌면 반대로
                if (StartAngle < EndAngle)
                {
                    // Example: start 30, end 300 gives 30 + 360 - 300 = 90, which the negation
                    // below turns into -90.
                    DeltaAngle = StartAngle + 360 - EndAngle;
                }
                else
                {
                    DeltaAngle = StartAngle - EndAngle;
                }

                DeltaAngle = -DeltaAngle;
            }
        }
    }
}
