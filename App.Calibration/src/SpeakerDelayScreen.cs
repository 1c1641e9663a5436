/*
 * A calibration screen lists each used speaker with its number, name, detected type, a distance in
 * a switchable unit, its delay, an optional delay range and a crossover choice. GetMode clears and
 * rebuilds the header and all rows from Context on every call. BuildChannelRows ranks each
 * channel's crossover candidates by score into channelChoices and lets Context.SortModuleList
 * adjust them before any row is drawn. A combo box change runs SortModuleList again and swaps each
 * row between a combo box and a label to match its new choice count. CanNavigateBack reads the
 * chosen frequencies back out of the row controls' text and passes them to
 * Context.SetModuleSelection.
 */
namespace App.Calibration
{
	using System;
	using Lanteno.MultEQ4;
	using global::Calibration;
	using System.Collections;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	public class SpeakerDelayScreen : BaseForm
	{
		/// <summary>
		/// Marks a "no crossover" entry in channelChoices, shown with string 1673; BuildChannelRows
		/// also passes it to SortModuleList as the position argument.
		/// </summary>
		private const int cNone = -1;
		/// <summary>
		/// Score given to a candidate whose Frequency is 0; scores that are not below this value
		/// never become choices.
		/// </summary>
		private const float cMaxValue = 100000f;

		/// <summary>
		/// The header click moves through this cycle; a unit outside it, such as CENTIMETERS, gives
		/// IndexOf -1, so the next unit is index 0, FEET.
		/// </summary>
		private static readonly DelayUnit[] s_UnitCycle = new DelayUnit[] { DelayUnit.FEET, DelayUnit.METERS };

		[DllImport("User32.dll", EntryPoint = "GetDesktopWindow")]
		public static extern int GetDesktopWindow();

		public SpeakerDelayScreen(
			MainForm mainForm,
			ScreenOptions options)
			: base(mainForm, options)
		{
			RowHeight = 21;
			m_Unit = RegionInfo.CurrentRegion.IsMetric ? DelayUnit.METERS : DelayUnit.FEET;
			// Seven widths, one per m_Text title: column 3 holds the distance and unit toggle, 4
			// the delay, 5 the range (extended mode only) and 6 the crossover choice.
			columnWidths = new int[] { 26, 115, 70, 39, 41, 66, 105 };
			m_Text = new String[] { StringTable.GetString(30997), StringTable.GetString(31002), StringTable.GetString(31019), StringTable.GetString(31044), StringTable.GetString(31053), StringTable.GetString(31072), StringTable.GetString(31107) };
			mr_Init = true;			

			InitializeComponent();

			// When the desktop DPI is not 96, the note label is given twice its designed height.
			Graphics g = Graphics.FromHwnd((IntPtr)GetDesktopWindow());
			if (g != null)
			{
				if (!g.DpiX.Equals(96f))
				{
					label28.Height = label28.Height * 2;
				}
			}
		}

		public override String GetTitle()
		{
			return StringTable.GetString(28565);
		}

		private void InitializeComponent()
		{
			RowsPanel = new System.Windows.Forms.Panel();
			label28 = new System.Windows.Forms.Label();
			m_TitlePanel = new System.Windows.Forms.Panel();
			m_LblMeters = new System.Windows.Forms.Label();
			m_PositiveWarningLabel = new System.Windows.Forms.Panel();
			m_PositiveWarningLabel2 = new System.Windows.Forms.Label();
			CanvasPanel.SuspendLayout();
			RowsPanel.SuspendLayout();
			m_TitlePanel.SuspendLayout();
			m_PositiveWarningLabel.SuspendLayout();
			SuspendLayout();
			// 
			// CanvasPanel
			// 
			CanvasPanel.Controls.Add(RowsPanel);
			CanvasPanel.Controls.Add(m_TitlePanel);
			CanvasPanel.Controls.Add(m_PositiveWarningLabel);
			CanvasPanel.Size = new System.Drawing.Size(464, 308);
			// 
			// RowsPanel
			// 
			RowsPanel.AutoScroll = true;
			RowsPanel.AutoSize = true;
			RowsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			RowsPanel.BackColor = System.Drawing.Color.White;
			RowsPanel.Controls.Add(label28);
			RowsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			RowsPanel.Location = new System.Drawing.Point(0, 29);
			RowsPanel.Name = StringTable.GetString(28600);
			RowsPanel.Size = new System.Drawing.Size(464, 247);
			RowsPanel.TabIndex = 0;
			// 
			// label28
			// 
			label28.Location = new System.Drawing.Point(4, 203);
			label28.Name = StringTable.GetString(28625);
			label28.Size = new System.Drawing.Size(414, 44);
			label28.TabIndex = 1;
			label28.Text = StringTable.GetString(28676);
			label28.Visible = false;
			// 
			// m_TitlePanel
			// 
			m_TitlePanel.Controls.Add(m_LblMeters);
			m_TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
			m_TitlePanel.Location = new System.Drawing.Point(0, 0);
			m_TitlePanel.Name = StringTable.GetString(28783);
			m_TitlePanel.Size = new System.Drawing.Size(464, 29);
			m_TitlePanel.TabIndex = 2;
			// 
			// m_LblMeters
			// 
			m_LblMeters.AutoSize = true;
			m_LblMeters.Font = new System.Drawing.Font(StringTable.GetString(27963), 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			m_LblMeters.ForeColor = System.Drawing.Color.Blue;
			m_LblMeters.Location = new System.Drawing.Point(192, 13);
			m_LblMeters.Name = StringTable.GetString(28800);
			m_LblMeters.Size = new System.Drawing.Size(39, 13);
			m_LblMeters.TabIndex = 2;
			m_LblMeters.Text = StringTable.GetString(28847);
			// 
			// m_PositiveWarningLabel
			// 
			m_PositiveWarningLabel.Controls.Add(m_PositiveWarningLabel2);
			m_PositiveWarningLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			m_PositiveWarningLabel.Location = new System.Drawing.Point(0, 276);
			m_PositiveWarningLabel.Name = StringTable.GetString(28862);
			m_PositiveWarningLabel.Size = new System.Drawing.Size(464, 32);
			m_PositiveWarningLabel.TabIndex = 1;
			// 
			// m_PositiveWarningLabel2
			// 
			m_PositiveWarningLabel2.Location = new System.Drawing.Point(0, 0);
			m_PositiveWarningLabel2.Name = StringTable.GetString(28885);
			m_PositiveWarningLabel2.Size = new System.Drawing.Size(418, 32);
			m_PositiveWarningLabel2.TabIndex = 0;
			m_PositiveWarningLabel2.Text = StringTable.GetString(28914);
			// 
			// SpeakerDelayScreen
			// 
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(464, 308);
			Name = StringTable.GetString(29106);
			CanvasPanel.ResumeLayout(false);
			CanvasPanel.PerformLayout();
			RowsPanel.ResumeLayout(false);
			m_TitlePanel.ResumeLayout(false);
			m_TitlePanel.PerformLayout();
			m_PositiveWarningLabel.ResumeLayout(false);
			ResumeLayout(false);

		}

		/// <summary>
		/// These overloads default to no index, which leaves the label unnamed, and to black text.
		/// </summary>
		protected Label AddLabel(String s, int width)
		{
			return AddLabel(s, width, -1, false);
		}

		protected Label AddLabel(String s, int width, bool center)
		{
			return AddLabel(s, width, -1, center);
		}

		protected Label AddLabel(String s, int width, int index)
		{
			return AddLabel(s, width, Color.Black, index, false);
		}

		protected Label AddLabel(String s, int width, int index, bool center)
		{
			return AddLabel(s, width, Color.Black, index, center);
		}

		/// <summary>
		/// Any unit other than METERS or CENTIMETERS gets the feet string.
		/// </summary>
		private String Unit(DelayUnit unit)
		{
			switch (unit)
			{
				case DelayUnit.METERS:
					return StringTable.GetString(29129);
				case DelayUnit.CENTIMETERS:
					return StringTable.GetString(29146);
				case DelayUnit.FEET:
				default:
					return StringTable.GetString(29190);
			}
		}

		/// <summary>
		/// Lays title labels out left to right, moving x by each width. Column 5 is skipped when
		/// showFb is false, so later titles shift left, just as AddChannelRow leaves out its range
		/// column outside extended mode. Column 4 gets a suffix when unused is true; GetMode passes
		/// true when the trim adjustment is nonzero.
		/// </summary>
		protected virtual void PopulateHeader(bool unused, DelayUnit unit, bool showFb)
		{
			Point p = new Point(0, 0);

			m_TitlePanel.Controls.Clear();

			for (int i = 0; i < m_Text.Length; i++)
			{
				if (i == 5 && !showFb)
					continue;

				Label lblTitle = new Label();
				lblTitle.Height = RowHeight + 8;
				lblTitle.Location = p;
				lblTitle.Width = columnWidths[i];
				lblTitle.Text = m_Text[i];

				if (unused == true && i == 4)
				{
					lblTitle.Text += StringTable.GetString(26462);
				}

				if (i == 3) // make button
				{
					lblTitle.Text = Unit(unit);

					// Each rebuild makes a new label with its own handler; the earlier
					// Controls.Clear drops the old one.
					lblTitle.Click += new System.EventHandler(m_LblMeters_Click);
					lblTitle.Cursor = System.Windows.Forms.Cursors.Hand;
					lblTitle.ForeColor = System.Drawing.Color.Blue;
					lblTitle.Font = m_LblMeters.Font;

					ToolTip tt = new ToolTip();
					tt.SetToolTip(lblTitle, StringTable.GetString(29209));
				}

				m_TitlePanel.Controls.Add(lblTitle);

				p.X = p.X + lblTitle.Width;
			}
		}

		/// <summary>
		/// Advances the unit and relabels the header, then finds each used speaker's distance label
		/// by its tag and rewrites it, rounded to two decimals. Labels whose text equals string
		/// 29366 are left unchanged.
		/// </summary>
		private void m_LblMeters_Click(object sender, EventArgs e)
		{
			// Example: from METERS, IndexOf gives 1 and (1 + 1) % 2 = 0, so the unit becomes FEET.
			m_Unit = s_UnitCycle[(Array.IndexOf(s_UnitCycle, m_Unit) + 1) % s_UnitCycle.Length];

			((Label)sender).Text = Unit(m_Unit);

			int[] configSpkNum = Context.UsedSpeakerList;
			foreach (int ch in configSpkNum)
			{
				String label = StringTable.GetString(29351) + ch.ToString();
				Control ctrl = null; ;
				FindControlByTag(RowsPanel, label, ref ctrl);
				Label lblDist = ctrl as Label;
				if (lblDist != null)
				{
					if (lblDist.Text != StringTable.GetString(29366))
					{
						float num = ReadChannelValue(ch, 0, m_Unit);

						String str = Math.Round(num, 2).ToString();
						lblDist.Text = str;
					}
				}
			}
		}

		/// <summary>
		/// Places the label at cursorLocation and moves the cursor right by its width, so calls in
		/// a row fill columns in order. A name made from the prefix plus the index lets
		/// CanNavigateBack and the change handler find the label later.
		/// </summary>
		private Label AddLabel(String s, int width, Color color, int index, bool center)
		{
			Label label = new Label();

			if (index != -1)
			{
				label.Name = StringTable.GetString(26800) + index.ToString();
			}
			label.Location = cursorLocation;
			label.Text = s;
			label.Width = width;
			label.Height = RowHeight;
			label.TextAlign = ContentAlignment.MiddleLeft;
			RowsPanel.Controls.Add(label);

			label.ForeColor = color;
			cursorLocation.X += width;

			return label;
		}


		/// <summary>
		/// Types without a case fall to the default string.
		/// </summary>
		protected String GetSpeakerName(VSpeakerType t)
		{
			switch (t)
			{
				case VSpeakerType.SPEAKER_UNDETECTED:
					return StringTable.GetString(29589);

				case VSpeakerType.SPEAKER_SMALL:
					return StringTable.GetString(29610);

				case VSpeakerType.SUBWOOFER:
					return StringTable.GetString(29629);

				case VSpeakerType.SPEAKER_LARGE:
					return StringTable.GetString(29648);

				default:
					return StringTable.GetString(29675);
			}
		}

		/// <summary>
		/// Draws one row at y = RowHeight * RowIndex. An undetected speaker stops after the type
		/// column. A subwoofer gets fixed text in the last column. Any other speaker gets a combo
		/// box when it has more than one choice, or otherwise a named label holding its single
		/// choice or empty text.
		/// </summary>
		protected virtual void AddChannelRow(int speaker, String chLabel, float distance, float delay)
		{
			cursorLocation = new Point(0, RowHeight * RowIndex);
			RowIndex++;

			VSpeakerType spkid = SpeakerLookup.GetSpeakerType(speaker);
			// The number column shows the speaker index plus one.
			Label lblLevelIndex = AddLabel((speaker + 1).ToString(), columnWidths[0]);

			Label lblSpeakerID = AddLabel(chLabel, columnWidths[1]);

			Label lblDist = AddLabel(GetSpeakerName(spkid), columnWidths[2]);

			if (spkid == VSpeakerType.SPEAKER_UNDETECTED)
				return;

			// The distance label is tagged so m_LblMeters_Click can find it when the unit changes.
			Label lblMeter = AddLabel(Math.Round(distance, 2).ToString(), columnWidths[3], true);

			// tag
			lblMeter.Tag = StringTable.GetString(29351) + speaker.ToString();

			Label lblDelay = AddLabel(Math.Round(delay, 1).ToString(), columnWidths[4], true);

			if (Context.DelayTable.ExtendedMode)
			{
				Label lblDelayrange = AddLabel(SpeakerLookup.GetMinimum(speaker).ToString() + StringTable.GetString(29373) + SpeakerLookup.GetMaximum(speaker).ToString(), columnWidths[5]);
			}

			if (spkid == VSpeakerType.SUBWOOFER)
			{
				Label lblDelayrange = AddLabel(StringTable.GetString(29366), columnWidths[6]);
				return;
			}

			ChoiceComboBox clhStyle = new ChoiceComboBox();
			// ClhBox_SelectedIndexChanged reads the speaker number from the ninth character of
			// this name on, so the prefix must be eight characters long.
			clhStyle.Name = StringTable.GetString(94) + speaker.ToString();
			clhStyle.Width = columnWidths[6];
			clhStyle.Height = RowHeight;
			clhStyle.Location = cursorLocation;

			FillChoiceComboBox(speaker, clhStyle);

			if (clhStyle.Items.Count > 1)
			{
				RowsPanel.Controls.Add(clhStyle);
			}
			else
			{
				if (clhStyle.Items.Count > 0)
				{
					// A single choice is shown as plain text: string 1673 for cNone, otherwise its
					// frequency with a suffix.
					if ((int)channelChoices[speaker][0] == cNone)
						AddLabel(StringTable.GetString(1673), columnWidths[6], speaker);
					else
						AddLabel(bassFrequencies[(int)channelChoices[speaker][0]].ToString() + StringTable.GetString(13131), columnWidths[6], speaker);
				}
				else
				{
					AddLabel("", columnWidths[6], speaker);
				}
			}
		}

		/// <summary>
		/// Items follow channelChoices order, each being cNone or an index into bassFrequencies.
		/// The handler is detached while the items change so that clearing and reselecting do not
		/// re-enter SortModuleList, and it is attached again at the end.
		/// </summary>
		protected void FillChoiceComboBox(int speaker, ComboBox clhBox)
		{
			clhBox.Items.Clear();
			clhBox.SelectedIndexChanged -= new EventHandler(ClhBox_SelectedIndexChanged);
			{
				for (int j2 = 0; j2 < channelChoices[speaker].Count; j2++)
				{
					String strItem;
					if ((int)channelChoices[speaker][j2] == cNone)
					{
						strItem = StringTable.GetString(1673);
					}
					else
					{
						strItem = bassFrequencies[(((int)channelChoices[speaker][j2]))].ToString() + StringTable.GetString(13131);
						if (Context.DelayTable.ExtendedMode)
						{
							strItem += StringTable.GetString(29380);
						}
					}
					int index = clhBox.Items.Add(strItem);
				}
			}

			// The stored selection is restored only when it is in range; otherwise the box is left
			// without a selection.
			if (clhBox.Items.Count > m_SelectedModule[speaker])
			{
				clhBox.SelectedIndex = m_SelectedModule[speaker];
			}
			clhBox.SelectedIndexChanged += new System.EventHandler(ClhBox_SelectedIndexChanged);
		}

		/// <summary>
		/// Ranks candidates for each channel. Example: with bassFrequencies {40, 60, 80} and scores
		/// {100000, 2.5, 1.0}, the sorted order is [2, 1, 0], so the choices are 2 then 1. The 40
		/// entry is dropped because it is not below cMaxValue. cNone is then appended, or put first
		/// when m_Distance is 20 or 30.
		/// </summary>
		protected virtual void BuildChannelRows()
		{
			RowsPanel.Controls.Clear();

			String[] names = Context.ChannelNames;
			CrossoverCandidate[][] channelGroups = Context.ChannelCandidates;
			int count = channelGroups.Length;

			m_ModuleDistances = new float[count][];
			channelChoices = new ArrayList[count];
			m_Distance = new float[count];
			m_SelectedModule = new int[count];
			bassFrequencies = Context.BassCrossovers.GetBassManagementFrequencies();

			for (int i = 0; i < count; i++)
			{
				channelChoices[i] = new ArrayList();

				// Only subwoofer channels get a distance here; the others stay 0, so only
				// subwoofers can match the 20/30 test below.
				if (Context.SubwooferChannels.Contains(i))
				{
					m_Distance[i] = SpeakerLookup.GetMinimum(i);
				}

				if (channelGroups[i] == null)
				{
					// A channel with no candidate group scores every frequency 101 and has cNone
					// as its only choice.
					m_ModuleDistances[i] = bassFrequencies.Select(freq => 101f).ToArray();
					channelChoices[i].Add(cNone);
				}
				else
				{
					CrossoverCandidate[] modules = bassFrequencies.Select(freq => channelGroups[i].FirstOrDefault(info => info.Frequency == freq)).ToArray();
					m_ModuleDistances[i] = modules.Select(info => info.Frequency == 0f ? cMaxValue : info.BestScore).ToArray();
					int[] order = m_ModuleDistances[i].Select((dist, index) => index).ToArray();
					float[] sortedDist = new float[m_ModuleDistances[i].Length];
					m_ModuleDistances[i].CopyTo(sortedDist, 0);
					// Sorts the index array by score, lowest first, while leaving
					// m_ModuleDistances in frequency order.
					Array.Sort(sortedDist, order);

					for (int j = 0; j < order.Length; j++)
					{
						if (m_ModuleDistances[i][order[j]] < cMaxValue)
						{
							// Stores the position of the candidate's frequency, cast to int,
							// within bassFrequencies.
							channelChoices[i].Add(Array.IndexOf(bassFrequencies, (int)modules[order[j]].Frequency));
						}
					}

					if (m_Distance[i] == 20f || m_Distance[i] == 30f)
					{
						channelChoices[i].Insert(0, cNone);
					}
					else
					{
						channelChoices[i].Add(cNone);
					}
				}
			}

			// Runs while every m_SelectedModule entry is still 0.
			Context.SortModuleList(m_ModuleDistances, channelChoices, m_SelectedModule, cNone, bassFrequencies, m_Distance);

			ChangeTracker.Changed = true;

			foreach (int ch in Context.UsedSpeakerList)
			{
				// Rows are added only for used speakers and in that order, which the handler
				// relies on when it sets Top to RowHeight * i.
				AddChannelRow(ch, names[ch], ReadChannelValue(ch, 0, m_Unit), Context.GetDelay(ch));
			}

			label28.Text = Context.DelayTable.NoteText;
			// The note is shown only when the delay table supplies text.
			if (label28.Text != null)
			{
				label28.Show();
				RowsPanel.Controls.Add(label28);
			}
		}

		protected virtual float ReadChannelValue(int speaker, int dummy, DelayUnit unit)
		{
			return Context.GetDisplayDelay(speaker, dummy, unit);
		}

		/// <summary>
		/// mr_Init is set just before it is tested, so each call rebuilds the header and rows;
		/// resetting RowIndex starts the rows at the top. The warning shows only when the trim is
		/// nonzero and Context asks for it.
		/// </summary>
		public override ScreenMode GetMode()
		{
			RowIndex = 0;
			mr_Init = true;

			if (mr_Init == true)
			{
				PopulateHeader(Context.TrimAdjustment != 0f, m_Unit, Context.DelayTable.ExtendedMode);

				BuildChannelRows();

				mr_Init = false;
			}

			if (Context.TrimAdjustment != 0f && Context.ShowWarning == true)
			{
				m_PositiveWarningLabel2.Visible = true;
				m_PositiveWarningLabel2.Text = StringTable.GetString(29395) + Context.TrimAdjustment.ToString() + StringTable.GetString(14596);
			}
			else
			{
				m_PositiveWarningLabel2.Visible = false;
			}

			return ScreenMode.Default;
		}

		/// <summary>
		/// Builds one value per used speaker: 0 for the no-crossover text, otherwise the integer
		/// before string 29690 in the control's text. Rows that have neither a named combo box nor
		/// a named label keep the default 0. It always returns true.
		/// </summary>
		public override bool CanNavigateBack()
		{
			int[] configSpkNum = Context.UsedSpeakerList;
			int[] tmplist = new int[configSpkNum.Length];

			for (int i = 0; i < configSpkNum.Length; i++)
			{
				Control ctrl = null;

				String label = StringTable.GetString(94) + configSpkNum[i].ToString();
				ZoneConfigurationScreen.FindControlRecursive(RowsPanel, ref label, ref ctrl);
				ComboBox clhBox = ctrl as ComboBox;
				if (clhBox != null)
				{
					String item = clhBox.SelectedItem.ToString();
					if (item.Equals(StringTable.GetString(1673)))
					{
						tmplist[i] = 0;
					}
					else
					{
						int index = item.IndexOf(StringTable.GetString(29690));
						tmplist[i] = int.Parse(item.Substring(0, index));
					}
				}
				else
				{
					// With no combo box, falls back to the label that AddLabel named with the same
					// index.
					String label2 = StringTable.GetString(26800) + configSpkNum[i].ToString();
					ZoneConfigurationScreen.FindControlRecursive(RowsPanel, ref label2, ref ctrl);
					Label lblBox = ctrl as Label;

					if (lblBox != null)
					{
						String item = lblBox.Text;
						if (item.Equals(StringTable.GetString(1673)))
						{
							tmplist[i] = 0;
						}
						else
						{
							int index = item.IndexOf(StringTable.GetString(29690));
							if (index != -1)
							{
								tmplist[i] = int.Parse(item.Substring(0, index));
							}
							else
							{
								tmplist[i] = 0;
							}
						}
					}
				}
			}

			Context.SetModuleSelection(tmplist);

			return true;
		}

		public override String GetSubtitle()
		{
			return StringTable.GetString(29693);
		}

		public override MultEQProScreen GetScreen()
		{
			return MultEQProScreen.DetectionResults;
		}

		/// <summary>
		/// Stores the new selection for the speaker named by the sender and sorts the choices
		/// again. On s_OK, it reconciles every row except undetected ones and subwoofers. A row
		/// with more than one choice gets a combo box, which replaces its label at the same Left. A
		/// row with one choice or none gets a label in place of its combo box, shows its first
		/// choice and resets its selection to 0.
		/// </summary>
		private void ClhBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Example: a name made of the eight-character prefix followed by "3" gives 3.
			int pos = int.Parse(((Control)sender).Name.Substring(8));
			m_SelectedModule[pos] = ((ComboBox)sender).SelectedIndex;

			Win32Error err = Context.SortModuleList(m_ModuleDistances, channelChoices, m_SelectedModule, pos, bassFrequencies, m_Distance);
			ChangeTracker.Changed = true;

			if (err == Win32Error.s_OK)
			{
				int[] configSpkNum = Context.UsedSpeakerList;
				Control c = null;
				for (int i = 0; i < configSpkNum.Length; i++)
				{
					VSpeakerType tmp = SpeakerLookup.GetSpeakerType(configSpkNum[i]);
					switch (tmp)
					{
						case VSpeakerType.SPEAKER_UNDETECTED:
						case VSpeakerType.SUBWOOFER:
							continue;
					}

					String label = StringTable.GetString(94) + configSpkNum[i].ToString();
					ZoneConfigurationScreen.FindControlRecursive(RowsPanel, ref label, ref c);

					ComboBox clhBox = c as ComboBox;
					if (channelChoices[configSpkNum[i]].Count > 1)
					{
						if (clhBox == null)
						{
							clhBox = new ChoiceComboBox();
							clhBox.Name = StringTable.GetString(94) + configSpkNum[i].ToString();
							// Width is capped so the box stays inside the panel.
							clhBox.Width = Math.Min(columnWidths[6], RowsPanel.Width - clhBox.Left);
							clhBox.Height = RowHeight;
							clhBox.Top = RowHeight * i;

							label = StringTable.GetString(26800) + configSpkNum[i].ToString();
							ZoneConfigurationScreen.FindControlRecursive(RowsPanel, ref label, ref c);
							Control parent = c.Parent;
							clhBox.Left = c.Left;

							parent.Controls.Remove(c);
							parent.Controls.Add(clhBox);
						}
						FillChoiceComboBox(configSpkNum[i], clhBox);
					}
					else
					{
						Label lblBox;
						if (clhBox != null)
						{
							Control parent = clhBox.Parent;
							lblBox = new Label();
							lblBox.Left = clhBox.Left;
							clhBox.Parent.Controls.Remove(clhBox);
							lblBox.Top = RowHeight * i;
							lblBox.Width = Math.Min(columnWidths[6], RowsPanel.Width - lblBox.Left);
							lblBox.Height = RowHeight;
							lblBox.Name = StringTable.GetString(26800) + configSpkNum[i].ToString();
							lblBox.ForeColor = Color.Black;

							lblBox.TextAlign = ContentAlignment.MiddleLeft;
							parent.Controls.Add(lblBox);
						}
						else
						{
							label = StringTable.GetString(26800) + configSpkNum[i].ToString();
							ZoneConfigurationScreen.FindControlRecursive(RowsPanel, ref label, ref c);
							lblBox = c as Label;
						}

						if (channelChoices[configSpkNum[i]].Count > 0)
						{
							if ((int)channelChoices[configSpkNum[i]][0] == cNone)
							{
								lblBox.Text = StringTable.GetString(1673);
							}
							else
							{
								lblBox.Text = bassFrequencies[(int)channelChoices[configSpkNum[i]][0]].ToString() + StringTable.GetString(13131);
							}
							m_SelectedModule[configSpkNum[i]] = 0;
						}
						else
						{
							lblBox.Text = "";
						}
					}
				}
			}
		}

		protected int RowIndex;
		private Panel m_TitlePanel;
		protected int RowHeight;
		private Panel m_PositiveWarningLabel;
		protected Panel RowsPanel;
		private Label label28;
		private Label m_PositiveWarningLabel2;
		private DelayUnit m_Unit;
		private Label m_LblMeters;
		protected int[] columnWidths;
		private String[] m_Text;
		protected Point cursorLocation;
		private float[][] m_ModuleDistances;
		protected ArrayList[] channelChoices;
		private int[] m_SelectedModule;
		protected int[] bassFrequencies;
		private float[] m_Distance;
		private bool mr_Init;
	}
}
