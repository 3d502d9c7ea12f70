using System;
using System.Diagnostics;
using System.IO;
using BradeRo;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>App Syncro: another program's commands through the shared memory open and remove graphs.</summary>
    [ResetProgram]
    public class AppSyncroTests
    {
        [Fact]
        public void SenderProcessOpensListedFilesAndRemovesThem()
        {
            string Dir = App.NewFolder();
            string A = Path.Combine(Dir, "a.csv"), B = Path.Combine(Dir, "b.csv");
            File.WriteAllText(A, "Time,a\r\n0,1\r\n1,2\r\n");
            File.WriteAllText(B, "Time,b\r\n0,3\r\n1,4\r\n");
            GraphMenu Menu = (GraphMenu)App.Get(App.Canvas, "gMenu");
            CheckButton Item = Menu.Syncro.Child.Find(x => x.Text == CanvasMenu.MenuSyncroApp);
            // The map a killed program left behind (header + 10 slots of 10020 bytes) is taken over.
            File.WriteAllBytes("/dev/shm/" + AppInfo.AppSetting.DeviceCmdName, new byte[6 + 10 * 10020]);
            Item.CheckOn = true;
            App.Call(App.Canvas, "OnSyncroApp", Item, EventArgs.Empty);
            try
            {
                Send("AddFileList", A, B, "ShowFileList");
                Assert.Equal(2, App.Panels.Count);
                Assert.Equal("b", App.Panels[1].Series.GetReferrenceData()[0].SubTitle);

                Send("RemoveAll");
                Assert.Empty(App.Panels);
            }
            finally
            {
                Item.CheckOn = false;
                App.Call(App.Canvas, "OnSyncroApp", Item, EventArgs.Empty);
                App.RemoveAll();
            }
        }

        /// <summary>Runs the stand-in sender (stubs/AppSyncroSender) and lets the program poll.</summary>
        private static void Send(params string[] Args)
        {
            string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(AppSyncroTests).Assembly.CodeBase).LocalPath), "../../../../.."));
            string Exe = Path.Combine(Root, "stubs/AppSyncroSender/bin/Debug/net48/AppSyncroSender.exe");
            var Info = new ProcessStartInfo("mono", "\"" + Exe + "\" " + string.Join(" ", Array.ConvertAll(Args, x => "\"" + x + "\""))) { UseShellExecute = false, RedirectStandardError = true };
            using (Process p = Process.Start(Info))
            {
                while (!p.HasExited) { App.Pump(50); }
                Assert.True(p.ExitCode == 0, p.StandardError.ReadToEnd());
            }
            App.Pump(600);
        }
    }
}
