/*
 * Shows one progress bar spanning every channel of a setup, where each channel fills an equal
 * share of the bar. Callers call Reset, report a 0 to 1 fraction for the current channel through
 * UpdateStatus, and call NextChannel when moving on. The cancel button only sets a flag that
 * callers poll through IsCancelled.
 */
using System;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;

namespace App.Calibration
{
    /// <summary>
    /// Simple progress dialog showing the progress over all channels of the setup
    /// </summary>
    public class ProgressDialog : Form, Lanteno.MultEQ4.StatusService
    {
        private ProgressBar progressBar;
        private Label statusLabel;
        private int channelCount = 0;
        private bool isCancelled = false;
        private FlatButton cancelButton;
        private int numberOfChannels = 1;


        public ProgressDialog(bool enableCancelButton, int numberOfChannelsInSetup)
        {
            InitializeComponent();
            cancelButton.Visible = enableCancelButton;
            this.numberOfChannels = numberOfChannelsInSetup;
        }

        public void Reset()
        {
            this.channelCount = 0;
            this.isCancelled = false;
            // With channelCount already zero, this empties the bar.
            UpdateStatus(0.0f);
            SetStatusText("");
        }


        private void InitializeComponent()
        {
            progressBar = new ProgressBar();
            statusLabel = new Label();
            cancelButton = new FlatButton();
            this.SuspendLayout();
            //
            // progressBar
            //
            this.progressBar.ForeColor = Color.Silver;
            this.progressBar.Location = new System.Drawing.Point(24, 24);
            this.progressBar.Name = "progressBar1";
            this.progressBar.Size = new System.Drawing.Size(384, 24);
            this.progressBar.TabIndex = 0;
            //
            // statusLabel
            //
            this.statusLabel.Location = new System.Drawing.Point(24, 56);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(160, 24);
            this.statusLabel.TabIndex = 1;
            this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // cancelButton
            //
            cancelButton.BackColor = Color.Transparent;
            cancelButton.ColorUnityDropdown = Color.Gray;
            cancelButton.ColorUnityMenuBackground = Color.FromArgb(30, 30, 30);
            cancelButton.PlatformDictionary = null;
            cancelButton.FlatAppearance.BorderColor = Color.White;
            cancelButton.FlatAppearance.BorderSize = 3;
            cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(288, 66);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(120, 24);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(cancelButton_Click);
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = Color.White;
            this.CancelButton = cancelButton;
            this.ClientSize = new System.Drawing.Size(433, 113);
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressBar";
            this.ShowInTaskbar = false;
            this.Text = "Progress Bar";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The dialog stays open, and the flag stays set until Reset.
            isCancelled = true;
        }

        public bool IsCancelled()
        {
            return isCancelled;
        }

        public void NextChannel()
        {
            channelCount++;
            UpdateStatus(0.0f);
        }

        public void SetStatusText(string text)
        {
            this.statusLabel.Text = text;
        }

        /// <summary>
        /// Updates the progress bar with the given percentage: the value of
        /// percent is clamped to between 0.0 and 1.0
        /// </summary>
        /// <param name="percent">floating percentage of completion for the current channel</param>
        public void UpdateStatus(float percent)
        {
            percent = Math.Max(0.0f, Math.Min(1.0f, percent));
            float numChannels = (float)numberOfChannels;
            float status = percent + channelCount;
            // Caps progress at the full bar if NextChannel is called more often than there are
            // channels.
            status = Math.Min(numChannels, status);
            // Example: with 4 channels, channelCount 2, percent 0.5 and Maximum 100, status is 2.5
            // and the bar is set to 62.
            this.progressBar.Value = (int)(this.progressBar.Maximum * status / numChannels);
        }

    }
}
