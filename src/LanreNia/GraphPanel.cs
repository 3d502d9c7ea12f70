/*
 * Builds a composite panel that puts a plot area (a GraphBox) beside three axis panels: one along
 * the top, one down the left side and one in the corner cell between them. Many of its members
 * pass straight through to the plot area. Both constructors create the GraphBox first, and Create
 * then adds the axis panels, points the X and Y axes at the series' canvas scale and routes their
 * menu events back out through this panel. OnResize then calls SetLayout to place all four
 * children. Axis menu requests are raised again as this panel's own events. Setters such as
 * SetBackColorX and SetFontX write into the per-series axis info that GraphSeries draws from.
 * Drawing has two stages: DrawAxis renders each axis into a fresh bitmap, and DrawGraphBmp copies
 * those bitmaps and the plot onto a caller's Graphics. The DrawAxisXEnabled flag is read by
 * layout, axis drawing and compositing, and it turns the top axis row and the corner cell off
 * together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Numerics;
using System.Text.RegularExpressions;

using BradeRo;

namespace LanreNia
{
	// 各テスト項目別の描画領域
	public class GraphPanel : Panel, IBounds<GraphPanel>
	{
		/// <summary>
		/// Plot area owned by this panel. Both constructors assign it before Create runs, and
		/// Create reads gGraphBox.Series, so that order must be kept.
		/// </summary>
		private readonly GraphBox gGraphBox;
		/// <summary>
		/// Top axis panel, created in Create. It is public, so callers can reach its bitmap and
		/// scale directly.
		/// </summary>
		public GraphAxisPanel GraphAxisX;
		public GraphAxisPanel GraphAxisY	;
		/// <summary>
		/// Corner panel placed above the Y axis and left of the X axis. SetLayout shows it only
		/// while gDrawAxisXEnabled is true.
		/// </summary>
		private GraphAxisPanel gGraphAxisLT;
		/// <summary>
		/// Set on the first Dispose call, so later calls do nothing and base.Dispose runs only
		/// once.
		/// </summary>
		private bool gDisposed;
		/// <summary>
		/// The selection and resize events are raised with this panel as sender and a new empty
		/// EventArgs, so subscribers cannot tell which axis object fired them.
		/// </summary>
		public event EventHandler OneClickSelectX;
		public event EventHandler OneClickSelectY;
		public event EventHandler OneClickSelectLT;
		public event EventHandler AxisResizeX;
		public event EventHandler AxisResizeEndX;
		public event EventHandler AxisResizeY;
		public event EventHandler AxisResizeEndY;
		/// <summary>
		/// The unit, min/max, back-colour and font events pass on the axis menu's own EventArgs, so
		/// handlers can read the values the menu put in it.
		/// </summary>
		public event EventHandler AxisUnitX;
		public event EventHandler AxisMinValueX;
		public event EventHandler AxisMaxValueX;
		public event EventHandler AxisUnitY;
		public event EventHandler AxisMinValueY;
		public event EventHandler AxisMaxValueY;
		public event EventHandler AxisBackColorX;
		public event EventHandler AxisBackColorY;
		public event EventHandler AxisFontX;
		public event EventHandler AxisFontY;

		/// <summary>
		/// Height of the top axis row and width of the left axis column. They start from
		/// GraphCanvasConst and are read only by SetLayout, so a change shows after the next resize
		/// or SetLayout call.
		/// </summary>
		public int AxisX_Height = GraphCanvasConst.AxisX_Height;
		public int AxisY_Width = GraphCanvasConst.AxisY_Width;

		/// <summary>
		/// Shared switch for the top axis row and the corner cell. SetLayout, DrawAxisX, DrawAxisLT
		/// and DrawGraphBmp all check it.
		/// </summary>
		private bool gDrawAxisXEnabled = true;

		public GraphPanel()
		{
			gGraphBox = new GraphBox();
			Create();
		}

		/// <summary>
		/// Hands the top-level parent, id and series data to the GraphBox. The parameterless
		/// constructor uses a default GraphBox instead.
		/// </summary>
		public GraphPanel(Control TopParent, int _Id, GraphSeries _Data)
		{
			gGraphBox = new GraphBox(TopParent, _Id, _Data);
			Create();
		}

		private void Create()
		{
			// The three axis panels differ only by their AxisType. Only X and Y are given a canvas
			// scale below.
			GraphAxisX = new GraphAxisPanel(GraphAxisPanel.AxisType.enX);
			GraphAxisY = new GraphAxisPanel(GraphAxisPanel.AxisType.enY);
			gGraphAxisLT = new GraphAxisPanel(GraphAxisPanel.AxisType.enLT);
			if (gGraphBox != null)
			{
				// Both axes receive the same reference from GetCanvasScaleRef. Convert_End repeats
				// this after each conversion wrapper, so the axes read whatever the series returns
				// at that point.
				GraphAxisX.CanvasScale = gGraphBox.Series.GetCanvasScaleRef();
				GraphAxisY.CanvasScale = gGraphBox.Series.GetCanvasScaleRef();
			}
			// The plot is added first. X and Y are brought to front further down, so their
			// draggable edges sit above the plot area.
			Controls.Add(gGraphBox);
			Controls.Add(GraphAxisX);
			Controls.Add(GraphAxisY);
			Controls.Add(gGraphAxisLT);

			GraphAxisX.OneClickSelect += new EventHandler(OnAxisOneClickSelectX);
			GraphAxisY.OneClickSelect += new EventHandler(OnAxisOneClickSelectY);
			gGraphAxisLT.OneClickSelect += new EventHandler(OnAxisOneClickSelectLT);
			GraphAxisX.Click_BackColor += new EventHandler(OnAxisBackColorReqX);
			GraphAxisY.Click_BackColor += new EventHandler(OnAxisBackColorReqY);
			GraphAxisX.AxisBackColor += new EventHandler(OnAxisBackColorX);
			GraphAxisY.AxisBackColor += new EventHandler(OnAxisBackColorY);
			GraphAxisX.OpeningFontReq += new EventHandler(OnAxisFontReqX);
			GraphAxisY.OpeningFontReq += new EventHandler(OnAxisFontReqY);
			GraphAxisX.Click_Font += new EventHandler(OnAxisFontX);
			GraphAxisY.Click_Font += new EventHandler(OnAxisFontY);
			// Only the bottom edge of the X axis can be dragged. Dragging raises AxisResize and
			// then AxisResizeEnd, and both are relayed outward.
			GraphAxisX.PosEnabled = new List<ResizeMovePanel.MousePos> { ResizeMovePanel.MousePos.enBottom };
			GraphAxisX.AxisResize += new EventHandler(OnAxisResizeX);
			GraphAxisX.AxisResizeEnd += new EventHandler(OnAxisResizeEndX);
			GraphAxisX.BringToFront();
			// Only the right edge of the Y axis can be dragged, which mirrors the X axis.
			GraphAxisY.PosEnabled = new List<ResizeMovePanel.MousePos> { ResizeMovePanel.MousePos.enRight };
			GraphAxisY.AxisResize += new EventHandler(OnAxisResizeY);
			GraphAxisY.AxisResizeEnd += new EventHandler(OnAxisResizeEndY);
			GraphAxisY.BringToFront();
			// Unit, min and max menu clicks are wired only on X and Y. The corner panel gets only
			// OneClickSelect here and PlayStopReq later.
			GraphAxisX.Click_Unit += new EventHandler(OnAxisUnitX);
			GraphAxisX.Click_MinValue += new EventHandler(OnAxisMinValueX);
			GraphAxisX.Click_MaxValue += new EventHandler(OnAxisMaxValueX);
			GraphAxisY.Click_Unit += new EventHandler(OnAxisUnitY);
			GraphAxisY.Click_MinValue += new EventHandler(OnAxisMinValueY);
			GraphAxisY.Click_MaxValue += new EventHandler(OnAxisMaxValueY);
		}

		/// <summary>
		/// Children are removed from Controls before they are disposed. Base disposal runs on both
		/// the managed and finalizer paths, but only on the first call.
		/// </summary>
		protected override void Dispose(bool Disposing)
		{
			if (!gDisposed)
			{
				if (Disposing)
				{
					Controls.Remove(gGraphBox);
					Controls.Remove(GraphAxisX);
					Controls.Remove(GraphAxisY);
					Controls.Remove(gGraphAxisLT);

					gGraphBox?.Dispose();
					GraphAxisX?.Dispose();
					GraphAxisY?.Dispose();
					gGraphAxisLT?.Dispose();
				}
				gDisposed = true;
				base.Dispose(Disposing);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// The base handler runs first, and then the children are re-placed to the new Width
			// and Height.
			base.OnResize(e);
			SetLayout();
		}

		public GraphBox GraphBox
		{
			get { return gGraphBox; }
		}

		public GraphSeries Series
		{
			get { return gGraphBox.Series; }
		}

		public int Graph_Width
		{
			get { return gGraphBox.Width; }
		}

		public int Graph_Height
		{
			get { return gGraphBox.Height; }
		}

		/// <summary>
		/// This property and those below it forward to gGraphBox and keep no state of their own.
		/// </summary>
		public bool MarkerEnabled
		{
			get
			{
				return gGraphBox.MarkerEnabled;
			}
			set
			{
				gGraphBox.MarkerEnabled = value;
			}
		}

		public bool GridEnabled
		{
			get
			{
				return gGraphBox.GridEnabled;
			}
			set
			{
				gGraphBox.GridEnabled = value;
			}
		}

		public GraphType GraphType
		{
			get { return gGraphBox.GraphType; }
		}

		public bool SyncEnabled
		{
			get { return gGraphBox.SyncEnabled; }
			set { gGraphBox.SyncEnabled = value; }
		}

		public string MainTitle
		{
			get
			{
				return gGraphBox.MainTitle;
			}
			set
			{
				gGraphBox.MainTitle = value;
			}
		}

		public List<string> SubTitle
		{
			get
			{
				return gGraphBox.SubTitle;
			}
			set
			{
				gGraphBox.SubTitle = value;
			}
		}

		/// <summary>
		/// Set-only, as are ResizeHide, UnSelectedHide, MinimizeHide, AddNewHide, AudioPlayHide and
		/// AreaColor, so those values can only be read back through GraphBox.
		/// </summary>
		public bool OutOfAreaHide
		{
			set
			{
				gGraphBox.OutOfAreaHide = value;
			}
		}

		public bool DeformHide
		{
			get { return gGraphBox.DeformHide; }
			set { gGraphBox.DeformHide = value; }
		}

		public bool ResizeHide
		{
			set
			{
				gGraphBox.ResizeHide = value;
			}
		}

		public bool UnSelectedHide
		{
			set
			{
				gGraphBox.UnSelectedHide = value;
			}
		}

		public bool MinimizeHide
		{
			set
			{
				gGraphBox.MinimizeHide = value;
			}
		}

		public bool AddNewHide
		{
			set
			{
				gGraphBox.AddNewHide = value;
			}
		}

		public bool AudioPlayHide
		{
			set
			{
				gGraphBox.AudioPlayHide = value;
			}
		}

		public bool Zoom
		{
			get
			{
				return gGraphBox.Zoom;
			}
			set
			{
				gGraphBox.Zoom = value; ;
			}
		}

		public Color AreaColor
		{
			set
			{
				gGraphBox.AreaColor = value;
			}
		}

		public int Id
		{
			get
			{
				return gGraphBox.Id;
			}
			set
			{
				gGraphBox.Id = value;
			}
		}

		public bool HintEnabled
		{
			get
			{
				return gGraphBox.HintEnabled;
			}
			set
			{
				gGraphBox.HintEnabled = value;
			}
		}

		public Utility_ToolsBar<GraphBox> GraphTools
		{
			get { return gGraphBox.GraphTools; }
		}

		/// <summary>
		/// Setting this only stores the flag. Call SetLayout and DrawAxis afterwards for the change
		/// to show on screen.
		/// </summary>
		public bool DrawAxisXEnabled
		{
			get { return gDrawAxisXEnabled; }
			set { gDrawAxisXEnabled = value; }
		}

		public ShapeRubber RubberObj
		{
			get { return gGraphBox.RubberObj; }
		}

		// シークバー　（20221101）
		public SeekBarPanel Seek
		{
			get { return gGraphBox.Seek; }
		}



		/// <summary>
		/// These event accessors subscribe handlers directly on gGraphBox, so handlers get whatever
		/// sender GraphBox passes, not this panel.
		/// </summary>
		public event EventHandler CanvasMoveSyncEx
		{
			add { gGraphBox.CanvasMoveSyncEx += value; }
			remove { gGraphBox.CanvasMoveSyncEx -= value; }
		}

		public event EventHandler CanvasScaleSyncEx
		{
			add { gGraphBox.CanvasScaleSyncEx += value; }
			remove { gGraphBox.CanvasScaleSyncEx -= value; }
		}

		public event EventHandler CanvasSyncEndEx
		{
			add { gGraphBox.CanvasSyncEndEx += value; }
			remove { gGraphBox.CanvasSyncEndEx -= value; }
		}

		public event EventHandler GraphToolMouseDown
		{
			add { gGraphBox.GraphToolMouseDown += value; }
			remove { gGraphBox.GraphToolMouseDown -= value; }
		}

		public event EventHandler GraphToolMouseMove
		{
			add { gGraphBox.GraphToolMouseMove += value; }
			remove { gGraphBox.GraphToolMouseMove -= value; }
		}

		public event EventHandler GraphToolMouseUp
		{
			add { gGraphBox.GraphToolMouseUp += value; }
			remove { gGraphBox.GraphToolMouseUp -= value; }
		}

		public event EventHandler GraphToolMoveByKey
		{
			add { gGraphBox.GraphToolMoveByKey += value; }
			remove { gGraphBox.GraphToolMoveByKey -= value; }
		}

		/// <summary>
		/// Also hooks KeyDown on the X and Y axes, so a key pressed while an axis has focus reaches
		/// the same handler. The corner panel is not hooked.
		/// </summary>
		public event KeyEventHandler GraphToolKeyDownEx
		{
			add 
			{ 
				GraphAxisX.KeyDown += value;
				GraphAxisY.KeyDown += value;
				gGraphBox.GraphToolKeyDownEx += value; 
			}
			remove 
			{
				GraphAxisX.KeyDown -= value;
				GraphAxisY.KeyDown -= value;
				gGraphBox.GraphToolKeyDownEx -= value;
			}
		}

		public event EventHandler SeriesSelect
		{
			add { gGraphBox.SeriesSelect += value; }
			remove { gGraphBox.SeriesSelect -= value; }
		}

		public event EventHandler SeriesDragStart
		{
			add { gGraphBox.SeriesDragStart += value; }
			remove { gGraphBox.SeriesDragStart -= value; }
		}

		public event EventHandler ShapeSelect
		{
			add { gGraphBox.ShapeSelect += value; }
			remove { gGraphBox.ShapeSelect -= value; }
		}

		public event MouseEventHandler MouseDownEx
		{
			add
			{
				gGraphBox.MouseDownEx += value;
			}
			remove
			{
				gGraphBox.MouseDownEx -= value;
			}
		}

		public event MouseEventHandler MouseMoveEx
		{
			add
			{
				gGraphBox.MouseMoveEx += value;
			}
			remove
			{
				gGraphBox.MouseMoveEx -= value;
			}
		}

		public event MouseEventHandler MouseUpEx
		{
			add
			{
				gGraphBox.MouseUpEx += value;
			}
			remove
			{
				gGraphBox.MouseUpEx -= value;
			}
		}


		public event EventHandler OneClickSelect
		{
			add { gGraphBox.OneClickSelect += value; }
			remove { gGraphBox.OneClickSelect -= value; }
		}

		public event EventHandler SelectGraphRequest
		{
			add { gGraphBox.SelectGraphRequest += value; }
			remove { gGraphBox.SelectGraphRequest -= value; }
		}

		public event EventHandler Changed_Series
		{
			add
			{
				gGraphBox.Changed_Series += value;
			}
			remove
			{
				gGraphBox.Changed_Series -= value;
			}
		}

		public event EventHandler Click_SeriesRemove
		{
			add
			{
				gGraphBox.Click_SeriesRemove += value;
			}
			remove
			{
				gGraphBox.Click_SeriesRemove -= value;
			}
		}

		public event EventHandler Click_PlayEnabled
		{
			add
			{
				gGraphBox.Click_PlayEnabled += value;
			}
			remove
			{
				gGraphBox.Click_PlayEnabled -= value;
			}
		}

		public event EventHandler Click_BackColor
		{
			add
			{
				gGraphBox.Click_BackColor += value;
			}
			remove
			{
				gGraphBox.Click_BackColor -= value;
			}
		}

		public event EventHandler Click_Zoom
		{
			add
			{
				gGraphBox.Click_Zoom += value;
			}
			remove
			{
				gGraphBox.Click_Zoom -= value;
			}
		}

		public event EventHandler Click_Convert
		{
			add
			{
				gGraphBox.Click_Convert += value;
			}
			remove
			{
				gGraphBox.Click_Convert -= value;
			}
		}

		public event EventHandler SeekMove
		{
			add
			{
				gGraphBox.SeekMove += value;
			}
			remove
			{
				gGraphBox.SeekMove -= value;
			}
		}

		public event EventHandler SeekMoveEnd
		{
			add
			{
				gGraphBox.SeekMoveEnd += value;
			}
			remove
			{
				gGraphBox.SeekMoveEnd -= value;
			}
		}

		public event EventHandler SeekOrgMove
		{
			add
			{
				gGraphBox.SeekOrgMove += value;
			}
			remove
			{
				gGraphBox.SeekOrgMove -= value;
			}
		}

		public event EventHandler SeekOrgMoveEnd
		{
			add
			{
				gGraphBox.SeekOrgMoveEnd += value;
			}
			remove
			{
				gGraphBox.SeekOrgMoveEnd -= value;
			}
		}

		public event EventHandler SeekPlayClickOn
		{
			add { gGraphBox.SeekPlayClickOn += value; }
			remove { gGraphBox.SeekPlayClickOn -= value; }
		}

		public event EventHandler SeekPlayClickOff
		{
			add { gGraphBox.SeekPlayClickOff += value; }
			remove { gGraphBox.SeekPlayClickOff -= value; }
		}

		public event EventHandler SeekPauseClickOn
		{
			add { gGraphBox.SeekPauseClickOn += value; }
			remove { gGraphBox.SeekPauseClickOn -= value; }
		}

		public event EventHandler SeekPauseClickOff
		{
			add { gGraphBox.SeekPauseClickOff += value; }
			remove { gGraphBox.SeekPauseClickOff -= value; }
		}

		public event EventHandler SeekStepBackClick
		{
			add { gGraphBox.SeekStepBackClick += value; }
			remove { gGraphBox.SeekStepBackClick -= value; }
		}

		public event EventHandler SeekStepFwdClick
		{
			add { gGraphBox.SeekStepFwdClick += value; }
			remove { gGraphBox.SeekStepFwdClick -= value; }
		}

		/// <summary>
		/// Subscribes on all four children, so a stop request from any axis or from the plot
		/// reaches the same handler.
		/// </summary>
		public event EventHandler PlayStopReq
		{
			add { GraphAxisX.PlayStopReq += value;
				  GraphAxisY.PlayStopReq += value;
				  gGraphAxisLT.PlayStopReq += value;
				  gGraphBox.PlayStopReq += value; }
			remove { GraphAxisX.PlayStopReq -= value;
					 GraphAxisY.PlayStopReq -= value;
					 gGraphAxisLT.PlayStopReq -= value;
					 gGraphBox.PlayStopReq -= value; }
		}
		/// <summary>
		/// Redeclares KeyDown without the new modifier. Handlers added through a GraphPanel
		/// reference go to gGraphBox.KeyDown rather than to this panel's own key events.
		/// </summary>
		public event KeyEventHandler KeyDown
		{
			add
			{
				gGraphBox.KeyDown += value;
			}
			remove
			{
				gGraphBox.KeyDown -= value;
			}
		}

		public event EventHandler MessageEvent
		{
			add { gGraphBox.MessageEvent += value; }
			remove { gGraphBox.MessageEvent -= value; }
		}

		// マウスがコントロールでキャプチャしているか
		public bool MouseCapture(out GraphBox GraphBox)
		{
			// Checks capture on the plot area only, not on the axes. When it returns false, the
			// out parameter is null.
			if(gGraphBox.Capture)
			{
				GraphBox = gGraphBox;
				return true;
			}
			GraphBox = null;
			return false;
		}

		public void SetLayout()
		{
			// Example with AxisY_Width 60, AxisX_Height 40 and a 500x300 panel: plot at (60,40)
			// sized 440x260, X axis at (60,0) sized 440x40, Y axis at (0,40) sized 60x260, corner
			// at (0,0) sized 60x40.
			if(gDrawAxisXEnabled)
			{
				gGraphBox.SetBounds(AxisY_Width, AxisX_Height, Width - AxisY_Width, Height - AxisX_Height);
				GraphAxisX.SetBounds(AxisY_Width, 0, Width - AxisY_Width, AxisX_Height);
				GraphAxisX.Visible = true;
				GraphAxisY.SetBounds(0, AxisX_Height, AxisY_Width, Height - AxisX_Height);
				gGraphAxisLT.SetBounds(0, 0, AxisY_Width, AxisX_Height);
				gGraphAxisLT.Visible = true;
				// Only the corner is redrawn here. The X and Y bitmaps keep their old size until
				// DrawAxis or DrawGraph runs.
				DrawAxisLT(true);
			}
			else
			{
				// With the X axis off, the plot and Y axis start at the top. The hidden X axis and
				// corner keep their earlier bounds.
				gGraphBox.SetBounds(AxisY_Width, 0, Width - AxisY_Width, Height);
				GraphAxisX.Visible = false;
				GraphAxisY.SetBounds(0, 0, AxisY_Width, Height);
				gGraphAxisLT.Visible = false;
			}
		}

		public void SetStatus(int _Id, bool Selected)
		{
			gGraphBox.SetStatus(_Id, Selected);
		}

		public void SetStatus(GraphMouseMode Mode, bool Selected, Utility_ToolEnabled ToolEnabled)
		{
			gGraphBox.SetStatus(Mode, Selected, ToolEnabled);
		}

		public void SetStatus(Utility_ToolEnabled ToolEnabled)
		{
			gGraphBox.SetStatus(ToolEnabled);
		}

		public void SetFrame(List<bool> FrameEnabled)
		{
			gGraphBox.FrameEnabled = FrameEnabled;
		}

		public List<bool> GetFrame()
		{
			return gGraphBox.FrameEnabled;
		}

		public void RefreshGraphBox()
		{
			gGraphBox.Refresh();
		}

		public void RefreshAxisX()
		{
			GraphAxisX.Refresh();
		}


		public void RefreshAxisY()
		{
			GraphAxisY.Refresh();
		}

		public void RefreshAxisLT()
		{
			gGraphAxisLT.Refresh();
		}

		public Point ScreenToGraphClient(Point ScreenPoint)
		{
			// Both conversions are relative to the plot area, not to this panel, so points are
			// offset by the axis sizes.
			return gGraphBox.PointToClient(ScreenPoint);
		}

		public Point GraphClientToScreen(Point ClientPoint)
		{
			return gGraphBox.PointToScreen(ClientPoint);
		}

		/// <summary>
		/// Forwards to the plot area, which updates PlotPos in place and reports success.
		/// </summary>
		public bool GetNearestPoint(Utility_ToolBar Tool, ref DblPoint PlotPos)
		{
			return gGraphBox.GetNearestPoint(Tool, ref PlotPos);
		}

		public bool GetPlayEnabled(out List<GraphData> Data)
		{
			return gGraphBox.GetPlayEnabled(out Data);
		}

		// 操作
		// X軸単位
		private void OnAxisUnitX(object sender, EventArgs e)
		{
			AxisUnitX?.Invoke(this, e as EventArgs);
		}

		// Y軸単位
		private void OnAxisUnitY(object sender, EventArgs e)
		{
			AxisUnitY?.Invoke(this, e as EventArgs);
		}

		// X軸最小値
		private void OnAxisMinValueX(object sender, EventArgs e)
		{
			AxisMinValueX?.Invoke(this, e as EventArgs);
		}

		// Y軸最小値
		private void OnAxisMinValueY(object sender, EventArgs e)
		{
			AxisMinValueY?.Invoke(this, e as EventArgs);
		}

		// X軸最大値
		private void OnAxisMaxValueX(object sender, EventArgs e)
		{
			AxisMaxValueX?.Invoke(this, e as EventArgs);
		}

		// Y軸最大値
		private void OnAxisMaxValueY(object sender, EventArgs e)
		{
			AxisMaxValueY?.Invoke(this, e as EventArgs);
		}

		private void OnAxisBackColorReqX(object sender, EventArgs e)
		{
			// Fills the menu's EventArgsEx with series 0's current X background colour before the
			// menu shows. If series 0 has no axis info, the args are left as they are. This
			// assumes the axis raises Click_BackColor with a Utility_AxisMenu.EventArgsEx.
			Utility_Axis AxisInfo = gGraphBox.Series.GetGraphAxis(0);
			if(AxisInfo == null)
			{
				return;
			}
			((Utility_AxisMenu.EventArgsEx)e).BackColor = AxisInfo.InfoX.BackColor;
		}

		private void OnAxisBackColorReqY(object sender, EventArgs e)
		{
			// Same as the X version but reads InfoY, still taken from series 0 only.
			Utility_Axis AxisInfo = gGraphBox.Series.GetGraphAxis(0);
			if (AxisInfo == null)
			{
				return;
			}
			((Utility_AxisMenu.EventArgsEx)e).BackColor = AxisInfo.InfoY.BackColor;
		}

		private void OnAxisBackColorX(object sender, EventArgs e)
		{
			// Relays the colour the user picked. The receiver is expected to apply it through
			// SetBackColorX.
			AxisBackColorX?.Invoke(this, e as EventArgs);
		}

		private void OnAxisBackColorY(object sender, EventArgs e)
		{
			AxisBackColorY?.Invoke(this, e as EventArgs);
		}

		public bool SetBackColorX(Color Color)
		{
			// Walks every series index and stops with false at the first missing axis info. Series
			// before that keep the new colour. With zero series it returns true and changes
			// nothing.
			for(int i = 0; i < gGraphBox.Series.Count; i++)
			{
				Utility_Axis AxisInfo = gGraphBox.Series.GetGraphAxis(i);
				if(AxisInfo == null || AxisInfo.InfoX == null)
				{
					return false;
				}
				AxisInfo.InfoX.BackColor = Color;
			}
			return true;
		}

		public bool SetBackColorY(Color Color)
		{
			for (int i = 0; i < gGraphBox.Series.Count; i++)
			{
				Utility_Axis AxisInfo = gGraphBox.Series.GetGraphAxis(i);
				if (AxisInfo == null || AxisInfo.InfoY == null)
				{
					return false;
				}
				AxisInfo.InfoY.BackColor = Color;
			}
			return true;
		}

		public bool SetBackColorLT(Color Color)
		{
			// Same rule as SetBackColorX but for InfoLT. DrawAxisLT also calls it on every redraw
			// to apply the sync colour.
			for (int i = 0; i < gGraphBox.Series.Count; i++)
			{
				Utility_Axis AxisInfo = gGraphBox.Series.GetGraphAxis(i);
				if (AxisInfo == null || AxisInfo.InfoLT == null)
				{
					return false;
				}
				AxisInfo.InfoLT.BackColor = Color;
			}
			return true;
		}

		private void OnAxisFontReqX(object sender, EventArgs e)
		{
			// Copies series 0's X font name, size, style and colour into the args so the font
			// dialog opens with the current values. Only AxisInfo is checked for null before InfoX
			// is read.
			Utility_Axis AxisInfo = gGraphBox.Series.GetGraphAxis(0);
			if(AxisInfo == null)
			{
				return;
			}
			Utility_AxisMenu.EventArgsEx ExArgs = (Utility_AxisMenu.EventArgsEx)e;
			ExArgs.FontSize = AxisInfo.InfoX.TextFont.Size;
			ExArgs.FontColor = AxisInfo.InfoX.TextColor;
			ExArgs.FontName = AxisInfo.InfoX.TextFont.Name;
			ExArgs.FontStyle = AxisInfo.InfoX.TextFont.Style;
		}

		private void OnAxisFontReqY(object sender, EventArgs e)
		{
			Utility_Axis AxisInfo = gGraphBox.Series.GetGraphAxis(0);
			if (AxisInfo == null)
			{
				return;
			}
			Utility_AxisMenu.EventArgsEx ExArgs = (Utility_AxisMenu.EventArgsEx)e;
			ExArgs.FontSize = AxisInfo.InfoY.TextFont.Size;
			ExArgs.FontColor = AxisInfo.InfoY.TextColor;
			ExArgs.FontName = AxisInfo.InfoY.TextFont.Name;
			ExArgs.FontStyle = AxisInfo.InfoY.TextFont.Style;
		}

		private void OnAxisFontX(object sender, EventArgs e)
		{
			AxisFontX?.Invoke(this, e as EventArgs);
		}

		private void OnAxisFontY(object sender, EventArgs e)
		{
			AxisFontY?.Invoke(this, e as EventArgs);
		}

		public bool SetFontX(string Name, double Size, FontStyle Style, Color Color)
		{
			// Returns true when at least one series' font differs in name, size or style. A
			// colour-only change still gets applied but leaves Changed false. A missing axis info
			// returns false even if earlier series were changed.
			bool Changed = false;
			// 選択タブ内の全グラフのフォント変更
			for(int i = 0; i < gGraphBox.Series.Count; i++)
			{
				Utility_Axis AxisObj = gGraphBox.Series.GetGraphAxis(i);
				if(AxisObj == null || AxisObj.InfoX == null)
				{
					return false;
				}
				string OldName = AxisObj.InfoX.TextFont.Name;
				float OldSize = AxisObj.InfoX.TextFont.Size;
				FontStyle OldStyle = AxisObj.InfoX.TextFont.Style;
				// 新しい文字設定
				AxisObj.InfoX.TextFont = new Font(Name, (float)Size, Style);
				AxisObj.InfoX.TextColor = Color;
				if(!CheckSameFont(AxisObj.InfoX.TextFont, OldName, OldSize, OldStyle))
				{
					Changed = true;
				}
			}
			return Changed;
		}

		public bool SetFontY(string Name, double Size, FontStyle Style, Color Color)
		{
			bool Changed = false;
			// Same logic as SetFontX, applied to InfoY of every series.
			for (int i = 0; i < gGraphBox.Series.Count; i++)
			{
				Utility_Axis AxisObj = gGraphBox.Series.GetGraphAxis(i);
				if (AxisObj == null || AxisObj.InfoY == null)
				{
					return false;
				}
				string OldName = AxisObj.InfoY.TextFont.Name;
				float OldSize = AxisObj.InfoY.TextFont.Size;
				FontStyle OldStyle = AxisObj.InfoY.TextFont.Style;
				// 新しい文字設定
				AxisObj.InfoY.TextFont = new Font(Name, (float)Size, Style);
				AxisObj.InfoY.TextColor = Color;
				if (!CheckSameFont(AxisObj.InfoY.TextFont, OldName, OldSize, OldStyle))
				{
					Changed = true;
				}
			}
			return Changed;
		}

		public bool SetFontLT(string Name, double Size, FontStyle Style, Color Color)
		{
			bool Changed = false;
			// Same logic again for InfoLT.
			for (int i = 0; i < gGraphBox.Series.Count; i++)
			{
				Utility_Axis AxisObj = gGraphBox.Series.GetGraphAxis(i);
				if (AxisObj == null || AxisObj.InfoLT == null)
				{
					return false;
				}
				string OldName = AxisObj.InfoLT.TextFont.Name;
				float OldSize = AxisObj.InfoLT.TextFont.Size;
				FontStyle OldStyle = AxisObj.InfoLT.TextFont.Style;
				// 新しい文字設定
				AxisObj.InfoLT.TextFont = new Font(Name, (float)Size, Style);
				AxisObj.InfoLT.TextColor = Color;
				if (!CheckSameFont(AxisObj.InfoLT.TextFont, OldName, OldSize, OldStyle))
				{
					Changed = true;
				}
			}
			return Changed;
		}

		private bool CheckSameFont(Font NewFont, string OldName, float OldSize, FontStyle OldStyle)
		{
			// A null new font counts as different. Otherwise name, size (exact float equality) and
			// style must all match.
			if(NewFont == null)
			{
				return false;
			}
			if (NewFont.Name != OldName)
			{
				return false;
			}
			if (NewFont.Size != OldSize)
			{
				return false;
			}
			if (NewFont.Style != OldStyle)
			{
				return false;
			}
			return true;
		}

		// AxisX_Heightとカーソルを含むAxisY_Widthの計算
		public bool GetAxisArea(out int AxisX_Height, out int AxisY_Width)
		{
			// Graphics are opened on the axes' existing bitmaps only so text can be measured.
			// Graphics.FromImage throws on a null image, so DrawAxis must have created the bitmaps
			// first.
			Graphics AxisXGraph = Graphics.FromImage(GraphAxisX.CanvasBitmap);
			Graphics AxisYGraph = Graphics.FromImage(GraphAxisY.CanvasBitmap);
			Graphics AxisLTGraph = Graphics.FromImage(gGraphAxisLT.CanvasBitmap);

			// Passes the same corner text and position that DrawAxisLT draws, so the measured area
			// matches what is painted.
			GetAxisLT(out Color Col, out string Text, out Point Pos);
			return gGraphBox.GetAxisArea(AxisXGraph, AxisYGraph, AxisLTGraph, 
											new List<string> { Text }, 
											new List<Point> { Pos },
											out AxisX_Height, out AxisY_Width);
		}

		private void OnAxisOneClickSelectX(object sender, EventArgs e)
		{
			OneClickSelectX?.Invoke(this, new EventArgs());
		}

		private void OnAxisOneClickSelectY(object sender, EventArgs e)
		{
			OneClickSelectY?.Invoke(this, new EventArgs());
		}

		private void OnAxisOneClickSelectLT(object sender, EventArgs e)
		{
			OneClickSelectLT?.Invoke(this, new EventArgs());
		}

		private void OnAxisResizeX(object sender, EventArgs e)
		{
			AxisResizeX?.Invoke(this, new EventArgs());
		}

		private void OnAxisResizeY(object sender, EventArgs e)
		{
			AxisResizeY?.Invoke(this, new EventArgs());
		}

		private void OnAxisResizeEndX(object sender, EventArgs e)
		{
			AxisResizeEndX?.Invoke(this, new EventArgs());
		}

		private void OnAxisResizeEndY(object sender, EventArgs e)
		{
			AxisResizeEndY?.Invoke(this, new EventArgs());
		}

		public void DrawGraph()
		{
			// The plot is drawn before the axes. Each axis is then rebuilt at its current size and
			// refreshed.
			gGraphBox.DrawGraph();
			DrawAxis(true);
		}

		// メインフォームのグラフを描画する
		public void DrawGraphBmp(int OffsetX, int OffsetY, Graphics GraphicObj)
		{
			// Each bitmap is drawn at its child's Left/Top plus the offset, so the output keeps
			// the on-screen arrangement. Order is plot, X, Y, corner, then the toolbar on top.
			if(GraphicObj == null)
			{
				return;
			}

			int DispX, DispY;
			// 描画領域側に描画
			if (gGraphBox.CanvasBitmap != null)
			{
				DispX = gGraphBox.Left + OffsetX;
				DispY = gGraphBox.Top + OffsetY;
				// Graphic側に描画
				GraphicObj.DrawImage(gGraphBox.CanvasBitmap, DispX, DispY);
			}
			// 横軸描画
			if(GraphAxisX.CanvasBitmap != null && gDrawAxisXEnabled)
			{
				DispX = GraphAxisX.Left + OffsetX;
				DispY = GraphAxisX.Top + OffsetY;
				GraphicObj.DrawImage(GraphAxisX.CanvasBitmap, DispX, DispY);
			}
			// 縦軸描画
			if(GraphAxisY.CanvasBitmap != null)
			{
				DispX = GraphAxisY.Left + OffsetX;
				DispY = GraphAxisY.Top + OffsetY;
				GraphicObj.DrawImage(GraphAxisY.CanvasBitmap, DispX, DispY);
			}
			// 左上描画
			if(gGraphAxisLT.CanvasBitmap != null && gDrawAxisXEnabled)
			{
				DispX = gGraphAxisLT.Left + OffsetX;
				DispY = gGraphAxisLT.Top + OffsetY;
				GraphicObj.DrawImage(gGraphAxisLT.CanvasBitmap, DispX, DispY);
			}

			// メイン領域ツールバー
			gGraphBox.GraphTools.DrawTools(gGraphBox.Left + OffsetX, gGraphBox.Top + OffsetY, GraphicObj);
		}

		// 軸に値を描画する
		public void DrawAxis(bool RefreshEnabled)
		{
			// Order matters: DrawAxisLT also writes the corner colour into every series' InfoLT.
			DrawAxisX(RefreshEnabled);
			DrawAxisY(RefreshEnabled);
			DrawAxisLT(RefreshEnabled);
		}
		public void DrawAxisX(bool RefreshEnabled)
		{
			// Zero or negative sizes return early, because a Bitmap cannot be created with them.
			// The old bitmap is disposed before it is replaced.
			if(GraphAxisX.Width <= 0 || GraphAxisX.Height <= 0)
			{
				return;
			}
			GraphAxisX.CanvasBitmap?.Dispose();
			GraphAxisX.CanvasBitmap = new Bitmap(GraphAxisX.Width, GraphAxisX.Height);
			// When disabled, the axis still gets a blank bitmap of its current size, so Draw shows
			// nothing stale.
			if(gDrawAxisXEnabled)
			{
				Graphics AxisXGraph = Graphics.FromImage(GraphAxisX.CanvasBitmap);
				gGraphBox.Series.DrawAxisX(AxisXGraph);
				AxisXGraph?.Dispose();
			}
			GraphAxisX.Draw(RefreshEnabled);
		}
		public void DrawAxisY(bool RefreshEnabled)
		{
			// The Y axis has no enable flag and is always redrawn. Its Graphics is released only
			// after Draw finishes.
			if(GraphAxisY.Width <= 0 || GraphAxisY.Height <= 0)
			{
				return;
			}
			GraphAxisY.CanvasBitmap?.Dispose();
			GraphAxisY.CanvasBitmap = new Bitmap(GraphAxisY.Width, GraphAxisY.Height);
			Graphics AxisYGraph = Graphics.FromImage(GraphAxisY.CanvasBitmap);

			gGraphBox.Series.DrawAxisY(AxisYGraph);
			GraphAxisY.Draw(RefreshEnabled);
			AxisYGraph?.Dispose();
		}
		public void DrawAxisLT(bool RefreshEnabled)
		{
			if(gGraphAxisLT.Width <= 0 || gGraphAxisLT.Height <= 0)
			{
				return;
			}
			gGraphAxisLT.CanvasBitmap?.Dispose();
			gGraphAxisLT.CanvasBitmap = new Bitmap(gGraphAxisLT.Width, gGraphAxisLT.Height);
			Graphics AxisLTGraph = null;
			// When disabled, AxisLTGraph stays null, and the null-conditional Dispose below
			// handles that.
			if(gDrawAxisXEnabled)
			{
				AxisLTGraph = Graphics.FromImage(gGraphAxisLT.CanvasBitmap);
				GetAxisLT(out Color Col, out string Text, out Point Pos);
				// Stores the sync colour into every series before drawing. This redraw therefore
				// changes series state, not just the bitmap.
				SetBackColorLT(Col);
				gGraphBox.Series.DrawAxisLT(AxisLTGraph,
											new List<string> { Text },
											new List<Point> { Pos });
			}
			gGraphAxisLT.Draw(RefreshEnabled);
			AxisLTGraph?.Dispose();
		}

		private void GetAxisLT(out Color Col, out string Text, out Point Pos)
		{
			// Example: SyncEnabled is false but DataType is enDataVideo, so the result is "Sync"
			// with AxisLT_SelectedBackColor. Only when both conditions fail is the series back
			// colour used with "UnSync".
			Col = gGraphBox.Series.BackColor;
			Text = "UnSync";
			if (gGraphBox.SyncEnabled || gGraphBox.DataType == DataType.enDataVideo)
			{
				Col = CommonColor.AxisLT_SelectedBackColor;
				Text = "Sync";
			}
			// The text position is fixed at (3, 3), whatever state applies.
			Pos = new Point(3, 3);
		}

		public void PlotMoveSync(double DeltaX, double DeltaY)
		{
			// Applies a move coming from another synced graph. The scale and end calls below
			// forward the same way.
			gGraphBox.PlotMoveSync(DeltaX, DeltaY);
		}

		public void PlotScaleSync(double _PosX, double _PosY, double _ScaleX, double _ScaleY)
		{
			gGraphBox.PlotScaleSync(_PosX, _PosY, _ScaleX, _ScaleY);
		}

		public void PlotSyncEnd()
		{
			gGraphBox.PlotSyncEnd();
		}

		public void StopAutoCanvas()
		{
			gGraphBox.StopAutoCanvas();
		}

		public void CanvasMoveAndScale(double DiffPosX, double DiffPosY, double MousePosX, double MousePosY, double ScaleX, double ScaleY)
		{
			gGraphBox.CanvasMoveAndScale(DiffPosX, DiffPosY, MousePosX, MousePosY, ScaleX, ScaleY);
		}

		public void EditOrigin(double DeltaPlotX, double DeltaPlotY)
		{
			gGraphBox.EditOrigin(DeltaPlotX, DeltaPlotY);
		}

		// 二値化ロジック
		public bool Convert_BinaryLogic(GraphConvertType Type, out GraphTip Tip)
		{
			// Each conversion wrapper calls Convert_End whether or not the conversion was handled,
			// so the axes are re-pointed at the series' scale either way.
			bool Handled = gGraphBox.Convert_BinaryLogic(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// 二値化アナログ
		public bool Convert_BinaryAnalog(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_BinaryAnalog(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// 二値化デューティ
		public bool Convert_BinaryDuty(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_BinaryDuty(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// 二値化周波数
		public bool Convert_BinaryFreq(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_BinaryFreq(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// 二値化三角波
		public bool Convert_BinaryTrialgle(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_BinaryTrialgle(Type, out Tip);
			Convert_End();
			return Handled;
		}


		// 二値化反転
		public bool Convert_BinaryInvert(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_BinaryInvert(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// 二値積算
		public bool Convert_BinaryAccum(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_BinaryAccum(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// 二値ノイズ除去
		public bool Convert_BinaryNoiseRemove(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_BinaryNoiseRemove(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// Log
		public bool Convert_Log(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_Log(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// Fft
		public bool Convert_Fft(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_Fft(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// サウンド
		public bool Convert_Sound(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_Sound(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// ウェーブレット
		public bool Convert_Wavelet(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_Wavelet(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// フィルタ処理
		public bool Convert_Filter(GraphConvertType Type, string ExtraType, out GraphTip Tip)
		{
			// The only wrapper with an extra argument. ExtraType is passed to the GraphBox
			// unchanged.
			bool Handled = gGraphBox.Convert_Filter(Type, ExtraType, out Tip);
			Convert_End();
			return Handled;
		}

		// Math処理
		public bool Convert_Math(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_Math(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// 間引き処理
		public bool Convert_Decimate(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_Decimate(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// 領域処理
		public bool Convert_Area(GraphConvertType Type, out GraphTip Tip)
		{
			bool Handled = gGraphBox.Convert_Area(Type, out Tip);
			Convert_End();
			return Handled;
		}

		// 直接処理
		public bool Convert_AreaDirect(GraphConvertType Type)
		{
			// Unlike the other conversions, this one does not call Convert_End, so the axes keep
			// their current CanvasScale reference.
			return gGraphBox.Convert_AreaDirect(Type);
		}

		public void Convert_End()
		{
			// Always true after construction. The axes take a fresh GetCanvasScaleRef result but
			// are not redrawn here.
			if (gGraphBox != null)
			{
				GraphAxisX.CanvasScale = gGraphBox.Series.GetCanvasScaleRef();
				GraphAxisY.CanvasScale = gGraphBox.Series.GetCanvasScaleRef();
			}
		}

		public bool RemoveTip(GraphTip Tip, AreaScale CanvasScale)
		{
			// Tip calls take the canvas scale explicitly, so the caller decides which scale
			// positions the tip.
			return gGraphBox.RemoveTip(Tip, CanvasScale);
		}

		public void AddTip(GraphTip Tip, AreaScale CanvasScale)
		{
			gGraphBox.AddTip(Tip, CanvasScale);
		}

		public void UpdateTip(bool Draw)
		{
			gGraphBox.UpdateTip(Draw);
		}

		public bool GetMouseOnTip(bool Selected, out int Id, out ShapeTip Tip)
		{
			// Reports whether the mouse is over a tip, filtered by Selected, and returns its id
			// and shape.
			return gGraphBox.GetMouseOnTip(Selected, out Id, out Tip);
		}

		public bool CheckSelectedTip()
		{
			return gGraphBox.CheckSelectedTip();
		}

		public void ClearShapeSelect()
		{
			// Clears the shape selection and the series selection separately, so a caller can drop
			// one and keep the other.
			gGraphBox.ClearShapeSelect();
		}

		public void ClearSeriesSelect()
		{
			gGraphBox.ClearSeriesSelect();
		}
	}
}
