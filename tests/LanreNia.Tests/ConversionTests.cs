/*
 * Drives each context-menu conversion end to end on graphs read from CSV, then checks the
 * converted series. Csv builds the CSV text. Load writes it to a new folder and reads it through
 * the canvas's ReadFile, so each Y column becomes its own panel. Click opens a panel's context
 * menu and clicks the matching item, and Data takes that panel's single series for the assertions.
 * The constructor snapshots the static conversion settings the tests change, and Dispose removes
 * every graph before writing them back, so each theory row starts from the same settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BradeRo;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>
    /// Conversions of a graph's context menu, clicked as a user clicks them (the menu
    /// opens, the item's Click runs GraphContext → GraphBox → GraphCanvas.OnConvert → GraphPanel →
    /// GraphBox → GraphSeries → Utility_GraphConvert) on graphs read from CSV as File > Open does.
    /// </summary>
    [ResetProgram]
    public class ConversionTests : IDisposable
    {
        /// <summary>
        /// Values of the static GraphInfo and GraphConvertInfo settings taken before the test,
        /// written back in Dispose.
        /// </summary>
        private readonly bool gSelected, gAuto;
        private readonly DecibelType gDecibel;
        private readonly LogProcess gLogMinus;
        private readonly Utility_Fft.Window gWindow;
        private readonly double gThreshold;
        /// <summary>
        /// Cut-offs are copied as plain numbers, so a test that sets CutOff on a filter object does
        /// not change the snapshot.
        /// </summary>
        private readonly double[] gCutOffIir, gCutOffFir;

        public ConversionTests()
        {
            Assert.NotNull(App.Form);
            // Clearing the message bar means that, after a Click, Message holds only that
            // conversion's text; the failure theory matches it with StartsWith.
            Message = "";
            gSelected = GraphInfo.ConvertSelected;
            gDecibel = GraphInfo.FftDecibel;
            gLogMinus = GraphInfo.LogMinus;
            gWindow = GraphConvertInfo.WindowFunction;
            gAuto = GraphConvertInfo.AnaThresholdAuto;
            gThreshold = GraphConvertInfo.AnaThresholdValue;
            gCutOffIir = GraphConvertInfo.FiltersIir.Select(f => f.CutOff).ToArray();
            gCutOffFir = GraphConvertInfo.FiltersFir.Select(f => f.CutOff).ToArray();
        }

        public void Dispose()
        {
            // Every graph is removed first so the next test starts on an empty canvas; Load still
            // returns only the panels added after its own count.
            App.Call(App.Canvas, "OnRemoteRemoveAll", null, EventArgs.Empty);
            GraphInfo.ConvertSelected = gSelected;
            GraphInfo.FftDecibel = gDecibel;
            GraphInfo.LogMinus = gLogMinus;
            GraphConvertInfo.WindowFunction = gWindow;
            GraphConvertInfo.AnaThresholdAuto = gAuto;
            GraphConvertInfo.AnaThresholdValue = gThreshold;
            // Cut-offs are written back by position, which relies on the filter lists keeping
            // their order and length between the constructor and Dispose.
            for (int i = 0; i < gCutOffIir.Length; i++) { GraphConvertInfo.FiltersIir[i].CutOff = gCutOffIir[i]; }
            for (int i = 0; i < gCutOffFir.Length; i++) { GraphConvertInfo.FiltersFir[i].CutOff = gCutOffFir[i]; }
        }

        //----------------------------------------------------------------
        // Pulse/binary
        //----------------------------------------------------------------
        [Fact]
        public void PulseTrainGivesDutyAndFrequency()
        {
            // 100 Hz, high for 3 of every 10 ms (the last column 5 of 10), sampled at 10 kHz; one
            // panel per column.
            List<GraphPanel> p = Load(Csv(1000, 10000, i => i % 100 < 30 ? 1 : 0, i => i % 100 < 30 ? 1 : 0, i => i % 100 < 50 ? 1 : 0));

            // Each column goes to its own panel: 30 of every 100 samples high at 10 kHz is a 10 ms
            // period, so 30 % duty and 100 Hz.
            Click(p[0], GraphConvertType.enBinaryDutyHi);
            Click(p[1], GraphConvertType.enBinaryFreqHi);
            Click(p[2], GraphConvertType.enBinaryFreqBoth);

            GraphData duty = Data(p[0]), freq = Data(p[1]);
            Assert.Equal("[%]", duty.UnitY);
            // The first point is not checked; every later point must show 30 high samples in each
            // 100.
            Assert.All(duty.PlotDataY_Ref.Skip(1), y => Assert.Equal(30, y, 1e-6));
            Assert.Equal("[Hz]", freq.UnitY);
            Assert.All(freq.PlotDataY_Ref.Skip(1), y => Assert.Equal(100, y, 1e-6));
            // The 50 % column gives the same 100 Hz, because the period does not depend on the
            // duty.
            Assert.All(Data(p[2]).PlotDataY_Ref.Skip(1), y => Assert.Equal(100, y, 1e-6));
        }

        [Theory]
        [InlineData(true, 0.0, 0.005)]          // auto threshold: the mid level of a sine
        [InlineData(false, 0.5, 5.0 / 1200)]    // set threshold: sin = 0.5 falling
        public void AnalogToBinaryCutsAtThreshold(bool Auto, double Threshold, double FirstFall)
        {
            // Both threshold settings are set before loading, so the conversion reads them when
            // the item is clicked.
            GraphConvertInfo.AnaThresholdAuto = Auto;
            GraphConvertInfo.AnaThresholdValue = Threshold;
            // 1000 samples at 10 kHz make 0.1 s, ten periods of 100 Hz. At threshold 0 the first
            // fall is at the half period, 5 ms. At 0.5, sin(2π·100·t) falls through 0.5 at phase
            // 5π/6, so t = 5/1200 s ≈ 4.17 ms.
            List<GraphPanel> p = Load(Csv(1000, 10000, i => Math.Sin(2 * Math.PI * 100 * i / 10000.0)));

            Click(p[0], GraphConvertType.enBinaryAnalog);

            GraphData g = Data(p[0]);
            Assert.Equal(DataType.enDataBinaryPulse, g.DataType);
            // The search starts at index 1 to skip the point at t = 0, where sin is 0 and so at or
            // under either threshold.
            int fall = Array.IndexOf(g.PlotDataY_Ref, 0.0, 1);
            // The tolerance is one sample period, 1e-4 s.
            Assert.Equal(FirstFall, g.PlotDataX_Ref[fall], 1e-4);
        }

        [Fact]
        public void NoiseDetectMarksAndNoiseRemoveDropsGlitch()
        {
            // Two pulses with a 50 µs glitch at 10 ms; the noise width is 100 µs.
            List<GraphPanel> p = Load("enGraphXYYY,enGraphNormal,enGraphNormal\r\n,V,V\r\nTime,a,b\r\n"
                + "0,0,0\r\n0.01,1,1\r\n0.01005,0,0\r\n0.0101,1,1\r\n0.02,0,0\r\n0.03,1,1\r\n0.04,0,0\r\n");

            // The dip from 0.01 to 0.01005 lasts 50 µs, shorter than the 100 µs noise width, so it
            // counts as a glitch.
            Click(p[0], GraphConvertType.enBinaryNoiseDetect);
            Click(p[1], GraphConvertType.enBinaryNoiseRemove);

            Assert.Equal(DataType.enDataBinaryPulse, Data(p[0]).DataType);
            // The detected pulse keeps the noise width it was cut with (gNoiseWidth), equal to the
            // current setting.
            Assert.Equal(GraphConvertInfo.NoiseWidth, App.Get(Data(p[0]), "gNoiseWidth"));
            Assert.Equal(8, Data(p[0]).PlotDataX_Ref.Length);
            // Removing the glitch drops the points at 0.01 and 0.01005, so the high level is seen
            // to begin at 0.0101 and the remaining pulse is 0, 1, 0, 1, 0.
            Assert.Equal(new[] { 0, 0.0101, 0.02, 0.03, 0.04 }, Data(p[1]).PlotDataX_Ref);
            Assert.Equal(new double[] { 0, 1, 0, 1, 0 }, Data(p[1]).PlotDataY_Ref);
        }

        //----------------------------------------------------------------
        // Log
        //----------------------------------------------------------------
        [Theory]
        [InlineData(LogProcess.enDataThrough, new[] { 1.0, 3, -1 }, "ConvertLogMinusThrough")]
        [InlineData(LogProcess.enMinimum, new[] { 1.0, -12, 3, -1 }, "ConvertLogMinusMinimum")]
        [InlineData(LogProcess.enError, new[] { 10.0, -100, 1000, 0.1 }, null)]
        public void LogOfNegativeValuesFollowsLogMinus(LogProcess Mode, double[] Y, string Warning)
        {
            GraphInfo.LogMinus = Mode;
            // The values 10, -100, 1000, 0.1 give log10 values of 1, (negative), 3, -1, with X at
            // 0, 1, 2, 3 from a sampling rate of 1. Through drops the negative point, Minimum puts
            // -12 in its place, and Error leaves the data and the axis type unchanged.
            List<GraphPanel> p = Load(Csv(4, 1, i => new[] { 10, -100, 1000, 0.1 }[i]));

            Click(p[0], GraphConvertType.enLogY);

            GraphData g = Data(p[0]);
            // Rounding to 6 digits absorbs the small error of log10 on values such as 0.1.
            Assert.Equal(Y, g.PlotDataY_Ref.Select(y => Math.Round(y, 6)));
            if (Warning != null)
            {
                Assert.Equal(GraphType.enGraphLogY, g.GraphType);
                // The expected warning text is read from the GraphWarning property named in the
                // row.
                Assert.Equal(typeof(GraphWarning).GetProperty(Warning).GetValue(null), Message);
            }
            else
            {
                Assert.Equal(GraphType.enGraphNormal, g.GraphType);
                Assert.StartsWith(GraphError.LogMinusErr, Message);
            }
        }

        //----------------------------------------------------------------
        // FFT
        //----------------------------------------------------------------
        [Fact]
        public void FftPeakAtSineFrequencyInDecibels()
        {
            GraphConvertInfo.WindowFunction = Utility_Fft.Window.enHanning;
            // With power-spectrum decibels and a Hanning window, the expected peak level is the
            // one worked out below.
            GraphInfo.FftDecibel = DecibelType.enPowerSpectram;
            // 50 Hz, amplitude 1, 1024 Hz sampling: bins are 0.5 Hz apart and 50 Hz is bin 100.
            List<GraphPanel> p = Load(Csv(4096, 1024, i => Math.Sin(2 * Math.PI * 50 * i / 1024.0)));

            Click(p[0], GraphConvertType.enFft_Z);

            GraphData g = Data(p[0]);
            int peak = Array.IndexOf(g.PlotDataY_Ref, g.PlotDataY_Ref.Max());
            Assert.Equal(GraphType.enGraphLogX, g.GraphType);
            // The result is on a log-X axis, so X holds log10 of the frequency and 10^X gives Hz
            // back.
            Assert.Equal(50, Math.Pow(10, g.PlotDataX_Ref[peak]), 1e-6);
            // One-sided amplitude 1/2 times the Hanning coherent gain 1/2: 20 log10(1/4) dB.
            Assert.Equal(20 * Math.Log10(0.25), g.PlotDataY_Ref[peak], 0.05);
            Assert.Equal("[dB]", g.UnitY);
        }

        //----------------------------------------------------------------
        // Sound level
        //----------------------------------------------------------------
        [Fact]
        public void SoundLevelOfToneWithAndWithoutAWeighting()
        {
            // 100 Hz, amplitude 1 Pa, 40 kHz for 0.5 s: Lz = 20 log10(0.7071 / 20 µPa) = 90.97 dB,
            // A-weighting at 100 Hz is -19.1 dB.
            List<GraphPanel> p = Load(Csv(20000, 40000, i => Math.Sin(2 * Math.PI * 100 * i / 40000.0), i => Math.Sin(2 * Math.PI * 100 * i / 40000.0)));

            Click(p[0], GraphConvertType.enSoundLzFast);
            Click(p[1], GraphConvertType.enSoundLaFast);

            // The last point, 0.5 s in, is used so the running level has settled; the Z-weighted
            // level must lie within -0.2/+0.1 dB of 90.97.
            Assert.InRange(Data(p[0]).PlotDataY_Ref.Last(), 90.97 - 0.2, 90.97 + 0.1);
            // A-weighted level: 90.97 - 19.1 = 71.87 dB, within ±0.5.
            Assert.InRange(Data(p[1]).PlotDataY_Ref.Last(), 90.97 - 19.1 - 0.5, 90.97 - 19.1 + 0.5);
            Assert.Equal("[dB]", Data(p[1]).UnitY);
        }

        //----------------------------------------------------------------
        // Wavelet
        //----------------------------------------------------------------
        [Fact]
        public void WaveletPeaksAtToneFrequency()
        {
            // Rows are 2^(k/3) / (256 × 1/8000 s) = 31.25 Hz × 2^(k/3); 125 Hz is row 6.
            List<GraphPanel> p = Load(Csv(2048, 8000, i => Math.Sin(2 * Math.PI * 125 * i / 8000.0)));

            Click(p[0], GraphConvertType.enWavelet_Z);

            GraphData g = Data(p[0]);
            Assert.Equal(DataType.enDataWavelet, g.DataType);
            // A wavelet result cannot be converted again, so its series reports not Convertible.
            Assert.False(p[0].Series.Convertible);
            object w = App.Get(g, "gWavelet");
            double[] f = (double[])App.Get(w, "gPlotDataY");
            double[,] z = (double[,])App.Get(w, "gDataZ");
            // z is indexed [time sample, row]; column 1152 is a time point well inside the 2048
            // samples, away from both ends. The row with the largest value there is the tone's
            // row.
            int row = Enumerable.Range(0, f.Length).OrderByDescending(k => z[1152, k]).First();
            // The row frequencies in gPlotDataY are stored as log10, so the check is against
            // log10(125) to 6 digits.
            Assert.Equal(Math.Log10(125), f[row], 6);
        }

        //----------------------------------------------------------------
        // IIR and FIR filters
        //----------------------------------------------------------------
        [Theory]
        [InlineData(GraphConvertType.enFilterIirLowPass, 50, 1000)]
        [InlineData(GraphConvertType.enFilterFirLowPass, 500, 2500)]
        public void LowPassDampsToneAboveCutOff(GraphConvertType Type, int CutOff, double Tone)
        {
            // DC 1 plus a tone of amplitude 1, 10 kHz for 0.2 s.
            List<GraphPanel> p = Load(Csv(2000, 10000, i => 1 + Math.Sin(2 * Math.PI * Tone * i / 10000.0)));

            // The cut-off is passed as the item's Value, which picks the menu item carrying that
            // cut-off under the filter's own submenu.
            Click(p[0], Type, CutOff);

            // The first 1000 samples, 0.1 s, are skipped so the filter's start-up is not checked.
            double[] y = Data(p[0]).PlotDataY_Ref.Skip(1000).ToArray();
            Assert.Equal(2000, Data(p[0]).PlotDataY_Ref.Length);
            // The ripple must fall from the input's 2 peak-to-peak to at most 0.02, while the mean
            // of 1 passes through.
            Assert.InRange(y.Max() - y.Min(), 0, 0.02);
            Assert.Equal(1, y.Average(), 0.01);
        }

        //----------------------------------------------------------------
        // User filter
        //----------------------------------------------------------------
        [Theory]
        [InlineData("FIR", "0.2,0.2,0.2,0.2,0.2", null, 0.2)]           // 5-tap moving average
        [InlineData("IIR", "1,-0.5", "0.5,0", 0.5)]                     // y = 0.5 x + 0.5 y[n-1]
        public void ImportedFilterConvertsFromItsMenuItem(string Kind, string A, string B, double First)
        {
            // The lines written are the filter's name, 1000, the kind, and the coefficient line or
            // lines; the name is the text its menu item is found by.
            string File_ = Path.Combine(App.NewFolder(), "u.fil");
            // Only the IIR row has a second coefficient line.
            File.WriteAllText(File_, "User" + Kind + "\r\n1000\r\n" + Kind + "\r\n" + A + "\r\n" + (B == null ? "" : B + "\r\n"));
            Assert.True(UtilityGraph.ReadFilterFile(new[] { File_ }, out List<FilterExtra> Filters, null));
            GraphConvertInfo.AddFilterExtra(Filters);
            try
            {
                List<GraphPanel> p = Load(Csv(100, 1000, i => 1));

                // Value -1 keeps the type's own item value, and Text picks the user filter by its
                // name.
                Click(p[0], GraphConvertType.enFilterExtra, -1, "User" + Kind);

                double[] y = Data(p[0]).PlotDataY_Ref;
                // On a constant 1 from rest, the 5-tap average starts at 0.2, and y = 0.5 x + 0.5
                // y[n-1] starts at 0.5, then 0.75, 0.875. Both reach 1 by the 100th sample, where
                // 1 - 0.5^100 is within 1e-9.
                Assert.Equal(First, y[0], 1e-9);
                Assert.Equal(1, y.Last(), 1e-9);
            }
            finally
            {
                // Removed in finally, so the imported filter never stays in other tests' context
                // menus even when an assertion fails.
                GraphConvertInfo.RemoveFilterExtra("User" + Kind);
            }
        }

        //----------------------------------------------------------------
        // Calculus
        //----------------------------------------------------------------
        [Theory]
        [InlineData(GraphConvertType.enMath_TimeIntegral, 2 * 0.99)]   // ∫ 2 dt from 0 to 0.99 s
        [InlineData(GraphConvertType.enMath_TimeDiff, 0)]
        [InlineData(GraphConvertType.enMath_Integral, 200)]            // 100 samples of 2
        [InlineData(GraphConvertType.enMath_Diff, 0)]
        public void CalculusOfConstant(GraphConvertType Type, double Last)
        {
            // 100 samples of 2 at 100 Hz give X from 0 to 0.99 s. Time integral: 2 × 0.99 = 1.98.
            // Sample sum: 100 × 2 = 200. Both differences: 0.
            List<GraphPanel> p = Load(Csv(100, 100, i => 2));

            Click(p[0], Type);

            Assert.Equal(Last, Data(p[0]).PlotDataY_Ref.Last(), 1e-9);
        }

        //----------------------------------------------------------------
        // Decimate
        //----------------------------------------------------------------
        [Fact]
        public void DecimateByTenKeepsEnvelopeInOrder()
        {
            // 1000 samples make 25 sections of 40; each gives at most first, min, max and last.
            List<GraphPanel> p = Load(Csv(1000, 1000, i => Math.Sin(2 * Math.PI * 7 * i / 1000.0)));

            // The value 10 picks the decimation item directly; it skips the parent-name check in
            // Click.
            Click(p[0], GraphConvertType.enDecimate, 10);

            double[] x = Data(p[0]).PlotDataX_Ref, y = Data(p[0]).PlotDataY_Ref;
            // 25 sections at up to four points each give at most 100, and each gives at least two.
            Assert.InRange(x.Length, 50, 100);
            Assert.Equal(0, x[0]);
            // The first and last samples, at 0 and 999/1000 s, are kept.
            Assert.Equal(0.999, x.Last(), 1e-9);
            // X must rise strictly, so the points taken from each section come out in time order.
            Assert.All(x.Zip(x.Skip(1), (a, b) => b - a), d => Assert.True(d > 0));
            // Keeping the minimum and maximum of each section preserves the sine's peaks of ±1 to
            // 1e-3.
            Assert.Equal(1, y.Max(), 1e-3);
            Assert.Equal(-1, y.Min(), 1e-3);
        }

        //----------------------------------------------------------------
        // Batch conversion
        //----------------------------------------------------------------
        [Theory]
        [InlineData(true, 200)]
        [InlineData(false, 2)]
        public void ConvertSelectedConvertsEverySelectedGraph(bool Selected, double SecondLast)
        {
            GraphInfo.ConvertSelected = Selected;
            List<GraphPanel> p = Load(Csv(100, 100, i => 2, i => 2));
            // Both panels are selected, so ConvertSelected decides whether the second is converted
            // too.
            App.Call(App.Canvas, "SelectAll", true);

            Click(p[0], GraphConvertType.enMath_Integral);

            // The clicked graph is always integrated, to 100 × 2 = 200. The second becomes 200
            // only when ConvertSelected is on, and otherwise keeps its last value of 2.
            Assert.Equal(200, Data(p[0]).PlotDataY_Ref.Last());
            Assert.Equal(SecondLast, Data(p[1]).PlotDataY_Ref.Last());
        }

        //----------------------------------------------------------------
        // Branches: too-short series, cut-off over Nyquist, nothing left, low sampling rate
        //----------------------------------------------------------------
        [Theory]
        [InlineData(GraphConvertType.enFft_Z, -1, 1, "GetInterval", false)]
        [InlineData(GraphConvertType.enDecimate, 10, 1, "GetInterval", false)]
        [InlineData(GraphConvertType.enWavelet_Z, -1, 100, "CheckLength", false)]
        [InlineData(GraphConvertType.enFilterIirLowPass, 500, 100, "SamplingFisTooLow", false)]
        [InlineData(GraphConvertType.enLogXY, -1, 100, "NoConvertData", false)]
        [InlineData(GraphConvertType.enBinaryDutyHi, -1, 100, "GetBinaryWidth", false)]
        [InlineData(GraphConvertType.enFft_Z, -1, 100, "ConvertLowSamplingDft", true)]
        [InlineData(GraphConvertType.enSoundLaSlow, -1, 100, "ConvertLowFreq", true)]
        public void FailuresKeepTheSeriesAndWarningsConvert(GraphConvertType Type, int Value, int N, string Text, bool Converted)
        {
            // DataThrough makes the log conversion drop every negative point instead of stopping
            // with LogMinusErr; with all values negative, nothing is left and NoConvertData is
            // reported.
            GraphInfo.LogMinus = LogProcess.enDataThrough;
            // Y is -1, -2, … at 1 kHz, so Y[0] is -1 until a conversion changes it. One sample is
            // too short for FFT or decimation, and the series is never positive, so no high width
            // exists. A 500 Hz cut-off at 1 kHz sampling sits at half the sampling rate.
            List<GraphPanel> p = Load(Csv(N, 1000, i => -1 - i));

            Click(p[0], Type, Value);

            // SamplingFisTooLow is a method taking formatted frequencies. Every other text is a
            // static property, looked up on GraphError first and then on GraphWarning.
            string Expected = Text == "SamplingFisTooLow" ? GraphError.SamplingFisTooLow(Utility.GetStrFreq(500), Utility.GetStrFreq(1000))
                : (string)(typeof(GraphError).GetProperty(Text) ?? typeof(GraphWarning).GetProperty(Text)).GetValue(null);
            Assert.StartsWith(Expected, Message);
            // Errors leave the series untouched, while warning rows still convert; this is told
            // apart by whether Y[0] still reads -1.
            Assert.Equal(Converted, Data(p[0]).PlotDataY_Ref[0] != -1);
        }

        //----------------------------------------------------------------
        // Helpers
        //----------------------------------------------------------------
        private static string Message
        {
            // The text comes from the canvas's message bar field gMessage.
            get { return ((MessagePanel)App.Get(App.Canvas, "gMessage")).Text; }
            set { ((MessagePanel)App.Get(App.Canvas, "gMessage")).Text = value; }
        }

        /// <summary>CSV text of columns sampled at Fs, one panel per column.</summary>
        private static string Csv(int N, double Fs, params Func<int, double>[] Columns)
        {
            // The lines are the axis types (XYYY, then one Normal per column), then the units (X
            // empty, V per column), then the names Time, ch0, ch1, …
            StringBuilder s = new StringBuilder("enGraphXYYY" + string.Concat(Columns.Select(c => ",enGraphNormal")) + "\r\n"
                + string.Concat(Columns.Select(c => ",V")) + "\r\nTime" + string.Concat(Columns.Select((c, i) => ",ch" + i)) + "\r\n");
            for (int i = 0; i < N; i++)
            {
                // X is i / Fs, written with "R" so the text reads back to the same double; with N
                // = 4 and Fs = 1 the rows start 0, 1, 2, 3.
                s.Append((i / Fs).ToString("R"));
                foreach (var c in Columns) { s.Append(',').Append(c(i).ToString("R")); }
                s.Append("\r\n");
            }
            return s.ToString();
        }

        /// <summary>Reads the CSV through the canvas as File > Open does; returns the new panels.</summary>
        private static List<GraphPanel> Load(string Text)
        {
            List<GraphPanel> All = (List<GraphPanel>)App.Get(App.Canvas, "gGraphPanel");
            // Counting the panels first lets Load return only the panels this file added, even if
            // others are still open.
            int Before = All.Count;
            string File_ = Path.Combine(App.NewFolder(), "c.csv");
            File.WriteAllText(File_, Text, Encoding.ASCII);
            // ReadFile must report success, or the test fails here, before any conversion.
            Assert.True((bool)App.Call(App.Canvas, "ReadFile", new object[] { new[] { File_ } }));
            return All.Skip(Before).ToList();
        }

        /// <summary>
        /// Single fails the test if the panel holds anything but exactly one series.
        /// </summary>
        private static GraphData Data(GraphPanel Panel) => Panel.Series.GetReferrenceData().Single();

        /// <summary>
        /// Opens the panel's graph context menu and clicks the item of the conversion: Value is the
        /// item's value when not the type's own (cut-off, decimation), Text picks a user filter.
        /// </summary>
        private static void Click(GraphPanel Panel, GraphConvertType Type, int Value = -1, string Text = null)
        {
            ContextMenuStrip Menu = (ContextMenuStrip)App.Get(App.Get(Panel, "gGraphBox"), "gMenuGraph");
            // Raising OnOpening builds the menu items' values and enabled states as opening the
            // menu does.
            App.Call(Menu, "OnOpening", Menu, new System.ComponentModel.CancelEventArgs());
            string Group = GraphConvertInfo.GetConvertGroup(Type);
            string Name = GraphConvertInfo.GetConvertName(Type);
            // A match is a leaf item in the conversion's group, with the type's value or the given
            // Value, and the given Text if any. When a Value is given, the parent submenu must
            // carry the conversion's name, because the same cut-off can appear under several
            // filters; decimation items are exempt.
            ToolStripMenuEx Item = Items(Menu.Items).FirstOrDefault(x => x.DropDownItems.Count == 0 && x.Name == Group
                && x.Value == (Value < 0 ? (int)Type : Value)
                && (Text == null || x.Text == Text)
                && (Value < 0 || Type == GraphConvertType.enDecimate || ((ToolStripMenuEx)x.OwnerItem).Text == Name));
            Assert.NotNull(Item);
            // Both the item and its submenu must be enabled, as a user could not click it
            // otherwise.
            Assert.True(Item.Enabled && ((ToolStripMenuEx)Item.OwnerItem).Enabled);
            Item.PerformClick();
            // Pumping lets any work the click queued on the UI thread finish before the
            // assertions.
            App.Pump();
        }

        /// <summary>
        /// Walks the menu depth first, yielding each item before the items of its drop-down.
        /// </summary>
        private static IEnumerable<ToolStripMenuEx> Items(ToolStripItemCollection List)
        {
            foreach (ToolStripMenuEx m in List.OfType<ToolStripMenuEx>())
            {
                yield return m;
                foreach (ToolStripMenuEx c in Items(m.DropDownItems)) { yield return c; }
            }
        }
    }
}
