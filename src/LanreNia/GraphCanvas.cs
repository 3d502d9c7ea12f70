/*
 * Hosts a set of graphs on one WinForms panel, each made of a graph panel, a title panel and a box
 * style, kept in three lists that share the same position. The constructor wires syncro playback,
 * drag-and-drop, keyboard and mouse events, the detail form and the application's process start
 * and end notifications, and clears temporary files; Dispose undoes that wiring and clears them
 * again. AddGraph appends graphs at the end, while Remove and Minimize change the lists and then
 * lay the canvas out again. Process-start notifications stop playback except for play commands,
 * and each process end collects memory and resizes the graphs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LanreNia
{
    public partial class GraphCanvas : System.Windows.Forms.Panel ,	IDisposable
	{
		/// <summary>
		/// These three lists are parallel: AddGraph adds one entry to each per graph, and Remove
		/// drops the same position from each. Remove(List) and FormClose index gTitlePanel with
		/// gGraphPanel positions, so the counts must stay equal.
		/// </summary>
		private readonly List<BoxStyle> gStyle = new List<BoxStyle>();
		private readonly List<GraphPanel> gGraphPanel = new List<GraphPanel>();
		private readonly List<BradeRo.TitlePanel> gTitlePanel = new List<BradeRo.TitlePanel>();

		private int gAxisX_Height = GraphCanvasConst.AxisX_Height;
		private int gAxisY_Width = GraphCanvasConst.AxisY_Width;
		private readonly int gTitle_Width = BradeRo.TitlePanelConst.Width;
		/// <summary>
		/// Set after the first successful AddGraph so that AxisResize runs only once, for the first
		/// batch of graphs.
		/// </summary>
		private bool gAxis_Init = false;
		private List<List<GraphPanel>> gRowGroup;
		private List<int> gRowWidth;
		private List<int> gRowLineCount;
		private int gRowTotalWidth;
		private List<BradeRo.ResizeMovePanel> gRowSeparator;
		private readonly int gRowSeparatorWidth = 8;
		private bool gRowZoom = false;
		private bool gShiftKeyPressed = false;
		private GraphMouseMode gMouseMode;
		private GraphMouseState gMouseRowState = GraphMouseState.enStandby;
		private GraphMouseState gMouseTitleState = GraphMouseState.enStandby;
		private Point gMouseOldPoint;
		private GraphMenu gMenu;
		private bool gMesNearest = true;
		private BradeRo.MessagePanel gMessage;
		private System.Windows.Forms.Form gParentForm;
		private FormWindowState gParentWindowState;
		private Point gOneClickStaPoint;
		private GraphMouseState gOneClickState = GraphMouseState.enStandby;
		private readonly int gOneClickWidth = 3;
		private Timer gTimer;
		private readonly int gTimerInt = 100;
		private bool gDisposed;
		private readonly FormGraphInfo gFormInfo;
		private string gMenuEditFill = "";

		private string gAccessPath = "";
		private int gOpenFileIndex = 1;
		private int gSaveFileIndex = 1;
		private int gOpenFilterIndex = 1;
		private int gSaveFilterIndex = 1;
		private string gOpenFileHistory = "";
		private string gSaveFileHistory = "";
		private string gOpenFilterHistory = "";
		private string gSaveFilterHistory = "";

		private System.Windows.Forms.Cursor gDragSeriesCursor;
		private int gDragSeriesId = -1;
		private List<GraphData> gDragSeries;
		/// <summary>
		/// Deleted through TemporaryFolder.RemoveFile when the canvas is disposed.
		/// </summary>
		private string gDragSeriesFile = "";

		//Remote, Syncro
		private Syncro gSyncro;
		private Remote gRemote;

		// AppInfo の設定・リソース (using BradeRo と using static BradeRo.AppInfo の曖昧さを避ける)
		private static BradeRo.AppSetting AppSetting => BradeRo.AppInfo.AppSetting;
		private static BradeRo.AppResource AppResource => BradeRo.AppInfo.AppResource;

		public GraphCanvas()
		{
			// The fill menu text is read once here; GetToolEnabled looks up the edit menu item by
			// this stored text.
			gMenuEditFill = BradeRo.CanvasMenu.MenuEditFill;

			// Syncro receives this canvas; its menu, graph, time-rate and message events come back
			// to the handlers below.
			gSyncro = new Syncro(this);
			gSyncro.MenuEvent += new EventHandler(OnSyncroMenu);
			gSyncro.GraphEvent += new EventHandler(OnSyncroGraph);
			gSyncro.TimeRateEvent += new EventHandler(OnSyncroTimeRate);
			gSyncro.MessageEvent += new EventHandler(RecieveMessage);

			//events
			this.AllowDrop = true;
			this.DragEnter += new DragEventHandler(this.OnDragEnter);
			this.DragDrop += new DragEventHandler(this.OnDragDrop);
			this.GiveFeedback += new GiveFeedbackEventHandler(this.OnGiveFeedback);
			this.KeyDown += new KeyEventHandler(this.OnKeyDown);
			this.MouseDown += new MouseEventHandler(this.OnMouseDown);
			this.MouseMove += new MouseEventHandler(this.OnMouseMove);
			this.MouseUp += new MouseEventHandler(this.OnMouseUp);

			//gFormInfo
			gFormInfo = new FormGraphInfo();
			gFormInfo.Text = BradeRo.CommonText.Detail + "  [ " + BradeRo.AppInfo.AplAssemblyInfo.FileVersion + " ]";
			gFormInfo.FormBorderStyle = FormBorderStyle.FixedSingle;
			gFormInfo.MaximizeBox = false;
			gFormInfo.ClickOk += new System.EventHandler(OnClickOk);
			gFormInfo.FilterCurve += new EventHandler(OnFilterCurve);
			gFormInfo.ExportFilter += new EventHandler(OnExportFilter);
			gFormInfo.ImportFilter += new EventHandler(OnImportFilter);
			gFormInfo.SeriesRequest += new EventHandler(OnSeriesRequest);
			gFormInfo.SeriesCalc += new EventHandler(OnSeriesCalc);
			gFormInfo.SeriesConstCalc += new EventHandler(OnSeriesConstCalc);
			// Time-rate and volume changes from the detail form go straight to the syncro object
			// and do not pass through the canvas.
			gFormInfo.SyncroTimeRate += new EventHandler(gSyncro.OnSyncroTimeRate);
			gFormInfo.SyncroVolume += new EventHandler(gSyncro.OnSyncroVolume);


			// These subscribe to a static setting object, which would keep the canvas reachable;
			// Dispose removes both handlers for that reason.
			BradeRo.AppInfo.AppSetting.ProcessStart += new EventHandler(OnProcessStart);
			BradeRo.AppInfo.AppSetting.ProcessEnd += new EventHandler(OnProcessEnd);


			// Leftover temporary wave files, setting temp files and drag-out files are cleared at
			// startup; Dispose runs the same three calls.
			BradeRo.GraphInfo.RemoveTempWaveFiles();
			BradeRo.AppInfo.AppSetting.RemoveTempFiles();
			BradeRo.TemporaryFolder.RemoveFiles(BradeRo.Utility.GetExtensionStr(BradeRo.GraphInfo.DragOutFile));
		}

		protected override void Dispose(bool Disposing)
		{
			// gDisposed makes a second Dispose call do nothing, so the cleanup and base.Dispose
			// run once.
			if (!gDisposed)
			{
				if (Disposing)
				{
					gTimer?.Dispose();

					// Removing a new delegate instance works because delegates compare equal when
					// they share target and method.
					BradeRo.AppInfo.AppSetting.ProcessStart -= new EventHandler(OnProcessStart);
					BradeRo.AppInfo.AppSetting.ProcessEnd -= new EventHandler(OnProcessEnd);

					gSyncro?.Dispose();
					gSyncro = null;

					gRemote?.Dispose();

					gDragSeriesCursor?.Dispose();

					BradeRo.TemporaryFolder.RemoveFile(gDragSeriesFile);

					// Each graph is detached from Controls before it is disposed; the same is done
					// for the title panels below.
					foreach (GraphPanel wPanel in gGraphPanel)
					{
						this.Controls.Remove(wPanel);
						wPanel?.Dispose();
					}
					gGraphPanel?.Clear();

					foreach (BradeRo.TitlePanel wPanel in gTitlePanel)
					{
						this.Controls.Remove(wPanel);
						wPanel?.Dispose();
					}
					gTitlePanel?.Clear();

					if (gRowSeparator != null)
					{
						foreach (BradeRo.ResizeMovePanel wPanel in gRowSeparator)
						{
							this.Controls.Remove(wPanel);
						}
					}

					gFormInfo?.Dispose();

					BradeRo.GraphInfo.RemoveTempWaveFiles();
					BradeRo.AppInfo.AppSetting.RemoveTempFiles();
					BradeRo.TemporaryFolder.RemoveFiles(BradeRo.Utility.GetExtensionStr(BradeRo.GraphInfo.DragOutFile));
				}
				gDisposed = true;
				base.Dispose(Disposing);
			}
		}

		//Event 
		private void OnProcessStart(object sender, EventArgs e)
		{
			// CrtProcess holds the name last passed to SetProcessStart. FormClose cancels
			// playback, the four play commands leave it running, and any other process stops
			// playback before it begins.
			string wProcess = BradeRo.AppInfo.AppSetting.CrtProcess;
			switch (wProcess)
			{
				case "FormClose":
					gSyncro?.SyncroPlayCancel();
					break;
				case "SyncroPlayStart":
				case "SyncroPlayRePlay":
				case "SyncroPlayPause":
				case "SyncroPlayStop":
					break;
				default:
					gSyncro.SyncroPlayStop();
					break;
			}
		}
		private void OnProcessEnd(object sender, EventArgs e)
		{
			// Runs after every process that called SetProcessEnd, so memory is collected and graph
			// sizes are recomputed once per operation.
			BradeRo.Utility.ReleaseMemoryByGc();
			SetGraphSize();
		}

		//Minimize
		private void Minimize(List<GraphPanel> Graph)
		{
			// The list is only checked for null or empty; the styles changed come from
			// GetSelectedGraphIndex, not from the list's contents.
			if ((Graph == null) || (Graph.Count == 0))
			{
				return;
			}

			List<int> wSelectId = GetSelectedGraphIndex();
			for (int ii = 0; ii < wSelectId.Count; ii++)
			{
				gStyle[wSelectId[ii]] = BoxStyle.enMinimize;
			}
			this.SetLayout(true);
		}

		private void Minimize(int Id)
		{
			// The bounds check uses gGraphPanel.Count because gStyle has the same positions.
			if ((Id < 0) || (Id >= gGraphPanel.Count))
			{
				return;
			}

			gStyle[Id] = BoxStyle.enMinimize;
			this.SetLayout(true);
		}

		/// <summary>
		/// 選択したGraphを削除する
		/// </summary>
		private void Remove(List<GraphPanel> Graph)
		{
			if ((Graph == null) || (Graph.Count == 0))
			{
				return;
			}

			// All panels are hidden first, because each single Remove relayouts the canvas and the
			// intermediate layouts would otherwise show.
			for (int ii = 0; ii < gGraphPanel.Count; ii++)
			{
				gGraphPanel[ii].Visible = false;
				gTitlePanel[ii].Visible = false;
			}

			// Works from the last item down. The title is matched by Id rather than by position;
			// Find runs at once, so the captured wIndex is still current.
			int wIndex = Graph.Count - 1;
			while (wIndex >= 0)
			{
				Remove(Graph[wIndex], gTitlePanel.Find(x => x.Id == Graph[wIndex].Id));
				wIndex--;
			}

			// Only the graphs that remain are shown again.
			for (int ii = 0; ii < gGraphPanel.Count; ii++)
			{
				gGraphPanel[ii].Visible = true;
				gTitlePanel[ii].Visible = true;
			}
		}

		private void Remove(int Id)
		{
			// Id is range-checked as a position but looked up through the Id property; FormClose
			// passes positions here.
			if ((Id < 0) || (Id >= gGraphPanel.Count))
			{
				return;
			}

			GraphPanel wGraphPanel = gGraphPanel.Find(x => x.Id == Id);
			BradeRo.TitlePanel wTitlePanel = gTitlePanel.Find(x => x.Id == Id);
			Remove(wGraphPanel, wTitlePanel);
		}

		private void Remove(GraphPanel Graph, BradeRo.TitlePanel Title)
		{
			if ((Graph == null) || (Title == null))
			{
				return;
			}

			// The position is taken before the lists shrink so that gStyle loses the entry at the
			// same place.
			int wSelectIndex = gGraphPanel.IndexOf(Graph);

			this.Controls.Remove(Graph);
			this.Controls.Remove(Title);
			Graph.Dispose();
			Title.Dispose();
			gGraphPanel.Remove(Graph);
			gTitlePanel.Remove(Title);
			gStyle.RemoveAt(wSelectIndex);

			// After the lists shrink, ResetId is called before relayout.
			ResetId();
			this.SetLayout(true);

			// Menus stay enabled only while at least one graph remains.
			if (gGraphPanel.Count != 0)
			{
				this.SetMenuEnabled(true);
			}
			else
			{
				this.SetMenuEnabled(false);
			}
		}

		public virtual void OnKeyDown(object sender, KeyEventArgs e)
		{
			//Shapeモードのときは指定キー以外return
			if (
				((e.KeyCode == Keys.Escape) || (e.KeyCode == Keys.D1) || (e.KeyCode == Keys.D2) || (e.KeyCode == Keys.D3) || (e.KeyCode == Keys.D4))
				|| ((this.gMouseMode != GraphMouseMode.enShapeLineFit)
					&& (this.gMouseMode != GraphMouseMode.enShapeExpFit)
					&& (this.gMouseMode != GraphMouseMode.enShapeRectMemo)
					&& (this.gMouseMode != GraphMouseMode.enShapeLine)
					&& (this.gMouseMode != GraphMouseMode.enShapeCircle)
					&& (this.gMouseMode != GraphMouseMode.enShapeAreaSelect)
					&& (this.gMouseMode != GraphMouseMode.enShapeAreaRemove)))
			{

			}
			else
			{
				return;
			}

			bool wCntrl = e.Control;

			//Editメニュー
			if (wCntrl)
			{
				// Ctrl+X does nothing. Ctrl+C copies the selected graphs and Ctrl+V pastes only
				// when CheckClipboard agrees; SetProcessEnd runs only when the copy or paste
				// returns true. The key switch below still runs after this one.
				switch (e.KeyCode)
				{
					case Keys.X:
						break;
					case Keys.C:
						BradeRo.AppInfo.AppSetting.SetProcessStart("CopyCntlC");
						if (WriteClipboard(BradeRo.GraphInfo.ClipboardWrite, GetSelectedGraphIndex(), false))
						{
							BradeRo.AppInfo.AppSetting.SetProcessEnd("CopyCntlC");
						}
						break;
					case Keys.V:
						if (CheckClipboard())
						{
							BradeRo.AppInfo.AppSetting.SetProcessStart("PasteCntlV");
							if (PasteClipboard())
							{
								BradeRo.AppInfo.AppSetting.SetProcessEnd("PasteCntlV");
							}
						}
						break;
					default:
						break;
				}
			}

			switch (e.KeyCode)
			{
				case Keys.Delete:
					for (int ii = this.gGraphPanel.Count - 1; ii >= 0; ii--)
					{
						// Delete is passed to every graph, from the last one down, because a graph
						// whose series are all removed is closed and the rest are renumbered. The
						// arguments 0 and true are passed through to RemoveSeries unchanged.
						this.RemoveSeries(ii, 0, true);
					}
					break;
				case Keys.Escape:
					this.CancelMenu(null);
					break;
				case Keys.D1:
					// Keys 1 to 4 each toggle one measure bar item, found by its menu text, and
					// refresh the status.
					BradeRo.MenuButton wDispCurBarV
						= gMenu.Measure.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuMesBarV1);
					wDispCurBarV.CheckOn = !wDispCurBarV.CheckOn;
					this.SetStatus();
					break;
				case Keys.D2:
					BradeRo.MenuButton wDispCurBarV2
						= gMenu.Measure.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuMesBarV2);
					wDispCurBarV2.CheckOn = !wDispCurBarV2.CheckOn;
					this.SetStatus();
					break;
				case Keys.D3:
					BradeRo.MenuButton wDispCurBarH
						= gMenu.Measure.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuMesBarH1);
					wDispCurBarH.CheckOn = !wDispCurBarH.CheckOn;
					this.SetStatus();
					break;
				case Keys.D4:
					BradeRo.MenuButton wDispCurBarH2
						= gMenu.Measure.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuMesBarH2);
					wDispCurBarH2.CheckOn = !wDispCurBarH2.CheckOn;
					this.SetStatus();
					break;

				default:
					break;
			}
		}

		public void OnClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			FormClose();
		}

		private void FormClose()
		{
			// Starting the FormClose process makes OnProcessStart cancel syncro playback before
			// any graph is removed.
			BradeRo.AppInfo.AppSetting.SetProcessStart("FormClose");

			// Everything is hidden before removal, and removal runs from the last position so the
			// positions still to be passed stay valid.
			for (int ii = this.gGraphPanel.Count - 1; ii >= 0; ii--)
			{
				this.gTitlePanel[ii].Visible = false;
				this.gGraphPanel[ii].Visible = false;
			}

			for (int ii = this.gGraphPanel.Count - 1; ii >= 0; ii--)
			{
				this.Remove(ii);
			}

			gFormInfo.CloseEnabled = true;
			gFormInfo.Close();

			// Runs after every graph and the detail form are closed.
			InfoFile.WriteFile();

			BradeRo.AppInfo.AppSetting.SetProcessEnd("FormClose");
		}

		/// <summary>
		/// GraphBoxをリサイズをする
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// wResize becomes true only when the parent switches between Normal and Maximized or
			// comes back from Minimized, and the stored state is then updated. Example: Normal to
			// Maximized gives true; dragging the border while Normal gives false.
			bool wResize = false;
			// gParentForm is set only by the first AddGraph, so before that every resize takes the
			// ResizeHide path.
			if (this.gParentForm != null)
			{
				switch (gParentWindowState)
				{
					case FormWindowState.Normal:
						switch (gParentForm.WindowState)
						{
							case FormWindowState.Maximized:
								wResize = true;
								this.gParentWindowState = this.gParentForm.WindowState;
								break;
							case FormWindowState.Normal:
								break;
							case FormWindowState.Minimized:
								return;
						}
						break;
					case FormWindowState.Maximized:
						switch (gParentForm.WindowState)
						{
							case FormWindowState.Normal:
								wResize = true;
								this.gParentWindowState = this.gParentForm.WindowState;
								break;
							case FormWindowState.Maximized:
								return;
							case FormWindowState.Minimized:
								return;
						}
						break;
					case FormWindowState.Minimized:
						switch (gParentForm.WindowState)
						{
							case FormWindowState.Maximized:
								wResize = true;
								this.gParentWindowState = this.gParentForm.WindowState;
								break;
							case FormWindowState.Normal:
								wResize = true;
								this.gParentWindowState = this.gParentForm.WindowState;
								break;
							case FormWindowState.Minimized:
								return;
						}
						break;
				}
			}

			// For plain border drags, each panel gets ResizeHide during SetLayout and DrawAll and
			// loses it afterwards; OnResizeEnd then redraws fully.
			if (!wResize)
			{
				foreach (GraphPanel wBox in this.gGraphPanel)
				{
					wBox.ResizeHide = true;
				}
			}

			SetLayout();
			DrawAll();

			if (!wResize)
			{
				foreach (GraphPanel wBox in this.gGraphPanel)
				{
					wBox.ResizeHide = false;
				}
			}
		}

		private void OnResizeBegin(object sender, EventArgs e)
		{
		}

		private void OnResizeEnd(object sender, EventArgs e)
		{
			DrawAll();
		}

		private void RecieveMessage(object sender, EventArgs e)
		{
			// Any EventArgs that is not a GraphEventArgs throws InvalidCastException here.
			GraphEventArgs wEvent = (GraphEventArgs)e;
			string wMessage = "";
			switch (wEvent.Type)
			{
				case GraphMessageType.Mes_Progress:
					BradeRo.AppInfo.AppResource.SetProgress(
						wEvent.MaxCount, wEvent.CrtCount);
					break;

				case GraphMessageType.Mes_ProgressEnd:
					BradeRo.AppInfo.AppResource.SetProgress(0, 0);
					break;

				case GraphMessageType.Mes_Warning:
					wMessage = wEvent.MessageStr;
					break;

				// An error stops playback, strips the two label prefixes from the text, logs it
				// with its exception, and collects memory.
				case GraphMessageType.Mes_Error:
					gSyncro.SyncroPlayStop();
					wMessage = wEvent.MessageStr.Replace("Comment:", "");
					wMessage = wMessage.Replace("OrgMessage:", "");
					AddLog(wEvent.Except, wMessage);
					BradeRo.Utility.ReleaseMemoryByGc();
					break;
			}

			// Progress messages leave wMessage empty, so only warnings and errors reach
			// ShowMessage.
			if (wMessage != "")
			{
				ShowMessage(wMessage);
			}
		}

		public BradeRo.Utility_ToolEnabled GetToolEnabled()
		{
			// Returns null until the menu exists.
			if (gMenu != null)
			{
				bool wEditBarV1 = false;
				bool wEditBarV2 = false;

				BradeRo.Utility_ToolEnabled wEnable
					= new BradeRo.Utility_ToolEnabled();

				//メニュー取得
				var wCurBar = this.gMenu.Disp;
				var wMes = this.gMenu.Measure;
				var wEdit = this.gMenu.Edit;

				//Set menu's check level
				wEnable.CurBarV = wCurBar.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuDispCurBarV).CheckOn;
				wEnable.CurBarH = wCurBar.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuDispCurBarH).CheckOn;
				wEnable.MesBarV1 = wMes.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuMesBarV1).CheckOn;
				wEnable.MesBarV2 = wMes.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuMesBarV2).CheckOn;
				wEnable.MesBarH1 = wMes.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuMesBarH1).CheckOn;
				wEnable.MesBarH2 = wMes.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuMesBarH2).CheckOn;

				// Remove, fill, write or copy need both edit bars, and origin needs only the
				// first. Example: only origin checked gives EditBarV1 true and EditBarV2 false.
				if ((wEdit.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuEditRemove).CheckOn)
					|| (wEdit.Child.Find(x => x.Text == gMenuEditFill).CheckOn)
					|| (wEdit.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuEditWrite).CheckOn)
					|| (wEdit.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuEditCopy).CheckOn))
				{
					wEditBarV1 = true;
					wEditBarV2 = true;
				}
				else if (wEdit.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuEditOrigin).CheckOn)
				{
					wEditBarV1 = true;
				}
				wEnable.EditBarV1 = wEditBarV1;
				wEnable.EditBarV2 = wEditBarV2;

				// Any edit bar or checked shape mode turns both cursor bars off, whatever their
				// menu checks say.
				if ((wEnable.EditBarV1)
					|| (wEnable.EditBarV2)
					|| ((this.gMenu.Shape.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuShapeLineFit).CheckOn)
						|| (this.gMenu.Shape.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuShapeExpFit).CheckOn)
						|| (this.gMenu.Shape.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuShapeRectMemo).CheckOn)
						|| (this.gMenu.Shape.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuShapeLine).CheckOn)
						|| (this.gMenu.Shape.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuShapeCircle).CheckOn)
						|| (this.gMenu.Shape.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuShapeAreaSelect).CheckOn)
						|| (this.gMenu.Shape.Child.Find(x => x.Text == BradeRo.CanvasMenu.MenuShapeAreaRemove).CheckOn)))
				{
					wEnable.CurBarV = false;
					wEnable.CurBarH = false;
				}
				return wEnable;
			}
			return null;
		}

		public bool AddGraph(List<GraphSeries> Graph, out List<int> Id)
		{
			// An empty or null list returns false with Id set to null, and nothing is added.
			if ((Graph == null) || (Graph.Count == 0))
			{
				Id = null;
				return false;
			}

			// The parent form is found on the first call only, and its resize begin and end events
			// are subscribed then.
			if (this.gParentForm == null)
			{
				this.gParentForm = this.FindForm();
				this.gParentForm.ResizeBegin += new System.EventHandler(OnResizeBegin);
				this.gParentForm.ResizeEnd += new System.EventHandler(OnResizeEnd);
			}

			List<GraphPanel> wAddGraphPanels = new List<GraphPanel>();
			try
			{
				Id = new List<int>();
				for (int ii = 0; ii < Graph.Count; ii++)
				{
					// The new graph takes the next position, and that position is its returned Id.
					// Example: with 2 graphs present, adding 3 returns Ids 2, 3 and 4.
					int wIndex = gGraphPanel.Count;
					GraphPanel wGraphPanel = AddGraphPanel(wIndex, Graph[ii], false);
					BradeRo.TitlePanel wTitlePanel = AddTitlePanel(wIndex, false);

					SetSubTitle(wTitlePanel, wGraphPanel);

					gStyle.Add(BoxStyle.enMaximize);
					wAddGraphPanels.Add(wGraphPanel);
					Id.Add(wIndex);
					GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Graph.Count, ii, RecieveMessage);
				}
				// New panels are laid out together after the loop rather than one at a time.
				SetLayoutWithUnVisibled(wAddGraphPanels);

				if (this.gAxis_Init == false)
				{
					AxisResize();
					this.gAxis_Init = true;
				}
			}
			finally
			{
				// The finally block clears the progress bar even if adding a graph throws.
				GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, RecieveMessage);
			}

			if (gGraphPanel.Count != 0)
			{
				this.SetMenuEnabled(true);
			}

			this.Focus();
			return true;
		}
	}
}
