using System;
using System.Collections.Generic;
/// <summary>
/// シリアルポートのパリティービットと拡張フロー制御を列挙型として使用するための名前空間
/// </summary>
using System.IO.Ports;

namespace BradeRo
{
    /// <summary>
    /// シリアルポートの通信設定
    /// </summary>
    public class SerialComStatus
    {
        /// <summary>
        /// ポート名
        /// </summary>
        public string PortName = "";
        /// <summary>
        /// 通信プロトコル
        /// </summary>
        public SerialComFrame FrameType = SerialComFrame.enNoControl;
        /// <summary>
        /// 通信速度
        /// </summary>
        public int BaudRate = 9600;
        /// <summary>
        /// データビット数
        /// </summary>
        public int DataBits = 8;
        /// <summary>
        /// ストップビットの数を返す
        /// </summary>
        public StopBits StopBits = StopBits.One;
        /// <summary>
        /// パリティービットを返す
        /// </summary>
        public Parity Parity;
        /// <summary>
        /// 拡張フロー制御オプションを返す
        /// </summary>
        public Handshake Handshake;
        /// <summary>
        /// Control byte values for framed protocols, used with FrameType. Each can be changed per
        /// port.
        /// </summary>
        public int Ack = 0x06;
        public int Nack = 0x15;
        public int Stx = 0x02;
        public int Etx = 0x03;
        public int Dle = 0x10;
    }

    /// <summary>
    /// シリアル通信のイベント引数
    /// </summary>
    public class SerialComEventArgs : EventArgs
    {
        /// <summary>
        /// 通信メッセージをセットする
        /// </summary>
        public SerialComMessage Message = SerialComMessage.MES_NON;
        /// <summary>
        /// シリアル通信データをセットする
        /// </summary>
        public byte[] Data = null;
        /// <summary>
        /// シリアル通信ポートをセットする
        /// </summary>
        public List<UsualSerilizeItem<string>> PortTable = null;
        /// <summary>
        /// -1 means no port is selected; otherwise it indexes PortTable.
        /// </summary>
        public int SelectedPortIndex = -1;
    }
}
