/*
 * A static collection of GDI+ and numeric helpers. It covers pixel-level bounding boxes and region
 * extraction from bitmaps, frame and gradient painting, and in-memory 8-bit BMP encoding. It also
 * does colour arithmetic, line geometry with rectangle clipping, a two-pass Otsu threshold, and
 * string, unit, file-extension and enum conversions. Most methods report failure by returning
 * false, null or an empty value, with out bounds zeroed through ClearMaxMin, instead of throwing.
 * GetStringPos calls GetStringRect, which renders text to a scratch bitmap and passes it to
 * GetBitmapMaxMin, and the frame painters call Gradation or GetShadowFrame, which both use
 * AddColor. The Clipping overloads that take corner points store the rectangle in two static
 * fields before the private edge and intersection helpers read them, so those helpers only have
 * meaning inside such a call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Management;
using System.IO;
using System.IO.Compression;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

namespace BradeRo
{
	/*---------------------------------------------------------------------------*/
	/**
	* 共通で使用できるユーティリティ関数.
	*/
	public static class Utility
	{
		// 矩形領域
		public static bool GetRectangle(
			 double OffsetX
			,double OffsetY
			,double MaxX
			,double MinX
			,double MaxY
			,double MinY
			,out Rectangle Rect
			)
		{
			// Only the two opposite corners are needed, because the list overload recomputes the
			// extremes from whatever points it receives.
			List<DblPoint> Data = new List<DblPoint>()
			{
				new DblPoint(MinX, MinY),
				new DblPoint(MaxX, MaxY)
			};

			return GetRectangle(
				 OffsetX
				,OffsetY
				,Data
				,out Rect
				);
		}

		/// <summary>
		/// Builds the smallest integer rectangle covering all points and then shifts it by the
		/// offset; a null or empty list returns false with an empty rectangle. Coordinates are
		/// truncated toward zero, not rounded, and the size counts both end pixels: MinX 2.7 and
		/// MaxX 10.2 give X 2 and width (int)8.5 = 8.
		/// </summary>
		public static bool GetRectangle(
			 double OffsetX
			,double OffsetY
			,List<DblPoint> Data
			,out Rectangle Rect
			)
		{
			if ((Data == null) || (Data.Count == 0))
			{
				Rect = new Rectangle();
				return false;
			}

			double MaxX;
			double MinX;
			double MaxY;
			double MinY;

			// 最大値 \ 最小値
			if (!GetMaxMin(Data, out MaxX, out MinX, out MaxY, out MinY))
			{
				Rect = new Rectangle();
				return false;
			}

			// 矩形領域 作成
			Rect = new Rectangle(
				(int)MinX, (int)MinY,		// 左上
				(int)(MaxX - MinX + 1),		// 幅
				(int)(MaxY - MinY + 1)		// 高さ
				);

			// The offset is truncated and added after the size is computed, so a fractional offset
			// never changes the width or height.
			Rect.X += (int)OffsetX;
			Rect.Y += (int)OffsetY;

			return true;
		}

		// 最大・最小(2D配列)
		public static bool GetMaxMin(
			 List<List<DblPoint>> Data
			,out double MaxX
			,out double MinX
			,out double MaxY
			,out double MinY
			)
		{
			// Each inner list is reduced to its own extremes, and those are reduced once more,
			// which yields the same result as scanning every point. A single null or empty inner
			// list makes the whole call fail with zeroed outputs, even if other lists hold points.
			if ((Data == null) || (Data.Count == 0))
			{
				Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
				return false;
			}

			// 最大値 \ 最小値
			List<DblPoint> MaxMins = new List<DblPoint>();
			foreach (var d in Data)
			{
				double maxx, minx, maxy, miny;

				// 最大値 \ 最小値
				if (!GetMaxMin(d, out maxx, out minx, out maxy, out miny))
				{
					Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
					return false;
				}
				// Max X is paired with max Y and min X with min Y; these pairs are not real
				// points, but the second pass reads X and Y independently, so the pairing has no
				// effect on the result.
				MaxMins.Add(new DblPoint(maxx, maxy));
				MaxMins.Add(new DblPoint(minx, miny));
			}

			// 最大値 \ 最小値
			if (!GetMaxMin(MaxMins, out MaxX, out MinX, out MaxY, out MinY))
			{
				Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
				return false;
			}

			return true;
		}

		// 最大・最小(配列)
		public static bool GetMaxMin(
			 List<DblPoint> Data
			,out double MaxX
			,out double MinX
			,out double MaxY
			,out double MinY
			)
		{
			if ((Data == null) || (Data.Count == 0))
			{
				Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
				return false;
			}

			// 最大値 \ 最小値
			MaxX = Data[0].X;
			MinX = Data[0].X;
			MaxY = Data[0].Y;
			MinY = Data[0].Y;
			for (int i = 1; i < Data.Count; i++)
			{
				// Double.CompareTo orders NaN below every number, so a NaN coordinate is ignored
				// for the maximum but becomes, and then stays, the minimum.
				MaxX = MaxX.CompareTo(Data[i].X) > 0 ? MaxX : Data[i].X;
				MinX = MinX.CompareTo(Data[i].X) < 0 ? MinX : Data[i].X;
				MaxY = MaxY.CompareTo(Data[i].Y) > 0 ? MaxY : Data[i].Y;
				MinY = MinY.CompareTo(Data[i].Y) < 0 ? MinY : Data[i].Y;
			}

			return true;
		}

		// 最大・最小(配列)
		public static bool GetMaxMin(
			 IList<DblPoint> Data
			,out double MaxX
			,out double MinX
			,out double MaxY
			,out double MinY
			)
		{
			// Same scan as the List overload for any indexable collection; a List argument binds
			// to the List overload.
			if ((Data == null) || (Data.Count == 0))
			{
				Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
				return false;
			}

			// 最大値 \ 最小値
			MaxX = Data[0].X;
			MinX = Data[0].X;
			MaxY = Data[0].Y;
			MinY = Data[0].Y;
			for (int i = 1; i < Data.Count; i++)
			{
				MaxX = MaxX.CompareTo(Data[i].X) > 0 ? MaxX : Data[i].X;
				MinX = MinX.CompareTo(Data[i].X) < 0 ? MinX : Data[i].X;
				MaxY = MaxY.CompareTo(Data[i].Y) > 0 ? MaxY : Data[i].Y;
				MinY = MinY.CompareTo(Data[i].Y) < 0 ? MinY : Data[i].Y;
			}

			return true;
		}

		// 最大/最小値のクリア
		public static void ClearMaxMin(
			 out int MaxX
			,out int MinX
			,out int MaxY
			,out int MinY
			)
		{
			// Every false return of the GetMaxMin and GetBitmapMaxMin overloads goes through one
			// of the two ClearMaxMin overloads, so on failure callers see 0 for all four bounds.
			MaxX = 0;
			MinX = 0;
			MaxY = 0;
			MinY = 0;
		}

		// 最大/最小値のクリア
		public static void ClearMaxMin(
			 out double MaxX
			,out double MinX
			,out double MaxY
			,out double MinY
			)
		{
			MaxX = 0;
			MinX = 0;
			MaxY = 0;
			MinY = 0;
		}

		// 文字列領域（指定する）
		public static bool GetStringRect(
			 Graphics _GraphicObj
			,string _Text
			,Font _Font
			,StringFormat _StringFormat
			,out Rectangle _Rect
			)
		{
			// Finds the box of the pixels the text actually inks, relative to the top-left of the
			// box MeasureString reports, which includes padding. A null Graphics, an empty string,
			// or text whose scratch image has no pixel differing from the background returns false
			// with an empty rectangle.
			if (_GraphicObj == null)
			{
				_Rect = new Rectangle();
				return false;
			}
			if (_Text == "")
			{
				_Rect = new Rectangle();
				return false;
			}

			// 文字列領域
			SizeF stringSize = _GraphicObj.MeasureString(_Text, _Font);
			// MeasureString returns fractional sizes; truncating and adding 1 keeps the scratch
			// bitmap at least as large as the measured text, e.g. 37.6 x 14.2 becomes 38 x 15.
			_Rect = new Rectangle(0, 0, (int)stringSize.Width + 1, (int)stringSize.Height + 1);

			// 文字列を画像化する
			Bitmap tmpGraphicObj = new Bitmap(_Rect.Width, _Rect.Height, _GraphicObj);
			Graphics tmpGraph = Graphics.FromImage(tmpGraphicObj);
			// The scratch surface copies the caller's text rendering settings so anti-aliasing and
			// pixel offset give the same ink extent the real drawing would.
			tmpGraph.TextRenderingHint = _GraphicObj.TextRenderingHint;
			tmpGraph.TextContrast = _GraphicObj.TextContrast;
			tmpGraph.PixelOffsetMode = _GraphicObj.PixelOffsetMode;
			// Without a format the text is drawn at the origin as measured; with one it is laid
			// out inside the measured box, so alignment flags in the format can move the ink, and
			// the result reflects that shift.
			if (_StringFormat == null)
			{
				tmpGraph.DrawString(_Text, _Font, System.Drawing.Brushes.Black, 0, 0);
			}
			else
			{
				tmpGraph.DrawString(
					_Text,
					_Font,
					System.Drawing.Brushes.Black,
					new RectangleF(0, 0, (float)_Rect.Width, (float)_Rect.Height),
					_StringFormat
					);
			}
			tmpGraph.Dispose();

			// 単色領域
			int MaxX, MinX, MaxY, MinY;
			// GetBitmapMaxMin treats the top-left pixel, or zero alpha in the alpha formats, as
			// background, so the box found is that of everything differing from it.
			if (!GetBitmapMaxMin(tmpGraphicObj, out MaxX, out MinX, out MaxY, out MinY))
			{
				_Rect = new Rectangle();
				tmpGraphicObj.Dispose();
				return false;
			}

			// 矩形領域
			_Rect = new System.Drawing.Rectangle(
				 MinX						// 左上X
				,MinY						// 左上Y
				,(MaxX - MinX + 1)			// 幅
				,(MaxY - MinY + 1)			// 高さ
				);

			tmpGraphicObj.Dispose();
			return true;
		}

		// 最大値最小値の取得
		public static bool GetBitmapMaxMin(
			 Bitmap Bmp
			,out int MaxX
			,out int MinX
			,out int MaxY
			,out int MinY
			)
		{
			// Only 24-bit and three 32-bit formats are accepted, because the scan indexes raw
			// bytes at a fixed 3 or 4 bytes per pixel; any other format returns false with zeroed
			// bounds.
			if ((Bmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
			 && (Bmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
			 && (Bmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppPArgb)
			 && (Bmp.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb))
			{
				// フォーマットが対象外
				Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
				return false;
			}

			// 1ピクセルサイズ
			int pixelSize = Image.GetPixelFormatSize(Bmp.PixelFormat) / 8;
			int BgrOffset = 0;
			int Size = pixelSize;
			// For the two alpha formats only byte 3 of each pixel, the alpha byte in GDI+'s B, G,
			// R, A memory order, is compared with 0, so any pixel with non-zero alpha counts as
			// content whatever its colour.
			if ((Bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
			 || (Bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
			{
				Size = 1;		// 透過は無視して1バイト
				BgrOffset = 3;	// オフセット(3バイト分ずらす)
			}

			// 元のビットマップをロックし、専用バイト配列に格納
			Rectangle bmpBound = new Rectangle(0, 0, Bmp.Width, Bmp.Height);
			// The pixels are copied to a managed array and the lock released at once, so the
			// bitmap is not held locked during the scan; Stride can exceed Width times pixelSize
			// because rows are padded to 4 bytes.
			BitmapData bmpData = Bmp.LockBits(bmpBound, System.Drawing.Imaging.ImageLockMode.ReadOnly, Bmp.PixelFormat);
			byte[] dataBmp = new byte[bmpData.Height * bmpData.Stride];
			Marshal.Copy(bmpData.Scan0, dataBmp, 0, bmpData.Height * bmpData.Stride);
			Bmp.UnlockBits(bmpData);

			// 背景色チェック
			byte[] BkData = new byte[Size];
			if (Size == 1)
			{
				BkData[0] = 0;		// 背景色（単色ビットマップは背景0として判定）
			}
			else
			{
				// 左上のバイト数分を判定する
				for (int i = 0; i < Size; i++)
				{
					// For 24-bit and 32bppRgb the reference is the first pixel's bytes, so
					// whatever colour the top-left corner has counts as background; in 32bppRgb
					// all four bytes, including the unused one, are compared.
					BkData[i] = dataBmp[i];
				}
			}

			// 最大・最小値取得
			MaxX = Int32.MinValue;
			MinX = Int32.MaxValue;
			MaxY = Int32.MinValue;
			MinY = Int32.MaxValue;
			// 行
			for (int y = 0; y <= bmpData.Height - 1; y++)
			{
				// 行オフセット
				int lineOffset = (int)y * bmpData.Stride;
				// 列
				for (int x = 0; x <= bmpData.Width - 1; x++)
				{
					// 画素数分のデータ
					for (int p = 0; p < Size; p++)
					{
						// One differing byte marks the pixel as content and the break skips its
						// remaining bytes. Example: against a white 24-bit background, a pixel
						// with bytes 255, 255, 0 differs at p = 2.
						if (BkData[p] != dataBmp[lineOffset + x * pixelSize + p + BgrOffset])
						{
							if (x > MaxX){ MaxX = x; }
							if (x < MinX){ MinX = x; }
							if (y > MaxY){ MaxY = y; }
							if (y < MinY){ MinY = y; }
							break;
						}
					}
				}
			}

			if (MaxX < MinX)
			{
				// 背景以外の画素なし
				Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
				return false;
			}

			return true;
		}

		// 文字列座標
		public static bool GetStringPos(
			 Graphics GraphicObj
			,ContentAlignment Alignment
			,string Text
			,Font Font
			,out int X
			,out int Y
			,out Rectangle Rect
			)
		{
			// Computes the origin to pass to DrawString so the inked part of the text, not its
			// measured box, is aligned inside the visible clip area; Rect is returned as well so
			// callers know the ink size. An alignment outside the nine handled values returns
			// false with an empty Rect.
			if (GraphicObj == null)
			{
				X = 0;
				Y = 0;
				Rect = new Rectangle();
				return false;
			}

			// 描画サイズ
			int width = (int)GraphicObj.VisibleClipBounds.Width;
			int height = (int)GraphicObj.VisibleClipBounds.Height;

			// 文字列領域
			if (!Utility.GetStringRect(
				 GraphicObj
				,Text
				,Font
				,null
				,out Rect
				))
			{
				X = 0;
				Y = 0;
				return false;
			}

			// 座標
			if (Alignment == ContentAlignment.TopCenter)
			{
				// The centred cases subtract the ink offset so the ink itself is centred: width
				// 100, ink width 40 at Rect.X 3 gives X = 30 - 3 = 27, which puts the ink at 30.
				// The left, right, top and bottom cases use 0 or size minus ink size without that
				// correction.
				X = ((width - Rect.Width) / 2) - Rect.X;
				Y = 0;
			}
			else if (Alignment == ContentAlignment.TopLeft)
			{
				X = 0;
				Y = 0;
			}
			else if (Alignment == ContentAlignment.TopRight)
			{
				X = width - Rect.Width;
				Y = 0;
			}
			else if (Alignment == ContentAlignment.MiddleCenter)
			{
				X = ((width - Rect.Width) / 2) - Rect.X;
				Y = ((height - Rect.Height) / 2) - Rect.Y;
			}
			else if (Alignment == ContentAlignment.MiddleLeft)
			{
				X = 0;
				Y = ((height - Rect.Height) / 2) - Rect.Y;
			}
			else if (Alignment == ContentAlignment.MiddleRight)
			{
				X = width - Rect.Width;
				Y = ((height - Rect.Height) / 2) - Rect.Y;
			}
			else if (Alignment == ContentAlignment.BottomCenter)
			{
				X = ((width - Rect.Width) / 2) - Rect.X;
				Y = height - Rect.Height;
			}
			else if (Alignment == ContentAlignment.BottomLeft)
			{
				X = 0;
				Y = height - Rect.Height;
			}
			else if (Alignment == ContentAlignment.BottomRight)
			{
				X = width - Rect.Width;
				Y = height - Rect.Height;
			}
			else
			{
				X = 0;
				Y = 0;
				Rect = new Rectangle();
				return false;
			}

			return true;
		}

		// Listの入れ替え
		public static List<T> Swap<T>(List<T> Data, int IndexA, int IndexB)
		{
			// Swaps in place and returns the same list instance, so the return value only allows
			// chaining; out-of-range indexes throw from the list indexer.
			T tmp = Data[IndexA];
			Data[IndexA] = Data[IndexB];
			Data[IndexB] = tmp;

			return Data;
		}

		// 要素の同じリスト削除
		public static bool RemoveSame<T>(List<T> Data)
		{
			// Only Point and DblPoint lists are processed; for any other T the list is left
			// unchanged and false is returned, so false means either an unsupported type or that
			// duplicates were removed.
			if ((typeof(T) != typeof(Point)) && (typeof(T) != typeof(DblPoint)))
			{
				return false;
			}
			int size = Data.Count;

			// The list is copied and cleared, then each element is re-added only if no equal
			// element is already in the rebuilt list, keeping first occurrences in their original
			// order: (1,1), (2,2), (1,1) becomes (1,1), (2,2). The nested scans make this
			// quadratic in the list length.
			List<T> dataCopy = new List<T>(Data);
			Data.Clear();

			foreach (var data in dataCopy)
			{
				bool Same = false;

				// 座標リスト
				if (typeof(T) == typeof(Point))
				{
					foreach (T d in Data)
					{
						// Casting through object is how the generic T reaches the concrete struct
						// type; DblPoint values are compared with DblPoint's own == operator.
						if ((Point)(object)data == (Point)(object)d)
						{
							Same = true;
						}
					}
				}
				if (typeof(T) == typeof(DblPoint))
				{
					foreach (T d in Data)
					{
						if ((DblPoint)(object)data == (DblPoint)(object)d)
						{
							Same = true;
						}
					}
				}

				// 移動しない
				if (!Same)
				{
					// 追加
					Data.Add(data);
				}
			}

			// サイズ比較
			if (Data.Count != size)
			{
				// True is returned only when no element was removed.
				return false;
			}

			return true;
		}

		// 要素の同じリスト削除
		public static bool RemoveSame(
			 ref double[] DataX
			,ref double[] DataY
			)
		{
			// Drops points that repeat the last kept point within DoubleUtil.EPS on both axes, so
			// only consecutive runs collapse: X 0,0,1,0 with Y 0,0,2,0 becomes X 0,1,0 and Y
			// 0,2,0. Both arrays are replaced by new ones; null, empty or mismatched input leaves
			// them untouched and returns false.
			if ((DataX == null)
			 || (DataX.Length == 0)
			 || (DataY == null)
			 || (DataY.Length == 0)
			 || (DataX.Length != DataY.Length))
			{
				return false;
			}

			List<double> sortX = new List<double>();
			List<double> sortY = new List<double>();
			sortX.Add(DataX[0]);
			sortY.Add(DataY[0]);

			// 一個前のXYと比較して違う場合のみ格納
			int idxSame = 0;
			for (int i = 1; i < DataX.Length; i++)
			{
				// The comparison is with the last kept point, not the previous input point, so a
				// run drifting in steps smaller than EPS keeps a new point once its drift from the
				// kept point reaches EPS.
				if ((Math.Abs(sortX[idxSame] - DataX[i]) < DoubleUtil.EPS)
				 && (Math.Abs(sortY[idxSame] - DataY[i]) < DoubleUtil.EPS))
				{
					// この値は無視してやり直し
					continue;
				}
				sortX.Add(DataX[i]);
				sortY.Add(DataY[i]);
				idxSame++;
			}
			DataX = sortX.ToArray();
			DataY = sortY.ToArray();

			return true;
		}

		// 要素の同じリスト削除（Yフィルター付き）
		public static bool RemoveSameY(
			 ref double[] DataX
			,ref double[] DataY
			)
		{
			// Keeps a point only when its Y differs by at least EPS from the last kept Y, ignoring
			// X, then makes sure the final input point is present so the end of the series is not
			// lost.
			if ((DataX == null)
			 || (DataX.Length == 0)
			 || (DataY == null)
			 || (DataY.Length == 0)
			 || (DataX.Length != DataY.Length))
			{
				return false;
			}

			List<double> sortX = new List<double>();
			List<double> sortY = new List<double>();
			sortX.Add(DataX[0]);
			sortY.Add(DataY[0]);

			// 一個前のYと比較して違う場合のみ格納
			int idxSame = 0;
			for (int i = 1; i < DataX.Length; i++)
			{
				if (Math.Abs(sortY[idxSame] - DataY[i]) < DoubleUtil.EPS)
				{
					// この値は無視してやり直し
					continue;
				}
				sortX.Add(DataX[i]);
				sortY.Add(DataY[i]);
				idxSame++;
			}
			// 最終値は追加
			if ((sortX.Last() != DataX.Last())
			 || (sortY.Last() != DataY.Last()))
			{
				// Example: X 0,1,2 with Y 5,5,5 keeps only (0,5) in the loop; the last kept X 0
				// differs from 2, so (2,5) is appended. This check uses exact equality, not EPS.
				sortX.Add(DataX.Last());
				sortY.Add(DataY.Last());
			}

			DataX = sortX.ToArray();
			DataY = sortY.ToArray();

			return true;
		}

		// 指定値リスト作成
		public static List<T> CreatList<T>(
			 int Length
			,T Value
			)
		{
			// Every slot holds the same Value, so for a reference type all entries refer to one
			// object; a negative Length skips the loop and also yields an empty list.
			List<T> Data = new List<T>();
			if (Length == 0)
			{
				return Data;
			}

			for (int i = 0; i < Length; i++)
			{
				Data.Add(Value);
			}

			return Data;
		}

		// 伸ばして指定サイズを作成
		public static void StretchDraw(
			 InterpolationMode Mode
			,int Width
			,int Height
			,ref Bitmap Bmp
			)
		{
			try
			{
				// Resizes by drawing onto a new Width x Height bitmap and swapping it into Bmp,
				// disposing the original only after the new one is drawn. Null input or a zero
				// size leaves Bmp unchanged; an exception, such as from a negative size, is
				// swallowed, and if it happens before the dispose Bmp still holds the original.
				if ((Bmp == null) || (Width == 0) || (Height == 0))
				{
					return;
				}

				Bitmap tmpBmp = new Bitmap(Width, Height);
				Graphics tmpGraph = Graphics.FromImage(tmpBmp);
				// Invalid serves as the value meaning keep the Graphics object's default
				// interpolation.
				if (Mode != InterpolationMode.Invalid)
				{
					tmpGraph.InterpolationMode = Mode;
				}
				tmpGraph.DrawImage(Bmp, 0, 0, Width, Height);
				tmpGraph.Dispose();

				Bmp.Dispose();
				Bmp = tmpBmp;
			}
			catch
			{
				return;
			}
		}

		// 指定量移動
		public static void MoveDraw(
			int DeltaX
			,int DeltaY
			,ref Bitmap Bmp
			)
		{
			// The canvas grows by the shift and the image is drawn at the shift, so positive
			// deltas add empty margin on the left and top, while a negative delta shrinks the
			// canvas and crops that side. The previous bitmap is not disposed here, so whoever
			// held it keeps ownership.
			Bitmap tmpBmp = new Bitmap(Bmp.Width + DeltaX, Bmp.Height + DeltaY);
			Graphics tmpGraph = Graphics.FromImage(tmpBmp);
			tmpGraph.InterpolationMode = InterpolationMode.HighQualityBicubic;
			tmpGraph.DrawImage(Bmp, DeltaX, DeltaY, Bmp.Width, Bmp.Height);
			tmpGraph.Dispose();

			Bmp = tmpBmp;
		}

		// グラデーションバーを作成
		public static void Gradation(
			 Bitmap Bmp
			,Color Start		// 上 左
			,Color End			// 下 右
			,int Area			// 範囲幅
			,Position Pos		// グラデーション位置
			,int Corner			// 角丸補正値
			)
		{
			// Area is checked against Height for top and bottom, and against Width for left and right.
			if ((Bmp == null) || (Area <= 0) || (Area > (((Pos == Position.enLeft) || (Pos == Position.enRight)) ? Bmp.Width : Bmp.Height)))
			{
				return;
			}

			// Paints a band Area pixels deep along one edge, blending from Start at the edge
			// toward End with a sine curve, so colour changes fastest at the edge and flattens
			// toward End. Each pixel is written opaque through SetPixel, since the three-argument
			// FromArgb sets full alpha.
			int SR = Start.R;
			int SG = Start.G;
			int SB = Start.B;
			int ER = End.R;
			int EG = End.G;
			int EB = End.B;

			// Signed channel differences; start plus difference times a factor in [0, 1) stays
			// between the two channel values, so the byte casts below never wrap.
			int DR = ER - SR;
			int DG = EG - SG;
			int DB = EB - SB;

			// 色計算
			if ((Pos == Position.enTop) || (Pos == Position.enBottom))
			{
				// LineAreaCorner counts down by Corner per row, making the skipped margin Corner *
				// ay at each end: Width 10, Area 3 and Corner 1 give rows covering x 0..9, 1..8
				// and 2..7, a mitred end where bands from neighbouring edges meet. Corner 0 paints
				// every row across the full width.
				int LineAreaCorner = Corner * Area;

				// 幅描画
				for (int ay = 0; ay < Area; ay++)
				{
					// ay / Area runs from 0 to just under 1, so the innermost row never quite
					// reaches End: with Area 2 the factors are sin(0) = 0 and sin(pi/4), about
					// 0.71.
					double temp = Math.Sin(Math.PI / 2 * ay / Area);

					// 高さ描画
					for (int ax = Corner * Area - LineAreaCorner; ax < Bmp.Width - (Corner * Area - LineAreaCorner); ax++)
					{
						byte R = (byte)(SR + (DR * temp));
						byte G = (byte)(SG + (DG * temp));
						byte B = (byte)(SB + (DB * temp));

						if (Pos == Position.enTop)
						{
							Bmp.SetPixel(ax, ay, Color.FromArgb(R, G, B));
						}
						else
						{
							// Bottom rows are mirrored from the last row upward so band row 0 is
							// always on the outer edge.
							Bmp.SetPixel(ax, Bmp.Height - ay - 1, Color.FromArgb(R, G, B));
						}
					}

					if (LineAreaCorner != 0)
					{
						LineAreaCorner -= Corner;
					}
				}
			}

			// 色計算
			if ((Pos == Position.enLeft) || (Pos == Position.enRight))
			{
				// Same as the horizontal case with axes swapped: ay is the column counted in from
				// the edge and ax walks along that column.
				int LineAreaCorner = Corner * Area;

				// 幅描画
				for (int ay = 0; ay < Area; ay++)
				{
					double temp = Math.Sin(Math.PI / 2 * ay / Area);

					// 高さ描画
					for (int ax = Corner * Area - LineAreaCorner; ax < Bmp.Height - (Corner * Area - LineAreaCorner); ax++)
					{
						byte R = (byte)(SR + (DR * temp));
						byte G = (byte)(SG + (DG * temp));
						byte B = (byte)(SB + (DB * temp));

						if (Pos == Position.enLeft)
						{
							Bmp.SetPixel(ay, ax, Color.FromArgb(R, G, B));
						}
						else
						{
							Bmp.SetPixel(Bmp.Width - ay - 1, ax, Color.FromArgb(R, G, B));
						}
					}

					if (LineAreaCorner != 0)
					{
						LineAreaCorner -= Corner;
					}
				}
			}
		}

		// バー作成：横型
		public static void GetConvexFrame(
			 Bitmap Bmp
			,Color Start
			,Color End
			,int ShadowWidth
			)
		{
			// 窪みを描く
			Graphics _Graph = Graphics.FromImage(Bmp);
			// The whole bitmap is filled with End first so the interior matches the colour every
			// band fades toward. AddColor with 255 clamps every channel to 255, so the top and
			// left bands always start from opaque white whatever Start is.
			_Graph.Clear(End);
			_Graph.Dispose();

			// 影描画
			Gradation(
				 Bmp
				,Utility.AddColor(Start, (int)(0xFF))
				,End
				,ShadowWidth
				,Utility.Position.enTop
				,1
				);
			// The bottom and right bands start from Start unchanged. Bands are drawn top, bottom,
			// left, right, and later ones overwrite earlier ones where they overlap; a call
			// returns without painting when ShadowWidth exceeds the dimension Gradation checks it
			// against.
			Gradation(
				 Bmp
				,Start
				,End
				,ShadowWidth
				,Utility.Position.enBottom
				,1
				);
			Gradation(
				 Bmp
				,Utility.AddColor(Start, (int)(0xFF))
				,End
				,ShadowWidth
				,Utility.Position.enLeft
				,1
				);
			Gradation(
				 Bmp
				,Start
				,End
				,ShadowWidth
				,Utility.Position.enRight
				,1
				);
		}

		// バー作成：横型
		public static void GetHollowFrame(
			 Bitmap Bmp
			,Color InnerColor
			,int ShadowWidth
			)
		{
			// 窪み描画
			Bitmap tmpBmp = Bmp;
			// tmpBmp is the same object as Bmp, not a copy; the frame is drawn straight into the
			// caller's bitmap after clearing it to InnerColor.
			Graphics _Graph = Graphics.FromImage(Bmp);
			_Graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			// With -50 for the top and left and +20 for the bottom and right, the top-left lines
			// darken by 50 per step inward and the bottom-right lines lighten by 20 per step.
			_Graph.Clear(InnerColor);

			// 影描画
			GetShadowFrame(
				 new Rectangle(0, 0, tmpBmp.Width, tmpBmp.Height)
				,ShadowWidth
				,InnerColor
				,(int)(-50)
				,(int)(20)
				,_Graph
				);

			_Graph?.Dispose();
		}

		// バー描画：ライン
		public static void GetConvexFrameLine(
			 Bitmap Bmp
			,Color InnerColor
			,int ShadowWidth
			)
		{
			// Draws two nested shadow frames: the outer one over the whole bitmap, lightening
			// top-left by 20 and darkening bottom-right by 50 per step, and an inner one with the
			// signs reversed, so the shading flips at the inner boundary.
			Graphics _Graph = Graphics.FromImage(Bmp);
			_Graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			_Graph.Clear(InnerColor);

			Rectangle ShadowArea = new Rectangle(0, 0, Bmp.Width, Bmp.Height);
			// FrameArea starts exactly ShadowWidth in from every side, where the outer frame's
			// innermost line ends, so the two frames sit side by side without overlapping.
			Rectangle FrameArea = new Rectangle(ShadowWidth, ShadowWidth, ((int)Bmp.Width) - (ShadowWidth * 2), ((int)Bmp.Height) - (ShadowWidth * 2));

			// 影描画
			GetShadowFrame(ShadowArea, ShadowWidth, InnerColor, (int)(20), (int)(-50), _Graph);
			GetShadowFrame(FrameArea, ShadowWidth, InnerColor, (int)(-50), (int)(20), _Graph);

			_Graph?.Dispose();
		}

		// バー作成：横型
		public static void GetHollowFrameLine(
			 Bitmap Bmp
			,Color InnerColor
			,int ShadowWidth
			)
		{
			// Same two nested frames as GetConvexFrameLine with each frame's signs swapped, so the
			// outer frame darkens its top-left and the inner frame lightens it.
			Graphics _Graph = Graphics.FromImage(Bmp);
			_Graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			_Graph.Clear(InnerColor);

			Rectangle ShadowArea = new Rectangle(0, 0, Bmp.Width, Bmp.Height);
			Rectangle FrameArea = new Rectangle(ShadowWidth, ShadowWidth, ((int)Bmp.Width) - (ShadowWidth * 2), ((int)Bmp.Height) - (ShadowWidth * 2));

			// 影描画
			GetShadowFrame(ShadowArea, ShadowWidth, InnerColor, (int)(-50), (int)(20), _Graph);
			GetShadowFrame(FrameArea, ShadowWidth, InnerColor, (int)(20), (int)(-50), _Graph);

			_Graph?.Dispose();
		}

		// 立体的な枠
		private static void GetShadowFrame(
			 Rectangle Area
			,int ShadowWidth
			,Color InnerColor
			,int LeftTopColor
			,int RightBottomColor
			,Graphics GraphicObj
			)
		{
			// Draws ShadowWidth concentric one-pixel outlines inward from Area's edges; line i
			// uses InnerColor shifted by LeftTopColor * i on the left and top and by
			// RightBottomColor * i on the right and bottom, clamped by AddColor. Example: grey
			// 200, LeftTopColor -50, ShadowWidth 3 give left-top lines of 200, 150 and 100 from
			// the outside in, so the outermost line always equals InnerColor.
			if (GraphicObj == null)
			{
				return;
			}

			int MinX = Area.X;
			int MinY = Area.Y;
			// MaxX and MaxY are inclusive last pixels, so a 10-wide Area at X 0 spans columns
			// 0..9.
			int MaxX = Area.X + Area.Width - 1;
			int MaxY = Area.Y + Area.Height - 1;

			Point[] LineLeft = {
				new Point(MinX, MaxY),
				new Point(MinX, MinY),
			};
			Point[] LineTop = {
				new Point(MinX, MinY),
				new Point(MaxX, MinY),
			};
			Point[] LineRight = {
				new Point(MaxX, MinY),
				new Point(MaxX, MaxY),
			};
			Point[] LineDown = {
				new Point(MaxX, MaxY),
				new Point(MinX, MaxY),
			};

			// All left and top lines are drawn before any right and bottom line, so at the
			// top-right and bottom-left corners the right and bottom colours end up on top.
			for (int i = 0; i < ShadowWidth; i++)
			{
				// 左上と右下に影を描く
				Pen LeftTopPen = new Pen(Utility.AddColor(InnerColor, (int)(LeftTopColor * i)), 1);
				LeftTopPen.Alignment = PenAlignment.Center;
				// Step i moves the left line right by i and shortens it by i at both ends, and
				// likewise for the top, so line i traces Area shrunk by i on every side.
				int tmpX0 = LineLeft[0].X + i;
				int tmpY0 = LineLeft[0].Y - i;
				int tmpX1 = LineLeft[1].X + i;
				int tmpY1 = LineLeft[1].Y + i;
				GraphicObj.DrawLine(LeftTopPen, tmpX0, tmpY0, tmpX1, tmpY1);
				tmpX0 = LineTop[0].X + i;
				tmpY0 = LineTop[0].Y + i;
				tmpX1 = LineTop[1].X - i;
				tmpY1 = LineTop[1].Y + i;
				GraphicObj.DrawLine(LeftTopPen, tmpX0, tmpY0, tmpX1, tmpY1);
				LeftTopPen?.Dispose();
			}
			for (int i = 0; i < ShadowWidth; i++)
			{
				// 左上と右下に影を描く
				Pen RightBottomPen = new Pen(Utility.AddColor(InnerColor, (int)(RightBottomColor * i)), 1);
				RightBottomPen.Alignment = PenAlignment.Center;
				int tmpX0 = LineRight[0].X - i;
				int tmpY0 = LineRight[0].Y + i;
				int tmpX1 = LineRight[1].X - i;
				int tmpY1 = LineRight[1].Y - i;
				GraphicObj.DrawLine(RightBottomPen, tmpX0, tmpY0, tmpX1, tmpY1);
				tmpX0 = LineDown[0].X - i;
				tmpY0 = LineDown[0].Y - i;
				tmpX1 = LineDown[1].X + i;
				tmpY1 = LineDown[1].Y - i;
				GraphicObj.DrawLine(RightBottomPen, tmpX0, tmpY0, tmpX1, tmpY1);
				RightBottomPen?.Dispose();
			}
		}

		// カラーバーを作成
		public static void ColorBar(Bitmap Bmp)
		{
			// Sweeps the hue across the width in quarter-sine segments: red to yellow, yellow to
			// green, green to cyan, cyan to blue, with every row identical. W = j / Width stays
			// below 1, so the last column is close to, but not exactly, pure blue.
			for (int i = 0; i < Bmp.Height; i++)
			{
				for (int j = 0; j < Bmp.Width; j++)
				{
					// 色計算
					double W = (double)j / (double)Bmp.Width;
					// SinVal is positive for W below 0.5 and negative above it, which is why the
					// last two segments negate it before the byte cast.
					double SinVal = 0xff * Math.Sin(W * 2 * Math.PI);

					byte R;
					byte G;
					byte B;
					if ((W >= 0.0) && (W <= 0.25))
					{
						R = 0xff;
						G = (byte)(SinVal);
						B = 0x00;
					}
					else if ((W > 0.25) && (W <= 0.5))
					{
						R = (byte)(SinVal);
						G = 0xff;
						B = 0x00;
					}
					else if ((W > 0.5) && (W <= 0.75))
					{
						R = 0x00;
						G = 0xff;
						B = (byte)(-SinVal);
					}
					else
					{
						R = 0x00;
						G = (byte)(-SinVal);
						B = 0xff;
					}

					Bmp.SetPixel(j, i, Color.FromArgb(R, G, B));
				}
			}
		}

		/**
		 * リージョンをビットマップから生成.
		 */
		public static Region CreateRegionFromBitmap(Bitmap RegionBitmap, int MaxX, int MinX, int MaxY, int MinY)
		{
			// Builds a Region from horizontal runs of pixels that differ from the background
			// inside the MinX..MaxX, MinY..MaxY window; each run becomes a one-pixel-high
			// rectangle unioned into the region. The region starts empty, so null, zero-sized or
			// unsupported bitmaps return an empty region rather than null; the caller owns the
			// returned Region and disposes it.
			Region Reg = new Region();
			Reg.MakeEmpty();

			if ((RegionBitmap == null) || (RegionBitmap.Width == 0) || (RegionBitmap.Height == 0))
			{
				return Reg;
			}

			if ((RegionBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
				&& (RegionBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb) 
				&& (RegionBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)
				)
			{
				// 未対応
				return Reg;
			}

			// As in GetBitmapMaxMin the byte step comes from the format, but here 32bppRgb
			// compares only the three colour bytes.
			int pixelSize = Image.GetPixelFormatSize(RegionBitmap.PixelFormat) / 8;
			int BgrOffset = 0;
			int Size = pixelSize;
			if((RegionBitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
				)
			{
				Size = 1;			// 透過は無視して1バイト
				BgrOffset = 3;		// オフセット(3バイト分ずらす)
			}
			else if (RegionBitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
			{
				Size = 3;			// 未使用バイトは比較しない
			}

			// 元のビットマップをロックし、専用バイト配列に格納
			Rectangle bmpBound = new Rectangle(0, 0, RegionBitmap.Width, RegionBitmap.Height);
			BitmapData bmpData = RegionBitmap.LockBits(bmpBound, ImageLockMode.ReadOnly, RegionBitmap.PixelFormat);
			byte[] data = new byte[(int)(bmpData.Stride * bmpData.Height)];
			Marshal.Copy(bmpData.Scan0, data, 0, data.Length);
			RegionBitmap.UnlockBits(bmpData);

			// 比較色
			byte[] ComData = new byte[Size];
			if (Size == 1)
			{
				// In 32-bit ARGB only byte 3 is tested against 0, so a pixel belongs to the
				// region when that byte is non-zero.
				ComData[0] = 0;		// 単色ビットマップは同色1として判定
			}
			else
			{
				// 左上のバイト数分を判定する
				for (int i = 0; i < Size; i++)
				{
					ComData[i] = data[i];
				}
			}
            // The window is clamped to the bitmap so out-of-range bounds cannot index past the
            // pixel array; if MaxX ends below MinX, or MaxY below MinY, nothing is scanned and the
            // region stays empty.
            if (MinX < 0) MinX = 0;
            if (MinY < 0) MinY = 0;
            if (MaxX > bmpData.Width - 1) MaxX = bmpData.Width - 1;
            if (MaxY > bmpData.Height - 1) MaxY = bmpData.Height - 1;

            // リージョンを切り出す
            Rectangle RegRct = new Rectangle();
            for (int y = MinY; y <= MaxY; y++)
			{
                int offset = (int)(y * bmpData.Stride);
                for (int x = MinX; x <= MaxX; x++)
                {
                    // 比較しながら矩形抽出
                    for (int c = 0; c < Size; c++)
                    {
                        // On the first differing byte a run starts at x; x then advances until a
                        // pixel matches the background in every compared byte, and that pixel ends
                        // the run without being part of it. Example with window 0..4 and a row of
                        // bg, fg, fg, bg, fg: runs (1, y, 2, 1) and (4, y, 1, 1).
                        if (ComData[c] != data[offset + (int)(x * pixelSize + c + BgrOffset)])
                        {
                            RegRct.X = x;
                            x++;
                            for (; x <= MaxX; x++)
                            {
                                bool Differ = false;
                                // The byte index c is reused here; after the union the break
                                // leaves the byte loop, and the outer x++ then skips the pixel
                                // that ended the run, which matched the background anyway.
                                for (c = 0; c < Size; c++)
                                {
                                    if (ComData[c] != data[offset + (int)(x * pixelSize + c + BgrOffset)])
                                    {
                                        Differ = true;		// 異色ループ継続
                                        break;
                                    }
                                }
                                if (!Differ)
                                {
                                    break;					// 比較色になったら統合
                                }
                            }
                            RegRct.Y = y;
                            RegRct.Width = x - RegRct.X;
                            RegRct.Height = 1;
                            // When the run reaches MaxX the inner loop leaves x at MaxX + 1, so
                            // the width still covers the last column.
                            Reg.Union(RegRct);
                            break;						// 統合したら終了
                        }
                    }
                }
			}
			return Reg;
		}

		/// <summary>
		/// Builds a Region from row runs of 32-bit pixels that equal RegionColor when SameColor is
		/// true, or differ from it when false, and reports the inclusive bounds of all runs through
		/// the out values. Two fully transparent values count as equal whatever their colour bytes.
		/// If no run is found the bounds stay at Double.MinValue and Double.MaxValue, leaving MaxX
		/// below MinX; the early returns zero them instead.
		/// </summary>
		public static Region CreateRegionFromBitmap32(
			 Bitmap RegionBitmap
			,bool SameColor
			,Color RegionColor
            ,out double MaxX
            ,out double MinX
            ,out double MaxY
            ,out double MinY
		)
		{
			Region Reg = new Region();
			Reg.MakeEmpty();

			if ((RegionBitmap == null) || (RegionBitmap.Width == 0) || (RegionBitmap.Height == 0))
			{
                Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
				return Reg;
			}

			if ((RegionBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
				&& (RegionBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)
				)
			{
				// 未対応
				Utility.ClearMaxMin(out MaxX, out MinX, out MaxY, out MinY);
				return Reg;
			}

			// 元のビットマップをロックし、専用バイト配列に格納
			Rectangle bmpBound = new Rectangle(0, 0, RegionBitmap.Width, RegionBitmap.Height);
			BitmapData bmpData = RegionBitmap.LockBits(bmpBound, ImageLockMode.ReadOnly, RegionBitmap.PixelFormat);
			// Reading one Int32 per pixel assumes rows of exactly Width values, which holds
			// because a 32-bit row is Width * 4 bytes with no padding. Each value has the A, R, G,
			// B bit layout that ColorToInt produces, so comparing with color is a plain integer
			// compare.
			Int32[] data = new Int32[(bmpData.Width * bmpData.Height)];
			Marshal.Copy(bmpData.Scan0, data, 0, data.Length);
			RegionBitmap.UnlockBits(bmpData);

			// 作業
			Rectangle RegRct = new Rectangle();
            // Every run is one row high, so only X, Y and Width change from run to run.
            RegRct.Height = 1;
            int width = RegionBitmap.Width;
			int height = RegionBitmap.Height;
			int color = Utility.ColorToInt(RegionColor);			// 色

            // 取得
            MaxX = Double.MinValue;
            MinX = Double.MaxValue;
            MaxY = Double.MinValue;
            MinY = Double.MaxValue;

            // リージョンを切り出す
            for (int y = 0; y < height; y++)
			{
                RegRct.Y = y;
                int offset = y * width;
                for (int x = 0; x < width; x++)
				{
					// 比較しながら矩形抽出
					if (Utility.CheckRegionColor(SameColor, data[offset + x], color))
					{
						// A run starts here and the inner loop looks for the first pixel that
						// fails the test; the run stops before it, e.g. hits at x 3, 4, 5 and a
						// miss at 6 give the rectangle (3, y, 3, 1).
						RegRct.X = x;
						x++;
						for (; x < width; x++)
						{
							if (Utility.CheckRegionColor(!SameColor, data[offset + x], color))
							{
								RegRct.Width = x - RegRct.X;
								Reg.Union(RegRct);
								GetRegionRect(x, y, RegRct, ref MaxX, ref MinX, ref MaxY, ref MinY);
								break;				// 異色になったら統合(SameColorが真)
							}
							else
							{
								// When the run reaches the row end without a miss, its width
								// includes the last column, and GetRegionRect receives width as
								// the exclusive end.
								if (x == width - 1)
								{
									RegRct.Width = x + 1 - RegRct.X;
									Reg.Union(RegRct);
									GetRegionRect(x + 1, y, RegRct, ref MaxX, ref MinX, ref MaxY, ref MinY);
									break;			// 最後の座標になったら統合
								}
							}
						}
					}
				}
			}

			return Reg;
		}

		// リージョン領域の取得
		private static void GetRegionRect(
			 int X
			,int Y
			,Rectangle Rect
			,ref double MaxX
			,ref double MinX
			,ref double MaxY
			,ref double MinY
			)
		{
			// 最小値
			if (Rect.X < MinX)
			{
				// Folds one run into the running bounds: X is the exclusive end of the run, so X -
				// 1 is its last pixel, while the minimum X comes from the run's start.
				MinX = Rect.X;
			}
			// 最大値
			if (X - 1 > MaxX)
			{
				MaxX = X - 1;
			}
			if (Y < MinY)
			{
				MinY = Y;
			}
			if (Y > MaxY)
			{
				MaxY = Y;
			}
		}

		// 色のチェック
		private static bool CheckRegionColor(bool Same, int _Col1, int _Col2)
		{
			// 透明度0ならば、RGB値の判定で行う(ArgbToColorで取得したColorのA値が0と等しくなるため)
			if ((_Col1 & 0xFF000000) == 0 && (_Col2 & 0xFF000000) == 0)
			{
				return Same;
			}

			// The result is true when the match state agrees with Same: equal colours give Same
			// and different colours give !Same, so passing false asks whether the colours differ.
			if (_Col1 == _Col2)
			{
				return Same;
			}
			else
			{
				return !Same;
			}
		}

		// ビットマップ32ビットに変換
		public static bool ConvertToBitmap32(ref Bitmap SrcData)
		{
			// Returns false both for null and when the bitmap is already 32bppRgb or 32bppArgb, so
			// false alone does not mean failure; on true the old bitmap has been disposed and
			// SrcData refers to the new one.
			if (SrcData == null)
			{
				return false;
			}

			if((SrcData.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
			|| (SrcData.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
			)
			{
				// 変換不要
				return false;
			}

			Bitmap tmpData;
			if (!GetBitmap32(SrcData, out tmpData))
			{
				return false;
			}
			SrcData.Dispose();
			SrcData = tmpData;

			return true;
		}

		// ビットマップ32ビット取得
		public static bool GetBitmap32(Bitmap SrcData, out Bitmap DstData)
		{
			if (SrcData == null)
			{
				DstData = null;
				return false;
			}

			// A Bitmap built from width and height alone uses 32bppArgb, and DrawImage converts
			// the source pixels into that format; the caller owns DstData.
			DstData = new Bitmap(SrcData.Width, SrcData.Height);
			Graphics g = Graphics.FromImage(DstData);
			g.DrawImage(SrcData, 0, 0);
			g.Dispose();

			return true;
		}

		// ビットマップ重ね合わせ
		public static void SpriteBitmap(
			 Bitmap BackBitmap
			,Bitmap OverlayBitmap
			,int OffsetX
			,int OffsetY
			)
		{
			// The overlay's top-left pixel is taken as its key colour and made transparent in the
			// overlay itself, so the caller's overlay bitmap is modified; if that pixel already
			// has zero alpha the overlay is left as is. The overlay is then drawn at its own size
			// at the offset.
			Color BgColor = OverlayBitmap.GetPixel(0, 0);
			if(BgColor.A != 0)
			{
				OverlayBitmap.MakeTransparent(BgColor);
			}

			Graphics g = Graphics.FromImage(BackBitmap);
			g.DrawImage(OverlayBitmap
				, OffsetX
				, OffsetY
				, OverlayBitmap.Width
				, OverlayBitmap.Height
				);
			g.Dispose();
		}

		// ビットマップを8bitインデックスビットマップに変換する(成功時：MemoryStream、失敗時：null)
		public static MemoryStream GetBitmap8bppIndexed(Bitmap SrcBitmap)
		{
			// Encodes a 32-bit bitmap as a complete 8-bit palettised BMP file in memory: a 14-byte
			// file header, a 40-byte info header, a 256-entry palette and one index byte per
			// pixel. Null input, other formats, or 256 or more distinct colours return null, so at
			// most 255 palette entries are used. The returned stream's position is at its end, so
			// callers seek to 0 before reading.
			if (SrcBitmap == null)
			{
				return null;
			}
			if ((SrcBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb) &&
				(SrcBitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb))
			{
				// 未対応
				return null;
			}

			Rectangle bmpBound = new Rectangle(0, 0, SrcBitmap.Width, SrcBitmap.Height);
			BitmapData bmpData = SrcBitmap.LockBits(bmpBound, ImageLockMode.ReadOnly, SrcBitmap.PixelFormat);
			byte[] data = new byte[(int)(bmpData.Stride * bmpData.Height)];
			Marshal.Copy(bmpData.Scan0, data, 0, data.Length);
			SrcBitmap.UnlockBits(bmpData);

			int W = bmpData.Width;
			int H = bmpData.Height;

			// 色を取得する
			List<Color> col = new List<Color>();
			for (int y = H - 1; y >= 0; y--)
            {
				// Rows are read from the bottom up because a BMP with positive height stores its
				// last row first; the offset y * W * 4 relies on a 32-bit row being W * 4 bytes.
				int lineOffset = (int)(y * W * 4);
				int xOffset = 0;
				for (int x = 0; x < W; x++)
                {
					col.Add(Color.FromArgb(
							 (int)data[lineOffset + xOffset + 3]		// A
							,(int)data[lineOffset + xOffset + 2]		// R
							,(int)data[lineOffset + xOffset + 1]		// G
							,(int)data[lineOffset + xOffset + 0]		// B
							));
					xOffset += 4;
                }
            }

			// 色を登録
			List<Color> col32 = new List<Color>(new List<Color>(col).Distinct());
			// The distinct colours form the palette, and each colour's index is its position in
			// col32; FromArgb colours carry no name, so equal ARGB values merge.
			if(col32.Count >= 256)
            {
				// 256より多い場合、8bitビットマップに圧縮不可
				return null;
            }

			// パレットデータストリーム作成
			MemoryStream PaletteMem = new MemoryStream();
			BinaryWriter PaletteBin = new BinaryWriter(PaletteMem);

			// パレットデータ登録
			for (int i = 0; i < col32.Count; i++)
			{
				byte[] d = new byte[]
				{
					(byte)col32[i].B,
					(byte)col32[i].G,
					(byte)col32[i].R,
					(byte)col32[i].A,
				};
				PaletteBin.Write(d);
			}
			for (int i = col32.Count; i < 256; i++)
			{
				// Each unused slot is one zero int, four zero bytes, so the palette is always 256
				// * 4 = 1024 bytes.
				PaletteBin.Write((int)0);
			}

			// イメージデータストリーム作成
			MemoryStream ImageMem = new MemoryStream();
			BinaryWriter ImageBin = new BinaryWriter(ImageMem);

			// イメージデータ登録
			int index = 0;
			while (index < col.Count)
            {
				// Each pixel's index comes from a linear search of the palette, so encoding costs
				// pixels times colours.
				int IdxNo = col32.IndexOf(
					col32.Find(x => x == col[index])
					);
				ImageBin.Write((Byte)IdxNo);
				index++;
				// After every W indices the row is padded to a multiple of 4 bytes, as BMP rows
				// require: W 5 needs (4 - 1) % 4 = 3 zero bytes, W 8 needs none.
				if ((index % W) == 0)
				{
					for (int pad = 0; pad < ((4 - (W % 4)) % 4); pad++)
					{
						ImageBin.Write((Byte)0);
					}
				}
            }

			// ビットマップ情報ヘッダーストリーム作成
			MemoryStream InfoMem = new MemoryStream();
			BinaryWriter InfoBin = new BinaryWriter(InfoMem);

			// ビットマップ情報登録	※単位はバイトです。
			InfoBin.Write(40);					// 情報ヘッダサイズ
			InfoBin.Write(W);					// 幅(横方向)
			InfoBin.Write(H);					// 高さ(縦方向)
			InfoBin.Write((Int16)1);			// プレーン数
			InfoBin.Write((Int16)8);			// 色ビット数
			InfoBin.Write(0);					// データ圧縮フォーマット
			// The pixel stream is built before this header because its length is stored here, even
			// though it comes last in the file.
			InfoBin.Write((int)ImageMem.Length);		// 画像データの大きさ
			InfoBin.Write(0);					// 幅の解像度
			InfoBin.Write(0);					// 高さの解像度
			InfoBin.Write(256);					// 実際に使われている色数(0:最大数)
			InfoBin.Write(256);					// 重要な色数(0:すべてが重要)


			// ビットマップファイルヘッダーストリーム作成
			MemoryStream FileHeaderMem = new MemoryStream();
			BinaryWriter FileHeaderBin = new BinaryWriter(FileHeaderMem);

			// ビットマップファイルヘッダー情報登録
			FileHeaderBin.Write((byte)(0x42));	// シグネチャ 'B'
			FileHeaderBin.Write((byte)(0x4D));	// シグネチャ 'M'
			// 0x36 = 54, the 14-byte file header plus the 40-byte info header. Example: a 12 x 10
			// image gives 54 + 1024 + 120 = 1198 bytes.
			FileHeaderBin.Write((int)(0x36 + PaletteMem.Length + ImageMem.Length));	// ファイルの大きさ
			FileHeaderBin.Write((Int16)0);		// reserved1
			FileHeaderBin.Write((Int16)0);		// reserved2
			// Pixel data begins right after the headers and palette: 54 + 1024 = 1078 bytes in.
			FileHeaderBin.Write((int)(0x36 + PaletteMem.Length));	// ファイル先頭から画像データまでのオフセット

			// ビットマップファイルになったものストリーム作成
            MemoryStream dstMemStream = new MemoryStream();

			// 位置を最初に戻す
            FileHeaderMem.Seek(0, SeekOrigin.Begin);
            // The parts are rewound because writing left each at its end and CopyTo copies from
            // the current position; they are then appended in file order.
            InfoMem.Seek(0, SeekOrigin.Begin);
            PaletteMem.Seek(0, SeekOrigin.Begin);
            ImageMem.Seek(0, SeekOrigin.Begin);

			// ビットマップファイルになったものを作る
            FileHeaderMem.CopyTo(dstMemStream);
            InfoMem.CopyTo(dstMemStream);
            PaletteMem.CopyTo(dstMemStream);
            ImageMem.CopyTo(dstMemStream);

			// 開放
            FileHeaderMem.Dispose();
            InfoMem.Dispose();
            PaletteMem.Dispose();
            ImageMem.Dispose();

            return dstMemStream;
		}

		// 色抽出
		public static Color AddColor(
			 Color Data
			,int AddData
			)
		{
			// Adds the same offset to R, G and B and clamps each to 0..255: (250, 10, 100) plus 20
			// gives (255, 30, 120). The three-argument FromArgb makes the result opaque whatever
			// the input alpha.
			int R = (((int)(Data.R)) + AddData);
			if (R < 0)
			{
				R = 0;
			}
			if (R > 0xFF)
			{
				R = 0xFF;
			}

			int G = (((int)(Data.G)) + AddData);
			if (G < 0)
			{
				G = 0;
			}
			if (G > 0xFF)
			{
				G = 0xFF;
			}

			int B = (((int)(Data.B)) + AddData);
			if (B < 0)
			{
				B = 0;
			}
			if (B > 0xFF)
			{
				B = 0xFF;
			}

			// アルファは変えない
			return Color.FromArgb((Byte)R, (Byte)G, (Byte)B);
		}

		// IntをColorにする
		public static Color IntToColor(
			 int Data
			)
		{
			// Color.Transparent.ToArgb() is white with zero alpha; returning the known colour
			// keeps equality with Color.Transparent, which a FromArgb result with the same value
			// would lack because Color equality also compares whether a colour is named.
			if (Data == Color.Transparent.ToArgb())
			{
				// 透過色
				return Color.Transparent;
			}

			// 透明度
			int col_A = (int)((Data & 0xFF000000) >> 24);

			// 色
			int col_R = (Data & 0x00ff0000) >> 16;
			int col_G = (Data & 0x0000ff00) >> 8;
			int col_B = (Data & 0x000000ff);
			// Alpha is masked with a uint constant, which widens Data to long, so a negative input
			// still yields alpha 0..255; apart from the Transparent case this inverts ColorToInt.
			Color col = Color.FromArgb(col_A, col_R, col_G, col_B);
			return col;
		}

		// ColorをIntにする
		public static int ColorToInt(
			 Color Data
			)
		{
			// Same bit layout as Color.ToArgb; an alpha of 128 or more makes the int negative.
			return ((Data.A << 24) | (Data.R << 16) | (Data.G << 8) | Data.B);
		}
		public static int ColorToCOLORREF(
			 Color Data
			)
		{
			// Win32 COLORREF order, 0x00BBGGRR: red in the low byte and alpha dropped.
			return Data.R | (Data.G << 8) | (Data.B << 16);
		}

		// ColorをByteにする
		public static byte[] ColorToByte(
			 Color _Color
			)
		{
			// Byte order is R, G, B, A, unlike the B, G, R, A memory order of 32-bit bitmaps.
			return new byte[] {
				_Color.R,
				_Color.G,
				_Color.B,
				_Color.A,
			};
		}

		// Color変換
		public static Color HsvToRgb(double H, double S, double V)
		{
			double r, g, b;

			// Expects H in degrees from 0 up to but not including 360, and S and V in 0..1. H / 60
			// gives sector i and fraction f; j is the falling value V(1 - fS) in odd sectors and
			// the rising value V(1 - (1 - f)S) in even ones. Example: H 90, S 1, V 1 give i 1, f
			// 0.5, j 0.5, so (0.5, 1, 0), which rounds to (128, 255, 0).
			if (S == 0)                        //彩度が0のとき
			{
				r = V;
				g = V;
				b = V;
			}
			else
			{
				H /= 60;
				int i = (int)Math.Floor(H);         //Hを整数部と小数部に分割
				double f = H - i;                    //小数部
				double h = V * (1 - S);              //明度、彩度から出るRGBそれぞれの最小値
				double j = V * (1 - f * S);          //明度、彩度、色相から出るRGBそれぞれの中間値
				
				if (i % 2 == 0){ j = V * (1 - (1 - f) * S); }

				//RGBの割り当て
				switch (i)
				{
					case 0:
						r = V; g = j; b = h;    //赤>=緑>=青
						break;
					case 1:
						r = j; g = V; b = h;    //緑>=赤>=青
						break;
					case 2:
						r = h; g = V; b = j;    //緑>=青>=赤
						break;
					case 3:
						r = h; g = j; b = V;    //青>=緑>=赤
						break;
					case 4:
						r = j; g = h; b = V;    //青>=赤>=緑
						break;
					case 5:
						r = V; g = h; b = j;    //赤>=青>=緑
						break;
					// An H of 360 or more, or below 0, gives a sector outside 0..5 and falls
					// through to black.
					default:
						r = 0; g = 0; b = 0;
						break;
				}
			}

			return Color.FromArgb((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));

		}

		// 色相対値
		public static Color ComplementaryRgb(Color _Color)   
		{
			// RGB値をそれぞれ抽出
			int R = _Color.R;
			// Reflecting each channel about the midpoint of the largest and smallest channel keeps
			// lightness and saturation and turns the hue half way round: (200, 100, 50) has max +
			// min = 250 and becomes (50, 150, 200). Results stay in 0..255, and alpha is not
			// carried over.
			int G = _Color.G;
			int B = _Color.B;

			// ３つの値のみの配列
			List<int> tmp = new List<int>() { R, G, B };

			// 最大値と最小値を加えた値
			int RGB_Max_Min_Sum = tmp.Max() + tmp.Min();

			// 相対値
			R = RGB_Max_Min_Sum - R;
			G = RGB_Max_Min_Sum - G;
			B = RGB_Max_Min_Sum - B;

			// 色を返す
			return Color.FromArgb(R, G, B);
		}

		// 座標の直線の係数
		public static void GetLineCoefficient(DblPoint P0, DblPoint P1
			, out double A, out double B, out double C
			)
		{
			double X0 = P0.X;
			double Y0 = P0.Y;
			double X1 = P1.X;
			double Y1 = P1.Y;
			// Gives the line A x + B y + C = 0 through both points, with (A, B) = (-dy, dx)
			// perpendicular to the direction, so substituting either point gives 0. Example: (0,
			// 0) and (10, 0) give A 0, B 10, C 0; equal points give all zeros.
			A = -(Y1 - Y0);
			B = X1 - X0;
			C = -Y0 * X1 + X0 * Y1;
		}

		// 直線と線外の点の一番近い点を求める
		public static void IntersectPointToLine(DblPoint P0, DblPoint P1, DblPoint P2
			, out DblPoint CrossP)
		{
			// 線の係数を求める
			double A, B, C;
			// Projects P2 onto the infinite line through P0 and P1, not the segment, so the result
			// can lie beyond either end. Example: P0 (0, 0), P1 (10, 0), P2 (3, 5) give X0 -30, s
			// -100 and the foot (3, 0). P0 and P1 must differ, otherwise s is zero.
			GetLineCoefficient(P0, P1, out A, out B, out C);

			// 線外の点から垂線を引く
			double X0 = -B * P2.X + A * P2.Y;
			double s = -(A * A + B * B);
			double BUNSHI_X = B * X0 - -A * C;
			double BUNSHI_Y = B * C - A * X0;
			CrossP = new DblPoint() { X = (BUNSHI_X) / s, Y = (BUNSHI_Y) / s };
		}

		/*---------------------------------------------------------------------------*/
		/**
		* クリッピングに使用するx < xMin、x > xMax、y < yMin、y > yMaxを判定する上位ビット.
		*/
		private enum Edge
		{
			/// <summary>
			/// Bit values, so one int can hold several flags; a point left of and above the box
			/// gets LEFT + TOP = 5.
			/// </summary>
			LEFT = 1,
			RIGHT = 2,
			TOP = 4,
			BOTTOM = 8,
		}

		/*---------------------------------------------------------------------------*/
		/**
		* クリッピングの矩形領域.
		*/
		private static Point gLeftTop = new Point(0, 0);
		/// <summary>
		/// Both corners are inclusive and only the Clipping overloads taking corner points assign
		/// them; the edge and intersection helpers read them, so they describe the rectangle of the
		/// latest such call and are shared by every caller of the class.
		/// </summary>
		private static Point gRightBottom = new Point(0, 0);

		/* クリッピング用のエッジ判定を行うビットを求める */
		private static int GeteqEdge(Point _Point)
		{
			// Each test is strict, so a point on the boundary gets no flag and counts as inside;
			// LEFT and RIGHT cannot both be set while the left corner is not right of the right
			// one.
			int edge = 0;

			// 左端
			if (_Point.X < gLeftTop.X)
			{
				edge += (int)Edge.LEFT;
			}

			// 右端
			if (_Point.X > gRightBottom.X)
			{
				edge += (int)Edge.RIGHT;
			}

			// 上部
			if (_Point.Y < gLeftTop.Y)
			{
				edge += (int)Edge.TOP;
			}

			// 下部
			if (_Point.Y > gRightBottom.Y)
			{
				edge += (int)Edge.BOTTOM;
			}

			return edge;
		}

		/* クリッピング用のエッジ判定を行うビットを求める */
		private static int GeteqEdge(DblPoint _Point)
		{
			// Same flags for double coordinates against the integer corners, so X 99.5 against a
			// right edge of 99 is outside.
			int edge = 0;

			// 左端
			if (_Point.X < gLeftTop.X)
			{
				edge += (int)Edge.LEFT;
			}

			// 右端
			if (_Point.X > gRightBottom.X)
			{
				edge += (int)Edge.RIGHT;
			}

			// 上部
			if (_Point.Y < gLeftTop.Y)
			{
				edge += (int)Edge.TOP;
			}

			// 下部
			if (_Point.Y > gRightBottom.Y)
			{
				edge += (int)Edge.BOTTOM;
			}

			return edge;
		}

		/* 直線の始点と終点から指定したX座標上の点を求める */
		private static bool GetIntersectX(Point Point0, Point Point1, int ClipX, ref Point ClipPoint)
		{
			// X = 1 * (クリップ位置 - スタート位置) / (終端位置 - スタート位置) * (終端位置.Y - スタート位置.Y) + スタート位置.Y
			int Y = (int)((Point1.Y - Point0.Y) * (ClipX - Point0.X) / (Point1.X - Point0.X) + Point0.Y);

			// 表示矩形範囲から外れていたら不可
			if (Y < gLeftTop.Y || Y > gRightBottom.Y)
			{
				// An intersection outside the box's vertical range is rejected, which tells
				// GetClippintPoint to try the next edge.
				return false;
			}

			// Xが固定で、Yは求まった
			ClipPoint.X = ClipX;
			// All arithmetic is integer, so Y truncates toward zero: P0 (-10, 0) and P1 (10, 15)
			// at ClipX 0 give 15 * 10 / 20 = 7. The divisor is never zero, because an edge flag is
			// only tested when one end lies beyond that edge and the other does not.
			ClipPoint.Y = Y;

			return true;
		}

		/* 直線の始点と終点から指定したX座標上の点を求める */
		private static bool GetIntersectX(DblPoint Point0, DblPoint Point1, int ClipX, ref Point ClipPoint)
		{
			// 直線上のY座標求める。垂直はありえない
			// X = 1 * (クリップ位置 - スタート位置) / (終端位置 - スタート位置) * (終端位置.Y - スタート位置.Y) + スタート位置.Y
			int Y = (int)((Point1.Y - Point0.Y) * (ClipX - Point0.X) / (Point1.X - Point0.X) + Point0.Y);

			// 表示矩形範囲から外れていたら不可
			if (Y < gLeftTop.Y || Y > gRightBottom.Y)
			{
				// The interpolated double Y is truncated to int before this check, so the clipped
				// point always has whole-number coordinates.
				return false;
			}

			// Xが固定で、Yは求まった
			ClipPoint.X = ClipX;
			ClipPoint.Y = Y;

			return true;
		}

		/* 直線の始点と終点から指定したY座標上の点を求める */
		private static bool GetIntersectY(Point Point0, Point Point1, int ClipY, ref Point ClipPoint)
		{
			// Y = 1 * (クリップ位置 - スタート位置) / (終端位置 - スタート位置) * (終端位置.X - スタート位置.X) + スタート位置.X
			int X = (int)((Point1.X - Point0.X) * (ClipY - Point0.Y) / (Point1.Y - Point0.Y) + Point0.X);

			// 表示矩形範囲から外れていたら不可
			if (X < gLeftTop.X || X > gRightBottom.X)
			{
				// Mirror of GetIntersectX: ClipY is fixed, X is interpolated with integer
				// arithmetic, and a result outside the horizontal range is rejected.
				return false;
			}

			// Yが固定で、Xは求まった
			ClipPoint.X = X;
			ClipPoint.Y = ClipY;

			return true;
		}

		/* 直線の始点と終点から指定したY座標上の点を求める */
		private static bool GetIntersectY(DblPoint Point0, DblPoint Point1, int ClipY, ref Point ClipPoint)
		{
			// 直線上のX座標求める。垂直はありえない
			// Y = 1 * (クリップ位置 - スタート位置) / (終端位置 - スタート位置) * (終端位置.X - スタート位置.X) + スタート位置.X
			int X = (int)((Point1.X - Point0.X) * (ClipY - Point0.Y) / (Point1.Y - Point0.Y) + Point0.X);

			// 表示矩形範囲から外れていたら不可
			if (X < gLeftTop.X || X > gRightBottom.X)
			{
				return false;
			}

			// Yが固定で、Xは求まった
			ClipPoint.X = X;
			// Same truncation to int as the DblPoint version of GetIntersectX.
			ClipPoint.Y = ClipY;

			return true;
		}

		/*---------------------------------------------------------------------------*/
		/**
		* クリッピング用の矩形領域
		* ・１つの線の始点と終点のエッジ判定を行ったビットから上から順に、左/右/上/下のクリッピング位置を求める
		*/
		private static bool GetClippintPoint(int EdgeCode, Point Point0, Point Point1, ref Point ClipPoint)
		{
			// 左判定
			if (((EdgeCode & (int)Edge.LEFT) != 0))
			{
				// Edges are tried left, right, top, bottom, and the first crossing that lands on
				// the box boundary wins: for an end beyond both left and top, the left crossing is
				// used unless it falls above or below the box, in which case the top crossing is
				// tried.
				if (GetIntersectX(Point0, Point1, gLeftTop.X, ref ClipPoint))
				{
					return true;
				}
			}

			// 右判定
			if (((EdgeCode & (int)Edge.RIGHT) != 0))
			{
				if (GetIntersectX(Point0, Point1, gRightBottom.X, ref ClipPoint))
				{
					return true;
				}
			}

			// 上判定
			if (((EdgeCode & (int)Edge.TOP) != 0))
			{
				if (GetIntersectY(Point0, Point1, gLeftTop.Y, ref ClipPoint))
				{
					return true;
				}
			}

			// 下判定
			if (((EdgeCode & (int)Edge.BOTTOM) != 0))
			{
				if (GetIntersectY(Point0, Point1, gRightBottom.Y, ref ClipPoint))
				{
					return true;
				}
			}

			// False means the segment passes outside the box although its ends share no outside
			// flag, for example a diagonal that cuts past a corner.
			return false;
		}

		/* クリッピング用のエッジ判定を行うビットから、左/右/上/下のクリッピング位置を求める */
		private static bool GetClippintPoint(int EdgeCode, DblPoint Point0, DblPoint Point1, ref Point ClipPoint)
		{
			// 左判定
			if (((EdgeCode & (int)Edge.LEFT) != 0))
			{
				// Same order as the Point version, with the crossing interpolated in doubles
				// before truncation.
				if (GetIntersectX(Point0, Point1, gLeftTop.X, ref ClipPoint))
				{
					return true;
				}
			}

			// 右判定
			if (((EdgeCode & (int)Edge.RIGHT) != 0))
			{
				if (GetIntersectX(Point0, Point1, gRightBottom.X, ref ClipPoint))
				{
					return true;
				}
			}

			// 上判定
			if (((EdgeCode & (int)Edge.TOP) != 0))
			{
				if (GetIntersectY(Point0, Point1, gLeftTop.Y, ref ClipPoint))
				{
					return true;
				}
			}

			// 下判定
			if (((EdgeCode & (int)Edge.BOTTOM) != 0))
			{
				if (GetIntersectY(Point0, Point1, gRightBottom.Y, ref ClipPoint))
				{
					return true;
				}
			}

			return false;
		}

		/*! ----------------------------------------------------------------------------------------------------------
		 * @fn		Clipping
		 *
		 * @brief	クリッピングの矩形領域で線をクリッピングする
		 *
		 * @note	Returnが-1の場合、クリッピング矩形範囲外の線（交わりない）
		 * 			Returnが0の場合、クリッピングしなくても線がクリッピング矩形範囲内にある
		 * 			Returnが1の場合、線をクリッピングしました
		 *--------------------------------------------------------------------------------------------------------------
		 */
		public static int Clipping(
			 Graphics GraphicObj
			,ref Point Point0
		 	,ref Point Point1
			,out int EdgeCode0
			,out int EdgeCode1
			)
		{
			// Derives the clip corners from VisibleClipBounds, truncated to int, and delegates;
			// Right and Bottom lie one past the last visible pixel, yet the corner overloads treat
			// them as inclusive.
			if (GraphicObj == null)
			{
				 EdgeCode0 = -1;
				 EdgeCode1 = -1;
				return -1;
			}

			// 左上
			Point ClipLeftTop = new Point(
				 (int)GraphicObj.VisibleClipBounds.Left		// X
				,(int)GraphicObj.VisibleClipBounds.Top		// Y
				);
			// 右下
			Point ClipRightBottom = new Point(
				 (int)GraphicObj.VisibleClipBounds.Right	// X
				,(int)GraphicObj.VisibleClipBounds.Bottom	// Y
				);

			return Clipping(
				 ClipLeftTop
				,ClipRightBottom
				,ref Point0
				,ref Point1
				,out EdgeCode0
				,out EdgeCode1
				);
		}

		public static int Clipping(
			 System.Drawing.Graphics GraphicObj
			,ref DblPoint Point0
		 	,ref DblPoint Point1
			,out int EdgeCode0
			,out int EdgeCode1
			)
		{
			// Same corner derivation as the Point overload, for double endpoints.
			if (GraphicObj == null)
			{
				 EdgeCode0 = -1;
				 EdgeCode1 = -1;
				return -1;
			}

			// 左上
			Point ClipLeftTop = new Point(
				 (int)GraphicObj.VisibleClipBounds.Left		// X
				,(int)GraphicObj.VisibleClipBounds.Top		// Y
				);
			// 右下
			Point ClipRightBottom = new Point(
				 (int)GraphicObj.VisibleClipBounds.Right	// X
				,(int)GraphicObj.VisibleClipBounds.Bottom	// Y
				);

			return Clipping(
				 ClipLeftTop
				,ClipRightBottom
				,ref Point0
				,ref Point1
				,out EdgeCode0
				,out EdgeCode1
				);
		}

		/// <summary>
		/// Clips the segment to the inclusive rectangle using outcodes. It returns 0 with both
		/// points untouched when both ends are inside, and -1 when both ends share an outside flag
		/// or no boundary crossing exists. Otherwise it returns 1 after moving each outside end to
		/// its crossing. The outcodes are reported even when the result is -1.
		/// </summary>
		public static int Clipping(
			 System.Drawing.Point ClipLeftTop
			,System.Drawing.Point ClipRightBottom
			,ref Point Point0
		 	,ref Point Point1
			,out int EdgeCode0
			,out int EdgeCode1
			)
		{
			// クリッピング位置を指定
			gLeftTop = ClipLeftTop;
			gRightBottom = ClipRightBottom;

			// エッジ取得
			EdgeCode0 = Utility.GeteqEdge(Point0);
			EdgeCode1 = Utility.GeteqEdge(Point1);

			// 線がクリッピング範囲内なのでクリッピング成功
			if ((EdgeCode0 == 0) && (EdgeCode1 == 0))
			{
				return 0;
			}

			// 線がクリッピング範囲外なのでクリッピング不可
			if ((EdgeCode0 & EdgeCode1) != 0)
			{
				// A shared flag means both ends lie beyond the same edge, so the segment cannot
				// cross the box; this rejection is also what keeps the intersection divisors
				// non-zero.
				return -1;
			}

			// クリッピング座標
			Point ClipPoint0 = Point0;
			if (EdgeCode0 != 0)
			{
				if (!GetClippintPoint(EdgeCode0, Point0, Point1, ref ClipPoint0))
				{
					return -1;
				}
			}
			// Both clip points are computed before either ref parameter is written, so a -1 from
			// either end leaves the caller's points unchanged; an end that is inside keeps its
			// coordinates.
			Point ClipPoint1 = Point1;
			if (EdgeCode1 != 0)
			{
				if (!GetClippintPoint(EdgeCode1, Point0, Point1, ref ClipPoint1))
				{
					return -1;
				}
			}

			// 最終結果
			Point0 = ClipPoint0;
			Point1 = ClipPoint1;

			return 1;
		}

		/*! ----------------------------------------------------------------------------------------------------------
		 * @fn		Clipping
		 *
		 * @brief	クリッピング矩形領域で線をクリッピングする
		 *
		 * @note	Returnが-1の場合、クリッピング矩形範囲外の線（交わりない）
		 * 			Returnが0の場合、線がクリッピング矩形範囲内にある
		 * 			Returnが1の場合、線をクリッピングしました
		 *--------------------------------------------------------------------------------------------------------------
		 */
		public static int Clipping(
			 Point ClipLeftTop
			,Point ClipRightBottom
			,ref DblPoint Point0
		 	,ref DblPoint Point1
			,out int EdgeCode0
			,out int EdgeCode1
			)
		{
			// クリッピング位置を指定
			gLeftTop = ClipLeftTop;
			gRightBottom = ClipRightBottom;

			// エッジ取得
			EdgeCode0 = Utility.GeteqEdge(Point0);
			EdgeCode1 = Utility.GeteqEdge(Point1);

			// 線がクリッピング範囲内なのでクリッピング成功
			if ((EdgeCode0 == 0) && (EdgeCode1 == 0))
			{
				return 0;
			}

			// 線がクリッピング範囲外なのでクリッピング不可
			if ((EdgeCode0 & EdgeCode1) != 0)
			{
				return -1;
			}

			// クリッピング座標
			Point ClipPoint0 = new Point((int)Point0.X, (int)Point0.Y);
			if (EdgeCode0 != 0)
			{
				if (!GetClippintPoint(EdgeCode0, Point0, Point1, ref ClipPoint0))
				{
					return -1;
				}
			}
			Point ClipPoint1 = new Point((int)Point1.X, (int)Point1.Y);
			if (EdgeCode1 != 0)
			{
				if (!GetClippintPoint(EdgeCode1, Point0, Point1, ref ClipPoint1))
				{
					return -1;
				}
			}

			// 最終結果
			Point0 = new DblPoint(ClipPoint0.X, ClipPoint0.Y);
			Point1 = new DblPoint(ClipPoint1.X, ClipPoint1.Y);

			return 1;
		}

		/**
		* 指定した点が多角形の内部に存在するか判定する
		* 
		* @paramType P 調査したいポイントの座標を指定
		* @paramType Points 多角形の各頂点の座標の配列を指定
		* 
		* @return true:内部に存在する / false:内部に存在しない
		* @return 線の上や頂点上の場合の判定は不定
		*/
		public static bool IsPointInPolygon(System.Drawing.Point P, System.Drawing.Point[] Points)
		{
			// Counts crossings of the edges with a vertical ray from P toward larger Y; an odd
			// count means inside, and points on edges or vertices may go either way. rev3 starts
			// at the last vertex so the first edge closes the polygon, and the array needs at
			// least one vertex.
			Point rev3 = Points[Points.Length - 1];
			bool flg = false;

			for (int i = 0; i < Points.Length; i++)
			{
				Point crr = Points[i];

				// 線分の両端点を結ぶ
				Point p1, p2;
				// Ordering the ends by X makes p2.X - p1.X positive, so the cross-multiplied test
				// below needs no division and keeps its direction. The half-open range p1.X < P.X
				// <= p2.X counts a vertex shared by two edges once, and vertical edges never
				// count.
				if (crr.X > rev3.X)
				{
					p1 = rev3;
					p2 = crr;
				}
				else
				{
					p1 = crr;
					p2 = rev3;
				}

				// The second condition holds when P lies above the edge at P.X, i.e. has smaller
				// Y: edge (0, 10)-(10, 10) and P (5, 5) give (5 - 10) * 10 = -50 < 0, so the
				// crossing counts.
				if (((p1.X < P.X && P.X <= p2.X) &&
					((P.Y - p1.Y) * (p2.X - p1.X) < (p2.Y - p1.Y) * (P.X - p1.X)))
				   )
				{
					flg = !flg;
				}
				rev3 = crr;
			}

			return flg;
		}

		/* 二点の座標と幅から矩形の線分を計算する */
		public static Point[] GetExpandedRect(DblPoint P0, DblPoint P1, double Width)
		{
			// 係数取得
			double A;
			double B;
			double C;
			// Returns the corners of a rectangle of the given width centred on the segment, in the
			// order P0 side one, P1 side one, P1 side two, P0 side two, truncated to int. (A, B)
			// is normal to the segment, and dividing it by length / (Width / 2) scales it to half
			// the width. Example: (0, 0), (10, 0), Width 4 give offset (0, 2) and corners (0, 2),
			// (10, 2), (10, -2), (0, -2). P0 and P1 must differ.
			GetLineCoefficient(P0, P1, out A, out B, out C);

			// 線分の傾きから、斜辺の長さを算出する
			double Diagonal = Math.Sqrt(A * A + B * B) / (Width / 2);
			double DiagonalA = A / Diagonal;
			double DiagonalB = B / Diagonal;

			// ４点を求める
			double P0X = P0.X + DiagonalA;
			double P0Y = P0.Y + DiagonalB;
			double P1X = P1.X + DiagonalA;
			double P1Y = P1.Y + DiagonalB;
			double P3X = P1.X - DiagonalA;
			double P3Y = P1.Y - DiagonalB;
			double P4X = P0.X - DiagonalA;
			double P4Y = P0.Y - DiagonalB;

			return (new Point[]{new Point((int)P0X, (int)P0Y)
                    , new Point((int)P1X, (int)P1Y)
                    , new Point((int)P3X, (int)P3Y)
                    , new Point((int)P4X, (int)P4Y)});
		}

		/* ターゲット座標が指定座標を中心とした射程内にあるかどうか判定（矩形） */
		public static bool IsPointInSquare(Point TargetP, Point P, int Width)
		{
			// Rectangle.Contains excludes the right and bottom edges, so an odd Width is symmetric
			// and an even one is not: P (10, 10) with Width 5 accepts x 8..12, with Width 4 x
			// 8..11.
			int HalfWidth = Width / 2;
			int X0 = P.X - HalfWidth;
			int Y0 = P.Y - HalfWidth;
			int Width0 = Width;
			int Height0 = Width;
			Rectangle Rect0 = new Rectangle(X0, Y0, Width0, Height0);
			return Rect0.Contains((int)TargetP.X, (int)TargetP.Y);
		}

		/* 矩形同士が接触、又は包含の関係になっているかどうか判定 */
		public static bool IsCrossRectangle(Rectangle Rect0, Rectangle Rect1)
		{
			return Utility.IsCrossRectangle(Rect0.X, Rect0.Y, Rect0.Width, Rect0.Height, Rect1.X, Rect1.Y, Rect1.Width, Rect1.Height);
		}
		public static bool IsCrossRectangle(RectangleF Rect0, RectangleF Rect1)
		{
			// RectangleF values are truncated to int before the test, so fractional parts are
			// dropped.
			return Utility.IsCrossRectangle((int)Rect0.X, (int)Rect0.Y, (int)Rect0.Width, (int)Rect0.Height
				, (int)Rect1.X, (int)Rect1.Y, (int)Rect1.Width, (int)Rect1.Height);
		}
		public static bool IsCrossRectangle(
			 int X0
			,int Y0
		 	,int Width0
			,int Height0
			,int X1
			,int Y1
			,int Width1
			,int Height1
			)
		{
			// Each difference is negative exactly when one interval starts before the other ends,
			// and the bitwise AND of ints is negative only when all four sign bits are set, so the
			// result is true only for overlap on both axes. Example: (0, 0, 10, 10) and (5, 5, 10,
			// 10) give -15, -5, -15, -5, true; moving the second to X 10 makes one term 0, so
			// rectangles that only touch return false.
			return (((X0 - X1 - Width1)) & ((X1 - X0 - Width0)) & ((Y0 - Y1 - Height1)) & ((Y1 - Y0 - Height0))) < 0;
		}

		/* 矩形が矩形に完全に含まれているかどうか */
		public static bool IsRectangleInRectangle(Rectangle Rect, Rectangle Target)
		{
			// 左上が外れている
			if (!Rect.Contains(Target.X, Target.Y))
			{
				// Contains(Rectangle) already requires the whole target inside, top-left included,
				// so the first test only returns early.
				return false;
			}

			// 右下が外れている
			if (!Rect.Contains(Target))
			{
				return false;
			}
			return true;
		}

		/* 矩形領域取得 */
		public static Rectangle GetRectangle(Point P0, Point P1)
		{
			// Orders the corners and counts both end pixels: (5, 2) and (1, 7) give X 1, Y 2,
			// width 5, height 6.
			int MinX = P0.X;
			int MaxX = P1.X;
			if (P0.X > P1.X)
			{
				MinX = P1.X;
				MaxX = P0.X;
			}
			int MinY = P0.Y;
			int MaxY = P1.Y;
			if (P0.Y > P1.Y)
			{
				MinY = P1.Y;
				MaxY = P0.Y;
			}
			return new Rectangle(
				MinX			// 左上X
				, MinY			// 左上Y
				, MaxX - MinX + 1	// 幅
				, MaxY - MinY + 1	// 高さ
				);
		}

		/* 矩形領域取得（論理和座標） */
		public static Rectangle GetRectangleOr(Rectangle Rect0, Rectangle Rect1)
		{
			// 矩形座標取得
			int X0MmnXY = Rect0.X;
			int X0MmxXY = Rect0.Y;
			int X0MmnXX = Rect0.X + Rect0.Width;
			int X0MmxXX = Rect0.Y + Rect0.Height;

			int X1MmnXY = Rect1.X;
			int X1MmxXY = Rect1.Y;
			int X1MmnXX = Rect1.X + Rect1.Width;
			int X1MmxXX = Rect1.Y + Rect1.Height;
			// MaxMinX gathers both rectangles' left and right edges, MaxMinY their top and bottom
			// edges. Those right and bottom edges are exclusive, X + Width, so the union needs no
			// +1, unlike GetRectangle: (0, 0, 10, 10) with (20, 5, 5, 5) gives (0, 0, 25, 10).
			List<int> MaxMinX = new List<int>() { X0MmnXY, X0MmnXX, X1MmnXY, X1MmnXX};
			List<int> MaxMinY = new List<int>() { X0MmxXY, X0MmxXX, X1MmxXY, X1MmxXX};

			// 矩形作成
			return new Rectangle(
				MaxMinX.Min(),
				MaxMinY.Min(),
				MaxMinX.Max() - MaxMinX.Min(),
				MaxMinY.Max() - MaxMinY.Min()
				);
		}

		/*! ----------------------------------------------------------------------------------------------------------
		 * @fn		ClippingDrawLine
		 *
		 * @brief	クリッピング処理付き線描画
		 *
		 * @note	Returnが-1の場合、クリッピング矩形範囲外の線（交わりない）
		 * 			Returnが0の場合、クリッピングしなくても線がクリッピング矩形範囲内にある
		 * 			Returnが1の場合、線をクリッピングしました
		 *--------------------------------------------------------------------------------------------------------------
		 */
		/* クリッピングに必要な付帯情報取得付き */
		public static int ClippingDrawLine(Graphics GraphicObj, Pen Pen, ref Point Point0, ref Point Point1, out int EdgeCode0, out int EdgeCode1)
		{
			// Same return codes as Clipping, with the line drawn for 0 and 1; the ref points come
			// back clipped, so callers can reuse them.
			if (GraphicObj == null)
			{
				 EdgeCode0 = -1;
				 EdgeCode1 = -1;
				return -1;
			}
			// 左上
			Point ClipLeftTop = new Point((int)GraphicObj.VisibleClipBounds.Left, (int)GraphicObj.VisibleClipBounds.Top);
			// 右下
			Point ClipRightBottom = new Point((int)GraphicObj.VisibleClipBounds.Right, (int)GraphicObj.VisibleClipBounds.Bottom);
			return ClippingDrawLine(
				GraphicObj
				, Pen
				, ClipLeftTop
				, ClipRightBottom
				, ref Point0
				, ref Point1
				, out EdgeCode0
				, out EdgeCode1
				);
		}
		public static int ClippingDrawLine(Graphics GraphicObj, Pen Pen, ref DblPoint Point0, ref DblPoint Point1, out int EdgeCode0, out int EdgeCode1)
		{
			if (GraphicObj == null)
			{
				 EdgeCode0 = -1;
				 EdgeCode1 = -1;
				return -1;
			}
			// 左上
			Point ClipLeftTop = new Point((int)GraphicObj.VisibleClipBounds.Left, (int)GraphicObj.VisibleClipBounds.Top);
			// 右下
			Point ClipRightBottom = new Point((int)GraphicObj.VisibleClipBounds.Right, (int)GraphicObj.VisibleClipBounds.Bottom);
			return ClippingDrawLine(
				GraphicObj
				, Pen
				, ClipLeftTop
				, ClipRightBottom
				, ref Point0
				, ref Point1
				, out EdgeCode0
				, out EdgeCode1
				);
		}
		/// <summary>
		/// Clips against the given corners and draws only when part of the line is inside the box.
		/// </summary>
		public static int ClippingDrawLine(
			 Graphics GraphicObj
			,Pen Pen
			,Point ClipLeftTop
			,Point ClipRightBottom
			,ref Point Point0
			,ref Point Point1
			,out int EdgeCode0
			,out int EdgeCode1
			)
		{
			if (GraphicObj == null)
			{
				 EdgeCode0 = -1;
				 EdgeCode1 = -1;
				return -1;
			}
			int Ret = Clipping(ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out EdgeCode0, out EdgeCode1);
			if (Ret == 0 || Ret == 1)
			{
				// Point0 and Point1 now hold the clipped ends, so the caller's variables match
				// what was drawn.
				GraphicObj.DrawLine(Pen, Point0, Point1);
			}
			return Ret;
		}
		public static int ClippingDrawLine(
			 Graphics GraphicObj
			,Pen Pen
			,Point ClipLeftTop
			,Point ClipRightBottom
			,ref DblPoint Point0
			,ref DblPoint Point1
			,out int EdgeCode0
			,out int EdgeCode1
			)
		{
			if (GraphicObj == null)
			{
				 EdgeCode0 = -1;
				 EdgeCode1 = -1;
				return -1;
			}
			int Ret = Clipping(ClipLeftTop, ClipRightBottom, ref Point0, ref Point1, out EdgeCode0, out EdgeCode1);
			if (Ret == 0 || Ret == 1)
			{
				// Double ends are truncated for drawing; after result 0 they may still hold
				// fractions, which the caller keeps.
				GraphicObj.DrawLine(Pen, new Point((int)Point0.X, (int)Point0.Y)
										,new Point((int)Point1.X, (int)Point1.Y));
			}
			return Ret;
		}

		/// <summary>
		/// Edge along which Gradation lays its band; the Start colour sits on that edge.
		/// </summary>
		public enum Position
		{
			enLeft = 0,
			enRight,
			enTop,
			enBottom,
		}

		/// <summary>
		/// Each unit carries a group and a display string as attributes; GetStrFreq and GetStrTime
		/// fetch the strings through CommonAttribute.GetStringValue. enNon has neither.
		/// </summary>
		public enum UnitType
		{
			enNon,
			[GroupValue("Freq"), StringValue("Hz")]
			enHz,
			[GroupValue("Freq"), StringValue("kHz")]
			enkHz,
			[GroupValue("Freq"), StringValue("MHz")]
			enMHz,
			[GroupValue("Time"), StringValue("ns")]
			enNsec,
			[GroupValue("Time"), StringValue("us")]
			enUsec,
			[GroupValue("Time"), StringValue("ms")]
			enMsec,
			[GroupValue("Time"), StringValue("s")]
			enSec,
			[GroupValue("Decibel"), StringValue("dB")]
			enDecibel,
		}

		/// <summary>
		/// ファイル拡張子.
		/// </summary>
		public class FileExtItem
		{
			/// <summary>
			/// Pairs an extension value with its lowercase name, stored without the dot; Group is
			/// empty for every entry Create adds.
			/// </summary>
			public FileExtension Type;
			public string Group = "";
			public string Name = "";

			public FileExtItem(FileExtension _Type, string _Group, string _Name)
			{
				this.Type = _Type;
				this.Group = _Group;
				this.Name = _Name;
			}
		}

		/// <summary>
		/// ファイル拡張子一覧クラス.
		/// </summary>
		public class FileExtItems
		{
			/// <summary>
			/// ファイル拡張子コレクション.
			/// </summary>
			public List<FileExtItem> ExtItems;

			/* ファイル拡張子コレクションの作成 */
			public void Create()
			{
				// Rebuilds the list on each call, replacing any earlier one; the lookup helpers
				// below create a fresh instance per call. Entries follow the FileExtension order,
				// one name per value.
				this.ExtItems = new List<FileExtItem>();

				// 固定項目
				FileExtItem Item = new FileExtItem(FileExtension.enNon, "", "non");
				this.ExtItems.Add(Item);

				// 一般項目
				Item = new FileExtItem(FileExtension.enCsv, "", "csv");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enTsv, "", "tsv");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enTxt, "", "txt");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enWav, "", "wav");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enMp3, "", "mp3");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enM4a, "", "m4a");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enBmp, "", "bmp");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enJpg, "", "jpg");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enPng, "", "png");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enWmv, "", "wmv");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enAvi, "", "avi");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enMov, "", "mov");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enMp4, "", "mp4");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enSb, "", "sb");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enSsg, "", "ssg");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enSsv, "", "ssv");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enFil, "", "fil");
				this.ExtItems.Add(Item);
				Item = new FileExtItem(FileExtension.enMem, "", "mem");
				this.ExtItems.Add(Item);
			}
		}

		/// <summary>
		/// Order matches the entries Create adds; enNon also serves as the not-found result of the
		/// lookups.
		/// </summary>
		public enum FileExtension
		{
			enNon = 0,			// 無し
			enCsv,
			enTsv,
			enTxt,
			enWav,
			enMp3,
			enM4a,
			enBmp,
			enJpg,
			enPng,
			enWmv,
			enAvi,
			enMov,
			enMp4,
			enSb,
			enSsg,
			enSsv,
			enFil,
			enMem,
		}

		// ファイル名から拡張子のタイプを返す
		public static Utility.FileExtension GetExtension(string FileName)
		{
			// Path.GetExtension returns the extension with its dot from the lowercased name, so
			// 'Data.CSV' matches '.csv' and gives enCsv; null, empty, unknown or missing
			// extensions give enNon.
			if (FileName != null && FileName != "")
			{
				string extension = Path.GetExtension(FileName.ToLower());

				// リスト作成
				FileExtItems Items = new FileExtItems();
				Items.Create();

				// リスト探索
				foreach (var item in Items.ExtItems)
				{
					if (extension == "." + item.Name)
					{
						return item.Type;
					}
				}
			}
			return Utility.FileExtension.enNon;
		}

		// 拡張子リストから該当文字列のタイプを返す
		public static string GetExtensionStr(Utility.FileExtension Extension)
		{
			// リスト作成
			Utility.FileExtItems Items = new Utility.FileExtItems();
			Items.Create();

			// Returns the name without a dot, e.g. enCsv gives 'csv'; enNon gives 'non', not an
			// empty string.
			var item = Items.ExtItems.Find(x => x.Type == Extension);
			if (item == null)
			{
				return "";
			}

			// 返す
			return item.Name;
		}

		public static Utility.FileExtension GetExtensionEnum(string Extension)
		{
			// リスト作成
			Utility.FileExtItems Items = new Utility.FileExtItems();
			Items.Create();

			// Matches the stored name exactly and case-sensitively, without a dot: 'csv' gives
			// enCsv, while '.csv' or 'CSV' give enNon.
			var item = Items.ExtItems.Find(x => x.Name == Extension);
			if (item == null)
			{
				return Utility.FileExtension.enNon;
			}

			// 返す
			return item.Type;
		}

		/* 数字をファイル名に付加する */
		public static string AddNumToFileName(int Num, string FileName)
		{
			// 拡張子取得
			string Ex = Path.GetExtension(FileName);
			// Inserts Num before the extension: 3 and 'report.csv' give 'report3.csv', and a name
			// without an extension just gets the number appended. string.Replace removes every
			// occurrence of the extension text, not only the last one.
			string ret = (Ex == "") ? FileName : FileName.Replace(Path.GetExtension(FileName), "");
			return ret + Num.ToString() + Ex;
		}

		/* 文字列をファイル名に付加する */
		public static string AddStrToFileName(string Str, string FileName)
		{
			// 拡張子取得
			string Ex = Path.GetExtension(FileName);
			// Same as AddNumToFileName with a string suffix.
			string ret = (Ex == "") ? FileName : FileName.Replace(Path.GetExtension(FileName), "");
			return ret + Str + Ex;
		}

		/* GCの実行(強制GC) */
		public static void ReleaseMemoryByGc()
		{
			// The second collection reclaims objects whose finalizers ran during
			// WaitForPendingFinalizers, which the first collection could only queue.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}

		public static bool GetHistgram(
			double[] Data,
			int Length,
			out int[] Histgram,
			out double Delta
			)
		{
			// Splits the data range into Length bins of width Delta = range / (Length - 1), so the
			// minimum lands in bin 0 and the maximum in bin Length - 1. Example: 0, 4, 5, 10 with
			// Length 3 give Delta 5 and counts 2, 1, 1. Null, empty or constant data, or fewer
			// than two bins, return false with a null histogram.
			if (Data == null || Data.Length == 0 || Length <= 1 || Math.Abs(Data.Max() - Data.Min()) < DoubleUtil.EPS)
			{
				Histgram = null;
				Delta = 0;
				return false;
			}

			// 最小値
			double MinData = Data.Min();
			// 分割刻み
			Delta = ((Data.Max() - MinData) / (Length - 1));

			// データ分割
			Histgram = new int[Length];
			for (int i = 0; i < Data.Length; i++)
			{
				// インデックス算出
				int index = (int)((Data[i] - MinData) / Delta);

				// インデックスエラー
				if (index >= Histgram.Length)
				{
					// An index past the last bin aborts the whole histogram instead of being
					// clamped.
					Histgram = null;
					Delta = 0;
					return false;
				}

				// インデックス加算
				Histgram[index]++;
			}

			return true;
		}

		/// <summary>
		/// 大津の方法(閾値導出)：ピンク色等、濃い色が背景にあるとき、Thresholdの値がオーバーフローし正常導出できない
		/// </summary>
		public static bool GetThreshold(
			double[] Data,
			int Length,
			out double Threshold
			)
		{
			// Builds a Length-bin histogram and runs the histogram overload, which maps the chosen
			// bin back to a data value through Delta and the minimum.
			if (Data == null || Data.Length == 0 || Length <= 1 || Math.Abs(Data.Max() - Data.Min()) < DoubleUtil.EPS)
			{
				Threshold = 0;
				return false;
			}

			int[] histgram;
			double Delta;
			if (!GetHistgram(Data, Length, out histgram, out Delta))
			{
				Threshold = 0;
				return false;
			}
			if (!GetThreshold(histgram, Delta, Data.Min(), out Threshold))
			{
				Threshold = 0;
				return false;
			}

			return true;
		}

		/// <summary>
		/// 大津の方法(閾値導出)：OverflowExceptionの修正版
		/// </summary>
		public static bool GetThreshold(int[] Histgram, double Delta, double MinData, out double Threshold)
		{
			// Runs Otsu's split search twice and averages the two thresholds; Sep is proportional
			// to the between-class variance, N0 * N1 * (m0 - m1)^2, with means in bin units. The
			// forward pass yields the last bin of the lower class, the backward pass the first bin
			// of the upper class. Example: counts 4, 0, 0, 4 with Delta 1 and minimum 0 give 0
			// forward and 3 backward, so the threshold is 1.5, the middle of the empty gap.
			if (Histgram == null || Histgram.Length == 0)
			{
				Threshold = 0;
				return false;
			}

			double MaxIdx = 0;
			int ThreIdx = 0;
			{
				double MaxSep = 0.0;
				// The loop stops before the last bin so the upper class always has at least one
				// bin; splits where either class has no samples are skipped.
				for (int ii = 0; ii < Histgram.Length - 1; ii++)
				{
					int Num0 = 0;
					int Num1 = 0;
					long Sum0 = 0;
					long Sum1 = 0;
					for (int jj = 0; jj <= ii; jj++)
					{
						Num0 += Histgram[jj];
						Sum0 += jj * Histgram[jj];
					}
					for (int jj = ii + 1; jj < Histgram.Length; jj++)
					{
						Num1 += Histgram[jj];
						Sum1 += jj * Histgram[jj];
					}
					if (Num0 == 0 || Num1 == 0)
					{
						continue;
					}

					double σ0 = (double)Sum0 / (double)Num0; //前のクラス内の平均輝度
					double σ1 = (double)Sum1 / (double)Num1; //後のクラス内の平均輝度
					double Sep = ((double)Num0 * (double)Num1 * (σ0 - σ1) * (σ0 - σ1));
					// Strict > keeps the earliest of equal maxima.
					if (Sep > MaxSep)
					{
						MaxSep = Sep;
						ThreIdx = ii;
					}
				}

				MaxIdx = (double)ThreIdx;
				Threshold = (Delta * MaxIdx) + MinData;
			}

			// 閾値から外側(片側)に対して大津の閾値法を行う
			{
				double MaxSep = 0.0;
				// MaxSep is reset but ThreIdx is not, so if this pass finds no valid split the
				// forward index is reused and the average equals the forward threshold.
				for (int ii = Histgram.Length - 1; ii >= 0; ii--)
				{
					int Num0 = 0;
					int Num1 = 0;
					long Sum0 = 0;
					long Sum1 = 0;
					for (int jj = Histgram.Length - 1; jj >= ii; jj--)
					{
						Num0 += Histgram[jj];
						Sum0 += jj * Histgram[jj];
					}
					for (int jj = ii - 1; jj >= 0; jj--)
					{
						Num1 += Histgram[jj];
						Sum1 += jj * Histgram[jj];
					}
					if (Num0 == 0 || Num1 == 0)
					{
						continue;
					}

					double σ0 = (double)Sum0 / (double)Num0; //後のクラス内の平均輝度
					double σ1 = (double)Sum1 / (double)Num1; //前のクラス内の平均輝度
					double Sep = ((double)Num0 * (double)Num1 * (σ0 - σ1) * (σ0 - σ1));
					// Scanning downward with strict >, ties keep the highest split index.
					if (Sep > MaxSep)
					{
						MaxSep = Sep;
						ThreIdx = ii;
					}
				}

				MaxIdx = (double)ThreIdx;
				Threshold = (Threshold + (Delta * MaxIdx) + MinData) / 2;
			}

            return true;
		}

		// Shiftが押されているか(押されていない場合 → false)
		public static bool Is_ShiftKey_Pressed()
		{
			// Masking lets the test succeed while other modifiers are held together with Shift.
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
			{
				return true;
			}

			return false;
		}

		// Contolが押されているか(押されていない場合 → false)
		public static bool Is_CntlKey_Pressed()
		{
			// Masking lets the test succeed while other modifiers are held together with Control.
			if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
			{
				return true;
			}

			return false;
		}

		// Point → Pixel
		public static double PointToPixel(double Dpi, double Point)
		{
			// A point is 1/72 inch: 12 points at 96 DPI give 12 / 72 * 96 = 16 pixels.
			return Point / 72 * Dpi;
		}

		// Pixel → Point
		public static double PixelToPoint(double Dpi, double Pixel)
		{
			if (Math.Abs(Dpi) < DoubleUtil.EPS)
			{
				return 0;
			}
			// Inverse of PointToPixel; a DPI within EPS of zero returns 0 instead of dividing by
			// it.
			return Pixel / Dpi * 72;
		}

		// Pixel → Twip
		public static double PixelToTwip(double Dpi, double Pixel)
		{
			if (Math.Abs(Dpi) < DoubleUtil.EPS)
			{
				return 0;
			}
			// A twip is 1/1440 inch: 96 pixels at 96 DPI give 1440 twips.
			return Pixel * 1440 / Dpi;
		}

		// Twip → Pixel
		public static double TwipToPixel(double Dpi, double Pixel)
		{
			// Here the guard tests the twip input rather than Dpi, which is only a multiplier;
			// 1440 twips at 96 DPI give 96 pixels.
			if (Math.Abs(Pixel) < DoubleUtil.EPS)
			{
				return 0;
			}
			return Pixel * Dpi / 1440;
		}

		// 指定座標上のグリッド座標を返す
		// Parameter:	[Pos]	指定座標
		// Parameter:	[Interval]	グリッド・インターバル
		public static DblPoint GetGridPosition(DblPoint Pos, double Interval)
		{
			return Utility.GetGridPosition(Pos, Interval, 0, 0);
		}
		private static DblPoint GetGridPosition(DblPoint Pos, double Interval, DblPoint Origin)
		{
			return Utility.GetGridPosition(Pos, Interval, Origin.X, Origin.Y);
		}
		private static DblPoint GetGridPosition(DblPoint Pos, double Interval, double OriginX, double OriginY)
		{
			// X座標
			int CntX = (int)((Pos.X - OriginX) / Interval);
			// The count truncates and the remainder decides rounding, half up: with Interval 5, 17
			// snaps to 15, while 18, or exactly 17.5, snaps to 20. C# % keeps the sign of the
			// dividend, so this rule holds as described for offsets at or above the origin.
			if ((Pos.X - OriginX) % Interval >= Interval / 2)
			{
				CntX++;
			}
			// Y座標
			int CntY = (int)((Pos.Y - OriginY) / Interval);
			if ((Pos.Y - OriginY) % Interval >= Interval / 2)
			{
				CntY++;
			}

			// 算出したグリッド座標を返す
			return new DblPoint(CntX * Interval + OriginX, CntY * Interval + OriginY);
		}

		/// <summary>
		/// インストールされているフォントファミリから標準的なファミリのみ取得する
		/// </summary>
		public static List<FontFamily> GetFontFamily()
		{
			// 標準フォントファミリの取得
			System.Drawing.Text.InstalledFontCollection myInstalledFontCollection = new System.Drawing.Text.InstalledFontCollection();
			// Keeps only families that offer regular, bold, italic, underline and strikeout, so
			// families missing any of them drop out; order follows the installed collection.
			FontFamily[] familylist = myInstalledFontCollection.Families;

			// フォントファミリの取得
			List<FontFamily> _FontFamily = new List<FontFamily>();
			foreach (FontFamily Family in familylist)
			{
				// 標準的な設定の場合のみ
				if ((Family.IsStyleAvailable(FontStyle.Bold))
				 && (Family.IsStyleAvailable(FontStyle.Italic))
				 && (Family.IsStyleAvailable(FontStyle.Regular))
				 && (Family.IsStyleAvailable(FontStyle.Strikeout))
				 && (Family.IsStyleAvailable(FontStyle.Underline)))
				{
					_FontFamily.Add(Family);
				}
			}

			return _FontFamily;
		}

		/// <summary>
		/// インストールされているフォントファミリから日本語で使用可能な標準的なフォントを取得する
		/// </summary>
		public static List<FontFamily> GetStandartFontFamilyJp()
		{
			// 標準フォントリスト
			List<string> EnFontList = new List<string>();
			// Candidate names; only those found among installed families by exact, case-sensitive
			// Name are passed on, in this list's order. This list holds four Japanese face names
			// more than the English one.
			EnFontList.Add("Andale Mono");
			EnFontList.Add("Arial");
			EnFontList.Add("Arial Black");
			EnFontList.Add("Comic Sans MS");
			EnFontList.Add("Courier");
			EnFontList.Add("Courier New");
			EnFontList.Add("FixedSys");
			EnFontList.Add("Georgia");
			EnFontList.Add("Impact");
			EnFontList.Add("Lucida Console");
			EnFontList.Add("Meiryo UI");
			EnFontList.Add("ＭＳ Ｐゴシック");
			EnFontList.Add("ＭＳ Ｐ明朝");
			EnFontList.Add("ＭＳ ゴシック");
			EnFontList.Add("ＭＳ 明朝");
			EnFontList.Add("MS UI Gothic");
			EnFontList.Add("Small Fonts");
			EnFontList.Add("System");
			EnFontList.Add("Terminal");
			EnFontList.Add("Times New Roman");
			EnFontList.Add("Trebuchet MS");
			EnFontList.Add("Verdana");

			// 標準フォントファミリの取得
			System.Drawing.Text.InstalledFontCollection myInstalledFontCollection = new System.Drawing.Text.InstalledFontCollection();
			List<FontFamily> familylist = myInstalledFontCollection.Families.ToList();

			// インストールフォントファミリから標準フォントリストに一致するものを抽出
			List<string> InstallFontList = new List<string>();
			foreach (string name in EnFontList)
			{
				if (familylist.Find(x => x.Name == name) != null)
				{
					InstallFontList.Add(name);
				}
			}

			return GetStandartFontFamily(InstallFontList.ToArray());
		}

		/// <summary>
		/// インストールされているフォントファミリから英語で使用可能な標準的なフォントを取得する
		/// </summary>
		public static List<FontFamily> GetStandartFontFamilyEn()
		{
			// 標準フォントリスト
			List<string> EnFontList = new List<string>();
			// Same candidates as the Japanese list without its four Japanese face names.
			EnFontList.Add("Andale Mono");
			EnFontList.Add("Arial");
			EnFontList.Add("Arial Black");
			EnFontList.Add("Comic Sans MS");
			EnFontList.Add("Courier");
			EnFontList.Add("Courier New");
			EnFontList.Add("FixedSys");
			EnFontList.Add("Georgia");
			EnFontList.Add("Impact");
			EnFontList.Add("Lucida Console");
			EnFontList.Add("Meiryo UI");
			EnFontList.Add("MS UI Gothic");
			EnFontList.Add("Small Fonts");
			EnFontList.Add("System");
			EnFontList.Add("Terminal");
			EnFontList.Add("Times New Roman");
			EnFontList.Add("Trebuchet MS");
			EnFontList.Add("Verdana");

			// 標準フォントファミリの取得
			System.Drawing.Text.InstalledFontCollection myInstalledFontCollection = new System.Drawing.Text.InstalledFontCollection();
			List<FontFamily> familylist = myInstalledFontCollection.Families.ToList();

			// インストールフォントファミリから標準フォントリストに一致するものを抽出
			List<string> InstallFontList = new List<string>();
			foreach (string name in EnFontList)
			{
				if (familylist.Find(x => x.Name == name) != null)
				{
					InstallFontList.Add(name);
				}
			}

			return GetStandartFontFamily(InstallFontList.ToArray());
		}

		/// <summary>
		/// フォントファミリ文字列から標準的なフォントファミリを返す
		/// </summary>
		public static List<FontFamily> GetStandartFontFamily(string[] FontName)
		{
			// とりあえずファミリ作成
			List<FontFamily> Families = new List<FontFamily>();
			foreach (string name in FontName)
			{
				FontFamily Family;
				try
				{
					// Constructing a FontFamily by name throws for a family that is not installed;
					// such names are skipped.
					Family = new FontFamily(name);
				}
				catch
				{
					continue;
				}

				if (Family != null)
				{
					Families.Add(Family);
				}
			}

			// 標準的なフォントファミリであるかを判定する
			List<FontFamily> _FontFamily = new List<FontFamily>();
			foreach (FontFamily Family in Families)
			{
				// Same five-style filter as GetFontFamily.
				if ((Family.IsStyleAvailable(FontStyle.Bold))
				 && (Family.IsStyleAvailable(FontStyle.Italic))
				 && (Family.IsStyleAvailable(FontStyle.Regular))
				 && (Family.IsStyleAvailable(FontStyle.Strikeout))
				 && (Family.IsStyleAvailable(FontStyle.Underline)))
				{
					_FontFamily.Add(Family);
				}
			}

			return _FontFamily;
		}

		/* 文字列から文字列の間にある文字列を返す */
		public static string GetBetweenStrings(string str1, string str2, string orgStr)
		{
			try
			{
				// Returns the text between the first str1 and the first str2 after it: '[', ']'
				// and 'a[bc]d' give 'bc'. A missing delimiter gives an empty string, and null
				// arguments end in the catch with the same result.
				string ret = "";
				int spos = orgStr.Length;
				int len = str1.Length;
				spos = orgStr.IndexOf(str1);
				if (spos < 0)
					return "";
				ret = orgStr.Remove(0, spos + len);
				spos = ret.IndexOf(str2);
				if (spos < 0)
					return "";
				ret = ret.Remove(spos);
				return ret;
			}
			catch
			{
				return "";
			}
		}

		/* 文字列から文字列群を返す */
		public static string[] GetWords(string Line)
		{
			char[] sp;
			sp = new char[]{' ', '\t'};
			// Regex.Split also returns the text of capturing groups, so commas, plus, minus and
			// equals come back as tokens of their own, while space and tab runs become blanks that
			// the code below strips and removes. Example: 'a = b+1' gives a, =, b, +, 1; a minus
			// sign is split off a number, so '-2' gives -, 2.
			Regex reg = new Regex("(\t+)|( +)|(,)|(\\+)|(-)|(=)");
			string[] words;
			words = reg.Split(Line);
			foreach (char spch in sp)
			{
				int i;
				for (i = 0; i < words.Length; i++)
				{
					words[i] = words[i].Replace(spch.ToString(), "");
				}
			}

			// 空文字削除
			List<string> DelStr = new List<string>(words);
			// Walking backwards keeps the remaining indexes valid while elements are removed.
			for (int i = DelStr.Count - 1; 0 <= i; i--)
			{
				if (DelStr[i] == "")
				{
					DelStr.RemoveAt(i);
				}
			}

			return DelStr.ToArray();
		}
		public static string[] GetLines(string Line)
		{
			// Splits on CR LF only, so a lone LF stays inside a line and a trailing CR LF yields a
			// final empty string.
			Regex reg = new Regex("\r\n");
			return reg.Split(Line);
		}

        public static bool HexStringToByte(string StrData, out byte ByteData)
        {
            try
            {
                // Accepts one or two hex digits in either case, such as 'F' or '7f'; an empty or
                // longer string returns false with 0, and null or non-hex text fails in the catch.
                if (StrData == "" || StrData.Length >= 3)
                {
                    ByteData = (byte)0;
                    return false;
                }
                ByteData = Convert.ToByte(StrData, 16);

                return true;
            }
            catch
            {
                ByteData = (byte)0;
                return false;
            }
        }

        public static bool StringToInt64(string StrData, out Int64 IntData)
        {
            try
            {
                // Parses decimal text through Convert.ToInt64, so overflow or non-digits fail in
                // the catch; null passes the empty check, and Convert returns 0 for it, so the
                // result is true.
                if (StrData == "")
                {
                    IntData = 0;
                    return false;
                }
                IntData = Convert.ToInt64(StrData, 10);

                return true;
            }
            catch
            {
                IntData = 0;
                return false;
            }
        }

        public static bool StringToDbl(string StrData, out double DblData)
        {
            try
            {
                if (StrData == "")
                {
                    DblData = 0.0;
                    return false;
                }
                DblData = Convert.ToDouble(StrData);
                return true;
            }
            catch
            {
                DblData = 0.0;
                return false;
            }
        }

		/* 2バイトを数値に変換する */
        public static void ByteToInt16(byte HiData, byte LoData, out Int16 Data)
        {
			byte[] byteData = new byte[] 
			{
				 LoData
				,HiData
			};

			// BitConverter reads in the machine's byte order; the low byte is placed first, so on
			// a little-endian machine Hi 1 and Lo 2 give 258.
			Data = (Int16)BitConverter.ToInt16(byteData, 0);
        }

		/* 4バイトを数値に変換する */
        public static void ByteToInt32(byte HiHiData, byte HiLoData, byte LoHiData, byte LoLoData, out Int32 Data)
        {
			byte[] byteData = new byte[] 
			{
				 LoLoData
				,LoHiData
				,HiLoData
				,HiHiData
			};

			// Same low-first layout: on a little-endian machine bytes 0, 0, 1, 0 from HiHi down to
			// LoLo give 256.
			Data = (Int32)BitConverter.ToInt32(byteData, 0);
		}

		/* 4バイトを数値に変換する */
        public static void ByteToFloat(byte HiHiData, byte HiLoData, byte LoHiData, byte LoLoData, out float Data)
        {
			byte[] byteData = new byte[] 
			{
				 LoLoData
				,LoHiData
				,HiLoData
				,HiHiData
			};

			// The four bytes are reinterpreted as an IEEE single, not converted from an integer
			// value.
			Data = (float)BitConverter.ToSingle(byteData, 0);
		}

        public static int FindGreater(double[] Data, double SearchData)
        {
            // When no element compares equal under GreaterCompare, BinarySearch returns the
            // complement of the insertion index, so ~ recovers that index; Data must be sorted in
            // that comparer's order. An index equal to Length becomes -1, and a direct hit turns
            // into a negative value that is returned as is.
            int ret = ~Array.BinarySearch(Data, SearchData, new GreaterCompare());
            if (ret >= Data.Length)
            {
                return -1;
            }
            return ret;
        }

        public static bool Search(List<double> SearchData, double Data, ref int SearchIdx)
        {
            if (SearchData == null || SearchData.Count == 0 || SearchIdx < 0 || SearchIdx >= SearchData.Count)
            {
                return false;
            }

            // Linear search from SearchIdx with exact equality; SearchIdx changes only on a hit
            // and is left unchanged when the value is not found.
            for (int i = SearchIdx; i < SearchData.Count; i++)
            {
                if (SearchData[i] == Data)
                {
                    SearchIdx = i;
                    return true;
                }
            }
            return false;
        }

        public static bool Search(double[] SearchData, double Data, ref int SearchIdx)
        {
            if (SearchData == null || SearchData.Length == 0 || SearchIdx < 0 || SearchIdx >= SearchData.Length)
            {
                return false;
            }

            // Same as the List overload.
            for (int i = SearchIdx; i < SearchData.Length; i++)
            {
                if (SearchData[i] == Data)
                {
                    SearchIdx = i;
                    return true;
                }
            }
            return false;
        }

        public static bool StringToByte(string Text, int ByteLength, out byte[] DstData)
        {
            try
            {
                if (Text == null || Text == "" || ByteLength < 0)
                {
                    DstData = new byte[ByteLength];
                    return false;
                }

                // Encodes as UTF-8 into a fixed buffer of ByteLength bytes, zero-padding short
                // text and cutting long text, which can split a multi-byte character. Example:
                // 'ab' with ByteLength 4 gives 97, 98, 0, 0. Null or empty text still yields a
                // zeroed buffer, with false.
                byte[] SrcData = System.Text.Encoding.UTF8.GetBytes(Text);
                DstData = new byte[ByteLength];
                for (int i = 0; i < ByteLength; i++)
                {
                    if (i < SrcData.Length)
                    {
                        DstData[i] = SrcData[i];
                    }
                    else
                    {
                        DstData[i] = 0;
                    }
                }
                return true;
            }
            catch
            {
                DstData = new byte[ByteLength];
                return false;
            }
        }

        public static bool ByteToString(byte[] SrcData, out string Text)
        {
            try
            {
                if (SrcData == null || SrcData.Length == 0)
                {
                    Text = "";
                    return false;
                }

                // Reads up to the first zero byte, so StringToByte's padding is dropped and text
                // that fits the buffer round-trips.
                int idx = Array.IndexOf(SrcData, (byte)0);
                if (idx == -1)
                {
                    idx = SrcData.Length;
                }
                Text = System.Text.Encoding.UTF8.GetString(SrcData, 0, idx);
                return true;
            }
            catch
            {
                Text = "";
                return false;
            }
        }

        public static bool CharToString(char[] SrcData, out string Text)
        {
            try
            {
                if (SrcData == null || SrcData.Length == 0)
                {
                    Text = "";
                    return false;
                }
                // An empty array returns false even though it would give an empty string.
                Text = new string(SrcData);
                return true;
            }
            catch
            {
                Text = "";
                return false;
            }
        }

		// 周波数を文字列に変換
		public static string GetStrFreq(int Freq)
		{
			double tmpFreq;
			// Picks the largest unit that keeps the value at least 1: 2500000 gives 2.5 with the
			// MHz string, 1500 gives 1.5 with kHz, and 999 stays in Hz. Zero and negative values
			// fall through to Hz.
			tmpFreq = Freq / 1000000.0;
			if (tmpFreq >= 1)
			{
				return (tmpFreq.ToString() + CommonAttribute.GetStringValue(Utility.UnitType.enMHz));
			}

			tmpFreq = Freq / 1000.0;
			if (tmpFreq >= 1)
			{
				return (tmpFreq.ToString() + CommonAttribute.GetStringValue(Utility.UnitType.enkHz));
			}

			return (Freq.ToString() + CommonAttribute.GetStringValue(Utility.UnitType.enHz));
		}

		// 時間を文字列に変換
		public static string GetStrTime(double Time)
		{
			// (int) truncates toward zero, so each test asks whether the magnitude reaches 1 in
			// that unit: 0.0025 fails for seconds and passes after scaling by 1000, giving the ms
			// string. Zero ends in the ns branch.
			if ((int)Time != 0)
			{
				return (Time.ToString() + CommonAttribute.GetStringValue(Utility.UnitType.enSec));
			}
			if ((int)(Time * 1000) != 0)
			{
				return ((Time * 1000).ToString() + CommonAttribute.GetStringValue(Utility.UnitType.enMsec));
			}
			if ((int)(Time * 1000000) != 0)
			{
				return ((Time * 1000000).ToString() + CommonAttribute.GetStringValue(Utility.UnitType.enUsec));
			}
			else
			{
				return ((Time * 1000000000).ToString() + CommonAttribute.GetStringValue(Utility.UnitType.enNsec));
			}
		}

		// 周波数文字列を数値に変換
		public static double GetFreqFromStr(string FreqStr)
		{
			if (FreqStr == null || FreqStr == "")
			{
				return 0;
			}
			double ret = 0;
			string strHzTmp;
			strHzTmp = FreqStr.ToLower();
			// mhz and khz are tested before hz because hz is part of both. The multiplier starts
			// at 0, so text without any unit returns 0 even if it is a valid number: '2.4MHz'
			// gives 2400000, '50' gives 0.
			if (strHzTmp.Contains("mhz"))
			{
				strHzTmp = strHzTmp.Replace("mhz", "");
				ret = 1000000;
			}
			else if (strHzTmp.Contains("khz"))
			{
				strHzTmp = strHzTmp.Replace("khz", "");
				ret = 1000;
			}
			else if (strHzTmp.Contains("hz"))
			{
				strHzTmp = strHzTmp.Replace("hz", "");
				ret = 1;
			}
			double dblTmp;
			if (Double.TryParse(strHzTmp, out dblTmp))
			{
				return dblTmp * ret;
			}

			return 0;
		}

		public static bool GetStrToEnum<T>(string EnumStr, out T EnumData) where T : struct
		{
			T data;
			// Enum.TryParse also accepts numeric strings, so IsDefined rejects numbers with no
			// named member: '9' fails unless some member equals 9. Name matching is
			// case-sensitive.
			if (Enum.TryParse(EnumStr, out data) && Enum.IsDefined(typeof(T), data))
			{
				EnumData = (T)data;
				return true;
			}
			EnumData = default(T);
			return false;
		}

		/// <summary>
		/// Int型→Enum型の逆変換を行において、変換しようとしている値が実際のEnum型に定義されて値でなくても変換してくれる。
		/// 不正な値なので、不正だった際はfalseを返す。
		/// Int型→Enum型のとき、下記を使用すると例外が発生してしまう。例外対策も行っている。
		///  
		/// enum Type
		/// {
		/// 	enA = 1,
		/// 	enB = 2,
		/// 	enC = 3,
		/// }
		/// var Num = (Type)9;
		/// </summary>
		public static bool GetIntToEnum<T>(int EnumInt, out T EnumData)
		{
			// IsDefined decides, since ToObject accepts any integer without checking; T must be an
			// enum type, or ToObject throws.
			var Member = (T)Enum.ToObject(typeof(T), EnumInt);
			if (Enum.IsDefined(typeof(T), Member))
			{
				EnumData = (T)Member;
				return true;
			}
			EnumData = default(T);
			return false;
		}

		/// <summary>
		/// 配列サイズ取得
		/// </summary>
		/// <returns>成功時:配列サイズバイト数、(失敗時) : 0</returns>
		public static int GetArraySize<T>(T[] Data)
		{
			int ret = 0;
			if (Data != null)
			{
				// Marshal.SizeOf gives the unmanaged size of T: an int array of 10 gives 40 bytes.
				// Null gives 0, the same as an empty array.
				ret = Data.Length * Marshal.SizeOf(typeof(T));
			}

			return ret;
		}

		/// <summary>
		/// 配列サイズ取得
		/// </summary>
		/// <returns>成功時:配列サイズバイト数、(失敗時) : 0</returns>
		public static int GetArraySize<T>(T[,] Data)
		{
			int ret = 0;
			if (Data != null)
			{
				// Length counts every element of both dimensions: a 3 x 4 double array gives 12 *
				// 8 = 96.
				ret = Data.Length * Marshal.SizeOf(typeof(T));
			}

			return ret;
		}
	}
}
