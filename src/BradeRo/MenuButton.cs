/*
 * Builds drop-down menus from buttons: clicking a button, or hovering over a child button that is
 * checked or flat, shows a panel of child MenuButtons on the parent form, and click-off or a child
 * click closes the tree depth first. Child and ChildSize are parallel lists that AddChild,
 * RemoveChild and SetChildText keep index-aligned, and SetChildBounds turns them into one column
 * layout when the menu opens. The panel and its shadow are added to the form only while open and
 * removed again in Close. Top buttons also run a 500 ms timer that closes every part of the tree
 * the cursor is no longer over.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
	/// <summary>
	/// Shared defaults for every MenuButton; the colors come from CommonColor.
	/// </summary>
	public static class MenuButtonConst
	{
		public static readonly int PaddingH = 5;
		public static readonly Color ShadowFillColor = CommonColor.MenuBtn_ShadowColor;
		public static readonly Color TopMenuFillColor = CommonColor.MenuBtn_TopBackColor;
		public static readonly Color ChildFillColor = CommonColor.MenuBtn_ChildBackColor;
		public static readonly Color CheckOnColor = CommonColor.MenuBtn_CheckOnColor;
		public static readonly Color MouseOnColor = CommonColor.MenuBtn_MouseOnColor;
		/// <summary>
		/// Multiplier from the measured text height to the height of a child row.
		/// </summary>
		public static readonly double ChildRatioH = 1.5;
	}
	public class MenuButton : CheckButton, IDisposable
	{
		public enum OpenPosition
		{
			enTop, enRight, enBottom, enLeft
		}
		/// <summary>
		/// Holds the child buttons; it sits on the parent form, not inside this button, and only
		/// while the menu is open.
		/// </summary>
		public readonly Panel ChildBackPanel = new Panel();
		/// <summary>
		/// Drawn 2 px right of and below the child panel and kept behind it.
		/// </summary>
		private readonly Panel gShadowPanel = new Panel();
		private readonly int gPaddingH = MenuButtonConst.PaddingH;

		private Color gOpenColor = MenuButtonConst.TopMenuFillColor;
		private Color gCloseColor = MenuButtonConst.TopMenuFillColor;
		private bool gOpened;
		public double ChildRatioH = MenuButtonConst.ChildRatioH;
		public OpenPosition Position = OpenPosition.enBottom;
		/// <summary>
		/// Child[i] and ChildSize[i] describe the same item, so both lists must always change
		/// together.
		/// </summary>
		public List<MenuButton> Child = new List<MenuButton>();
		public List<SizeF> ChildSize = new List<SizeF>();
		/// <summary>
		/// Only OneClickClose is initialised here; TopButton starts false.
		/// </summary>
		public bool TopButton, OneClickClose = true;
		/// <summary>
		/// Exists only while a top button's menu is open: TimerStart creates it and TimerStop
		/// disposes it and sets it to null.
		/// </summary>
		private Timer gTimer;
		private readonly int gTimerInt = 500;
		public event EventHandler MenuOpening;
		public event EventHandler MenuClosed;
		public event EventHandler MenuChanged;
		private bool gDisposed;

		/// <summary>
		/// These are top-level colors; AddChild overwrites them on the children it creates.
		/// </summary>
		public MenuButton()
		{
			Type = ButtonType.enOnce;

			gOpenColor = MenuButtonConst.ChildFillColor;
			gCloseColor = MenuButtonConst.TopMenuFillColor;

			FillColor = gCloseColor;
			CheckOnColor = MenuButtonConst.CheckOnColor;
			MouseOnColor = MenuButtonConst.MouseOnColor;

			ClickOnEx += OnClickOn;
			ClickOffEx += OnClickOff;

			ChildBackPanel.BackColor = gOpenColor;
			gShadowPanel.BackColor = MenuButtonConst.ShadowFillColor;

			ChildBackPanel.MouseEnter += OnBackPanelMouseEnter;
			ChildBackPanel.MouseLeave += OnBackPanelMouseLeave;
		}
		/// <summary>
		/// Children are taken off the panel and disposed before the panel itself is disposed.
		/// </summary>
		protected override void Dispose(bool Disposing)
		{
			if (!gDisposed)
			{
				if (Disposing)
				{
					foreach (MenuButton tChild in Child)
					{
						ChildBackPanel.Controls.Remove(tChild);
						tChild?.Dispose();
					}
					Child?.Clear();
					ChildSize?.Clear();
					ChildBackPanel?.Dispose();
					gShadowPanel?.Dispose();
					gTimer?.Dispose();
				}

				gDisposed = true;

				base.Dispose(Disposing);
			}
		}
		public bool Opened { get { return gOpened; } }

		/// <summary>
		/// While the menu is open, the new color is only stored and takes effect at the next Close.
		/// </summary>
		public Color CloseColor
		{
			get { return gCloseColor; }
			set
			{
				gCloseColor = value;
				if (!gOpened)
				{
					FillColor = value;
				}
			}
		}
		/// <summary>
		/// A flat button draws itself with MouseOnColor while open, so the item whose submenu is
		/// shown stays highlighted.
		/// </summary>
		protected override void Draw(bool Check)
		{
			if (Type == ButtonType.enCheckFlat)
			{
				gCanvasBitmap?.Dispose();
				gCanvasBitmap = new Bitmap(Width, Height);
				Graphics tCanvas = Graphics.FromImage(gCanvasBitmap);

				if (Opened)
				{
					tCanvas.Clear(MouseOnColor);
				}
				else
				{
					tCanvas.Clear(FillColor);
				}
				DrawText(tCanvas);
				tCanvas.Dispose();

				Refresh();
			}
			else
			{
				base.Draw(Check);
			}
		}
		/// <summary>
		/// The click handler is attached to both click-on and click-off, and OnChildClickOn closes
		/// the whole menu after a once-type click. Example: text measured as 80×12 is stored as
		/// 88×18 with the default ratio of 1.5.
		/// </summary>
		public MenuButton AddChild(string _Text, bool CheckOn, ButtonType Type, EventHandler ClickOnOffEvent, EventHandler ChangeEvent, EventHandler ClosedEvent)
		{
			MenuButton Btn = new MenuButton
			{
				gOpenColor = MenuButtonConst.ChildFillColor,
				gCloseColor = MenuButtonConst.ChildFillColor,

				FillColor = MenuButtonConst.ChildFillColor,
				Type = Type,
				CheckOn = CheckOn,
				TextAlign = ContentAlignment.MiddleLeft
			};
			// Separators use their fill color for both highlight colors, so they never appear to
			// react to the mouse.
			if (Type == ButtonType.enSeparator)
			{
				Btn.CheckOnColor = Btn.FillColor;
				Btn.MouseOnColor = Btn.FillColor;
			}
			else
			{
				Btn.CheckOnColor = MenuButtonConst.CheckOnColor;
				Btn.MouseOnColor = MenuButtonConst.MouseOnColor;
			}

			Btn.MouseEnterEx += OnBackPanelMouseEnter;

			if (ClickOnOffEvent != null)
			{
				Btn.ClickOnEx += ClickOnOffEvent;
				Btn.ClickOffEx += ClickOnOffEvent;
				Btn.ClickOnEx += OnChildClickOn;
			}

			if (ChangeEvent != null)
			{
				Btn.MenuChanged += ChangeEvent;
			}

			if (ClosedEvent != null)
			{
				Btn.MenuClosed += ClosedEvent;
			}

			Btn.SetText(_Text, out SizeF ChildSize);

			Child.Add(Btn);
			ChildBackPanel.Controls.Add(Btn);

			ChildSize.Width *= 1.1f;
			ChildSize.Height *= (float)ChildRatioH;
			this.ChildSize.Add(ChildSize);

			return Btn;
		}
		/// <summary>
		/// Only the first child whose Text matches exactly is removed; if none matches, nothing
		/// happens.
		/// </summary>
		public void RemoveChild(string _Text)
		{
			MenuButton TargetChild = Child.Find(x => x.Text == _Text);
			int Index = Child.IndexOf(TargetChild);
			if(TargetChild == null)
			{
				return;
			}
			Child.RemoveAt(Index);
			ChildSize.RemoveAt(Index);
			ChildBackPanel.Controls.Remove(TargetChild);
			TargetChild.Dispose();
		}
		/// <summary>
		/// Re-measures the child with the same scaling as AddChild; a button that is not in Child
		/// is ignored.
		/// </summary>
		public void SetChildText(MenuButton _Child, string _Text)
		{
			int ItemNo = Child.IndexOf(_Child);
			if(ItemNo == -1)
			{
				return;
			}
			Child[ItemNo].SetText(_Text, out SizeF ChildSize);
			ChildSize.Width *= 1.1f;
			ChildSize.Height *= (float)ChildRatioH;
			this.ChildSize[ItemNo] = ChildSize;
		}
		/// <summary>
		/// Every row with text gets the tallest row height, while rows with empty text keep their
		/// own height. Example: (88,18), (60,18), (40,6 with no text) gives width 88 and total
		/// height 42, and the rows are stacked at y = 0, 18 and 36, inset by gPaddingH.
		/// </summary>
		private SizeF SetChildBounds()
		{
			int TargetHeight = int.MinValue;
			for (int i = 0; i < ChildSize.Count; i++)
			{
				int MinHeight = (int)ChildSize[i].Height;
				if (MinHeight > TargetHeight)
				{
					TargetHeight = MinHeight;
				}
			}
			for (int i = 0; i < ChildSize.Count; i++)
			{
				if (Child[i].Text != "")
				{
					ChildSize[i] = new SizeF(ChildSize[i].Width, TargetHeight);
				}
			}

			int TargetWidth = int.MinValue;
			int TargetTotalHeight = 0;
			for (int i = 0; i < ChildSize.Count; i++)
			{
				int MinWidth = (int)ChildSize[i].Width;
				if (MinWidth > TargetWidth)
				{
					TargetWidth = MinWidth;
				}
				TargetTotalHeight += (int)ChildSize[i].Height;
			}

			int Top = 0;
			for (int i = 0; i < Child.Count; i++)
			{
				int MinHeight = (int)ChildSize[i].Height;
				Child[i].SetBounds(gPaddingH, Top, TargetWidth, MinHeight);
				Top += MinHeight;
			}

			return new SizeF(TargetWidth, TargetTotalHeight);
		}
		/// <summary>
		/// MenuOpening is raised before the check for children, so it also fires for a button with
		/// no children.
		/// </summary>
		private void OpenChild()
		{
			if(Opened)
			{
				return;
			}

			MenuOpening?.Invoke(this, new EventArgs());

			if (Child == null)
			{
				return;
			}
			if (Child.Count == 0)
			{
				return;
			}

			TimerStart();

			// The panel belongs to the form, so the button-relative corner is converted through
			// screen coordinates. Example: a button at form (100,40) that is 24 px high opens
			// below at (100,64).
			Form ParentForm = this.ParentForm;
			if (ParentForm != null)
			{
				SizeF ChildButtonSize;
				Point Position;

				ChildButtonSize = SetChildBounds();
				switch (this.Position)
				{
					default:
						return;
					case OpenPosition.enLeft:
						Position = ParentForm.PointToClient(PointToScreen(new Point(-(int)ChildButtonSize.Width, 0)));
						break;

					case OpenPosition.enTop:
						Position = ParentForm.PointToClient(PointToScreen(new Point(0, -(int)ChildButtonSize.Height)));
						break;
					case OpenPosition.enRight:
						Position = ParentForm.PointToClient(PointToScreen(new Point(Width, 0)));
						break;
					case OpenPosition.enBottom:
						Position = ParentForm.PointToClient(PointToScreen(new Point(0, Height)));
						break;
				}

				// The panel starts 0 px high; OpenCloseControl.Open then grows it to the total row
				// height.
				ChildBackPanel.SetBounds(Position.X, Position.Y,
					Child[0].Width + (gPaddingH * 2), 0);
				gShadowPanel.SetBounds(Position.X + 2, Position.Y + 2,
					Child[0].Width + (gPaddingH * 2), 0);

				ParentForm.Controls.Add(gShadowPanel);
				ParentForm.Controls.Add(ChildBackPanel);

				// Shadow is added and brought forward first so the menu panel ends up above it
				// (Mono keeps the order of adding when the panels are added again).
				gShadowPanel.BringToFront();
				ChildBackPanel.BringToFront();
				OpenCloseControl.Open(ChildBackPanel, gShadowPanel, (int)ChildButtonSize.Height);

				// gOpened must be set before Draw so a flat button is drawn highlighted.
				FillColor = gOpenColor;
				gOpened = true;

				Draw(CheckOn);
			}
		}
		/// <summary>
		/// Returns true when the cursor is over this button, its open panel, or any descendant that
		/// stays open; otherwise closes this level. Every child is asked, so each branch the cursor
		/// has left closes on its own while its ancestors stay open.
		/// </summary>
		private bool CloseChildByMouseLeave()
		{
			bool Ignore = false;

			Rectangle Range = new Rectangle(0, 0, Width, Height);
			Point position = PointToClient(Cursor.Position);
			if (Range.Contains(position))
			{
				Ignore = true;
			}

			if (Opened)
			{
				Range = new Rectangle(0, 0, ChildBackPanel.Width, ChildBackPanel.Height);
				if (Range.Contains(ChildBackPanel.PointToClient(Cursor.Position)))
				{
					Ignore = true;
				}

				foreach (MenuButton tChild in Child)
				{
					if (tChild.CloseChildByMouseLeave())
					{
						Ignore = true;
					}
				}
			}

			if (!Ignore)
			{
				Close();
			}
			return Ignore;
		}
		/// <summary>
		/// Closes the deepest levels first and then this one.
		/// </summary>
		private void CloseChildByClickOff()
		{
			foreach (MenuButton tChild in Child)
			{
				tChild.CloseChildByClickOff();
			}

			Close();
		}
		/// <summary>
		/// Does nothing if the menu is not open, so MenuClosed fires once for each open.
		/// </summary>
		public void Close()
		{
			if(!gOpened)
			{
				return;
			}

			gOpened = false;

			FillColor = gCloseColor;

			Form ParentForm = this.ParentForm;
			if (ParentForm != null)
			{
				if (Child != null)
				{
					if (Child.Count != 0)
					{
						OpenCloseControl.Close(ChildBackPanel, gShadowPanel);

						if(ParentForm != null)
						{
							if (Child != null)
							{
								if (Child.Count != 0)
								{
									ParentForm.Controls.Remove(ChildBackPanel);
									ParentForm.Controls.Remove(gShadowPanel);
								}
							}
						}
					}
				}
			}
			TimerStop();

			Draw(CheckOn);

			MenuClosed?.Invoke(this, new EventArgs());
		}

		protected virtual void OnClickOn(object sender, EventArgs e)
		{
			OpenChild();
		}
		protected virtual void OnClickOff(object sender, EventArgs e)
		{
			CloseChildByClickOff();
		}
		/// <summary>
		/// Sender must be a MenuButton; AddChild attaches this handler only to its children.
		/// </summary>
		protected virtual void OnChildClickOn(object sender, EventArgs e)
		{
			if (((MenuButton)sender).Type == ButtonType.enOnce && OneClickClose)
			{
				CloseChildByClickOff();
			}
		}
		/// <summary>
		/// Also wired to each child's MouseEnterEx; TimerStart does nothing unless this is a top
		/// button.
		/// </summary>
		protected virtual void OnBackPanelMouseEnter(object sender, EventArgs e)
		{
			TimerStart();
		}
		/// <summary>
		/// MenuChanged is raised on every enter. After that, only non-top buttons that are flat or
		/// already checked open on hover.
		/// </summary>
		protected override void OnMouseEnter(object sender, EventArgs e)
		{
			base.OnMouseEnter(sender, e);

			MenuChanged?.Invoke(this, new EventArgs());

			if (TopButton)
			{
				return;
			}
			if (Type != ButtonType.enCheckFlat && CheckOn == false)
			{
				return;
			}

			if (Enabled)
			{
				if (Child != null)
				{
					if (Child.Count != 0)
					{
						OpenChild();
					}
				}
			}
		}
		protected virtual void OnBackPanelMouseLeave(object sender, EventArgs e)
		{
			CloseChildByMouseLeave();
		}
		/// <summary>
		/// If the timer is already running it is left as it is, so its interval does not start
		/// again.
		/// </summary>
		private void TimerStart()
		{
			if (TopButton == false)
			{
				return;
			}
			if (gTimer == null)
			{
				gTimer = new Timer();
				gTimer.Tick += new EventHandler(OnTimer);
				gTimer.Interval = gTimerInt;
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
		/// Polls the cursor every gTimerInt ms; CloseChildByMouseLeave closes this menu once the
		/// cursor has left the whole open tree.
		/// </summary>
		private void OnTimer(object sender, EventArgs e)
		{
			OnBackPanelMouseLeave(sender, e);
		}
	}
}
