/*
 * Computes forward and inverse discrete Fourier transforms of Complex arrays in place, and
 * provides Hamming, Hanning and Blackman windows. Fourier uses the radix-2 Fft when FftEnabled is
 * set and the length is a power of two, and otherwise the direct O(N²) Dft. The Window overloads
 * first scale the samples through WindowFilter. Both transform paths divide by N only when Id is
 * positive, so a forward pass with Id 1 is normalized and the inverse with Id -1 is not. Results
 * overwrite Data.
 */
using System;
using System.Numerics;

namespace BradeRo
{
    public static class Utility_Fft
    {
        /// <summary>
        /// Window choice; enNon, and any value WindowFilter's switch does not list, leaves the data
        /// unchanged.
        /// </summary>
        public enum Window
        {
            enNon = 0,
            enHamming,
            enHanning,
            enBlackman
        }

        /// <summary>
        /// 高速フーリエ変換
        /// </summary>
        public static bool Fourier(bool FftEnabled, Complex[] Data, Window Window)
        {
            // A window returns false for null or for fewer than two samples, so these overloads
            // fail on a one-element array that the Id overload would transform.
            if (WindowFilter(Data, Window) == false) return false;

            return Fourier(FftEnabled, Data, 1);
        }

        /// <summary>
        /// 高速逆フーリエ変換
        /// </summary>
        public static bool InverseFourier(bool FftEnabled, Complex[] Data, Window Window)
        {
            if (WindowFilter(Data, Window) == false) return false;

            // With Id -1 the twiddle sign flips and no 1/N scaling is applied; the chosen window
            // is also applied to Data here, before the inverse transform.
            return Fourier(FftEnabled, Data, -1);
        }

        /// <summary>
        /// 高速フーリエ変換
        /// </summary>
        public static bool Fourier(bool FftEnabled, Complex[] Data, double Id = 1)
        {
            if (Data == null || Data.Length == 0) return false;

            if (FftEnabled)
            {
                // A length of 1024 gives Level 10.0, so Fft runs; 1000 gives about 9.97, so Dft
                // runs.
                var Level = Math.Log(Data.Length, 2);
                if (Level - (int)Level == 0)
                    return Fft(Data, Id);
                else
                    return Dft(Data, Id);
            }
            else
                return Dft(Data, Id);
        }

        /// <summary>
        /// 高速フーリエ変換 Data.Lengthは２のべき乗が必要
        /// </summary>
        public static bool Fft(Complex[] Data, double Id = 1)
        {
            if (Data == null || Data.Length == 0) return false;

            var N = Data.Length;
            var M = N / 2;
            var Theta = 2.0 * Math.PI / N;

            // Butterfly stages run with half-width M = N/2, N/4, ..., 1; within a stage, blocks
            // start every 2*M elements and each pairs element j with element j+M.
            for (; M >= 1; M /= 2)
            {
                // Wp is the twiddle exponent for the current block and advances in bit-reversed
                // order; for N = 8 the last stage sees 0, 2, 1, 3, so Data leaves the stages in
                // bit-reversed order and is reordered afterwards.
                var Wp = 0;
                for (var i = 0; i < N; i += 2 * M)
                {
                    var Shift = N / 4;
                    double phase = -Id * Theta * Wp;
                    var a = Complex.FromPolarCoordinates(1, phase);
                    for (var j = i; j < i + M; j++)
                    {
                        var J1 = j + M;
                        var C1 = Data[J1] * a;
                        Data[J1] = Data[j] - C1;
                        Data[j] = Data[j] + C1;
                    }
                    // Bit-reversed increment: clears set bits from Shift = N/4 downward, then adds
                    // the first clear one. The break stops a loop that would never end once Shift
                    // is 0, as it is from the start when N = 2.
                    while (Shift <= Wp)
                    {
                        Wp -= Shift;
                        Shift /= 2;
                        if (Shift == 0) break;
                    }
                    Wp += Shift;
                }
            }
            // Only the forward direction (positive Id) is scaled by 1/N.
            if (Id > 0)
            {
                for (var i = 0; i < N; i++)
                    Data[i] /= N;
            }
            // In-place bit-reversal permutation with a 1-based J; swapping only when i <= J
            // exchanges each pair once. For N = 8, index 1 trades with 4 and index 3 with 6.
            int J = 1;
            for (var i = 1; i < N; i++)
            {
                if (i <= J)
                {
                    var Tmp = Data[i - 1];
                    Data[i - 1] = Data[J - 1];
                    Data[J - 1] = Tmp;
                }
                M = N / 2;

                // Adds one to J in bit-reversed form: carries clear the high bits from N/2
                // downward, then the first free bit is added.
                while (M < J)
                {
                    J -= M;
                    M /= 2;
                }
                J += M;
            }
            return true;
        }

        /// <summary>
        /// 離散フーリエ変換
        /// </summary>
        public static bool Dft(Complex[] Data, double Id = 1)
        {
            if (Data == null || Data.Length == 0) return false;

            var N = Data.Length;
            // The input is copied first because each output sum reads all of the original samples
            // while Data is being overwritten entry by entry.
            var DataEx = new Complex[N];
            Data.CopyTo(DataEx, 0);

            double phase;
            Complex Re;
            var W = new Complex[N];

            // W holds the N roots of unity; since W^N = 1, the exponent j*i is reduced mod N, so N
            // = 4, i = 3, j = 2 uses W[2].
            phase = -Id * 2.0 * Math.PI / N;
            for (var k = 0; k < N; k++)
                W[k] = Complex.FromPolarCoordinates(1, phase * k);

            for (var i = 0; i < N; i++)
            {
                Re = Complex.Zero;
                for (var j = 0; j < N; j++)
                {
                    var pos = j * i % N;
                    Re += DataEx[j] * W[pos];
                }
                Data[i] = Re;
                // Scaling matches Fft, so both paths give the same result for a given Id.
                if (Id > 0)
                    Data[i] /= N;
            }
            return true;
        }
        /// <summary>
        /// Complex counterpart of the public double overload; both dispatch to the same three
        /// windows.
        /// </summary>
        static bool WindowFilter(Complex[] Data, Window Window)
        {
            switch (Window)
            {
                case Window.enHamming: return HammingWindow(Data);
                case Window.enHanning: return HanningWindow(Data);
                case Window.enBlackman: return BlackmanWindow(Data);
            }
            return true;
        }
        public static bool WindowFilter(double[] Data, Window Window)
        {
            switch (Window)
            {
                case Window.enHamming: return HammingWindow(Data);
                case Window.enHanning: return HanningWindow(Data);
                case Window.enBlackman: return BlackmanWindow(Data);
            }
            return true;
        }
        /// <summary>
        /// ハミング窓
        /// </summary>
        public static bool HammingWindow(Complex[] Data)
        {
            if (Data == null || Data.Length <= 1) return false;

            // Symmetric window over L-1 intervals: for L = 5, phase is π/2, so the middle sample i
            // = 2 is scaled by 0.54 + 0.46 = 1.0 and both ends by 0.08.
            double phase = 2.0 * Math.PI / (Data.Length - 1);
            for (int i = 0; i < Data.Length; i++)
                Data[i] *= 0.54 - 0.46 * Math.Cos(phase * i);
            return true;
        }

        public static bool HammingWindow(double[] Data)
        {
            if (Data == null || Data.Length <= 1) return false;

            double phase = 2.0 * Math.PI / (Data.Length - 1);
            for (int i = 0; i < Data.Length; i++)
                Data[i] *= 0.54 - 0.46 * Math.Cos(phase * i);
            return true;
        }

        /// <summary>
        /// Single-sample form of the same weight. A Length below 2 yields 0, and Pos is not
        /// range-checked, so the values repeat with period Length - 1.
        /// </summary>
        public static double HammingWindow(int Pos, int Length)
        {
            if (Length <= 1) return 0;

            double phase = 2.0 * Math.PI / (Length - 1);
            return 0.54 - 0.46 * Math.Cos(phase * Pos);
        }
        /// <summary>
        /// ハニング窓
        /// </summary>
        public static bool HanningWindow(Complex[] Data)
        {
            if (Data == null || Data.Length <= 1) return false;
            // Both ends (i = 0 and i = Length - 1) become 0 and the centre 1.
            double phase = 2.0*Math.PI / (Data.Length - 1);
            for (int i = 0; i < Data.Length; i++)
                Data[i] *= 0.5 * (1 - Math.Cos(phase * i));
            return true;
        }
        public static bool HanningWindow(double[] Data)
        {
            if (Data == null || Data.Length <= 1) return false;
            double phase = 2.0 * Math.PI / (Data.Length - 1);
            for (int i = 0; i < Data.Length; i++)
                Data[i] *= 0.5 * (1 - Math.Cos(phase * i));
            return true;
        }
        public static double HanningWindow(int Pos, int Length)
        {
            if (Length <= 1) return 0;

            double phase = 2.0 * Math.PI / (Length - 1);
            return 0.5 * (1 - Math.Cos(phase * Pos));
        }

        /// <summary>
        /// ブラックマン窓
        /// </summary>
        public static bool BlackmanWindow(Complex[] Data)
        {
            if (Data == null || Data.Length <= 1) return false;

            // The second cosine runs at twice the frequency; at the ends 0.42 - 0.5 + 0.08 gives
            // 0, and at the centre 0.42 + 0.5 + 0.08 gives 1.
            double phase = 2 * Math.PI / (Data.Length - 1);
            for (int i = 0; i < Data.Length; i++)
                Data[i] *= 0.42 - 0.5 * Math.Cos(phase * i) + 0.08 * Math.Cos(2 * phase * i);
            return true;
        }

        public static bool BlackmanWindow(double[] Data)
        {
            if (Data == null || Data.Length <= 1) return false;

            double phase = 2 * Math.PI / (Data.Length - 1);
            for (int i = 0; i < Data.Length; i++)
                Data[i] *= 0.42 - 0.5 * Math.Cos(phase * i) + 0.08 * Math.Cos(2 * phase * i);
            return true;
        }

        public static double BlackmanWindow(int Pos, int Length)
        {
            if (Length <= 1) return 0;

            double phase = 2 * Math.PI / (Length - 1);
            return 0.42 - 0.5 * Math.Cos(phase * Pos) + 0.08 * Math.Cos(2 * phase * Pos);
        }
    }
}
