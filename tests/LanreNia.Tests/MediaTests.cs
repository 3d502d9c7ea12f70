/*
 * Drives the loaded program's canvas handlers in-process on media files that ffmpeg generates, and
 * compares what the program reads, shows, plays and writes against ffmpeg's own decoding. Audio
 * tests check per-channel samples and rates. Video tests move the seek bar and wait for the
 * panel's bitmap to show the expected frame, which ShownFrame recovers from a pixel's brightness.
 * Settings such as MediaDataPCM are restored in finally blocks, and Clear removes every panel so
 * the next test starts from an empty canvas.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BradeRo;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>
    /// Audio files, video panels and synced playback, through the canvas
    /// handlers and the Media Foundation stand-in. The inputs are made with ffmpeg.
    /// </summary>
    [ResetProgram]
    public class MediaTests
    {
        /// <summary>Stereo 440 Hz sine, R = -0.5 L.</summary>
        private const string Stereo = "-f lavfi -i \"sine=frequency=440:duration={0}\" -af \"pan=stereo|c0=c0|c1=-0.5*c0\" ";
        /// <summary>2 s at 10 fps, 64x48; frame N has luma 16 + 10 N.</summary>
        private const string Frames = "-f lavfi -i \"nullsrc=s=64x48:r=10:d=2,geq=lum='N*10+16':cb=128:cr=128\" ";

        /// <summary>
        /// Covers three containers and two sample rates, with mp3 at both rates.
        /// </summary>
        [Theory]
        [InlineData("a.wav", 44100)]
        [InlineData("a.mp3", 44100)]
        [InlineData("a.mp3", 16000)]
        [InlineData("a.m4a", 16000)]
        public void OpenAudioMakesLeftRightGraphsWithTheFileSamples(string Name, int Rate)
        {
            string File_ = Path.Combine(App.NewFolder(), Name);
            // 0.5 s of the stereo sine, resampled to Rate, e.g. "-ar 16000 …/a.m4a".
            Ffmpeg(string.Format(Stereo, 0.5) + "-ar " + Rate + " " + File_);
            // The reference is ffmpeg's own decode of the same file, so codec loss is present on
            // both sides.
            float[] Expected = Decode(File_);
            try
            {
                // ReadFile takes a string[], which is wrapped in an object[] so it arrives as one
                // argument.
                Assert.True((bool)App.Call(App.Canvas, "ReadFile", new object[] { new[] { File_ } }));

                Assert.Equal(2, App.Panels.Count);
                for (int ch = 0; ch < 2; ch++)
                {
                    GraphData Data = App.Panels[ch].Series.GetReferrenceData()[0];
                    Assert.Equal(ch == 0 ? "L" : "R", Data.SubTitle);
                    Assert.Equal(Name, Data.MainTitle);
                    Assert.Equal(Rate, Data.SamplingF);
                    // Expected is interleaved, so its length over 2 is the per-channel count.
                    Assert.Equal(Expected.Length / 2, Data.PlotDataY_Ref.Length);
                    // X is in seconds: sample 1000 at 16000 Hz is at 0.0625 s, and at 44100 Hz it
                    // is about 0.0226757 s.
                    Assert.Equal(1000.0 / Rate, Data.PlotDataX_Ref[1000], 9);
                    for (int i = 0; i < Data.PlotDataY_Ref.Length; i++)
                    {
                        // Interleaved index 2i+ch: sample 3 of R is Expected[7].
                        Assert.Equal(Expected[2 * i + ch], Data.PlotDataY_Ref[i], 6);
                    }
                }
            }
            finally
            {
                Clear();
            }
        }

        /// <summary>With MediaDataPCM set the reader asks for PCM at the file's own depth.</summary>
        [Theory]
        [InlineData("pcm_u8")]
        [InlineData("pcm_s16le")]
        [InlineData("pcm_s24le")]
        [InlineData("pcm_s32le")]
        public void PcmModeReadsEveryDepthAsTheFileSamples(string Codec)
        {
            string File_ = Path.Combine(App.NewFolder(), "a.wav");
            // 0.1 s at each codec's bit depth, from 8-bit unsigned up to 32-bit.
            Ffmpeg(string.Format(Stereo, 0.1) + "-c:a " + Codec + " " + File_);
            float[] Expected = Decode(File_);
            bool OldPcm = GraphConvertInfo.MediaDataPCM;
            try
            {
                GraphConvertInfo.MediaDataPCM = true;
                // The reader is called directly. The null argument leaves out the canvas.
                Assert.True(UtilityGraph.ReadFile(File_, out List<GraphData> Graphs, null));
                Assert.Equal(2, Graphs.Count);
                for (int i = 0; i < Expected.Length; i++)
                {
                    // Sample i is channel i % 2 at position i / 2, so i = 7 is R[3]. The 1e-4
                    // limit works even for 8-bit because ffmpeg decodes the same quantised values.
                    Assert.True(Math.Abs(Expected[i] - Graphs[i % 2].PlotDataY_Ref[i / 2]) < 1e-4, "sample " + i);
                }
            }
            finally
            {
                GraphConvertInfo.MediaDataPCM = OldPcm;
            }
        }

        /// <summary>Select All, then Save(Selected) as .wav: the series are summed into one channel.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SaveSelectedAsWavReadsBackTheSummedSamples(bool Pcm)
        {
            string Dir = App.NewFolder();
            string Source = Path.Combine(Dir, "a.wav"), Saved = Path.Combine(Dir, "saved.wav");
            Ffmpeg(string.Format(Stereo, 0.2) + Source);
            bool OldPcm = GraphConvertInfo.MediaDataPCM;
            try
            {
                // The file is read before MediaDataPCM is changed, so only the write below depends
                // on Pcm.
                Assert.True((bool)App.Call(App.Canvas, "ReadFile", new object[] { new[] { Source } }));
                double[] L = App.Panels[0].Series.GetReferrenceData()[0].PlotDataY_Ref;
                double[] R = App.Panels[1].Series.GetReferrenceData()[0].PlotDataY_Ref;
                App.Call(App.Canvas, "SelectAll", true);
                GraphConvertInfo.MediaDataPCM = Pcm;

                // GetSelectedGraphIndex's result is handed straight to WriteFile as the set of
                // series to save.
                Assert.True((bool)App.Call(App.Canvas, "WriteFile", Saved, App.Call(App.Canvas, "GetSelectedGraphIndex"), false));

                Assert.True(UtilityGraph.ReadFile(Saved, out List<GraphData> Back, null));
                double[] Y = Assert.Single(Back).PlotDataY_Ref;
                Assert.Equal(L.Length, Y.Length);
                // PCM is written peak-normalised to 16 bits; float as it is.
                double Peak = Pcm ? L.Zip(R, (l, r) => Math.Abs((float)(l + r))).Max() : 1.0;
                // With R = -0.5 L, the sum is 0.5 L. If the largest |L+R| is 0.5, a sum of 0.25 is
                // expected back as 0.5 in PCM mode and as 0.25 in float mode. The PCM limit is one
                // 16-bit step.
                for (int i = 0; i < Y.Length; i++)
                {
                    Assert.True(Math.Abs((float)(L[i] + R[i]) / Peak - Y[i]) < (Pcm ? 1.0 / 32767 : 1e-7), "sample " + i);
                }
            }
            finally
            {
                GraphConvertInfo.MediaDataPCM = OldPcm;
                Clear();
            }
        }

        /// <summary>The seek bar's slider shows the first frame at or after its time.</summary>
        [Theory]
        [InlineData("v.mp4", "-pix_fmt yuv420p ")]
        [InlineData("v.avi", "-c:v mpeg4 -q:v 1 ")]
        public void OpenVideoMakesAPanelWhoseSliderShowsTheFrameForItsTime(string Name, string Codec)
        {
            string File_ = Path.Combine(App.NewFolder(), Name);
            // Frames with a codec and container, e.g. mpeg4 at top quality in an AVI.
            Ffmpeg(Frames + Codec + File_);
            try
            {
                Assert.True((bool)App.Call(App.Canvas, "ReadFile", new object[] { new[] { File_ } }));
                GraphPanel Video = Assert.Single(App.Panels);
                Assert.Equal(DataType.enDataVideo, Video.Series.DataType);
                Assert.Equal(10.0, Video.Seek.RecordFrameRate);
                // After the open, frame 0 is already shown.
                Assert.Equal(0, ShownFrame(Video));

                foreach (double Time in new[] { 1.2, 0.3, 0.75 })
                {
                    Slide(Video, Time);
                    // The expected frame is the first at or after the time. 0.75 s gives ceil(7.5)
                    // = 8, and 1.2 s gives 12. The 1e-6 keeps a time stored as 1.2000000001 from
                    // rounding up to 13.
                    WaitFrame(Video, (int)Math.Ceiling(Video.Seek.Crt * 10 - 1e-6));
                }

                // The end is the last frame's time and shows that frame.
                Assert.Equal(1.9, (double)App.Get(Video.Seek, "gEnd"), 6);
                // 20 frames at 10 fps end at 1.9 s. Sliding to 2.0 and stepping forward three more
                // times still shows frame 19.
                Slide(Video, 2.0);
                for (int i = 0; i < 3; i++) { App.Call(Video.Seek, "OnStepFwdClick", null, EventArgs.Empty); }
                WaitFrame(Video, 19);
            }
            finally
            {
                Clear();
            }
        }

        [Fact]
        public void VideoSeekBarPlaysPausesAndSteps()
        {
            string File_ = Path.Combine(App.NewFolder(), "v.avi");
            Ffmpeg(Frames + "-c:v mpeg4 -q:v 1 " + File_);
            try
            {
                Assert.True((bool)App.Call(App.Canvas, "ReadFile", new object[] { new[] { File_ } }));
                GraphPanel Video = App.Panels[0];

                // Times on a busy machine vary: the checks are of order, not of set windows.
                App.Call(Video.Seek, "OnPlayClickOn", null, EventArgs.Empty);
                // Pumps for up to 5 s until the play has moved at least one frame.
                for (int i = 0; i < 100 && Video.Seek.Crt < 0.1; i++) { App.Pump(50); }
                App.Call(Video.Seek, "OnPauseClickOn", null, EventArgs.Empty);
                double Paused = Video.Seek.Crt;
                // The upper bound leaves a frame before the 1.9 s end, so the forward step below
                // still moves.
                Assert.InRange(Paused, 0.1, 1.8);
                WaitFrame(Video, (int)Math.Ceiling(Paused * 10 - 1e-6));
                App.Pump(400);
                // Once paused, 400 ms of pumping must not move the time.
                Assert.Equal(Paused, Video.Seek.Crt);

                App.Call(Video.Seek, "OnStepFwdClick", null, EventArgs.Empty);
                // One forward step is one frame of 0.1 s at 10 fps.
                Assert.Equal(Paused + 0.1, Video.Seek.Crt, 6);
                WaitFrame(Video, (int)Math.Ceiling((Paused + 0.1) * 10 - 1e-6));
                App.Call(Video.Seek, "OnStepBackClick", null, EventArgs.Empty);
                App.Call(Video.Seek, "OnStepBackClick", null, EventArgs.Empty);
                // Two back steps from Paused + 0.1 land on Paused - 0.1, which is at least 0
                // because Paused is at least 0.1.
                WaitFrame(Video, (int)Math.Ceiling((Paused - 0.1) * 10 - 1e-6));

                // A step button pressed and released outside it stops stepping.
                var Fwd = (CheckButton)App.Get(Video.Seek, "gStepFwd");
                // Left button, one click, at (2,2) inside the button.
                var Press = new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0);
                App.Call(Fwd, "OnMouseDown", Fwd, Press);
                // The cursor is placed 50 px beyond the button's bottom-right corner before the
                // release, so the release happens outside it.
                Cursor.Position = Fwd.PointToScreen(new System.Drawing.Point(Fwd.Width + 50, Fwd.Height + 50));
                App.Call(Fwd, "OnMouseUp", Fwd, Press);
                double Released = Video.Seek.Crt;
                App.Pump(600);
                // After 600 ms of pumping, the time must not have moved from where the release
                // left it.
                Assert.Equal(Released, Video.Seek.Crt);

                // Un-pausing resumes from the shown frame, within one frame of the time shown.
                double Shown = Video.Seek.Crt;
                // Started before the un-pause, so the elapsed time bounds how far play can have
                // gone.
                Stopwatch Resumed = Stopwatch.StartNew();
                App.Call(Video.Seek, "OnPauseClickOff", null, EventArgs.Empty);
                for (int i = 0; i < 100 && Video.Seek.Crt == Shown; i++) { App.Pump(50); }
                // The time must have moved, by no more than the wall time plus one 0.1 s frame.
                Assert.InRange(Video.Seek.Crt, Shown + 1e-6, Shown + Resumed.Elapsed.TotalSeconds + 0.1);
                // Stops play so that Clear does not run while the player is moving.
                App.Call(Video.Seek, "OnPlayClickOff", null, EventArgs.Empty);
            }
            finally
            {
                Clear();
            }
        }

        /// <summary>
        /// The recording rate scales the time line by play/record (10/20 here), for the seek bar
        /// and for the player alike; the playback rate likewise; a new origin keeps the frame shown.
        /// </summary>
        [Fact]
        public void VideoFpsEntriesRescaleTheTimeLine()
        {
            string File_ = Path.Combine(App.NewFolder(), "v.mp4");
            Ffmpeg(Frames + "-pix_fmt yuv420p " + File_);
            try
            {
                Assert.True((bool)App.Call(App.Canvas, "ReadFile", new object[] { new[] { File_ } }));
                GraphPanel Video = App.Panels[0];
                // The series' end time at the default rates, 10 for recording and 10 for playback.
                double Last = Video.Series.LastTimeSec;
                VideoContext Menu = (VideoContext)App.Get(Video.GraphBox, "gMenuVideo");

                // Recording 20 with playback 10 halves the time line: 2 s of file take 1 s.
                EnterFps(Menu, "gTextRecordFps", "OnKeyDownRecordFps", "20");
                Assert.Equal(20.0, Video.Seek.RecordFrameRate);
                Assert.Equal(Last / 2, Video.Series.LastTimeSec, 6);
                Assert.Equal(Last / 2, (double)App.Get(Video.Seek, "gEnd"), 6);
                Slide(Video, 0.5);
                // One timeline second now spans 20 file frames, so 0.5 s gives frame ceil(10) =
                // 10.
                WaitFrame(Video, (int)Math.Ceiling(Video.Seek.Crt * 20 - 1e-6));

                // Playback 5 against recording 20 makes the timeline a quarter of its first
                // length.
                EnterFps(Menu, "gTextPlayFps", "OnKeyDownPlayFps", "5");
                Assert.Equal(Last / 4, Video.Series.LastTimeSec, 6);
                Assert.Equal(Last / 4, (double)App.Get(Video.Seek, "gEnd"), 6);
                Slide(Video, 0.2);
                // One timeline second now holds 40 file frames, so 0.2 s gives frame 8.
                WaitFrame(Video, (int)Math.Ceiling(Video.Seek.Crt * 40 - 1e-6));

                // Dragging the origin keeps the frame shown.
                int Frame = ShownFrame(Video);
                ((Control)App.Get(Video.Seek, "gOrgBtn")).Left += 50;
                // The origin button is moved 50 px and its move handler is called directly, as a
                // drag would call it.
                App.Call(Video.Seek, "OnOrgBtnMove", null, EventArgs.Empty);
                App.Pump(500);
                Assert.Equal(Frame, ShownFrame(Video));
            }
            finally
            {
                Clear();
            }
        }

        /// <summary>
        /// R's sound turned off, then played: temp.wav holds L only, the player's clock runs, the
        /// graphs and the video follow it, and Pause stops them.
        /// </summary>
        [Fact]
        public void SyncroPlaybackPlaysTheChosenSeriesAndMovesGraphsAndVideo()
        {
            string Dir = App.NewFolder();
            string Audio = Path.Combine(Dir, "a.wav"), Video_ = Path.Combine(Dir, "v.avi");
            Ffmpeg(string.Format(Stereo, 3) + Audio);
            Ffmpeg(Frames + "-c:v mpeg4 -q:v 1 " + Video_);
            // The old temp wave is deleted so the later read can only find the file written by
            // this play.
            string Temp = VideoInfo.GetTempWaveFile();
            File.Delete(Temp);
            GraphMenu Menu = (GraphMenu)App.Get(App.Canvas, "gMenu");
            CheckButton Play = Menu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPlay);
            CheckButton Pause = Menu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroPause);
            try
            {
                // One call opens both files: the audio gives L and R panels, and the video gives
                // the third.
                Assert.True((bool)App.Call(App.Canvas, "ReadFile", new object[] { new[] { Audio, Video_ } }));
                GraphPanel L = App.Panels[0], R = App.Panels[1], Video = App.Panels[2];
                Assert.True(L.SyncEnabled && R.SyncEnabled);
                GraphContext Context = (GraphContext)App.Get(R.GraphBox, "gMenuGraph");
                // OnOpening prepares the context menu for R before its play item is clicked.
                App.Call(Context, "OnOpening", Context, EventArgs.Empty);
                ((ToolStripMenuEx)App.Get(Context, "gSeriesPlay")).PerformClick();
                // The click turned R's first series out of playback.
                Assert.False(R.Series.GetPlayEnabled(0));

                Play.CheckOn = true;
                // The handler reads Play's state, so CheckOn is set before the call.
                App.Call(App.Canvas, "OnSyncroPlay", Play, EventArgs.Empty);
                App.Pump(700);
                // The player is read from private fields only after the pump, which gives it time
                // to start.
                object Player = App.Get(App.Get(App.Canvas, "gSyncro"), "gSyncroPlayer");
                MF_AudioPlayer Session = (MF_AudioPlayer)App.Get(Player, "gPlayer");
                // The clock runs no faster than real time, and the graphs and the video follow it.
                Stopwatch Wall = Stopwatch.StartNew();
                // GetCurrentTime is in 100 ns units, which is why the difference is divided by
                // 1e7.
                Session.GetCurrentTime(out long Clock1);
                double Graph1 = GraphTime(R), Video1 = Video.Seek.Crt;
                App.Pump(500);
                Session.GetCurrentTime(out long Clock2);
                double Played = (Clock2 - Clock1) / 1e7;
                // At least 0.1 s of sound has played, and no more than wall time.
                Assert.InRange(Played, 0.1, Wall.Elapsed.TotalSeconds);
                // The graph and the video must each have moved by the played time within 0.3 s.
                Assert.InRange(GraphTime(R) - Graph1, Played - 0.3, Played + 0.3);
                Assert.InRange(Video.Seek.Crt - Video1, Played - 0.3, Played + 0.3);

                Pause.CheckOn = true;
                App.Call(App.Canvas, "OnSyncroPause", Pause, EventArgs.Empty);
                // The state is checked right after the handler returns, with no pump in between.
                Assert.Equal(MF_AudioPlayer.PlayState.Paused, Session.GetState());
                double Graph2 = GraphTime(L), Video2 = Video.Seek.Crt;
                App.Pump(500);
                // L's time is read here because R is out of playback, and it must not move while
                // paused.
                Assert.Equal(Graph2, GraphTime(L));
                Assert.Equal(Video2, Video.Seek.Crt);

                // temp.wav must match L alone, since R's sound was turned off.
                Assert.True(UtilityGraph.ReadFile(Temp, out List<GraphData> Written, null));
                double[] Expected = L.Series.GetReferrenceData()[0].PlotDataY_Ref, Sound = Assert.Single(Written).PlotDataY_Ref;
                Assert.Equal(Expected.Length, Sound.Length);
                Assert.True(Expected.Zip(Sound, (e, w) => Math.Abs(e - w)).Max() < 1e-7);
            }
            finally
            {
                Play.CheckOn = false;
                // Unsets Play and calls its handler so the session stops even when an assert
                // fails.
                App.Call(App.Canvas, "OnSyncroPlay", Play, EventArgs.Empty);
                Clear();
            }
        }

        /// <summary>A rate beyond the player's range is clamped, reported, and given to the player.</summary>
        [Fact]
        public void AudioPlayerGivesAClampedRateToThePlayer()
        {
            string Audio = Path.Combine(App.NewFolder(), "a.wav");
            Ffmpeg(string.Format(Stereo, 1) + Audio);
            double Notified = 0;
            // The canvas handle is passed to the player's constructor.
            using (AudioPlayer Player = new AudioPlayer(App.Canvas.Handle))
            {
                Player.NotifyTimeRate += (s, e) => Notified = ((AudioPlayer.EventArgsEx)e).TimeRate;
                // 100000 is far beyond any rate the player supports, so it gets clamped.
                Assert.True(Player.Play(Audio, 100000));
                Stopwatch Watch = Stopwatch.StartNew();
                MF_AudioPlayer Session = null;
                // Pumps in 20 ms steps until the private player session reports Started, for up to
                // 3 s.
                while ((Session == null || Session.GetState() != MF_AudioPlayer.PlayState.Started) && Watch.ElapsedMilliseconds < 3000)
                {
                    App.Pump(20);
                    Session = (MF_AudioPlayer)App.Get(Player, "gPlayer");
                }
                Session.GetFastestRate(out float Fastest);
                // The rate the event reported and the rate the session holds must both be the
                // fastest the session allows.
                Assert.Equal(Fastest, Notified);
                Assert.Equal(Fastest, Session.TimeRate);
            }
        }

        /// <summary>A file that is no video fails at once; a path that doesn't exist fails after the wait and leaves no timer polling.</summary>
        [Fact]
        public void OpenVideoFailsAtOnceOnAFileThatIsNoVideo()
        {
            string Bad = Path.Combine(App.NewFolder(), "bad.avi");
            File.WriteAllText(Bad, "not a video");
            Stopwatch Watch = Stopwatch.StartNew();
            try
            {
                // A text file named .avi must be rejected well inside 5 s.
                Assert.False((bool)App.Call(App.Canvas, "ReadFile", new object[] { new[] { Bad } }));
                Assert.InRange(Watch.ElapsedMilliseconds, 0, 5000);
            }
            finally
            {
                Clear();
            }
            using (MF_VideoPlayer Player = new MF_VideoPlayer())
            {
                // A missing path waits and then fails.
                Assert.False(Player.Open(Bad + ".gone", MF_Codec.enYUY2));
                // gTimer is null, so no timer is left polling for the file.
                Assert.Null(App.Get(Player, "gTimer"));
            }
        }

        //----------------------------------------------------------------------------
        /// <summary>Removes every graph: Remove All leaves video panels (never selected), their title's close button removes them.</summary>
        private static void Clear()
        {
            // Remove All leaves the video panels, so the loop below closes each remaining title.
            App.RemoveAll();
            var Titles = (List<TitlePanel>)App.Get(App.Canvas, "gTitlePanel");
            // Runs until the title list is empty; each OnTitleClose is expected to drop Titles[0].
            while (Titles.Count != 0)
            {
                App.Call(App.Canvas, "OnTitleClose", Titles[0], EventArgs.Empty);
            }
        }

        private static double GraphTime(GraphPanel Panel)
        {
            // The current time of the panel's first series, in seconds.
            Panel.Series.GetReferrenceData()[0].GetCrtTimeSec(out double Time);
            return Time;
        }

        /// <summary>Places the seek knob at Time and drags it there (SeekBarPanel's move handler).</summary>
        private static void Slide(GraphPanel Video, double Time)
        {
            // Sets the knob's time, then runs the move handler as a drag would.
            Video.Seek.Crt = Time;
            App.Call(Video.Seek, "OnSeekBtnMove", null, EventArgs.Empty);
        }

        /// <summary>Types a rate into the video menu's FPS box and presses Enter.</summary>
        private static void EnterFps(VideoContext Menu, string Box, string KeyHandler, string Text)
        {
            ToolStripTextBox Item = (ToolStripTextBox)App.Get(Menu, Box);
            Item.Text = Text;
            // A carriage-return key press stands for Enter.
            App.Call(Menu, KeyHandler, Item.TextBox, new KeyPressEventArgs('\r'));
        }

        /// <summary>Frame number of the picture the panel shows (-1: none).</summary>
        private static int ShownFrame(GraphPanel Video)
        {
            VideoStream Stream = (VideoStream)App.Get(Video.Series.GetReferrenceData()[0], "gVideo");
            // -1 while the panel has no bitmap yet.
            if (Stream.CrtBitmap32 == null) { return -1; }
            // Frame N has luma 16 + 10N; expanding studio-range luma by 255/219 gives R near 11.64
            // N, so R = 58 rounds to frame 5.
            return (int)Math.Round(Stream.CrtBitmap32.GetPixel(10, 10).R / 11.64);
        }

        /// <summary>Waits for the player (its own timer thread, ffmpeg restarts on seeks) to show Frame.</summary>
        private static void WaitFrame(GraphPanel Video, int Frame)
        {
            // Polls for up to 5 s in 50 ms pumps.
            for (int i = 0; i < 100 && ShownFrame(Video) != Frame; i++) { App.Pump(50); }
            Assert.Equal(Frame, ShownFrame(Video));
        }

        /// <summary>The file's samples as ffmpeg decodes them, interleaved L, R.</summary>
        private static float[] Decode(string File_)
        {
            // ffmpeg writes raw 32-bit little-endian floats with 2 channels to stdout, so any
            // input comes back as interleaved L, R.
            using (Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -i \"" + File_ + "\" -f f32le -ac 2 -") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                MemoryStream Raw = new MemoryStream();
                // The whole stream is read before WaitForExit so that a full pipe can't stall
                // ffmpeg.
                p.StandardOutput.BaseStream.CopyTo(Raw);
                p.WaitForExit();
                byte[] Bytes = Raw.ToArray();
                // Four bytes per float; any trailing partial sample is dropped.
                float[] Samples = new float[Bytes.Length / 4];
                // BlockCopy copies the bytes in host order, which matches f32le on little-endian
                // hosts.
                Buffer.BlockCopy(Bytes, 0, Samples, 0, Samples.Length * 4);
                return Samples;
            }
        }

        private static void Ffmpeg(string Args)
        {
            // -y overwrites an existing output and -v error keeps stderr to errors only.
            using (Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-y -v error " + Args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                string Error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // A non-zero exit fails the test with ffmpeg's error text.
                Assert.True(p.ExitCode == 0, Error);
            }
        }
    }
}
