/*
 * Turns sampled curves held in MassBuffer pairs into new curves, covering FIR and
 * custom-coefficient filtering, filter frequency-response plots, running sums and differences, and
 * point-by-point arithmetic between graphs. Each public entry point creates temporary MassBuffers,
 * calls a private overload of the same name that appends X/Y samples to them, copies the buffers
 * out as arrays and wraps them in a GraphData through SetDataRef. Every method reports failure
 * through UtilityError.ThrowException with its own GraphError and sub-code. A UtilityException is
 * always rethrown unchanged, so the innermost error code reaches the caller. Progress goes to
 * MessageEvent as Mes_Progress while working and Mes_ProgressEnd from finally blocks, so the end
 * message is sent even when an error escapes.
 */
using System;
using System.Collections.Generic;
using BradeRo;

namespace LanreNia {
    public static partial class Utility_GraphConvert {
//--------フィルターを適用させる--------//
        /// <summary>
        /// FIR フィルター
        /// </summary>
        private static bool GetFir(double[] A, MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent) {
            // Applies the coefficients A to SrcDataY in sample order and appends one output point
            // per input point, keeping the source X values unchanged, so DstDataX/DstDataY grow by
            // exactly SrcDataX.Length entries.
            try {
//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

//check
                if (A == null || SrcDataX == null || SrcDataX.Length == 0 ||
                    SrcDataY == null || SrcDataY.Length == 0 || DstDataX == null || DstDataY == null ||
                    SrcDataX.Length != SrcDataY.Length) {

                    // Raised when coefficients or buffers are missing, the source is empty, or X
                    // and Y lengths differ; the per-index reads below rely on X and Y having equal
                    // length.
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

//Delays init
                var DelayList = new Delays(A.Length);
                // The Delays object is sized to the number of coefficients and loaded with them
                // before any sample is pushed, so every Set call below sees the full coefficient
                // set.
                for (int i = 0; i < A.Length; i++) {
                    DelayList.Coef[i] = A[i];
                }


//Filter
                double DstY;
                for (int i = 0; i < SrcDataX.Length; i++) {
                    // Samples must be fed strictly in index order, because the Delays object
                    // carries earlier inputs from one Set call to the next; each call's return
                    // value is the filtered output for that sample.
                    DstY = DelayList.Set(SrcDataY[i]);
                    DstDataX.Add(SrcDataX[i]);
                    DstDataY.Add(DstY);

//prog
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                }
                return true;
            }
            catch (Exception ex) {
                // Errors already raised through UtilityError pass through untouched; only
                // unexpected exceptions are wrapped as GraphError.GetFir with sub-code enSub01.
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetFir, ExceptSubCode.enSub01, ex);
                return false;
            }
            finally {
//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// FIR フィルター 周波数 ゲイン カーブを得る
        /// </summary>
        public static bool GetFirFreqCurve(GraphConvertType Type, FilterFir Filter, out GraphData Gain, out GraphData Phase, EventHandler MessageEvent) {
            // The buffers are declared outside the try so that the finally block can dispose
            // whichever of them were created, even if a later step throws.
            MassBuffer DstCurveFreq = null, DstCurveGain = null, DstCurvePhase = null;

            try {
//Fs
                var DstSamplingF = Filter.SamplingF;
                // With the enCutOff20 setting, the sampling rate is worked out from the cutoff;
                // otherwise the filter's own SamplingF is kept, and a non-positive result is
                // rejected before any coefficients are computed.
                UtilityError.ThrowException(GetSamplingF(Filter.SamplingType, Filter.CutOff, ref DstSamplingF),
                                            GraphError.GetSamplingF, ExceptSubCode.enSub00, null);

//Filter Coef
                double[] Coef;
                // The coefficients come from GetFirFilterCoef for the chosen convert type at the
                // sampling rate just resolved, so Type and the rate together decide the filter
                // shape.
                UtilityError.ThrowException(GetFirFilterCoef(Type, Filter, DstSamplingF, out Coef, MessageEvent),
                                            GraphError.GetFirFilterCoef, ExceptSubCode.enSub01, null);

//Filter Curve
                DstCurveFreq = new MassBuffer();
                DstCurveGain = new MassBuffer();
                DstCurvePhase = new MassBuffer();
                // The buffer-filling overload samples 313 points of the response; frequency, gain
                // and phase buffers receive one entry per point at matching indices.
                UtilityError.ThrowException(GetFirFreqCurve(DstSamplingF, Coef, DstCurveFreq, DstCurveGain, DstCurvePhase, MessageEvent),
                                            GraphError.GetFirFreqCurve, ExceptSubCode.enSub02, null);

                double[] CurveFreq, CurveFreqBack;
                UtilityError.ThrowException(DstCurveFreq.GetArray(out CurveFreq),
                                            GraphError.GetArray, ExceptSubCode.enSub03, null);
                // The frequency buffer is read out a second time to get X values for the phase
                // graph; both arrays are log-converted in the loop below and handed to separate
                // GraphData objects.
                UtilityError.ThrowException(DstCurveFreq.GetArray(out CurveFreqBack),
                                            GraphError.GetArray, ExceptSubCode.enSub04, null);
                double[] CurveGain;
                UtilityError.ThrowException(DstCurveGain.GetArray(out CurveGain),
                                            GraphError.GetArray, ExceptSubCode.enSub05, null);
                double[] CurvePhase;
                UtilityError.ThrowException(DstCurvePhase.GetArray(out CurvePhase),
                                            GraphError.GetArray, ExceptSubCode.enSub06, null);

//log
                for (int i = 0; i < CurveFreq.Length; i++) {
                    // A log needs strictly positive input, so a zero or negative frequency or gain
                    // (for example a gain of 0 at an exact null of the filter) raises LogMinusErr
                    // instead of yielding infinity or NaN.
                    if (CurveFreq[i] <= 0.0 || CurveFreqBack[i] <= 0.0 || CurveGain[i] <= 0.0) {
                        UtilityError.ThrowException(false, GraphError.LogMinusErr, ExceptSubCode.enSub07, null);
                    }
                    CurveFreq[i] = Math.Log10(CurveFreq[i]);
                    CurveFreqBack[i] = Math.Log10(CurveFreqBack[i]);
                    // Gain becomes decibels: a magnitude of 0.5 gives 20 × log10(0.5) ≈ −6.02 dB,
                    // and a magnitude of 1 gives 0 dB.
                    CurveGain[i] = Math.Log10(CurveGain[i]) * 20.0;   //最後に出力する値からlog10を2回掛け算できないのでここでする

//prog
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, CurveFreq.Length, i, MessageEvent);
                }

//Gain
                Gain = new GraphData();
                // Both graphs use enGraphLogX; the X values are already log10 of the frequency in
                // Hz, and Y is dB for gain and degrees for phase.
                UtilityError.ThrowException(Gain.SetDataRef(CurveFreq, CurveGain,
                                                            GraphType.enGraphLogX, DataType.enDataNormal),
                                            GraphError.SetDataRef, ExceptSubCode.enSub08, null);

//Phase
                Phase = new GraphData();
                UtilityError.ThrowException(Phase.SetDataRef(CurveFreqBack, CurvePhase,
                                                            GraphType.enGraphLogX, DataType.enDataNormal),
                                            GraphError.SetDataRef, ExceptSubCode.enSub09, null);
                return true;
            }
            catch (Exception ex) {
                // The out parameters are cleared before the exception leaves, so a caller never
                // receives a partly built Gain or Phase.
                Gain = null;
                Phase = null;

                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetFirFreqCurve, ExceptSubCode.enSub10, ex);
                return false;
            }
            finally {
                // The temporary buffers are disposed on every path; the arrays taken from them by
                // GetArray are what the output graphs hold.
                DstCurveFreq?.Dispose();
                DstCurveGain?.Dispose();
                DstCurvePhase?.Dispose();

//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// FIR フィルター 周波数 ゲイン カーブを得る
        /// </summary>
        private static bool GetFirFreqCurve(double SamplingF, double[] A, MassBuffer Freq, MassBuffer Gain, MassBuffer Phase, EventHandler MessageEvent) {
            try {
//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

//check
                if (DoubleUtil.Eq(SamplingF, 0.0)) {
                    // A sampling rate equal to zero would make the frequency conversion below
                    // divide by zero, so it is rejected before any point is computed.
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

//point
                int Point = 314;

//freq
                for (int i = 1; i < Point; i++) {   //0回目は省略　ゲインが無限大になる
                    // The normalised angular frequency rises in steps of 0.01 rad/sample from 0.01
                    // to 3.13, which stays just below π, the Nyquist limit.
                    double w = i * 0.01;   //freqの計算
                    double DstGain, DstPhase;
                    // Each point's gain and phase come from the single-frequency overload; it
                    // fails when the coefficient array is null or empty.
                    UtilityError.ThrowException(GetFirFreqCurve(w, A, out DstGain, out DstPhase),
                                                GraphError.GetFirFreqCurve, ExceptSubCode.enSub01, null);

                    // Converts radians per sample to Hz as w × Fs / 2π; with Fs = 1000 and w = 1.0
                    // (i = 100) the point lands at about 159.15 Hz.
                    double DstFreq = w / (Math.PI * 2.0 / SamplingF);

//set
                    Freq.Add(DstFreq);
                    Gain.Add(DstGain);
                    Phase.Add(DstPhase);

//prog
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, Point, i, MessageEvent);
                }
                return true;
            }
            catch (Exception ex) {
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetFirFreqCurve, ExceptSubCode.enSub02, ex);
                return false;
            }
            finally {
//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// FIR フィルター 周波数 ゲイン カーブを得る
        /// </summary>
        private static bool GetFirFreqCurve(double Omega, double[] A, out double Gain, out double Phase) {
            try {
//check
                if (A == null || A.Length == 0) {
                    // The out values have to be set before returning, so they are zeroed even on
                    // the error path.
                    Gain = 0.0;
                    Phase = 0.0;
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

//Gain,Phase
                double Hr = 0.0;
                double Hi = 0.0;
                // Sums A[i]·cos(iω) into the real part and A[i]·sin(iω) into the imaginary part
                // across all taps. With A = {0.5, 0.5} and ω = π/2, Hr = 0.5 and Hi = 0.5.
                for (int i = 0; i < A.Length; i++) {
                    Hr = Hr + A[i] * Math.Cos(i * Omega);
                    Hi = Hi + A[i] * Math.Sin(i * Omega);
                }
                // The gain is the magnitude of the sum; in the example above, √(0.25 + 0.25) ≈
                // 0.707.
                Gain = Math.Sqrt(Hr * Hr + Hi * Hi);
                // Atan2 keeps the correct quadrant and the result is converted to degrees, in the
                // range −180 to 180; the example above gives 45°.
                Phase = Math.Atan2(Hi, Hr) * 180 / System.Math.PI;
                return true;
            }
            catch (Exception ex) {
                Gain = 0.0;
                Phase = 0.0;
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetFirFreqCurve, ExceptSubCode.enSub01, ex);
                return false;
            }
        }

        /// <summary>
        /// サンプリング周波数を得る
        /// </summary>
        public static bool GetSamplingF(FilterSampling Type, double CutOff, ref double SmplingF) {
            // With enCutOff20 the rate is twenty times the cutoff, so a cutoff of 50 becomes 1000;
            // the value passed in is overwritten.
            if (Type == FilterSampling.enCutOff20) {
                SmplingF = CutOff * 20.0;
            }
            else if (Type != FilterSampling.enFix) {
            // enFix skips both branches and keeps the rate passed in through ref; any other
            // sampling type is reported as GraphError.SamplingType.
            UtilityError.ThrowException(false,GraphError.SamplingType,ExceptSubCode.enSub00,null);
                return false;
            }

            // Runs for both accepted sampling types, so a fixed rate of zero, or a negative cutoff
            // under enCutOff20, is rejected here.
            if (SmplingF <= 0) {
                UtilityError.ThrowException(false,GraphError.MinusSamplingF,ExceptSubCode.enSub01,null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Filter 用のGraph化
        /// </summary>
        private static bool Convert_FilterExtra(GraphConvertType Type, FilterExtra Filter, MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent) {
            MassBuffer CnvSrcFix_DataX = null;
            MassBuffer CnvSrcFix_DataY = null;
            try {
//Fs
                var DstSamplingF = Filter.SamplingF;
                // The test accepts only a strictly positive rate; a value equal to zero within
                // DoubleUtil.Eq tolerance is treated like a negative one.
                if (DstSamplingF < 0 || DoubleUtil.Eq(DstSamplingF,0.0)) {
                    UtilityError.ThrowException(false,GraphError.MinusSamplingF,ExceptSubCode.enSub00,null);
                    return false;
                }

                CnvSrcFix_DataX = new MassBuffer();
                CnvSrcFix_DataY = new MassBuffer();
                // The source is resampled to the filter's rate into temporary buffers, so that the
                // filter runs on samples spaced 1/Fs apart; the original buffers are left as they
                // were.
                UtilityError.ThrowException(UtilityGraph.ReSampling(DstSamplingF,SrcDataX,SrcDataY,CnvSrcFix_DataX,CnvSrcFix_DataY,MessageEvent),
                                            GraphError.GetIirFilterCoef, ExceptSubCode.enSub01, null);

//Filter
                if (Filter.A != null && Filter.B != null) {
                    // Having both A and B selects the IIR path; the filter kind is chosen only by
                    // which coefficient arrays are non-null.
                    UtilityError.ThrowException(GetIir(Filter.A, Filter.B, CnvSrcFix_DataX, CnvSrcFix_DataY, DstDataX, DstDataY, MessageEvent),
                                                GraphError.GetIir, ExceptSubCode.enSub02, null);
                }
                else if (Filter.A != null) {
                    // Having only A selects the FIR path, which treats A as the complete tap list.
                    UtilityError.ThrowException(GetFir(Filter.A, CnvSrcFix_DataX, CnvSrcFix_DataY, DstDataX, DstDataY, MessageEvent),
                                                GraphError.GetFir, ExceptSubCode.enSub03, null);
                }
                else {
                    // A missing A, even when B is present, matches neither path and is reported as
                    // GraphError.FilterType.
                    UtilityError.ThrowException(false, GraphError.FilterType, ExceptSubCode.enSub04, null);
                    return false;
                }
                return true;
            }
            catch (Exception ex) {
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub05, ex);
                return false;
            }
            finally {
                // The resampled buffers exist only for the time of the call and are released
                // whether filtering succeeds or throws.
                CnvSrcFix_DataX?.Dispose();
                CnvSrcFix_DataY?.Dispose();
            }
        }

        /// <summary>
        /// Extra フィルター 周波数 ゲイン カーブを得る
        /// </summary>
        public static bool GetExtraFreqCurve(FilterExtra Filter, out GraphData Gain, out GraphData Phase, EventHandler MessageEvent) {
            MassBuffer DstCurveFreq = null, DstCurveGain = null, DstCurvePhase = null;
            try {
//Fs
                var DstSamplingF = Filter.SamplingF;
                // Gain and Phase are out parameters, so they are set to null before this early
                // error exit, just as they are in the catch block.
                if (DstSamplingF < 0 || DoubleUtil.Eq(DstSamplingF,0.0)) {
                    Gain = null;
                    Phase = null;
                    UtilityError.ThrowException(false, GraphError.MinusSamplingF, ExceptSubCode.enSub00, null);
                    return false;
                }

//DstGraph
                DstCurveFreq = new MassBuffer();
                DstCurveGain = new MassBuffer();
                DstCurvePhase = new MassBuffer();
                // The same A/B test as in Convert_FilterExtra picks the IIR or FIR response, so a
                // filter is plotted with the same kind it is applied with.
                if (Filter.A != null && Filter.B != null) {
                    UtilityError.ThrowException(GetIirFreqCurve(DstSamplingF,Filter.A,Filter.B,DstCurveFreq,DstCurveGain,DstCurvePhase,MessageEvent),
                                                GraphError.GetIirFreqCurve, ExceptSubCode.enSub01, null);
                }
                else if (Filter.A != null && Filter.B == null) {
                    // This calls the buffer-filling FIR overload directly with the filter's own
                    // rate, which is not resolved through GetSamplingF here.
                    UtilityError.ThrowException(GetFirFreqCurve(DstSamplingF,Filter.A,DstCurveFreq,DstCurveGain,DstCurvePhase,MessageEvent),
                                                GraphError.GetFirFreqCurve, ExceptSubCode.enSub02, null);
                }
                else {
                    // Both outputs are nulled before the FilterType error, so that no
                    // half-initialised graph escapes.
                    Gain = null;
                    Phase = null;
                    UtilityError.ThrowException(false,GraphError.FilterType,ExceptSubCode.enSub03,null);
                    return false;
                }

                
                double[] CurveFreq;
                UtilityError.ThrowException(DstCurveFreq.GetArray(out CurveFreq),
                                            GraphError.GetArray, ExceptSubCode.enSub04, null);
                double[] CurveFreqBack;
                // As in the FIR curve method, the frequency buffer is read twice, giving X values
                // for the gain graph and the phase graph separately.
                UtilityError.ThrowException(DstCurveFreq.GetArray(out CurveFreqBack),
                                            GraphError.GetArray, ExceptSubCode.enSub05, null);
                double[] CurveGain;
                UtilityError.ThrowException(DstCurveGain.GetArray(out CurveGain),
                                            GraphError.GetArray, ExceptSubCode.enSub06, null);
                double[] CurvePhase;
                UtilityError.ThrowException(DstCurvePhase.GetArray(out CurvePhase),
                                            GraphError.GetArray, ExceptSubCode.enSub07, null);

//log
                for (int i = 0; i < CurveFreq.Length; i++) {
                    // The IIR and FIR responses both go through this positivity check, so a
                    // response with an exact zero in gain cannot be plotted on the dB scale.
                    if (CurveFreq[i] <= 0.0 || CurveFreqBack[i] <= 0.0 || CurveGain[i] <= 0.0) {
                        UtilityError.ThrowException(false, GraphError.LogMinusErr, ExceptSubCode.enSub08, null);
                    }
                    CurveFreq[i] = Math.Log10(CurveFreq[i]);
                    CurveFreqBack[i] = Math.Log10(CurveFreqBack[i]);
                    CurveGain[i] = Math.Log10(CurveGain[i]) * 20.0;   //最後に出力する値からlog10を2回掛け算できないのでここでする

//prog
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, CurveFreq.Length, i, MessageEvent);
                }

//Gain
                Gain = new GraphData();
                UtilityError.ThrowException(Gain.SetDataRef(CurveFreq, CurveGain,
                                                            GraphType.enGraphLogX, DataType.enDataNormal),
                                            GraphError.SetDataRef, ExceptSubCode.enSub09, null);

//Phase
                Phase = new GraphData();
                UtilityError.ThrowException(Phase.SetDataRef(CurveFreqBack, CurvePhase,
                                                            GraphType.enGraphLogX, DataType.enDataNormal),
                                            GraphError.SetDataRef, ExceptSubCode.enSub10, null);
                return true;
            }
            catch (Exception ex) {
                // Every failure path leaves both outputs null before the error leaves, or before
                // it is rewrapped as GetExtraFreqCurve with sub-code enSub11.
                Gain = null;
                Phase = null;
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetExtraFreqCurve, ExceptSubCode.enSub11, ex);
                return false;
            }
            finally {
                // All three buffers are disposed here; null-conditional calls cover an early exit
                // that happens before they are created.
                DstCurveFreq?.Dispose();
                DstCurveGain?.Dispose();
                DstCurvePhase?.Dispose();

//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// 四則演算系
        /// </summary>
        public static bool Convert_Math(GraphConvertType Type, MassBuffer SrcDataX, MassBuffer SrcDataY, out GraphData DstData, EventHandler MessageEvent) {
            MassBuffer DstDataX = null;
            MassBuffer DstDataY = null;

            try {
//create
                DstDataX = new MassBuffer();
                DstDataY = new MassBuffer();
                // The private overload does the work, and any false result it returns is reported
                // under the error code for this convert type.
                UtilityError.ThrowException(Convert_Math(Type, SrcDataX, SrcDataY, DstDataX, DstDataY, MessageEvent),
                                            GetConvertError(Type), ExceptSubCode.enSub00, null);
                double[] DataX;
                UtilityError.ThrowException(DstDataX.GetArray(out DataX),
                                            GraphError.GetArray, ExceptSubCode.enSub01, null);
                double[] DataY;
                UtilityError.ThrowException(DstDataY.GetArray(out DataY),
                                            GraphError.GetArray, ExceptSubCode.enSub02, null);
                // The result is marked enGraphNormal with a linear X axis, unlike the log-X
                // response graphs above.
                DstData = new GraphData();
                UtilityError.ThrowException(DstData.SetDataRef(DataX,DataY,GraphType.enGraphNormal,DataType.enDataNormal), GraphError.SetDataRef, ExceptSubCode.enSub03, null);
                return true;
            }
            catch (Exception ex) {
                // On failure DstData is set to null, so callers can rely on either a complete
                // graph or no graph at all.
                DstData = null;
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub04, ex);
                return false;
            }
            finally {
                // The work buffers are released in every case, after their contents have been
                // copied out to arrays.
                DstDataX?.Dispose();
                DstDataY?.Dispose();
            }
        }

        /// <summary>
        /// 四則演算系！
        /// </summary>
        private static bool Convert_Math(GraphConvertType Type, MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent) {
            try {
//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

//check
                if (SrcDataX == null || SrcDataX.Length == 0 ||
                    SrcDataY == null || SrcDataY.Length == 0 || DstDataX == null || DstDataY == null ||
                    SrcDataX.Length != SrcDataY.Length) {

                    // Every case below reads index 0 or walks both buffers with the same index, so
                    // empty or unequal-length input is rejected first.
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

//caliculation
                double x0, y0, x1, y1;
                double IntegralValue = 0.0;
                // Type picks one of four transforms; any other type raises NotCompatibleType and
                // adds nothing to the outputs.
                switch (Type) {
                case GraphConvertType.enMath_TimeIntegral:
                    // The trapezoid integral starts from the first sample, so its output has one
                    // point fewer than the input, and its X values begin at the second sample.
                    x0 = SrcDataX[0]; y0 = SrcDataY[0];
                    for (int i = 1; i < SrcDataX.Length; i++) {
                        x1 = SrcDataX[i]; y1 = SrcDataY[i];
                        // Each step adds the trapezoid area. For points (0,0), (1,2), (2,4), the
                        // output is (1, 1) and then (2, 1 + 3 = 4).
                        IntegralValue = IntegralValue + (x1 - x0) * (y0 + y1) / 2.0;
                        DstDataX.Add(x1);
                        DstDataY.Add(IntegralValue);
                        x0 = x1; y0 = y1;

//prog
                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                    }
                    break;
                case GraphConvertType.enMath_TimeDiff:
                    // The derivative uses adjacent pairs, so it also yields at most one point
                    // fewer than the input.
                    x0 = SrcDataX[0]; y0 = SrcDataY[0];
                    for (int i = 1; i < SrcDataX.Length; i++) {
                        x1 = SrcDataX[i]; y1 = SrcDataY[i];
                        // Pairs with equal X within tolerance are skipped to avoid a zero
                        // denominator; otherwise the slope is placed at the midpoint, so (0,0) and
                        // (2,4) give the point (1, 2).
                        if (!DoubleUtil.Eq(x1, x0)) {
                            DstDataX.Add((x1 + x0) / 2.0);
                            DstDataY.Add((y1 - y0) / (x1 - x0));
                        }
                        x0 = x1; y0 = y1;

//prog
                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                    }
                    break;
                case GraphConvertType.enMath_Integral:
                    // The discrete sum keeps every X and adds raw Y values without weighting them
                    // by X spacing: Y = 1, 2, 3 gives 1, 3, 6.
                    for (int i = 0; i < SrcDataX.Length; i++) {
                        IntegralValue = IntegralValue + SrcDataY[i];
                        DstDataX.Add(SrcDataX[i]);
                        DstDataY.Add(IntegralValue);

//prog
                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                    }
                    break;
                case GraphConvertType.enMath_Diff:
                    // The first difference is taken against 0, so the output keeps the input
                    // length: Y = 3, 5, 4 gives 3, 2, −1.
                    y0 = 0.0;
                    for (int i = 0; i < SrcDataX.Length; i++) {
                        y1 = SrcDataY[i];
                        DstDataX.Add(SrcDataX[i]);
                        // The output is the plain sample-to-sample change, not divided by the X
                        // step, which is how this case differs from enMath_TimeDiff.
                        DstDataY.Add(y1 - y0);
                        y0 = y1;

//prog
                        GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, SrcDataX.Length, i, MessageEvent);
                    }
                    break;
                default:
                    // Reached for any convert type that is not one of the four above.
                    UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub01, null);
                    return false;
                }
                return true;
            }
            catch (Exception ex) {
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub02, ex);
                return false;
            }
            finally {
//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// Add Div Mul Sub
        /// </summary>
        public static bool Convert_Arithmetic(GraphConvertType Type, bool SelectArea, double SamplingF, GraphData SrcDataA_Ref, GraphData SrcDataB_Ref, out GraphData DstData, EventHandler MessageEvent) {
            MassBuffer ResampleDataX = null;
            MassBuffer ResampleDataY = null;
            try {
//check
                UtilityError.ThrowException(UtilityGraph.CheckGraphType(new List<GraphData>{SrcDataA_Ref,SrcDataB_Ref}), GraphError.CheckGraphType, ExceptSubCode.enSub00, null);

//create
                ResampleDataX = new MassBuffer();
                // The buffers hold the combined result of both graphs before it is copied into
                // DstData.
                ResampleDataY = new MassBuffer();
                // Graph-type compatibility of A and B is checked before this call, so the private
                // overload can assume they can be aligned.
                UtilityError.ThrowException(Convert_Arithmetic(Type, SelectArea, SamplingF, SrcDataA_Ref, SrcDataB_Ref, ResampleDataX, ResampleDataY, MessageEvent),
                                            GetConvertError(Type), ExceptSubCode.enSub01, null);

                
//copy
                DstData = new GraphData();
                double[] DataX;
                UtilityError.ThrowException(ResampleDataX.GetArray(out DataX),
                                            GraphError.GetArray, ExceptSubCode.enSub02, null);
                double[] DataY;
                UtilityError.ThrowException(ResampleDataY.GetArray(out DataY),
                                            GraphError.GetArray, ExceptSubCode.enSub03, null);

                // The combined result is stored as a normal linear graph, whatever the graph types
                // of the inputs.
                UtilityError.ThrowException(DstData.SetDataRef(DataX,DataY,GraphType.enGraphNormal,DataType.enDataNormal), 
                                            GraphError.SetDataRef, ExceptSubCode.enSub04, null);
                return true;
            }
            catch (Exception ex) {
                // DstData is nulled on every failure, so a caller never sees the empty GraphData
                // created before the copy.
                DstData = null;
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub05, ex);
                return false;
            }
            finally {
                ResampleDataX?.Dispose();
                ResampleDataY?.Dispose();
            }
        }

        /// <summary>
        /// Add Div Mul Sub
        /// aの定義域をbであわせる
        /// ReSamplingするからdefault引数でok
        /// </summary>
        private static bool Convert_Arithmetic(GraphConvertType Type, bool SelectArea, double SamplingF, GraphData SrcDataA_Ref, GraphData SrcDataB_Ref, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent) {
            MassBuffers AddSrc = null;
            MassBuffers AddDst = null;
            try {
//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, 10, 1, MessageEvent);

                // Both source graphs and both output buffers must exist, because every step below
                // uses all four.
                if (SrcDataA_Ref == null || SrcDataB_Ref == null || DstDataX == null || DstDataY == null) {
                    UtilityError.ThrowException(false, GraphError.NullData, ExceptSubCode.enSub00, null);
                    return false;
                }

                AddSrc = new MassBuffers();
                AddDst = new MassBuffers();
                // GetXYpoint aligns both graphs on common X points. Index 0 of AddSrc/AddDst holds
                // A's X values and Y values, and index 1 holds B's, with the same point count in
                // each.
                UtilityError.ThrowException(UtilityGraph.GetXYpoint(new List<GraphData>{SrcDataA_Ref,SrcDataB_Ref},
                                                                    SelectArea, SamplingF, AddSrc, AddDst, MessageEvent),
                                            GraphError.GetXYpoint, ExceptSubCode.enSub01, null);
                // The loop runs over A's aligned X points, and each index i refers to the same X
                // for both graphs.
                for (int i = 0; i < AddSrc[0].Length; i++) {
                    double valA = AddDst[0][i];
                    double valB = AddDst[1][i];    //データなし = GraphのMaxValue
                    // A point where either graph has no data is skipped entirely, so the output
                    // can be shorter than the aligned point count.
                    if (valA != double.MaxValue && valB != double.MaxValue) {
                        switch (Type) {
                        case GraphConvertType.enMath_Add:
                            DstDataX.Add(AddSrc[0][i]);
                            DstDataY.Add(valA + valB);
                            break;

                        case GraphConvertType.enMath_Sub:
                            DstDataX.Add(AddSrc[0][i]);
                            DstDataY.Add(valA - valB);
                            break;
                        case GraphConvertType.enMath_Mul:
                            DstDataX.Add(AddSrc[0][i]);
                            DstDataY.Add(valA * valB);
                            break;

                        case GraphConvertType.enMath_Div:
                            DstDataX.Add(AddSrc[0][i]);
                            // A divisor equal to zero within tolerance yields 0 for that point and
                            // sends a ConvertDivZero warning, so several zero divisors send
                            // several warnings.
                            if (DoubleUtil.Eq(valB, 0.0)) {
                                DstDataY.Add(0.0);
                                GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.ConvertDivZero, MessageEvent);
                            }
                            else {
                                DstDataY.Add(valA / valB);
                            }
                            break;
                        case GraphConvertType.enMath_XY:
                            // The XY mode drops the shared X axis and plots A's values against
                            // B's, e.g. A = 2 and B = 5 become the point (2, 5).
                            DstDataX.Add(valA);
                            DstDataY.Add(valB);
                            break;
                        default:
                            // Raised for an unsupported type the first time a point with data in
                            // both graphs reaches this switch.
                            UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub02, null);
                            return false;
                        }
                    }

//prog
                    GraphMessage.SendMessage_Progress(GraphMessageType.Mes_Progress, AddSrc[0].Length, i, MessageEvent);
                }
                return true;
            }
            catch (Exception ex) {
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false,Utility_GraphConvert.GetConvertError(Type),ExceptSubCode.enSub03,ex);
                return false;
            }
            finally {
                // The aligned buffer sets are disposed here, after their values have been copied
                // into DstDataX/DstDataY.
                AddSrc?.Dispose();
                AddDst?.Dispose();

//prog
                GraphMessage.SendMessage_Progress(GraphMessageType.Mes_ProgressEnd, 0, 0, MessageEvent);
            }
        }

        /// <summary>
        /// Add Div Mul Sub Const
        /// </summary>
        public static bool Convert_ArithmeticConst(GraphConvertType Type, bool SelectArea, double ConstValue, GraphData SrcData_Ref, out GraphData DstData, EventHandler MessageEvent) {
            MassBuffer ResampleDataX = null;
            MassBuffer ResampleDataY = null;
            try {
//create
                ResampleDataX = new MassBuffer();
                ResampleDataY = new MassBuffer();
                // The overload that takes output buffers fills ResampleDataX/Y from SrcData_Ref
                // combined with ConstValue; a false return is reported under this type's convert
                // error.
                UtilityError.ThrowException(Convert_ArithmeticConst(Type, SelectArea, ConstValue, SrcData_Ref, ResampleDataX, ResampleDataY, MessageEvent),
                                            GetConvertError(Type), ExceptSubCode.enSub00, null);

                // The graph is created only after that overload succeeds, and it receives the
                // buffer contents as a normal linear graph.
                DstData = new GraphData();
                double[] DataX;
                UtilityError.ThrowException(ResampleDataX.GetArray(out DataX),
                                            GraphError.GetArray, ExceptSubCode.enSub01, null);
                double[] DataY;
                UtilityError.ThrowException(ResampleDataY.GetArray(out DataY),
                                            GraphError.GetArray, ExceptSubCode.enSub02, null);
                UtilityError.ThrowException(DstData.SetDataRef(DataX,DataY,GraphType.enGraphNormal,DataType.enDataNormal), 
                                            GraphError.SetDataRef, ExceptSubCode.enSub03, null);
                return true;
            }
            catch (Exception ex) {
                // As in the other public wrappers, a failure leaves DstData null and the temporary
                // buffers are still disposed in finally.
                DstData = null;
                if (ex is UtilityException) {
                    throw;
                }
                UtilityError.ThrowException(false, Utility_GraphConvert.GetConvertError(Type), ExceptSubCode.enSub04, ex);
                return false;
            }
            finally {
                ResampleDataX?.Dispose();
                ResampleDataY?.Dispose();
            }
        }
    }
}
