/*
 * Shows a FrequencyChart and, on a click, a tooltip with the chart coordinates under the cursor.
 * Each mouse move over the chart stores the pixel position and builds the coordinate text from a
 * converted copy. A click shows that text at the stored position. The tooltip is owner-drawn, so
 * ToolTip_Draw paints it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Calibration {
    public class CoordinateForm : Form {
        string tipText;
        PointF mouseLocation;
        ToolTip toolTip;
        public FrequencyChart Plot;

        public CoordinateForm() { InitializeComponent(); }
        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); }
        /// <summary>
        /// Runs on Load, after InitializeComponent has created Plot, so the tooltip can attach to
        /// it.
        /// </summary>
        void CoordinateForm_Load(object sender, EventArgs e) {
            toolTip = new ToolTip();
            toolTip.SetToolTip(Plot, StringTable.GetString(28444));
            toolTip.OwnerDraw = true;
            toolTip.Popup += new PopupEventHandler(ToolTip_Popup);
            toolTip.Draw += new DrawToolTipEventHandler(ToolTip_Draw);
        }
        /// <summary>
        /// Paints tipText centred on one line, with no hotkey prefix, using a 9-point font.
        /// </summary>
        void ToolTip_Draw(object sender, DrawToolTipEventArgs e) {
            e.DrawBackground();
            e.DrawBorder();
            using (StringFormat format = new StringFormat()) {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                format.FormatFlags = StringFormatFlags.NoWrap;  // 0x00001000
                using (Font font = new Font(StringTable.GetString(2514), 9f)) {
                    e.Graphics.DrawString(tipText, font, Brushes.Black, e.Bounds, format);
                }
            }
        }
        void ToolTip_Popup(object sender, PopupEventArgs e) { }
        /// <summary>
        /// PixelToLog rewrites its ref argument, so a separate copy is converted and the raw pixel
        /// position stays in mouseLocation for Plot_Click.
        /// </summary>
        void Plot_MouseMove(object sender, MouseEventArgs e) {
            mouseLocation = new PointF((float)e.X, (float)e.Y);
            PointF point = new PointF((float)e.X, (float)e.Y);

            Plot.PixelToLog(ref point);

            tipText = point.X.ToString(StringTable.GetString(13126));
            tipText += StringTable.GetString(28475);
            tipText += point.Y.ToString(StringTable.GetString(13138));
        }
        void Plot_MouseHover(object sender, EventArgs e) { }
        void Plot_Click(object sender, EventArgs e) {
            // The coordinates come from Plot's mouse events but are passed relative to the form.
            toolTip.Show(tipText, this, (int)mouseLocation.X, (int)mouseLocation.Y);
        }
        void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CoordinateForm));

            Plot = new FrequencyChart();
            ((ISupportInitialize)(Plot)).BeginInit();
            SuspendLayout();
            Plot.Anchor = (System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Left |
                System.Windows.Forms.AnchorStyles.Right);
            Plot.BackColor = Color.White;
            Plot.BorderStyle = BorderStyle.FixedSingle;
            Plot.Cursor = Cursors.Hand;
            Plot.Curves = ((ArrayList)(resources.GetObject(StringTable.GetString(28486))));
            Plot.GridColor = Color.Gray;
            Plot.TitleFont = new Font(StringTable.GetString(2514), 14F);
            Plot.Location = new Point(12, 12);
            Plot.MinFrequency = 25F;
            Plot.MaxFrequency = 20000F;
            Plot.MinLevelDb = -40F;
            Plot.MaxLevelDb = 20F;
            Plot.Name = StringTable.GetString(28517);
            Plot.Size = new Size(609, 339);
            Plot.TabIndex = 2;
            Plot.TabStop = false;
            Plot.Title = StringTable.GetString(23611);
            Plot.Click += new EventHandler(Plot_Click);
            Plot.MouseMove += new MouseEventHandler(Plot_MouseMove);
            Plot.MouseHover += new EventHandler(Plot_MouseHover);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(639, 377);
            Controls.Add(Plot);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            Icon = (Icon)resources.GetObject(StringTable.GetString(14464));
            Name = StringTable.GetString(28534);
            Opacity = 0.88;
            SizeGripStyle = SizeGripStyle.Show;
            Text = StringTable.GetString(22801);
            Load += new EventHandler(CoordinateForm_Load);
            ((ISupportInitialize)(Plot)).EndInit();
            ResumeLayout(false);
        }
    }
}
