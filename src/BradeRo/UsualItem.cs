/*
 * Two name-and-value pair classes whose ToString returns the name, so list and combo controls show
 * the name while the value is carried along. The serializable one can also be deep-cloned through
 * Utility_Object.DeepClone.
 */
using System;

namespace BradeRo
{
    public class UsualItem<T>
    {
        #region Public 変数
        public string Name
        {
            get { return gName; }
            set { gName = value; }
        }

        public T Value
        {
            get { return gValue; }
            set { gValue = value; }
        }
        #endregion

        #region Public

        public override string ToString()
        {
            return gName;
        }
        #endregion

        #region Private 変数
        /// <summary>
        /// Name starts as an empty string rather than null, so ToString returns an empty string for
        /// an unnamed item.
        /// </summary>
        private string gName = "";
        private T gValue;
        #endregion
    }

    [Serializable]
    public class UsualSerilizeItem<T> : IClone<UsualSerilizeItem<T>>
    {
        #region Public 変数
        public string Name
        {
            get { return gName; }
            set { gName = value; }
        }

        public T Value
        {
            get { return gValue; }
            set { gValue = value; }
        }
        #endregion

        #region Public

        public override string ToString()
        {
            return gName;
        }
        public new UsualSerilizeItem<T> Clone()
        {
            return Utility_Object.DeepClone(this);
        }
        #endregion

        #region Private 変数
        /// <summary>
        /// Same empty-string start as UsualItem, which also carries through cloning.
        /// </summary>
        private string gName = "";
        private T gValue;
        #endregion
    }
}
