using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace LanreNia.Tests
{
    /// <summary>Files read into graphs through UtilityGraph.ReadFile, as File > Open does.</summary>
    [ResetProgram]
    public class FileReadTests
    {
        [Fact]
        public void CsvWithHeaderReadsTitlesAndValues()
        {
            Assert.NotNull(App.Form);
            string File_ = Path.Combine(App.NewFolder(), "a.csv");
            File.WriteAllText(File_,
                "enGraphXYYY,enGraphNormal,enGraphNormal\r\n" +
                ",Volt,Amp\r\n" +
                "Time,ch1,ch2\r\n" +
                "0,1,10\r\n1,2,20\r\n2,3,30\r\n", Encoding.ASCII);

            Assert.True(UtilityGraph.ReadFile(File_, out List<GraphData> Graphs, null));

            Assert.Equal(2, Graphs.Count);
            Assert.Equal("Volt", Graphs[0].MainTitle);
            Assert.Equal("ch2", Graphs[1].SubTitle);
            Assert.Equal(new double[] { 0, 1, 2 }, Graphs[1].PlotDataX_Ref);
            Assert.Equal(new double[] { 10, 20, 30 }, Graphs[1].PlotDataY_Ref);
        }
    }
}
