/*
 * Select-menu handlers that act on the graphs chosen on the canvas: select all, minimize, remove,
 * combine and split, automatic line colors, and turning sync on or off. Several handlers fetch the
 * selection with GetSelectedGraph or GetSelectedGraphIndex and return before any process marker
 * when it is null or empty. The sync handlers set SyncEnabled on each selected panel before the
 * layout is redone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using BradeRo;
using static BradeRo.AppInfo;


namespace LanreNia
{
	// 表示フォーマットに関する処理 ---------------------------------------------
	public partial class GraphCanvas : Panel
	{
		private void OnSelectOpening(object sender, EventArgs e)
		{
		}

		private void OnSelectClosed(object sender, EventArgs e)
		{
			this.Focus();
			this.Refresh();
		}

		private void OnSelectAll(object sender, EventArgs e)
		{
			//--- 表示フォーマットの更新
			AppSetting.SetProcessStart("SelectAll");
			SelectAll(true);
			AppSetting.SetProcessEnd("SelectAll");
		}

		private void OnSelectMinimize(object sender, EventArgs e)
		{
			AppSetting.SetProcessStart("SelectRemove");
			Minimize(GetSelectedGraph());
			AppSetting.SetProcessEnd("SelectRemove");
		}

		private void OnSelectRemove(object sender, EventArgs e)
		{
			AppSetting.SetProcessStart("SelectRemove");
			Remove(GetSelectedGraph());
			AppSetting.SetProcessEnd("SelectRemove");
		}

		private void OnSelectComb(object sender, EventArgs e)
		{
			//--- Merge the selected graph display
			List<GraphPanel> item = GetSelectedGraph();
			// Combining needs at least two selected graphs; with one or none it returns without a
			// process marker.
			if(item == null || item.Count <= 1){ return; }

			AppSetting.SetProcessStart("SelectComb");
			Combine(item);
			AppSetting.SetProcessEnd("SelectComb");
		}

		private void OnSelectUnComb(object sender, EventArgs e)
		{
			//--- Restore the merged graph display
			List<int> index = GetSelectedGraphIndex();
			if(index == null || index.Count == 0){ return; }

			AppSetting.SetProcessStart("SelectUnComb");
			UnCombine(index);
			AppSetting.SetProcessEnd("SelectUnComb");
		}

		private void OnSelectAutoCol(object sender, EventArgs e)
		{
			List<GraphPanel> item = GetSelectedGraph();
			if(item == null || item.Count == 0){ return; }


			AppSetting.SetProcessStart("SelectAutoCol");
			// After SetAutoColor, the title panel with the same Id gets one color per series, in
			// series order. A graph with no title panel is skipped by the null-conditional call.
			foreach(GraphPanel target in item)
			{
				target.Series.SetAutoColor();

				//--- 対象グラフのタイトル色の更新
				List<Color> DetailColor = new List<Color>();
				for (int i = 0; i < target.Series.Count; i++)
				{
					DetailColor.Add(target.Series.GetLineColor(i));
				}
				gTitlePanel.Find(x => x.Id == target.Id)?.SetTextItemColor(DetailColor);
			}


			//--- グラフの描き直し
			foreach (GraphPanel member in gGraphPanel)
			{
				member.DrawGraph();
			}
			AppSetting.SetProcessEnd("SelectAutoCol");
		}

		private void OnSelectSyncOn(object sender, EventArgs e)
		{
			//--- 表示する時間範囲の同期
			List<GraphPanel> item = GetSelectedGraph();
			if(item == null || item.Count == 0){ return; }

			AppSetting.SetProcessStart("SelectSyncOn");
			// The flags are set before SetSyncCanvasScaleToMaxX and SetLayoutWithUnVisibled, so
			// both calls see the newly synced graphs. SetStatus(false) comes first and SetStatus()
			// last.
			SetStatus(false);
			foreach(GraphPanel target in item)
			{
				target.SyncEnabled = true;
			}
			SetSyncCanvasScaleToMaxX(true);
			SetLayoutWithUnVisibled();
			SetStatus();
			AppSetting.SetProcessEnd("SelectSyncOn");
			return;
		}

		private void OnSelectSyncOff(object sender, EventArgs e)
		{
			//--- 表示する時間範囲の同期の解除
			List<GraphPanel> item = GetSelectedGraph();
			if(item == null || item.Count == 0){ return; }

			AppSetting.SetProcessStart("SelectSyncOff");
			foreach (GraphPanel target in item)
			{
				// Turning sync off only clears the flags and redoes the layout; no scale call and
				// no status refresh is made.
				target.SyncEnabled = false;
			}
			SetLayoutWithUnVisibled();
			AppSetting.SetProcessEnd("SelectSyncOff");
		}

	}
}
