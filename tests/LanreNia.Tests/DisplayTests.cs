/*
 * Drives the canvas's display features through its private handlers: measuring bars by key and
 * drag, range edits and origin shifts with bars 5 and 6, display toggles, series selection and
 * style, removing and dropping series, the message bar, the top menu and the colour dialog. Key
 * sends a key to the canvas's OnKeyDown, Item finds a menu entry by text, ScreenAt turns a plot X
 * into a screen point on a panel's graph, and Set writes a private canvas field to stage a drag.
 * Panels and Load come from App through the static using. Tests that flip shared toggles put them
 * back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BradeRo;
using Xunit;

using static LanreNia.Tests.App;

namespace LanreNia.Tests
{
    /// <summary>Colours, series, display toggles, measuring bars, origin, range edits, messages.</summary>
    [ResetProgram]
    public class DisplayTests
    {
        private static GraphCanvas C => App.Canvas;
        private static GraphMenu Menu => (GraphMenu)App.Get(C, "gMenu");

        private static void Key(Keys K) => App.Call(C, "OnKeyDown", C, new KeyEventArgs(K));

        /// <summary>
        /// Returns null when no child has that text.
        /// </summary>
        private static MenuButton Item(MenuButton Top, string Text) => Top.Child.Find(x => x.Text == Text);

        /// <summary>The screen point Dx pixels right of plot X, near the top of a panel's graph.</summary>
        private static Point ScreenAt(GraphPanel P, double PlotX, int Dx = 0) =>
            P.GraphClientToScreen(new Point(P.Series.GetCanvasScaleRef().GetPlotToCanvasX(PlotX) + Dx, 10));

        /// <summary>
        /// Writes a non-public instance field of the canvas by name.
        /// </summary>
        private static void Set(string Field, object Value) =>
            typeof(GraphCanvas).GetField(Field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(C, Value);

        /// <summary>
        /// One X column and three Y columns a, b, c; tests index their panels as 0, 1, 2.
        /// </summary>
        private const string Three = "Time,a,b,c\r\n0,1,10,100\r\n1,2,20,200\r\n2,3,30,300\r\n";

        [Fact]
        public void Key1ShowsBar1_DragSnapsToNearestAcrossSyncGroup_ArrowNudgesIt()
        {
            Load(Three);
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            // All graphs are selected and put in sync, so a bar moved on one moves on every graph.
            App.Call(C, "OnSelectSyncOn", null, EventArgs.Empty);
            Key(Keys.D1);
            Assert.True(Item(Menu.Measure, CanvasMenu.MenuMesBarV1).CheckOn);
            Utility_ToolBar Bar = Panels[1].GraphTools.MesBarV1;
            Assert.True(Bar.Visible);

            // A drag ending 4 px right of x = 1 on the second graph snaps the bar to the nearest
            // data point, x = 1, on all three graphs.
            App.Call(C, "OnGraphToolMouseMove", Bar, new GraphBox.EventArgsEx { ScreenPos = ScreenAt(Panels[1], 1, 4) });
            Assert.All(Panels, p => Assert.Equal(1.0, p.GraphTools.MesBarV1.PlotStart.X, 9));
            Assert.Equal(1.0.ToString(AppInfo.AppSetting.GetHintDigit()), Panels[0].GraphTools.HintMesBarV1.GetText());

            // The right arrow nudges the bar a small step past 1, kept under 1.1, and the sync
            // group follows to 1e-9.
            App.Call(Bar, "OnKeyDown", new KeyEventArgs(Keys.Right));
            double X = Bar.PlotStart.X;
            Assert.InRange(X, 1.0001, 1.1);
            Assert.All(Panels, p => Assert.Equal(X, p.GraphTools.MesBarV1.PlotStart.X, 9));
            // Pressing 1 again hides bar 1.
            Key(Keys.D1);
            Assert.False(Bar.Visible);
        }

        /// <summary>
        /// Five points with y = 10x, so a cut at 1.5 reads 15 and one at 2.5 reads 25.
        /// </summary>
        private const string Ramp = "Time,a\r\n0,0\r\n1,10\r\n2,20\r\n3,30\r\n4,40\r\n";

        private static void PlaceBar(GraphPanel P, int Id, double X)
        {
            Utility_ToolBar Bar = P.GraphTools.GetTool(Id);
            // The bar keeps its own Y ends and only its X moves.
            Bar.SetPlotPosition(new DblPoint(X, Bar.PlotStart.Y), new DblPoint(X, Bar.PlotEnd.Y));
        }

        /// <summary>
        /// For Remove 12, the points between 1.5 and 2.5 go, the cut ends are added as (1.5, 15)
        /// and (2.5, 25), and everything right of bar 6 moves left by the 1.0 width, so 2.5 lands
        /// at 1.5. Fill 12 keeps X and puts zeros between the cuts.
        /// </summary>
        [Theory]
        [InlineData("Remove", "1L", new double[] { 1.5, 2, 3, 4 }, new double[] { 15, 20, 30, 40 })]
        [InlineData("Remove", "1R", new double[] { 0, 1, 1.5 }, new double[] { 0, 10, 15 })]
        [InlineData("Remove", "12", new double[] { 0, 1, 1.5, 1.5, 2, 3 }, new double[] { 0, 10, 15, 25, 30, 40 })]
        [InlineData("Fill", "1L", new double[] { 0, 1, 1.5, 1.5, 2, 3, 4 }, new double[] { 0, 0, 0, 15, 20, 30, 40 })]
        [InlineData("Fill", "12", new double[] { 0, 1, 1.5, 1.5, 2, 2.5, 2.5, 3, 4 }, new double[] { 0, 10, 15, 0, 0, 0, 25, 30, 40 })]
        public void EditRangeOfBars5And6(string Edit, string Range, double[] X, double[] Y)
        {
            Load(Ramp);
            App.Call(C, "Select", false, 0, true);
            // The menu item is checked before its handler runs; the Fill item's text is read from
            // the canvas field gMenuEditFill.
            Item(Menu.Edit, Edit == "Remove" ? CanvasMenu.MenuEditRemove : (string)App.Get(C, "gMenuEditFill")).CheckOn = true;
            // The order matters: start the edit, place bars 5 and 6, choose the range, then apply
            // it with the matching Click handler.
            App.Call(C, "OnEdit" + Edit + "Click", null, EventArgs.Empty);
            PlaceBar(Panels[0], 5, 1.5);
            PlaceBar(Panels[0], 6, 2.5);
            App.Call(C, "OnEdit" + Edit + Range, null, EventArgs.Empty);
            App.Call(C, "OnEdit" + Edit + "Click" + Range, null, EventArgs.Empty);
            GraphData d = Panels[0].Series.GetReferrenceData()[0];
            // Rounding to 9 digits absorbs the small error of the interpolated cut points.
            Assert.Equal(X, d.PlotDataX_Ref.Select(v => Math.Round(v, 9)));
            Assert.Equal(Y, d.PlotDataY_Ref.Select(v => Math.Round(v, 9)));
            // Applying the edit leaves no area selected.
            Assert.False(Panels[0].Series.AreaSelected);
            Key(Keys.Escape);
        }

        [Fact]
        public void OriginToBar5ForTheSyncGroup_AndToTheMarker()
        {
            Load(Ramp);
            // A second graph with points (0, 5) and (4, 9), in sync with the ramp.
            Load("Time,b\r\n0,5\r\n4,9\r\n");
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectSyncOn", null, EventArgs.Empty);
            App.Call(C, "Select", false, 0, true);
            Item(Menu.Edit, CanvasMenu.MenuEditOrigin).CheckOn = true;
            App.Call(C, "OnEditOriginClick", null, EventArgs.Empty);
            PlaceBar(Panels[0], 5, 1);
            App.Call(C, "OnEditOriginClick1", null, EventArgs.Empty);
            // With bar 5 at 1, the ramp's X shifts by -1; the second graph keeps X 0 and 4 while
            // its bar 5 reads 0.
            Assert.Equal(new double[] { -1, 0, 1, 2, 3 }, Panels[0].Series.GetReferrenceData()[0].PlotDataX_Ref);
            Assert.Equal(new double[] { 0, 4 }, Panels[1].Series.GetReferrenceData()[0].PlotDataX_Ref);
            Assert.Equal(0.0, Panels[1].GraphTools.GetTool(5).PlotStart.X);
            Key(Keys.Escape);

            GraphBox Box = Panels[1].GraphBox;
            double[] Hint = (double[])App.Get(Box, "gHintXY_Data");
            // Marker data set to (4, 9), the last point of the second graph.
            Hint[0] = 4; Hint[1] = 9;
            App.Call(Box, "OnHintMarker_OrigXY", null, EventArgs.Empty);
            GraphData b = Panels[1].Series.GetReferrenceData()[0];
            // Moving the origin to the marker shifts both axes: X 0 - 4, 4 - 4 and Y 5 - 9, 9 - 9
            // give -4 and 0.
            Assert.Equal(new double[] { -4, 0 }, b.PlotDataX_Ref);
            Assert.Equal(new double[] { -4, 0 }, b.PlotDataY_Ref);
        }

        [Fact]
        public void DisplayTogglesReachEveryGraph()
        {
            Load(Three);
            MenuButton Grid = Item(Menu.Disp, CanvasMenu.MenuDispGrid), Marker = Item(Menu.Disp, CanvasMenu.MenuDispMarker);
            MenuButton CurV = Item(Menu.Disp, CanvasMenu.MenuDispCurBarV);
            bool OldGrid = Grid.CheckOn, OldMarker = Marker.CheckOn, OldCurV = CurV.CheckOn;
            try
            {
                // Each handler reads the item's CheckOn, so the item is flipped first and the
                // handler then spreads the state to every graph.
                Grid.CheckOn = !OldGrid;
                App.Call(C, "OnDispGrid", Grid, EventArgs.Empty);
                Assert.All(Panels, p => Assert.Equal(!OldGrid, p.GridEnabled));
                Marker.CheckOn = !OldMarker;
                App.Call(C, "OnDispMarker", Marker, EventArgs.Empty);
                Assert.All(Panels, p => Assert.Equal(!OldMarker, p.MarkerEnabled));
                CurV.CheckOn = !OldCurV;
                App.Call(C, "OnDispCurBarV", CurV, EventArgs.Empty);
                Assert.All(Panels, p => Assert.Equal(!OldCurV, p.GraphTools.CurBarV.ShowEnabled));
                Assert.Equal(!OldCurV, GraphInfo.CursorVEnabled);

                AreaScale a = Panels[1].Series.GetCanvasScaleRef();
                double Min = a.PlotMinX, Max = a.PlotMaxX;
                // The second graph is zoomed and moved, so the redraw can be checked to restore
                // its original X range.
                Panels[1].Series.PlotScale(1, 1, 2, 2);
                Panels[1].Series.PlotMove(0.5, 3);
                App.Call(C, "OnDispReDraw", null, EventArgs.Empty);
                Assert.Equal((Min, Max), (a.PlotMinX, a.PlotMaxX));
            }
            finally
            {
                // Restored in finally, so the shared toggles return to their starting state even
                // when an assertion fails.
                Grid.CheckOn = OldGrid; App.Call(C, "OnDispGrid", Grid, EventArgs.Empty);
                Marker.CheckOn = OldMarker; App.Call(C, "OnDispMarker", Marker, EventArgs.Empty);
                CurV.CheckOn = OldCurV; App.Call(C, "OnDispCurBarV", CurV, EventArgs.Empty);
            }
        }

        [Fact]
        public void ClickSelectsASeries_ContextSetsWidthColourMarker_TitleFollows()
        {
            Load(Three);
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            // Selecting all and combining puts a, b and c into one graph, as series 0, 1, 2.
            App.Call(C, "OnSelectComb", null, EventArgs.Empty);
            GraphBox Box = Panels[0].GraphBox;
            AreaScale s = Panels[0].Series.GetCanvasScaleRefAll()[2];
            // Hovering at (1, 200), a point of series c, in that series' own scale, lets
            // SetSeriesSelect pick series 2.
            App.Call(Box, "OnMouseMove", Box, new MouseEventArgs(MouseButtons.None, 0, s.GetPlotToCanvasX(1), s.GetPlotToCanvasY(200), 0));
            Assert.True(Box.SetSeriesSelect());
            Assert.True(Panels[0].Series.GetSeriesSelect(out List<int> Sel));
            Assert.Equal(new List<int> { 2 }, Sel);

            var e = new GraphContext.EventArgsEx { SeriesIndex = Sel, SeriesWidth = new List<int> { 3 }, SeriesColor = new List<Color> { Color.Red }, SeriesMarker = new List<ShapeMarkerStyle> { ShapeMarkerStyle.enSquare } };
            // Width 3, red and square markers are applied only to the indexes in SeriesIndex, so
            // series 1 keeps its width.
            App.Call(Box, "OnSeries", null, e);
            GraphSeries Ser = Panels[0].Series;
            Assert.Equal((3, Color.Red, ShapeMarkerStyle.enSquare), (Ser.GetLineWidth(2), Ser.GetLineColor(2), Ser.GetMarkerStyle(2)));
            Assert.NotEqual(3, Ser.GetLineWidth(1));
            List<TitlePanel> Titles = (List<TitlePanel>)App.Get(C, "gTitlePanel");
            // The title panel's label for series 2 takes the same red.
            Assert.Equal(Color.Red, ((List<TextBoxLabel>)App.Get(Titles[0], "gTextBoxItem"))[2].TextColor);
        }

        [Fact]
        public void DeleteKeyRemovesEverySelectedSeries_MenuRemovesToo_GraphsLeftEmptyClose()
        {
            Load("Time,a,b,c,d\r\n0,1,2,3,4\r\n1,2,3,4,5\r\n");
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectComb", null, EventArgs.Empty);
            // Series b and c are selected, so Delete leaves a and d, in the graph and in its
            // title.
            Panels[0].Series.SetSeriesSelect(1, true);
            Panels[0].Series.SetSeriesSelect(2, true);
            Key(Keys.Delete);
            Assert.Equal(new[] { "a", "d" }, Panels[0].SubTitle);
            List<TitlePanel> Titles = (List<TitlePanel>)App.Get(C, "gTitlePanel");
            Assert.Equal(new[] { "a", "d" }, Titles[0].GetTextItem());
            Panels[0].Series.SetSeriesSelect(1, true);
            // The context-menu remove acts on the selected series d, leaving a.
            App.Call(Panels[0].GraphBox, "OnSeries_Remove", null, EventArgs.Empty);
            Assert.Equal(new[] { "a" }, Panels[0].SubTitle);
            Load(Three);
            // Panel 0 is the earlier graph of a, and panels 1 to 3 are the new graphs of a, b and
            // c. Removing series 0 from the first three empties them, so they close and only the c
            // graph is left.
            Panels[0].Series.SetSeriesSelect(0, true);
            Panels[1].Series.SetSeriesSelect(0, true);
            Panels[2].Series.SetSeriesSelect(0, true);
            Key(Keys.Delete);
            Assert.Equal(new[] { "c" }, Panels.Select(p => p.SubTitle[0]));
        }

        [Theory]
        [InlineData("Time,t\r\n0,5\r\n1,6\r\n", 2)]
        [InlineData("enGraphXYYY,enGraphLogY\r\nTime,t\r\n0,5\r\n1,6\r\n", 1)]
        [InlineData("png", 1)]
        public void SeriesDroppedOnAGraphJoinsIt_RefusedOnOtherAxisTypeOrImage(string Target, int Count)
        {
            Load("Time,s\r\n0,1\r\n1,2\r\n");
            if (Target == "png")
            {
                string Png = Path.Combine(App.NewFolder(), "p.png");
                using (Bitmap b = new Bitmap(8, 8)) { b.Save(Png, System.Drawing.Imaging.ImageFormat.Png); }
                App.Call(C, "ReadFile", (object)new string[] { Png });
            }
            else { Load(Target); }
            // The drag fields are set as if series 0 of the first graph were being dragged.
            Set("gDragSeriesId", 0);
            Set("gDragSeries", Panels[0].Series.GetReferrenceData());
            Set("gDragSeriesCursor", Cursors.Hand);
            GraphBox Box = Panels[1].GraphBox;
            // The cursor is moved to the centre of the second graph's box, the graph the drop is
            // meant for.
            Cursor.Position = Box.PointToScreen(new Point(Box.Width / 2, Box.Height / 2));
            App.Call(C, "OnDragDrop", C, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { "x.ssg" }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            Set("gDragSeriesCursor", null);
            // The drag state is cleared after the drop, so the canvas is not left mid-drag.
            App.Call(C, "CancelSeriesDrag");
            // A plain normal-axis graph takes the series, making 2. A log-Y graph or an image
            // keeps its single item.
            Assert.Equal(Count, Panels[1].Series.Count);
        }

        [Fact]
        public void MessageBarShowsWarningsAndErrors_ErrorsAreLogged_ProgressIsNot()
        {
            Load(Three);
            MessagePanel Bar = (MessagePanel)App.Get(C, "gMessage");
            int Top = Panels[0].Top, Bottom = Panels[2].Bottom;
            EventHandler Recieve = (s, e) => App.Call(C, "RecieveMessage", s, e);
            // Progress messages do not show the bar.
            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 5, Recieve);
            Assert.False(Bar.Visible);
            GraphMessage.SendMessage_Error(GraphMessageType.Mes_Warning, "W1", null, Recieve);
            Assert.True(Bar.Visible);
            Assert.Equal("W1", Bar.Text);
            // Showing the bar shrinks the graph area, so the last panel's bottom moves up.
            Assert.True(Panels[2].Bottom < Bottom);
            string Log = GraphInfo.GetLogFile();
            int Before = File.Exists(Log) ? File.ReadAllText(Log).Length : 0;
            GraphMessage.SendMessage_Error(GraphMessageType.Mes_Error, "Comment:E2 OrgMessage:E3", new Exception("x"), Recieve);
            // An error shows the Comment and OrgMessage parts joined, "E2 E3", and only the text
            // appended since the test started is searched for it in the log.
            Assert.Equal("E2 E3", Bar.Text);
            Assert.Contains("E2 E3", File.ReadAllText(Log).Substring(Before));
            // Once a blink has run to its end, the next message's blink starts with its text shown.
            while (App.Get(Bar, "gBlink") != null) { App.Call(Bar, "OnBlink", null, EventArgs.Empty); }
            GraphMessage.SendMessage_Error(GraphMessageType.Mes_Warning, "W4", null, Recieve);
            App.Call(Bar, "OnBlink", null, EventArgs.Empty);
            Assert.Equal("W4", Bar.Text);
            Bar.Visible = false;
            App.Pump();
            // Hiding the bar gives the graphs their full height back.
            Assert.Equal(Bottom, Panels[2].Bottom);
        }

        [Fact]
        public void TopMenuShowsItsItemsWhenOpenedAgain()
        {
            MenuButton Top = Menu.File;
            App.Call(Top, "OnMouseEnter", Top, EventArgs.Empty);
            App.Call(Top, "OnClickOn", Top, EventArgs.Empty);
            Top.Close();
            App.Call(Top, "OnClickOn", Top, EventArgs.Empty);
            // The pump runs for 100, so the reopened menu has painted before the screen is
            // sampled.
            App.Pump(100);
            using (var Shot = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(Shot)) { g.CopyFromScreen(Top.ChildBackPanel.PointToScreen(new Point(10, 10)), Point.Empty, Shot.Size); }
                Top.Close();
                // A pixel inside the child panel that is not the shadow fill colour shows that
                // items were drawn on the second opening.
                Assert.NotEqual(MenuButtonConst.ShadowFillColor.ToArgb(), Shot.GetPixel(0, 0).ToArgb());
            }
        }

        [Theory]
        [InlineData("OnGridColor")]
        [InlineData("OnBackColor")]
        public void ColourPickedInTheDialogReachesTheGraph(string Handler)
        {
            Load(Three);
            GraphBox Box = Panels[1].GraphBox;
            // The colour handler shows a modal dialog and blocks, so a timer on the UI thread
            // clicks the red base colour (row 1, column 0) while it is open.
            Timer Pick = new Timer { Interval = 200 };
            Pick.Tick += (s, e) =>
            {
                Pick.Stop();
                ColorDialog Dlg = (ColorDialog)App.Get(Box, "gColorDialog");
                CheckButton Red = ((List<List<CheckButton>>)App.Get(Dlg, "gBaseColorObj"))[1][0];
                typeof(ColorDialog).GetMethod("OnClickColorObj", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Dlg, new object[] { Red, EventArgs.Empty });
            };
            Pick.Start();
            App.Call(Box, Handler, null, EventArgs.Empty);
            Pick.Dispose();
            // The main form is enabled again once the dialog ends.
            Assert.True(App.Form.Enabled);
            Color Want = Color.FromArgb(255, 0, 0);
            Color Got = Handler == "OnGridColor" ? Panels[1].Series.GridColor : Panels[1].Series.BackColor;
            Assert.Equal(Want.ToArgb(), Got.ToArgb());
            // Only the graph whose box raised the handler changes colour.
            Assert.NotEqual(Want.ToArgb(), (Handler == "OnGridColor" ? Panels[0].Series.GridColor : Panels[0].Series.BackColor).ToArgb());
            // The box releases its dialog afterwards, leaving gColorDialog null.
            Assert.Null(App.Get(Box, "gColorDialog"));
        }

        [Fact]
        public void NearestOff_BarsStayWherePut_ArrowReadsTheirDistance_HBarsOnSelectedGraph()
        {
            Load(Three);
            MenuButton Nearest = Item(Menu.Measure, CanvasMenu.MenuMesNearest);
            Nearest.CheckOn = false;
            // Nearest is turned off, so dragged bars stay where they are dropped instead of
            // snapping to data.
            App.Call(C, "OnMesNearest", Nearest, EventArgs.Empty);
            try
            {
                Key(Keys.D1); Key(Keys.D2);
                Utility_ToolsBar<GraphBox> T = Panels[0].GraphTools;
                App.Call(C, "OnGraphToolMouseMove", T.MesBarV1, new GraphBox.EventArgsEx { ScreenPos = ScreenAt(Panels[0], 1, 4) });
                App.Call(C, "OnGraphToolMouseMove", T.MesBarV2, new GraphBox.EventArgsEx { ScreenPos = ScreenAt(Panels[0], 2, 0) });
                double X1 = T.MesBarV1.PlotStart.X, X2 = T.MesBarV2.PlotStart.X;
                // Dropped 4 px right of x = 1, bar 1 now sits past 1.0001 rather than at 1.
                Assert.InRange(X1, 1.0001, 1.1);
                // The arrow hint shows the distance between bars 1 and 2, |X2 - X1|, in the hint's
                // digit format.
                Assert.Equal(Math.Abs(X2 - X1).ToString(AppInfo.AppSetting.GetHintDigit()), T.HintMesArrowH.GetText());

                Key(Keys.D3);
                Assert.False(T.MesBarH1.Visible);
                App.Call(C, "Select", false, 0, true);
                // Horizontal bar 1 appears only on the selected graph, here panel 0, and stays
                // hidden on the others.
                Assert.True(T.MesBarH1.Visible);
                Assert.False(Panels[1].GraphTools.MesBarH1.Visible);
            }
            finally
            {
                // Pressing 1, 2 and 3 again hides the bars, and Nearest is turned back on for the
                // tests that rely on snapping.
                Key(Keys.D1); Key(Keys.D2); Key(Keys.D3);
                Nearest.CheckOn = true;
                App.Call(C, "OnMesNearest", Nearest, EventArgs.Empty);
            }
        }
    }
}
