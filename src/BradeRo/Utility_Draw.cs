/*
 * Computes and draws chart axes on GDI+ surfaces. It picks major tick values for X and Y, formats
 * their labels with an exponent that is a multiple of three, measures how much room the axes and
 * legend need, and draws frames and the legend. For a linear axis, GetMainGridNormalX and
 * GetMainGridNormalY start from a target pixel spacing and round it with GetScaleInterval and
 * GetDigit. They then measure every label through GetScaleRect and GetScaleText, and widen the
 * interval until the labels fit. For a logarithmic axis the ticks are whole exponents of ten
 * instead. The tick lists go to the shared Utility_Axis object through SetX, SetY or SetLT, so
 * measuring an area also changes the state that a later draw uses.
 */
using BradeRo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

namespace BradeRo
{
	/// <summary>
	/// Pictureboxを使って軸を描く
	/// </summary>
	public static class Utility_Draw
	{
		/// <summary>
		/// 外枠を描画する
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="FramePen"></param>
		public static void DrawFrame(Graphics GraphicObj, Utility_FramePen FramePen)
		{
			if (GraphicObj == null) { return; }
			if (FramePen == null) { return; }
			// Edges come from the visible clip bounds, with right and bottom one pixel inside the
			// far edge so each line falls on the last visible column or row. For example, bounds
			// (0,0,200,100) give right 199 and bottom 99. The names ending in 1 hold the same
			// values as their partners.
			int ArrEx_Left = ((int)GraphicObj.VisibleClipBounds.X);
			int ArrEx_Top = ((int)GraphicObj.VisibleClipBounds.Y);
			int ArrEx_Right = (((int)GraphicObj.VisibleClipBounds.X + (int)GraphicObj.VisibleClipBounds.Width) - 1);
			int ArrEx_Top1 = ((int)GraphicObj.VisibleClipBounds.Y);
			int ArrEx_Right1 = (((int)GraphicObj.VisibleClipBounds.X + (int)GraphicObj.VisibleClipBounds.Width) - 1);
			int ArrEx_Bottom = (((int)GraphicObj.VisibleClipBounds.Bottom) - 1);
			int ArrEx_Left1 = ((int)GraphicObj.VisibleClipBounds.X);
			int ArrEx_Bottom1 = (((int)GraphicObj.VisibleClipBounds.Bottom) - 1);
			// 左枠描画
			if (FramePen.LeftEnabled)
			{
				// Each side gets its own temporary pen, built from that side's colour, width and
				// dash style and centred on the edge line. The using block disposes it as soon as
				// the line is drawn.
				using (Pen Pen = new Pen(FramePen.LeftPen.Color, FramePen.LeftPen.Width) { DashStyle = FramePen.LeftPen.Style, Alignment = System.Drawing.Drawing2D.PenAlignment.Center })
				{
					GraphicObj.DrawLine(Pen, ArrEx_Left1, ArrEx_Bottom1, ArrEx_Left, ArrEx_Top);
				}
			}
			// 上枠描画
			if (FramePen.TopEnabled)
			{
				using (Pen Pen = new Pen(FramePen.TopPen.Color, FramePen.TopPen.Width) { DashStyle = FramePen.TopPen.Style, Alignment = System.Drawing.Drawing2D.PenAlignment.Center })
				{
					GraphicObj.DrawLine(Pen, ArrEx_Left, ArrEx_Top, ArrEx_Right, ArrEx_Top1);
				}
			}
			// 右枠描画
			if (FramePen.RightEnabled)
			{
				using (Pen Pen = new Pen(FramePen.RightPen.Color, FramePen.RightPen.Width) { DashStyle = FramePen.RightPen.Style, Alignment = System.Drawing.Drawing2D.PenAlignment.Center })
				{
					GraphicObj.DrawLine(Pen, ArrEx_Right, ArrEx_Top1, ArrEx_Right1, ArrEx_Bottom);
				}
			}
			// 下枠描画
			if (FramePen.BottomEnabled)
			{
				using (Pen Pen = new Pen(FramePen.BottomPen.Color, FramePen.BottomPen.Width) { DashStyle = FramePen.BottomPen.Style, Alignment = System.Drawing.Drawing2D.PenAlignment.Center })
				{
					GraphicObj.DrawLine(Pen, ArrEx_Right1, ArrEx_Bottom, ArrEx_Left1, ArrEx_Bottom1);
				}
			}
		}

		/// <summary>
		/// X軸
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="CanvasScale"></param>
		public static void DrawAxisX(Graphics GraphicObj, Utility_Axis Axis, AreaScale CanvasScale)
		{
			// Each step must succeed before the next one runs. Any failure returns at once, and
			// then the frame is not drawn either.
			if (Axis == null) { return; }
			if (Axis.InfoX == null) { return; }
			// 軸情報を算出
			if (!GetMainGridX(GraphicObj, Axis, CanvasScale, out double IntervalX, out List<double> PlotX, out List<int> CanvasX)) { return; }
			// 軸をセット
			if (!Axis.SetX(GraphicObj, IntervalX, CanvasScale.PlotIsLogX, CanvasScale.UnitX, PlotX, CanvasX)) { return; }
			// 軸を描画
			if (!Axis.DrawX(GraphicObj)) { return; }
			// 外枠を描画
			DrawFrame(GraphicObj, Axis.InfoX.FramePen);
		}

		/// <summary>
		/// Y軸
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="MinInterval"></param>
		/// <param name="CanvasScale"></param>
		public static void DrawAxisY(Graphics GraphicObj, Utility_Axis Axis, int MinInterval, AreaScale CanvasScale)
		{
			// MinInterval is passed on to GetMainGridY as a pixel spacing that a linear Y interval
			// must exceed.
			if (Axis == null) { return; }
			if (Axis.InfoY == null) { return; }
			// 軸情報を算出
			if (!GetMainGridY(GraphicObj, Axis, MinInterval, CanvasScale, out double IntervalY, out List<double> PlotY, out List<int> CanvasY)) { return; }
			// 軸をセット
			if (!Axis.SetY(GraphicObj, IntervalY, CanvasScale.PlotIsLogY, CanvasScale.UnitY, PlotY, CanvasY)) { return; }
			// 軸を描画
			if (!Axis.DrawY(GraphicObj)) { return; }
			// 外枠を描画
			DrawFrame(GraphicObj, Axis.InfoY.FramePen);
		}

		/// <summary>
		/// 凡例
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="Text"></param>
		/// <param name="CanvasPos"></param>
		public static void DrawAxisLT(Graphics GraphicObj, Utility_Axis Axis, List<string> Text, List<Point> CanvasPos)
		{
			if (Axis == null) { return; }
			if (Axis.InfoLT == null) { return; }
			// 凡例をセットして描画する
			if (Axis.SetLT(GraphicObj, Text, CanvasPos)) { Axis.DrawLT(GraphicObj); }
			else
			{

				// バックカラーを表示
				GraphicObj.ResetClip();
				// When the legend cannot be set, the clip is reset and the whole surface is filled
				// with the legend back colour. The frame is still drawn over it afterwards.
				GraphicObj.Clear(Axis.InfoLT.BackColor);
			}
			// 外枠を描画
			DrawFrame(GraphicObj, Axis.InfoLT.FramePen);
		}

		/// <summary>
		/// 軸の描画領域を算出する
		/// 　　<br/>再入非可能
		/// </summary>
		/// <param name="GraphicObjX">X軸描画用Graphic</param>
		/// <param name="GraphicObjY">Y軸描画用Graphic</param>
		/// <param name="GraphicObjLT">凡例描画用Graphic</param>
		/// <param name="Axis">軸情報</param>
		/// <param name="CanvasScale">変換情報</param>
		/// <param name="TextLT">凡例の文字</param>
		/// <param name="CanvasPosLT">凡例の座標</param>
		/// <param name="AxisX_Height">X軸領域の高さ</param>
		/// <param name="AxisY_Width">Y軸領域の幅</param>
		/// <returns></returns>
		public static bool GetAxisArea(Graphics GraphicObjX, Graphics GraphicObjY, Graphics GraphicObjLT, Utility_Axis Axis, AreaScale CanvasScale, List<string> TextLT, List<Point> CanvasPosLT, out int AxisX_Height, out int AxisY_Width)
		{
			// X height and Y width are measured first and both must succeed. A failed legend is
			// ignored, while a measured legend can only enlarge them. Each measurement also calls
			// SetX, SetY or SetLT, so Axis keeps the state from this call.
			int AxisX_HeightTmp;
			int AxisY_WidthTmp;
			int AxisLT_HeightTmp;
			int AxisLT_WidthTmp;
			// X軸の領域を算出
			if (!GetAxisX_Height(GraphicObjX, Axis, CanvasScale, out AxisX_HeightTmp))
			{
				// On failure both outputs are zero.
				AxisX_Height = 0;
				AxisY_Width = 0;
				return false;
			}
			// Y軸の領域を算出
			if (!GetAxisY_Width(GraphicObjY, Axis, CanvasScale, out AxisY_WidthTmp))
			{
				AxisX_Height = 0;
				AxisY_Width = 0;
				return false;
			}
			// 凡例の領域を算出
			if (!GetAxisLT_Rect(GraphicObjLT, Axis, TextLT, CanvasPosLT, out Rectangle RectLT))
			{ }
			else
			{
				AxisLT_HeightTmp = RectLT.Height;
				AxisLT_WidthTmp = RectLT.Width;
				// For example, an X height of 26 and a legend height of 30 give an X area 30 high.
				if (AxisX_HeightTmp < AxisLT_HeightTmp) { AxisX_HeightTmp = AxisLT_HeightTmp; }
				if (AxisY_WidthTmp < AxisLT_WidthTmp) { AxisY_WidthTmp = AxisLT_WidthTmp; }
			}
			AxisX_Height = AxisX_HeightTmp;
			AxisY_Width = AxisY_WidthTmp;
			return true;
		}

		/// <summary>
		/// X軸の領域を算出する
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="CanvasScale"></param>
		/// <param name="Height"></param>
		/// <returns></returns>
		private static bool GetAxisX_Height(Graphics GraphicObj, Utility_Axis Axis, AreaScale CanvasScale, out int Height)
		{
			if (Axis == null) { Height = 0; return false; }
			if (Axis.InfoX == null) { Height = 0; return false; }
			// 軸情報を算出
			if (!GetMainGridX(GraphicObj, Axis, CanvasScale, out double IntervalX, out List<double> PlotX, out List<int> CanvasX)) { Height = 0; return false; }
			// 軸をセット
			if (!Axis.SetX(GraphicObj, IntervalX, CanvasScale.PlotIsLogX, CanvasScale.UnitX, PlotX, CanvasX)) { Height = 0; return false; }
			// The height is the label rectangle height plus 7 and 2 pixels plus twice the axis pen
			// width. Labels 15 high with a 1-pixel pen give 15 + 7 + 2 + 2 = 26.
			Rectangle RectScale = Axis.GetRectX();
			// 目盛りの高さ算出
			Height = RectScale.Height + 7 + 2 + (Axis.InfoX.LinePen.Width * 2);
			Rectangle ExpScale = Axis.GetUnitRectX(GraphicObj);
			// 指数を考慮
			int Height1 = (ExpScale.Y + ExpScale.Height) + 7 + 2 + (Axis.InfoX.LinePen.Width * 2);
			if (Height1 > Height) { Height = Height1; }
			return true;
		}

		/// <summary>
		/// Y軸の領域を算出する
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="CanvasScale"></param>
		/// <param name="Width"></param>
		/// <returns></returns>
		private static bool GetAxisY_Width(Graphics GraphicObj, Utility_Axis Axis, AreaScale CanvasScale, out int Width)
		{
			if (Axis == null) { Width = 0; return false; }
			if (Axis.InfoY == null) { Width = 0; return false; }
			// 軸情報を算出
			if (!GetMainGridY(GraphicObj, Axis, 0, CanvasScale, out double IntervalY, out List<double> PlotY, out List<int> CanvasY)) { Width = 0; return false; }
			// 軸をセット
			if (!Axis.SetY(GraphicObj, IntervalY, CanvasScale.PlotIsLogY, CanvasScale.UnitY, PlotY, CanvasY)) { Width = 0; return false; }
			// This follows the X case without the extra 2. Labels 40 wide with a 1-pixel pen give
			// 40 + 7 + 2 = 49, and the right edge of the unit rectangle can raise that.
			Rectangle RectScale = Axis.GetRectY();
			// 目盛りの幅算出
			Width = RectScale.Width + 7 + (Axis.InfoY.LinePen.Width * 2);
			Rectangle ExpScale = Axis.GetUnitRectY(GraphicObj);
			// 指数を考慮
			int Width1 = (ExpScale.X + ExpScale.Width) + 7 + (Axis.InfoY.LinePen.Width * 2);
			if (Width1 > Width) { Width = Width1; }
			return true;
		}

		/// <summary>
		/// 凡例の領域を算出する
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="Text"></param>
		/// <param name="CanvasPos"></param>
		/// <param name="Rect"></param>
		/// <returns></returns>
		private static bool GetAxisLT_Rect(Graphics GraphicObj, Utility_Axis Axis, List<string> Text, List<Point> CanvasPos, out Rectangle Rect)
		{
			// Setting the legend is part of measuring it, so Axis keeps the legend from this call.
			// The size grows by twice the legend pen width in each direction, so 80x40 with a
			// 2-pixel pen becomes 84x44.
			if (Axis == null) { Rect = new Rectangle(); return false; }
			if (Axis.InfoLT == null) { Rect = new Rectangle(); return false; }
			// 凡例をセット
			if (!Axis.SetLT(GraphicObj, Text, CanvasPos)) { Rect = new Rectangle(); return false; }
			// 領域を算出
			Rect = Axis.GetRectLT();
			// 枠を考慮
			Rect.Width += Axis.InfoLT.LinePen.Width * 2;
			Rect.Height += Axis.InfoLT.LinePen.Width * 2;
			return true;
		}

		/// <summary>
		/// 表示領域範囲からの主目盛の値を返す
		/// </summary>
		/// <param name="GraphicObj">描画に使うオブジェクト</param>
		/// <param name="Axis">軸情報</param>
		/// <param name="AxisTypeY">Y軸決定方法</param>
		/// <param name="CanvasScale">対応付け情報</param>
		/// <param name="PlotX">データ座標のX</param>
		/// <param name="PlotY">データ座標のY</param>
		/// <param name="CanvasX">キャンバス座標のX</param>
		/// <param name="CanvasY">キャンバス座標のY</param>
		/// <returns></returns>
		public static bool GetMainGrid(Graphics GraphicObj, Utility_Axis Axis, AxisIntervalY AxisTypeY, AreaScale CanvasScale, out List<double> PlotX, out List<double> PlotY, out List<int> CanvasX, out List<int> CanvasY)
		{
			// The X ticks are computed first because the Y spacing limit can depend on them.
			if (GetMinIntervalY(GraphicObj, Axis, AxisTypeY, CanvasScale, out int Width, out PlotX, out CanvasX))
			{
				if (AxisTypeY == AxisIntervalY.enYfollowsX)
				{
					// With enYfollowsX the Y spacing must exceed the X canvas span divided by the
					// tick count, using integer division. Ticks from 0 to 400 in five entries give
					// 80. Any other type passes 0, so only the label height limits the spacing.
					Width = ((CanvasX.Max() - CanvasX.Min()) / CanvasX.Count);
				}
				if (GetMainGridY(GraphicObj, Axis, Width, CanvasScale, out double IntervalY, out PlotY, out CanvasY))
				{
				}
				else
				{
					// On any failure all four lists come back null, including X lists that were
					// computed successfully.
					PlotX = null;
					PlotY = null;
					CanvasX = null;
					CanvasY = null;
					return false;
				}
			}
			else
			{
				PlotX = null;
				PlotY = null;
				CanvasX = null;
				CanvasY = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Y軸の最小幅を算出する
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="AxisTypeY"></param>
		/// <param name="CanvasScale"></param>
		/// <param name="MinIntervalY"></param>
		public static bool GetMinIntervalY(Graphics GraphicObj, Utility_Axis Axis, AxisIntervalY AxisTypeY, AreaScale CanvasScale, out int MinIntervalY, out List<double> PlotX, out List<int> CanvasX)
		{
			// A successful X grid always has at least one entry, so the division below never
			// divides by zero.
			if (GetMainGridX(GraphicObj, Axis, CanvasScale, out double IntervalX, out PlotX, out CanvasX))
			{
				MinIntervalY = 0;
				if (AxisTypeY == AxisIntervalY.enYfollowsX)
				{
					MinIntervalY = ((CanvasX.Max() - CanvasX.Min()) / CanvasX.Count);
				}
			}
			else
			{
				MinIntervalY = 0;
				PlotX = null;
				CanvasX = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// X軸の間隔と目盛アレイを出力
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="CanvasScale"></param>
		/// <param name="IntervalX"></param>
		/// <param name="PlotX"></param>
		/// <param name="CanvasX"></param>
		/// <returns></returns>
		public static bool GetMainGridX(Graphics GraphicObj, Utility_Axis Axis, AreaScale CanvasScale, out double IntervalX, out List<double> PlotX, out List<int> CanvasX)
		{
			if (CanvasScale == null) { IntervalX = 0; PlotX = null; CanvasX = null; return false; }
			IntervalX = 0;
			if (CanvasScale.PlotIsLogX)
			{
				PlotX = new List<double>();
				CanvasX = new List<int>();
				// Log ticks are whole exponents of ten, from one below the truncated minimum to
				// one above the truncated maximum, inclusive. PlotMinX 0.3 and PlotMaxX 2.7 give
				// -1, 0, 1, 2 and 3.
				for (int i = ((int)CanvasScale.PlotMinX - 1); i <= ((int)CanvasScale.PlotMaxX + 1); ++i)
				{
					PlotX.Add(i);
					CanvasX.Add(CanvasScale.GetPlotToCanvasX(i));
				}
			}
			else
			{
				// Normalの計算
				if (!GetMainGridNormalX(GraphicObj, Axis, CanvasScale, out IntervalX, out PlotX, out CanvasX))
				{
					IntervalX = 0;
					PlotX = null;
					CanvasX = null;
					return false;
				}
			}
			// An empty tick list counts as failure, so callers can rely on at least one entry.
			if (CanvasX.Count == 0) { IntervalX = 0; PlotX = null; CanvasX = null; return false; }
			return true;
		}

		/// <summary>
		/// X軸の間隔と目盛アレイを出力
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="CanvasScale"></param>
		/// <param name="IntervalX"></param>
		/// <param name="PlotX"></param>
		/// <param name="CanvasX"></param>
		/// <returns></returns>
		public static bool GetMainGridNormalX(Graphics GraphicObj, Utility_Axis Axis, AreaScale CanvasScale, out double IntervalX, out List<double> PlotX, out List<int> CanvasX)
		{
			if (CanvasScale == null || Axis == null || Axis.InfoX == null) { IntervalX = 0; PlotX = null; CanvasX = null; return false; }
			// The visible plot range comes from the canvas edges converted back to plot values.
			double plotMin = CanvasScale.GetCanvasToPlotX(CanvasScale.X);
			double PlotMax = CanvasScale.GetCanvasToPlotX(CanvasScale.X + CanvasScale.Width);
			// Length is the first target spacing in pixels, and dividing by Scale_X turns it into
			// plot units. With Scale_X 2 this gives 50, which GetScaleInterval rounds to an
			// interval of 50 with a next candidate of 100.
			int Length = 100;
			double LengthX = (Length / CanvasScale.Scale_X);
			while (true)
			{
				// 主目盛の間隔を算出
				if (!GetScaleInterval(LengthX, out IntervalX, out double NewLengthX))
				{
					IntervalX = 0;
					PlotX = null;
					CanvasX = null;
					return false;
				}
				// pX1までの一目盛分前から始める
				double LeftPlotX = (((long)((((double)plotMin) / IntervalX))) * IntervalX) - IntervalX;
				int MaxWidth = int.MinValue;
				int TestConter = 0;
				PlotX = new List<double>();
				// Ticks run up to one interval past PlotMax, and the widest label is recorded
				// along the way.
				while ((LeftPlotX <= (PlotMax + IntervalX)))
				{
					// 目盛が0からずれることがあるので直す
					if (DoubleUtil.Eq(LeftPlotX, 0))
					{ LeftPlotX = 0; }
					// 目盛の幅を計測
					if (!GetScaleRect(GraphicObj, Axis.InfoX.TextFont, LeftPlotX, IntervalX, CanvasScale.PlotIsLogX, out Rectangle Rect))
					{
						IntervalX = 0;
						PlotX = null;
						CanvasX = null;
						return false;
					}
					if (Rect.Width > MaxWidth)
					{ MaxWidth = Rect.Width; }
					PlotX.Add(LeftPlotX);
					LeftPlotX += IntervalX;
					TestConter++;
					// More than 100 ticks ends the whole search with failure; no wider interval is
					// tried.
					if (TestConter > 100)
					{
						IntervalX = 0;
						PlotX = null;
						CanvasX = null;
						return false;
					}
				}
				double kanntenX = (IntervalX * CanvasScale.Scale_X);
				// An interval whose pixel width does not fit an int is accepted without the fit
				// test.
				if (kanntenX >= Int32.MaxValue)
				{
					break;
				}
				int kanntenX1 = (int)kanntenX;
				// The interval is accepted only when it is more than 10 pixels wider than the
				// widest label and at least 80 percent of Length, which is 80 pixels here. Labels
				// 30 wide with a 100-pixel interval pass. Otherwise the loop repeats with the next
				// larger candidate from GetScaleInterval.
				if ((MaxWidth + 10) < kanntenX1)
				{
					if (((Length * 8) / 10) <= kanntenX1)
					{ break; }
				}
				LengthX = NewLengthX;
			}
			// Canvas positions are computed once, only for the accepted tick list.
			CanvasX = new List<int>(); // X軸は指数を考慮するとCanvasの関係を算出
			foreach (double Data in PlotX)
			{
				CanvasX.Add(CanvasScale.GetPlotToCanvasX(Data));
			}
			return true;
		}

		/// <summary>
		/// Y軸の間隔と目盛アレイを出力
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="MinInterval"></param>
		/// <param name="CanvasScale"></param>
		/// <param name="IntervalY"></param>
		/// <param name="PlotY"></param>
		/// <param name="CanvasY"></param>
		/// <returns></returns>
		public static bool GetMainGridY(Graphics GraphicObj, Utility_Axis Axis, int MinInterval, AreaScale CanvasScale, out double IntervalY, out List<double> PlotY, out List<int> CanvasY)
		{
			if (CanvasScale == null) { IntervalY = 0; PlotY = null; CanvasY = null; return false; }
			IntervalY = 0;
			if (CanvasScale.PlotIsLogY)
			{
				PlotY = new List<double>();
				CanvasY = new List<int>();
				// The log Y end test is <, so PlotMinY 0.3 and PlotMaxY 2.7 give the exponents -1,
				// 0, 1 and 2.
				for (int i = ((int)CanvasScale.PlotMinY - 1); i < ((int)CanvasScale.PlotMaxY + 1); ++i)
				{
					PlotY.Add(i);
					CanvasY.Add(CanvasScale.GetPlotToCanvasY(i));
				}
			}
			else
			{
				if (!GetMainGridNormalY(GraphicObj, Axis, MinInterval, CanvasScale, out IntervalY, out PlotY, out CanvasY))
				{
					IntervalY = 0;
					PlotY = null;
					CanvasY = null;
					return false;
				}
			}
			// As with X, an empty tick list is a failure, so a successful result always holds at
			// least one tick.
			if (CanvasY.Count == 0) { IntervalY = 0; PlotY = null; CanvasY = null; return false; }
			return true;
		}

		/// <summary>
		/// Y軸の間隔と目盛アレイを出力
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Axis"></param>
		/// <param name="MinInterval"></param>
		/// <param name="CanvasScale"></param>
		/// <param name="IntervalY"></param>
		/// <param name="PlotY"></param>
		/// <param name="CanvasY"></param>
		/// <returns></returns>
		public static bool GetMainGridNormalY(Graphics GraphicObj, Utility_Axis Axis, int MinInterval, AreaScale CanvasScale, out double IntervalY, out List<double> PlotY, out List<int> CanvasY)
		{
			if (CanvasScale == null || Axis == null || Axis.InfoY == null || Axis.InfoY.TextFont == null) { IntervalY = 0; PlotY = null; CanvasY = null; return false; }
			double PlotMin;
			double PlotMax;
			// In enNormal the bottom canvas edge maps to the minimum, so values grow upward. For
			// the enum's default value the top edge is the minimum. Any other value fails.
			switch (CanvasScale.Axis)
			{
				case AreaScale.AxisType.enNormal:
					{
						PlotMin = CanvasScale.GetCanvasToPlotY(CanvasScale.Y + CanvasScale.Height);
						PlotMax = CanvasScale.GetCanvasToPlotY(CanvasScale.Y);
						break;
					}
				case default(AreaScale.AxisType):
					{
						PlotMin = CanvasScale.GetCanvasToPlotY(CanvasScale.Y);
						PlotMax = CanvasScale.GetCanvasToPlotY(CanvasScale.Y + CanvasScale.Height);
						break;
					}
				default:
					{
						IntervalY = 0;
						PlotY = null;
						CanvasY = null;
						return false;
					}
			}
			// The target spacing follows the label font: three times its size, truncated. Size 9
			// gives 27 pixels and an acceptance floor of 27 * 8 / 10 = 21.
			int Length = (int)(Axis.InfoY.TextFont.Size * 3d);
			double LengthY = (Length / CanvasScale.Scale_Y);
			while (true)
			{
				// 主目盛の間隔を算出
				if (!GetScaleInterval(LengthY, out IntervalY, out double NewLengthY))
				{
					IntervalY = 0;
					PlotY = null;
					CanvasY = null;
					return false;
				}
				// pX1までの一目盛分前から始める
				double LeftPlotY = (((long)((((double)PlotMin) / IntervalY))) * IntervalY) - IntervalY;
				int MaxHeight = int.MinValue;
				int TestConter = 0;
				PlotY = new List<double>();
				while ((LeftPlotY <= (PlotMax + IntervalY)))
				{
					// 目盛が0からずれることがあるので直す
					if (DoubleUtil.Eq(LeftPlotY, 0))
					{ LeftPlotY = 0; }
					// 目盛の高さを計測
					if (!GetScaleRect(GraphicObj, Axis.InfoY.TextFont, LeftPlotY, IntervalY, CanvasScale.PlotIsLogY, out Rectangle Rect))
					{
						IntervalY = 0;
						PlotY = null;
						CanvasY = null;
						return false;
					}
					if (Rect.Height > MaxHeight)
					{ MaxHeight = Rect.Height; }
					PlotY.Add(LeftPlotY);
					LeftPlotY += IntervalY;
					TestConter++;
					if (TestConter > 100)
					{
						IntervalY = 0;
						PlotY = null;
						CanvasY = null;
						return false;
					}
				}
				double kanntenY = (IntervalY * CanvasScale.Scale_Y);
				if (kanntenY >= Int32.MaxValue)
				{
					break;
				}
				int kanntenY1 = (int)kanntenY;
				// The spacing must exceed the larger of the tallest label and MinInterval, with no
				// extra margin. Labels 14 high with MinInterval 80 need an interval above 80
				// pixels, and that interval must also be at least the 80 percent floor.
				if (MinInterval > MaxHeight)
				{
					MaxHeight = MinInterval;
				}
				if (MaxHeight < kanntenY1)
				{
					if (((Length * 8) / 10) <= kanntenY1)
					{ break; }
				}
				LengthY = NewLengthY;
			}
			CanvasY = new List<int>();
			foreach (double Data in PlotY)
			{
				CanvasY.Add(CanvasScale.GetPlotToCanvasY(Data));
			}
			return true;
		}

		/// <summary>
		/// 補助目盛アレイを出力
		/// </summary>
		/// <param name="CanvasScale"></param>
		/// <param name="PlotX"></param>
		/// <param name="PlotY"></param>
		/// <param name="CanvasX"></param>
		/// <param name="CanvasY"></param>
		/// <returns></returns>
		public static bool GetSubGrid(AreaScale CanvasScale, List<double> PlotX, List<double> PlotY, out List<int> CanvasX, out List<int> CanvasY)
		{
			// Both tick lists must be non-empty, even when only one axis is logarithmic.
			if (CanvasScale == null || PlotX == null || PlotX.Count == 0 || PlotY == null || PlotY.Count == 0) { CanvasX = null; CanvasY = null; return false; }
			CanvasX = new List<int>();
			CanvasY = new List<int>();
			// Each decade is split into 9 equal steps in data space, and the 8 inner points become
			// minor ticks. From exponent 0 to 1 that means X1 1, X2 10 and step 1, giving 2
			// through 9.
			int TestCount = 9;
			// Xをログ変換
			if (CanvasScale.PlotIsLogX)
			{
				for (int i = 0; i < PlotX.Count - 1; ++i)
				{
					// 座標１
					double X1 = Math.Pow(10, PlotX[i]);
					// 座標２
					double X2 = Math.Pow(10, PlotX[i + 1]);
					// 間隔算出
					double Interval = (X2 - X1) / TestCount;
					for (int j = 1; j < TestCount; ++j)
					{
						CanvasX.Add(CanvasScale.GetDataToCanvasX((Interval * j) + X1));
					}
				}
			}
			// Yをログ変換
			if (CanvasScale.PlotIsLogY)
			{
				for (int i = 0; i < PlotY.Count - 1; ++i)
				{
					// 座標１
					double Y1 = Math.Pow(10, PlotY[i]);
					// 座標２
					double Y2 = Math.Pow(10, PlotY[i + 1]);
					// 間隔算出
					double Interval = (Y2 - Y1) / TestCount;
					for (int j = 1; j < TestCount; ++j)
					{
						CanvasY.Add(CanvasScale.GetDataToCanvasY((Interval * j) + Y1));
					}
				}
			}
			// A linear axis leaves its list empty, and the result is still true.
			return true;
		}

		/// <summary>
		/// 軸のテキスト領域を取得
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Font"></param>
		/// <param name="Data"></param>
		/// <param name="Interval"></param>
		/// <param name="LogAxis"></param>
		/// <param name="Rect"></param>
		/// <returns></returns>
		public static bool GetScaleRect(Graphics GraphicObj, Font Font, double Data, double Interval, bool LogAxis, out Rectangle Rect)
		{
			// Rect starts empty, so a failed GetScaleText returns a zero rectangle.
			Rect = new Rectangle();
			// 目盛のテキスト情報を取得(指数のベースが10になってる)
			if (!GetScaleText(Data, Interval, LogAxis, out string Text, out string Exp))
			{
				return false;
			}
			// The exponent is appended directly after the " x10" suffix and measured in the same
			// font, for example "1.4 x10" plus "-3". An exponent of "0" adds nothing.
			if (Exp != "0")
			{
				Text += Exp;
			}
			// 領域を算出
			if (!Utility.GetStringRect(GraphicObj, Text, Font, null, out Rect)) { return false; }
			return true;
		}

		/// <summary>
		/// 軸のテキスト情報を算出する
		/// </summary>
		/// <param name="Data"></param>
		/// <param name="Interval"></param>
		/// <param name="LogAxis"></param>
		/// <param name="Text"></param>
		/// <param name="Exp"></param>
		/// <returns></returns>
		public static bool GetScaleText(double Data, double Interval, bool LogAxis, out string Text, out string Exp)
		{
			// Zero, as judged by DoubleUtil.Eq, always gives "0" with exponent "0", so no " x10"
			// suffix is added.
			if (DoubleUtil.Eq(Data, 0))
			{
				Text = ("0");
				Exp = ("0");
				return true;
			}
			if (LogAxis)
			{
				{
					Regex Regex = new Regex("(E)");
					// The "E" format gives text like 1.234500E+004. Splitting on the captured
					// group yields the mantissa, "E" and the exponent, so Split[2] is the signed
					// exponent.
					string[] Split = Regex.Split(Data.ToString("E"));
					short ExpNum;
					// A failed exponent parse returns false with "0" texts in this branch, but
					// with empty texts in the linear branch.
					if (!short.TryParse(Split[2], out ExpNum))
					{ Text = ("0"); Exp = ("0"); return false; }         // 指数取得
					double TextNum = 0;
					// The exponent is moved to a multiple of three and the mantissa is scaled to
					// match. C# % keeps the sign, so negative exponents move up toward zero. 12345
					// gives 12.345 with exponent 3, 0.05 (5E-002, remainder -2) gives 0.05 with
					// exponent 0, and 0.005 gives 5 with exponent -3.
					switch (ExpNum % 3)
					{
						case -2:
							double.TryParse(Split[0], out TextNum);
							TextNum = TextNum / 100;
							ExpNum = (short)(ExpNum + 2);
							break;
						case -1:
							double.TryParse(Split[0], out TextNum);
							TextNum = TextNum / 10;
							ExpNum = (short)(ExpNum + 1);
							break;
						case 0:
							double.TryParse(Split[0], out TextNum);
							break;
						case 1:
							double.TryParse(Split[0], out TextNum);
							TextNum = TextNum * 10;
							ExpNum = (short)(ExpNum - 1);
							break;
						case 2:
							double.TryParse(Split[0], out TextNum);
							TextNum = TextNum * 100;
							ExpNum = (short)(ExpNum - 2);
							break;
					}
					Text = TextNum.ToString();
					Exp = (ExpNum).ToString();
					if (Exp != "0")
					{
						Text += " x10";
					}
					return true;
				}
			}
			else
			{
				{
					Regex Regex = new Regex("(E)");
					// Linear labels take their exponent from the interval rather than the value,
					// so every tick on one axis shares it.
					string[] Split = Regex.Split(Interval.ToString("E"));
					short ExpNumInterval;
					if (!short.TryParse(Split[2], out ExpNumInterval))
					{ Text = (""); Exp = (""); return false; }         // 指数取得
					// The interval exponent is moved toward zero to a multiple of three. Interval
					// 2000 (exponent 3) turns 14000 into 14 with "3". Interval 0.0002 (exponent
					// -4, remainder -1) uses -3, so 0.0014 becomes 1.4.
					int Mod = (ExpNumInterval % 3);
					int ExpNum = ExpNumInterval - Mod;
					Data = Data / Math.Pow(10, ExpNum);
					Exp = (ExpNum).ToString();
					Text = Data.ToString();
					if (Exp != "0")
					{
						Text += " x10";
					}
					return true;
				}
			}
		}

		/// <summary>
		/// 主目盛の間隔を求める
		/// </summary>
		/// <param name="Data"></param>
		/// <param name="Interval"></param>
		/// <param name="NextInterval"></param>
		/// <returns></returns>
		public static bool GetScaleInterval(double Data, out double Interval, out double NextInterval)
		{
			int First, Second, Exp;
			if (!GetDigit(Data, out First, out Second, out Exp)) { Interval = 0; NextInterval = 0; return false; }
			// The first mantissa digit picks a round interval and the next larger candidate, each
			// times ten to Exp. Digits 6 to 9 give 10 then 20, digits 3 to 5 give 5 then 10, digit
			// 2 gives 2 then 5, and anything else, including 0 and 1, gives 1 then 2. For example,
			// 0.37 has first digit 3 and exponent -1, giving 0.5 and 1.
			if (First >= 6)
			{
				// The values are built as strings such as "5e-1" and parsed back, and any parse
				// failure returns false with both outputs zero.
				if (!double.TryParse(("10e" + Exp), out Interval)) { Interval = 0; NextInterval = 0; return false; }
				if (!double.TryParse(("20e" + Exp), out NextInterval)) { Interval = 0; NextInterval = 0; return false; }
			}
			else if (First >= 3)
			{
				if (!double.TryParse(("5e" + Exp), out Interval)) { Interval = 0; NextInterval = 0; return false; }
				if (!double.TryParse(("10e" + Exp), out NextInterval)) { Interval = 0; NextInterval = 0; return false; }
			}
			else if (First == 2)
			{
				if (!double.TryParse(("2e" + Exp), out Interval)) { Interval = 0; NextInterval = 0; return false; }
				if (!double.TryParse(("5e" + Exp), out NextInterval)) { Interval = 0; NextInterval = 0; return false; }
			}
			else
			{
				if (!double.TryParse(("1e" + Exp), out Interval)) { Interval = 0; NextInterval = 0; return false; }
				if (!double.TryParse(("2e" + Exp), out NextInterval)) { Interval = 0; NextInterval = 0; return false; }
			}
			// A parsed interval equal to zero is rejected, because callers divide plot values by
			// the interval.
			if (DoubleUtil.Eq(Interval, 0)) { Interval = 0; NextInterval = 0; return false; }
			return true;
		}

		/// <summary>
		/// 仮数と指数を算出
		/// </summary>
		/// <param name="Data"></param>
		/// <param name="First"></param>
		/// <param name="Second"></param>
		/// <param name="Exp"></param>
		/// <returns></returns>
		public static bool GetDigit(double Data, out int First, out int Second, out int Exp)
		{
			// The "E" text looks like 3.700000E-001. The digit before "." becomes First, the one
			// after it becomes Second, and the part after "E" becomes Exp.
			string Temp = Data.ToString("E");
			int Index = Temp.IndexOf(".");
			Regex Regex = new Regex("(E)");
			string[] sudo = Regex.Split(Temp);
			// Zero returns all zeros as success, which GetScaleInterval turns into an interval of
			// 1 with a next candidate of 2.
			if (DoubleUtil.Eq(Data, 0))
			{
				First = 0;
				Second = 0;
				Exp = 0;
				return true;
			}
			string TempFirst = Temp;
			string TempSecond = "";
			// If the text has no ".", TempFirst stays the whole string, int parsing fails, and the
			// method returns false.
			if (Index >= 0)
			{
				TempFirst = Temp.Remove(Index, Temp.Length - Index);
				TempSecond = Temp.Substring(Index + 1, 1);
			}
			if (!int.TryParse(TempFirst, out First))
			{
				First = 0;
				Second = 0;
				Exp = 0;
				return false;
			}
			Second = 0;
			if (TempSecond != null && TempSecond != "" && !int.TryParse(TempSecond, out Second))
			{
				First = 0;
				Second = 0;
				Exp = 0;
				return false;
			}
			// sudo[2] is the signed exponent text, so "-001" parses to -1.
			if (!int.TryParse(sudo[2], out Exp))
			{
				First = 0;
				Second = 0;
				Exp = 0;
				return false;
			}
			return true;
		}
	}
}
