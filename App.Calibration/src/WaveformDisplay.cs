/*
 * Draws float sample arrays as line traces on a bitmap shown in this picture box, mapping values
 * from -20 to 10 onto the image height. Callers add traces with AddTrace, then call Render, which
 * builds a new bitmap and draws every trace in insertion order, so later traces paint over earlier
 * ones. Clone and CopyTracesFrom make displays share one trace list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace App.Calibration
{
    public class WaveformDisplay : PictureBox
    {
        private float pixelsPerUnit;
        private float verticalOffset;
        protected ArrayList traces = new ArrayList();
        private float maxValue = 10f;
        private float minValue = -20f;
        private Color highlightColor = Color.Red;
        private Color normalColor = Color.LightGray;

        public WaveformDisplay()
        {
            Width = 160;
            Height = 82;
            BorderStyle = BorderStyle.FixedSingle;
            SizeMode = PictureBoxSizeMode.StretchImage;
        }

        public WaveformDisplay Clone()
        {
            WaveformDisplay copy = new WaveformDisplay();
            // Assigns the same list, so clearing or adding traces on either display affects both.
            copy.traces = traces;
            return copy;
        }

        public void ClearTraces()
        {
            traces.Clear();
        }

        public void CopyTracesFrom(WaveformDisplay other)
        {
            traces = other.traces;
        }

        public void AddTrace(float[] samples, bool highlighted)
        {
            Color lineColor;
            if (highlighted)
            {
                lineColor = highlightColor;
            }
            else
            {
                lineColor = normalColor;
            }
            // The colour is fixed when the trace is added; later changes to the highlight state
            // need a new trace.
            traces.Add(new Trace(samples, lineColor));
        }
        public void Render()
        {
            try
            {
                // With the default height of 82, this gives 82 / 30 ≈ 2.73 pixels per unit.
                pixelsPerUnit = Height / (maxValue - minValue);
                // Puts maxValue at y = 0. For example, a sample of 0 lands at y ≈ 27.3 and a
                // sample of -20 at y = 82.
                verticalOffset = maxValue * pixelsPerUnit;
                Image = new Bitmap(Width, Height);
                for (int i = 0; i < traces.Count; i++)
                {
                    DrawTrace(i, ((Trace)traces[i]).LineColor);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Needs Render to have run first, so that Image exists and the scale is set.
        /// </summary>
        public void DrawTrace(int index)
        {
            DrawTrace(index, highlightColor);
        }

        private void DrawTrace(int index, Color color)
        {
            Bitmap bitmap = (Bitmap)Image;
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float[] samples = ((Trace)traces[index]).Samples;
            Pen pen = new Pen(color, 2f);
            // Takes one sample per pixel column, so samples must hold at least Image.Width values.
            System.Drawing.Point[] array = new System.Drawing.Point[Image.Width];
            for (int i = 0; i < Image.Width; i++)
            {
                int y = (int)(samples[i] * -1f * pixelsPerUnit + verticalOffset);
                array[i].X = i;
                // Clamps only the bottom edge; values above maxValue give a negative y.
                array[i].Y = Math.Min(Image.Height, y);
            }

            graphics.DrawLines(pen, array);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        public class Trace
        {
            public float[] Samples;
            public Color LineColor;
            public Trace(float[] samples, Color lineColor)
            {
                Samples = samples;
                LineColor = lineColor;
            }
        }

    }

}
