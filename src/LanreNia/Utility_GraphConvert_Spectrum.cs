/*
 * Converts sampled time series (X time values, Y amplitudes) into three kinds of graph: an
 * averaged FFT amplitude spectrum, a time-weighted sound pressure level curve, and a Gabor/Morlet
 * wavelet scalogram. Each public method allocates output buffers and calls a private overload.
 * That overload reads the sampling period through GetInterval, optionally runs an A or C weighting
 * IIR filter into temporary buffers, and hands the signal to a core routine. The public method
 * then pulls plain arrays, applies any log scaling and wraps them in a GraphData. At every level
 * UtilityException passes through unchanged and other exceptions are routed to
 * UtilityError.ThrowException with that level's sub code, while progress goes to MessageEvent.
 */
using System;
using System.Numerics;               // 複素数演算
using BradeRo;



namespace LanreNia
{
    /// <summary>
    /// グラフデータ変換用、ユーティリティクラス
    /// </summary>
    public static partial class Utility_GraphConvert
    {
        /// <summary>
        /// フーリエ変換
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="SrcDataX">変換元データリスト X軸</param>
        /// <param name="SrcDataY">変換元データリスト Y軸</param>
        /// <param name="Decibel">デシベル</param>
        /// <param name="DstData">変換先データ出力用</param>
        /// <param name="MessageEvent">イベントハンドル</param>
        /// <returns>true=成功, false=失敗</returns>
        public static bool Convert_Fft(GraphConvertType Type, 
                                       MassBuffer SrcDataX,
                                       MassBuffer SrcDataY,
                                       DecibelType Decibel,
                                       out GraphData DstData,
                                       EventHandler MessageEvent)
        {
            // The result buffers are declared outside the try so the finally block can dispose
            // them whether the conversion succeeds or throws; they stay null if allocation fails,
            // hence the null-conditional calls there.
            MassBuffer DstDataX = null;
            MassBuffer DstDataY = null;

            try
            {
                // Progress starts at step 1 of 10; the core FFT routine later reports per-sample
                // progress through the same handler and closes it with Mes_ProgressEnd before this
                // method's finally sends its own.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // 作業用領域確保
                DstDataX = new MassBuffer();
                DstDataY = new MassBuffer();

                // フーリエ変換
                UtilityError.ThrowException(Convert_Fft(Type, SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent), 
                                            GetConvertError(Type), ExceptSubCode.enSub00);

                // pibotが必要な場合を考慮して、ここで配列取得する
                UtilityError.ThrowException(DstDataX.GetArray(out double[] X), GraphError.GetArray, ExceptSubCode.enSub01);
                // Both buffers start empty and the core routine adds X and Y in pairs, one per
                // frequency bin, so the arrays have equal length and the loop below can index Y
                // with X's index.
                UtilityError.ThrowException(DstDataY.GetArray(out double[] Y), GraphError.GetArray, ExceptSubCode.enSub02);

                // デシベル／線形／対数変換
                GraphType Graph_Type = GraphType.enGraphNormal;
                // Both axes are rewritten in place. Example: a bin at 46.875 Hz with amplitude
                // 0.01 becomes X = log10(46.875) ≈ 1.671 and, for enPowerSpectram, Y =
                // 20·log10(0.01) = −40.
                for (int i = 0; i < X.Length; i++)
                {
                    // 負の値排除
                    if (X[i] <= 0 || Y[i] <= 0)
                    {
                        // A bin with zero amplitude, as produced by an all-zero input signal, is
                        // reported here, because a logarithm needs a strictly positive argument on
                        // both axes.
                        UtilityError.ThrowException(false, GraphError.LogMinusErr, ExceptSubCode.enSub03);
                    }
                    X[i] = Math.Log10(X[i]);

                    // Graph_Type gets the same value on every pass for a given Decibel, so only
                    // the last assignment counts; with no bins at all it stays enGraphNormal.
                    switch (Decibel)
                    {
                    // enPowerSpectram uses the factor 20 and enLinearSpectram the factor 10; both
                    // leave Y in decibels on a linear axis, so only X is flagged as logarithmic.
                    case DecibelType.enPowerSpectram:
                        Graph_Type = GraphType.enGraphLogX;
                        Y[i] = Math.Log10(Y[i]) * 20;
                        break;

                    case DecibelType.enLinearSpectram:
                        Graph_Type = GraphType.enGraphLogX;
                        Y[i] = Math.Log10(Y[i]) * 10;
                        break;

                    // With enNon Y is a plain log10 value, so both axes are flagged as
                    // logarithmic.
                    case DecibelType.enNon:
                        Graph_Type = GraphType.enGraphLogXY;
                        Y[i] = Math.Log10(Y[i]);
                        break;
                    // Any other Decibel value is rejected on the first bin, before any result is
                    // built.
                    default:
                        UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub04);
                        break;
                    }

                    // Per-bin progress uses the bin count as the total.
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, X.Length, i, MessageEvent);
                }

                // 戻り値データ作成
                DstData = new GraphData();
                // The X and Y arrays that were rewritten in place are handed to GraphData together
                // with the axis type chosen in the loop.
                UtilityError.ThrowException(DstData.SetDataRef(X, Y, Graph_Type),
                                            GraphError.SetDataRef, ExceptSubCode.enSub05);

                return true;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                DstData = null;
                // A UtilityException from a deeper call is rethrown unchanged, so its original
                // error and sub code survive; any other exception is passed on with this method's
                // conversion error and enSub06.
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub06, e);
                // Reached only if ThrowException returns instead of throwing; DstData has already
                // been set to null above.
                return false;
            }
            finally
            {
                DstDataX?.Dispose();
                DstDataY?.Dispose();

                // Runs in finally, so the progress display is ended on both success and failure.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }



        /// <summary>
        /// フーリエ変換
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="SrcDataX">変換元データリスト X軸</param>
        /// <param name="SrcDataY">変換元データリスト Y軸</param>
        /// <param name="DstDataX">変換先データリスト X軸</param>
        /// <param name="DstDataY">変換先データリスト Y軸</param>
        /// <param name="MessageEvent">イベントハンドル</param>
        /// <returns>true=成功, false=失敗</returns>
        public static bool Convert_Fft(GraphConvertType Type, 
                                       MassBuffer SrcDataX, MassBuffer SrcDataY,
                                       MassBuffer DstDataX, MassBuffer DstDataY,
                                       EventHandler MessageEvent)
        {
            // These hold the A or C weighted copy of the signal; for enFft_Z they are allocated
            // but stay unused.
            MassBuffer TmpDataX = null;
            MassBuffer TmpDataY = null;

            try
            {
                // DeltaT is the sampling period read from the X axis; the first output of
                // GetInterval is discarded.
                UtilityError.ThrowException(GetInterval(SrcDataX, out double _, out double DeltaT),
                                            GraphError.GetInterval, ExceptSubCode.enSub00);

                // フーリエ計算長
                int FftLength = GraphConvertInfo.FftLength;

                TmpDataX = new MassBuffer();
                TmpDataY = new MassBuffer();

                switch (Type)
                {
                // The weighting filter coefficients depend on DeltaT. GetIir filters the source
                // into TmpDataX/TmpDataY, and the FFT then runs on that filtered copy instead of
                // the raw signal.
                case GraphConvertType.enFft_A:          // FFTにA特性を掛けた場合

                    // IIRフィルタ係数作成
                    UtilityError.ThrowException(GetIirFilterA_1(DeltaT, out double[] An, out double[] Ad, MessageEvent),
                                                GraphError.GetIirFilterA_1, ExceptSubCode.enSub01);

                    // カットオフ前に特性を掛ける
                    UtilityError.ThrowException(GetIir(An, Ad, SrcDataX, SrcDataY, TmpDataX, TmpDataY, MessageEvent),
                                                GraphError.GetIir, ExceptSubCode.enSub02);

                    // The return expression is evaluated before finally runs, so the temporary
                    // buffers are disposed only after the core FFT has finished reading them.
                    return Convert_Fft(Type, DeltaT, FftLength, TmpDataX, TmpDataY, DstDataX, DstDataY, MessageEvent);

                case GraphConvertType.enFft_C:          // FFTにC特性を掛けた場合

                    // IIRフィルタ係数作成
                    UtilityError.ThrowException(GetIirFilterC(DeltaT, out double[] Cn, out double[] Cd, MessageEvent),
                                                GraphError.GetIirFilterC, ExceptSubCode.enSub03);

                    // カットオフ前に特性を掛ける
                    UtilityError.ThrowException(GetIir(Cn, Cd, SrcDataX, SrcDataY, TmpDataX, TmpDataY, MessageEvent),
                                                GraphError.GetIir, ExceptSubCode.enSub04);

                    return Convert_Fft(Type, DeltaT, FftLength, TmpDataX, TmpDataY, DstDataX, DstDataY, MessageEvent);

                case GraphConvertType.enFft_Z:          // FFTの場合
                    // Unweighted: the core routine reads the caller's buffers directly.
                    return Convert_Fft(Type, DeltaT, FftLength, SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent);

                default:
                    // Any other conversion type is reported as NotCompatibleType; the return false
                    // after the switch is reached only if that call returns.
                    UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub05);
                    break;
                }
                return false;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub06, e);
                return false;
            }
            finally
            {
                TmpDataX?.Dispose();
                TmpDataY?.Dispose();
            }
        }


        /// <summary>
        /// フーリエ変換
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="DeltaT">サンプリング周期[s]</param>
        /// <param name="FftLength">フーリエ変換長</param>
        /// <param name="SrcDataX">変換元データリスト X軸</param>
        /// <param name="SrcDataY">変換元データリスト Y軸</param>
        /// <param name="DstDataX">変換先データリスト X軸</param>
        /// <param name="DstDataY">変換先データリスト Y軸</param>
        /// <param name="MessageEvent">イベントハンドル</param>
        /// <returns></returns>
        private static bool Convert_Fft(GraphConvertType Type, double DeltaT, int FftLength,
                                        MassBuffer SrcDataX, MassBuffer SrcDataY,
                                        MassBuffer DstDataX, MassBuffer DstDataY,
                                        EventHandler MessageEvent)
        {
            try
            {
                // Core routine: it splits Y into consecutive FFT blocks, averages the bin
                // magnitudes over the blocks and writes one (frequency, amplitude) pair per bin.
                // The X values are only counted, never read.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // 引数チェック
                if (DeltaT < DoubleUtil.EPS || SrcDataX == null || SrcDataX.Length == 0 || SrcDataY == null ||
                    SrcDataY.Length == 0 || DstDataX == null || DstDataY == null || SrcDataX.Length != SrcDataY.Length)
                {
                    // Reached when DeltaT is below EPS, any buffer is null, either source is
                    // empty, or X and Y differ in length.
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // FFT長チェック
                bool IsPowerOfTwo = true;
                // With fewer samples than the configured length, the whole signal becomes a single
                // block of its own length. IsPowerOfTwo = false tells Utility_Fft.Fourier that
                // this length need not be a power of two. Example: 700 samples with FftLength 1024
                // give one 700-point block and a ConvertLowSamplingDft warning.
                if (SrcDataX.Length < FftLength)
                {
                    // データが少ない場合は先頭から全データまでを１ブロックとする
                    FftLength = SrcDataX.Length;
                    IsPowerOfTwo = false;

                    GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.ConvertLowSamplingDft, MessageEvent);
                }
                int Counter = 0;
                // One row per complete block and one column per bin below half the length.
                // Example: 2500 samples with FftLength 1024 give Amp[2, 512]; the last 452 samples
                // never fill a block and are dropped.
                double[,] Amp = new double[SrcDataX.Length / FftLength, FftLength / 2];

                // Data is reused for every block; each block overwrites all FftLength entries
                // before its transform, so it needs no clearing between blocks.
                Complex[] Data = new Complex[FftLength];
                int ConvertCount = 0;

                for (int i = 0; i < SrcDataX.Length; i++)   // データ数分だけループ
                {
                    // データ格納
                    Data[Counter] = new Complex(SrcDataY[i], 0);
                    Counter++;

                    // A block is complete once Counter reaches FftLength; Counter is reset first
                    // so the next sample starts a new block.
                    if (FftLength <= Counter)
                    {
                        Counter = 0;
                        ConvertCount++;

                        // フーリエ変換を実行
                        if (!Utility_Fft.Fourier(IsPowerOfTwo, Data, GraphConvertInfo.WindowFunction))
                        {
                            // エラー通知
                            if (IsPowerOfTwo)
                            {
                                UtilityError.ThrowException(false, GraphError.Fourier, ExceptSubCode.enSub01);
                            }
                            else
                            {
                                UtilityError.ThrowException(false, GraphError.Fourier, ExceptSubCode.enSub02);
                            }
                            return false;
                        }

                        // FFTの結果を格納
                        for (int j = 0; j < Amp.GetLength(1); j++)
                        {
                            Amp[i / FftLength, j] = Data[j].Magnitude;
                        }
                    }
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                }

                // Stops the conversion when no block was transformed or the period is not
                // positive, before the averaging below divides by ConvertCount.
                if (ConvertCount == 0 || DeltaT <= 0)
                {
                    UtilityError.ThrowException(false, GraphError.NoConvertData, ExceptSubCode.enSub03);
                    return false;
                }

                // 全加算
                for (int j = 1; j < ConvertCount; j++)
                {
                    for (int i = 0; i < FftLength / 2; i++)
                    {
                        Amp[0, i] += Amp[j, i];
                    }
                }

                // 一時変数
                double Coef = 1d / DeltaT / FftLength;
                for (int i = 1; i < FftLength / 2; i++)
                {
                    // Bin i lies at i * Coef. The DC bin 0 is left out, so the Log10 applied by the
                    // public overload has a positive argument.
                    double x = i * Coef;
                    DstDataX.Add(x);
                    DstDataY.Add((Amp[0, i] / ConvertCount));
                }

                return true;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub04, e);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }


        /// <summary>
        /// 音圧レベル変換
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="SrcDataX">変換元データリスト X軸</param>
        /// <param name="SrcDataY">変換元データリスト Y軸</param>
        /// <param name="DstData">変換先データ出力用</param>
        /// <param name="MessageEvent">イベントハンドル</param>
        /// <returns>true=成功, false=失敗</returns>
        public static bool Convert_SoundPressure(GraphConvertType Type,
                                                 MassBuffer SrcDataX,
                                                 MassBuffer SrcDataY,
                                                 out GraphData DstData,
                                                 EventHandler MessageEvent)
        {
            MassBuffer DstDataX = null;
            MassBuffer DstDataY = null;

            try
            {
                // 作業用領域確保
                DstDataX = new MassBuffer();
                // The buffers are filled by the private overload, which picks the weighting and
                // time constant from Type.
                DstDataY = new MassBuffer();

                // 音圧レベル変換
                UtilityError.ThrowException(Convert_SoundPressure(Type, SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent),
                                            GetConvertError(Type), ExceptSubCode.enSub00);

                // pibotが必要な場合を考慮して、ここで配列取得する
                UtilityError.ThrowException(DstDataX.GetArray(out double[] X), GraphError.GetArray, ExceptSubCode.enSub01);
                UtilityError.ThrowException(DstDataY.GetArray(out double[] Y), GraphError.GetArray, ExceptSubCode.enSub02);

                // 戻り値データ作成
                DstData = new GraphData();
                // Both axes are linear: X holds the source time values and Y is already in
                // decibels.
                UtilityError.ThrowException(DstData.SetDataRef(X, Y, GraphType.enGraphNormal),
                                            GraphError.SetDataRef, ExceptSubCode.enSub03);

                return true;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                DstData = null;
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub04, e);
                return false;
            }
            finally
            {
                // No Mes_ProgressEnd is sent here; the core level routine sends it in its own
                // finally.
                DstDataX?.Dispose();
                DstDataY?.Dispose();
            }
        }

        /// <summary>
        /// 音圧レベル変換
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="SrcDataX">変換元データリスト X軸</param>
        /// <param name="SrcDataY">変換元データリスト Y軸</param>
        /// <param name="DstDataX">変換先データリスト X軸</param>
        /// <param name="DstDataY">変換先データリスト Y軸</param>
        /// <param name="MessageEvent">イベントハンドル</param>
        /// <returns>true=成功, false=失敗</returns>
        private static bool Convert_SoundPressure(GraphConvertType Type,
                                                  MassBuffer SrcDataX, MassBuffer SrcDataY,
                                                  MassBuffer DstDataX, MassBuffer DstDataY,
                                                  EventHandler MessageEvent)
        {
            MassBuffer TmpDataX = null;
            MassBuffer TmpDataY = null;

            try
            {
                // DeltaT feeds both the weighting filter design and the averaging constant of the
                // core routine.
                UtilityError.ThrowException(GetInterval(SrcDataX, out double _, out double DeltaT),
                                            GraphError.GetInterval, ExceptSubCode.enSub00);

                // 作業用領域確保
                TmpDataX = new MassBuffer();
                TmpDataY = new MassBuffer();

                switch (Type)
                {
                // Fast and Slow share the A weighting and differ only in the averaging time
                // constant passed on: 1/8 s or 1 s.
                case GraphConvertType.enSoundLaFast:      // 変動騒音レベルA（検波周期0.125[s]）
                case GraphConvertType.enSoundLaSlow:      // 変動騒音レベルA（検波周期1.0[s]）

                    // IIRフィルタ係数作成
                    UtilityError.ThrowException(GetIirFilterA_1(DeltaT, out double[] An, out double[] Ad, MessageEvent),
                                                GraphError.GetIirFilterA_1, ExceptSubCode.enSub01);

                    // カットオフ前に特性を掛ける
                    UtilityError.ThrowException(GetIir(An, Ad, SrcDataX, SrcDataY, TmpDataX, TmpDataY, MessageEvent),
                                                GraphError.GetIir ,ExceptSubCode.enSub02);

                    if (Type == GraphConvertType.enSoundLaFast)
                    {
                        // The filtered temporary buffers are the input here; they are disposed in
                        // finally only after this call returns.
                        return Convert_SoundPressure(Type, DeltaT, 1 / 8.0D, TmpDataX, TmpDataY, DstDataX, DstDataY, MessageEvent);
                    }
                    else
                    {
                        return Convert_SoundPressure(Type, DeltaT, 1, TmpDataX, TmpDataY, DstDataX, DstDataY, MessageEvent);
                    }

                // Same as the A branch but with C weighting coefficients.
                case GraphConvertType.enSoundLcFast:    // 変動騒音レベルC（検波周期0.125[s]）
                case GraphConvertType.enSoundLcSlow:    // 変動騒音レベルC（検波周期1.0[s]）

                    // IIRフィルタ係数作成
                    UtilityError.ThrowException(GetIirFilterC(DeltaT, out double[] Cn, out double[] Cd, MessageEvent),
                                                GraphError.GetIirFilterC, ExceptSubCode.enSub03);

                    // カットオフ前に特性を掛ける
                    UtilityError.ThrowException(GetIir(Cn, Cd, SrcDataX, SrcDataY, TmpDataX, TmpDataY, MessageEvent),
                                                GraphError.GetIir, ExceptSubCode.enSub04);

                    if (Type == GraphConvertType.enSoundLcFast)
                    {
                        return Convert_SoundPressure(Type, DeltaT, 1 / 8.0D, TmpDataX, TmpDataY, DstDataX, DstDataY, MessageEvent);
                    }
                    else
                    {
                        return Convert_SoundPressure(Type, DeltaT, 1, TmpDataX, TmpDataY, DstDataX, DstDataY, MessageEvent);
                    }

                // Z: no weighting filter; the caller's buffers go straight to the core routine, so
                // the temporary buffers stay empty.
                case GraphConvertType.enSoundLzFast:      // 変動騒音レベルZ（検波周期0.125[s]）
                case GraphConvertType.enSoundLzSlow:      // 変動騒音レベルZ（検波周期1.0[s]）
                    if (Type == GraphConvertType.enSoundLzFast)
                    {
                        return Convert_SoundPressure(Type, DeltaT, 1 / 8.0D, SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent);
                    }
                    else
                    {
                        return Convert_SoundPressure(Type, DeltaT, 1, SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent);
                    }

                default:
                    // Any other conversion type is reported as NotCompatibleType.
                    UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub05);
                    break;
                }
                return false;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub06, e);
                return false;
            }
            finally
            {
                TmpDataX?.Dispose();
                TmpDataY?.Dispose();
            }
        }


        /// <summary>
        /// 音圧レベル変換
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="DeltaT">サンプリング周期[s]</param>
        /// <param name="TimeConstant">検波時間定数[s]</param>
        /// <param name="SrcDataX">変換元データリスト X軸</param>
        /// <param name="SrcDataY">変換元データリスト Y軸</param>
        /// <param name="DstDataX">変換先データリスト X軸</param>
        /// <param name="DstDataY">変換先データリスト Y軸</param>
        /// <param name="MessageEvent">イベントハンドル</param>
        /// <returns>true=成功, false=失敗</returns>
        private static bool Convert_SoundPressure(GraphConvertType Type, double DeltaT, double TimeConstant,
                                                  MassBuffer SrcDataX, MassBuffer SrcDataY, 
                                                  MassBuffer DstDataX, MassBuffer DstDataY,
                                                  EventHandler MessageEvent)
        {
            try
            {
                // Core routine: it squares each sample, smooths the square with a first-order
                // exponential average and outputs the level in decibels, one output point per
                // input sample.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // 引数チェック
                if (DeltaT < DoubleUtil.EPS || Math.Abs(TimeConstant) < DoubleUtil.EPS || SrcDataX == null || SrcDataX.Length == 0 ||
                    SrcDataY == null || SrcDataY.Length == 0 || DstDataX == null || DstDataY == null || SrcDataX.Length != SrcDataY.Length)
                {
                    // Reached on a period below EPS, a time constant near zero, null or empty
                    // buffers, or X and Y of different length.
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // しきい値
                double Threshold = 2.0E-05 * 2.0E-05;

                // 演算に使う定数
                double t = 1.0 - Math.Exp(-(DeltaT / TimeConstant));

                // 初期化
                double Power = 0;
                // Power starts at 0, so the first outputs rise from the floor level while the
                // average builds up.
                for (int i = 0; i < SrcDataY.Length; i++)
                {
                    double x = SrcDataY[i];
                    // The squared sample is the instantaneous power fed into the average.
                    x *= x;

                    // Power moves a fraction t of the way toward x². A steady amplitude of 1
                    // settles at Power = 1, which gives 10·log10(1 / 4e-10) ≈ 93.98 dB.
                    double Level = Power + (t * (x - Power));
                    Power = Level;
                    // The floor applies only to the reported Level; Power keeps its unclamped
                    // value, so the average itself is not altered. The logged ratio is never below
                    // 1, so the output never drops below 0 dB.
                    if (Level < Threshold) Level = Threshold;

                    // The X value is copied unchanged, so the output has exactly as many points as
                    // the input.
                    DstDataX.Add(SrcDataX[i]);
                    // 10·log10 of the mean square over (2.0E-05)², the 20 µPa reference of sound
                    // pressure level when the samples are in pascals.
                    DstDataY.Add(10 * Math.Log10(Level / 2.0E-05 / 2.0E-05));

                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataY.Length, i, MessageEvent);
                }

                return true;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub01, e);
                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }


        /// <summary>
        /// ウェーブレット変換
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="SrcDataX">変換元データリスト X軸</param>
        /// <param name="SrcDataY">変換元データリスト Y軸</param>
        /// <param name="DstData">変換先データ出力用</param>
        /// <param name="MessageEvent">イベントハンドル</param>
        /// <returns>true=成功, false=失敗</returns>
        public static bool Convert_Wavelet(GraphConvertType Type,
                                           MassBuffer SrcDataX,
                                           MassBuffer SrcDataY,
                                           out GraphData DstData,
                                           EventHandler MessageEvent)
        {
            MassBuffer DstDataX = null;
            MassBuffer DstDataY = null;
            // Z is collected as one row of scale magnitudes per time sample.
            MassBuffers DstDataZ = null;

            try
            {
                // Progress starts at step 1 of 10; the Gabor routine reports per-block progress
                // and ends it before this method's finally ends it again.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // 作業用領域確保
                DstDataX = new MassBuffer();
                DstDataY = new MassBuffer();
                DstDataZ = new MassBuffers();

                // ウェーブレット解析
                UtilityError.ThrowException(Convert_Wavelet(Type, SrcDataX, SrcDataY, DstDataX, DstDataY, DstDataZ, MessageEvent), 
                                            GetConvertError(Type), ExceptSubCode.enSub00);

                // pibotが必要な場合を考慮して、ここで配列取得する
                UtilityError.ThrowException(DstDataX.GetArray(out double[] X), GraphError.GetArray, ExceptSubCode.enSub01);
                UtilityError.ThrowException(DstDataY.GetArray(out double[] Y), GraphError.GetArray, ExceptSubCode.enSub02);
                // Z comes back as a two-dimensional array, with rows matching the X samples and
                // columns matching the Y frequencies.
                UtilityError.ThrowException(DstDataZ.GetArray(out double[,] Z), GraphError.GetArray, ExceptSubCode.enSub03);

                // 対数変換
                for (int i = 0; i < Y.Length; i++)
                {
                    // 負の値排除
                    if (Y[i] <= 0)
                    {
                        // The frequencies are 2^(i/3)/T, so this reports only a non-positive block
                        // duration.
                        UtilityError.ThrowException(false, GraphError.LogMinusErr, ExceptSubCode.enSub04);
                    }

                    // Only Y, the scale frequencies, is logged; X stays in time units and Z stays
                    // a normalized magnitude between 0 and 1.
                    Y[i] = Math.Log10(Y[i]);

                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, DstDataY.Length, i, MessageEvent);
                }

                // 戻り値データ作成
                DstData = new GraphData();
                // The axis type marks only Y as logarithmic, and enDataWavelet tells GraphData
                // that the Z array is present.
                UtilityError.ThrowException(DstData.SetDataRef(X, Y, Z, GraphType.enGraphLogY, DataType.enDataWavelet),
                                            GraphError.SetDataRef, ExceptSubCode.enSub05);

                return true;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                DstData = null;
                // UtilityException is rethrown unchanged; any other exception is passed on with
                // this method's conversion error and enSub06.
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub06, e);
                return false;
            }
            finally
            {
                DstDataX?.Dispose();
                DstDataY?.Dispose();
                DstDataZ?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// ウェーブレット変換
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="SrcDataX">変換元データリスト X軸</param>
        /// <param name="SrcDataY">変換元データリスト Y軸</param>
        /// <param name="DstDataX">変換後データリスト X軸</param>
        /// <param name="DstDataY">変換後データリスト Y軸</param>
        /// <param name="DstDataZ">変換後データリスト Z軸</param>
        /// <param name="MessageEvent">イベントハンドル</param>
        /// <returns>true=成功, false=失敗</returns>
        private static bool Convert_Wavelet(GraphConvertType Type,
                                            MassBuffer SrcDataX, MassBuffer SrcDataY,
                                            MassBuffer DstDataX, MassBuffer DstDataY, MassBuffers DstDataZ,
                                            EventHandler MessageEvent)
        {
            MassBuffer TmpDataX = null;
            MassBuffer TmpDataY = null;

            try
            {
                // DeltaT is needed for the weighting filters and for turning block length into
                // frequencies.
                UtilityError.ThrowException(GetInterval(SrcDataX, out double _, out double DeltaT),
                                            GraphError.GetInterval, ExceptSubCode.enSub00);

                // ガボールフィルタ長
                int GaborLength = GraphConvertInfo.WaveletLength;

                // 作業用領域確保
                TmpDataX = new MassBuffer();
                TmpDataY = new MassBuffer();

                // GaborLength is the block length in samples taken from
                // GraphConvertInfo.WaveletLength; every branch passes Sigma = 1.
                switch (Type)
                {
                case GraphConvertType.enWavelet_A:      // ウェーブレットにA特性を掛けた場合

                    // IIRフィルタ係数作成
                    UtilityError.ThrowException(GetIirFilterA_1(DeltaT, out double[] An, out double[] Ad, MessageEvent),
                                                GraphError.GetIirFilterA_1, ExceptSubCode.enSub01);

                    // カットオフ前に特性を掛ける
                    UtilityError.ThrowException(GetIir(An, Ad, SrcDataX, SrcDataY, TmpDataX, TmpDataY, MessageEvent),
                                                GraphError.GetIir, ExceptSubCode.enSub02);

                    // The filtered temporary buffers are disposed in finally only after this call
                    // has returned.
                    return Convert_GaborWavelet(Type, DeltaT, 1, GaborLength, TmpDataX, TmpDataY, DstDataX, DstDataY, DstDataZ, MessageEvent);

                case GraphConvertType.enWavelet_C:      // ウェーブレットにC特性を掛けた場合

                    // IIRフィルタ係数作成
                    UtilityError.ThrowException(GetIirFilterC(DeltaT, out double[] Cn, out double[] Cd, MessageEvent),
                                                GraphError.GetIirFilterC, ExceptSubCode.enSub03);

                    // カットオフ前に特性を掛ける
                    UtilityError.ThrowException(GetIir(Cn, Cd, SrcDataX, SrcDataY, TmpDataX, TmpDataY, MessageEvent),
                                                GraphError.GetIir, ExceptSubCode.enSub04);

                    return Convert_GaborWavelet(Type, DeltaT, 1, GaborLength, TmpDataX, TmpDataY, DstDataX, DstDataY, DstDataZ, MessageEvent);

                case GraphConvertType.enWavelet_Z:      // ウェーブレットの場合
                    // Unweighted: the caller's buffers are analysed directly.
                    return Convert_GaborWavelet(Type, DeltaT, 1, GaborLength, SrcDataX, SrcDataY, DstDataX, DstDataY, DstDataZ, MessageEvent);

                default:
                    // Any other conversion type is reported as NotCompatibleType.
                    UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub05);
                    break;
                }

                return false;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub06, e);
                return false;
            }
            finally
            {
                TmpDataX?.Dispose();
                TmpDataY?.Dispose();
            }
        }

        /// <summary>
        /// ガボールウェーブレット
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="DeltaT">サンプリング周期[s]</param>
        /// <param name="Sigma">シグマ</param>
        /// <param name="GaborLength">ガボールフィルタ長</param>
        /// <param name="SrcDataX">変換元データリスト X軸</param>
        /// <param name="SrcDataY">変換元データリスト Y軸</param>
        /// <param name="DstDataX">変換後データリスト X軸</param>
        /// <param name="DstDataY">変換後データリスト Y軸</param>
        /// <param name="DstDataZ">変換後データリスト Z軸</param>
        /// <param name="MessageEvent">イベントハンドル</param>
        /// <returns>true=成功, false=失敗</returns>
        private static bool Convert_GaborWavelet(GraphConvertType Type, double DeltaT, double Sigma, int GaborLength,
                                                 MassBuffer SrcDataX, MassBuffer SrcDataY,
                                                 MassBuffer DstDataX, MassBuffer DstDataY, MassBuffers DstDataZ,
                                                 EventHandler MessageEvent)
        {
            // DstZ is a flat scratch copy of all magnitudes, needed because Max_z is only known
            // after every block is done; it is disposed in finally.
            MassBuffer DstZ = null;

            try
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // 引数チェック
                if ((DeltaT < DoubleUtil.EPS) || (Sigma < DoubleUtil.EPS) ||
                     SrcDataX == null || SrcDataX.Length == 0 || SrcDataY == null || SrcDataY.Length == 0 ||
                     DstDataX == null || DstDataY == null || DstDataZ == null || SrcDataX.Length != SrcDataY.Length)
                {
                    // Reached on a period or Sigma below EPS, null or empty inputs, a null output,
                    // or X and Y of different length.
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // SrcDataXの数
                bool IsLengthChange = CheckLength(SrcDataX, ref GaborLength);
                // CheckLength may adjust GaborLength through ref, and conversion stops unless it
                // returns true; everything below uses the possibly adjusted length.
                UtilityError.ThrowException(IsLengthChange, GraphError.CheckLength, ExceptSubCode.enSub01);

                // ウェーブレットの数
                int WaveletDataCount = (int)(Math.Log(GaborLength * DeltaT * 20000, 2) * 3 + 0.5) + 1;

                // 最大振幅取得
                double MaxY = double.MinValue;
                // MaxY is the largest absolute sample of the whole signal; each block is divided
                // by it so the analysed samples lie within −1 to 1. For an all-zero signal MaxY is
                // 0 and the division gives NaN.
                for (int i = 0; i < SrcDataY.Length; i++)
                {
                    double a = Math.Abs(SrcDataY[i]);
                    if (a > MaxY) MaxY = a;
                }

                // ガボールフィルタ長を単位としてウェーブレット
                int Part = SrcDataX.Length / GaborLength;           // 分割数
                // Part counts only full blocks and serves just as the progress total.
                int PartCount = 0;                                  // 実行回数
                // Max_z tracks the largest magnitude stored, so Z can be scaled to a peak of 1
                // afterwards.
                double Max_z = double.MinValue;
                // The layout is sample-major: the value for sample s at scale k sits at
                // s·WaveletDataCount + k.
                DstZ = new MassBuffer(WaveletDataCount * SrcDataX.Length);

                // Blocks do not overlap and are analysed independently; each kernel sees zeros
                // outside its block.
                for (int i = 0; i < SrcDataX.Length; i += GaborLength)
                {
                    double[] SrcDataA = new double[GaborLength];
                    double[,] Result;
                    int Counter;

                    for (int j = 0; j < GaborLength; j++)
                    {
                        // The last block may run past the end of the signal; its missing samples
                        // are padded with zeros.
                        if ((j + i) < SrcDataX.Length)          // 配列外参照は存在しない
                        {
                            SrcDataA[j] = SrcDataY[j + i] / MaxY;
                        }
                        else                                    // 配列外参照は０で処理し、
                        {                                       // 配列外データは格納されない
                            SrcDataA[j] = 0.0D;
                        }
                    }

                    // Rows are sample positions within the block and columns are scales, which is
                    // the shape Gabor fills.
                    Result = new double[GaborLength, WaveletDataCount];

                    // ウェーブレット解析
                    UtilityError.ThrowException(Gabor(Type, DeltaT, Sigma, SrcDataA, ref Result),
                                                GraphError.Gabor, ExceptSubCode.enSub02);

                    // The offset of the block's first sample, so x = (i + j)·WaveletDataCount.
                    // Example: with 33 scales, i = 4096 and j = 5 give x = 4101·33 = 135333.
                    Counter = i * WaveletDataCount;
                    for (int j = 0; j < GaborLength; j++)
                    {
                        int x = Counter + (j * WaveletDataCount);

                        for (int k = 0; k < WaveletDataCount; k++)
                        {
                            // This skips results for zero-padded positions past the end of the
                            // signal, so Max_z ignores them too.
                            if (x + k < DstZ.Length)            // 配列外参照は存在しない
                            {
                                DstZ[x + k] = Result[j, k];

                                if (Max_z < Result[j, k])
                                {
                                    Max_z = Result[j, k];
                                }
                            }
                        }
                    }

                    PartCount++;
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Part, PartCount, MessageEvent);
                }

                // 戻り値オブジェクトにデータをセットする
                // ※配列では処理が遅いため、MassBuffer処理

                // X軸
                UtilityError.ThrowException(SrcDataX.GetArray(out double[] A), GraphError.GetArray, ExceptSubCode.enSub03);
                // The X axis is the source time values, one per input sample.
                UtilityError.ThrowException(DstDataX.AddRange(A), GraphError.AddRange, ExceptSubCode.enSub04);

                // Y軸
                double[] B = new double[WaveletDataCount];
                // WaveletDataCount = round(3·log2(T·20000)) + 1 with block duration T =
                // GaborLength·DeltaT, and B[i] = 2^(i/3)/T, giving three scales per octave from
                // 1/T up to about 20000. Example: GaborLength 4096 and DeltaT 1/48000 give T ≈
                // 0.08533 s and 3·log2(1706.7) ≈ 32.21, so 33 scales from 11.72 Hz to about 19049
                // Hz.
                for (int i = 0; i < WaveletDataCount; i++)
                {
                    // This matches Gabor: scale i oscillates once every GaborLength/2^(i/3)
                    // samples, which is 2^(i/3)/(GaborLength·DeltaT) Hz.
                    B[i] = 1.0D / ((GaborLength * DeltaT) / Math.Pow(2.0, i / 3.0D));
                }

                bool IsAdded = DstDataY.AddRange(B);
                UtilityError.ThrowException(IsAdded, GraphError.AddRange, ExceptSubCode.enSub05);

                // Z軸
                for (int i = 0; i < DstDataX.Length; i++)
                {
                    // The start of sample i's run of scale values in DstZ.
                    int xx = i * WaveletDataCount;

                    for (int j = 0; j < WaveletDataCount; j++)
                    {
                        // Dividing by Max_z puts the largest magnitude of the whole scalogram at
                        // 1; B, already copied into the Y axis, is reused as the row buffer.
                        B[j] = DstZ[xx + j] / Max_z;
                    }

                    // One row per X value, so Z ends up with DstDataX.Length rows of
                    // WaveletDataCount values each.
                    DstDataZ.Add(B);
                    UtilityError.ThrowException(IsAdded, GraphError.Add, ExceptSubCode.enSub06);
                }

                return true;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                if (e is UtilityException) throw;
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub07, e);
                return false;
            }
            finally
            {
                DstZ?.Dispose();

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }


        /// <summary>
        /// ウェーブレット関数（Morletマザーウェーブレット＋ガボールフィルタ）
        /// ※Y軸を対数処理してないのでガボールフィルタのみ
        /// </summary>
        /// <param name="Type">変換タイプ</param>
        /// <param name="DeltaT">サンプリング周期[s]</param>
        /// <param name="Sigma">シグマ</param>
        /// <param name="SrcData">処理元データ</param>
        /// <param name="Result">結果格納用：１次元方向がタイムラグ の２次元配列データ</param>
        /// <returns></returns>
        private static bool Gabor(GraphConvertType Type, double DeltaT, double Sigma, double[] SrcData, ref double[,] Result)
        {
            try
            {
                // 引数チェック
                if (DeltaT < DoubleUtil.EPS || Sigma < DoubleUtil.EPS ||
                    SrcData == null || SrcData.Length == 0)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // Each column k is one scale, and f is the number of samples per oscillation at
                // that scale: with 4096 samples, k = 0 gives 4096 and k = 3 gives 2048. DeltaT
                // only enters the argument check here; scales are measured in samples.
                for (int k = 0; k < Result.GetLength(1); k++)
                {
                    // ウェーブレット変換実行
                    double f = SrcData.Length / Math.Pow(2.0, k / 3.0D);
                    // The half width is f·Sigma·sqrt(−2·ln 0.01) ≈ 3.035·f·Sigma samples, where
                    // the envelope exp(−t²/Sigma²) has fallen to 0.01² = 1e-4. With 4096 samples,
                    // k = 0 and Sigma = 1 this gives 12430 taps per side and n = 24861, wider than
                    // the block itself.
                    int GaborFilterSize = (int)(f * Sigma * Math.Sqrt(-2 * Math.Log(0.01)));
                    // n is odd, so the kernel has a single centre tap at index GaborFilterSize.
                    int n = GaborFilterSize * 2 + 1;

                    // ウェーブレット関数 Morletマザーウェーブレット＋ガボールフィルタ
                    double[] RealNumber = new double[n];
                    double[] ImagNumber = new double[n];
                    for (int i = 0; i < n; i++)
                    {
                        // t is measured in periods of this scale, so cos(2πt) and sin(2πt)
                        // complete one cycle every f samples. The envelope is scaled by
                        // 1/(√(2π)·Sigma), and both parts are divided by √f to normalize across
                        // scales.
                        double t = (i - GaborFilterSize) / f;
                        double v = (Math.Exp((-t * t) / (Sigma * Sigma))) / (Math.Sqrt(2D * Math.PI) * Sigma);

                        RealNumber[i] = v * Math.Cos(2D * Math.PI * t) / Math.Sqrt(f);
                        ImagNumber[i] = v * Math.Sin(2D * Math.PI * t) / Math.Sqrt(f);
                    }

                    // For each sample j the kernel is centred on j, since x = i − n/2 + j puts the
                    // centre tap on j, and positions outside the block count as zero. Each scale
                    // costs n multiplications per sample.
                    for (int j = 0; j < SrcData.Length; j++)
                    {
                        double rx = 0;     // 実数部
                        double ix = 0;     // 虚数部

                        for (int i = 0; i < n; i++)
                        {
                            int x = i - (n / 2) + j;
                            double s = (x < 0 || x >= SrcData.Length) ? 0 : SrcData[x];

                            rx += RealNumber[i] * s;
                            ix += ImagNumber[i] * s;
                        }
                        // The magnitude of the complex response gives the scalogram value for
                        // sample j at scale k.
                        Result[j, k] = Math.Sqrt(rx * rx + ix * ix);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // .NETエラー再送
                if (e is UtilityException) throw;
                // UtilityException is rethrown above; any other exception is passed on with this
                // method's conversion error and enSub01.
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub01, e);
                return false;
            }
        }
    }
}
