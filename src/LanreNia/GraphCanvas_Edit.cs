/*
 * Handlers for the edit menu, which remove, fill, write out or copy an X range of the selected
 * graphs, or move the edit-start bar to X = 0. Each operation has a top-level click that checks
 * its menu item and refreshes status and menu. The handlers without Click in the name mark the
 * left, right or middle range through ShowEditArea. The 1L, 1R and 12 click handlers run the
 * operation and then call HideEditArea, and a closed handler also calls HideEditArea. The marked
 * range lives in each selected panel's Series.AreaPlotMinX and AreaPlotMaxX and in the visibility
 * of its edit start and end bars.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using BradeRo;
using static BradeRo.AppInfo;


namespace LanreNia
{
	// 表示フォーマットに関する処理 ---------------------------------------------
	public partial class GraphCanvas : Panel
	{
		// 編集メニュー
		private void OnEditOpening(object sender, EventArgs e)
		{
			//--- 編集メニュー内の塗りつぶしのタイトル更新
			// (塗りつぶし値を付けて表示)
			MenuButton TrgMenu = gMenu.Edit.Child.Find(x => x.Text.Contains(CanvasMenu.MenuEditFill));

			// The fill item's caption carries the current GraphInfo.AreaFillValue, so a value of 0
			// gives MenuEditFill + "(0)". The text is kept in gMenuEditFill so that
			// OnEditFillClick checks the same caption. The Find above matches with Contains, so it
			// still finds the item after a value has been appended.
			String Text = CanvasMenu.MenuEditFill + "(" + GraphInfo.AreaFillValue.ToString() + ")";
			gMenuEditFill = Text;
			gMenu.Edit.SetChildText(TrgMenu, Text);
		}

		private void OnEditClosed(object sender, EventArgs e)
		{
			this.Focus();
			this.Refresh();
		}

		private void OnEditRemoveClick(object sender, EventArgs e)
		{
			MenuCheck(CanvasMenu.MenuEditRemove);
			SetStatus();
			SetMenu();
		}

		private void OnEditRemoveClosed(object sender, EventArgs e)
		{
			HideEditArea();
		}

		/// <summary>
		/// The removal runs first, and only then does HideEditArea reset AreaPlotMinX and
		/// AreaPlotMaxX to 0.0 and redraw.
		/// </summary>
		private void OnEditRemoveClick1L(object sender, EventArgs e)
		{
			EditRemove();
			HideEditArea();
		}
		private void OnEditRemove1L(object sender, EventArgs e)
		{
			// Left and right ranges for remove and fill pass Extra = true, which widens the outer
			// bound by DoubleUtil.EPS; the middle range does not.
			ShowEditArea(EditArea.enLeft, true);
		}

		private void OnEditRemoveClick1R(object sender, EventArgs e)
		{
			EditRemove();
			HideEditArea();
		}

		private void OnEditRemove1R(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enRight, true);
		}

		private void OnEditRemoveClick12(object sender, EventArgs e)
		{
			EditRemove();
			HideEditArea();
		}
		private void OnEditRemove12(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enMid, false);
		}

		/// <summary>
		/// DrawAll and the end marker run only when Convert_AreaDirect returns true. On false there
		/// is no redraw and no end record.
		/// </summary>
		private void EditRemove()
		{
			AppSetting.SetProcessStart("EditRemove");
			if (Convert_AreaDirect(GraphConvertType.enAreaRemove) == true)
			{
				DrawAll();
				AppSetting.SetProcessEnd("EditRemove");
			}
		}

		private void OnEditFillClick(object sender, EventArgs e)
		{
			MenuCheck(gMenuEditFill);
			SetStatus();
			SetMenu();
		}

		private void OnEditFillClosed(object sender, EventArgs e)
		{
			HideEditArea();
		}
		private void OnEditFillClick1L(object sender, EventArgs e)
		{
			EditFill();
			HideEditArea();
		}

		private void OnEditFill1L(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enLeft, true);
		}

		private void OnEditFillClick1R(object sender, EventArgs e)
		{
			EditFill();
			HideEditArea();
		}

		private void OnEditFill1R(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enRight, true);
		}

		private void OnEditFillClick12(object sender, EventArgs e)
		{
			EditFill();
			HideEditArea();
		}
		private void OnEditFill12(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enMid, false);
		}

		/// <summary>
		/// Same shape as EditRemove, but with GraphConvertType.enAreaFill; the fill value shown in
		/// the menu caption comes from GraphInfo.AreaFillValue.
		/// </summary>
		private void EditFill()
		{
			AppSetting.SetProcessStart("EditFill");
			if(Convert_AreaDirect(GraphConvertType.enAreaFill) == true)
			{
				DrawAll();
				AppSetting.SetProcessEnd("EditFill");
			}
		}

		private void OnEditWriteClick(object sender, EventArgs e)
		{
			MenuCheck(CanvasMenu.MenuEditWrite);
			SetStatus();
			SetMenu();
		}

		private void OnEditWriteClosed(object sender, EventArgs e)
		{
			HideEditArea();
		}

		private void OnEditWriteClick1L(object sender, EventArgs e)
		{
			EditWrite(EditArea.enLeft);
			HideEditArea();
		}

		private void OnEditWrite1L(object sender, EventArgs e)
		{
			// All three write ranges pass Extra = false, unlike remove and fill.
			ShowEditArea(EditArea.enLeft, false);
		}

		private void OnEditWriteClick1R(object sender, EventArgs e)
		{
			EditWrite(EditArea.enRight);
			HideEditArea();
		}

		private void OnEditWrite1R(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enRight, false);
		}

		private void OnEditWriteClick12(object sender, EventArgs e)
		{
			EditWrite(EditArea.enMid);
			HideEditArea();
		}
		private void OnEditWrite12(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enMid, false);
		}

		/// <summary>
		/// With no selected graph the filter comes back empty and the method returns before any
		/// dialog. The chosen range is shown again after the save dialog closes and before
		/// WriteFile runs with its third argument true; OnFileWrite passes false there.
		/// </summary>
		private void EditWrite(EditArea Area)
		{
			AppSetting.SetProcessStart("FileWrite");
			String fileName;

			// Passing false gives the save filter with a single binary pattern.
			String Filter = GetSaveDialogFilter(false, out List<int> GraphIndex);
			if(Filter == ""){ return; }
			fileName = SaveFileDialog(Filter);

			ShowEditArea(Area, false);	// 編集範囲の表示

			if(WriteFile(fileName, GraphIndex, true) == false){ return; }

			AppSetting.SetProcessEnd("EditWrite");
		}

		private void OnEditCopyClick(object sender, EventArgs e)
		{
			MenuCheck(CanvasMenu.MenuEditCopy);
			SetStatus();
			SetMenu();
		}

		private void OnEditCopyClosed(object sender, EventArgs e)
		{
			HideEditArea();
		}

		private void OnEditCopyClick1L(object sender, EventArgs e)
		{
			EditCopy();
			HideEditArea();
		}

		private void OnEditCopy1L(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enLeft, false);
		}

		private void OnEditCopyClick1R(object sender, EventArgs e)
		{
			EditCopy();
			HideEditArea();
		}

		private void OnEditCopy1R(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enRight, false);
		}

		private void OnEditCopyClick12(object sender, EventArgs e)
		{
			EditCopy();
			HideEditArea();
		}
		private void OnEditCopy12(object sender, EventArgs e)
		{
			ShowEditArea(EditArea.enMid, false);
		}

		/// <summary>
		/// An empty selection returns before the clipboard is touched. The end marker is recorded
		/// only when WriteClipboard returns true.
		/// </summary>
		private void EditCopy()
		{
			AppSetting.SetProcessStart("EditCopy");
			List<int> index = GetSelectedGraphIndex();
			if(index == null || index.Count == 0){ return; }

			//--- クリップボードコピー
			if (WriteClipboard(GraphInfo.ClipboardWrite, index, true) == true)
			{
				AppSetting.SetProcessEnd("EditCopy");
			}
		}

		private void OnEditOriginClick(object sender, EventArgs e)
		{
			MenuCheck(CanvasMenu.MenuEditOrigin);
			SetStatus();
			SetMenu();
		}

		private void OnEditOriginClick1(object sender, EventArgs e)
		{
			EditOrigin((int)UtilityToolBarGraph.GraphBarId.enEditStart);
		}

		/// <summary>
		/// Shifts each selected graph's data by minus the start X of the bar Id. For example, a bar
		/// at X = 2.5 shifts the data by -2.5, and the bar is then set to X = 0 at both ends with
		/// its Y values kept. If any selected graph has SyncEnabled, every other synced graph gets
		/// its bar moved to X = 0 too, but its data is not shifted.
		/// </summary>
		private void EditOrigin(int Id)
		{
			List<GraphPanel> TrgGraph = GetSelectedGraph();
			if(TrgGraph == null || TrgGraph.Count == 0){ return; }

			AppSetting.SetProcessStart("EditOrigin");
			bool syncon = false;
			foreach (GraphPanel target in TrgGraph)
			{
				Utility_ToolBar TrgBar = target.GraphTools.GetTool(Id);
				target.EditOrigin(-TrgBar.PlotStart.X, 0);
				TrgBar.SetPlotPosition(new DblPoint(0.0, TrgBar.PlotStart.Y), new DblPoint(0.0, TrgBar.PlotEnd.Y));
				if (target.SyncEnabled == true) { syncon = true; }
			}
			if(syncon == true)
			{
				for (int i = 0; i < gGraphPanel.Count; i++)
				{
					if (TrgGraph.Contains(gGraphPanel[i]) == false && gGraphPanel[i].SyncEnabled == true) 
					{
						Utility_ToolBar TrgBar = gGraphPanel[i].GraphTools.GetTool(Id);
						TrgBar.SetPlotPosition(new DblPoint(0.0, TrgBar.PlotStart.Y), new DblPoint(0.0, TrgBar.PlotEnd.Y));
					}
				}
			}

			DispReDraw();

			AppSetting.SetProcessEnd("EditOrigin");
		}

		/// <summary>
		/// Sets each selected graph's AreaPlotMinX and AreaPlotMaxX and edit-bar visibility, then
		/// redraws that graph. Left spans the plot minimum to the start bar, right spans the start
		/// bar to the plot maximum, and middle lies between the two bars in ascending order, so
		/// bars at 5 and 2 give 2 to 5. A failed GetPlotMaxMin or an unknown Area returns at once,
		/// leaving the later graphs unchanged.
		/// </summary>
		private void ShowEditArea(EditArea Area, bool Extra)
		{
			List<GraphPanel> TrgGraph = GetSelectedGraph();
			if(TrgGraph == null || TrgGraph.Count == 0){ return; }

			double Expand = 0.0;
			// With Extra, the open end of a left or right range is pushed out by DoubleUtil.EPS;
			// the middle range ignores it.
			if (Extra == true) { Expand = DoubleUtil.EPS; }
			foreach (GraphPanel target in TrgGraph)
			{
				if (target.Series.GetPlotMaxMin(out double PlotMaxX, out double PlotMinX, out double PlotMaxY, out double PlotMinY) == false) { return; }

				Utility_ToolBar TrgBar = target.GraphTools.GetTool((int)UtilityToolBarGraph.GraphBarId.enEditStart);
				Utility_ToolBar TrgBar1 = target.GraphTools.GetTool((int)UtilityToolBarGraph.GraphBarId.enEditEnd);
				switch (Area)
				{
					default:
						return;
					case EditArea.enLeft:
						// 始シン点から編集範囲始点までの領域を表示
						target.Series.AreaPlotMinX = PlotMinX - Expand;
						target.Series.AreaPlotMaxX = TrgBar.PlotStart.X;
						TrgBar.Visible = true;
						TrgBar1.Visible = false;
						break;
					case EditArea.enMid:
						if (TrgBar.PlotStart.X > TrgBar1.PlotStart.X){ target.Series.AreaPlotMinX = TrgBar1.PlotStart.X; target.Series.AreaPlotMaxX = TrgBar.PlotStart.X; }
						else { target.Series.AreaPlotMinX = TrgBar.PlotStart.X; target.Series.AreaPlotMaxX = TrgBar1.PlotStart.X; }
						TrgBar.Visible = true;
						TrgBar1.Visible = true;
						break;
					case EditArea.enRight:
						// 編集範囲終点から終シン点までの領域を表示
						target.Series.AreaPlotMinX = TrgBar.PlotStart.X;
						target.Series.AreaPlotMaxX = PlotMaxX + Expand;
						TrgBar.Visible = true;
						TrgBar1.Visible = false;
						break;
				}
				target.DrawGraph();
			}
		}
		/// <summary>
		/// Reverses ShowEditArea: both bounds go back to 0.0 and both bars become visible on each
		/// selected graph, then the whole canvas is redrawn.
		/// </summary>
		private void HideEditArea()
		{
			//--- 編集範囲の非表示
			List<GraphPanel> TrgGraph = GetSelectedGraph();
			if(TrgGraph == null || TrgGraph.Count == 0){ return; }

			foreach (GraphPanel target in TrgGraph)
			{
				Utility_ToolBar TrgBar = target.GraphTools.GetTool((int)UtilityToolBarGraph.GraphBarId.enEditStart);
				Utility_ToolBar TrgBar1 = target.GraphTools.GetTool((int)UtilityToolBarGraph.GraphBarId.enEditEnd);

				target.Series.AreaPlotMinX = 0.0;
				target.Series.AreaPlotMaxX = 0.0;
				TrgBar.Visible = true;
				TrgBar1.Visible = true;
			}
			DrawAll();
		}

	}
}
