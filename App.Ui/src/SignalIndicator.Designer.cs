namespace App.Ui
{
    partial class SignalIndicator
    {
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox downArrowBox;
        private System.Windows.Forms.PictureBox upArrowBox;
        private System.Windows.Forms.Label levelLabel;
        private System.Windows.Forms.CheckBox armCheckBox;
        private System.Windows.Forms.Panel meterPanel;
        private System.Windows.Forms.Label captionLabel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.downArrowBox = new System.Windows.Forms.PictureBox();
			this.upArrowBox = new System.Windows.Forms.PictureBox();
			this.levelLabel = new System.Windows.Forms.Label();
            this.armCheckBox = new System.Windows.Forms.CheckBox();
            this.meterPanel = new System.Windows.Forms.Panel();
            this.captionLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.downArrowBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upArrowBox)).BeginInit();
            this.meterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // downArrowBox
            // 
            this.downArrowBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.downArrowBox.Location = new System.Drawing.Point(15, 175);
            this.downArrowBox.Margin = new System.Windows.Forms.Padding(4);
            this.downArrowBox.Name = StringTable.GetString(2192);
            this.downArrowBox.Size = new System.Drawing.Size(64, 31);
            this.downArrowBox.TabIndex = 35;
            this.downArrowBox.TabStop = false;
            // 
            // upArrowBox
            // 
            this.upArrowBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.upArrowBox.Location = new System.Drawing.Point(18, 4);
            this.upArrowBox.Margin = new System.Windows.Forms.Padding(4);
            this.upArrowBox.Name = StringTable.GetString(2217);
            this.upArrowBox.Size = new System.Drawing.Size(64, 32);
            this.upArrowBox.TabIndex = 33;
            this.upArrowBox.TabStop = false;
            // 
            // levelLabel
            // 
            this.levelLabel.BackColor = System.Drawing.Color.Transparent;
			this.levelLabel.Font = new System.Drawing.Font(StringTable.GetString(197), 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.levelLabel.ForeColor = System.Drawing.Color.White;
			this.levelLabel.Location = new System.Drawing.Point(0, 46);
			this.levelLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.levelLabel.Name = StringTable.GetString(2238);
			this.levelLabel.Size = new System.Drawing.Size(88, 49);
			this.levelLabel.TabIndex = 25;
			this.levelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// armCheckBox
			// 
			this.armCheckBox.AutoSize = true;
            this.armCheckBox.Checked = true;
            this.armCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.armCheckBox.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.armCheckBox.FlatAppearance.CheckedBackColor = System.Drawing.Color.Blue;
			this.armCheckBox.Location = new System.Drawing.Point(18, 151);
			this.armCheckBox.Margin = new System.Windows.Forms.Padding(4);
			this.armCheckBox.Name = StringTable.GetString(2255);
			this.armCheckBox.Size = new System.Drawing.Size(61, 17);
			this.armCheckBox.TabIndex = 32;
			this.armCheckBox.Text = StringTable.GetString(2278);
			this.armCheckBox.UseVisualStyleBackColor = true;
            this.armCheckBox.Visible = false;
            this.armCheckBox.CheckedChanged += new System.EventHandler(this.ArmCheckBox_CheckedChanged);
            // 
            // meterPanel
            // 
            this.meterPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.meterPanel.Controls.Add(this.levelLabel);
			this.meterPanel.Controls.Add(this.captionLabel);
			this.meterPanel.Location = new System.Drawing.Point(3, 37);
			this.meterPanel.Margin = new System.Windows.Forms.Padding(4);
			this.meterPanel.Name = StringTable.GetString(2293);
			this.meterPanel.Size = new System.Drawing.Size(94, 111);
			this.meterPanel.TabIndex = 34;
			// 
			// captionLabel
			// 
			this.captionLabel.BackColor = System.Drawing.Color.Transparent;
			this.captionLabel.Font = new System.Drawing.Font(StringTable.GetString(197), 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.captionLabel.ForeColor = System.Drawing.Color.White;
			this.captionLabel.Location = new System.Drawing.Point(3, 15);
			this.captionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.captionLabel.Name = StringTable.GetString(2310);
			this.captionLabel.Size = new System.Drawing.Size(85, 31);
			this.captionLabel.TabIndex = 25;
			this.captionLabel.Text = StringTable.GetString(2327);
			this.captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// SignalIndicator
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.downArrowBox);
			this.Controls.Add(this.upArrowBox);
			this.Controls.Add(this.armCheckBox);
			this.Controls.Add(this.meterPanel);
			this.Caption = StringTable.GetString(2338);
			this.Size = new System.Drawing.Size(101, 210);
			((System.ComponentModel.ISupportInitialize)(this.downArrowBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.upArrowBox)).EndInit();
			this.meterPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


    }
}
