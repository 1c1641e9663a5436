/*
 * Shows a borderless dialog with the app version and device details. The constructor fills the
 * value labels once InitializeComponent has built the controls. With no device, every device field
 * shows the same fallback string from StringTable.
 */
using Lanteno.MultEQ4;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Calibration
{
    public class DeviceInfoForm : Form
    {
        #region Vars

        private Label titleLabel;
        private LinkLabel websiteLinkLabel;
        private Label deviceNameLabel;
        private Label microFirmwareCaptionLabel;
        private Label dspFirmwareCaptionLabel;
        private Label hardwareVersionCaptionLabel;
        private Label serialNumberCaptionLabel;
        private Label appVersionLabel;
        private Label driverVersionLabel;
        private Label microFirmwareLabel;
        private Label dspFirmwareLabel;
        private Label hardwareVersionLabel;
        private Label serialNumberLabel;
        private FlatButton okButton;
        private Panel contentPanel;

        #endregion

        public DeviceInfoForm(string appVersion, IMultEQDevice device)
        {
            // Must run first, because the value labels do not exist until it creates them.
            this.InitializeComponent();
            this.appVersionLabel.Text = appVersion;
            // The suffix string is appended whether or not a device is present.
            this.deviceNameLabel.Text = (device != null ? device.GetName() : StringTable.GetString(38392)) + StringTable.GetString(38397);
            // Driver version is the assembly version of the device object's runtime type.
            this.driverVersionLabel.Text = ((device == null) ? StringTable.GetString(38392) : device.GetType().Assembly.GetName().Version.ToString());
            this.microFirmwareLabel.Text = (device != null ? device.GetMicroFirmwareVersion() : StringTable.GetString(38392));
            this.dspFirmwareLabel.Text = (device != null ? device.GetDSPFirmwareVersion() : StringTable.GetString(38392));
            this.hardwareVersionLabel.Text = (device != null ? device.GetHardwareVersion() : StringTable.GetString(38392));
            this.serialNumberLabel.Text = (device != null ? device.GetSerialNumber() : StringTable.GetString(38392));
        }

        #region Methods

        /// <summary>
        /// The white panel fills the form, and the one-pixel padding leaves an edge of the Control
        /// color as the only frame. The OK button returns DialogResult.OK, and the website link
        /// starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceInfoForm));
            this.titleLabel = new Label();
            this.websiteLinkLabel = new LinkLabel();
            this.deviceNameLabel = new Label();
            this.microFirmwareCaptionLabel = new Label();
            this.dspFirmwareCaptionLabel = new Label();
            this.hardwareVersionCaptionLabel = new Label();
            this.serialNumberCaptionLabel = new Label();
            this.appVersionLabel = new Label();
            this.driverVersionLabel = new Label();
            this.microFirmwareLabel = new Label();
            this.dspFirmwareLabel = new Label();
            this.hardwareVersionLabel = new Label();
            this.serialNumberLabel = new Label();
            this.contentPanel = new Panel();
            this.okButton = new FlatButton();
            this.contentPanel.SuspendLayout();
            base.SuspendLayout();
            this.titleLabel.Location = new System.Drawing.Point(16, 16);
            this.titleLabel.Name = StringTable.GetString(2758);
            this.titleLabel.Size = new System.Drawing.Size(152, 16);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = StringTable.GetString(37916);
            this.websiteLinkLabel.Location = new System.Drawing.Point(32, 216);
            this.websiteLinkLabel.Name = StringTable.GetString(14296);
            this.websiteLinkLabel.Size = new System.Drawing.Size(104, 16);
            this.websiteLinkLabel.TabIndex = 1;
            this.websiteLinkLabel.TabStop = true;
            this.websiteLinkLabel.Text = StringTable.GetString(14317);
            this.websiteLinkLabel.Visible = false;
            this.deviceNameLabel.Location = new System.Drawing.Point(16, 40);
            this.deviceNameLabel.Name = StringTable.GetString(37953);
            this.deviceNameLabel.Size = new System.Drawing.Size(176, 16);
            this.deviceNameLabel.TabIndex = 2;
            this.microFirmwareCaptionLabel.Location = new System.Drawing.Point(16, 64);
            this.microFirmwareCaptionLabel.Name = StringTable.GetString(2556);
            this.microFirmwareCaptionLabel.Size = new System.Drawing.Size(176, 16);
            this.microFirmwareCaptionLabel.TabIndex = 3;
            this.microFirmwareCaptionLabel.Text = StringTable.GetString(37988);
            this.dspFirmwareCaptionLabel.Location = new System.Drawing.Point(16, 88);
            this.dspFirmwareCaptionLabel.Name = StringTable.GetString(2612);
            this.dspFirmwareCaptionLabel.Size = new System.Drawing.Size(152, 16);
            this.dspFirmwareCaptionLabel.TabIndex = 4;
            this.dspFirmwareCaptionLabel.Text = StringTable.GetString(38053);
            this.hardwareVersionCaptionLabel.Location = new System.Drawing.Point(16, 112);
            this.hardwareVersionCaptionLabel.Name = StringTable.GetString(7917);
            this.hardwareVersionCaptionLabel.Size = new System.Drawing.Size(100, 16);
            this.hardwareVersionCaptionLabel.TabIndex = 5;
            this.hardwareVersionCaptionLabel.Text = StringTable.GetString(38094);
            this.serialNumberCaptionLabel.Location = new System.Drawing.Point(16, 136);
            this.serialNumberCaptionLabel.Name = StringTable.GetString(7994);
            this.serialNumberCaptionLabel.Size = new System.Drawing.Size(136, 16);
            this.serialNumberCaptionLabel.TabIndex = 6;
            this.serialNumberCaptionLabel.Text = StringTable.GetString(38127);
            this.appVersionLabel.Location = new System.Drawing.Point(192, 16);
            this.appVersionLabel.Name = StringTable.GetString(38172);
            this.appVersionLabel.Size = new System.Drawing.Size(88, 16);
            this.appVersionLabel.TabIndex = 7;
            this.driverVersionLabel.Location = new System.Drawing.Point(192, 40);
            this.driverVersionLabel.Name = StringTable.GetString(38199);
            this.driverVersionLabel.Size = new System.Drawing.Size(88, 16);
            this.driverVersionLabel.TabIndex = 8;
            this.microFirmwareLabel.Location = new System.Drawing.Point(192, 64);
            this.microFirmwareLabel.Name = StringTable.GetString(38226);
            this.microFirmwareLabel.Size = new System.Drawing.Size(88, 16);
            this.microFirmwareLabel.TabIndex = 9;
            this.dspFirmwareLabel.Location = new System.Drawing.Point(192, 88);
            this.dspFirmwareLabel.Name = StringTable.GetString(38251);
            this.dspFirmwareLabel.Size = new System.Drawing.Size(88, 16);
            this.dspFirmwareLabel.TabIndex = 10;
            this.hardwareVersionLabel.Location = new System.Drawing.Point(192, 112);
            this.hardwareVersionLabel.Name = StringTable.GetString(38272);
            this.hardwareVersionLabel.Size = new System.Drawing.Size(88, 16);
            this.hardwareVersionLabel.TabIndex = 11;
            this.serialNumberLabel.BorderStyle = BorderStyle.FixedSingle;
            this.serialNumberLabel.ForeColor = SystemColors.ActiveCaption;
            this.serialNumberLabel.Location = new System.Drawing.Point(158, 136);
            this.serialNumberLabel.Name = StringTable.GetString(38303);
            this.serialNumberLabel.Size = new System.Drawing.Size(122, 16);
            this.serialNumberLabel.TabIndex = 12;
            this.contentPanel.BackColor = Color.White;
            this.contentPanel.Controls.Add(this.driverVersionLabel);
            this.contentPanel.Controls.Add(this.serialNumberLabel);
            this.contentPanel.Controls.Add(this.serialNumberCaptionLabel);
            this.contentPanel.Controls.Add(this.microFirmwareCaptionLabel);
            this.contentPanel.Controls.Add(this.appVersionLabel);
            this.contentPanel.Controls.Add(this.dspFirmwareCaptionLabel);
            this.contentPanel.Controls.Add(this.hardwareVersionCaptionLabel);
            this.contentPanel.Controls.Add(this.hardwareVersionLabel);
            this.contentPanel.Controls.Add(this.dspFirmwareLabel);
            this.contentPanel.Controls.Add(this.deviceNameLabel);
            this.contentPanel.Controls.Add(this.okButton);
            this.contentPanel.Controls.Add(this.websiteLinkLabel);
            this.contentPanel.Controls.Add(this.titleLabel);
            this.contentPanel.Controls.Add(this.microFirmwareLabel);
            this.contentPanel.Dock = DockStyle.Fill;
            this.contentPanel.Location = new System.Drawing.Point(1, 1);
            this.contentPanel.Name = StringTable.GetString(1);
            this.contentPanel.Size = new System.Drawing.Size(294, 254);
            this.contentPanel.TabIndex = 14;
            this.okButton.BackColor = Color.Transparent;
            this.okButton.HoverBackColor = Color.Gray;
            this.okButton.PressedBackColor = Color.FromArgb(30, 30, 30);
            this.okButton.ButtonImage = null;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.FlatAppearance.BorderColor = Color.White;
            this.okButton.FlatAppearance.BorderSize = 3;
            this.okButton.FlatStyle = FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(195, 210);
            this.okButton.Name = StringTable.GetString(12491);
            this.okButton.Size = new System.Drawing.Size(85, 24);
            this.okButton.TabIndex = 13;
            this.okButton.Text = StringTable.GetString(14455);
            this.okButton.UseVisualStyleBackColor = false;
            base.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = SystemColors.Control;
            base.ClientSize = new System.Drawing.Size(296, 256);
            base.Controls.Add(this.contentPanel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = (Icon)resources.GetObject(StringTable.GetString(14464));
            base.Name = StringTable.GetString(38332);
            base.Padding = new Padding(1);
            this.Text = StringTable.GetString(38359);
            this.contentPanel.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        #endregion
    }
}
