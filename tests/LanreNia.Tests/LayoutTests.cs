/*
 * Tests of graph layout and view control. They cover drag and wheel panning and zooming across the
 * sync group, edge scrolling by a measurement bar, and axis min, max, unit, colour, font and width
 * handlers. They also cover title edits and title drag reordering, window resize relayout, and
 * magnify columns with separator drags. Each test loads CSV text through the shared App helpers
 * and drives private canvas, panel and box handlers by name. It then checks the plot ranges read
 * back from each panel's canvas scale. Settings that are global, such as axis colours, fonts,
 * widths and scroll direction, are restored in finally blocks so later tests start from the same
 * state.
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
    /// <summary>Layout, magnify, titles, pan/zoom/scroll and the axis menu.</summary>
    [ResetProgram]
    public class LayoutTests
    {
        /// <summary>
        /// The canvas of the running program, read fresh on each use so it follows the instance
        /// that ResetProgram provides for the test.
        /// </summary>
        private static GraphCanvas C => App.Canvas;

        /// <summary>
        /// Builds mouse event arguments with a click count of one; Delta is the wheel amount, where
        /// 120 is one notch.
        /// </summary>
        private static MouseEventArgs Mouse(int X, int Y, MouseButtons B = MouseButtons.Left, int Delta = 0) => new MouseEventArgs(B, 1, X, Y, Delta);

        /// <summary>
        /// Returns graph I's visible X range, rounded to 9 decimals so that tiny floating-point
        /// differences between synced graphs do not break tuple equality.
        /// </summary>
        private static (double, double) RangeX(int I)
        {
            AreaScale s = Panels[I].Series.GetCanvasScaleRef();
            return (Math.Round(s.PlotMinX, 9), Math.Round(s.PlotMaxX, 9));
        }

        /// <summary>
        /// Three series a, b and c sharing one Time column, so loading it gives graphs 0, 1 and 2.
        /// </summary>
        private const string Three = "Time,a,b,c\r\n0,1,10,100\r\n1,2,20,200\r\n2,3,30,300\r\n";

        [Fact]
        public void DragPansTheSyncGroup_WheelZooms_VerticalScrollZoomsYOnly()
        {
            // The second file adds graph 3, whose X range (0 to 2) differs from the first three
            // graphs.
            Load(Three);
            Load("Time,d\r\n0,1\r\n2,2\r\n");
            // Graph 3 is selected, taken out of syncing, and then deselected, so the asserts
            // expect a drag on graph 1 to move graphs 0 to 2 together and leave graph 3 where it
            // was.
            App.Call(C, "Select", false, 3, true);
            App.Call(C, "OnSelectSyncOff", null, EventArgs.Empty);
            App.Call(C, "Select", false, 3, false);
            var Before = RangeX(0);
            GraphBox Box = Panels[1].GraphBox;
            // Dragging from x 200 to x 150 moves the content 50 pixels left, so the visible range
            // should start at a later time.
            App.Call(Box, "OnMouseDown", Box, Mouse(200, 20));
            App.Call(Box, "OnMouseMove", Box, Mouse(150, 20));
            App.Call(Box, "OnMouseUp", Box, Mouse(150, 20));
            // Gives the message loop time to apply the pan to every graph before the ranges are
            // read.
            App.Pump(300);
            Assert.True(RangeX(0).Item1 > Before.Item1);
            Assert.Equal(RangeX(0), RangeX(1));
            Assert.Equal(RangeX(0), RangeX(2));
            Assert.Equal(Before, RangeX(3));

            var Panned = RangeX(0);
            // One wheel notch up over graph 1; the asserts expect a narrower X span that graph 2
            // follows as well.
            App.Call(Box, "OnMouseWheel", Box, Mouse(100, 20, MouseButtons.None, 120));
            App.Pump(500);
            Assert.True(RangeX(0).Item2 - RangeX(0).Item1 < Panned.Item2 - Panned.Item1);
            Assert.Equal(RangeX(0), RangeX(2));

            GraphMenu Menu = (GraphMenu)App.Get(C, "gMenu");
            MenuButton H = Menu.Scroll.Child.Find(x => x.Text == CanvasMenu.MenuScrollH);
            MenuButton V = Menu.Scroll.Child.Find(x => x.Text == CanvasMenu.MenuScrollV);
            // OnScrollV reads both menu checks, so they are set first: horizontal off and vertical
            // on should switch wheel zoom to Y only.
            H.CheckOn = false;
            V.CheckOn = true;
            App.Call(C, "OnScrollV", null, EventArgs.Empty);
            Assert.Equal(ShapeDirection.enVerticalFree, GraphInfo.ScrollDir);
            // Graph 1's X range is kept so the test can show that the next wheel step leaves X
            // alone and shrinks only the Y span.
            var Zoomed = RangeX(1);
            double SpanY = Panels[1].Series.GetCanvasScaleRef().PlotMaxY - Panels[1].Series.GetCanvasScaleRef().PlotMinY;
            App.Call(Box, "OnMouseWheel", Box, Mouse(100, 20, MouseButtons.None, 120));
            App.Pump(500);
            Assert.Equal(Zoomed, RangeX(1));
            Assert.True(Panels[1].Series.GetCanvasScaleRef().PlotMaxY - Panels[1].Series.GetCanvasScaleRef().PlotMinY < SpanY);

            // With vertical unchecked, the handler is expected to fall back to horizontal and
            // check that menu item again.
            V.CheckOn = false;
            App.Call(C, "OnScrollV", null, EventArgs.Empty);
            Assert.Equal(ShapeDirection.enHorizontalFree, GraphInfo.ScrollDir);
            Assert.True(H.CheckOn);
        }

        [Fact]
        public void BarDraggedPastTheEdgeScrollsTheSyncGroup_MinimizedMemberKeepsTheGroupRange()
        {
            Load(Three);
            // All three graphs are synced, then graph 2 is minimized, so the test can check that a
            // minimized member still takes the group's new range.
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectSyncOn", null, EventArgs.Empty);
            App.Call(C, "Select", false, 2, true);
            App.Call(C, "OnSelectMinimize", null, EventArgs.Empty);
            // The D1 key is sent before the bar is used, and the test sends it once more at its
            // end.
            App.Call(C, "OnKeyDown", C, new KeyEventArgs(Keys.D1));
            var Before = RangeX(0);
            Utility_ToolBar Bar = Panels[0].GraphTools.MesBarV1;
            // A point 40 pixels left of the graph's client area, so the bar is dragged past the
            // left edge and the asserts expect the group to scroll toward earlier times.
            Point Left = Panels[0].GraphClientToScreen(new Point(-40, 10));
            App.Call(C, "OnGraphToolMouseMove", Bar, new GraphBox.EventArgsEx { ScreenPos = Left });
            Assert.True(RangeX(0).Item1 < Before.Item1);
            Assert.Equal(RangeX(0), RangeX(1));
            Assert.Equal(RangeX(0), RangeX(2));
            App.Call(C, "OnKeyDown", C, new KeyEventArgs(Keys.D1));
        }

        [Theory]
        [InlineData("OnAxisMinValueX")]
        [InlineData("OnAxisMaxValueX")]
        public void AxisXMinMaxReachTheWholeSyncGroup_CombinedPanelIncluded(string Handler)
        {
            // Series a and b are combined into one panel, graph 0, which holds more than one
            // canvas scale; the later file adds graph 1.
            Load("Time,a,b\r\n0,1,10\r\n1,2,20\r\n2,3,30\r\n");
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectComb", null, EventArgs.Empty);
            Load("Time,c\r\n0,1\r\n2,3\r\n");
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectSyncOn", null, EventArgs.Empty);
            var Before = RangeX(1);
            // A min of 0.5 or a max of 1.5 is applied from graph 1; only the named end should
            // change. For example, with Before = (0, 2), OnAxisMinValueX should give (0.5, 2).
            App.Call(C, Handler, Panels[1], new Utility_AxisMenu.EventArgsEx { MinValue = 0.5, MaxValue = 1.5 });
            var Want = Handler == "OnAxisMinValueX" ? (0.5, Before.Item2) : (Before.Item1, 1.5);
            Assert.Equal(Want, RangeX(1));
            // Every scale of the combined panel must carry the same range, not just its first one.
            foreach (AreaScale s in Panels[0].Series.GetCanvasScaleRefAll())
            {
                Assert.Equal(Want, (Math.Round(s.PlotMinX, 9), Math.Round(s.PlotMaxX, 9)));
            }
        }

        [Fact]
        public void AxisUnitXReachesTheSyncGroup_UnitYOnlyItsGraph_MinYBeyondMaxSlides()
        {
            Load(Three);
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectSyncOn", null, EventArgs.Empty);
            // Graph 0 is deselected after sync is turned on; the asserts still expect the X unit
            // set on graph 2 to reach all three graphs, while the Y unit stays on graph 2.
            App.Call(C, "Select", false, 0, false);
            App.Call(C, "OnAxisUnitX", Panels[2], new Utility_AxisMenu.EventArgsEx { Unit = "ms" });
            Assert.All(Panels, p => Assert.Equal("ms", p.Series.UnitX));
            App.Call(C, "OnAxisUnitY", Panels[2], new Utility_AxisMenu.EventArgsEx { Unit = "V" });
            Assert.Equal(new[] { "", "", "V" }, Panels.Select(p => p.Series.UnitY));
            AreaScale s = Panels[1].Series.GetCanvasScaleRef();
            double Max = s.PlotMaxY, Span = s.PlotMaxY - s.PlotMinY;
            // A Y min above the current max makes the range slide up with its span kept. For
            // example, a range from 0 to 40 with a min of 50 becomes 50 to 90.
            App.Call(C, "OnAxisMinValueY", Panels[1], new Utility_AxisMenu.EventArgsEx { MinValue = Max + 10 });
            s = Panels[1].Series.GetCanvasScaleRef();
            Assert.Equal(Max + 10, s.PlotMinY, 6);
            Assert.Equal(Max + 10 + Span, s.PlotMaxY, 6);
        }

        [Fact]
        public void AxisBackColourAndFont()
        {
            Load(Three);
            Color OldBack = AppInfo.AppSetting.AxisInfoX.BackColor;
            // The font is cloned so its name, size and style stay at hand after the handler
            // replaces the setting's font.
            Font OldFont = (Font)AppInfo.AppSetting.AxisInfoY.TextFont.Clone();
            Color OldText = AppInfo.AppSetting.AxisInfoY.TextColor;
            // These axis settings are global to the program, so the finally block puts them back
            // for the tests that follow.
            try
            {
                App.Call(C, "OnAxisBackColorX", Panels[0], new ColorDialog.EventArgsEx { Color = Color.Pink });
                Assert.Equal(Color.Pink, AppInfo.AppSetting.AxisInfoX.BackColor);
                App.Call(C, "OnAxisBackColorY", Panels[1], new ColorDialog.EventArgsEx { Color = Color.Aqua });
                App.Call(C, "OnAxisFontY", Panels[0], new ToolStrip_FontMenu.EventArgsEx { Name = OldFont.Name, Size = 20, Style = FontStyle.Regular, Color = Color.Red });
                Assert.Equal(20f, AppInfo.AppSetting.AxisInfoY.TextFont.Size);
                // A larger Y axis font changes the common axis width, and every panel and its axis
                // control must take that one value.
                int Wide = (int)App.Get(C, "gAxisY_Width");
                Assert.All(Panels, p => Assert.Equal(Wide, p.AxisY_Width));
                Assert.All(Panels, p => Assert.Equal(Wide, p.GraphAxisY.Width));
            }
            finally
            {
                App.Call(C, "OnAxisBackColorX", Panels[0], new ColorDialog.EventArgsEx { Color = OldBack });
                App.Call(C, "OnAxisFontY", Panels[0], new ToolStrip_FontMenu.EventArgsEx { Name = OldFont.Name, Size = OldFont.Size, Style = OldFont.Style, Color = OldText });
            }
        }

        [Fact]
        public void EditedTitleAndSubtitleReachTheGraphData()
        {
            Load(Three);
            TextBoxLabel Main = (TextBoxLabel)App.Get(Titles[1], "gTextBox");
            Main.Text = "Volt";
            // EditEnd commits the typed text; the asserts expect it to reach graph 1's data, while
            // graph 0 keeps its own subtitle a.
            App.Call(Main, "EditEnd");
            TextBoxLabel Sub = ((List<TextBoxLabel>)App.Get(Titles[1], "gTextBoxItem"))[0];
            Sub.Text = "ch2";
            App.Call(Sub, "EditEnd");
            GraphData d = Panels[1].Series.GetReferrenceData()[0];
            Assert.Equal(("Volt", "ch2"), (d.MainTitle, d.SubTitle));
            Assert.Equal("a", Panels[0].SubTitle[0]);
        }

        [Fact]
        public void TitleDraggedOntoAnotherGraphTakesItsPlace_WindowResizeRelaysOut()
        {
            Load(Three);
            TitlePanel T = Titles[0];
            App.Call(C, "OnTitleMouseDown", T, Mouse(10, 10));
            // The real cursor is placed over graph 2, because the drop target comes from there
            // rather than from the event's coordinates.
            Cursor.Position = C.PointToScreen(new Point(Panels[2].Left + 20, Panels[2].Top + 10));
            App.Call(C, "OnTitleMouseMove", T, Mouse(10, 30));
            App.Call(C, "OnTitleMouseUp", T, Mouse(10, 30));
            // Dropping a on c's place gives the order b, c, a. Ids are renumbered from 0, the
            // title object moves with its graph, and the stacking order and cleared selection are
            // checked next.
            Assert.Equal(new[] { "b", "c", "a" }, Panels.Select(p => p.SubTitle[0]));
            Assert.Equal(new[] { 0, 1, 2 }, Panels.Select(p => p.Id));
            Assert.Same(T, Titles[2]);
            Assert.True(Panels[0].Top < Panels[1].Top && Panels[1].Top < Panels[2].Top);
            Assert.False(T.Select);

            Form F = App.Form;
            int W = F.Width, PanelW = Panels[0].Width;
            try
            {
                // In a single column, the form's extra 100 pixels should all go to each panel. The
                // plot width is the panel width minus the Y axis width.
                F.Width = W + 100;
                App.Pump(100);
                Assert.Equal(PanelW + 100, Panels[0].Width);
                Assert.Equal(Panels[0].Width - Panels[0].AxisY_Width, Panels[0].Series.GetCanvasScaleRef().Width);
            }
            finally { F.Width = W; App.Pump(100); }
        }

        [Fact]
        public void MagnifyPutsTheGraphInAColumnOfItsOwn_SeparatorDragResizesColumns()
        {
            Load(Three);
            GraphBox Box = Panels[1].GraphBox;
            // Setting Zoom and calling OnZoom magnifies graph 1. gRowLineCount becomes {2, 1}:
            // graphs 0 and 2 share the first column, and graph 1 sits alone to the right and is
            // taller.
            Box.Zoom = true;
            App.Call(C, "OnZoom", Box, EventArgs.Empty);
            Assert.Equal(new List<int> { 2, 1 }, (List<int>)App.Get(C, "gRowLineCount"));
            Assert.True(Panels[1].Left > Panels[0].Right);
            Assert.Equal(Panels[0].Left, Panels[2].Left);
            Assert.True(Panels[1].Height > Panels[0].Height);

            ResizeMovePanel Sep = ((List<ResizeMovePanel>)App.Get(C, "gRowSeparator"))[0];
            // A press and release with no movement must not leave any graph hidden for resizing.
            App.Call(C, "OnRowMouseDown", Sep, Mouse(2, 2));
            App.Call(C, "OnRowMouseUp", Sep, Mouse(2, 2));
            Assert.All(Panels, p => Assert.False(p.Series.ResizeHide));
            int ZoomW = Panels[1].Width;
            App.Call(C, "OnRowMouseDown", Sep, Mouse(2, 2));
            // Moving the separator 50 pixels left widens the magnified column by exactly those 50
            // pixels. The move event gets the matching relative x of -48.
            Sep.Left -= 50;
            App.Call(C, "OnRowMouseMove", Sep, Mouse(-48, 2));
            App.Call(C, "OnRowMouseUp", Sep, Mouse(-48, 2));
            Assert.Equal(ZoomW + 50, Panels[1].Width);
            Assert.True(Panels[1].Left > Panels[0].Right);

            // Turning magnify off returns to one column of three graphs of equal width.
            Box.Zoom = false;
            App.Call(C, "OnZoom", Box, EventArgs.Empty);
            Assert.Equal(new List<int> { 3 }, (List<int>)App.Get(C, "gRowLineCount"));
            Assert.Equal(Panels[0].Width, Panels[1].Width);
        }

        [Fact]
        public void AxisEdgeDragResizesTheAxisOfEveryGraph()
        {
            Load(Three);
            int W = Panels[0].GraphAxisY.Width;
            // Graph 1's axis is widened by 30 pixels, and the resize and resize-end handlers are
            // expected to apply that width to every graph and shrink each plot by the same amount.
            Panels[1].GraphAxisY.Width = W + 30;
            App.Call(Panels[1], "OnAxisResizeY", Panels[1].GraphAxisY, EventArgs.Empty);
            App.Call(Panels[1], "OnAxisResizeEndY", Panels[1].GraphAxisY, EventArgs.Empty);
            Assert.All(Panels, p => Assert.Equal(W + 30, p.GraphAxisY.Width));
            Assert.All(Panels, p => Assert.Equal(p.Width - W - 30, p.Series.GetCanvasScaleRef().Width));
            // The old width is set back through the same handlers so the shared axis width is
            // restored.
            Panels[1].GraphAxisY.Width = W;
            App.Call(Panels[1], "OnAxisResizeY", Panels[1].GraphAxisY, EventArgs.Empty);
            App.Call(Panels[1], "OnAxisResizeEndY", Panels[1].GraphAxisY, EventArgs.Empty);
        }

        [Fact]
        public void VerticalPanMovesTheSelectedGraphs_AndShowsThemAgainAfterwards()
        {
            Load(Three);
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectSyncOff", null, EventArgs.Empty);
            // Graph 2 is left out of the selection, so a vertical drag on graph 0 should move
            // graph 1's Y range and not graph 2's.
            App.Call(C, "Select", true, 2, false);
            ShapeDirection Old = GraphInfo.ScrollDir;
            // ScrollDir is global, so it is restored in the finally block.
            GraphInfo.ScrollDir = ShapeDirection.enVerticalFree;
            try
            {
                AreaScale s1 = Panels[1].Series.GetCanvasScaleRef(), s2 = Panels[2].Series.GetCanvasScaleRef();
                double Y1 = s1.PlotMinY, Y2 = s2.PlotMinY;
                GraphBox Box = Panels[0].GraphBox;
                App.Call(Box, "OnMouseDown", Box, Mouse(100, 20));
                App.Call(Box, "OnMouseMove", Box, Mouse(100, 40));
                App.Call(Box, "OnMouseUp", Box, Mouse(100, 40));
                // The long pump lets the pan finish, after which the moved graphs must be visible
                // again and no longer hidden for deforming.
                App.Pump(1000);
                Assert.NotEqual(Y1, s1.PlotMinY);
                Assert.Equal(Y2, s2.PlotMinY);
                Assert.False(Panels[0].DeformHide);
                Assert.False(Panels[1].DeformHide);
            }
            finally { GraphInfo.ScrollDir = Old; }
        }
    }
}
