/*
 * Wraps a two-dimensional array as a generic matrix whose arithmetic goes through Operator<T>. A
 * null Data means N and M are 0, enumeration is empty, and the operations return null or false.
 * Mul, Transpose and Inverse leave Data unchanged and return a new array. Clone deep-copies the
 * whole object through Utility_Object.DeepClone.
 */
using System;
using System.Collections.Generic;

namespace BradeRo
{
    [Serializable]
    public class Matrix<T> : IEnumerable<T>, IClone<Matrix<T>>
    {
        /// <summary>
        /// Yields elements in row-major order, as foreach does over a T[,]: [0,0], [0,1], …, then
        /// [1,0].
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            if (Data == null)
            {
                yield break;
            }

            foreach (T item in Data)
            {
                yield return item;
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public Matrix()
        {
        }

        /// <summary>
        /// Keeps the given array itself, so later changes to it show through this matrix.
        /// </summary>
        public Matrix(T[,] _Data)
        {
            this.Data = _Data;
        }

        public Matrix<T> Clone()
        {
            return Utility_Object.DeepClone<Matrix<T>>(this);
        }

        public T[,]? Data;

        public int N => Data?.GetLength(0) ?? 0;

        public int M => Data?.GetLength(1) ?? 0;

        /// <summary>
        /// Copies into a new array of the same shape. Elements are assigned, so for reference types
        /// both arrays point to the same objects. Returns false with a null result when Data is
        /// null.
        /// </summary>
        public bool Copy(out T[,]? DstData)
        {
            if (this.Data == null)
            {
                DstData = null;
                return false;
            }

            DstData = new T[Data.GetLength(0), Data.GetLength(1)];
            for (int i = 0; i < Data.GetLength(0); i++)
            {
                for (int j = 0; j < Data.GetLength(1); j++)
                {
                    DstData[i, j] = Data[i, j];
                }
            }

            return true;
        }

        /// <summary>
        /// Builds an _N×_N identity with ConstOne on the diagonal and default(T) elsewhere. An _N
        /// of 0 gives an empty array, and a negative _N gives null.
        /// </summary>
        public static T[,]? GetUnit(int _N, T ConstOne)
        {
            if (_N < 0)
            {
                return null;
            }

            T[,] mat = new T[_N, _N];
            for (int i = 0; i < _N; i++)
            {
                for (int j = 0; j < _N; j++)
                {
                    mat[i, j] = (j != i) ? default : ConstOne;
                }
            }
            return mat;
        }

        /// <summary>
        /// Multiplies Data (N×K) by Mat (K×P) into an N×P array, returning null when the inner
        /// sizes differ. Each cell starts at default(T) and sums K products, so a 2×3 times a 3×1
        /// gives a 2×1.
        /// </summary>
        public T[,]? Mul(T[,] Mat)
        {
            if (Data == null || Mat == null || Data.GetLength(1) != Mat.GetLength(0))
            {
                return null;
            }

            T[,] RetMat = new T[Data.GetLength(0), Mat.GetLength(1)];
            for (int i = 0; i < Data.GetLength(0); i++)
            {
                for (int j = 0; j < Mat.GetLength(1); j++)
                {
                    for (int k = 0; k < Data.GetLength(1); k++)
                    {
                        RetMat[i, j] = Operator<T>.Add(RetMat[i, j], Operator<T>.Mul(Data[i, k], Mat[k, j]));
                    }
                }
            }
            return RetMat;
        }

        public T[,]? Transpose()
        {
            if (Data == null)
            {
                return null;
            }

            T[,] TData = new T[Data.GetLength(1), Data.GetLength(0)];
            for (int i = 0; i < Data.GetLength(0); i++)
            {
                for (int j = 0; j < Data.GetLength(1); j++)
                {
                    TData[j, i] = Data[i, j];
                }
            }
            return TData;
        }

        /// <summary>
        /// Gauss-Jordan elimination with partial pivoting on a copy of Data. Every row step is also
        /// applied to an identity matrix, which ends up as the inverse. Only square matrices are
        /// accepted, and ConstOne supplies 1 for T.
        /// </summary>
        public T[,]? Inverse(T ConstOne)
        {
            if (Data == null || Data.GetLength(0) != Data.GetLength(1))
            {
                return null;
            }

            Copy(out T[,]? CopyData);
            T[,] UnitMatrix = new T[CopyData.GetLength(0), CopyData.GetLength(1)];
            for (int i = 0; i < CopyData.GetLength(0); i++)
            {
                for (int j = 0; j < CopyData.GetLength(0); j++)
                {
                    UnitMatrix[i, j] = (i != j) ? default : ConstOne;
                }
            }
            for (int i = 0; i < CopyData.GetLength(0); i++)
            {
                // Picks the row at or below i with the largest absolute value in column i. A
                // negative value is negated as default minus the value, because T has no abs.
                int maxIdx = i;
                for (int j = i + 1; j < CopyData.GetLength(0); j++)
                {
                    T temp1 = CopyData[j, i];
                    if (Operator<T>.Less(CopyData[j, i], default))
                    {
                        temp1 = Operator<T>.Sub(default, temp1);
                    }
                    T temp2 = CopyData[maxIdx, i];
                    if (Operator<T>.Less(CopyData[maxIdx, i], default))
                    {
                        temp2 = Operator<T>.Sub(default, temp2);
                    }
                    if (Operator<T>.Great(temp1, temp2))
                    {
                        maxIdx = j;
                    }
                }

                // Both matrices are swapped so the identity side records the same row operations.
                if (maxIdx != i)
                {
                    for (int j = 0; j < CopyData.GetLength(0); j++)
                    {
                        T SwapValue = CopyData[maxIdx, j];
                        CopyData[maxIdx, j] = CopyData[i, j];
                        CopyData[i, j] = SwapValue;

                        SwapValue = UnitMatrix[maxIdx, j];
                        UnitMatrix[maxIdx, j] = UnitMatrix[i, j];
                        UnitMatrix[i, j] = SwapValue;
                    }
                }

                // The pivot is read once because the loop overwrites CopyData[i,i] with 1 partway
                // through.
                T div = CopyData[i, i];
                for (int j = 0; j < CopyData.GetLength(0); j++)
                {
                    CopyData[i, j] = Operator<T>.Div(CopyData[i, j], div);
                    UnitMatrix[i, j] = Operator<T>.Div(UnitMatrix[i, j], div);
                }
                // With the pivot now 1, each other row subtracts CopyData[j,i] times row i. For
                // [[2,0],[0,4]], step 0 turns the identity row into [0.5,0] and step 1 gives
                // [0,0.25].
                for (int j = 0; j < CopyData.GetLength(0); j++)
                {
                    if (j != i)
                    {
                        div = Operator<T>.Div(CopyData[j, i], CopyData[i, i]);
                        for (int l = 0; l < Data.GetLength(0); l++)
                        {
                            CopyData[j, l] = Operator<T>.Sub(CopyData[j, l], Operator<T>.Mul(CopyData[i, l], div));
                            UnitMatrix[j, l] = Operator<T>.Sub(UnitMatrix[j, l], Operator<T>.Mul(UnitMatrix[i, l], div));
                        }
                    }
                }
            }

            return UnitMatrix;
        }

    }
}
