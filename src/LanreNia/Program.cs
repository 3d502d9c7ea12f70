/*
 * Starts the program: it calls Utility_Restart.RestartWait first, turns on visual styles, turns
 * off compatible text rendering, and runs FormGraph as the main form until that form closes.
 */
using System;
using System.Windows.Forms;
using BradeRo;

namespace LanreNia
{
    internal static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {

            //--------------------------------
            // 起動パラメータの処理中でも再起動ができるように、処理の先頭に移動させる
            //--------------------------------
            Utility_Restart.RestartWait();

            //--------------------------------
            // アプリケーションの初期化
            //--------------------------------
            Application.EnableVisualStyles();
            // WinForms requires this call before the first window is created, so it comes before
            // Application.Run.
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new FormGraph());
        }
    }
}
