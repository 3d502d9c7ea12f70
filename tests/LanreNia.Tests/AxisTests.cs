using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BradeRo;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>The axes of a graph read from a CSV (Utility_Axis through GraphData and Utility_Draw).</summary>
    [ResetProgram]
    public class AxisTests
    {
        [Fact]
        public void GraphFromCsvLaysOutItsXAxisTicks()
        {
            string File_ = Path.Combine(App.NewFolder(), "axis.csv");
            File.WriteAllText(File_, "Time,ch1\r\n0,0\r\n5,1\r\n10,2\r\n");
            try
            {
                Assert.True((bool)App.Call(App.Canvas, "ReadFile", new object[] { new[] { File_ } }));
                App.Pump(300);

                Utility_Axis Axis = App.Panels[0].Series.GetGraphAxis(0);
                object ScaleX = App.Get(Axis, "gScaleX");
                List<string> Texts = ((IEnumerable)App.Get(ScaleX, "Texts")).Cast<object>().Select(t => (string)App.Get(t, "gText")).ToList();
                List<int> Canvas = (List<int>)App.Get(ScaleX, "Canvas");
                Assert.Contains("0", Texts);
                Assert.Contains("10", Texts);
                // Ticks every 2, left to right, evenly spaced on the canvas.
                Assert.Equal(Enumerable.Range(0, Texts.Count).Select(i => (2 * i + int.Parse(Texts[0])).ToString()), Texts);
                Assert.Equal(Canvas[2] - Canvas[1], Canvas[1] - Canvas[0]);

                Rectangle Rect = Axis.GetRectX();
                Assert.Equal(0, Rect.Y);
                Assert.True(Rect.Height > 0 && Rect.Left < Canvas[0] && Rect.Right > Canvas[Canvas.Count - 1]);
            }
            finally
            {
                App.RemoveAll();
            }
        }
    }
}
