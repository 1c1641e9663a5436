/*
 * Shows one row of three frequency-response charts per active channel, each chart cloned from a
 * hidden template chart laid out in InitializeComponent. The constructor reads device
 * configuration for the smoothing choices and title options, and setting the combo's SelectedIndex
 * there raises SmoothingComboChanged, which builds the first rows. Any later change to smoothing
 * removes every control carrying the shared row tag and rebuilds the rows from ActiveChannels,
 * using NextTop as a vertical layout cursor. Clicking a chart opens a separate plot window, export
 * writes two CSV files per channel, and closing the form only hides it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lanteno.MultEQ4;

namespace App.Calibration
{
	public class EqCurveForm : Form
	{
		public const int CurvePointCount = 32;

		protected const int SampleCount = 2000;

		/// <summary>
		/// Vertical position where the next channel label or chart row is placed; reset to
		/// TitleLabel.Top before each rebuild.
		/// </summary>
		protected int NextTop;

		protected FlatButton SaveImagesButton;

		protected FolderBrowserDialog FolderDialog;

		protected ScreenOptions Measurement;

		/// <summary>
		/// When true, the middle and right chart titles omit the per-channel detail text.
		/// </summary>
		protected bool HideDeltaValues;

		protected FrequencyChart LeftGraphTemplate;

		protected FrequencyChart DetailGraph;

		protected Label TitleLabel;

		protected FrequencyChart MiddleGraphTemplate;

		protected FrequencyChart RightGraphTemplate;

		protected ComboBox SmoothingCombo;

		protected Label SmoothingLabel;

		protected FlatButton ExportDataButton;

		private CheckBox LogSpacingCheck;

		protected CheckBox SmoothingEnabledCheck;

		protected SaveFileDialog SaveDialog = new SaveFileDialog();

		/// <summary>
		/// Octave fraction passed to GetResponseCurves when smoothing is on; the initial 1/3
		/// matches combo index 0.
		/// </summary>
		protected float SmoothingFraction = 0.33333334f;

		/// <summary>
		/// Plot windows opened from chart clicks that are still open; its count sets the opacity of
		/// the next window.
		/// </summary>
		private ArrayList OpenGraphWindows = new ArrayList();

		public EqCurveForm(ScreenOptions options, bool allowExport)
		{
			this.InitializeComponent();
			this.Measurement = options;
			IMultEQDevice device = this.Measurement.Device;
			ILantenoMultEQDevice lantenoMultEQDevice = device as ILantenoMultEQDevice;
			// HideDeltaValues is read only when the device implements this interface; otherwise it
			// stays false.
			if (lantenoMultEQDevice != null)
			{
				object configValue = device.GetConfigValue(StringTable.GetString(23786));
				if (configValue != null)
				{
					this.HideDeltaValues = (bool)configValue;
				}
			}
			this.SaveDialog.Filter = StringTable.GetString(23829);
			if (allowExport && options.Settings.AllowDataExport)
			{
				this.ExportDataButton.Visible = true;
				this.ExportDataButton.Enabled = true;
				this.LogSpacingCheck.Visible = true;
			}
			object configValue2 = this.Measurement.Device.GetConfigValue(StringTable.GetString(23880));
			// Number of smoothing choices, 3 unless the device config supplies one.
			int num = 3;
			if (configValue2 != null)
			{
				num = (int)configValue2;
			}
			this.SmoothingCombo.Items.Clear();
			for (int i = 0; i < num; i++)
			{
				// Entry i is formatted from 3·2^i, so three entries give 3, 6 and 12;
				// SmoothingComboChanged inverts the same formula.
				this.SmoothingCombo.Items.Add(string.Format(StringTable.GetString(23945), (double)(3f * (float)Math.Pow(2.0, (double)i))));
			}
			configValue2 = this.Measurement.Device.GetConfigValue(StringTable.GetString(23956));
			if (configValue2 != null && (bool)configValue2)
			{
				this.SmoothingEnabledCheck.Visible = true;
			}
			int num2 = 0;
			configValue2 = this.Measurement.Device.GetConfigValue(StringTable.GetString(23993));
			if (configValue2 != null)
			{
				num2 = (int)configValue2;
			}
			// The config index must be below the item count. Changing from no selection raises
			// SelectedIndexChanged, and that first event builds the chart rows.
			this.SmoothingCombo.SelectedIndex = num2;
		}

		/// <summary>
		/// Rows are added in ActiveChannels order, and each AddChannelRow call advances NextTop.
		/// </summary>
		protected virtual void RebuildChannelRows()
		{
			this.NextTop = this.TitleLabel.Top;
			foreach (int current in this.Measurement.ActiveChannels)
			{
				this.AddChannelRow(this.Measurement.ChannelNames[current], current);
			}
		}

		/// <summary>
		/// Copies the template charts' look, sizes and positions into three new charts and fills
		/// them with one channel's curves. All four controls share one tag so RemoveChannelRows can
		/// find them again.
		/// </summary>
		protected virtual void AddChannelRow(string channelName, int channel)
		{
			Label label = new Label();
			FrequencyChart leftChart = new FrequencyChart();
			FrequencyChart middleChart = new FrequencyChart();
			FrequencyChart rightChart = new FrequencyChart();
			leftChart.Title = this.LeftGraphTemplate.Title;
			middleChart.Title = this.MiddleGraphTemplate.Title;
			rightChart.Title = this.RightGraphTemplate.Title;
			leftChart.BackColor = this.LeftGraphTemplate.BackColor;
			middleChart.BackColor = this.MiddleGraphTemplate.BackColor;
			rightChart.BackColor = this.RightGraphTemplate.BackColor;
			leftChart.Size = this.LeftGraphTemplate.Size;
			middleChart.Size = this.MiddleGraphTemplate.Size;
			rightChart.Size = this.RightGraphTemplate.Size;
			leftChart.BorderStyle = this.LeftGraphTemplate.BorderStyle;
			middleChart.BorderStyle = this.MiddleGraphTemplate.BorderStyle;
			rightChart.BorderStyle = this.RightGraphTemplate.BorderStyle;
			leftChart.TabStop = true;
			middleChart.TabStop = true;
			rightChart.TabStop = true;
			leftChart.Cursor = this.LeftGraphTemplate.Cursor;
			middleChart.Cursor = this.LeftGraphTemplate.Cursor;
			rightChart.Cursor = this.LeftGraphTemplate.Cursor;
			leftChart.Click += new EventHandler(this.OpenGraphWindow);
			middleChart.Click += new EventHandler(this.OpenGraphWindow);
			rightChart.Click += new EventHandler(this.OpenGraphWindow);
			if (!this.HideDeltaValues)
			{
				// Appends the channel's detail value between two table strings to the middle and
				// right titles.
				rightChart.Title = rightChart.Title + StringTable.GetString(22426) + this.Measurement.ChannelDetails[channel].ToString() + StringTable.GetString(22429);
				middleChart.Title = middleChart.Title + StringTable.GetString(22426) + this.Measurement.ChannelDetails[channel].ToString() + StringTable.GetString(22429);
			}
			label.Left = this.TitleLabel.Left;
			label.AutoSize = true;
			label.Height = this.TitleLabel.Height;
			label.Font = this.TitleLabel.Font;
			label.ForeColor = this.TitleLabel.ForeColor;
			label.Text = channelName;
			label.Top = this.NextTop;
			// The label takes one title height, and the charts sit directly below it.
			this.NextTop += this.TitleLabel.Height;
			float[] array = new float[2000];
			float[] array2 = new float[2000];
			float[] array3 = new float[2000];
			int num = 0;
			// -1 is passed in place of an octave fraction when the smoothing box is unchecked.
			float fraction_oct = (float)(this.SmoothingEnabledCheck.Checked ? this.SmoothingFraction : -1.0);
			this.Measurement.GetResponseCurves(array, array2, null, null, null, channel, 32, ref num, fraction_oct, true, true, false);
			// The second call also fills array3, which feeds the right chart.
			this.Measurement.GetResponseCurves(array, array2, null, null, array3, channel, 32, ref num, fraction_oct, true, true, false);
			leftChart.Location = new System.Drawing.Point(this.LeftGraphTemplate.Left, this.NextTop);
			leftChart.Name = channelName;
			middleChart.Name = channelName;
			rightChart.Name = channelName;
			middleChart.Location = new System.Drawing.Point(this.MiddleGraphTemplate.Left, this.NextTop);
			leftChart.AddCurve(array, System.Drawing.Color.Black);
			middleChart.AddCurve(array2, System.Drawing.Color.Blue);
			rightChart.AddCurve(array3, System.Drawing.Color.Red);
			rightChart.Location = new System.Drawing.Point(this.RightGraphTemplate.Left, this.NextTop);
			string tag = StringTable.GetString(22440);
			label.Tag = tag;
			rightChart.Tag = middleChart.Tag = leftChart.Tag = tag;
			this.Controls.Add(label);
			this.Controls.Add(leftChart);
			this.Controls.Add(middleChart);
			this.Controls.Add(rightChart);
			// Moves down by one chart height plus the designer gap between the chart templates and
			// DetailGraph: 175 + (231 − 215) = 191 pixels.
			this.NextTop += this.LeftGraphTemplate.Height + (this.DetailGraph.Top - this.LeftGraphTemplate.Bottom);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not shift controls that are still to be checked.
		/// Template and header controls have no Tag, so they stay.
		/// </summary>
		protected void RemoveChannelRows()
		{
			for (int i = this.Controls.Count - 1; i >= 0; i--)
			{
				string text = (string)this.Controls[i].Tag;
				if (text != null)
				{
					if (text.StartsWith(StringTable.GetString(22440)))
					{
						this.Controls.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// Saves, as JPEG files in the chosen folder, every control whose name starts with either
		/// of two table strings. Each file is named after its control.
		/// </summary>
		protected void SaveImages(object sender, EventArgs e)
		{
			if (this.FolderDialog.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			for (int i = 0; i < this.Controls.Count; i++)
			{
				if (this.Controls[i].Name.StartsWith(StringTable.GetString(22447)) || this.Controls[i].Name.StartsWith(StringTable.GetString(22464)))
				{
					PictureBox pictureBox = (PictureBox)this.Controls[i];
					pictureBox.Image.Save(this.FolderDialog.SelectedPath + StringTable.GetString(22481) + pictureBox.Name + StringTable.GetString(22484), System.Drawing.Imaging.ImageFormat.Jpeg);
				}
			}
		}

		/// <summary>
		/// Cancelling the close and hiding the form keeps this instance and its rows for the next
		/// time it is shown.
		/// </summary>
		protected void HideOnClose(object sender, CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}

		private void EqCurveForm_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The clicked chart's curves, title and name go to a new CoordinateForm. While another
		/// such window is already open, the new one is made slightly transparent.
		/// </summary>
		protected void OpenGraphWindow(object sender, EventArgs e)
		{
			FrequencyChart chart = (FrequencyChart)sender;
			CoordinateForm coordinateForm = new CoordinateForm();
			this.OpenGraphWindows.Add(coordinateForm);
			coordinateForm.FormClosed += new FormClosedEventHandler(this.GraphWindowClosed);
			coordinateForm.Plot.Curves = chart.Curves;
			coordinateForm.Plot.Title = chart.Title;
			coordinateForm.Text = chart.Name;
			if (this.OpenGraphWindows.Count > 1)
			{
				coordinateForm.Opacity = 0.88;
			}
			else
			{
				coordinateForm.Opacity = 1.0;
			}
			coordinateForm.Show();
		}

		private void GraphWindowClosed(object sender, FormClosedEventArgs e)
		{
			this.OpenGraphWindows.Remove(sender);
		}

		private void SmoothingComboChanged(object sender, EventArgs e)
		{
			// Converts the selected index back to an octave fraction: index 1 gives 1/(3·2) = 1/6.
			this.SmoothingFraction = (float)(1.0 / (double)(3f * (float)Math.Pow(2.0, (double)this.SmoothingCombo.SelectedIndex)));
			this.RemoveChannelRows();
			this.RebuildChannelRows();
		}

		/// <summary>
		/// For each active channel, writes two CSV files to the chosen folder, one from each of the
		/// first two curve buffers. The file names come from the channel name plus a table suffix.
		/// </summary>
		private void ExportData(object sender, EventArgs e)
		{
			// Read before the dialog, so one choice covers both the axis and the curve requests.
			bool logSpacing = this.LogSpacingCheck.Checked;
			if (this.FolderDialog.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			string[] channelNames = this.Measurement.ChannelNames;
			string text = this.FolderDialog.SelectedPath + StringTable.GetString(22481);
			int pointCount = this.Measurement.Settings.ExportPointCount;
			// The axis and the curve buffers all have pointCount entries, which satisfies
			// WriteCurveCsv's length check.
			float[] array = this.CreateFrequencyAxis(this.Measurement.Settings.MinFrequency, this.Measurement.Settings.MaxFrequency, pointCount, logSpacing);
			foreach (int current in this.Measurement.ActiveChannels)
			{
				float[] array2 = new float[pointCount];
				float[] array3 = new float[pointCount];
				float[] array4 = new float[pointCount];
				int num = 0;
				float fraction_oct = (float)(this.SmoothingEnabledCheck.Checked ? this.SmoothingFraction : -1.0);
				this.Measurement.GetResponseCurves(array2, array3, null, null, null, current, 32, ref num, fraction_oct, true, logSpacing, true);
				this.Measurement.GetResponseCurves(array2, array3, null, null, array4, current, 32, ref num, fraction_oct, true, logSpacing, true);
				string text2 = text + channelNames[current] + StringTable.GetString(22493);
				this.WriteCurveCsv(array, array2, text2);
				text2 = text + channelNames[current] + StringTable.GetString(22516);
				this.WriteCurveCsv(array, array3, text2);
			}
		}

		/// <summary>
		/// Writes a header line, then one line per point joining the frequency and its value with a
		/// table separator.
		/// </summary>
		protected void WriteCurveCsv(float[] frequencies, float[] values, string fileName)
		{
			if (frequencies.Length != values.Length)
			{
				throw new ArgumentException(StringTable.GetString(22537));
			}
			StreamWriter streamWriter = new StreamWriter(fileName);
			streamWriter.WriteLine(StringTable.GetString(22646));
			for (int i = 0; i < frequencies.Length; i++)
			{
				streamWriter.WriteLine(frequencies[i] + StringTable.GetString(22697) + values[i]);
			}
			streamWriter.Flush();
			streamWriter.Close();
		}

		/// <summary>
		/// The log branch computes min·(max/min)^(i/(count−1)). For example, with 20 to 20000 Hz
		/// and 4 points it gives 20, 200, 2000 and 20000. The linear branch with 0 to 100 and 3
		/// points gives 0, 50 and 100. Both branches include both endpoints.
		/// </summary>
		protected float[] CreateFrequencyAxis(float minFrequency, float maxFrequency, int count, bool logarithmic)
		{
			float[] array = new float[count];
			for (int i = 0; i < count; i++)
			{
				if (logarithmic)
				{
					array[i] = (float)Math.Pow(10.0, (double)i * Math.Log10((double)(maxFrequency / minFrequency)) / (double)(count - 1) + Math.Log10((double)minFrequency));
				}
				else
				{
					array[i] = (float)i * (maxFrequency - minFrequency) / (float)(count - 1) + minFrequency;
				}
			}
			return array;
		}

		/// <summary>
		/// Writes one value per line and stops at whichever is shorter, count or the array.
		/// </summary>
		protected void WriteValues(float[] values, int count, string fileName)
		{
			StreamWriter streamWriter = new StreamWriter(fileName);
			int num = Math.Min(count, values.Length);
			for (int i = 0; i < num; i++)
			{
				streamWriter.WriteLine(values[i]);
			}
			streamWriter.Flush();
			streamWriter.Close();
		}

		/// <summary>
		/// Greys out the smoothing choice while smoothing is off, then rebuilds so the charts
		/// switch to or from the -1 fraction.
		/// </summary>
		private void SmoothingEnabledChanged(object sender, EventArgs e)
		{
			bool @checked = this.SmoothingEnabledCheck.Checked;
			this.SmoothingCombo.Enabled = @checked;
			this.SmoothingLabel.Enabled = @checked;
			this.RemoveChannelRows();
			this.RebuildChannelRows();
		}

		/// <summary>
		/// Builds the header controls and the three hidden template charts that AddChannelRow
		/// copies from. The hidden DetailGraph serves only to measure the gap between rows.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(EqCurveForm));
			this.FolderDialog = new FolderBrowserDialog();
			this.TitleLabel = new Label();
			this.SmoothingCombo = new ComboBox();
			this.SmoothingLabel = new Label();
			this.LogSpacingCheck = new CheckBox();
			this.SmoothingEnabledCheck = new CheckBox();
			this.ExportDataButton = new FlatButton();
			this.DetailGraph = new FrequencyChart();
			this.RightGraphTemplate = new FrequencyChart();
			this.MiddleGraphTemplate = new FrequencyChart();
			this.LeftGraphTemplate = new FrequencyChart();
			this.SaveImagesButton = new FlatButton();
			((System.ComponentModel.ISupportInitialize)this.DetailGraph).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.RightGraphTemplate).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.MiddleGraphTemplate).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.LeftGraphTemplate).BeginInit();
			base.SuspendLayout();
			this.FolderDialog.Description = StringTable.GetString(22700);
			this.FolderDialog.SelectedPath = StringTable.GetString(22741);
			this.TitleLabel.AutoSize = true;
			this.TitleLabel.Font = new System.Drawing.Font(StringTable.GetString(2514), 14f);
			this.TitleLabel.Location = new System.Drawing.Point(3, 11);
			this.TitleLabel.Name = StringTable.GetString(22754);
			this.TitleLabel.Size = new System.Drawing.Size(92, 22);
			this.TitleLabel.TabIndex = 2;
			this.TitleLabel.Text = StringTable.GetString(22801);
			this.TitleLabel.Visible = false;
			this.SmoothingCombo.FormattingEnabled = true;
			this.SmoothingCombo.Location = new System.Drawing.Point(672, 6);
			this.SmoothingCombo.Name = StringTable.GetString(22822);
			this.SmoothingCombo.Size = new System.Drawing.Size(53, 21);
			this.SmoothingCombo.TabIndex = 3;
			this.SmoothingCombo.Text = StringTable.GetString(22845);
			this.SmoothingCombo.SelectedIndexChanged += new EventHandler(this.SmoothingComboChanged);
			this.SmoothingLabel.AutoSize = true;
			this.SmoothingLabel.Location = new System.Drawing.Point(731, 11);
			this.SmoothingLabel.Name = StringTable.GetString(22852);
			this.SmoothingLabel.Size = new System.Drawing.Size(95, 13);
			this.SmoothingLabel.TabIndex = 4;
			this.SmoothingLabel.Text = StringTable.GetString(22881);
			this.LogSpacingCheck.AutoSize = true;
			this.LogSpacingCheck.Checked = true;
			this.LogSpacingCheck.CheckState = CheckState.Checked;
			this.LogSpacingCheck.Location = new System.Drawing.Point(421, 9);
			this.LogSpacingCheck.Name = StringTable.GetString(22914);
			this.LogSpacingCheck.Size = new System.Drawing.Size(130, 17);
			this.LogSpacingCheck.TabIndex = 6;
			this.LogSpacingCheck.Text = StringTable.GetString(22945);
			this.LogSpacingCheck.UseVisualStyleBackColor = true;
			this.LogSpacingCheck.Visible = false;
			this.SmoothingEnabledCheck.AutoSize = true;
			this.SmoothingEnabledCheck.Checked = true;
			this.SmoothingEnabledCheck.CheckState = CheckState.Checked;
			this.SmoothingEnabledCheck.Cursor = Cursors.Default;
			this.SmoothingEnabledCheck.Location = new System.Drawing.Point(651, 10);
			this.SmoothingEnabledCheck.Name = StringTable.GetString(22984);
			this.SmoothingEnabledCheck.Size = new System.Drawing.Size(15, 14);
			this.SmoothingEnabledCheck.TabIndex = 7;
			this.SmoothingEnabledCheck.UseVisualStyleBackColor = true;
			this.SmoothingEnabledCheck.Visible = false;
			this.SmoothingEnabledCheck.CheckedChanged += new EventHandler(this.SmoothingEnabledChanged);
			this.ExportDataButton.BackColor = System.Drawing.Color.Transparent;
			this.ExportDataButton.HoverColor = System.Drawing.Color.FromArgb(30, 30, 30);
			this.ExportDataButton.ButtonImage = null;
			this.ExportDataButton.Enabled = false;
			this.ExportDataButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.ExportDataButton.FlatAppearance.BorderSize = 3;
			this.ExportDataButton.FlatStyle = FlatStyle.Flat;
			this.ExportDataButton.Location = new System.Drawing.Point(270, 6);
			this.ExportDataButton.Name = StringTable.GetString(23029);
			this.ExportDataButton.Size = new System.Drawing.Size(144, 23);
			this.ExportDataButton.TabIndex = 5;
			this.ExportDataButton.Text = StringTable.GetString(23086);
			this.ExportDataButton.UseVisualStyleBackColor = false;
			this.ExportDataButton.Visible = false;
			this.ExportDataButton.Click += new EventHandler(this.ExportData);
			this.DetailGraph.BackColor = System.Drawing.Color.White;
			this.DetailGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.DetailGraph.Curves = (ArrayList)componentResourceManager.GetObject(StringTable.GetString(23129));
			this.DetailGraph.GridColor = System.Drawing.Color.Gray;
			this.DetailGraph.AxisColor = System.Drawing.Color.Gray;
			this.DetailGraph.TitleFont = new System.Drawing.Font(StringTable.GetString(2514), 14f);
			this.DetailGraph.Location = new System.Drawing.Point(7, 231);
			this.DetailGraph.MinFrequency = 25f;
			this.DetailGraph.MaxFrequency = 20000f;
			this.DetailGraph.MinLevelDb = -40f;
			this.DetailGraph.MaxLevelDb = 20f;
			this.DetailGraph.Name = StringTable.GetString(23190);
			this.DetailGraph.LogScale = true;
			this.DetailGraph.Size = new System.Drawing.Size(324, 175);
			this.DetailGraph.TabIndex = 1;
			this.DetailGraph.TabStop = false;
			this.DetailGraph.Title = null;
			this.DetailGraph.Subtitle = null;
			this.DetailGraph.Visible = false;
			this.RightGraphTemplate.BackColor = System.Drawing.Color.White;
			this.RightGraphTemplate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.RightGraphTemplate.Curves = (ArrayList)componentResourceManager.GetObject(StringTable.GetString(23237));
			this.RightGraphTemplate.GridColor = System.Drawing.Color.Gray;
			this.RightGraphTemplate.AxisColor = System.Drawing.Color.Gray;
			this.RightGraphTemplate.TitleFont = new System.Drawing.Font(StringTable.GetString(2514), 14f);
			this.RightGraphTemplate.Location = new System.Drawing.Point(671, 40);
			this.RightGraphTemplate.MinFrequency = 25f;
			this.RightGraphTemplate.MaxFrequency = 20000f;
			this.RightGraphTemplate.MinLevelDb = -40f;
			this.RightGraphTemplate.MaxLevelDb = 20f;
			this.RightGraphTemplate.Name = StringTable.GetString(23302);
			this.RightGraphTemplate.LogScale = true;
			this.RightGraphTemplate.Size = new System.Drawing.Size(324, 175);
			this.RightGraphTemplate.TabIndex = 1;
			this.RightGraphTemplate.TabStop = false;
			this.RightGraphTemplate.Title = StringTable.GetString(23353);
			this.RightGraphTemplate.Subtitle = null;
			this.RightGraphTemplate.Visible = false;
			this.MiddleGraphTemplate.BackColor = System.Drawing.Color.White;
			this.MiddleGraphTemplate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.MiddleGraphTemplate.Curves = (ArrayList)componentResourceManager.GetObject(StringTable.GetString(23374));
			this.MiddleGraphTemplate.GridColor = System.Drawing.Color.Gray;
			this.MiddleGraphTemplate.AxisColor = System.Drawing.Color.Gray;
			this.MiddleGraphTemplate.TitleFont = new System.Drawing.Font(StringTable.GetString(2514), 14f);
			this.MiddleGraphTemplate.Location = new System.Drawing.Point(339, 40);
			this.MiddleGraphTemplate.MinFrequency = 25f;
			this.MiddleGraphTemplate.MaxFrequency = 20000f;
			this.MiddleGraphTemplate.MinLevelDb = -40f;
			this.MiddleGraphTemplate.MaxLevelDb = 20f;
			this.MiddleGraphTemplate.Name = StringTable.GetString(23437);
			this.MiddleGraphTemplate.LogScale = true;
			this.MiddleGraphTemplate.Size = new System.Drawing.Size(324, 175);
			this.MiddleGraphTemplate.TabIndex = 1;
			this.MiddleGraphTemplate.TabStop = false;
			this.MiddleGraphTemplate.Title = StringTable.GetString(23486);
			this.MiddleGraphTemplate.Subtitle = null;
			this.MiddleGraphTemplate.Visible = false;
			this.LeftGraphTemplate.BackColor = System.Drawing.Color.White;
			this.LeftGraphTemplate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.LeftGraphTemplate.Cursor = Cursors.Hand;
			this.LeftGraphTemplate.Curves = (ArrayList)componentResourceManager.GetObject(StringTable.GetString(23507));
			this.LeftGraphTemplate.GridColor = System.Drawing.Color.Gray;
			this.LeftGraphTemplate.AxisColor = System.Drawing.Color.Gray;
			this.LeftGraphTemplate.TitleFont = new System.Drawing.Font(StringTable.GetString(2514), 14f);
			this.LeftGraphTemplate.Location = new System.Drawing.Point(7, 40);
			this.LeftGraphTemplate.MinFrequency = 25f;
			this.LeftGraphTemplate.MaxFrequency = 20000f;
			this.LeftGraphTemplate.MinLevelDb = -40f;
			this.LeftGraphTemplate.MaxLevelDb = 20f;
			this.LeftGraphTemplate.Name = StringTable.GetString(23566);
			this.LeftGraphTemplate.LogScale = true;
			this.LeftGraphTemplate.Size = new System.Drawing.Size(324, 175);
			this.LeftGraphTemplate.TabIndex = 1;
			this.LeftGraphTemplate.TabStop = false;
			this.LeftGraphTemplate.Title = StringTable.GetString(23611);
			this.LeftGraphTemplate.Subtitle = null;
			this.LeftGraphTemplate.Visible = false;
			this.LeftGraphTemplate.Click += new EventHandler(this.OpenGraphWindow);
			this.SaveImagesButton.BackColor = System.Drawing.Color.Transparent;
			this.SaveImagesButton.HoverColor = System.Drawing.Color.FromArgb(30, 30, 30);
			this.SaveImagesButton.ButtonImage = null;
			this.SaveImagesButton.Enabled = false;
			this.SaveImagesButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.SaveImagesButton.FlatAppearance.BorderSize = 3;
			this.SaveImagesButton.FlatStyle = FlatStyle.Flat;
			this.SaveImagesButton.Location = new System.Drawing.Point(120, 6);
			this.SaveImagesButton.Name = StringTable.GetString(23624);
			this.SaveImagesButton.Size = new System.Drawing.Size(144, 23);
			this.SaveImagesButton.TabIndex = 0;
			this.SaveImagesButton.Text = StringTable.GetString(23657);
			this.SaveImagesButton.UseVisualStyleBackColor = false;
			this.SaveImagesButton.Visible = false;
			this.SaveImagesButton.Click += new EventHandler(this.SaveImages);
			base.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			base.ClientSize = new System.Drawing.Size(1005, 786);
			base.Controls.Add(this.SmoothingEnabledCheck);
			base.Controls.Add(this.LogSpacingCheck);
			base.Controls.Add(this.ExportDataButton);
			base.Controls.Add(this.SmoothingLabel);
			base.Controls.Add(this.SmoothingCombo);
			base.Controls.Add(this.TitleLabel);
			base.Controls.Add(this.DetailGraph);
			base.Controls.Add(this.RightGraphTemplate);
			base.Controls.Add(this.MiddleGraphTemplate);
			base.Controls.Add(this.LeftGraphTemplate);
			base.Controls.Add(this.SaveImagesButton);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			base.Icon = (System.Drawing.Icon)componentResourceManager.GetObject(StringTable.GetString(14464));
			base.MinimizeBox = false;
			this.Name = StringTable.GetString(23704);
			this.Text = StringTable.GetString(23745);
			base.Load += new EventHandler(this.EqCurveForm_Load);
			base.Closing += new CancelEventHandler(this.HideOnClose);
			((System.ComponentModel.ISupportInitialize)this.DetailGraph).EndInit();
			((System.ComponentModel.ISupportInitialize)this.RightGraphTemplate).EndInit();
			((System.ComponentModel.ISupportInitialize)this.MiddleGraphTemplate).EndInit();
			((System.ComponentModel.ISupportInitialize)this.LeftGraphTemplate).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
