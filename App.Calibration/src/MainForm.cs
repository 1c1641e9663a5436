using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanteno.MultEQ4;

namespace App.Calibration
{
    /// <summary>
    /// The wizard's window. It hosts one screen at a time in its client area, shows the screen's
    /// title and subtitle, and walks the screens with Back and Next.
    /// </summary>
    public class MainForm : Form
    {
        private readonly ScreenOptions options;
        private readonly List<BaseForm> screens = new List<BaseForm>();
        private int current = -1;

        private Label titleLabel;
        private Label subtitleLabel;
        private Panel screenPanel;
        private Panel buttonPanel;
        private FlatButton backButton;
        private FlatButton nextButton;

        public MainForm() : this(new ScreenOptions())
        {
        }

        public MainForm(ScreenOptions options)
        {
            this.options = options;
            InitializeComponent();

            // The screens in the order of MultEQProScreen; the level check follows the microphone
            // choice, both ahead of the measurement.
            screens.Add(new LoginScreen(this, options));
            screens.Add(new DeviceSelectionPage(this, options));
            screens.Add(new ZoneConfigurationScreen(this, options));
            screens.Add(new ZoneSelectionScreen(this, options));
            screens.Add(new RoomSizePage(this, options));
            screens.Add(new CalibrationInputScreen(this, options));
            screens.Add(new MicrophoneSelectionPage(this, options));
            screens.Add(new MicCalibrationStep(this, options));
            screens.Add(new CalibrationForm(this, options));
            screens.Add(new SpeakerDelayScreen(this, options));
            screens.Add(new FilterSelectionScreen(this, options));
            screens.Add(new MessageScreen(this, options));

            ShowScreen(0, 1);
        }

        public ScreenOptions Options
        {
            get { return options; }
        }

        /// <summary>The screen shown now.</summary>
        public BaseForm CurrentScreen
        {
            get { return current < 0 ? null : screens[current]; }
        }

        private void InitializeComponent()
        {
            this.titleLabel = new Label();
            this.subtitleLabel = new Label();
            this.screenPanel = new Panel();
            this.buttonPanel = new Panel();
            this.backButton = new FlatButton();
            this.nextButton = new FlatButton();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();

            this.titleLabel.Dock = DockStyle.Top;
            this.titleLabel.Font = new Font(FontFamily.GenericSansSerif, 14f);
            this.titleLabel.ForeColor = Color.FromArgb(86, 86, 86);
            this.titleLabel.Size = new Size(480, 32);
            this.titleLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.subtitleLabel.Dock = DockStyle.Top;
            this.subtitleLabel.Font = new Font(FontFamily.GenericSansSerif, 9f);
            this.subtitleLabel.ForeColor = Color.FromArgb(86, 86, 86);
            this.subtitleLabel.Size = new Size(480, 20);

            this.screenPanel.BackColor = Color.White;
            this.screenPanel.Dock = DockStyle.Fill;

            this.backButton.Location = new Point(280, 8);
            this.backButton.Size = new Size(88, 26);
            this.backButton.Text = "<";
            this.backButton.Click += new EventHandler(this.BackButton_Click);

            this.nextButton.Location = new Point(376, 8);
            this.nextButton.Size = new Size(88, 26);
            this.nextButton.Text = ">";
            this.nextButton.Click += new EventHandler(this.NextButton_Click);

            this.buttonPanel.Dock = DockStyle.Bottom;
            this.buttonPanel.Size = new Size(480, 42);
            this.buttonPanel.Controls.Add(this.backButton);
            this.buttonPanel.Controls.Add(this.nextButton);

            this.BackColor = Color.White;
            this.ClientSize = new Size(480, 460);
            this.Controls.Add(this.screenPanel);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.subtitleLabel);
            this.Controls.Add(this.titleLabel);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>The screens are the window's own: they go with it.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (BaseForm screen in screens)
                {
                    screen.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Navigation called by the screens
        public void DisableNextButton()
        {
            nextButton.Enabled = false;
        }

        public void DisableBackButton()
        {
            backButton.Enabled = false;
        }

        public void EnableBackButton()
        {
            backButton.Enabled = current > 0;
        }

        public void DisableNavigation()
        {
            nextButton.Enabled = false;
            backButton.Enabled = false;
        }

        public void EnableNavigation()
        {
            nextButton.Enabled = true;
            backButton.Enabled = current > 0;
        }
        #endregion

        /// <summary>
        /// Next: the screen commits its page and may refuse; then it is left and the next screen
        /// that is not skipped is entered.
        /// </summary>
        public bool GoNext()
        {
            BaseForm screen = CurrentScreen;
            if (!screen.CanNavigateBack())
            {
                return false;
            }

            screen.OnExit();

            if (current == screens.Count - 1)
            {
                Close();
                return true;
            }

            ShowScreen(current + 1, 1);
            return true;
        }

        /// <summary>Back: the screen is left and the previous screen that is not skipped entered.</summary>
        public void GoBack()
        {
            if (current <= 0)
            {
                return;
            }

            CurrentScreen.OnExit();
            ShowScreen(current - 1, -1);
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            GoNext();
        }

        private void BackButton_Click(object sender, EventArgs e)
        {
            GoBack();
        }

        /// <summary>
        /// Shows the screen at index, or the first one after it in the given direction that is
        /// shown: a screen the device skips, one with nothing to do (not IsAutoAdvance) or one
        /// whose mode is Extended is passed by through CanSkip.
        /// </summary>
        private void ShowScreen(int index, int direction)
        {
            while (index > 0 && index < screens.Count - 1)
            {
                BaseForm candidate = screens[index];
                if (!IsSkipped(candidate.GetScreen()) && candidate.IsAutoAdvance)
                {
                    break;
                }

                candidate.CanSkip();
                index += direction;
            }

            BaseForm screen = screens[index];
            BaseForm.ScreenMode mode = screen.GetMode();
            if (mode == BaseForm.ScreenMode.Extended && index > 0 && index < screens.Count - 1)
            {
                screen.CanSkip();
                ShowScreen(index + direction, direction);
                return;
            }

            current = index;
            Panel canvas = screen.GetCanvasPanel();
            screenPanel.Controls.Clear();
            canvas.Dock = DockStyle.Fill;
            screenPanel.Controls.Add(canvas);

            titleLabel.Text = screen.GetTitle();
            string subtitle = screen.GetSubtitle();
            // Some screens name a picture or help file instead of a subtitle; those are not text.
            subtitleLabel.Text = subtitle != null && Path.HasExtension(subtitle) && subtitle.IndexOf(' ') < 0 ? string.Empty : subtitle;

            backButton.Visible = !screen.IsKioskMode;
            backButton.Enabled = index > 0;
            // Alternate: the screen is not ready to go on yet; it enables Next itself.
            nextButton.Enabled = mode != BaseForm.ScreenMode.Alternate;

            screen.OnEnter();
        }

        /// <summary>True when the device leaves the screen out and does not ask for it.</summary>
        private bool IsSkipped(MultEQProScreen screen)
        {
            IMultEQDevice device = options.Device;
            if (device == null)
            {
                return false;
            }

            MultEQProScreen[] skip = device.GetScreensToSkip();
            MultEQProScreen[] show = device.GetScreensToShow();
            return skip != null && skip.Contains(screen) && (show == null || !show.Contains(screen));
        }
    }
}
