/*
 * Runs the built program as a separate Mono process, each run in a fresh copy of its folder and on
 * its own Xvfb display. The tests drive it through xdotool by window caption and check what it
 * leaves on disk after it exits. RunProgram sets the shared display string that Xdo reads, so Xdo,
 * Click and Quit work only inside a RunProgram callback. Relaunched and Exited scan /proc to find
 * and watch a restarted instance, because that instance is not a child of the test process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BradeRo;
using Xunit;
using static LanreNia.Tests.FilesTests;

namespace LanreNia.Tests
{
    /// <summary>
    /// Info.txt, File > 終了, the language switch and the temporary folder, on the built
    /// program started in a folder and on an X display of its own (a restart is a new process).
    /// </summary>
    [ResetProgram]
    public class LifecycleTests
    {
        /// <summary>
        /// Display name such as ":1", read from Xvfb in RunProgram and handed to every xdotool call
        /// through DISPLAY.
        /// </summary>
        private static string gDisplay;

        private static string Xdo(string Args)
        {
            // Output is redirected so that window ids and names can be parsed from what xdotool
            // prints.
            var Info_ = new ProcessStartInfo("xdotool", Args) { UseShellExecute = false, RedirectStandardOutput = true };
            Info_.EnvironmentVariables["DISPLAY"] = gDisplay;
            var p = Process.Start(Info_);
            // Reads all of the output before WaitForExit, so a full pipe can't block the child
            // while the parent waits on it.
            string Out = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return Out.Trim();
        }

        /// <summary>Clicks the visible control whose text is Text, waiting up to 30 s for it.</summary>
        private static void Click(string Text)
        {
            // 60 tries at 500 ms apart give the 30 s limit.
            for (int i = 0; i < 60; i++)
            {
                // (xdotool's --name misses Japanese captions: Mono writes WM_NAME as Latin-1)
                string w = Xdo("search --onlyvisible --name .").Split('\n').FirstOrDefault(x => x != "" && Xdo("getwindowname " + x) == Text);
                // Every visible window is listed with the catch-all pattern "." and then compared
                // by exact caption through getwindowname.
                if (w != null)
                {
                    System.Threading.Thread.Sleep(1000);
                    // Clicks 8 px right of and 6 px below the window's top-left corner.
                    Xdo("mousemove --window " + w + " 8 6 click 1");
                    return;
                }
                System.Threading.Thread.Sleep(500);
            }
            throw new TimeoutException(Text);
        }

        /// <summary>The process started as "Exe /upDate Parent", waited for up to 30 s.</summary>
        private static Process Relaunched(string Exe, int Parent)
        {
            for (int i = 0; i < 60; i++)
            {
                // Only all-digit entries under /proc are processes.
                foreach (string d in Directory.GetDirectories("/proc").Where(x => Path.GetFileName(x).All(char.IsDigit)))
                {
                    string Cmd = "";
                    // The entry can vanish between the listing and the read, so a failed read
                    // leaves Cmd empty. The NUL separators in cmdline become spaces so the
                    // arguments can be matched as one string.
                    try { Cmd = File.ReadAllText(d + "/cmdline").Replace('\0', ' '); } catch { }
                    // With Exe "/tmp/d/LanreNia.exe" and parent 4321, a line such as "mono
                    // /tmp/d/LanreNia.exe /upDate 4321 " matches.
                    if (Cmd.Contains(Exe + " /upDate " + Parent)) { return Process.GetProcessById(int.Parse(Path.GetFileName(d))); }
                }
                System.Threading.Thread.Sleep(500);
            }
            throw new TimeoutException("no relaunch");
        }

        /// <summary>Waits up to 30 s for a process that is not our child (Mono can't wait on it).</summary>
        private static bool Exited(Process P)
        {
            // Exits early as soon as the /proc entry is gone, and otherwise polls 60 times.
            for (int i = 0; i < 60 && Directory.Exists("/proc/" + P.Id); i++) { System.Threading.Thread.Sleep(500); }
            return !Directory.Exists("/proc/" + P.Id);
        }

        /// <summary>
        /// Copies the program into a new folder (Info.txt and temp sit beside the exe), lets
        /// Prepare put files there, starts it and runs Drive with the folder, the exe and the process.
        /// </summary>
        private static void RunProgram(Action<string> Prepare, Action<string, string, Process> Drive)
        {
            string Dir = App.NewFolder();
            // The test assembly's folder, which also holds the built program and its native files.
            string Bin = Path.GetDirectoryName(new Uri(typeof(FormGraph).Assembly.CodeBase).LocalPath);
            foreach (string f in new[] { "LanreNia.exe", "LanreNia.exe.config", "MediaFoundation.dll", "libOpenCvWrapper64.so" }) { File.Copy(Path.Combine(Bin, f), Path.Combine(Dir, f)); }
            Prepare?.Invoke(Dir);
            string Exe = Path.Combine(Dir, "LanreNia.exe");
            // With -displayfd 1, Xvfb writes its display number to stdout once it is ready, so the
            // ReadLine below also waits for the server.
            Process X = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1280x800x24") { UseShellExecute = false, RedirectStandardOutput = true });
            Process First = null;
            try
            {
                gDisplay = ":" + X.StandardOutput.ReadLine().Trim();
                // The working directory "/" makes the program find Info.txt and temp beside its
                // exe and not in the current directory.
                var Start = new ProcessStartInfo("mono", Exe) { UseShellExecute = false, WorkingDirectory = "/" };
                Start.EnvironmentVariables["DISPLAY"] = gDisplay;
                First = Process.Start(Start);
                Drive(Dir, Exe, First);
            }
            finally
            {
                // Stops the program and the X server even when Drive throws. Any restarted
                // instance has to be stopped by Drive itself.
                foreach (Process p in new[] { First, X }) { if (p != null && !p.HasExited) { p.Kill(); } }
            }
        }

        /// <summary>
        /// The default captions are the ones the program shows in Japanese. The English menu passes
        /// "File" and "Quit".
        /// </summary>
        private static void Quit(Process P, string File_ = "ﾌｧｲﾙ", string Quit_ = "終了")
        {
            Click(File_);
            Click(Quit_);
            // Exited is needed here because P may be a relaunched process that Mono can't wait on.
            Assert.True(Exited(P));
        }

        //---- read at start, written at exit; a bad file gives defaults
        private const string InfoText = "File Version   :\t{0}\r\nMarker         :\tFalse\r\nCurBarV        :\tFalse\r\nCurBarH        :\tFalse\r\nGrid           :\tTrue\r\nHintDigit      :\t{1}\r\nAreaFillValue  :\t0\r\nFileFormat     :\tenGraphXYYY\r\nFileFormatWord :\tTime\r\nIgnoreHeader   :\tFalse\r\nInterpolation  :\tTrue\r\nDecimateDisp   :\tTrue\r\nDecimateFile   :\tFalse\r\nClipboardWrite :\tenTsv\r\nDragOutFile    :\tssg\r\nInstalledFont  :\tFalse\r\nFontType       :\tenStandardJp\r\nTextEncode     :\tshift_jis\r\nAspect         :\tFalse\r\nCodec          :\tYUY2\r\nConvertSelected:\tFalse\r\nLogMinus       :\tenDataThrough\r\nFftLength      :\t2048\r\nWaveletLength  :\t256\r\nWindowFunction :\tenHamming\r\nFftDecibel     :\tenPowerSpectram\r\nMediaDataPCM   :\tFalse\r\nAudioSamplingF :\t64000\r\nThresholdAuto  :\tTrue\r\nThresholdValue :\t0\r\nNoiseWidth     :\t0.0001\r\nLanuage        :\tenJapanese\r\nFilterExtraCnt :\t0\r\n";

        /// <summary>
        /// The row ("1","3") is a valid file and keeps Grid True and HintDigit 3. A HintDigit of
        /// "x" or a File Version of 2 makes the whole file fall back to Grid False and HintDigit 6.
        /// In each case the file written at exit carries version 1.
        /// </summary>
        [Theory]
        [InlineData("1", "3", "True", "3")]
        [InlineData("1", "x", "False", "6")]
        [InlineData("2", "3", "False", "6")]
        public void InfoFileReadAtStartWrittenAtExit(string Version, string HintDigit, string Grid, string Digit)
        {
            // InfoText's {0} and {1} receive the version and the HintDigit.
            RunProgram(Dir => File.WriteAllText(Path.Combine(Dir, "Info.txt"), string.Format(InfoText, Version, HintDigit)),
                (Dir, Exe, P) =>
                {
                    Quit(P);
                    string Text = File.ReadAllText(Path.Combine(Dir, "Info.txt"));
                    // The rewritten file always starts with version 1, even when version 2 was
                    // read.
                    Assert.StartsWith("File Version   :\t1\r\n", Text);
                    Assert.Contains("Grid           :\t" + Grid + "\r\n", Text);
                    Assert.Contains("HintDigit      :\t" + Digit + "\r\n", Text);
                });
        }

        //---- Language > English saves and restarts in English; File > Quit saves
        [Fact]
        public void LanguageSwitchRestartsAndQuitSaves()
        {
            // No Prepare step, so the program starts without an Info.txt.
            RunProgram(null, (Dir, Exe, First) =>
            {
                Process Second = null;
                try
                {
                    Click("Language");
                    Click("English");
                    // The switch starts a new process with /upDate and the old id, then the old
                    // one exits.
                    Second = Relaunched(Exe, First.Id);
                    // First was started by this test, so WaitForExit works on it.
                    Assert.True(First.WaitForExit(30000));
                    // The setting is already saved before the restart, not only at the later quit.
                    Assert.Contains("Lanuage        :\tenEnglish", File.ReadAllText(Path.Combine(Dir, "Info.txt")));
                    // the new instance is in English
                    Quit(Second, "File", "Quit");
                    Assert.Contains("Lanuage        :\tenEnglish", File.ReadAllText(Path.Combine(Dir, "Info.txt")));
                }
                finally
                {
                    // RunProgram does not know about Second, so it is killed here if it is still
                    // alive.
                    if (Second != null && Directory.Exists("/proc/" + Second.Id)) { Second.Kill(); }
                }
            });
        }

        [Fact]
        public void TempFilesRemoved()
        {
            // One name per temporary file the program makes: the wave file, the two buffers with
            // suffix 1, and a drag-out file with the DragOutFile extension.
            string[] Gone = { GraphInfo.TempWaveFile, AppInfo.AppSetting.MassBufDblName + "1", AppInfo.AppSetting.MassBufStrName + "1", "x." + Utility.GetExtensionStr(GraphInfo.DragOutFile) };
            RunProgram(Dir =>
            {
                Directory.CreateDirectory(Path.Combine(Dir, "temp"));
                // keep.txt is a file the program did not name, and it must survive the quit.
                foreach (string f in Gone.Concat(new[] { "keep.txt" })) { File.WriteAllText(Path.Combine(Dir, "temp", f), "x"); }
            },
            (Dir, Exe, P) =>
            {
                Quit(P);
                // After the quit, only keep.txt may remain in temp.
                Assert.Equal(new[] { "keep.txt" }, Directory.GetFiles(Path.Combine(Dir, "temp")).Select(Path.GetFileName));
            });
        }
    }
}
