using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BradeRo;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>D12-D18: colours, series, display toggles, measuring bars, origin, range edits, messages.</summary>
    public class DisplayTests : IDisposable
    {
        private static GraphCanvas C => App.Canvas;
        private static List<GraphPanel> Panels => (List<GraphPanel>)App.Get(C, "gGraphPanel");
        private static GraphMenu Menu => (GraphMenu)App.Get(C, "gMenu");

        /// <summary>Graphs from CSV text, through ReadFile as File > Open does.</summary>
        private static void Load(string Csv)
        {
            string File_ = Path.Combine(App.NewFolder(), "a.csv");
            File.WriteAllText(File_, Csv, Encoding.ASCII);
            Assert.True((bool)App.Call(C, "ReadFile", (object)new string[] { File_ }));
        }

        private static void Key(Keys K) => App.Call(C, "OnKeyDown", C, new KeyEventArgs(K));

        private static MenuButton Item(MenuButton Top, string Text) => Top.Child.Find(x => x.Text == Text);

        /// <summary>The screen point Dx pixels right of plot X, near the top of a panel's graph.</summary>
        private static Point ScreenAt(GraphPanel P, double PlotX, int Dx = 0) =>
            P.GraphClientToScreen(new Point(P.Series.GetCanvasScaleRef().GetPlotToCanvasX(PlotX) + Dx, 10));

        public void Dispose()
        {
            App.Call(C, "OnRemoteRemoveAll", null, EventArgs.Empty);
            ((Control)App.Get(C, "gMessage")).Visible = false;
        }

        private const string Three = "Time,a,b,c\r\n0,1,10,100\r\n1,2,20,200\r\n2,3,30,300\r\n";

        [Fact]
        public void D15_Key1ShowsBar1_DragSnapsToNearestAcrossSyncGroup_ArrowNudgesIt()
        {
            Load(Three);
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectSyncOn", null, EventArgs.Empty);
            Key(Keys.D1);
            Assert.True(Item(Menu.Measure, CanvasMenu.MenuMesBarV1).CheckOn);
            Utility_ToolBar Bar = Panels[1].GraphTools.MesBarV1;
            Assert.True(Bar.Visible);

            App.Call(C, "OnGraphToolMouseMove", Bar, new GraphBox.EventArgsEx { ScreenPos = ScreenAt(Panels[1], 1, 4) });
            Assert.All(Panels, p => Assert.Equal(1.0, p.GraphTools.MesBarV1.PlotStart.X, 9));
            Assert.Equal(1.0.ToString(AppInfo.AppSetting.GetHintDigit()), Panels[0].GraphTools.HintMesBarV1.GetText());

            App.Call(Bar, "OnKeyDown", new KeyEventArgs(Keys.Right));
            double X = Bar.PlotStart.X;
            Assert.InRange(X, 1.0001, 1.1);
            Assert.All(Panels, p => Assert.Equal(X, p.GraphTools.MesBarV1.PlotStart.X, 9));
            Key(Keys.D1);
            Assert.False(Bar.Visible);
        }

        private const string Ramp = "Time,a\r\n0,0\r\n1,10\r\n2,20\r\n3,30\r\n4,40\r\n";

        private static void PlaceBar(GraphPanel P, int Id, double X)
        {
            Utility_ToolBar Bar = P.GraphTools.GetTool(Id);
            Bar.SetPlotPosition(new DblPoint(X, Bar.PlotStart.Y), new DblPoint(X, Bar.PlotEnd.Y));
        }

        [Theory]
        [InlineData("Remove", "1L", new double[] { 1.5, 2, 3, 4 }, new double[] { 15, 20, 30, 40 })]
        [InlineData("Remove", "1R", new double[] { 0, 1, 1.5 }, new double[] { 0, 10, 15 })]
        [InlineData("Remove", "12", new double[] { 0, 1, 1.5, 1.5, 2, 3 }, new double[] { 0, 10, 15, 25, 30, 40 })]
        [InlineData("Fill", "1L", new double[] { 0, 1, 1.5, 1.5, 2, 3, 4 }, new double[] { 0, 0, 0, 15, 20, 30, 40 })]
        [InlineData("Fill", "12", new double[] { 0, 1, 1.5, 1.5, 2, 2.5, 2.5, 3, 4 }, new double[] { 0, 10, 15, 0, 0, 0, 25, 30, 40 })]
        public void D17_EditRangeOfBars5And6(string Edit, string Range, double[] X, double[] Y)
        {
            Load(Ramp);
            App.Call(C, "Select", false, 0, true);
            Item(Menu.Edit, Edit == "Remove" ? CanvasMenu.MenuEditRemove : (string)App.Get(C, "gMenuEditFill")).CheckOn = true;
            App.Call(C, "OnEdit" + Edit + "Click", null, EventArgs.Empty);
            PlaceBar(Panels[0], 5, 1.5);
            PlaceBar(Panels[0], 6, 2.5);
            App.Call(C, "OnEdit" + Edit + Range, null, EventArgs.Empty);
            App.Call(C, "OnEdit" + Edit + "Click" + Range, null, EventArgs.Empty);
            GraphData d = Panels[0].Series.GetReferrenceData()[0];
            Assert.Equal(X, d.PlotDataX_Ref.Select(v => Math.Round(v, 9)));
            Assert.Equal(Y, d.PlotDataY_Ref.Select(v => Math.Round(v, 9)));
            Assert.False(Panels[0].Series.AreaSelected);
            Key(Keys.Escape);
        }

        [Fact]
        public void D16_OriginToBar5ForTheSyncGroup_AndToTheMarker()
        {
            Load(Ramp);
            Load("Time,b\r\n0,5\r\n4,9\r\n");
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectSyncOn", null, EventArgs.Empty);
            App.Call(C, "Select", false, 0, true);
            Item(Menu.Edit, CanvasMenu.MenuEditOrigin).CheckOn = true;
            App.Call(C, "OnEditOriginClick", null, EventArgs.Empty);
            PlaceBar(Panels[0], 5, 1);
            App.Call(C, "OnEditOriginClick1", null, EventArgs.Empty);
            Assert.Equal(new double[] { -1, 0, 1, 2, 3 }, Panels[0].Series.GetReferrenceData()[0].PlotDataX_Ref);
            Assert.Equal(new double[] { 0, 4 }, Panels[1].Series.GetReferrenceData()[0].PlotDataX_Ref);
            Assert.Equal(0.0, Panels[1].GraphTools.GetTool(5).PlotStart.X);
            Key(Keys.Escape);

            GraphBox Box = Panels[1].GraphBox;
            double[] Hint = (double[])App.Get(Box, "gHintXY_Data");
            Hint[0] = 4; Hint[1] = 9;
            App.Call(Box, "OnHintMarker_OrigXY", null, EventArgs.Empty);
            GraphData b = Panels[1].Series.GetReferrenceData()[0];
            Assert.Equal(new double[] { -4, 0 }, b.PlotDataX_Ref);
            Assert.Equal(new double[] { -4, 0 }, b.PlotDataY_Ref);
        }

        [Fact]
        public void D14_DisplayTogglesReachEveryGraph()
        {
            Load(Three);
            MenuButton Grid = Item(Menu.Disp, CanvasMenu.MenuDispGrid), Marker = Item(Menu.Disp, CanvasMenu.MenuDispMarker);
            MenuButton CurV = Item(Menu.Disp, CanvasMenu.MenuDispCurBarV);
            bool OldGrid = Grid.CheckOn, OldMarker = Marker.CheckOn, OldCurV = CurV.CheckOn;
            try
            {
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
            }
            finally
            {
                Grid.CheckOn = OldGrid; App.Call(C, "OnDispGrid", Grid, EventArgs.Empty);
                Marker.CheckOn = OldMarker; App.Call(C, "OnDispMarker", Marker, EventArgs.Empty);
                CurV.CheckOn = OldCurV; App.Call(C, "OnDispCurBarV", CurV, EventArgs.Empty);
            }
        }
    }
}
