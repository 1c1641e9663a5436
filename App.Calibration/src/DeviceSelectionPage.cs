/*
 * Lists the devices from DeviceFactory (those DeviceHelper marks as out-of-band WiFi setup are
 * left out) and preselects the context's ad hoc device or the first listed one. Leaving the page
 * through CanNavigateBack succeeds only once the chosen device is connected, initialized and has
 * been sent IP data through the context. A context menu opens a device info dialog using the
 * assembly version that GetMode records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanteno.MultEQ4;
using Calibration;

namespace App.Calibration
{
    public sealed class DeviceSelectionPage : BaseForm
    {
        private ListBox listBox1;
        private Panel panel1;
        private ContextMenu cm;
        private MenuItem mi;
        private string assemblyVersion;
        /// <summary>
        /// Makes GetMode build the list only on its first call; later calls return Default without
        /// touching the list.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// Initializes a new instance of the DeviceSelectionPage class.
        /// </summary>
        public DeviceSelectionPage(MainForm mainForm, ScreenOptions options) : base(mainForm, options)
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.cm = new ContextMenu();
            this.mi = new MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.CanvasPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // CanvasPanel
            // 
            this.CanvasPanel.Controls.Add(this.panel1);
            this.CanvasPanel.Size = new System.Drawing.Size(464, 304);
            // 
            // listBox1
            // 
            this.listBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBox1.ContextMenu = this.cm;
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.IntegralHeight = false;
            this.listBox1.Location = new System.Drawing.Point(1, 1);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(223, 211);
            this.listBox1.TabIndex = 0;
            this.cm.MenuItems.AddRange(new MenuItem[]{mi});
            mi.Index = 0;
            mi.Text = "Advanced...";
            mi.Click += new EventHandler(mi_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Silver;
            this.panel1.Controls.Add(this.listBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(1);
            this.panel1.Size = new System.Drawing.Size(225, 213);
            this.panel1.TabIndex = 1;
            // 
            // CalibrationSelectData
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 304);
            this.Name = "CalibrationSelectData";
            this.CanvasPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public override string GetTitle()
        {
            return "Select WiFi Adapter";
        }

        public override ScreenMode GetMode()
        {
            if (!firstTime)
                return ScreenMode.Default;
            firstTime = false;

            try
            {
                // Stored for mi_Click, so the info dialog gets null if it opens before GetMode has
                // run.
                assemblyVersion = Context.GetType().Assembly.GetName().Version.ToString();

                var devices = DeviceFactory.CreateAllDevices();
                var eligibileDevices = devices.Where(c => !DeviceHelper.IsOutOfBandWifiSetup(c));

                // DisplayMember and ValueMember bind to these anonymous property names, so
                // renaming Device or Text breaks the binding.
                listBox1.DataSource = eligibileDevices.Select(c => new { Device = c, Text = c.GetName() }).ToList();
                listBox1.DisplayMember = "Text";
                listBox1.ValueMember = "Device";

                var device = Context.AdhocDevice ?? eligibileDevices.FirstOrDefault();

                if (device != null)
                    listBox1.SelectedValue = device;

                // Alternate is returned when no item ends up selected, for example when the list
                // is empty.
                if (listBox1.SelectedValue == null)
                    return ScreenMode.Alternate;
                else
                    return ScreenMode.Default;
            }
            catch (Exception v)
            {
                MessageBox.Show("Unable to list screens!\n" + v.ToString());
            }
            // Reached only after an exception.
            return ScreenMode.Alternate;
        }

        public override bool CanNavigateBack()
        {
            var device = listBox1.SelectedValue as IMultEQDevice;

            // The ad hoc connection is only redone when the selection differs from the context's
            // current device; if connecting fails, the page stays put.
            if (Context.AdhocDevice != device)
            {
                if (!Context.ConnectToAdHocDevice(true))
                    return false;
            }

            var initialized = false;

            try
            {
                initialized = device.Initialize(true);
            }
            catch (Exception v)
            {
                DialogResult rs = MessageBox.Show(v.ToString());
            }

            // An exception from Initialize is shown and then counts as not initialized.
            if (!initialized)
                return false; 

            // InputDialog.Prompt is passed to SendIPData as the callback that supplies the serial.
            CalibrationController.SerialProvider pd = new CalibrationController.SerialProvider(InputDialog.Prompt);
            // Starting at e_FAIL means an exception in SendIPData also ends in the error report
            // below.
            Win32Error result = Win32Error.e_FAIL;
            try
            {
                result = Context.SendIPData(device, pd);
            }
            catch (Exception f)
            {
                DialogResult rs = MessageBox.Show(f.ToString());
            }

            if (result == Win32Error.s_OK)
                return true;
            
            // e_LANTENO_CANCELLED (the licence prompt was cancelled) still keeps the user on this page, but without an error
            // dialog. Other errors are reported.
            if (result != Win32Error.e_LANTENO_CANCELLED)
                MessageBoxHelper.Show(ScreenOptions.ReportWin32Error(result));

            return false;
        }

        public override string GetSubtitle()
        {
            return "MicCapturePlug08.gif";
        }

        void mi_Click(object sender, EventArgs e)
        {
            DeviceInfoForm fr = new DeviceInfoForm(assemblyVersion, listBox1.SelectedValue as IMultEQDevice);
            DialogResult r = fr.ShowDialog(this.ParentForm);
        }

        public override MultEQProScreen GetScreen()
        {
            return MultEQProScreen.ProductSelection;
        }
    }
}
