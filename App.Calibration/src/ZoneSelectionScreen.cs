/*
 * Shows one radio button per zone of the context's zone-to-channel map, each followed by rows
 * listing that zone's channel numbers and names. GetMode rebuilds the panel from
 * Context.ZoneChannelMap each time it runs, and returns Extended when the map is null or has no
 * channels past the first zone. On a rebuild the previously selected zone is checked again and
 * carries the change handler, which validates the zone. CanNavigateBack finds the checked button
 * by its generated name and stores its index in Context.SelectedZone.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Lanteno.MultEQ4;

namespace App.Calibration {
    /// <summary>
    ///   This is the screen where the user can select which zone to calibrate.
    /// </summary>
    public class ZoneSelectionScreen : BaseForm {
        protected Label TitleLabel;
        protected Label SubtitleLabel;
        protected Panel ContentPanel;

        private System.ComponentModel.IContainer components;
        private int totalChannelCount = 0;  // total channel number of all zones


        /// <summary>
        ///   Constructor.
        /// </summary>
        public ZoneSelectionScreen(MainForm mainForm, ScreenOptions options)
            : base(mainForm, options) {
            InitializeComponent();
        }

        /// <summary>
        ///   Clean up resources used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        ///   Required method for Designer support. Do not modify the contents
        ///   of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.TitleLabel = new System.Windows.Forms.Label();
            this.SubtitleLabel = new System.Windows.Forms.Label();
            this.ContentPanel = new System.Windows.Forms.Panel();
            this.CanvasPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // CanvasPanel
            // 
            this.CanvasPanel.Controls.Add(this.ContentPanel);
            this.CanvasPanel.Controls.Add(this.SubtitleLabel);
            this.CanvasPanel.Controls.Add(this.TitleLabel);
            // 
            // TitleLabel
            // 
            this.TitleLabel.Location = new System.Drawing.Point(64, 0);
            this.TitleLabel.Name = "c3c2ecdedf0ba474904bc7c06e9b8cc62";
            this.TitleLabel.Size = new System.Drawing.Size(48, 16);
            this.TitleLabel.TabIndex = 17;
            this.TitleLabel.Text = "Channel";
            // 
            // SubtitleLabel
            // 
            this.SubtitleLabel.Location = new System.Drawing.Point(136, 0);
            this.SubtitleLabel.Name = "c2da18945cd9fad01e5eb5dcb968d1170";
            this.SubtitleLabel.Size = new System.Drawing.Size(56, 16);
            this.SubtitleLabel.TabIndex = 18;
            this.SubtitleLabel.Text = "Speaker";
            // 
            // ContentPanel
            // 
            this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ContentPanel.Location = new System.Drawing.Point(0, 16);
            this.ContentPanel.Name = "c0f634efda45bcd9783c8dde7ffe6bf31";
            this.ContentPanel.Size = new System.Drawing.Size(464, 342);
            this.ContentPanel.TabIndex = 19;

            // 
            // ZoneSelectionScreen
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 358);
            this.Name = "c044b1aa336a882358140f79c8da9811b";
            this.CanvasPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public override string GetTitle() {
            return "MultEQ Pro Channel/Zone Selection";
        }

        public override bool IsAutoAdvance {
            get {
                // True when any of the first numChannels channels lists more than one supported
                // zone, or the device lists more than one zone name.
                Lanteno.MultEQ4.DeviceCapabilities device = Context.Capabilities;
                for (int x = 0; x < device.numChannels; x++)
                {
                    var ch = device.channelInfos[x];
                    if (ch.supportedZones != null && ch.supportedZones.Length > 1) return true;
                }

                return device.supportedZoneNames != null && device.supportedZoneNames.Length > 1;
            }
        }

        public override BaseForm.ScreenMode GetMode() {
            // Reset before rebuilding, so this total counts only the channels of the current
            // map.
            totalChannelCount = 0;
            // Layout stays suspended while the panel is cleared and refilled, and each return path
            // below resumes both layouts.
            ContentPanel.SuspendLayout();
            this.SuspendLayout();

            // remove all the controls in the panel
            ContentPanel.Controls.Clear();
            int[][] zoneChannelMap = Context.ZoneChannelMap;

            if (zoneChannelMap == null)
            {
                ContentPanel.ResumeLayout(false);
                this.ResumeLayout(false);
                return BaseForm.ScreenMode.Extended;
            }

            //make sure speaker zone map is valid for MultEQ Pro
            bool invalidMap = true;
            // Only zones after the first are checked, so a single-zone map, or one whose later
            // zones have no channels, returns Extended with the panel left empty.
            for (int i = 1; i < zoneChannelMap.Length; i++)
            {
                if (zoneChannelMap[i].Length != 0)
                {
                    invalidMap = false;
                    break;
                }
            }

            if (invalidMap)
            {
                ContentPanel.ResumeLayout(false);
                this.ResumeLayout(false);
                return BaseForm.ScreenMode.Extended;
            }

            string[] chNames = Context.ChannelNames;

            // pos counts channel rows across all zones, so each zone's button sits on the row of
            // its first channel. For example, if the first zone has three channels at tops 4, 28
            // and 52, the second zone's button goes at 76.
            int pos = 0;
            for (int i = 0; i < zoneChannelMap.Length; i++) {
                // create a radio button for this zone
                RadioButton box = new RadioButton();
                box.Width = 64;
                box.Height = 16;
                box.Left = 0;
                box.Top = 4 + 24 * pos;
                box.Name = "c30e28752f48ec65f879825c58a72ffb0" + (i + 1); //Zone 1, 2, 3, etc.
                box.Text = "Zone " + (i + 1);
                box.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                ContentPanel.Controls.Add(box);

                //default choice
                if (i == 0)
                {
                    box.Checked = true;
                }

                //user's choice during previous run
                if (i == Context.SelectedZone)
                {
                    // Checking this button unchecks the default first-zone button, because radio
                    // buttons in one panel exclude each other. Only this button gets the handler,
                    // so it fires when the selection moves off it or back to it. The handler is
                    // attached after Checked is set, so this initial check does not trigger it.
                    box.Checked = true;
                    box.CheckedChanged += new EventHandler(OnZoneChanged);
                }

                // add channel list within this zone
                int[] ch = zoneChannelMap[i];
                totalChannelCount += ch.Length;

                for (int j = 0; j < ch.Length; j++) {
                    // add label for the number
                    System.Windows.Forms.Label label = new System.Windows.Forms.Label();
                    label.Width = 24;
                    label.Height = 16;
                    // Map entries are zero-based channel indexes: index 0 is shown as "1", and its
                    // name is read from chNames[0].
                    label.Text = (ch[j] + 1).ToString();
                    label.Left = 80;
                    label.Top = 4 + 24 * pos;
                    ContentPanel.Controls.Add(label);
                    // add label for the name
                    label = new System.Windows.Forms.Label();
                    label.Width = 126;
                    label.Height = 16;
                    label.Text = chNames[ch[j]];
                    label.Left = 136;
                    label.Top = 4 + 24 * pos;
                    ContentPanel.Controls.Add(label);
                    pos++;
                }
            }

            ContentPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            return BaseForm.ScreenMode.Default;
        }

        private int GetSelectedZoneIndex() {
            // The bound is the panel's total control count, which includes the channel labels.
            // Each index is tried by its generated zone name, and the first checked button's
            // zero-based index is returned, with 0 when none is found checked.
            for (int i = 0; i < ContentPanel.Controls.Count; i++) {
                string name = "c30e28752f48ec65f879825c58a72ffb0" + (i + 1);
                Control ctrl = null;
                ZoneConfigurationScreen.FindControlRecursive(ContentPanel, ref name, ref ctrl);
                if (ctrl != null && ((RadioButton)ctrl).Checked) {
                    return i;
                }
            }
            return 0;
        }

        public override bool CanNavigateBack() {
            // Saving the choice here lets the next GetMode check this zone again.
            Context.SelectedZone = GetSelectedZoneIndex();
            return true;
        }

        protected void OnZoneChanged(object sender, EventArgs e) {
            // When validation fails, the panel is rebuilt and the mode GetMode returns is
            // discarded.
            if (!Context.ValidateZone(true))
            {
                //test failed, cycle screen to show error message
                GetMode();
            }
            else
            {
                FilterSelectionScreen.ResetStatics();
            }
        }

        public override string GetSubtitle() {
            return "Select Zone";
        }

        public override MultEQProScreen GetScreen() {
            return MultEQProScreen.SelectZone;
        }
    }
}
