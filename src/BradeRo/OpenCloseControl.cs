/*
 * Grows or collapses a menu panel and its shadow. Open blocks the calling thread and raises the
 * front control's height in steps of a fifth of the target (at least 1 px), with a 10 ms sleep and
 * a refresh between steps. The back control stays at 0 until the last step and then jumps to full
 * height. Close sets both heights to 0 at once. The state lives in static fields, so only one
 * animation can run at a time.
 */
using System.Windows.Forms;

namespace BradeRo
{
	public static class OpenCloseControl
	{
		private static Control gFront = null;
		private static Control gBack = null;
		private static int gHeight = 0;
		private static int gIncDec = 0;
		private static readonly int gInterval = 10;
		private static readonly int gDivide = 5;

		public static void Open(Control Front, Control Back, int TargetHeight)
		{
			if (Front == null || Back == null)
			{
				return;
			}

			gFront = Front;
			gBack = Back;
			// Example: a target of 48 gives a step of 9, so the height goes 9, 18, 27, 36, 45 and
			// then straight to 48.
			gIncDec = TargetHeight / gDivide;
			if(gIncDec == 0)
			{
				gIncDec = 1;
			}
			gHeight = TargetHeight;

			Open();
		}
		private static void Open()
		{
			gBack.Height = 0;
			// Starts from the front control's current height, which OpenChild sets to 0
			// beforehand.
			while (gFront.Height != gHeight)
			{
				if (gFront.Height + gIncDec >= gHeight)
				{
					gFront.Height = gHeight;
					gBack.Height = gHeight;
					break;
				}
				else
				{
					gFront.Height = gFront.Height + gIncDec;
				}
				gFront.Refresh();
				System.Threading.Thread.Sleep(gInterval);
			}
		}
		public static void Close(Control Front, Control Back)
		{
			if (Front == null || Back == null)
			{
				return;
			}

			gFront = Front;
			gBack = Back;
			gIncDec = gFront.Height / gDivide;
			if (gIncDec == 0)
			{
				gIncDec = 1;
			}
			gHeight = 0;

			Close();
		}
		private static void Close()
		{
			gFront.Height = 0;
			gBack.Height = 0;
		}
	}
}
