/*
 * Listens on a shared command memory opened for reading and turns each command into an event for
 * its owner. A remove-all command raises RemovAllEvent. Add and clear commands build up a list of
 * file names read from the memory, and a show command hands a copy of that list to GraphEvent.
 * When the shared memory reports that it has closed, it is disposed and ErrorEvent is raised.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using BradeRo;

namespace LanreNia
{
    internal class Remote : IDisposable
    {
        //--------------------------------
        // イベント
        //--------------------------------
        public event EventHandler RemovAllEvent;
        public event EventHandler GraphEvent;
        public event EventHandler ErrorEvent;

        public class EventArgsEx : EventArgs
        {
            /// <summary>
            /// Filled only for GraphEvent; the args sent with RemovAllEvent and ErrorEvent leave it
            /// null.
            /// </summary>
            public string[] FileName;
        }

        //--------------------------------
        // 実体
        //--------------------------------
        private SharedCmdMemory gReadCmd;           //共有メモリ>読み込み
        /// <summary>
        /// Created on the first add command and null until then, which is why the clear and show
        /// handlers check for null.
        /// </summary>
        private List<string> gReadFile;
        private bool gDisposed;

        public Remote()
        {
            // Opened in read mode; the five handlers are attached right after, so every command
            // the memory raises is routed to one of the methods below.
            gReadCmd = new SharedCmdMemory(SharedCmdMemory.MemoryType.enRead, AppInfo.AppSetting.DeviceCmdName, AppInfo.AppSetting.DeviceCmdSize);
            gReadCmd.RemoveAll += new EventHandler(OnRemoteRemoveAll);
            gReadCmd.AddFileList += new EventHandler(OnRemoteAddFileList);
            gReadCmd.ClearFileList += new EventHandler(OnRemoteClearFileList);
            gReadCmd.ShowFileList += new EventHandler(OnRemoteShowFileList);
            gReadCmd.ErrClosed += new EventHandler(OnRemoteErrClosed);
        }

        //--------------------------------
        // 解放
        //--------------------------------
        protected virtual void Dispose(bool Disposing) 
        {
            if (!gDisposed) 
            {
                if (Disposing) 
                {
                    // Managed cleanup runs only through Dispose(); the finalizer path skips
                    // Release.
                    Release();
                }
                gDisposed = true;
            }
        }
        //デストラクタ
        ~Remote()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Release()
        {
            gReadCmd?.Dispose();
        }

        //********************************
        // 外部制御(全削除)
        //********************************
        private void OnRemoteRemoveAll(object sender, EventArgs e)
        {
            var e2 = new EventArgsEx();
            RemovAllEvent?.Invoke(this, e2);

            //ユーザーからの入力情報を読み込む
            string inputStr = gReadCmd.ReadText;
        }

        //********************************
        // 外部制御(リスト追加)
        //********************************
        private void OnRemoteAddFileList(object sender, EventArgs e)
        {
            if (gReadFile == null)
            {
                // Built lazily here, so a clear command before any add has nothing to empty.
                gReadFile = new List<string>();
            }

            //ユーザーからの入力情報を読み込む
            gReadFile.Add(gReadCmd.ReadText);

            //ユーザーからの入力情報を読み込む(ファイルの時間情報)
            string inputStr = gReadCmd.ReadText;
        }

        //********************************
        // 外部制御(リストクリア)
        //********************************
        private void OnRemoteClearFileList(object sender, EventArgs e)
        {
            if (gReadFile != null)
            {
                // The list object is kept and only emptied, so later adds reuse it.
                gReadFile.Clear();
            }

            //ユーザーからの入力情報を読み込む
            string inputStr = gReadCmd.ReadText;
        }
        //********************************
        // 外部制御(リスト表示)
        //********************************
        private void OnRemoteShowFileList(object sender, EventArgs e)
        {
            // Nothing is raised for an empty or never-built list.
            if ((gReadFile != null) && (gReadFile.Count >= 1))
            {
                // ToArray hands listeners a snapshot; the list itself stays filled after showing,
                // so a second show sends the same names again.
                var e2 = new EventArgsEx() { FileName = gReadFile.ToArray() };
                GraphEvent?.Invoke(this, e2);
            }

            //ユーザーからの入力情報を読み込む
            string inputStr = gReadCmd.ReadText;
        }

        //********************************
        // 共有メモリが閉じた
        //********************************
        private void OnRemoteErrClosed(object sender, EventArgs e)
        {
            //後始末
            gReadCmd?.Dispose();
            // Set to null so that Release, which uses a null-conditional call, does not dispose it
            // a second time.
            gReadCmd = null;

            var e2 = new EventArgsEx();
            ErrorEvent?.Invoke(this, e2);
        }
    }
}
