/*
 * Works out the end decorations (caps) for an open line, and draws or measures the line with them.
 * GetCapStart and GetCapEnd each pass one endpoint and its neighbour to GetCap. GetCap builds the
 * cap outline or circle and moves the endpoint so the stroke meets the cap. Both write the moved
 * point back into the list they were given, so callers pass a copy. DrawCap strokes the caps, the
 * shortened line and any circles, while GetCapMaxMin feeds the same geometry into a bounding box.
 * In both, the start cap is computed before the end cap, on the same list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BradeRo
{
    public static class ShapeCap
    {
        /// <summary>
        /// Needs at least two points. The start cap's direction runs from Data[1] towards Data[0].
        /// On success, Data[0] is replaced by the moved endpoint; on failure, the list is left as
        /// it was.
        /// </summary>
        private static bool GetCapStart(List<DblPoint> Data, ShapePen Pen, out List<DblPoint> Capline, out Rectangle Circle)
        {
            if (Data == null || Data.Count < 2)
            {
                Capline = null;
                Circle = new Rectangle();
                return false;
            }
            // The point is copied and passed by ref, and only a successful GetCap result is stored
            // back into the list.
            DblPoint tP1 = new DblPoint(Data[0]);
            if (!GetCap(Pen.CapStartData, Pen.Width, Data[1], ref tP1, out Capline, out Circle))
            {
                return false;
            }
            Data[0] = tP1;
            return true;
        }
        /// <summary>
        /// Mirror of GetCapStart for the last point, with the direction taken from the
        /// second-to-last point towards the last. On success, only the last element changes.
        /// </summary>
        private static bool GetCapEnd(List<DblPoint> Data, ShapePen Pen, out List<DblPoint> Capline, out Rectangle Circle)
        {
            if (Data == null || Data.Count < 2)
            {
                Capline = null;
                Circle = new Rectangle();
                return false;
            }
            DblPoint tP1 = new DblPoint(Data[Data.Count - 1]);
            if (!GetCap(Pen.CapEndData, Pen.Width, Data[Data.Count - 2], ref tP1, out Capline, out Circle))
            {
                return false;
            }
            Data[Data.Count - 1] = tP1;
            return true;
        }
        /// <summary>
        /// P1 is the neighbouring point and P2 the endpoint being capped, so the unit vector from
        /// P1 to P2 points outward past the end. At most one of P2_Capline (a point list) and
        /// P2_Circle (a bounding rectangle) is filled. On success P2 becomes the integer point
        /// where the stroke should stop. Returns false, with P2 untouched, when the two points
        /// coincide within DoubleUtil.EPS or the cap type is not handled.
        /// </summary>
        private static bool GetCap(ShapeCapData CapData, int PenWidth, DblPoint P1, ref DblPoint P2, out List<DblPoint> P2_Capline, out Rectangle P2_Circle)
        {
            DblPoint tAngle1;
            double d;
            DblPoint tVec;

            // No cap: the outputs are empty and the call succeeds. Unlike every other handled
            // type, P2 is not replaced by an integer point here.
            if (CapData.Type == ShapeCapData.CapType.enNone)
            {
                P2_Capline = new List<DblPoint>();
                P2_Circle = new Rectangle();
                return true;
            }
            tAngle1 = new DblPoint(P2.X - P1.X, P2.Y - P1.Y);
            d = Math.Sqrt(tAngle1.X * tAngle1.X + tAngle1.Y * tAngle1.Y);
            // A zero-length end segment has no direction, so the cap cannot be oriented.
            if (Math.Abs(d) < DoubleUtil.EPS)
            {
                P2_Capline = new List<DblPoint>();
                P2_Circle = new Rectangle();
                return false;
            }
            // Example: P1 (0,0) and P2 (10,0) give tAngle1 (1,0). tVec (-1,0) points back along
            // the line, and tVec2 (0,1) and tVec3 (0,-1) are the two perpendiculars.
            tAngle1 = new DblPoint(tAngle1.X / d, tAngle1.Y / d);
            tVec = new DblPoint(-tAngle1.X, -tAngle1.Y);
            DblPoint tVec2 = new DblPoint(-tAngle1.Y, tAngle1.X);
            DblPoint tVec3 = new DblPoint(tAngle1.Y, -tAngle1.X);
            // Offsets from P2 to the two arrow barbs: W sideways and H back along the line. On the
            // example line, W 3 and H 6 give (-6,3) and (-6,-3).
            DblPoint TipPoint = new DblPoint
            {
                X = tVec2.X * CapData.W + tVec.X * CapData.H,
                Y = tVec2.Y * CapData.W + tVec.Y * CapData.H
            };
            DblPoint TipPoint2 = new DblPoint
            {
                X = tVec3.X * CapData.W + tVec.X * CapData.H,
                Y = tVec3.Y * CapData.W + tVec.Y * CapData.H
            };
            // Same construction with W2 and H2, giving the first and last points of the arrow
            // polyline.
            DblPoint TipPointCenter = new DblPoint
            {
                X = tVec2.X * CapData.W2 + tVec.X * CapData.H2,
                Y = tVec2.Y * CapData.W2 + tVec.Y * CapData.H2
            };
            DblPoint TipPointCenter2 = new DblPoint
            {
                X = tVec3.X * CapData.W2 + tVec.X * CapData.H2,
                Y = tVec3.Y * CapData.W2 + tVec.Y * CapData.H2
            };
            // Integer copy of the endpoint. Cases that do not reassign it still replace P2 with it
            // at the end.
            Point tP2 = P2.Int(true);
            P2_Capline = new List<DblPoint>();
            P2_Circle = new Rectangle();

            switch (CapData.Type)
            {
                case ShapeCapData.CapType.enRound:
                    {
                        // The circle's size follows the pen width. Width 6 gives tHalf 3 and a
                        // rectangle from (x-3,y-3) of size 4; width 5 gives tHalf 2 and size 3.
                        int tHalf = PenWidth / 2;
                        if (PenWidth % 2 == 0)
                        {
                            P2_Circle = new Rectangle(tP2.X - tHalf, tP2.Y - tHalf, tHalf * 2 - 2, tHalf * 2 - 2);
                        }
                        else
                        {
                            P2_Circle = new Rectangle(tP2.X - tHalf, tP2.Y - tHalf, tHalf * 2 - 1, tHalf * 2 - 1);
                        }
                        break;
                    }
                case ShapeCapData.CapType.enCircle:
                    {
                        // The circle has radius W and is centred W back from the endpoint, so its
                        // edge reaches the original end and the stroke stops at the centre. The
                        // size still subtracts 2 or 1 depending on pen width parity, as in the
                        // round case.
                        int tr1 = (int)CapData.W;
                        tP2 = (tVec * CapData.W + P2).Int(true);
                        if (PenWidth % 2 == 0)
                        {
                            P2_Circle = new Rectangle(tP2.X - tr1, tP2.Y - tr1, tr1 * 2 - 2, tr1 * 2 - 2);
                        }
                        else
                        {
                            P2_Circle = new Rectangle(tP2.X - tr1, tP2.Y - tr1, tr1 * 2 - 1, tr1 * 2 - 1);
                        }
                        break;
                    }
                case ShapeCapData.CapType.enRectangle:
                    {
                        // A square of side 2W centred W back from the end. With P2 (10,0),
                        // direction (1,0) and W 3, the centre is (7,0) and the corners are (10,3),
                        // (10,-3), (4,-3) and (4,3), so the front edge lies on the original
                        // endpoint.
                        tP2 = (tVec * CapData.W + P2).Int(true);
                        P2_Capline.Add(((tAngle1 + tVec2) * CapData.W + new DblPoint(tP2.X, tP2.Y)).Round(0));
                        P2_Capline.Add(((tAngle1 + tVec3) * CapData.W + new DblPoint(tP2.X, tP2.Y)).Round(0));
                        P2_Capline.Add(((tVec + tVec3) * CapData.W + new DblPoint(tP2.X, tP2.Y)).Round(0));
                        P2_Capline.Add(((tVec + tVec2) * CapData.W + new DblPoint(tP2.X, tP2.Y)).Round(0));
                        break;
                    }
                case ShapeCapData.CapType.enReversedTraiangle:
                    {
                        // A triangle with its base on the original end and its apex 2W back along
                        // the line. With the numbers above, the points are (10,3), (10,-3) and
                        // (4,0), and the stroke ends at (7,0).
                        tP2 = (tVec * CapData.W + P2).Int(true);
                        P2_Capline.Add(((tAngle1 + tVec2) * CapData.W + new DblPoint(tP2.X, tP2.Y)).Round(0));
                        P2_Capline.Add(((tAngle1 + tVec3) * CapData.W + new DblPoint(tP2.X, tP2.Y)).Round(0));
                        P2_Capline.Add((tVec * CapData.W + new DblPoint(tP2.X, tP2.Y)).Round(0));
                        break;
                    }
                case ShapeCapData.CapType.enArrowLine:
                case ShapeCapData.CapType.enArrowTraiangle:
                case ShapeCapData.CapType.enArrowNarrow:
                    {
                        // An open five-point outline: inner point, barb, tip at the endpoint,
                        // other barb, other inner point.
                        P2_Capline.Add((TipPointCenter + P2).Round(0));
                        P2_Capline.Add((TipPoint + P2).Round(0));
                        P2_Capline.Add(P2.Round(0));
                        P2_Capline.Add((TipPoint2 + P2).Round(0));
                        P2_Capline.Add((TipPointCenter2 + P2).Round(0));
                        // The stroke is pulled back inside the arrow by H2, or by H2 - 1 once H2
                        // reaches 1. For example, H2 4 on the example line ends the stroke at
                        // (7,0).
                        if (CapData.H2 < 1.0)
                        {
                            tP2 = (tVec * CapData.H2 + P2).Int(true);
                        }
                        else
                        {
                            tP2 = ((tVec * CapData.H2) - tVec + P2).Int(true);
                        }
                        break;
                    }
                // No shape is built; only the integer replacement of the endpoint applies.
                case ShapeCapData.CapType.enSquar:
                    {
                        break;
                    }
                default:
                    {
                        return false;
                    }
            }

            // Every handled type except enNone reaches this point and replaces the endpoint with
            // the integer point chosen above.
            P2 = new DblPoint(tP2.X, tP2.Y);
            return true;
        }

        /// <summary>
        /// Works on a copy of Element.Data, so the element's own points are never moved. If either
        /// cap fails, nothing is drawn and false is returned. A cap fails when it is not enNone and
        /// its end segment has zero length, or when its type is not handled.
        /// </summary>
        public static bool DrawCap(double OffsetX, double OffsetY, ShapeElement Element, Graphics GraphicObj)
        {
            if (Element == null)
            {
                return false;
            }
            List<DblPoint> list = Utility_IList<DblPoint>.Copy(Element.Data);
            ShapePen tPen = Element.PenData;

            if (!ShapeCap.GetCapStart(list, tPen, out List<DblPoint> capStart_Capline, out Rectangle capStart_Circle))
            {
                return false;
            }
            // Runs on the list GetCapStart has already changed, so for a two-point line the end
            // cap's direction comes from the moved start point.
            if (!ShapeCap.GetCapEnd(list, tPen, out List<DblPoint> capEnd_Capline, out Rectangle capEnd_Circle))
            {
                return false;
            }
            // Start entries come first and end entries second; the private overload draws them in
            // this order.
            List<List<DblPoint>> capline = new List<List<DblPoint>> { capStart_Capline, capEnd_Capline };
            List<Rectangle> circle = new List<Rectangle> { capStart_Circle, capEnd_Circle };
            if (!ShapeCap.DrawCap(tPen, OffsetX, OffsetY, capline, circle, list, GraphicObj))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Caps use a clone of the pen switched to its outline width, colour, style and fill
        /// colour, with FillMask cleared; the line itself keeps the original pen. Joins are rounded
        /// only when the pen's CapMidData type is enRound and mitred otherwise.
        /// </summary>
        private static bool DrawCap(ShapePen Pen, double OffsetX, double OffsetY, List<List<DblPoint>> Capline, List<Rectangle> Circle, List<DblPoint> Line, Graphics GraphicObj)
        {
            if (Pen == null || Capline == null || Circle == null || Line == null)
                return false;

            ShapePen tPen_cap = Pen.Clone();
            tPen_cap.Width = tPen_cap.OutLineWidth;
            tPen_cap.Color = tPen_cap.OutLineColor;
            tPen_cap.Style = tPen_cap.OutLineStyle;
            tPen_cap.FillColor = tPen_cap.OutLineFillColor;
            tPen_cap.FillMask = false;
            System.Drawing.Drawing2D.LineJoin tRound = System.Drawing.Drawing2D.LineJoin.Miter;
            if (Pen.CapMidData.Type == ShapeCapData.CapType.enRound)
            {
                tRound = System.Drawing.Drawing2D.LineJoin.Round;
            }
            // Cap outlines are drawn before the line and circles after it, so the line covers the
            // cap outlines and the circles cover the line.
            foreach (List<DblPoint> list in Capline)
            {
                ShapeElement_ClosedPolygon.Draw(OffsetX, OffsetY, list, tPen_cap, tRound, GraphicObj);
            }
            ShapeElement_Polygon.Draw(OffsetX, OffsetY, Line, Pen, tRound, GraphicObj);
            foreach (Rectangle rectangle in Circle)
            {
                // A zero-size rectangle means that end has no circle. Otherwise the rectangle is
                // passed to DrawCircle as its two opposite corners.
                if (rectangle.Width != 0 && rectangle.Height != 0)
                {
                    List<DblPoint> list2 = new List<DblPoint>
                    {
                        new DblPoint(rectangle.X, rectangle.Y),
                        new DblPoint(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height)
                    };
                    ShapeElement_Arc.DrawCircle(OffsetX, OffsetY, list2, tPen_cap, GraphicObj);
                }
            }
            return true;
        }
        /// <summary>
        /// Computes the bounding box of a line plus its caps, using the same geometry as DrawCap.
        /// If a cap cannot be built, it falls back to the points of the copy; after a failed end
        /// cap, that copy already holds the moved start point.
        /// </summary>
        public static bool GetCapMaxMin(double OffsetX, double OffsetY, IList<DblPoint> Data, ShapePen PenData, out double MaxX, out double MinX, out double MaxY, out double MinY)
        {
            if (Data == null || Data.Count == 0 || PenData == null)
            {
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
                return false;
            }
            List<DblPoint> list = Utility_IList<DblPoint>.Copy(Data);
            ShapePen tPen = PenData;
            if (!ShapeCap.GetCapStart(list, tPen, out List<DblPoint> capStart_Capline, out Rectangle capStart_Circle))
            {
                return ShapeElement_Utility.GetMaxMin(OffsetX, OffsetY, list, out MaxX, out MinX, out MaxY, out MinY);
            }
            if (!ShapeCap.GetCapEnd(list, tPen, out List<DblPoint> capEnd_Capline, out Rectangle capEnd_Circle))
            {
                return ShapeElement_Utility.GetMaxMin(OffsetX, OffsetY, list, out MaxX, out MinX, out MaxY, out MinY);
            }
            // Takes the bounds of the shortened line at zero offset, so the offset is added only
            // once, in the final call. The two corners of these bounds replace the line points.
            ShapeElement_Utility.GetMaxMin(0, 0, list, out MaxX, out MinX, out MaxY, out MinY);
            list = new List<DblPoint>
            {
                new DblPoint(MinX, MinY),
                new DblPoint(MaxX, MaxY)
            };
            if (capStart_Capline.Count != 0)
            {
                list.AddRange(capStart_Capline);
            }
            if (capEnd_Capline.Count != 0)
            {
                list.AddRange(capEnd_Capline);
            }
            // Circles count through their top-left and bottom-right corners.
            if (capStart_Circle.Width != 0 && capStart_Circle.Height != 0)
            {
                list.Add(new DblPoint(capStart_Circle.X, capStart_Circle.Y));
                list.Add(new DblPoint(capStart_Circle.X + capStart_Circle.Width, capStart_Circle.Y + capStart_Circle.Height));
            }
            if (capEnd_Circle.Width != 0 && capEnd_Circle.Height != 0)
            {
                list.Add(new DblPoint(capEnd_Circle.X, capEnd_Circle.Y));
                list.Add(new DblPoint(capEnd_Circle.X + capEnd_Circle.Width, capEnd_Circle.Y + capEnd_Circle.Height));
            }
            return ShapeElement_Utility.GetMaxMin(OffsetX, OffsetY, list, out MaxX, out MinX, out MaxY, out MinY);
        }
    }
}
