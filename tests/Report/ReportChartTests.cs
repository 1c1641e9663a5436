using System;
using System.Drawing;
using App.Xml;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// The curve images of the report (App.Xml's SpectrumChart, made by LabelTemplate.CreateGraph as
    /// App.Calibration's ReportGenerator makes it). The report itself cannot be written while the string tables
    /// are blank (README, UI (App.Calibration), Report).
    /// </summary>
    public class ReportChartTests
    {
        private static Bitmap Render(float[] values, Action<SpectrumChart> setUp)
        {
            GraphData data = new GraphData();
            data.SampleCount = 1;
            data.AddCurve("curve", 0, 32, values);
            LabelTemplate builder = new LabelTemplate(null, LabelTemplate.RecordLimit.Unlimited);
            builder.CreateGraph(data, Color.Black, Color.Red);
            setUp(builder.Image);
            return (Bitmap)builder.Image.RenderChart("curve", 0, 32, true);
        }

        private static int Darkest(Bitmap image, int x0, int y0, int dx, int dy, int count)
        {
            int best = 0, bestLevel = int.MaxValue;
            for (int i = 0; i < count; i++)
            {
                Color c = image.GetPixel(x0 + i * dx, y0 + i * dy);
                if (c.R + c.G + c.B < bestLevel)
                {
                    bestLevel = c.R + c.G + c.B;
                    best = i;
                }
            }
            return best;
        }

        // A frequency image always shows -30..+20 dB, whatever the curve's range: +10 dB lies 40/50
        // up the 600 rows, and a level above the window runs along the top edge.
        [Fact]
        public void FrequencyImage_KeepsTheFixedDecibelWindowAndClampsLevelsAboveIt()
        {
            float[] values = new float[1000];
            for (int i = 0; i < values.Length; i++) values[i] = i < 500 ? 10f : 40f;

            Bitmap image = Render(values, chart => { });

            Assert.Equal(new Size(960, 600), image.Size);
            Assert.InRange(Darkest(image, 240, 0, 0, 1, 600), 119, 121);
            Assert.InRange(Darkest(image, 720, 0, 0, 1, 600), 0, 1);
        }

        // The device may set the axis' end (SaveCurveImage): on a 20..500 Hz axis the 100 Hz line,
        // drawn darker than the others, lies halfway across the log scale.
        [Fact]
        public void FrequencyImage_AxisMaximumRescalesTheLogGrid()
        {
            float[] values = new float[1000];
            for (int i = 0; i < values.Length; i++) values[i] = -28f;

            Bitmap image = Render(values, chart => chart.XAxisMax = 500f);

            Assert.InRange(300 + Darkest(image, 300, 330, 1, 0, 400), 479, 481);
        }
    }
}
