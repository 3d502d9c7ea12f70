/*
 * Keeps the latest rows in a fixed number of slots and averages one column over them. Add writes
 * at gNext and wraps it, so a full buffer overwrites its oldest row. GetAverage reads slots 0 to
 * gCount-1 by storage position, not by age.
 */
using System;

namespace BradeRo
{
    /// <summary>
    /// 固定長のリングバッファ (1行 = 値の配列)。満杯になると最も古い行から捨てる
    /// </summary>
    public class RingArray<T>
    {
        private readonly T[][] gRows;
        /// <summary>
        /// Slot the next Add writes; with size 3, three adds bring it back to 0.
        /// </summary>
        private int gNext;
        private int gCount;

        /// <summary>
        /// 保持する行数を指定して作成
        /// </summary>
        public RingArray(int size)
        {
            gRows = new T[size][];
        }

        /// <summary>
        /// 1行追加 (満杯なら最も古い行を上書き)
        /// </summary>
        public void Add(T[] row)
        {
            gRows[gNext] = row;
            gNext = (gNext + 1) % gRows.Length;
            if (gCount < gRows.Length) { gCount++; }
        }

        /// <summary>
        /// 指定列の平均 (保持している行を Step 行おきに平均する)。行が無ければ false
        /// </summary>
        public bool GetAverage(int column, int Step, out T avg)
        {
            double Sum = 0;
            int Num = 0;
            // A Step below 1 counts as 1; Step 2 over 5 rows reads slots 0, 2 and 4.
            for (int i = 0; i < gCount; i += Math.Max(Step, 1))
            {
                T[] Row = gRows[i];
                if (Row == null || column >= Row.Length) { continue; }
                Sum += Convert.ToDouble(Row[column]);
                Num++;
            }
            if (Num == 0)
            {
                avg = default(T);
                return false;
            }
            // For int, 1.5 from rows 1 and 2 is rounded to 2.
            avg = (T)Convert.ChangeType(Sum / Num, typeof(T));
            return true;
        }

        /// <summary>
        /// 全行削除
        /// </summary>
        public void Clear()
        {
            Array.Clear(gRows, 0, gRows.Length);
            gNext = 0;
            gCount = 0;
        }
    }
}
