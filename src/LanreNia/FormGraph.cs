/*
 * A click takes one of three static permits, queues ten background tasks that each sleep and then
 * print their index, counts the click and frees the permit. The semaphore and counter are static,
 * so every FormGraph shares them.
 */
using BradeRo;
using System;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;

namespace LanreNia
{
    public partial class FormGraph : Form
    {
        private static readonly SemaphoreSlim semaphore = new SemaphoreSlim(3, 3); // 最大3つの並行処理
        private static int tskCount =0;

        private void button1_Click_1(object sender, EventArgs e)
        {
            semaphore.Wait();

            try
            {
                RunHeavyMethodAsync2();
                // RunHeavyMethodAsync2 returns as soon as the ten tasks are queued, so tskCount
                // counts calls rather than finished tasks.
                tskCount++;
                Console.WriteLine("End" + tskCount.ToString());
            }
            finally
            {
                semaphore.Release();
            }

        }

        public void RunHeavyMethodAsync2()
        {
            for (int i = 0; i < 10; i++)
            {
                int localValue = i; // クロージャ対応のためのローカル変数
                Task.Run(() => { HeavyMethod(localValue); });
            }
        }
        /// <summary>
        /// The sleep is 10*(10-x) ms, so x=0 waits 100 ms and x=9 waits 10 ms, and higher indexes
        /// usually print first.
        /// </summary>
        private void HeavyMethod(int x)
        {
            // 重い処理
            Thread.Sleep(10 * (10 - x));
            Console.WriteLine("{0}", x);
        }
    }
}
