/*
 * Builds, measures, hit-tests and draws elliptical arc elements held in a ShapeElement. GetData
 * turns an ellipse box plus a start angle and sweep into a fixed-size data list, and every other
 * method of the arc class first passes CheckElement and then reads that list by position. In the
 * list, Data[0] and Data[1] are the arc's end points, Data[2] and Data[3] are the box corners,
 * Data[4].X is the direction flag, and Data[5] to Data[7] repeat the raw inputs. Angle, sweep, hit
 * and extent math is handed to ShapeElement_Utility, and drawing uses GDI+ arcs and pies.
 */
using System;
using System.Collections.Generic;
using BradeRo;

namespace BradeRo
{
public static class ShapeElement_Arc
{
	public const string Name = "Arc";
	/// <summary>
	/// P must hold exactly three points: P[0] and P[1] are opposite corners of the ellipse box, and
	/// P[2] packs the start angle in X and the signed sweep in Y. For example, (0,360) gives a full
	/// ellipse.
	/// </summary>
	public static bool GetData(ShapePen PenData, bool PenIsFill, List<DblPoint> P, out ShapeElement DstData)
	{
		if((PenData == null) || (P == null) || (P.Count != 3))
		{
			DstData = null;
			return false;
		}

		// The list is pre-filled to ArcParamCount zero points so that positions can be assigned
		// directly below. Indexes up to 7 are written, so that constant must be at least eight.
		List<DblPoint> Points = new List<DblPoint>();
		for (int i = 0; i< ShapeConst.ArcParamCount; i++)
		{
			Points.Add( new DblPoint(0,0) );
		}

		double angle1 = P[2].X;
		double angle2 = P[2].Y;
		// The end angle is computed before either angle is passed to CheckAngle, so it always
		// comes from the raw start plus the raw sweep.
		double angle3 = angle1 + angle2;
		ShapeElement_Utility.CheckAngle(ref angle1);
		ShapeElement_Utility.CheckAngle(ref angle3);
		DblPoint xy1;
		// The start and end angles are projected onto the ellipse inside the box to get the two
		// end points that are stored at positions 0 and 1.
		ShapeElement_Utility.GetEllipseCrossPoint(0,0, 
			new List<DblPoint> { P[0], P[1] }, 
			angle1, out xy1);
		Points[0] = xy1;
		DblPoint xy2;
		ShapeElement_Utility.GetEllipseCrossPoint(0,0, 
			new List<DblPoint> { P[0], P[1] }, 
			angle3, out xy2);
		Points[1] = xy2;

		Points[2].X = P[0].X;
		Points[2].Y = P[0].Y;
		Points[3].X = P[1].X;
		Points[3].Y = P[1].Y;
		// A negative sweep stores 1 and any other sweep stores 0. GetConnectMarkData and Draw read
		// this flag to tell which way the arc runs from Data[0] to Data[1].
		Points[4].X = 0;
		if (angle2 < 0)
		{
			Points[4].X = 1;
		}

		// The untouched inputs are kept at positions 5 to 7, so the original angle and sweep stay
		// available after the end points have been resolved.
		Points[5].X = P[0].X;
		Points[5].Y = P[0].Y;
		Points[6].X = P[1].X;
		Points[6].Y = P[1].Y;
		Points[7].X = P[2].X;
		Points[7].Y = P[2].Y;

		DstData = new ShapeElement(ShapeElementType.enArc, Points, PenData, PenIsFill);

		return true;
	}
	/// <summary>
	/// Tip marks are just the two arc end points.
	/// </summary>
	public static bool GetTipMarkData(ShapeElement Element, out List<DblPoint> DstData)
	{
		if (false == CheckElement(Element))
		{
			DstData = null;
			return false;
		}

		DstData = new List<DblPoint>{ Element.Data[0], Element.Data[1] };

		return true;
	}
	public static bool GetConnectMarkData(ShapeElement Element, out List<DblPoint> DstData)
	{
		if (false == CheckElement(Element))
		{
			DstData = null;
			return false;
		}

		// The box from Data[2] and Data[3] gives four side midpoints. In order they are top middle
		// (MinY), right middle, bottom middle (MaxY) and left middle.
		List<DblPoint> Points = new List<DblPoint>
		{
			new DblPoint(Element.Data[2]),
			new DblPoint(Element.Data[3])
		};
		if (false == Utility.GetMaxMin(Points,
			out double MaxX, out double MinX, out double MaxY, out double MinY))
		{
			DstData = null;
			return false;
		}
		Points = new List<DblPoint>
		{
			new DblPoint((MinX+MaxX)/2, MinY),
			new DblPoint(MaxX, (MinY+MaxY)/2),
			new DblPoint((MinX+MaxX)/2, MaxY),
			new DblPoint(MinX, (MinY+MaxY)/2),
		};

		DblPoint Center = new DblPoint(
			(Element.Data[2].X + Element.Data[3].X)/2,
			(Element.Data[2].Y + Element.Data[3].Y)/2
			);
		DblPoint Point1 = Element.Data[0];
		DblPoint Point2 = Element.Data[1];
		// Both end points are turned into angles around the box centre, so the span can be tested
		// against fixed directions.
		ShapeElement_Utility.GetAngle(Point1, Center, out double Angle1);
		ShapeElement_Utility.GetAngle(Point2, Center, out double Angle2);
		
		DstData = new List<DblPoint>();
		// Each quadrant direction is offered only if the arc's span, walked in the stored
		// direction, contains it. 0 maps to the right midpoint, 90 to MaxY, 180 to the left and
		// 270 to MinY. An arc that covers none of the four gives an empty list and a false result.
		if (ShapeElement_Utility.CheckAngleContains(Angle1, Angle2, Element.Data[4].X, 0))
		{
			DstData.Add(Points[1]);
		}
		if (ShapeElement_Utility.CheckAngleContains(Angle1, Angle2, Element.Data[4].X, 90))
		{
			DstData.Add(Points[2]);
		}
		if (ShapeElement_Utility.CheckAngleContains(Angle1, Angle2, Element.Data[4].X, 180))
		{
			DstData.Add(Points[3]);
		}
		if (ShapeElement_Utility.CheckAngleContains(Angle1, Angle2, Element.Data[4].X, 270))
		{
			DstData.Add(Points[0]);
		}

		if(DstData.Count == 0)
		{
			return false;
		}

		return true;
	}
	public static bool Draw(
		double OffsetX, double OffsetY, 
		ShapeElement Element, System.Drawing.Graphics GraphicObj)
	{
		if(!CheckElement(Element))
		{
			return false;
		}

		DblPoint Center = new DblPoint(
			(Element.Data[2].X + Element.Data[3].X)/2,
			(Element.Data[2].Y + Element.Data[3].Y)/2
			);
		// The sweep is derived from the two end-point angles and the direction flag, not from the
		// stored input angles, so edited end points change what is drawn.
		ShapeElement_Utility.GetAngle(Element.Data[0], Center, out double Angle1);
		ShapeElement_Utility.GetAngle(Element.Data[1], Center, out double Angle2);
		ShapeElement_Utility.GetDeltaAngle(Angle1, Angle2, Element.Data[4].X, out double Delta);
		if(!Utility.GetMaxMin(new List<DblPoint> { Element.Data[2], Element.Data[3] },
			out double MaxX, out double MinX, out double MaxY, out double MinY))
		{
			return false;
		}
		// Corners are rounded half away from zero, and one is added to the width and height so
		// that both edges are covered. For example, MinX 10.4 and MaxX 20.5 give X1 10, X2 21 and
		// a width of 12.
		double X1 = Math.Round(MinX + OffsetX, 0, MidpointRounding.AwayFromZero);
		double Y1 = Math.Round(MinY + OffsetY, 0, MidpointRounding.AwayFromZero);
		double X2 = Math.Round(MaxX + OffsetX, 0, MidpointRounding.AwayFromZero);
		double Y2 = Math.Round(MaxY + OffsetY, 0, MidpointRounding.AwayFromZero);

		System.Drawing.Rectangle Rect
			= new System.Drawing.Rectangle((int)X1, (int)Y1, (int)(X2-X1+1), (int)(Y2-Y1+1));
		System.Drawing.Pen Pen
			= new System.Drawing.Pen(Element.PenData.Color, (float)Element.PenData.Width)
			 { Alignment = System.Drawing.Drawing2D.PenAlignment.Center, DashStyle = Element.PenData.Style };

		// A box one pixel wide or tall cannot hold a visible curve. In that case a straight line
		// is drawn between the arc's own extents from GetArcMaxMin, which include the pen.
		if((Rect.Width <= 1) || (Rect.Height <= 1))
		{
			if(!ShapeElement_Utility.GetArcMaxMin(
				OffsetX, OffsetY,
				Element.Data, Element.PenData, out MaxX, out MinX, out MaxY, out MinY))
			{
				return false;
			}
			System.Drawing.Point[] Points = new System.Drawing.Point[] 
			{
				new System.Drawing.Point((int)MinX, (int)MinY),
				new System.Drawing.Point((int)MaxX, (int)MaxY),
			};
            // A null Graphics skips all drawing but still returns true, so the geometry checks can
            // run without a surface.
            if (GraphicObj != null)
            {
                if ((Pen.Width != 0) && (Pen.Color != System.Drawing.Color.Transparent))
                {
                    GraphicObj.DrawLines(Pen, Points);
                }
            }
            Pen.Dispose();
			return true;
		}

		if(GraphicObj != null)
		{
			// The fill is a pie wedge from the centre over the same sweep, and it is skipped when
			// the colour is Transparent or FillMask is set.
			if ((Element.PenData.FillColor != System.Drawing.Color.Transparent) && (!Element.PenData.FillMask))
            {
                using (System.Drawing.SolidBrush Brush = new System.Drawing.SolidBrush(Element.PenData.FillColor))
                    GraphicObj.FillPie(Brush, Rect, (float)Angle1, (float)Delta);
            }
            if ((Pen.Width != 0) && (Pen.Color != System.Drawing.Color.Transparent))
            {
                GraphicObj.DrawArc(Pen, Rect, (float)Angle1, (float)Delta);
            }
        }
        Pen.Dispose();
		return true;
    }
    /// <summary>
    /// The IList input is copied into a new List. Overload resolution then picks the List overload
    /// below, so this call does not recurse.
    /// </summary>
    public static bool DrawCircle(
		double OffsetX, double OffsetY, IList<DblPoint> Data,
		ShapePen PenData,
		System.Drawing.Graphics GraphicObj)
	{
		if((Data == null) || (Data.Count != 2))
		{
			return false;
		}
		return DrawCircle(OffsetX, OffsetY,
			new List<DblPoint> { Data[0], Data[1] },
			PenData, GraphicObj);
	}
	/// <summary>
	/// Data holds two opposite corners of the circle's box. The result is false for bad input or a
	/// zero-size box, and true once anything has been attempted.
	/// </summary>
	public static bool DrawCircle(
		double OffsetX, double OffsetY, List<DblPoint> Data,
		ShapePen PenData,
		System.Drawing.Graphics GraphicObj)
	{
		if((Data == null) || (Data.Count != 2) || (PenData == null))
		{
			return false;
		}

		double X1 = Math.Round(Data[0].X + OffsetX, 0, MidpointRounding.AwayFromZero);
		double Y1 = Math.Round(Data[0].Y + OffsetY, 0, MidpointRounding.AwayFromZero);
		double X2 = Math.Round(Data[1].X + OffsetX, 0, MidpointRounding.AwayFromZero);
		double Y2 = Math.Round(Data[1].Y + OffsetY, 0, MidpointRounding.AwayFromZero);

		System.Drawing.Rectangle Rect
			= new System.Drawing.Rectangle((int)X1, (int)Y1, (int)(X2-X1+1), (int)(Y2-Y1+1));
		System.Drawing.Pen Pen
			= new System.Drawing.Pen(PenData.Color, (float)PenData.Width)
			 { Alignment = System.Drawing.Drawing2D.PenAlignment.Center, DashStyle = PenData.Style };
		// Both sides are 0 only when each rounded second corner sits exactly one pixel before the
		// first.
		if((Rect.Width == 0) && (Rect.Height == 0))
		{
			return false;
		}
		else if((Rect.Width <= 1) || (Rect.Height <= 1))
		{
            // For a box that is too thin, the line runs from the box origin to origin plus size.
            // That is one pixel past the inclusive corner, because of the +1 above.
            System.Drawing.Point[] Points = new System.Drawing.Point[]
            {
                new System.Drawing.Point(Rect.X, Rect.Y),
                new System.Drawing.Point(Rect.X+Rect.Width, Rect.Y+Rect.Height),
            };
            if (GraphicObj != null)
            {
                if ((Pen.Width != 0) && (Pen.Color != System.Drawing.Color.Transparent))
                {
                    GraphicObj.DrawLines(Pen, Points);
                }
            }
            Pen.Dispose();
			return true;
		}

		if(GraphicObj != null)
		{
			if ((PenData.FillColor != System.Drawing.Color.Transparent) && (!PenData.FillMask))
            {
                using (System.Drawing.SolidBrush Brush = new System.Drawing.SolidBrush(PenData.FillColor))
                    GraphicObj.FillPie(Brush, Rect, 0, 360);
            }
            if ((Pen.Width != 0) && (Pen.Color != System.Drawing.Color.Transparent))
            {
                GraphicObj.DrawArc(Pen, Rect, 0, 360);
            }
        }
        Pen.Dispose();
		return true;
    }
    public static bool Detect(
		double OffsetX, double OffsetY, ShapeElement Element, double X, double Y,
		out int DataIndex)
	{
		if(!CheckElement(Element))
		{
			DataIndex = -1;
			return false;
		}

		return ShapeElement_Utility.DetectArc(OffsetX, OffsetY, Element, X, Y, out DataIndex);
	}
	public static bool DetectCrossPoint(
		double OffsetX, double OffsetY, ShapeElement Element,
		ref double X, ref double Y)
	{
        if (!CheckElement(Element))
        {
            return false;
        }
        // X and Y are overwritten with the point found on the ellipse only on success. On failure
        // they keep the caller's values.
        if (!ShapeElement_Utility.DetectEllipseCrossPoint(OffsetX, OffsetY, Element, X, Y, out DblPoint Point))
        {
            return false;
        }
        X = Point.X;
        Y = Point.Y;
        return true;
    }
    /// <summary>
    /// Original chooses OrgData over the current Data. In both cases the extents come from
    /// GetArcMaxMin, which also receives the pen.
    /// </summary>
    public static bool GetMaxMin(bool Original, double OffsetX, double OffsetY, ShapeElement Element,
		out double MaxX, out double MinX, out double MaxY, out double MinY)
	{
		if (!CheckElement(Element))
		{
			Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
			return false;
		}
		if (Original)
		{
			return ShapeElement_Utility.GetArcMaxMin(OffsetX, OffsetY,
				Element.OrgData, Element.PenData,
				out MaxX, out MinX, out MaxY, out MinY);
		}
		else
		{
			return ShapeElement_Utility.GetArcMaxMin(OffsetX, OffsetY,
				Element.Data, Element.PenData,
				out MaxX, out MinX, out MaxY, out MinY);
		}
	}
	public static bool CheckElement(ShapeElement Element)
	{
		if (Element == null)
		{
			return false;
		}
		if (Element.Type != ShapeElementType.enArc)
		{
			return false;
		}
		// The element counts as an arc only with exactly ArcParamCount data points, which matches
		// the length that GetData builds.
		if ((Element.Data == null) || (Element.Data.Count != ShapeConst.ArcParamCount))
		{
			return false;
		}
		if (Element.PenData == null)
		{
			return false;
		}
		return true;
	}
}
}
