/*
 * Builds coefficient arrays for the graph conversion code: two fixed weighting IIR filters,
 * second-order IIR sections for common filter shapes, and windowed-sinc FIR taps. The weighting
 * builders take the data's sample interval and map fixed frequencies through the bilinear prewarp
 * 2·tan(ω·DeltaT/2). They expand the resulting polynomials, divide so A[0] is 1, and rescale B by
 * the value GetIirFreqCurve gives at 1000 Hz. The second-order builders take a cutoff or centre
 * frequency, Q or a bandwidth in octaves, an optional gain in dB and the sampling rate, and return
 * three-term A and B arrays that are not normalised. Convert_FilterFir resamples the source X/Y
 * data, gets taps for that rate from GetFirFilterCoef and passes them to GetFir to fill the
 * destination buffers. Each method with a try block rethrows UtilityException unchanged and wraps
 * any other exception in its own error code.
 */
using BradeRo;
using System;

namespace LanreNia
{
    public static partial class Utility_GraphConvert
    {
        #region Convert Iir

        // A-weighting filter
        private static bool GetIirFilterA_2(double DeltaT, out double[] A, out double[] B, EventHandler MessageEvent)
        {
            // Returns a tenth-order filter as 11 denominator weights in A and 11 numerator weights
            // in B. Every coefficient line below is an expanded polynomial in att_1 to att_4, so a
            // change to one frequency or term usually means changing several lines together.
            try
            {
                // A zero, negative or tiny interval would make 1.0 / DeltaT infinite or
                // meaningless, so it is rejected before the rate check.
                if (DeltaT < DoubleUtil.EPS)
                {
                    A = null;
                    B = null;
                    UtilityError.ThrowException(false, GraphError.DeltaT, ExceptSubCode.enSub00);
                    return false;

                }
                // When CheckFs rejects the data's rate against 40 kHz, the coefficients are built
                // for a 40 kHz interval instead of the data's own, and a warning goes out through
                // MessageEvent; the caller still gets a filter, not an error.
                if (!CheckFs(40_000, 1.0 / DeltaT))
                {
                    DeltaT = 1.0 / 40_000;
                    GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.ConvertLowFreq, MessageEvent);
                }
                // Each att value is 2·tan(2π·f·DeltaT/2) for a fixed frequency f in Hz; for
                // example f = 1000 Hz at DeltaT = 1/40000 would give 2·tan(π/40) ≈ 0.1574.
                double att_1;
                double att_2;
                { att_1 = 2.0 * Math.Tan(2.0 * Math.PI * 20.598997 * DeltaT / 2.0); att_2 = 2.0 * Math.Tan(2.0 * Math.PI * 107.65265 * DeltaT / 2.0); }
                // att_4 uses the highest of the four frequencies and also sets the numerator scale
                // below.
                double att_3;
                double att_4;
                { att_3 = 2.0 * Math.Tan(2.0 * Math.PI * 737.86223 * DeltaT / 2.0); att_4 = 2.0 * Math.Tan(2.0 * Math.PI * 12194.217 * DeltaT / 2.0); }

                // retA keeps the raw denominator so that every weight can be divided by the same
                // leading term afterwards.
                A = new double[11];
                B = new double[11];
                double[] retA;
                retA = new double[11];
                // With every att value at zero only the constant 64 remains; retA[10] pairs with
                // this line, with the same constant and the sign flipped on each term of odd total
                // degree in the att values, e.g. +64·att_1 here against −64·att_1 there.
                retA[0] = 64.0 + 16.0 * att_2 * att_1 * att_3 + 4.0 * att_2 * att_1 * att_1 * att_3 + 32.0 * att_2 * att_1 * att_4 + 8.0 * att_2 * att_1 * att_1 * att_4 + 32.0 * att_1 * att_3 * att_4 + 16.0 * att_2 * att_3 * att_4 + 64.0 * att_1 + 32.0 * att_2 + 32.0 * att_3 + 64.0 * att_4 + 32.0 * att_2 * att_1 + 8.0 * att_2 * att_1 * att_1 + 16.0 * att_1 * att_1 + 16.0 * att_2 * att_1 * att_3 * att_4 + 4.0 * att_2 * att_1 * att_1 * att_3 * att_4 + 32.0 * att_1 * att_3 + 16.0 * att_2 * att_3 + 8.0 * att_1 * att_1 * att_3 + 64.0 * att_1 * att_4 + 32.0 * att_2 * att_4 + 32.0 * att_3 * att_4 + 16.0 * att_1 * att_1 * att_4 + 8.0 * att_1 * att_1 * att_3 * att_4 + 16.0 * att_4 * att_4 + 16.0 * att_4 * att_4 * att_1 + 4.0 * att_4 * att_4 * att_1 * att_1 + 4.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 1.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 + 8.0 * att_4 * att_4 * att_1 * att_2 + 2.0 * att_4 * att_4 * att_1 * att_1 * att_2 + 8.0 * att_4 * att_4 * att_2 + 8.0 * att_4 * att_4 * att_3 + 8.0 * att_4 * att_4 * att_1 * att_3 + 2.0 * att_4 * att_4 * att_1 * att_1 * att_3 + 4.0 * att_4 * att_4 * att_2 * att_3;
                retA[1] = -128 + 64.0 * att_2 * att_1 * att_3 + 24.0 * att_2 * att_1 * att_1 * att_3 + 128.0 * att_2 * att_1 * att_4 + 48.0 * att_2 * att_1 * att_1 * att_4 + 128.0 * att_1 * att_3 * att_4 + 64.0 * att_2 * att_3 * att_4 + 64.0 * att_2 * att_1 + 32.0 * att_2 * att_1 * att_1 + 32.0 * att_1 * att_1 + 96.0 * att_2 * att_1 * att_3 * att_4 + 32.0 * att_2 * att_1 * att_1 * att_3 * att_4 + 64.0 * att_1 * att_3 + 32.0 * att_2 * att_3 + 32.0 * att_1 * att_1 * att_3 + 128.0 * att_1 * att_4 + 64.0 * att_2 * att_4 + 64.0 * att_3 * att_4 + 64.0 * att_1 * att_1 * att_4 + 48.0 * att_1 * att_1 * att_3 * att_4 + 32.0 * att_4 * att_4 + 64.0 * att_4 * att_4 * att_1 + 24.0 * att_4 * att_4 * att_1 * att_1 + 32.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 10.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 + 48.0 * att_4 * att_4 * att_1 * att_2 + 16.0 * att_4 * att_4 * att_1 * att_1 * att_2 + 32.0 * att_4 * att_4 * att_2 + 32.0 * att_4 * att_4 * att_3 + 48.0 * att_4 * att_4 * att_1 * att_3 + 16.0 * att_4 * att_4 * att_1 * att_1 * att_3 + 24.0 * att_4 * att_4 * att_2 * att_3;
                retA[2] = -192 + 48.0 * att_2 * att_1 * att_3 + 52.0 * att_2 * att_1 * att_1 * att_3 + 96.0 * att_2 * att_1 * att_4 + 104.0 * att_2 * att_1 * att_1 * att_4 + 96.0 * att_1 * att_3 * att_4 + 48.0 * att_2 * att_3 * att_4 - 320.0 * att_1 - 160.0 * att_2 - 160.0 * att_3 - 320.0 * att_4 - 96.0 * att_2 * att_1 + 24.0 * att_2 * att_1 * att_1 - 48.0 * att_1 * att_1 + 208.0 * att_2 * att_1 * att_3 * att_4 + 108.0 * att_2 * att_1 * att_1 * att_3 * att_4 - 96.0 * att_1 * att_3 - 48.0 * att_2 * att_3 + 24.0 * att_1 * att_1 * att_3 - 192.0 * att_1 * att_4 - 96.0 * att_2 * att_4 - 96.0 * att_3 * att_4 + 48.0 * att_1 * att_1 * att_4 + 104.0 * att_1 * att_1 * att_3 * att_4 - 48.0 * att_4 * att_4 + 48.0 * att_4 * att_4 * att_1 + 52.0 * att_4 * att_4 * att_1 * att_1 + 108.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 45.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 + 104.0 * att_4 * att_4 * att_1 * att_2 + 54.0 * att_4 * att_4 * att_1 * att_1 * att_2 + 24.0 * att_4 * att_4 * att_2 + 24.0 * att_4 * att_4 * att_3 + 104.0 * att_4 * att_4 * att_1 * att_3 + 54.0 * att_4 * att_4 * att_1 * att_1 * att_3 + 52.0 * att_4 * att_4 * att_2 * att_3;
                retA[3] = 512 - 128.0 * att_2 * att_1 * att_3 + 32.0 * att_2 * att_1 * att_1 * att_3 - 256.0 * att_2 * att_1 * att_4 + 64.0 * att_2 * att_1 * att_1 * att_4 - 256.0 * att_1 * att_3 * att_4 - 128.0 * att_2 * att_3 * att_4 - 256.0 * att_2 * att_1 - 64.0 * att_2 * att_1 * att_1 - 128.0 * att_1 * att_1 + 128.0 * att_2 * att_1 * att_3 * att_4 + 192.0 * att_2 * att_1 * att_1 * att_3 * att_4 - 256.0 * att_1 * att_3 - 128.0 * att_2 * att_3 - 64.0 * att_1 * att_1 * att_3 - 512.0 * att_1 * att_4 - 256.0 * att_2 * att_4 - 256.0 * att_3 * att_4 - 128.0 * att_1 * att_1 * att_4 + 64.0 * att_1 * att_1 * att_3 * att_4 - 128.0 * att_4 * att_4 - 128.0 * att_4 * att_4 * att_1 + 32.0 * att_4 * att_4 * att_1 * att_1 + 192.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 120.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 + 64.0 * att_4 * att_4 * att_1 * att_2 + 96.0 * att_4 * att_4 * att_1 * att_1 * att_2 - 64.0 * att_4 * att_4 * att_2 - 64.0 * att_4 * att_4 * att_3 + 64.0 * att_4 * att_4 * att_1 * att_3 + 96.0 * att_4 * att_4 * att_1 * att_1 * att_3 + 32.0 * att_4 * att_4 * att_2 * att_3;
                retA[4] = 128 - 224.0 * att_2 * att_1 * att_3 - 56.0 * att_2 * att_1 * att_1 * att_3 - 448.0 * att_2 * att_1 * att_4 - 112.0 * att_2 * att_1 * att_1 * att_4 - 448.0 * att_1 * att_3 * att_4 - 224.0 * att_2 * att_3 * att_4 + 640.0 * att_1 + 320.0 * att_2 + 320.0 * att_3 + 640.0 * att_4 + 64.0 * att_2 * att_1 - 112.0 * att_2 * att_1 * att_1 + 32.0 * att_1 * att_1 - 224.0 * att_2 * att_1 * att_3 * att_4 + 168.0 * att_2 * att_1 * att_1 * att_3 * att_4 + 64.0 * att_1 * att_3 + 32.0 * att_2 * att_3 - 112.0 * att_1 * att_1 * att_3 + 128.0 * att_1 * att_4 + 64.0 * att_2 * att_4 + 64.0 * att_3 * att_4 - 224.0 * att_1 * att_1 * att_4 - 112.0 * att_1 * att_1 * att_3 * att_4 + 32.0 * att_4 * att_4 - 224.0 * att_4 * att_4 * att_1 - 56.0 * att_4 * att_4 * att_1 * att_1 + 168.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 210.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 - 112.0 * att_4 * att_4 * att_1 * att_2 + 84.0 * att_4 * att_4 * att_1 * att_1 * att_2 - 112.0 * att_4 * att_4 * att_2 - 112.0 * att_4 * att_4 * att_3 - 112.0 * att_4 * att_4 * att_1 * att_3 + 84.0 * att_4 * att_4 * att_1 * att_1 * att_3 - 56.0 * att_4 * att_4 * att_2 * att_3;
                // The middle weight; it carries the largest constant, −768, and its terms are
                // listed in a different order from the lines around it.
                retA[5] = -(448.0 * att_2 * att_1 * att_3 * att_4) - 224.0 * att_1 * att_1 * att_3 * att_4 + 384.0 * att_3 * att_4 - 112.0 * att_2 * att_1 * att_1 * att_3 - 112.0 * att_4 * att_4 * att_1 * att_1 + 384.0 * att_1 * att_3 - 224.0 * att_4 * att_4 * att_1 * att_3 + 192.0 * att_2 * att_3 - 224.0 * att_2 * att_1 * att_1 * att_4 + 192.0 * att_1 * att_1 + 252.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 + 384.0 * att_2 * att_1 - 768.0 - 224.0 * att_4 * att_4 * att_1 * att_2 - 112.0 * att_4 * att_4 * att_2 * att_3 + 384.0 * att_2 * att_4 + 192.0 * att_4 * att_4 + 768.0 * att_1 * att_4;
                retA[6] = 128 + 224.0 * att_2 * att_1 * att_3 - 56.0 * att_2 * att_1 * att_1 * att_3 + 448.0 * att_2 * att_1 * att_4 - 112.0 * att_2 * att_1 * att_1 * att_4 + 448.0 * att_1 * att_3 * att_4 + 224.0 * att_2 * att_3 * att_4 - 640.0 * att_1 - 320.0 * att_2 - 320.0 * att_3 - 640.0 * att_4 + 64.0 * att_2 * att_1 + 112.0 * att_2 * att_1 * att_1 + 32.0 * att_1 * att_1 - 224.0 * att_2 * att_1 * att_3 * att_4 - 168.0 * att_2 * att_1 * att_1 * att_3 * att_4 + 64.0 * att_1 * att_3 + 32.0 * att_2 * att_3 + 112.0 * att_1 * att_1 * att_3 + 128.0 * att_1 * att_4 + 64.0 * att_2 * att_4 + 64.0 * att_3 * att_4 + 224.0 * att_1 * att_1 * att_4 - 112.0 * att_1 * att_1 * att_3 * att_4 + 32.0 * att_4 * att_4 + 224.0 * att_4 * att_4 * att_1 - 56.0 * att_4 * att_4 * att_1 * att_1 - 168.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 210.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 - 112.0 * att_4 * att_4 * att_1 * att_2 - 84.0 * att_4 * att_4 * att_1 * att_1 * att_2 + 112.0 * att_4 * att_4 * att_2 + 112.0 * att_4 * att_4 * att_3 - 112.0 * att_4 * att_4 * att_1 * att_3 - 84.0 * att_4 * att_4 * att_1 * att_1 * att_3 - 56.0 * att_4 * att_4 * att_2 * att_3;
                retA[7] = 512 + 128.0 * att_2 * att_1 * att_3 + 32.0 * att_2 * att_1 * att_1 * att_3 + 256.0 * att_2 * att_1 * att_4 + 64.0 * att_2 * att_1 * att_1 * att_4 + 256.0 * att_1 * att_3 * att_4 + 128.0 * att_2 * att_3 * att_4 - 256.0 * att_2 * att_1 + 64.0 * att_2 * att_1 * att_1 - 128.0 * att_1 * att_1 + 128.0 * att_2 * att_1 * att_3 * att_4 - 192.0 * att_2 * att_1 * att_1 * att_3 * att_4 - 256.0 * att_1 * att_3 - 128.0 * att_2 * att_3 + 64.0 * att_1 * att_1 * att_3 - 512.0 * att_1 * att_4 - 256.0 * att_2 * att_4 - 256.0 * att_3 * att_4 + 128.0 * att_1 * att_1 * att_4 + 64.0 * att_1 * att_1 * att_3 * att_4 - 128.0 * att_4 * att_4 + 128.0 * att_4 * att_4 * att_1 + 32.0 * att_4 * att_4 * att_1 * att_1 - 192.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 120.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 + 64.0 * att_4 * att_4 * att_1 * att_2 - 96.0 * att_4 * att_4 * att_1 * att_1 * att_2 + 64.0 * att_4 * att_4 * att_2 + 64.0 * att_4 * att_4 * att_3 + 64.0 * att_4 * att_4 * att_1 * att_3 - 96.0 * att_4 * att_4 * att_1 * att_1 * att_3 + 32.0 * att_4 * att_4 * att_2 * att_3;
                retA[8] = -192 - 48.0 * att_2 * att_1 * att_3 + 52.0 * att_2 * att_1 * att_1 * att_3 - 96.0 * att_2 * att_1 * att_4 + 104.0 * att_2 * att_1 * att_1 * att_4 - 96.0 * att_1 * att_3 * att_4 - 48.0 * att_2 * att_3 * att_4 + 320.0 * att_1 + 160.0 * att_2 + 160.0 * att_3 + 320.0 * att_4 - 96.0 * att_2 * att_1 - 24.0 * att_2 * att_1 * att_1 - 48.0 * att_1 * att_1 + 208.0 * att_2 * att_1 * att_3 * att_4 - 108.0 * att_2 * att_1 * att_1 * att_3 * att_4 - 96.0 * att_1 * att_3 - 48.0 * att_2 * att_3 - 24.0 * att_1 * att_1 * att_3 - 192.0 * att_1 * att_4 - 96.0 * att_2 * att_4 - 96.0 * att_3 * att_4 - 48.0 * att_1 * att_1 * att_4 + 104.0 * att_1 * att_1 * att_3 * att_4 - 48.0 * att_4 * att_4 - 48.0 * att_4 * att_4 * att_1 + 52.0 * att_4 * att_4 * att_1 * att_1 - 108.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 45.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 + 104.0 * att_4 * att_4 * att_1 * att_2 - 54.0 * att_4 * att_4 * att_1 * att_1 * att_2 - 24.0 * att_4 * att_4 * att_2 - 24.0 * att_4 * att_4 * att_3 + 104.0 * att_4 * att_4 * att_1 * att_3 - 54.0 * att_4 * att_4 * att_1 * att_1 * att_3 + 52.0 * att_4 * att_4 * att_2 * att_3;
                retA[9] = -128 - 64.0 * att_2 * att_1 * att_3 + 24.0 * att_2 * att_1 * att_1 * att_3 - 128.0 * att_2 * att_1 * att_4 + 48.0 * att_2 * att_1 * att_1 * att_4 - 128.0 * att_1 * att_3 * att_4 - 64.0 * att_2 * att_3 * att_4 + 64.0 * att_2 * att_1 - 32.0 * att_2 * att_1 * att_1 + 32.0 * att_1 * att_1 + 96.0 * att_2 * att_1 * att_3 * att_4 - 32.0 * att_2 * att_1 * att_1 * att_3 * att_4 + 64.0 * att_1 * att_3 + 32.0 * att_2 * att_3 - 32.0 * att_1 * att_1 * att_3 + 128.0 * att_1 * att_4 + 64.0 * att_2 * att_4 + 64.0 * att_3 * att_4 - 64.0 * att_1 * att_1 * att_4 + 48.0 * att_1 * att_1 * att_3 * att_4 + 32.0 * att_4 * att_4 - 64.0 * att_4 * att_4 * att_1 + 24.0 * att_4 * att_4 * att_1 * att_1 - 32.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 10.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 + 48.0 * att_4 * att_4 * att_1 * att_2 - 16.0 * att_4 * att_4 * att_1 * att_1 * att_2 - 32.0 * att_4 * att_4 * att_2 - 32.0 * att_4 * att_4 * att_3 + 48.0 * att_4 * att_4 * att_1 * att_3 - 16.0 * att_4 * att_4 * att_1 * att_1 * att_3 + 24.0 * att_4 * att_4 * att_2 * att_3;
                retA[10] = 64 - 16.0 * att_2 * att_1 * att_3 + 4.0 * att_2 * att_1 * att_1 * att_3 - 32.0 * att_2 * att_1 * att_4 + 8.0 * att_2 * att_1 * att_1 * att_4 - 32.0 * att_1 * att_3 * att_4 - 16.0 * att_2 * att_3 * att_4 - 64.0 * att_1 - 32.0 * att_2 - 32.0 * att_3 - 64.0 * att_4 + 32.0 * att_2 * att_1 - 8.0 * att_2 * att_1 * att_1 + 16.0 * att_1 * att_1 + 16.0 * att_2 * att_1 * att_3 * att_4 - 4.0 * att_2 * att_1 * att_1 * att_3 * att_4 + 32.0 * att_1 * att_3 + 16.0 * att_2 * att_3 - 8.0 * att_1 * att_1 * att_3 + 64.0 * att_1 * att_4 + 32.0 * att_2 * att_4 + 32.0 * att_3 * att_4 - 16.0 * att_1 * att_1 * att_4 + 8.0 * att_1 * att_1 * att_3 * att_4 + 16.0 * att_4 * att_4 - 16.0 * att_4 * att_4 * att_1 + 4.0 * att_4 * att_4 * att_1 * att_1 - 4.0 * att_4 * att_4 * att_1 * att_2 * att_3 + 1.0 * att_4 * att_4 * att_1 * att_1 * att_2 * att_3 + 8.0 * att_4 * att_4 * att_1 * att_2 - 2.0 * att_4 * att_4 * att_1 * att_1 * att_2 - 8.0 * att_4 * att_4 * att_2 - 8.0 * att_4 * att_4 * att_3 + 8.0 * att_4 * att_4 * att_1 * att_3 - 2.0 * att_4 * att_4 * att_1 * att_1 * att_3 + 4.0 * att_4 * att_4 * att_2 * att_3;


                // coefA multiplies every numerator weight; at 1 the weights are exactly the listed
                // multiples of att_4².
                double coefA = 1;

                // The numerator is att_4² times the pattern 16, 32, −48, −128, 32, 192, 32, −128,
                // −48, 32, 16. The pattern sums to zero and its alternating sum is also zero, so B
                // vanishes at z = 1 and z = −1 and the filter passes neither DC nor the Nyquist
                // frequency.
                B[0] = coefA * att_4 * att_4 * 16.0;
                B[1] = coefA * att_4 * att_4 * 32.0;
                B[2] = coefA * att_4 * att_4 * (-48.0);
                B[3] = coefA * att_4 * att_4 * (-128.0);
                B[4] = coefA * att_4 * att_4 * 32.0;
                B[5] = coefA * att_4 * att_4 * 192.0;
                B[6] = coefA * att_4 * att_4 * 32.0;
                B[7] = coefA * att_4 * att_4 * (-128.0);
                B[8] = coefA * att_4 * att_4 * (-48.0);
                B[9] = coefA * att_4 * att_4 * 32.0;
                B[10] = coefA * att_4 * att_4 * 16.0;

                // The raw leading term is saved so that both arrays are divided by the same value,
                // leaving A[0] exactly 1.
                double Ax = retA[0];

                // Dividing A and B by the same Ax leaves their ratio, and so the frequency
                // response, unchanged.
                for (int ni = 0; ni < retA.Length; ni++)
                {
                    A[ni] = retA[ni] / Ax;
                }
                for (int ni = 0; ni < B.Length; ni++)
                {
                    B[ni] = B[ni] / Ax;
                }
                // The first argument is the normalised angular frequency of 1000 Hz,
                // 2π·1000·DeltaT, which is π/20 at 40 kHz. Ax is overwritten with the value
                // GetIirFreqCurve returns, so the earlier leading term is gone after this call,
                // and a false result raises the GetIirFreqCurve error.
                UtilityError.ThrowException(
                    GetIirFreqCurve(2.0 * Math.PI * 1000.0 * DeltaT, A, B, out Ax, out _),
                    GraphError.GetIirFreqCurve, ExceptSubCode.enSub01);

                // Only B is divided by the value from GetIirFreqCurve, so the whole response is
                // scaled by its reciprocal while the denominator in A stays as normalised above.
                for (int ni = 0; ni < B.Length; ni++)
                {
                    B[ni] = B[ni] / Ax;
                }

                return true;
            }
            catch (Exception ex)
            {
                // The out arrays are set to null before the exception leaves, so a caller that
                // catches it sees null rather than partly filled arrays.
                A = null;
                B = null;
                // A UtilityException already carries the specific error raised above and is
                // rethrown as is; any other exception is wrapped under this method's own error
                // code.
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterA_2, ExceptSubCode.enSub02, ex);
                return false;
            }
        }

        // C-weighting filter
        private static bool GetIirFilterC(double DeltaT, out double[] A, out double[] B, EventHandler MessageEvent)
        {
            // Follows the same steps as GetIirFilterA_2 but builds a sixth-order filter: 7 weights
            // in each array, from two prewarped frequencies only.
            try
            {
                if (DeltaT < DoubleUtil.EPS)
                {
                    A = null;
                    B = null;
                    UtilityError.ThrowException(false, GraphError.DeltaT, ExceptSubCode.enSub00);
                    return false;

                }
                // The fallback to a 40 kHz interval applies here too, so in that case the att
                // values below describe 40 kHz data.
                if (!CheckFs(40_000, 1.0 / DeltaT))
                {
                    DeltaT = 1.0 / 40_000;
                    GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.ConvertLowFreq, MessageEvent);
                }

                // These are the lowest and highest of the frequencies used by the A-weighting
                // builder; the highest is named att_3 here and att_4 there.
                double att_1;
                double att_3;
                { att_1 = 2.0 * Math.Tan(2.0 * Math.PI * 20.598997 * DeltaT / 2.0); att_3 = 2.0 * Math.Tan(2.0 * Math.PI * 12194.217 * DeltaT / 2.0); }

                A = new double[7];
                B = new double[7];
                double[] retA;
                retA = new double[7];


                // retA[6] pairs with retA[0]: the constants match and each term of odd total
                // degree in att_1 and att_3 has its sign flipped, e.g. 16·att_3 here against
                // −16·att_3 there.
                retA[0] = 16.0 * att_3 + 16.0 * att_1 + 4.0 * att_1 * att_1 + 16.0 * att_3 * att_1 + 4.0 * att_3 * att_1 * att_1 + att_3 * att_3 * att_1 * att_1 + 4.0 * att_3 * att_3 + 16.0 + 4.0 * att_3 * att_3 * att_1;
                retA[1] = 8.0 * att_3 * att_3 - 32 + 6.0 * att_3 * att_3 * att_1 * att_1 + 32.0 * att_3 * att_1 + 16.0 * att_3 * att_1 * att_1 + 8.0 * att_1 * att_1 + 16.0 * att_3 * att_3 * att_1;
                retA[2] = -16 + 20.0 * att_3 * att_1 * att_1 - 48.0 * att_3 - 4.0 * att_3 * att_3 - 4.0 * att_1 * att_1 + 15.0 * att_3 * att_3 * att_1 * att_1 - 48.0 * att_1 + 20.0 * att_3 * att_3 * att_1 - 16.0 * att_3 * att_1;
                retA[3] = 64 - 16.0 * att_1 * att_1 - 64.0 * att_3 * att_1 + 20.0 * att_3 * att_3 * att_1 * att_1 - 16.0 * att_3 * att_3;
                retA[4] = -4.0 * att_1 * att_1 + 15.0 * att_3 * att_3 * att_1 * att_1 - 4.0 * att_3 * att_3 + 48.0 * att_1 - 16.0 * att_3 * att_1 - 20.0 * att_3 * att_1 * att_1 - 16.0 - 20.0 * att_3 * att_3 * att_1 + 48.0 * att_3;
                retA[5] = 8.0 * att_3 * att_3 - 16.0 * att_3 * att_3 * att_1 + 8.0 * att_1 * att_1 + 32.0 * att_3 * att_1 - 16.0 * att_3 * att_1 * att_1 + 6.0 * att_3 * att_3 * att_1 * att_1 - 32;
                retA[6] = -4.0 * att_3 * att_1 * att_1 + 16.0 * att_3 * att_1 + att_3 * att_3 * att_1 * att_1 - 4.0 * att_3 * att_3 * att_1 + 16 - 16.0 * att_1 - 16.0 * att_3 + 4.0 * att_3 * att_3 + 4.0 * att_1 * att_1;

                double coefA = 1;

                // The numerator is att_3² times the pattern 4, 8, −4, −16, −4, 8, 4; like the
                // A-weighting pattern it sums to zero and its alternating sum is zero, which puts
                // zeros at DC and at Nyquist.
                B[0] = coefA * att_3 * att_3 * 4.0;
                B[1] = coefA * att_3 * att_3 * 8.0;
                B[2] = coefA * att_3 * att_3 * (-4.0);
                B[3] = coefA * att_3 * att_3 * (-16.0);
                B[4] = coefA * att_3 * att_3 * (-4.0);
                B[5] = coefA * att_3 * att_3 * 8.0;
                B[6] = coefA * att_3 * att_3 * 4.0;

                // The normalisation and the 1000 Hz rescale that follow repeat the A-weighting
                // builder step for step.
                double Ax = retA[0];

                for (int ni = 0; ni < retA.Length; ni++)
                {
                    A[ni] = retA[ni] / Ax;
                }
                for (int ni = 0; ni < B.Length; ni++)
                {
                    B[ni] = B[ni] / Ax;
                }
                UtilityError.ThrowException(
                    GetIirFreqCurve(2.0 * Math.PI * 1000.0 * DeltaT, A, B, out Ax, out _),
                    GraphError.GetIirFreqCurve, ExceptSubCode.enSub01);

                for (int ni = 0; ni < B.Length; ni++)
                {
                    B[ni] = B[ni] / Ax;
                }

                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterC, ExceptSubCode.enSub02, ex);
                return false;
            }
        }

        /// <summary>
        /// Builds a second-order low-pass section. att_1 is the angular cutoff ω0 =
        /// 2π·CutOffF/SamplingF and att_2 = sin(ω0)/(2Q). Example: CutOffF = SamplingF/4 and Q =
        /// 0.7071 give ω0 = π/2 and att_2 ≈ 0.7071, so A ≈ [1.7071, 0, 0.2929] and B = [0.5, 1,
        /// 0.5]. Both arrays sum to 2 − 2·cos ω0, so the gain at DC is 1. Unlike the weighting
        /// builders, the arrays are not divided by A[0].
        /// </summary>
        private static bool GetIirFilterLowPass(double CutOffF, double Q, double SamplingF, out double[] A, out double[] B)
        {
            try
            {
                double att_1 = 2.0 * Math.PI * CutOffF / SamplingF;
                // A Q of zero gives an infinite att_2 rather than an exception, because double
                // division does not throw.
                double att_2 = Math.Sin(att_1) / (2.0 * Q);

                A = new double[3];
                B = new double[3];
                A[0] = 1.0 + att_2;
                A[1] = -2.0 * Math.Cos(att_1);
                A[2] = 1.0 - att_2;
                B[0] = (1.0 - Math.Cos(att_1)) / 2.0;
                B[1] = 1.0 - Math.Cos(att_1);
                B[2] = (1.0 - Math.Cos(att_1)) / 2.0;
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterLowPass, ExceptSubCode.enSub00, ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the same denominator as the low-pass. The numerator is (1 + cos ω0)/2 times [1, −2,
        /// 1], a double zero at z = 1 that blocks DC. At z = −1 both B and A sum to 2 + 2·cos ω0,
        /// so the gain at Nyquist is 1.
        /// </summary>
        private static bool GetIirFilterHiPass(double CutOffF, double Q, double SamplingF, out double[] A, out double[] B)
        {
            try
            {
                double att_1 = 2.0 * Math.PI * CutOffF / SamplingF;
                double att_2 = Math.Sin(att_1) / (2.0 * Q);

                A = new double[3];
                B = new double[3];
                A[0] = 1.0 + att_2;
                A[1] = -2.0 * Math.Cos(att_1);
                A[2] = 1.0 - att_2;
                B[0] = (1.0 + Math.Cos(att_1)) / 2.0;
                B[1] = -(1.0 + Math.Cos(att_1));
                B[2] = (1.0 + Math.Cos(att_1)) / 2.0;
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterHiPass, ExceptSubCode.enSub00, ex);
                return false;
            }
        }

        /// <summary>
        /// att_2 uses the bandwidth-in-octaves form sin(ω0)·sinh(ln2/2·Bw·ω0/sin(ω0)); for Bw = 1
        /// and ω0 = π/2 it is about 0.5717. B = [att_2, 0, −att_2] is zero at both z = 1 and z =
        /// −1, and at ω0 the response works out to exactly 1. A CutOffF of zero makes the ratio
        /// inside sinh 0/0, which gives NaN weights rather than an exception.
        /// </summary>
        private static bool GetIirFilterBandPass(double CutOffF, double Bw, double SamplingF, out double[] A, out double[] B)
        {
            try
            {
                double att_1 = 2.0 * Math.PI * CutOffF / SamplingF;
                double att_2 = Math.Sin(att_1) * Math.Sinh(Math.Log(2.0) / 2.0 * Bw * att_1 / Math.Sin(att_1));

                A = new double[3];
                B = new double[3];
                A[0] = 1.0 + att_2;
                A[1] = -2.0 * Math.Cos(att_1);
                A[2] = 1.0 - att_2;
                B[0] = att_2;
                B[1] = 0.0;
                B[2] = -att_2;
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterBandPass, ExceptSubCode.enSub00, ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the same att_2 as the band-pass. B = [1, −2·cos ω0, 1] puts zeros on the unit
        /// circle at ±ω0, so the gain at CutOffF is zero. For ω0 = π/2, B = [1, 0, 1], which at z =
        /// j gives 1 + 0 + j⁻² = 0. At DC, A and B both sum to 2 − 2·cos ω0, so the gain there is
        /// 1.
        /// </summary>
        private static bool GetIirFilterNotch(double CutOffF, double Bw, double SamplingF, out double[] A, out double[] B)
        {
            try
            {
                double att_1 = 2.0 * Math.PI * CutOffF / SamplingF;
                double att_2 = Math.Sin(att_1) * Math.Sinh(Math.Log(2.0) / 2.0 * Bw * att_1 / Math.Sin(att_1));

                A = new double[3];
                B = new double[3];
                A[0] = 1.0 + att_2;
                A[1] = -2.0 * Math.Cos(att_1);
                A[2] = 1.0 - att_2;
                B[0] = 1.0;
                B[1] = -2 * Math.Cos(att_1);
                B[2] = 1.0;
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterNotch, ExceptSubCode.enSub00, ex);
                return false;
            }
        }

        /// <summary>
        /// att_3 = 10^(Gain/40) is the square root of the linear gain; Gain = 6 dB gives about
        /// 1.4125. Summing the weights at z = 1 gives B/A = att_3², which is Gain dB at DC. Gain =
        /// 0 makes att_3 = 1 and B equal to A, a flat response. att_4·sin(ω0) equals
        /// 2·sqrt(att_3)·att_2, so Q reaches the arrays only through att_4.
        /// </summary>
        private static bool GetIirFilterLowShelf(double CutOffF, double Q, double Gain, double SamplingF, out double[] A, out double[] B)
        {
            try
            {
                double att_1 = 2.0 * Math.PI * CutOffF / SamplingF;
                double att_2 = Math.Sin(att_1) / (2 * Q);
                double att_3 = Math.Pow(10.0, Gain / 40.0);
                double att_4 = Math.Sqrt(att_3) / Q;

                A = new double[3];
                B = new double[3];
                A[0] = att_3 + 1 + (att_3 - 1) * Math.Cos(att_1) + att_4 * Math.Sin(att_1);
                A[1] = -2 * (att_3 - 1 + (att_3 + 1) * Math.Cos(att_1));
                A[2] = att_3 + 1 + (att_3 - 1) * Math.Cos(att_1) - att_4 * Math.Sin(att_1);
                B[0] = att_3 * (att_3 + 1 - (att_3 - 1) * Math.Cos(att_1) + att_4 * Math.Sin(att_1));
                B[1] = 2 * att_3 * (att_3 - 1 - (att_3 + 1) * Math.Cos(att_1));
                B[2] = att_3 * (att_3 + 1 - (att_3 - 1) * Math.Cos(att_1) - att_4 * Math.Sin(att_1));
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterLowShelf, ExceptSubCode.enSub00, ex);
                return false;
            }
        }

        /// <summary>
        /// Uses the low-shelf weights with the cosine signs swapped. At z = 1 both A and B sum to
        /// 4·att_3·(1 − cos ω0), so the gain at DC is 1 and the Gain boost or cut falls on the high
        /// frequencies instead.
        /// </summary>
        private static bool GetIirFilterHiShelf(double CutOffF, double Q, double Gain, double SamplingF, out double[] A, out double[] B)
        {
            try
            {
                double att_1 = 2.0 * Math.PI * CutOffF / SamplingF;
                double att_2 = Math.Sin(att_1) / (2 * Q);
                double att_3 = Math.Pow(10.0, Gain / 40.0);
                double att_4 = Math.Sqrt(att_3) / Q;

                A = new double[3];
                B = new double[3];
                A[0] = att_3 + 1 - (att_3 - 1) * Math.Cos(att_1) + att_4 * Math.Sin(att_1);
                A[1] = 2 * (att_3 - 1 - (att_3 + 1) * Math.Cos(att_1));
                A[2] = att_3 + 1 - (att_3 - 1) * Math.Cos(att_1) - att_4 * Math.Sin(att_1);
                B[0] = att_3 * (att_3 + 1 + (att_3 - 1) * Math.Cos(att_1) + att_4 * Math.Sin(att_1));
                B[1] = -2 * att_3 * (att_3 - 1 + (att_3 + 1) * Math.Cos(att_1));
                B[2] = att_3 * (att_3 + 1 + (att_3 - 1) * Math.Cos(att_1) - att_4 * Math.Sin(att_1));
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterHiShelf, ExceptSubCode.enSub00, ex);
                return false;
            }
        }

        /// <summary>
        /// att_2 uses the octave-bandwidth form from the band-pass and att_3 = 10^(Gain/40).
        /// Dividing att_2 by att_3 in A and multiplying by it in B gives a gain of att_3², which is
        /// Gain dB, at CutOffF. At DC both arrays sum to 2 − 2·cos ω0, so the gain there is 1, and
        /// Gain = 0 makes B equal to A.
        /// </summary>
        private static bool GetIirFilterPeaking(double CutOffF, double Bw, double Gain, double SamplingF, out double[] A, out double[] B)
        {
            try
            {
                double att_1 = 2.0 * Math.PI * CutOffF / SamplingF;
                double att_2 = Math.Sin(att_1) * Math.Sinh(Math.Log(2.0) / 2.0 * Bw * att_1 / Math.Sin(att_1));
                double att_3 = Math.Pow(10.0, Gain / 40.0);

                A = new double[3];
                B = new double[3];
                A[0] = 1 + att_2 / att_3;
                A[1] = -2 * Math.Cos(att_1);
                A[2] = 1 - att_2 / att_3;
                B[0] = 1 + att_2 * att_3;
                B[1] = -2 * Math.Cos(att_1);
                B[2] = 1 - att_2 * att_3;
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterPeaking, ExceptSubCode.enSub00, ex);
                return false;
            }
        }

        /// <summary>
        /// B holds A's three weights in reverse order, which keeps the magnitude at 1 for every
        /// frequency so that only the phase changes. At CutOffF the response works out to exactly
        /// −1, half a turn of phase.
        /// </summary>
        private static bool GetIirFilterAllPass(double CutOffF, double Q, double SamplingF, out double[] A, out double[] B)
        {
            try
            {
                double att_1 = 2.0 * Math.PI * CutOffF / SamplingF;
                double att_2 = Math.Sin(att_1) / (2.0 * Q);
                A = new double[3];
                B = new double[3];
                A[0] = 1 + att_2;
                A[1] = -2 * Math.Cos(att_1);
                A[2] = 1 - att_2;
                B[0] = 1 - att_2;
                B[1] = -2 * Math.Cos(att_1);
                B[2] = 1 + att_2;
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                B = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetIirFilterAllPass, ExceptSubCode.enSub00, ex);
                return false;
            }
        }

        /// <summary>
        /// Resamples the source into temporary BefX/BefY buffers, builds FIR taps for the rate used
        /// and filters into DstDataX/DstDataY. TmpFs must describe BefX/BefY for the taps to match
        /// the data they are applied to.
        /// </summary>
        private static bool Convert_FilterFir(GraphConvertType Type, FilterFir Filter, MassBuffer SrcDataX, MassBuffer SrcDataY, MassBuffer DstDataX, MassBuffer DstDataY, EventHandler MessageEvent)
        {
            // These are declared outside the try so the finally block can dispose whichever
            // buffers were created, including when an exception stops the method early.
            MassBuffer BefX = null;
            MassBuffer BefY = null;
            try
            {
                double TmpFs;
                // For enCutOff20 and enFix, TmpFs starts from Filter.SamplingF and GetSamplingF
                // may change it by ref from the cutoff; the data are then resampled to that rate.
                if ((Filter.SamplingType == FilterSampling.enCutOff20) || (Filter.SamplingType == FilterSampling.enFix))
                {
                    TmpFs = Filter.SamplingF;
                    UtilityError.ThrowException(
                        GetSamplingF(Filter.SamplingType, Filter.CutOff, ref TmpFs),
                        GraphError.GetSamplingF,
                        ExceptSubCode.enSub00);

                    BefX = new MassBuffer();
                    BefY = new MassBuffer();
                    UtilityError.ThrowException(
                        UtilityGraph.ReSampling(TmpFs, SrcDataX, SrcDataY, BefX, BefY, MessageEvent),
                        GraphError.GetIirFilterCoef,
                        ExceptSubCode.enSub01);
                }
                else
                {
                    // For other sampling types, TmpFs comes from GetInterval on the source X data,
                    // and ReSampling is passed −1 instead of a target rate.
                    UtilityError.ThrowException(
                        GetInterval(SrcDataX, out TmpFs, out double _),
                        GraphError.GetInterval,
                        ExceptSubCode.enSub02);

                    BefX = new MassBuffer();
                    BefY = new MassBuffer();
                    UtilityError.ThrowException(
                        UtilityGraph.ReSampling(-1, SrcDataX, SrcDataY, BefX, BefY, MessageEvent),
                        GraphError.GetIirFilterCoef,
                        ExceptSubCode.enSub03);
                }

                // The taps are built for TmpFs, the same value that governed the resampling above.
                UtilityError.ThrowException(
                    GetFirFilterCoef(Type, Filter, TmpFs, out double[] A, MessageEvent),
                    GraphError.GetFirFilterCoef,
                    ExceptSubCode.enSub04);

                // GetFir filters the resampled copies, not the original source buffers.
                UtilityError.ThrowException(
                    GetFir(A, BefX, BefY, DstDataX, DstDataY, MessageEvent),
                    GraphError.GetFir,
                    ExceptSubCode.enSub05);

                return true;
            }
            catch (Exception ex)
            {
                if (ex is UtilityException)
                {
                    throw;
                }
                // Other exceptions are wrapped with the error that GetConvertError gives for Type,
                // so the reported code depends on the conversion type.
                UtilityError.ThrowException(false, GetConvertError(Type), ExceptSubCode.enSub06, ex);
                return false;
            }
            finally
            {
                // The temporary buffers are disposed on success and failure alike; the
                // null-conditional calls cover an exception raised before they were created.
                BefX?.Dispose();
                BefY?.Dispose();
            }
        }

        /// <summary>
        /// Builds windowed-sinc FIR taps for low-pass, high-pass, band-pass or notch. Filter.CutOff
        /// is compared against SamplingF in the same units, and Filter.BandWidth is read in octaves
        /// for the band types. The tap count is forced odd so the response is centred on a middle
        /// tap.
        /// </summary>
        public static bool GetFirFilterCoef(GraphConvertType Type, FilterFir Filter, double SamplingF, out double[] A, EventHandler MessageEvent)
        {
            try
            {
                double att_1 = Filter.CutOff;
                double att_2 = Filter.BandWidth;

                // These strings are used only in the error message below, and the int casts drop
                // any fraction, so 999.9 would be shown as 999.
                string StrCutOff = Utility.GetStrFreq((int)att_1);
                string StrSamplingF = Utility.GetStrFreq((int)SamplingF);

                // A cutoff at or above half the sampling rate cannot be represented. With
                // SamplingF = 8000, CutOff = 4000 is rejected, while 2000 to 3999 passes with the
                // warning below.
                if (att_1 >= SamplingF / 2)
                {
                    A = null;
                    UtilityError.ThrowException(
                        false,
                        GraphError.SamplingFisTooLow(StrCutOff, StrSamplingF),
                        ExceptSubCode.enSub00);
                    return false;
                }

                if (att_1 >= SamplingF / 4)
                {
                    GraphMessage.SendMessage(GraphMessageType.Mes_Warning, GraphWarning.FilterLowFreq, MessageEvent);
                }

                // An even tap count is raised by one, for example 64 becomes 65, so the loop below
                // can run symmetrically from −Tap/2 to +Tap/2 and fill every index. The increment
                // is made on Filter.Tap, so the rest of this method and the window step see the
                // odd count.
                if ((Filter.Tap % 2) == 0)
                {
                    Filter.Tap++;
                }

                double CutOffL = 0;
                double CutOffH = 0;

                // For the band types the edges sit half the bandwidth below and above the cutoff
                // on a log scale: CutOff = 1000 and BandWidth = 1 give about 707.1 and 1414.2,
                // whose geometric mean is 1000. For other types both edges stay 0.
                if ((Type == GraphConvertType.enFilterFirBandPass) || (Type == GraphConvertType.enFilterFirNotch))
                {
                    CutOffL = att_1 / Math.Pow(2, att_2 / 2);
                    CutOffH = att_1 * Math.Pow(2, att_2 / 2);
                }

                // att_3 is the centre index. att_4 to att_6 are the angular frequencies of the
                // cutoff and the two edges, and att_7 to att_9 are the same frequencies as
                // fractions of half the sampling rate, which set the height of each ideal response
                // at its centre tap.
                int att_3 = Filter.Tap / 2;
                double att_4 = 2 * Math.PI * att_1 / SamplingF;
                double att_5 = 2 * Math.PI * CutOffL / SamplingF;
                double att_6 = 2 * Math.PI * CutOffH / SamplingF;

                double att_7 = 2 * att_1 / SamplingF;
                double att_8 = 2 * CutOffL / SamplingF;
                double att_9 = 2 * CutOffH / SamplingF;

                A = new double[Filter.Tap];

                // Each tap n from −Tap/2 to Tap/2 is stored at att_3 + n, so with Tap = 65 the
                // indices run from 0 to 64 and the centre is 32.
                for (int att_10 = -(Filter.Tap / 2); att_10 <= Filter.Tap / 2; att_10++)
                {
                    switch (Type)
                    {
                        case GraphConvertType.enFilterFirLowPass:
                            // Ideal low-pass response. For example, CutOff 1000 at SamplingF 8000
                            // gives att_7 = 0.25 and att_4 = π/4, so the centre tap is 0.25 and
                            // tap n = 4 is 0.25·sin(π)/π, about zero.
                            A[att_3 + att_10] = att_7 * Sinc(att_4 * att_10);
                            break;
                        case GraphConvertType.enFilterFirHiPass:
                            // Sinc(π·n) is 1 at n = 0 and, for other integers, only a rounding
                            // remnant of sin(π·n), so this is a unit impulse minus the low-pass:
                            // what the low-pass rejects passes here.
                            A[att_3 + att_10] = Sinc(Math.PI * att_10) - att_7 * Sinc(att_4 * att_10);
                            break;
                        case GraphConvertType.enFilterFirBandPass:
                            // The difference of the low-pass responses at the upper and lower
                            // edges leaves only the band between them.
                            A[att_3 + att_10] = att_9 * Sinc(att_6 * att_10) - att_8 * Sinc(att_5 * att_10);
                            break;
                        case GraphConvertType.enFilterFirNotch:
                            // A unit impulse minus the band-pass response, so every frequency
                            // passes except the band between CutOffL and CutOffH.
                            A[att_3 + att_10] = Sinc(Math.PI * att_10) - att_9 * Sinc(att_6 * att_10) + att_8 * Sinc(att_5 * att_10);
                            break;
                        // Any other conversion type gets no taps; A is set to null before the
                        // error is raised.
                        default:
                            A = null;
                            UtilityError.ThrowException(false, GraphError.NotCompatibleType, ExceptSubCode.enSub01);
                            return false;
                    }
                }
                // The window named by Filter.Window is applied through Utility_Fft.WindowFilter
                // before A is returned; a false result raises the WindowFilter error.
                if (!Utility_Fft.WindowFilter(A, Filter.Window))
                {
                    UtilityError.ThrowException(false, GraphError.WindowFilter, ExceptSubCode.enSub02);
                }
                return true;
            }
            catch (Exception ex)
            {
                A = null;
                if (ex is UtilityException)
                {
                    throw;
                }
                UtilityError.ThrowException(false, GraphError.GetFirFilterCoef, ExceptSubCode.enSub03, ex);
                return false;
            }
        }

        /// <summary>
        /// Unnormalised sinc, sin(N)/N. At N = 0 the quotient would be 0/0 and give NaN, so
        /// DoubleUtil.Eq returns the limit value 1 instead; the centre tap of each FIR response
        /// above relies on this.
        /// </summary>
        private static double Sinc(double N)
        {
            if (DoubleUtil.Eq(N, 0))
            {
                return 1;
            }
            return Math.Sin(N) / N;
        }

        #endregion
    }
}
