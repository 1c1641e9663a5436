/*
 * Draws a chart background: a logarithmic frequency axis across and a decibel level axis up.
 * UpdateTransform derives the plot rectangle from the control size and margins, then builds a
 * matrix pair between pixel space and (log10 frequency, dB) space. LogToPixel and PixelToLog wrap
 * those matrices, and both the grid code and outside callers use them to place points. On each
 * paint, OnPaint draws the margins, grid, labels and title, then clips to the plot area before
 * Paint handlers run. A size change rebuilds the transform and repaints, so the matrices always
 * follow the current size.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;

namespace App.Ui
{
    public class LogScaleChart : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Pixel rectangle inside the margins, recomputed by UpdateTransform. The transform maps
        /// its top edge to maxLevelDb and its bottom edge to minLevelDb.
        /// </summary>
        private Rectangle plotArea;

        /// <summary>
        /// Height of the top margin strip. It defaults to 0 and only takes effect on the next
        /// UpdateTransform.
        /// </summary>
        public int TopMargin;

        /// <summary>
        /// Maps (log10 frequency, dB) to pixels. It is the inverse of pixelToLogMatrix, so both
        /// must be rebuilt together.
        /// </summary>
        private Matrix logToPixelMatrix;
        private Matrix pixelToLogMatrix;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Margin widths in pixels. A left or right margin of 0 suppresses the labels on that side
        /// in DrawGrid.
        /// </summary>
        int bottomMargin = 22;
        int rightMargin = 30;
        int leftMargin = 26;

        Pen majorGridPen = new Pen(Brushes.DarkGray, 1.0f);
        Pen minorGridPen = new Pen(Brushes.LightGray, 1.0f);
        Font labelFont = new Font(StringTable.GetString(166), 12);
        Brush labelBrush = Brushes.White;
        Brush marginBrush = Brushes.Gray;
        Font smallLabelFont = new Font(StringTable.GetString(166), 10);
        Brush smallLabelBrush = Brushes.LightGray;
        bool drawLevelGrid = true;
        bool drawFrequencyGrid = true;

        /// <summary>
        /// Spacing in dB between horizontal level lines, counted out from 0 dB in both directions.
        /// </summary>
        float levelStep = 5;

        Font titleFont = new Font(StringTable.GetString(197), 12);
        Color titleColor = Color.Gray;
        string title = StringTable.GetString(208);

        /// <summary>
        /// Each level setter also writes its partner field, keeping dB and linear values in step.
        /// For example, 12 dB becomes 10^(12/20) ≈ 3.98 linear, and -20 dB becomes 0.1.
        /// </summary>
        public float MaxLevelDb
        {
            get { return maxLevelDb; }
            set
            {
                maxLevelDb = value;
                maxLevel = DbToLinear(value);
            }
        }
        public float MinLevelDb
        {
            get { return minLevelDb; }
            set
            {
                minLevelDb = value;
                minLevel = DbToLinear(value);
            }
        }
        /// <summary>
        /// Setting a linear level of 0 gives -Infinity dB, and a negative level gives NaN.
        /// </summary>
        public float MaxLevel
        {
            get { return maxLevel; }
            set
            {
                maxLevel = value;
                maxLevelDb = LinearToDb(value);
            }
        }
        public float MinLevel
        {
            get { return minLevel; }
            set
            {
                minLevel = value;
                minLevelDb = LinearToDb(value);
            }
        }
        float minFrequency = 20;
        public float MinFrequency { get { return minFrequency; } set { minFrequency = value; } }
        float maxFrequency = 24000;
        public float MaxFrequency { get { return maxFrequency; } set { maxFrequency = value; } }
        /// <summary>
        /// Defaults: the dB limits -20 and 12 match the linear limits 0.1 and about 3.98.
        /// </summary>
        float minLevelDb = -20;
        float maxLevelDb = 12;
        float minLevel = DbToLinear(-20);
        float maxLevel = DbToLinear(12);
        public Font TitleFont { get { return titleFont; } set { titleFont = value; } }
        public Color TitleColor { get { return titleColor; } set { titleColor = value; } }
        public string Title { get { return title; } set { title = value; } }
        public Rectangle PlotArea { get { return plotArea; } }


        /// <summary>
        /// UpdateTransform runs after InitializeComponent so the matrices exist before any paint or
        /// LogToPixel call. It uses the control's size at construction time, and later size changes
        /// rebuild it.
        /// </summary>
        public LogScaleChart()
        {
            // This call is required by the Windows.Forms Form Designer.
            InitializeComponent();

            UpdateTransform();
        }

        #region edit axes
        /// <summary>
        /// Writes only the four fields. The matrices keep the old range until UpdateTransform runs,
        /// and the linear level fields are not touched here.
        /// </summary>
        public void SetRange(float minFrequency, float maxFrequency, float minLevelDb, float maxLevelDb)
        {
            this.minFrequency = minFrequency;
            this.maxFrequency = maxFrequency;
            this.minLevelDb = minLevelDb;
            this.maxLevelDb = maxLevelDb;
        }
        public void GetRange(out float minFrequency, out float maxFrequency, out float minLevelDb, out float maxLevelDb)
        {
            minFrequency = this.minFrequency;
            maxFrequency = this.maxFrequency;
            minLevelDb = this.minLevelDb;
            maxLevelDb = this.maxLevelDb;
        }

        /// <summary>
        /// Takes X as a linear frequency in Hz and Y in dB, and returns pixel coordinates. X must
        /// be positive, because Log10 of 0 is -Infinity. The one-element array is needed because
        /// Matrix.TransformPoints works on arrays.
        /// </summary>
        public void LogToPixel(ref PointF point)
        {
            point.X = (float)Math.Log10(point.X);
            PointF[] temp = new PointF[] { point };
            logToPixelMatrix.TransformPoints(temp);
            point = temp[0];
        }
        /// <summary>
        /// Reverse of LogToPixel: it applies the pixel-to-log matrix, then raises 10 to the power
        /// of X to turn log10 frequency back into Hz.
        /// </summary>
        public void PixelToLog(ref PointF point)
        {
            PointF[] temp = new PointF[] { point };
            pixelToLogMatrix.TransformPoints(temp);
            point = temp[0];
            point.X = (float)Math.Pow(10, point.X);
        }

        /// <summary>
        /// Amplitude ratio to dB: 20·log10. A value of 10 gives 20 dB.
        /// </summary>
        private static float LinearToDb(float value)
        {
            return 20 * (float)Math.Log10(value);
        }
        private static float DbToLinear(float value)
        {
            return (float)Math.Pow(10, value / 20);
        }
        #endregion

        #region GDI+ drawing
        /// <summary>
        /// Places the title in the bottom-right of the plot area, inset by one twentieth of its
        /// width and height. With a 400×200 plot area the inset is 20 px from the right and 10 px
        /// from the bottom.
        /// </summary>
        public void DrawTitle(Graphics graphics)
        {
            Brush titleBrush = new SolidBrush(titleColor);
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            SizeF titleSize = new SizeF();
            titleSize = graphics.MeasureString(title, titleFont);

            PointF titleLocation = new PointF(plotArea.Right - titleSize.Width - plotArea.Width / 20, plotArea.Bottom - titleSize.Height - plotArea.Height / 20);
            graphics.DrawString(Title, titleFont, titleBrush, titleLocation.X, titleLocation.Y);
        }

        /// <summary>
        /// Paints the margin strips first and the grid lines and labels on top, all in pixel
        /// coordinates from plotArea and LogToPixel. Any exception is written to the console, so a
        /// bad transform leaves the paint partial rather than failing it.
        /// </summary>
        public void DrawGrid(Graphics graphics)
        {
            try
            {
                Size ruler = this.Size;

                // The left strip is drawn only when leftMargin exceeds 1.
                if (leftMargin > 1)
                    graphics.FillRectangle(marginBrush, -1, -1, leftMargin - 1, ruler.Height);
                graphics.FillRectangle(marginBrush, ruler.Width - rightMargin, -1, ruler.Width - rightMargin, ruler.Height);
                graphics.FillRectangle(marginBrush, -1, ruler.Height - bottomMargin, ruler.Width, ruler.Height);
                graphics.FillRectangle(marginBrush, -1, -1, ruler.Width, TopMargin);

                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                if (drawLevelGrid)
                {
                    // Frequency 1 Hz gives log10 = 0, so only Y matters: this is the 0 dB
                    // reference line that level steps are counted from.
                    PointF origin = new PointF(1, 0);
                    PointF pixel = origin;
                    LogToPixel(ref pixel);

                    graphics.DrawLine(majorGridPen, plotArea.Left, pixel.Y, plotArea.Right, pixel.Y);

                    PointF rightLabel = new PointF(plotArea.Right, plotArea.Top);
                    PointF leftLabel = new PointF(plotArea.Left - 26, plotArea.Top);
                    if (leftMargin > 0)
                        graphics.DrawString(StringTable.GetString(1), labelFont, labelBrush, leftLabel);
                    else
                        graphics.DrawString(StringTable.GetString(1), labelFont, labelBrush, rightLabel);

                    leftLabel.Y = pixel.Y - labelFont.GetHeight() / 2;
                    rightLabel.Y = leftLabel.Y;
                    if (rightMargin > 0)
                        graphics.DrawString(StringTable.GetString(6), labelFont, labelBrush, rightLabel);

                    leftLabel.X = leftLabel.X + 10;
                    if (leftMargin > 0)
                        graphics.DrawString(StringTable.GetString(11), labelFont, labelBrush, leftLabel);

                    leftLabel.X = leftLabel.X + 16;

                    // Number of steps between the dB limits, truncated. With -20 and 12 and a step
                    // of 5: 32 / 5 = 6.4 → 6, so steps 1 to 5 are drawn on each side of 0 dB.
                    int stepCount = (int)((maxLevelDb - minLevelDb) / levelStep);
                    int level;
                    string levelText;
                    for (int step = 1; step < stepCount; step++)
                    {
                        // Lines and labels above 0 dB, at +5, +10 and so on. The level text is
                        // read from Y before LogToPixel replaces it with pixels.
                        pixel = new PointF(origin.X, origin.Y + levelStep * step);
                        level = (int)pixel.Y;
                        LogToPixel(ref pixel);
                        // Lines too close to the top edge are skipped, using bottomMargin as the
                        // clearance.
                        if (pixel.Y > plotArea.Top + bottomMargin)
                            graphics.DrawLine(minorGridPen, plotArea.Left, pixel.Y, plotArea.Right, pixel.Y);

                        rightLabel.Y = pixel.Y;

                        rightLabel.Y = rightLabel.Y - labelFont.GetHeight() / 2;
                        leftLabel.Y = rightLabel.Y;

                        levelText = StringTable.GetString(14) + level.ToString();

                        // A label is drawn only if its centred text still fits below the top of
                        // the plot area.
                        if (rightLabel.Y > plotArea.Top + labelFont.GetHeight() - 6)
                        {
                            if (rightMargin > 0)
                                graphics.DrawString(levelText, labelFont, labelBrush, rightLabel);

                            if (leftMargin > 0)
                            {
                                SizeF textSize = new SizeF();
                                textSize = graphics.MeasureString(levelText, labelFont);
                                // Left labels are right-aligned by subtracting the measured text
                                // width from the label column X.
                                graphics.DrawString(levelText, labelFont, labelBrush, leftLabel.X - textSize.Width, leftLabel.Y);
                            }
                        }



                        // Mirror pass below 0 dB. A line is drawn only if it falls above the plot
                        // bottom, and its label only if it clears the bottom margin.
                        pixel = new PointF(origin.X, origin.Y - levelStep * step);
                        LogToPixel(ref pixel);
                        if (pixel.Y < plotArea.Bottom)
                            graphics.DrawLine(minorGridPen, plotArea.Left, pixel.Y, plotArea.Right, pixel.Y);

                        rightLabel.Y = pixel.Y;

                        rightLabel.Y = rightLabel.Y - labelFont.GetHeight() / 2;
                        leftLabel.Y = rightLabel.Y;

                        levelText = StringTable.GetString(17) + level.ToString();

                        if (rightLabel.Y < plotArea.Bottom - bottomMargin)
                        {
                            if (rightMargin > 0)
                                graphics.DrawString(levelText, labelFont, labelBrush, rightLabel);

                            if (leftMargin > 0)
                            {
                                SizeF textSize = new SizeF();
                                textSize = graphics.MeasureString(levelText, labelFont);
                                graphics.DrawString(levelText, labelFont, labelBrush, leftLabel.X - textSize.Width, leftLabel.Y);
                            }
                        }

                    }
                }

                if (drawFrequencyGrid)
                {
                    // Frequency grid: x0 and x1 bound the log axis, and each gridline X comes from
                    // its fraction of log10(x1/x0).
                    double x0 = minFrequency;
                    double x1 = maxFrequency;

                    //drawing logarithmic grid
                    PointF markLocation = new PointF((float)plotArea.Left, (float)plotArea.Bottom);
                    markLocation.X = plotArea.Left - 12;
                    markLocation.Y = plotArea.Bottom;

                    graphics.DrawString(StringTable.GetString(20), labelFont, labelBrush, markLocation);
                    // Each multiplier is stepped through decades until the frequency reaches x1.
                    // With x1 = 24000, multiplier 2 gives 20, 200, 2000 and 20000, and multiplier
                    // 10 gives 100, 1000 and 10000.
                    for (int multiplier = 2; multiplier <= 10; multiplier++)
                        for (int frequency = multiplier * 10; frequency < x1; frequency *= 10)
                        {
                            // Example: 1000 Hz with x0 = 20 and x1 = 24000 gives (3 − 1.301) /
                            // log10(1200) ≈ 1.699 / 3.079 ≈ 0.55 of the width from the left edge.
                            int xPos = (int)(plotArea.Left + plotArea.Width * (Math.Log10(frequency) - Math.Log10(x0)) / Math.Log10(x1 / x0));


                            switch (frequency)
                            {
                                // 20 Hz sits at the left edge. continue moves on to the next
                                // decade, so that value gets no line and no mid label.
                                case 20:
                                    continue;
                                // Decade frequencies get a major line and a full-size label. Every
                                // other frequency gets a minor line only.
                                case 100:
                                case 1000:
                                case 10000:
                                    //drawing grid
                                    graphics.DrawLine(majorGridPen, xPos, plotArea.Top, xPos, plotArea.Bottom);

                                    markLocation.X = xPos - 10;
                                    markLocation.Y = plotArea.Bottom;
                                    string textToDraw = frequency.ToString();
                                    if (frequency == 1000)
                                        textToDraw = StringTable.GetString(31);
                                    if (frequency == 10000)
                                        textToDraw = StringTable.GetString(36);
                                    graphics.DrawString(textToDraw, labelFont, labelBrush, markLocation);
                                    break;
                                default:
                                    //drawing grid
                                    graphics.DrawLine(minorGridPen, xPos, plotArea.Top, xPos, plotArea.Bottom);
                                    break;
                            }
                            switch (frequency)
                            {
                                //draw mid point label
                                case 50:
                                case 500:
                                case 5000:
                                case 20000:

                                    string midText = frequency.ToString();
                                    if (frequency == 5000)
                                        midText = StringTable.GetString(43);
                                    if (frequency == 20000)
                                        midText = StringTable.GetString(48);

                                    markLocation.X = xPos - 8;
                                    // The offset moves the small font down by the height
                                    // difference, so it shares a bottom edge with the large
                                    // labels.
                                    markLocation.Y = plotArea.Bottom + (labelFont.GetHeight() - smallLabelFont.GetHeight() - 1);
                                    graphics.DrawString(midText, smallLabelFont, smallLabelBrush, markLocation);
                                    break;
                                default:
                                    break;
                            }
                        }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(StringTable.GetString(55), e);
            }
        }
        #endregion

        #region initialize
        /// <summary>
        /// Builds plotArea first, then the matrices. Matrix(Rectangle, PointF[]) maps the
        /// rectangle's top-left, top-right and bottom-left corners to the three log-space points.
        /// That gives pixel-to-log directly, and its inverted clone gives log-to-pixel.
        /// </summary>
        public void UpdateTransform()
        {
            plotArea = new Rectangle(new Point(leftMargin, TopMargin),
                new Size(this.Width - rightMargin - leftMargin, this.Height - bottomMargin - TopMargin));
            // Failures here, such as a degenerate plot area, are written to the console rather
            // than thrown.
            try
            {
                PointF[] logCorners = new PointF[3];
                logCorners[0] = new PointF((float)Math.Log10(minFrequency), maxLevelDb);
                logCorners[1] = new PointF((float)Math.Log10(maxFrequency), maxLevelDb);
                logCorners[2] = new PointF((float)Math.Log10(minFrequency), minLevelDb);
                Rectangle logRectangle = PlotArea;
                pixelToLogMatrix = new Matrix(logRectangle, logCorners);
                logToPixelMatrix = pixelToLogMatrix.Clone();
                logToPixelMatrix.Invert();
            }
            catch (Exception e)
            {
                Console.WriteLine(StringTable.GetString(92), e);
            }
        }
        #endregion

        /// <summary>
        /// Grid and title are drawn before the clip is set, so they can cover the margins. The clip
        /// is widened 2 px to the left and 1 px down so lines drawn on the plot edge are not cut
        /// off.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            DrawGrid(g);
            DrawTitle(g);
            Rectangle clipArea = PlotArea;
            clipArea.X -= 2;
            clipArea.Width += 2;
            clipArea.Height += 1;
            g.SetClip(clipArea);
            // Paint handlers draw over the grid, inside the plot area.
            base.OnPaint(e);
        }

        /// <summary>
        /// Wired to SizeChanged in InitializeComponent. The transform must be rebuilt before
        /// Refresh so the repaint uses the new size.
        /// </summary>
        private void ChartSizeChanged(object sender, System.EventArgs e)
        {
            UpdateTransform();
            this.Refresh();
        }

        #region Dispose
        /// <summary>
        /// Only the designer container is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = StringTable.GetString(135);
            this.SizeChanged += new System.EventHandler(ChartSizeChanged);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
