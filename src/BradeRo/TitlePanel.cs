/*
 * A movable, resizable title panel that draws its own framed background into a bitmap and holds
 * one main editable text label, any number of extra labels, and close and max/min small buttons.
 * Set works out the frame inset, places the small buttons, stacks the labels in equal rows and
 * then calls Draw, which repaints the background, frame and divider lines. Mouse events from the
 * labels go to the base panel handlers and are raised again as the Ex events, with coordinates in
 * the parent's client area. The small buttons show while the cursor is over the panel and hide
 * when it leaves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{

	public class TitlePanel : ResizeMovePanel,IDisposable
	{
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ スモールボタン
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		private readonly SmallButtons gSmallButton;
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ Z-OrderLast
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		protected TextBoxLabel gTextBox;
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ テキスト パディング
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		private int gTextLeftPadding=0;
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ 選択状態
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		private bool gSelect=false;

		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ キャンバス
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		private Bitmap gCanvasBitmap=null;

		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ 枠種類
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊

		private BorderFrameType gFrameType=BorderFrameType.enConvexFrame;

		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ 仕切り
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊

		private DevidePos gDevidePos=DevidePos.enNon;

		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ NTextBoxItem
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		private List<TextBoxLabel> gTextBoxItem=new List<TextBoxLabel>();

		public int Id;
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ ボタンとテキストのパディング
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		private Boolean gTextBtnPadding=true;
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ 透かし文字
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		private string gWatermarkText="";
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ 色属性
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		readonly int gShadowWidth = TitlePanelConst.ShadowWidth;

		/// <summary>
		/// Background and edge colors by state: Draw uses the select pair when the panel is
		/// selected, otherwise the max or min pair for the last layout set.
		/// </summary>
		private Color gMaxInnerColor=CommonColor.Title_MaxBackColor;
		private Color gMaxEdgeColor=CommonColor.Title_MaxEdgeColor;
		private Color gMinInnerColor=CommonColor.Title_MinBackColor;
		private Color gMinEdgeColor=CommonColor.Title_MinEdgeColor;
		private Color gSelectInnerColor=CommonColor.Title_SelectBackColor;
		private Color gSelectEdgeColor=CommonColor.Title_SelectEdgeColor;
		/// <summary>
		/// Divider line color, replaced by SetDevide.
		/// </summary>
		private Color gDevideColor=CommonColor.Title_MaxBackColor;

		/// <summary>
		/// Layout from the last Set that got past its layout check; Draw uses it to pick colors,
		/// and Set reuses it while the panel is dragged or resized.
		/// </summary>
		private MaxMinLayout gLayout=MaxMinLayout.enMax;

		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ 仕切り
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊

		public enum DevidePos
		{
			/// <summary>
			/// Which edges DrawDevider draws a one-pixel line on; the combined values draw two or
			/// four edges.
			/// </summary>
			enNon=0,
			enLeft=1,
			enRight=2,
			enTop=3,
			enBottom=4,
			enLeftRight=5,
			enTopBottom=6,
			enAll=7
		}

		/// <summary>
		/// Mouse events raised again with positions converted to the parent's client coordinates.
		/// </summary>
		public event MouseEventHandler MouseDoubleEx;
		public event MouseEventHandler MouseDownEx;
		public event MouseEventHandler MouseMoveEx;
		public event MouseEventHandler MouseUpEx;

		/// <summary>
		/// Raised from small-button clicks according to the button's draw type.
		/// </summary>
		public event EventHandler CloseClickEx;
		public event EventHandler MinimizeClickEx;
		public event EventHandler MaximizeClickEx;

		public event EventHandler TextBoxChanged;

		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ ユーティリティ
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		public TitlePanel()
		{
			//スモールボタン
			gSmallButton = new SmallButtons(this);
			// Both small buttons share one click handler, which tells them apart by their Type;
			// enter and leave go to the panel's handlers, so moving onto a button keeps the
			// buttons shown.
			gSmallButton.Close.Click += OnSmallClick;
			gSmallButton.MaxMin.Click += OnSmallClick;
			gSmallButton.Close.MouseEnterEx += OnMouseEnter;
			gSmallButton.MaxMin.MouseEnterEx += OnMouseEnter;

			gSmallButton.Close.MouseLeaveEx += OnMouseLeave;
			gSmallButton.MaxMin.MouseLeaveEx += OnMouseLeave;
			//初期表示は非表示
			gSmallButton.Hide=true;

			// Main text label; the panel's Text property reads and writes it, and Set always puts
			// it in the top row.
			gTextBox=new TextBoxLabel()
			{
				BackColor=Color.Transparent,
				FillColor=Color.Transparent,
				Editable=true,
				EditStartMethod=TextBoxLabel.EditMethod.enMouseDown,
				WatermarkText=gWatermarkText,
				Visible=true,
			};
			// Label mouse events go through this panel's handlers, so the base panel's mouse
			// handling and the Ex events also see presses on the text.
			gTextBox.MouseDoubleEx += OnMouseDoubleClick;
			gTextBox.MouseDownEx += OnMouseDown;
			gTextBox.MouseMoveEx += OnMouseMove;
			gTextBox.MouseUpEx += OnMouseUp;

			gTextBox.TextBoxChanged += OnTextBoxChanged;

			//フォント
			gTextBox.SetFont(new Font(TitlePanelConst.BaseFont.Name,
				TitlePanelConst.BaseFont.Size));

			//popup Contorols追加 Z-Last
			this.Controls.Add(gTextBox);

			//OnPaint表示最適化
			this.SetStyle(ControlStyles.UserPaint|
				ControlStyles.AllPaintingInWmPaint|
				ControlStyles.DoubleBuffer,true);
		}

		private Boolean gDisposed=false;
		/// <summary>
		/// gDisposed makes a second call do nothing; child controls and the canvas bitmap are
		/// released only when Disposing is true.
		/// </summary>
		protected override void Dispose(Boolean Disposing)
		{
			if(!gDisposed)
			{
				if(Disposing)
				{
					gSmallButton?.Dispose();
					//Z-Last
					this.Controls.Remove(gTextBox);
					gTextBox?.Dispose();
					foreach(var i in gTextBoxItem)
					{
						this.Controls.Remove(i);
						i?.Dispose();
					}

					gCanvasBitmap?.Dispose();
				}
				gDisposed=true;
				base.Dispose(Disposing);
			}
		}
		public SmallButtons SmallBtn { get { return gSmallButton; } }
		/// <summary>
		/// Reads and writes the main label rather than the control's own text.
		/// </summary>
		public String Text
		{
			get { return gTextBox.Text; }

			set { gTextBox.Text=value; }
		}

		public BorderFrameType Frame
		{
			get { return gFrameType; }
			set
			{
				// Redraws only on a real change; the frame width used for layout is recomputed
				// only on the next Set.
				if(gFrameType!=value)
				{
					gFrameType=value;
					Draw();
				}
			}
		}

		public Boolean Select
		{
			get { return gSelect; }
			set { SetSelect(value); }
		}
		/// <summary>
		/// While any label is being edited the panel stays selected whatever value is passed; Draw
		/// runs only when the state changes.
		/// </summary>
		private void SetSelect(Boolean _Select)
		{
			Boolean Edit=false;
			if(gTextBox.EditStatus)
			{
				Edit=true;
			}
			foreach(var i in gTextBoxItem)
			{
				if(i.EditStatus)
				{
					Edit=true;
					break;
				}
			}
			if(Edit)
			{
				_Select=true;
			}

			if(gSelect!=_Select)
			{
				gSelect=_Select;
				Draw();
			}
		}

		/// <summary>
		/// Write-only: true hides the panel, false shows it.
		/// </summary>
		public Boolean ResizeHide { set { if(value) { Visible=false; } else { Visible=true; } } }

		public Boolean TextBtnPadding { get { return gTextBtnPadding; } set { gTextBtnPadding=value; } }

		/// <summary>
		/// Pixels kept free left of the labels; the next Set subtracts them from label width and
		/// adds them to the left edge.
		/// </summary>
		public int TextLeftPadding { set { gTextLeftPadding=value; } }

		/// <summary>
		/// These color setters only store the value; it appears on the next Draw.
		/// </summary>
		public Color MaxInnerColor { set { gMaxInnerColor=value; } }

		public Color MaxEdgeColor { set { gMaxEdgeColor=value; } }

		public Color MinInnerColor { set { gMinInnerColor=value; } }

		public Color MinEdgeColor { set { gMinEdgeColor=value; } }

		public Color SelectInnerColor { set { gSelectInnerColor=value; } }

		public Color SelectEdgeColor { set { gSelectEdgeColor=value; } }

		/// <summary>
		/// Also pushed to every existing label, and SetTextItem gives new labels the current value.
		/// </summary>
		public String WatermarkText
		{
			get { return gWatermarkText; }
			set
			{
				gWatermarkText=value;
				gTextBox.WatermarkText=value;
				foreach(var i in gTextBoxItem)
				{
					i.WatermarkText=gWatermarkText;
				}
			}
		}

		/// <summary>
		/// Replaces all extra labels: old ones are removed and disposed, and new ones get the
		/// panel's font, watermark and event wiring but no bounds until the next Set.
		/// </summary>
		public void SetTextItem(List<String> ItemText)
		{
			foreach(var i in gTextBoxItem)
			{
				if(i!=null)
				{
					this.Controls.Remove(i);
					i.Dispose();
				}
			}
			gTextBoxItem=new List<TextBoxLabel>();
			foreach(var i in ItemText)
			{
				TextBoxLabel tex=new TextBoxLabel()
				{
					Text=i,
					BackColor=Color.Transparent,
					FillColor=Color.Transparent,
					Editable=true,

					EditStartMethod=TextBoxLabel.EditMethod.enMouseDown,

					WatermarkText=gWatermarkText,

					Visible=true,
				};
				tex.MouseDoubleEx+=OnMouseDoubleClick;
				tex.MouseDownEx+=OnMouseDown;
				tex.MouseMoveEx+=OnMouseMove;
				tex.MouseUpEx+=OnMouseUp;

				tex.TextBoxChanged+=OnTextBoxChanged;

				tex.SetFont(new Font(TitlePanelConst.BaseFont.Name,
					TitlePanelConst.BaseFont.Size));
				this.Controls.Add(tex);
				gTextBoxItem.Add(tex);
			}
		}

		/// <summary>
		/// Returns null, not an empty list, when there are no extra labels.
		/// </summary>
		public List<String> GetTextItem()
		{
			if(gTextBoxItem==null||gTextBoxItem.Count==0)
			{
				return null;
			}
			List<String> ret=new List<String>();
			foreach(var i in gTextBoxItem)
			{
				ret.Add(i.Text);
			}
			return ret;
		}

		/// <summary>
		/// Does nothing unless the list has exactly one color per extra label.
		/// </summary>
		public void SetTextItemColor(List<Color> _Color)
		{
			if(_Color==null||_Color.Count==0||gTextBoxItem.Count!=_Color.Count)
			{
				return;
			}
			for(int i=0;i<gTextBoxItem.Count;i++)
			{
				gTextBoxItem[i].TextColor=_Color[i];
			}
		}

		/// <summary>
		/// Stores the divider first so the Draw at the end of Set already shows it.
		/// </summary>
		public void Set(MaxMinLayout Layout,Rectangle Rect,
			DevidePos DevidePos,Color DevideColor)
		{
			SetDevide(DevidePos,DevideColor);
			Set(Layout,Rect);
		}

		/// <summary>
		/// Each label gets a row of the text-area height divided by the label count; its height is
		/// the font height when that fits, otherwise the whole row, and it is centered in the row.
		/// Example: text area top 2, height 60, two extra labels: rows of 20, font height 12 gives
		/// label height 12 and tops 6, 26 and 46.
		/// </summary>
		public void Set(MaxMinLayout Layout,Rectangle Rect)
		{
			//座標計算
			int FrameWidth=0;
			//初期状態
			switch(gFrameType)
			{
				// Frame inset: one shadow width for plain frames, two for the line variants, zero
				// for enNon and any other type.
				case BorderFrameType.enConvexFrame:
				{
					FrameWidth=gShadowWidth;
					break;
				}
				case BorderFrameType.enHollowFrame:
				{
					FrameWidth=gShadowWidth;
					break;
				}
				case BorderFrameType.enConvexFrameLine:
				{
					FrameWidth=gShadowWidth*2;
					break;
				}
				case BorderFrameType.enHollowFrameLine:
				{
					FrameWidth=gShadowWidth*2;
					break;
				}
				default:
				{
					break;
				}
			}
			//フォントサイズ
			double Magnification=1;
			Rectangle base1;
			// Minimized: the text shares the row with the buttons and is narrowed by the width
			// they report.
			if(Layout==MaxMinLayout.enMin)
			{
				//最小化
				//親パネル
				this.SetBounds(Rect.X,Rect.Y,
					Rect.Width,Rect.Height);
				base1=new Rectangle(
					FrameWidth,
					FrameWidth,
					this.Width-FrameWidth*2,
					this.Height-FrameWidth*2);
				//ボタン
				Rectangle reqSize=gSmallButton.Set(MaxMinLayout.enMin,base1);
				//テキストボックス
				base1=new Rectangle(
					base1.X,
					base1.Y,
					base1.Width-reqSize.Width,
					base1.Height);
				Magnification=1;
			}
			else
			if(Layout==MaxMinLayout.enMax)
			{
				//最大化
				//親パネル
				this.SetBounds(Rect.X,Rect.Y,
					Rect.Width,Rect.Height);
				base1=new Rectangle(
					FrameWidth,
					FrameWidth,
					this.Width-FrameWidth*2,
					this.Height-FrameWidth*2);
				//ボタン
				Rectangle reqSize=gSmallButton.Set(MaxMinLayout.enMax,base1);
				//テキストボックス
				if(gTextBtnPadding)
				{
					base1=new Rectangle(
						base1.X,base1.Y+reqSize.Height,
						base1.Width,base1.Height-reqSize.Height);
				}
				else
				{
					base1=new Rectangle(
						FrameWidth,
						FrameWidth,
						this.Width-FrameWidth*2-reqSize.Width,
						this.Height-FrameWidth*2);
				}
				Magnification=1;
			}
			else
			{
				// Any other layout value leaves bounds, layout and drawing unchanged.
				return;
			}

			gLayout=Layout;
			// Only the maximized panel can be moved or resized with the mouse.
			if(gLayout==MaxMinLayout.enMax)
			{
				ResizeMoveEnabled=true;
			}
			else
			{
				ResizeMoveEnabled=false;
			}
			int CtrlNum=gTextBoxItem.Count+1;
			// Minimized shows only the main label in the layout; extra labels keep their previous
			// bounds.
			if(Layout==MaxMinLayout.enMin)
			{
				CtrlNum=1;
			}
			//表示領域
			int ItemWidth=base1.Width-TitlePanelConst.PaddingH*2-gTextLeftPadding;
			int CalcHeight=base1.Height/CtrlNum;
			int[] ItemTop=new int[CtrlNum];
			int[] ItemHeight=new int[CtrlNum];

			//高さ
			if(TitlePanelConst.BaseFont.Height*Magnification<
								CalcHeight)
			{
				for(int i=0;i<ItemHeight.Length;i++)
				{
					ItemHeight[i]=(int)
						(TitlePanelConst.BaseFont.Height*Magnification);
				}
			}
			else
			{
				for(int i=0;i<ItemHeight.Length;i++)
				{
					ItemHeight[i]=CalcHeight;
				}
			}
			//上端
			ItemTop[0]=base1.Y;
			for(int i=1;i<ItemTop.Length;i++)
			{
				ItemTop[i]=ItemTop[0]+CalcHeight*i;
			}
			//補正
			for(int i=0;i<ItemTop.Length;i++)
			{
				ItemTop[i]=ItemTop[i]+(CalcHeight-ItemHeight[i])/2;
			}
			//X位置
			int ItemLeft=FrameWidth+TitlePanelConst.PaddingH+gTextLeftPadding;

			//setBounds
			//上段
			gTextBox.SetBounds(ItemLeft,ItemTop[0],
				ItemWidth,ItemHeight[0]);
			//最大なら下段
			if(Layout==MaxMinLayout.enMax)
			{
				for(int i=0;i<gTextBoxItem.Count;i++)
				{
					gTextBoxItem[i].SetBounds(ItemLeft,ItemTop[i+1],
						ItemWidth,ItemHeight[i+1]);
				}
			}

			//再描画
			Draw();
		}

		/// <summary>
		/// Only stores the values; nothing is redrawn until the next Draw.
		/// </summary>
		public void SetDevide(DevidePos DevidePos,Color DevideColor)
		{
			gDevidePos=DevidePos;
			gDevideColor=DevideColor;
		}

		public void SetMouseEnabled(List<ResizeMovePanel.MousePos> Enabled)
		{
			// Copies the list, so later changes to the caller's list do not affect the panel.
			PosEnabled=new List<MousePos>(Enabled);
		}

		public void AddMouseEnabled(ResizeMovePanel.MousePos Enabled)
		{
			PosEnabled.Add(Enabled);
		}

		/// <summary>
		/// Rebuilds the whole canvas on every call; a zero-size panel is skipped because a Bitmap
		/// cannot be created with zero width or height.
		/// </summary>
		public void Draw()
		{
			if(this.Width<=0||this.Height<=0)
			{
				return;
			}

			gCanvasBitmap?.Dispose();
			gCanvasBitmap=new Bitmap(this.Width,this.Height);
			//色取得
			Color EdgeColor;
			Color InnerColor;
			// Selection overrides the layout colors.
			if(gSelect)
			{
				EdgeColor=gSelectEdgeColor;
				InnerColor=gSelectInnerColor;
			}
			else
			if(gLayout==MaxMinLayout.enMax)
			{
				EdgeColor=gMaxEdgeColor;
				InnerColor=gMaxInnerColor;
			}
			else
			{
				EdgeColor=gMinEdgeColor;
				InnerColor=gMinInnerColor;
			}
			//描画
			switch(gFrameType)
			{
				case BorderFrameType.enNon:
				{
					// enNon just fills the canvas with the inner color; the other frame types are
					// drawn by the Utility helpers, and an unknown type leaves the new bitmap
					// blank.
					Graphics g=Graphics.FromImage(gCanvasBitmap);
					g.SmoothingMode=System.Drawing.Drawing2D
						.SmoothingMode.AntiAlias;//なめらかなグラフィック
					g.Clear(InnerColor);
					g.Dispose();
					break;
				}
				case BorderFrameType.enConvexFrame:
				{
					Utility.GetConvexFrame(
						gCanvasBitmap,
						EdgeColor,InnerColor,
						gShadowWidth);
					break;
				}
				case BorderFrameType.enHollowFrame:
				{
					Utility.GetHollowFrame(
						gCanvasBitmap,
						InnerColor,
						gShadowWidth);
					break;
				}
				case BorderFrameType.enConvexFrameLine:
				{
					Utility.GetConvexFrameLine(
						gCanvasBitmap,
						InnerColor,
						gShadowWidth);
					break;
				}
				case BorderFrameType.enHollowFrameLine:
				{
					Utility.GetHollowFrameLine(
						gCanvasBitmap,
						InnerColor,
						gShadowWidth);
					break;
				}
				default:
				{
					break;
				}
			}
			//仕切り
			DrawDevider(gCanvasBitmap);
			// The finished bitmap becomes the base panel's Image, and Refresh repaints it at once.
			Image=gCanvasBitmap;
			this.Refresh();
		}

		/// <summary>
		/// Points holds line segments as consecutive pairs, so enAll lists all four edges and the
		/// loop steps by two. Right and Bottom are the last pixel column and row, so the lines stay
		/// inside the bitmap.
		/// </summary>
		private void DrawDevider(Bitmap Bmp)
		{
			Point[] Points=null;
			int Right=this.Width-1;
			int Bottom=this.Height-1;
			switch(gDevidePos)
			{
				case DevidePos.enNon:
				{
					break;
				}
				case DevidePos.enLeft:
				{
					Points=new Point[]{
						new Point(0,0),new Point(0,Bottom)};
					break;
				}
				case DevidePos.enRight:
				{
					Points=new Point[]{
						new Point(Right,0),new Point(Right,Bottom)};
					break;
				}
				case DevidePos.enTop:
				{
					Points=new Point[]{
						new Point(0,0),new Point(Right,0)};
					break;
				}
				case DevidePos.enBottom:
				{
					Points=new Point[]{
						new Point(0,Bottom),new Point(Right,Bottom)};
					break;
				}
				case DevidePos.enLeftRight:
				{
					Points=new Point[]{
						new Point(0,0),new Point(0,Bottom),
						new Point(Right,0),new Point(Right,Bottom)};
					break;
				}
				case DevidePos.enTopBottom:
				{
					Points=new Point[]{
						new Point(0,0),new Point(Right,0),
						new Point(0,Bottom),new Point(Right,Bottom)};
					break;
				}
				case DevidePos.enAll:
				{
					Points=new Point[]{
						new Point(0,0),new Point(0,Bottom),
						new Point(Right,0),new Point(Right,Bottom),

						new Point(0,0),new Point(Right,0),
						new Point(0,Bottom),new Point(Right,Bottom)};
					break;
				}
			}
			if(Points==null)
			{
				return;
			}

			Graphics g=Graphics.FromImage(Bmp);
			Pen p=new Pen(gDevideColor,1);
			//線の位置(Alignment)
			p.Alignment=System.Drawing.Drawing2D.PenAlignment.Center;
			for(int i=0;i<Points.Length;i+=2)
			{
				g.DrawLine(p,Points[i].X,Points[i].Y,
					Points[i+1].X,Points[i+1].Y);
			}
			p.Dispose();
			g.Dispose();
		}

		/// <summary>
		/// Draws the panel onto another surface at the given offset: background first, then the
		/// labels at their own positions, then only the small buttons that are visible. A null
		/// Graphics draws nothing.
		/// </summary>
		public void DrawBmp(Int32 OffsetX,Int32 OffsetY,Graphics GraphicObj)
		{
			if(GraphicObj==null)
			{
				return;
			}
			//キャンバス
			Int32 DrawX,DrawY;
			if(gCanvasBitmap!=null)
			{
				DrawX=(int)(OffsetX);
				DrawY=(int)(OffsetY);
				GraphicObj.DrawImage(gCanvasBitmap,DrawX,DrawY);
			}
			//テキスト
			if(gTextBox.CanvasBitmap!=null)
			{
				DrawX=(int)(gTextBox.Left+OffsetX);
				DrawY=(int)(gTextBox.Top+OffsetY);
				GraphicObj.DrawImage(gTextBox.CanvasBitmap,DrawX,DrawY);
			}
			foreach(var i in gTextBoxItem)
			{
				DrawX=(int)(i.Left+OffsetX);
				DrawY=(int)(i.Top+OffsetY);
				GraphicObj.DrawImage(i.CanvasBitmap,DrawX,DrawY);
			}
			//CLOSE
			if(gSmallButton.Close.CanvasBitmap!=null&&
				gSmallButton.Close.Visible)
			{
				DrawX=(int)(gSmallButton.Close.Left+OffsetX);
				DrawY=(int)(gSmallButton.Close.Top+OffsetY);
				GraphicObj.DrawImage(gSmallButton.Close.CanvasBitmap,DrawX,DrawY);
			}
			//MAXMIN
			if(gSmallButton.MaxMin.CanvasBitmap!=null&&
				gSmallButton.MaxMin.Visible)
			{
				DrawX=(int)(gSmallButton.MaxMin.Left+OffsetX);
				DrawY=(int)(gSmallButton.MaxMin.Top+OffsetY);
				GraphicObj.DrawImage(gSmallButton.MaxMin.CanvasBitmap,DrawX,DrawY);
			}
		}

		protected override void OnMouseDoubleClick(Object sender,MouseEventArgs e)
		{
			base.OnMouseDoubleClick(sender,e);
			//Windowでの座標
			Point p=this.Parent.PointToClient(Cursor.Position);
			MouseEventArgs ev=new MouseEventArgs(e.Button,e.Clicks,
				p.X,p.Y,e.Delta);
			MouseDoubleEx?.Invoke(this,ev);
		}

		protected override void OnMouseDown(Object sender,MouseEventArgs e)
		{
			base.OnMouseDown(sender,e);
			// Down and move are passed on only while the base panel is idle, not while it is
			// moving or resizing.
			if(State==ResizeMovePanel.MouseState.enStandby)
			{
				//Windowでの座標
				Point p=this.Parent.PointToClient(Cursor.Position);
				MouseEventArgs ev=new MouseEventArgs(e.Button,e.Clicks,
					p.X,p.Y,e.Delta);
				MouseDownEx?.Invoke(this,ev);
			}
		}

		protected override void OnMouseMove(Object sender,MouseEventArgs e)
		{
			base.OnMouseMove(sender,e);

			// During a mouse move or resize the layout is recomputed from the new bounds, and the
			// parent is repainted as well.
			if(State==ResizeMovePanel.MouseState.enMoveCont)//マウスによる移動、サイズ変更中
			{
				Set(gLayout,this.Bounds);
				this.Refresh();
				//親を再描画
				this.Parent?.Refresh();
			}
			if(State==ResizeMovePanel.MouseState.enStandby)
			{
				//Windowでの座標
				Point p=this.Parent.PointToClient(Cursor.Position);
				MouseEventArgs ev=new MouseEventArgs(e.Button,e.Clicks,
					p.X,p.Y,e.Delta);
				MouseMoveEx?.Invoke(this,ev);
			}
		}

		protected override void OnMouseUp(Object sender,MouseEventArgs e)
		{
			base.OnMouseUp(sender,e);

			//Windowでの座標
			Point p=this.Parent.PointToClient(Cursor.Position);
			MouseEventArgs ev=new MouseEventArgs(e.Button,e.Clicks,
				p.X,p.Y,e.Delta);
			MouseUpEx?.Invoke(this,ev);
		}

		protected override void OnMouseEnter(Object sender,EventArgs e)
		{
			base.OnMouseEnter(sender,e);
			gSmallButton.Hide=false;
		}

		/// <summary>
		/// Leave also fires when the cursor moves onto a child control, so the buttons hide only
		/// when the cursor is really outside the panel.
		/// </summary>
		protected override void OnMouseLeave(Object sender,EventArgs e)
		{
			base.OnMouseLeave(sender,e);

			Rectangle rec=new Rectangle(0,0,this.Width,this.Height);
			if(!rec.Contains(this.PointToClient(Cursor.Position)))
			{
				gSmallButton.Hide=true;
			}
		}

		/// <summary>
		/// Repeats the leave check on each base timer tick and hides the buttons once the cursor is
		/// outside.
		/// </summary>
		protected override void OnTimer(Object sender,EventArgs e)
		{
			Rectangle rec=new Rectangle(0,0,this.Width,this.Height);
			if(!rec.Contains(this.PointToClient(Cursor.Position)))
			{
				gSmallButton.Hide=true;
			}
		}

		/// <summary>
		/// The max/min button reports either minimize or maximize as its type; the panel only
		/// raises the events, and their handlers decide what happens.
		/// </summary>
		protected virtual void OnSmallClick(Object sender,EventArgs e)
		{
			switch(((SmallButton)sender).Type)
			{
				case SmallButton.DrawType.enClose:
				{
					CloseClickEx?.Invoke(this,new EventArgs());
					break;
				}
				case SmallButton.DrawType.enMinimize:
				{
					MinimizeClickEx?.Invoke(this,new EventArgs());
					break;
				}
				case SmallButton.DrawType.enMaximize:
				{
					MaximizeClickEx?.Invoke(this,new EventArgs());
					break;
				}
			}
		}

		/// <summary>
		/// A change in any label is raised again with this panel as sender.
		/// </summary>
		protected virtual void OnTextBoxChanged(Object sender,EventArgs e)
		{
			TextBoxChanged?.Invoke(this,new EventArgs());
		}
	}
}
