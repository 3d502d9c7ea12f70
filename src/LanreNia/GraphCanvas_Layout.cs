/*
 * Lays out the canvas's graph panels, their title panels and the row separators, and keeps
 * selection and mouse mode in step with the menu. Each panel is added together with a title, and
 * gGraphPanel, gTitlePanel and gStyle are read as parallel lists whose index is also the panel and
 * title Id. SetLayout positions the graph panels first, then derives each title's rectangle from
 * its panel's bounds, then refreshes tools and menus. SetRow turns the maximized panels into
 * column groups with remembered widths, and CreateRowSeparator puts draggable separators between
 * them. Title events (close, minimize, maximize, click) change gStyle or the selection and then
 * push the new state to the panels via SetSelect and SetStatus.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Collections.Concurrent;
using System.Linq;
using BradeRo;
using System.Runtime.ExceptionServices;
using System.Drawing.Imaging;


namespace LanreNia
{
    public partial class GraphCanvas : Panel, IDisposable
    {
        /// <summary>
        /// Updates the time-rate menu while the syncro handler is detached, so the menu change does
        /// not reach gSyncro.OnSyncroTimeRate.
        /// </summary>
        private void SetTimeRate()
        {
            // Removing first also ensures the handler is attached exactly once after the += below,
            // even if it was attached before.
            gFormInfo.SyncroTimeRate  -= gSyncro.OnSyncroTimeRate;
            gFormInfo.SetMenuTimeRate();
            gFormInfo.SyncroTimeRate  += gSyncro.OnSyncroTimeRate;
        }

        /// <summary>
        /// Creates a graph panel, wires it, appends it to gGraphPanel and to Controls, and returns
        /// it. Other methods index gGraphPanel and gStyle by Id, so Id is expected to equal the
        /// position the panel takes in gGraphPanel.
        /// </summary>
        private GraphPanel AddGraphPanel(int Id, GraphSeries Graph, bool _Visible)
        {
            GraphPanel graphPanel   = new GraphPanel(this, Id, Graph) { AxisY_Width = gAxisY_Width, AxisX_Height = gAxisX_Height };
            // AddNewHide is held true only while SetGraphPanel sets Visible and the handlers, then
            // released; OutOfAreaHide is turned on after setup.
            graphPanel.AddNewHide   = true;
            SetGraphPanel(graphPanel, Id, _Visible);
            graphPanel.AddNewHide   = false;
            graphPanel.OutOfAreaHide= true;
            gGraphPanel.Add(graphPanel);

            Controls.Add(graphPanel);

            return graphPanel;
        }

        /// <summary>
        /// Routes every panel event to the canvas's shared handlers, so all panels report through
        /// the same methods and the canvas decides what to do across panels. Each call adds another
        /// subscription with +=.
        /// </summary>
        private void SetGraphPanel(GraphPanel Graph, int _Id, bool _Visible)
        {
            Graph.Id                = _Id;
            Graph.Visible           = _Visible;

            // Plain, X-axis, Y-axis and left-top one-click selection all go to the same handler.
            Graph.OneClickSelect    += OnOneClickSelect;
            Graph.OneClickSelectX   += OnOneClickSelect;
            Graph.OneClickSelectY   += OnOneClickSelect;
            Graph.OneClickSelectLT  += OnOneClickSelect;

            Graph.AxisResizeX       += OnAxisResizeX;
            Graph.AxisResizeY       += OnAxisResizeY;
            Graph.AxisResizeEndX    += OnAxisResizeEndX;
            Graph.AxisResizeEndY    += OnAxisResizeEndY;

            Graph.AxisUnitX         += OnAxisUnitX;
            Graph.AxisMinValueX     += OnAxisMinValueX;
            Graph.AxisMaxValueX     += OnAxisMaxValueX;
            Graph.AxisUnitY         += OnAxisUnitY;
            Graph.AxisMinValueY     += OnAxisMinValueY;
            Graph.AxisMaxValueY     += OnAxisMaxValueY;
            Graph.AxisBackColorX    += OnAxisBackColorX;
            Graph.AxisBackColorY    += OnAxisBackColorY;
            Graph.AxisFontX         += OnAxisFontX;
            Graph.AxisFontY         += OnAxisFontY;

            Graph.CanvasMoveSyncEx  += OnPlotMoveSync;
            Graph.CanvasScaleSyncEx += OnPlotScaleSync;
            Graph.CanvasSyncEndEx   += OnPlotSyncEnd;

            Graph.GraphToolMouseDown  += OnGraphToolMouseDown;
            Graph.GraphToolMouseMove  += OnGraphToolMouseMove;
            Graph.GraphToolMouseUp    += OnGraphToolMouseUp;
            Graph.GraphToolMoveByKey  += OnGraphToolMoveByKey;
            Graph.GraphToolKeyDownEx  += OnKeyDown;

            Graph.SeriesSelect      += OnSeriesSelect;
            Graph.SeriesDragStart   += OnSeriesDragStart;
            Graph.ShapeSelect       += OnShapeSelect;
            Graph.MouseDownEx       += OnMouseDown;
            Graph.MouseMoveEx       += OnMouseMove;
            Graph.MouseUpEx         += OnMouseUp;
            
            Graph.SelectGraphRequest+= OnSelectGraphRequest;

            Graph.Changed_Series    += OnSeries;
            Graph.Click_SeriesRemove+= OnSeriesRemove;
            Graph.Click_PlayEnabled += OnPlayEnabled;
            Graph.Click_BackColor   += OnBackColor;
            Graph.Click_Zoom        += OnZoom;
            Graph.Click_Convert     += OnConvert;

            Graph.SeekMove          += OnSeekMove;
            Graph.SeekMoveEnd       += OnSeekMoveEnd;
            Graph.SeekOrgMove       += OnSeekOrgMove;
            Graph.SeekOrgMoveEnd    += OnSeekOrgMoveEnd;
            Graph.SeekPlayClickOn   += OnSeekPlayClickOn;
            Graph.SeekPlayClickOff  += OnSeekPlayClickOff;
            Graph.SeekPauseClickOn  += OnSeekPauseClickOn;
            Graph.SeekPauseClickOff += OnSeekPauseClickOff;
            Graph.SeekStepBackClick += OnSeekStepBackClick;
            Graph.SeekStepFwdClick  += OnSeekStepFwdClick;

            Graph.PlayStopReq       += OnProcessStart;

            Graph.KeyDown           += OnKeyDown;
            Graph.MessageEvent      += RecieveMessage;

            // Marker, hint and grid flags are copied from the canvas's current settings, so a new
            // panel matches the others.
            Graph.MarkerEnabled      = GetMarkerEnabled();
            Graph.HintEnabled        = GetHintEnabled();
            Graph.GridEnabled        = GetGridEnabled();
        }

        /// <summary>
        /// Re-lays out all panels while they are hidden, draws them, then shows them again, so
        /// panels are not seen mid-move. NewGraph lists panels that were just added; they get image
        /// scaling and, if sync-enabled, take the sync tool position of an existing panel.
        /// </summary>
        private void SetLayoutWithUnVisibled(List<GraphPanel> NewGraph = null)
        {
            // gTitlePanel is indexed with gGraphPanel's count, so the two lists must have the same
            // length.
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                gGraphPanel[i].Visible  = false;
                gTitlePanel[i].Visible  = false;
            }

            // Draw is false here because DrawAll runs below, after image scaling of the new
            // panels.
            SetLayout(false, -1);

            if (NewGraph != null)
            {
                foreach (var x in NewGraph)
                {
                    // Only bitmap and video series are rescaled to the panel's plot size, and only
                    // when the Aspect setting is on.
                    if(x.Series.DataType == DataType.enDataBitmap || x.Series.DataType == DataType.enDataVideo)
                    {
                        if(AppInfo.AppSetting.Aspect == true)
                        {
                            x.Series.SetImageCanvasScale(x.Graph_Width, x.Graph_Height);
                        }
                    }
                }
            }

            DrawAll();

            // Titles are refreshed explicitly after being made visible again.
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                gGraphPanel[i].Visible = true;
                gTitlePanel[i].Visible = true;
                gTitlePanel[i].Refresh();
            }

            SetStatus();

            MoveToolCurToCrtPos();

            // The reference tool comes from the first sync-enabled panel that is not in NewGraph;
            // if none exists, curTool stays null and new panels keep their own tool positions.
            if (NewGraph != null)
            {
                // A copy of gGraphPanel is used so removing the new panels does not change the
                // canvas's own list.
                List<GraphPanel> graphList = new List<GraphPanel>(gGraphPanel);
                foreach (GraphPanel x in NewGraph)
                {
                    graphList.Remove(x);
                }
                Utility_ToolsBar<GraphBox> curTool = null;
                foreach (GraphPanel x in graphList)
                {
                    if (x.SyncEnabled)
                    {
                        curTool = x.GraphTools;
                        break;
                    }
                }
                for (int i = 0; i < NewGraph.Count; i++)
                {
                    if (NewGraph[i].SyncEnabled && curTool != null)
                    {
                        NewGraph[i].GraphTools.SetSyncPosition(curTool);
                    }
                }
            }

            // Tool visibility is applied again now that the panels are visible and the sync
            // positions are set; SetLayoutEnd already did it once while they were hidden.
            SetToolMesVShow();
            SetToolEditShow();
            ShowTool();
        }

        /// <summary>
        /// The order matters: SetTitlePanelLayout reads the bounds that SetGraphPanelLayout has
        /// just given to each graph panel. MaskIndex names one panel whose title is not
        /// repositioned and which is passed to the aligner as the mask; -1 masks none.
        /// </summary>
        private void SetLayout(bool Draw = false, int MaskIndex = -1)
        {
            SetGraphPanelLayout(MaskIndex);

            SetTitlePanelLayout(MaskIndex);

            SetLayoutEnd(Draw);
        }

        /// <summary>
        /// Refreshes measuring, edit and cursor tools, optionally redraws everything, and rebuilds
        /// the series menu.
        /// </summary>
        private void SetLayoutEnd(bool Draw)
        {
            SetToolMesVShow();
            SetToolEditShow();
            ShowTool();

            if (Draw)
            {
                DrawAll();
            }

            gFormInfo.SetMenuSeries();
        }

        /// <summary>
        /// Splits panels by gStyle, decides which maximized panel is zoomed, builds the column
        /// groups, decides which panels draw their X axis, and hands all of it to GroupLayout to
        /// compute bounds.
        /// </summary>
        private void SetGraphPanelLayout(int MaskIndex)
        {            
            List<GraphPanel> MinimizePanel = new List<GraphPanel>();
            List<GraphPanel> MaximizePanel = new List<GraphPanel>();
            GraphPanel MaskPanel = null;

            //---- スタイルで分け ----
            for (int i=0; i<gGraphPanel.Count; i++)
            {
                // A panel lands in MinimizePanel or MaximizePanel only if its style is one of
                // these two; other styles are left out of both.
                if (gStyle[i] == BoxStyle.enMinimize)        // 前面
                {
                    MinimizePanel.Add(gGraphPanel[i]);      // 外に出ないように隠せるように
                    gGraphPanel[i].MinimizeHide = true;
                }
                if (gStyle[i] == BoxStyle.enMaximize)        // 最大化だけ
                {
                    MaximizePanel.Add(gGraphPanel[i]);
                    gGraphPanel[i].MinimizeHide = false;
                    // The mask panel can only be a maximized one; a minimized MaskIndex leaves
                    // MaskPanel null.
                    if(MaskIndex == i)
                    {
                        MaskPanel = gGraphPanel[i];
                    }
                }
            }

            // Minimized panels can never be zoomed.
            foreach (var x in MinimizePanel)
            {
                x.Zoom = false;
            }

            //---- ズーム状態確認　横幅変更 ----
            if (gRowZoom && MaximizePanel.Count >= 1)
            {
                // Finds the first zoomed maximized panel. Example: A, B, C with B zoomed becomes
                // A, C, B; if none is zoomed, the order stays and C, the last, becomes the zoomed
                // one.
                int pos = MaximizePanel.IndexOf(MaximizePanel.Find(x => x.Zoom == true));
                if (pos !=-1)
                {
                    //---- 最後の位置に移動（左列を大きく表示させるため）----
                    GraphPanel val = MaximizePanel[pos];
                    // After this reorder the zoomed panel is always last, which SetRow relies on
                    // to put it alone in the final group.
                    MaximizePanel.Remove(val);
                    MaximizePanel.Add(val);
                }
                //---- いったん全部切る ----
                foreach (var x in MaximizePanel)
                {
                    x.Zoom = false;
                }
                //---- 最後はON ----
                MaximizePanel[MaximizePanel.Count - 1].Zoom = true;
            }
            else
            {
                foreach (var x in MaximizePanel)
                {
                    x.Zoom = false;
                }
            }

            //---- 行数の作成（1行変更は範囲外）----
            SetRow(MaximizePanel);

            //---- 横軸表示変更　＆　軸設定初期化----
            var DrawAxisXList = new List<List<int>>();
            // Builds one X-axis height per panel per group; a height of 0 means that panel shares
            // the axis of the sync-enabled panel above it.
            for (int i = 0; i < gRowGroup.Count; i++)
            {
                List<int> lineDrawAxisXList = new List<int>();
                for (int j = 0; j < gRowGroup[i].Count; j++)
                {
                    // Example for one group [sync, sync, non-sync, sync]: heights are [h, 0, h,
                    // h], since only the second follows a sync-enabled panel.
                    if (gRowGroup[i][j].SyncEnabled)
                    {
                        //---- 自分が先頭はX座標描く　以外はスキップ ---- 
                        if (j == 0)
                        {
                            gRowGroup[i][j].DrawAxisXEnabled = true;
                            lineDrawAxisXList.Add(gRowGroup[i][j].AxisX_Height);
                        }
                        else if (gRowGroup[i][j - 1].SyncEnabled)
                        {
                            gRowGroup[i][j].DrawAxisXEnabled = false;
                            lineDrawAxisXList.Add(0);
                        }
                        else
                        {
                            gRowGroup[i][j].DrawAxisXEnabled = true;
                            lineDrawAxisXList.Add(gRowGroup[i][j].AxisX_Height);
                        }
                    }
                    else
                    {
                        //---- 自分は描く ---- 
                        gRowGroup[i][j].DrawAxisXEnabled = true;
                        lineDrawAxisXList.Add(gRowGroup[i][j].AxisX_Height);
                    }
                }
                DrawAxisXList.Add(lineDrawAxisXList);
            }

            //---- 表示位置の作成 ----
            GroupLayout<GraphPanel>.VerticalAligne(new Rectangle(0,0,this.Width,this.Height), gRowGroup, MaskPanel, MinimizePanel, (int)(20d * AppInfo.AppSetting.DpiScale()),
                                        gTitle_Width, DrawAxisXList, gRowSeparator, gRowWidth);

            //---- Canvasサイズ再確認 ----
            SetCanvasScaleArea();

            //---- PlotArea設定 ----
            foreach (var x in MaximizePanel)
            {
                // Each maximized panel recomputes its plot area from the bounds the aligner gave
                // it.
                x.SetLayout();
            }
            // Video panels are moved to match the syncro panels after the new layout.
            gSyncro.SyncroVideoMove(GetSyncroGraph(), GetVideoGraph());
        }

        /// <summary>
        /// Sets gRowLineCount (panels per group), gRowWidth (pixel width per group) and gRowGroup
        /// (the panels of each group in MaximizePanel order). Widths are rebuilt from scratch only
        /// when the group structure changes; otherwise the remembered proportions are scaled to the
        /// new canvas width.
        /// </summary>
        private void SetRow(List<GraphPanel> MaximizePanel)
        {
            //---- 行作成 ----
            bool changed = false;
            // A rebuild is needed on first use, when switching between one group (normal) and two
            // groups (zoom), or when the zoomed panel count moves to or from 0 or 1.
            if(gRowLineCount == null || gRowTotalWidth == 0)
            {
                changed = true;
            }
            else if (gRowZoom)
            {
                // In zoom mode a single group means the previous layout was normal or had at most
                // one panel.
                if (gRowLineCount.Count == 1)
                { 
                    changed = true;
                }
            }
            else
            {
                if (gRowLineCount.Count >= 2)
                {
                    changed = true;
                }
            }
            // With a null gRowLineCount, gRowLineCount?.Sum() is null, which compares unequal to 0
            // and 1, so those branches mark a change.
            if (gRowZoom)
            {
                //---- Zoom中 ---- 
                if(MaximizePanel.Count == 0 && gRowLineCount?.Sum() != 0)
                {
                    gRowLineCount = new List<int>() { 0 };
                    changed = true;
                }
                else if (MaximizePanel.Count == 0)
                {
                    gRowLineCount = new List<int>() { 0 };
                }
                else if (MaximizePanel.Count == 1 && gRowLineCount?.Sum() != 1)
                {
                    gRowLineCount = new List<int>() { 1 };
                    changed = true;
                }
                else if (MaximizePanel.Count == 1)
                {
                    gRowLineCount = new List<int>() { 1 };
                }
                else
                {
                    // With zoom and n ≥ 2 panels there are two groups: n−1 panels, then the zoomed
                    // one alone. Example: 4 panels give {3, 1}.
                    gRowLineCount = new List<int>() { (MaximizePanel.Count - 1), 1 };
                }
            }
            else
            {
                //---- 通常 ---- 
                gRowLineCount = new List<int>() { MaximizePanel.Count };
            }
            // When changed, each group gets Width / groupCount, at least 1 pixel. Example: Width
            // 1001 with 2 groups gives 500 and 500, then the last gets the remaining 1, making
            // 501.
            if (changed)
            {
                //---- 横幅作成 ----
                gRowWidth = new List<int>();
                for (int i = 0; i < gRowLineCount.Count; i++)
                {
                    gRowWidth.Add(this.Width / gRowLineCount.Count);
                    if (gRowWidth[gRowWidth.Count - 1] == 0)
                    {
                        gRowWidth[gRowWidth.Count - 1] = 1;
                    }
                }
                // The last group takes whatever integer division left over, so the widths add up
                // to Width.
                gRowWidth[gRowLineCount.Count - 1] += this.Width - gRowWidth.Sum();
                gRowTotalWidth = this.Width;

                //---- 分離帯 ----
                CreateRowSeparator();
            }
            else if((this.Width > 0) && (gRowTotalWidth != this.Width))
            {
                //---- 保持してる横幅の割合から算出 ----
                for (int i = 0; i < gRowLineCount.Count; i++)
                {
                    // Example: widths 300 and 700 with total 1000, canvas now 500, give 150 and
                    // 350; any rounding remainder is added to the last group below.
                    gRowWidth[i] = gRowWidth[i] * this.Width / gRowTotalWidth;
                    if (gRowWidth[i] == 0)
                    {
                        gRowWidth[i] = 1;
                    }
                }
                // Skipped when Width is 0, so a collapsed canvas keeps the old widths and total.
                gRowWidth[gRowLineCount.Count - 1] += this.Width - gRowWidth.Sum();
                gRowTotalWidth = this.Width;
            }

            //---- 列作成 ----
            int pos = 0;
            // Groups are filled by taking panels from MaximizePanel in order, so the counts in
            // gRowLineCount must sum to MaximizePanel.Count.
            gRowGroup = new List<List<GraphPanel>>();
            for (int i = 0; i < gRowLineCount.Count; i++)
            {
                List<GraphPanel> add = new List<GraphPanel>();
                for (int j = 0; j < gRowLineCount[i]; j++)
                {
                    // With {0} the inner loop does not run and one empty group is produced.
                    add.Add(MaximizePanel[pos++]);
                }
                gRowGroup.Add(add);
            }
        }

        /// <summary>
        /// Replaces the separators with one per boundary between adjacent groups: groupCount − 1 of
        /// them, so none for a single group.
        /// </summary>
        private void CreateRowSeparator()
        {

            // Old separators are taken out of Controls before the list is replaced, so they do not
            // stay on the canvas.
            if (gRowSeparator != null)
            {
                foreach (var x in gRowSeparator)
                {
                    this.Controls.Remove(x);
                }
            }
            gRowSeparator = new List<ResizeMovePanel>();

            for (int i = 0; i < gRowLineCount.Count - 1; i++)
            {
                ResizeMovePanel addRowSeparate = new ResizeMovePanel();
                // A separator can only be dragged through its left edge; width is fixed at
                // gRowSeparatorWidth and height may shrink to 0.
                addRowSeparate.PosEnabled.Add(ResizeMovePanel.MousePos.enMoveLeft);
                addRowSeparate.Width = gRowSeparatorWidth;
                addRowSeparate.MinWidth = gRowSeparatorWidth;
                addRowSeparate.MinHeight = 0;
                addRowSeparate.BackColor = CommonColor.SeparetorBackColor;
                addRowSeparate.MouseDownEx += OnRowMouseDown;
                addRowSeparate.MouseMoveEx += OnRowMouseMove;
                addRowSeparate.MouseUpEx   += OnRowMouseUp;
                this.Controls.Add(addRowSeparate);
                gRowSeparator.Add(addRowSeparate);
            }
        }

        /// <summary>
        /// Derives one mouse mode from the checked Edit and Shape menu items and sends it, with the
        /// tool flags and each panel's selected state, to every panel. Does nothing without panels
        /// or a menu.
        /// </summary>
        private void SetStatus()
        {
            if (gGraphPanel.Count == 0 || gMenu == null)
            {
                return;
            }

            Utility_ToolEnabled setToolEnabled = GetToolEnabled();

            SetMenuCloseColor();

            //---- マウスモードは1種 ----
            gMouseMode = GraphMouseMode.enNormal;
            // Any checked Edit item gives edit mode first; otherwise the Shape items are tried in
            // this order and the first checked one wins; with none checked the mode stays Normal.
            if (gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditRemove).CheckOn ||
                gMenu.Edit.Child.Find(x => x.Text == gMenuEditFill).CheckOn ||
                gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditWrite).CheckOn ||
                gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditCopy).CheckOn ||
                gMenu.Edit.Child.Find(x => x.Text == CanvasMenu.MenuEditOrigin).CheckOn)
            {
                gMouseMode = GraphMouseMode.enEdit;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeLineFit).CheckOn)
            {
                gMouseMode = GraphMouseMode.enShapeLineFit;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeExpFit).CheckOn)
            {
                gMouseMode = GraphMouseMode.enShapeExpFit;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeRectMemo).CheckOn)
            {
                gMouseMode = GraphMouseMode.enShapeRectMemo;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeLine).CheckOn)
            {
                gMouseMode = GraphMouseMode.enShapeLine;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeCircle).CheckOn)
            {
                gMouseMode = GraphMouseMode.enShapeCircle;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeAreaSelect).CheckOn)
            {
                gMouseMode = GraphMouseMode.enShapeAreaSelect;
            }
            else if (gMenu.Shape.Child.Find(x => x.Text == CanvasMenu.MenuShapeAreaRemove).CheckOn)
            {
                gMouseMode = GraphMouseMode.enShapeAreaRemove;
            }

            // A null index list means nothing is selected, so every panel gets false.
            List<int> CheckedGrapIndex = GetSelectedGraphIndex();
            if (CheckedGrapIndex == null)
            {
                for (int i = 0; i < gGraphPanel.Count; i++)
                {
                    gGraphPanel[i].SetStatus(gMouseMode, false, setToolEnabled);
                }
                return;
            }

            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                // A panel is selected when its index in gGraphPanel is in the returned list.
                if (CheckedGrapIndex.IndexOf(i) != -1)
                {
                    gGraphPanel[i].SetStatus(gMouseMode, true, setToolEnabled);
                }
                else
                {
                    gGraphPanel[i].SetStatus(gMouseMode, false, setToolEnabled);
                }
            }
        }

        /// <summary>
        /// Applies tool flags to every panel; false turns all of their bars off.
        /// </summary>
        private void SetStatus(bool ToolEnabled)
        {
            if (gGraphPanel.Count == 0)
            {
                return;
            }
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                SetStatus(gGraphPanel[i], ToolEnabled);
            }
        }

        /// <summary>
        /// With ToolEnabled false all cursor, measuring and edit bars are switched off; with true
        /// the canvas's current tool flags are used. Does nothing for a null panel or without a
        /// menu.
        /// </summary>
        private void SetStatus(GraphPanel Graph, bool ToolEnabled)
        {
            if (Graph == null || gMenu == null)
            {
                return;
            }

            Utility_ToolEnabled toolEnabled;
            if (ToolEnabled == false)
            {
                toolEnabled = new Utility_ToolEnabled()
                {
                    CurBarV = false,
                    CurBarH = false,
                    MesBarV1 = false,
                    MesBarV2 = false,
                    MesBarH1 = false,
                    MesBarH2 = false,
                    EditBarV1 = false,
                    EditBarV2 = false,
                };
            }
            else
            {
                toolEnabled = GetToolEnabled();
            }
            Graph.SetStatus(toolEnabled);
        }

        /// <summary>
        /// Creates, wires and registers a title panel; BringToFront keeps it above the graph panels
        /// it overlaps.
        /// </summary>
        private TitlePanel AddTitlePanel(int Id, bool _Visible)
        {
            TitlePanel title = new TitlePanel();
            SetTitlePanel(title, Id, _Visible);
            gTitlePanel.Add(title);

            Controls.Add(title);
            title.BringToFront();
            return title;
        }

        /// <summary>
        /// Only the right edge can be dragged to resize the title; it starts gTitle_Width wide and
        /// a fixed height at the origin until the layout moves it.
        /// </summary>
        private void SetTitlePanel(TitlePanel Title, int Id, bool _Visible)
        {
            Title.Id                 = Id;
            Title.WatermarkText      = GraphCanvasConst.WatermarkText;
            Title.Visible            = _Visible;
            Title.AddMouseEnabled(ResizeMovePanel.MousePos.enRight);
            Title.SetBounds(0, 0, gTitle_Width, TitlePanelConst.Height);
            Title.Frame              = BorderFrameType.enHollowFrameLine;

            Title.MouseDownEx       += OnTitleMouseDown;
            Title.MouseMoveEx       += OnTitleMouseMove;
            Title.MouseUpEx         += OnTitleMouseUp;
            Title.CloseClickEx      += OnTitleClose;
            Title.MinimizeClickEx   += OnTitleMinimize;
            Title.MaximizeClickEx   += OnTitleMaximize;
            Title.TextBoxChanged    += OnTitlePanelChanged;
            Title.KeyDown           += OnKeyDown;
        }

        /// <summary>
        /// Places each title from its graph panel's current bounds, so it must run after
        /// SetGraphPanelLayout. The title at MaskIndex is left where it is.
        /// </summary>
        private void SetTitlePanelLayout(int MaskIndex)
        {
            List<TitlePanel> ChangeFrame = new List<TitlePanel>();
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                if (MaskIndex != i)
                {
                    Rectangle addRectangle;
                    if (gStyle[i] == BoxStyle.enMinimize)        // 前面
                    {
                        // A minimized panel's title covers the panel's own rectangle and is split
                        // on the left.
                        addRectangle = new Rectangle(gGraphPanel[i].Left, gGraphPanel[i].Top, gGraphPanel[i].Width, gGraphPanel[i].Height);
                        gTitlePanel[i].Set(MaxMinLayout.enMin, addRectangle, TitlePanel.DevidePos.enLeft, Color.White);
                        ChangeFrame.Add(gTitlePanel[i]);
                    }
                    else if (gStyle[i] == BoxStyle.enMaximize)   // 最大化
                    {
                        // A maximized panel's title is a strip gTitle_Width wide just left of the
                        // panel, with the same top and height.
                        addRectangle = new Rectangle(gGraphPanel[i].Left - gTitle_Width, gGraphPanel[i].Top, gTitle_Width, gGraphPanel[i].Height);
                        gTitlePanel[i].Set(MaxMinLayout.enMax, addRectangle, TitlePanel.DevidePos.enNon, Color.White);
                    }
                }
            }
            // Titles of minimized panels are deselected, and SetSelect and SetMenu then run
            // through Select.
            Select(ChangeFrame, false);
        }

        //---- タイトル操作 ----
        void OnTitleClose(object sender, EventArgs e)
        {
            // The process start and end calls bracket the removal with the same tag.
            AppInfo.AppSetting.SetProcessStart("TitleClose");

            // Closing a selected title removes every selected graph; closing an unselected one
            // removes only its own graph.
            if (((TitlePanel)sender).Select)
            {
                Remove(GetSelectedGraph());
            }
            else
            {
                Remove(((TitlePanel)sender).Id);
            }

            AppInfo.AppSetting.SetProcessEnd("TitleClose");
        }

        void OnTitleMinimize(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("TitleMinimize");

            // Same rule as closing: a selected title minimizes every selected graph, otherwise
            // only its own.
            if (((TitlePanel)sender).Select)
            {
                Minimize(GetSelectedGraph());
            }
            else
            {
                Minimize(((TitlePanel)sender).Id);
            }

            AppInfo.AppSetting.SetProcessEnd("TitleMinimize");
        }
        /// <summary>
        /// Unlike close and minimize, maximize acts only on the clicked title's Id and ignores the
        /// selection.
        /// </summary>
        void OnTitleMaximize(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("TitleMaximize");

            int Id = ((TitlePanel)sender).Id;
            gStyle[Id] = BoxStyle.enMaximize;
            // DataChanged makes the panel's data redraw, and SetLayout(true, -1) lays out and
            // draws everything.
            gGraphPanel[Id].Series.DataChanged = true;
            SetLayout(true, -1);

            AppInfo.AppSetting.SetProcessEnd("TitleMaximize");
        }
        //---- Titleクリック操作 ----
        private void Select(bool ShiftKey, int Id, bool Status)
        {
            // Updates the title selection, then pushes it to the panels and the menu; does nothing
            // without panels.
            if (gGraphPanel == null || gGraphPanel.Count == 0)
            {
                return;
            }
            SelectTitle(ShiftKey, Id, Status);
            SetSelect();
            SetMenu();
        }
        /// <summary>
        /// With Shift only the target title takes Status; without Shift the target takes Status and
        /// every other title is deselected.
        /// </summary>
        private void SelectTitle(bool ShiftKey,int Id, bool Status)
        {
            if (gTitlePanel == null || gTitlePanel.Count == 0)
            {
                return;
            }
            // If no title has this Id, the non-Shift path deselects all titles.
            TitlePanel titlePanel = gTitlePanel.Find(x => x.Id == Id);

            //---- タイトルのセレクト ----
            if (ShiftKey)
            {
                SetSelectWithoutImage(titlePanel, Status);
            }
            else
            {
                foreach (TitlePanel x in gTitlePanel)
                {
                    if (titlePanel == x)
                    {
                        SetSelectWithoutImage(x, Status);
                    }
                    else
                    {
                        x.Select = false;
                    }
                }
            }
        }
        /// <summary>
        /// Applies Status to just the listed titles, leaving others as they are, then updates
        /// panels and menu.
        /// </summary>
        private void Select(List<TitlePanel> Title, bool Status)
        {
            if (gGraphPanel == null || gGraphPanel.Count == 0)
            {
                return;
            }

            foreach (TitlePanel x in Title)
            {
                SetSelectWithoutImage(x, Status);
            }

            SetSelect();
            SetMenu();
        }
        /// <summary>
        /// Applies Status to every title; wavelet, bitmap and video titles still stay unselected.
        /// </summary>
        private void SelectAll(bool Status)
        {
            if (gGraphPanel == null || gGraphPanel.Count == 0)
            {
                return;
            }

            foreach (var x in gTitlePanel)
            {
                SetSelectWithoutImage(x, Status);
            }

            SetSelect();
            SetMenu();
        }

        /// <summary>
        /// Copies each title's selected flag to the graph panel at the same index, then refreshes
        /// the edit tools.
        /// </summary>
        private void SetSelect()
        {
            for (int i=0; i<gGraphPanel.Count; i++)
            {
                gGraphPanel[i].SetStatus(gTitlePanel[i].Id, gTitlePanel[i].Select);
            }

            SetToolEditShow();
        }

        private void SetSelectWithoutImage(TitlePanel Title, bool Status)
        {
            //---- タイトルのセレクト修正 ---- 
            int Id = Title.Id;
            // Wavelet, bitmap and video panels can never be selected; their titles are forced off
            // whatever Status asks.
            if(gGraphPanel[Id].Series.DataType == DataType.enDataWavelet || 
                gGraphPanel[Id].Series.DataType == DataType.enDataBitmap || 
                gGraphPanel[Id].Series.DataType == DataType.enDataVideo)     // ウェーブレット変換
            {
                Title.Select = false;
            }
            else
            {
                Title.Select = Status;
            }
        }

        /// <summary>
        /// Answers a panel's request by filling the event argument with the referenced data of
        /// every selected graph, in title order.
        /// </summary>
        private void OnSelectGraphRequest(object sender,EventArgs e)
        {
            if (gGraphPanel == null || gGraphPanel.Count == 0)
            {
                return;
            }

            // The caller is expected to pass GraphBox.EventArgsEx and read GraphData back after
            // the event returns; with nothing selected it gets an empty list.
            GraphBox.EventArgsEx arg = (GraphBox.EventArgsEx)e;

            //---- タイトルのセレクトより受信 ----
            arg.GraphData = new List<GraphData>();
            foreach (var x in gTitlePanel)
            {
                if (x.Select == true)
                {
                    arg.GraphData.AddRange(gGraphPanel[x.Id].Series.GetReferrenceData());
                }
            }
        }

        /// <summary>
        /// Sets the main title on the given title panel, and the sub-title text plus one line
        /// colour per series on the title whose Id matches the graph panel.
        /// </summary>
        private void SetSubTitle(TitlePanel TitlePanel, GraphPanel GraphPanel)
        {
            TitlePanel.Text = GraphPanel.MainTitle;

            TitlePanel Title = gTitlePanel.Find(x => x.Id == GraphPanel.Id);
            Title.SetTextItem(GraphPanel.SubTitle);
            List<Color> ColorList = new List<Color>();
            // Colour j is the line colour of series j, so the colour list lines up with the series
            // order.
            for (int j = 0; j < GraphPanel.Series.Count; j++)
            {
                ColorList.Add(GraphPanel.Series.GetLineColor(j));
            }
            Title.SetTextItemColor(ColorList);
        }

        /// <summary>
        /// Removes either the one series at DataIndex or all selected series from graph Id. If
        /// nothing would remain, the whole graph is removed instead.
        /// </summary>
        private void RemoveSeries(int Id, int DataIndex, bool SelectedSeries)
        {
            // Out-of-range Ids, an out-of-range DataIndex, or no selected series make this return
            // without change.
            if (Id < 0 || Id >= gGraphPanel.Count)
            {
                return;
            }

            List<int> removeList;
            if (SelectedSeries)
            {
                if (!gGraphPanel[Id].Series.GetSeriesSelect(out removeList))
                {
                    return;
                }
            }
            else
            {
                if (DataIndex < 0 || DataIndex >= gGraphPanel[Id].Series.Count)
                {
                    return;
                }
                removeList = new List<int>() { DataIndex };
            }

            //---- 消さない残りのリスト ----
            List<int> remainList = new List<int>();
            // Example: with 4 series and removeList {1, 3}, remainList becomes {0, 2}, so the
            // graph stays.
            for (int j = 0; j < gGraphPanel[Id].Series.Count; j++)
            {
                remainList.Add(j);
            }
            for (int j = 0; j < removeList.Count; j++)
            {
                remainList.Remove(removeList[j]);
            }

            // Removing every series removes the graph itself through Remove(Id), skipping the
            // title and redraw steps below.
            if (remainList.Count == 0)
            {
                Remove(Id);
                return;
            }

            //---- 削除 ----
            // 後ろから削除して、残りの番号がずれないようにする
            for (int k = removeList.Count - 1; k >= 0; k--)
            {
                // Going from the end keeps the lower indices valid only if removeList is in
                // ascending order. Example: {1, 3} removes 3 first, then 1.
                gGraphPanel[Id].Series.RemoveData(removeList[k]);
            }

            // The graph tools are updated for the reduced series set before the title and redraw.
            gGraphPanel[Id].GraphBox.UpdateGraphTool();

            //---- サブタイトル再作成 ----
            TitlePanel title = gTitlePanel.Find(x => x.Id == Id);
            SetSubTitle(title, gGraphPanel[Id]);

            //---- 表示更新 ----
            SetTitlePanelLayout(-1);
            // Titles are repositioned with no mask, then only this graph is redrawn.
            Draw(gGraphPanel[Id], false, true);
        }

        /// <summary>
        /// Marks every panel's data as changed and shows all hints before one full redraw.
        /// </summary>
        void OnClickOk(object sender, EventArgs e)
        {
            foreach (var x in gGraphPanel)
            {
                x.Series.DataChanged = true;
                x.GraphTools.ShowHintAll();
            }
            DrawAll();
        }
    }
}
