/*
 * Shows a level reading in a WinForms user control, colouring a meter panel gray, green or red and
 * showing an up or down arrow by comparing the level with a target level plus or minus a
 * tolerance. The target comes from TargetLevel or, while LinkedIndicator is set, from the linked
 * indicator's LevelChanged event. A private SignalState works with the highlighted, stopped and
 * animating flags and the Armed check box to decide what UpdateDisplay draws. Toggle starts a
 * BackgroundWorker that blinks the meter red and green, and Stop ends the blinking and redraws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
namespace App.Ui
{
	public partial class SignalIndicator : UserControl
    {
        public SignalIndicator()
        {
            // Must run first, because every child control used below is created there. The
            // designer also sets Caption, which writes captionLabel.
            InitializeComponent();
            arrowUpImage = StatusIconResources.ArrowUp;
            arrowDownImage = StatusIconResources.ArrowDown;
            graySquare  = StatusIconResources.GraySquare;
            greenSquare = StatusIconResources.GreenSquare;
            redSquare = StatusIconResources.RedSquare;
            meterPanel.BackgroundImage = graySquare;
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
            // Clicks on the child controls do not reach the UserControl by themselves. These
            // handlers forward them, but only while the control is armed.
            meterPanel.Click += new System.EventHandler(Part_Click);
            levelLabel.Click += new System.EventHandler(Part_Click);
            captionLabel.Click += new System.EventHandler(Part_Click);
            // Keeps the designer position of the lower arrow (Top 175) before ArmCollapsed or
            // LinkedIndicator can move it to the check box row (Top 151). LinkedIndicator uses
            // this value to move the arrow back.
            downArrowTop = downArrowBox.Top;
        }
        private void Part_Click(object sender, EventArgs e)
        {
            if (Armed)
            {
                this.OnClick(e);
            }
        }
        Bitmap arrowUpImage;
        Bitmap arrowDownImage;
        Bitmap graySquare;
        Bitmap redSquare;
        Bitmap greenSquare;

        /// <summary>
        /// With the default numbering, Idle is 0, Locked 1, Active 2, Waiting 3 and Failed 4. The
        /// bitwise tests against Active below are therefore true for both Active and Waiting.
        /// </summary>
        enum SignalState
        {
            Idle,
            Locked,
            Active,
            Waiting,
            Failed
        }

        private SignalState state;

        public delegate void LevelChangedHandler(SignalIndicator obj, float loudness);

        private float level = 0;
        private float targetLevel = 0;
        private float tolerance = 0;

        private string caption = "";
        /// <summary>
        /// Text shown as the caption of the control.
        /// </summary>
        public string Caption {
            get { 
                return this.caption; 
            }
            set {
                caption = value;
                this.captionLabel.Text = value;
            }
        }

        /// <summary>
        /// Sets the level shown by the control.
        /// The control changes color indicating if the value is within the tolerance of the target level. 
        /// </summary>
        public float Level {
            get { 
                return this.level;
            }
            // A level above -144 marks the control Active. A lower value leaves the state
            // unchanged. LevelChanged fires before the redraw, so controls linked to this one get
            // their new target first.
            set {
                this.level = value;
                if (this.level > -144)
                {
                    state = SignalState.Active;
                }
                if (LevelChanged != null)
                {
                    LevelChanged.Invoke(this, value);
                }
                UpdateDisplay();
            }
        }

        public float Tolerance
        {
            get
            {
                return this.tolerance;
            }
            set
            {
                this.tolerance = value;
            }
        }

        /// <summary>
        /// Sets the level the current level is compared with.
        /// It cannot be set while the control is linked to another indicator.
        /// </summary>
        public float TargetLevel
        {
            set
            {
                // While linked, the target can only come from the linked indicator through
                // OnLinkedLevelChanged. A direct set throws instead of being overwritten later.
                if (this.linkedIndicator == null)
                {
                    targetLevel = value;
                    UpdateDisplay();
                }
                else
                {
                    throw new Exception(StringTable.GetString(1988));
                }
            }
        }

        /// <summary>
        /// Hides the CheckBox and moves the lower arrow into its place.
        /// A true value unchecks the CheckBox, a false value checks it.
        /// </summary>
        public bool ArmCollapsed
        {
            // Changing Checked raises ArmCheckBox_CheckedChanged, which redraws and raises
            // Activated. This happens only when the value actually differs from the current one.
            set
            {
                armCheckBox.Visible = false;
                downArrowBox.Top = armCheckBox.Top;
                if (value)
                {
                    armCheckBox.Checked = false;
                }
                else
                {
                    armCheckBox.Checked = true;
                }
            }
        }
        public bool ArmEnabled
        {
            set
            {
                armCheckBox.Enabled = value;
            }
        }

        /// <summary>
        /// Gets a bool that indicates that the control is active and the
        /// current level is within the target level +/- the tolerance.
        /// </summary>
        public bool InRange
        {
            get { 
                // Tolerance bounds are exclusive. With target -20 and tolerance 3, a level of -18
                // gives -23 < -18 < -17 and is in range, while -17 is not. A tolerance of 0 can
                // never be in range.
                if ((state & SignalState.Active) != 0)
                {
                    if (level > targetLevel -
                        tolerance && level < targetLevel +
                        tolerance)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        private SignalIndicator linkedIndicator;
        /// <summary>
        /// An indicator whose level changes are taken as the target level of this control.
        /// </summary>
        public SignalIndicator LinkedIndicator
        {
            get { 
                return this.linkedIndicator;
            }
            set {
                // The handler is created once and reused, so unsubscribing the same delegate
                // instance from the old indicator works.
                if (linkedLevelHandler == null)
                {
                    linkedLevelHandler = new LevelChangedHandler(OnLinkedLevelChanged);
                }

                if (linkedIndicator != null)
                {
                    linkedIndicator.LevelChanged -= linkedLevelHandler;
                }
                this.linkedIndicator = value;

                // The check box is shown only while linked. The lower arrow goes back to its
                // designer position below the box, or takes the box's place when unlinked.
                this.armCheckBox.Visible = (this.linkedIndicator == null) ? false : true;
                if (this.linkedIndicator != null)
                {
                    downArrowBox.Top = downArrowTop;
                }
                else
                {
                    downArrowBox.Top = armCheckBox.Top;
                }

                if (value != null)
                {
                    linkedIndicator.LevelChanged += linkedLevelHandler;
                }
            }
        }
        public bool Armed
        {
            get
            {
                return armCheckBox.Checked;
            }
            set
            {
                // Disarming grays the meter and hides the arrows at once. Arming redraws only
                // through the CheckedChanged handler, and only if the value changed.
                armCheckBox.Checked = value;
                if (!value)
                {
                    meterPanel.BackgroundImage = graySquare;
                    downArrowBox.BackgroundImage = null;
                    upArrowBox.BackgroundImage = null;
                }
            }
        }

        private bool highlighted = false;
        private bool stopRequested = false;
        private int downArrowTop = 0;
        private System.ComponentModel.BackgroundWorker worker;

        private bool animating = false;
        public bool Highlighted
        {
            get { return highlighted; }
            set
            {
                // Setting the same value again skips the redraw.
                if (value != highlighted)
                {
                    highlighted = value;
                    // Update the visual state.
                    UpdateDisplay();
                }
            }
        }

        private bool stopped = true;
        private LevelChangedHandler linkedLevelHandler;

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressChanged can still arrive after Stop. The stopped check keeps such a late
            // report from recolouring the meter. From gray or green the meter turns red, and from
            // red it turns green.
            if (!stopped)
            {
                if (meterPanel.BackgroundImage == redSquare)
                {
                    meterPanel.BackgroundImage = greenSquare;
                }
                else
                {
                    meterPanel.BackgroundImage = redSquare;
                }
            }
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker runs on a pool thread, so the label and the handlers are reached on the
            // control's own thread.
            Invoke(new MethodInvoker(delegate
            {
                // Started fires before the loop. The label shows the same text that UpdateDisplay
                // uses for non-Active states.
                RaiseStarted();
                levelLabel.Text = StringTable.GetString(1967);
            }));

            // While animating is set, UpdateDisplay leaves the label text alone so the blinking
            // run keeps its text.
            animating = true;
            // Up to 7 steps of 300 ms, about 2.1 s. stopRequested is checked after each sleep, so
            // Stop ends the run within one step, and Finished is still raised.
            for (int i = 0; i < 7; i++)
            {
                Thread.Sleep(300);
                if (stopRequested)
                    break;
                worker.ReportProgress(0);
            }
            animating = false;
            Invoke(new MethodInvoker(RaiseFinished));
        }

        public event LevelChangedHandler LevelChanged;
        public event EventHandler Activated;
        public event EventHandler Started;
        public event EventHandler Finished;

        /// <summary>
        /// Lets the next call to Toggle run whatever the current state is.
        /// </summary>
        public void Pause()
        {
            // Clearing stopRequested here lets a following Toggle start a full run even after an
            // earlier Stop.
            paused = true;
            stopRequested = false;
        }

        private bool paused = false;
        /// <summary>
        /// Starts the blinking animation of the meter.
        /// </summary>
        public void Toggle()
        {
            // Unless paused, a Toggle while Locked or Waiting is ignored. A paused Toggle clears
            // the flag and runs from any state.
            if (paused)
            {
                paused = false;
            }
            else  if (state == SignalState.Locked ||
                state == SignalState.Waiting)
            {
                return;
            }
            // Active becomes Waiting. Every other state, including Idle and Failed, becomes
            // Locked.
            if (state == SignalState.Active)
            {
                state = SignalState.Waiting;
            }
            else
            {
                state = SignalState.Locked;
            }
            stopped = false;
            // Pumps the message loop until an earlier run ends, so its Invoke calls to the UI
            // thread can complete, instead of blocking them.
            while (this.worker.IsBusy)
            {
                System.Windows.Forms.Application.DoEvents();
            }
            if (!worker.IsBusy)
            {
                // An earlier Stop must not cut the new run short.
                stopRequested = false;
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Stops the blinking animation and updates the display.
        /// </summary>
        public void Stop()
        {
            // Active and Waiting return to Active so the level stays shown. Locked, Idle and
            // Failed return to Idle.
            if (state == SignalState.Active ||
                state == SignalState.Waiting)
            {
                state = SignalState.Active;
            }
            else
            {
                state = SignalState.Idle;
            }
            animating = false;
            stopped = true;
            // Read by the worker loop, which ends early on its next step.
            stopRequested = true;
            UpdateDisplay();
        }

        private void OnLinkedLevelChanged(SignalIndicator sender, float newLevel)
        {
            // Writes the field directly, bypassing the TargetLevel setter that throws while
            // linked.
            targetLevel = newLevel;
            UpdateDisplay();
        }

        private void RaiseActivated()
        {
            if (Activated != null)
            {
                // Listeners receive null instead of EventArgs.Empty. The same holds for Started
                // and Finished.
                Activated.Invoke(this, null);
            }
        }
        private void RaiseStarted()
        {
            if (Started != null)
            {
                Started.Invoke(this, null);
            }
        }
        private void RaiseFinished()
        {
            if (Finished != null)
            {
                Finished.Invoke(this, null);
            }
        }

        /// <summary>
        /// Shows the current level in the level label.
        /// </summary>
        private void ShowLevelText()
        {
                // Formats the level with a format string and suffix from the string table.
                levelLabel.Text =
                    level.ToString(StringTable.GetString(2176)) + 
                    StringTable.GetString(2185);
            
        }

        private void UpdateDisplay()
        {
            if (highlighted)
            {
                meterPanel.BorderStyle = BorderStyle.FixedSingle;
            }
            else
            {
                meterPanel.BorderStyle = BorderStyle.None;
            }
            // The meter stays gray unless highlighted, armed and in the Active or Waiting state.
            // When all three hold, it is green if in range and red otherwise.
            if (!highlighted || !Armed ||
                (state & SignalState.Active) == 0)
            {
                meterPanel.BackgroundImage = graySquare;
            }
            else if (InRange)
            {
                meterPanel.BackgroundImage = greenSquare;
            }
            else
            {
                meterPanel.BackgroundImage = redSquare;
            }
            if (!animating)
            {
                switch(state)
                {
                    case SignalState.Active:
                        // Levels at or below -45 show a fixed string-table text instead of the
                        // number.
                        if (level > -45 )
                        {
                            ShowLevelText();
                        }
                        else
                        {
                           levelLabel.Text = StringTable.GetString(1);
                        }
                        break;
                    case SignalState.Idle:
                        levelLabel.Text = "";
                        break;
                    // Locked, Waiting and Failed all show the same text the worker shows while
                    // blinking.
                    default:
                        levelLabel.Text = StringTable.GetString(1967);
                        break;
                }
            }

            // Highlighted or Idle controls keep white text. Otherwise the text is green in range
            // and red out of range, even when disarmed.
            if (highlighted || state == SignalState.Idle)
            {
                levelLabel.ForeColor = System.Drawing.Color.White;
                captionLabel.ForeColor = System.Drawing.Color.White;
            }
            else if (InRange)
            {
                levelLabel.ForeColor = System.Drawing.Color.Green;
                captionLabel.ForeColor = System.Drawing.Color.Green;
            }
            else
            {
                levelLabel.ForeColor = System.Drawing.Color.Red;
                captionLabel.ForeColor = System.Drawing.Color.Red;
            }

            // Arrows need state exactly Active, so Waiting shows none. With target -20, tolerance
            // 3 and level -25, the test -23 > -25 holds and the up arrow shows. At level -15, the
            // test -17 < -15 holds and the down arrow shows.
            if (Armed && state ==
                SignalState.Active && targetLevel -
                tolerance > level)
            {
                upArrowBox.BackgroundImage = arrowUpImage;
                downArrowBox.BackgroundImage = null;
            }
            else if (Armed && state == 
                SignalState.Active && targetLevel + 
                tolerance < level)
            {
                upArrowBox.BackgroundImage = null;
                downArrowBox.BackgroundImage = arrowDownImage;
            }
            else
            {
                upArrowBox.BackgroundImage = null;
                downArrowBox.BackgroundImage = null;
            }
            // A stopped control never shows arrows, whatever the checks above chose.
            if (stopped)
            {
                upArrowBox.BackgroundImage = null;
                downArrowBox.BackgroundImage = null;
            }
        }

        /// <summary>
        /// Updates the image and text shown with this MeterControl.
        /// </summary>
        private void ArmCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking grays the meter directly, because UpdateDisplay alone would still apply
            // its text colours. Activated is raised on every change, in both directions.
            if (!armCheckBox.Checked)
            {
                downArrowBox.BackgroundImage = null;
                upArrowBox.BackgroundImage = null;
                meterPanel.BackgroundImage = graySquare;
            }
            else
            {
                UpdateDisplay();
            }
            RaiseActivated();
        }
    }
}
