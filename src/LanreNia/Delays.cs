/*
 * Runs a tapped delay line. Each Set call shifts Buf one slot toward higher indices, stores the
 * new sample in Buf[0], and returns the sum of Coef[i]*Buf[i]. Coef must be filled before Set is
 * called.
 */
namespace LanreNia
{
    public class Delays
    {
        // 遅延器による信号処理のための、係数とバッファ
        public double[] Coef;
        public double[] Buf;
        // 係数とバッファのサイズを引数に初期化
        public Delays(int N)
        {
            // N must be at least 1, because Set always writes Buf[0].
            Coef = new double[N];
            Buf = new double[N];
        }
        // 遅延器にデータを送る。
        // バッファはシフトレジスタとして使われるので、配列の2番目以降に一つ前までのデータがずらしてコピーされます
        // NewDataはバッファの配列の先頭に入れることで、
        // 次に値が入力してきたときは、1個シフトして遅延する。
        // バッファのデータに係数を掛けて、全部足してから出力する。
        // 添字が大きくなる方向へシフトしていく。
        public double Set(double NewData)
        {
            double Acumu;

            // バッファを 1 つずつ後ろへずらす
            for (int i = Buf.Length - 1; i > 0; i--)
            {
                Buf[i] = Buf[i - 1];
            }
            // 新しいデータを 0 番目に格納する
            Buf[0] = NewData;

            // 各要素に係数を掛けて、全体を足し合わせる
            Acumu = 0.0;
            for (int i = 0; i < Buf.Length; i++)
            {
                Acumu += Coef[i] * Buf[i];
            }
            return Acumu;
        }
    }
}
