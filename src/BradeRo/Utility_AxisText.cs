/*
 * Holds one axis label as a main text plus an optional exponent text, lays the two out side by
 * side around an anchor point, and later draws them. Set must run before Draw. Set measures both
 * strings with the axis fonts, puts the main text at (0,2) and the exponent to its right at the
 * top, and sizes the enclosing Rect. It then shifts all three by the anchor according to the
 * alignment. Draw reuses the stored positions plus a caller offset, and skips the label when it
 * would overlap a given unit area. An exponent of "" or "0" counts as absent in both methods.
 */
using System;
using System.Drawing;

namespace BradeRo
{
	/// <summary>
	/// 軸に表示するテキスト
	/// 　　<br/>指数が違えば指数付きのテキスト
	/// 　　<br/>指数が同じなら数値のみのテキスト
	/// </summary>
	[Serializable()]
	public class Utility_AxisText : IClone<Utility_AxisText>, IDisposable
	{
		// 表示テキスト
		private string gText = "";
		// 指数付き表示テキスト
		private string gExpText = "";
		// gTextの位置
		public Point TextPos;
		// gExpTextの位置
		public Point ExpPos;
		// gText+gExpTextがすっぽり挟まる矩形位置
		public Rectangle Rect;
		// Disposeの２度目防止
		private bool gDisposed;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Utility_AxisText() { Clear(); }

		/// <summary>
		/// ディープコピーを出力
		/// </summary>
		/// <returns></returns>
		public Utility_AxisText Clone()
		{
			return Utility_Object.DeepClone(this);
		}

		/// <summary>
		/// 破棄する
		/// </summary>
		/// <param name="Disposing"></param>
		protected virtual void Dispose(bool Disposing)
		{
			// gDisposed makes any later Dispose call a no-op, so Release runs at most once per
			// instance.
			if (!gDisposed)
			{
				// Release runs only on the explicit Dispose path; the finalizer passes false and
				// only sets the flag.
				if (Disposing)
				{
					Release();
				}
				gDisposed = true;
			}
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~Utility_AxisText()
		{ Dispose(false); }

		/// <summary>
		/// 意図的に破棄する（再入非可能）
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// ↑ですでに処理しているので、
			// ガベージコレクションに本インスタンスについて
			// ファイナライザを実行しないことを通知し、重複した処理の実行を抑制する
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// 解放する
		/// </summary>
		private void Release()
		{
		}

		/// <summary>
		/// クリアする
		/// </summary>
		public void Clear()
		{
			// After Clear gText is empty, so Draw returns false until Set succeeds again.
			gText = "";
			gExpText = "";
			TextPos = new Point();
			ExpPos = new Point();
			Rect = new Rectangle();
		}

		/// <summary>
		/// 表示するオブジェクトをセットする
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Info"></param>
		/// <param name="Text"></param>
		/// <param name="ExpText"></param>
		/// <param name="X"></param>
		/// <param name="Y"></param>
		/// <returns></returns>
		public bool Set(Graphics GraphicObj, Utility_AxisInfo Info, string Text, string ExpText, int X, int Y)
		{
			// A null Info returns before anything changes. Later failures happen after the texts
			// are replaced, so TextPos, ExpPos and Rect keep the values from the previous call.
			if (Info == null) { return false; }     // 軸情報がなければ処理しない
			// オブジェクト文字列を更新
			gText = Text;
			gExpText = ExpText;
			// Textの幅を算出
			if (!Utility.GetStringRect(GraphicObj, gText, Info.TextFont, null, out Rectangle TextSz)) { return false; }
			// ExpTextの幅を算出 (描画しない "" と "0" は幅なし)
			Rectangle ExpSz = new Rectangle();
			// An empty or "0" exponent leaves ExpSz all zero, so it adds no width to Rect.
			if (gExpText != "" && gExpText != "0" && !Utility.GetStringRect(GraphicObj, gExpText, Info.ExpFont, null, out ExpSz)) { return false; }
			// Textの位置設定
			TextPos = new Point(0, 2);
			// ExpTextの位置設定
			ExpPos = new Point(TextSz.X + TextSz.Width, 0);
			// 領域設定
			Rect = new Rectangle(0, 0, TextSz.X + TextSz.Width + ExpSz.X + ExpSz.Width, TextSz.Y + TextSz.Height + 2);
			// 文字の横方向を調整
			switch (Info.Aligne)
			{
				// Horizontally, left alignments start the label at X, mid alignments center it on
				// X, and right alignments end it at X. For example, Rect width 40 and X 100 give
				// Rect.X 100, 80 or 60.
				case Utility_AxisInfo.Alignement.enLeftTop:
				case Utility_AxisInfo.Alignement.enLeftMid:
				case Utility_AxisInfo.Alignement.enLeftBottom:
					{
						Rect.X += X;
						TextPos.X += X;
						ExpPos.X += X;
						break;
					}
				case Utility_AxisInfo.Alignement.enMidTop:
				case Utility_AxisInfo.Alignement.enMidMid:
				case Utility_AxisInfo.Alignement.enMidBottom:
					{
						Rect.X += X - Rect.Width / 2;
						TextPos.X += X - Rect.Width / 2;
						ExpPos.X += X - Rect.Width / 2;
						break;
					}
				case Utility_AxisInfo.Alignement.enRightTop:
				case Utility_AxisInfo.Alignement.enRightMid:
				case Utility_AxisInfo.Alignement.enRightBottom:
					{
						Rect.X += X - Rect.Width;
						TextPos.X += X - Rect.Width;
						ExpPos.X += X - Rect.Width;
						break;
					}
				// An alignment outside the nine listed values returns false after the unshifted
				// layout has already been stored.
				default:
					{ return false; }
			}
			// 文字の縦方向を調整
			switch (Info.Aligne)
			{
				// Vertically, top alignments start at Y, mid alignments center on Y, and bottom
				// alignments end at Y. With height 18 and Y 50, Rect.Y becomes 50, 41 (integer
				// half 9) or 32.
				case Utility_AxisInfo.Alignement.enLeftTop:
				case Utility_AxisInfo.Alignement.enMidTop:
				case Utility_AxisInfo.Alignement.enRightTop:
					{
						Rect.Y += Y;
						TextPos.Y += Y;
						ExpPos.Y += Y;
						break;
					}
				case Utility_AxisInfo.Alignement.enRightMid:
				case Utility_AxisInfo.Alignement.enLeftMid:
				case Utility_AxisInfo.Alignement.enMidMid:
					{
						Rect.Y += Y - Rect.Height / 2;
						TextPos.Y += Y - Rect.Height / 2;
						ExpPos.Y += Y - Rect.Height / 2;
						break;
					}
				case Utility_AxisInfo.Alignement.enRightBottom:
				case Utility_AxisInfo.Alignement.enMidBottom:
				case Utility_AxisInfo.Alignement.enLeftBottom:
					{
						Rect.Y += Y - Rect.Height;
						TextPos.Y += Y - Rect.Height;
						ExpPos.Y += Y - Rect.Height;
						break;
					}
				default:
					{ return false; }
			}
			return true;
		}

		/// <summary>
		/// 描画する
		/// </summary>
		/// <param name="GraphicObj"></param>
		/// <param name="Info"></param>
		/// <param name="UnitArea"></param>
		/// <param name="OffsetX"></param>
		/// <param name="OffsetY"></param>
		/// <returns></returns>
		public bool Draw(Graphics GraphicObj, Utility_AxisInfo Info, Rectangle UnitArea, int OffsetX, int OffsetY)
		{
			// An empty main text draws nothing and reports false.
			if (gText == "") { return false; }      // 空データなら処理しない
			if (Info == null) { return false; }     // 軸情報がなければ処理しない
			// A UnitArea with zero width or height turns the overlap test off. Otherwise, if the
			// offset label touches the unit area, the label is dropped and false is returned.
			if (UnitArea.Width != 0 && UnitArea.Height != 0)
			{
				Rectangle TextRect = new Rectangle(Rect.X + OffsetX, Rect.Y + OffsetY, Rect.Width, Rect.Height);
				if (UnitArea.IntersectsWith(TextRect))
				{
					return false;
				}
			}
			// 描画
			GraphicObj.DrawString(gText, Info.TextFont, new SolidBrush(Info.TextColor), TextPos.X + OffsetX, TextPos.Y + OffsetY);
			// 指数テキストがあれば描画
			if (gExpText != "" && gExpText != "0")
			{
				// The same "" and "0" rule as Set, so an exponent that added no width is also not
				// drawn.
				GraphicObj.DrawString(gExpText, Info.ExpFont, new SolidBrush(Info.TextColor), ExpPos.X + OffsetX, ExpPos.Y + OffsetY);
			}
			return true;
		}
	}
}
