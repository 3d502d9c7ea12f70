/*
 * Owner-drawn WinForms button that paints each visual state into an off-screen bitmap and copies
 * that bitmap to the screen in OnPaint. Draw rebuilds the bitmap from the fill color, a sunken or
 * raised frame chosen by check and hover state, a ButtonImage shape and the text. Resizing, text
 * changes and most appearance setters call Draw. The mouse handlers use ButtonType to decide
 * whether a release fires once, repeats, toggles or latches, and they raise ClickOnEx and
 * ClickOffEx. When no MouseLeaveEx handler is attached, a 100 ms timer polls the cursor to clear
 * hover; a separate press timer repeats ClickOnEx while an enPress button is held.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BradeRo
{
	/// <summary>
	/// The IBounds&lt;CheckButton&gt; members are implemented explicitly, so layout code reaches
	/// Bounds, Top and SetBounds through the interface without extra public members.
	/// </summary>
	public class CheckButton : Button , IDisposable, IBounds<CheckButton>
	{

		/// <summary>
		/// Behaviour per value is decided in OnMouseUp: enOnce fires on release, enPress repeats
		/// while held, enCheckOnOff toggles, enCheckOnOnly latches on, enCheckFlat draws no frame
		/// and raises no click, and enSeparator only sets the check flag.
		/// </summary>
		public enum ButtonType
		{
			enOnce,         //１回押下のみ
			enPress,        //押している間、継続
			enCheckOnOff,   //Check On-Off
			enCheckOnOnly,  //Check Onのみ(Offはなし)
			enCheckFlat,
			enSeparator		//区切り線
		}
		/// <summary>
		/// Changing Type does not redraw, so the new frame style appears at the next Draw.
		/// </summary>
		public ButtonType Type = ButtonType.enCheckOnOff;
		//--->追加(2023/04/19)
		//ボタンが押されたとき = ClickOn
		//ボタンの押下が終わったとき = ClickOff
		//参考：Checkboxのイベント
		//CheckedChanged = ClickOnとClickOff
		public event EventHandler ClickOnEx;
		/// <summary>
		/// Raised only by enCheckOnOff, when a release turns the check off.
		/// </summary>
		public event EventHandler ClickOffEx;
		//マウスがフォーカスの上に来たとき
		public event EventHandler MouseEnterEx;
		//マウスがフォーカスの上を離れるとき
		public event EventHandler MouseLeaveEx;
		//フォーカスを失ったとき
		public event EventHandler LostFocusEx;

		private Color gFillColor = Color.LightGray;
		private bool gCheckOn = false;		//チェックされているか？
		private Color gCheckOnColor = Color.LightGray;
		private bool gMouseOn = false;      //フォーカスが上にあるか
		private Color gMouseOnColor = Color.LightGray;
		/// <summary>
		/// Frame thickness in pixels, passed to both the sunken and the raised frame helpers.
		/// </summary>
		private readonly int gShadowWidth = 2;
		/// <summary>
		/// SetText reports a 3 by 3 size for separators instead of measuring text.
		/// </summary>
		private readonly int gSeparatorHeight = 3;
		/// <summary>
		/// Replaced by a new bitmap at the current size on every Draw; OnPaint only copies it.
		/// </summary>
		protected Bitmap gCanvasBitmap;
		private Color gImagePenColor = Color.FromArgb(40, 40, 40);
		private Color gImageFillColor = Color.FromArgb(40, 40, 40);
		private float gImageScale = 0.7F;
		/// <summary>
		/// Uses SmallButton's shape set, so both controls draw their glyphs through
		/// ButtonImage.Draw.
		/// </summary>
		private SmallButton.DrawType gImageType = SmallButton.DrawType.enNon;
		private float gImageOffsetX = 0;
		private float gImageOffsetY = 0;

		//--->変更(2023/03/05)
		//理由：MouseOnのタイマが回ったとき，配置ツールでCheckButtonの配置ができなくなったので
		#region CheckButton.MouseOnのタイマが回ったとき，配置ツールでCheckButtonの配置ができない件
		private readonly int gTimerInt = 100;// ms
		//判定のためのタイマー
		private Timer gTimer = null;	//Left+Timerだからタイマーインターバルを長めにておきたい
		#endregion

		//ボタンにマウスを当てたときのヒント表示Labelの位置を決めるため
		public Form ParentForm = null;
		/// <summary>
		/// Has no parent until the first OnMouseEnter adds it to ParentForm.
		/// </summary>
		private readonly LabelEx gHint = new LabelEx();
		private readonly int gHintHeight = 15;
		//プレスタイマー
		private Timer gPressTimer = null;
		/// <summary>
		/// Delay before the first repeat; OnPressTimer halves it to 100 ms after that.
		/// </summary>
		private readonly int gPressTimerInt = 200;// ms
		bool gDisposed = false;
		/// <summary>
		/// Backs the hiding Enabled property and leaves Control.Enabled unchanged, so the control
		/// still receives mouse events while disabled; each handler therefore checks this flag
		/// itself.
		/// </summary>
		public bool gEnabled = true;

		public CheckButton()
		{
			//外観
			this.FlatStyle = FlatStyle.Flat;
			this.FlatAppearance.BorderSize = 0;
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);	//SetStyleの記述おかげで，OnPaint(Graphicイベントが発生する)・ちらつきなし
			this.MouseDown += OnMouseDown;
			this.MouseUp += OnMouseUp;
			this.MouseEnter += OnMouseEnter;
			this.MouseLeave += OnMouseLeave;

			// Holds a bitmap at the default size until Draw replaces it on the next line.
			gCanvasBitmap = new Bitmap(Width, Height);	//小さいサイズなので，gCanvasBitmapに描画しない手もある

			Draw();
		}

		//デストラクタ
		protected override void Dispose(bool Disposing)
		{
			// The flag keeps a second Dispose call from disposing the timers and bitmap again.
			if (!gDisposed)
			{
				if (Disposing)
				{
					gCanvasBitmap?.Dispose();
					gTimer?.Dispose();
					gHint?.Dispose();
					gPressTimer?.Dispose();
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

		//Textが変更された場合
		protected override void OnTextChanged(EventArgs e)
		{
			// Redraws so the bitmap shows the new text.
			Draw();
		}


		//-------------------------------------
		#region プロパティ
		//-------------------------------------
		//もともとあったけど，やってみないとわからない部分++

		//--->追加(2023/03/25)
		//理由：ボタンの好きな色にしたい
		#region CheckButtonの色を変更できるようにしたい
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
		#endregion
		//--->追加(2023/03/26)
		#region CheckButtonのプロパティ

		//チェックされているか
		public bool CheckOn
		{
			set
			{
				if (gCheckOn != value)
				{
					gCheckOn = value;
					Draw();
				}
			}
			get => gCheckOn;
		}
		//CheckOnのときの色
		public Color CheckOnColor
		{
			// Does not redraw; the color takes effect at the next Draw with the check on.
			set => gCheckOnColor = value;
			get => gCheckOnColor;
		}
		//マウスが上にあるか
		public bool MouseOn
		{
			// Does not redraw; the timer and mouse handlers set the field and call Draw
			// themselves.
			set => gMouseOn = value;
			get => gMouseOn;
		}
		//MouseOnのときの色
		public Color MouseOnColor
		{
			set => gMouseOnColor = value;
			get => gMouseOnColor;
		}
		//Image
		public SmallButton.DrawType ImageType
		{
			set
			{
				if (gImageType != value)
				{
					gImageType = value;
					Draw();
				}
			}
			get => gImageType;
		}
		//Imageの枠の色
		public Color ImagePenColor
		{
			set
			{
				if (gImagePenColor != value)
				{
					gImagePenColor = value;
					Draw();
				}
			}
			get => gImagePenColor;
		}
		//Imageの塗りつぶし色
		public Color ImageFillColor
		{
			set
			{
				if (gImageFillColor != value)
				{
					gImageFillColor = value;
					Draw();
				}
			}
			get => gImageFillColor;
		}
		//Imageの拡大率
		public float ImageScale
		{
			set
			{
				if (gImageScale != value)
				{
					gImageScale = value;
					Draw();
				}
			}
			get => gImageScale;
		}
		//Imageの平行移動量（X方向）
		public float ImageOffsetX
		{
			set
			{
				if (gImageOffsetX != value)
				{
					gImageOffsetX = value;
					Draw();
				}
			}
			get => gImageOffsetX;
		}
		//Imageの平行移動量（Y方向）
		public float ImageOffsetY
		{
			set
			{
				if(gImageOffsetY != value)
				{
					gImageOffsetY = value;
					Draw();
				}
			}
			get => gImageOffsetY;
		}
		public string HintText
		{
			// OnMouseEnter shows the hint label only when this text is non-empty.
			set => gHint.SetText(value);
			get => gHint.Text;
		}

		/// <summary>
		/// Redraws even when the value is unchanged, so the text switches between black and gray.
		/// </summary>
		public new bool Enabled
		{
			set
			{
				gEnabled = value;
				Draw();
			}
			get => gEnabled;
		}

		//-------
		//もともとあったけど，やってみないとわからない部分--
		#endregion


		#region IBounds強制実装（SetBounds対策)

		//--->変更(2023/04/27)
		//理由：SplitterBaseクラスでIBounds<SplitterBase>を強制しているため

		#region IBounds.Bounds強制実装
		Rectangle IBounds<CheckButton>.Bounds
		{
			set => Bounds = value;
			get => Bounds;
		}
		#endregion
		#region IBounds.Top強制実装
		int IBounds<CheckButton>.Top
		{
			set => Top = value;
			get => Top;
		}
		#endregion
		#region IBounds.SetBounds強制実装
		void IBounds<CheckButton>.SetBounds(int X, int Y, int Width, int Height)
		{
			SetBounds(X, Y, Width, Height);
		}
		#endregion
		#endregion


		//-------------------------------------
		#endregion
		//-------------------------------------


		//-------------------------------------
		#region 各種命令
		//-------------------------------------
		//もともとあったけど，やってみないとわからない部分++
		#region SetText
		public void SetText(string _Text, out SizeF Size)
		{
			// Separators keep their text and return the fixed square size.
			if (Type == CheckButton.ButtonType.enSeparator)
			{
				Size = new SizeF(gSeparatorHeight, gSeparatorHeight);
				return;
			}
			Text = _Text;
			Graphics graphics = Graphics.FromImage(gCanvasBitmap);

			// When GetStringRect succeeds, the size runs from the origin to the far edge of the
			// ink rectangle; for example, a rect at (2,3) of 40 by 10 gives 42 by 13. When it
			// fails, MeasureString is used instead.
			Rectangle Rect;	//ボタン一番左下の(0,0)からのPixel定義領域(Stringの中で上下左右の空白なしMax)

			//IsEmpty：Rect.Xは左座標が(0,0)でスタートしているので，それがずれているかの判定
			//Rect.Y + Rect.Height：Stringのサイズだけになるように
			//Rect.X + Rect.Width：Stringのサイズだけになるように
			if (Utility.GetStringRect(graphics, _Text, Font, null, out Rect))
				Size = new SizeF(Rect.X + Rect.Width, Rect.Y + Rect.Height);
			else
				Size = graphics.MeasureString(Text, Font);

			graphics.Dispose();
		}


		#endregion
		//-------
		//もともとあったけど，やってみないとわからない部分--
		#endregion



		//-------------------------------------
		#region 未使用
		//-------------------------------------
		public void SetFrame(System.Collections.Generic.List<bool> FrameEnabled)
		{
		}
		/// <summary>
		/// Returns a new one-element list holding true, whatever SetFrame received.
		/// </summary>
		public System.Collections.Generic.List<bool> GetFrame()
		{
			return new System.Collections.Generic.List<bool>() { true };
		}

		//-------------------------------------
		#endregion
		//-------------------------------------




		//-------------------------------------
		#region 内部処理
		//-------------------------------------
		//もともとあったけど，やってみないとわからない部分++
		//--->変更(2023/03/26)
		#region Draw( chrck )

		public void Draw()
		{
			Draw(gCheckOn);
		}
		/// <summary>
		/// Check can differ from gCheckOn: OnMouseDown passes true to draw the pressed look before
		/// any state changes.
		/// </summary>
		protected virtual void Draw(bool Check)
		{
			// Bitmap cannot be created with a zero or negative dimension, so a collapsed control
			// keeps its old canvas.
			if(Width <= 0 || Height <= 0)
			{
				return;
			}

			// The old bitmap is released before it is replaced, so each redraw leaves only one
			// canvas alive.
			gCanvasBitmap?.Dispose();
			gCanvasBitmap = new Bitmap(Width, Height);

			Graphics graphics = Graphics.FromImage(gCanvasBitmap);

			//塗りつぶし
			graphics.Clear(gFillColor);
			// enCheckFlat keeps the plain fill. Otherwise a check gives a sunken frame in
			// CheckOnColor; without a check, hover gives a raised frame that uses MouseOnColor
			// with a -20 AddColor offset as its second color.
			if(Type != ButtonType.enCheckFlat)
			{
				//		凹 or 凸に表示する
				if(Check)               //self.Checkboxのときの状態
				{
					//凹にする
					Utility.GetHollowFrame(gCanvasBitmap, gCheckOnColor, gShadowWidth);
				}
				else if(gMouseOn)       //Mouse が乗っている場合のシャドー態
				{
					//凸にする
					Utility.GetConvexFrame(gCanvasBitmap, Utility.AddColor(gMouseOnColor, -20), gMouseOnColor, gShadowWidth);
				}
			}

			//文字等が表示されていたら統合
			DrawText(graphics);

			graphics.Dispose();

			// Refresh repaints at once, so OnPaint copies the new bitmap.
			Refresh();
		}
		/// <summary>
		/// The image is drawn before the text so the text lies on top. Without text, GetStringPos
		/// fails and only the image remains; disabled text is drawn in gray 130,130,130.
		/// </summary>
		public void DrawText(Graphics GraphicObj)
		{
			if (GraphicObj == null)
			{
				return;
			}

			//SmallButtonのDraw（外周）を描く
			ButtonImage.Draw(GraphicObj, gImageType, Width, Height, gImageScale, gImageOffsetX, gImageOffsetY, gImagePenColor, gImageFillColor);

			//Buttonの、文字の左上の座標を取得する
			if (!Utility.GetStringPos(GraphicObj, TextAlign, Text, Font,
				out int posX, out int posY, out Rectangle Rect))
			{
				//Textがない場合はリターンする
				return;
			}

			//文字列をグラフィックに描画する
			if (Enabled == true)
				GraphicObj.DrawString(Text, Font, Brushes.Black, posX, posY);
			else
				GraphicObj.DrawString(Text, Font, new SolidBrush(Color.FromArgb(130, 130, 130)), posX, posY);
		}

		#endregion


		#region Mouseイベント
		/// <summary>
		/// The button takes focus so LostFocusEx can fire later. The pressed look is drawn without
		/// touching gCheckOn, because the state change waits for the release.
		/// </summary>
		protected virtual void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (!gEnabled)
				return;
			
			//ボタンをFocusにする
			Focus();

			if (Type != ButtonType.enCheckFlat)
			{
				Draw(true);				//Checkボックスっぽい表示にする
			}

			if(Type == ButtonType.enPress)
			{
				PressTimerStart();
			}
		}
		/// <summary>
		/// A release outside the bounds cancels the press: the repeat timer stops, the real state
		/// is redrawn, and no event fires.
		/// </summary>
		protected virtual void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (!gEnabled)
				return;

			//マウスのクリック位置が、コントロール内であるかチェック
			Rectangle Rect = new Rectangle(0, 0, Width, Height);
			if (!Rect.Contains(PointToClient(Cursor.Position)))
			{
				PressTimerStop();
				Draw();         //andMouseDownでDrawされた部分を戻す処理
				return;
			}

			switch(Type)
			{
				case ButtonType.enOnce:
					Draw();
					ClickOnEx?.Invoke(this, new EventArgs());
					break;
				// Besides the timed repeats, one more ClickOnEx fires on release.
				case ButtonType.enPress:
					PressTimerStop();
					ClickOnEx?.Invoke(this, new EventArgs());
					Draw();
					break;
				// The state is flipped and drawn before the event, so handlers read the new
				// CheckOn.
				case ButtonType.enCheckOnOff:
					gCheckOn = !gCheckOn;
					Draw();
					if (gCheckOn)
					{
						ClickOnEx?.Invoke(this, new EventArgs());
					}
					else
					{
						ClickOffEx?.Invoke(this, new EventArgs());
					}
					break;

				// Once on, a release does nothing; only setting CheckOn to false clears it.
				case ButtonType.enCheckOnOnly:
					if (!gCheckOn)
					{
						gCheckOn = true;
						Draw();
						ClickOnEx?.Invoke(this, new EventArgs());
					}
					break;
				// The flag is set without a redraw or an event.
				case ButtonType.enSeparator:
					gCheckOn = true;
					break;
				case ButtonType.enCheckFlat:
					break;
			}
		}
		/// <summary>
		/// On first entry the form is found and the hint is placed at the button's centre in form
		/// coordinates. Later entries reuse that position, so the hint does not follow a moved
		/// button.
		/// </summary>
		protected virtual void OnMouseEnter(object sender, EventArgs e)
		{
			//フォームを取得しておく
			if(ParentForm == null)
			{
				ParentForm = FindForm();

				//階層関係なく絶対的に位置が定まるScreen座標系に変換し，ボタンが置かれている場所の座標（位置）を取得する
				Point pt = PointToScreen(new Point(0, 0));
				//データを格納
				gHint.BackColor = Color.White;
				gHint.Height = gHintHeight;
				gHint.TextPadding = 3;
				gHint.Visible = false;
				gHint.Left = ParentForm.PointToClient(pt).X + Width / 2;
				gHint.Top = ParentForm.PointToClient(pt).Y + Height / 2;
				//追記
				ParentForm.Controls.Add(gHint);
			}

			//ヒント表示
			if(gHint.GetText() != "")
			{
				gHint.Visible = true;
				gHint.BringToFront();
			}

			//waveformのようなグラフの中で，レイアウトのみ変更させたいときに，イベントを空データでのっとって，レイアウトでのマウス操作を阻害しないように回避するためのFlag
			//Enabled == falseでもLabelでのヒント表示のみしたいのでEnabled == TrueをVisibleより後からの判定にしてある
			if (!gEnabled)
				return;

			// Up to here the hint shows even when disabled; hover drawing and events below need
			// gEnabled.
			Cursor = Cursors.Arrow;

			if (Type != ButtonType.enCheckFlat)
			{
				gMouseOn = true;
				Draw();
			}

			// The polling timer starts only when no external MouseLeaveEx handler exists;
			// otherwise the subscriber handles leaving.
			if(MouseLeaveEx == null)
			{
				//イベント外部定義がない場合のマウスがボタンから外れる処理
				//注意：タイマはどこか１つに付与してやらないと，２つ以上回ってしまう可能性まであるので，回転数少なくしておくとよい
				TimerStart();
			}

			MouseEnterEx?.Invoke(this, new EventArgs());
		}
		/// <summary>
		/// The hint is hidden before the enabled check, so a disabled button still hides it.
		/// </summary>
		protected virtual void OnMouseLeave(object sender, EventArgs e)
		{
			//ヒント解除
			gHint.Visible = false;
			if (!gEnabled)
				return;

			if (Type != ButtonType.enCheckFlat)
			{
				gMouseOn = false;
				Draw();
			}

			if (MouseLeaveEx == null)
			{
				//イベント外部定義がない場合のマウスがボタンから外れる処理
				TimerStop();
			}

			MouseLeaveEx?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// A timer is created only if none exists, so repeated entries do not stack timers.
		/// </summary>
		private void TimerStart()
		{
			if (gTimer == null)
			{
				gTimer = new Timer();
				gTimer.Tick += OnTimer;
				gTimer.Interval = gTimerInt;
				//これがないと動かない．Timer の機能
				gTimer.Start();
			}
		}
		/// <summary>
		/// The timer is disposed and nulled so the next TimerStart creates a fresh one.
		/// </summary>
		private void TimerStop()
		{
			gTimer?.Stop();
			gTimer?.Dispose();
			gTimer = null;
		}
		/// <summary>
		/// Every 100 ms the cursor is tested against the client rectangle. Once it is outside,
		/// hover is cleared, the button is redrawn, and the timer stops before MouseLeaveEx is
		/// raised.
		/// </summary>
		private void OnTimer(object sender, EventArgs e)
		{
			//マウスのクリック位置が、コントロール内であるかチェック
			Rectangle Rect = new Rectangle(0, 0, Width, Height);
			if (!Rect.Contains(PointToClient(Cursor.Position)))
			{
				gMouseOn = false;
				Draw();
				TimerStop();
				MouseLeaveEx?.Invoke(this, new EventArgs());
			}
		}
		#endregion
		#region LostFocus
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			LostFocusEx?.Invoke(this, new EventArgs());
		}
		#endregion
		#region プレス処理

		/// <summary>
		/// Any running press timer is stopped first, so a new press restarts at 200 ms.
		/// </summary>
		private void PressTimerStart()
		{
			PressTimerStop();
			if(gPressTimer == null)
			{
				gPressTimer = new Timer();
				gPressTimer.Tick += OnPressTimer;
				gPressTimer.Interval = gPressTimerInt;
				gPressTimer.Start();
			}
		}

		private void PressTimerStop()
		{
			gPressTimer?.Stop();
			gPressTimer?.Dispose();
			gPressTimer = null;
		}

		/// <summary>
		/// Holding for 500 ms gives ticks at 200, 300, 400 and 500 ms, which is four ClickOnEx
		/// calls plus one on release.
		/// </summary>
		protected virtual void OnPressTimer(object sender, EventArgs e)
		{
			gPressTimer.Interval = gPressTimerInt / 2;
			ClickOnEx?.Invoke(this, new EventArgs());
		}
		#endregion
		//もともとあったけど，やってみないとわからない部分--
		//-------------------------------------
		#endregion
		//-------------------------------------
	}
}
