using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Calibration;
using Lanteno.MultEQ4;
using MicrophoneStorage;

namespace App.Calibration
{
    /// <summary>A combo box of fixed choices, as the screens build them.</summary>
    public class ChoiceComboBox : ComboBox
    {
        public ChoiceComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }

    /// <summary>Output mode choice of the calibration screen.</summary>
    public enum OutputMode
    {
        Off = 0,
        On = 1
    }

    /// <summary>
    /// Remembers the calibration screen's choices while it is not shown, and whether anything on
    /// the result screens changed.
    /// </summary>
    internal static class ChangeTracker
    {
        internal static bool mResetPending;
        internal static bool mDynEqOnChecked;
        internal static bool mDynVolOnChecked;
        internal static bool mOutputModeOnChecked;
        internal static int mDynEqReferenceIndex;
        internal static int mDynVolProfileIndex;
        internal static bool Changed;
    }

    /// <summary>Natural cubic spline through points sorted by x.</summary>
    internal static class CubicSpline
    {
        /// <summary>Fills y2 with the second derivatives of the natural spline through (x, y).</summary>
        internal static void Fit(float[] x, float[] y, int n, float[] y2)
        {
            float[] u = new float[n];
            y2[0] = 0f;
            u[0] = 0f;
            for (int i = 1; i < n - 1; i++)
            {
                float sig = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]);
                float p = sig * y2[i - 1] + 2f;
                y2[i] = (sig - 1f) / p;
                u[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]);
                u[i] = (6f * u[i] / (x[i + 1] - x[i - 1]) - sig * u[i - 1]) / p;
            }
            y2[n - 1] = 0f;
            for (int k = n - 2; k >= 0; k--)
            {
                y2[k] = y2[k] * y2[k + 1] + u[k];
            }
        }

        /// <summary>Value of the spline fitted by Fit at xValue.</summary>
        internal static float Evaluate(float[] x, float[] y, float[] y2, int n, float xValue)
        {
            int lo = 0;
            int hi = n - 1;
            while (hi - lo > 1)
            {
                int k = (hi + lo) >> 1;
                if (x[k] > xValue)
                    hi = k;
                else
                    lo = k;
            }
            float h = x[hi] - x[lo];
            if (h == 0f)
            {
                return y[lo];
            }
            float a = (x[hi] - xValue) / h;
            float b = (xValue - x[lo]) / h;
            return a * y[lo] + b * y[hi] + ((a * a * a - a) * y2[lo] + (b * b * b - b) * y2[hi]) * (h * h) / 6f;
        }

        /// <summary>
        /// The microphone correction (dB, on a log axis from 20 Hz to 20 kHz over the curve's
        /// points) at the middle of the test noise band of the speaker type: 40 Hz for a
        /// subwoofer, 1 kHz otherwise.
        /// </summary>
        internal static float Evaluate(float[] curve, VSpeakerType speakerType)
        {
            if (curve == null || curve.Length == 0)
            {
                return 0f;
            }
            int n = curve.Length;
            float frequency = speakerType == VSpeakerType.SUBWOOFER ? 40f : 1000f;
            float[] x = new float[n];
            for (int i = 0; i < n; i++)
            {
                x[i] = n == 1 ? 0f : (float)(Math.Log10(20.0) + 3.0 * i / (n - 1));
            }
            float[] y2 = new float[n];
            if (n > 2)
            {
                Fit(x, curve, n, y2);
            }
            return Evaluate(x, curve, y2, n, (float)Math.Log10(frequency));
        }
    }

    /// <summary>A small modal window with one message and an OK button.</summary>
    public class MessageDialog : Form
    {
        private Label messageLabel;
        private FlatButton okButton;

        public MessageDialog()
        {
            messageLabel = new Label();
            okButton = new FlatButton();
            SuspendLayout();
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            okButton.Dock = DockStyle.Bottom;
            okButton.Height = 28;
            okButton.DialogResult = DialogResult.OK;
            ClientSize = new Size(300, 140);
            Controls.Add(messageLabel);
            Controls.Add(okButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = okButton;
            ResumeLayout(false);
        }

        public void SetMessage(string message)
        {
            messageLabel.Text = message;
        }
    }

    /// <summary>
    /// State the screens read through casts: the selected microphone's wiring and delay, and
    /// whether a reference level has been measured.
    /// </summary>
    internal class LicenseState
    {
        internal bool IsExternalOnAmp;
        internal int MicDelay;
        internal bool IsReferenceLevelSet;
    }

    /// <summary>Arrow pictures for the level check rows, drawn once.</summary>
    internal static class ImageResources
    {
        private static Image up;
        private static Image down;

        internal static Image Up
        {
            get { return up ?? (up = DrawArrow(true)); }
        }

        internal static Image Down
        {
            get { return down ?? (down = DrawArrow(false)); }
        }

        private static Image DrawArrow(bool pointsUp)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                PointF[] points = pointsUp
                    ? new PointF[] { new PointF(8, 2), new PointF(14, 13), new PointF(2, 13) }
                    : new PointF[] { new PointF(2, 3), new PointF(14, 3), new PointF(8, 14) };
                g.FillPolygon(pointsUp ? Brushes.Green : Brushes.Red, points);
            }
            return bitmap;
        }
    }

    /// <summary>The microphone library as the microphone page watches it.</summary>
    internal static class SystemCheck
    {
        internal static System.Collections.ObjectModel.ReadOnlyObservableCollection<Lanteno.Microphone.LantenoMic> Microphones
        {
            get { return MicrophoneLibrary.Microphones; }
        }

        /// <summary>True when a microphone besides the library's built-in default entry is present.</summary>
        internal static bool IsMicrophonePlugged()
        {
            return MicrophoneLibrary.Microphones.Count > 1;
        }
    }
}
