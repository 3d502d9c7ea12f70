/*
 * Converts graph data in three ways: arithmetic with a constant or across several graphs,
 * decimation of an X/Y series into per-section start, min, max and end points, and editing an X
 * range by filling or removing it. Convert_Decimate and GetAreaEdit create MassBuffer
 * destinations, pass them to a worker, turn the result into a GraphData and dispose the buffers in
 * finally. The arithmetic workers treat a Y of double.MaxValue as a skip point. Failures go
 * through UtilityError.ThrowException with a sub-code. Catch blocks pass UtilityException on
 * unchanged and hand any other exception to ThrowException with the error GetConvertError gives
 * for the conversion type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BradeRo;

namespace LanreNia
{
    /// <summary>
    /// グラフデータを変換するオブジェクトのユーティリティ。
    /// </summary>
    public static partial class Utility_GraphConvert
    {
        /// <summary>
        /// 指定したグラフデータの値と定数で演算を行い、指定した配列に結果を書き込む。
        /// </summary>
        /// <param name="Type">変換の種類。</param>
        /// <param name="SelectArea">true で、選択された範囲に限定して演算を行う。</param>
        /// <param name="ConstValue">演算する定数。</param>
        /// <param name="SrcData_Ref"></param>
        /// <param name="DstDataX"></param>
        /// <param name="DstDataY"></param>
        /// <param name="MessageEvent"></param>
        /// <returns></returns>
        private static bool Convert_ArithmeticConst(GraphConvertType Type, bool SelectArea, double ConstValue,
            GraphData SrcData_Ref, MassBuffer DstDataX, MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            // The canvases are declared outside the try so that finally can dispose whichever ones
            // were created, even when GetXYpoint or the loop fails part way.
            MassBuffers SrcCanvasX = null;
            MassBuffers SrcCanvasY = null;

            try
            {
                // 処理開始
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // もし、SrcData_Ref が null であれば次へ進まない
                if (SrcData_Ref == null || DstDataX == null || DstDataY == null)
                {
                    // A null source or destination is reported as NullData. The false is returned
                    // only if execution continues past that call.
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // Canvasを使わないで変換する
                SrcCanvasX = new MassBuffers();
                SrcCanvasY = new MassBuffers();

                // I/Fの型に変換する
                UtilityError.ThrowException(
                    UtilityGraph.GetXYpoint(new List<GraphData>() { SrcData_Ref }, SelectArea, 0.0, SrcCanvasX, SrcCanvasY, MessageEvent),
                    GraphError.GetXYpoint, ExceptSubCode.enSub01);


                // GetXYpoint received a one-element list, so only canvas index 0 is read. It is
                // limited by SelectArea and gets 0.0 as the sampling frequency, which the other
                // overload's docs describe as keeping the source spacing.
                for (int i = 0; i < SrcCanvasX[0].Length; i++)
                {
                    // skip データの場合は、以下の計算処理を行わない。
                    double src_y = SrcCanvasY[0][i];
                    // A skip point adds nothing to either destination, so DstDataX and DstDataY
                    // grow together and may end up shorter than the source. Example: source Y {1,
                    // MaxValue, 3} with Add 2 gives Y {3, 5} and two X values. Progress is still
                    // sent for the skipped index.
                    if (src_y != double.MaxValue)
                    {

                        // 結果をそのまま代入する
                        DstDataX.Add(SrcCanvasX[0][i]);

                        // 四則演算する
                        switch (Type)
                        {
                            case GraphConvertType.enMath_Add:
                                // add
                                DstDataY.Add(src_y + ConstValue);
                                break;
                            case GraphConvertType.enMath_Sub:
                                // sub
                                DstDataY.Add(src_y - ConstValue);
                                break;
                            case GraphConvertType.enMath_Mul:
                                // mul
                                DstDataY.Add(src_y * ConstValue);
                                break;
                            // When DoubleUtil.Eq judges the constant equal to 0, each non-skip
                            // point gets Y 0 instead of being divided. A ConvertDivZero warning is
                            // sent for every such point, not once per call.
                            case GraphConvertType.enMath_Div:
                                // div
                                if (DoubleUtil.Eq(ConstValue, 0))
                                {
                                    DstDataY.Add(0);

                                    GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.ConvertDivZero, MessageEvent);
                                }
                                else
                                {
                                    DstDataY.Add(src_y / ConstValue);
                                }
                                break;
                            // The type is checked inside the loop, so with an empty source the
                            // loop never runs and true is returned even for a type outside the
                            // four arithmetic ones.
                            default:
                                UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub02);
                                return false;
                        }
                    }

                    // 処理実行中1
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcCanvasX[0].Length, i, MessageEvent);
                }

                return true;
            }
            catch (Exception e)
            {
                // UtilityExceptionだったら再スロー
                if (e is UtilityException)
                    throw;

                // Any exception other than UtilityException is handed to ThrowException with
                // sub-code enSub03 and the error GetConvertError maps this Type to.
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub03, e);

                return false;
            }
            finally
            {
                // 使ったオブジェクトを破棄する
                if (SrcCanvasX != null)
                    SrcCanvasX.Dispose();
                // Besides disposing, the finally sends Mes_ProgressEnd, so a thrown error also
                // closes the progress opened at entry.
                if (SrcCanvasY != null)
                    SrcCanvasY.Dispose();

                // 処理終了
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// 複数の配列が持つ浮動小数点データ（値）に対して演算し、演算後のデータを返す。
        /// </summary>
        /// <param name="Type">変換の種類。</param>
        /// <param name="SelectArea">true で、選択された範囲に限定して演算を行う。</param>
        /// <param name="SamplingF">変換先のサンプリング周波数。（0 = 元データと同一）</param>
        /// <param name="SrcData_Ref">変換元のグラフデータのリスト（状態は null なし）。このデータは変更されない。</param>
        /// <param name="DstData">演算済みのグラフデータ。
        /// 変換不可の場合は、null を返します。</param>
        /// <param name="MessageEvent"></param>
        /// <returns>成功した場合は true。</returns>
        public static bool Convert_Arithmetic(GraphConvertType Type, bool SelectArea, double SamplingF,
            List<GraphData> SrcData_Ref, out GraphData DstData, EventHandler MessageEvent)
        {
            MassBuffer DstDataX = null;
            MassBuffer DstDataY = null;

            try
            {
                // もし、GraphData の種類が演算できない組み合わせであれば、次へ進まない。
                UtilityError.ThrowException(UtilityGraph.CheckGraphType(SrcData_Ref),
                    GraphError.CheckGraphType, ExceptSubCode.enSub00);

                // The graph-type check runs on the whole source list before any conversion. The
                // array overload below then does its own null and empty check.
                double[] XArray_Dst;
                double[] YArray_Dst;

                // A false from the array overload, or an exception it does not turn into a
                // UtilityException itself, surfaces here under the error GetConvertError gives for
                // Type.
                UtilityError.ThrowException(Convert_Arithmetic(Type, SelectArea, SamplingF, SrcData_Ref,
                    out XArray_Dst, out YArray_Dst, MessageEvent),
                    GetConvertError(Type), ExceptSubCode.enSub01);

                // 演算結果の配列データを返す
                DstData = new GraphData();
                // The result is always stored as enGraphNormal with enDataNormal, whatever
                // GraphType or DataType the source graphs had.
                UtilityError.ThrowException(DstData.SetDataRef(XArray_Dst, YArray_Dst, GraphType.enGraphNormal, DataType.enDataNormal),
                    GraphError.SetDataRef, ExceptSubCode.enSub02);

                return true;
            }
            catch (Exception e)
            {
                // DstData is cleared so that callers see null both on the false return below and
                // before a rethrow.
                DstData = null;

                // 上位が UtilityException だったら再スロー
                if (e is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub03, e);

                return false;
            }
            finally
            {
                // 使ったオブジェクトを破棄する
                if (DstDataX != null)
                    DstDataX.Dispose();
                if (DstDataY != null)
                    DstDataY.Dispose();
            }
        }


        /// <summary>
        /// 複数の配列が持つ浮動小数点データ（値）に対して演算し、演算後のデータを返す。
        /// </summary>
        /// <param name="Type">変換の種類。</param>
        /// <param name="SelectArea">true で、選択された範囲に限定して演算を行う。</param>
        /// <param name="SamplingF">変換先のサンプリング周波数。（0 = 元データと同一）</param>
        /// <param name="SrcData_Ref">変換元のグラフデータのリスト（状態は null なし）。このデータは変更されない。</param>
        /// <param name="DstDataX"></param>
        /// <param name="DstDataY"></param>
        /// <param name="MessageEvent"></param>
        /// <returns>成功した場合は true。</returns>
        private static bool Convert_Arithmetic(GraphConvertType Type, bool SelectArea, double SamplingF,
            List<GraphData> SrcData_Ref, out double[] DstDataX, out double[] DstDataY, EventHandler MessageEvent)
        {
            MassBuffers SrcCanvasX = null;
            MassBuffers SrcCanvasY = null;

            try
            {
                // 処理開始
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // もし、SrcDatas が null または配列個数が 0 であれば次へ進まない。
                if (SrcData_Ref == null || SrcData_Ref.Count == 0)
                {
                    // Out arrays must be assigned before return false, so they are set to null
                    // before NullData is reported.
                    DstDataX = null;
                    DstDataY = null;

                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }


                // Canvasを使わないで変換する
                SrcCanvasX = new MassBuffers();
                SrcCanvasY = new MassBuffers();

                // I/Fの型に変換する
                UtilityError.ThrowException(
                    UtilityGraph.GetXYpoint(SrcData_Ref, SelectArea, SamplingF, SrcCanvasX, SrcCanvasY, MessageEvent),
                    GraphError.GetXYpoint, ExceptSubCode.enSub01);

                // The output X array comes from canvas 0 alone. Y values of every canvas are
                // combined by index i, so element i of each canvas is paired with X of canvas 0.
                UtilityError.ThrowException(SrcCanvasX.GetArray(0, out DstDataX),
                    GraphError.GetArray, ExceptSubCode.enSub02);

                // 結果の配列を 0 で初期化する
                DstDataY = new double[DstDataX.Length];

                // 演算の種類
                switch (Type)
                {
                    // Add starts from the zero-filled result and sums each canvas's Y by index. A
                    // skip value leaves the running sum unchanged, so it counts as 0. Example:
                    // canvases {1, 2} and {10, MaxValue} give {11, 2}.
                    case GraphConvertType.enMath_Add:
                        // 複数の配列を演算する
                        for (int count = 0; count < SrcCanvasY.Count; count++)
                        {
                            // 全ての順序の値を加算する
                            for (int i = 0; i < SrcCanvasY[count].Length; i++)
                            {
                                // skip データの場合は、以下の計算処理を行わない。
                                double src_y = SrcCanvasY[count][i];
                                if (src_y != double.MaxValue)
                                {
                                    // 足す
                                    DstDataY[i] += src_y;
                                }
                                // 処理実行中1
                                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcCanvasY[count].Length, i, MessageEvent);
                            }
                        }
                        break;
                    // Mul copies canvas 0 into the result and then multiplies each later canvas
                    // in. A skip value in any canvas sets that element to 0, and later factors
                    // keep it 0. Example: {2, 3}, {MaxValue, 4}, {5, 5} give {0, 60}.
                    case GraphConvertType.enMath_Mul:
                        // 複数の配列を演算する
                        for (int count = 0; count < SrcCanvasY.Count; count++)
                        {
                            // 全ての順序の値を乗算する
                            for (int i = 0; i < SrcCanvasY[count].Length; i++)
                            {
                                // skip データの場合は、結果を 0 とする。
                                double src_y = SrcCanvasY[count][i];
                                if (src_y == double.MaxValue)
                                {
                                    DstDataY[i] = 0.0;
                                }
                                else
                                {
                                    // 初期値で、先に掛けない
                                    if (count == 0)
                                    {
                                        // 初期値をコピー
                                        DstDataY[i] = src_y;
                                    }
                                    else
                                    {
                                        // mul
                                        DstDataY[i] *= src_y;
                                    }
                                    // 処理実行中1
                                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcCanvasY[count].Length, i, MessageEvent);
                                }
                            }
                        }
                        break;
                    // Only Add and Mul are combined across graphs here. Every other type, Sub and
                    // Div included, is reported as NotCompatibleType.
                    default:
                        UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub03);
                        return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Both out arrays are cleared so that the false return after ThrowException leaves
                // them null.
                DstDataX = null;
                DstDataY = null;

                // UtilityExceptionだったら再スロー
                if (e is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub04, e);

                return false;
            }
            finally
            {
                // 使ったオブジェクトを破棄する
                if (SrcCanvasX != null)
                    SrcCanvasX.Dispose();
                if (SrcCanvasY != null)
                    SrcCanvasY.Dispose();

                // 処理終了
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// 詳細データから間引く。
        /// </summary>
        /// <param name="Type">変換の種類。</param>
        /// <param name="Interval">間引く数。</param>
        /// <param name="SrcDataX">変換元のX座標データ（状態は null なし）。このデータは変更されない。</param>
        /// <param name="SrcDataY">変換元のY座標データ（状態は null なし）。このデータは変更されない。</param>
        /// <param name="DstData">演算済みのグラフデータ。
        /// 変換不可の場合は、null を返します。</param>
        /// <param name="MessageEvent"></param>
        /// <returns></returns>
        public static bool Convert_Decimate(GraphConvertType Type, int Interval,
            MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData,
            EventHandler MessageEvent)
        {
            MassBuffer DstDataX = null;
            MassBuffer DstDataY = null;

            try
            {
                // The buffers are created inside the try so that finally disposes them on every
                // path. GetArray reads their contents before that happens.
                DstDataX = new MassBuffer();
                DstDataY = new MassBuffer();

                // The MassBuffer overload appends the decimated points to DstDataX and DstDataY.
                // If it fails, the failure is reported with sub-code enSub00.
                UtilityError.ThrowException(Convert_Decimate(Type, Interval, SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent),
                    GetConvertError(Type), ExceptSubCode.enSub00);

                double[] xArray;
                UtilityError.ThrowException(DstDataX.GetArray(out xArray),
                    GraphError.GetArray, ExceptSubCode.enSub01);

                double[] yArray;
                UtilityError.ThrowException(DstDataY.GetArray(out yArray),
                    GraphError.GetArray, ExceptSubCode.enSub02);

                // 演算結果の配列データを返す
                DstData = new GraphData();
                // Like the arithmetic result, the decimated data is stored as enGraphNormal with
                // enDataNormal.
                UtilityError.ThrowException(DstData.SetDataRef(xArray, yArray, GraphType.enGraphNormal, DataType.enDataNormal),
                    GraphError.SetDataRef, ExceptSubCode.enSub03);

                return true;
            }
            catch (Exception e)
            {
                // DstData is set to null on every exceptional path before the UtilityException
                // check.
                DstData = null;

                // UtilityExceptionだったら再スロー
                if (e is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub04, e);

                return false;
            }
            finally
            {
                // 使ったオブジェクトを破棄する
                if (DstDataX != null)
                    DstDataX.Dispose();
                if (DstDataY != null)
                    DstDataY.Dispose();
            }
        }

        /// <summary>
        /// 詳細データから間引く。
        /// </summary>
        /// <param name="Type">変換の種類。</param>
        /// <param name="Interval">間引く数。</param>
        /// <param name="SrcDataX">変換元のX座標データ（状態は null なし）。このデータは変更されない。</param>
        /// <param name="SrcDataY">変換元のY座標データ（状態は null なし）。このデータは変更されない。</param>
        /// <param name="DstDataX">変換先のX座標データ。</param>
        /// <param name="DstDataY">変換先のY座標データ。</param>
        /// <param name="MessageEvent"></param>
        /// <returns></returns>
        private static bool Convert_Decimate(GraphConvertType Type, int Interval,
            MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            try
            {
                // 処理開始
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // もし、SrcDataX と SrcDataY が null または配列個数が 0 であれば次へ進まない。
                if (SrcDataX == null || SrcDataX.Length == 0
                    || SrcDataY == null || SrcDataY.Length == 0
                    || DstDataX == null || DstDataY == null
                    || SrcDataX.Length != SrcDataY.Length)
                {
                    // The input needs X and Y of equal, non-zero length and both destinations.
                    // Anything else is reported as NullData.
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // 詳細データから間引く。
                int[] xArrayRes = null;
                // These canvas arrays are passed by ref only because the worker's signature needs
                // them. With canvas output off, the worker sets them to null.
                int[] yArrayRes = null;


                // 平均のデータ間隔の Interval × 4 倍に相当する時間の長さを SectionDelta とする
                double SectionDelta = (SrcDataX[SrcDataX.Length - 1] - SrcDataX[0]) / SrcDataX.Length * Interval * 4;
                // A section that is not wider than zero (one point, equal or falling X) never ends.
                UtilityError.ThrowException(SectionDelta > 0, GraphError.GetInterval, ExceptSubCode.enSub05);

                // Example for SectionDelta: X from 0 to 99 over 100 samples with Interval 5 gives
                // 99 / 100 * 5 * 4 = 19.8. Each section then spans about 20 samples and yields at
                // most four points (first, min, max, last), roughly one output point per Interval
                // samples.
                double[] SrcArrayX;
                UtilityError.ThrowException(SrcDataX.GetArray(out SrcArrayX), GraphError.GetArray, ExceptSubCode.enSub01);

                double[] SrcArrayY;
                UtilityError.ThrowException(SrcDataY.GetArray(out SrcArrayY), GraphError.GetArray, ExceptSubCode.enSub02);


                // Canvasを使わないで変換する
                double[] xArray;
                double[] yArray;

                int[] NoiseXPixels;
                int[] NoiseYPixels;

                // The array worker runs over the whole series with canvas output off, a default
                // AreaScale, DataType.enDataNon and noise width 0. Noise detection therefore stays
                // off, and only xArray and yArray are used.
                UtilityError.ThrowException(Convert_Decimate(DataType.enDataNon, false, new AreaScale(),
                    0, SrcDataX.Length - 1, SectionDelta, 0.0,
                    SrcArrayX, SrcArrayY, ref xArrayRes, ref yArrayRes, out xArray, out yArray,
                    out NoiseXPixels, out NoiseYPixels, MessageEvent),
                    GetConvertError(Type), ExceptSubCode.enSub03);

                // The decimated values are appended, so anything already in the destination
                // buffers is kept ahead of them.
                DstDataX.AddRange(xArray);
                DstDataY.AddRange(yArray);

                return true;
            }
            catch (Exception e)
            {
                // UtilityExceptionだったら再スロー
                if (e is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub04, e);

                return false;
            }
            finally
            {
                // 処理終了
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// セクションごとの線画データを出力する。
        /// </summary>
        /// <param name="DataType">データタイプ。ノイズ判定を行うか決めるときに利用する。</param>
        /// <param name="CanvasEnabled">Canvasに関する機能を使わない場合 false。</param>
        /// <param name="CanvasScale">Canvasのスケーリング変数。</param>
        /// <param name="StartIndex">始点配列</param>
        /// <param name="EndIndex">終点配列</param>
        /// <param name="SectionDelta">セクション</param>
        /// <param name="NoiseWidth">ノイズと見なす時間幅</param>
        /// <param name="SrcDataX">変換元のデータ。</param>
        /// <param name="SrcDataY">変換元のデータ。</param>
        /// <param name="CanvasX">変換先のデータ。</param>
        /// <param name="CanvasY">変換先のデータ。</param>
        /// <param name="DataX">間引いたあとのデータ。</param>
        /// <param name="DataY">間引いたあとのデータ。</param>
        /// <param name="NoiseX">ノイズと見なした時刻に相当するピクセル配列。</param>
        /// <param name="NoiseY">ノイズと見なした状態に相当するピクセル配列。</param>
        /// <returns></returns>
        public static bool Convert_Decimate(DataType DataType, bool CanvasEnabled, AreaScale CanvasScale,
            int StartIndex, int EndIndex, double SectionDelta, double NoiseWidth,
            double[] SrcDataX, double[] SrcDataY, ref int[] CanvasX, ref int[] CanvasY,
            out double[] DataX, out double[] DataY,
            out int[] NoiseX, out int[] NoiseY,
            EventHandler MessageEvent)
        {
            // There is no catch here. Exceptions from AreaScale or array access reach the caller,
            // while finally still sends Mes_ProgressEnd. Unlike the other workers, no start
            // progress is sent.
            try
            {
                // もし、SrcDataX と SrcDataY が null または配列個数が 0 であれば次へ進まない。
                if (CanvasScale == null
                    || SrcDataX == null || SrcDataX.Length == 0
                    || SrcDataY == null || SrcDataY.Length == 0
                    || StartIndex < 0 || StartIndex >= SrcDataX.Length
                    || EndIndex < 0 || EndIndex >= SrcDataX.Length
                    || SrcDataX.Length != SrcDataY.Length)
                {
                    // 初期化
                    CanvasX = null;
                    CanvasY = null;

                    DataX = null;
                    DataY = null;

                    NoiseX = null;
                    NoiseY = null;

                    // Invalid arguments, including an index outside the arrays, give false with
                    // every output set to null, and no error or message is raised.
                    return false;
                }

                // 詳細データから間引く。
                List<int> dstXList = new List<int>();
                // Two parallel results are built: pixel coordinates in the dst lists, filled only
                // when CanvasEnabled, and plot-space values in the cha lists, which are always
                // filled and become DataX and DataY.
                List<int> dstYList = new List<int>();

                // Canvasを使わない場合の間引いたあとのデータ。
                List<double> chaDataXList = new List<double>();
                List<double> chaDataYList = new List<double>();

                // ノイズと見なした場合のCanvasX、Y
                List<int> noiseXList = new List<int>();
                // Noise markers are collected separately and returned only when detection is on
                // and at least one marker was recorded.
                List<int> noiseYList = new List<int>();

                // Canvasのピクセル位置
                int canvasY0 = CanvasScale.GetPlotToCanvasY(0);
                // The pixel rows for plot Y 0 and 1 are passed to CheckNoiseData as the low and
                // high rows for marking binary noise samples.
                int canvasY1 = CanvasScale.GetPlotToCanvasY(1);

                // 最小 Y、最大 Y の要素を探すための変数。
                var minY_POINT = new DblPoint(0.0, double.MaxValue);
                // The min tracker starts at MaxValue and the max tracker at MinValue, so a
                // section's first sample updates both and sets both flags, unless its Y equals one
                // of those extremes.
                var maxY_POINT = new DblPoint(0.0, double.MinValue);

                // 最小 Y、最大 Y の配列位置
                int min_Y_Index = -1;
                // These indices set the output order: whichever extreme has the lower index is
                // emitted first, which keeps emitted points in source order.
                int max_Y_Index = -1;

                bool Min_Y_Flag = false;
                bool Max_Y_Flag = false;

                // forの初回とセクション終了毎に true に再設定されるフラグ
                bool section_start_flag = true;

                // 区間の間引く前の始点配列位置の初期値を格納
                int src_section_start_index = 0;

                // 区間の始点のCanvasピクセル位置
                int canvasX_section_start = CanvasScale.GetPlotToCanvasX(SrcDataX[StartIndex]);

                // 区間の終点を一旦セクションの始点の値から初期化し、その後セクション間隔の値を足し続ける
                double sectionLast = SrcDataX[StartIndex] + SectionDelta;


                // Noise marking applies only to enDataBinaryPulse data with a positive NoiseWidth.
                // Every other combination leaves NoiseX and NoiseY null.
                bool isEnabledNoiseThread = false;

                if (DataType == DataType.enDataBinaryPulse)
                {
                    if (NoiseWidth > 0.0)
                    {
                        isEnabledNoiseThread = true;
                    }
                }



                // The loop walks StartIndex to EndIndex, but at a section boundary it steps index
                // back by one. The sample that crossed the boundary is then read again as the
                // first sample of the next section. Noise checks and min/max updates can therefore
                // run twice on the same index.
                for (int index = StartIndex; index <= EndIndex; index++)
                {

                    // ノイズ除去しない場合は、ノイズを無視
                    // ノイズ除去する場合、ノイズを無視する区間を判定する
                    bool noiseFlag = false;

                    if (isEnabledNoiseThread)
                    {
                        // The gap is measured to the next array element, so the last element of
                        // the arrays is never flagged, even when EndIndex is smaller.
                        if (index + 1 < SrcDataX.Length)
                        {
                            // ノイズとして判断する基本動作
                            // 連続するデータの幅が基準よりも短い場合
                            if (SrcDataX[index + 1] - SrcDataX[index] <= NoiseWidth)
                            {

                                noiseFlag = true;
                            }
                        }

                        // 現在のデータを見て、ノイズか判定する

                        if (noiseFlag)
                        {
                            // A second call for the same index adds nothing, because
                            // CheckNoiseData skips a column and level pair already present in the
                            // trailing markers.
                            CheckNoiseData(CanvasScale,
                                SrcDataX, SrcDataY, index, canvasY0, canvasY1,
                                noiseXList, noiseYList);
                        }
                    }




                    // 区間の終点を越えない場合は、処理内容を切り替えるためのフラグを設定し、次の index へ移る
                    if (SrcDataX[index] < sectionLast)
                    {
                        // 区間の最初のデータをコピーする
                        if (section_start_flag)
                        {
                            // 区間の最初
                            if (CanvasEnabled)
                            {
                                // Within a section, every canvas point uses the section's start
                                // column, so on the canvas a section draws as a vertical run of up
                                // to four Y values.
                                dstXList.Add(canvasX_section_start);
                                dstYList.Add(CanvasScale.GetPlotToCanvasY(SrcDataY[index]));   // 区間の最初だけ始点配列の位置からコピー
                            }
                            // The plot-space output keeps each chosen sample's real X, unlike the
                            // canvas output, which snaps to the section column.
                            chaDataXList.Add(SrcDataX[index]);
                            chaDataYList.Add(SrcDataY[index]);

                            section_start_flag = false;  // 区間の始点のコピー完了

                            // 区間の初回だけの値
                            src_section_start_index = index;
                        }

                        // 区間の最大値更新
                        if (maxY_POINT.Y < SrcDataY[index])
                        {
                            // 最大値の要素を更新
                            maxY_POINT.X = SrcDataX[index];
                            maxY_POINT.Y = SrcDataY[index];

                            Max_Y_Flag = true;
                            max_Y_Index = index;
                        }

                        // 区間の最小値更新
                        if (minY_POINT.Y > SrcDataY[index])
                        {
                            // 最小値の要素を更新
                            minY_POINT.X = SrcDataX[index];
                            minY_POINT.Y = SrcDataY[index];

                            Min_Y_Flag = true;
                            min_Y_Index = index;
                        }

                        // 区間の終点 EndIndex まで来たらループを抜ける
                        if (index == EndIndex)
                        {
                            // 最大値と最小値を区間の最後に出力している
                            if (Max_Y_Flag && Min_Y_Flag)
                            {
                                // 最大値が後に存在する場合
                                if (max_Y_Index >= min_Y_Index)
                                {
                                    // sectionの最大値と最小値を纏めて
                                    if (CanvasEnabled)
                                    {
                                        // Reaching EndIndex inside a section flushes it like a
                                        // normal section end below. The difference is that the
                                        // closing sample is index itself, because this sample
                                        // still belongs to the section.
                                        dstXList.Add(canvasX_section_start);
                                        dstYList.Add(CanvasScale.GetPlotToCanvasY(minY_POINT.Y));

                                        dstXList.Add(canvasX_section_start);
                                        dstYList.Add(CanvasScale.GetPlotToCanvasY(maxY_POINT.Y));
                                    }

                                    // Example: min at index 12 and max at index 15 emit min then
                                    // max. Max at 10 and min at 12 take the else branch and emit
                                    // max then min.
                                    chaDataXList.Add(minY_POINT.X);
                                    chaDataYList.Add(minY_POINT.Y);

                                    chaDataXList.Add(maxY_POINT.X);
                                    chaDataYList.Add(maxY_POINT.Y);
                                }
                                else
                                {
                                    // sectionの最大値と最小値を纏めて
                                    if (CanvasEnabled)
                                    {
                                        dstXList.Add(canvasX_section_start);
                                        dstYList.Add(CanvasScale.GetPlotToCanvasY(maxY_POINT.Y));

                                        dstXList.Add(canvasX_section_start);
                                        dstYList.Add(CanvasScale.GetPlotToCanvasY(minY_POINT.Y));
                                    }

                                    chaDataXList.Add(maxY_POINT.X);
                                    chaDataYList.Add(maxY_POINT.Y);

                                    chaDataXList.Add(minY_POINT.X);
                                    chaDataYList.Add(minY_POINT.Y);
                                }
                            }
                            else if (Max_Y_Flag)
                            {
                                if (CanvasEnabled)
                                {
                                    dstXList.Add(canvasX_section_start);
                                    dstYList.Add(CanvasScale.GetPlotToCanvasY(maxY_POINT.Y));
                                }

                                chaDataXList.Add(maxY_POINT.X);
                                chaDataYList.Add(maxY_POINT.Y);
                            }
                            else if (Min_Y_Flag)
                            {
                                if (CanvasEnabled)
                                {
                                    dstXList.Add(canvasX_section_start);
                                    dstYList.Add(CanvasScale.GetPlotToCanvasY(minY_POINT.Y));
                                }

                                chaDataXList.Add(minY_POINT.X);
                                chaDataYList.Add(minY_POINT.Y);
                            }


                            // 区間の最後のデータを出力する
                            if (index - 1 >= src_section_start_index)
                            {
                                // The closing sample is added only when the section holds at least
                                // two samples, so a one-sample section is not emitted twice.
                                if (CanvasEnabled)
                                {
                                    dstXList.Add(canvasX_section_start);
                                    dstYList.Add(CanvasScale.GetPlotToCanvasY(SrcDataY[index]));
                                }

                                chaDataXList.Add(SrcDataX[index]);
                                chaDataYList.Add(SrcDataY[index]);
                            }

                            break;
                        }

                        // The sample is inside the section and is not EndIndex, so nothing is
                        // emitted yet.
                        continue;
                    }

                    // 区間にデータが無い場合は、現在のデータの位置から区間を始め直す
                    if (section_start_flag)
                    {
                        // The sample ending the previous section also lies past the next one,
                        // because an X gap is wider than SectionDelta. The section restarts at
                        // this sample's X, and index-- makes the loop read it again as the first
                        // member. Example: delta 10, boundary 10, sample at 35 gives a section
                        // from 35 to 45.
                        canvasX_section_start = CanvasScale.GetPlotToCanvasX(SrcDataX[index]);
                        sectionLast = SrcDataX[index] + SectionDelta;
                        index--;
                        continue;
                    }

                    // sectionが終わるとき以下の処理が行われる
                    // 最大値と最小値を区間の最後に出力している
                    if (Max_Y_Flag && Min_Y_Flag)
                    {
                        // 最大値が後に存在する場合
                        if (max_Y_Index >= min_Y_Index)
                        {
                            // sectionの最大値と最小値を纏めて
                            if (CanvasEnabled)
                            {
                                // The sample at index is the first one at or past sectionLast, so
                                // it is not part of the section being closed. Its min and max go
                                // out in index order, followed by the last sample inside the
                                // section, index - 1.
                                dstXList.Add(canvasX_section_start);
                                dstYList.Add(CanvasScale.GetPlotToCanvasY(minY_POINT.Y));

                                dstXList.Add(canvasX_section_start);
                                dstYList.Add(CanvasScale.GetPlotToCanvasY(maxY_POINT.Y));
                            }

                            chaDataXList.Add(minY_POINT.X);
                            chaDataYList.Add(minY_POINT.Y);

                            chaDataXList.Add(maxY_POINT.X);
                            chaDataYList.Add(maxY_POINT.Y);
                        }
                        else
                        {
                            // sectionの最大値と最小値を纏めて
                            if (CanvasEnabled)
                            {
                                dstXList.Add(canvasX_section_start);
                                dstYList.Add(CanvasScale.GetPlotToCanvasY(maxY_POINT.Y));

                                dstXList.Add(canvasX_section_start);
                                dstYList.Add(CanvasScale.GetPlotToCanvasY(minY_POINT.Y));
                            }

                            chaDataXList.Add(maxY_POINT.X);
                            chaDataYList.Add(maxY_POINT.Y);

                            chaDataXList.Add(minY_POINT.X);
                            chaDataYList.Add(minY_POINT.Y);
                        }
                    }
                    else if (Max_Y_Flag)
                    {
                        if (CanvasEnabled)
                        {
                            dstXList.Add(canvasX_section_start);
                            dstYList.Add(CanvasScale.GetPlotToCanvasY(maxY_POINT.Y));
                        }

                        chaDataXList.Add(maxY_POINT.X);
                        chaDataYList.Add(maxY_POINT.Y);
                    }
                    else if (Min_Y_Flag)
                    {
                        if (CanvasEnabled)
                        {
                            dstXList.Add(canvasX_section_start);
                            dstYList.Add(CanvasScale.GetPlotToCanvasY(minY_POINT.Y));
                        }

                        chaDataXList.Add(minY_POINT.X);
                        chaDataYList.Add(minY_POINT.Y);
                    }

                    // 区間の最後のデータを出力する
                    if (index - 1 >= src_section_start_index)
                    {
                        if (CanvasEnabled)
                        {
                            dstXList.Add(canvasX_section_start);
                            // index - 1 is the last sample before the boundary. Example: a section
                            // from index 4 to 9 closes at index 10 and emits sample 9.
                            dstYList.Add(CanvasScale.GetPlotToCanvasY(SrcDataY[index - 1]));
                        }

                        chaDataXList.Add(SrcDataX[index - 1]);
                        chaDataYList.Add(SrcDataY[index - 1]);
                    }

                    // 終点まで来たらループを抜ける
                    if (index == EndIndex)
                    {
                        // When the boundary sample is EndIndex, it is not emitted here. The final
                        // check after the loop appends it, because it will differ from the last
                        // emitted pair.
                        break;
                    }

                    // 以下は、区間の終処理
                    section_start_flag = true;

                    // 区間の最大値の要素、最小値の要素を初期化
                    maxY_POINT = new DblPoint(0.0, double.MinValue);
                    // The trackers are reset to the same extremes as at the start, so the next
                    // section's first sample sets both again.
                    minY_POINT = new DblPoint(0.0, double.MaxValue);
                    Max_Y_Flag = false;
                    Min_Y_Flag = false;

                    // 区間が進まない場合は失敗とする
                    if (index == src_section_start_index)
                    {
                        // If the closing section began at this same index, stepping back would
                        // revisit that sample without progress, so the method stops with every
                        // output null.
                        CanvasX = null;
                        CanvasY = null;

                        DataX = null;
                        DataY = null;

                        NoiseX = null;
                        NoiseY = null;

                        return false;
                    }

                    // xに用いるfor文のindexをデクリメント
                    index--;

                    // 次の区間の始点と終点を設定する
                    canvasX_section_start = CanvasScale.GetPlotToCanvasX(sectionLast);
                    // The next section starts exactly at the old boundary rather than at the
                    // crossing sample, so sections stay on a grid of SectionDelta steps from the
                    // first start. Example: start 0, delta 10 and a sample at 12 close the section
                    // below 10, and the next one spans 10 to 20.
                    sectionLast += SectionDelta;

                    // 処理実行中1
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, EndIndex, index, MessageEvent);
                }

                // With canvas output on, an empty pixel list counts as failure, and all outputs
                // are set to null.
                if (CanvasEnabled && dstXList.Count == 0)
                {
                    CanvasX = null;
                    CanvasY = null;

                    DataX = null;
                    DataY = null;

                    NoiseX = null;
                    NoiseY = null;

                    return false;
                }

                // 最終確認。
                // 最終配列の後ろが、終点の値と一致しているか確認する。
                if (SrcDataX[EndIndex] != chaDataXList.Last() || SrcDataY[EndIndex] != chaDataYList.Last())
                {
                    // The decimated series always ends on the EndIndex sample. The test is an
                    // exact comparison of the last emitted pair. The canvas X for this point is
                    // the sample's own column, not a section column.
                    if (CanvasEnabled)
                    {
                        dstXList.Add(CanvasScale.GetPlotToCanvasX(SrcDataX[EndIndex]));
                        dstYList.Add(CanvasScale.GetPlotToCanvasY(SrcDataY[EndIndex]));
                    }

                    chaDataXList.Add(SrcDataX[EndIndex]);
                    chaDataYList.Add(SrcDataY[EndIndex]);
                }

                if (CanvasEnabled)
                {
                    CanvasX = dstXList.ToArray();
                    CanvasY = dstYList.ToArray();
                }
                else
                {
                    // With canvas output off, any arrays the caller passed in through CanvasX and
                    // CanvasY are replaced by null.
                    CanvasX = null;
                    CanvasY = null;
                }

                DataX = chaDataXList.ToArray();
                DataY = chaDataYList.ToArray();

                // The noise lists are always filled in pairs, so the noise outputs are either null
                // or non-empty arrays, never empty arrays.
                if (isEnabledNoiseThread && noiseXList.Count != 0 && noiseYList.Count != 0)
                {
                    NoiseX = noiseXList.ToArray();
                    NoiseY = noiseYList.ToArray();
                }
                else
                {
                    NoiseX = null;
                    NoiseY = null;
                }

                return true;
            }
            finally
            {
                // 処理終了
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }


        /// <summary>
        /// Records at most one noise marker for sample SrcDataIndex. X is the sample's pixel
        /// column, and Y is NoiseHi or NoiseLo depending on its value. A marker is appended unless
        /// the trailing run of markers in the same column already holds that level, so such a run
        /// holds at most one low and one high marker. The method returns false only for invalid
        /// arguments and otherwise true, whether or not a marker was added.
        /// </summary>
        public static bool CheckNoiseData(AreaScale CanvasScale,
            double[] SrcDataX, double[] SrcDataY, int SrcDataIndex, int NoiseLo, int NoiseHi,
            List<int> NoiseX, List<int> NoiseY)
        {
            // もし、SrcDataX と SrcDataY が null または配列個数が 0 であれば次へ進まない。
            if (CanvasScale == null
                || SrcDataX == null || SrcDataX.Length == 0
                || SrcDataY == null || SrcDataY.Length == 0
                || SrcDataIndex < 0 || SrcDataIndex >= SrcDataX.Length
                || SrcDataX.Length != SrcDataY.Length
                || NoiseX == null || NoiseY == null)
            {
                return false;
            }

            // CanvasのX位置を計算
            int posX = CanvasScale.GetPlotToCanvasX(SrcDataX[SrcDataIndex]);

            // Example: a value of 0.7 maps to NoiseHi, while 0.5 and 0.3 map to NoiseLo, because
            // the test is strictly greater than 0.5.
            int noiseY = NoiseLo;

            if (SrcDataY[SrcDataIndex] > 0.5)
            {
                noiseY = NoiseHi;
            }




            // A new column, or an empty list, always gets the marker.
            if (NoiseX.Count == 0
                || posX != NoiseX.Last())
            {
                NoiseX.Add(posX);
                NoiseY.Add(noiseY);
            }
            else
            {
                bool CanDraw = false;

                // The scan moves backward only while markers share this column. CanDraw turns true
                // when this level is already among them, and then nothing is added.
                for (int i = NoiseX.Count - 1; i >= 0; i--)
                {
                    if (posX != NoiseX[i])
                    {
                        break;
                    }
                    if (noiseY == NoiseY[i])
                    {
                        CanDraw = true;
                    }
                }
                if (!CanDraw)
                {
                    NoiseX.Add(posX);
                    NoiseY.Add(noiseY);
                }
            }

            return true;
        }



        /// <summary>
        /// 指定した配列データに対して、指定した時間範囲を編集処理して返す。
        /// 指定した範囲に配列データのデータがない場合は、時間範囲の終点のデータを追加する。
        /// </summary>
        /// <param name="Type">変換の種類。</param>
        /// <param name="GraphType">データのグラフ種類。</param>
        /// <param name="DataType">データのデータ種類。</param>
        /// <param name="SrcDataX">変換元の x データ配列。</param>
        /// <param name="SrcDataY">変換元の y データ配列。</param>
        /// <param name="FillData">enAreaFill の時に使用する。</param>
        /// <param name="StartX">変換時の区間始点。</param>
        /// <param name="EndX">変換時の区間終点。</param>
        /// <param name="DstData">変換先のグラフデータ。</param>
        /// <param name="MessageEvent">メッセージ。</param>
        /// <returns></returns>
        public static bool GetAreaEdit(GraphConvertType Type, GraphType GraphType, DataType DataType,
            MassBuffer SrcDataX, MassBuffer SrcDataY, double FillData, double StartX, double EndX,
            out GraphData DstData,
            EventHandler MessageEvent)
        {
            MassBuffer DstDataX = null;
            MassBuffer DstDataY = null;

            try
            {
                // Both buffers are created inside the try and disposed in finally after the
                // conversion below has read them.
                DstDataX = new MassBuffer();
                DstDataY = new MassBuffer();


                // The worker writes the edited raw X and Y values. The code below turns them into
                // the graph representation that matches GraphType and DataType.
                bool Result = GetAreaEdit(Type, SrcDataX, SrcDataY, FillData, StartX, EndX, DstDataX, DstDataY, MessageEvent);
                UtilityError.ThrowException(Result, GetConvertError(Type), ExceptSubCode.enSub00);



                DstData = new GraphData();

                // Normal and changing-point graphs are rebuilt according to DataType. Log graphs
                // go through Convert_Log10 with the matching axis. Any other GraphType is
                // NotCompatibleType.
                if (GraphType == GraphType.enGraphNormal || GraphType == GraphType.enGraphNormalChangingPoint)
                {
                    switch (DataType)
                    {
                        case DataType.enDataBinaryPulse:
                            // For binary pulse data, a remove, or a fill whose value DoubleUtil.Eq
                            // matches to 0.0 or 1.0, goes through Convert_LogicToBinary. A fill
                            // with any other value goes through Convert_NormalToChangingPoint as
                            // enDataBinary instead.
                            if ((Type == GraphConvertType.enAreaFill
                                && (DoubleUtil.Eq(FillData, 0.0) || DoubleUtil.Eq(FillData, 1.0)))
                                || Type == GraphConvertType.enAreaRemove)
                            {
                                Result = Convert_LogicToBinary(-1, DstDataX, DstDataY, out DstData, MessageEvent);
                            }
                            else
                            {
                                Result = Convert_NormalToChangingPoint(DataType.enDataBinary, DstDataX, DstDataY, out DstData, MessageEvent);
                            }
                            break;
                        case DataType.enDataBinary:
                            Result = Convert_NormalToChangingPoint(DataType.enDataBinary, DstDataX, DstDataY, out DstData, MessageEvent);
                            break;
                        case DataType.enDataNormal:
                        // Normal data, and any DataType not listed, passes the edited arrays
                        // straight to SetDataRef as a normal graph.
                        default:
                            double[] DstXArray;
                            Result = DstDataX.GetArray(out DstXArray);
                            UtilityError.ThrowException(Result, GraphError.GetArray, ExceptSubCode.enSub01);

                            double[] DstYArray;
                            Result = DstDataY.GetArray(out DstYArray);
                            UtilityError.ThrowException(Result, GraphError.GetArray, ExceptSubCode.enSub02);

                            Result = DstData.SetDataRef(DstXArray, DstYArray, GraphType.enGraphNormal, DataType.enDataNormal);
                            break;
                    }
                }
                else
                {
                    switch (GraphType)
                    {
                        case GraphType.enGraphLogX:
                            Result = Convert_Log10(GraphConvertType.enLogX, DstDataX, DstDataY, out DstData, MessageEvent);
                            break;
                        case GraphType.enGraphLogY:
                            Result = Convert_Log10(GraphConvertType.enLogY, DstDataX, DstDataY, out DstData, MessageEvent);
                            break;
                        case GraphType.enGraphLogXY:
                            Result = Convert_Log10(GraphConvertType.enLogXY, DstDataX, DstDataY, out DstData, MessageEvent);
                            break;
                        default:
                            // DstData is set to null before NotCompatibleType is reported, so the
                            // false return hands back null.
                            DstData = null;
                            UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub03);
                            return false;
                    }
                }
                // A false from whichever conversion ran is reported here as GetAreaEdit.
                UtilityError.ThrowException(Result, GraphError.GetAreaEdit, ExceptSubCode.enSub04);

                return true;
            }
            catch (Exception e)
            {
                DstData = null;

                // 上位が UtilityException だったら再スロー
                if (e is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub05, e);

                return false;
            }
            finally
            {
                // 使ったオブジェクトを破棄する
                if (DstDataX != null)
                    DstDataX.Dispose();
                if (DstDataY != null)
                    DstDataY.Dispose();
            }
        }

        /// <summary>
        /// 指定した配列データに対して、指定した時間範囲を編集処理して返す。
        /// 指定した範囲に配列データのデータがない場合は、時間範囲の終点のデータを追加する。
        /// </summary>
        /// <param name="Type">変換の種類。</param>
        /// <param name="SrcDataX">変換元の x データ配列。</param>
        /// <param name="SrcDataY">変換元の y データ配列。</param>
        /// <param name="FillData">enAreaFill の時に使用する。</param>
        /// <param name="PlotStartX">変換時の区間始点。</param>
        /// <param name="PlotEndX">変換時の区間終点。</param>
        /// <param name="DstDataX">変換先の x データ配列。</param>
        /// <param name="DstDataY">変換先の y データ配列。</param>
        /// <param name="MessageEvent">メッセージ。</param>
        /// <returns></returns>
        public static bool GetAreaEdit(GraphConvertType Type,
            MassBuffer SrcDataX, MassBuffer SrcDataY, double FillData, double PlotStartX, double PlotEndX,
            MassBuffer DstDataX, MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            try
            {
                // 処理開始
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // SrcDataX と SrcDataY が null または配列個数が 0 であれば次へ進まない。
                // またはデータのサイズが一致しないか、時間の始点が終点を上回っていれば進まない。
                if (SrcDataX == null || SrcDataX.Length == 0
                    || SrcDataY == null || SrcDataY.Length == 0
                    || DstDataX == null || DstDataY == null
                    || SrcDataX.Length != SrcDataY.Length
                    || PlotStartX >= PlotEndX)
                {
                    // Besides non-empty, equal-length inputs and both destinations, PlotStartX
                    // must be strictly below PlotEndX.
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // 検索位置
                int searchIndex = 0;

                // GetData fills these lists with the Y found at PlotStartX and PlotEndX, and only
                // element 0 of each is used. searchIndex is shared by ref between the two lookups.
                List<double> src_start_y_list = new List<double>();
                List<double> src_end_y_list = new List<double>();

                bool start_flag = UtilityGraph.GetData(SrcDataX, SrcDataY,
                    ref searchIndex, PlotStartX, src_start_y_list);

                bool end_flag = UtilityGraph.GetData(SrcDataX, SrcDataY,
                    ref searchIndex, PlotEndX, src_end_y_list);

                // IsFirstSelect records whether the start bound was found. A remove shifts later
                // samples only in that case.
                bool IsFirstSelect = start_flag;
                // PlotWidth stays 0 until a remove reaches the end bound. From then on, every
                // sample added outside the range is moved left by it.
                double PlotWidth = 0;

                for (int i = 0; i < SrcDataX.Length; i++)
                {
                    double src_x = SrcDataX[i];
                    double src_y = SrcDataY[i];

                    // The start pair is inserted just before the first sample at or after
                    // PlotStartX, which keeps the output in X order.
                    if (start_flag && PlotStartX <= src_x)
                    {
                        // 区間の直前の時間の要素
                        DstDataX.Add(PlotStartX);
                        DstDataY.Add(src_start_y_list[0]);

                        // 塗りつぶしの要素追加
                        if (Type != GraphConvertType.enAreaRemove && Type == GraphConvertType.enAreaFill)
                        {
                            // A fill adds a second point at PlotStartX with FillData, forming a
                            // vertical edge from the original level to the fill level.
                            DstDataX.Add(PlotStartX);
                            DstDataY.Add(FillData);
                        }

                        start_flag = false;
                    }


                    if (end_flag && PlotEndX <= src_x)
                    {
                        // 塗りつぶしの要素追加
                        switch (Type)
                        {
                            case GraphConvertType.enAreaRemove:
                                if (IsFirstSelect)
                                {
                                    // Example: removing 2 to 5 from X {0..7} adds (0, y0), (1,
                                    // y1), the start pair at 2 and the end pair at 5 - 3 = 2, then
                                    // y6 and y7 at X 3 and 4.
                                    PlotWidth = PlotEndX - PlotStartX;
                                }
                                break;
                            case GraphConvertType.enAreaFill:
                                // A fill closes the range with FillData at PlotEndX. The end pair
                                // then follows at the same X, forming the edge back to the
                                // original level.
                                DstDataX.Add(PlotEndX);
                                DstDataY.Add(FillData);
                                break;
                        }

                        // 区間の直後の時間の要素
                        DstDataX.Add(PlotEndX - PlotWidth);
                        // For a remove whose start was found, PlotEndX - PlotWidth equals
                        // PlotStartX, so the end level lands directly on the start position.
                        DstDataY.Add(src_end_y_list[0]);

                        end_flag = false;
                    }

                    // 境界線上のデータ（境界線上にデータが無い場合は時間補間を行っている）がある場合は、除外する
                    if (PlotStartX == src_x || PlotEndX == src_x)
                    {
                        // Samples exactly on either bound are dropped because the bound pairs
                        // added above stand in for them. No progress is sent for them.
                        continue;
                    }
                    else
                    {
                        // 区間内である場合のデータ
                        if (PlotStartX <= src_x && src_x <= PlotEndX)
                        {
                            // 塗りつぶしの要素追加
                            if (Type != GraphConvertType.enAreaRemove && Type == GraphConvertType.enAreaFill)
                            {
                                // Inside the range, a fill replaces each sample's Y with FillData.
                                // A remove, or any other type, adds nothing, so interior samples
                                // disappear.
                                DstDataX.Add(src_x);
                                DstDataY.Add(FillData);
                            }
                        }

                        // 区間外のデータは、削除した幅だけずらして追加する
                        else
                        {
                            // Samples outside the range keep their Y. Their X is shifted only
                            // after a remove has set PlotWidth, so samples before the range are
                            // never moved.
                            DstDataX.Add(src_x - PlotWidth);
                            DstDataY.Add(src_y);
                        }


                        // 処理実行中1
                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // UtilityExceptionだったら再スロー
                if (e is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub01, e);

                return false;
            }
            finally
            {
                // 処理終了
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }




    }
}
