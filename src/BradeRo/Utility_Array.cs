/*
 * Deep-copies an array by cloning each element into a new array of the same length. Null gives
 * null, and an empty array gives a new empty array.
 */
namespace BradeRo
{
    public class Utility_Array<T>
        where T : IClone<T>
    {
        public static T[]? Copy(T[]? Src)
        {
            if (Src == null)
            {
                return null;
            }

            T[] RetDst = new T[Src.Length];
            if (Src.Length == 0)
            {
                return RetDst;
            }

            for (int i = 0; i < Src.Length; i++)
            {
                RetDst[i] = Src[i].Clone();
            }

            return RetDst;
        }
    }
}
