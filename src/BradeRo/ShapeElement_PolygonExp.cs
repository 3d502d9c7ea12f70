/*
 * Builds and draws an exponential decay curve fitted inside a box given by two corners. Data[0]
 * and Data[1] keep the corners, and Data[2] onward holds 101 curve samples. The tip-mark, draw,
 * hit and cross-point methods work on those samples only, while GetMaxMin runs over the full list.
 */
using System;
using System.Collections.Generic;
using BradeRo;

namespace BradeRo
{
public static class ShapeElement_PolygonExp
{
	public const string Name = "PolygonExp";
	public static bool GetData(ShapePen PenData, bool PenIsFill, List<DblPoint> P, out ShapeElement DstData)
	{
		if((PenData == null) || (P == null) || (P.Count != 2))
		{
			DstData = null;
			return false;
		}

		double MinX = P[0].X;
		if(P[0].X > P[1].X)	MinX = P[1].X;
		double MinY = P[0].Y;
		if(P[0].Y > P[1].Y)	MinY = P[1].Y;

		List<DblPoint> Points = new List<DblPoint> { P[0], P[1] };
		double Ratio;
		// This samples y = 100·e^(-0.05·i) for i from 0 to 100, on a 100-by-100 grid.
		for (int i = 0; i<=100; i++)
		{
			DblPoint ins =  new DblPoint(i, Math.Exp(-i*0.05) * 100);
			Points.Add(ins);
		}
		// Each sample is scaled from the 0 to 100 grid into the box. For i = 0, x = MinX and y =
		// MinY + height. For i = 100, x = MinX + width and y = MinY + about 0.0067 × height, since
		// e^-5 is about 0.0067.
		Ratio = Math.Abs(P[0].X - P[1].X);
		double SumY = Math.Abs(P[0].Y - P[1].Y);
		for(int i = 2; i < Points.Count; i++)
		{
			Points[i].X =Points[i].X * Ratio/100 + MinX;
			Points[i].Y =Points[i].Y * SumY/100 + MinY;
		}

		DstData = new ShapeElement(ShapeElementType.enPolygonExp, Points, PenData, PenIsFill);
		return true;
	}
	public static bool GetTipMarkData(ShapeElement Element, out List<DblPoint> DstData)
	{
		if (!CheckElement(Element))
		{
			DstData = null;
			return false;
		}
		DstData = new List<DblPoint>();
		// The two corner points are skipped, so only curve samples become tip marks.
		for (int i = 2; i<Element.Data.Count; i++)
			DstData.Add(Element.Data[i]);

		return true;
	}
	public static bool GetConnectMarkData(ShapeElement Element, out List<DblPoint> DstData)
	{
		CheckElement(Element);
		DstData = null;
		return false;
	}
	public static bool Draw(
		double OffsetX, double OffsetY,
		ShapeElement Element, System.Drawing.Graphics GraphicObj)
	{
		if(!CheckElement(Element))
		{
			return false;
		}

		System.Drawing.Pen Pen
			= new System.Drawing.Pen(Element.PenData.Color, (float)Element.PenData.Width)
			 { Alignment = System.Drawing.Drawing2D.PenAlignment.Center, DashStyle = Element.PenData.Style };

		// The curve is drawn as an open polyline through the samples only. It is never filled,
		// whatever the pen's fill colour.
		System.Drawing.Point[] Points = new System.Drawing.Point[Element.Data.Count-2];
		for(int i=0; i<Points.Length; i++)
		{
			double X = Math.Round(Element.Data[i+2].X + OffsetX, 0, MidpointRounding.AwayFromZero);
			double Y = Math.Round(Element.Data[i+2].Y + OffsetY, 0, MidpointRounding.AwayFromZero);
			Points[i] = new System.Drawing.Point((int)X, (int)Y);
		}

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
    public static bool Detect(
		double OffsetX, double OffsetY, ShapeElement Element, double X, double Y,
		out int DataIndex)
	{
		if(!CheckElement(Element))
		{
			DataIndex = -1;
			return false;
		}
		// Only the samples are passed, so any index that comes back refers to this curve-only list
		// rather than to Element.Data.
		IList<DblPoint> Points = new List<DblPoint>();
		for(int i = 2; i < Element.Data.Count; i++)
		{
			Points.Add(Element.Data[i]);
		}

		return ShapeElement_Utility.DetectLine(OffsetX, OffsetY, Points, Element.PenData, X, Y, out DataIndex);
	}
	public static bool DetectCrossPoint(
		double OffsetX, double OffsetY, ShapeElement Element, int DataIndex,
		ref double X, ref double Y)
	{
        if (!CheckElement(Element))
        {
            return false;
        }
        IList<DblPoint> Points = new List<DblPoint>();
        for (int i = 2; i < Element.Data.Count; i++)
        {
            Points.Add(Element.Data[i]);
        }

        return ShapeElement_Utility.DetectLineCrossPoint(OffsetX, OffsetY, Points, DataIndex, ref X, ref Y);
    }
    public static bool GetMaxMin(bool Original, double OffsetX, double OffsetY, ShapeElement Element,
		out double MaxX, out double MinX, out double MaxY, out double MinY)
	{
		if (!CheckElement(Element))
		{
			Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
			return false;
		}
		// Extents come from ShapeCap.GetCapMaxMin with the pen, run over the whole list with the
		// two corners included.
		if (Original)
		{
			return ShapeCap.GetCapMaxMin(
				OffsetX, OffsetY,
				Element.OrgData,
				Element.PenData,
				out MaxX, out MinX, out MaxY, out MinY);
		}
		else
		{
			return ShapeCap.GetCapMaxMin(
				OffsetX, OffsetY,
				Element.Data,
				Element.PenData,
				out MaxX, out MinX, out MaxY, out MinY);
		}
	}
	public static bool CheckElement(ShapeElement Element)
	{
		if (Element == null)
		{
			return false;
		}
		if (Element.Type != ShapeElementType.enPolygonExp)
		{
			return false;
		}
		// At least three points are required, meaning the two corners plus at least one curve
		// sample.
		if ((Element.Data == null) || (Element.Data.Count <= 2))
		{
			return false;
		}
		return true;
	}
}
}
