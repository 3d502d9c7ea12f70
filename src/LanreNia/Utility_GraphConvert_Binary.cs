/*
 * Converts sampled two-level signals, given as parallel X and Y MassBuffers, into derived series:
 * frequency per period, segment midpoints, inverted levels, running edge counts and base-10
 * logarithms of either axis. Each public method creates scratch MassBuffers, runs the private
 * worker of the same name to append points to them, copies the buffers into arrays and wraps those
 * arrays in a GraphData whose graph type and data type depend on the conversion. The frequency and
 * midpoint workers first call GetBinaryWidth, which reduces the samples to edge times, segment
 * widths and segment states. The workers report progress through MessageEvent and send a
 * progress-end message from their finally blocks. Public methods and workers rethrow
 * UtilityException unchanged and pass any other exception to UtilityError.ThrowException with a
 * conversion-specific error code.
 */
using BradeRo;
using System;


namespace LanreNia
{
    /// <summary>
    /// ユーティリティクラス内包 変換処理クラス
    /// </summary>
    public static partial class Utility_GraphConvert
    {
        /// <summary>
        /// Appends a frequency curve to DstDataX and DstDataY, built from the edges that
        /// GetBinaryWidth finds. Type chooses the period: Hi measures from one rising edge to the
        /// next rising edge, Lo measures from falling edge to falling edge, and Both treats every
        /// segment as half a period. The output starts with (first edge time, 0). It then holds one
        /// point per period, placed at the start of that period, and ends with a copy of the last Y
        /// at the time the last period ends. The destination buffers are appended to, not cleared.
        /// </summary>
        private static bool Convert_BinaryFreq(GraphConvertType Type,
            MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            MassBuffer DstDataX,
            MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            MassBuffer mbData = null;
            MassBuffer mbWidthX = null;
            MassBuffer mbWidthY = null;

            try
            {
                // The finally block pairs this opening progress step with a progress-end message
                // on every exit path, including the validation failure below.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                    10, 1, MessageEvent);

                // Both sources must be non-empty and of equal length, and both destinations must
                // exist, because X and Y are read by the same index throughout.
                if (SrcDataX == null || SrcDataX.Length == 0
                    || SrcDataY == null || SrcDataY.Length == 0
                    || DstDataX == null || DstDataY == null
                    || SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

                // Scratch buffers for edge times, segment widths and segment states. They are
                // disposed in finally whether or not the conversion succeeds.
                mbData = new MassBuffer();
                mbWidthX = new MassBuffer();
                mbWidthY = new MassBuffer();

                // エッジとエッジの間（点灯点滅期間）の時間(X)、点灯点滅期間の状態(Y)を算出
                UtilityError.ThrowException(GetBinaryWidth(SrcDataX, SrcDataY,
                    mbData, mbWidthX, mbWidthY, MessageEvent), GraphError.GetBinaryWidth,
                    ExceptSubCode.enSub01, null);

                // Anchor point at the first edge, with Y 0. GetBinaryWidth returns true only after
                // finding at least two edges, so mbData holds at least one entry when its result
                // is true.
                DstDataX.Add(mbData[0]);
                DstDataY.Add(0);

                // End time of the last period emitted. It stays 0.0 when no period is emitted, and
                // the closing point then uses X 0.0.
                double dDstX = 0.0;

                switch (Type)
                {
                    case GraphConvertType.enBinaryFreqHi:

                        // State value that marks a segment starting at a rising edge.
                        double dFreqEdgeHi = 1.0;

                        // Defaults to past the end, so the period loop runs zero times when no
                        // rising edge exists. mbData, mbWidthX and mbWidthY have equal lengths.
                        int iStartHi = mbData.Length;
                        for (int ii = 0; ii < mbWidthY.Length; ii++)
                        {
                            if (DoubleUtil.Eq(mbWidthY[ii], dFreqEdgeHi))
                            {
                                iStartHi = ii;
                                break;
                            }

                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                                mbWidthY.Length, ii, MessageEvent);
                        }

                        // Steps two segments at a time, a high segment followed by the low one
                        // after it. States alternate, so every step lands on a rising edge. The
                        // bound Length - 1 keeps ii + 1 in range and leaves out a trailing high
                        // segment that has no low partner. Example: edges at 2, 4, 5 and 7, with
                        // widths 2, 1, 2, 1 and states 1, 0, 1, 0, give periods 3 and 3. That
                        // yields points (2, 1/3) and (5, 1/3), and dDstX ends at 8.
                        for (int ii = iStartHi; ii < mbWidthX.Length - 1; ii += 2)
                        {
                            double dTimeWidthHi = mbWidthX[ii];
                            double dEdgeWidthHi = mbWidthX[ii + 1];

                            double dFrequency = dTimeWidthHi + dEdgeWidthHi;
                            // A zero-length period would divide by zero, so it is skipped without
                            // adding a point.
                            if (dFrequency < DoubleUtil.EPS)
                                continue;

                            DstDataX.Add(mbData[ii]);
                            DstDataY.Add(1 / dFrequency);

                            dDstX = mbData[ii] + dFrequency;

                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                                mbWidthX.Length - 1, ii, MessageEvent);
                        }

                        // The closing point repeats the last Y at the end of the final period, so
                        // the last frequency spans that whole period. In the example it is (8,
                        // 1/3). If no period was emitted, DstDataY.Last() is the anchor's 0.
                        DstDataX.Add(dDstX);
                        DstDataY.Add(DstDataY.Last());

                        break;

                    case GraphConvertType.enBinaryFreqLo:

                        // State value that marks a segment starting at a falling edge.
                        double dFreqEdgeLo = 0.0;

                        // Same scan as in the Hi case, but for the first segment in state 0. It
                        // again defaults to past the end, so no period is emitted when no falling
                        // edge exists.
                        int iStartLo = mbData.Length;
                        for (int ii = 0; ii < mbWidthY.Length; ii++)
                        {
                            if (DoubleUtil.Eq(mbWidthY[ii], dFreqEdgeLo))
                            {
                                iStartLo = ii;
                                break;
                            }

                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                                mbWidthY.Length, ii, MessageEvent);
                        }

                        // Pairs each low segment with the high segment after it. The period is the
                        // low width plus the high width, reported as 1/period at the time of the
                        // falling edge.
                        for (int ii = iStartLo; ii < mbWidthX.Length - 1; ii += 2)
                        {
                            double dTimeWidthLo = mbWidthX[ii];
                            double dEdgeWidthLo = mbWidthX[ii + 1];

                            double dFrequency = dTimeWidthLo + dEdgeWidthLo;
                            if (dFrequency < DoubleUtil.EPS)
                                continue;

                            DstDataX.Add(mbData[ii]);
                            DstDataY.Add(1 / dFrequency);

                            dDstX = mbData[ii] + dFrequency;

                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                                mbWidthX.Length - 1, ii, MessageEvent);
                        }

                        // Holds the last Lo frequency up to the end of its period, exactly as in
                        // the Hi case.
                        DstDataX.Add(dDstX);
                        DstDataY.Add(DstDataY.Last());

                        break;

                    case GraphConvertType.enBinaryFreqBoth:

                        // In Both mode every segment counts as a half period, so Y is 1/(2 x width).
                        // Example: a 0.25-wide segment gives 2.0.
                        for (int ii = 0; ii < mbWidthX.Length; ii++)
                        {
                            // Every segment is used here, whatever its state, so no search for a
                            // starting edge is needed.
                            double dWDTime = mbWidthX[ii];
                            // Zero-width segments are skipped, which also avoids a division by
                            // zero.
                            if (dWDTime < DoubleUtil.EPS)
                                continue;

                            DstDataX.Add(mbData[ii]);
                            DstDataY.Add(1 / (2 * dWDTime));

                            // Each point covers only its own segment, so the closing point lands
                            // at the end of the last non-zero segment.
                            dDstX = mbData[ii] + dWDTime;

                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                                mbWidthX.Length, ii, MessageEvent);
                        }

                        DstDataX.Add(dDstX);
                        DstDataY.Add(DstDataY.Last());

                        break;

                    default:

                        // Any Type other than the three frequency modes is reported as
                        // NotCompatibleType. The anchor point already appended stays in the
                        // destination.
                        UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub03, null);
                        return false;
                }
                return true;
            }
            catch (Exception exc)
            {
                // A UtilityException, including those raised by the checks above, passes through
                // unchanged so that its error code survives. Any other exception is reported under
                // the conversion error for Type, with sub code enSub04.
                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub04, exc);
                return false;
            }
            finally
            {
                // Null-conditional disposal covers an exit before the scratch buffers were
                // created, such as the validation exit.
                mbData?.Dispose();
                mbWidthX?.Dispose();
                mbWidthY?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd,
                    0, 0, MessageEvent);
            }
        }

        /// <summary>
        ///  バイナリ(トライアングル)変換
        /// </summary>
        /// <param name="SrcDataX">[I]  元のデータ(X)</param>
        /// <param name="SrcDataY">[I]  元のデータ(Y)</param>
        /// <param name="DstData">[O]  変換後のデータ</param>
        /// <param name="MessageEvent">[I] メッセージイベント </param>
        /// <returns>結果(True:正常終了, False:異常終了)</returns>
        public static bool Convert_BinaryTriangle(MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            out GraphData DstData,
            EventHandler MessageEvent)
        {
            // Scratch buffers are created inside try, so a failure at any step reaches the same
            // disposal in finally.
            MassBuffer mbDstX = null;
            MassBuffer mbDstY = null;
            try
            {
                mbDstX = new MassBuffer();
                mbDstY = new MassBuffer();

                // The worker fills the scratch buffers. A false result is passed to ThrowException
                // under the triangle conversion error.
                UtilityError.ThrowException(Convert_BinaryTriangle(SrcDataX, SrcDataY,
                    mbDstX, mbDstY, MessageEvent), GetConvertError(GraphConvertType.enBinaryTriangle),
                    ExceptSubCode.enSub00, null);

                // 配列にコピー
                UtilityError.ThrowException(mbDstX.GetArray(out double[] dDataX), GraphError.GetArray,
                    ExceptSubCode.enSub01, null);
                UtilityError.ThrowException(mbDstY.GetArray(out double[] dDataY), GraphError.GetArray,
                    ExceptSubCode.enSub02, null);

                // Created only after both arrays were obtained.
                DstData = new GraphData();

                // The result is tagged as a normal graph with the triangle data type.
                // Convert_BinaryInvert checks this data type to keep inverted triangle data in the
                // same form.
                UtilityError.ThrowException(DstData.SetDataRef(dDataX, dDataY,
                    GraphType.enGraphNormal, DataType.enDataBinaryTriangle),
                    GraphError.SetDataRef, ExceptSubCode.enSub03, null);

                return true;
            }
            catch (Exception exc)
            {
                // Cleared first so that the out parameter is assigned on every path out of the
                // catch, and a caller never receives a half-built GraphData.
                DstData = null;

                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(GraphConvertType.enBinaryTriangle),
                    ExceptSubCode.enSub04, exc);
                return false;
            }
            finally
            {
                mbDstX?.Dispose();
                mbDstY?.Dispose();
            }
        }

        // バイナリ(トライアングル)変換
        private static bool Convert_BinaryTriangle(MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            MassBuffer DstDataX,
            MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            // Replaces each segment from GetBinaryWidth with one point at its midpoint: Y 0 for a
            // low segment and 1 otherwise. Example: an edge at 2 with width 2 and state 1 gives
            // (3, 1). The next edge at 4, with width 1 and state 0, gives (4.5, 0).
            MassBuffer mbData = null;
            MassBuffer mbWidthX = null;
            MassBuffer mbWidthY = null;

            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                    10, 1, MessageEvent);

                // Same input rules as the other workers: non-empty sources of equal length, and
                // existing destinations.
                if (SrcDataX == null || SrcDataX.Length == 0
                    ||SrcDataY == null || SrcDataY.Length == 0
                    || DstDataX == null || DstDataY == null
                    || SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

                mbData = new MassBuffer();
                mbWidthX = new MassBuffer();
                mbWidthY = new MassBuffer();

                // エッジとエッジの間（点灯点滅期間）の時間(X)、点灯点滅期間の状態(Y)を算出
                UtilityError.ThrowException(GetBinaryWidth(SrcDataX, SrcDataY,
                    mbData, mbWidthX, mbWidthY, MessageEvent), GraphError.GetBinaryWidth,
                    ExceptSubCode.enSub01, null);

                for (int ii = 0; ii < mbWidthX.Length; ii++)
                {
                    // States are source Y values equal to 0 or 1 by DoubleUtil.Eq, so the else
                    // branch covers state 1.
                    if (DoubleUtil.Eq(mbWidthY[ii], 0.0))
                    {
                        DstDataX.Add(mbData[ii] + mbWidthX[ii] / 2);
                        DstDataY.Add(0);
                    }
                    else
                    {
                        DstDataX.Add(mbData[ii] + mbWidthX[ii] / 2);
                        DstDataY.Add(1);
                    }
                    // The progress total is Length - 1, so the last segment reports its index as
                    // the total.
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                        mbWidthX.Length - 1, ii, MessageEvent);
                }
                return true;
            }
            catch (Exception exc)
            {
                // Same error routing as the other workers, here with sub code enSub02.
                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(GraphConvertType.enBinaryTriangle),
                    ExceptSubCode.enSub02, exc);
                return false;
            }
            finally
            {
                mbData?.Dispose();
                mbWidthX?.Dispose();
                mbWidthY?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd,
                    0, 0, MessageEvent);
            }
        }

        // 変化点後(配列の先頭を無視)から、次の変化点までの時間を算出
        private static bool GetBinaryWidth(MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            MassBuffer DstTime,
            MassBuffer DstWidthX,
            MassBuffer DstWidthY,
            EventHandler MessageEvent)
        {
            // Scans the samples for edges, where Y switches between 0 and 1. For each inner
            // segment it returns three parallel lists: the edge time (DstTime), the time to the
            // next edge (DstWidthX) and the level after the edge (DstWidthY). The segment before
            // the first edge and the segment after the last edge are dropped, so k edges give k -
            // 1 entries, and fewer than two edges returns false. Example: X 0 to 5 with Y 0, 0, 1,
            // 1, 0, 1 has edges at 2, 4 and 5, and yields times 2 and 4, widths 2 and 1, and
            // states 1 and 0.
            MassBuffer mbTime = null;
            MassBuffer mbWidthX = null;
            MassBuffer mbWidthY = null;

            try
            {
                mbTime = new MassBuffer();
                mbWidthX = new MassBuffer();
                mbWidthY = new MassBuffer();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                    10, 1, MessageEvent);

                if (SrcDataX == null || SrcDataX.Length == 0
                    || SrcDataY == null || SrcDataY.Length == 0
                    || DstTime == null || DstWidthX == null || DstWidthY == null
                    || SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

                // 点灯点滅判定
                bool bIsHigh = false;
                // Any first Y other than 1 starts the scan in the low state.
                if (DoubleUtil.Eq(SrcDataY[0], 1.0))
                    bIsHigh = true;

                // 初期化
                double dTempX = SrcDataX[0];
                // Index 0 of mbTime and mbWidthY is the start of the samples, not an edge. It is
                // left out when the results are copied out.
                mbTime.Add(SrcDataX[0]);
                mbWidthY.Add(SrcDataY[0]);

                for (int ii = 1; ii < SrcDataX.Length; ii++)
                {
                    double dX = SrcDataX[ii];
                    double dY = SrcDataY[ii];

                    // Only a value of exactly 0 or 1 (by DoubleUtil.Eq) that differs from the
                    // current state counts as an edge. Other values and repeated levels are
                    // ignored.
                    if (DoubleUtil.Eq(dY, 1) && bIsHigh == false
                        || DoubleUtil.Eq(dY, 0) && bIsHigh == true)
                    {
                        mbTime.Add(dX);
                        // Width of the segment that this edge closes, measured from the previous
                        // edge or from the first sample.
                        mbWidthX.Add(dX - dTempX);
                        mbWidthY.Add(dY);

                        dTempX = dX;

                        // フラグ反転
                        bIsHigh = !bIsHigh;

                        // When the edge is the last sample, the segment it opens has width 0. This
                        // keeps mbWidthX at one entry for the leading segment plus one per edge.
                        if (ii == SrcDataX.Length - 1)
                            mbWidthX.Add(0);
                    }

                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                        SrcDataX.Length, ii, MessageEvent);
                }

                // 最終データ
                if (mbTime.Last() != SrcDataX.Last())
                {
                    // If the level holds after the last edge, the remaining time up to the last
                    // sample closes the final segment. This case and the zero-width case exclude
                    // each other, because an edge at the last sample makes both times equal.
                    mbWidthX.Add(SrcDataX.Last() - mbTime.Last());
                }

                // mbTime holds the start plus one entry per edge, so three or more entries means
                // at least two edges. Its first and last entries are left out.
                if (mbTime.Length <= 2)
                    return false;
                for (int ii = 1; ii < mbTime.Length - 1; ii++)
                {
                    DstTime.Add(mbTime[ii]);
                }
                // mbWidthX and mbWidthY follow the same layout and are trimmed the same way, so
                // the three outputs stay index-aligned.
                if (mbWidthX.Length <= 2)
                    return false;
                for (int ii = 1; ii < mbWidthX.Length - 1; ii++)
                {
                    DstWidthX.Add(mbWidthX[ii]);
                }
                if (mbWidthY.Length <= 2)
                    return false;
                for (int ii = 1; ii < mbWidthY.Length - 1; ii++)
                {
                    DstWidthY.Add(mbWidthY[ii]);
                }

                return true;
            }
            catch (Exception exc)
            {
                // Other exceptions are reported as GetBinaryWidth errors with sub code enSub01.
                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GraphError.GetBinaryWidth,
                    ExceptSubCode.enSub01, exc);
                return false;
            }
            finally
            {
                mbTime?.Dispose();
                mbWidthX?.Dispose();
                mbWidthY?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd,
                    0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// バイナリ(反転)変換
        /// </summary>
        /// <param name="DataType">[I]  データタイプ</param>
        /// <param name="SrcDataX">[I]  元のデータ(X)</param>
        /// <param name="SrcDataY">[I]  元のデータ(Y)</param>
        /// <param name="DstData">[O]  変換後のデータ</param>
        /// <param name="MessageEvent">[I] メッセージイベント </param>
        /// <returns>結果(True:正常終了, False:異常終了)</returns>
        public static bool Convert_BinaryInvert(DataType DataType,
            MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            out GraphData DstData,
            EventHandler MessageEvent)
        {
            MassBuffer mbDstX = null;
            MassBuffer mbDstY = null;

            try
            {
                mbDstX = new MassBuffer();
                mbDstY = new MassBuffer();

                // The worker flips the levels, and its result is checked through ThrowException
                // under the invert conversion error.
                bool bRet = Convert_BinaryInvert(SrcDataX, SrcDataY,
                        mbDstX, mbDstY, MessageEvent);
                UtilityError.ThrowException(bRet, GetConvertError(GraphConvertType.enBinaryInvert),
                    ExceptSubCode.enSub00, null);

                // 配列にコピー
                bRet = mbDstX.GetArray(out double[] dDataX);
                UtilityError.ThrowException(bRet, GraphError.GetArray, ExceptSubCode.enSub01, null);
                bRet = mbDstY.GetArray(out double[] dDataY);
                UtilityError.ThrowException(bRet, GraphError.GetArray, ExceptSubCode.enSub02, null);

                DstData = new GraphData();

                // Inverting triangle data keeps the triangle data type and a normal graph. Any
                // other input data type is output as pulse data on a changing-point graph.
                if (DataType == DataType.enDataBinaryTriangle)
                {
                    // トライアングルタイプの場合
                    bRet = DstData.SetDataRef(dDataX, dDataY,
                        GraphType.enGraphNormal, DataType.enDataBinaryTriangle);
                }
                else
                {
                    bRet = DstData.SetDataRef(dDataX, dDataY,
                        GraphType.enGraphNormalChangingPoint, DataType.enDataBinaryPulse);
                }
                UtilityError.ThrowException(bRet, GraphError.SetDataRef,
                    ExceptSubCode.enSub03, null);

                return true;
            }
            catch (Exception exc)
            {
                // Cleared so that the out parameter is assigned before the catch can return false.
                DstData = null;

                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(GraphConvertType.enBinaryInvert),
                    ExceptSubCode.enSub04, exc);
                return false;
            }
            finally
            {
                mbDstX?.Dispose();
                mbDstY?.Dispose();
            }
        }

        // バイナリ(反転)変換
        private static bool Convert_BinaryInvert(MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            MassBuffer DstDataX,
            MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                    10, 1, MessageEvent);

                if (SrcDataX == null || SrcDataX.Length == 0
                    ||SrcDataY == null || SrcDataY.Length == 0
                    || DstDataX == null || DstDataY == null
                    || SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

                // Each point keeps its X. Y 0 becomes 1 and every other value becomes 0, so a
                // sample of 0.5 maps to 0. The output has exactly as many points as the input.
                for (int ii = 0; ii < SrcDataX.Length; ii++)
                {
                    if (DoubleUtil.Eq(SrcDataY[ii], 0))
                    {
                        DstDataX.Add(SrcDataX[ii]);
                        DstDataY.Add(1);
                    }
                    else
                    {
                        DstDataX.Add(SrcDataX[ii]);
                        DstDataY.Add(0);
                    }
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                        SrcDataX.Length, ii, MessageEvent);
                }
                return true;
            }
            catch (Exception exc)
            {
                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(GraphConvertType.enBinaryInvert),
                    ExceptSubCode.enSub01, exc);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd,
                    0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// バイナリ(アキュムレート)変換
        /// </summary>
        /// <param name="Type">[I]  グラフコンバートタイプ</param>
        /// <param name="SrcDataX">[I]  元のデータ(X)</param>
        /// <param name="SrcDataY">[I]  元のデータ(Y)</param>
        /// <param name="DstData">[O]  変換後のデータ</param>
        /// <param name="MessageEvent">[I] メッセージイベント </param>
        /// <returns>結果(True:正常終了, False:異常終了)</returns>
        public static bool Convert_BinaryAccum(GraphConvertType Type,
            MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            out GraphData DstData,
            EventHandler MessageEvent)
        {
            MassBuffer mbDstX = null;
            MassBuffer mbDstY = null;
            try
            {
                mbDstX = new MassBuffer();
                mbDstY = new MassBuffer();

                // The worker counts the transitions. Its false result is reported under the
                // conversion error for Type.
                UtilityError.ThrowException(Convert_BinaryAccum(Type, SrcDataX, SrcDataY,
                    mbDstX, mbDstY, MessageEvent), GetConvertError(Type),
                    ExceptSubCode.enSub00, null);

                // 配列にコピー
                UtilityError.ThrowException(mbDstX.GetArray(out double[] dDataX), GraphError.GetArray,
                    ExceptSubCode.enSub01, null);
                UtilityError.ThrowException(mbDstY.GetArray(out double[] dDataY), GraphError.GetArray,
                    ExceptSubCode.enSub02, null);

                DstData = new GraphData();

                // 変化点ありのグラフとして作成
                UtilityError.ThrowException(DstData.SetDataRef(dDataX, dDataY,
                    GraphType.enGraphNormalChangingPoint, DataType.enDataBinary),
                    GraphError.SetDataRef, ExceptSubCode.enSub03, null);

                return true;
            }
            catch (Exception exc)
            {
                // Cleared so that the out parameter is assigned before the catch can return false.
                DstData = null;

                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type),
                    ExceptSubCode.enSub04, exc);
                return false;
            }
            finally
            {
                mbDstX?.Dispose();
                mbDstY?.Dispose();
            }
        }

        // バイナリ(アキュムレート)変換
        private static bool Convert_BinaryAccum(GraphConvertType Type,
            MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            MassBuffer DstDataX,
            MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                    10, 1, MessageEvent);

                if (SrcDataX == null || SrcDataX.Length == 0
                    || SrcDataY == null || SrcDataY.Length == 0
                    || DstDataX == null || DstDataY == null
                    || SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

                // dPreY tracks the previous sample, not the last counted level, so it is updated
                // on every iteration.
                double dPreY = SrcDataY[0];
                double dCurrentY;
                double dCounterX = 0;

                // Counting starts at (first X, 0). Each counted transition then appends (X of that
                // sample, running count).
                DstDataX.Add(SrcDataX[0]);
                DstDataY.Add(0);

                switch (Type)
                {
                    case GraphConvertType.enBinaryAccumHi:

                        for (int ii = 1; ii < SrcDataY.Length; ii++)
                        {
                            dCurrentY = SrcDataY[ii];
                            // Counts transitions into 1, meaning a change from any other value to
                            // a value equal to 1. Example: Y 0, 1, 0, 1 at X 0 to 3 gives (0, 0),
                            // (1, 1) and (3, 2).
                            if (DoubleUtil.Eq(dPreY, dCurrentY) == false
                                && DoubleUtil.Eq(dCurrentY, 1))
                            {
                                dCounterX++;
                                DstDataX.Add(SrcDataX[ii]);
                                DstDataY.Add(dCounterX);
                            }
                            dPreY = dCurrentY;

                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                                SrcDataY.Length, ii, MessageEvent);
                        }
                        break;

                    case GraphConvertType.enBinaryAccumLo:

                        for (int ii = 1; ii < SrcDataY.Length; ii++)
                        {
                            dCurrentY = SrcDataY[ii];
                            // Counts transitions into 0. The same example gives (0, 0) and (2, 1).
                            if (DoubleUtil.Eq(dPreY, dCurrentY) == false
                                && DoubleUtil.Eq(dCurrentY, 0))
                            {
                                dCounterX++;
                                DstDataX.Add(SrcDataX[ii]);
                                DstDataY.Add(dCounterX);
                            }
                            dPreY = dCurrentY;

                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                                SrcDataY.Length, ii, MessageEvent);
                        }
                        break;

                    case GraphConvertType.enBinaryAccumBoth:

                        for (int ii = 1; ii < SrcDataY.Length; ii++)
                        {
                            dCurrentY = SrcDataY[ii];
                            // Counts every change of value, so the example gives (0, 0), (1, 1),
                            // (2, 2) and (3, 3). A change to a value other than 0 or 1 also counts
                            // here.
                            if (DoubleUtil.Eq(dPreY, dCurrentY) == false)
                            {
                                dCounterX++;
                                DstDataX.Add(SrcDataX[ii]);
                                DstDataY.Add(dCounterX);
                            }
                            dPreY = dCurrentY;

                            GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                                SrcDataY.Length, ii, MessageEvent);
                        }
                        break;

                    default:
                        // Any Type other than the three accumulate modes is reported as
                        // NotCompatibleType.
                        UtilityError.ThrowException(false, GraphError.NotCompatibleType,
                            ExceptSubCode.enSub01, null);
                        return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type),
                    ExceptSubCode.enSub02, exc);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd,
                    0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// 対数変換
        /// </summary>
        /// <param name="Type">[I]  グラフコンバートタイプ</param>
        /// <param name="SrcDataX">[I]  元のデータ(X)</param>
        /// <param name="SrcDataY">[I]  元のデータ(Y)</param>
        /// <param name="DstData">[O]  変換後のデータ</param>
        /// <param name="MessageEvent">[I] メッセージイベント </param>
        /// <returns>結果(True:正常終了, False:異常終了)</returns>
        public static bool Convert_Log10(GraphConvertType Type,
            MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            out GraphData DstData,
            EventHandler MessageEvent)
        {
            MassBuffer mbDstX = null;
            MassBuffer mbDstY = null;
            try
            {
                mbDstX = new MassBuffer();
                mbDstY = new MassBuffer();

                // The worker converts the values. The Type check that picks the graph type runs
                // after it, so an unsupported Type is rejected below with NotCompatibleType only
                // once the worker has finished.
                UtilityError.ThrowException(Convert_Log10(Type, SrcDataX, SrcDataY,
                    mbDstX, mbDstY, MessageEvent),
                    GetConvertError(Type), ExceptSubCode.enSub00, null);

                // 配列にコピー
                UtilityError.ThrowException(mbDstX.GetArray(out double[] dDataX), GraphError.GetArray,
                    ExceptSubCode.enSub01, null);
                UtilityError.ThrowException(mbDstY.GetArray(out double[] dDataY), GraphError.GetArray,
                    ExceptSubCode.enSub02, null);

                // Type に合わせたタイプのグラフを作成
                GraphType cgType;
                // The graph type follows the axes that were converted: enLogX gives enGraphLogX,
                // enLogY gives enGraphLogY and enLogXY gives enGraphLogXY.
                switch (Type)
                {
                    case GraphConvertType.enLogX:
                        cgType = GraphType.enGraphLogX;
                        break;

                    case GraphConvertType.enLogY:
                        cgType = GraphType.enGraphLogY;
                        break;

                    case GraphConvertType.enLogXY:
                        cgType = GraphType.enGraphLogXY;
                        break;

                    default:
                        DstData = null;
                        UtilityError.ThrowException(false, GraphError.NotCompatibleType,
                        ExceptSubCode.enSub03, null);
                        return false;
                }

                DstData = new GraphData();

                // A failure here is reported under the conversion error for Type, not under
                // GraphError.SetDataRef.
                UtilityError.ThrowException(DstData.SetDataRef(dDataX, dDataY,
                    cgType, DataType.enDataNormal), GetConvertError(Type), ExceptSubCode.enSub04, null);

                return true;
            }
            catch (Exception exc)
            {
                DstData = null;

                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub05, exc);
                return false;
            }
            finally
            {
                mbDstX?.Dispose();
                mbDstY?.Dispose();
            }
        }

        // 常用対数変換
        private static bool Convert_Log10(GraphConvertType Type,
            MassBuffer SrcDataX,
            MassBuffer SrcDataY,
            MassBuffer DstDataX,
            MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                    10, 1, MessageEvent);

                if (SrcDataX == null || SrcDataX.Length == 0
                    || SrcDataY == null || SrcDataY.Length == 0
                    || DstDataX == null || DstDataY == null
                    || SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

                // bMinus is shared across all points and never reset, so after the loop it shows
                // whether any value was 0 or negative. bNG is reset for each point.
                bool bMinus = false;
                double dDataX = 0;
                double dDataY = 0;

                for (int ii = 0; ii < SrcDataX.Length; ii++)
                {
                    dDataX = SrcDataX[ii];
                    dDataY = SrcDataY[ii];

                    bool bNG = false;
                    // Only the axes named by Type are converted. With enLogXY both axes are tried
                    // even if X already failed, so each failing axis gets the substitute value.
                    switch (Type)
                    {
                        case GraphConvertType.enLogX:
                            if (Log10(ref dDataX, ref bMinus) == false)
                                bNG = true;
                            break;

                        case GraphConvertType.enLogY:
                            if (Log10(ref dDataY, ref bMinus) == false)
                                bNG = true;
                            break;

                        case GraphConvertType.enLogXY:
                            if (Log10(ref dDataX, ref bMinus) == false)
                                bNG = true;

                            if (Log10(ref dDataY, ref bMinus) == false)
                                bNG = true;
                            break;
                    }

                    // GraphInfo.LogMinus is read for each point and decides what happens to a
                    // point whose value was 0 or less.
                    switch (GraphInfo.LogMinus)
                    {
                        case LogProcess.enDataThrough:  // 値が0以下の場合はデータ破棄

                            // The point is dropped when its value was 0 or less. Example: with
                            // enLogY, Y values 100, 0 and 10 give two points, with Y 2 and 1.
                            if (bNG == false)
                            {
                                DstDataX.Add(dDataX);
                                DstDataY.Add(dDataY);
                            }
                            break;

                        case LogProcess.enMinimum:      // 値が0以下の場合は最小値とする

                            // The point is kept with the substitute log10(DoubleUtil.EPS) that
                            // Log10 wrote. The same example gives three points, the middle one
                            // holding that substitute.
                            DstDataX.Add(dDataX);
                            DstDataY.Add(dDataY);
                            break;

                        case LogProcess.enError:        // 値が0以下の場合はエラーとする

                            // LogMinusErr is reported at the first point whose value was 0 or
                            // less.
                            if (bNG)
                            {
                                UtilityError.ThrowException(false, GraphError.LogMinusErr,
                                    ExceptSubCode.enSub01, null);
                            }
                            DstDataX.Add(dDataX);
                            DstDataY.Add(dDataY);
                            break;

                        default:
                            // An unknown LogMinus setting is reported as NotCompatibleType, at the
                            // first point.
                            UtilityError.ThrowException(false, GraphError.NotCompatibleType,
                                ExceptSubCode.enSub02, null);
                            break;
                    }
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress,
                        SrcDataX.Length, ii, MessageEvent);
                }

                // This happens under enDataThrough when every point was 0 or less. It is reported
                // as NoConvertData.
                if (DstDataX.Length == 0)
                {
                    UtilityError.ThrowException(false, GraphError.NoConvertData, ExceptSubCode.enSub03, null);
                    return false;
                }

                // The warning is sent only after a successful conversion and covers the whole
                // series.
                LogMinusMessage(bMinus, MessageEvent);

                return true;
            }
            catch (Exception exc)
            {
                if (exc is UtilityException)
                    throw;

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub04, exc);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd,
                    0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// 常用対数変換
        /// </summary>
        /// <remarks>常用対数を変換先の値は、素データの0以下はDoubleUtil.EPS</remarks>
        private static bool Log10(ref double Data, ref bool DataNG)
        {
            // For a value of 0 or less, returns false, sets DataNG and replaces Data with
            // log10(DoubleUtil.EPS) for callers that keep the point. DataNG is only ever set to
            // true here, never cleared. A NaN input fails the <= 0 test and comes back as NaN with
            // a true result.
            if (Data <= 0)
            {
                // 値が0以下の場合は最小値とする
                DataNG = true;
                Data = System.Math.Log10(DoubleUtil.EPS);

                return false;
            }

            Data = System.Math.Log10(Data);
            return true;
        }

        // 常用対数メッセージ送信
        private static void LogMinusMessage(bool DataNG, EventHandler MessageEvent)
        {
            // Sends one warning for the whole series when any value was 0 or less. enDataThrough
            // sends the through warning and enMinimum the minimum warning. enError and any other
            // setting send nothing here.
            switch (GraphInfo.LogMinus)
            {
                case LogProcess.enDataThrough:
                    if (DataNG)
                    {
                        GraphMessage.SendMessage(GraphMessageType.Mes_Warning,
                            GraphWarning.ConvertLogMinusThrough, MessageEvent);
                    }
                    break;

                case LogProcess.enMinimum:
                    if (DataNG)
                    {
                        GraphMessage.SendMessage(GraphMessageType.Mes_Warning,
                            GraphWarning.ConvertLogMinusMinimum, MessageEvent);
                    }
                    break;
            }
        }
    }
}
