using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BradeRo;
using Xunit;
using static LanreNia.GraphCanvas;

using static LanreNia.Tests.App;

namespace LanreNia.Tests
{
    /// <summary>Selecting, minimizing, removing, combining, colouring and syncing graphs.</summary>
    [ResetProgram]
    public class EditingTests
    {
        private static GraphCanvas C => App.Canvas;


        private static void Click(string Handler, int Id = 0) =>
            App.Call(C, Handler, Titles[Id], new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));

        private static void ClickTitle(int Id)
        {
            Click("OnTitleMouseDown", Id);
            Click("OnTitleMouseUp", Id);
        }

        private const string Three = "Time,a,b,c\r\n0,1,10,100\r\n1,2,20,200\r\n2,3,30,300\r\n";

        [Fact]
        public void TitleClickSelectsAlone_ShiftAdds_SelectAllTakesEvery()
        {
            Load(Three);
            ClickTitle(1);
            Assert.Equal(new[] { false, true, false }, Titles.Select(t => t.Select));
            ClickTitle(0);
            Assert.Equal(new[] { true, false, false }, Titles.Select(t => t.Select));
            App.Call(C, "Select", true, 2, true);
            Assert.Equal(new[] { true, false, true }, Titles.Select(t => t.Select));
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            Assert.True(Titles.All(t => t.Select));

            GraphBox Box = Panels[1].GraphBox;
            var At = new MouseEventArgs(MouseButtons.Left, 1, 5, Box.Height - 5, 0);
            for (int i = 0; i < 2; i++)
            {
                App.Call(Box, "OnMouseDown", Box, At);
                App.Call(Box, "OnMouseUp", Box, At);
                App.Pump(500);
                Assert.Equal(new[] { false, i == 1, false }, Titles.Select(t => t.Select));
            }
        }

        private static List<BoxStyle> Styles => (List<BoxStyle>)App.Get(C, "gStyle");

        [Fact]
        public void MinimizeSelectedThenRestoreByTitleButton()
        {
            Load(Three);
            App.Call(C, "Select", false, 1, true);
            App.Call(C, "Select", true, 2, true);
            App.Call(C, "OnSelectMinimize", null, EventArgs.Empty);
            Assert.Equal(new List<BoxStyle> { BoxStyle.enMaximize, BoxStyle.enMinimize, BoxStyle.enMinimize }, Styles);
            App.Call(C, "OnTitleMaximize", Titles[2], EventArgs.Empty);
            Assert.Equal(new List<BoxStyle> { BoxStyle.enMaximize, BoxStyle.enMinimize, BoxStyle.enMaximize }, Styles);
            App.Call(C, "OnTitleMinimize", Titles[0], EventArgs.Empty);
            Assert.Equal(BoxStyle.enMinimize, Styles[0]);
        }

        [Fact]
        public void DeleteSelectedByMenu_TitleCloseRemovesOnlyItsUnselectedGraph()
        {
            Load(Three);
            App.Call(C, "Select", false, 0, true);
            App.Call(C, "Select", true, 2, true);
            App.Call(C, "OnSelectRemove", null, EventArgs.Empty);
            Assert.Equal(new[] { "b" }, Panels.Select(p => p.SubTitle[0]));
            Load(Three);
            App.Call(C, "Select", false, 0, true);
            App.Call(C, "OnTitleClose", Titles[2], EventArgs.Empty);
            Assert.Equal(new[] { "b", "a", "c" }, Panels.Select(p => p.SubTitle[0]));
            Assert.Equal(new[] { 0, 1, 2, 3 }.Take(3), Panels.Select(p => p.Id));
            App.Call(C, "OnTitleClose", Titles[0], EventArgs.Empty);
            Assert.Equal(new[] { "a", "c" }, Panels.Select(p => p.SubTitle[0]));
        }

        [Fact]
        public void CombineMergesSelectedIntoOnePanel_UnCombineSplitsIt()
        {
            Load(Three);
            App.Call(C, "Select", false, 2, true);
            App.Call(C, "OnSelectSyncOff", null, EventArgs.Empty);
            App.Call(C, "Select", false, 0, true);
            App.Call(C, "Select", true, 2, true);
            App.Call(C, "OnSelectComb", null, EventArgs.Empty);
            Assert.Equal(2, Panels.Count);
            Assert.Equal(new[] { "a", "c" }, Panels[1].SubTitle);
            Assert.Equal(new[] { "a", "c" }, Titles[1].GetTextItem());
            Assert.False(Panels[1].SyncEnabled);
            Assert.True(Panels[0].SyncEnabled);
            App.Call(C, "Select", false, 1, true);
            App.Call(C, "OnSelectUnComb", null, EventArgs.Empty);
            Assert.Equal(new[] { "b", "a", "c" }, Panels.Select(p => p.SubTitle[0]));
        }

        [Fact]
        public void AutoColorGivesEachSeriesThePaletteInTurn()
        {
            Load(Three);
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectComb", null, EventArgs.Empty);
            App.Call(C, "Select", false, 0, true);
            App.Call(C, "OnSelectAutoCol", null, EventArgs.Empty);
            GraphSeries s = Panels[0].Series;
            Assert.Equal(CommonColor.MarkerPalette.Take(3), Enumerable.Range(0, 3).Select(s.GetLineColor));
        }

        [Fact]
        public void SyncGivesTheGroupOneXRange_UnsyncKeepsIt()
        {
            Load(Three);
            Load("Time,d\r\n5,1\r\n9,2\r\n");
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectSyncOff", null, EventArgs.Empty);
            App.Call(C, "Select", false, 0, true);
            App.Call(C, "Select", true, 3, true);
            App.Call(C, "OnSelectSyncOn", null, EventArgs.Empty);
            AreaScale a = Panels[0].Series.GetCanvasScaleRef(), d = Panels[3].Series.GetCanvasScaleRef();
            Assert.Equal((a.PlotMinX, a.PlotMaxX), (d.PlotMinX, d.PlotMaxX));
            Assert.True(a.PlotMinX <= 0 && a.PlotMaxX >= 9);
            Assert.False(Panels[1].SyncEnabled);
        }

        [Fact]
        public void CombineRefusesMixedAxisTypes_AndOneGraph_WithAMessage()
        {
            Load("enGraphXYYY,enGraphNormal,enGraphLogY\r\nTime,a,b\r\n1,1,10\r\n2,2,20\r\n");
            App.Call(C, "Select", false, 0, true);
            App.Call(C, "OnSelectComb", null, EventArgs.Empty);
            Assert.Equal(2, Panels.Count);
            App.Call(C, "OnSelectAll", null, EventArgs.Empty);
            App.Call(C, "OnSelectComb", null, EventArgs.Empty);
            Assert.Equal(2, Panels.Count);
            MessagePanel m = (MessagePanel)App.Get(C, "gMessage");
            Assert.True(m.Visible);
            Assert.StartsWith(GraphError.CheckGraphType, m.Text);
        }
    }
}
