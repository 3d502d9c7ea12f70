/*
 * Buffers received, sent and error text as colored entries and appends them to the rich text box
 * in batches driven by a WinForms timer. Each AddRcv, AddSnd and AddErr method converts its input
 * into a MoniData item and queues it in ShowData; the item's color comes from the kind of entry.
 * If no timer is running, the method then starts one. On each tick the queue is flushed when no
 * new item arrived since the previous tick or when ten or more items are waiting, and the timer
 * stops once the queue is empty. Nothing is queued while DrawEnabled is false, and Clear drops
 * both the shown text and any queued items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace BradeRo
{
    public class MoniTextBox : RichTextBoxEx
    {
        #region 変数定義
        /// <summary>
        /// Gates both queueing and drawing; it starts false, so the owner must set it before any
        /// Add call has an effect.
        /// </summary>
        public bool DrawEnabled = false;                    //表示許可
        /// <summary>
        /// Kind of the entry being queued; AddData and AddText set it just before GetColor reads
        /// it, so the color follows the latest call.
        /// </summary>
        public MoniData.Type CrtStatus = MoniData.Type.enNon;    //表示済ステータス

        private System.Windows.Forms.Timer gTimer = null;   //タイマー
        /// <summary>
        /// Tick interval in milliseconds; WinForms timer ticks run on the UI thread, which is where
        /// Draw touches the control.
        /// </summary>
        private readonly int gTimerInt = 1;                 //読出し処理タイマーインターバル
        /// <summary>
        /// Queue size at which a tick flushes even while data is still arriving.
        /// </summary>
        private readonly int gDataMax = 10;                 //表示データ蓄積数
        /// <summary>
        /// Queue count seen at the previous tick; an unchanged count means input has paused and the
        /// queue is flushed.
        /// </summary>
        private int gDataOldCount = 0;                      //表示データ蓄積数判定保存領域

        //文字色の初期化
        public Color RcvColor = Color.Blue;
        public Color SndColor = Color.Black;
        public Color TextColor = Color.Red;

        /// <summary>
        /// Pending entries waiting for the next flush, in arrival order.
        /// </summary>
        public List<MoniData> ShowData = new List<MoniData>();      //表示データ
        #endregion

        #region 関数定義
        //API宣言
        private const int EM_REPLACESEL = 0xC2;

        /// <summary>
        /// Used with EM_REPLACESEL to insert text at the current selection, where the inserted text
        /// takes the current SelectionColor.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int SendMessage(IntPtr hwnd, int msg, IntPtr wparam, string lParam);
        #endregion

        #region ユーザーコントロールの初期化
        /// <summary>
        /// Keeps the current font family at 9 points and makes the box multiline and filling its
        /// parent.
        /// </summary>
        public MoniTextBox() : base()
        {
            Font = new Font(Font.Name, 9);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Multiline = true;
            this.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right))));
        }
        #endregion

        #region 表示
        /// <summary>
        /// 表示データ情報をすべて初期化する
        /// </summary>
        public new void Clear()
        {
            // Hides the base Clear, so only calls made through a MoniTextBox reference also drop
            // the queue and the timer.
            base.Clear();
            ShowData.Clear();

            if(gTimer != null)
            {
                // Disposing stops the timer, so no tick runs on the emptied queue; the next Add
                // call creates a new timer because gTimer is null.
                gTimer.Dispose();
            }
            gTimer = null;
            // Resets the pause detection so the next tick compares against zero.
            gDataOldCount = 0;
        }
        #endregion

        #region データ表示
        /// <summary>
        /// タイマーを設定
        /// データ蓄積判定とデータ表示を開始する
        /// </summary>
        public void TimerStart()
        {
            // Dropping any previous timer first keeps a single TimerDraw subscription alive.
            TimerStop();
            gTimer = new System.Windows.Forms.Timer();
            gTimer.Tick += TimerDraw;
            gTimer.Interval = gTimerInt;
            gTimer.Start();
        }

        /// <summary>
        /// タイマーを停止させる
        /// </summary>
        public void TimerStop()
        {
            gTimer?.Stop();
            gTimer?.Dispose();
            gTimer = null;
        }

        /// <summary>
        /// データ蓄積判定とデータ表示をする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerDraw(object sender, EventArgs e)
        {
            // Empty queue: stop, so ticks do not keep running with nothing to draw; the Add
            // methods restart the timer when gTimer is null.
            if (ShowData.Count == 0)
            {
                TimerStop();
            }
            else if (ShowData.Count == gDataOldCount)
            {
                // A count unchanged since the last tick means no new entries arrived, so the burst
                // is treated as finished and flushed.
                Draw();
            }
            //表示データ蓄積数判定
            if (ShowData.Count >= gDataMax)
            {
                // Caps latency during a steady stream: with entries arriving every tick the count
                // never repeats, so the flush happens once 10 are queued.
                Draw();
            }
            // After a flush this records 0, so the following tick stops the timer unless new
            // entries came in.
            gDataOldCount = ShowData.Count;
        }

        /// <summary>
        /// 表示データ送出
        /// </summary>
        private void Draw()
        {

            // Returns with ShowData left untouched.
            if (!DrawEnabled)
            {
                return;
            }

            // Collapses the selection to the end of the text so that each insert appends.
            Select(TextLength, 0);
            foreach (MoniData Data in ShowData)
            {
                // Setting the color on the empty selection before EM_REPLACESEL makes the inserted
                // text use it; after each insert the caret sits after the new text, so entries
                // follow each other in order.
                SelectionColor = Data.TextColor;
                // A wParam of zero marks the replacement as not undoable.
                SendMessage(Handle, EM_REPLACESEL, IntPtr.Zero, Data.Text);
            }

            ShowData.Clear();
            gDataOldCount = 0;

            // Moves the caret to the end and scrolls so that the newest entry is visible.
            SelectionStart = Text.Length;
            ScrollToCaret();
        }
        #endregion

        #region 表示データ受取と判定
        /// <summary>
        /// 受け取った受信データを判定する
        /// </summary>
        /// <param name="Data">受信データ</param>
        public void AddRcvData(byte[] Data, bool Hex, bool Crlf)
        {
            if (!DrawEnabled)
            {
                return;
            }

            //受信データ処理
            AddData(MoniData.Type.enRcv, Data, Hex, Crlf);
            // Starts the timer only when none is running, so a burst of calls shares one timer.
            if (gTimer == null)
            {
                TimerStart();
            }

        }

        /// <summary>
        /// 受け取った送信データを判定する
        /// </summary>
        /// <param name="Data">送信データ</param>
        public void AddSndData(byte[] Data, bool Hex, bool Crlf)
        {
            if (!DrawEnabled)
            {
                return;
            }

            //送信データ処理
            AddData(MoniData.Type.enSend, Data, Hex, Crlf);
            if (gTimer == null)
            {
                TimerStart();
            }

        }

        /// <summary>
        /// 受け取ったデータを判定し、判定に応じて振り分ける
        /// </summary>
        /// <param name="Status">ステータス</param>
        /// <param name="Data">モニタ送出データ</param>
        private void AddData(MoniData.Type Status, byte[] Data, bool Hex, bool Crlf)
        {
            // Null or empty data queues nothing, but the caller still starts the timer, which
            // stops itself on its first tick if the queue is empty.
            if (!DrawEnabled || Data == null || Data.Length == 0)
            {
                return;
            }

            // Must be set before GetMoniData, which reads it through GetColor.
            CrtStatus = Status;

            //バイト配列をディープコピーし、受取データにアクセスしないようにする
            byte[] DateCopy = new byte[Data.Length];
            Array.Copy(Data, DateCopy, DateCopy.Length);

            MoniData SetData = GetMoniData(DateCopy, Hex);
            if (SetData != null)
            {
                if (Crlf)
                {
                    // The line break is appended after conversion, so in hex mode the text reads
                    // like "0A FF \r\n".
                    SetData.Text = SetData.Text + "\r\n";
                }

                ShowData.Add(SetData);
            }
        }
        #endregion

        #region テキストデータ受取
        /// <summary>
        /// 受け取ったテキストデータを判定し、表示される色設定を行う
        /// </summary>
        /// <param name="StrData">文字データ</param>
        public void AddRcvText(string StrData)
        {
            if (!DrawEnabled)
            {
                return;
            }

            //受信データ処理
            AddText(MoniData.Type.enRcv, StrData);
            if (gTimer == null)
            {
                TimerStart();
            }

        }

        /// <summary>
        /// 受け取ったテキストデータを判定し、表示される色設定を行う
        /// </summary>
        /// <param name="StrData">文字データ</param>
        public void AddSndText(string StrData)
        {
            if (!DrawEnabled)
            {
                return;
            }

            //送信データ処理
            AddText(MoniData.Type.enSend, StrData);
            if (gTimer == null)
            {
                TimerStart();
            }

        }

        /// <summary>
        /// 受け取ったテキストデータを判定し、表示される色設定を行う
        /// </summary>
        /// <param name="StrData">文字データ</param>
        public void AddErrText(string StrData)
        {
            if (!DrawEnabled)
            {
                return;
            }

            //エラーデータ処理
            AddText(MoniData.Type.enText, StrData);
            if (gTimer == null)
            {
                TimerStart();
            }

        }

        /// <summary>
        /// 受け取ったデータを判定し、判定に応じて色設定を行う
        /// </summary>
        /// <param name="Status">モニタ情報表示状態</param>
        /// <param name="StrData">文字データ</param>
        private void AddText(MoniData.Type Status, string StrData)
        {
            // Null is not rejected here; string concatenation turns it into a bare line break.
            if (!DrawEnabled || StrData == "")
            {
                return;
            }

            CrtStatus = Status;
            Color Col = GetColor();

            // Text entries always end with a line break, and ErrorIndex is always -1 here.
            MoniData SetData = new MoniData { Text = StrData + "\r\n", TextColor = Col, ErrorIndex = -1, TextType = CrtStatus };

            ShowData.Add(SetData);
        }
        #endregion

        #region 文字検索
        /// <summary>
        /// Highlights every occurrence of SearchWord with the background color Col and returns
        /// their start indexes; an empty word paints the whole text and returns an empty list.
        /// </summary>
        public List<int> FindData(string SearchWord, Color Col)
        {
            List<int> Search = new List<int>();

            if (SearchWord != "")
            {
                int i = 0;
                while (true)
                {
                    // Find selects the match it returns, so the color on the following line lands
                    // exactly on that match; -1 means there are no more matches.
                    i = Find(SearchWord, i, System.Windows.Forms.RichTextBoxFinds.None);
                    if (i < 0)
                    {
                        break;
                    }

                    Search.Add(i);
                    SelectionBackColor = Col;

                    // Searching from the next character rather than from after the match also
                    // finds overlapping hits: "aa" in "aaa" gives 0 and 1.
                    i++;
                }
            }
            else
            {
                Select(0, TextLength);
                SelectionBackColor = Col;
            }

            return Search;
        }
        #endregion

        #region 追加情報作成
        /// <summary>
        /// 受け取ったデータを文字変換し、表示される色設定を行う
        /// </summary>
        /// <param name="Data">受信データ</param>
        /// <returns>モニタ送出データ</returns>
        private MoniData GetMoniData(byte[] Data, bool Hex)
        {
            if (Data == null || Data.Length == 0)
            {
                return null;
            }
            // Empty conversion results give null, so the caller queues nothing.
            string StrData = DataToString(Data, Hex);
            if (StrData == "")
            {
                return null;
            }

            // The color is picked from CrtStatus, which the caller set just before this call.
            Color Color = GetColor();

            return new MoniData { Text = StrData, TextColor = Color, ErrorIndex = -1, TextType = CrtStatus };
        }

        /// <summary>
        /// データの形式に合わせて文字データに変換
        /// </summary>
        /// <param name="Data">バイトデータ</param>
        /// <returns>文字データ</returns>
        private string DataToString(byte[] Data, bool Hex)
        {
            if (Data == null || Data.Length == 0)
            {
                return "";
            }

            string StrData = "";
            if (Hex)
            {
                for (int i = 0; i < Data.Length; i++)
                {
                    // Format X gives a single digit for values below 16, so padding yields
                    // two-digit tokens; for example, bytes 0x0A and 0xFF become "0A FF " with a
                    // trailing space.
                    string Str = Data[i].ToString("X");
                    if (Str.Length % 2 == 1)
                    {
                        Str = "0" + Str;
                    }
                    StrData = StrData + Str + " ";
                }
            }
            else
            {
                // Decodes with the encoding that AppInfo.AppSetting.TextEncode identifies.
                StrData = StrData + Encoding.GetEncoding(AppInfo.AppSetting.TextEncode).GetString(Data);
            }

            return StrData;

        }

        /// <summary>
        /// Maps CrtStatus to the configured color; enNon and any other value fall back to black.
        /// </summary>
        private Color GetColor()
        {
            Color Col = Color.Black;
            switch (CrtStatus)
            {
                case MoniData.Type.enRcv:
                    Col = RcvColor;
                    break;

                case MoniData.Type.enSend:
                    Col = SndColor;
                    break;

                case MoniData.Type.enText:
                    Col = TextColor;
                    break;
            }

            return Col;
        }

        #endregion
    }

    /// <summary>
    /// A single queued monitor entry holding its text, kind and color; Clone returns the copy made
    /// by Utility_Object.DeepClone.
    /// </summary>
    [Serializable]
    public class MoniData
    {
        public enum Type
        {
            enNon,
            enSend,
            enRcv,
            enText,
        }
        public string Text = "";                    //文字データ
        public Type TextType = Type.enNon;    //表示情報タイプ
        public Color TextColor = Color.Black;       //文字カラー
        /// <summary>
        /// Every creator in MoniTextBox sets this to -1.
        /// </summary>
        public int ErrorIndex = -1;                 //エラー表示場所

        public MoniData Clone()
        {
            return Utility_Object.DeepClone(this);
        }
    }
}
