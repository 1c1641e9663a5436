/*
 * A form that lays out ten labelled text boxes on the inherited canvas panel for calibration
 * input. The first call to GetMode puts focus on box one and fills boxes two and three with
 * session defaults. isFirstActivation then stops that from running again. When the user navigates
 * back, CanNavigateBack passes all ten texts to CalibrationSession and always returns true.
 */
namespace App.Calibration
{
    public sealed class CalibrationInputScreen : BaseForm
    {
        public CalibrationInputScreen(MainForm mainForm, ScreenOptions options) : base(mainForm, options)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each row puts a label at x 0 and a text box at x 176, with rows 27 pixels apart (8, 35,
        /// 62 and on to 251). Box six sits at 143, between boxes five and seven.
        /// </summary>
        private void InitializeComponent()
        {
            this.fieldLabel1 = new System.Windows.Forms.Label();
            this.fieldTextBox1 = new System.Windows.Forms.TextBox();
            this.fieldTextBox2 = new System.Windows.Forms.TextBox();
            this.fieldLabel2 = new System.Windows.Forms.Label();
            this.fieldTextBox3 = new System.Windows.Forms.TextBox();
            this.fieldLabel3 = new System.Windows.Forms.Label();
            this.fieldTextBox4 = new System.Windows.Forms.TextBox();
            this.fieldLabel4 = new System.Windows.Forms.Label();
            this.fieldTextBox5 = new System.Windows.Forms.TextBox();
            this.fieldLabel5 = new System.Windows.Forms.Label();
            this.fieldTextBox7 = new System.Windows.Forms.TextBox();
            this.fieldLabel7 = new System.Windows.Forms.Label();
            this.fieldTextBox8 = new System.Windows.Forms.TextBox();
            this.fieldLabel8 = new System.Windows.Forms.Label();
            this.fieldTextBox6 = new System.Windows.Forms.TextBox();
            this.fieldLabel6 = new System.Windows.Forms.Label();
            this.fieldTextBox9 = new System.Windows.Forms.TextBox();
            this.fieldLabel9 = new System.Windows.Forms.Label();
            this.fieldTextBox10 = new System.Windows.Forms.TextBox();
            this.fieldLabel10 = new System.Windows.Forms.Label();
            this.CanvasPanel.SuspendLayout();
            base.SuspendLayout();
            this.CanvasPanel.Controls.Add(this.fieldTextBox10);
            this.CanvasPanel.Controls.Add(this.fieldLabel10);
            this.CanvasPanel.Controls.Add(this.fieldTextBox9);
            this.CanvasPanel.Controls.Add(this.fieldLabel9);
            this.CanvasPanel.Controls.Add(this.fieldTextBox6);
            this.CanvasPanel.Controls.Add(this.fieldLabel6);
            this.CanvasPanel.Controls.Add(this.fieldTextBox8);
            this.CanvasPanel.Controls.Add(this.fieldTextBox7);
            this.CanvasPanel.Controls.Add(this.fieldTextBox5);
            this.CanvasPanel.Controls.Add(this.fieldTextBox4);
            this.CanvasPanel.Controls.Add(this.fieldTextBox3);
            this.CanvasPanel.Controls.Add(this.fieldTextBox2);
            this.CanvasPanel.Controls.Add(this.fieldTextBox1);
            this.CanvasPanel.Controls.Add(this.fieldLabel8);
            this.CanvasPanel.Controls.Add(this.fieldLabel7);
            this.CanvasPanel.Controls.Add(this.fieldLabel5);
            this.CanvasPanel.Controls.Add(this.fieldLabel4);
            this.CanvasPanel.Controls.Add(this.fieldLabel3);
            this.CanvasPanel.Controls.Add(this.fieldLabel2);
            this.CanvasPanel.Controls.Add(this.fieldLabel1);
            this.fieldLabel1.Location = new System.Drawing.Point(0, 8);
            this.fieldLabel1.Name = StringTable.GetString(2758);
            this.fieldLabel1.Size = new System.Drawing.Size(170, 20);
            this.fieldLabel1.TabIndex = 0;
            this.fieldLabel1.Text = StringTable.GetString(7698);
            this.fieldLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fieldTextBox1.Location = new System.Drawing.Point(176, 8);
            this.fieldTextBox1.Name = StringTable.GetString(7753);
            this.fieldTextBox1.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox1.TabIndex = 1;
            this.fieldTextBox2.Location = new System.Drawing.Point(176, 35);
            this.fieldTextBox2.Name = StringTable.GetString(7774);
            this.fieldTextBox2.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox2.TabIndex = 2;
            this.fieldLabel2.Location = new System.Drawing.Point(0, 35);
            this.fieldLabel2.Name = StringTable.GetString(2556);
            this.fieldLabel2.Size = new System.Drawing.Size(144, 20);
            this.fieldLabel2.TabIndex = 2;
            this.fieldLabel2.Text = StringTable.GetString(7795);
            this.fieldLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fieldTextBox3.Location = new System.Drawing.Point(176, 62);
            this.fieldTextBox3.Name = StringTable.GetString(7832);
            this.fieldTextBox3.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox3.TabIndex = 3;
            this.fieldLabel3.Location = new System.Drawing.Point(0, 62);
            this.fieldLabel3.Name = StringTable.GetString(2612);
            this.fieldLabel3.Size = new System.Drawing.Size(144, 20);
            this.fieldLabel3.TabIndex = 4;
            this.fieldLabel3.Text = StringTable.GetString(7859);
            this.fieldLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fieldTextBox4.Location = new System.Drawing.Point(176, 89);
            this.fieldTextBox4.Name = StringTable.GetString(7884);
            this.fieldTextBox4.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox4.TabIndex = 4;
            this.fieldLabel4.Location = new System.Drawing.Point(0, 89);
            this.fieldLabel4.Name = StringTable.GetString(7917);
            this.fieldLabel4.Size = new System.Drawing.Size(144, 20);
            this.fieldLabel4.TabIndex = 6;
            this.fieldLabel4.Text = StringTable.GetString(7930);
            this.fieldLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fieldTextBox5.Location = new System.Drawing.Point(176, 116);
            this.fieldTextBox5.Name = StringTable.GetString(7957);
            this.fieldTextBox5.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox5.TabIndex = 5;
            this.fieldLabel5.Location = new System.Drawing.Point(0, 116);
            this.fieldLabel5.Name = StringTable.GetString(7994);
            this.fieldLabel5.Size = new System.Drawing.Size(144, 20);
            this.fieldLabel5.TabIndex = 10;
            this.fieldLabel5.Text = StringTable.GetString(8007);
            this.fieldLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fieldTextBox7.Location = new System.Drawing.Point(176, 170);
            this.fieldTextBox7.Name = StringTable.GetString(8036);
            this.fieldTextBox7.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox7.TabIndex = 7;
            this.fieldLabel7.Location = new System.Drawing.Point(0, 170);
            this.fieldLabel7.Name = StringTable.GetString(8077);
            this.fieldLabel7.Size = new System.Drawing.Size(144, 20);
            this.fieldLabel7.TabIndex = 3;
            this.fieldLabel7.Text = StringTable.GetString(8090);
            this.fieldLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fieldTextBox8.Location = new System.Drawing.Point(176, 197);
            this.fieldTextBox8.Name = StringTable.GetString(8125);
            this.fieldTextBox8.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox8.TabIndex = 8;
            this.fieldLabel8.Location = new System.Drawing.Point(0, 197);
            this.fieldLabel8.Name = StringTable.GetString(8158);
            this.fieldLabel8.Size = new System.Drawing.Size(144, 20);
            this.fieldLabel8.TabIndex = 1;
            this.fieldLabel8.Text = StringTable.GetString(8171);
            this.fieldLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fieldTextBox6.Location = new System.Drawing.Point(176, 143);
            this.fieldTextBox6.Name = StringTable.GetString(8198);
            this.fieldTextBox6.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox6.TabIndex = 6;
            this.fieldLabel6.Location = new System.Drawing.Point(0, 143);
            this.fieldLabel6.Name = StringTable.GetString(8229);
            this.fieldLabel6.Size = new System.Drawing.Size(144, 20);
            this.fieldLabel6.TabIndex = 12;
            this.fieldLabel6.Text = StringTable.GetString(8242);
            this.fieldLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fieldTextBox9.Location = new System.Drawing.Point(176, 224);
            this.fieldTextBox9.Name = StringTable.GetString(8267);
            this.fieldTextBox9.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox9.TabIndex = 14;
            this.fieldLabel9.Location = new System.Drawing.Point(0, 224);
            this.fieldLabel9.Name = StringTable.GetString(166);
            this.fieldLabel9.Size = new System.Drawing.Size(144, 20);
            this.fieldLabel9.TabIndex = 13;
            this.fieldLabel9.Text = StringTable.GetString(8304);
            this.fieldLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fieldTextBox10.Location = new System.Drawing.Point(176, 251);
            this.fieldTextBox10.Name = StringTable.GetString(8335);
            this.fieldTextBox10.Size = new System.Drawing.Size(152, 20);
            this.fieldTextBox10.TabIndex = 16;
            this.fieldLabel10.Location = new System.Drawing.Point(0, 251);
            this.fieldLabel10.Name = StringTable.GetString(7355);
            this.fieldLabel10.Size = new System.Drawing.Size(144, 20);
            this.fieldLabel10.TabIndex = 15;
            this.fieldLabel10.Text = StringTable.GetString(8368);
            this.fieldLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            base.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            base.ClientSize = new System.Drawing.Size(464, 358);
            base.Name = StringTable.GetString(8395);
            this.CanvasPanel.ResumeLayout(false);
            this.CanvasPanel.PerformLayout();
            base.ResumeLayout(false);
        }

        public override BaseForm.ScreenMode GetMode()
        {
            // The fields are filled only once, so later activations keep whatever the user has
            // typed in boxes two and three.
            if (this.isFirstActivation)
            {
                bool focused = this.fieldTextBox1.Focus();
                this.fieldTextBox2.Text = CalibrationSession.DefaultValues.DefaultValueOne;
                this.fieldTextBox3.Text = CalibrationSession.DefaultValues.DefaultValueTwo;
                this.isFirstActivation = false;
            }
            return BaseForm.ScreenMode.Default;
        }

        public override string GetTitle()
        {
            return StringTable.GetString(8422);
        }

        public override string GetSubtitle()
        {
            return StringTable.GetString(8451);
        }

        public override bool CanNavigateBack()
        {
            // Texts are passed as typed, in box order one to ten, with no checking here, so empty
            // boxes arrive as empty strings.
            CalibrationSession.SetMasterCalibrationData(this.fieldTextBox1.Text, this.fieldTextBox2.Text, this.fieldTextBox3.Text, this.fieldTextBox4.Text, this.fieldTextBox5.Text, this.fieldTextBox6.Text, this.fieldTextBox7.Text, this.fieldTextBox8.Text, this.fieldTextBox9.Text, this.fieldTextBox10.Text);
            return true;
        }

        public override Lanteno.MultEQ4.MultEQProScreen GetScreen()
        {
            return Lanteno.MultEQ4.MultEQProScreen.EquipmentInfo;
        }

        private System.Windows.Forms.Label fieldLabel1;

        private System.Windows.Forms.TextBox fieldTextBox1;

        private System.Windows.Forms.TextBox fieldTextBox2;

        private System.Windows.Forms.Label fieldLabel2;

        private System.Windows.Forms.TextBox fieldTextBox3;

        private System.Windows.Forms.Label fieldLabel3;

        private System.Windows.Forms.TextBox fieldTextBox4;

        private System.Windows.Forms.Label fieldLabel4;

        private System.Windows.Forms.TextBox fieldTextBox5;

        private System.Windows.Forms.Label fieldLabel5;

        private System.Windows.Forms.TextBox fieldTextBox7;

        private System.Windows.Forms.Label fieldLabel7;

        private System.Windows.Forms.TextBox fieldTextBox8;

        private System.Windows.Forms.Label fieldLabel8;

        private System.Windows.Forms.Label fieldLabel6;

        private System.Windows.Forms.TextBox fieldTextBox6;

        private System.Windows.Forms.TextBox fieldTextBox10;

        private System.Windows.Forms.Label fieldLabel10;

        private System.Windows.Forms.TextBox fieldTextBox9;

        private System.Windows.Forms.Label fieldLabel9;

        /// <summary>
        /// Set to false by the first GetMode call.
        /// </summary>
        private bool isFirstActivation = true;
    }
}
