/*
 * Builds a results screen where each channel row gets a name label styled like TitleLabel, above a
 * horizontal strip of frequency charts, one per measurement except the last. The shared NextTop
 * cursor moves down after the label and after the strip, so rows stack in call order.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.Calibration
{
    public class ResultsForm : EqCurveForm
    {
        public ResultsForm(ScreenOptions options)
            : base(options, false)
        {
        }

        protected override void AddChannelRow(string channelName, int channelIndex)
        {
            Label label = new Label();
            label.Left = TitleLabel.Left; ;
            label.AutoSize = true;
            label.Height = TitleLabel.Height;
            label.Font = TitleLabel.Font;
            label.ForeColor = TitleLabel.ForeColor;

            label.Text = channelName;
            label.Top = NextTop;
            int num=0;
            this.Controls.Add(label);
            NextTop += TitleLabel.Height;

            // The loop stops one short of MeasurementCount, so a count of 1 produces a label with
            // no charts.
            for (int i = 0; i < Measurement.MeasurementCount - 1; i++)
            {
                FrequencyChart fftPlotPanel = new FrequencyChart();

                fftPlotPanel.BackColor = LeftGraphTemplate.BackColor;
                fftPlotPanel.Size = LeftGraphTemplate.Size;
                fftPlotPanel.BorderStyle = LeftGraphTemplate.BorderStyle;
                fftPlotPanel.TabStop = true;
                fftPlotPanel.Cursor = LeftGraphTemplate.Cursor;
                fftPlotPanel.Click += new EventHandler(this.OpenGraphWindow);
                // Charts step right by the template's left margin plus its width: with Left 10 and
                // Width 200 they start at 10, 220 and 430.
                fftPlotPanel.Location = new Point(LeftGraphTemplate.Left + i * (LeftGraphTemplate.Left + LeftGraphTemplate.Width), NextTop);

                float[] fftYData = new float[SampleCount];

                // When smoothing is unchecked, -1 is passed as the fraction. num is passed by
                // reference, so its value carries over between iterations.
                this.Measurement.GetResponseCurves(fftYData,
                    null, null, null, null, channelIndex, i, ref num,
                        (this.SmoothingEnabledCheck.Checked ? this.SmoothingFraction : -1f), false, true, false);

                fftPlotPanel.Title = "microphone" + (i + 1);
                fftPlotPanel.AddCurve(fftYData, Color.Black);
                fftPlotPanel.Tag = label.Tag = "speaker";

                this.Controls.Add(fftPlotPanel);
            }
            // The gap below the strip copies the spacing between the template graph and
            // DetailGraph.
            NextTop += LeftGraphTemplate.Height + (DetailGraph.Top - LeftGraphTemplate.Bottom);
            this.ResumeLayout(false);
        }
    }
}
