/*
 * Runs a calibration or measurement job on a background delegate while reporting progress and
 * cancellation through the status-service interface this form implements. It also lets the user
 * choose EQ, dynamic EQ, dynamic volume, output mode and speaker-table options, and the change
 * handlers write these into Context.DefaultValues. GetMode prepares the screen on each entry: it
 * either resets every control from the defaults when ChangeTracker.mResetPending is set, or
 * restores the choices that CanSkip or CanNavigateBack saved into ChangeTracker. OnRunClick and
 * OnStartClick lock the UI and start the job, and OnCalibrationCompleted moves back to the UI
 * thread to re-enable it and re-send the option state. While isUpdatingUi or
 * mCBtwoSpeakerConfigActive is set, handlers adjust controls without writing settings back. OnExit
 * cancels a running job and pumps messages until the completion clears mExitPending.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace App.Calibration
{
    /// <summary>
    /// Calibration screen: runs the measurement and lets the user pick the correction options.
    /// </summary>
    public class CalibrationForm : BaseForm, Lanteno.MultEQ4.StatusService
    {
        /// <summary>
        /// Number of channels already finished; NextChannel adds one, and UpdateStatus adds it to
        /// the current channel's fraction to place the progress bar.
        /// </summary>
        private int mNumChanPercent;

        /// <summary>
        /// Set by OnCancelClick or by an exception from the background job, read by the job through
        /// IsCancelled, and cleared again at the end of OnCalibrationCompleted.
        /// </summary>
        protected bool isCancelled;
        /// <summary>
        /// True for a measurement started by OnStartClick and false for a calibration started by
        /// OnRunClick; completion uses it to decide which buttons come back and whether reports
        /// include details.
        /// </summary>
        protected bool isRunning;
        /// <summary>
        /// Once a calibration finishes without being cancelled this stays true, which keeps
        /// runButton disabled after later runs; GetMode's reset branch clears it.
        /// </summary>
        protected bool isStopping;
        /// <summary>
        /// While true, the radio and combo handlers still update enabled states but do not write to
        /// Context.DefaultValues or raise the dynamic EQ event; GetMode sets it before changing
        /// controls in code.
        /// </summary>
        protected bool isUpdatingUi;
        /// <summary>
        /// Number of dynamic volume profiles loaded into mSpeakerConfigLowpassCombo; it decides
        /// whether combo index 1 means Medium (more than two profiles) or Heavy.
        /// </summary>
        protected int profileCount;

        private FlatButton mDynVolButton;
        protected FlatButton startButton;
        private FlatButton mMeasureButton;
        private ProgressBar mProgressBar;
        private FlatButton mSetupDoneButton;
        protected FlatButton cancelButton;
        protected FlatButton runButton;
        private Label mStatusLabel;
        private FlatButton mTestButton;
        private EqCurveForm mEqCurveForm;
        private TextBox mDisplayTextBox;
        private FlatButton mNoiseActButton;
        private String mDefaultDisplayText;
        /// <summary>
        /// Taken from Context.DefaultValues in GetMode's reset branch; when it is null the dynamic
        /// EQ row is hidden, dynamic volume is hidden too, and the handlers skip all dynamic EQ
        /// work.
        /// </summary>
        private EventHandler mDynVolEventHandler;
        private TableLayoutPanel mMainTLPanel;
        private Label mDynVolTableLbl;
        private Label mEqLbl;
        private Label mDynVolLevelLbl;
        private Label mDynVolLbl;
        private Label mOnHeaderLbl;
        private Label mOffHeaderLbl;
        private Label mOutputModeLbl;
        private ChoiceComboBox mSpeakerConfigHighpassCombo;
        private ChoiceComboBox mSpeakerConfigLowpassCombo;
        private Label label1;
        private Label mSpeakerConfigLowpassLbl;
        private RadioButton mEqOnRadioButton;
        private RadioButton mOutputModeOnRadioButton;
        private RadioButton mDynVolLateNightRadioButton;
        private RadioButton mDynVolLimRadioButton;
        private RadioButton mEqOffRadioButton;
        private RadioButton mDynVolLateExpLFRadioButton;
        private RadioButton mDynVolOffRadioButton;
        private RadioButton mOutputModeOffRadioButton;
        private TableLayoutPanel mHeaderPanel;
        private TableLayoutPanel mDynVolExpLELFPanel;
        private TableLayoutPanel mEqPanel;
        private TableLayoutPanel mOutputModePanel;
        private TableLayoutPanel mNumOfSpeakersPanel;
        private RadioButton mNumOfSpeakersFiveRadioButton;
        private RadioButton mNumOfSpeakersSevenRadioButton;
        private Label mNumSpeakersLbl;
        private TableLayoutPanel mDynVolLimTableTablePanel;
        private ChoiceComboBox mDynVolTableCombo;
        private Label mDynVolTableInfoLbl;
        private TableLayoutPanel mDynVolLimTablePanel;

        /// <summary>
        /// When true, the dynamic volume row starts disabled after a reset, and EqOn_CheckedChanged
        /// enables it; a Late Exp LF choice then disables dynamic volume only when EQ is off.
        /// </summary>
        private bool mDynVolIndependent;
        /// <summary>
        /// Set by OnExit under mLock and cleared by OnCalibrationCompleted under the same lock;
        /// OnExit keeps pumping messages until it turns false.
        /// </summary>
        private bool mExitPending;
        /// <summary>
        /// Raised while the speaker-table controls are set from stored defaults, so their handlers
        /// return without writing the same values back.
        /// </summary>
        private bool mCBtwoSpeakerConfigActive;

        /// <summary>
        /// Used only to get a desktop window handle, so the constructor can read the screen DPI.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int GetDesktopWindow();

        /// <summary>
        /// Denominator of the progress bar in channel units; it is replaced by
        /// Context.GetNumSpeakerPercentages() before each job starts.
        /// </summary>
        private int mCancelPercentage = 8;
        /// <summary>
        /// Copied from Context.DefaultValues.mCanContinue on reset; completion disables the host's
        /// Next button again when it is false.
        /// </summary>
        private bool mNextAllowed = true;
        /// <summary>
        /// Makes OnExit's check-and-cancel atomic with the completion's clearing of cancelButton
        /// and mExitPending.
        /// </summary>
        private object mLock = new object();

        #region CTOR

        // Default ctor -- don't use this!!!
        private CalibrationForm()
            :
            base(null, null)
        {
            InitializeComponent();
        }

        public CalibrationForm(MainForm host,
                               ScreenOptions options)
            : base(host, options)
        {
            InitializeComponent();
            // Keeps the designer placeholder text, so mDisplayTextBox_Enter and
            // mSetupDoneButton_Click can tell whether the user has typed a message.
            mDefaultDisplayText = mDisplayTextBox.Text;

            // When the desktop's horizontal DPI is not 96 (for example 120, giving a factor of
            // 1.25), the form is switched to AutoSize so it can grow to fit the scaled controls.
            Graphics g = Graphics.FromHwnd(new IntPtr(GetDesktopWindow()));

            if (g != null)
            {
                if (g.DpiX != 96.0f)
                {
                    float dpiScalingFactor = g.DpiX / 96.0f;

                    if (dpiScalingFactor != 1.0f)
                    {
                        AutoSize = true;
                    }
                }
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Radio pairs placed in the same TableLayoutPanel form one exclusive group, so checking
        /// one unchecks its partner and both CheckedChanged handlers fire. For this reason the
        /// handlers test their own Checked state first. The seven entries of mDynVolTableCombo map
        /// to table selections 1 through 7.
        /// </summary>
        private void InitializeComponent()
        {
            this.mDynVolButton = new App.Calibration.FlatButton();
            this.startButton = new App.Calibration.FlatButton();
            this.mMeasureButton = new App.Calibration.FlatButton();
            this.mProgressBar = new System.Windows.Forms.ProgressBar();
            this.mSetupDoneButton = new App.Calibration.FlatButton();
            this.cancelButton = new App.Calibration.FlatButton();
            this.runButton = new App.Calibration.FlatButton();
            this.mStatusLabel = new System.Windows.Forms.Label();
            this.mTestButton = new App.Calibration.FlatButton();
            this.mDisplayTextBox = new System.Windows.Forms.TextBox();
            this.mNoiseActButton = new App.Calibration.FlatButton();
            this.mMainTLPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mNumOfSpeakersPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mNumOfSpeakersFiveRadioButton = new System.Windows.Forms.RadioButton();
            this.mNumOfSpeakersSevenRadioButton = new System.Windows.Forms.RadioButton();
            this.mNumSpeakersLbl = new System.Windows.Forms.Label();
            this.mOutputModePanel = new System.Windows.Forms.TableLayoutPanel();
            this.mOutputModeOnRadioButton = new System.Windows.Forms.RadioButton();
            this.mOutputModeOffRadioButton = new System.Windows.Forms.RadioButton();
            this.mOutputModeLbl = new System.Windows.Forms.Label();
            this.mDynVolExpLELFPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mDynVolLateExpLFRadioButton = new System.Windows.Forms.RadioButton();
            this.mDynVolLateNightRadioButton = new System.Windows.Forms.RadioButton();
            this.mDynVolLevelLbl = new System.Windows.Forms.Label();
            this.mSpeakerConfigHighpassCombo = new App.Calibration.ChoiceComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.mDynVolLimTablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.mDynVolLimRadioButton = new System.Windows.Forms.RadioButton();
            this.mDynVolOffRadioButton = new System.Windows.Forms.RadioButton();
            this.mDynVolLbl = new System.Windows.Forms.Label();
            this.mSpeakerConfigLowpassCombo = new App.Calibration.ChoiceComboBox();
            this.mSpeakerConfigLowpassLbl = new System.Windows.Forms.Label();
            this.mHeaderPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mOnHeaderLbl = new System.Windows.Forms.Label();
            this.mOffHeaderLbl = new System.Windows.Forms.Label();
            this.mEqPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mEqOnRadioButton = new System.Windows.Forms.RadioButton();
            this.mEqOffRadioButton = new System.Windows.Forms.RadioButton();
            this.mEqLbl = new System.Windows.Forms.Label();
            this.mDynVolTableLbl = new System.Windows.Forms.Label();
            this.mDynVolLimTableTablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.mDynVolTableCombo = new App.Calibration.ChoiceComboBox();
            this.mDynVolTableInfoLbl = new System.Windows.Forms.Label();
            this.CanvasPanel.SuspendLayout();
            this.mMainTLPanel.SuspendLayout();
            this.mNumOfSpeakersPanel.SuspendLayout();
            this.mOutputModePanel.SuspendLayout();
            this.mDynVolExpLELFPanel.SuspendLayout();
            this.mDynVolLimTablePanel.SuspendLayout();
            this.mHeaderPanel.SuspendLayout();
            this.mEqPanel.SuspendLayout();
            this.mDynVolLimTableTablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CanvasPanel
            // 
            this.CanvasPanel.Controls.Add(this.mMainTLPanel);
            this.CanvasPanel.Controls.Add(this.mStatusLabel);
            this.CanvasPanel.Controls.Add(this.mDynVolButton);
            this.CanvasPanel.Controls.Add(this.startButton);
            this.CanvasPanel.Controls.Add(this.mMeasureButton);
            this.CanvasPanel.Controls.Add(this.mProgressBar);
            this.CanvasPanel.Controls.Add(this.mSetupDoneButton);
            this.CanvasPanel.Controls.Add(this.cancelButton);
            this.CanvasPanel.Controls.Add(this.runButton);
            this.CanvasPanel.Controls.Add(this.mNoiseActButton);
            this.CanvasPanel.Controls.Add(this.mTestButton);
            this.CanvasPanel.Size = new System.Drawing.Size(464, 337);
            // 
            // mDynVolButton
            // 
            this.mDynVolButton.BackColor = System.Drawing.Color.Transparent;
            this.mDynVolButton.PressedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.mDynVolButton.ButtonImage = null;
            this.mDynVolButton.Enabled = false;
            this.mDynVolButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.mDynVolButton.FlatAppearance.BorderSize = 3;
            this.mDynVolButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mDynVolButton.Location = new System.Drawing.Point(156, 130);
            this.mDynVolButton.Name = "mDynVolButton";
            this.mDynVolButton.Size = new System.Drawing.Size(120, 23);
            this.mDynVolButton.TabIndex = 14;
            this.mDynVolButton.Text = "Dynamic Volume";
            this.mDynVolButton.UseVisualStyleBackColor = false;
            this.mDynVolButton.Visible = false;
            this.mDynVolButton.Click += new System.EventHandler(this.mDynVolButton_Click);
            // 
            // startButton
            // 
            this.startButton.BackColor = System.Drawing.Color.Transparent;
            this.startButton.PressedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.startButton.ButtonImage = null;
            this.startButton.Enabled = false;
            this.startButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.startButton.FlatAppearance.BorderSize = 3;
            this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.startButton.Location = new System.Drawing.Point(225, 1);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(204, 23);
            this.startButton.TabIndex = 1;
            this.startButton.Text = "Advanced Setup";
            this.startButton.UseVisualStyleBackColor = false;
            this.startButton.Click += new System.EventHandler(this.OnStartClick);
            // 
            // mMeasureButton
            // 
            this.mMeasureButton.BackColor = System.Drawing.Color.Transparent;
            this.mMeasureButton.PressedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.mMeasureButton.ButtonImage = null;
            this.mMeasureButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.mMeasureButton.FlatAppearance.BorderSize = 3;
            this.mMeasureButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mMeasureButton.Location = new System.Drawing.Point(309, 130);
            this.mMeasureButton.Name = "mMeasureButton";
            this.mMeasureButton.Size = new System.Drawing.Size(120, 24);
            this.mMeasureButton.TabIndex = 8;
            this.mMeasureButton.Text = "Calibrate";
            this.mMeasureButton.UseVisualStyleBackColor = false;
            this.mMeasureButton.Visible = false;
            // 
            // mProgressBar
            // 
            this.mProgressBar.ForeColor = System.Drawing.Color.Silver;
            this.mProgressBar.Location = new System.Drawing.Point(4, 39);
            this.mProgressBar.Name = "mProgressBar";
            this.mProgressBar.Size = new System.Drawing.Size(425, 24);
            this.mProgressBar.Step = 100;
            this.mProgressBar.TabIndex = 2;
            // 
            // mSetupDoneButton
            // 
            this.mSetupDoneButton.BackColor = System.Drawing.Color.Transparent;
            this.mSetupDoneButton.PressedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.mSetupDoneButton.ButtonImage = null;
            this.mSetupDoneButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.mSetupDoneButton.FlatAppearance.BorderSize = 3;
            this.mSetupDoneButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mSetupDoneButton.Location = new System.Drawing.Point(309, 100);
            this.mSetupDoneButton.Name = "mSetupDoneButton";
            this.mSetupDoneButton.Size = new System.Drawing.Size(120, 23);
            this.mSetupDoneButton.TabIndex = 11;
            this.mSetupDoneButton.Text = "Save and Exit";
            this.mSetupDoneButton.UseVisualStyleBackColor = false;
            this.mSetupDoneButton.Visible = false;
            this.mSetupDoneButton.Click += new System.EventHandler(this.mSetupDoneButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.Color.Transparent;
            this.cancelButton.PressedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.cancelButton.ButtonImage = null;
            this.cancelButton.Enabled = false;
            this.cancelButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.cancelButton.FlatAppearance.BorderSize = 3;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(309, 69);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(120, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // runButton
            // 
            this.runButton.BackColor = System.Drawing.Color.Transparent;
            this.runButton.PressedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.runButton.ButtonImage = null;
            this.runButton.Enabled = false;
            this.runButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.runButton.FlatAppearance.BorderSize = 3;
            this.runButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.runButton.Location = new System.Drawing.Point(4, 1);
            this.runButton.Name = "runButton";
            this.runButton.Size = new System.Drawing.Size(177, 23);
            this.runButton.TabIndex = 0;
            this.runButton.Text = "Calibrate Sub";
            this.runButton.UseVisualStyleBackColor = false;
            this.runButton.Click += new System.EventHandler(this.OnRunClick);
            // 
            // mStatusLabel
            // 
            this.mStatusLabel.Location = new System.Drawing.Point(0, 68);
            this.mStatusLabel.Name = "mStatusLabel";
            this.mStatusLabel.Size = new System.Drawing.Size(264, 23);
            this.mStatusLabel.TabIndex = 3;
            this.mStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mTestButton
            // 
            this.mTestButton.BackColor = System.Drawing.Color.White;
            this.mTestButton.PressedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.mTestButton.ButtonImage = null;
            this.mTestButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.mTestButton.FlatAppearance.BorderSize = 3;
            this.mTestButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mTestButton.Location = new System.Drawing.Point(4, 100);
            this.mTestButton.Name = "mTestButton";
            this.mTestButton.Size = new System.Drawing.Size(120, 23);
            this.mTestButton.TabIndex = 9;
            this.mTestButton.Text = "Advanced Test";
            this.mTestButton.UseVisualStyleBackColor = false;
            this.mTestButton.Click += new System.EventHandler(this.mTestButton_Click);
            // 
            // mDisplayTextBox
            // 
            this.mDisplayTextBox.AcceptsReturn = true;
            this.mDisplayTextBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mDisplayTextBox.BackColor = System.Drawing.SystemColors.Info;
            this.mDisplayTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mDisplayTextBox.Location = new System.Drawing.Point(253, 7);
            this.mDisplayTextBox.Multiline = true;
            this.mDisplayTextBox.Name = "mDisplayTextBox";
            this.mMainTLPanel.SetRowSpan(this.mDisplayTextBox, 3);
            this.mDisplayTextBox.Size = new System.Drawing.Size(188, 50);
            this.mDisplayTextBox.TabIndex = 12;
            this.mDisplayTextBox.Text = "Message Area:";
            this.mDisplayTextBox.Visible = false;
            this.mDisplayTextBox.Enter += new System.EventHandler(this.mDisplayTextBox_Enter);
            // 
            // mNoiseActButton
            // 
            this.mNoiseActButton.BackColor = System.Drawing.Color.White;
            this.mNoiseActButton.PressedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.mNoiseActButton.ButtonImage = null;
            this.mNoiseActButton.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.mNoiseActButton.FlatAppearance.BorderSize = 3;
            this.mNoiseActButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mNoiseActButton.Location = new System.Drawing.Point(156, 100);
            this.mNoiseActButton.Name = "mNoiseActButton";
            this.mNoiseActButton.Size = new System.Drawing.Size(120, 23);
            this.mNoiseActButton.TabIndex = 10;
            this.mNoiseActButton.Text = "Noise Act";
            this.mNoiseActButton.UseVisualStyleBackColor = false;
            this.mNoiseActButton.Visible = false;
            this.mNoiseActButton.Click += new System.EventHandler(this.mNoiseActButton_Click);
            // 
            // mMainTLPanel
            // 
            this.mMainTLPanel.ColumnCount = 3;
            this.mMainTLPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.mMainTLPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.mMainTLPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mMainTLPanel.Controls.Add(this.mNumOfSpeakersPanel, 0, 6);
            this.mMainTLPanel.Controls.Add(this.mOutputModePanel, 0, 5);
            this.mMainTLPanel.Controls.Add(this.mDynVolExpLELFPanel, 0, 3);
            this.mMainTLPanel.Controls.Add(this.mDynVolLimTablePanel, 0, 4);
            this.mMainTLPanel.Controls.Add(this.mHeaderPanel, 0, 1);
            this.mMainTLPanel.Controls.Add(this.mEqPanel, 0, 2);
            this.mMainTLPanel.Controls.Add(this.mDynVolTableLbl, 0, 0);
            this.mMainTLPanel.Controls.Add(this.mDisplayTextBox, 2, 0);
            this.mMainTLPanel.Controls.Add(this.mDynVolLimTableTablePanel, 2, 6);
            this.mMainTLPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mMainTLPanel.Location = new System.Drawing.Point(0, 171);
            this.mMainTLPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mMainTLPanel.Name = "mMainTLPanel";
            this.mMainTLPanel.RowCount = 7;
            this.mMainTLPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.mMainTLPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.mMainTLPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 26.47059F));
            this.mMainTLPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 24.5098F));
            this.mMainTLPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25.23364F));
            this.mMainTLPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 24.29906F));
            this.mMainTLPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.mMainTLPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.mMainTLPanel.Size = new System.Drawing.Size(464, 166);
            this.mMainTLPanel.TabIndex = 16;
            // 
            // mNumOfSpeakersPanel
            // 
            this.mNumOfSpeakersPanel.ColumnCount = 4;
            this.mMainTLPanel.SetColumnSpan(this.mNumOfSpeakersPanel, 2);
            this.mNumOfSpeakersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.mNumOfSpeakersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mNumOfSpeakersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mNumOfSpeakersPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.mNumOfSpeakersPanel.Controls.Add(this.mNumOfSpeakersFiveRadioButton, 1, 0);
            this.mNumOfSpeakersPanel.Controls.Add(this.mNumOfSpeakersSevenRadioButton, 2, 0);
            this.mNumOfSpeakersPanel.Controls.Add(this.mNumSpeakersLbl, 0, 0);
            this.mNumOfSpeakersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mNumOfSpeakersPanel.Location = new System.Drawing.Point(0, 141);
            this.mNumOfSpeakersPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mNumOfSpeakersPanel.Name = "mNumOfSpeakersPanel";
            this.mNumOfSpeakersPanel.RowCount = 1;
            this.mNumOfSpeakersPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mNumOfSpeakersPanel.Size = new System.Drawing.Size(230, 25);
            this.mNumOfSpeakersPanel.TabIndex = 22;
            this.mNumOfSpeakersPanel.Visible = false;
            // 
            // mNumOfSpeakersFiveRadioButton
            // 
            this.mNumOfSpeakersFiveRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mNumOfSpeakersFiveRadioButton.AutoSize = true;
            this.mNumOfSpeakersFiveRadioButton.Checked = true;
            this.mNumOfSpeakersFiveRadioButton.Location = new System.Drawing.Point(155, 6);
            this.mNumOfSpeakersFiveRadioButton.Name = "mNumOfSpeakersFiveRadioButton";
            this.mNumOfSpeakersFiveRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mNumOfSpeakersFiveRadioButton.TabIndex = 35;
            this.mNumOfSpeakersFiveRadioButton.TabStop = true;
            this.mNumOfSpeakersFiveRadioButton.UseVisualStyleBackColor = true;
            this.mNumOfSpeakersFiveRadioButton.CheckedChanged += new System.EventHandler(this.DynVolTableDirect_CheckedChanged);
            // 
            // mNumOfSpeakersSevenRadioButton
            // 
            this.mNumOfSpeakersSevenRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mNumOfSpeakersSevenRadioButton.AutoSize = true;
            this.mNumOfSpeakersSevenRadioButton.Location = new System.Drawing.Point(200, 6);
            this.mNumOfSpeakersSevenRadioButton.Name = "mNumOfSpeakersSevenRadioButton";
            this.mNumOfSpeakersSevenRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mNumOfSpeakersSevenRadioButton.TabIndex = 39;
            this.mNumOfSpeakersSevenRadioButton.UseVisualStyleBackColor = true;
            this.mNumOfSpeakersSevenRadioButton.CheckedChanged += new System.EventHandler(this.DynVolTableDirectPlusSub_CheckedChanged);
            // 
            // mNumSpeakersLbl
            // 
            this.mNumSpeakersLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mNumSpeakersLbl.AutoSize = true;
            this.mNumSpeakersLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mNumSpeakersLbl.Location = new System.Drawing.Point(4, 2);
            this.mNumSpeakersLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.mNumSpeakersLbl.Name = "mNumSpeakersLbl";
            this.mNumSpeakersLbl.Size = new System.Drawing.Size(33, 16);
            this.mNumSpeakersLbl.TabIndex = 27;
            this.mNumSpeakersLbl.Text = "Max.";
            // 
            // mOutputModePanel
            // 
            this.mOutputModePanel.ColumnCount = 3;
            this.mMainTLPanel.SetColumnSpan(this.mOutputModePanel, 2);
            this.mOutputModePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.mOutputModePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mOutputModePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mOutputModePanel.Controls.Add(this.mOutputModeOnRadioButton, 1, 0);
            this.mOutputModePanel.Controls.Add(this.mOutputModeOffRadioButton, 2, 0);
            this.mOutputModePanel.Controls.Add(this.mOutputModeLbl, 0, 0);
            this.mOutputModePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mOutputModePanel.Location = new System.Drawing.Point(0, 116);
            this.mOutputModePanel.Margin = new System.Windows.Forms.Padding(0);
            this.mOutputModePanel.Name = "mOutputModePanel";
            this.mOutputModePanel.RowCount = 1;
            this.mOutputModePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mOutputModePanel.Size = new System.Drawing.Size(230, 25);
            this.mOutputModePanel.TabIndex = 18;
            // 
            // mOutputModeOnRadioButton
            // 
            this.mOutputModeOnRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mOutputModeOnRadioButton.AutoSize = true;
            this.mOutputModeOnRadioButton.Checked = true;
            this.mOutputModeOnRadioButton.Location = new System.Drawing.Point(155, 6);
            this.mOutputModeOnRadioButton.Name = "mOutputModeOnRadioButton";
            this.mOutputModeOnRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mOutputModeOnRadioButton.TabIndex = 35;
            this.mOutputModeOnRadioButton.TabStop = true;
            this.mOutputModeOnRadioButton.UseVisualStyleBackColor = true;
            this.mOutputModeOnRadioButton.CheckedChanged += new System.EventHandler(this.OutputModeOn_CheckedChanged);
            // 
            // mOutputModeOffRadioButton
            // 
            this.mOutputModeOffRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mOutputModeOffRadioButton.AutoSize = true;
            this.mOutputModeOffRadioButton.Location = new System.Drawing.Point(200, 6);
            this.mOutputModeOffRadioButton.Name = "mOutputModeOffRadioButton";
            this.mOutputModeOffRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mOutputModeOffRadioButton.TabIndex = 39;
            this.mOutputModeOffRadioButton.UseVisualStyleBackColor = true;
            this.mOutputModeOffRadioButton.CheckedChanged += new System.EventHandler(this.OutputModeOff_CheckedChanged);
            // 
            // mOutputModeLbl
            // 
            this.mOutputModeLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mOutputModeLbl.AutoSize = true;
            this.mOutputModeLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mOutputModeLbl.Location = new System.Drawing.Point(4, 2);
            this.mOutputModeLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.mOutputModeLbl.Name = "mOutputModeLbl";
            this.mOutputModeLbl.Size = new System.Drawing.Size(35, 16);
            this.mOutputModeLbl.TabIndex = 27;
            this.mOutputModeLbl.Text = StringTable.GetString(6979);
            // 
            // mDynVolExpLELFPanel
            // 
            this.mDynVolExpLELFPanel.ColumnCount = 5;
            this.mMainTLPanel.SetColumnSpan(this.mDynVolExpLELFPanel, 4);
            this.mDynVolExpLELFPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.mDynVolExpLELFPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mDynVolExpLELFPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mDynVolExpLELFPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mDynVolExpLELFPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mDynVolExpLELFPanel.Controls.Add(this.mDynVolLateExpLFRadioButton, 2, 0);
            this.mDynVolExpLELFPanel.Controls.Add(this.mDynVolLateNightRadioButton, 1, 0);
            this.mDynVolExpLELFPanel.Controls.Add(this.mDynVolLevelLbl, 0, 0);
            this.mDynVolExpLELFPanel.Controls.Add(this.mSpeakerConfigHighpassCombo, 3, 0);
            this.mDynVolExpLELFPanel.Controls.Add(this.label1, 4, 0);
            this.mDynVolExpLELFPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDynVolExpLELFPanel.Location = new System.Drawing.Point(0, 65);
            this.mDynVolExpLELFPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mDynVolExpLELFPanel.Name = "mDynVolExpLELFPanel";
            this.mDynVolExpLELFPanel.RowCount = 1;
            this.mDynVolExpLELFPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mDynVolExpLELFPanel.Size = new System.Drawing.Size(464, 25);
            this.mDynVolExpLELFPanel.TabIndex = 17;
            // 
            // mDynVolLateExpLFRadioButton
            // 
            this.mDynVolLateExpLFRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mDynVolLateExpLFRadioButton.AutoSize = true;
            this.mDynVolLateExpLFRadioButton.Location = new System.Drawing.Point(200, 6);
            this.mDynVolLateExpLFRadioButton.Name = "mDynVolLateExpLFRadioButton";
            this.mDynVolLateExpLFRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mDynVolLateExpLFRadioButton.TabIndex = 37;
            this.mDynVolLateExpLFRadioButton.UseVisualStyleBackColor = true;
            this.mDynVolLateExpLFRadioButton.CheckedChanged += new System.EventHandler(this.DynVolLateExpLF_CheckedChanged);
            // 
            // mDynVolLateNightRadioButton
            // 
            this.mDynVolLateNightRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mDynVolLateNightRadioButton.AutoSize = true;
            this.mDynVolLateNightRadioButton.Checked = true;
            this.mDynVolLateNightRadioButton.Location = new System.Drawing.Point(155, 6);
            this.mDynVolLateNightRadioButton.Name = "mDynVolLateNightRadioButton";
            this.mDynVolLateNightRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mDynVolLateNightRadioButton.TabIndex = 33;
            this.mDynVolLateNightRadioButton.TabStop = true;
            this.mDynVolLateNightRadioButton.UseVisualStyleBackColor = true;
            this.mDynVolLateNightRadioButton.CheckedChanged += new System.EventHandler(this.DynVolTableLateExpIntel_CheckedChanged);
            // 
            // mDynVolLevelLbl
            // 
            this.mDynVolLevelLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mDynVolLevelLbl.AutoSize = true;
            this.mDynVolLevelLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mDynVolLevelLbl.Location = new System.Drawing.Point(4, 2);
            this.mDynVolLevelLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.mDynVolLevelLbl.Name = "mDynVolLevelLbl";
            this.mDynVolLevelLbl.Size = new System.Drawing.Size(85, 16);
            this.mDynVolLevelLbl.TabIndex = 23;
            this.mDynVolLevelLbl.Text = "Dynamic Eq";
            // 
            // mSpeakerConfigHighpassCombo
            // 
            this.mSpeakerConfigHighpassCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mSpeakerConfigHighpassCombo.FormattingEnabled = true;
            this.mSpeakerConfigHighpassCombo.Items.AddRange(new object[] {
            StringTable.GetString(7065),
            StringTable.GetString(7074),
            StringTable.GetString(7085),
            StringTable.GetString(7098)});
            this.mSpeakerConfigHighpassCombo.Location = new System.Drawing.Point(233, 3);
            this.mSpeakerConfigHighpassCombo.Name = "mSpeakerConfigHighpassCombo";
            this.mSpeakerConfigHighpassCombo.Size = new System.Drawing.Size(93, 21);
            this.mSpeakerConfigHighpassCombo.TabIndex = 28;
            this.mSpeakerConfigHighpassCombo.SelectedIndexChanged += new System.EventHandler(this.SpeakerConfigHighpassCombo_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(333, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 13);
            this.label1.TabIndex = 30;
            this.label1.Text = "Dynamic EQ reference";
            // 
            // mDynVolLimTablePanel
            // 
            this.mDynVolLimTablePanel.ColumnCount = 5;
            this.mMainTLPanel.SetColumnSpan(this.mDynVolLimTablePanel, 4);
            this.mDynVolLimTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.mDynVolLimTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mDynVolLimTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mDynVolLimTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mDynVolLimTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mDynVolLimTablePanel.Controls.Add(this.mDynVolLimRadioButton, 1, 0);
            this.mDynVolLimTablePanel.Controls.Add(this.mDynVolOffRadioButton, 2, 0);
            this.mDynVolLimTablePanel.Controls.Add(this.mDynVolLbl, 0, 0);
            this.mDynVolLimTablePanel.Controls.Add(this.mSpeakerConfigLowpassCombo, 3, 0);
            this.mDynVolLimTablePanel.Controls.Add(this.mSpeakerConfigLowpassLbl, 4, 0);
            this.mDynVolLimTablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDynVolLimTablePanel.Location = new System.Drawing.Point(0, 90);
            this.mDynVolLimTablePanel.Margin = new System.Windows.Forms.Padding(0);
            this.mDynVolLimTablePanel.Name = "mDynVolLimTablePanel";
            this.mDynVolLimTablePanel.RowCount = 1;
            this.mDynVolLimTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mDynVolLimTablePanel.Size = new System.Drawing.Size(464, 26);
            this.mDynVolLimTablePanel.TabIndex = 17;
            // 
            // mDynVolLimRadioButton
            // 
            this.mDynVolLimRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mDynVolLimRadioButton.AutoSize = true;
            this.mDynVolLimRadioButton.Location = new System.Drawing.Point(155, 6);
            this.mDynVolLimRadioButton.Name = "mDynVolLimRadioButton";
            this.mDynVolLimRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mDynVolLimRadioButton.TabIndex = 34;
            this.mDynVolLimRadioButton.TabStop = true;
            this.mDynVolLimRadioButton.UseVisualStyleBackColor = true;
            this.mDynVolLimRadioButton.CheckedChanged += new System.EventHandler(this.DynVolLim_CheckedChanged);
            // 
            // mDynVolOffRadioButton
            // 
            this.mDynVolOffRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mDynVolOffRadioButton.AutoSize = true;
            this.mDynVolOffRadioButton.Checked = true;
            this.mDynVolOffRadioButton.Location = new System.Drawing.Point(200, 6);
            this.mDynVolOffRadioButton.Name = "mDynVolOffRadioButton";
            this.mDynVolOffRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mDynVolOffRadioButton.TabIndex = 38;
            this.mDynVolOffRadioButton.TabStop = true;
            this.mDynVolOffRadioButton.UseVisualStyleBackColor = true;
            this.mDynVolOffRadioButton.CheckedChanged += new System.EventHandler(this.DynVolOff_CheckedChanged);
            // 
            // mDynVolLbl
            // 
            this.mDynVolLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mDynVolLbl.AutoSize = true;
            this.mDynVolLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mDynVolLbl.Location = new System.Drawing.Point(4, 3);
            this.mDynVolLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.mDynVolLbl.Name = "mDynVolLbl";
            this.mDynVolLbl.Size = new System.Drawing.Size(115, 16);
            this.mDynVolLbl.TabIndex = 24;
            this.mDynVolLbl.Text = StringTable.GetString(7277);
            // 
            // mSpeakerConfigLowpassCombo
            // 
            this.mSpeakerConfigLowpassCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mSpeakerConfigLowpassCombo.FormattingEnabled = true;
            this.mSpeakerConfigLowpassCombo.Location = new System.Drawing.Point(233, 3);
            this.mSpeakerConfigLowpassCombo.Name = "mSpeakerConfigLowpassCombo";
            this.mSpeakerConfigLowpassCombo.Size = new System.Drawing.Size(93, 21);
            this.mSpeakerConfigLowpassCombo.TabIndex = 29;
            this.mSpeakerConfigLowpassCombo.SelectedIndexChanged += new System.EventHandler(this.SpeakerConfigLowpassCombo_SelectedIndexChanged);
            // 
            // mSpeakerConfigLowpassLbl
            // 
            this.mSpeakerConfigLowpassLbl.AutoSize = true;
            this.mSpeakerConfigLowpassLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mSpeakerConfigLowpassLbl.Location = new System.Drawing.Point(333, 0);
            this.mSpeakerConfigLowpassLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.mSpeakerConfigLowpassLbl.Name = "mSpeakerConfigLowpassLbl";
            this.mSpeakerConfigLowpassLbl.Size = new System.Drawing.Size(38, 13);
            this.mSpeakerConfigLowpassLbl.TabIndex = 31;
            this.mSpeakerConfigLowpassLbl.Text = StringTable.GetString(7370);
            // 
            // mHeaderPanel
            // 
            this.mHeaderPanel.ColumnCount = 3;
            this.mMainTLPanel.SetColumnSpan(this.mHeaderPanel, 2);
            this.mHeaderPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.mHeaderPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mHeaderPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mHeaderPanel.Controls.Add(this.mOnHeaderLbl, 1, 0);
            this.mHeaderPanel.Controls.Add(this.mOffHeaderLbl, 2, 0);
            this.mHeaderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mHeaderPanel.Location = new System.Drawing.Point(0, 19);
            this.mHeaderPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mHeaderPanel.Name = "mHeaderPanel";
            this.mHeaderPanel.RowCount = 1;
            this.mHeaderPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mHeaderPanel.Size = new System.Drawing.Size(230, 19);
            this.mHeaderPanel.TabIndex = 18;
            // 
            // mOnHeaderLbl
            // 
            this.mOnHeaderLbl.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mOnHeaderLbl.AutoSize = true;
            this.mOnHeaderLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mOnHeaderLbl.Location = new System.Drawing.Point(151, 0);
            this.mOnHeaderLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.mOnHeaderLbl.Name = "mOnHeaderLbl";
            this.mOnHeaderLbl.Size = new System.Drawing.Size(22, 14);
            this.mOnHeaderLbl.TabIndex = 25;
            this.mOnHeaderLbl.Text = StringTable.GetString(7403);
            // 
            // mOffHeaderLbl
            // 
            this.mOffHeaderLbl.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mOffHeaderLbl.AutoSize = true;
            this.mOffHeaderLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mOffHeaderLbl.Location = new System.Drawing.Point(194, 0);
            this.mOffHeaderLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.mOffHeaderLbl.Name = "mOffHeaderLbl";
            this.mOffHeaderLbl.Size = new System.Drawing.Size(27, 14);
            this.mOffHeaderLbl.TabIndex = 26;
            this.mOffHeaderLbl.Text = StringTable.GetString(7421);
            // 
            // mEqPanel
            // 
            this.mEqPanel.ColumnCount = 3;
            this.mMainTLPanel.SetColumnSpan(this.mEqPanel, 2);
            this.mEqPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.mEqPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mEqPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.mEqPanel.Controls.Add(this.mEqOnRadioButton, 1, 0);
            this.mEqPanel.Controls.Add(this.mEqOffRadioButton, 2, 0);
            this.mEqPanel.Controls.Add(this.mEqLbl, 0, 0);
            this.mEqPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mEqPanel.Location = new System.Drawing.Point(0, 38);
            this.mEqPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mEqPanel.Name = "mEqPanel";
            this.mEqPanel.RowCount = 1;
            this.mEqPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mEqPanel.Size = new System.Drawing.Size(230, 27);
            this.mEqPanel.TabIndex = 17;
            // 
            // mEqOnRadioButton
            // 
            this.mEqOnRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mEqOnRadioButton.AutoSize = true;
            this.mEqOnRadioButton.Checked = true;
            this.mEqOnRadioButton.Location = new System.Drawing.Point(155, 7);
            this.mEqOnRadioButton.Name = "mEqOnRadioButton";
            this.mEqOnRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mEqOnRadioButton.TabIndex = 32;
            this.mEqOnRadioButton.TabStop = true;
            this.mEqOnRadioButton.UseVisualStyleBackColor = true;
            this.mEqOnRadioButton.CheckedChanged += new System.EventHandler(this.EqOn_CheckedChanged);
            // 
            // mEqOffRadioButton
            // 
            this.mEqOffRadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.mEqOffRadioButton.AutoSize = true;
            this.mEqOffRadioButton.Location = new System.Drawing.Point(200, 7);
            this.mEqOffRadioButton.Name = "mEqOffRadioButton";
            this.mEqOffRadioButton.Size = new System.Drawing.Size(14, 13);
            this.mEqOffRadioButton.TabIndex = 36;
            this.mEqOffRadioButton.UseVisualStyleBackColor = true;
            this.mEqOffRadioButton.CheckedChanged += new System.EventHandler(this.EqOff_CheckedChanged);
            // 
            // mEqLbl
            // 
            this.mEqLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mEqLbl.AutoSize = true;
            this.mEqLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mEqLbl.Location = new System.Drawing.Point(4, 3);
            this.mEqLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.mEqLbl.Name = "mEqLbl";
            this.mEqLbl.Size = new System.Drawing.Size(53, 16);
            this.mEqLbl.TabIndex = 22;
            this.mEqLbl.Text = StringTable.GetString(7486);
            // 
            // mDynVolTableLbl
            // 
            this.mDynVolTableLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mDynVolTableLbl.AutoSize = true;
            this.mMainTLPanel.SetColumnSpan(this.mDynVolTableLbl, 2);
            this.mDynVolTableLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mDynVolTableLbl.Location = new System.Drawing.Point(4, 0);
            this.mDynVolTableLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 4);
            this.mDynVolTableLbl.Name = "mDynVolTableLbl";
            this.mDynVolTableLbl.Size = new System.Drawing.Size(163, 15);
            this.mDynVolTableLbl.TabIndex = 21;
            this.mDynVolTableLbl.Text = "Dynamic Volume Type";
            // 
            // mDynVolLimTableTablePanel
            // 
            this.mDynVolLimTableTablePanel.ColumnCount = 2;
            this.mDynVolLimTableTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 43.42105F));
            this.mDynVolLimTableTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 56.57895F));
            this.mDynVolLimTableTablePanel.Controls.Add(this.mDynVolTableCombo, 0, 0);
            this.mDynVolLimTableTablePanel.Controls.Add(this.mDynVolTableInfoLbl, 1, 0);
            this.mDynVolLimTableTablePanel.Location = new System.Drawing.Point(230, 141);
            this.mDynVolLimTableTablePanel.Margin = new System.Windows.Forms.Padding(0);
            this.mDynVolLimTableTablePanel.Name = "mDynVolLimTableTablePanel";
            this.mDynVolLimTableTablePanel.RowCount = 1;
            this.mDynVolLimTableTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.mDynVolLimTableTablePanel.Size = new System.Drawing.Size(228, 25);
            this.mDynVolLimTableTablePanel.TabIndex = 23;
            // 
            // mDynVolTableCombo
            // 
            this.mDynVolTableCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mDynVolTableCombo.FormattingEnabled = true;
            this.mDynVolTableCombo.Items.AddRange(new object[] {
            "L/R",
            "L/R x 1/2",
            "L/R x 1/3",
            "L/R x 2/3",
            "L/R x 1/4",
            "L/R x 3/4",
            "L/R x 1/8"});
            this.mDynVolTableCombo.Location = new System.Drawing.Point(3, 3);
            this.mDynVolTableCombo.Name = "mDynVolTableCombo";
            this.mDynVolTableCombo.Size = new System.Drawing.Size(92, 21);
            this.mDynVolTableCombo.TabIndex = 21;
            this.mDynVolTableCombo.Visible = false;
            this.mDynVolTableCombo.SelectedIndexChanged += new System.EventHandler(this.DynVolTableCombo_SelectedIndexChanged);
            // 
            // mDynVolTableInfoLbl
            // 
            this.mDynVolTableInfoLbl.AutoSize = true;
            this.mDynVolTableInfoLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))));
            this.mDynVolTableInfoLbl.Location = new System.Drawing.Point(101, 0);
            this.mDynVolTableInfoLbl.Name = "mDynVolTableInfoLbl";
            this.mDynVolTableInfoLbl.Size = new System.Drawing.Size(124, 13);
            this.mDynVolTableInfoLbl.TabIndex = 22;
            this.mDynVolTableInfoLbl.Text = StringTable.GetString(7626);
            this.mDynVolTableInfoLbl.Visible = false;
            // 
            // CalibrationForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 337);
            this.Name = "MultEQProScreen";
            this.CanvasPanel.ResumeLayout(false);
            this.mMainTLPanel.ResumeLayout(false);
            this.mMainTLPanel.PerformLayout();
            this.mNumOfSpeakersPanel.ResumeLayout(false);
            this.mNumOfSpeakersPanel.PerformLayout();
            this.mOutputModePanel.ResumeLayout(false);
            this.mOutputModePanel.PerformLayout();
            this.mDynVolExpLELFPanel.ResumeLayout(false);
            this.mDynVolExpLELFPanel.PerformLayout();
            this.mDynVolLimTablePanel.ResumeLayout(false);
            this.mDynVolLimTablePanel.PerformLayout();
            this.mHeaderPanel.ResumeLayout(false);
            this.mHeaderPanel.PerformLayout();
            this.mEqPanel.ResumeLayout(false);
            this.mEqPanel.PerformLayout();
            this.mDynVolLimTableTablePanel.ResumeLayout(false);
            this.mDynVolLimTableTablePanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region BaseForm Overrides

        /// <summary>
        /// Get the screen heading.
        /// </summary>
        public override string GetTitle()
        {
            return "  MultEQ-Pro";
        }

        public override string GetSubtitle()
        {
            return StringTable.GetString(35690);
        }

        /// <summary>
        /// Tells the host which wizard step this form represents.
        /// </summary>
        public override Lanteno.MultEQ4.MultEQProScreen GetScreen()
        {
            return Lanteno.MultEQ4.MultEQProScreen.Measurement;
        }

        /// <summary>
        /// Restore the selections the user made before leaving the screen.
        /// </summary>
        private void RestoreSelections()
        {
            // Called only from GetMode while isUpdatingUi is true, so the CheckedChanged events
            // raised here change enabled states but do not write settings.
            if (Context.DefaultValues.mEqEnabled)
            {
                mEqOnRadioButton.Checked = true;
            }
            else
            {
                mEqOffRadioButton.Checked = true;
            }

            // Dynamic volume comes back on only when the feature exists and the user had it on
            // when leaving the screen.
            if (Context.DefaultValues.mDynVolEnable && ChangeTracker.mDynVolOnChecked)
            {
                mDynVolLimRadioButton.Checked = true;
            }
            else
            {
                mDynVolOffRadioButton.Checked = true;
            }

            // The dynamic EQ row exists only with a handler; otherwise the Late Exp LF position is
            // selected.
            if (mDynVolEventHandler != null && ChangeTracker.mDynEqOnChecked)
            {
                mDynVolLateNightRadioButton.Checked = true;
            }
            else
            {
                mDynVolLateExpLFRadioButton.Checked = true;
            }

            if (Context.DefaultValues.mOutputModeEnable && ChangeTracker.mOutputModeOnChecked)
            {
                mOutputModeOnRadioButton.Checked = true;
            }
            else
            {
                mOutputModeOffRadioButton.Checked = true;
            }

            // The saved indices are applied only when the matching feature exists. An index of -1
            // leaves the combo with no selection.
            if (mDynVolEventHandler != null)
            {
                mSpeakerConfigHighpassCombo.SelectedIndex = ChangeTracker.mDynEqReferenceIndex;
            }

            if (Context.DefaultValues.mDynVolEnable)
            {
                mSpeakerConfigLowpassCombo.SelectedIndex = ChangeTracker.mDynVolProfileIndex;
            }

            // The stored table selection is 1-based and the combo index is 0-based; a selection of
            // 3 gives index 2, "L/R x 1/3". The guard flag stops the handlers from writing these
            // values straight back.
            if (Context.DefaultValues.mSpeakerConfigEnable)
            {
                mCBtwoSpeakerConfigActive = true;
                mNumOfSpeakersPanel.Visible = true;
                mDynVolTableCombo.Visible = true;
                mDynVolTableInfoLbl.Visible = true;

                if (Context.DefaultValues.mDynVolTableDirect)
                {
                    mNumOfSpeakersFiveRadioButton.Checked = true;
                }
                else
                {
                    mNumOfSpeakersSevenRadioButton.Checked = true;
                }

                mDynVolTableCombo.SelectedIndex =
                    Context.DefaultValues.mDynVolTableSelection - 1;

                // The return skips the code below that hides the speaker-table controls.
                mCBtwoSpeakerConfigActive = false;
                return;
            }

            mNumOfSpeakersPanel.Visible = false;
            mDynVolTableCombo.Visible = false;
            mDynVolTableInfoLbl.Visible = false;
        }

        public override ScreenMode GetMode()
        {
            isUpdatingUi = true;
            // After a reset request the options panel becomes disabled, and only
            // OnCalibrationCompleted enables it again. Until then, later visits take the final
            // branch instead of restoring selections.
            mMainTLPanel.Enabled = mMainTLPanel.Enabled && !ChangeTracker.mResetPending;

            Context.SetStatusService(this);
            startButton.Enabled = Context.mResults.mCanStart;
            mDisplayTextBox.Visible = Context.mResults.mShowMessageArea;

            // Reset branch: rebuilds captions, visibility, profiles and default radio positions
            // from Context.DefaultValues, and clears the run flags.
            if (ChangeTracker.mResetPending)
            {
                runButton.Text = "Calibrate Sub: " +
                    Context.Device.GetShortName();
                startButton.Text = "Dynamic Volume: " +
                    Context.Device.GetShortName();

                mSetupDoneButton.Visible = Context.mResults.CanSave();
                runButton.Visible = Context.DefaultValues.mCanCalibrate;
                startButton.Visible = Context.mResults.mHasMeasurements;
                startButton.Enabled = true;
                mEqPanel.Visible = Context.DefaultValues.mEqOptionEnable && Context.DefaultValues.mEqOptionVisible;
                runButton.Enabled = true;
                isStopping = false;
                isRunning = false;

                mNextAllowed = Context.DefaultValues.mCanContinue;
                if (!mNextAllowed)
                {
                    Host.DisableNextButton();
                }

                if (!Context.mResults.mHasCurves)
                {
                    mTestButton.Visible = false;
                }

                Context.SetStatusService(this);

                if (Context.mResults.mShowEqCurves)
                {
                    mNoiseActButton.Show();
                }

                // Dynamic volume is shown only when the feature is enabled and a dynamic EQ
                // handler is present.
                bool showDynVol = Context.DefaultValues.mDynVolEnable;
                mDynVolEventHandler = Context.DefaultValues.mDynamicVolumeOnOffEventHandler;
                if (mDynVolEventHandler != null)
                {
                    mDynVolExpLELFPanel.Visible = true;
                }
                else
                {
                    mDynVolExpLELFPanel.Visible = false;
                    showDynVol = false;
                }

                mDynVolLimTablePanel.Visible = showDynVol;
                if (showDynVol)
                {
                    mDynVolIndependent = Context.DefaultValues.mDynVolIndependent;
                    mDynVolLimTablePanel.Enabled = !mDynVolIndependent;

                    // The profile list is required whenever dynamic volume is shown; a null list
                    // throws. Clearing the combo first stops repeated resets from adding duplicate
                    // entries.
                    string[] profiles = Context.DefaultValues.mDynVolProfiles;
                    if (profiles != null)
                    {
                        profileCount = profiles.Length;
                        mSpeakerConfigLowpassCombo.Items.Clear();
                        for (int i = 0; i < profileCount; i++)
                        {
                            mSpeakerConfigLowpassCombo.Items.Add(profiles[i]);
                        }
                    }
                    else
                    {
                        throw new Exception(StringTable.GetString(5020));
                    }

                    // Without the reference option, the reference combo is hidden and its handler
                    // is detached, so CanSkip and CanNavigateBack also stop saving its index.
                    if (!Context.DefaultValues.mDynEqReferenceEnable)
                    {
                        mSpeakerConfigHighpassCombo.Visible = false;
                        mSpeakerConfigHighpassCombo.SelectedIndexChanged -= SpeakerConfigHighpassCombo_SelectedIndexChanged;
                        label1.Visible = false;
                    }
                }

                mOutputModePanel.Visible = Context.DefaultValues.mOutputModeEnable;

                // Puts the options in their default positions while isUpdatingUi blocks writes. An
                // index of -1 means no profile and no reference is chosen yet.
                mDynVolOffRadioButton.Checked = true;
                mDynVolLateNightRadioButton.Checked = true;
                mOutputModeOnRadioButton.Checked = true;
                mEqOnRadioButton.Checked = true;
                mSpeakerConfigLowpassCombo.SelectedIndex = -1;
                mSpeakerConfigHighpassCombo.SelectedIndex = -1;

                // Cleared so that the next entry, once the panel has been re-enabled, goes to the
                // restore branch.
                ChangeTracker.mResetPending = false;

                if (Context.DefaultValues.mSpeakerConfigEnable)
                {
                    mCBtwoSpeakerConfigActive = true;
                    mNumOfSpeakersPanel.Visible = true;
                    mDynVolTableCombo.Visible = true;
                    mDynVolTableInfoLbl.Visible = true;

                    if (Context.DefaultValues.mDynVolTableDirect)
                    {
                        mNumOfSpeakersFiveRadioButton.Checked = true;
                    }
                    else
                    {
                        mNumOfSpeakersSevenRadioButton.Checked = true;
                    }

                    mDynVolTableCombo.SelectedIndex =
                        Context.DefaultValues.mDynVolTableSelection - 1;

                    mCBtwoSpeakerConfigActive = false;
                }
                else
                {
                    mNumOfSpeakersPanel.Visible = false;
                    mDynVolTableCombo.Visible = false;
                    mDynVolTableInfoLbl.Visible = false;
                }
            }
            else if (mMainTLPanel.Enabled)
            {
                // Restore branch. The EQ handler is called directly because restoring an
                // already-checked radio raises no event, and the dependent panels' enabled state
                // still has to be recomputed.
                RestoreSelections();
                Context.SetDirty(false);
                ChangeTracker.mResetPending = false;

                if (mEqOnRadioButton.Checked)
                {
                    EqOn_CheckedChanged(null, null);
                }
                else
                {
                    EqOff_CheckedChanged(null, null);
                }

                isUpdatingUi = false;

                // Returns Alternate when a measurement can be started and Default otherwise.
                if (startButton.Enabled)
                {
                    return ScreenMode.Alternate;
                }
                return ScreenMode.Default;
            }

            // Reached when the panel is disabled, either during a job or after a reset, so the
            // controls are left as they are.
            isUpdatingUi = false;
            return ScreenMode.Alternate;
        }

        public override bool CanSkip()
        {
            // Saves the current choices for RestoreSelections and then applies the settings. The
            // reference index is saved only while its combo is visible, so a hidden combo does not
            // overwrite the stored index.
            ChangeTracker.mDynEqOnChecked = mDynVolLateNightRadioButton.Checked;
            ChangeTracker.mDynVolOnChecked = mDynVolLimRadioButton.Checked;
            ChangeTracker.mOutputModeOnChecked = mOutputModeOnRadioButton.Checked;

            if (mSpeakerConfigHighpassCombo.Visible)
            {
                ChangeTracker.mDynEqReferenceIndex = mSpeakerConfigHighpassCombo.SelectedIndex;
            }

            ChangeTracker.mDynVolProfileIndex = mSpeakerConfigLowpassCombo.SelectedIndex;

            Context.ApplySettings();
            return true;
        }

        public override bool CanNavigateBack()
        {
            // Same snapshot as CanSkip, but without applying the settings.
            ChangeTracker.mDynEqOnChecked = mDynVolLateNightRadioButton.Checked;
            ChangeTracker.mDynVolOnChecked = mDynVolLimRadioButton.Checked;
            ChangeTracker.mOutputModeOnChecked = mOutputModeOnRadioButton.Checked;

            if (mSpeakerConfigHighpassCombo.Visible)
            {
                ChangeTracker.mDynEqReferenceIndex = mSpeakerConfigHighpassCombo.SelectedIndex;
            }

            ChangeTracker.mDynVolProfileIndex = mSpeakerConfigLowpassCombo.SelectedIndex;
            return true;
        }

        public override void OnExit()
        {
            lock (mLock)
            {
                // A disabled cancel button means no job is running, so there is nothing to stop.
                if (!cancelButton.Enabled)
                {
                    return;
                }

                mExitPending = true;
                OnCancelClick(null, null);
            }

            MessageBox.Show(StringTable.GetString(22158), StringTable.GetString(22338));

            // Wait until the running calibration has stopped.
            while (mExitPending)
            {
                // DoEvents lets the OnCalibrationCompleted call posted to the UI thread run; that
                // call clears mExitPending and ends this loop.
                Application.DoEvents();
            }
        }

        #endregion

        #region StatusService

        protected void ResetProgress()
        {
            // Clears the cancel flag, the channel count, the bar and the status text, ready for
            // the next run.
            isCancelled = false;
            mNumChanPercent = 0;
            UpdateStatus(0);
            SetStatusText("");
        }

        public bool IsCancelled()
        {
            return isCancelled;
        }

        /// <summary>
        /// Called after the speaker test completes for each channel.
        /// This will advance the progress bar percentage complete by the number
        /// of updates required by the channel.
        /// </summary>
        public void NextChannel()
        {
            // Each finished channel adds one whole unit out of mCancelPercentage.
            mNumChanPercent++;
            UpdateStatus(0);
        }

        public void SetStatusText(String text)
        {
            mStatusLabel.Text = text;
        }

        /// <summary>
        /// Updates the progress bar at the bottom of confiuration 
        /// window.
        /// </summary>
        public void UpdateStatus(float percent)
        {
            // The fraction is clamped to the range 0 to 1, added to the finished channels, capped
            // at the total and scaled to the bar's range. For example, with 8 units, 3 channels
            // done, 0.5 and a Maximum of 100, the bar shows (int)(100*3.5/8) = 43.
            percent = Math.Max(0.0f, Math.Min(1.0f, percent));
            float maximum = mCancelPercentage;
            float value = percent + mNumChanPercent;
            value = Math.Min(maximum, value);
            mProgressBar.Value = (int)(mProgressBar.Maximum * value / maximum);
        }

        #endregion

        #region UI Event Handlers

        private void OnRunClick(object sender, EventArgs e)
        {
            // Locks navigation and the options before the background run; isRunning false marks
            // this as a calibration rather than a measurement.
            Host.DisableNavigation();
            isRunning = false;
            startButton.Enabled = false;
            runButton.Enabled = false;
            mMainTLPanel.Enabled = false;
            mTestButton.Enabled = false;

            // The unit total must be set before the job starts so that its progress calls use the
            // correct denominator.
            mCancelPercentage = Context.GetNumSpeakerPercentages();
            CalibrationDelegate calibration = new CalibrationDelegate(Context.Calibrate);
            // The delegate runs Context.Calibrate on a thread-pool thread. The delegate itself is
            // passed as the state, so the completion callback can call EndInvoke on it.
            calibration.BeginInvoke(new AsyncCallback(OnCalibrationCompleted), calibration);

            cancelButton.Enabled = true;
            mNoiseActButton.Enabled = false;
        }

        protected void OnStartClick(object sender, EventArgs e)
        {
            // Without earlier measurements the click does nothing, and the buttons stay as they
            // were.
            if (!Context.mResults.mHasMeasurements)
            {
                return;
            }

            isRunning = true;
            Host.DisableNavigation();
            startButton.Enabled = false;
            runButton.Enabled = false;
            mMainTLPanel.Enabled = false;
            mTestButton.Enabled = false;

            ReportGenerator report = null;
            try
            {
                // A summary report without details is written first. If it fails, the message is
                // shown and the measurement still starts.
                report = new ReportGenerator(Context);
                report.IncludeDetails = false;
                report.Generate(false);
            }
            catch (Exception ex)
            {
                string message = string.Format(StringTable.GetString(35415), ex.Message, Environment.NewLine);
                MessageBox.Show(message);
            }

            mCancelPercentage = Context.GetNumSpeakerPercentages();
            CalibrationDelegate measurement = new CalibrationDelegate(Context.Measure);
            measurement.BeginInvoke(new AsyncCallback(OnCalibrationCompleted), measurement);

            cancelButton.Enabled = true;
            mNoiseActButton.Enabled = false;
        }

        public virtual void OnCalibrationCompleted(IAsyncResult ar)
        {
            // The callback arrives on the worker thread, so it posts itself to the UI thread with
            // the same IAsyncResult and returns.
            if (InvokeRequired)
            {
                BeginInvoke(new AsyncCallback(OnCalibrationCompleted), ar);
                return;
            }

            CalibrationDelegate calibration = (CalibrationDelegate)ar.AsyncState;
            try
            {
                // EndInvoke rethrows any exception from the job, and the exception is then handled
                // as a cancellation.
                calibration.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Warning: DRC cancelled problem: " + ex.Message);
                isCancelled = true;
            }

            // After a run that was not cancelled, the options are re-enabled and re-sent. When a
            // radio is already checked, its handler is called directly, because setting Checked
            // again raises no event. Otherwise, checking the radio fires its handler.
            if (isStopping || !isCancelled)
            {
                mMainTLPanel.Enabled = true;
                mEqOnRadioButton.Checked = true;

                if (mDynVolEventHandler != null)
                {
                    if (mEqOnRadioButton.Checked)
                    {
                        if (mDynVolLateNightRadioButton.Checked)
                        {
                            DynVolTableLateExpIntel_CheckedChanged(null, null);
                        }
                        else
                        {
                            mDynVolLateNightRadioButton.Checked = true;
                        }

                        if (Context.DefaultValues.mDynVolEnable)
                        {
                            if (mDynVolOffRadioButton.Checked)
                            {
                                DynVolOff_CheckedChanged(null, null);
                            }
                            else
                            {
                                mDynVolOffRadioButton.Checked = true;
                            }
                        }
                        else
                        {
                            mDynVolOffRadioButton.Checked = true;
                        }
                    }
                    else
                    {
                        mDynVolLateExpLFRadioButton.Checked = true;
                    }
                }

                if (Context.DefaultValues.mOutputModeEnable)
                {
                    if (mOutputModeOnRadioButton.Checked)
                    {
                        OutputModeOn_CheckedChanged(null, null);
                    }
                    else
                    {
                        mOutputModeOnRadioButton.Checked = true;
                    }
                }

                if (Context.DefaultValues.mSpeakerConfigEnable)
                {
                    if (mNumOfSpeakersSevenRadioButton.Checked)
                    {
                        DynVolTableDirectPlusSub_CheckedChanged(null, null);
                    }
                    else
                    {
                        mNumOfSpeakersSevenRadioButton.Checked = true;
                    }
                }
            }

            lock (mLock)
            {
                // Done under mLock, so a waiting OnExit ends and a later OnExit sees that nothing
                // is running.
                cancelButton.Enabled = false;
                mNoiseActButton.Enabled = true;
                mExitPending = false;
            }

            mTestButton.Enabled = true;
            // Start comes back after a calibration or a cancelled measurement, and only when the
            // button is visible.
            startButton.Enabled = (!isRunning || isCancelled) && startButton.Visible;

            // For a calibration that is not cancelled, isRunning false and isCancelled false make
            // isStopping true, which disables Run. For a cancelled calibration isStopping stays
            // false and Run is re-enabled. An uncancelled measurement also leaves Run disabled.
            isStopping = isStopping || (!isRunning && !isCancelled);
            runButton.Enabled = !isStopping && isCancelled;

            // When both flags are set, the screen is marked clean and the pending reset is
            // dropped.
            if (isStopping && isCancelled)
            {
                Context.SetDirty(false);
                ChangeTracker.mResetPending = false;
            }

            Host.EnableNavigation();
            if (!mNextAllowed)
            {
                Host.DisableNextButton();
            }

            // After a calibration or a cancelled run, Back stays disabled even though navigation
            // was re-enabled.
            if (isCancelled || !isRunning)
            {
                Host.DisableBackButton();
            }

            isCancelled = false;
            ResetProgress();
        }

        private void mSetupDoneButton_Click(object sender, EventArgs e)
        {
            // The typed message is passed only when it differs from the placeholder; otherwise
            // null is passed.
            string translateError = null;

            if (mDisplayTextBox.Text != mDefaultDisplayText)
            {
                translateError = mDisplayTextBox.Text;
            }
            Context.SaveResults(translateError);
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            // Only sets the flag; the job sees it through IsCancelled, and cleanup waits for
            // OnCalibrationCompleted.
            isCancelled = true;
        }

        /// <summary>
        /// Shows the EQ curves, or a report when no curves are available.
        /// </summary>
        private void mTestButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Shows an existing curve window first, then a new EqCurveForm when curves are
                // flagged, and otherwise a report. Report errors get a formatted message, and any
                // other error shows its plain text.
                Form curveForm = Context.mResults.mCurveForm;
                if (curveForm != null)
                {
                    curveForm.Show();
                }
                else if (Context.mResults.mShowEqCurves)
                {
                    mEqCurveForm = new EqCurveForm(Context, true);
                    mEqCurveForm.Show();
                }
                else
                {
                    try
                    {
                        ReportGenerator report = new ReportGenerator(Context);
                        // Details are included unless a measurement ran and was not cancelled.
                        report.IncludeDetails = !isRunning || isCancelled;
                        report.Generate();
                    }
                    catch (Exception reportError)
                    {
                        string message = string.Format(StringTable.GetString(35601), reportError.Message, Environment.NewLine);
                        MessageBox.Show(message);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void mDynVolButton_Click(object sender, EventArgs e)
        {
        }

        private void mDisplayTextBox_Enter(object sender, EventArgs e)
        {
            // Clears the placeholder on first focus so that the user's text replaces it.
            if (mDisplayTextBox.Text == mDefaultDisplayText)
            {
                mDisplayTextBox.Text = "";
            }
        }

        private void mNoiseActButton_Click(object sender, EventArgs e)
        {
            try
            {
                ReportGenerator report = new ReportGenerator(Context);
                // Same rule as the test button: details are included when no measurement ran, or
                // when it was cancelled.
                report.IncludeDetails = isRunning ? isCancelled : true;
                report.Generate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void EqOn_CheckedChanged(object sender, EventArgs e)
        {
            // This fires on both check and uncheck, so only the newly checked side acts. If
            // writing the setting throws, the method stops before any dependent panel is enabled.
            if (mEqOnRadioButton.Checked)
            {
                try
                {
                    if (!isUpdatingUi)
                    {
                        Context.DefaultValues.mEqEnabled = true;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }

                if (mDynVolEventHandler != null)
                {
                    if (mDynVolLateNightRadioButton.Checked)
                    {
                        // Re-sends the dynamic EQ on state, which also re-checks dynamic volume
                        // and enables its row when that feature exists.
                        DynVolTableLateExpIntel_CheckedChanged(sender, e);
                    }

                    mDynVolExpLELFPanel.Enabled = true;
                    // In independent mode the dynamic volume row depends only on EQ being on, not
                    // on dynamic EQ.
                    if (mDynVolIndependent)
                    {
                        mDynVolLimTablePanel.Enabled = true;
                    }
                    mNumOfSpeakersPanel.Enabled = true;
                    mDynVolTableCombo.Enabled = true;
                }
            }
        }

        private void EqOff_CheckedChanged(object sender, EventArgs e)
        {
            if (mEqOffRadioButton.Checked)
            {
                // Moving dynamic EQ to the other radio fires DynVolLateExpLF_CheckedChanged;
                // because EQ Off is already checked, that handler disables dynamic volume.
                // Otherwise dynamic volume is disabled directly.
                if (mDynVolEventHandler != null)
                {
                    if (mDynVolLateNightRadioButton.Checked)
                    {
                        mDynVolLateExpLFRadioButton.Checked = true;
                    }
                    else
                    {
                        DisableDynamicVolume();
                    }
                }

                mDynVolExpLELFPanel.Enabled = false;
                // With EQ off, the seven-speaker choice is forced and the speaker-table controls
                // are locked.
                mNumOfSpeakersSevenRadioButton.Checked = true;
                mNumOfSpeakersPanel.Enabled = false;
                mDynVolTableCombo.Enabled = false;

                try
                {
                    if (!isUpdatingUi)
                    {
                        Context.DefaultValues.mEqEnabled = false;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void DynVolTableLateExpIntel_CheckedChanged(object sender, EventArgs e)
        {
            // Sends the on event, re-applies a checked Lim so that the mode is written again and a
            // profile is ensured, and selects reference 0 when none is chosen; that selection
            // fires the reference handler.
            if (mDynVolLateNightRadioButton.Checked)
            {
                if (!isUpdatingUi && mDynVolEventHandler != null)
                {
                    mDynVolEventHandler(sender, new Lanteno.MultEQ4.OnOffEventArg(true));
                }

                if (Context.DefaultValues.mDynVolEnable)
                {
                    if (mDynVolLimRadioButton.Checked)
                    {
                        DynVolLim_CheckedChanged(sender, e);
                    }
                    mDynVolLimTablePanel.Enabled = true;
                }

                if (mSpeakerConfigHighpassCombo.SelectedItem == null)
                {
                    mSpeakerConfigHighpassCombo.SelectedIndex = 0;
                }
            }
        }

        private void DynVolLateExpLF_CheckedChanged(object sender, EventArgs e)
        {
            if (mDynVolLateExpLFRadioButton.Checked)
            {
                if (Context.DefaultValues.mDynVolEnable)
                {
                    // Dynamic volume is switched off unless it is independent and EQ is still on.
                    if (!mDynVolIndependent || mEqOffRadioButton.Checked)
                    {
                        DisableDynamicVolume();
                    }
                }

                if (!isUpdatingUi && mDynVolEventHandler != null)
                {
                    mDynVolEventHandler(sender, new Lanteno.MultEQ4.OnOffEventArg(false));
                }
            }
        }

        private void DisableDynamicVolume()
        {
            // Checking Off fires DynVolOff_CheckedChanged, which writes mode Off unless
            // isUpdatingUi is set.
            if (mDynVolLimRadioButton.Checked)
            {
                mDynVolOffRadioButton.Checked = true;
            }
            mDynVolLimTablePanel.Enabled = false;
        }

        private void DynVolLim_CheckedChanged(object sender, EventArgs e)
        {
            // Writes mode On, then picks profile index 1 if none is chosen. That selection's
            // handler replaces On with Medium when there are more than two profiles, or Heavy when
            // there are two.
            if (mDynVolLimRadioButton.Checked)
            {
                if (!isUpdatingUi)
                {
                    Context.DefaultValues.mDynamicVolumeMode = Lanteno.MultEQ4.DynamicVolumeMode.On;
                }

                if (mSpeakerConfigLowpassCombo.SelectedItem == null)
                {
                    mSpeakerConfigLowpassCombo.SelectedIndex = 1;
                }
            }
        }

        private void DynVolOff_CheckedChanged(object sender, EventArgs e)
        {
            // Writes Off only when the Off radio is the one now checked and the UI is not being
            // set from code.
            if (!isUpdatingUi)
            {
                if (mDynVolOffRadioButton.Checked)
                {
                    Context.DefaultValues.mDynamicVolumeMode = Lanteno.MultEQ4.DynamicVolumeMode.Off;
                }
            }
        }

        private void OutputModeOn_CheckedChanged(object sender, EventArgs e)
        {
            // Writes On only for the newly checked radio and only when the user made the change.
            if (!isUpdatingUi)
            {
                if (mOutputModeOnRadioButton.Checked)
                {
                    Context.DefaultValues.mOutputMode = OutputMode.On;
                }
            }
        }

        private void OutputModeOff_CheckedChanged(object sender, EventArgs e)
        {
            // Writes Off only for the newly checked radio and only when the user made the change.
            if (!isUpdatingUi)
            {
                if (mOutputModeOffRadioButton.Checked)
                {
                    Context.DefaultValues.mOutputMode = OutputMode.Off;
                }
            }
        }

        private void SpeakerConfigHighpassCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isUpdatingUi)
            {
                return;
            }

            // Picking a reference implies dynamic EQ, so the on radio is checked first.
            if (Context.DefaultValues.mDynEqReferenceEnable)
            {
                if (mDynVolLateExpLFRadioButton.Checked)
                {
                    mDynVolLateNightRadioButton.Checked = true;
                }

                // The index maps to a level of index times 5: 0, 5, 10 or 15. An index of -1
                // leaves the stored level unchanged.
                switch (mSpeakerConfigHighpassCombo.SelectedIndex)
                {
                    case 0:
                        Context.DefaultValues.mDynEqReferenceLevel = 0f;
                        break;

                    case 1:
                        Context.DefaultValues.mDynEqReferenceLevel = 5f;
                        break;

                    case 2:
                        Context.DefaultValues.mDynEqReferenceLevel = 10f;
                        break;

                    case 3:
                        Context.DefaultValues.mDynEqReferenceLevel = 15f;
                        break;

                    default:
                        break;
                }
            }
        }

        private void SpeakerConfigLowpassCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (isUpdatingUi)
            {
                return;
            }

            // The radio button is checked before the mode is written. If it was off, its handler
            // finds a selection already present and keeps it, and the ON it writes is then
            // replaced by the chosen profile below.
            mDynVolLimRadioButton.Checked = true;

            // Index 0 is Light and index 2 is Heavy. Index 1 is Medium with more than two
            // profiles, but Heavy with two, so a two-entry list maps to Light and Heavy. Any other
            // index leaves the mode unchanged.
            switch (mSpeakerConfigLowpassCombo.SelectedIndex)
            {
                case 0:
                    Context.DefaultValues.mDynamicVolumeMode = Lanteno.MultEQ4.DynamicVolumeMode.Light;
                    break;

                case 1:
                    if (profileCount > 2)
                    {
                        Context.DefaultValues.mDynamicVolumeMode = Lanteno.MultEQ4.DynamicVolumeMode.Medium;
                    }
                    else
                    {
                        Context.DefaultValues.mDynamicVolumeMode = Lanteno.MultEQ4.DynamicVolumeMode.Heavy;
                    }
                    break;

                case 2:
                    Context.DefaultValues.mDynamicVolumeMode = Lanteno.MultEQ4.DynamicVolumeMode.Heavy;
                    break;

                default:
                    break;
            }
        }

        private void DynVolTableCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skip notification if index changed by the backend.
            if (mCBtwoSpeakerConfigActive)
            {
                return;
            }

            // Choosing a table forces the five-speaker radio, whose handler sets direct mode. The
            // selection is stored 1-based, so index 0 is stored as 1.
            mNumOfSpeakersFiveRadioButton.Checked = true;
            Context.DefaultValues.mDynVolTableSelection = mDynVolTableCombo.SelectedIndex + 1;
        }

        private void DynVolTableDirect_CheckedChanged(object sender, EventArgs e)
        {
            // Skip notification if index changed by the backend.
            if (mCBtwoSpeakerConfigActive)
            {
                return;
            }

            // Only the newly checked radio writes, so the partner's uncheck event has no effect.
            if (mNumOfSpeakersFiveRadioButton.Checked)
            {
                Context.DefaultValues.mDynVolTableDirect = true;
            }
        }

        private void DynVolTableDirectPlusSub_CheckedChanged(object sender, EventArgs e)
        {
            // Skip notification if index changed by the backend.
            if (mCBtwoSpeakerConfigActive)
            {
                return;
            }

            // Stores false for the seven-speaker choice, again only when this radio becomes
            // checked.
            if (mNumOfSpeakersSevenRadioButton.Checked)
            {
                Context.DefaultValues.mDynVolTableDirect = false;
            }
        }

        #endregion

        /// <summary>
        /// Parameterless job signature shared by Context.Calibrate and Context.Measure; its
        /// BeginInvoke and EndInvoke give the background run and its completion.
        /// </summary>
        public delegate void CalibrationDelegate();
    }
}
