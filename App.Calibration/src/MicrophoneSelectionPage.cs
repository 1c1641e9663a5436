/*
 * Wizard page that lists the microphones reported by the MultEQ commands, lets the user pick one
 * and, for an external mic on the amp, set a delay. GetMode sets up the delay controls and fills
 * the list before the page shows, and CanNavigateBack stores the choice through
 * Context.SelectMicrophone. PopulateMicList refills the list when SystemCheck.Microphones changes
 * or Advanced is clicked.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using Lanteno.MultEQ4;
using Calibration;
using System.Windows.Forms;

namespace App.Calibration
{
    public sealed class MicrophoneSelectionPage : BaseForm, IWeakEventListener
    {
        public MicrophoneSelectionPage(MainForm mainForm, ScreenOptions options) 
            : base(mainForm, options)
        {
            InitializeComponent();
            // CollectionChangedEventManager is a weak event manager, so the shared
            // SystemCheck.Microphones collection does not keep this page alive; changes arrive in
            // ReceiveWeakEvent.
            CollectionChangedEventManager.AddListener(
                SystemCheck.Microphones, this);
        }

        #region Graphical Designer

        System.Windows.Forms.Label labelDelayAdjust;
        System.Windows.Forms.NumericUpDown delayAdjust;
        System.Windows.Forms.Label label3;
        System.Windows.Forms.Panel panel3;
        System.Windows.Forms.ListBox listBox1;
        Button buttonAdvanced;

        void InitializeComponent()
        {
            this.labelDelayAdjust = new System.Windows.Forms.Label();
            this.delayAdjust = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.listBox1 = new System.Windows.Forms.ListBox();

            this.CanvasPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delayAdjust)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // CanvasPanel
            //             
            this.CanvasPanel.Controls.Add(this.buttonAdvanced);
            this.CanvasPanel.Controls.Add(this.panel3);
            this.CanvasPanel.Controls.Add(this.labelDelayAdjust);
            this.CanvasPanel.Controls.Add(this.delayAdjust);
            this.CanvasPanel.Controls.Add(this.label3);
            this.CanvasPanel.Size = new System.Drawing.Size(464, 304);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Silver;
            this.panel3.Controls.Add(this.listBox1);
            this.panel3.Location = new System.Drawing.Point(0, 24);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(1);
            this.panel3.Size = new System.Drawing.Size(200, 152);
            this.panel3.TabIndex = 8;
            // 
            // buttonAdvanced
            // 
            this.buttonAdvanced.Location = new System.Drawing.Point(124, 182);
            this.buttonAdvanced.Name = "advancedButton";
            this.buttonAdvanced.Size = new System.Drawing.Size(75, 23);
            this.buttonAdvanced.TabIndex = 9;
            this.buttonAdvanced.Text = "Advanced...";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler(this.onAdvancedButton);
            // 
            // listBox1
            // 
            this.listBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.IntegralHeight = false;
            this.listBox1.Location = new System.Drawing.Point(1, 1);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(198, 150);
            this.listBox1.TabIndex = 0;
            // 
            // labelDelayAdjust
            // 
            this.labelDelayAdjust.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.labelDelayAdjust.Location = new System.Drawing.Point(0, 249);
            this.labelDelayAdjust.Name = "labelDelayAdjust";
            this.labelDelayAdjust.Size = new System.Drawing.Size(256, 20);
            this.labelDelayAdjust.TabIndex = 7;
            this.labelDelayAdjust.Text = "adjustment (ms):";
            // 
            // delayAdjust
            // 
            this.delayAdjust.Increment = new decimal(new int[] {
            480,
            0,
            0,
            0});
            this.delayAdjust.Location = new System.Drawing.Point(0, 273);
            this.delayAdjust.Maximum = new decimal(new int[] {
            8192,
            0,
            0,
            0});
            this.delayAdjust.Name = "delayAdjust";
            this.delayAdjust.Size = new System.Drawing.Size(120, 20);
            this.delayAdjust.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.label3.Location = new System.Drawing.Point(0, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(199, 20);
            this.label3.TabIndex = 5;
            this.label3.Text = "Please select a microphone:";
            // 
            // MicrophoneSelectionPage
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 304);
            this.Name = "ScreenMicSelection";
            this.CanvasPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.delayAdjust)).EndInit();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Base Class Overrides

        public override string GetTitle()
        {
            return "ScreenPrepareForMic";
        }

        /// <summary>
        /// Ensure we have at least one microhpone from which the user can choose.
        /// </summary>
        public override bool IsAutoAdvance
        {
            // A non-null list from GetMicList, or an external mic on the amp, is enough to return
            // true.
            get { return Context.MultEQCommands.GetMicList() != null || ((LicenseState)Context.Microphone).IsExternalOnAmp; }
        }

        /// <summary>
        /// BEFORE we show ourselves, ensure we see what the user wants.
        /// </summary>
        public override ScreenMode GetMode()
        {
            // support for "other" type
            if( ((LicenseState)Context.Microphone).IsExternalOnAmp )
            {
                // Loads the stored delay and shows the delay controls, and the maximum follows the
                // device's MaxDelay. Only for millisecond delay units is the step cut from the
                // designer's 480 to 1 and the label changed.
                this.delayAdjust.Value = (decimal)((LicenseState)Context.Microphone).MicDelay;
                this.labelDelayAdjust.Visible = true;
                this.delayAdjust.Visible = true;
                this.delayAdjust.Maximum = (decimal)Context.MultEQInfo.MaxDelay;
                if (Context.MultEQInfo.SpeakerDelayUnits == DelayUnit.MILLISECONDS)
                {
                    this.labelDelayAdjust.Text = "Mic delay (ms):";
                    this.delayAdjust.Increment = (decimal)1;
                }
            }
            else
            {
                this.labelDelayAdjust.Visible = false;
                this.delayAdjust.Visible = false;
            }

            // Attempt to populate list and determine success or failure.

            if (!PopulateMicList())
                return ScreenMode.Alternate;

            return ScreenMode.Default;
        }

        /// <summary>
        /// Populates the list with a list of supported microphones.
        /// </summary>

        bool PopulateMicList()
        {
            string[] currentMicList = Context.MultEQCommands.GetMicList();

            // Try and maintain our selection, if one has been made already
            // by the user.

            string selection = listBox1.SelectedItem as string;
            // The selection is read before DataSource is replaced so it can be restored in the new
            // list.
            listBox1.DataSource = currentMicList;

            if (currentMicList != null && currentMicList.Length > 0)
            {
                // Prefers the earlier selection, then DefaultMicrophone, then the first entry. An
                // entry missing from the new list gives IndexOf -1, clamped to 0: list {A, B} with
                // earlier selection C selects A.
                listBox1.SelectedIndex = Math.Max(0, Array.IndexOf(currentMicList, selection ??
                    Context.MultEQInfo.DefaultMicrophone ?? currentMicList[0]));
                return true;
            }

            // A null or empty list reports failure, which GetMode turns into ScreenMode.Alternate
            // and the Advanced button into a disabled Back button.
            return false;
        }

        /// <summary>
        /// User has clicked 'Next' button, and is on to the next screen.
        /// </summary>
        public override bool CanNavigateBack()
        {
            // save mic info - type, list item
            try
            {
                Context.SelectMicrophone(listBox1.SelectedItem as string,
                                                 listBox1.SelectedIndex);
                // For an external mic the delay is stored rounded half up: 2.5 becomes 3, 2.4
                // becomes 2.
                if (((LicenseState)Context.Microphone).IsExternalOnAmp)
                {
                    ((LicenseState)Context.Microphone).MicDelay = (int)(delayAdjust.Value + 0.5m);
                }
                return true;
            }
            catch (Exception)
            {
                // Don't know what mic it was, so report a general error message.
                MessageBoxHelper.Show("Failed to read microphone list.");
            }
            // Returning false after the error message keeps the user on this page.
            return false;
        }

        public override string GetSubtitle()
        {
            return "MultEQ-XT&EQ_Help/microphone.htm";
        }

        public override MultEQProScreen GetScreen()
        {
            return MultEQProScreen.InputConfiguration;
        }


        private void onAdvancedButton(object sender, EventArgs e)
        {
            if( ! SystemCheck.IsMicrophonePlugged() )
            {
                MessageBoxResult boxResult = MessageBoxHelper.Show( "Microphone Not Found", @"Please plug in the microphone to which you want to listen.",
                    MessageBoxButton.OK, MessageBoxImage.Error );
                return;
            }

            if( this.PopulateMicList() )
            {
                this.Host.EnableBackButton();
            }
            else
            {
                // got no microphones
                this.Host.DisableBackButton();
            }
        }


        #endregion

        #region IWeakEventListener Members

        /// <summary>
        /// Any collection change refills the list, keeping the selection if it is still present.
        /// Returning true tells the event manager the event was handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            PopulateMicList();
            return true;
        }

        #endregion
    }
}
