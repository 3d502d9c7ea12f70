/*
 * Defines the argument object used for progress, warning and error messages, and static helpers
 * that fill it and call a given handler with a null sender. Also holds plain settings classes for
 * IIR, FIR and extra filters, whose Clear methods put the numeric settings back to their starting
 * values. A small record pairs a GraphConvertType with group, name and symbol text.
 */
using System;

using BradeRo;

namespace LanreNia
{
    //********************************
    // メッセージ
    //********************************
    public class GraphEventArgs : EventArgs
    {
        /// <summary>
        /// Plain and error messages set Type and MessageStr; only progress messages set CrtCount
        /// and MaxCount.
        /// </summary>
        public GraphMessageType Type;
        public int CrtCount;
        public int MaxCount;

        public string MessageStr = "";
        public Exception Except;

        public GraphConvertType ConvertType;
        public string ExtraType = "";
    }

    public static class GraphMessage
    {
        //********************************
        // イベント送信(エラーなし)
        //********************************
        public static GraphEventArgs SendMessage(GraphMessageType Type, string MessageStr, EventHandler MessageEvent)
        {
            // The args are returned as well, so a caller can read them even without a handler.
            var e = new GraphEventArgs() { Type = Type, MessageStr = MessageStr };
            if (MessageEvent != null)
            {
                MessageEvent(null, e);
            }
            return e;
        }

        //********************************
        // イベント送信(処理経過表示)
        //********************************
        public static void SendMessage_Progress(GraphMessageType Type, int Max, int Crt, EventHandler MessageEvent)
        {
            if (MessageEvent == null)
            {
                return;
            }
            var e = new GraphEventArgs();

            // Max is raised to at least 10 so that the step Max / 10 is never zero; with Max = 5
            // it becomes 10, every Crt is sent and MaxCount reports 10.
            if (Max < 10)
            {
                Max = 10;
            }
            // After the clamp Max is at least 10, so c stays 10 and the step is Max / 10.
            int c = 10;
            if (Max < c)
            {
                c = Max;
            }
            // Only multiples of the step are sent: with Max = 100 the step is 10, so Crt 30 is
            // sent and Crt 35 is not.
            if ((Crt % (Max / c)) == 0)
            {
                // A quotient of zero, as with Crt 0 and Max 100, reports Max / 10, here 10,
                // instead of 0.
                if ((Crt / (Max / c)) == 0)
                {
                    e.CrtCount = Max / 10;
                }
                else
                {
                    e.CrtCount = Crt;
                }

                e.Type = Type;
                e.MaxCount = Max;

                if (MessageEvent != null)
                {
                    MessageEvent(null, e);
                }
            }
        }

        //********************************
        // イベント送信(エラー)
        //********************************
        public static void SendMessage_Error(GraphMessageType Type, string MessageStr, Exception Except, EventHandler MessageEvent)
        {
            // Unlike SendMessage, nothing is returned; the exception travels in Except and may be
            // null.
            var e = new GraphEventArgs() { Type = Type, MessageStr = MessageStr, Except = Except };
            if (MessageEvent != null)
            {
                MessageEvent(null, e);
            }
        }
    }

    //================================================
    // IIR
    //================================================
    public class FilterIir
    {
        public string Name = "";

        /// <summary>
        /// A new instance starts at the enum's default value; Clear sets enGraph explicitly.
        /// </summary>
        public FilterSampling SamplingType;
        public double         SamplingF = 10000;
        public double         CutOff = 500;
        public double         BandWidth = 1;
        public double         Q = 1;
        public double         Gain = 5;

        /// <summary>
        /// Name and the enabled flags are set at construction and are not touched by Clear.
        /// </summary>
        public bool CutOffEnabled = true;
        public bool BandWidthEnabled;
        public bool QEnabled;
        public bool GainEnabled;

        public FilterIir(string _Name, bool _BandWidthEnabled,bool _QEnabled,bool _GainEnabled)
        {
            Name = _Name;
            BandWidthEnabled = _BandWidthEnabled;
            QEnabled = _QEnabled;
            GainEnabled = _GainEnabled;
        }

        //********************************
        // 設定のクリア
        //********************************
        public void Clear()
        {
            // The numeric values match the field initialisers.
            SamplingType = FilterSampling.enGraph;
            SamplingF = 10000;
            CutOff = 500;
            BandWidth = 1;
            Q = 1;
            Gain = 5;
        }
    }

    //================================================
    // FIR
    //================================================
    public class FilterFir
    {
        public string Name = "";

        public FilterSampling SamplingType;
        public double         SamplingF = 10000;
        public double         CutOff = 500;
        public double         BandWidth = 1;
        public int            Tap = 61;
        public Utility_Fft.Window Window = Utility_Fft.Window.enHamming;

        public bool CutOffEnabled = true;
        public bool BandWidthEnabled;
        /// <summary>
        /// Tap and Window start enabled, while BandWidth depends on the constructor argument.
        /// </summary>
        public bool TapEnabled = true;
        public bool WindowEnabled = true;

        public FilterFir(string _Name, bool _BandWidthEnabled)
        {
            Name = _Name;
            BandWidthEnabled = _BandWidthEnabled;
        }

        //********************************
        // 設定のクリア
        //********************************
        public void Clear()
        {
            // Resets only the settings; Name and the enabled flags keep their values.
            SamplingType = FilterSampling.enGraph;
            SamplingF = 10000;
            CutOff = 500;
            BandWidth = 1;
            Tap = 61;
            Window = Utility_Fft.Window.enHamming;
        }
    }

    //================================================
    // 追加フィルタ
    //================================================
    public class FilterExtra
    {
        public string Name = "";

        public double SamplingF = 10000;
        public double[] A;
        public double[] B;

        /// <summary>
        /// The arrays are stored as references, not copied, so later changes by the caller show
        /// through.
        /// </summary>
        public FilterExtra(string _ExtraType, double _SamplingF, double[] _A, double[] _B)
        {
            Name = _ExtraType;
            SamplingF = _SamplingF;
            A = _A;
            B = _B;
        }

        //********************************
        // 設定のクリア
        //********************************
        public void Clear()
        {
            // Name is kept; only the sampling rate and the two arrays are reset.
            SamplingF = 10000;
            A = null;
            B = null;
        }
    }

    //================================================
    // GraphConvertType格納用
    //================================================
    public class GraphConvertItem
    {
        public string Group = "";
        public string Name = "";
        public string Symbol = "";
        public GraphConvertType Type;

        /// <summary>
        /// The constructor takes the type first, ahead of the group, name and symbol strings.
        /// </summary>
        public GraphConvertItem(GraphConvertType _Type, string _Group, string _Name, string _Symbol)
        {
            Type = _Type;
            Group = _Group;
            Name = _Name;
            Symbol = _Symbol;
        }
    }
}
