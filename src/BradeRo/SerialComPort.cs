/*
 * Serial port that wraps outgoing payloads in STX/ETX frames with optional checksums and DLE
 * escaping, parses incoming bytes back into frames, and reports traffic and errors through
 * MessageEvent. Open applies a SerialComStatus and opens the port. SendFrame frames and writes a
 * payload; when both ACK and NAK are enabled, it keeps a queue whose head must be acknowledged
 * before the next frame goes out, and a NAK resends that head. The DataReceived handler runs each
 * byte through a parser chosen by the frame type and checks length and checksum against the
 * receive table on ETX. It then reports the frame and answers with ACK. SendFrame and the receive
 * handler share a one-slot semaphore, and protocol and I/O errors go through ErrorClose, which
 * closes the port.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace BradeRo
{
    public class SerialComPort : SerialPort
    {
        #region 構造体定義
        /// <summary>
        /// Per-message entry of a length table, looked up by the message code in the first payload
        /// byte; Length counts the payload including that code byte, and SumLength is the checksum
        /// size in bytes, of which 0, 1 and 2 are handled.
        /// </summary>
        public struct FrameLength
        {
            public string Name;
            public byte Message;
            public int Length;
            public int SumLength;
        }
        #endregion

        #region 列挙型定義
        /// <summary>
        /// Receive parser state: enStx means inside a frame after STX, and enMessageLen is used
        /// only by the fixed-length parser while it counts the remaining bytes.
        /// </summary>
        public enum RcvState
        {
            enStandby = 0,
            enStx = 1,
            enMessageLen = 2,
        }

        /// <summary>
        /// Set after a DLE inside a variable frame so that the next byte is taken as data whatever
        /// its value.
        /// </summary>
        private enum DleState
        {
            enDleStandby = 0,
            enDleRecieved = 1,
        }

        /// <summary>
        /// Classification of one received byte; OnRecieved takes no action for enSTX and enDLE.
        /// </summary>
        private enum ResByteRcv
        {
            enACK,
            enNAK,
            enSTX,
            enDLE,
            enDAT,
            enETX,
            enNOT_DAT,
            enNO_SUPPORTED
        }

        /// <summary>
        /// enSend means the head of gSendData has been written and is waiting for an ACK.
        /// </summary>
        public enum SendState
        {
            enStandby = 0,
            enSend = 1,
        }
        #endregion

        #region イベントハンドラ登録
        public event EventHandler MessageEvent;
        #endregion

        #region プロパティ
        public bool Enabled
        {
            get { return IsOpen; }
        }

        /// <summary>
        /// Number of resends allowed after NAKs for one frame before the port is closed.
        /// </summary>
        public int RetrySnd
        {
            get { return gRetrySndMax; }
            set { gRetrySndMax = value; }
        }

        /// <summary>
        /// Reads or applies the whole configuration through GetStatus and SetStatus.
        /// </summary>
        private SerialComStatus Status
        {
            get { return GetStatus(); }
            set { SetStatus(value); }
        }
        #endregion

        #region メンバ変数
        private SendState gSendState;  //送信状態
        /// <summary>
        /// FIFO of payloads in ACK mode; index 0 is the frame on the wire, and each entry is a copy
        /// of the caller's list.
        /// </summary>
        private readonly List<List<byte>> gSendData = new List<List<byte>>();  //送信データ
        private int gRetrySndMax = 3;  //リトライ最大回数
        /// <summary>
        /// NAKs counted since the last ACK.
        /// </summary>
        private int gRetrySndCnt;  //リトライ回数

        /// <summary>
        /// A disabled control code is never matched or sent, and its code byte keeps its last
        /// value.
        /// </summary>
        private bool gAckEnabled;  //ACK有効フラグ
        private bool gNackEnabled;  //NAK有効フラグ
        private bool gStxEnabled;  //STX有効フラグ
        private bool gEtxEnabled;  //ETX有効フラグ
        private bool gDleEnabled;  //DLE有効フラグ

        private byte gAckCode;  //ACK
        private byte gNackCode;  //NAK
        private byte gStxCode;  //STX
        private byte gEtxCode;  //ETX
        private byte gDleCode;  //DLE

        /// <summary>
        /// When false, received bytes are still read and discarded, so the driver buffer drains.
        /// </summary>
        public bool RcvEnabled = true;  //受信有効フラグ
        private RcvState gRcvState;  //受信シーケンス状態
        /// <summary>
        /// Payload of the frame being received, without STX, ETX and DLE escapes; 1024 bytes is the
        /// largest frame accepted before an overflow error.
        /// </summary>
        private readonly byte[] gRcvFrame = new byte[1024];  //受信バッファ
        private int gRcvFramePos;  //受信データ位置
        private DleState gDleState;  //DLE受信状態
        /// <summary>
        /// Raw received bytes, control codes included, kept for monitor events and flushed at frame
        /// boundaries or when the buffer is full.
        /// </summary>
        private readonly byte[] gMonBuffer = new byte[1024];    //モニタ用記録バッファ
        private int gMonBufferPos = 0;  //モニタ用記録バッファ位置
        /// <summary>
        /// Stays the fixed-length format until SetStatus replaces it.
        /// </summary>
        private SerialComFrame gFrameType = SerialComFrame.enFixedTopCode;  //フレーム形式
        private FrameLength[] gRcvLengthTable;
        private FrameLength[] gSndLengthTable;
        /// <summary>
        /// Bytes still expected after the message code in fixed-length mode.
        /// </summary>
        private int gRcvCount;
        /// <summary>
        /// Shared by SendFrame and OnRecieved so that queue and parser state are changed by one
        /// thread at a time.
        /// </summary>
        private readonly SemaphoreSlim gSemaphoreLock = new SemaphoreSlim(1, 1);
        private int gRcvThreadId;  //Thread currently running the receive handler, 0 when none
        /// <summary>
        /// Serializes Write calls, since ACK bytes go out from the receive thread while frames go
        /// out from callers.
        /// </summary>
        private readonly object WriteLock = new object();
        #endregion

        #region コンストラクタ
        public SerialComPort()
            : base()
        {
            // SerialPort raises DataReceived on a secondary thread, not on the UI thread.
            DataReceived += OnRecieved;    //データ受信イベントハンドラ登録
        }
        #endregion

        #region ポート情報関連
        /// <summary>
        /// ポートモードを取得する
        /// </summary>
        /// <returns>現在のポートモード</returns>

        private SerialComStatus GetStatus()
        {
            // Disabled control codes are reported as -1.
            SerialComStatus Status = new SerialComStatus
            {
                PortName = PortName,
                FrameType = gFrameType,
                BaudRate = BaudRate,
                Parity = Parity,
                DataBits = DataBits,
                StopBits = StopBits,
                Handshake = Handshake,
                Ack = GetControlCode(gAckCode, gAckEnabled),
                Nack = GetControlCode(gNackCode, gNackEnabled),
                Stx = GetControlCode(gStxCode, gStxEnabled),
                Etx = GetControlCode(gEtxCode, gEtxEnabled),
                Dle = GetControlCode(gDleCode, gDleEnabled),
            };
            return Status;
        }

        /// <summary>
        /// ポートモードを設定する
        /// </summary>
        /// <param name="Status">ポートモード</param>
        private void SetStatus(SerialComStatus Status)
        {
            // Assigning PortName on an open SerialPort throws, and Open(SerialComStatus) turns
            // that into MES_ERR_OPEN_EVENT.
            PortName = Status.PortName;
            gFrameType = Status.FrameType;
            BaudRate = Status.BaudRate;
            Parity = Status.Parity;
            DataBits = Status.DataBits;
            StopBits = Status.StopBits;
            Handshake = Status.Handshake;
            SetControlCode(Status.Ack, ref gAckCode, ref gAckEnabled);
            SetControlCode(Status.Nack, ref gNackCode, ref gNackEnabled);
            SetControlCode(Status.Stx, ref gStxCode, ref gStxEnabled);
            SetControlCode(Status.Etx, ref gEtxCode, ref gEtxEnabled);
            SetControlCode(Status.Dle, ref gDleCode, ref gDleEnabled);
            // Affects only string-based SerialPort reads and writes; every read and write in this
            // class uses byte arrays.
            Encoding = Encoding.Unicode;
        }

        /// <summary>
        /// 制御コードのステータスを設定する
        /// </summary>
        /// <param name="Src">設定値</param>
        /// <param name="Dst">格納変数</param>
        /// <param name="DstEnabled">有効フラグ</param>
        private void SetControlCode(int Src, ref byte Dst, ref bool DstEnabled)
        {

            // A negative setting disables the code and leaves the stored byte unchanged; values
            // above 255 are truncated by the cast, so 258 becomes 2.
            if (Src < 0)
            {
                DstEnabled = false;
            }
            else
            {
                DstEnabled = true;
                Dst = (byte)Src;
            }

        }

        /// <summary>
        /// 制御コードのステータスを取得する
        /// </summary>
        /// <param name="Dst">制御コード</param>
        /// <param name="DstEnabled">有効フラグ</param>
        private int GetControlCode(byte Dst, bool DstEnabled)
        {
            // Inverse of SetControlCode, so GetStatus followed by SetStatus restores the same
            // flags.
            if (!DstEnabled)
            {
                return -1;
            }
            else
            {
                return Dst;
            }

        }
        #endregion

        #region 送信メッセージ(イベント送出)
        private void SendMessage(SerialComMessage Message, byte[] Data, int DataCount)
        {
            // Copies only the first DataCount bytes, so handlers get a snapshot that later reuse
            // of gRcvFrame or gMonBuffer cannot change.
            byte[] SendData = new byte[DataCount];
            Array.Copy(Data, 0, SendData, 0, SendData.Length);
            SerialComEventArgs e = new SerialComEventArgs
            {
                Message = Message,
                Data = SendData
            };
            // Handlers run synchronously on the calling thread, which can be the receive thread
            // while it still holds gSemaphoreLock.
            MessageEvent?.Invoke(this, e);
        }
        #endregion

        #region エラー制御
        /// <summary>
        /// SerialPortを閉じて、イベントを送出する
        /// </summary>
        /// <param name="Message">SerialComMessage</param>
        private void ErrorClose(SerialComMessage Message)
        {
            // Handlers see the error message only after the port has been closed.
            try
            {
                //SerialPort.Close()処理
                if (IsOpen)
                {
                    Close();
                }

                //イベント発行
                SerialComEventArgs SerialArgs = new SerialComEventArgs
                {
                    Message = Message
                };

                MessageEvent?.Invoke(this, SerialArgs);
            }

            catch
            {
                // An exception from Close or from a handler is reported as MES_ERR_CLOSE_EVENT
                // instead.
                SerialComEventArgs SerialArgs = new SerialComEventArgs
                {
                    Message = SerialComMessage.MES_ERR_CLOSE_EVENT
                };
                MessageEvent?.Invoke(this, SerialArgs);
            }

        }
        #endregion

        #region 送信機能
        /// <summary>
        /// DataSendListのデータをクリアする
        /// </summary>
        public void ClearSendData()
        {
            // Also drops a frame that is waiting for an ACK, so a later ACK arriving in standby is
            // ignored by RecieveAck.
            gSendData.Clear();
            gSendState = SendState.enStandby;
        }

        /// <summary>
        /// 送信フレームの前方文字数を設定する
        /// </summary>
        /// <param name="Table"></param>
        public void SetSndLengthTable(FrameLength[] Table)
        {
            gSndLengthTable = Table;
        }

        /// <summary>
        /// 受信フレームの前方文字数を設定する
        /// </summary>
        /// <param name="Table"></param>
        public void SetRcvLengthTable(FrameLength[] Table)
        {
            gRcvLengthTable = Table;
        }

        /// <summary>
        /// The first entry whose Message equals the code wins; a null table or no match gives false
        /// with both lengths set to -1.
        /// </summary>
        private bool GetMessageLen(byte Message, FrameLength[] Table, out int MessageLen, out int CheckSumLen)
        {
            if (Table == null)
            {
                MessageLen = -1;
                CheckSumLen = -1;
                return false;
            }

            for (int i = 0; i < Table.Length; i++)
            {

                if (Table[i].Message == Message)
                {
                    MessageLen = Table[i].Length;
                    CheckSumLen = Table[i].SumLength;
                    return true;
                }

            }
            MessageLen = -1;
            CheckSumLen = -1;
            return false;
        }

        /// <summary>
        /// Validates a received payload: its total length must equal Length plus SumLength for its
        /// code, and on success Count is reduced to exclude the checksum bytes.
        /// </summary>
        private bool CheckSum(byte[] Data, ref int Count, FrameLength[] Table)
        {
            if (Data == null || Data.Length == 0)
            {
                return false;
            }

            if (!GetMessageLen(Data[0], Table, out int MessageLen, out int CheckSumLen))
            {
                return false;
            }

            if (MessageLen + CheckSumLen != Count)
            {
                return false;
            }

            // With no checksum, the length match alone passes and Count stays unchanged.
            if (CheckSumLen == 0)
            {
                return true;
            }

            // Plain 32-bit sum of the message bytes, compared in BitConverter byte order; for
            // example, 10 20 F0 sums to 0x120, so on a little-endian machine one checksum byte
            // must be 20 and two must be 20 01.
            uint Sum = 0;
            for (int i = 0; i < Count - CheckSumLen; i++)
            {
                Sum = Sum + Data[i];
            }

            byte[] SumList = BitConverter.GetBytes(Sum);

            switch (CheckSumLen)
            {
                case 1:
                    if(Data[Count-1] == SumList[0])
                    {
                        Count = Count - CheckSumLen;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case 2:
                    if (Data[Count - 2] == SumList[0] && Data[Count - 1] == SumList[1])
                    {
                        Count = Count - CheckSumLen;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                // Checksum sizes other than 1 or 2 never validate.
                default:
                    return false;
            }
        }
        /// <summary>
        /// ポートモードを設定したのち、SerialPortを開く
        /// </summary>
        /// <param name="Status">ポートモード</param>
        /// <returns>結果 True:成功、False:失敗</returns>
        public bool Open(SerialComStatus Status)
        {
            try
            {
                // Settings are applied even when the port is already open; a failure in either
                // step raises MES_ERR_OPEN_EVENT and returns false.
                SetStatus(Status);
                if (!IsOpen)
                {
                    Open();
                }
                return true;
            }
            catch
            {
                SerialComEventArgs e = new SerialComEventArgs
                {
                    Message = SerialComMessage.MES_ERR_OPEN_EVENT
                };

                MessageEvent?.Invoke(this, e);
                return false;
            }

        }

        /// <summary>
        ///　DataSendListに保存データを確認し、保存データが存在していれば待機状態、存在していなければ送信状態に
        ///　フレーム形式を確認して送信
        /// </summary>
        /// <param name="Data">送信データ</param>
        /// <returns>結果 True:送信完了、False:送信エラー</returns>
        public bool SendFrame(List<byte> Data)
        {
            // A call made from a MessageEvent handler raised by the receive handler already holds the lock.
            bool Reentered = gRcvThreadId == Thread.CurrentThread.ManagedThreadId;
            try
            {
                if (!Reentered)
                {
                    gSemaphoreLock.Wait();
                }

                if (Data == null || Data.Count == 0 || !IsOpen)
                {
                    return false;
                }
                // With both ACK and NAK enabled, sending is flow-controlled: only the queue head
                // is on the wire until its ACK arrives.
                if (gAckEnabled && gNackEnabled)
                {
                    switch (gSendState)
                    {
                        case SendState.enStandby:
                            if (gSendData.Count == 0)
                            {
                                // Standby with an empty queue: queue a copy, mark it as waiting
                                // for its ACK, and write it now.
                                gSendData.Add(new List<byte>(Data));
                                gSendState = SendState.enSend;
                                return Send(Data);
                            }
                            else
                            {
                                // Standby with queued data refuses the call.
                                return false;
                            }
                        case SendState.enSend:
                            if (gSendData.Count == 0)
                            {
                                return false;
                            }
                            else
                            {
                                // While a frame waits for its ACK, later frames are only queued
                                // and go out one by one from RecieveAck; true here means queued,
                                // not written.
                                gSendData.Add(new List<byte>(Data));
                                return true;
                            }
                        default:
                            return false;
                    }

                }
                else
                {
                    // Without ACK/NAK handshaking, each frame is written at once and nothing is
                    // queued.
                    gSendState = SendState.enStandby;
                    return Send(Data);
                }
            }
            finally
            {
                if (!Reentered)
                {
                    gSemaphoreLock.Release();
                }
            }
        }

        /// <summary>
        /// ACKを受信した(相手側が受信成功と判定した事の意味)
        /// 送信済みデータを削除して次の送信データを送信する
        /// </summary>
        private void RecieveAck()
        {
            switch (gSendState)
            {
                // An ACK arriving with nothing outstanding is ignored.
                case SendState.enStandby:
                    break;
                case SendState.enSend:
                    if (gSendData.Count == 0)
                    {
                        ErrorClose(SerialComMessage.MES_ERR_ACK_NO_DATA);
                    }
                    else
                    {
                        // Drops the acknowledged head and resets the NAK counter before moving on
                        // to the next frame.
                        gSendData.RemoveAt(0);
                        gRetrySndCnt = 0;
                        if (gSendData.Count == 0)
                        {
                            gSendState = SendState.enStandby;
                        }
                        else
                        {
                            if (!Send(gSendData[0]))
                            {
                                ErrorClose(SerialComMessage.MES_ERR_ACK_SND_DATA);
                                return;
                            }
                        }

                    }
                    break;
                default:
                    ErrorClose(SerialComMessage.MES_ERR_ACK_STATE);
                    break;
            }
        }

        /// <summary>
        /// NAKを受信した(相手側が受信失敗と判定した事の意味)
        /// </summary>
        private void RecieveNack()
        {
            // With RetrySnd at 3, the first three NAKs resend the head and the fourth closes the
            // port.
            gRetrySndCnt++;
            if (gRetrySndCnt > gRetrySndMax)
            {
                ErrorClose(SerialComMessage.MES_ERR_RETRY);
                return;
            }

            if (!Send(gSendData[0]))
            {
                ErrorClose(SerialComMessage.MES_ERR_NACK_SND_DATA);
            }
        }

        /// <summary>
        /// フレーム形式を確認して送信する
        /// </summary>
        /// <param name="Data">送信データ</param>
        /// <returns>結果 True:送信完了、False:送信エラー</returns>

        private bool Send(List<byte> Data)
        {
            // After a successful write, MES_SND_FRAME reports the unframed payload; the writer has
            // already reported the bytes on the wire.
            switch (gFrameType)
            {
                case SerialComFrame.enValiable:
                case SerialComFrame.enFixedTopCode:
                    if (SendWidthFrame(Data))
                    {
                        SendMessage(SerialComMessage.MES_SND_FRAME, Data.ToArray(), Data.Count);
                        return true;
                    }
                    break;

                case SerialComFrame.enNoControl:
                    if (SendWithNoControl(Data))
                    {
                        SendMessage(SerialComMessage.MES_SND_FRAME, Data.ToArray(), Data.Count);
                        return true;
                    }
                    break;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// フレーム形式に応じて送信
        /// </summary>
        /// <param name="Data">送信データ</param>
        /// <returns>結果 True:送信完了、False:送信エラー</returns>
        private bool SendWidthFrame(List<byte> Data)
        {
            // These failures close the port, unlike the same checks in SendFrame, which only
            // return false.
            if (Data == null || Data.Count == 0 || !IsOpen)
            {
                ErrorClose(SerialComMessage.MES_ERR_SND_NULL_DATA);
                return false;
            }

            int CheckSumLen = 0;
            // With a send table, the payload must match its entry's Length exactly, and the
            // entry's SumLength sets the checksum size; without a table no checksum is appended.
            if (gSndLengthTable != null)
            {
                if (!GetMessageLen(Data[0], gSndLengthTable, out int MessageLen, out CheckSumLen))
                {
                    ErrorClose(SerialComMessage.MES_ERR_SND_TABLE);
                    return false;
                }
                if (MessageLen != Data.Count)
                {
                    ErrorClose(SerialComMessage.MES_ERR_SND_TABLE);
                    return false;
                }
            }

            uint ChkSum = 0; //CheckSum算出用
            List<byte> SendList = new List<byte>();
            byte Dle;
            switch (gFrameType)
            {
                case SerialComFrame.enValiable:
                    // Variable framing sends STX, then the payload with a DLE before each byte
                    // equal to a control code, then the checksum escaped the same way, then ETX; a
                    // payload byte equal to ETX goes out as DLE ETX.
                    SendList.Add(gStxCode);
                    for (int i = 0; i < Data.Count; i++)
                    {
                        if (GetDle(Data[i], out Dle))
                        {
                            SendList.Add(Dle);
                        }
                        // The checksum covers the unescaped payload bytes only.
                        ChkSum += Data[i];
                        SendList.Add(Data[i]);
                    }

                    AddCheckSum(SendList, ChkSum, CheckSumLen);

                    SendList.Add(gEtxCode);
                    break;

                case SerialComFrame.enFixedTopCode:
                    // Fixed framing sends no escapes; the receiver relies on the length table
                    // instead of scanning for ETX.
                    SendList.Add(gStxCode);
                    for (int i = 0; i < Data.Count; i++)
                    {
                        ChkSum = ChkSum + Data[i];
                        SendList.Add(Data[i]);
                    }

                    AddCheckSum(SendList, ChkSum, CheckSumLen);

                    SendList.Add(gEtxCode);
                    break;
                default:
                    ErrorClose(SerialComMessage.MES_ERR_SND_NO_SUPPORT);
                    return false;
            }

            try
            {
                // The framed bytes are reported as MES_SND_MONITOR only after the write succeeds.
                WriteWithLock(SendList.ToArray(), 0, SendList.Count);

                SendMessage(SerialComMessage.MES_SND_MONITOR, SendList.ToArray(), SendList.Count);

                return true;
            }
            catch
            {
                ErrorClose(SerialComMessage.MES_ERR_SND_EVENT);
                return false;
            }
        }

        /// <summary>
        /// 制御コードなしで送信
        /// </summary>
        /// <param name="Data">送信データ</param>
        /// <returns>結果 True:送信完了、False:送信エラー</returns>
        private bool SendWithNoControl(List<byte> Data)
        {
            try
            {
                if (Data == null || Data.Count == 0 || !IsOpen)
                {
                    ErrorClose(SerialComMessage.MES_ERR_SND_NULL_DATA);
                    return false;
                }

                WriteWithLock(Data.ToArray(), 0, Data.Count);

                SendMessage(SerialComMessage.MES_SND_MONITOR_NO_CONTROL, Data.ToArray(), Data.Count);

                return true;
            }
            catch
            {
                ErrorClose(SerialComMessage.MES_ERR_SND_EVENT);
                return false;
            }
        }

        /// <summary>
        /// Appends the low one or two bytes of the sum; sizes other than 1 or 2, including 0,
        /// append nothing and return false, which the callers do not check.
        /// </summary>
        private bool AddCheckSum(List<byte> Data, uint ChkSum, int CheckSumLen)
        {
            byte[] ChkSum_Byte = BitConverter.GetBytes(ChkSum);
            switch (CheckSumLen)
            {
                case 1:
                    // Checksum bytes are escaped only in variable framing, the same way as payload
                    // bytes.
                    if (gFrameType == SerialComFrame.enValiable)
                    {
                        if (GetDle(ChkSum_Byte[0], out byte Dle))
                        {
                            Data.Add(Dle);
                        }
                    }
                    Data.Add(ChkSum_Byte[0]);
                    break;
                case 2:
                    if (gFrameType == SerialComFrame.enValiable)
                    {
                        if (GetDle(ChkSum_Byte[0], out byte Dle))
                        {
                            Data.Add(Dle);
                        }
                        Data.Add(ChkSum_Byte[0]);

                        if (GetDle(ChkSum_Byte[1], out Dle))
                        {
                            Data.Add(Dle);
                        }
                        Data.Add(ChkSum_Byte[1]);
                    }
                    else
                    {
                        Data.Add(ChkSum_Byte[0]);
                        Data.Add(ChkSum_Byte[1]);
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// When DLE is enabled, STX, ETX and DLE bytes are always escaped, and ACK and NAK bytes
        /// only when those codes are enabled; with DLE disabled nothing is escaped.
        /// </summary>
        private bool GetDle(byte Data, out byte Dle)
        {
            if (gDleEnabled)
            {
                if (Data == gStxCode ||
                    Data == gEtxCode ||
                    (Data == gAckCode && gAckEnabled) ||
                    (Data == gNackCode && gNackEnabled) ||
                    Data == gDleCode)
                {
                    Dle = gDleCode;
                    return true;
                }
            }

            Dle = 0;
            return false;
        }

        /// <summary>
        /// データを１バイト送信する
        /// </summary>
        /// <param name="Data">送信データ</param>
        private void SendByte(byte Data)
        {
            // Used for the ACK reply from the receive handler; when the port is closed, nothing is
            // sent or reported.
            try
            {
                byte[] SndData = new byte[1];
                SndData[0] = Data;
                if (IsOpen)
                {
                    WriteWithLock(SndData, 0, 1);
                    SendMessage(SerialComMessage.MES_SND_MONITOR, SndData, SndData.Length);

                }
            }
            catch
            {
                ErrorClose(SerialComMessage.MES_ERR_SND_EVENT);
            }
        }

        private void WriteWithLock(byte[] Data, int Offset, int Count)
        {
            lock (WriteLock)
            {
                Write(Data, Offset, Count);
            }
        }
        #endregion

        #region 受信機能
        /// <summary>
        /// 受信したデータを検証した後、クラス外に受信データを送出する
        /// </summary>
        /// <param name="sender">イベント呼び出し元オブジェクト</param>
        /// <param name="e">SerialDataReceivedEventArgs</param>
        protected virtual void OnRecieved(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Blocks while SendFrame holds the lock; recording the thread id lets a
                // MessageEvent handler on this thread call SendFrame without waiting on itself.
                gSemaphoreLock.Wait();
                gRcvThreadId = Thread.CurrentThread.ManagedThreadId;
                // The array is sized before the zero check, so a zero-length read returns early.
                byte[] RcvData = new byte[BytesToRead];

                if (BytesToRead == 0)
                {
                    return;
                }
                Read(RcvData, 0, RcvData.Length);

                if (!RcvEnabled)
                {
                    return;
                }

                switch (gFrameType)
                {
                    case SerialComFrame.enValiable:
                    case SerialComFrame.enFixedTopCode:
                        for (int i = 0; i < RcvData.Length; i++)
                        {
                            // Checked before each byte, so a 1025th payload byte dumps the buffer
                            // to the monitor and closes the port.
                            if (gRcvFramePos >= gRcvFrame.Length)
                            {
                                SendMessage(SerialComMessage.MES_RCV_MONITOR, gRcvFrame, gRcvFrame.Length);
                                gRcvFramePos = 0;
                                ErrorClose(SerialComMessage.MES_ERR_RCV_BUFFER_OVER);
                                return;
                            }

                            ResByteRcv Result = RecieveByte(RcvData[i]);
                            switch (Result)
                            {
                                case ResByteRcv.enACK:
                                    // The raw bytes seen so far are flushed to the monitor before
                                    // the ACK is acted on.
                                    SendMessage(SerialComMessage.MES_RCV_MONITOR, gMonBuffer, gMonBufferPos);
                                    gMonBufferPos = 0;

                                    if (gAckEnabled)
                                    {
                                        RecieveAck();
                                    }
                                    break;

                                case ResByteRcv.enNAK:
                                    SendMessage(SerialComMessage.MES_RCV_MONITOR, gMonBuffer, gMonBufferPos);
                                    gMonBufferPos = 0;

                                    if (gNackEnabled)
                                    {
                                        RecieveNack();
                                    }
                                    break;

                                case ResByteRcv.enDAT:
                                    // Stores the received byte; for an escaped byte this is the
                                    // byte that follows the DLE.
                                    gRcvFrame[gRcvFramePos++] = RcvData[i];
                                    break;

                                case ResByteRcv.enETX:
                                    SendMessage(SerialComMessage.MES_RCV_MONITOR, gMonBuffer, gMonBufferPos);
                                    gMonBufferPos = 0;

                                    // STX followed directly by ETX counts as a framing error.
                                    if (gRcvFramePos == 0)
                                    {
                                        ErrorClose(SerialComMessage.MES_ERR_RCV_NOT_DAT);
                                        return;
                                    }
                                    else
                                    {
                                        // Checked only when a receive table is set; on success
                                        // gRcvFramePos has been reduced to exclude the checksum.
                                        if (gRcvLengthTable != null && !CheckSum(gRcvFrame, ref gRcvFramePos, gRcvLengthTable))
                                        {
                                            gRcvFramePos = 0;
                                            ErrorClose(SerialComMessage.MES_ERR_RCV_TABLE);
                                            return;
                                        }
                                        else
                                        {
                                            // The frame is reported before the ACK is written, so
                                            // a handler can call SendFrame while this thread still
                                            // holds the lock.
                                            SendMessage(SerialComMessage.MES_RCV_FRAME, gRcvFrame, gRcvFramePos);
                                            gRcvFramePos = 0;

                                            if (gAckEnabled)
                                            {
                                                SendByte(gAckCode);
                                            }
                                        }
                                    }

                                    break;

                                // A byte outside any frame that is neither STX nor an enabled ACK
                                // or NAK.
                                case ResByteRcv.enNOT_DAT:
                                    SendMessage(SerialComMessage.MES_RCV_MONITOR, gMonBuffer, gMonBufferPos);
                                    ErrorClose(SerialComMessage.MES_ERR_RCV_NOT_DAT);
                                    return;

                                case ResByteRcv.enNO_SUPPORTED:
                                    SendMessage(SerialComMessage.MES_RCV_MONITOR, gMonBuffer, gMonBufferPos);
                                    ErrorClose(SerialComMessage.MES_ERR_RCV_NO_SUPPORT);
                                    return;

                                default:
                                    break;
                            }
                        }
                        break;
                    case SerialComFrame.enNoControl:
                        // Without framing, each chunk read is reported as it is and nothing is
                        // acknowledged.
                        SendMessage(SerialComMessage.MES_RCV_MONITOR_NO_CONTROL, RcvData, RcvData.Length);
                        break;
                }

            }
            catch
            {
                // An exception during reading or parsing is reported with the raw bytes seen so
                // far and closes the port.
                SendMessage(SerialComMessage.MES_RCV_MONITOR, gMonBuffer, gMonBufferPos);
                ErrorClose(SerialComMessage.MES_ERR_RCV_EVENT);
            }
            finally
            {
                // Cleared before the release, so a pool thread that runs later code does not count
                // as reentering.
                gRcvThreadId = 0;
                gSemaphoreLock.Release();
            }
        }

        /// <summary>
        /// 受信したデータを制御コードに振り分ける
        /// </summary>
        /// <param name="Data">受信データ</param>
        private SerialComPort.ResByteRcv RecieveByte(byte Data)
        {
            // A full monitor buffer is flushed first, so monitoring splits long runs into
            // 1024-byte chunks.
            if (gMonBufferPos >= gMonBuffer.Length)
            {
                SendMessage(SerialComMessage.MES_RCV_MONITOR, gMonBuffer, gMonBufferPos);
                gMonBufferPos = 0;
            }
            gMonBuffer[gMonBufferPos++] = Data;
            // Framed parsing needs both STX and ETX enabled; otherwise every byte is unsupported
            // and OnRecieved closes the port.
            if (gStxEnabled && gEtxEnabled)
            {
                switch (gFrameType)
                {
                    case SerialComFrame.enValiable:
                        return RecieveByte_Variable(Data);
                    case SerialComFrame.enFixedTopCode:
                        return RecieveByte_Fixed(Data);
                }
            }
            return ResByteRcv.enNO_SUPPORTED;
        }

        /// <summary>
        /// Variable-length parser: ACK and NAK are recognized only between frames, a DLE inside a
        /// frame makes the next byte data, and an unescaped ETX ends the frame.
        /// </summary>
        private SerialComPort.ResByteRcv RecieveByte_Variable(byte Data)
        {
            if (gRcvState == RcvState.enStandby)
            {
                if (gAckEnabled && Data == gAckCode)
                {
                    return ResByteRcv.enACK;
                }
                else if (gNackEnabled && Data == gNackCode)
                {
                    return ResByteRcv.enNAK;
                }
            }

            switch (gDleState)
            {
                case DleState.enDleStandby:
                    if (gDleEnabled && Data == gDleCode)
                    {
                        switch (gRcvState)
                        {
                            case RcvState.enStandby:
                                // A DLE between frames is a framing error.
                                return ResByteRcv.enNOT_DAT;
                            case RcvState.enStx:
                                gDleState = DleState.enDleRecieved;
                                return ResByteRcv.enDLE;
                            case RcvState.enMessageLen:
                                return ResByteRcv.enNO_SUPPORTED;
                            default:
                                return ResByteRcv.enNO_SUPPORTED;
                        }
                    }

                    break;

                case DleState.enDleRecieved:
                    // The escaped byte is data whatever its value, including ETX or DLE.
                    gDleState = DleState.enDleStandby;
                    return ResByteRcv.enDAT;
            }
            switch (gRcvState)
            {
                case RcvState.enStandby:
                    if (Data == gStxCode)
                    {
                        gRcvState = RcvState.enStx;
                        return ResByteRcv.enSTX;
                    }
                    else
                    {
                        return ResByteRcv.enNOT_DAT;
                    }
                case RcvState.enStx:
                    if (Data == gEtxCode)
                    {
                        gRcvState = RcvState.enStandby;
                        return ResByteRcv.enETX;
                    }
                    else
                    {
                        return ResByteRcv.enDAT;
                    }

                case RcvState.enMessageLen:
                    return ResByteRcv.enNO_SUPPORTED;

                default:
                    return ResByteRcv.enNO_SUPPORTED;
            }
        }
        /// <summary>
        /// Fixed-length parser: the first byte after STX is looked up in the receive table and sets
        /// how many more bytes to take before ETX; there is no DLE handling, so data bytes equal to
        /// ETX are accepted inside the counted span.
        /// </summary>
        private SerialComPort.ResByteRcv RecieveByte_Fixed(byte Data)
        {
            if (gRcvState == RcvState.enStandby)
            {
                if (gAckEnabled && Data == gAckCode)
                {
                    return ResByteRcv.enACK;
                }
                else if (gNackEnabled && Data == gNackCode)
                {
                    return ResByteRcv.enNAK;
                }
            }

            switch (gRcvState)
            {
                case RcvState.enStandby:
                    if (Data == gStxCode)
                    {
                        gRcvState = RcvState.enStx;
                        return ResByteRcv.enSTX;
                    }
                    else
                    {
                        return ResByteRcv.enNOT_DAT;
                    }
                case RcvState.enStx:
                    // A null receive table or an unknown code is unsupported and closes the port.
                    if (!GetMessageLen(Data, gRcvLengthTable, out int MessageLen, out int CheckSumLen))
                    {
                        return ResByteRcv.enNO_SUPPORTED;
                    }

                    // With Length 4 and SumLength 1 this gives 4, so four more bytes are taken
                    // after the code byte and then ETX must follow.
                    gRcvCount = MessageLen + CheckSumLen - 1;

                    gRcvState = RcvState.enMessageLen;
                    return ResByteRcv.enDAT;

                case RcvState.enMessageLen:
                    // Once the count reaches zero the next byte must be ETX; anything else is a
                    // framing error.
                    if (gRcvCount == 0)
                    {
                        if (Data == gEtxCode)
                        {
                            gRcvState = RcvState.enStandby;
                            return ResByteRcv.enETX;
                        }
                        else
                        {
                            return ResByteRcv.enNOT_DAT;
                        }
                    }
                    else
                    {
                        gRcvCount--;
                        return ResByteRcv.enDAT;
                    }

                default:
                    return ResByteRcv.enNO_SUPPORTED;
            }
        }
        #endregion
    }
}
