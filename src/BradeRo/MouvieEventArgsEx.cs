/*
 * Event data for video and camera players: frame, time in 100 ns units, progress, end flag and
 * error text.
 */
using System;

namespace BradeRo
{
    //動画プレーヤーイベント引数クラス
    public class MouvieEventArgsEx : EventArgs
    {
        //現在時間[100ns]
        public long CrtTime100ns;

        //現在取得画像
        public System.Drawing.Bitmap Bitmap32;

        //現在進捗値
        public int ProgressMax;
        public int ProgressCrt;

        //動画ダンプ終了命令
        public bool EndInvoke;

        //エラー
        public string Error = "";
    }
}
