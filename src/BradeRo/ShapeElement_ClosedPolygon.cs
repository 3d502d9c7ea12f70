/*
 * Handles closed polygon elements whose Data is the vertex list, with at least three vertices
 * required. Drawing rounds each vertex to a pixel, then fills and outlines the polygon through
 * GDI+. Hit tests and cross-point searches reuse the open-line helpers in ShapeElement_Utility by
 * working on a clone whose first vertex is appended again, so the closing edge is included.
 */
using System;
using System.Collections.Generic;

namespace BradeRo
{
public static class ShapeElement_ClosedPolygon
{
	public const string Name = "ClosedPolygon";
	public static bool GetData(
		ShapePen PenData, bool PenIsFill, List<DblPoint> P,
		out ShapeElement DstData)
	{
		// Fewer than three points cannot enclose an area, so two or fewer are rejected. The same
		// threshold is used in CheckElement and in the Draw overload.
		if ((PenData == null) || (P == null) || (P.Count <= 2))
		{
			DstData = null;
			return false;
		}
		DstData = new ShapeElement(ShapeElementType.enClosedPolygon, P, PenData, PenIsFill);
		return true;
	}
	public static bool GetTipMarkData(
		ShapeElement Element, out List<DblPoint> DstData)
	{
        if (!CheckElement(Element))
        {
            DstData = null;
            return false;
        }
        // Every vertex is offered as a tip mark.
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
        // The points from GetLineCenter come first, and the centre point is appended last.
        if (ShapeElement_Utility.GetLineCenter(Element, out DstData, out DblPoint CenterPoint))
        {
            DstData.Add(CenterPoint);
            return true;
        }
        return false;
    }
	public static bool Draw(
		double OffsetX, double OffsetY,
		ShapeElement Element, System.Drawing.Graphics GraphicObj)
	{
		if (!CheckElement(Element))
		{
			return false;
		}

        // A Round cap type on the pen's middle cap data gives rounded corners; every other cap
        // type gives mitred corners.
        global::System.Drawing.Drawing2D.LineJoin Round = global::System.Drawing.Drawing2D.LineJoin.Miter;
		if(Element.PenData.CapMidData.Type == ShapeCapData.CapType.enRound)
		{
			Round = global::System.Drawing.Drawing2D.LineJoin.Round;
		}

		return Draw(OffsetX, OffsetY,
			Utility_IList<DblPoint>.Copy(Element.Data),
			Element.PenData, Round, GraphicObj);
	}
	/// <summary>
	/// Data is in shape coordinates, and the offset is added before rounding half away from zero to
	/// whole pixels.
	/// </summary>
	public static bool Draw(
		double OffsetX, double OffsetY,
		List<DblPoint> Data, ShapePen PenData, System.Drawing.Drawing2D.LineJoin Round,
		System.Drawing.Graphics GraphicObj)
	{
		if ((Data == null) || (Data.Count <= 2) || (PenData == null))
		{
			return false;
		}
		System.Drawing.Pen Pen
			= new System.Drawing.Pen(PenData.Color, (float)PenData.Width)
			{ Alignment = System.Drawing.Drawing2D.PenAlignment.Center, DashStyle = PenData.Style, LineJoin = Round };
		System.Drawing.Point[] Points = new System.Drawing.Point[Data.Count];
		for (int i = 0; i < Points.Length; i++)
		{
			double X = Math.Round(Data[i].X + OffsetX, 0, MidpointRounding.AwayFromZero);
			double Y = Math.Round(Data[i].Y + OffsetY, 0, MidpointRounding.AwayFromZero);
			Points[i] = new System.Drawing.Point((int)X, (int)Y);
		}
		if (GraphicObj != null)
		{
			// The fill is drawn before the outline so that the edge stays on top. The fill is
			// skipped when the colour is Transparent or FillMask is set, and the outline is
			// skipped for a zero width or a Transparent pen.
			if ((PenData.FillColor != System.Drawing.Color.Transparent) && (!PenData.FillMask))
			{
                GraphicObj.FillPolygon(new System.Drawing.SolidBrush(PenData.FillColor), Points);
            }
            if ((Pen.Width != 0) && (Pen.Color != System.Drawing.Color.Transparent))
            {
                GraphicObj.DrawPolygon(Pen, Points);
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

		// Appending the first vertex to a clone turns A,B,C into A,B,C,A, so the line test also
		// checks the closing edge C to A. The caller's element is not changed.
		ShapeElement NewElement = Element.Clone();
		NewElement.AddData(Element.Data[0]);
		return ShapeElement_Utility.DetectLine(OffsetX, OffsetY, NewElement, X, Y, out DataIndex);

	}
	public static bool DetectCrossPoint(
		double OffsetX, double OffsetY,ShapeElement Element, int DataIndex,
		ref double X, ref double Y)
	{
		if (!CheckElement(Element))
        {
            return false;
        }
        // The same closed clone is used here, so DataIndex refers to segments of the list with the
        // first vertex repeated at the end.
        ShapeElement NewElement = Element.Clone();
        NewElement.AddData(Element.Data[0]);
        return ShapeElement_Utility.DetectLineCrossPoint(OffsetX, OffsetY, NewElement, DataIndex, ref X, ref Y);
    }
    public static bool GetMaxMin(bool Original, double OffsetX, double OffsetY, ShapeElement Element,
		out double MaxX, out double MinX, out double MaxY, out double MinY)
	{
		if (!CheckElement(Element))
		{
			Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
			return false;
		}
		// Extents are taken over the vertices only, with no pen passed in, unlike the arc and
		// curve variants.
		if (Original)
		{
			return ShapeElement_Utility.GetMaxMin(OffsetX, OffsetY,
				Element.OrgData,
				out MaxX, out MinX, out MaxY, out MinY);
		}
		else
		{
			return ShapeElement_Utility.GetMaxMin(OffsetX, OffsetY,
				Element.Data,
				out MaxX, out MinX, out MaxY, out MinY);
		}
	}
	public static bool CheckElement(ShapeElement Element)
	{
		if (Element == null)
		{
			return false;
		}
		if (Element.Type != ShapeElementType.enClosedPolygon)
		{
			return false;
		}
		if ((Element.Data == null) || (Element.Data.Count <= 2))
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
