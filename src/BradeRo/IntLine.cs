/*
 * An undirected segment between two integer System.Drawing.Point ends, cloned through
 * Utility_Object.DeepClone. Equality is exact and ignores direction: two lines match when their
 * ends agree in the same order or in swapped order, and two null lines are equal.
 */
using System.Drawing;

namespace BradeRo
{
    [System.Serializable()]
    public class IntLine : IClone<IntLine>
    {
        public Point Start;
        public Point End;

        public IntLine() { }
        public IntLine(Point _Start, Point _End)
        {
            Start = _Start;
            End = _End;
        }

        public IntLine Clone()
        {
            return Utility_Object.DeepClone(this);
        }

        public static bool operator ==(IntLine Obj1, IntLine Obj2)
        {
            return CheckSame(Obj1, Obj2);
        }
        public static bool operator !=(IntLine Obj1, IntLine Obj2)
        {
            return !CheckSame(Obj1, Obj2);
        }
        public override bool Equals(object Obj)
        {
            if (Obj == null || GetType() != Obj.GetType()) return false;
            return CheckSame(this, (IntLine)Obj);
        }
        public override int GetHashCode()
        {
            // XOR of the end hashes is the same in either order, so a line and its reverse get the
            // same hash, as equality requires.
            return Start.GetHashCode() ^ End.GetHashCode();
        }
        static bool CheckSame(IntLine Obj1, IntLine Obj2)
        {
            if ((object)Obj1 == null && (object)Obj2 == null) return true;
            if ((object)Obj1 != null && (object)Obj2 != null)
            {
                if (CheckSame(Obj1.Start, Obj2.Start) && CheckSame(Obj1.End, Obj2.End)) return true;
                // Reversed ends also match, e.g. (0,0)-(3,4) equals (3,4)-(0,0).
                if (CheckSame(Obj1.Start, Obj2.End) && CheckSame(Obj1.End, Obj2.Start)) return true;
                return false;
            }
            return false;
        }
        public static bool CheckSame(Point Obj1, Point Obj2)
        {
            // Point is a struct, so neither boxed side is ever null and this comes down to
            // comparing X and Y.
            if ((object)Obj1 == null && (object)Obj2 == null) return true;
            if ((object)Obj1 != null && (object)Obj2 != null)
            {
                if (Obj1.X == Obj2.X && Obj1.Y == Obj2.Y) return true;
                return false;
            }
            return false;
        }
    }
}
