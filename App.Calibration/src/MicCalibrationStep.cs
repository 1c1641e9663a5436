/*
 * Runs the microphone level-matching step: a worker thread plays test noise on one channel at a
 * time, polls the measured level and shows it in a per-channel table with up or down arrows until
 * the user stops it. The Start, Stop and Next buttons and the navigation overrides share one
 * static stop flag. The UI sets the flag, and the worker clears it when it finishes, which tells a
 * waiting caller the measurement is over. GetMode must run before measuring, because it sets the
 * channel count, the level offset and the table rows that the other methods look up by name plus
 * channel index.
 */
namespace App.Calibration
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Threading;
    using System.Windows.Forms;
    using Lanteno.MultEQ4;
    using global::Calibration;

    public class MicCalibrationStep : BaseForm
    {
        private const float TargetLevel = 75f;
        private int currentChannel;
        private int channelCount;
        private bool levelInRange;
        private float levelOffset;
        private int lowSignalChannel = -1;
        /// <summary>
        /// Five recent sub-30 readings for the no-signal check; used as a ring buffer once it is
        /// full.
        /// </summary>
        private float[] samples = new float[] { -100f, -100f, -100f, -100f, -100f };
        private int sampleCount;
        /// <summary>
        /// Static, so it is shared by every instance. Stop sets it to true, and MeasureLevel sets
        /// it back to false after cleanup, so callers spin until it drops to false.
        /// </summary>
        private static bool stopRequested = false;
        /// <summary>
        /// Held for the whole of MeasureLevel, so a second worker started by a quick Next or Start
        /// waits until the previous one has released the row and the noise.
        /// </summary>
        private static Mutex measureMutex = new Mutex();
        private Label instructionLabel;
        private Label headerLabel;
        private FlatButton stopButton;
        private FlatButton startButton;
        private FlatButton nextButton;
        private TableLayoutPanel levelTable;
        private Label channelHeaderLabel;
        private Label levelHeaderLabel;
        private Label statusHeaderLabel;

        public MicCalibrationStep(MainForm mainForm, ScreenOptions options) : base(mainForm, options)
        {
            this.InitializeComponent();
        }

        public override string GetTitle() => 
            StringTable.GetString(0x8136);

        public override bool IsAutoAdvance
        {
            get
            {
                // True as soon as the session reports at least one channel.
                return CalibrationSession.DefaultValues.ChannelCount > 0;
            }
        }

        public override string GetSubtitle() => null;

        public override MultEQProScreen GetScreen() => MultEQProScreen.AmplifierGainMatching;

        public override void OnExit()
        {
            if (this.stopButton.Enabled)
            {
                this.StopButton_Click(null, null);
                // Pumps messages while waiting, because the worker calls Invoke, which needs the
                // UI thread; a plain blocking wait here would deadlock.
                while (stopRequested)
                {
                    Application.DoEvents();
                }
            }
            base.OnExit();
        }

        public override bool CanSkip()
        {
            if (this.stopButton.Enabled)
            {
                this.StopButton_Click(null, null);
                while (stopRequested)
                {
                    Application.DoEvents();
                }
            }
            return true;
        }

        public override bool CanNavigateBack()
        {
            if (this.stopButton.Enabled)
            {
                this.StopButton_Click(null, null);
                while (stopRequested)
                {
                    Application.DoEvents();
                }
            }
            // The user is warned only when some row's status is not the in-range text. The dialog
            // defaults to Cancel, and any answer but OK keeps the user on this screen.
            if (!this.AllChannelsCalibrated())
            {
                DialogResult result = MessageBox.Show(StringTable.GetString(0x8167), CalibrationSession.Device.GetName() + StringTable.GetString(0x8283), MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
                if (result != DialogResult.OK)
                {
                    return false;
                }
            }
            return true;
        }

        private bool AllChannelsCalibrated()
        {
            for (int i = 0; i < this.channelCount; i++)
            {
                // Find(...)[0] throws if a row label is missing. The text compared is the one
                // HighlightRow writes when a finished channel ended in range.
                if (!this.levelTable.Controls.Find(StringTable.GetString(0x8290) + i, true)[0].Text.Equals(StringTable.GetString(0x829D)))
                {
                    return false;
                }
            }
            return true;
        }

        public override BaseForm.ScreenMode GetMode()
        {
            // Capped at 8 because the table has one header row plus eight 20-pixel data rows.
            this.channelCount = Math.Min(8, CalibrationSession.DefaultValues.ChannelCount);
            this.ClearRows();
            this.ComputeLevelOffset();
            this.CreateRows();
            return BaseForm.ScreenMode.Default;
        }

        private void Table_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
        }

        public void UpdateLevel(int channel, float level)
        {
            // A non-null message means the channel has stayed flat and low long enough to count as
            // no signal. Measurement is stopped before the warning is shown.
            string message = this.CheckNoSignal(channel, level);
            if (message != null)
            {
                this.StopButton_Click(null, null);
                MessageBoxHelper.Show(message, StringTable.GetString(0x471E), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
            else
            {
                Control levelLabel = this.levelTable.Controls.Find(StringTable.GetString(0x82CE) + channel, true)[0];
                Control arrowBox = this.levelTable.Controls.Find(StringTable.GetString(0x82E4) + channel, true)[0];
                // Levels outside 30–120 show the placeholder text instead of a number. The arrow
                // logic below still runs.
                if ((level > 30f) && (level < 120f))
                {
                    string formatted = level.ToString(StringTable.GetString(0x1403));
                    if (formatted.Contains(StringTable.GetString(0x8319)))
                    {
                        levelLabel.Text = formatted + StringTable.GetString(0x3357);
                    }
                    else
                    {
                        levelLabel.Text = formatted + StringTable.GetString(0x831C);
                    }
                }
                else
                {
                    levelLabel.Text = StringTable.GetString(0x82D9);
                }
                // The in-range window is 72–78, three either side of TargetLevel. For example, 79
                // shows a down arrow, 71 shows an up arrow, and 75.4 clears the arrow and marks
                // the channel in range.
                if (level > 78f)
                {
                    ((PictureBox) arrowBox).BackgroundImage = ImageResources.Down;
                    this.levelInRange = false;
                }
                else if (level < 72f)
                {
                    ((PictureBox) arrowBox).BackgroundImage = ImageResources.Up;
                    this.levelInRange = false;
                }
                else
                {
                    ((PictureBox) arrowBox).BackgroundImage = null;
                    this.levelInRange = true;
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread started by StartButton_Click. Every UI change goes through
        /// Invoke.
        /// </summary>
        private void MeasureLevel()
        {
            measureMutex.WaitOne();
            this.Invoke(new MethodInvoker(() => this.startButton.Enabled = false));
            // Copied to a local so the channel stays fixed for this run even if Next changes
            // currentChannel.
            int channel = this.currentChannel;
            this.Invoke(new MethodInvoker(() => this.HighlightRow(channel, true, false)));
            this.levelInRange = false;
            if (!stopRequested)
            {
                try
                {
                    CalibrationSession.DefaultValues.ActiveChannel = channel;
                    CalibrationSession.DefaultValues.TestNoiseMode = NoiseMode.On;
                    // Warm-up of up to 20 × 300 ms = 6 s after the noise starts, before any level
                    // is reported. A stop request cuts it short.
                    for (int i = 0; i < 20; i++)
                    {
                        Thread.Sleep(300);
                        if (stopRequested)
                        {
                            break;
                        }
                    }
                    while (!stopRequested)
                    {
                        Thread.Sleep(300);
                        // The displayed level is the device reading minus the mic offset. With an
                        // offset of 2.58, a reading of 77.58 shows as 75.
                        float level = CalibrationSession.DefaultValues.MeasuredLevel - this.levelOffset;
                        this.Invoke(new MethodInvoker(() => this.UpdateLevel(channel, level)));
                    }
                    CalibrationSession.DefaultValues.TestNoiseMode = NoiseMode.Off;
                }
                catch
                {
                    System.Windows.MessageBoxResult result = MessageBoxHelper.Show(StringTable.GetString(0x8327), CalibrationSession.Device.GetName() + StringTable.GetString(0x8283));
                    this.Invoke(new MethodInvoker(() => this.stopButton.Enabled = false));
                    stopRequested = true;
                }
            }
            // The row's final status comes from the last UpdateLevel result held in levelInRange.
            this.Invoke(new MethodInvoker(() => this.HighlightRow(channel, false, this.levelInRange)));
            // Clearing the flag here, after the noise and the row are reset, is the signal that
            // ends the DoEvents wait loops.
            stopRequested = false;
            this.Invoke(new MethodInvoker(() => this.startButton.Enabled = true));
            measureMutex.ReleaseMutex();
        }

        /// <summary>
        /// Counts consecutive sub-30 readings on one channel. Take one low reading followed by five
        /// more low readings within 1 of each other: the first fills slot 0, the next four fill
        /// slots 1–4, and the sixth overwrites slot 0 and passes the check, so the message is
        /// returned. A reading 1 or more above 30, or a spread above 1, restarts the count.
        /// </summary>
        private string CheckNoSignal(int channel, float level)
        {
            // A new channel restarts tracking. Only a low first reading starts a run; otherwise
            // nothing is tracked.
            if (channel != this.lowSignalChannel)
            {
                if (level < 30f)
                {
                    this.lowSignalChannel = channel;
                    this.sampleCount = 1;
                    this.samples[0] = level;
                }
                else
                {
                    this.lowSignalChannel = -1;
                    this.sampleCount = 0;
                }
                return null;
            }
            if (level >= 30f)
            {
                this.sampleCount = 0;
                return null;
            }
            if (this.sampleCount > 4)
            {
                float[] ringBuffer = this.samples;
                // Once five samples are stored, the write index wraps modulo 5. For example,
                // sampleCount 5 writes slot 0 and sampleCount 6 writes slot 1.
                int slot = this.sampleCount++ % 5;
                ringBuffer[slot] = level;
                for (int i = 0; i < 5; i++)
                {
                    if (Math.Abs((float) (this.samples[i] - level)) > 1f)
                    {
                        this.sampleCount = 0;
                        return null;
                    }
                }
                return StringTable.GetString(0x839A);
            }
            this.samples[this.sampleCount++] = level;
            return null;
        }

        private void ComputeLevelOffset()
        {
            CalibrationSession.Device.GetMicCorrection();
            // The offset is the calibration curve evaluated by the spline plus a fixed 0.58.
            // MeasureLevel subtracts it from every reading.
            this.levelOffset = CubicSpline.Evaluate(CalibrationSession.GetCurve(), VSpeakerType.SPEAKER_SMALL) + 0.58f;
        }

        /// <summary>
        /// Builds a three-column table whose first three controls are the header labels. ClearRows
        /// depends on that count, and CreateRows fills the other rows.
        /// </summary>
        private void InitializeComponent()
        {
            this.instructionLabel = new Label();
            this.headerLabel = new Label();
            this.startButton = new FlatButton();
            this.stopButton = new FlatButton();
            this.nextButton = new FlatButton();
            this.levelTable = new TableLayoutPanel();
            this.levelHeaderLabel = new Label();
            this.statusHeaderLabel = new Label();
            this.channelHeaderLabel = new Label();
            this.CanvasPanel.SuspendLayout();
            this.levelTable.SuspendLayout();
            base.SuspendLayout();
            this.CanvasPanel.Controls.Add(this.levelTable);
            this.CanvasPanel.Controls.Add(this.nextButton);
            this.CanvasPanel.Controls.Add(this.stopButton);
            this.CanvasPanel.Controls.Add(this.startButton);
            this.CanvasPanel.Controls.Add(this.instructionLabel);
            this.CanvasPanel.Controls.Add(this.headerLabel);
            this.CanvasPanel.Size = new System.Drawing.Size(0x266, 0x1cd);
            this.instructionLabel.Font = new System.Drawing.Font(StringTable.GetString(0x9d2), 8.25f);
            this.instructionLabel.Location = new Point(13, 0x119);
            this.instructionLabel.Name = StringTable.GetString(0x841C);
            this.instructionLabel.Size = new System.Drawing.Size(0x16b, 0x2d);
            this.instructionLabel.TabIndex = 13;
            this.instructionLabel.Text = StringTable.GetString(0x8433);
            this.headerLabel.AutoSize = true;
            this.headerLabel.Font = new System.Drawing.Font(StringTable.GetString(0x9d2), 12.25f, FontStyle.Bold);
            this.headerLabel.Location = new Point(12, 9);
            this.headerLabel.Name = StringTable.GetString(0xA34);
            this.headerLabel.Size = new System.Drawing.Size(380, 0x13);
            this.headerLabel.TabIndex = 11;
            this.headerLabel.Text = StringTable.GetString(0x84D3);
            this.headerLabel.TextAlign = ContentAlignment.TopCenter;
            this.startButton.BackColor = Color.Transparent;
            this.startButton.HoverColor = Color.FromArgb(30, 30, 30);
            this.startButton.HoverImage = null;
            this.startButton.FlatAppearance.BorderColor = Color.White;
            this.startButton.FlatAppearance.BorderSize = 3;
            this.startButton.FlatStyle = FlatStyle.Flat;
            this.startButton.Font = new System.Drawing.Font(StringTable.GetString(0x9d2), 8.25f);
            this.startButton.Location = new Point(0x10, 40);
            this.startButton.Name = StringTable.GetString(0x8532);
            this.startButton.Size = new System.Drawing.Size(0x65, 0x19);
            this.startButton.TabIndex = 20;
            this.startButton.Text = StringTable.GetString(0x854D);
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new EventHandler(this.StartButton_Click);
            this.stopButton.BackColor = Color.Transparent;
            this.stopButton.HoverColor = Color.FromArgb(30, 30, 30);
            this.stopButton.HoverImage = null;
            this.stopButton.Enabled = false;
            this.stopButton.FlatAppearance.BorderColor = Color.White;
            this.stopButton.FlatAppearance.BorderSize = 3;
            this.stopButton.FlatStyle = FlatStyle.Flat;
            this.stopButton.Font = new System.Drawing.Font(StringTable.GetString(0x9d2), 8.25f);
            this.stopButton.Location = new Point(0xea, 40);
            this.stopButton.Name = StringTable.GetString(0x855C);
            this.stopButton.Size = new System.Drawing.Size(0x63, 0x19);
            this.stopButton.TabIndex = 20;
            this.stopButton.Text = StringTable.GetString(0x8575);
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new EventHandler(this.StopButton_Click);
            this.nextButton.BackColor = Color.Transparent;
            this.nextButton.HoverColor = Color.FromArgb(30, 30, 30);
            this.nextButton.HoverImage = null;
            this.nextButton.FlatAppearance.BorderColor = Color.White;
            this.nextButton.FlatAppearance.BorderSize = 3;
            this.nextButton.FlatStyle = FlatStyle.Flat;
            this.nextButton.Font = new System.Drawing.Font(StringTable.GetString(0x9d2), 8.25f);
            this.nextButton.Location = new Point(0x80, 40);
            this.nextButton.Name = StringTable.GetString(0x857E);
            this.nextButton.Size = new System.Drawing.Size(0x65, 0x19);
            this.nextButton.TabIndex = 0x25;
            this.nextButton.Text = StringTable.GetString(0x8593);
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new EventHandler(this.NextButton_Click);
            this.levelTable.BackColor = Color.Transparent;
            this.levelTable.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.levelTable.ColumnCount = 3;
            this.levelTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40f));
            this.levelTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130f));
            this.levelTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 101f));
            this.levelTable.Controls.Add(this.levelHeaderLabel, 2, 0);
            this.levelTable.Controls.Add(this.statusHeaderLabel, 1, 0);
            this.levelTable.Controls.Add(this.channelHeaderLabel, 0, 0);
            this.levelTable.Location = new Point(0x26, 0x51);
            this.levelTable.Margin = new System.Windows.Forms.Padding(0);
            this.levelTable.Name = StringTable.GetString(0x859C);
            this.levelTable.RowCount = 9;
            this.levelTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            this.levelTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            this.levelTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            this.levelTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            this.levelTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            this.levelTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            this.levelTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            this.levelTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            this.levelTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            this.levelTable.Size = new System.Drawing.Size(0x10a, 0xbd);
            this.levelTable.TabIndex = 0x26;
            this.levelHeaderLabel.Anchor = AnchorStyles.None;
            this.levelHeaderLabel.AutoSize = true;
            this.levelHeaderLabel.Location = new Point(0xcf, 4);
            this.levelHeaderLabel.Name = StringTable.GetString(0x1EED);
            this.levelHeaderLabel.Size = new System.Drawing.Size(0x21, 13);
            this.levelHeaderLabel.TabIndex = 0x29;
            this.levelHeaderLabel.Text = StringTable.GetString(0x85B3);
            this.levelHeaderLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.statusHeaderLabel.Anchor = AnchorStyles.None;
            this.statusHeaderLabel.AutoSize = true;
            this.statusHeaderLabel.Location = new Point(0x58, 4);
            this.statusHeaderLabel.Name = StringTable.GetString(0x9FC);
            this.statusHeaderLabel.Size = new System.Drawing.Size(0x25, 13);
            this.statusHeaderLabel.TabIndex = 40;
            this.statusHeaderLabel.Text = StringTable.GetString(0x8129);
            this.statusHeaderLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.channelHeaderLabel.Anchor = AnchorStyles.None;
            this.channelHeaderLabel.AutoSize = true;
            this.channelHeaderLabel.Location = new Point(8, 4);
            this.channelHeaderLabel.Name = StringTable.GetString(0xAC6);
            this.channelHeaderLabel.Size = new System.Drawing.Size(0x1a, 13);
            this.channelHeaderLabel.TabIndex = 0x27;
            this.channelHeaderLabel.Text = StringTable.GetString(0x682);
            this.channelHeaderLabel.TextAlign = ContentAlignment.MiddleCenter;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x266, 0x1cd);
            base.Name = StringTable.GetString(0x85BE);
            this.Text = StringTable.GetString(0x85F3);
            this.CanvasPanel.ResumeLayout(false);
            this.CanvasPanel.PerformLayout();
            this.levelTable.ResumeLayout(false);
            this.levelTable.PerformLayout();
            base.ResumeLayout(false);
        }

        private void HighlightRow(int channel, bool active, bool inRange)
        {
            // Each cell is found by a name prefix plus the channel index. Exceptions below are
            // swallowed, so a missing cell leaves the row partly updated rather than failing the
            // caller.
            Control[] numberCells = this.levelTable.Controls.Find(StringTable.GetString(0x82F2) + channel, true);
            Control[] statusCells = this.levelTable.Controls.Find(StringTable.GetString(0x8290) + channel, true);
            Control[] levelPanels = this.levelTable.Controls.Find(StringTable.GetString(0x82EF) + channel, true);
            Control[] levelCells = this.levelTable.Controls.Find(StringTable.GetString(0x82CE) + channel, true);
            try
            {
                if (active)
                {
                    numberCells[0].BackColor = Color.Blue;
                    numberCells[0].ForeColor = Color.White;
                    statusCells[0].Text = StringTable.GetString(0x82F7);
                    statusCells[0].BackColor = Color.Blue;
                    statusCells[0].ForeColor = Color.White;
                    levelPanels[0].BackColor = Color.Blue;
                    levelCells[0].ForeColor = Color.White;
                }
                else
                {
                    numberCells[0].BackColor = Color.White;
                    numberCells[0].ForeColor = Color.FromArgb(0x56, 0x56, 0x56);
                    if (inRange)
                    {
                        statusCells[0].Text = StringTable.GetString(0x829D);
                    }
                    else
                    {
                        statusCells[0].Text = StringTable.GetString(0x830C);
                    }
                    statusCells[0].BackColor = Color.White;
                    statusCells[0].ForeColor = Color.FromArgb(0x56, 0x56, 0x56);
                    levelPanels[0].BackColor = Color.Transparent;
                    levelCells[0].ForeColor = Color.FromArgb(0x56, 0x56, 0x56);
                }
            }
            catch
            {
            }
        }

        private void StartButton_Click(object sender, EventArgs e)
        {
            this.stopButton.Enabled = true;
            // Every click starts a new thread. The static mutex makes it wait for any worker still
            // running.
            Thread thread = new Thread(new ThreadStart(this.MeasureLevel));
            thread.Start();
        }

        private void StopButton_Click(object sender, EventArgs e)
        {
            // Only asks the worker to stop. Use the DoEvents loop seen elsewhere to wait for it to
            // finish.
            stopRequested = true;
            this.stopButton.Enabled = false;
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            this.nextButton.Enabled = false;
            if (this.stopButton.Enabled)
            {
                this.StopButton_Click(sender, e);
                while (stopRequested)
                {
                    Application.DoEvents();
                }
            }
            // Advances round-robin. With 5 channels, channel index 4 goes to 5, which wraps to 0.
            this.currentChannel++;
            if (this.currentChannel == this.channelCount)
            {
                this.currentChannel = 0;
            }
            // Starts measuring the new channel at once. Next is disabled during the wait so it
            // cannot be re-entered through DoEvents.
            this.StartButton_Click(sender, e);
            this.nextButton.Enabled = true;
        }

        private void ClearRows()
        {
            // Keeps only the three header labels and removes every channel row from an earlier
            // GetMode call.
            while (this.levelTable.Controls.Count != 3)
            {
                this.levelTable.Controls.RemoveAt(3);
            }
        }

        private void CreateRows()
        {
            // Next is only useful when there are at least two channels to cycle through.
            this.nextButton.Visible = this.channelCount > 1;
            for (int i = 0; i < this.channelCount; i++)
            {
                Label numberLabel = new Label();
                numberLabel.Name = StringTable.GetString(0x82AA) + i;
                numberLabel.Text = (i + 1).ToString();
                // Each row adds three controls in order: number, status, then a panel holding the
                // level text and arrow. The table places them across its three columns in that
                // order.
                this.levelTable.Controls.Add(numberLabel);
                numberLabel.Dock = DockStyle.Fill;
                numberLabel.TextAlign = ContentAlignment.MiddleCenter;
                numberLabel.Margin = System.Windows.Forms.Padding.Empty;
                Label statusLabel = new Label();
                statusLabel.Name = StringTable.GetString(0x8129) + i;
                statusLabel.Text = StringTable.GetString(0x82AF);
                this.levelTable.Controls.Add(statusLabel);
                statusLabel.Dock = DockStyle.Fill;
                statusLabel.TextAlign = ContentAlignment.MiddleLeft;
                statusLabel.Margin = System.Windows.Forms.Padding.Empty;
                Label levelLabel = new Label();
                levelLabel.Name = StringTable.GetString(0x82CE) + i;
                levelLabel.Text = StringTable.GetString(0x82D9);
                levelLabel.Dock = DockStyle.Left;
                levelLabel.Width = 0x2b;
                levelLabel.TextAlign = ContentAlignment.MiddleLeft;
                PictureBox arrowBox = new PictureBox();
                arrowBox.Name = StringTable.GetString(0x82E4) + i;
                arrowBox.Width = 0x21;
                arrowBox.Height = 14;
                arrowBox.Dock = DockStyle.Left;
                arrowBox.BackColor = Color.Transparent;
                arrowBox.BackgroundImageLayout = ImageLayout.Center;
                Panel levelPanel = new Panel();
                levelPanel.Name = StringTable.GetString(0x82EF) + i;
                levelPanel.Dock = DockStyle.Fill;
                levelPanel.Margin = System.Windows.Forms.Padding.Empty;
                levelPanel.Controls.Add(arrowBox);
                levelPanel.Controls.Add(levelLabel);
                // Puts the arrow 10 pixels to the right of the level label inside the panel.
                arrowBox.Left = levelLabel.Right + 10;
                this.levelTable.Controls.Add(levelPanel);
            }
            this.levelTable.Refresh();
        }
    }
}
