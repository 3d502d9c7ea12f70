/*
 * Deep-copies lists element by element. Each Copy returns null for a null source and a fresh empty
 * list for an empty one. Otherwise it returns a new List holding each element's Clone() result in
 * the same order. The generic versions need T to implement IClone<T>, while the non-generic one
 * handles System.Drawing.Region.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BradeRo
{
    public class Utility_List<T>
        where T : IClone<T>
    {
        public static List<T>? Copy(List<T>? Src)
        {
            if (Src == null)
            {
                return null;
            }

            List<T> RetDst = new List<T>();
            if (Src.Count == 0)
            {
                return RetDst;
            }

            foreach (T t in Src)
            {
                RetDst.Add(t.Clone());
            }

            return RetDst;
        }
    }

    public class Utility_IList<T>
        where T : IClone<T>
    {
        /// <summary>
        /// Accepts any IList&lt;T&gt;, such as an array, but the result is always a List&lt;T&gt;.
        /// </summary>
        public static List<T>? Copy(IList<T>? Src)
        {
            if (Src == null)
            {
                return null;
            }

            List<T> RetDst = new List<T>();
            if (Src.Count == 0)
            {
                return RetDst;
            }

            foreach (T t in Src)
            {
                RetDst.Add(t.Clone());
            }

            return RetDst;
        }
    }

    public class Utility_List
    {
        /// <summary>
        /// Region is not an IClone, so it gets its own copy routine that calls Region.Clone.
        /// </summary>
        public static List<Region>? Copy(List<Region>? Src)
        {
            if (Src == null)
            {
                return null;
            }

            List<Region> RetDst = new List<Region>();
            if (Src.Count == 0)
            {
                return RetDst;
            }

            foreach (Region t in Src)
            {
                // Region.Clone gives each copy its own Region object, so the result shares no
                // regions with the source.
                RetDst.Add(t.Clone());
            }

            return RetDst;
        }
    }
}
