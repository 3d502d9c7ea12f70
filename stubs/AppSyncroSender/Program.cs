// Stand-in for the host program that sends App Syncro commands (the other program of the
// 同期 > ｱﾌﾟﾘ同期 job, not part of this project). It writes commands into the shared memory that
// the running graph program polls, through the program's own SharedCmdMemory in write mode.
using System;
using System.Threading;
using BradeRo;

namespace AppSyncroSender
{
    internal static class Program
    {
        /// <summary>
        /// Usage: AppSyncroSender [RemoveAll] [ClearFileList] [AddFileList path...] [ShowFileList] ...
        /// Commands are sent in the order given; the paths after AddFileList are sent one command each.
        /// </summary>
        private static int Main(string[] args)
        {
            AppSetting Setting = AppInfo.AppSetting;
            SharedCmdMemory Memory = new SharedCmdMemory(SharedCmdMemory.MemoryType.enWrite, Setting.DeviceCmdName, Setting.DeviceCmdSize);
            SharedCmdMemory.CmdType? Current = null;
            foreach (string Arg in args)
            {
                if (Enum.TryParse("en" + Arg, out SharedCmdMemory.CmdType Cmd))
                {
                    Current = Cmd;
                    if (Cmd != SharedCmdMemory.CmdType.enAddFileList && !Send(Memory, Cmd, "")) { return 1; }
                }
                else if (Current == SharedCmdMemory.CmdType.enAddFileList)
                {
                    if (!Send(Memory, Current.Value, System.IO.Path.GetFullPath(Arg))) { return 1; }
                }
                else
                {
                    Console.Error.WriteLine("unknown command: " + Arg);
                    return 2;
                }
            }
            return 0;
        }

        /// <summary>
        /// Sends one command, waiting up to 5 s while the program's command ring is full.
        /// </summary>
        private static bool Send(SharedCmdMemory Memory, SharedCmdMemory.CmdType Cmd, string Text)
        {
            for (int i = 0; i < 50; i++)
            {
                if (Memory.Write(Cmd, Text)) { return true; }
                Thread.Sleep(100);
            }
            Console.Error.WriteLine("not sent (is App Syncro on?): " + Cmd + " " + Text);
            return false;
        }
    }
}
