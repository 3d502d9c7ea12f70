/*
 * Exports the selected graph panels to a file, merges and splits their series, answers queries
 * about selection, sync, video, zoom and the mouse, redraws panels, and drives synchronized
 * playback from menu, seek-bar and remote events. gGraphPanel and gTitlePanel are parallel lists
 * in which position i in one matches position i in the other, and gStyle is read by the same
 * index. Most helpers look panels up by their Id, so ResetId has to run after the lists change to
 * keep each Id equal to its position. Playback work goes through gSyncro, and the panel sets it
 * plays are rebuilt on every call from the current sync and video flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using BradeRo;

namespace LanreNia
{
    public partial class GraphCanvas : Panel, IDisposable
    {
        /// <summary>
        /// GetMouseOnId reads gStyle per panel and skips any panel whose entry is enMinimize.
        /// </summary>
        public enum BoxStyle
        {
            enMinimize,
            enMaximize,
            enNormal,
            ENpause
        }

        public enum DropCheck
        {
            enOk,
            enDifferentType,
            enOutOfArea,
            enOutOfForm
        }

        public enum EditArea
        {
            enLeft,
            enMid,
            enRight,
        }

        #region FileControl
        /// <summary>
        /// Picks the output by file extension: a bmp gets one stacked image of the panels, an ssg
        /// gets the shape data and series of each panel, and any other extension gets flattened
        /// series data with titles. SelectArea is passed on only in that last case. Returns false
        /// for a null or empty name, when no data is found, or when the extension branch produces
        /// nothing.
        /// </summary>
        private bool WriteFile(string FileName, List<int> Index, bool SelectArea)
        {
            if ((FileName == null) || (FileName == "")) { return false; }

            Utility.FileExtension extension = Utility.GetExtension(FileName);
            if (extension == Utility.FileExtension.enBmp)
            {
                if (GetGraphBitmap(Index, out Bitmap bitmap))
                {
                    bitmap.Save(FileName, ImageFormat.Bmp);
                    return true;
                }
            }
            else if (extension == Utility.FileExtension.enSsg)
            {
                // These three lists get one entry for each index, including panels whose series is
                // empty, so entry k belongs to Index[k].
                List<List<List<global::BradeRo.ShapeTip>>> Tips = new List<List<List<global::BradeRo.ShapeTip>>>();
                List<List<global::BradeRo.ShapeConnectInfo>> Infos = new List<List<global::BradeRo.ShapeConnectInfo>>();
                List<List<global::BradeRo.ShapeObjectProperty>> Objs = new List<List<global::BradeRo.ShapeObjectProperty>>();
                foreach (int i in Index)
                {
                    gGraphPanel[i].GraphBox.GetTips(out List<List<global::BradeRo.ShapeTip>> tip, out List<global::BradeRo.ShapeConnectInfo> info, out List<global::BradeRo.ShapeObjectProperty> obj);
                    Tips.Add(tip);
                    Infos.Add(info);
                    Objs.Add(obj);
                }

                // Unlike the shape lists, panels with an empty series add nothing here, so datas
                // can have fewer entries than Tips, Infos and Objs.
                List<List<GraphData>> datas = new List<List<GraphData>>();
                foreach (int i in Index)
                {
                    if (gGraphPanel[i].Series.Count != 0)
                    {
                        datas.Add(gGraphPanel[i].Series.GetReferrenceData());
                    }
                }
                // Nothing is written when none of the chosen panels holds any series data.
                if (datas.Count == 0)
                {
                    return false;
                }
                return GraphBoxFile.WriteFile(FileName, Infos, Objs, Tips, datas);
            }
            else
            {
                if (GetGraphData(Index, out List<GraphData> graphs, out List<string> mainTitle, out List<string> subTitle))
                {
                    return UtilityGraph.WriteFile(mainTitle, FileName, graphs, SelectArea, RecieveMessage);
                }
            }
            return false;
        }

        /// <summary>
        /// Flattens the series items of the chosen panels into one list, in Index order, and fills
        /// MainTitle and SubTitle so that title k belongs to Graphs[k]. For example, panels holding
        /// 2, 0 and 3 items give 5 graphs and 5 of each title. On a null or empty Index, or when
        /// every chosen panel is empty, all three outputs are null and the result is false.
        /// </summary>
        private bool GetGraphData(List<int> Index, out List<GraphData> Graphs, out List<string> MainTitle, out List<string> SubTitle)
        {
            if ((Index == null) || (Index.Count == 0))
            {
                Graphs = null;
                MainTitle = null;
                SubTitle = null;
                return false;
            }

            List<GraphSeries> source = new List<GraphSeries>();
            foreach (int i in Index)
            {
                source.Add(gGraphPanel[i].Series);
            }

            Graphs = new List<GraphData>();
            MainTitle = new List<string>();
            SubTitle = new List<string>();
            for (int i = 0; i < source.Count; i++)
            {
                if (source[i].Count != 0)
                {
                    // Graphs is built from GetReferrenceData, while Combine builds its list from
                    // GetClonedData.
                    Graphs.AddRange(source[i].GetReferrenceData());
                    for (int j = 0; j < source[i].Count; j++)
                    {
                        MainTitle.Add(source[i].GetReferrenceData()[j].MainTitle);
                        SubTitle.Add(source[i].GetReferrenceData()[j].SubTitle);
                    }
                }
            }

            if (Graphs.Count == 0)
            {
                Graphs = null;
                MainTitle = null;
                SubTitle = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Renders each chosen panel into its own bitmap, then stacks those bitmaps top to bottom
        /// in Index order. The output width is the largest right edge (Left + Width) and the output
        /// height is the sum of the panel heights. For example, panels of Left 100, Width 400,
        /// Height 200 and Left 100, Width 500, Height 150 give a 600 x 350 image. Returns false
        /// with a null bitmap when Index is null or empty.
        /// </summary>
        private bool GetGraphBitmap(List<int> Index, out Bitmap DstBitmap)
        {
            if ((Index == null) || (Index.Count == 0))
            {
                DstBitmap = null;
                return false;
            }

            List<Bitmap> srcBitmap = new List<Bitmap>();
            int width = 0;
            int height = 0;
            foreach (int i in Index)
            {
                if (width < gGraphPanel[i].Left + gGraphPanel[i].Width)
                {
                    width = gGraphPanel[i].Left + gGraphPanel[i].Width;
                }
                height += gGraphPanel[i].Height;

                // Each bitmap is wide enough to hold the panel at its own Left offset, so the area
                // from 0 to Left is left for the title.
                var bitmap = new Bitmap(gGraphPanel[i].Left + gGraphPanel[i].Width, gGraphPanel[i].Height);
                Graphics g = Graphics.FromImage(bitmap);
                // The graph is drawn shifted right by Left, and the title panel is then drawn at
                // the origin in front of it.
                gGraphPanel[i].DrawGraphBmp(gGraphPanel[i].Left, 0, g);
                gTitlePanel[i].DrawBmp(0, 0, g);

                srcBitmap.Add(bitmap);
                g.Dispose();
            }

            DstBitmap = new Bitmap(width, height);
            Graphics g2 = Graphics.FromImage(DstBitmap);
            int h = 0;
            foreach (Bitmap bitmap in srcBitmap)
            {
                // h sums the heights drawn so far, so each panel sits directly below the one
                // before it.
                g2.DrawImage(bitmap, 0, h);
                h += bitmap.Height;
            }
            g2.Dispose();

            return true;
        }
        #endregion

        #region ControlData
        /// <summary>
        /// Merges the series items of the given panels into one new panel, then removes the source
        /// panels. The merge runs first, so if it finds nothing to merge or fails, the panels are
        /// left as they were.
        /// </summary>
        private void Combine(List<GraphPanel> Graphs)
        {
            List<GraphData> graphs = new List<GraphData>();
            foreach (GraphPanel g in Graphs)
            {
                if (g.Series.Count != 0)
                {
                    graphs.AddRange(g.Series.GetClonedData());
                }
            }

            if (graphs.Count == 0) { return; }

            if (!Combine(graphs, out GraphSeries series))
            {
                return;
            }

            Remove(Graphs);

            // The merged series is added as one new panel after the sources have been removed.
            AddGraph(new List<GraphSeries>() { series }, out List<int> Index);
        }

        /// <summary>
        /// Builds one GraphSeries from the given items and sets its canvas scale. Errors thrown
        /// inside, including a failed type check, are caught, reported through RecieveMessage, and
        /// end in a false result with a null series.
        /// </summary>
        private bool Combine(List<GraphData> SrcGraph, out GraphSeries DstGraph)
        {
            try
            {
                if ((SrcGraph == null) || (SrcGraph.Count == 0))
                {
                    DstGraph = null;
                    return false;
                }

                // The exception raised here is caught by the handler below, so a type mismatch
                // becomes an error message and a false result instead of leaving the method.
                UtilityError.ThrowException(UtilityGraph.CheckGraphType(SrcGraph),
                    GraphError.CheckGraphType, ExceptSubCode.enSub00, null);

                // The merged series counts as synced only if every input is synced. For example,
                // three inputs with one unsynced set SyncEnabled to false on all three.
                bool IsSyncro = true;
                foreach (GraphData graph in SrcGraph)
                {
                    if (!graph.SyncEnabled) { IsSyncro = false; }
                }
                // The shared value is written back to every input so that all items agree before
                // the series is built.
                foreach (GraphData graph in SrcGraph)
                {
                    graph.SyncEnabled = IsSyncro;
                }

                DstGraph = new GraphSeries(SrcGraph);

                // A synced series takes its scale from the plot max and min. An unsynced one
                // starts from the default scale, then takes the canvas graph-area width while
                // keeping the default height.
                if (IsSyncro)
                {
                    DstGraph.SetCanvasPlotMaxMin();
                }
                else
                {
                    DstGraph.SetDefaultCanvasScale();
                    int width = GetGraphAreaWidth();
                    AreaScale defScale = DstGraph.GetCanvasScaleRef();
                    DstGraph.SetCanvasScaleArea(width, defScale.Height);
                }
                return true;
            }
            catch (Exception ex)
            {
                DstGraph = null;
                GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, ex.Message, ex, RecieveMessage);
                return false;
            }
        }

        /// <summary>
        /// Splits each chosen panel that holds more than one series item into new panels of one
        /// item each. Panels with a single item or none are left alone.
        /// </summary>
        private void UnCombine(List<int> Index)
        {
            List<GraphPanel> removeGraph = new List<GraphPanel>();
            foreach (int i in Index)
            {
                List<GraphSeries> series = new List<GraphSeries>();
                if (gGraphPanel[i].Series.Count > 1)
                {
                    List<GraphData> graphs = gGraphPanel[i].Series.GetClonedData();
                    foreach (GraphData graph in graphs)
                    {
                        GraphSeries data = new GraphSeries(new List<GraphData>() { graph });
                        series.Add(data);
                    }

                    removeGraph.Add(gGraphPanel[i]);
                    // New panels are added inside the loop, but the split sources are only
                    // collected here and removed after the loop.
                    AddGraph(series, out List<int> addIndex);
                }
            }

            Remove(removeGraph);
        }

        private void UpdateTip(bool Draw)
        {
            foreach (GraphPanel graphPanel in gGraphPanel)
            {
                graphPanel.UpdateTip(Draw);
            }
        }

        /// <summary>
        /// Returns every synced panel when the given panel is synced, and only the given panel
        /// otherwise. A null input gives null, and so does a synced input when GetSyncroGraph finds
        /// nothing.
        /// </summary>
        private List<GraphPanel> GetSameGraph(GraphPanel SrcPanel)
        {
            if (SrcPanel == null) { return null; }

            List<GraphPanel> graphPanel;
            // The lookup uses SrcPanel.Id as a position in gGraphPanel, which holds only while
            // ResetId keeps Id equal to position.
            if (gGraphPanel[SrcPanel.Id].SyncEnabled)
            {
                graphPanel = GetSyncroGraph();
            }
            else
            {
                graphPanel = new List<GraphPanel> { SrcPanel };
            }
            return graphPanel;
        }

        /// <summary>
        /// Returns null instead of an empty list when no panel is synced. SetMenuSyncroPlay and the
        /// gSyncro calls receive that null.
        /// </summary>
        private List<GraphPanel> GetSyncroGraph()
        {
            List<GraphPanel> graphPanel = new List<GraphPanel>();
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                if (gGraphPanel[i].SyncEnabled)
                {
                    graphPanel.Add(gGraphPanel[i]);
                }
            }

            if (graphPanel.Count == 0)
            {
                return null;
            }
            return graphPanel;
        }

        /// <summary>
        /// Collects panels whose series type is video, or returns null when there are none.
        /// </summary>
        private List<GraphPanel> GetVideoGraph()
        {
            List<GraphPanel> graphPanel = new List<GraphPanel>();
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                if (gGraphPanel[i].Series.DataType == DataType.enDataVideo)
                {
                    graphPanel.Add(gGraphPanel[i]);
                }
            }

            if (graphPanel.Count == 0)
            {
                return null;
            }
            return graphPanel;
        }

        /// <summary>
        /// Selection is read from the title panels, and a returned index i also addresses
        /// gGraphPanel[i]. Returns null when nothing is selected.
        /// </summary>
        private List<int> GetSelectedGraphIndex()
        {
            List<int> index = new List<int>();
            for (int i = 0; i < gTitlePanel.Count; i++)
            {
                if (gTitlePanel[i].Select)
                {
                    index.Add(i);
                }
            }
            if (index.Count == 0) { return null; }
            return index;
        }

        private List<GraphPanel> GetSelectedGraph()
        {
            List<GraphPanel> graphPanel = new List<GraphPanel>();
            for (int i = 0; i < gTitlePanel.Count; i++)
            {
                if (gTitlePanel[i].Select)
                {
                    graphPanel.Add(gGraphPanel[i]);
                }
            }
            if (graphPanel.Count == 0) { return null; }
            return graphPanel;
        }

        /// <summary>
        /// Uses the per-series AreaSelected flag, which is separate from the title selection that
        /// GetSelectedGraph reads.
        /// </summary>
        private List<GraphPanel> GetSelectedArea()
        {
            List<GraphPanel> graphPanel = new List<GraphPanel>();
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                if (gGraphPanel[i].Series.AreaSelected)
                {
                    graphPanel.Add(gGraphPanel[i]);
                }
            }
            if (graphPanel.Count == 0) { return null; }
            return graphPanel;
        }

        /// <summary>
        /// GraphIndex doubles as the loop counter, so on a match it already holds the panel
        /// position, and the first panel that holds the item wins. Both outputs are -1 when nothing
        /// matches.
        /// </summary>
        private bool Find(GraphData Graph, out int GraphIndex, out int SeriesIndex)
        {
            for (GraphIndex = 0; GraphIndex < gGraphPanel.Count; GraphIndex++)
            {
                if (gGraphPanel[GraphIndex].Series.Find(Graph, out SeriesIndex))
                {
                    return true;
                }
            }
            GraphIndex = -1;
            SeriesIndex = -1;
            return false;
        }

        /// <summary>
        /// Returns the position of the first zoomed panel, or -1 when none is zoomed.
        /// </summary>
        private int FindZoomIndex()
        {
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                if (gGraphPanel[i].Zoom) { return i; }
            }
            return -1;
        }

        /// <summary>
        /// Sets each panel's Id back to its position in both lists. Callers that look up
        /// gGraphPanel by Id, such as the seek handlers and GetSameGraph, depend on this after
        /// panels are added or removed.
        /// </summary>
        private void ResetId()
        {
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                gGraphPanel[i].Id = i;
                gTitlePanel[i].Id = i;
            }
        }
        #endregion

        #region Draw
        private void DrawAll()
        {
            foreach (GraphPanel graphPanel in gGraphPanel)
            {
                graphPanel.DrawGraph();
            }
        }

        /// <summary>
        /// DataChanged is set on each series just before that panel draws. The graph boxes are
        /// refreshed only after every panel has drawn, and only when Refresh is true. A null or
        /// empty list does nothing.
        /// </summary>
        private void Draw(List<GraphPanel> GraphPanel, bool Refresh, bool DataChanged)
        {
            if ((GraphPanel == null) || (GraphPanel.Count == 0)) { return; }
            foreach (GraphPanel graphPanel in GraphPanel)
            {
                graphPanel.Series.DataChanged = DataChanged;
                graphPanel.DrawGraph();
            }

            if (Refresh)
            {
                foreach (GraphPanel series in GraphPanel)
                {
                    series.RefreshGraphBox();
                }
            }
        }

        private void Draw(GraphPanel GraphPanel, bool Refresh, bool DataChanged)
        {
            if (GraphPanel == null) { return; }

            GraphPanel.Series.DataChanged = DataChanged;
            GraphPanel.DrawGraph();

            if (Refresh)
            {
                GraphPanel.RefreshGraphBox();
            }
        }

        /// <summary>
        /// Converts the cursor's screen position into canvas client coordinates and returns the
        /// first non-minimized panel whose bounds contain it, or -1 when there is none.
        /// </summary>
        private int GetMouseOnId()
        {
            for (int i = 0; i < gGraphPanel.Count; i++)
            {
                if (gStyle[i] != BoxStyle.enMinimize)
                {
                    if (gGraphPanel[i].Bounds.Contains(this.PointToClient(Cursor.Position)))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The first panel that reports a tip under the mouse supplies Id and Tip. When no panel
        /// does, the results are -1 and null.
        /// </summary>
        public bool GetMouseOnTip(out int Id, out global::BradeRo.ShapeTip Tip)
        {
            foreach (GraphPanel graphPanel in gGraphPanel)
            {
                if (graphPanel.GetMouseOnTip(false, out Id, out Tip))
                {
                    return true;
                }
            }
            Id = -1;
            Tip = null;
            return false;
        }

        /// <summary>
        /// Same search as GetMouseOnTip, except that each panel receives true as its first
        /// argument.
        /// </summary>
        public bool GetMouseOnSelectedTip(out int Id, out global::BradeRo.ShapeTip Tip)
        {
            foreach (GraphPanel graphPanel in gGraphPanel)
            {
                if (graphPanel.GetMouseOnTip(true, out Id, out Tip))
                {
                    return true;
                }
            }
            Id = -1;
            Tip = null;
            return false;
        }
        #endregion

        #region Syncro
        /// <summary>
        /// Selects every panel and then removes all selected ones, which clears the canvas.
        /// </summary>
        private void OnRemoteRemoveAll(object sender, EventArgs e)
        {
            SelectAll(true);
            Remove(GetSelectedGraph());
        }

        private void OnRemoteGraph(object sender, EventArgs e)
        {
            // The cast throws when the remote raises this event with any other EventArgs type.
            Remote.EventArgsEx tE = (Remote.EventArgsEx)e;
            ReadFile(tE.FileName);
        }

        private void OnRemoteError(object sender, EventArgs e)
        {
            // Clears the SyncroApp check so the menu stops showing the remote link as active, then
            // updates the status and reports the error.
            if (gMenu != null)
            {
                gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroApp).CheckOn = false;
            }
            SetStatus();
            GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, GraphError.SyncroApp, null, RecieveMessage);
        }

        /// <summary>
        /// Brings the play and pause items up to date with the current player state each time the
        /// sync menu opens.
        /// </summary>
        private void OnSyncroOpening(object sender, EventArgs e)
        {
            SetMenuSyncroPlay(gSyncro.GetState());
        }

        private void OnSyncroClosed(object sender, EventArgs e)
        {
        }

        private void OnSyncroPlay(object sender, EventArgs e)
        {
            // Branches on the item's current check state: checked starts playback and unchecked
            // stops it.
            if (gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).CheckOn)
            {
                PlayClickOn();
            }
            else
            {
                PlayClickOff();
            }
        }

        private void OnSyncroPause(object sender, EventArgs e)
        {
            if (gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).CheckOn)
            {
                PauseClickOn();
            }
            else
            {
                PauseClickOff();
            }
        }

        private void OnSyncroInfo(object sender, EventArgs e)
        {
            ShowFormInfo(GraphInfoMenu.MenuSyncro);
        }

        /// <summary>
        /// When the SyncroApp item is checked, builds a new Remote wired to the remove-all, graph
        /// and error handlers. When it is unchecked, drops the current one. The work is bracketed
        /// by SetProcessStart and SetProcessEnd with the same key.
        /// </summary>
        private void OnSyncroApp(object sender, EventArgs e)
        {
            AppInfo.AppSetting.SetProcessStart("SyncroApp");
            if (gMenu != null)
            {
                if (gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroApp).CheckOn)
                {
                    // Any earlier Remote is disposed before it is replaced.
                    gRemote?.Dispose();
                    gRemote = new Remote();
                    gRemote.RemovAllEvent += OnRemoteRemoveAll;
                    gRemote.GraphEvent += OnRemoteGraph;
                    gRemote.ErrorEvent += OnRemoteError;
                    MenuCheck(CanvasMenu.MenuSyncroApp);
                }
                else
                {
                    CancelSyncroApp();
                }
            }
            SetStatus();
            AppInfo.AppSetting.SetProcessEnd("SyncroApp");
        }

        private void CancelSyncroApp()
        {
            gRemote?.Dispose();
            gRemote = null;
        }

        private void OnPlayEnabled(object sender, EventArgs e)
        {
            gSyncro.SyncroPlayStop();
        }

        /// <summary>
        /// Moves every synced graph and every video panel to the current seek time of the panel
        /// that raised the event. Playback is suspended before the moves and resumed at that same
        /// time afterward.
        /// </summary>
        private void OnSeekMove(object sender, EventArgs e)
        {
            // The sender must be a GraphBox, and its Id is used as a position in gGraphPanel.
            GraphBox graphBox = (GraphBox)sender;
            int Id = graphBox.Id;
            gSyncro.SyncroPlaySuspended();
            gSyncro.SyncroGraphMoveSec(GetSyncroGraph(), gGraphPanel[Id].Seek.Crt);
            gSyncro.SyncroVideoMoveSec(GetVideoGraph(), gGraphPanel[Id].Seek.Crt);
            gSyncro.SyncroPlaySuspendedEnd(gGraphPanel[Id].Seek.Crt);
        }

        private void OnSeekMoveEnd(object sender, EventArgs e)
        {
            CheckMousePosition();
        }

        /// <summary>
        /// Same suspend, move and resume sequence as OnSeekMove, driven by the same panel's
        /// Seek.Crt.
        /// </summary>
        private void OnSeekOrgMove(object sender, EventArgs e)
        {
            GraphBox graphBox = (GraphBox)sender;
            int Id = graphBox.Id;
            gSyncro.SyncroPlaySuspended();
            gSyncro.SyncroGraphMoveSec(GetSyncroGraph(), gGraphPanel[Id].Seek.Crt);
            gSyncro.SyncroVideoMoveSec(GetVideoGraph(), gGraphPanel[Id].Seek.Crt);
            gSyncro.SyncroPlaySuspendedEnd(gGraphPanel[Id].Seek.Crt);
        }

        private void OnSeekOrgMoveEnd(object sender, EventArgs e)
        {
            CheckMousePosition();
        }

        private void OnSeekPlayClickOn(object sender, EventArgs e)
        {
            PlayClickOn();
        }

        private void OnSeekPlayClickOff(object sender, EventArgs e)
        {
            PlayClickOff();
        }

        /// <summary>
        /// SetProcessEnd runs only when SyncroPlayStart reports success. The same pattern is used
        /// by the stop, pause and replay helpers below.
        /// </summary>
        private void PlayClickOn()
        {
            AppInfo.AppSetting.SetProcessStart("SyncroPlayStart");
            if (gSyncro.SyncroPlayStart(GetSyncroGraph(), GetVideoGraph()))
            {
                AppInfo.AppSetting.SetProcessEnd("SyncroPlayStart");
            }
        }

        private void PlayClickOff()
        {
            AppInfo.AppSetting.SetProcessStart("SyncroPlayStop");
            if (gSyncro.SyncroPlayStop())
            {
                AppInfo.AppSetting.SetProcessEnd("SyncroPlayStop");
            }
        }

        private void OnSeekPauseClickOn(object sender, EventArgs e)
        {
            PauseClickOn();
        }

        private void OnSeekPauseClickOff(object sender, EventArgs e)
        {
            PauseClickOff();
        }

        private void PauseClickOn()
        {
            AppInfo.AppSetting.SetProcessStart("SyncroPlayPause");
            if (gSyncro.SyncroPlayPause())
            {
                AppInfo.AppSetting.SetProcessEnd("SyncroPlayPause");
            }
        }

        private void PauseClickOff()
        {
            AppInfo.AppSetting.SetProcessStart("SyncroPlayRePlay");
            if (gSyncro.SyncroPlayRePlay(GetSyncroGraph(), GetVideoGraph()))
            {
                AppInfo.AppSetting.SetProcessEnd("SyncroPlayRePlay");
            }
        }

        /// <summary>
        /// Steps back by one frame, which lasts 1/fps seconds. For example, at 30 fps from 2.0 s
        /// the target is about 1.9667 s. A frame rate within EPS of zero returns early, which
        /// avoids dividing by zero.
        /// </summary>
        private void OnSeekStepBackClick(object sender, EventArgs e)
        {
            GraphBox graphBox = (GraphBox)sender;
            int Id = graphBox.Id;
            double fps = graphBox.Seek.RecordFrameRate;
            if(Math.Abs(fps) < DoubleUtil.EPS) { return; }

            SeekStep(gGraphPanel[Id].Seek.Crt, -1.0 / fps);
        }

        /// <summary>
        /// Steps forward by one frame of 1/fps seconds. For example, 25 fps from 4.0 s goes to 4.04
        /// s. A frame rate near zero is ignored.
        /// </summary>
        private void OnSeekStepFwdClick(object sender, EventArgs e)
        {
            GraphBox graphBox = (GraphBox)sender;
            int Id = graphBox.Id;
            double fps = graphBox.Seek.RecordFrameRate;
            if (Math.Abs(fps) < DoubleUtil.EPS) { return; }

            SeekStep(gGraphPanel[Id].Seek.Crt, 1.0 / fps);
        }

        /// <summary>
        /// Uses the same suspend, move and resume order as the seek handlers, with CrtTime +
        /// StepTime as the target for graphs, video and the resume point.
        /// </summary>
        private void SeekStep(double CrtTime, double StepTime)
        {
            gSyncro.SyncroPlaySuspended();
            gSyncro.SyncroGraphMoveSec(GetSyncroGraph(), CrtTime + StepTime);
            gSyncro.SyncroVideoMoveSec(GetVideoGraph(), CrtTime + StepTime);
            gSyncro.SyncroPlaySuspendedEnd(CrtTime + StepTime);
        }

        private void OnSyncroMenu(object sender, EventArgs e)
        {
            Syncro.EventArgsEx tE = (Syncro.EventArgsEx)e;
            SetMenuSyncroPlay(tE.State);
        }

        /// <summary>
        /// Lets Syncro pull the current panel sets through the event args. Either set can be null
        /// when no panel qualifies.
        /// </summary>
        private void OnSyncroGraph(object sender, EventArgs e)
        {
            Syncro.EventArgsEx tE = (Syncro.EventArgsEx)e;
            tE.SyncGraph = GetSyncroGraph();
            tE.VideoGraph = GetVideoGraph();
        }

        /// <summary>
        /// Reapplies the time rate, and warns only while the info form is visible.
        /// </summary>
        private void OnSyncroTimeRate(object sender, EventArgs e)
        {
            Syncro.EventArgsEx tE = (Syncro.EventArgsEx)e;
            SetTimeRate();
            if (gFormInfo.Visible)
            {
                GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.OutOfTimeRate, RecieveMessage);
            }
        }

        /// <summary>
        /// Sets the play and pause menu items, every Seek control and every panel's AudioPlayHide
        /// to match the player state. When there is no synced or video panel, play and pause are
        /// cleared and disabled everywhere, and the method returns before AudioPlayHide or the
        /// status is touched.
        /// </summary>
        private void SetMenuSyncroPlay(global::BradeRo.MF_AudioPlayer.PlayState State)
        {
            bool hide;
            if ((GetSyncroGraph() == null) && (GetVideoGraph() == null))
            {
                // Enabled is set true before CheckOn is cleared and false only afterward, and the
                // Seek controls below follow the same order.
                gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).Enabled = true;
                gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).Enabled = true;
                gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).CheckOn = false;
                gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).CheckOn = false;
                gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).Enabled = false;
                gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).Enabled = false;
                foreach (GraphPanel graphPanel in gGraphPanel)
                {
                    graphPanel.Seek.PlayEnabled = true;
                    graphPanel.Seek.PauseEnabled = true;
                    graphPanel.Seek.PlayOn = false;
                    graphPanel.Seek.PauseOn = false;
                    graphPanel.Seek.PlayEnabled = false;
                    graphPanel.Seek.PauseEnabled = false;
                }
                return;
            }
            hide = false;
            switch (State)
            {
                // These three states return at once, leaving the menu, the Seek controls,
                // AudioPlayHide and the status unchanged.
                case BradeRo.MF_AudioPlayer.PlayState.Starting:
                case BradeRo.MF_AudioPlayer.PlayState.PausePending:
                case BradeRo.MF_AudioPlayer.PlayState.Stopping:
                    return;
                // Started is the only state that sets hide to true, so AudioPlayHide is true on
                // the panels only while playback is running.
                case BradeRo.MF_AudioPlayer.PlayState.Started:
                    hide = true;
                    MenuCheck(CanvasMenu.MenuSyncroPlay);
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).Enabled = true;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).Enabled = true;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).CheckOn = true;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).CheckOn = false;
                    foreach (GraphPanel graphPanel in gGraphPanel)
                    {
                        graphPanel.Seek.PlayEnabled = true;
                        graphPanel.Seek.PauseEnabled = true;
                        graphPanel.Seek.PlayOn = true;
                        graphPanel.Seek.PauseOn = false;
                    }
                    break;
                // Paused shows both play and pause as on.
                case BradeRo.MF_AudioPlayer.PlayState.Paused:
                    hide = false;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).Enabled = true;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).Enabled = true;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).CheckOn = true;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).CheckOn = true;
                    foreach (GraphPanel graphPanel in gGraphPanel)
                    {
                        graphPanel.Seek.PlayEnabled = true;
                        graphPanel.Seek.PauseEnabled = true;
                        graphPanel.Seek.PlayOn = true;
                        graphPanel.Seek.PauseOn = true;
                    }
                    break;
                // Stopped and any unlisted state show play enabled but off, and pause off and
                // disabled.
                case BradeRo.MF_AudioPlayer.PlayState.Stopped:
                default:
                    hide = false;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).Enabled = true;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).Enabled = true;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay).CheckOn = false;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).CheckOn = false;
                    gMenu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause).Enabled = false;
                    foreach (GraphPanel graphPanel in gGraphPanel)
                    {
                        graphPanel.Seek.PlayEnabled = true;
                        graphPanel.Seek.PauseEnabled = true;
                        graphPanel.Seek.PlayOn = false;
                        graphPanel.Seek.PauseOn = false;
                        graphPanel.Seek.PauseEnabled = false;
                    }
                    break;
            }
            // Every state that reaches this point applies the same hide value to all panels and
            // then updates the status.
            foreach (GraphPanel graphPanel in gGraphPanel)
            {
                graphPanel.AudioPlayHide = hide;
            }
            SetStatus();
        }
        #endregion
    }
}
