/// <summary>
///     Utility_GraphConvert.cs
/// </summary>
namespace LanreNia
{
    using System;
    using BradeRo;

    /// <summary>
    ///     変換ユーティリティ定義用クラス
    /// </summary>
    public static partial class Utility_GraphConvert
    {
        #region フィルター処理

        /// <summary>
        /// Runs the filter selected by Type over the SrcDataX/SrcDataY samples and returns the
        /// result as a new GraphData in DstData. For IIR and FIR types the filter settings are
        /// looked up by Type. For enFilterExtra they are looked up by the ExtraType string. The
        /// per-kind helper appends filtered points to two temporary buffers, which are then turned
        /// into arrays and wrapped in a GraphData. DstData is set to null on every error path.
        /// </summary>
        public static bool Convert_Filter(
            GraphConvertType Type, string ExtraType,
            MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData,
            EventHandler MessageEvent)
        {
            // Both buffers are declared outside the try block so that the finally block can
            // dispose them on success, on an early return and on an exception.
            MassBuffer DstDataX = null, DstDataY = null;

            try
            {
                //領域確保
                DstDataX = new MassBuffer();
                DstDataY = new MassBuffer();

                //どうしても例外throwしたい所と、くくりで判定したい条件が混在なのでfalse再チェック
                bool result = false;

                // Every IIR case shares one branch and every FIR case shares another, because the
                // concrete filter shape is resolved later from Type inside the helper. Any other
                // value of Type, including enFilterExtra's neighbours, falls to default.
                switch (Type)
                {
                    #region IIRフィルタ

                    case GraphConvertType.enFilterIirLowPass:    //ローパスフィルタ
                    case GraphConvertType.enFilterIirHiPass:     //ハイパスフィルタ
                    case GraphConvertType.enFilterIirBandPass:   //バンドパスフィルタ
                    case GraphConvertType.enFilterIirNotch:      //ノッチフィルタ
                    case GraphConvertType.enFilterIirLowShelf:   //ローシェルフフィルタ
                    case GraphConvertType.enFilterIirHiShelf:    //ハイシェルフフィルタ
                    case GraphConvertType.enFilterIirPeaking:    //ピーキングフィルタ
                    case GraphConvertType.enFilterIirAllPass:    //オールパスフィルタ

                        // A null settings object is reported as GraphError.NullData with a sub
                        // code that tells the three kinds apart (enSub00 IIR, enSub01 FIR, enSub02
                        // Extra). The following return false is reached only if ThrowException
                        // returns.
                        FilterIir FilterIir = GraphConvertInfo.GetFilterIir(Type);
                        if (FilterIir == null)
                        {
                            DstData = null;
                            UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);

                            return false;
                        }

                        // The helper writes into DstDataX/DstDataY, which this method owns and
                        // disposes. It must not keep references to them.
                        result = Convert_FilterIir(
                            Type,
                            FilterIir,
                            SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent);

                        break;

                    #endregion

                    #region FIRフィルタ

                    case GraphConvertType.enFilterFirLowPass:    //ローパスフィルタ 
                    case GraphConvertType.enFilterFirHiPass:     //ハイパスフィルタ
                    case GraphConvertType.enFilterFirBandPass:   //バンドパスフィルタ
                    case GraphConvertType.enFilterFirNotch:      //ノッチフィルタ

                        FilterFir FilterFir = GraphConvertInfo.GetFilterFir(Type);
                        if (FilterFir == null)
                        {
                            DstData = null;
                            UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub01);

                            return false;
                        }

                        result = Convert_FilterFir(
                            Type,
                            FilterFir,
                            SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent);

                        break;

                    #endregion

                    case GraphConvertType.enFilterExtra:    //任意のフィルタ

                        // Only this branch reads ExtraType. For the IIR and FIR types the string
                        // is ignored.
                        FilterExtra FilterExtra = GraphConvertInfo.GetFilterExtra(ExtraType);
                        if (FilterExtra == null)
                        {
                            DstData = null;
                            UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub02);

                            return false;
                        }

                        result = Convert_FilterExtra(
                            Type,
                            FilterExtra,
                            SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent);

                        break;

                    // Types that are not filter types are rejected with NotCompatibleType before
                    // anything is computed.
                    default:

                        DstData = null;
                        UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub03);

                        return false;
                }

                // A false result from any helper is turned into the conversion error for this Type
                // with sub code enSub04. The array copy below therefore runs only after a
                // successful filter run.
                UtilityError.ThrowException(result, GetConvertError(Type), ExceptSubCode.enSub04);

                double[] DstDataX_Doubles;

                // The X and Y arrays are taken separately. SetDataRef below receives them as the
                // point coordinates of a normal, linear graph.
                result = DstDataX.GetArray(out DstDataX_Doubles);
                UtilityError.ThrowException(result, GraphError.GetArray, ExceptSubCode.enSub05);

                double[] DstDataY_Doubles;

                result = DstDataY.GetArray(out DstDataY_Doubles);
                UtilityError.ThrowException(result, GraphError.GetArray, ExceptSubCode.enSub06);

                DstData = new GraphData();
                result = DstData.SetDataRef(DstDataX_Doubles, DstDataY_Doubles,
                    GraphType.enGraphNormal, DataType.enDataNormal);
                UtilityError.ThrowException(result, GraphError.SetDataRef, ExceptSubCode.enSub07);

                return true;
            }
            catch (Exception ex)
            {
                // DstData is cleared first, so callers never see a partially built graph even when
                // the exception is rethrown.
                DstData = null;

                // A UtilityException already carries the precise error and sub code from the
                // failing step. It is rethrown unchanged with "throw;" to keep its stack trace.
                // Any other exception is passed as the inner exception with this Type's conversion
                // error and enSub08.
                if (ex is UtilityException)
                { throw; }

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub08, ex);

                return false;
            }
            finally
            {
                // Each buffer is disposed only if its allocation happened. A failure in the first
                // new MassBuffer() leaves DstDataY null.
                if (DstDataX != null)
                { DstDataX.Dispose(); }

                if (DstDataY != null)
                { DstDataY.Dispose(); }
            }
        }

        #region 伝達関数フィルタ周波数特性データ取得

        //伝達関数フィルタの周波数特性
        public static bool GetFreqCurve(GraphConvertType Type, string ExtraType,
            out GraphData Gain, out GraphData Phase, EventHandler MessageEvent)
        {
            try
            {
                bool result = false;

                // GetFreqCurve mirrors Convert_Filter's dispatch, but it asks each filter kind for
                // its gain and phase curves instead of filtering data. No input samples are
                // involved, so the curves depend only on the stored filter settings.
                switch (Type)
                {
                    #region IIRフィルタ

                    case GraphConvertType.enFilterIirLowPass:    //ローパスフィルタ
                    case GraphConvertType.enFilterIirHiPass:     //ハイパスフィルタ
                    case GraphConvertType.enFilterIirBandPass:   //バンドパスフィルタ
                    case GraphConvertType.enFilterIirNotch:      //ノッチフィルタ
                    case GraphConvertType.enFilterIirLowShelf:   //ローシェルフフィルタ
                    case GraphConvertType.enFilterIirHiShelf:    //ハイシェルフフィルタ
                    case GraphConvertType.enFilterIirPeaking:    //ピーキングフィルタ
                    case GraphConvertType.enFilterIirAllPass:    //オールパスフィルタ

                        FilterIir FilterIir = GraphConvertInfo.GetFilterIir(Type);
                        if (FilterIir == null)
                        {
                            Gain = null;
                            Phase = null;
                            UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);

                            return false;
                        }

                        // The IIR helper fills Gain and Phase itself. On its failure paths it sets
                        // both to null or rethrows.
                        result = GetIirFreqCurv(Type, FilterIir, out Gain, out Phase, MessageEvent);

                        break;

                    #endregion

                    #region FIRフィルタ

                    case GraphConvertType.enFilterFirLowPass:    //ローパスフィルタ 
                    case GraphConvertType.enFilterFirHiPass:     //ハイパスフィルタ
                    case GraphConvertType.enFilterFirBandPass:   //バンドパスフィルタ
                    case GraphConvertType.enFilterFirNotch:      //ノッチフィルタ

                        FilterFir FilterFir = GraphConvertInfo.GetFilterFir(Type);
                        if (FilterFir == null)
                        {
                            Gain = null;
                            Phase = null;
                            UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub01);

                            return false;
                        }

                        result = GetFirFreqCurve(Type, FilterFir, out Gain, out Phase, MessageEvent);

                        break;

                    #endregion

                    case GraphConvertType.enFilterExtra:    //任意のフィルタ

                        FilterExtra FilterExtra = GraphConvertInfo.GetFilterExtra(ExtraType);
                        if (FilterExtra == null)
                        {
                            Gain = null;
                            Phase = null;
                            UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub02);

                            return false;

                        }

                        // The extra-filter helper is not given Type, because the filter is
                        // identified only by the FilterExtra found from ExtraType.
                        result = GetExtraFreqCurve(FilterExtra, out Gain, out Phase, MessageEvent);

                        break;

                    default:

                        Gain = null;
                        Phase = null;
                        UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub03);

                        return false;
                }

                // Checks the combined result once, after the switch. A helper that returns false
                // without throwing is reported as this Type's conversion error with enSub04.
                UtilityError.ThrowException(result, GetConvertError(Type), ExceptSubCode.enSub04);

                return true;
            }
            catch (Exception ex)
            {
                // Both outputs are nulled before the rethrow check, so a caller that catches the
                // exception never holds half-built curves.
                Gain = null;
                Phase = null;

                if (ex is UtilityException)
                { throw; }

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub05, ex);

                return false;
            }
        }

        #endregion

        #endregion

        #region IIRフィルタ・使用者共通部分

        #region 変換処理

        //IIR型フィルタの変換処理
        private static bool Convert_FilterIir(
            GraphConvertType Type, FilterIir Filter,
            MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            // The resampled copies are temporary. They live only for one filtering pass and are
            // disposed in finally.
            MassBuffer ReSampling_X = null, ReSampling_Y = null;

            try
            {
                double Fs;
                double[] A, B;

                // The sampling rate used for the coefficients must match the rate of the data
                // being filtered. For that reason each branch resamples the source before
                // filtering.
                switch (Filter.SamplingType)
                {
                    case FilterSampling.enCutOff20:
                    case FilterSampling.enFix:

                        // For enCutOff20 and enFix, the rate starts from the filter's stored
                        // SamplingF and may be replaced by GetSamplingF according to the sampling
                        // type and cutoff. The data is then resampled at that rate.
                        Fs = Filter.SamplingF;
                        UtilityError.ThrowException(GetSamplingF(Filter.SamplingType, Filter.CutOff, ref Fs),
                            GraphError.GetSamplingF, ExceptSubCode.enSub00);

                        ReSampling_X = new MassBuffer();
                        ReSampling_Y = new MassBuffer();

                        UtilityError.ThrowException(UtilityGraph.ReSampling(Fs, SrcDataX, SrcDataY, ReSampling_X, ReSampling_Y, MessageEvent),
                            GraphError.ReSampling, ExceptSubCode.enSub01);

                        break;

                    default:
                        // For other sampling types the rate is measured from the spacing of the
                        // source X values by GetInterval. ReSampling is called with -1 instead of
                        // Fs; the measured Fs is still the rate used for the coefficients.
                        double Interval;
                        UtilityError.ThrowException(GetInterval(SrcDataX, out Fs, out Interval),
                            GraphError.GetInterval, ExceptSubCode.enSub02);

                        ReSampling_X = new MassBuffer();
                        ReSampling_Y = new MassBuffer();

                        UtilityError.ThrowException(UtilityGraph.ReSampling(-1, SrcDataX, SrcDataY, ReSampling_X, ReSampling_Y, MessageEvent),
                            GraphError.ReSampling, ExceptSubCode.enSub03);

                        break;
                }

                // The coefficients are computed only after Fs is settled, because GetIirFilterCoef
                // validates the cutoff against Fs and designs the filter at that rate.
                UtilityError.ThrowException(GetIirFilterCoef(Type, Filter, Fs, out A, out B, MessageEvent),
                    GraphError.GetIirFilterCoef, ExceptSubCode.enSub04);

                // The filter runs over the resampled data rather than the original source, and the
                // output is appended to the caller-owned destination buffers.
                UtilityError.ThrowException(GetIir(A, B, ReSampling_X, ReSampling_Y, DstDataX, DstDataY, MessageEvent),
                    GraphError.GetIir, ExceptSubCode.enSub03);

                return true;
            }
            catch (Exception ex)
            {
                // UtilityExceptions from the steps above pass through unchanged. Other exceptions
                // are reported as this Type's conversion error with enSub05.
                if (ex is UtilityException)
                { throw; }

                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub05, ex);

                return false;
            }
            finally
            {
                // Each resampling buffer is disposed only if it was allocated, because an
                // exception in GetSamplingF or GetInterval leaves both null.
                if (ReSampling_X != null)
                { ReSampling_X.Dispose(); }

                if (ReSampling_Y != null)
                { ReSampling_Y.Dispose(); }
            }
        }

        #endregion

        #region 共通処理

        //カットオフ周波数と使用サンプリング周波数、係数A、Bを取得する
        public static bool GetIirFilterCoef(GraphConvertType Type, FilterIir Filter, 
            double SamplingF, out double[] A, out double[] B, EventHandler MessageEvent)
        {
            try
            {
                // Shared by the conversion path and the frequency-curve path, so both use
                // identical A and B for the same filter and rate. The cutoff and rate strings are
                // only used in the error message. They are truncated to int first, so a cutoff of
                // 1000.7 is shown as GetStrFreq(1000).
                double cutoff = Filter.CutOff;          //カットオフ周波数
                //遮断周波数の最大値はサンプリング周波数の50％かつ、25％で注意メンセージ
                string strFreq = Utility.GetStrFreq((int)cutoff);         //遮断周波数
                string strFs = Utility.GetStrFreq((int)SamplingF);        //サンプリング周波数
                
                // Q, band width and gain are all read, though each filter shape uses only some of
                // them. Low/high pass and all-pass use Q, band-pass and notch use band width,
                // shelves use Q and gain, and peaking uses band width and gain.
                double q = Filter.Q;                    //q値
                double band_width = Filter.BandWidth;   //バンド幅
                double gain = Filter.Gain;          //ゲイン

                // A cutoff at or above half the sampling rate cannot be represented. With
                // SamplingF = 48000, a cutoff of 24000 is rejected here.
                if (cutoff >= SamplingF / 2)
                {
                    A = null;
                    B = null;

                    UtilityError.ThrowException(false, GraphError.SamplingFisTooLow(strFreq, strFs), ExceptSubCode.enSub00);
                    return false;
                }
                // Between a quarter and a half of the rate the filter is still designed, but a
                // warning is sent. With SamplingF = 48000, a cutoff of 12000 up to 23999.9 only
                // warns.
                if (cutoff >= SamplingF / 4)
                {
                    GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.FilterLowFreq, MessageEvent);
                }

                //フィルタ係数の計算
                switch (Type)
                {
                    // Each shape has its own designer and its own error code and sub code, so a
                    // failure points at the exact formula. Every designer fills A (denominator)
                    // and B (numerator) for use by GetIir and GetIirFreqCurve.
                    case GraphConvertType.enFilterIirLowPass:    //ローパスフィルタ
                        UtilityError.ThrowException(GetIirFilterLowPass(cutoff, q, SamplingF, out A, out B),
                            GraphError.GetIirFilterLowPass, ExceptSubCode.enSub01);
                        break;

                    case GraphConvertType.enFilterIirHiPass:    //ハイパスフィルタ
                        UtilityError.ThrowException(GetIirFilterHiPass(cutoff, q, SamplingF, out A, out B),
                            GraphError.GetIirFilterHiPass, ExceptSubCode.enSub02);
                        break;

                    case GraphConvertType.enFilterIirBandPass:    //バンドパスフィルタ
                        UtilityError.ThrowException(GetIirFilterBandPass(cutoff, band_width, SamplingF, out A, out B),
                            GraphError.GetIirFilterBandPass, ExceptSubCode.enSub03);
                        break;

                    case GraphConvertType.enFilterIirNotch:    //ノッチフィルタ
                        UtilityError.ThrowException(GetIirFilterNotch(cutoff, band_width, SamplingF, out A, out B),
                            GraphError.GetIirFilterNotch, ExceptSubCode.enSub04);
                        break;

                    case GraphConvertType.enFilterIirLowShelf:    //ローシェルフフィルタ
                        UtilityError.ThrowException(GetIirFilterLowShelf(cutoff, q, gain, SamplingF, out A, out B),
                            GraphError.GetIirFilterLowShelf, ExceptSubCode.enSub05);
                        break;

                    case GraphConvertType.enFilterIirHiShelf:    //ハイシェルフフィルタ
                        UtilityError.ThrowException(GetIirFilterHiShelf(cutoff, q, gain, SamplingF, out A, out B),
                            GraphError.GetIirFilterHiShelf, ExceptSubCode.enSub06);
                        break;

                    case GraphConvertType.enFilterIirPeaking:    //ピーキングフィルタ
                        UtilityError.ThrowException(GetIirFilterPeaking(cutoff, band_width, gain, SamplingF, out A, out B),
                            GraphError.GetIirFilterPeaking, ExceptSubCode.enSub07);
                        break;

                    case GraphConvertType.enFilterIirAllPass:    //オールパスフィルタ
                        UtilityError.ThrowException(GetIirFilterAllPass(cutoff, q, SamplingF, out A, out B),
                            GraphError.GetIirFilterAllPass, ExceptSubCode.enSub08);
                        break;

                    // Non-IIR types reaching here clear A and B and report NotCompatibleType.
                    default:
                        A = null;
                        B = null;
                        UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub09);
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;

                // As elsewhere, UtilityExceptions pass through untouched. Unexpected exceptions
                // become GetIirFilterCoef with enSub10 after A and B are cleared.
                if (ex is UtilityException)
                { throw; }

                UtilityError.ThrowException(false, GraphError.GetIirFilterCoef, ExceptSubCode.enSub10, ex);

                return false;
            }
        }

        #endregion

        #region 変換使用時

        //係数Aと係数Bを用いてフィルタ処理を行う(変換使用時)
        private static bool GetIir(double[] A, double[] B,
            MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY,
            EventHandler MessageEvent)
        {
            try
            {

                // Sends an initial progress step before the per-sample progress in the loop. The
                // finally block always sends ProgressEnd, even when validation fails.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // Both inputs must be non-empty and the same length, because the loop indexes X
                // and Y with one counter. The destination buffers must already exist because
                // points are appended to them.
                if (A == null || B == null ||
                    SrcDataX == null || SrcDataX.Length == 0 ||
                    SrcDataY == null || SrcDataY.Length == 0 ||
                    DstDataX == null || DstDataY == null ||
                    SrcDataX.Length != SrcDataY.Length)
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // The filter order is taken from B's length. A is read up to index B.Length - 1,
                // so A must have at least as many entries as B. A[0] must be non-zero because
                // every coefficient is divided by it.
                int Num_A = B.Length;

                // The feed-forward delay line gets B[i] / A[0] for i = 0..Num_A-1.
                Delays dl_x = new Delays(Num_A);

                for (int ix_t = 0; ix_t < Num_A; ix_t++)
                { dl_x.Coef[ix_t] = B[ix_t] / A[0]; }

                // The feedback delay line gets one coefficient fewer: A[1]/A[0] ..
                // A[Num_A-1]/A[0]. The leading A[0] term has been normalised away.
                Delays dl_y = new Delays(Num_A - 1);

                for (int iy_t = 1; iy_t < Num_A; iy_t++)
                { dl_y.Coef[iy_t - 1] = A[iy_t] / A[0]; }

                // y holds the previous output. At the first sample it is 0.0, so the feedback line
                // is fed from an initial zero.
                double y = 0.0;

                for (int it = 0; it < SrcDataX.Length; it++)
                {
                    // Difference equation: the output is the weighted input history minus the
                    // weighted output history. Each call pushes the current input sample, or the
                    // previous output, into its delay line.
                    y = dl_x.Set(SrcDataY[it]) - dl_y.Set(y);

                    DstDataX.Add(SrcDataX[it]);
                    DstDataY.Add(y);

                    // X values are copied unchanged, so the output keeps the resampled time axis
                    // and only Y is filtered.
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, it, MessageEvent);
                }

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException)
                { throw; }

                UtilityError.ThrowException(false, GraphError.GetIir, ExceptSubCode.enSub01, ex);

                return false;
            }
            finally
            {
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        #endregion

        #region 周波数特性取得時

        //係数Aと係数Bから周波数特性を求める
        public static bool GetIirFreqCurv(GraphConvertType Type, FilterIir Filter,
            out GraphData Gain, out GraphData Phase, EventHandler MessageEvent)
        {
            // Builds gain and phase graphs for an IIR filter at the rate its settings resolve to,
            // independent of any input data.
            MassBuffer Freq = null, DstGain = null, DstPhase = null;
            try
            {
                //サンプリング周波数
                double SamplingF = Filter.SamplingF;

                // The same GetSamplingF adjustment as in conversion is applied, so the curve
                // describes the filter at the rate it would run at. Unlike Convert_FilterIir, this
                // path always uses the stored rate and never a rate measured from data.
                UtilityError.ThrowException(GetSamplingF(Filter.SamplingType, Filter.CutOff, ref SamplingF),
                    GraphError.GetSamplingF, ExceptSubCode.enSub00);

                double[] A, B;

                UtilityError.ThrowException(GetIirFilterCoef(Type, Filter, SamplingF, out A, out B, MessageEvent),
                    GraphError.GetIirFilterCoef, ExceptSubCode.enSub01);

                //周波数特性作成
                Freq = new MassBuffer();
                DstGain = new MassBuffer();
                DstPhase = new MassBuffer();

                // Fills Freq in Hz, DstGain as a linear magnitude ratio and DstPhase in degrees,
                // point by point.
                UtilityError.ThrowException(GetIirFreqCurve(SamplingF, A, B,
                    Freq, DstGain, DstPhase, MessageEvent),
                    GraphError.GetIirFreqCurve, ExceptSubCode.enSub02);

                //両対数
                double[] Freq_Doubles;
                UtilityError.ThrowException(Freq.GetArray(out Freq_Doubles),
                    GraphError.GetArray, ExceptSubCode.enSub03);

                double[] Gain_Doubles;
                UtilityError.ThrowException(Freq.GetArray(out Gain_Doubles),
                    GraphError.GetArray, ExceptSubCode.enSub04);

                double[] Gain_DoublesLog;
                UtilityError.ThrowException(DstGain.GetArray(out Gain_DoublesLog),
                    GraphError.GetArray, ExceptSubCode.enSub05);

                double[] Phase_Doubles;
                UtilityError.ThrowException(DstPhase.GetArray(out Phase_Doubles),
                    GraphError.GetArray, ExceptSubCode.enSub06);

                // Converts to log-log form. Frequency becomes log10(Hz) and gain becomes decibels,
                // so a gain of 0.5 gives 20*log10(0.5) ≈ -6.02 dB.
                for (int i = 0; i < Freq_Doubles.Length; i++)
                {
                    // Log10 of zero or a negative value is not finite, so any non-positive value
                    // stops the conversion with LogMinusErr instead of producing -Infinity or NaN.
                    if (Freq_Doubles[i] <= 0d||Gain_Doubles[i] <= 0d || Gain_DoublesLog[i] <= 0d)
                    {
                        UtilityError.ThrowException(false, GraphError.LogMinusErr, ExceptSubCode.enSub07);
                    }
                    Freq_Doubles[i] = Math.Log10(Freq_Doubles[i]);
                    Gain_Doubles[i] = Math.Log10(Gain_Doubles[i]);
                    Gain_DoublesLog[i] = Math.Log10(Gain_DoublesLog[i]) * 20;
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Freq_Doubles.Length, i, MessageEvent);
                }

                // Gain pairs the log frequency with the dB values under a log-X graph type.
                Gain = new GraphData();
                UtilityError.ThrowException(Gain.SetDataRef(Freq_Doubles, Gain_DoublesLog,
                    GraphType.enGraphLogX, DataType.enDataNormal),
                    GraphError.SetDataRef, ExceptSubCode.enSub08);

                // Phase keeps its values in degrees, not logged, against a log-X axis.
                Phase = new GraphData();
                UtilityError.ThrowException(Phase.SetDataRef(Gain_Doubles, Phase_Doubles,
                    GraphType.enGraphLogX, DataType.enDataNormal),
                    GraphError.SetDataRef, ExceptSubCode.enSub09);

                return true;
            }
            catch (Exception ex)
            {
                // Outputs are nulled before the rethrow check. The buffers and progress are
                // cleaned up in finally whichever way the method leaves.
                Gain = null;
                Phase = null;

                if (ex is UtilityException)
                { throw; }

                UtilityError.ThrowException(false, GraphError.GetIirFreqCurve, ExceptSubCode.enSub10, ex);

                return false;
            }
            finally
            {
                if (Freq != null)
                { Freq.Dispose(); }

                if (DstGain != null)
                { DstGain.Dispose(); }

                if (DstPhase != null)
                { DstPhase.Dispose(); }

                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        //係数Aと係数Bから周波数特性を求める
        private static bool GetIirFreqCurve(double SamplingF, double[] A, double[] B,
            MassBuffer Freq, MassBuffer Gain, MassBuffer Phase,
            EventHandler MessageEvent)
        {
            try
            {
                // Sweeps normalised angular frequency and records each point in Hz using
                // SamplingF. A zero rate is rejected because the Hz conversion would collapse
                // every point to 0.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                if (DoubleUtil.Eq(SamplingF, 0.0))
                {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                // With 314 steps of 0.01, the sweep covers 0.01 to 3.13 rad/sample, just under π,
                // which is the Nyquist limit.
                int GCurve_Num = 314;

                for (int i = 1; i < GCurve_Num; i++)
                {
                    // Starting at i = 1 skips ω = 0, whose frequency of 0 Hz could not be shown on
                    // the log axis used later.
                    double w = (double)(i) * 0.01;  //0.01[rad/s]から周波数特性作成

                    double frq_Gain, frq_Phase;

                    // Each point is evaluated by the overload that takes a single ω.
                    UtilityError.ThrowException(GetIirFreqCurve(w, A, B, out frq_Gain, out frq_Phase),
                        GraphError.GetIirFreqCurve, ExceptSubCode.enSub01);

                    /*  ω=2πf
                    ● 周波数が重要なので2πで割る
                    */
                    double t_freq = w / (2 * Math.PI / SamplingF);

                    Freq.Add(t_freq);
                    Gain.Add(frq_Gain);
                    Phase.Add(frq_Phase);

                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, GCurve_Num, i, MessageEvent);
                }

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException)
                { throw; }

                UtilityError.ThrowException(false, GraphError.GetIirFreqCurve, ExceptSubCode.enSub02, ex);

                return false;
            }
            finally
            {
                // ProgressEnd is sent here as well as by the calling method, so listeners may
                // receive it twice per curve.
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd,0, 0, MessageEvent);
            }
        }

        //伝達関数の分母、分子の係数A、Bから周波数伝達特性を求める
        private static bool GetIirFreqCurve(
            double Omega, double[] A, double[] B, out double Gain, out double Phase)
        {
            try
            {
                // Empty coefficient arrays give no transfer function, so both outputs are zeroed
                // and NullData is reported.
                if (A == null || A.Length == 0 || B == null || B.Length == 0)
                {
                    Gain = 0.0;
                    Phase = 0.0; ;
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00);
                    return false;
                }

                double ReB = 0, ImB = 0;
                double ReA = 0, ImA = 0;

                // Sums the real and imaginary parts of Σ A[i]·e^{iω}. The i = 0 term has no
                // imaginary part because sin(0) = 0, which is why the sine term starts at i = 1.
                for (int i = 0; i < A.Length; i++)
                {
                    ReA = ReA + A[i] * Math.Cos(i * Omega);
                    if (i >= 1)
                    {
                        ImA = ImA + A[i] * Math.Sin(i * Omega);
                    }
                }
                for (int i = 0; i < B.Length; i++)
                {
                    ReB = ReB + B[i] * Math.Cos(i * Omega);
                    if (i >= 1)
                    {
                        ImB = ImB + B[i] * Math.Sin(i * Omega);
                    }
                }

                // The magnitude is |B| / |A| evaluated at ω. An A whose sums are both zero makes
                // the denominator zero.
                Gain = Math.Sqrt((ReB * ReB + ImB * ImB) / (ReA * ReA + ImA * ImA));

                // H(e^{jω}) = B(e^{-jω}) / A(e^{-jω}). Here the sine sums were added with a plus
                // sign, which conjugates both polynomials, so the phase of H is arg A - arg B
                // rather than arg B - arg A.
                double PhaseA = Math.Atan2(ImA, ReA);
                double PhaseB = Math.Atan2(ImB, ReB);
                Phase = PhaseA - PhaseB;

                // Radians to degrees. Each Atan2 lies in (-π, π], so the difference lies in
                // (-360°, 360°) and is not wrapped.
                Phase = Phase * (180 / Math.PI);

                return true;
            }
            catch (Exception ex)
            {
                Gain = 0.0;
                Phase = 0.0;

                if (ex is UtilityException)
                { throw; }

                UtilityError.ThrowException(false, GraphError.GetIirFreqCurve, ExceptSubCode.enSub01, ex);

                return false;
            }
        }

        #endregion

        #region 実験定常データ製作 s=1/delta_t

        //Fs = 1/delta_t を任意としてa、b係数を計算し、その係数を基に周波数を計算
        private static bool GetIirFilterA_1(double DeltaT, out double[] A, out double[] B, EventHandler MessageEvent)
        {
            try
            {
                // DeltaT is the sample interval in seconds. Values below EPS are rejected before 1
                // / DeltaT is taken.
                if (DeltaT < DoubleUtil.EPS)
                {
                    A = null;
                    B = null;
                    UtilityError.ThrowException(false, GraphError.DeltaT, ExceptSubCode.enSub00);

                    return false;
                }

                // If CheckFs rejects the rate 1/DeltaT against 40000, the interval is replaced by
                // 0.000025 s, which is 40000 samples per second, and a warning is sent instead of
                // failing.
                if (!CheckFs(40000, 1 / DeltaT))
                {
                    DeltaT = 0.000025;
                    GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.ConvertLowFreq, MessageEvent);
                }

                // Two third-order factors multiply to a sixth-order polynomial, so each array
                // holds seven coefficients.
                A = new double[7];  //サンプル値数に合わせて領域確保
                B = new double[7];  //サンプル値数に合わせて領域確保

                // Bilinear-transform prewarping: each analog corner ω becomes (2/Δt)·tan(ω·Δt) so
                // that it lands at the same frequency after discretisation.
                double T1 = 2.0 / DeltaT * Math.Tan(64.71365764651819 * DeltaT);	//prewarp周波数 S1
                double T2 = 2.0 / DeltaT * Math.Tan(338.2007743794732 * DeltaT);	//prewarp周波数 S2
                double T3 = 2.0 / DeltaT * Math.Tan(2318.062561129382 * DeltaT);   //prewarp周波数 S3
                double T4 = 2.0 / DeltaT * Math.Tan(38309.26254347977 * DeltaT);   //prewarp周波数 S4
                // Each Tnn is (Δt·T + 2)/(Δt·T - 2), the factor that one analog corner contributes
                // to the discrete polynomial.
                double T11 = (DeltaT * T1 + 2.0) / (DeltaT * T1 - 2.0);
                double T22 = (DeltaT * T2 + 2.0) / (DeltaT * T2 - 2.0);
                double T33 = (DeltaT * T3 + 2.0) / (DeltaT * T3 - 2.0);
                double T44 = (DeltaT * T4 + 2.0) / (DeltaT * T4 - 2.0);

                //Aに2回掛けられているp値を予め合成しておく
                double shiT1 = 2.0 * T11 + T22;
                double shiT2 = 2.0 * T11 * T22 + T11 * T11;
                double shiT3 = T11 * T11 * T22;
                double dT1 = 2.0 * T44 + T33;
                double dT2 = 2.0 * T44 * T33 + T44 * T44;
                double dT3 = T44 * T44 * T33;

                // Common scale factor holding each corner's (Δt·T - 2) term. T1 and T4 appear
                // twice, matching their squared factors.
                double shiX = (DeltaT * T1 - 2.0) * (DeltaT * T1 - 2.0) * (DeltaT * T2 - 2.0) * (DeltaT * T3 - 2.0) * (DeltaT * T4 - 2.0) * (DeltaT * T4 - 2.0);

                //A係数の配列 A[0]〜A[6]
                A[0] = shiX * (shiT3 * dT3);                                                                        // A[0]
                A[1] = shiX * (shiT3 * dT2 + shiT2 * dT3);                                                          // A[1]
                A[2] = shiX * (shiT3 * dT1 + shiT2 * dT2 + shiT1 * dT3);                                            // A[2]
                A[3] = shiX * (shiT3 + shiT2 * dT1 + shiT1 * dT2 + dT3);                                            // A[3]
                A[4] = shiX * (shiT2 + shiT1 * dT1 + dT2);                                                          // A[4]
                A[5] = shiX * (shiT1 + dT1);                                                                        // A[5]
                A[6] = shiX * (1.0);                                                                                // A[6]

                //B係数の共通係数
                double shiXT = 16 * DeltaT * DeltaT;

                //B係数の配列 B[0]〜B[6]
                B[0] = shiXT * T4 * T4 * 1.0;
                B[1] = shiXT * T4 * T4 * (-2.0);
                B[2] = shiXT * T4 * T4 * (-1.0);
                B[3] = shiXT * T4 * T4 * (4.0);
                B[4] = shiXT * T4 * T4 * (-1.0);
                B[5] = shiXT * T4 * T4 * (-2.0);
                B[6] = shiXT * T4 * T4 * (1.0);

                // Dividing by the original A[0] makes A[0] equal to 1, the normalised form GetIir
                // expects. B is divided by the same value, so the transfer function is unchanged.
                double oB = A[0];

                for (int i = 0; i < A.Length; i++) A[i] = A[i] / (oB);
                for (int i = 0; i < B.Length; i++) B[i] = B[i] / (oB);

                //周波数特性の中心値を使って値を調整する
                double frq_Gain, frq_Phase;

                // ω = 2π·1000·Δt is 1000 Hz in rad/sample. At Δt = 1/48000 that is about 0.1309.
                UtilityError.ThrowException(GetIirFreqCurve(2.0 * 1000 * Math.PI * DeltaT, A, B, out frq_Gain, out frq_Phase),
                    GraphError.GetIirFreqCurve, ExceptSubCode.enSub01);

                // Scaling B by 1 / gain makes the filter's magnitude exactly 1 (0 dB) at 1000 Hz.
                for (int i = 0; i < B.Length; i++) B[i] = B[i] / (frq_Gain);
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;

                if (ex is UtilityException)
                { throw; }

                UtilityError.ThrowException(false, GraphError.GetIirFilterA_1, ExceptSubCode.enSub02, ex);

                return false;
            }
        }

        #endregion

        #endregion
    }
}
