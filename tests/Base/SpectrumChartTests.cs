using System.Drawing;
using App.Xml;
using Xunit;

namespace Lanteno.Tests
{
    public class SpectrumChartTests
    {
        // The report writes one image per curve of a channel and position, and skips curves that
        // were not measured: the chart gives no image for them.
        [Fact]
        public void DrawsStoredCurveAndSkipsMissingOne()
        {
            GraphData data = new GraphData();
            data.SampleCount = 1;
            float[] values = new float[512];
            for (int i = 0; i < values.Length; i++) values[i] = (i % 64) / 8f - 4f;
            data.AddCurve("measured", 0, 32, values);
            SpectrumChart chart = new SpectrumChart(data, false, Color.Black, Color.Red, false);

            Image thumbnail = chart.RenderChart("measured", 0, 32, false);

            Assert.Equal(new Size(160, 100), thumbnail.Size);
            Assert.Null(chart.RenderChart("measured", 1, 32, false));
        }
    }
}
