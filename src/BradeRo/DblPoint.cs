/*
 * A mutable 2D point or vector of doubles for planar geometry: vector arithmetic, dot and cross
 * products, angles, distances, and tests for a point on a segment and for segment intersection.
 * Addition and subtraction go through DoubleUtil.Add, which snaps nearly cancelling sums to
 * exactly zero. Equality uses DoubleUtil.Eq's absolute tolerance, so the geometric tests hold up
 * under small floating error. Helpers also convert to integer Points and between point lists and
 * parallel X/Y arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BradeRo
{
    [System.Serializable()]
    public class DblPoint : IClone<DblPoint>
    {
        public double X;
        public double Y;

        public DblPoint() { }
        public DblPoint(double _X, double _Y)
        {
            X = _X; Y = _Y;
        }
        public DblPoint(DblPoint P)
        {
            X = P.X; Y = P.Y;
        }
        public DblPoint(Point P)
        {
            X = P.X; Y = P.Y;
        }
        public DblPoint(int _X, int _Y)
        {
            X = _X; Y = _Y;
        }

        public DblPoint Clone()
        {
            // A shallow copy is a full copy here because the only fields are two doubles.
            return (DblPoint)MemberwiseClone();
        }
        public double Dot(DblPoint Other) { return DoubleUtil.Add(X * Other.X, Y * Other.Y); }
        /// <summary>
        /// Z-component of the 2D cross product, positive when Other lies counterclockwise from this
        /// vector, e.g. (1,0)x(0,1)=1.
        /// </summary>
        public double Cross(DblPoint Other) { return DoubleUtil.Add(X * Other.Y, -Y * Other.X); }
        /// <summary>
        /// Signed angle in degrees from this vector to Other, in (-180,180]; Atan2(cross, dot)
        /// gives 90 for (1,0)-&gt;(0,1) and -90 for the reverse.
        /// </summary>
        public double Angle(DblPoint Other) { return RadianToDegree(Math.Atan2(Cross(Other), Dot(Other))); }
        public double RadianToDegree(double Radian) { return Radian * 180 / Math.PI; }

        //  P1-P2 선분 위에 Q가 있나? 
        public static bool OnSeg(DblPoint P1, DblPoint P2, DblPoint Q)
        {
            // P1-Q and P2-Q must be collinear (cross near zero) and point opposite ways or be zero
            // (dot <= 0), so endpoints count; e.g. P1=(0,0), P2=(2,0), Q=(1,0) gives (-1,0) and
            // (1,0), cross 0, dot -1.
            return Math.Abs((P1 - Q).Cross(P2 - Q)) < DoubleUtil.EPS
                && (P1 - Q).Dot(P2 - Q) <= 0;
        }
        //  P1-P2선분과 Q1-Q2 직선(or선분) 의 교차점 구하기
        public static DblPoint Intersect(DblPoint P1, DblPoint P2, DblPoint Q1, DblPoint Q2)
        {
            // Solves t = cross(Q2-Q1, Q1-P1) / cross(Q2-Q1, P2-P1) and returns P1+(P2-P1)*t; for
            // P1=(0,0), P2=(2,2), Q1=(0,2), Q2=(2,0) this gives t=4/8 and (1,1). Parallel lines
            // make the divisor zero, and t is not clamped to the segment.
            return P1 + (P2 - P1) * ((Q2 - Q1).Cross(Q1 - P1) / (Q2 - Q1).Cross(P2 - P1));
        }
        //  선분 P1-Q1과 선분 P2-Q2 가 교차하고 있는지 확인 하기
        public static bool HasIntersect(DblPoint P1, DblPoint P2, DblPoint Q1, DblPoint Q2)
        {
            // The segments are P1-Q1 and P2-Q2; when their directions are parallel, Intersect
            // cannot be used, so they meet only if some endpoint lies on the other segment, which
            // also covers collinear overlap.
            if (Math.Abs((P1 - Q1).Cross(P2 - Q2)) < DoubleUtil.EPS)
            {
                return OnSeg(P1, Q1, P2) || OnSeg(P1, Q1, Q2) || OnSeg(P2, Q2, P1) || OnSeg(P2, Q2, Q1);
            }
            else
            {
                // Otherwise the crossing point of the two infinite lines must lie within both
                // segments.
                DblPoint IntersectP = Intersect(P1, Q1, P2, Q2);
                return OnSeg(P1, Q1, IntersectP) && OnSeg(P2, Q2, IntersectP);
            }
        }
        public static DblPoint operator +(DblPoint V1, DblPoint V2)
        {
            return new DblPoint(DoubleUtil.Add(V1.X, V2.X), DoubleUtil.Add(V1.Y, V2.Y));
        }
        public static DblPoint operator -(DblPoint V1, DblPoint V2)
        {
            return new DblPoint(DoubleUtil.Add(V1.X, -V2.X), DoubleUtil.Add(V1.Y, -V2.Y));
        }
        public static DblPoint operator *(DblPoint V, double D)
        {
            return new DblPoint(V.X * D, V.Y * D);
        }
        /// <summary>
        /// Component-wise product, not a dot product: (2,3)*(4,5)=(8,15).
        /// </summary>
        public static DblPoint operator *(DblPoint V1, DblPoint V2)
        {
            return new DblPoint(V1.X * V2.X, V1.Y * V2.Y);
        }
        public static bool operator ==(DblPoint Obj1, DblPoint Obj2)
        {
            return CheckSame(Obj1, Obj2);
        }
        public static bool operator !=(DblPoint Obj1, DblPoint Obj2)
        {
            return !CheckSame(Obj1, Obj2);
        }
        public override bool Equals(object Obj)
        {
            if (Obj == null || GetType() != Obj.GetType()) return false;
            return CheckSame(this, (DblPoint)Obj);
        }
        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        public double Norm()
        {
            return Math.Sqrt(X * X + Y * Y);
        }
        public double Dist(DblPoint Other)
        {
            return (this - Other).Norm();
        }
        public static double Dist(DblPoint V1, DblPoint V2)
        {
            return V1.Dist(V2);
        }
        public static bool CheckSame(DblPoint Obj1, DblPoint Obj2)
        {
            if ((object)Obj1 == null && (object)Obj2 == null) return true;
            if ((object)Obj1 != null && (object)Obj2 != null)
            {
                // Each coordinate is compared with DoubleUtil.Eq's fixed 1e-11 absolute tolerance.
                if (DoubleUtil.Eq(Obj1.X, Obj2.X) && DoubleUtil.Eq(Obj1.Y, Obj2.Y)) return true;
                return false;
            }
            return false;
        }
        public Point Int(bool Round)
        {
            // With Round, halves go away from zero (2.5->3, -2.5->-3); without it the cast
            // truncates toward zero (-2.7->-2).
            if (Round) return new Point((int)Math.Round(X, 0, MidpointRounding.AwayFromZero), (int)Math.Round(Y, 0, MidpointRounding.AwayFromZero));
            else return new Point((int)X, (int)Y);
        }
        public DblPoint Round(int Digit)
        {
            return new DblPoint(Math.Round(X, Digit, MidpointRounding.AwayFromZero), Math.Round(Y, Digit, MidpointRounding.AwayFromZero));
        }

        public static bool ToDouble(List<DblPoint> SrcData, out double[] DataX, out double[] DataY)
        {
            // Null or empty input returns false with null arrays; null entries are skipped, so the
            // arrays may be shorter than the list but always match each other in length.
            if (SrcData == null || SrcData.Count == 0)
            {
                DataX = null;
                DataY = null;
                return false;
            }

            List<double> X = new List<double>();
            List<double> Y = new List<double>();
            foreach (DblPoint P in SrcData)
            {
                if (P != null)
                {
                    X.Add(P.X);
                    Y.Add(P.Y);
                }
            }
            DataX = X.ToArray();
            DataY = Y.ToArray();
            return true;
        }
        public static bool ToDblPoint(IList<double> DataX, IList<double> DataY, out List<DblPoint> SrcData)
        {
            // Both lists must be non-empty and of equal length, otherwise false with null output;
            // DataX[i] is paired with DataY[i].
            if (DataX == null || DataX.Count == 0 || DataY == null || DataY.Count == 0 || DataX.Count != DataY.Count)
            {
                SrcData = null;
                return false;
            }

            SrcData = new List<DblPoint>();
            for (int i = 0; i < DataX.Count; i++) SrcData.Add(new DblPoint(DataX[i], DataY[i]));

            return true;
        }
    }
}
