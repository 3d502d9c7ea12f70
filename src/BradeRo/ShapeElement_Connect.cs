/*
 * Builds a connection mark as a single shape of side Size centred on P, either an arc element or a
 * rectangle element. Size/2 is integer division, so a Size of 5 gives a box from P-2 to P+2. An
 * arc gets the packed angle pair (0,360), which makes a full ellipse. Any other type yields an
 * empty list and false.
 */
using System.Collections.Generic;
using BradeRo;

namespace BradeRo
{
public static class ShapeElement_Connect
{
	public static bool GetData(ShapeElementType Type, int Size,
		ShapePen PenData, bool PenIsFill,
		DblPoint P, out List<ShapeElement> DstData)
	{
		List<DblPoint> Points = new List<DblPoint>
		{
			new DblPoint(P.X-Size/2, P.Y-Size/2),
			new DblPoint(P.X+Size/2, P.Y+Size/2),
		};

		if (Type == ShapeElementType.enArc)
		{
			Points.Add(new DblPoint(0,360));
			ShapeElement_Arc.GetData(PenData, PenIsFill, Points, out ShapeElement El);
			DstData = new List<ShapeElement> { El };
			return true;
		}
		else if (Type == ShapeElementType.enRectangle)
		{
			ShapeElement_Rectangle.GetData(PenData, PenIsFill, Points, out ShapeElement El);
			DstData = new List<ShapeElement> { El };
			return true;
		}
		else 
		{
			DstData = new List<ShapeElement>();
			return false;
		}
	}
}
}
