/*
 * Lets the user choose a serial port and records its number in comportno. On load, it keeps the
 * system port names of the form COM followed by a decimal number and sorts them numerically. It
 * then opens each port at 9600 baud, 8 data bits, no parity and one stop bit. Only ports with both
 * CTS and DSR low are listed. OK parses the number back from the selected text, and a confirmed
 * Cancel leaves comportno at -1.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SydaTo
{
	/// <summary>
	/// Dialog for selecting the serial com port.
	/// </summary>
	public class frmSelectCom : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cboSerialCom;
		private System.Windows.Forms.Button btn_OK;
		private System.Windows.Forms.Button btn_CAN;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// This holds -1 until OK succeeds, and a confirmed Cancel sets it back to -1.
		/// </summary>
		public int comportno = -1;

		public frmSelectCom()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.cboSerialCom = new System.Windows.Forms.ComboBox();
			this.btn_OK = new System.Windows.Forms.Button();
			this.btn_CAN = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cboSerialCom
			// 
			this.cboSerialCom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSerialCom.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cboSerialCom.Location = new System.Drawing.Point(24, 32);
			this.cboSerialCom.Name = "cboSerialCom";
			this.cboSerialCom.Size = new System.Drawing.Size(112, 20);
			this.cboSerialCom.TabIndex = 0;
			// 
			// btn_OK
			// 
			this.btn_OK.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btn_OK.Location = new System.Drawing.Point(24, 64);
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new System.Drawing.Size(80, 32);
			this.btn_OK.TabIndex = 2;
			this.btn_OK.Text = "OK";
			this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
			// 
			// btn_CAN
			// 
			this.btn_CAN.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btn_CAN.Location = new System.Drawing.Point(112, 64);
			this.btn_CAN.Name = "btn_CAN";
			this.btn_CAN.Size = new System.Drawing.Size(80, 32);
			this.btn_CAN.TabIndex = 3;
			this.btn_CAN.Text = "Cancel";
			this.btn_CAN.Click += new System.EventHandler(this.btn_CAN_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(24, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Select serial com port";
			// 
			// frmSelectCom
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(220, 125);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btn_CAN);
			this.Controls.Add(this.btn_OK);
			this.Controls.Add(this.cboSerialCom);
			this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "frmSelectCom";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = AvrBrandElement.msgBoxTitle();
			this.Load += new System.EventHandler(this.frmSelectCom_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void frmSelectCom_Load(object sender, System.EventArgs e)
		{
			MaximizeBox = false;
			MinimizeBox = false;
			// With the control box hidden, the buttons are the only way to close the dialog.
			ControlBox = false;

			string[] list = System.IO.Ports.SerialPort.GetPortNames();
			Int32[] array = new Int32[list.Length];
			int arrayno = 0;

			cboSerialCom.Items.Clear();

			foreach (string _name in list)
			{
				// Expects "COM" followed by a decimal number, e.g. "COM12" gives 12; other names are skipped.
				int _length = _name.Length - 3;
				int _nPort;
				if (_length <= 0 || !_name.StartsWith("COM") || !Int32.TryParse(_name.Substring(3, _length), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out _nPort))
					continue;
				array[arrayno] = _nPort;		// save com port number
				arrayno++;
			}
			// This shrinks the array to the names that parsed, so skipped names leave no zero
			// entries behind.
			Array.Resize(ref array, arrayno);
			//Sort an array of Int32 values, use the array in ascending order
			Array.Sort(array); 

			// Sorting numerically lists COM2 before COM10.
			foreach (int _portNo in array)
			{
				if ( testcomm( _portNo ) == true ) {
					cboSerialCom.Items.Add("COM" + _portNo );
				}
			}
			// If no port passes the probe, nothing is selected, and OK then shows the select
			// prompt.
			if (cboSerialCom.Items.Count > 0) {
				cboSerialCom.SelectedIndex = 0;
				btn_OK.Focus();
			}
		}

		/// <summary>
		/// This returns true only if the port opens and neither CTS nor DSR is asserted. The port
		/// is closed again on both paths, and any exception yields false.
		/// </summary>
		private bool testcomm(int comno)
		{
			System.IO.Ports.SerialPort sp = new System.IO.Ports.SerialPort();
			try
			{
				string comno1 = "COM" + comno;
				sp = new System.IO.Ports.SerialPort(comno1, 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);

				if (sp.IsOpen == true)
					return false;
				else
				{
					sp.Open();
					if (sp.CtsHolding == false && sp.DsrHolding == false)
					{
						sp.Close();
						return true;
					}
					else
					{
						sp.Close();
						return false;
					}
				}
			}
			catch
			{
				return false;
			}
		}

		private void btn_OK_Click(object sender, System.EventArgs e)
		{
			int _length = 0;

			if (cboSerialCom.SelectedIndex == -1 )	{
				MessageBox.Show("Please Select COM", AvrBrandElement.msgBoxTitle());
				return;
			}

			_length = cboSerialCom.Text.Length - 3;
			// Every item was built as "COM" plus a number, so for example "COM12" gives 12.
			comportno = Int32.Parse(cboSerialCom.Text.Substring(3, _length), System.Globalization.NumberStyles.Integer);

			Close();
		}

		private void btn_CAN_Click(object sender, System.EventArgs e)
		{
			// Choosing Cancel in the confirmation box keeps the dialog open.
			if (MessageBox.Show("Do you wish to cancel?", AvrBrandElement.msgBoxTitle(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				comportno = -1;
				Close();
			}
		}
	}
}
