/*
 * Moves or resizes a PictureBox when its edges, corners or body are dragged, limited to the
 * regions listed in PosEnabled. Mouse down records the region under the cursor. A separate click
 * state tells a click from a drag, and only after 3 px of movement does ResizeMove change the
 * bounds and MouseMoveEx fire. Mouse up raises MouseUpEx after a drag, or OneClickSelect when the
 * pointer never crossed the threshold. The Ex events carry the cursor position in the parent's
 * client coordinates. A 100 ms timer runs while the cursor is over the control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
	public class ResizeMovePanel : PictureBox, IDisposable
	{
		public enum MousePos
		{
			enNon,
			enMoveAll,
			enMoveLeft, enMoveTop, enMoveRight, enMoveBottom,
			enLeft, enTop, enRight, enBottom,
			enLeftTop, enRightTop, enRightBottom, enLeftBottom
		}
		public enum MouseState
		{
			enNon,
			enStandby,
			enMoveStart,
			enMoveCont
		}
		/// <summary>
		/// The region picked at mouse down; it stays fixed for the whole drag.
		/// </summary>
		public MousePos Pos = MousePos.enNon;
		public MouseState State = MouseState.enStandby;
		/// <summary>
		/// The last mouse position in this control's own coordinates; ResizeMove corrects it
		/// because the control moves under the cursor.
		/// </summary>
		public Point OldPoint;
		/// <summary>
		/// When this list is empty, Detect never finds a region, so nothing can be moved or
		/// resized.
		/// </summary>
		public List<MousePos> PosEnabled = new List<MousePos>();
		public bool ResizeMoveEnabled = true;
		/// <summary>
		/// Thickness in pixels of the edge bands that Detect tests.
		/// </summary>
		public int DetectWidth = 8;
		public int MinWidth = 10;
		public int MinHeight = 10;
		/// <summary>
		/// Tracks click versus drag separately from State; any mouse down, even outside every
		/// enabled region, moves it to enMoveStart.
		/// </summary>
		private MouseState gOneClickState = MouseState.enStandby;
		public event MouseEventHandler MouseDownEx;
		public event MouseEventHandler MouseMoveEx;
		public event MouseEventHandler MouseUpEx;
		public event EventHandler OneClickSelect;
		private Timer gTimer;
		private readonly int gTimerInt = 100;
		private bool gDisposed;

		public ResizeMovePanel()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

			MouseDoubleClick += new MouseEventHandler(OnMouseDoubleClick);
			MouseDown += new MouseEventHandler(OnMouseDown);
			MouseMove += new MouseEventHandler(OnMouseMove);
			MouseUp += new MouseEventHandler(OnMouseUp);
			MouseEnter += new EventHandler(OnMouseEnter);
			MouseLeave += new EventHandler(OnMouseLeave);
		}
		protected override void Dispose(bool Disposing)
		{
			if (!gDisposed)
			{
				if (Disposing)
				{
					PosEnabled?.Clear();
					gTimer?.Dispose();
				}

				gDisposed = true;

				base.Dispose(Disposing);
			}
		}
		protected virtual void OnMouseDoubleClick(object sender, MouseEventArgs e)
		{
		}
		/// <summary>
		/// A new drag can begin only from standby, and only when Detect finds an enabled region.
		/// </summary>
		protected virtual void OnMouseDown(object sender, MouseEventArgs e)
		{
			Focus();

			if (State == MouseState.enStandby)
			{
				MousePos tPos = Detect(e.X, e.Y);

				if (tPos != MousePos.enNon)
				{
					Pos = tPos;
					State = MouseState.enMoveStart;

					Point tPoint = Parent.PointToClient(Cursor.Position);

					MouseEventArgs tMouseEventArgs = new MouseEventArgs(e.Button, e.Clicks, tPoint.X, tPoint.Y, e.Delta);
					MouseDownEx?.Invoke(this, tMouseEventArgs);
				}
			}

			if (gOneClickState == MouseState.enStandby)
			{
				gOneClickState = MouseState.enMoveStart;
			}

			// Also the point the 3 px threshold is measured from.
			OldPoint = new Point(e.Location.X, e.Location.Y);
		}
		protected virtual void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (OldPoint == e.Location)
			{
				return;
			}

			// Called here only to update the cursor shape; the drag keeps Pos from mouse down.
			Detect(e.X, e.Y);

			switch (State)
			{
				case MouseState.enStandby:
				case MouseState.enNon:
				default:
					break;

				case MouseState.enMoveStart:
				case MouseState.enMoveCont:
					{
						if (gOneClickState == MouseState.enMoveStart)
						{
							int tAbsX = Math.Abs(OldPoint.X - e.X);
							int tAbsY = Math.Abs(OldPoint.Y - e.Y);

							// Example: pressed at (10,10), a move to (12,11) stays a click, while
							// (13,10) starts the drag and applies the whole 3 px at once.
							if (tAbsX >= 3 || tAbsY >= 3)
							{
								gOneClickState = MouseState.enMoveCont;
							}
						}

						if (gOneClickState == MouseState.enMoveCont)
						{
							int tDiffX = e.Location.X - OldPoint.X;
							int tDiffY = e.Location.Y - OldPoint.Y;
							// ResizeMove shifts this point back by any change of origin, so for a
							// move the grab point keeps the same coordinates inside the moved
							// control.
							Point tOldPoint = new Point(e.Location.X, e.Location.Y);

							ResizeMove(Pos, tDiffX, tDiffY, ref tOldPoint);

							State = MouseState.enMoveCont;
							OldPoint = tOldPoint;

							Point tPoint = Parent.PointToClient(Cursor.Position);

							MouseEventArgs tMouseEventArgs = new MouseEventArgs(e.Button, e.Clicks, tPoint.X, tPoint.Y, e.Delta);
							MouseMoveEx?.Invoke(this, tMouseEventArgs);

							return;
						}
					}
					break;
			}

			// Below the threshold this is skipped, so OldPoint stays at the press point and the
			// distance keeps being measured from there.
			if (gOneClickState == MouseState.enMoveCont)
			{
				OldPoint = new Point(e.Location.X, e.Location.Y);
			}
		}
		/// <summary>
		/// MouseUpEx fires only after a real drag. OneClickSelect fires after any press released
		/// before the threshold, even outside the enabled regions, and it passes the original
		/// sender on.
		/// </summary>
		protected virtual void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (State == MouseState.enMoveCont)
			{
				State = MouseState.enStandby;
				OldPoint = new Point(e.Location.X, e.Location.Y);

				Point tPoint = Parent.PointToClient(Cursor.Position);

				MouseEventArgs tMouseEventArgs = new MouseEventArgs(e.Button, e.Clicks, tPoint.X, tPoint.Y, e.Delta);
				MouseUpEx?.Invoke(this, tMouseEventArgs);
			}
			else if (State == MouseState.enMoveStart)
			{
				State = MouseState.enStandby;
			}

			if (gOneClickState == MouseState.enMoveStart)
			{
				OneClickSelect?.Invoke(sender, new EventArgs());
			}
			gOneClickState = MouseState.enStandby;

			OldPoint = new Point(e.Location.X, e.Location.Y);
		}
		protected virtual void OnMouseEnter(object sender, EventArgs e)
		{
			TimerStart();
		}
		/// <summary>
		/// MouseLeave can arrive while the cursor is still inside the bounds, so the timer is
		/// stopped only when the cursor is truly outside.
		/// </summary>
		protected virtual void OnMouseLeave(object sender, EventArgs e)
		{
			Rectangle Range = new Rectangle(0, 0, Width, Height);
			if (!Range.Contains(PointToClient(Cursor.Position)))
			{
				TimerStop();
			}
		}
		private void TimerStart()
		{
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
		/// The base version only stops itself once the cursor has left; derived classes may add
		/// more.
		/// </summary>
		protected virtual void OnTimer(object sender, EventArgs e)
		{
			Rectangle Range = new Rectangle(0, 0, Width, Height);
			if (!Range.Contains(PointToClient(Cursor.Position)))
			{
				TimerStop();
			}
		}
		/// <summary>
		/// Checks corners first (a corner needs both of its bands), then resize edges, then move
		/// edges, then move-all anywhere, and sets the cursor shape as it goes. Example: with Width
		/// 100 and DetectWidth 8, x 0–7 is the left band and x 92–99 the right band.
		/// </summary>
		protected virtual MousePos Detect(int PosX, int PosY)
		{
			if (!ResizeMoveEnabled || PosEnabled.Count == 0)
			{
				return MousePos.enNon;
			}

			Rectangle LeftRange = new Rectangle(0, 0, DetectWidth, Height);
			Rectangle TopRange = new Rectangle(0, 0, Width, DetectWidth);
			Rectangle RightRange = new Rectangle(Width - DetectWidth, 0, DetectWidth, Height);
			Rectangle BottomRange = new Rectangle(0, Height - DetectWidth, Width, DetectWidth);

			if (PosEnabled.Contains(MousePos.enLeftTop) && LeftRange.Contains(new Point(PosX, PosY)) && TopRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeNWSE;
				return MousePos.enLeftTop;
			}
			else if (PosEnabled.Contains(MousePos.enRightTop) && TopRange.Contains(new Point(PosX, PosY)) && RightRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeNESW;
				return MousePos.enRightTop;
			}
			else if (PosEnabled.Contains(MousePos.enRightBottom) && RightRange.Contains(new Point(PosX, PosY)) && BottomRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeNWSE;
				return MousePos.enRightBottom;
			}
			else if (PosEnabled.Contains(MousePos.enLeftBottom) && BottomRange.Contains(new Point(PosX, PosY)) && LeftRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeNESW;
				return MousePos.enLeftBottom;
			}
			else if (PosEnabled.Contains(MousePos.enLeft) && LeftRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeWE;
				return MousePos.enLeft;
			}
			else if (PosEnabled.Contains(MousePos.enTop) && TopRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeNS;
				return MousePos.enTop;
			}
			else if (PosEnabled.Contains(MousePos.enRight) && RightRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeWE;
				return MousePos.enRight;
			}
			else if (PosEnabled.Contains(MousePos.enBottom) && BottomRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeNS;
				return MousePos.enBottom;
			}
			else if (PosEnabled.Contains(MousePos.enMoveLeft) && LeftRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeWE;
				return MousePos.enMoveLeft;
			}
			else if (PosEnabled.Contains(MousePos.enMoveTop) && TopRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeNS;
				return MousePos.enMoveTop;
			}
			else if (PosEnabled.Contains(MousePos.enMoveRight) && RightRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeWE;
				return MousePos.enMoveRight;
			}
			else if (PosEnabled.Contains(MousePos.enMoveBottom) && BottomRange.Contains(new Point(PosX, PosY)))
			{
				Cursor = Cursors.SizeNS;
				return MousePos.enMoveBottom;
			}
			else if (PosEnabled.Contains(MousePos.enMoveAll))
			{
				Cursor = Cursors.SizeAll;
				return MousePos.enMoveAll;
			}

			Cursor = Cursors.Arrow;
			return MousePos.enNon;
		}
		/// <summary>
		/// Dragging a left or top edge moves the origin and shrinks the size by the same amount, so
		/// the opposite edge stays in place. Position is shifted against every change of origin so
		/// it keeps matching the control's own coordinates.
		/// </summary>
		protected virtual void ResizeMove(MousePos _Pos, int DiffX, int DiffY, ref Point Position)
		{
			if (!ResizeMoveEnabled)
			{
				return;
			}

			Rectangle tRect = Bounds;

			switch (_Pos)
			{
				case MousePos.enNon:
				default:
					return;
				case MousePos.enLeftTop:
					tRect.X += DiffX;
					tRect.Y += DiffY;
					tRect.Width -= DiffX;
					tRect.Height -= DiffY;
					Position.X -= DiffX;
					Position.Y -= DiffY;
					break;
				case MousePos.enRightTop:
					tRect.Y += DiffY;
					tRect.Width += DiffX;
					tRect.Height -= DiffY;
					Position.Y -= DiffY;
					break;
				case MousePos.enRightBottom:
					tRect.Width += DiffX;
					tRect.Height += DiffY;
					break;
				case MousePos.enLeftBottom:
					tRect.X += DiffX;
					tRect.Width -= DiffX;
					tRect.Height += DiffY;
					Position.X -= DiffX;
					break;
				case MousePos.enLeft:
					tRect.X += DiffX;
					tRect.Width -= DiffX;
					Position.X -= DiffX;
					break;
				case MousePos.enTop:
					tRect.Y += DiffY;
					tRect.Height -= DiffY;
					Position.Y -= DiffY;
					break;
				case MousePos.enRight:
					tRect.Width += DiffX;
					break;
				case MousePos.enBottom:
					tRect.Height += DiffY;
					break;
				case MousePos.enMoveLeft:
					tRect.X += DiffX;
					Position.X -= DiffX;
					break;
				case MousePos.enMoveTop:
					tRect.Y += DiffY;
					Position.Y -= DiffY;
					break;
				case MousePos.enMoveRight:
					tRect.X += DiffX;
					Position.X -= DiffX;
					break;
				case MousePos.enMoveBottom:
					tRect.Y += DiffY;
					Position.Y -= DiffY;
					break;
				case MousePos.enMoveAll:
					tRect.X += DiffX;
					tRect.Y += DiffY;
					Position.X -= DiffX;
					Position.Y -= DiffY;
					break;
			}

			// Clamping keeps the width and height at least the minimum; when a left or top edge was
			// dragged, X and Y are pulled back so the opposite edge stays put.
			if (tRect.Width < MinWidth)
			{
				// Example: X 50 and Width 30 (Right 80) with MinWidth 10, and the left edge
				// dragged +25, gives X 75 and Width 5. Position.X then gains 75 − 70 = 5, and the
				// result is X 70, Width 10.
				if (tRect.X != Bounds.X && tRect.Right == Bounds.Right)
				{
					Position.X += tRect.X - (Bounds.Right - MinWidth);
					tRect.X = Bounds.Right - MinWidth;
				}
				tRect.Width = MinWidth;
			}

			if (tRect.Height < MinHeight)
			{
				if (tRect.Y != Bounds.Y && tRect.Bottom == Bounds.Bottom)
				{
					Position.Y += tRect.Y - (Bounds.Bottom - MinHeight);
					tRect.Y = Bounds.Bottom - MinHeight;
				}
				tRect.Height = MinHeight;
			}

			// Applies the new bounds in one call, so the move and the resize happen together.
			SetBounds(tRect.X, tRect.Y, tRect.Width, tRect.Height);
		}
	}
}
