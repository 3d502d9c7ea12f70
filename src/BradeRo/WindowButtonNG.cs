/*
 * Small owner-drawn caption buttons and a helper that places a close button and a
 * maximize/minimize button on a parent control. SmallButton draws its DrawType glyph through
 * ButtonImage.Draw into a bitmap and switches pen and fill to MouseOnColor while hovered. Like
 * CheckButton, it uses a cursor-polling timer to clear hover when no MouseLeaveEx handler exists.
 * SmallButtons sizes both buttons by the DPI scale. Set picks the toggle glyph from the layout,
 * then Align lines the buttons up right to left against a rectangle's top-right corner and returns
 * the area they cover.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
	/// <summary>
	/// Base size is 14 by 14 before DPI scaling; the close button uses MouseOnColor1 and the
	/// maximize/minimize button uses MouseOnColor2.
	/// </summary>
	public static class SmallButtonConst
	{
		public static readonly int Width = 14;
		public static readonly int Height = 14;
		public static readonly Color MouseOnColor1 = Color.FromArgb(255, 80, 80);
		public static readonly Color MouseOnColor2 = Color.FromArgb(20, 150, 255);
	}
	public class SmallButtons : IDisposable
	{
		public SmallButton Close;
		public SmallButton MaxMin;
		private readonly Control gParent;

		/// <summary>
		/// With a null parent no buttons are created, so Set and Align return an empty rectangle.
		/// </summary>
		public SmallButtons(Control Parent)
		{
			if (Parent == null)
                return;

			Close = new SmallButton
			{
				Type = SmallButton.DrawType.enClose,
				Width = (int)(SmallButtonConst.Width * AppInfo.AppSetting.DpiScale()),
				Height = (int)(SmallButtonConst.Height * AppInfo.AppSetting.DpiScale())
			};

			MaxMin = new SmallButton
			{
				Type = SmallButton.DrawType.enMinimize,
				Width = (int)(SmallButtonConst.Width * AppInfo.AppSetting.DpiScale()),
				Height = (int)(SmallButtonConst.Height * AppInfo.AppSetting.DpiScale())
			};

			Close.BackColor = Color.Transparent;
			MaxMin.BackColor = Color.Transparent;

			Close.MouseOnColor = SmallButtonConst.MouseOnColor1;
			MaxMin.MouseOnColor = SmallButtonConst.MouseOnColor2;

			Parent.Controls.Add(Close);
			Parent.Controls.Add(MaxMin);

			gParent = Parent;
		}
		/// <summary>
		/// The buttons are removed from the parent before they are disposed.
		/// </summary>
		public void Dispose()
		{
			gParent?.Controls.Remove(Close);
			gParent?.Controls.Remove(MaxMin);
			Close?.Dispose();
			MaxMin?.Dispose();
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Write-only. Unhiding shows only enabled buttons, so a disabled button stays hidden.
		/// </summary>
		public bool Hide
		{
			set
			{
				if (value)
				{
					Close.Visible = false;
					MaxMin.Visible = false;
				}
				else
				{
					if (Close.Enabled)
						Close.Visible = true;
					if (MaxMin.Enabled)
						MaxMin.Visible = true;
				}
			}
		}
		/// <summary>
		/// The glyph changes only while MaxMin is enabled: enMin shows the maximize glyph and enMax
		/// shows the minimize glyph. Any other layout returns an empty rectangle without aligning.
		/// </summary>
		public Rectangle Set(MaxMinLayout Layout, Rectangle Rect)
		{
			if (MaxMin != null && MaxMin.Enabled)
			{
				switch (Layout)
				{
					case MaxMinLayout.enMin:
						MaxMin.Type = SmallButton.DrawType.enMaximize;
						break;
					case MaxMinLayout.enMax:
						MaxMin.Type = SmallButton.DrawType.enMinimize;
						break;
					default:
						return new Rectangle();
				}
			}

			return Align(Rect);
		}
		/// <summary>
		/// Close sits flush with the right edge and MaxMin sits to its left after a 1 px gap. For a
		/// rect of (0,0,100,20) and two 14 px buttons, Close.Left is 86, MaxMin.Left is 71, and the
		/// result is (71,0,30,14).
		/// </summary>
		private Rectangle Align(Rectangle Rect)
		{
			if (Close == null || MaxMin == null || Close.Parent == null)
				return new Rectangle();

			int Top = 0;
			int Right = Close.Parent.Width;

			Top = Rect.Y;
			Right = Rect.X + Rect.Width;
			int Left = Right;
			int Width = 0;
			int Height = 0;

			if (Close.Enabled)
			{
				Close.Top = Top;
				Close.Left = Right - Close.Width;

				Right = Close.Left - 1;
				Left = Close.Left;

				Width += (Close.Width + 1);
				Height = Close.Height;
			}

			if (MaxMin.Enabled)
			{
				MaxMin.Top = Top;
				MaxMin.Left = Right - MaxMin.Width;

				Left = MaxMin.Left;

				Width += (MaxMin.Width + 1);
				Height = MaxMin.Height;
			}

			return new Rectangle(Left, Top, Width, Height);
		}
	}

	public class SmallButton : Button, IDisposable
	{
		public enum DrawType
		{
			enNon,
			enClose,
			enMinimize,
			enMaximize,
			enArrowUp,
			enArrowDown,
			enArrowLeft,
			enArrowRight,
			enPause,
			enRecord,
			enStepFwd,
			enStepBack,
		}
		private DrawType gType = DrawType.enArrowUp;
		private Color gPenColor = Color.FromArgb(40, 40, 40);
		private Color gFillColor = Color.FromArgb(40, 40, 40);
		private float gScale = 0.7F;
		private float gOffsetX = 0;
		private float gOffsetY = 0;
		/// <summary>
		/// Setting this field does not redraw; the handlers call Draw after changing it.
		/// </summary>
		public bool MouseOn = false;
		private Color gMouseOnColor = SmallButtonConst.MouseOnColor1;
		private readonly System.Collections.Generic.List<PointF[]> gPoint = new System.Collections.Generic.List<PointF[]>();

		#region SmallButton.MouseEnter/MouseLeave -> Timerによるマウスの範囲外判定
		public event EventHandler MouseEnterEx;
		public event EventHandler MouseLeaveEx;
		private Bitmap gCanvasBitmap = null;
		private readonly int gTimerInt = 100;// ms
		//判定のためのタイマー
		private Timer gTimer = null;    //Left+Timerだからタイマーインターバルを長めにておきたい
		#endregion
		bool gDisposed = false;

		/// <summary>
		/// With Selectable off, clicking the button does not take focus.
		/// </summary>
		public SmallButton()
		{
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderSize = 0;
			Text = "";
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);	//SetStyleの記述おかげで，OnPaintし，ちらつきなしになることに注意！

			MouseEnter += OnMouseEnter;
			MouseLeave += OnMouseLeave;

			gCanvasBitmap = new Bitmap(Width, Height);

			Draw();
		}
		//デストラクタ
		protected override void Dispose(bool Disposing)
		{
			if (!gDisposed)
			{
				if (Disposing)
				{
					gPoint?.Clear();
					gCanvasBitmap?.Dispose();
					gTimer?.Dispose();
				}

				//解放処理が完了したことをマーキング
				gDisposed = true;

				//親のDisposeを実行
				base.Dispose(Disposing);
			}
		}

        //コントローラのサイズが変更されたとき
        protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Draw();
		}

		//InvalidateメソッドやRefreshメソッドで再描画した時
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (gCanvasBitmap != null)
			{
				e.Graphics.DrawImage(gCanvasBitmap, 0, 0);
			}
		}
		#region CanvasBitmap
		//gCanvasBitmapをClone()で返す
		public Bitmap CanvasBitmap => (Bitmap)gCanvasBitmap?.Clone();
		#endregion

		#region Type/PenColor/FillColor/Scale/OffsetX/OffsetY/MouseOnColor
		public DrawType Type
		{
			set
			{
				if (gType != value)
				{
					gType = value;
					Draw();
				}
			}
			get => gType;
		}
		public Color PenColor
		{
			set
			{
				if (gPenColor != value)
				{
					gPenColor = value;
					Draw();
				}
			}
			get => gPenColor;
		}
		public Color FillColor
		{
			set
			{
				if (gFillColor != value)
				{
					gFillColor = value;
					Draw();
				}
			}
			get => gFillColor;
		}
		public float Scale
		{
			set
			{
				if (gScale != value)
				{
					gScale = value;
					Draw();
				}
			}
			get => gScale;
		}
		public float OffsetX
		{
			set
			{
				if (gOffsetX != value)
				{
					gOffsetX = value;
					Draw();
				}
			}
			get => gOffsetX;
		}
		public float OffsetY
		{
			set
			{
				if(gOffsetY != value)
				{
					gOffsetY = value;
					Draw();
				}
			}
			get => gOffsetY;
		}
		public Color MouseOnColor
		{
			set
			{
				if(gMouseOnColor != value)
				{
					gMouseOnColor = value;
					Draw();
				}
			}
			get => gMouseOnColor;
		}
		#endregion

		/// <summary>
		/// The same size guard as CheckButton applies. The flat hover and pressed colors are set to
		/// BackColor so the built-in highlight stays hidden, and hover shows only as the glyph
		/// color.
		/// </summary>
		public void Draw()
		{
			if(Width <= 0 || Height <= 0)
			{
				return;
			}

			gCanvasBitmap?.Dispose();
			gCanvasBitmap = new Bitmap(Width, Height);

			using (var graphics = Graphics.FromImage(gCanvasBitmap))
			{
                //ボタンのルックアンドフィールの変更
                FlatAppearance.MouseDownBackColor = BackColor;
                FlatAppearance.MouseOverBackColor = BackColor;

                Text = "";

                Color cpen = gPenColor;
                Color cfill = gFillColor;
                // While hovered, both outline and fill use MouseOnColor.
                if (MouseOn)
                {
                    cpen = gMouseOnColor;
                    cfill = gMouseOnColor;
                }

                ButtonImage.Draw(graphics, gType, Width, Height,
                                                  gScale, gOffsetX, gOffsetY, cpen, cfill);
            }

			Refresh();
		}

		protected virtual void OnMouseEnter(object sender, EventArgs e)
		{
			Cursor = Cursors.Arrow;
			//MouseOnのデータを変更 + 再描画する
			MouseOn = true;
			Draw();

			// The polling timer starts only when no external MouseLeaveEx handler exists;
			// otherwise leaving is left to the subscriber.
			if (MouseLeaveEx == null)
			{
				//マウスがＯＦＦに戻る処理６件については，すでに設定があれば，自身マウスが外れたときのタイマチェック機構組み込みを回避し，既存の処理にゆだねる
                TimerStart();
			}

			MouseEnterEx?.Invoke(this, new EventArgs());
		}
		protected virtual void OnMouseLeave(object sender, EventArgs e)
		{
			//MouseOnのデータを変更 + 再描画する
			//Mouseを追い出したとき，MouseOnをfalseにしたい場合
			MouseOn = false;
			Draw();

			if (MouseLeaveEx == null)
			{
				//マウスがＯＦＦに戻る処理６件については，すでに設定があれば，自身マウスが外れたときのタイマチェック機構組み込みを回避し，既存の処理にゆだねる
                TimerStop();
			}

			MouseLeaveEx?.Invoke(this, new EventArgs());
		}

        private void TimerStart()
        {
            if (gTimer == null)
            {
                gTimer = new Timer();
                gTimer.Tick += OnTimer;
                gTimer.Interval = gTimerInt;
                //これがないと動かない．タイマー の機能
                gTimer.Start();
            }
        }
        private void TimerStop()
        {
            gTimer?.Stop();
            gTimer?.Dispose();
            gTimer = null;
        }
        /// <summary>
        /// Every 100 ms, once the cursor is outside the client area, hover is cleared, the button
        /// is redrawn, the timer stops, and MouseLeaveEx is raised.
        /// </summary>
        private void OnTimer(object sender, EventArgs e)
		{
			//外れにマウスがあるか判定
			Rectangle Rect = new Rectangle(0, 0, Width, Height);
			if (!Rect.Contains(PointToClient(Cursor.Position)))
			{   //MouseOnのデータを変更 + 再描画する
				MouseOn = false;
				Draw();
				TimerStop();
				//マウスがＯＦＦに戻る処理６件
				MouseLeaveEx?.Invoke(this, new EventArgs());
			}
		}
	}
}
