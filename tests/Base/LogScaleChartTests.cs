using System.Drawing;
using App.Ui;
using Xunit;

namespace Lanteno.Tests
{
    public class LogScaleChartTests
    {
        // The curve charts place points by frequency (log scale) and level, and turn a mouse
        // position back into frequency and level: the plot area spans the set range exactly.
        [Fact]
        public void PlotAreaSpansRangeOnLogScale()
        {
            using (LogScaleChart chart = new LogScaleChart())
            {
                chart.Size = new Size(400, 300);
                chart.SetRange(20, 20000, -20, 10);
                chart.UpdateTransform();
                Rectangle area = chart.PlotArea;

                PointF corner = new PointF(20, 10);
                chart.LogToPixel(ref corner);
                PointF middle = new PointF(area.Left + area.Width / 2f, area.Bottom);
                chart.PixelToLog(ref middle);

                Assert.Equal(area.Left, corner.X, 2);
                Assert.Equal(area.Top, corner.Y, 2);
                Assert.Equal(632.46, middle.X, 0);
                Assert.Equal(-20, middle.Y, 2);
            }
        }

        // The level grid: the 0 dB line is drawn across the plot area (at 150 Hz, between the
        // frequency lines).
        [Fact]
        public void DrawGrid_DrawsTheZeroDbLine()
        {
            using (LogScaleChart chart = new LogScaleChart())
            using (Bitmap bitmap = new Bitmap(400, 300))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                chart.Size = new Size(400, 300);
                chart.SetRange(20, 20000, -20, 10);
                chart.UpdateTransform();
                graphics.Clear(Color.White);
                PointF zero = new PointF(150, 0);
                chart.LogToPixel(ref zero);

                chart.DrawGrid(graphics);

                Assert.Contains(new[] { -1, 0, 1 }, dy => bitmap.GetPixel((int)zero.X, (int)zero.Y + dy).ToArgb() == Color.DarkGray.ToArgb());
            }
        }
    }
}
