namespace App.Calibration {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections;

    public class FrequencyChart : App.Ui.LogScaleChart, System.ComponentModel.ISupportInitialize
    {
        protected ArrayList CurveList = new ArrayList();

        public FrequencyChart()
        {
            // 0x19 is 25, so the axes span 20 Hz to 20 kHz and -40 to 25 dB.
            base.SetRange(20f, 20000f, -40f, 0x19);
        }

        public ArrayList Curves
        {
            get
            {
                return this.CurveList;
            }
            set
            {
                this.CurveList = value;
            }
        }

        /// <summary>Colour the designers give the grid; the chart draws its own grid pens.</summary>
        public Color GridColor { get; set; }

        /// <summary>Colour the designers give the axes.</summary>
        public Color AxisColor { get; set; }

        /// <summary>The frequency axis is logarithmic; the designers set it true.</summary>
        public bool LogScale { get; set; }

        public string Subtitle { get; set; }

        public void BeginInit()
        {
        }

        /// <summary>The designer has set the ranges and size: the pixel mapping is rebuilt from them.</summary>
        public void EndInit()
        {
            UpdateTransform();
        }

        public void AddCurve(float[] values, Color color)
        {
            WaveformRenderer curve = new WaveformRenderer(values, color);
            int num = this.CurveList.Add(curve);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.UpdateTransform();
                Graphics graphics = e.Graphics;
                // The grid and title, then the Paint handlers (the curve editor draws its points
                // there), clipped to the plot area.
                base.OnPaint(e);
                // Curves paint in list order, later ones over earlier. A non-WaveformRenderer
                // entry throws here, skipping all remaining curves.
                foreach (WaveformRenderer curve in this.CurveList)
                {
                    curve.Draw(this, ref graphics);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(@"OnPaint exceptiion: ", exception);
            }
        }
    }
}
