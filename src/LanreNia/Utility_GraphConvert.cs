/*
 * Converts sampled curves held as paired X and Y MassBuffers into derived curves: turning points,
 * value-change points, 0/1 pulse trains from logic or analog input, and duty ratios of a pulse
 * train. Each public conversion creates temporary destination buffers and runs a private worker
 * that scans the samples once, in order, appending points. It then turns the buffers into arrays
 * and wraps them in a new GraphData tagged with a graph type and a data type. Workers report
 * progress through MessageEvent and send an end message from finally. A UtilityException from
 * deeper code is rethrown as is; other exceptions are wrapped with the caller's code and sub code.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using BradeRo;

/// <summary>
/// GraphConvert実用クラス
/// </summary>
namespace LanreNia
{
    /// <summary>
    /// GraphConvert関係の関数集です。
    /// </summary>
    public static partial class Utility_GraphConvert
    {
        /// <summary>
        /// コンバートエラー文字列生成
        /// </summary>
        /// <param name="Type">コンバートの種類</param>
        /// <returns>エラー文字列</returns>
        public static string GetConvertError(GraphConvertType Type)
        {
            // Builds the text as the conversion error code, a colon, the type's group, an
            // underscore and the type's name, for example "<ConversionErr>:<group>_<name>". The
            // public binary conversions pass it as their error code, so a failure names the
            // conversion that raised it.
            return GraphError.ConversionErr + ":" + GraphConvertInfo.GetConvertGroup(Type) + "_" + GraphConvertInfo.GetConvertName(Type);
        }

        /// <summary>
        /// コンバート文字列からコンバートタイプを生成
        /// </summary>
        /// <param name="Convert">コンバート文字列</param>
        /// <param name="Type">コンバートタイプ</param>
        /// <returns>文字列からタイプに変換成功=true</returns>
        public static bool GetConvertType(String Convert, out GraphConvertType Type)
        {
            // Linear search over every GraphConvertType value in Enum.GetValues order. The first
            // value whose registered name equals Convert by ordinal, case-sensitive string
            // equality wins, so if two values share a name only the earlier one can be returned.
            foreach(GraphConvertType checkType in Enum.GetValues(typeof(GraphConvertType)))
            {
                if (Convert == GraphConvertInfo.GetConvertName(checkType))
                {
                    Type = checkType;
                    return true;
                }
            }
            // No name matched. Type is set to enNon so the caller always gets a defined value, and
            // false tells it the text was not recognised.
            Type = GraphConvertType.enNon;
            return false;
        }

        /// <summary>
        /// Fsと時間の取得
        /// </summary>
        /// <param name="SrcDataX">データXの二重バッファ配列</param>
        /// <param name="Fs">Fs取得出力</param>
        /// <param name="DeltaT">DeltaT</param>
        /// <returns>=true:成功</returns>
        /// <exception cref="UtilityException">ユーティリティ例外クラス</exception>
        public static bool GetInterval(MassBuffer SrcDataX, out double Fs, out double DeltaT)
        {
            // Derives the mean sample step from the first and last X and the sample count, not
            // from neighbouring pairs, so uneven spacing is averaged out. Example: 1001 samples
            // from X = 0 to X = 1 give DeltaT = 1 / 1000 = 0.001 and Fs = 1000. Null,
            // single-sample and zero-span input return false with both outputs 0 instead of
            // throwing.
            try
            {
                if(SrcDataX == null)
                {
                    Fs = 0;
                    DeltaT = 0;
                    return false;
                }
                else if(SrcDataX.Length <= 1)
                {
                    Fs = 0;
                    DeltaT = 0;
                    return false;
                }

                // Length - 1 is the number of gaps between samples. The checks above guarantee it
                // is at least 1, so this division cannot be by zero.
                DeltaT = (SrcDataX.Last() - SrcDataX[0]) / ((double)(SrcDataX.Length - 1));
                // A span below DoubleUtil.EPS (first and last X equal) would make Fs huge or
                // infinite, so it is reported as failure. Descending X gives a negative DeltaT and
                // a negative Fs, which passes because the check uses the absolute value.
                if(Math.Abs(DeltaT) < DoubleUtil.EPS)
                {
                    Fs = 0;
                    DeltaT = 0;
                    return false;
                }
                Fs = 1.0f / DeltaT;
                return true;
            }
            catch
            {
                // An exception from the buffer access zeroes both outputs and is rethrown
                // unchanged. This is the only path that raises instead of returning false.
                Fs = 0;
                DeltaT = 0;
                throw;
            }
        }

        /// <summary>
        /// Fsと時間の取得
        /// </summary>
        /// <param name="SrcDataX">データXの配列</param>
        /// <param name="Fs">Fs取得出力</param>
        /// <param name="DeltaT">DeltaT</param>
        /// <returns>=true:成功</returns>
        /// <exception cref="UtilityException">ユーティリティ例外クラス</exception>
        public static bool GetInterval( double[] SrcDataX, out double Fs, out double DeltaT)
        {
            // Same calculation as the MassBuffer overload, applied to a plain array. Last() here
            // is the LINQ extension from System.Linq.
            try
            {
                if (SrcDataX == null)
                {
                    Fs = 0;
                    DeltaT = 0;
                    return false;
                }
                else if (SrcDataX.Length <= 1)
                {
                    Fs = 0;
                    DeltaT = 0;
                    return false;
                }

                // Example with X = {2, 4, 6, 8}: (8 - 2) / 3 = 2, so DeltaT = 2 and Fs = 0.5.
                DeltaT = (SrcDataX.Last() - SrcDataX[0]) / ((double)(SrcDataX.Length - 1));
                if (Math.Abs(DeltaT) < DoubleUtil.EPS)
                {
                    Fs = 0;
                    DeltaT = 0;
                    return false;
                }
                Fs = 1.0f / DeltaT;
                return true;
            }
            catch
            {
                Fs = 0;
                DeltaT = 0;
                throw;
            }
        }

        /// <summary>
        /// FFTの長さをチェック
        /// </summary>
        /// <param name="DesigneFreq">指定周波数</param>
        /// <param name="Fs">サンプリング周波数</param>
        /// <returns>指定周波数からFFTの長さチェック</returns>
        static private bool CheckFs(double DesigneFreq, double Fs)
        {
            // Passes when the sampling frequency is at least the requested frequency. Equality
            // counts as success, so Fs = 1000 with DesigneFreq = 1000 returns true.
            if (Fs < DesigneFreq)
                return false;
            else
                return true;
        }

        /// <summary>
        /// バッファーの長さをチェック
        /// </summary>
        /// <param name="SrcDataX">データXの二重バッファ配列</param>
        /// <param name="Length">長さを格納するポインター</param>
        /// <returns>=true:成功</returns>
        static private bool CheckLength(MassBuffer SrcDataX, ref int Length)
        {
            //配列長さから2のべき乗で長さ確定
            Length = (int)Math.Pow(2, (int)Math.Log(Length, 2));
            // Length arrives as a requested size, is rounded down to a power of two, and is then
            // halved until it fits the buffer. Example: a request of 3000 gives 2^11 = 2048. A
            // 1500-sample buffer halves it to 1024 and returns true. A 400-sample buffer goes
            // 2048, 1024, 512, 256 and returns false once Length drops below 512.
            while (true)
            {
                if (SrcDataX.Length < Length)
                {
                    Length = Length / 2;
                    if (Length < 512) //FFTの長さが512未満の場合、諦める
                        return false;
                }
                else
                    break;
            }
            // The 512 floor is only tested when halving happens. A small request that already fits
            // is returned as is: a request of 100 with a 1000-sample buffer gives 64 and true.
            return true;
        }

        /// <summary>
        /// 三角方式による引き算変換を行います。
        /// </summary>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstData">変換先データ出力</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        public static bool Convert_NormalToTriangle(MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData, EventHandler MessageEvent)
        {
            // Declared outside try as null so the finally block can dispose whichever buffers were
            // created, even if the second allocation throws.
            MassBuffer DstDataTempX = null;
            MassBuffer DstDataTempY = null;
            try
            {
                // The worker fills these two temporary buffers, GetArray turns each into a double
                // array, and SetDataRef stores the arrays in a new GraphData. Each step's boolean
                // result goes to UtilityError.ThrowException with its own sub code, from enSub00
                // to enSub03, so a failure can be traced to the step.
                DstDataTempX = new MassBuffer();
                DstDataTempY = new MassBuffer();

                //三角方式変換
                UtilityError.ThrowException(Convert_NormalToTriangle(SrcDataX, SrcDataY, DstDataTempX, DstDataTempY, MessageEvent), GraphError.Convert_NormalToTriangle, ExceptSubCode.enSub00);

                //変換先データ格納
                double[] DstArrayX;
                // The X and Y arrays are checked separately, with enSub01 and enSub02, so the
                // failing axis can be told apart.
                UtilityError.ThrowException(DstDataTempX.GetArray(out DstArrayX), GraphError.GetArray, ExceptSubCode.enSub01);
                double[] DstArrayY;
                UtilityError.ThrowException(DstDataTempY.GetArray(out DstArrayY), GraphError.GetArray, ExceptSubCode.enSub02);
                DstData = new GraphData();
                // The result is tagged enGraphNormal with enDataBinaryTriangle. It is the only
                // conversion here not tagged as a changing-point graph.
                UtilityError.ThrowException(DstData.SetDataRef(DstArrayX, DstArrayY, GraphType.enGraphNormal, DataType.enDataBinaryTriangle), GraphError.SetDataRef, ExceptSubCode.enSub03);

                return true;
            }
            catch (Exception e)
            {
                // An out parameter must be assigned on every exit, and callers get null on
                // failure. A UtilityException from a deeper step is rethrown untouched to keep its
                // code; anything else becomes the inner exception under this method's code and
                // enSub04.
                DstData = null;
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GraphError.Convert_NormalToTriangle, ExceptSubCode.enSub04, e);
                return false;
            }
            finally
            {
                // Runs on success and failure alike. DstData was built from the arrays returned by
                // GetArray, not from these buffers.
                if (DstDataTempX != null)
                    DstDataTempX.Dispose();
                if (DstDataTempY != null)
                    DstDataTempY.Dispose();
            }
        }
        /// <summary>
        /// 三角方式による引き算変換を行います。（内部処理）
        /// </summary>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstDataX">X変換先乱数列配列</param>
        /// <param name="DstDataY">Y変換先乱数列配列</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        /// <exception cref="UtilityException">ユーティリティ例外クラス</exception>
        private static bool Convert_NormalToTriangle(MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            // Keeps the first sample, every sample where the Y trend turns (a local peak or
            // valley), and the last sample, reducing a waveform to its turning points. The
            // starting direction comes from the first two samples. While rising, a flat step does
            // not start a fall; while falling, a flat step counts as a turn to rising.
            try
            {
                // The initial progress report is sent before validation, so a handler sees a start
                // even when the input is rejected.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);
                // Needs at least two samples and equal X and Y lengths, because SrcDataX[1] is
                // read below. Length <= 1 also covers the zero-length case tested earlier in the
                // condition.
                if (SrcDataX == null || SrcDataX.Length == 0 ||
                    SrcDataY == null || SrcDataY.Length == 0 ||
                    DstDataX == null || DstDataY == null ||
                    SrcDataX.Length <= 1 || SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                double PastXData = SrcDataX[0];
                double PastYData = SrcDataY[0];
                double CurrentXData = SrcDataX[1];
                double CurrentYData = SrcDataY[1];
                // UpDown true means rising. Equal first two Y values start in the rising state.
                bool UpDown = true;
                if (CurrentYData - PastYData < 0)
                    UpDown = false;
                DstDataX.Add(PastXData);
                DstDataY.Add(PastYData);
                //増減が変わった位置を探す。
                for (int i = 2; i < SrcDataX.Length; i++)
                {
                    // Trace for Y = 0, 2, 1, 3 at X = 0..3. The series starts rising. At i = 2 the
                    // drop from 2 to 1 stores (1, 2) and switches to falling. At i = 3 the rise
                    // from 1 to 3 stores (2, 1) and switches back. After the loop (3, 3) is
                    // appended, giving (0,0), (1,2), (2,1), (3,3).
                    double NextXData = SrcDataX[i];
                    double NextYData = SrcDataY[i];
                    //増→減に変わった部分の出力スクリプト
                    if (UpDown && NextYData - CurrentYData < 0)
                    {
                        DstDataX.Add(CurrentXData);
                        DstDataY.Add(CurrentYData);
                        UpDown = false;
                    }
                    //減→増に変わった部分の出力スクリプト
                    else if (!UpDown && NextYData - CurrentYData >= 0)
                    {
                        DstDataX.Add(CurrentXData);
                        DstDataY.Add(CurrentYData);
                        UpDown = true;
                    }
                    //Currentデータの更新
                    CurrentXData = NextXData;
                    CurrentYData = NextYData;
                    // Progress is reported per sample as (Length, i).
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                }
                // Closes the curve with the last source sample. The test compares X values, so no
                // point is added when the last stored X already equals the final X.
                if (DstDataX.Last() != SrcDataX.Last())
                {
                    DstDataX.Add(SrcDataX.Last());
                    DstDataY.Add(SrcDataY.Last());
                }

                return true;
            }
            catch (Exception e)
            {
                // Same error policy as the wrapper: a UtilityException passes through, and any
                // other exception is wrapped with enSub01.
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GraphError.Convert_NormalToTriangle, ExceptSubCode.enSub01, e);
                return false;
            }
            finally
            {
                // The end-of-progress message is sent on every exit, including validation failures
                // and exceptions.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }


        /// <summary>
        /// 変化点すべてで格納した引き算変換を行います。
        /// </summary>
        /// <param name="DataType">作成したいデータのタイプ</param>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstData">変換先データ出力</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        public static bool Convert_NormalToChangingPoint(DataType DataType, MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData, EventHandler MessageEvent)
        {
            MassBuffer DstDataTempX = null;
            MassBuffer DstDataTempY = null;
            try
            {
                // Same wrapper flow as the triangle conversion, except that the caller chooses the
                // DataType stored with the result and the graph type is
                // enGraphNormalChangingPoint.
                DstDataTempX = new MassBuffer();
                DstDataTempY = new MassBuffer();

                //変化点変換
                UtilityError.ThrowException(Convert_NormalToChangingPoint(SrcDataX, SrcDataY, DstDataTempX, DstDataTempY, MessageEvent), GraphError.Convert_NormalToChangingPoint, ExceptSubCode.enSub00);

                //変換先データ格納
                double[] DstArrayX;
                UtilityError.ThrowException(DstDataTempX.GetArray(out DstArrayX), GraphError.GetArray, ExceptSubCode.enSub01);
                double[] DstArrayY;
                UtilityError.ThrowException(DstDataTempY.GetArray(out DstArrayY), GraphError.GetArray, ExceptSubCode.enSub02);
                DstData = new GraphData();
                UtilityError.ThrowException(DstData.SetDataRef(DstArrayX, DstArrayY, GraphType.enGraphNormalChangingPoint, DataType), GraphError.SetDataRef, ExceptSubCode.enSub03);

                return true;
            }
            catch(Exception e)
            {
                DstData = null;
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GraphError.Convert_NormalToChangingPoint, ExceptSubCode.enSub04, e);
                return false;
            }
            finally
            {
                if(DstDataTempX != null)
                    DstDataTempX.Dispose();
                if(DstDataTempY != null)
                    DstDataTempY.Dispose();
            }
        }

        /// <summary>
        /// 変化点すべてで格納した引き算変換を行います。（内部処理）
        /// </summary>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstDataX">X変換先乱数列配列</param>
        /// <param name="DstDataY">Y変換先乱数列配列</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        /// <exception cref="UtilityException">ユーティリティ例外クラス</exception>
        private static bool Convert_NormalToChangingPoint(MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);
                // Unlike the triangle worker, this accepts a single sample. The loop then does not
                // run, and the first point is also the last, so the closing step adds nothing.
                if (SrcDataX == null || SrcDataX.Length == 0 ||
                    SrcDataY == null || SrcDataY.Length == 0 ||
                    DstDataX == null || DstDataY == null ||
                    SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // Keeps the first sample, then each sample whose Y differs under DoubleUtil.Eq
                // from the last kept Y, so a run of equal values collapses to the point where it
                // begins. Example: Y = 1, 1, 2, 2 at X = 0..3 keeps (0, 1) and (2, 2).
                double PastYData = SrcDataY[0];
                DstDataX.Add(SrcDataX[0]);
                DstDataY.Add(PastYData);
                for (int i = 1; i < SrcDataX.Length; i++)
                {
                    double CurYData = SrcDataY[i];
                    // The comparison is against the last kept value, not the previous sample, so
                    // each change is measured from the level that was last stored.
                    if (!DoubleUtil.Eq(PastYData, CurYData))
                    {
                        DstDataX.Add(SrcDataX[i]);
                        DstDataY.Add(CurYData);
                        PastYData = CurYData;
                    }
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                }
                // The closing point uses the last kept Y rather than the source's last Y, so the
                // final level is held to the end of the X range. In the example above this adds
                // (3, 2).
                if (DstDataX.Last() != SrcDataX.Last())
                {
                    DstDataX.Add(SrcDataX.Last());
                    DstDataY.Add(DstDataY.Last());
                }

                return true;
            }
            catch (Exception e)
            {
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GraphError.Convert_NormalToChangingPoint, ExceptSubCode.enSub01, e);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }


        /// <summary>
        /// ロジック解析からバイナリ変換を行います。
        /// </summary>
        /// <param name="NoiseWidth">ノイズ除去範囲時間</param>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstData">変換先データ出力</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        public static bool Convert_LogicToBinary(double NoiseWidth, MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData, EventHandler MessageEvent)
        {
            MassBuffer DstDataTempX = null;
            MassBuffer DstDataTempY = null;
            try
            {
                // The level 0.5 is fixed here. Input above it becomes 1, and input at or below it
                // becomes 0. The result is tagged enGraphNormalChangingPoint with
                // enDataBinaryPulse, and errors carry the enBinaryLogic conversion text.
                DstDataTempX = new MassBuffer();
                DstDataTempY = new MassBuffer();

                //ロジック変換
                UtilityError.ThrowException(Convert_LogicToBinary(0.5, NoiseWidth, SrcDataX, SrcDataY, DstDataTempX, DstDataTempY, MessageEvent)
                    , GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub00);

                //変換先データ格納
                double[] DstArrayX;
                UtilityError.ThrowException(DstDataTempX.GetArray(out DstArrayX)
                    , GraphError.GetArray, ExceptSubCode.enSub01);
                double[] DstArrayY;
                UtilityError.ThrowException(DstDataTempY.GetArray(out DstArrayY)
                    , GraphError.GetArray, ExceptSubCode.enSub02);
                DstData = new GraphData();
                UtilityError.ThrowException(DstData.SetDataRef(DstArrayX, DstArrayY, GraphType.enGraphNormalChangingPoint, DataType.enDataBinaryPulse)
                    , GraphError.SetDataRef, ExceptSubCode.enSub03);

                return true;
            }
            catch (Exception e)
            {
                DstData = null;
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false
                    , GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub04, e);
                return false;
            }
            finally
            {
                if (DstDataTempX != null)
                    DstDataTempX.Dispose();
                if (DstDataTempY != null)
                    DstDataTempY.Dispose();
            }
        }

        /// <summary>
        /// ロジック解析からバイナリ変換を行います。
        /// </summary>
        /// <param name="NoiseWidth">ノイズ除去範囲時間</param>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstDataX">X変換先乱数列配列</param>
        /// <param name="DstDataY">Y変化先乱数列配列</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        public static bool Convert_LogicToBinary(double NoiseWidth, MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            // Variant that writes into caller-supplied buffers, using the same fixed 0.5 level. It
            // creates no temporary buffers or GraphData and disposes nothing.
            try
            {
                //ロジック変換
                UtilityError.ThrowException(Convert_LogicToBinary(0.5, NoiseWidth, SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent), GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub00);
                return true;
            }
            catch (Exception e)
            {
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub01, e);
                return false;
            }
        }

        /// <summary>
        /// ロジック解析からバイナリ化を行います。（下位処理）
        /// </summary>
        /// <param name="BinaryLevel">ロジック解析準拠バイナリレベル</param>
        /// <param name="NoiseWidth">ノイズ除去範囲時間</param>
        /// <param name="SrcDataX">X変換元乱数列</param>
        /// <param name="SrcDataY">Y変換元乱数列</param>
        /// <param name="DstDataX">X変化先乱数列</param>
        /// <param name="DstDataY">Y変換先乱数列</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        private static bool Convert_LogicToBinary(double BinaryLevel, double NoiseWidth, MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            // Produces a pulse train: a first point with the starting level, one point per level
            // change at the X where the new level is seen, and a closing point. A sample is
            // ignored when the next sample follows within NoiseWidth. Only samples followed by a
            // wider gap, and the final sample, can change the level.
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);
                if (SrcDataX == null || SrcDataX.Length == 0 ||
                    SrcDataY == null || SrcDataY.Length == 0 ||
                    DstDataX == null || DstDataY == null ||
                    SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }
                // BinaryFlag mirrors the last level written to DstDataY: true for 1, false for 0.
                bool BinaryFlag;

                //初期値を決める
                if (SrcDataY[0] > BinaryLevel)
                {
                    DstDataX.Add(SrcDataX[0]);
                    DstDataY.Add(1);
                    BinaryFlag = true;
                }
                else
                {
                    DstDataX.Add(SrcDataX[0]);
                    DstDataY.Add(0);
                    BinaryFlag = false;
                }

                //Xデータは、Currentデータ基準!!
                double CurrentXData = SrcDataX[1];
                double CurrentYData = SrcDataY[1];

                //変化点を探す
                double NextXData, NextYData;
                // Trace with X = 0, 1, 1.2, 3, Y = 0, 1, 0, 0 and NoiseWidth 0.5. The start is (0,
                // 0). At i = 1 the next sample is only 0.2 away, so the 1 at X = 1 is skipped. At
                // i = 2 the gap to X = 3 is 1.8 and Y 0 causes no change. At i = 3 nothing
                // changes, and (3, 0) closes the curve, so the short pulse is removed.
                for (int i = 1; i < SrcDataX.Length; i++)
                {
                    // On the last sample there is no Next, so the noise check is skipped and the
                    // final sample is always evaluated. Current is then set to (0, 0), but that
                    // value is not used again.
                    NextXData = 0;
                    NextYData = 0;
                    //Nextの時間を求める
                    if (i + 1 < SrcDataX.Length)
                    {
                        NextXData = SrcDataX[i + 1];
                        NextYData = SrcDataY[i + 1];
                        //Nextの時間差から判断し、閾値以下ならスルー
                        if (NextXData - CurrentXData <= NoiseWidth)
                        {
                            // Skipping moves Current to the next sample without updating the level
                            // and without sending a progress report.
                            CurrentXData = NextXData;
                            CurrentYData = NextYData;
                            continue;
                        }
                    }

                    // A rising edge is stored only when the level was 0, so a high value while
                    // already at 1 adds nothing. A value exactly at BinaryLevel counts as low.
                    if (CurrentYData > BinaryLevel && !BinaryFlag)
                    {
                        DstDataX.Add(CurrentXData);
                        DstDataY.Add(1);
                        BinaryFlag = true;
                    }
                    else if (CurrentYData <= BinaryLevel)
                    {
                        if (BinaryFlag)
                        {
                            DstDataX.Add(CurrentXData);
                            DstDataY.Add(0);
                            BinaryFlag = false;
                        }
                    }
                    CurrentXData = NextXData;
                    CurrentYData = NextYData;
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                }
                // The closing point sits at the final source X with the last written level, unless
                // an edge was already stored at that X.
                if (DstDataX.Last() != SrcDataX.Last())
                {
                    DstDataX.Add(SrcDataX.Last());
                    DstDataY.Add(DstDataY.Last());
                }

                return true;
            }
            catch (Exception e)
            {
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GetConvertError(GraphConvertType.enBinaryLogic), ExceptSubCode.enSub01, e);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// アナログ波形からバイナリ変換
        /// </summary>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstData">変換先データ出力</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        public static bool Convert_AnalogToBinary(MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData, EventHandler MessageEvent)
        {
            MassBuffer DstDataTempX = null;
            MassBuffer DstDataTempY = null;
            try
            {
                DstDataTempX = new MassBuffer();
                DstDataTempY = new MassBuffer();

                double ThresholdValue;
                // The threshold is resolved once, from the data or from settings, and then used
                // for the whole conversion. Errors carry the enBinaryAnalog conversion text.
                UtilityError.ThrowException(GetThreshold(SrcDataY, out ThresholdValue), GraphError.GetThreshold, ExceptSubCode.enSub00);

                //ロジック変換
                UtilityError.ThrowException(Convert_AnalogToBinary(ThresholdValue, SrcDataX, SrcDataY, DstDataTempX, DstDataTempY, MessageEvent)
                    , GetConvertError(GraphConvertType.enBinaryAnalog), ExceptSubCode.enSub01);

                //変換先データ格納
                double[] DstArrayX;
                UtilityError.ThrowException(DstDataTempX.GetArray(out DstArrayX), GraphError.GetArray, ExceptSubCode.enSub02);
                double[] DstArrayY;
                UtilityError.ThrowException(DstDataTempY.GetArray(out DstArrayY), GraphError.GetArray, ExceptSubCode.enSub03);
                DstData = new GraphData();
                UtilityError.ThrowException(DstData.SetDataRef(DstArrayX, DstArrayY, GraphType.enGraphNormalChangingPoint, DataType.enDataBinaryPulse), GraphError.SetDataRef, ExceptSubCode.enSub04);

                return true;
            }
            catch (Exception e)
            {
                DstData = null;
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GetConvertError(GraphConvertType.enBinaryAnalog), ExceptSubCode.enSub05, e);
                return false;
            }
            finally
            {
                if (DstDataTempX != null)
                    DstDataTempX.Dispose();
                if (DstDataTempY != null)
                    DstDataTempY.Dispose();
            }
        }

        /// <summary>
        /// アナログ波形からバイナリ変換
        /// </summary>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstDataX">X変換先乱数列配列</param>
        /// <param name="DstDataY">Y変換先乱数列配列</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        public static bool Convert_AnalogToBinary(MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            // Caller-buffer variant: it runs the same threshold step and worker, builds no
            // GraphData and disposes nothing.
            try
            {
                double ThresholdValue;
                UtilityError.ThrowException(GetThreshold(SrcDataY, out ThresholdValue), GraphError.GetThreshold, ExceptSubCode.enSub00);

                //ロジック変換
                UtilityError.ThrowException(Convert_AnalogToBinary(ThresholdValue, SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent)
                    , GetConvertError(GraphConvertType.enBinaryAnalog), ExceptSubCode.enSub01);

                return true;
            }
            catch (Exception e)
            {
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GetConvertError(GraphConvertType.enBinaryAnalog), ExceptSubCode.enSub02, e);
                return false;
            }
        }

        /// <summary>
        /// 閾値をグラフデータから最適に算出する。
        /// </summary>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="Threshold">算出した閾値出力</param>
        /// <returns>=true:成功</returns>
        /// <exception cref="UtilityException">ユーティリティ例外クラス</exception>
        private static bool GetThreshold(MassBuffer SrcDataY, out double Threshold)
        {
            try
            {
                // For null or empty input, Threshold is set to 0 before the error is raised.
                if(SrcDataY == null || SrcDataY.Length == 0)
                {
                    Threshold = 0;
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // GraphConvertInfo.AnaThresholdAuto chooses between two sources. One is a
                // threshold computed from all Y values by BradeRo.Utility.GetThreshold, with 256
                // as its second argument. The other is the fixed
                // GraphConvertInfo.AnaThresholdValue. Both settings are static, so changing them
                // affects every later analog conversion.
                if (GraphConvertInfo.AnaThresholdAuto)
                {
                    double[] SrcArray;
                    //配列化
                    UtilityError.ThrowException(SrcDataY.GetArray(out SrcArray), GraphError.GetArray, ExceptSubCode.enSub01);
                    //最適な閾値取得
                    UtilityError.ThrowException(BradeRo.Utility.GetThreshold(SrcArray, 256, out Threshold), GraphError.GetThreshold, ExceptSubCode.enSub02);
                }
                else
                    Threshold = GraphConvertInfo.AnaThresholdValue;

                return true;
            }
            catch(Exception e)
            {
                // Threshold is zeroed on any failure before the exception leaves.
                Threshold = 0;
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GraphError.GetThreshold, ExceptSubCode.enSub03, e);
                return false;
            }
        }


        /// <summary>
        /// アナログ波形からバイナリ化を行います。（下位処理）
        /// </summary>
        /// <param name="ThresholdValue">閾値</param>
        /// <param name="SrcDataX">X変換元乱数列</param>
        /// <param name="SrcDataY">Y変換元乱数列</param>
        /// <param name="DstDataX">X変化先乱数列</param>
        /// <param name="DstDataY">Y変換先乱数列</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        private static bool Convert_AnalogToBinary(double ThresholdValue, MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);
                if (SrcDataX == null || SrcDataX.Length == 0 ||
                    SrcDataY == null || SrcDataY.Length == 0 ||
                    DstDataX == null || DstDataY == null ||
                    SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // Each edge is placed where the straight segment between the previous and current
                // sample crosses the threshold, so edges can fall between samples rather than on
                // them.
                double PastXData = SrcDataX[0];
                double PastYData = SrcDataY[0];

                //バイナリ値初期値入力
                bool BinaryFlag;
                // A value equal to the threshold counts as low, matching the > test used for edges
                // in the loop.
                if (PastYData > ThresholdValue)
                {
                    DstDataX.Add(PastXData);
                    DstDataY.Add(1);
                    BinaryFlag = true;
                }
                else
                {
                    DstDataX.Add(PastXData);
                    DstDataY.Add(0);
                    BinaryFlag = false;
                }

                //Cuurentデータ初期化
                double CurrentXData;
                double CurrentYData;
                // BinaryFlag always equals (previous Y > threshold), because each sample either
                // sets it to match or leaves it matching. An edge is therefore taken only when the
                // previous and current Y lie on opposite sides, and the interpolation denominator
                // PointY1 - PointY0 is never zero there.
                for (int i = 1; i < SrcDataX.Length; i++)
                {
                    CurrentXData = SrcDataX[i];
                    CurrentYData = SrcDataY[i];
                    //変化点があれば処理
                    if (CurrentYData > ThresholdValue && !BinaryFlag)
                    {
                        // Example with threshold 0.5, previous (0, 0) and current (1, 2): (1 - 0)
                        // * (0.5 - 0) / (2 - 0) + 0 = 0.25, so the rising edge is stored at X =
                        // 0.25.
                        DstDataX.Add(GetIntersectY(PastXData, PastYData, CurrentXData, CurrentYData, ThresholdValue));
                        DstDataY.Add(1);
                        BinaryFlag = true;
                    }
                    else if (CurrentYData <= ThresholdValue)
                    {
                        if (BinaryFlag)
                        {
                            DstDataX.Add(GetIntersectY(PastXData, PastYData, CurrentXData, CurrentYData, ThresholdValue));
                            DstDataY.Add(0);
                            BinaryFlag = false;
                        }
                    }
                    PastXData = CurrentXData;
                    PastYData = CurrentYData;
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                }

                // The closing point at the final source X holds the last written level, unless an
                // edge was already stored at that X.
                if (DstDataX.Last() != SrcDataX.Last())
                {
                    DstDataX.Add(SrcDataX.Last());
                    DstDataY.Add(DstDataY.Last());
                }

                return true;
            }
            catch (Exception e)
            {
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GetConvertError(GraphConvertType.enBinaryAnalog), ExceptSubCode.enSub01, e);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// Y地点からX差分補完算出
        /// </summary>
        /// <param name="PointX0">X0とY0の座標をくくるX</param>
        /// <param name="PointY0">X0とY0の座標をくくるY</param>
        /// <param name="PointX1">X1とY1の座標をくくるX</param>
        /// <param name="PointY1">X1とY1の座標をくくるY</param>
        /// <param name="Y">引っかかったところのY</param>
        /// <returns>引っかかる座標</returns>
        private static double GetIntersectY(double PointX0, double PointY0, double PointX1, double PointY1, double Y)
        {
            // Linear interpolation on the line through (PointX0, PointY0) and (PointX1, PointY1),
            // returning the X where that line reaches Y. PointY0 and PointY1 must differ, or the
            // division is by zero.
            return (PointX1 - PointX0) * (Y - PointY0) / (PointY1 - PointY0) + PointX0;
        }

        /// <summary>
        /// バイナリを割合変換
        /// </summary>
        /// <param name="Type">Hi,Low切り替え変数</param>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstData">変換先データ出力</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        public static bool Convert_BinaryDuty(GraphConvertType Type, MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData, EventHandler MessageEvent)
        {
            MassBuffer DstDataTempX = null;
            MassBuffer DstDataTempY = null;
            try
            {
                // Type selects Hi or Lo duty and also names the conversion in error texts. The
                // result is tagged enGraphNormalChangingPoint with enDataBinary.
                DstDataTempX = new MassBuffer();
                DstDataTempY = new MassBuffer();

                //ロジック変換
                UtilityError.ThrowException(Convert_BinaryDuty(Type, SrcDataX, SrcDataY, DstDataTempX, DstDataTempY, MessageEvent)
                    , GetConvertError(Type), ExceptSubCode.enSub00);

                //変換先データ格納
                double[] DstArrayX;
                UtilityError.ThrowException(DstDataTempX.GetArray(out DstArrayX), GraphError.GetArray, ExceptSubCode.enSub01);
                double[] DstArrayY;
                UtilityError.ThrowException(DstDataTempY.GetArray(out DstArrayY), GraphError.GetArray, ExceptSubCode.enSub02);
                DstData = new GraphData();
                UtilityError.ThrowException(DstData.SetDataRef(DstArrayX, DstArrayY, GraphType.enGraphNormalChangingPoint, DataType.enDataBinary), GraphError.SetDataRef, ExceptSubCode.enSub03);

                return true;
            }
            catch (Exception e)
            {
                DstData = null;
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub04, e);
                return false;
            }
            finally
            {
                if (DstDataTempX != null)
                    DstDataTempX.Dispose();
                if (DstDataTempY != null)
                    DstDataTempY.Dispose();
            }
        }

        /// <summary>
        /// バイナリを割合変換
        /// </summary>
        /// <param name="Type">Hi,Low切り替え変数</param>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstDataX">X変換先乱数列配列</param>
        /// <param name="DstDataY">Y変換先乱数列配列</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        private static bool Convert_BinaryDuty(GraphConvertType Type, MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            // Three work buffers that start as null so the finally block can tell which were
            // created before disposing them.
            MassBuffer BinaryWidth = null; //バイナリ幅
            MassBuffer BinaryStart = null; //バイナリ幅の始まる時間の記録バッファ
            MassBuffer BinaryValue = null; //バイナリ値格納バッファ

            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);
                if (SrcDataX == null || SrcDataX.Length == 0 ||
                    SrcDataY == null || SrcDataY.Length == 0 ||
                    DstDataX == null || DstDataY == null ||
                    SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                //割合追加作用変数
                BinaryWidth = new MassBuffer();
                BinaryStart = new MassBuffer();
                BinaryValue = new MassBuffer();
                // GetBinaryWidth fills BinaryStart, BinaryWidth and BinaryValue from the pulse
                // data. The loop below reads all three at the same index and consumes the widths
                // in pairs.
                UtilityError.ThrowException(GetBinaryWidth(SrcDataX, SrcDataY, BinaryStart, BinaryWidth, BinaryValue, MessageEvent), GraphError.GetBinaryWidth, ExceptSubCode.enSub01);

                //関数貫通変数
                double HiLowValue;
                // Only enBinaryDutyHi (compared against 1) and enBinaryDutyLo (compared against 0)
                // are accepted. Any other Type raises NotCompatibleType after the work buffers
                // have been filled.
                switch (Type)
                {
                    case GraphConvertType.enBinaryDutyHi:
                        HiLowValue = 1;
                        break;
                    case GraphConvertType.enBinaryDutyLo:
                        HiLowValue = 0;
                        break;
                    default:
                        UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub02);
                        return false;
                }

                // The opening point sits at the first start time with value 0.
                DstDataX.Add(BinaryStart[0]);
                DstDataY.Add(0);

                double DstLastX = 0;
                // Widths are consumed in pairs (i, i + 1). With an odd count the last width is
                // left out: five widths give pairs at i = 0 and i = 2.
                for (int i = 0; i < BinaryWidth.Length - 1; i += 2)
                {
                    double HighLevelWidth = BinaryWidth[i];
                    double CycleWidth = BinaryWidth[i + 1];
                    double TotalWidth = HighLevelWidth + CycleWidth;
                    double DstDataYValue = 0;

                    //もしサイクル成分が無かったらゼロで除算が発生するので避ける。
                    if (TotalWidth < DoubleUtil.EPS)
                        continue;

                    //H、Lを切り替える動作
                    if (DoubleUtil.Eq(BinaryValue[i], HiLowValue))
                        DstDataYValue = HighLevelWidth / TotalWidth * 100.0;
                    else
                        DstDataYValue = CycleWidth / TotalWidth * 100.0;

                    // Example with widths 3 and 1 and BinaryValue[i] = 1. Hi matches, giving 3 / 4
                    // * 100 = 75 percent. Lo does not match, giving 1 / 4 * 100 = 25 percent. Each
                    // point is placed at its pair's start time.
                    DstDataX.Add(BinaryStart[i]);
                    DstDataY.Add(DstDataYValue);
                    // DstLastX tracks the end of the latest kept pair, start plus total, for use
                    // as the closing X.
                    DstLastX = BinaryStart[i] + TotalWidth;
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, BinaryWidth.Length - 1, i, MessageEvent);
                }
                // The closing point holds the last value to the end of the last kept pair. If no
                // pair was kept, DstLastX stays 0 and the point is (0, 0).
                DstDataX.Add(DstLastX);
                DstDataY.Add(DstDataY.Last());

                return true;
            }
            catch (Exception e)
            {
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub03, e);
                return false;
            }
            finally
            {
                // The work buffers are disposed and the end message sent on every exit, including
                // type and validation failures.
                if (BinaryWidth != null)
                    BinaryWidth.Dispose();
                if (BinaryStart != null)
                    BinaryStart.Dispose();
                if (BinaryValue != null)
                    BinaryValue.Dispose();
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// バイナリを周波数変換
        /// </summary>
        /// <param name="Type">Hi,Low切り替え変数</param>
        /// <param name="SrcDataX">X変換元乱数列配列</param>
        /// <param name="SrcDataY">Y変換元乱数列配列</param>
        /// <param name="DstData">変換先データ出力</param>
        /// <param name="MessageEvent">イベントハンドラー</param>
        /// <returns>=true:成功</returns>
        public static bool Convert_BinaryFreq(GraphConvertType Type, MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData, EventHandler MessageEvent)
        {
            MassBuffer DstDataTempX = null;
            MassBuffer DstDataTempY = null;
            try
            {
                // Same wrapper flow as the duty conversion: the worker overload taking Type fills
                // the temporary buffers, and the result is tagged enGraphNormalChangingPoint with
                // enDataBinary.
                DstDataTempX = new MassBuffer();
                DstDataTempY = new MassBuffer();

                //ロジック変換
                UtilityError.ThrowException(Convert_BinaryFreq(Type, SrcDataX, SrcDataY, DstDataTempX, DstDataTempY, MessageEvent)
                    , GetConvertError(Type), ExceptSubCode.enSub00);

                //変換先データ格納
                double[] DstArrayX;
                UtilityError.ThrowException(DstDataTempX.GetArray(out DstArrayX), GraphError.GetArray, ExceptSubCode.enSub01);
                double[] DstArrayY;
                UtilityError.ThrowException(DstDataTempY.GetArray(out DstArrayY), GraphError.GetArray, ExceptSubCode.enSub02);
                DstData = new GraphData();
                UtilityError.ThrowException(DstData.SetDataRef(DstArrayX, DstArrayY, GraphType.enGraphNormalChangingPoint, DataType.enDataBinary), GraphError.SetDataRef, ExceptSubCode.enSub03);

                return true;
            }
            catch (Exception e)
            {
                // DstData is null on failure, and the error text comes from Type as in the duty
                // wrapper.
                DstData = null;
                if (e is UtilityException)
                    throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub04, e);
                return false;
            }
            finally
            {
                if (DstDataTempX != null)
                    DstDataTempX.Dispose();
                if (DstDataTempY != null)
                    DstDataTempY.Dispose();
            }
        }
    }
}
