/*
 * Shows the target curves that Context lists as a grid of thumbnail plots with radio buttons, and
 * offers three filter-option check boxes and buttons that edit or load custom curve data. GetMode
 * sets up the check boxes and button visibility from Context defaults on its first call, then
 * InitCurves builds the thumbnail grid once. Later edits (check boxes, the band dialogs, a loaded
 * curve file) call ReloadCurveImages to redraw every thumbnail. The band dialogs are kept in
 * static fields, so all instances share them until ResetStatics clears them. The selected index,
 * options and curve data go back to Context in CanNavigateBack or HandleContinueOnClick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Lanteno.MultEQ4;
using Calibration;
using System.IO;
using System.Diagnostics;
using System.Globalization;

namespace App.Calibration
{
    public class FilterSelectionScreen : BaseForm
    {
        /// <summary>
        /// Used only by ChangedSetting1 to pick a text file of float values, one per line.
        /// </summary>
        OpenFileDialog m_OpenFile;

        /// <summary>
        /// Index of the curve whose name matches string table entry 10296, or -1 until InitCurves
        /// finds it. Only that curve is plotted and saved with m_plotLfcTargetCurve.
        /// </summary>
        int m_iBothTargetCurveIndex = -1;
        /// <summary>
        /// Static, so an edited dialog and its bands outlive this screen. Which of the two is
        /// created depends on IsBassManagementAvailable at the first click of btnTargetCurveBoth.
        /// </summary>
        static CustomCurveDialog m_dlgBothTargetCurve = null;
        static PeqForm m_dlgShortTargetCurve = null;
        FlatButton btnTargetCurveShort;
        /// <summary>
        /// Float data loaded from a file by HandleLfcTargetCurveOnClick; null until a file is
        /// loaded.
        /// </summary>
        private float[] m_plotLfcTargetCurve = null;
        FlatButton btnTargetCurveBoth;
        FlatButton btnLfcTargetCurveBoth;

        /// <summary>
        /// Makes GetMode copy the Context defaults into the controls only on its first call, so
        /// later calls keep the user's choices.
        /// </summary>
        private bool m_bInLoadingMode = true;
        Panel pnlTargetCurveChoice;
        CheckBox chkLfcZero;
        Panel pnlChoice;
        CheckBox chkLfe;
        CheckBox chkLfeRp22;

        /// <summary>
        /// Index of the selected curve. It is set from Context in GetMode and then replaced by
        /// rb_CheckedChanged.
        /// </summary>
        int m_defaultCurveIndex;

        /// <summary>
        /// Thumbnails built by InitCurves; each Tag holds its curve index. Entry 0 holds the traces
        /// that the others copy in ReloadCurveImages.
        /// </summary>
        private List<WaveformDisplay> m_options = new List<WaveformDisplay>();


        public FilterSelectionScreen(MainForm mainForm, ScreenOptions options)
            :base(mainForm, options)
        {
            InitializeComponent();
        }

        internal static void ResetStatics()
        {
            m_dlgBothTargetCurve = null;
            m_dlgShortTargetCurve = null;
        }

        /// <summary>
        /// Plots only the selected curve into the editor, passing null for the LFE bands and custom
        /// data and 0 as the channel, unlike the thumbnails.
        /// </summary>
        public void DrawPreview(CurveEditorForm editor)
        {
            float[] curveData =
                    Context.ExtractShowSetting(
                            GetFilterOptions(),
                            GetTargetCurves(),
                            null,
                            m_defaultCurveIndex,
                            null,
                            0,
                            editor.Width,
                            editor.MinX,
                            editor.MaxX);

            editor.AddCurve(curveData, Color.Tomato);
        }


        #region Panel Loading

        /// <summary>
        /// Check box visibility comes from DefaultFilterOptions and the checked state from
        /// ActiveFilterOptions. Setting Checked can raise chks_CheckedChanged, whose
        /// ReloadCurveImages returns at once because the thumbnails don't exist yet.
        /// </summary>
        public override ScreenMode GetMode()
        {
            if (m_bInLoadingMode)
            {
                FilterOptions m = Context.DefaultValues.DefaultFilterOptions;
                chkLfe.Visible = ((m & FilterOptions.MidrangeComp) == FilterOptions.MidrangeComp);
                chkLfcZero.Visible = ((m & FilterOptions.HighFrequencyComp1) == FilterOptions.HighFrequencyComp1);
                chkLfeRp22.Visible = ((m & FilterOptions.HighFrequencyComp2) == FilterOptions.HighFrequencyComp2);

                FilterOptions d = Context.DefaultValues.ActiveFilterOptions;
                chkLfe.Checked = ((d & FilterOptions.MidrangeComp) == FilterOptions.MidrangeComp);
                chkLfcZero.Checked = ((d & FilterOptions.HighFrequencyComp1) == FilterOptions.HighFrequencyComp1);
                chkLfeRp22.Checked = ((d & FilterOptions.HighFrequencyComp2) == FilterOptions.HighFrequencyComp2);

                m_defaultCurveIndex = Context.Curves.GetDefaultTargetCurveIndex();

                btnTargetCurveShort.Visible = Context.Limits.IsLfcCurveAvailable;
                btnTargetCurveBoth.Visible = Context.DefaultValues.IsMainsLfeAvailable;
                btnLfcTargetCurveBoth.Visible = Context.Limits.IsLFEFilterAvailable();

                m_bInLoadingMode = false;
            }

            // Runs on every call but returns early once the thumbnails exist.
            InitCurves();

            return ScreenMode.Default;
        }

        /// <summary>
        /// Reads bands from whichever dialog matches the current bass-management state; null if
        /// that dialog hasn't been created.
        /// </summary>
        private SpeakerSettings[] GetTargetCurves()
        {
            
            if (Context.Limits.IsBassManagementAvailable())
            {
                if (m_dlgBothTargetCurve == null)
                {
                    return null;
                }
                return m_dlgBothTargetCurve.GetBands();
            }
            else
            {
                if (m_dlgShortTargetCurve == null)
                {
                    return null;
                }
                return m_dlgShortTargetCurve.GetBands();
            }

        }

        /// <summary>
        /// Same dialog choice as GetTargetCurves, but returns per-channel data from CollectBands.
        /// </summary>
        private ChannelData[] GetLFETargetCurves()
        {

            if (Context.Limits.IsBassManagementAvailable())
            {
                if (m_dlgBothTargetCurve == null)
                {
                    return null;
                }
                return m_dlgBothTargetCurve.CollectBands();
            }
            else
            {
                if (m_dlgShortTargetCurve == null)
                {
                    return null;
                }
                return m_dlgShortTargetCurve.CollectBands();
            }

        }

        /// <summary>
        /// Walks Context.SpeakerIndexes in order and returns the first small or large speaker.
        /// Otherwise it returns the last subwoofer seen, or -1 if there is neither. Example: types
        /// SUB(3), SUB(5) give 5; SUB(3), SMALL(7) give 7.
        /// </summary>
        private int FindFirstNonLFEChannel()
        {
            int iRef = -1;
            foreach (int iSortChan in Context.SpeakerIndexes)
            {
                switch (SpeakerLookup.GetSpeakerType(iSortChan))
                {
                    case VSpeakerType.SPEAKER_SMALL:
                        return iSortChan;
                    case VSpeakerType.SPEAKER_LARGE:
                        return iSortChan;
                    case VSpeakerType.SUBWOOFER:
                        iRef = iSortChan;
                        break;
                }
            }

            return iRef;
        }


        /// <summary>
        /// Builds the grid only once, because m_options is non-empty afterwards. Later redraws go
        /// through ReloadCurveImages.
        /// </summary>
        void InitCurves()
        {
            if (m_options.Count > 0)
            {
                return;
            }

            pnlTargetCurveChoice.Controls.Clear();

            // declare array of chocie panels for total target curves    
            string[] ChoiceArray = Context.GetTargetCurveNames();

            // get panel that displays a plot
            WaveformDisplay playout;
            // One display collects the traces of all curves and is rendered once. Each choice is a
            // clone that highlights its own trace, so the curve data is computed only once per
            // curve.
            playout = new WaveformDisplay();

            for (int i = 0; i < ChoiceArray.Length; i++)
            {
                // On the first build m_iBothTargetCurveIndex is usually still -1, because the
                // second loop sets it. The custom data then shows only after a reload.
                float[] curveData =
                        Context.ExtractShowSetting(
                                GetFilterOptions(),
                                GetTargetCurves(),
                                GetLFETargetCurves(),
                                i,
                                (i == m_iBothTargetCurveIndex) ? m_plotLfcTargetCurve : null,
                                FindFirstNonLFEChannel(),
                                playout.Width, 20, 20000);

                playout.AddTrace(curveData, false);
            }

            playout.Render();

            for (int i = 0; i < ChoiceArray.Length; i++)
            {
                WaveformDisplay TargetCurveChoice = playout.Clone();

                // Two-column grid, 104 px per row and 192 px per column, with 16 px on the left
                // for the radio button. Example: i = 3 gives top 104, left 208, and its radio
                // button sits at top 144, left 192.
                TargetCurveChoice.Top = (i / 2) * 104;
                TargetCurveChoice.Left = (i % 2) * 192 + 16;
                TargetCurveChoice.Render();
                TargetCurveChoice.DrawTrace(i);

                // A clone without an image gets no thumbnail and no Tag, so m_options can hold
                // fewer entries than there are curves.
                if (TargetCurveChoice.Image != null)
                {
                    TargetCurveChoice.Tag = i;
                    m_options.Add(TargetCurveChoice);
                    pnlTargetCurveChoice.Controls.Add(TargetCurveChoice);

                }
 
                // create radio button
                RadioButton rb = new RadioButton();
                rb.FlatStyle = FlatStyle.Flat;
                rb.Top = (i / 2) * 104 + 40; 
                rb.Left = (i % 2) * 192;
                rb.Name = i.ToString();
                rb.Width = 16;
                rb.Height = 16;
        
                // An out-of-range default index, such as -1, falls back to checking the first
                // choice.
                if (m_defaultCurveIndex < ChoiceArray.Length && m_defaultCurveIndex >=0)
                {
                    rb.Checked = i == m_defaultCurveIndex;
                }
                else
                {
                    if (i == 0)
                    {
                        rb.Checked = true;
                    }
                }

                // The index of the name equal to string table entry 10296 is recorded.
                // btnTargetCurveShort is enabled only while that choice is checked.
                if (ChoiceArray[i].Equals(StringTable.GetString(10296)))
                {
                    m_iBothTargetCurveIndex = i;
                    btnTargetCurveShort.Enabled = rb.Checked;
                }

                // The handler is attached after Checked is set, so the initial selection doesn't
                // mark the screen as changed.
                rb.CheckedChanged += new EventHandler(rb_CheckedChanged);

                pnlTargetCurveChoice.Controls.Add(rb);

                // create label
                Label lb = new Label();
                // With a thumbnail the label goes below it (+82); without one it sits beside the
                // radio button (+41).
                if (TargetCurveChoice.Image != null)
                {
                    lb.Top = (i / 2) * 104 + 82;
                }
                else
                {
                    lb.Top = (i / 2) * 104 + 41;
                }
                
                lb.Left = (i % 2) * 192 + 16;
                lb.Width = 160;
                lb.Height = 14;
                // The font family name comes from string table entry 2514.
                lb.Font = new Font(StringTable.GetString(2514), 8f);
                lb.Text = ChoiceArray[i];
                pnlTargetCurveChoice.Controls.Add(lb);

            }
        }

        /// <summary>
        /// Does nothing before InitCurves. It rebuilds every curve's trace into m_options[0] with
        /// the current options, bands and custom data, then the other thumbnails copy those traces
        /// and each highlights the trace named by its Tag.
        /// </summary>
        void ReloadCurveImages()
        {

            if (m_options.Count == 0)
            {
                return;
            }

            m_options[0].ClearTraces();

            string[] ChoiceArray = Context.GetTargetCurveNames();
            for (int i = 0; i < ChoiceArray.Length; i++)
            {
                float[] curveData =
                        Context.ExtractShowSetting(
                                GetFilterOptions(),
                                GetTargetCurves(),
                                GetLFETargetCurves(),
                                i,
                                (i == m_iBothTargetCurveIndex) ? m_plotLfcTargetCurve : null,
                                FindFirstNonLFEChannel(),
                                m_options[0].Width, 20, 20000);

                m_options[0].AddTrace(curveData, false);
            }

            m_options[0].Render();
            m_options[0].DrawTrace((int)m_options[0].Tag);

            for (int i = 1; i < m_options.Count; i++)
            {
                m_options[i].CopyTracesFrom(m_options[0]);
                m_options[i].Render();
                m_options[i].DrawTrace((int)m_options[i].Tag);
            }
        }


        #endregion

        #region Child components

        void InitializeComponent()
        {
            this.btnTargetCurveBoth = new FlatButton();
            this.btnTargetCurveShort = new FlatButton();
            this.m_OpenFile = new OpenFileDialog();
            this.btnLfcTargetCurveBoth = new FlatButton();
            this.pnlChoice = new System.Windows.Forms.Panel();
            this.chkLfe = new System.Windows.Forms.CheckBox();
            this.pnlTargetCurveChoice = new System.Windows.Forms.Panel();
            this.chkLfcZero = new System.Windows.Forms.CheckBox();
            this.chkLfeRp22 = new System.Windows.Forms.CheckBox();
            this.CanvasPanel.SuspendLayout();
            this.pnlChoice.SuspendLayout();
            this.SuspendLayout();
            // 
            // CanvasPanel
            // 
            this.CanvasPanel.AutoScroll = true;
            this.CanvasPanel.Controls.Add(this.chkLfeRp22);
            this.CanvasPanel.Controls.Add(this.pnlChoice);
            this.CanvasPanel.Controls.Add(this.pnlTargetCurveChoice);
            this.CanvasPanel.Controls.Add(this.chkLfe);
            this.CanvasPanel.Controls.Add(this.chkLfcZero);
            btnTargetCurveBoth.BackColor = Color.Transparent;

            btnTargetCurveBoth.BaseBackColor = Color.FromArgb(30, 30, 30);
            btnTargetCurveBoth.CustomBackColors = null;
            btnTargetCurveBoth.FlatAppearance.BorderColor = Color.White;
            btnTargetCurveBoth.FlatAppearance.BorderSize = 3;
            btnTargetCurveBoth.FlatStyle = FlatStyle.Flat;
            btnTargetCurveBoth.Location = new System.Drawing.Point(113, 7);
            btnTargetCurveBoth.Name = "TargetCurveBoth";
            btnTargetCurveBoth.Size = new System.Drawing.Size(88, 21);
            btnTargetCurveBoth.TabIndex = 135;
            btnTargetCurveBoth.Text = "Standard...";
            btnTargetCurveBoth.UseVisualStyleBackColor = false;
            btnTargetCurveBoth.Visible = false;
            btnTargetCurveBoth.Click += new System.EventHandler(HandleBothTargetCurvesOnClick);
      
            btnTargetCurveShort.BackColor = Color.Transparent;

            btnTargetCurveShort.BaseBackColor = Color.FromArgb(30, 30, 30);
            btnTargetCurveShort.CustomBackColors = null;
            btnTargetCurveShort.Cursor = Cursors.Default;
            btnTargetCurveShort.Enabled = false;
            btnTargetCurveShort.FlatAppearance.BorderColor = Color.White;
            btnTargetCurveShort.FlatAppearance.BorderSize = 3;
            btnTargetCurveShort.FlatStyle = FlatStyle.Flat;
            btnTargetCurveShort.Location = new System.Drawing.Point(9, 7);
            btnTargetCurveShort.Name = "TargetCurveShort";
            btnTargetCurveShort.Size = new System.Drawing.Size(88, 21);
            btnTargetCurveShort.TabIndex = 132;
            btnTargetCurveShort.Text = "Standard...";
            btnTargetCurveShort.UseVisualStyleBackColor = false;
            btnTargetCurveShort.Visible = false;
            btnTargetCurveShort.Click += new System.EventHandler(HandleLfcTargetCurveOnClick);

            btnLfcTargetCurveBoth.BackColor = Color.Transparent;

            btnLfcTargetCurveBoth.BaseBackColor = Color.FromArgb(30, 30, 30);
            btnLfcTargetCurveBoth.CustomBackColors = null;
            btnLfcTargetCurveBoth.Enabled = false;
            btnLfcTargetCurveBoth.FlatAppearance.BorderColor = Color.White;
            btnLfcTargetCurveBoth.FlatAppearance.BorderSize = 3;
            btnLfcTargetCurveBoth.FlatStyle = FlatStyle.Flat;
            btnLfcTargetCurveBoth.Location = new System.Drawing.Point(9, 35);
            btnLfcTargetCurveBoth.Name = "btnLfcTargetCurveBoth";
            btnLfcTargetCurveBoth.Size = new System.Drawing.Size(88, 21);
            btnLfcTargetCurveBoth.TabIndex = 141;
            btnLfcTargetCurveBoth.Text = "Standard...";
            btnLfcTargetCurveBoth.UseVisualStyleBackColor = false;
            btnLfcTargetCurveBoth.Visible = false;
            btnLfcTargetCurveBoth.Click += new System.EventHandler(HandleContinueOnClick);

            this.pnlChoice.Controls.Add(this.btnTargetCurveBoth);
            this.pnlChoice.Controls.Add(this.btnLfcTargetCurveBoth);
            this.pnlChoice.Controls.Add(this.btnTargetCurveShort);
            this.pnlChoice.Location = new System.Drawing.Point(232, 302);
            this.pnlChoice.Name = "pnlChoice";
            this.pnlChoice.Size = new System.Drawing.Size(208, 56);
            this.pnlChoice.TabIndex = 157;

            this.chkLfe.Checked = true;
            this.chkLfe.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLfe.Location = new System.Drawing.Point(0, 338);
            this.chkLfe.Margin = new System.Windows.Forms.Padding(0);
            this.chkLfe.Name = "chkLfe";
            this.chkLfe.Size = new System.Drawing.Size(226, 20);
            this.chkLfe.TabIndex = 158;
            this.chkLfe.Text = "Double 120 Hz for LFE/SW";
            this.chkLfe.CheckedChanged += new System.EventHandler(this.chks_CheckedChanged);
            // 
            // pnlTargetCurveChoice
            // 
            this.pnlTargetCurveChoice.AutoScroll = true;
            this.pnlTargetCurveChoice.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTargetCurveChoice.Location = new System.Drawing.Point(0, 0);
            this.pnlTargetCurveChoice.Name = "pnlTargetCurveChoice";
            this.pnlTargetCurveChoice.Size = new System.Drawing.Size(464, 302);
            this.pnlTargetCurveChoice.TabIndex = 159;

            this.chkLfcZero.Location = new System.Drawing.Point(0, 302);
            this.chkLfcZero.Name = "chkLfcZero";
            this.chkLfcZero.Size = new System.Drawing.Size(226, 16);
            this.chkLfcZero.TabIndex = 160;
            this.chkLfcZero.Text = "LF Containment for LFE and SW";
            this.chkLfcZero.CheckedChanged += new System.EventHandler(this.chks_CheckedChanged);

            this.chkLfeRp22.Location = new System.Drawing.Point(0, 318);
            this.chkLfeRp22.Name = "chkLfeRp22";
            this.chkLfeRp22.Size = new System.Drawing.Size(226, 18);
            this.chkLfeRp22.TabIndex = 161;
            this.chkLfeRp22.Text = "Compensate for LFE level variations";
            this.chkLfeRp22.CheckedChanged += new System.EventHandler(this.chks_CheckedChanged);
     
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 358);
            this.Name = "MultEQTargetCurve";
            this.CanvasPanel.ResumeLayout(false);
            this.pnlChoice.ResumeLayout(false);
            this.ResumeLayout(false);

      
        }
        
        #endregion


        #region Event Handlers

        /// <summary>
        /// Returns the passed array unchanged if the dialog is cancelled. Otherwise each line is
        /// parsed as an invariant-culture float. The first unparsable line ends reading, and the
        /// exception is only traced. Example: lines "1.5", "abc", "2" give [1.5]; an empty file
        /// gives an empty array, not null.
        /// </summary>
        float[] ChangedSetting1(float[] changed_Array)
        {
            DialogResult res = m_OpenFile.ShowDialog();

            if (res != DialogResult.OK) return changed_Array;

            // Set as soon as a file is chosen, even if no value parses.
            ChangeTracker.Changed = true;

            string str;
            Stream fs = m_OpenFile.OpenFile();
            StreamReader reader = new StreamReader(fs);
            ArrayList thearray = new ArrayList(8192);

            try
            {
                while ((str = reader.ReadLine()) != null)
                {
                    thearray.Add(
                        float.Parse(str, NumberFormatInfo.InvariantInfo));
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            finally
            {
                // Disposing the reader also closes the stream from OpenFile.
                reader.Dispose();
            }

            return (float[])thearray.ToArray(typeof(float));
        }

        /// <summary>
        /// Creates a band dialog on the first click only, when neither dialog exists. After the
        /// modal dialog closes, the thumbnails are redrawn with the new bands.
        /// </summary>
        void HandleBothTargetCurvesOnClick(object o, System.EventArgs e)
        {

            if (!Context.DefaultValues.IsMainsLfeAvailable)
            {
                return;
            }

            if (m_dlgBothTargetCurve == null && m_dlgShortTargetCurve == null)
            {
                if (Context.Limits.IsBassManagementAvailable())
                {
                    SpeakerSettings[] bands = Context.Limits.BassManagementBands;
                    m_dlgBothTargetCurve = new CustomCurveDialog(
                        Context.Limits.BassManagementLimits, 
                        bands,
                        Context.SoundMode);
                    m_dlgBothTargetCurve.Owner = this;
                }
                else
                {
                    // Without Context limits the band dialog gets two shelf filters over 20 to
                    // 20000 with a -3 to 3 range.
                    PEQLimits[] limits = Context.Limits.BassManagementLimits;
                    if (limits == null)
                    {
                        limits = new PEQLimits[] {
                            new PEQLimits(MPEQ_TYPE.LOW_SHELF, 0, 0, 20, 20000, -3, 3, 0, 0),
                            new PEQLimits(MPEQ_TYPE.HIGH_SHELF,0, 0, 20, 20000, -3, 3, 0, 0),
                        };
                    }
                    m_dlgShortTargetCurve = new PeqForm(
                        limits, 
                        Context.SoundMode);
                    m_dlgShortTargetCurve.Owner = this;
                }
            }


            if (Context.Limits.IsBassManagementAvailable())
            {
                DialogResult res = m_dlgBothTargetCurve.ShowDialog();
                // The button wired to HandleContinueOnClick becomes usable once the dialog returns
                // either kind of band data.
                btnLfcTargetCurveBoth.Enabled = 
                    (m_dlgBothTargetCurve.GetBands() != null) ||
                    (m_dlgBothTargetCurve.CollectBands() != null);
            }
            else
            {
                DialogResult res = m_dlgShortTargetCurve.ShowDialog();
            }

            ReloadCurveImages();

        }

        void HandleLfcTargetCurveOnClick(object o, System.EventArgs e)
        {

            if (!Context.Limits.IsLfcCurveAvailable)
            {
                return;
            }

            // A cancelled file dialog keeps the previous data, but the thumbnails are still
            // redrawn.
            m_plotLfcTargetCurve = ChangedSetting1(m_plotLfcTargetCurve);

            ReloadCurveImages();
        }

        void HandleContinueOnClick(object o, System.EventArgs e)
        {

            FloatStringArrayGuard();
        }

        /// <summary>
        /// Saves the current options, bands, LFE bands and selected index through Context.
        /// </summary>
        void FloatStringArrayGuard()
        {
            FilterOptions[] filterOptions = GetFilterOptions();
            SpeakerSettings[] targets = GetTargetCurves();
            ChannelData[] lfetargets = GetLFETargetCurves();
            float[] customCurve = null;

            // Custom data goes only with the matching curve. Example: with m_iBothTargetCurveIndex
            // 2, selection 2 sends m_plotLfcTargetCurve and selection 0 sends null.
            if (m_defaultCurveIndex != m_iBothTargetCurveIndex)
            {
                customCurve = null;
            }
            else
            {
                customCurve = m_plotLfcTargetCurve;
            }

            Context.SaveTargetCurvesAndFilterOptions(
                filterOptions,
                targets,
                lfetargets,
                m_defaultCurveIndex,
                customCurve);

        }

        /// <summary>
        /// The curve index comes from the radio button's Name, which InitCurves set to its index.
        /// </summary>
        void rb_CheckedChanged(object sender, EventArgs e)
        {

            ChangeTracker.Changed = true;

            Control c = (Control)sender;

            m_defaultCurveIndex = int.Parse(c.Name);
            btnTargetCurveShort.Enabled = (m_defaultCurveIndex == m_iBothTargetCurveIndex);

        }

        /// <summary>
        /// Redraws first, then keeps chkLfcZero and chkLfeRp22 mutually exclusive. Unchecking the
        /// other box re-enters this handler and redraws again.
        /// </summary>
        void chks_CheckedChanged(object sender, EventArgs e)
        {

            ChangeTracker.Changed = true;

            ReloadCurveImages();

            if (sender == chkLfcZero)
            {
                if (chkLfcZero.Checked)
                {
                    chkLfeRp22.Checked = false;
                    return;
                }
            }
            else if (sender == chkLfeRp22)
            {
                if (chkLfeRp22.Checked)
                {
                    chkLfcZero.Checked = false;
                }
            }
        }

        #endregion
      


        public override string GetTitle()
        {
            return "Target Curves";
        }

        public override string GetSubtitle()
        {
            return StringTable.GetString(10525);
        }

        public override MultEQProScreen GetScreen()
        {
            return MultEQProScreen.FilterOptions;
        }

        /// <summary>
        /// If the reference level isn't set, a message is shown. It is informational: navigation
        /// still proceeds and the settings are written with the same custom-curve rule as
        /// FloatStringArrayGuard.
        /// </summary>
        public override bool CanNavigateBack()
        {

            if (!((LicenseState)Context.ReferenceLevel).IsReferenceLevelSet)
            {
                MessageDialog dlg = new MessageDialog();
                dlg.SetMessage(
                    "    "+ Context.Curves.GetShortName().ToUpper() + "\nV1.1+                                        "); 
                DialogResult dres = dlg.ShowDialog();
            }

            Context.WriteTargetCurvesAndFilterOptions(
                GetFilterOptions(),
                GetTargetCurves(),
                GetLFETargetCurves(),
                m_defaultCurveIndex,
                (m_defaultCurveIndex == m_iBothTargetCurveIndex)
                    ? m_plotLfcTargetCurve : null
                );

            return true;
        }

        /// <summary>
        /// Adds one flag per checked box in a fixed order; returns an empty array when none is
        /// checked.
        /// </summary>
        private FilterOptions[] GetFilterOptions()
        {
            List<FilterOptions> flist = new List<FilterOptions>();

            if (chkLfe.Checked) flist.Add(FilterOptions.MidrangeComp);
            if (chkLfcZero.Checked) flist.Add(FilterOptions.HighFrequencyComp1);
            if (chkLfeRp22.Checked) flist.Add(FilterOptions.HighFrequencyComp2);

            return flist.ToArray();
        }
    }

}
