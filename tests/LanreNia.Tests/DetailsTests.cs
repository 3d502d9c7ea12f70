/*
 * Drives the Details dialog (FormGraphInfo) through its controls and the canvas handlers behind
 * them. Ctl finds a control by name anywhere in the dialog, Click selects every tab holding a
 * button before clicking it, Open writes a CSV and reads it as File > Open does, and
 * AnswerFileDialog fills in and confirms the next modal file dialog from a timer. The dialog is
 * one instance kept on the canvas; tests close it and it stays undisposed for reuse. Settings
 * changed through it are put back, the FFT length to 2048, and Clear is pressed before closing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BradeRo;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>The Details dialog (FormGraphInfo) and the canvas handlers its tabs drive.</summary>
    [ResetProgram]
    public class DetailsTests
    {
        /// <summary>
        /// These are read from the canvas on each use, so they always return the instances it
        /// currently holds.
        /// </summary>
        private static FormGraphInfo Info => (FormGraphInfo)App.Get(App.Canvas, "gFormInfo");
        private static TabControl Tabs => (TabControl)App.Get(Info, "gTab");
        private static List<GraphPanel> Panels => (List<GraphPanel>)App.Get(App.Canvas, "gGraphPanel");
        private static object Menu => App.Get(App.Canvas, "gMenu");

        /// <summary>
        /// Searches nested containers; indexing [0] throws when no control has that name.
        /// </summary>
        private static T Ctl<T>(string Name) where T : Control => (T)Info.Controls.Find(Name, true)[0];

        /// <summary>Clicks a dialog button as a user would: its tab first (hidden buttons ignore clicks).</summary>
        private static void Click(string Name)
        {
            Button Btn = Ctl<Button>(Name);
            // Walks up the parents, selecting every TabPage on the way so nested tabs are shown
            // too; each pump lets the switch be handled before the click.
            for (Control c = Btn; c != null; c = c.Parent)
            {
                if (c is TabPage Page) { Tabs.SelectedTab = Page; App.Pump(); }
            }
            Btn.PerformClick();
            App.Pump();
        }

        /// <summary>Opens a .csv (header lines, then X and Y columns) as File > Open does.</summary>
        private static void Open(string Rows, int Columns)
        {
            string File_ = Path.Combine(App.NewFolder(), "d.csv");
            // Columns counts X as well. With 3 columns the lines are
            // "enGraphXYYY,enGraphNormal,enGraphNormal", ",V,", "Time,s0,s1", so only the first Y
            // column gets a unit.
            string Types = string.Join(",", Enumerable.Repeat("enGraphNormal", Columns - 1));
            string Subs = string.Join(",", Enumerable.Range(0, Columns - 1).Select(i => "s" + i));
            File.WriteAllText(File_, "enGraphXYYY," + Types + "\r\n,V" + new string(',', Columns - 2) + "\r\nTime," + Subs + "\r\n" + Rows, Encoding.ASCII);
            // The return value is not checked, because one test reads a missing file on purpose
            // through the same call.
            App.Call(App.Canvas, "ReadFile", (object)new[] { File_ });
        }

        private static void RemoveAll() => App.Call(App.Canvas, "OnRemoteRemoveAll", null, EventArgs.Empty);

        private static double[] Y(int Panel) => Panels[Panel].Series.GetReferrenceData()[0].PlotDataY_Ref;

        /// <summary>
        /// Calls the canvas's OnConvert directly with the panel's GraphBox as sender, bypassing the
        /// context menu.
        /// </summary>
        private static void Convert(int Panel, GraphConvertType Type) =>
            App.Call(App.Canvas, "OnConvert", Panels[Panel].GraphBox, new GraphEventArgs() { ConvertType = Type });

        /// <summary>Answers the next file dialog with Path, as a user typing it and pressing Save/Open.</summary>
        private static void AnswerFileDialog(string Path_)
        {
            // The dialog's ShowDialog blocks the click that opens it, so a timer on the UI thread
            // keeps polling every 200 ms until a modal form is open, answers it once, and disposes
            // itself.
            Timer t = new Timer() { Interval = 200 };
            t.Tick += (s, e) =>
            {
                Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (d == null) { return; }
                t.Dispose();
                // The editable (DropDown) combo box is the file name box, and the Save or Open
                // button confirms it.
                d.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = Path_;
                d.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
            t.Start();
        }

        /// <summary>
        /// Rows(2, i =&gt; i + "," + i) gives "0,0\r\n1,1\r\n".
        /// </summary>
        private static string Rows(int N, Func<int, string> Row) => string.Concat(Enumerable.Range(0, N).Select(i => Row(i) + "\r\n"));

        [Theory]
        [InlineData("Details")]
        [InlineData("Log")]
        [InlineData("Syncro")]
        public void EachRouteOpensDetailsOnItsTab(string Route)
        {
            Assert.NotNull(App.Form);
            // Starting on another tab proves that each route switches the tab itself.
            Tabs.SelectedIndex = 1;
            string Expected = GraphInfoMenu.MenuConvert;
            switch (Route)
            {
                case "Details": App.Call(Menu, "OnInfoOpening", null, EventArgs.Empty); break;
                case "Log": App.Call(App.Canvas, "OnLogOpen", null, EventArgs.Empty); Expected = GraphInfoMenu.MenuLog; break;
                case "Syncro": App.Call(Menu, "OnSyncroInfo", null, EventArgs.Empty); Expected = GraphInfoMenu.MenuSyncro; break;
            }
            Assert.True(Info.Visible);
            Assert.Equal(Expected, Tabs.SelectedTab.Text);
            Info.Close();
            // Closing only hides the dialog, so the same instance serves later tests.
            Assert.False(Info.IsDisposed);
        }

        [Fact]
        public void UpdatedFftLengthIsUsedByFftAndWrittenToInfoTxt()
        {
            Assert.NotNull(App.Form);
            App.Call(Menu, "OnInfoOpening", null, EventArgs.Empty);
            // 256 points 1 ms apart, so there are enough points for a 64-point FFT.
            Open(Rows(256, i => (i * 0.001) + "," + Math.Sin(i * 0.3)), 2);
            Ctl<TextBox>("FftLength").Text = "64";
            // Ok applies the typed length to the settings.
            Click("Ok");

            Convert(0, GraphConvertType.enFft_Z);
            // 64 / 2 - 1 = 31 bins, bins 1 to 31.
            Assert.Equal(64 / 2 - 1, Y(0).Length);  // bins 1 .. N/2-1
            string InfoTxt = GraphInfo.GetInfoFile();
            // The info file is backed up as bytes, so writing it here does not leave the test's
            // value behind.
            byte[] Before = File.Exists(InfoTxt) ? File.ReadAllBytes(InfoTxt) : null;
            Assert.True(InfoFile.WriteFile());
            // The setting line is the key FftLength, then a tab and 64.
            Assert.Contains(File.ReadAllLines(InfoTxt), l => l.StartsWith("FftLength") && l.EndsWith("\t64"));

            if (Before == null) { File.Delete(InfoTxt); } else { File.WriteAllBytes(InfoTxt, Before); }
            // 2048 is the length the ConversionTests FFT test relies on for 0.5 Hz bins at 1024
            // Hz.
            Ctl<TextBox>("FftLength").Text = "2048";
            Click("Ok");
            RemoveAll();
            Info.Close();
        }

        [Fact]
        public void MathArithmeticAddsSumThenScaledGraph()
        {
            Assert.NotNull(App.Form);
            // Three columns: X = i, s0 = i, s1 = 10i, for i from 0 to 4.
            Open(Rows(5, i => i + "," + i + "," + (10 * i)), 3);
            Convert(0, GraphConvertType.enMath_Arithmetic);
            Assert.Equal(GraphInfoMenu.MenuSeries, Tabs.SelectedTab.Text);

            Ctl<ComboBox>("SeriesCalcA").SelectedIndex = 0;
            Ctl<ComboBox>("SeriesCalcB").SelectedIndex = 1;
            Click("SeriesCalc");
            Assert.Single(Panels);
            // Combining the first two series, i + 10i, gives 0, 11, 22, 33, 44 in the only panel.
            Assert.Equal(new double[] { 0, 11, 22, 33, 44 }, Y(0));

            Ctl<ComboBox>("SeriesConstCalcA").SelectedIndex = 0;
            Ctl<ComboBox>("SeriesConstCalcType").SelectedIndex = 2;
            Ctl<TextBox>("SeriesConstCalcB").Text = "3";
            Click("SeriesConstCalc");
            Assert.Single(Panels);
            // Type index 2 with constant 3 turns 11 into 33, so the row reads 0, 33, 66, 99, 132.
            Assert.Equal(new double[] { 0, 33, 66, 99, 132 }, Y(0));
            RemoveAll();
            Info.Close();
        }

        [Theory]
        [InlineData("Iir")]
        [InlineData("Fir")]
        public void FilterDisplayAddsGainAndPhase(string Kind)
        {
            Assert.NotNull(App.Form);
            App.Call(Menu, "OnInfoOpening", null, EventArgs.Empty);
            // Picks the last sampling choice before showing, so the display uses that rate.
            Ctl<FlowLayoutPanel>("Filter" + Kind + "Sampling").Controls.OfType<RadioButton>().Last().Checked = true;
            Click("Filter" + Kind + "Show");
            // Showing a filter adds two panels, gain first and then phase.
            Assert.Equal(2, Panels.Count);
            Assert.Equal(CommonText.Gain, Panels[0].Series.GetReferrenceData()[0].MainTitle);
            Assert.Equal(CommonText.Phase, Panels[1].Series.GetReferrenceData()[0].MainTitle);
            RemoveAll();
            Click("Clear");
            Info.Close();
        }

        [Fact]
        public void ExportedFilterImportsAsSameUserFilterInContextMenu()
        {
            Assert.NotNull(App.Form);
            App.Call(Menu, "OnInfoOpening", null, EventArgs.Empty);
            string Fil = Path.Combine(App.NewFolder(), "f.fil");
            Ctl<TextBox>("FilterIirCutOff").Text = "100";
            // Cut-off 100 Hz at the second sampling choice; the exported file must reproduce this
            // filter.
            Ctl<FlowLayoutPanel>("FilterIirSampling").Controls.OfType<RadioButton>().ElementAt(1).Checked = true;
            AnswerFileDialog(Fil);
            Click("FilterIirExport");
            Assert.True(File.Exists(Fil));

            AnswerFileDialog(Fil);
            Click("FilterExtraImport");
            string Name = GraphConvertInfo.GetConvertName(GraphConvertType.enFilterIirLowPass);
            // After import, the filter type box shows the IIR low-pass name read back from the
            // file.
            Assert.Equal(Name, Ctl<ComboBox>("FilterExtraType").Text);
            Click("FilterIirShow");
            Click("FilterExtraShow");
            // The built-in and the imported filter each add a gain and a phase panel, making four.
            Assert.Equal(4, Panels.Count);
            // The built-in gain (panel 0) and the imported gain (panel 2) must agree to 4 digits
            // at every point.
            for (int i = 0; i < Y(0).Length; i++) { Assert.Equal(Y(0)[i], Y(2)[i], 4); }

            object Context = App.Get(Panels[0].GraphBox, "gMenuGraph");
            App.Call(Context, "OnOpening", null, EventArgs.Empty);
            ToolStripMenuItem Ex = (ToolStripMenuItem)App.Get(Context, "gConvertFilterEx");
            // Opening the context menu fills its gConvertFilterEx submenu, which must list the
            // imported filter by name.
            Assert.Contains(Ex.DropDownItems.Cast<ToolStripItem>(), x => x.Text == Name);
            RemoveAll();
            Click("Clear");
            Info.Close();
        }

        [Fact]
        public void LogTabShowsFailedFileOpen()
        {
            Assert.NotNull(App.Form);
            string Missing = Path.Combine(App.NewFolder(), "missing.csv");
            // Reading a file that does not exist records the FileExists error, which the Log tab
            // then shows.
            App.Call(App.Canvas, "ReadFile", (object)new[] { Missing });
            App.Call(App.Canvas, "OnLogOpen", null, EventArgs.Empty);
            Assert.Contains(GraphError.FileExists, Ctl<TextBox>("LogText").Text);
            Info.Close();
        }

        /// <summary>
        /// The player's range as its Media Foundation session reports it once playing (0.125-8 in the
        /// stand-in); playback itself does not start here (see the report), so the player is set in.
        /// </summary>
        [Theory]
        [InlineData(10, 8.0, "x8")]
        [InlineData(-10, 0.125, "x0.125")]
        public void SyncroSpeedIsClampedToPlayersRange(int Slider, double Rate, string Shown)
        {
            Assert.NotNull(App.Form);
            object Syncro = App.Get(App.Canvas, "gSyncro");
            AudioPlayer Player = new AudioPlayer(App.Canvas.Handle);
            // The private rate limits are set to 8 and 0.125 on the player, and the player is put
            // into the syncro object, so the slider has a range to clamp to.
            typeof(AudioPlayer).GetField("gFastestTimeRate", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Player, 8f);
            typeof(AudioPlayer).GetField("gSlowestTimeRate", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Player, 0.125f);
            FieldInfo PlayerField = Syncro.GetType().GetField("gSyncroPlayer", BindingFlags.Instance | BindingFlags.NonPublic);
            PlayerField.SetValue(Syncro, Player);

            App.Call(Menu, "OnSyncroInfo", null, EventArgs.Empty);
            Ctl<TrackBar>("SyncroTimeRate").Value = Slider;
            App.Pump();
            // Slider 10 clamps to 8 and slider -10 to 0.125; both are stored in the settings and
            // shown as "x8" or "x0.125".
            Assert.Equal(Rate, AppInfo.AppSetting.SyncroTimeRate);
            Assert.Equal(Shown, Ctl<Label>("SyncroTimeRateValue").Text);

            // The player is taken out of the syncro object before it is disposed, so nothing holds
            // a disposed player.
            PlayerField.SetValue(Syncro, null);
            Player.Dispose();
            Click("Clear");
            Info.Close();
        }

        [Fact]
        public void SyncroVolumeIsKeptWithoutPlayer()
        {
            Assert.NotNull(App.Form);
            App.Call(Menu, "OnSyncroInfo", null, EventArgs.Empty);
            Ctl<TrackBar>("SyncroVolume").Value = 80;
            App.Pump();
            // With no player, a slider value of 80 is still kept in the settings, as 0.8.
            Assert.Equal(0.8, AppInfo.AppSetting.SyncroVolume);
            Click("Clear");
            Info.Close();
        }
    }
}
