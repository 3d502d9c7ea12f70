/*
 * Tests video conversions in two ways: through the program's video context menu on panels opened
 * with the canvas's ReadFile, and on CV_VideoPlayer directly over ffmpeg-made grey videos. Menu
 * tests click a conversion item, read a pixel of the panel's current bitmap, and click again to
 * undo. Player tests subscribe to its frame event before Open and queue each frame's time and grey
 * level. Seek then drains the queue, sets a time and waits for the next frame, so every check sees
 * only frames after its own request.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using BradeRo;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>
    /// The video context menu's conversions on an image panel (File > Open of a .png) and
    /// on a video panel with the OpenCv engine, and CV_VideoPlayer reading, seeking and exporting a
    /// video, through the native OpenCvWrapper64.
    /// </summary>
    [ResetProgram]
    public class VideoConvertTests
    {
        // "HELLO-LANRENIA", made with `qrencode -s 4 -m 4` (116 x 116, 1 bit).
        private const string QrPng =
            "iVBORw0KGgoAAAANSUhEUgAAAHQAAAB0AQMAAABuVIRkAAAABlBMVEUAAAD///+l2Z/dAAAAAnRSTlP//8i138cAAAAJcEhZcwAACxIAAAsSAdLd" +
            "fvwAAACcSURBVDiN5ZSxEcRACAPVgfrvUh3wCI9/3s6QMz/BcUtwA0I26hr4PwbAIicl3Ccdc0sYDZgUs598wsADnlJd5tuwheRN3w07eNvvhqE+" +
            "0S0h4+5FlOo735Y1+8SUAu5CiRBPPZbczbCzyIxHRsqaRIzDTOXnEj6M5LUwY3ghY+mYLcc5T8J2VDFkW0r+oDLGMYnqV98Fb/+3r+IPh6V+jWUd" +
            "Yz4AAAAASUVORK5CYII=";

        /// <summary>
        /// The red of the test blocks. It drives the expected values: grey 0.299·200 + 0.587·30 +
        /// 0.114·30 ≈ 81, and inverted (255−200, 255−30, 255−30) = (55, 225, 225).
        /// </summary>
        private static readonly Color Red = Color.FromArgb(200, 30, 30);

        /// <summary>File > Open: the canvas's ReadFile, giving the new panel's GraphBox.</summary>
        private static GraphBox OpenFile(string File_)
        {
            // The cast to object makes the string[] one argument, not the params array itself.
            Assert.True((bool)App.Call(App.Canvas, "ReadFile", (object)new string[] { File_ }));
            // The panel just opened is the last entry in the canvas's panel list.
            return (GraphBox)App.Get(((List<GraphPanel>)App.Get(App.Canvas, "gGraphPanel")).Last(), "gGraphBox");
        }

        /// <summary>Opens the panel's video context menu, giving the conversion's item.</summary>
        private static ToolStripMenuEx OpenMenu(GraphBox Box, VideoConvertType Type)
        {
            VideoContext Menu = (VideoContext)App.Get(Box, "gMenuVideo");
            App.Call(Menu, "OnOpening", Menu, EventArgs.Empty);
            // Conversion items sit one level down, under the menu's groups, and are matched by
            // their integer Value. First throws if none matches.
            return Menu.Items.OfType<ToolStripMenuEx>().SelectMany(x => x.DropDownItems.OfType<ToolStripMenuEx>()).First(x => x.Value == (int)Type);
        }

        /// <summary>Opens the panel's video context menu and clicks the conversion's item.</summary>
        private static Bitmap Click(GraphBox Box, VideoConvertType Type)
        {
            OpenMenu(Box, Type).PerformClick();
            // Pumps once so the conversion is drawn before the bitmap is read.
            App.Pump();
            return Box.Series.GetCrtBitmap32();
        }

        private static string QrFile()
        {
            string Png = Path.Combine(App.NewFolder(), "qr.png");
            File.WriteAllBytes(Png, Convert.FromBase64String(QrPng));
            return Png;
        }

        /// <summary>The close button of the last panel's title (image and video panels can't be selected).</summary>
        private static void CloseLast() => App.Call(App.Canvas, "OnTitleClose", ((List<TitlePanel>)App.Get(App.Canvas, "gTitlePanel")).Last(), EventArgs.Empty);

        /// <summary>2 s at 10 fps, 64 x 48 grey; frame n has the grey level 12 n.</summary>
        private static string MakeVideo(string Dir)
        {
            string File_ = Path.Combine(Dir, "in.avi");
            using (Process P = Process.Start(new ProcessStartInfo("ffmpeg",
                "-v error -f lavfi -i \"color=c=black:s=64x48:r=10:d=2,format=gray,geq=lum='N*12'\" -y " + File_) { UseShellExecute = false }))
            {
                // The exit code is not checked; a failed encode shows up later when the file is
                // opened.
                P.WaitForExit();
            }
            // Frame 15 has grey 180 and frame 19 has grey 228.
            return File_;
        }

        /// <summary>A CV_VideoPlayer on File_ whose frames (time, grey at 10,10) are queued.</summary>
        private static CV_VideoPlayer OpenVideo(string File_, ConcurrentQueue<Tuple<long, int>> Frames)
        {
            CV_VideoPlayer Player = new CV_VideoPlayer();
            // Subscribed before Open, so the frame Open shows, at time 0 with grey 0, is already
            // queued when Open returns.
            Player.NotifyVideoPlayer += (s, e) =>
            {
                CV_VideoPlayer.EventArgsEx a = (CV_VideoPlayer.EventArgsEx)e;
                // The event can come from the player's own thread, hence the concurrent queue.
                Frames.Enqueue(Tuple.Create(a.CrtTime100ns, (int)a.Bitmap32.GetPixel(10, 10).R));
            };
            Assert.True(Player.Open(File_));
            return Player;
        }

        /// <summary>Seeks and waits for the frame shown: (time, grey), or null.</summary>
        private static Tuple<long, int> Seek(CV_VideoPlayer Player, ConcurrentQueue<Tuple<long, int>> Frames, long Time100ns, long Org100ns = 0)
        {
            // Frames queued before the seek are discarded, so only the answer to this SetTime is
            // returned.
            while (Frames.TryDequeue(out _)) { }
            Player.SetTime(Time100ns, Org100ns);
            Stopwatch Watch = Stopwatch.StartNew();
            Tuple<long, int> Frame;
            // Polls every 10 ms for up to 3 s; null means no frame came.
            while (!Frames.TryDequeue(out Frame) && Watch.ElapsedMilliseconds < 3000) { System.Threading.Thread.Sleep(10); }
            return Frame;
        }

        [Theory]
        [InlineData(VideoConvertType.enReverseH, 15, 20, 200, 30, 30)]
        [InlineData(VideoConvertType.enReverseV, 25, 5, 200, 30, 30)]
        [InlineData(VideoConvertType.enBinary, 5, 5, 255, 255, 255)]
        [InlineData(VideoConvertType.enBinaryLabeling, 25, 20, 0, 0, 0)]
        [InlineData(VideoConvertType.enDilation, 25, 5, 200, 30, 30)]
        [InlineData(VideoConvertType.enErosion, 15, 5, 0, 0, 0)]
        [InlineData(VideoConvertType.enGrayscale, 5, 5, 81, 81, 81)]
        [InlineData(VideoConvertType.enInvert, 5, 5, 55, 225, 225)]
        [InlineData(VideoConvertType.enColorExtraction, 25, 5, 255, 255, 255)]
        public void ImagePanelConversionIsShownAndUndone(VideoConvertType Type, int X, int Y, int R, int G, int B)
        {
            // Black 40 x 30 with red blocks top left (20 x 15) and bottom right (10 x 10).
            string Png = Path.Combine(App.NewFolder(), "a.png");
            // The red blocks are the top left at 0–19 × 0–14 and the bottom right at 30–39 ×
            // 20–29.
            using (Bitmap Bmp = new Bitmap(40, 30))
            {
                using (Graphics Gr = Graphics.FromImage(Bmp))
                using (SolidBrush Brush = new SolidBrush(Red))
                {
                    Gr.Clear(Color.Black);
                    Gr.FillRectangle(Brush, 0, 0, 20, 15);
                    Gr.FillRectangle(Brush, 30, 20, 10, 10);
                }
                Bmp.Save(Png, System.Drawing.Imaging.ImageFormat.Png);
            }
            try
            {
                GraphBox Box = OpenFile(Png);
                // The pixel before conversion, which the undo must bring back.
                Color Org = Box.Series.GetCrtBitmap32().GetPixel(X, Y);

                Bitmap Done = Click(Box, Type);
                // For enReverseH, red at (15,20) matches a top-to-bottom mirror: row 20 takes row
                // 9, inside the top-left block. For enReverseV, (25,5) takes column 14.
                Assert.Equal(Color.FromArgb(R, G, B).ToArgb(), Done.GetPixel(X, Y).ToArgb());
                if (Type == VideoConvertType.enBinaryLabeling)
                {
                    // the two blocks get labels of their own
                    Assert.NotEqual(Done.GetPixel(35, 25), Done.GetPixel(5, 5));
                    // Labelled blocks must differ from each other and from the black background.
                    Assert.NotEqual(Color.Black.ToArgb(), Done.GetPixel(5, 5).ToArgb());
                }

                // A second click of the same item turns the conversion off and restores the pixel.
                Assert.Equal(Org.ToArgb(), Click(Box, Type).GetPixel(X, Y).ToArgb());
                Assert.Empty(Box.Series.GetConvertType());
            }
            finally
            {
                CloseLast();
            }
        }

        [Fact]
        public void HoverPreviewsAConversionAndClosingTheGroupTakesItBack()
        {
            try
            {
                // In the QR image the corner (0,0) is white, which the asserts below rely on.
                GraphBox Box = OpenFile(QrFile());
                VideoContext Menu = (VideoContext)App.Get(Box, "gMenuVideo");
                ToolStripMenuEx Item = OpenMenu(Box, VideoConvertType.enInvert);

                // the item's IndexChanged (hover), then its group's ChildClosed (closed without a click)
                App.Call(Menu, "OnChanged_Convert", Item, EventArgs.Empty);
                // Hovering alone applies the conversion as a preview, turning the white corner
                // black.
                Assert.Equal(VideoConvertType.enInvert, Assert.Single(Box.Series.GetConvertType()));
                Assert.Equal(Color.Black.ToArgb(), Box.Series.GetCrtBitmap32().GetPixel(0, 0).ToArgb());
                // Closing the group without a click clears the preview, and the corner is white
                // again.
                App.Call(Menu, "OnClosed_Convert", Item.OwnerItem, EventArgs.Empty);
                Assert.Empty(Box.Series.GetConvertType());
                Assert.Equal(Color.White.ToArgb(), Box.Series.GetCrtBitmap32().GetPixel(0, 0).ToArgb());
            }
            finally
            {
                CloseLast();
            }
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void QrCodeOutlineAndTextAreDrawnAsSet(bool DrawFrame, bool DrawCode)
        {
            string Png = QrFile();
            // Static settings, restored to their constants in finally.
            VideoConvertInfo.QrDrawFrame = DrawFrame;
            VideoConvertInfo.QrDrawCode = DrawCode;
            try
            {
                Bitmap Done = Click(OpenFile(Png), VideoConvertType.enQrCode);

                // frame red (255,0,0), text blue (0,0,255) by default
                List<Color> Px = Enumerable.Range(0, Done.Width * Done.Height).Select(i => Done.GetPixel(i % Done.Width, i / Done.Width)).ToList();
                // More than 100 strong-red pixels count as a drawn outline, and more than 20
                // strong-blue pixels count as drawn text.
                Assert.Equal(DrawFrame, Px.Count(c => c.R > 200 && c.G < 50 && c.B < 50) > 100);
                Assert.Equal(DrawCode, Px.Count(c => c.B > 200 && c.R < 50 && c.G < 50) > 20);
            }
            finally
            {
                VideoConvertInfo.QrDrawFrame = VideoConvertInfoConst.QrDrawFrame;
                VideoConvertInfo.QrDrawCode = VideoConvertInfoConst.QrDrawCode;
                CloseLast();
            }
        }

        [Fact]
        public void VideoPanelConversionFollowsSeeking()
        {
            // File > Open of a video with the OpenCv engine (the program forces Media Foundation)
            VideoEncorder Old = AppInfo.AppSetting.VideoEncorder;
            // The engine setting is switched so the video opens through OpenCv, and it is put back
            // in finally.
            AppInfo.AppSetting.VideoEncorder = VideoEncorder.enOpenCv;
            try
            {
                GraphBox Box = OpenFile(MakeVideo(App.NewFolder()));
                // Frame 0 is black, so inverted it is near 255.
                Assert.InRange(Click(Box, VideoConvertType.enInvert).GetPixel(10, 10).R, 252, 255);

                // the series follows the seek bar's time as Syncro sets it: frame 15, inverted
                Box.Series.SetVideoTime100ns(15000000L, 0);
                // 15000000 × 100 ns is 1.5 s, which is frame 15 with grey 180, or 75 inverted. The
                // loop pumps for up to 3 s until R is within 4 of that.
                Stopwatch Watch = Stopwatch.StartNew();
                while (Math.Abs(Box.Series.GetCrtBitmap32().GetPixel(10, 10).R - 75) > 4 && Watch.ElapsedMilliseconds < 3000) { App.Pump(); }
                Assert.InRange(Box.Series.GetCrtBitmap32().GetPixel(10, 10).R, 71, 79);
            }
            finally
            {
                AppInfo.AppSetting.VideoEncorder = Old;
                CloseLast();
            }
        }

        [Fact]
        public void VideoPlayerReadsFramesAndSeeks()
        {
            var Frames = new ConcurrentQueue<Tuple<long, int>>();
            using (CV_VideoPlayer Player = OpenVideo(MakeVideo(App.NewFolder()), Frames))
            {
                // Open itself already queued frame 0 at time 0.
                Assert.True(Frames.TryDequeue(out Tuple<long, int> First));
                Assert.Equal(Tuple.Create(0L, 0), First);
                Assert.Equal(64, Player.Width);
                // 20000000 × 100 ns is 2 s, the full 20 frames.
                Assert.Equal(20000000L, Player.LastTime100ns);

                // frame by frame, forward, back, and past the end (the last frame, 19)
                foreach (int Index in new[] { 1, 2, 15, 3, 25 })
                {
                    // Times past the end show frame 19. 25 becomes 19, at time 19000000 with grey
                    // 228.
                    int Shown = Math.Min(Index, 19);
                    // One frame at 10 fps is 1000000 × 100 ns.
                    Tuple<long, int> Frame = Seek(Player, Frames, Index * 1000000L);
                    Assert.NotNull(Frame);
                    Assert.Equal(Shown * 1000000L, Frame.Item1);
                    // ±3 allows for codec loss on the grey level.
                    Assert.InRange(Frame.Item2, Shown * 12 - 3, Shown * 12 + 3);
                }
            }
        }

        [Fact]
        public void VideoPlayerKeepsItsFrameWhenTheOriginMoves()
        {
            var Frames = new ConcurrentQueue<Tuple<long, int>>();
            using (CV_VideoPlayer Player = OpenVideo(MakeVideo(App.NewFolder()), Frames))
            {
                // played at twice the recorded rate: 1 s shows frame 5 (0.5 s of the file)
                Player.RecordFrameRate = 10;
                // At play 20 and record 10, a timeline second covers half a second of file. 1 s
                // shows frame 5, grey 60.
                Player.PlayFrameRate = 20;
                Assert.InRange(Seek(Player, Frames, 10000000L).Item2, 60 - 3, 60 + 3);

                // a new origin only shifts the time reported for the frame shown
                Tuple<long, int> Frame = Seek(Player, Frames, 10000000L, 1000000L);
                // The same frame is shown; only its reported time drops by the 1 s origin, from
                // 10000000 to 9000000.
                Assert.Equal(9000000L, Frame.Item1);
                Assert.InRange(Frame.Item2, 60 - 3, 60 + 3);
            }
        }

        [Fact]
        public void VideoPlayerOpenFailsAtOnceOnAFileThatIsNoVideo()
        {
            string Bad = Path.Combine(App.NewFolder(), "bad.avi");
            File.WriteAllText(Bad, "not a video");
            using (CV_VideoPlayer Player = new CV_VideoPlayer())
            {
                string Error = null;
                Player.ErrorVideoPlayer += (s, e) => Error = ((CV_VideoPlayer.EventArgsEx)e).Error;
                Stopwatch Watch = Stopwatch.StartNew();
                Assert.False(Player.Open(Bad));
                // The open must fail within 5 s and report its error through the event.
                Assert.InRange(Watch.ElapsedMilliseconds, 0, 5000);
                Assert.Equal("File open failed in video class", Error);
            }
        }

        [Theory]
        [InlineData("avi")]
        [InlineData("mp4")]
        [InlineData("wmv")]
        public void FileWriteWritesTheConvertedVideo(string Ext)
        {
            string Dir = App.NewFolder();
            string Out = Path.Combine(Dir, "out." + Ext);
            var Frames = new ConcurrentQueue<Tuple<long, int>>();
            using (CV_VideoPlayer Player = OpenVideo(MakeVideo(Dir), Frames))
            {
                // Every frame is inverted as it is written.
                Player.SetConvertType(new List<VideoConvertType> { VideoConvertType.enInvert });
                // The null argument is passed as FileWrite's second parameter.
                Assert.True(Player.FileWrite(Out, null));
            }

            // all 20 frames, inverted
            using (CV_VideoPlayer Player = OpenVideo(Out, Frames))
            {
                // The file read back must be 2 s long.
                Assert.Equal(20000000L, Player.LastTime100ns);
                // Frame 15, grey 180, inverted gives 75, with ±4 allowed for re-encoding.
                Assert.InRange(Seek(Player, Frames, 15000000L).Item2, 255 - 180 - 4, 255 - 180 + 4);
            }
        }

        [Fact]
        public void VideoPlayerStillSeeksAfterAFailedFileWrite()
        {
            string Dir = App.NewFolder();
            var Frames = new ConcurrentQueue<Tuple<long, int>>();
            using (CV_VideoPlayer Player = OpenVideo(MakeVideo(Dir), Frames))
            {
                // .ssv is in the export table, but FFmpeg knows no such container: the writer fails
                Assert.Throws<UtilityException>(() => Player.FileWrite(Path.Combine(Dir, "out.ssv"), null));

                // After the throw, a seek to 0.5 s still gets a frame.
                Assert.NotNull(Seek(Player, Frames, 5000000L));
            }
        }
    }
}
