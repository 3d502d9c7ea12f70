/*
 * Carries data for shape events: ShapeEventArgs pairs an Id and a ShapeBoxMessage with two nested
 * argument objects, ShapeObjectEventArgs holds mouse and key input with a ShapeInfo, and
 * ShapeContextEventArgs holds grid, drawing, selection, file, pen, text colour and font settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
	public class ShapeEventArgs : EventArgs
	{
		public int Id;
		public ShapeBoxMessage Msg;

		public ShapeObjectEventArgs ShapeObjectArgs;
		public ShapeContextEventArgs ShapeContextArgs;
	}

	public class ShapeObjectEventArgs : EventArgs
	{
		public MouseEventArgs MouseEvent;
		public KeyEventArgs KeyEvent;
		public ShapeInfo Info;
	}

	public class ShapeContextEventArgs : EventArgs
	{
		/// <summary>
		/// Grid fields copy the ShapePen_Grid static values current when each instance is created.
		/// </summary>
		public ShapeGridStyle GridType = ShapePen_Grid.Type;
		public int GridInterval = ShapePen_Grid.Interval;
		public ShapeElementType DrawShapeType;
		public ShapeTipStream DrawFixedShape;
		public ShapeDirection AreaSelectDir;
		public ShapeFileType FileType;
		public ShapeInfo Info;
		public List<ShapeInfo> SelectedInfo;
		public ShapePen PenDataCommon;
		public List<ShapePen> PenData;
		public Color TextColorCommon = Color.Black;
		public List<Color> TextColor;
		public Font TextFontCommon;
		public List<Font> TextFont;
	}
}
