/*
 * Renders chart images of paired before and after series taken from a GraphData. A chart shows
 * either one series with a caption or both curves on the same axes. RenderChart and RenderPlot
 * fetch series by names read from ResourceStrings and choose vertical bounds. GetLayout then picks
 * the image size and pen width, and CreateGraph and DrawGraph paint the background and grids
 * before DrawCurve traces the values. Time-domain charts share one amplitude range computed over
 * every sample in the constructor, while frequency-domain charts always span the fixed
 * DefaultMinDb to DefaultMaxDb window. Set LargeSize, XAxisMin and XAxisMax before rendering,
 * because they only affect later renders.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Xml {
    public class SpectrumChart
    {
        /// <summary>
        /// Together with DefaultMaxDb this is the fixed vertical window DrawGraph uses for every
        /// frequency-domain chart, whatever min and max the caller passes in.
        /// </summary>
        private const float DefaultMinDb = -30;
        private const float DefaultMaxDb = +20;
        private const int GridStepDb = 5; // 5 dB grid
        private const string FreqBeforeKey = "freq_before";
        private const string FreqAfterKey = "freq_after";
        private const string TimeBeforeKey = "time_before";
        private const string TimeAfterKey = "time_after";

        /// <summary>
        /// DrawGraph treats this exact value as "not set": while xAxisMax still equals it, the
        /// right edge of the frequency axis is derived from the sample rate instead.
        /// </summary>
        private const float DefaultXAxisMax = 20000;

        /// <summary>
        /// Left edge of the logarithmic frequency axis. Grid frequencies below it get negative x
        /// and fall off the left side of the image.
        /// </summary>
        private const float DefaultXAxisMin = 20F;

        private GraphData data;
        private bool compactLayout;
        /// <summary>
        /// Shared time-domain bounds, filled once by the constructor and reused by RenderChart and
        /// RenderPlot, so every sample's time chart is drawn on the same scale.
        /// </summary>
        private float timeRangeMin = 0F;
        private float timeRangeMax = 0F;

        private Color beforeColor;
        private Color afterColor;

        private float xAxisMax = DefaultXAxisMax;
        private float xAxisMin = DefaultXAxisMin;
        /// <summary>
        /// Turned on by the constructor argument or by either x-axis setter. It gates the level
        /// numbers and the frequency labels in DrawGraph.
        /// </summary>
        private bool showLabels = false;

        /// <summary>
        /// Only consulted by GetLayout, so changing it affects images rendered afterwards, not ones
        /// already returned.
        /// </summary>
        private bool largeSize = false;

        public SpectrumChart(
         GraphData graphData
         , bool compact
         , Color beforeColor
         , Color afterColor
         , bool showLabels)
        {
            data = graphData;
            compactLayout = compact;

            this.showLabels = showLabels;

            this.beforeColor = beforeColor;
            this.afterColor = afterColor;

            // Runs at construction, so data must be non-null and every sample's time-domain series
            // is read here before any chart is drawn.
            ComputeOverallRange(true, out timeRangeMin, out timeRangeMax);
        }

        /// <summary>
        /// Pixel sizes chosen by GetLayout. Each keeps a 16:10 ratio, for example 480 by 300.
        /// </summary>
        private static readonly Size DetailedTimeSize = new Size(1728, 1080);
        private static readonly Size LargeChartSize = new Size(960, 600);
        private static readonly Size SmallChartSize = new Size(480, 300);
        private static readonly Size ThumbnailSize = new Size(160, 100);
        private static readonly Size LargeThumbnailSize = new Size(320, 200);

        public int SampleCount
        {
            get
            {
                return data.SampleCount;
            }
        }

        public int SampleRate
        {
            get
            {
                return data.SampleRate;
            }
        }

        /// <summary>
        /// Folds the padded range of every sample index into one min and max, reading each at a
        /// fixed resolution of 32. Starting at plus and minus 0.00001 keeps the result from
        /// collapsing to zero height when all data is silent or missing.
        /// </summary>
        private void ComputeOverallRange(bool timeDomain, out float min, out float max)
        {
            min = -0.000010F;
            max = +0.000010F;

            for (int i = 0; i < SampleCount; i++)
            {
                int resolution = 32;
                float seriesMin, seriesMax;
                GetRange(i, resolution, timeDomain, out seriesMin, out seriesMax);

                min = Math.Min(seriesMin, min);
                max = Math.Max(seriesMax, max);
            }
        }

        /// <summary>
        /// Chooses the before and after series names for the requested domain, then delegates to
        /// the array overload, which computes a range covering both.
        /// </summary>
        private void GetRange(int index, int resolution, bool timeDomain, out float min, out float max)
        {
            float[] beforeValues, afterValues;

            if (timeDomain)
            {
                beforeValues = data.GetSeries(
                 ResourceStrings.ReadString(2995), index, resolution);

                afterValues = data.GetSeries(
                 ResourceStrings.ReadString(3018), index, resolution);
            }
            else
            {
                beforeValues = data.GetSeries(
                 ResourceStrings.ReadString(793), index, resolution);

                afterValues = data.GetSeries(
                 ResourceStrings.ReadString(839), index, resolution);
            }

            GetRange(
             beforeValues, afterValues, timeDomain, out min, out max);
        }

        /// <summary>
        /// Produces a padded range covering both arrays. If either array is null, it returns 0 and
        /// 0 without padding.
        /// </summary>
        private void GetRange(float[] beforeValues, float[] afterValues, bool timeDomain, out float min, out float max)
        {
            min = 0F;
            max = 0F;

            // The scan starts from 0, so the range always includes zero even when all values are
            // positive.
            if (beforeValues == null || afterValues == null)
            {
                return;
            }

            for (int j = 0; j < beforeValues.Length; j++)
            {
                min = Math.Min(min, beforeValues[j]);
                max = Math.Max(max, beforeValues[j]);
            }

            for (int j = 0; j < afterValues.Length; j++)
            {
                min = Math.Min(min, afterValues[j]);
                max = Math.Max(max, afterValues[j]);
            }

            // Time-domain ranges are made symmetric about zero using the larger magnitude. For
            // example, values from -2 to 8 give -8 to 8.
            if (timeDomain)
            {
                max =
                 Math.Max(max, Math.Abs(min));

                min = -max;
            }

            // add +/- 5%
            max += 0.05f * (max - min);
            // This line runs after max has already grown, so the span is now 1.05 times the
            // original, and 0.04762 of that is 5% of the original span. Example: -10 to 10 becomes
            // 11, then the span is 21, so min drops by 1.0 to -11.
            min -= 0.04762f * (max - min); 
        }

        /// <summary>
        /// Renders one named series, returning null when GraphData has no such series. One special
        /// name draws the before frequency series in the before color and overlays the after
        /// frequency series in the after color. Every other name gets a translucent caption in the
        /// lower right corner.
        /// </summary>
        public Image RenderChart(
         string seriesName
         , int index, int resolution, bool fullSize)
        {
            // The domain and the color are derived by comparing the series name against the known
            // names. The special overlay name matches neither test, so it is treated as a
            // frequency-domain series and drawn in beforeColor.
            bool timeDomain = (
             seriesName == ResourceStrings.ReadString(2995) || seriesName == ResourceStrings.ReadString(3018));

            bool isAfter = (
             seriesName == ResourceStrings.ReadString(3018) || seriesName == ResourceStrings.ReadString(839));

            float min, max;
            if (timeDomain)
            {
                min = timeRangeMin;
                max = timeRangeMax;
            }
            else
            {
                // For the frequency domain this range is computed, but DrawGraph replaces it with
                // the fixed window when drawing.
                GetRange(index, resolution, false, out min, out max);
            }

            float[] values;

            if (seriesName == ResourceStrings.ReadString(3039))
            {
                values = data.GetSeries(ResourceStrings.ReadString(793), index, resolution);
            }
            else
            {
                values = data.GetSeries(seriesName, index, resolution);
            }

            if (values == null)
            {
                return null;
            }

            Color color = (isAfter) ? afterColor : beforeColor;

            // RenderSeries takes min and max by value, so this method's min and max are not
            // updated by the first draw.
            Image image = RenderSeries(
             values, timeDomain, fullSize, color, min, max);

            if (seriesName == ResourceStrings.ReadString(3039))
            {
                // reference response

                values = data.GetSeries(ResourceStrings.ReadString(839), index, resolution);
                if (values != null)
                {
                    float lineWidth;
                    Size layoutSize;

                    float topLevel = 0;

                    // Only the line width is used here. The overlay is drawn at the size of the
                    // image already created.
                    GetLayout(
                     timeDomain, fullSize, out layoutSize, out lineWidth);

                    // Passing true for overlay skips the white fill and the grids, so only the
                    // second curve is added on top of the first chart. The sample rate is the
                    // literal 48000, not the value from GraphData.
                    DrawGraph(
                     Graphics.FromImage(image),
                     values,
                     timeDomain,
                     image.Size,
                     ref topLevel, // the decibel level at the top of the graph
                     ref min, // the minimum of the range of amplitudes shown on the graph
                     ref max, // the maximum of the range of amplitudes shown on the graph
                     48000,
                     afterColor,
                     lineWidth, true);
                }
            }

            if (seriesName != ResourceStrings.ReadString(3039))
            {
                Graphics graphics = Graphics.FromImage(image);

                // The caption scales with the image width. For example, a 480 pixel wide chart
                // uses a 30 point font.
                float fontSize = image.Width / (float)16;
                Font font = new Font(ResourceStrings.ReadString(3058), fontSize);

                // Alpha 50 makes the caption a faint black that does not hide the curve.
                Color shade = Color.FromArgb(50, 0, 0, 0);
                Brush brush = new SolidBrush(shade);

                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Far;
                format.LineAlignment = StringAlignment.Far;

                int width = image.Width;
                int height = image.Height;

                string label = (isAfter) ?
                 ResourceStrings.ReadString(3082) : ResourceStrings.ReadString(3069);

                // Far alignment on both axes, with the point at the image's width and height,
                // anchors the caption to the bottom right corner.
                graphics.DrawString(label, font, brush, width, height, format);
            }

            return image;
        }

        /// <summary>
        /// Thumbnails and compact layouts use a 1 pixel pen. A full-size non-compact chart is 960
        /// by 600 with a 2 pixel pen in the frequency domain, or 1728 by 1080 with a 3 pixel pen in
        /// the time domain. LargeSize only doubles thumbnail and compact sizes.
        /// </summary>
        private void GetLayout(bool timeDomain, bool fullSize, out Size size, out float lineWidth)
        {
            if (!fullSize)
            {
                if (largeSize)
                {
                    size = LargeThumbnailSize;
                }
                else
                {
                    size = ThumbnailSize;
                }
                lineWidth = 1;
                return;
            }

            if (compactLayout)
            {
                if (largeSize)
                {
                    size = LargeChartSize;
                }
                else
                {
                    size = SmallChartSize;
                }
                lineWidth = 1;
                return;
            }
            if (!timeDomain)
            {
                size = LargeChartSize;
                lineWidth = 2;
            }
            else
            {
                size = DetailedTimeSize;
                lineWidth = 3;
            }
        }

        /// <summary>
        /// Draws the before and after series of one domain on the same axes, or returns null if
        /// either series is missing. The before curve is drawn first through CreateGraph, which
        /// writes back the bounds it used. The after curve reuses those bounds, so both share one
        /// scale.
        /// </summary>
        public Image RenderPlot(
         int index, int resolution, bool timeDomain, bool fullSize)
        {
            float min = 0;
            float max = 0;

            float topLevel = 0;
            float[] beforeValues, afterValues;

            if (timeDomain)
            {
                beforeValues = data.GetSeries(
                 ResourceStrings.ReadString(2995), index, resolution);

                afterValues = data.GetSeries(
                 ResourceStrings.ReadString(3018), index, resolution);

                // Time-domain plots use the shared range from construction. In the frequency
                // domain min and max stay at 0, and DrawGraph applies the fixed window.
                min = timeRangeMin;
                max = timeRangeMax;
            }
            else
            {
                beforeValues = data.GetSeries(
                 ResourceStrings.ReadString(793), index, resolution);

                afterValues = data.GetSeries(
                 ResourceStrings.ReadString(839), index, resolution);
            }

            if (beforeValues != null && afterValues != null)
            {
                Size size;
                float lineWidth;
                GetLayout(timeDomain, fullSize, out size, out lineWidth);

                Bitmap bitmap = CreateGraph(
                 beforeValues, timeDomain, size, ref topLevel, ref min, ref max, 48000, beforeColor, lineWidth);

                Graphics graphics = Graphics.FromImage(bitmap);

                DrawCurve(
                 afterValues,
                 size,
                 min,
                 max,
                 graphics,
                 afterColor,
                 lineWidth);

                return bitmap;
            }

            return null;
        }

        /// <summary>
        /// Draws a single series with a white background and grids at the size and pen width from
        /// GetLayout. The bounds written back by DrawGraph are discarded here.
        /// </summary>
        private Bitmap RenderSeries(
         float[] values, 
         bool timeDomain, 
         bool fullSize, 
         Color color, 
         float min, 
         float max)
        {
            float topLevel = 0;

            Size size;
            float lineWidth;
            GetLayout(
             timeDomain, fullSize, out size, out lineWidth);

            Bitmap bitmap = CreateGraph(
             values, timeDomain, 
             size, 
             ref topLevel, // the db level at the top of the graph
             ref min, // the minimum of the range of amplitudes shown on the graph
             ref max, // the maximum of the range of amplitudes shown on the graph
             48000, 
             color, 
             lineWidth);
            
            return bitmap;
        }

        /// <summary>
        /// Allocates a new bitmap of the given size and draws the first, non-overlay layer onto it.
        /// The ref bounds are passed through so the caller learns the range actually drawn.
        /// </summary>
        private Bitmap CreateGraph(
         float[] values, 
         bool timeDomain, 
         Size size, 
         ref float topLevel,  // the decibel level at the top of the graph
         ref float min,  // the minimum of the range of amplitudes shown on the graph
         ref float max,  // the maximum of the range of amplitudes shown on the graph
         int sampleRate, 
         Color color, 
         float lineWidth)
        {
            Bitmap bitmap = new Bitmap(size.Width, size.Height);
            Graphics graphics = Graphics.FromImage(bitmap);

            DrawGraph(
             graphics,
             values, 
             timeDomain, 
             size, 
             ref topLevel,
             ref min,
             ref max, 
             sampleRate,
             color,
             lineWidth, false);

            return bitmap;
        }

        /// <summary>
        /// Sets the vertical bounds, paints the background and grids unless overlay is true, then
        /// draws the curve. It writes the chosen bounds back through min and max. In the frequency
        /// domain it always uses DefaultMinDb to DefaultMaxDb. In the time domain it uses the
        /// caller's min and max unless both are zero, in which case it derives bounds from the
        /// values.
        /// </summary>
        private void DrawGraph(
         Graphics graphics, 
         float[] values, 
         bool timeDomain, 
         Size size, 
         ref float topLevel, // the decibel level at the top of the graph
         ref float min, // the minimum of the range of amplitudes shown on the graph
         ref float max, // the maximum of the range of amplitudes shown on the graph
         int sampleRate,
         Color color, // the color of the response shape
         float lineWidth,
         bool overlay)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            // topLevel is only read again inside the time-domain branch below.
            if (topLevel == 0 && !timeDomain)
            {
                topLevel = 24;
            }

            float top = timeDomain ? +0.000010f : DefaultMaxDb;
            float bottom = timeDomain ? -0.000010f : DefaultMinDb;

            if (timeDomain)
            {
                float span = 60;

                if (values != null && min == 0 && max == 0)
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        top = Math.Max(top, values[i]);
                        bottom = Math.Min(bottom, values[i]);
                    }

                    if (timeDomain)
                    {
                        span =
                         top - bottom;
                    }

                    // When the data lies strictly inside the window hanging from the previous
                    // topLevel, that window is kept. Then topLevel records the top now in use.
                    if (top < topLevel
                        && bottom > topLevel - span)
                    {
                        top = topLevel;
                        bottom = topLevel - span;
                    }

                    topLevel = top;
                }
                else
                {
                    top = max;
                    bottom = min;
                }
            }

            max = top;
            min = bottom;
            
            if (!overlay) {
                Brush brush = new SolidBrush(Color.White);
                graphics.FillRectangle(brush, 0, 0, size.Width, size.Height);

                // Grid levels run in steps of 5 from the top rounded toward zero down to just
                // above the bottom. With -30 to 20 this gives 20, 15 and so on down to -25. The
                // level 0 line is drawn darker.
                for (int level = (int)top / 5 * 5; level > bottom; level -= 5)
                {
                    // Maps a level to a pixel row with the bottom at the last row. For example,
                    // with a height of 300 and -30 to 20, level 0 gives 299 - (int)(30*299/50) =
                    // 120.
                    int y = size.Height - 1 - (int)((level - bottom) * (size.Height - 1) / (top - bottom));

                    Pen pen;
                    if (level == 0)
                    {
                        pen = new Pen(Color.Gray, lineWidth);
                    }
                    else
                    {
                        pen = new Pen(Color.LightGray, lineWidth);
                    }

                    graphics.DrawLine(pen, 0, y, size.Width, y);

                    if (showLabels)
                    {
                        // Only multiples of 10 get a number, and a line at the very top row (y =
                        // 0) is skipped. In the default window that means 20 is unlabeled.
                        if (y != 0 && level % 10 == 0)
                        {
                            float fontSize = size.Width / (float)35;
                            Font labelFont = new Font(ResourceStrings.ReadString(3058), fontSize);

                            brush = new SolidBrush(Color.Gray);
                            graphics.DrawString(level.ToString(), labelFont, brush, 0, y - labelFont.GetHeight() / 2);
                        }
                    }
                }

                if (!timeDomain)
                {
                    double minFrequency = xAxisMin;
                    double maxFrequency;

                    if (xAxisMax != DefaultXAxisMax)
                    {
                        maxFrequency = xAxisMax;
                    }
                    else
                    {
                        // With the fixed 48000 rate this gives Floor(0.00833334 * 24000) * 100 =
                        // Floor(200.00016) * 100 = 20000.
                        maxFrequency = Math.Floor(0.00833334 * sampleRate / 2) * 100;
                    }

                    // Enumerates multiplier times each power of ten below maxFrequency, for
                    // example 20, 200 and 2000 for multiplier 2. Multiplier 10 repeats the lines
                    // of multiplier 1, so those are drawn twice.
                    for (int multiplier = 1; multiplier <= 10; multiplier++)
                    {
                        for (int frequency = multiplier * 10; frequency < maxFrequency; frequency *= 10)
                        {
                            Color lineColor = Color.LightGray;

                            // x = RANGE * (log(f)-log(fcutoff))/log(F/fcutoff)
                            int x = (int)(size.Width * (Math.Log10(frequency) - Math.Log10(minFrequency)) / Math.Log10(maxFrequency / minFrequency));

                            if (frequency == 100 || frequency == 1000 || frequency == 10000)
                            {
                                lineColor = Color.Gray;
                            }

                            Pen gridPen = new Pen(lineColor);
                            graphics.DrawLine(gridPen, x, 0, x, size.Height);

                            if (IsLabeledFrequency(frequency))
                            {
                                float fontSize = size.Width / (float)35;
                                Font font = new Font(ResourceStrings.ReadString(3058), fontSize);

                                brush = new SolidBrush(Color.Gray);

                                string text = FormatFrequency(frequency);

                                graphics.DrawString(
                                 text, font, brush, x, size.Height - (font.GetHeight() + 2));
                            }
                        }
                    }
                }
            }

            if (values != null)
            {
                DrawCurve(
                 values, size, 
                 bottom, top, 
                 graphics, color, lineWidth);
            }
        }

        /// <summary>
        /// Draws one polyline with one segment per pixel column, taking value i * values.Length /
        /// size.Width for column i. For example, 1000 values at a width of 480 read index 500 at
        /// column 240. It needs at least one value and max different from min. Each new point is
        /// clamped to the image, but the first point is not.
        /// </summary>
        private void DrawCurve(
         float[] values, Size size, 
         float min, float max, 
         Graphics graphics, Color color,
         float lineWidth)
        {
            Pen pen = new Pen(color, lineWidth);

            // Sample the amplitude and draw lines between samples
            int prevY = size.Height - 1 - (int)((values[0] - min) * (size.Height - 1) / (max - min));
            for (int i = 1; i < size.Width; i++)
            {
                int curY = size.Height - 1 - (int)((values[i * values.Length / size.Width] - min) * (size.Height - 1) / (max - min));
                curY = Math.Min(curY, size.Height - 1);
                curY = Math.Max(curY, 0);
                graphics.DrawLine(pen, i - 1, prevY, i, curY);
                prevY = curY;
            }
        }

        /// <summary>
        /// Only GetLayout reads this value.
        /// </summary>
        public bool LargeSize
        {
            get
            {
                return largeSize;
            }
            set
            {
                largeSize = value;
            }
        }

        /// <summary>
        /// Setting either axis bound also turns labels on. The getter-less properties cannot be
        /// read back.
        /// </summary>
        public float XAxisMin
        {
            set
            {
                showLabels = true;
                xAxisMin = value;
            }
        }

        public float XAxisMax
        {
            set
            {
                showLabels = true;
                xAxisMax = value;
            }
        }

        /// <summary>
        /// Only labels anything when showLabels is true. It labels 100, 1000 and 10000 on any axis,
        /// and additionally 10, 20, 50 and 200 when xAxisMax is exactly 500.
        /// </summary>
        private bool IsLabeledFrequency(int frequency)
        {
            if (showLabels)
            {
                switch (frequency)
                {
                    case 100: // fall through
                    case 1000:
                    case 10000:
                        return true;
                }

                if (xAxisMax == 500)
                {
                    switch (frequency)
                    {
                        case 10:
                        case 20:
                        case 50:
                        case 100: // fall through
                        case 200:
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With xAxisMax at exactly 500, the number itself is the label. Otherwise each of 100,
        /// 1000 and 10000 maps to its own resource string, and any other frequency shares one
        /// default string.
        /// </summary>
        private string FormatFrequency(int frequency)
        {
            if (xAxisMax == 500)
            {
                return frequency.ToString();
            }
            else
            {
                switch (frequency)
                {
                    case 100:
                        return ResourceStrings.ReadString(3093);
                    case 1000:
                        return ResourceStrings.ReadString(3104);
                    case 10000:
                        return ResourceStrings.ReadString(3113);
                    default:
                        return ResourceStrings.ReadString(3124);
                }
            }
        }
    }
}
