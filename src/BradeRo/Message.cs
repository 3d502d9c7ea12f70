/*
 * Shows a message in a title panel with an OK button and optional extra buttons to the left of the
 * text, and makes newly set text blink. Setting Text stores the message and starts a one-second
 * timer; OnBlink then switches between empty and stored text until the text has come back twice,
 * and then BlinkStop disposes the timer. OK or the close small button hides the panel, clears the
 * text and stops blinking. Call Set after AddButton so the buttons get bounds and the text moves
 * right of them.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
	/// <summary>
	/// Shared look of the message buttons; the padding and width are pixels used by
	/// MessagePanel.Set.
	/// </summary>
	public static class MessagePanelConst
	{
		public static readonly Color BtnFillColor=CommonColor.MesBtn_BackColor;
		public static readonly Color BtnCheckOnColor=CommonColor.MesBtn_CheckOnColor;
		public static readonly Color BtnMouseOnColor=CommonColor.MesBtn_MouseOnColor;

		public static readonly int BtnPaddingH=5;
		public static readonly int BtnPaddingV=3;
		public static readonly int BtnWidth=30;
	}

	public class MessagePanel : TitlePanel,IDisposable
	{
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ 点滅
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		private Timer gBlink=null;
		/// <summary>
		/// True while the blink cycle shows the text; it starts false even though the setter has
		/// already put the text on screen.
		/// </summary>
		private Boolean gShow=false;
		private int gCount=0;
		private readonly int gBlinkInterval=1000;
		private String gText="";
		/// <summary>
		/// Number of times the text is shown again before blinking stops. Example: set, tick 1
		/// shows (count 1), tick 2 clears, tick 3 shows (count 2) and stops, so the message ends
		/// visible.
		/// </summary>
		private readonly int gCountMax=2;
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ OKボタン
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		private readonly CheckButton gOkButton;
		private List<CheckButton> gExtraButton=null;

		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		//＊ ユーティリティ
		//＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊＊
		public MessagePanel()
		{
			gOkButton=new CheckButton()
			{
				Type=CheckButton.ButtonType.enOnce,
				TextAlign=ContentAlignment.MiddleCenter,
				Text="OK",
				FillColor=MessagePanelConst.BtnFillColor,
				CheckOnColor=MessagePanelConst.BtnCheckOnColor,
				MouseOnColor=MessagePanelConst.BtnMouseOnColor
			};
			//イベント処理 ボタン 最初OKのみ
			gOkButton.ClickOnEx+=OnOkClick;

			//popup Contorols追加
			this.Controls.Add(gOkButton);
		}

		private Boolean gDisposed=false;
		protected override void Dispose(Boolean Disposing)
		{
			if(!gDisposed)
			{
				if(Disposing)
				{
					this.Controls.Remove(gOkButton);
					if(gExtraButton!=null)
					{
						foreach(var i in gExtraButton)
						{
							this.Controls.Remove(i);
							i?.Dispose();
						}
					}
					gBlink?.Dispose();
				}
				gDisposed=true;
				base.Dispose(Disposing);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Calls TitlePanel's layout directly with the maximized layout; only this class's Set
			// recomputes button positions.
			base.Set(MaxMinLayout.enMax,this.Bounds);
		}

		/// <summary>
		/// Does nothing unless both lists are non-empty and of equal length; button i raises
		/// ClickOn[i].
		/// </summary>
		public void AddButton(List<String> Name,List<EventHandler> ClickOn)
		{
			if(Name==null||Name.Count==0||ClickOn==null||ClickOn.Count==0||
				Name.Count!=ClickOn.Count)
			{
				return;
			}
			//初期化
			gExtraButton=new List<CheckButton>();

			for(int i=0;i<Name.Count;i++)
			{
				CheckButton tmp=new CheckButton()
				{
					Type=CheckButton.ButtonType.enOnce,
					TextAlign=ContentAlignment.MiddleCenter,
					Text=Name[i],
					FillColor=MessagePanelConst.BtnFillColor,
					CheckOnColor=MessagePanelConst.BtnCheckOnColor,
					MouseOnColor=MessagePanelConst.BtnMouseOnColor
				};
				tmp.ClickOnEx+=ClickOn[i];//デリゲートに追加
				gExtraButton.Add(tmp);
				this.Controls.Add(tmp);
			}
		}
		/// <summary>
		/// Hides the base property so that setting text also starts blinking, or stops it for an
		/// empty string; base.Text does the actual write to the text box.
		/// </summary>
		public new String Text
		{
			get { return gTextBox.Text; }
			set
			{
				base.Text=value;

				gText=value;

				if(value!="")
				{
					BlinkStart();
				}
				else
				{
					BlinkStop();
				}
			}
		}

		/// <summary>
		/// Example: the OK button sits at x 5, so the next button starts at 40 and one extra button
		/// ends at 70, which makes the text padding 75. Button heights are the panel height minus
		/// 6.
		/// </summary>
		public void Set(MaxMinLayout Layout,Rectangle Rect)
		{
			int PosX=MessagePanelConst.BtnPaddingH;

			gOkButton.SetBounds(
				PosX,
				MessagePanelConst.BtnPaddingV,
				MessagePanelConst.BtnWidth,
				Rect.Height-MessagePanelConst.BtnPaddingV*2);

			PosX=gOkButton.Right+MessagePanelConst.BtnPaddingH;

			if(gExtraButton!=null)
			{
				foreach(var i in gExtraButton)
				{
					i.SetBounds(
						PosX,
						MessagePanelConst.BtnPaddingV,
						MessagePanelConst.BtnWidth,
						Rect.Height-MessagePanelConst.BtnPaddingV*2);

					PosX=i.Right+MessagePanelConst.BtnPaddingH;
				}
			}

			TextLeftPadding=PosX;

			base.Set(Layout,Rect);
		}

		/// <summary>
		/// Does not call the base handler, so CloseClickEx is not raised here; other small-button
		/// types are ignored.
		/// </summary>
		protected override void OnSmallClick(Object sender,EventArgs e)
		{
			if(((SmallButton)sender).Type==SmallButton.DrawType.enClose)
			{
				this.Visible=false;
				base.Text="";
				BlinkStop();
			}
		}

		protected virtual void OnOkClick(Object sender,EventArgs e)
		{
			this.Visible=false;
			base.Text="";
			BlinkStop();
		}

		private void BlinkStart()
		{
			if(gBlink==null)
			{
				gBlink=new Timer();
				gBlink.Tick+=OnBlink;
				gBlink.Interval=gBlinkInterval;
				gBlink.Start();
			}
		}

		private void BlinkStop()
		{
			gBlink?.Stop();
			gBlink?.Dispose();
			gBlink=null;
			gCount=0;
			gShow=false;
		}

		protected virtual void OnBlink(Object sender,EventArgs e)
		{
			if(gShow)
			{
				gShow=false;

				base.Text="";

				Draw();
			}
			else
			{
				gShow=true;

				base.Text=gText;

				Draw();

				gCount++;
				if(gCount>=gCountMax)
				{
					BlinkStop();
				}
			}
		}

		protected override void OnMouseMove(Object sender,MouseEventArgs e)
		{
			base.OnMouseMove(sender,e);
		}
	}
}
