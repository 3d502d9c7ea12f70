/*
 * Relaunches the running executable and, for an update, first swaps it for a copy taken from
 * another folder. RestartProgram and UpDateProgram both start the executable with "/upDate
 * <current process id>" and then call Application.Exit. The new process calls RestartWait or
 * UpDateWait, which block until the process with that id has exited. Debug output traces each
 * step.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace BradeRo
{
    public static class Utility_Restart
    {
        public static bool RestartProgram()
        {
            // The file relaunched is the assembly containing this class.
            var filePath = Assembly.GetExecutingAssembly().Location;
            var AppName = Path.GetFileName(filePath);
            var Path_ = Path.GetDirectoryName(filePath);
            System.Diagnostics.Debug.WriteLine("RestartProgram  Path=" + Path_ + "\\" + AppName);
            try
            {
                var Process_ = System.Diagnostics.Process.GetCurrentProcess();
                // Joined by Path.Combine: with a backslash, Mono starts "dir\LanreNia.exe" and the
                // new process's application base is wrong (MediaFoundation.dll is not found).
                Process.Start(Path.Combine(Path_, AppName), "/upDate " + Process_.Id.ToString());
                // Exit is requested only after Start succeeds; any exception skips it and returns
                // false, so this instance keeps running.
                Application.Exit();
                return true;
            }
            catch
            {
                return false;
            }
        }
        public static void RestartWait()
        {
            // Index 0 is the program path, so more than two entries means at least the flag and an
            // id were passed.
            if (Environment.GetCommandLineArgs().Length > 2 && Environment.GetCommandLineArgs()[1] == "/upDate")
            {
                System.Diagnostics.Debug.WriteLine("RestartWait  Id=" + Environment.GetCommandLineArgs()[2]);
                // A non-numeric id, or a process that has already exited, throws and is ignored,
                // so startup continues without waiting.
                try { System.Diagnostics.Process.GetProcessById(Convert.ToInt32(Environment.GetCommandLineArgs()[2])).WaitForExit(); }
                catch { }
            }
        }
        public static void UpDateProgram(string UpDatePath)
        {
            var filePath = Assembly.GetExecutingAssembly().Location;
            var AppName = Path.GetFileName(filePath);
            // The running file is moved aside under the .tmp name, replacing any existing .tmp
            // file, so the new copy can take its original name.
            var AppNameTmp = Path.GetFileNameWithoutExtension(AppName) + ".tmp";
            var Path_ = Path.GetDirectoryName(filePath);
            System.Diagnostics.Debug.WriteLine("UpDateProgram  Path=" + Path_ + "\\" + AppName);
            var Renamed = false;
            try
            {
                File.Delete(Path_ + "\\" + AppNameTmp);
                File.Move(Path_ + "\\" + AppName, Path_ + "\\" + AppNameTmp);
                Renamed = true;
                // UpDatePath must hold a file with the current executable's name; an existing file
                // at the destination is overwritten.
                File.Copy(UpDatePath + "\\" + AppName, Path_ + "\\" + AppName, true);
                var Process_ = System.Diagnostics.Process.GetCurrentProcess();
                Process.Start(Path_ + "\\" + AppName, "/upDate " + Process_.Id.ToString());
                Application.Exit();
            }
            catch
            {
                // Restores the original name when the copy or launch fails, once it was renamed; a
                // new copy already in its place is removed first.
                if (Renamed)
                {
                    File.Delete(Path_ + "\\" + AppName);
                    File.Move(Path_ + "\\" + AppNameTmp, Path_ + "\\" + AppName);
                }
            }
        }
        /// <summary>
        /// Same behaviour as RestartWait, keyed on the same "/upDate" flag and process id.
        /// </summary>
        public static void UpDateWait()
        {
            if (Environment.GetCommandLineArgs().Length > 2 && Environment.GetCommandLineArgs()[1] == "/upDate")
            {
                System.Diagnostics.Debug.WriteLine("UpDateWait  Id=" + Environment.GetCommandLineArgs()[2]);
                try { System.Diagnostics.Process.GetProcessById(Convert.ToInt32(Environment.GetCommandLineArgs()[2])).WaitForExit(); }
                catch { }
            }
        }
    }
}
