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
    /// <summary>D7-D11: layout, magnify, titles, pan/zoom/scroll and the axis menu.</summary>
    public class LayoutTests : IDisposable
    {
        private static GraphCanvas C => App.Canvas;
        private static List<GraphPanel> Panels => (List<GraphPanel>)App.Get(C, "gGraphPanel");
        private static List<TitlePanel> Titles => (List<TitlePanel>)App.Get(C, "gTitlePanel");

        /// <summary>Graphs from CSV text, through ReadFile as File > Open does.</summary>
        private static void Load(string Csv)
        {
            string File_ = Path.Combine(App.NewFolder(), "a.csv");
            File.WriteAllText(File_, Csv, Encoding.ASCII);
            Assert.True((bool)App.Call(C, "ReadFile", (object)new string[] { File_ }));
        }

        private static MouseEventArgs Mouse(int X, int Y, MouseButtons B = MouseButtons.Left, int Delta = 0) => new MouseEventArgs(B, 1, X, Y, Delta);

        private static (double, double) RangeX(int I)
        {
            AreaScale s = Panels[I].Series.GetCanvasScaleRef();
            return (Math.Round(s.PlotMinX, 9), Math.Round(s.PlotMaxX, 9));
        }

        public void Dispose()
        {
            App.Call(C, "OnRemoteRemoveAll", null, EventArgs.Empty);
            ((Control)App.Get(C, "gMessage")).Visible = false;
        }

        private const string Three = "Time,a,b,c\r\n0,1,10,100\r\n1,2,20,200\r\n2,3,30,300\r\n";

        [Fact]
        public void D10_DragPansTheSyncGroup_WheelZooms_VerticalScrollZoomsYOnly()
        {
            Load(Three);
            Load("Time,d\r\n0,1\r\n2,2\r\n");
            App.Call(C, "Select", false, 3, true);
            App.Call(C, "OnSelectSyncOff", null, EventArgs.Empty);
            App.Call(C, "Select", false, 3, false);
            var Before = RangeX(0);
            GraphBox Box = Panels[1].GraphBox;
            App.Call(Box, "OnMouseDown", Box, Mouse(200, 20));
            App.Call(Box, "OnMouseMove", Box, Mouse(150, 20));
            App.Call(Box, "OnMouseUp", Box, Mouse(150, 20));
            App.Pump(300);
            Assert.True(RangeX(0).Item1 > Before.Item1);
            Assert.Equal(RangeX(0), RangeX(1));
            Assert.Equal(RangeX(0), RangeX(2));
            Assert.Equal(Before, RangeX(3));

            var Panned = RangeX(0);
            App.Call(Box, "OnMouseWheel", Box, Mouse(100, 20, MouseButtons.None, 120));
            App.Pump(500);
            Assert.True(RangeX(0).Item2 - RangeX(0).Item1 < Panned.Item2 - Panned.Item1);
            Assert.Equal(RangeX(0), RangeX(2));

            GraphMenu Menu = (GraphMenu)App.Get(C, "gMenu");
            MenuButton H = Menu.Scroll.Child.Find(x => x.Text == CanvasMenu.MenuScrollH);
            MenuButton V = Menu.Scroll.Child.Find(x => x.Text == CanvasMenu.MenuScrollV);
            H.CheckOn = false;
            V.CheckOn = true;
            App.Call(C, "OnScrollV", null, EventArgs.Empty);
            Assert.Equal(ShapeDirection.enVerticalFree, GraphInfo.ScrollDir);
            var Zoomed = RangeX(1);
            double SpanY = Panels[1].Series.GetCanvasScaleRef().PlotMaxY - Panels[1].Series.GetCanvasScaleRef().PlotMinY;
            App.Call(Box, "OnMouseWheel", Box, Mouse(100, 20, MouseButtons.None, 120));
            App.Pump(500);
            Assert.Equal(Zoomed, RangeX(1));
            Assert.True(Panels[1].Series.GetCanvasScaleRef().PlotMaxY - Panels[1].Series.GetCanvasScaleRef().PlotMinY < SpanY);

            V.CheckOn = false;
            App.Call(C, "OnScrollV", null, EventArgs.Empty);
            Assert.Equal(ShapeDirection.enHorizontalFree, GraphInfo.ScrollDir);
            Assert.True(H.CheckOn);
        }

        [Fact]
        public void D10_BarDraggedPastTheEdgeScrollsTheSyncGroup_MinimizedMemberKeepsTheGroupRange()
        {
            Load(Three);
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectSyncOn", null, EventArgs.Empty);
            App.Call(C, "Select", false, 2, true);
            App.Call(C, "OnSelectMinimize", null, EventArgs.Empty);
            App.Call(C, "OnKeyDown", C, new KeyEventArgs(Keys.D1));
            var Before = RangeX(0);
            Utility_ToolBar Bar = Panels[0].GraphTools.MesBarV1;
            Point Left = Panels[0].GraphClientToScreen(new Point(-40, 10));
            App.Call(C, "OnGraphToolMouseMove", Bar, new GraphBox.EventArgsEx { ScreenPos = Left });
            Assert.True(RangeX(0).Item1 < Before.Item1);
            Assert.Equal(RangeX(0), RangeX(1));
            Assert.Equal(RangeX(0), RangeX(2));
            App.Call(C, "OnKeyDown", C, new KeyEventArgs(Keys.D1));
        }
    }
}
