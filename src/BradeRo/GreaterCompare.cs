/*
 * Orders doubles ascending but never returns 0: equal values compare as -1, as if x were smaller.
 */
using System.Collections.Generic;

namespace BradeRo
{
    public class GreaterCompare:IComparer<double>
    {
        #region Implement of IComparer<double>
        public int Compare(double x, double y)
        {
            if(x > y) return 1;
            return -1;
        }
        #endregion
    }
}
