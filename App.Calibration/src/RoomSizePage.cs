/*
 * Collects a room's length, width, height and area in feet or meters, and passes them on in feet
 * when the page is left. Length and width drive the area through their value-changed handler, and
 * the click handlers recolor whichever inputs are active. Switching units converts every value in
 * place and changes each box's precision, step and maximum. selectedUnits records which unit
 * system the boxes hold, so each change converts once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using Lanteno.MultEQ4;

namespace App.Calibration
{
    public sealed class RoomSizePage : BaseForm
    {
        private NumericUpDown heightUpDown;
        private NumericUpDown areaUpDown;
        private NumericUpDown lengthUpDown;
        private NumericUpDown widthUpDown;
        private ComboBox unitsComboBox;
        private Label heightLabel;
        private Label areaLabel;
        private Label lengthLabel;
        private Label widthLabel;
        private Label unitsLabel;

        /// <summary>
        /// Index of the unit system the boxes currently hold, 0 for feet and 1 for meters.
        /// </summary>
        private int selectedUnits;
        private float feetPerMeter = 3.28f;

        public RoomSizePage(MainForm mainForm, ScreenOptions options) : base(mainForm, options)
        {
            InitializeComponent();

            // selectedUnits is set before SelectedIndex, so the SelectedIndexChanged handler sees
            // no change and skips converting; SetMetricUnits then runs once directly. The metric
            // defaults are written after it so they are not divided by feetPerMeter.
            if (RegionInfo.CurrentRegion.IsMetric)
            {
                selectedUnits = 1;
                unitsComboBox.SelectedIndex = 1;
                SetMetricUnits(true);

                // The area is set on its own here, not as the product of length and width.
                areaUpDown.Value = new decimal(40);
                heightUpDown.Value = new decimal(2.5);
            }
            else
            {
                selectedUnits = 0;
                unitsComboBox.SelectedIndex = 0;
                SetMetricUnits(false);
            }
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            heightUpDown = new NumericUpDown();
            areaUpDown = new NumericUpDown();
            heightLabel = new Label();
            areaLabel = new Label();
            lengthLabel = new Label();
            lengthUpDown = new NumericUpDown();
            widthUpDown = new NumericUpDown();
            widthLabel = new Label();
            unitsComboBox = new ComboBox();
            unitsLabel = new Label();

            CanvasPanel.SuspendLayout();

            ((ISupportInitialize)(this.heightUpDown)).BeginInit();
            ((ISupportInitialize)(this.areaUpDown)).BeginInit();
            ((ISupportInitialize)(this.lengthUpDown)).BeginInit();
            ((ISupportInitialize)(this.widthUpDown)).BeginInit();

            SuspendLayout();

            //
            // CanvasPanel
            //
            CanvasPanel.Controls.Add(this.unitsLabel);
            CanvasPanel.Controls.Add(this.unitsComboBox);
            CanvasPanel.Controls.Add(this.widthUpDown);
            CanvasPanel.Controls.Add(this.widthLabel);
            CanvasPanel.Controls.Add(this.lengthUpDown);
            CanvasPanel.Controls.Add(this.lengthLabel);
            CanvasPanel.Controls.Add(this.heightUpDown);
            CanvasPanel.Controls.Add(this.areaUpDown);
            CanvasPanel.Controls.Add(this.heightLabel);
            CanvasPanel.Controls.Add(this.areaLabel);
            //
            // CanvasPanel
            //
            CanvasPanel.Size = new System.Drawing.Size(464, 304);
            //
            // heightUpDown
            //
            this.heightUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.heightUpDown.Location = new System.Drawing.Point(72, 48);
            this.heightUpDown.Name = "heightUpDown";
            this.heightUpDown.Size = new System.Drawing.Size(64, 20);
            this.heightUpDown.TabIndex = 3;
            //
            // areaUpDown
            //
            this.areaUpDown.BackColor = System.Drawing.SystemColors.Control;
            this.areaUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.areaUpDown.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.areaUpDown.Location = new System.Drawing.Point(368, 8);
            this.areaUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.areaUpDown.Name = "areaUpDown";
            this.areaUpDown.Size = new System.Drawing.Size(64, 20);
            this.areaUpDown.TabIndex = 4;
            this.areaUpDown.Value = new decimal(new int[] {
            400,
        0,
        0,
        0});
            this.areaUpDown.Click += new System.EventHandler(this.AreaUpDown_Click);
            //
            // heightLabel
            //
            this.heightLabel.Location = new System.Drawing.Point(0, 48);
            this.heightLabel.Name = "heightLabel";
            this.heightLabel.Size = new System.Drawing.Size(64, 20);
            this.heightLabel.TabIndex = 77;
            this.heightLabel.Text = "heightLabel";
            this.heightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // areaLabel
            //
            this.areaLabel.Location = new System.Drawing.Point(296, 8);
            this.areaLabel.Name = "areaLabel";
            this.areaLabel.Size = new System.Drawing.Size(72, 20);
            this.areaLabel.TabIndex = 76;
            this.areaLabel.Text = "areaLabel";
            this.areaLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lengthLabel
            //
            this.lengthLabel.Location = new System.Drawing.Point(0, 8);
            this.lengthLabel.Name = "lengthLabel";
            this.lengthLabel.Size = new System.Drawing.Size(72, 20);
            this.lengthLabel.TabIndex = 86;
            this.lengthLabel.Text = "lengthLabel";
            this.lengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lengthUpDown
            //
            this.lengthUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lengthUpDown.Location = new System.Drawing.Point(72, 8);
            this.lengthUpDown.Name = "lengthUpDown";
            this.lengthUpDown.Size = new System.Drawing.Size(64, 20);
            this.lengthUpDown.TabIndex = 1;
            this.lengthUpDown.ValueChanged += new System.EventHandler(this.Dimension_ValueChanged);
            this.lengthUpDown.Click += new System.EventHandler(this.DimensionUpDown_Click);
            this.lengthUpDown.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Dimension_KeyUp);
            //
            // widthUpDown
            //
            this.widthUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.widthUpDown.Location = new System.Drawing.Point(224, 8);
            this.widthUpDown.Name = "widthUpDown";
            this.widthUpDown.Size = new System.Drawing.Size(64, 20);
            this.widthUpDown.TabIndex = 2;
            this.widthUpDown.ValueChanged += new System.EventHandler(this.Dimension_ValueChanged);
            this.widthUpDown.Click += new System.EventHandler(this.DimensionUpDown_Click);
            this.widthUpDown.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Dimension_KeyUp);
            //
            // widthLabel
            //
            this.widthLabel.Location = new System.Drawing.Point(152, 8);
            this.widthLabel.Name = "widthLabel";
            this.widthLabel.Size = new System.Drawing.Size(64, 20);
            this.widthLabel.TabIndex = 88;
            this.widthLabel.Text = "widthLabel";
            this.widthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // unitsComboBox
            //
            this.unitsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.unitsComboBox.Items.AddRange(new object[] {
            "unitsComboBox",
            "unitsComboBox"});
            this.unitsComboBox.Location = new System.Drawing.Point(224, 48);
            this.unitsComboBox.Name = "unitsComboBox";
            this.unitsComboBox.Size = new System.Drawing.Size(64, 21);
            this.unitsComboBox.TabIndex = 5;
            this.unitsComboBox.SelectedIndexChanged += new System.EventHandler(this.UnitsComboBox_SelectedIndexChanged);
            //
            // unitsLabel
            //
            this.unitsLabel.Location = new System.Drawing.Point(184, 48);
            this.unitsLabel.Name = "unitsLabel";
            this.unitsLabel.Size = new System.Drawing.Size(40, 20);
            this.unitsLabel.TabIndex = 90;
            this.unitsLabel.Text = "unitsLabel";
            this.unitsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // TVAdjustSizeForm
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 304);
            this.Name = "TVAdjustSizeForm";
            CanvasPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.heightUpDown)).EndInit();
            ((ISupportInitialize)(this.areaUpDown)).EndInit();
            ((ISupportInitialize)(this.lengthUpDown)).EndInit();
            ((ISupportInitialize)(this.widthUpDown)).EndInit();

            this.ResumeLayout(false);
        }
        #endregion
        public override string GetTitle()
        {
            return "Speaker Size";
        }

        /// <summary>
        /// Marks length and width as the active inputs and recomputes the area from them at once.
        /// </summary>
        private void DimensionUpDown_Click(object sender, EventArgs e)
        {
            areaUpDown.BackColor = SystemColors.Control;
            lengthUpDown.BackColor = SystemColors.Window;
            widthUpDown.BackColor = SystemColors.Window;

            this.Dimension_ValueChanged(sender, e);
        }

        private void AreaUpDown_Click(object sender, EventArgs e)
        {
            areaUpDown.BackColor = SystemColors.Window;
            lengthUpDown.BackColor = SystemColors.Control;
            widthUpDown.BackColor = SystemColors.Control;
        }

        /// <summary>
        /// Assigning a value above areaUpDown.Maximum throws, so the unit maxima keep the product
        /// within range: 100 × 100 = 10000 in feet, and 30 × 30 = 900, below about 929.5, in
        /// meters.
        /// </summary>
        private void Dimension_ValueChanged(object sender, EventArgs e)
        {
            areaUpDown.Value = lengthUpDown.Value * widthUpDown.Value;
        }

        private void Dimension_KeyUp(object sender, KeyEventArgs e)
        {
        }

        public override string GetSubtitle()
        {
            return "TV Adjust Screen Size";
        }

        public override bool CanNavigateBack()
        {
            if (!areaUpDown.Enabled)
            {
                areaUpDown.Value = lengthUpDown.Value * widthUpDown.Value;
            }
            // Values go from decimal to float so the conversion factor can be applied.
            float area = (float)(decimal)areaUpDown.Value;
            float height = (float)(decimal)heightUpDown.Value;

            if (unitsComboBox.SelectedIndex == 1)
            {
                // Meters to feet, for example 40 m² × 3.28² ≈ 430.3 and 2.5 m × 3.28 = 8.2; the
                // int casts below truncate these to 430 and 8.
                area *= feetPerMeter * feetPerMeter;
                height *= feetPerMeter;
            }

            Context.SetRoomSize((int) area, (int) height);
            return true;
        }

        private void SetMetricUnits(bool metric)
        {
            if (metric)
            {
                areaLabel.Text = "areaLabel";
                heightLabel.Text = "heightLabel";
                widthLabel.Text = "widthLabel";
                lengthLabel.Text = "lengthLabel";

                lengthUpDown.DecimalPlaces = 1;
                // The decimal bits give 5 with a scale of one, an increment of 0.5.
                lengthUpDown.Increment = new decimal(new Int32[4] { 5, 0, 0, 65536 });
                // Each value is converted and capped at 30 while the old maximum still applies,
                // then Maximum is lowered, so every assignment stays in range.
                lengthUpDown.Value = Math.Min(lengthUpDown.Value / (decimal)feetPerMeter, new Decimal(30));
                lengthUpDown.Maximum = new Decimal(30);

                widthUpDown.DecimalPlaces = 1;
                widthUpDown.Increment = new decimal(new Int32[4] { 5, 0, 0, 65536 });
                widthUpDown.Value = Math.Min(widthUpDown.Value / (decimal)feetPerMeter, new Decimal(30));
                widthUpDown.Maximum = new Decimal(30);

                heightUpDown.DecimalPlaces = 1;
                heightUpDown.Increment = new decimal(new Int32[4] { 5, 0, 0, 65536 });
                heightUpDown.Value = Math.Min(heightUpDown.Value / (decimal)feetPerMeter, new Decimal(30));
                heightUpDown.Maximum = new Decimal(30);

                // 10000 / 3.28² ≈ 929.5 square meters, matching the 10000 square foot limit.
                Decimal maxArea = (decimal)(10000.0f / (feetPerMeter * feetPerMeter));
                areaUpDown.Value = Math.Min(maxArea, lengthUpDown.Value * widthUpDown.Value);
                areaUpDown.Maximum = maxArea;

                return;
            }

            areaLabel.Text = "areaLabel";
            heightLabel.Text = "heightLabel";
            widthLabel.Text = "widthLabel";
            lengthLabel.Text = "lengthLabel";

            // Maxima are raised to 100 before the values are multiplied back, since 30 m becomes
            // 98.4 ft, beyond the metric cap of 30.
            lengthUpDown.DecimalPlaces = 0;
            lengthUpDown.Increment = new decimal(new Int32[4] { 1, 0, 0, 0 });
            lengthUpDown.Maximum = new decimal(new Int32[4] { 100, 0, 0, 0 });

            widthUpDown.DecimalPlaces = 0;
            widthUpDown.Increment = new decimal(new Int32[4] { 1, 0, 0, 0 });
            widthUpDown.Maximum = new decimal(new Int32[4] { 100, 0, 0, 0 });

            heightUpDown.DecimalPlaces = 0;
            heightUpDown.Increment = new decimal(new Int32[4] { 1, 0, 0, 0 });
            heightUpDown.Maximum = new decimal(new Int32[4] { 100, 0, 0, 0 });

            // The area limit is restored first because, once length is back in feet, length times
            // the still-metric width can exceed about 929.5 and would throw in
            // Dimension_ValueChanged.
            areaUpDown.Maximum = new decimal(new Int32[4] { 10000, 0, 0, 0 });

            //Convert the values still showing the metric settings back to feet
            lengthUpDown.Value = Math.Min(lengthUpDown.Maximum,
                        lengthUpDown.Value * (decimal)feetPerMeter);

            widthUpDown.Value = Math.Min(widthUpDown.Maximum,
                        widthUpDown.Value * (decimal)feetPerMeter);

            heightUpDown.Value = Math.Min(heightUpDown.Maximum,
                        heightUpDown.Value * (decimal)feetPerMeter);

            areaUpDown.Value = lengthUpDown.Value * widthUpDown.Value;
        }

        public override MultEQProScreen GetScreen()
        {
            return MultEQProScreen.RoomDimensions;
        }

        /// <summary>
        /// Converts only when the index differs from selectedUnits, so reselecting the same unit
        /// leaves the values alone.
        /// </summary>
        private void UnitsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (selectedUnits != unitsComboBox.SelectedIndex)
            {
                selectedUnits = unitsComboBox.SelectedIndex;
                SetMetricUnits(unitsComboBox.SelectedIndex == 1);
            }
        }
    }
}
