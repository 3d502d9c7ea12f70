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
    }
}
