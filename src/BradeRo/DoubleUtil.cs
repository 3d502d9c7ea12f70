/*
 * Add snaps a sum to 0 when it cancels to within EPS of |A|+|B|; Eq uses a fixed 1e-11 absolute
 * tolerance.
 */
using System;

namespace BradeRo
{
    public class DoubleUtil
    {
        public static double EPS = 1e-12;
        public static double Add(double A, double B)
        {
            return Math.Abs(A + B) < EPS * (Math.Abs(A) + Math.Abs(B)) ? 0 : A + B;
        }
        public static bool Eq(double A, double B)
        {
            return Math.Abs(A - B) < 1e-11;
        }
    }
}
