/*
 * Checks the started window, its caption and its hand-grip cursor, then round-trips cursor files:
 * CustomCursor.FromImage writes single-image files and GetBitmap reads back their sizes, hotspots
 * and pixels. A two-image file is also built by hand from the two single-image files, and
 * GetBitmap must return both images in order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using BradeRo;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>Start (window, caption, cursors) and the cursor files of CustomCursor.</summary>
    [ResetProgram]
    public class StartTests
    {
        [Fact]
        public void ProgramStartsToItsWindowWithCaptionAndCursors()
        {
            Assert.True(App.Form.Visible);
            // The caption is the program name, two spaces, then the version in brackets.
            Assert.Equal("LanreNia  [ 1.0.0.0 ]", App.Form.Text);
            // A hand-grip cursor must be available at the current DPI scale.
            Assert.NotNull(AppInfo.AppResource.GetHandGripCursor(AppInfo.AppSetting.DpiScale()));
        }

        [Fact]
        public void CursorFileWrittenByFromImageReadsBackWithSizesAndHotspots()
        {
            string Dir = App.NewFolder();
            // Different sizes and hotspots let each image be told apart after merging.
            byte[] Small = WriteCursor(Dir, 32, new Point(3, 4));
            byte[] Large = WriteCursor(Dir, 48, new Point(20, 30));

            CustomCursor.GetBitmap(new MemoryStream(Small), out List<Bitmap> One, out List<Point> OneSpot);
            Assert.Equal(new Size(32, 32), One[0].Size);
            Assert.Equal(new Point(3, 4), OneSpot[0]);
            // The red fill must survive the round trip.
            Assert.Equal(Color.Red.ToArgb(), One[0].GetPixel(10, 10).ToArgb());

            // Both images in one .cur: the directory of the first, with the second's entry and data.
            var Both = new MemoryStream();
            // Six header bytes are followed by two 16-byte directory entries, so image data starts
            // at 6 + 32 = 38.
            Both.Write(new byte[] { 0, 0, 2, 0, 2, 0 }, 0, 6);
            Both.Write(Entry(Small, 6 + 32), 0, 16);
            // The second image's data follows the first's: 38 plus the first file's length less
            // the 22 bytes (header and one entry) that come before its data.
            Both.Write(Entry(Large, 6 + 32 + Small.Length - 22), 0, 16);
            Both.Write(Small, 22, Small.Length - 22);
            Both.Write(Large, 22, Large.Length - 22);
            // Rewound so GetBitmap reads from the start.
            Both.Position = 0;
            CustomCursor.GetBitmap(Both, out List<Bitmap> Images, out List<Point> Spots);
            Assert.Equal(new[] { new Size(32, 32), new Size(48, 48) }, Images.ConvertAll(x => x.Size));
            Assert.Equal(new[] { new Point(3, 4), new Point(20, 30) }, Spots);
        }

        private static byte[] WriteCursor(string Dir, int Size, Point HotSpot)
        {
            string File_ = Path.Combine(Dir, Size + ".cur");
            using (var Image = new Bitmap(Size, Size))
            {
                using (Graphics g = Graphics.FromImage(Image)) { g.Clear(Color.Red); }
                Assert.NotNull(CustomCursor.FromImage(Image, HotSpot, new Point(0, 0), File_));
            }
            return File.ReadAllBytes(File_);
        }

        private static byte[] Entry(byte[] Cur, int Offset)
        {
            byte[] e = new byte[16];
            // Copies the single file's one directory entry (bytes 6 to 21); its last four bytes
            // are replaced with the data offset in the merged stream, in the machine's byte order.
            System.Array.Copy(Cur, 6, e, 0, 16);
            System.BitConverter.GetBytes(Offset).CopyTo(e, 12);
            return e;
        }
    }
}
