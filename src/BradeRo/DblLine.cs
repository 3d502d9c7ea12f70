/*
 * An undirected segment between two DblPoint ends that is marked serializable and cloned through
 * Utility_Object.DeepClone. Equality uses DblPoint.CheckSame on the ends, so it tolerates tiny
 * coordinate differences and ignores the direction of the segment.
 */
namespace BradeRo
{
    [System.Serializable()]
    public class DblLine : IClone<DblLine>
    {
        public DblPoint Start = new DblPoint();
        public DblPoint End = new DblPoint();

        public DblLine() { }
        public DblLine(DblPoint _Start, DblPoint _End)
        {
            Start = _Start;
            End = _End;
        }

        public DblLine Clone()
        {
            return Utility_Object.DeepClone(this);
        }

        public static bool operator ==(DblLine Obj1, DblLine Obj2)
        {
            return CheckSame(Obj1, Obj2);
        }
        public static bool operator !=(DblLine Obj1, DblLine Obj2)
        {
            return !CheckSame(Obj1, Obj2);
        }
        public override bool Equals(object Obj)
        {
            if (Obj == null || GetType() != Obj.GetType()) return false;
            return CheckSame(this, (DblLine)Obj);
        }
        public override int GetHashCode()
        {
            // XOR of the two end hashes gives the same result in either order, which fits the rule
            // that a segment and its reverse are equal.
            return Start.GetHashCode() ^ End.GetHashCode();
        }
        static bool CheckSame(DblLine Obj1, DblLine Obj2)
        {
            // Two nulls are equal and exactly one null is unequal; the casts to object stop this
            // from calling the overloaded == again.
            if ((object)Obj1 == null && (object)Obj2 == null) return true;
            if ((object)Obj1 != null && (object)Obj2 != null)
            {
                if (DblPoint.CheckSame(Obj1.Start, Obj2.Start) && DblPoint.CheckSame(Obj1.End, Obj2.End)) return true;
                // Reversed ends also match, e.g. (0,0)-(1,1) equals (1,1)-(0,0).
                if (DblPoint.CheckSame(Obj1.Start, Obj2.End) && DblPoint.CheckSame(Obj1.End, Obj2.Start)) return true;
                return false;
            }
            return false;
        }
    }
}
