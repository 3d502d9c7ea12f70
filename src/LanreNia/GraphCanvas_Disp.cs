/*
 * Handlers for the display menu. Each toggle reads the checked state of the sending CheckButton
 * and copies it to the shared GraphInfo settings, and for markers, hints and grid also to every
 * panel in gGraphPanel. Each handler's work sits between AppSetting.SetProcessStart and
 * SetProcessEnd calls that use the same label. Closing the menu gives focus back to the canvas and
 * repaints it.
 */
using System;
using System.Windows.Forms;

using BradeRo;
using static BradeRo.AppInfo;


namespace LanreNia
{
	// 表示フォーマットに関する処理 ---------------------------------------------
	public partial class GraphCanvas : Panel
	{
		//--- 描画メニュー
		private void OnDispOpening(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Runs when the display menu closes: it takes focus back to the canvas and repaints it
		/// once the dropdown is gone.
		/// </summary>
		private void OnDispClosed(object sender, EventArgs e)
		{
			this.Focus();
			this.Refresh();
		}

		// マーカの表示、非表示
		private void OnDispMarker(object sender, EventArgs e)
		{
			AppSetting.SetProcessStart("DispMarker");
			bool MarkerEnabled = false;
			// The sender must be a CheckButton, or the cast throws. Each panel's flag and
			// GraphInfo.MarkerEnabled are set to the same value, so the panels and the global
			// setting agree.
			if(((CheckButton)sender).CheckOn == true){ MarkerEnabled = true; }
			foreach (GraphPanel item in gGraphPanel)
			{
				item.MarkerEnabled = MarkerEnabled;
			}
			GraphInfo.MarkerEnabled = MarkerEnabled;
			AppSetting.SetProcessEnd("DispMarker");
		}

		// カーソルの表示、非表示
		private void OnDispCurBarV(object sender, EventArgs e)
		{
			//--- 表示フォーマットの更新
			AppSetting.SetProcessStart("DispCurBarV");
			// SetStatus runs before the new flag is stored in GraphInfo, so it still sees the
			// previous cursor state.
			SetStatus();
			GraphInfo.CursorVEnabled = ((CheckButton)sender).CheckOn;
			AppSetting.SetProcessEnd("DispCurBarV");
		}

		private void OnDispCurBarH(object sender, EventArgs e)
		{
			//--- 表示フォーマットの更新
			AppSetting.SetProcessStart("DispCurBarH");
			SetStatus();
			GraphInfo.CursorHEnabled = ((CheckButton)sender).CheckOn;
			AppSetting.SetProcessEnd("DispCurBarH");
		}

		// ヒント表示の表示、非表示
		private void OnDispHint(object sender, EventArgs e)
		{
			AppSetting.SetProcessStart("DispHint");
			bool HintEnabled = false;
			if(((CheckButton)sender).CheckOn == true){ HintEnabled = true; }
			foreach (GraphPanel item in gGraphPanel)
			{
				item.HintEnabled = HintEnabled;
			}
			GraphInfo.HintEnabled = HintEnabled;
			AppSetting.SetProcessEnd("DispHint");
		}

		// グリッド表示の表示、非表示
		private void OnDispGrid(object sender, EventArgs e)
		{
			AppSetting.SetProcessStart("DispGrid");
			bool GridEnabled = false;
			if(((CheckButton)sender).CheckOn == true){ GridEnabled = true; }
			foreach (GraphPanel item in gGraphPanel)
			{
				item.GridEnabled = GridEnabled;
			}
			GraphInfo.GridEnabled = GridEnabled;
			AppSetting.SetProcessEnd("DispGrid");
		}

		// 再表示
		private void OnDispReDraw(object sender, EventArgs e)
		{
			AppSetting.SetProcessStart("DispReDraw");
			// DispReDraw does the whole redraw; this handler only adds the process start and end
			// markers.
			DispReDraw();
			AppSetting.SetProcessEnd("DispReDraw");
		}

	}
}
