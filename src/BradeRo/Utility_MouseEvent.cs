/*
 * Estimates mouse-wheel and mouse-move speeds from the time between calls, storing them in two
 * RingArray buffers. The Set methods time the gap since the previous call with one shared
 * Stopwatch, push per-millisecond samples and return the buffer average. The Get methods read the
 * average and push a scaled copy back, changing it over repeated calls until they return true.
 * TimerStart runs a handler on a WinForms Timer.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace BradeRo
{
    public class Utility_MouseEvent : IDisposable
    {
        public Utility_MouseEvent()
        {
        }

        public void Dispose()
        {
            Clear();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Restores the constructed state: stops the stopwatch, disposes any timer, resets the
        /// interval to 20 ms and empties both buffers.
        /// </summary>
        public void Clear()
        {
            this.gStopWatch.Stop();

            if (this.gTimer != null)
            {
                this.gTimer.Dispose();
            }
            this.gTimer = null;
            this.gTimerInt = 20;

            this.gWheelBuffer.Clear();
               
            this.gSpeedBuffer.Clear();
        }

        public void TimerStart(EventHandler Event)
        {
            this.TimerStart(Event, this.gTimerInt);
        }

        /// <summary>
        /// Any earlier timer is disposed first, so only one runs at a time. Interval is not stored
        /// in gTimerInt, which GetMouseSpeed keeps using for scaling.
        /// </summary>
        public void TimerStart(EventHandler Event, int Interval)
        {
            if (this.gTimer != null)
            {
                this.gTimer.Dispose();
            }

            this.gTimer = new Timer();
            this.gTimer.Tick += Event;
            this.gTimer.Interval = Interval;
            this.gTimer.Start();
        }

        //
        // 휠 운동성 계산
        //

        public bool SetWheelTime(double WheelCount, out double Time)
        {
            // A zero count is rejected with MaxValue. The gap is Seconds*1000 + Milliseconds since
            // the last timed call. When the stopwatch isn't running, as on a first call,
            // gFirstTime (200 ms) is used.
            if (WheelCount == 0)
            {
                Time = double.MaxValue;
                return false;
            }
            double temp;
            if (this.gStopWatch.IsRunning == true)
            {
                this.gStopWatch.Stop();
                temp = this.gStopWatch.Elapsed.Seconds * 1000 + this.gStopWatch.Elapsed.Milliseconds;
            }
            else
            {
                temp = this.gFirstTime;
            }

            if (temp < 1)
            {
                Time = double.MaxValue;
                this.gStopWatch.Reset();
                this.gStopWatch.Start();
                return false;
            }

            // Only the count's sign is kept, so WheelCount -120 after 50 ms gives -50, pushed 50
            // times; longer gaps weigh more.
            WheelCount /= Math.Abs(WheelCount);
            double[] Speed = new double[1] {temp / WheelCount};
            for (int l = 0; l < temp; l++)
            {
                this.gWheelBuffer.Add(Speed);
            }

            this.gWheelBuffer.GetAverage(0, 1, out Time);

            this.gStopWatch.Reset();
            this.gStopWatch.Start();

            return true;
        }
        /// <summary>
        /// Pushes the average back times 100, so the time per notch grows on each call. Returns
        /// true once its magnitude passes 1000.
        /// </summary>
        public bool GetWheelTime(out double Time)
        {
            this.gWheelBuffer.GetAverage(0, 1, out Time);

            double[] Speed = new double[1] {Time * 100};
            this.gWheelBuffer.Add(Speed);

            if (Math.Abs(Time) > 1000)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the milliseconds since the previous timed call, negated when Delta is negative,
        /// and restarts timing without touching the buffers.
        /// </summary>
        public double GetWheelSpeed(MouseEventArgs e)
        {
            if (this.gStopWatch.IsRunning == true)
            {
                this.gStopWatch.Stop();
            }
            double Time = this.gStopWatch.Elapsed.Seconds * 1000 + this.gStopWatch.Elapsed.Milliseconds;
            this.gStopWatch.Reset();
            this.gStopWatch.Start();

            return (e.Delta < 0) ? -Time : Time;
        }


        //
        // 마우스 운동성 계산
        //

        public void SetMouseSpeed(DblPoint Diff, out double SpeedX, out double SpeedY)
        {
            // Speed is pixels per millisecond, pushed once per elapsed millisecond, so Diff
            // (10,-4) after 5 ms gives (2,-0.8) five times. Gaps under 1 ms yield zero and add
            // nothing.
            if (this.gStopWatch.IsRunning == true)
            {
                this.gStopWatch.Stop();
            }
            double Time = this.gStopWatch.Elapsed.Seconds * 1000 + this.gStopWatch.Elapsed.Milliseconds;
            if (Time < 1)
            {
                SpeedX = 0;
                SpeedY = 0;
                this.gStopWatch.Reset();
                this.gStopWatch.Start();
                return;
            }

            double[] Speed = new double[2] {Diff.X / Time, Diff.Y / Time};
            for (int l = 0; l < Time; l++)
            {
                this.gSpeedBuffer.Add(Speed);
            }
            this.gSpeedBuffer.GetAverage(0, 1, out SpeedX);
            this.gSpeedBuffer.GetAverage(1, 1, out SpeedY);

            this.gStopWatch.Reset();
            this.gStopWatch.Start();
        }
        public bool GetMouseSpeed(out DblPoint Diff)
        {
            double DiffX, DiffY;
            this.gSpeedBuffer.GetAverage(0, 1, out DiffX);
            this.gSpeedBuffer.GetAverage(1, 1, out DiffY);

            // Pushing a fifth of the average back makes the speed fall off over repeated calls.
            double[] Speed = new double[2] {DiffX * 0.2, DiffY * 0.2};
            this.gSpeedBuffer.Add(Speed);

            // Scaling by the 20 ms interval gives displacement per tick. True means both axes are
            // under 1 pixel; for example, 0.03 px/ms gives 0.6.
            Diff = new DblPoint(DiffX * this.gTimerInt, DiffY * this.gTimerInt);
            if (Math.Abs(Diff.X) < 1 && Math.Abs(Diff.Y) < 1)
            {
                return true;
            }
            return false;
        }

        public int Id;

        /// <summary>
        /// Shared by the wheel and mouse methods, so mixing both kinds of call interleaves their
        /// timings.
        /// </summary>
        private readonly Stopwatch gStopWatch = new Stopwatch();
        private Timer? gTimer;
        private int gTimerInt = 20;

        private readonly RingArray<double> gWheelBuffer = new RingArray<double>(100);
        private readonly RingArray<double> gSpeedBuffer = new RingArray<double>(100);
        private readonly double gFirstTime = 200;
    }
}
