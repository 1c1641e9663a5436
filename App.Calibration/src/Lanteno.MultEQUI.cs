/*
 * Two BaseForm screens that lay out labels and text boxes on the base CanvasPanel, taking fonts,
 * control names and fixed texts from StringTable by number. MessageScreen reports
 * CalibrationComplete and refreshes its title from the session on each GetMode call. LoginScreen
 * reports JobInformation and gathers a user name and masked password.
 */
using System.Drawing;
using System.Windows.Forms;
using Lanteno.MultEQ4;

namespace App.Calibration
{
	public class MessageScreen : BaseForm
	{
		private Label titleLabel;

		private Label subtitleLabel;

		private Label messageLabel;

		public MessageScreen(MainForm mainForm, ScreenOptions options) : base(mainForm, options)
		{
			this.InitializeComponent();
		}

		public override BaseForm.ScreenMode GetMode()
		{
			// The title is set here rather than in InitializeComponent, so it shows the session's
			// message text as of each call.
			this.titleLabel.Text = CalibrationSession.DefaultValues.MessageText;
			return BaseForm.ScreenMode.Default;
		}

		/// <summary>
		/// Docking is laid out from the last-added control back to the first, so adding the message
		/// first and the title last stacks the title on top, the subtitle under it, and lets the
		/// message fill the remaining 240 pixels.
		/// </summary>
		private void InitializeComponent()
		{
			this.titleLabel = new Label();
			this.subtitleLabel = new Label();
			this.messageLabel = new Label();
			base.CanvasPanel.SuspendLayout();
			base.SuspendLayout();
			base.CanvasPanel.Controls.Add(this.messageLabel);
			base.CanvasPanel.Controls.Add(this.subtitleLabel);
			base.CanvasPanel.Controls.Add(this.titleLabel);
			this.titleLabel.Dock = DockStyle.Top;
			this.titleLabel.Font = new Font(StringTable.GetString(2514), 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.titleLabel.ForeColor = Color.Black;
			this.titleLabel.Location = new Point(0, 0);
			this.titleLabel.Name = StringTable.GetString(2525);
			this.titleLabel.Size = new Size(464, 32);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.TextAlign = ContentAlignment.BottomCenter;
			this.subtitleLabel.Dock = DockStyle.Top;
			this.subtitleLabel.Font = new Font(StringTable.GetString(2514), 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.subtitleLabel.ForeColor = Color.Black;
			this.subtitleLabel.Location = new Point(0, 32);
			this.subtitleLabel.Name = StringTable.GetString(2556);
			this.subtitleLabel.Size = new Size(464, 32);
			this.subtitleLabel.TabIndex = 1;
			this.subtitleLabel.Text = StringTable.GetString(2569);
			this.subtitleLabel.TextAlign = ContentAlignment.TopCenter;
			this.messageLabel.Dock = DockStyle.Fill;
			this.messageLabel.Font = new Font(StringTable.GetString(2514), 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.messageLabel.ForeColor = Color.Black;
			this.messageLabel.Location = new Point(0, 64);
			this.messageLabel.Name = StringTable.GetString(2612);
			this.messageLabel.Size = new Size(464, 240);
			this.messageLabel.TabIndex = 2;
			this.messageLabel.Text = StringTable.GetString(2625);
			this.messageLabel.TextAlign = ContentAlignment.MiddleCenter;
			base.AutoScaleBaseSize = new Size(5, 13);
			base.ClientSize = new Size(464, 304);
			base.Name = StringTable.GetString(2692);
			base.CanvasPanel.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		public override bool IsKioskMode
		{
			get
			{
				return true;
			}
		}

		public override string GetTitle()
		{
			return StringTable.GetString(2717);
		}

		public override MultEQProScreen GetScreen()
		{
			return MultEQProScreen.CalibrationComplete;
		}
	}

	public sealed class LoginScreen : BaseForm
	{
		private Label userLabel;

		private Label passwordLabel;

		private Panel passwordPanel;

		private Panel userPanel;

		private TextBox userTextBox;

		private TextBox passwordTextBox;

		public LoginScreen(MainForm mainForm, ScreenOptions options) : base(mainForm, options)
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Each text box is borderless and fills a grey panel with one pixel of padding, so the
		/// panel shows as a one-pixel frame around the field.
		/// </summary>
		private void InitializeComponent()
		{
			this.userLabel = new Label();
			this.passwordLabel = new Label();
			this.passwordPanel = new Panel();
			this.passwordTextBox = new TextBox();
			this.userPanel = new Panel();
			this.userTextBox = new TextBox();
			base.CanvasPanel.SuspendLayout();
			this.passwordPanel.SuspendLayout();
			this.userPanel.SuspendLayout();
			base.SuspendLayout();
			base.CanvasPanel.Controls.Add(this.userPanel);
			base.CanvasPanel.Controls.Add(this.passwordPanel);
			base.CanvasPanel.Controls.Add(this.passwordLabel);
			base.CanvasPanel.Controls.Add(this.userLabel);
			base.CanvasPanel.Name = StringTable.GetString(1);
			base.CanvasPanel.Size = new Size(355, 232);
			base.CanvasPanel.TabIndex = 0;
			this.userLabel.Font = new Font(StringTable.GetString(2514), 10f);
			this.userLabel.ForeColor = Color.FromArgb(86, 86, 86);
			this.userLabel.Location = new Point(0, 0);
			this.userLabel.Name = StringTable.GetString(2758);
			this.userLabel.Size = new Size(168, 16);
			this.userLabel.TabIndex = 0;
			this.userLabel.Text = StringTable.GetString(2771);
			this.passwordLabel.Font = new Font(StringTable.GetString(2514), 10f);
			this.passwordLabel.ForeColor = Color.FromArgb(86, 86, 86);
			this.passwordLabel.Location = new Point(0, 64);
			this.passwordLabel.Name = StringTable.GetString(2556);
			this.passwordLabel.Size = new Size(128, 16);
			this.passwordLabel.TabIndex = 3;
			this.passwordLabel.Text = StringTable.GetString(2812);
			this.passwordPanel.BackColor = Color.FromArgb(147, 147, 147);
			this.passwordPanel.Controls.Add(this.passwordTextBox);
			this.passwordPanel.DockPadding.All = 1;
			this.passwordPanel.Location = new Point(0, 88);
			this.passwordPanel.Name = StringTable.GetString(2843);
			this.passwordPanel.Size = new Size(168, 18);
			this.passwordPanel.TabIndex = 5;
			this.passwordPanel.TabStop = true;
			this.passwordTextBox.BorderStyle = BorderStyle.None;
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Dock = DockStyle.Fill;
			this.passwordTextBox.Font = new Font(StringTable.GetString(2514), 10f);
			this.passwordTextBox.ForeColor = Color.FromArgb(86, 86, 86);
			this.passwordTextBox.Location = new Point(1, 1);
			this.passwordTextBox.Name = StringTable.GetString(2856);
			this.passwordTextBox.Size = new Size(166, 16);
			this.passwordTextBox.TabIndex = 4;
			this.passwordTextBox.Text = "";
			this.userPanel.BackColor = Color.FromArgb(147, 147, 147);
			this.userPanel.Controls.Add(this.userTextBox);
			this.userPanel.DockPadding.All = 1;
			this.userPanel.Location = new Point(0, 24);
			this.userPanel.Name = StringTable.GetString(2873);
			this.userPanel.Size = new Size(168, 18);
			this.userPanel.TabIndex = 4;
			this.userTextBox.BorderStyle = BorderStyle.None;
			this.userTextBox.Dock = DockStyle.Fill;
			this.userTextBox.Font = new Font(StringTable.GetString(2514), 10f);
			this.userTextBox.ForeColor = Color.FromArgb(86, 86, 86);
			this.userTextBox.Location = new Point(1, 1);
			this.userTextBox.Name = StringTable.GetString(2886);
			this.userTextBox.Size = new Size(166, 16);
			this.userTextBox.TabIndex = 1;
			this.userTextBox.Text = "";
			base.AutoScaleBaseSize = new Size(5, 13);
			base.ClientSize = new Size(355, 232);
			base.Name = StringTable.GetString(2911);
			base.CanvasPanel.ResumeLayout(false);
			this.passwordPanel.ResumeLayout(false);
			this.userPanel.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Always allows going back, but first hands the user and password text, even if empty, to
		/// CalibrationSession.Login, so going back from this screen is what signs in.
		/// </summary>
		public override bool CanNavigateBack()
		{
			CalibrationSession.Login(this.userTextBox.Text, this.passwordTextBox.Text);
			return true;
		}

		public override string GetTitle()
		{
			return StringTable.GetString(2936);
		}

		public override string GetSubtitle()
		{
			return StringTable.GetString(2967);
		}

		public override MultEQProScreen GetScreen()
		{
			return MultEQProScreen.JobInformation;
		}
	}
}
