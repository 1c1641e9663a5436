using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Calibration;
using Lanteno.MultEQ4;

namespace App.Calibration
{
    /// <summary>
    /// The bass management dialog: one curve per PEQ limit (for example the LFE and the surround
    /// channels), each edited in a CurveEditorForm within the limit's frequency and gain range.
    /// The edited points are handed back as point curves (CollectBands) for the target curves.
    /// </summary>
    public class PeqForm : Form
    {
        protected readonly PEQLimits[] limits;
        protected readonly object soundMode;
        private readonly float[][][] points;
        private ListBox limitList;
        private FlatButton editButton;
        private FlatButton okButton;

        public PeqForm(PEQLimits[] limits, object soundMode)
        {
            this.limits = limits ?? new PEQLimits[0];
            this.soundMode = soundMode;
            points = new float[this.limits.Length][][];
            InitializeComponent();
            foreach (PEQLimits limit in this.limits)
            {
                limitList.Items.Add(limit.type.ToString());
            }
            if (limitList.Items.Count > 0)
            {
                limitList.SelectedIndex = 0;
            }
        }

        private void InitializeComponent()
        {
            limitList = new ListBox();
            editButton = new FlatButton();
            okButton = new FlatButton();
            SuspendLayout();
            limitList.Location = new Point(8, 8);
            limitList.Size = new Size(200, 120);
            limitList.DoubleClick += new EventHandler(EditButton_Click);
            editButton.Location = new Point(216, 8);
            editButton.Size = new Size(72, 24);
            editButton.Text = "...";
            editButton.Click += new EventHandler(EditButton_Click);
            okButton.Location = new Point(216, 104);
            okButton.Size = new Size(72, 24);
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            ClientSize = new Size(296, 136);
            Controls.Add(limitList);
            Controls.Add(editButton);
            Controls.Add(okButton);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = okButton;
            ResumeLayout(false);
        }

        /// <summary>Opens the curve editor for the selected limit and keeps the edited points.</summary>
        private void EditButton_Click(object sender, EventArgs e)
        {
            int index = limitList.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            EditCurve(index);
        }

        /// <summary>
        /// Edits the curve of limit index. The editor is owned by this dialog, which is owned by the
        /// filter screen, so the editor can draw the screen's target curve under the points.
        /// </summary>
        public DialogResult EditCurve(int index)
        {
            PEQLimits limit = limits[index];
            CurveEditorForm editor = new CurveEditorForm();
            editor.MinX = limit.frequencyLow;
            editor.MaxX = limit.frequencyHigh;
            editor.MinY = limit.gainMin;
            editor.MaxY = limit.gainMax;
            editor.Owner = this;
            if (points[index] != null)
            {
                editor.SetPoints(points[index][0], points[index][1]);
            }
            DialogResult result = editor.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                points[index] = editor.GetPointCoordinates();
            }
            return result;
        }

        /// <summary>The parametric bands; this dialog edits none.</summary>
        public virtual SpeakerSettings[] GetBands()
        {
            return null;
        }

        /// <summary>
        /// The edited curves, one per limit that was edited: frequencies and levels (dB), for the
        /// channels of the limit's kind (bit n of ChannelIndex for channel n). Null when nothing was
        /// edited.
        /// </summary>
        public ChannelData[] CollectBands()
        {
            List<ChannelData> curves = new List<ChannelData>();
            for (int i = 0; i < points.Length; i++)
            {
                if (points[i] != null)
                {
                    ChannelData curve = new ChannelData();
                    curve.ChannelIndex = ChannelMask(limits[i].type);
                    curve.Coefficients = points[i][0];
                    curve.Response = points[i][1];
                    curve.IsEnabled = true;
                    curves.Add(curve);
                }
            }
            return curves.Count == 0 ? null : curves.ToArray();
        }

        /// <summary>
        /// The session's channels a limit of this kind is for: LOW_SHELF (App.Calibration's MPEQ_SM_LFE) the
        /// channels measured as subwoofers, HIGH_SHELF (MPEQ_SM_SURROUND) the surround locations;
        /// other kinds every channel.
        /// </summary>
        private static int ChannelMask(MPEQ_TYPE kind)
        {
            if (kind != MPEQ_TYPE.LOW_SHELF && kind != MPEQ_TYPE.HIGH_SHELF)
            {
                return -1;
            }
            ChannelLocation[] locations = CalibrationSession.Options.Controller.ChannelLocations;
            int mask = 0;
            for (int channel = 0; channel < locations.Length; channel++)
            {
                if (kind == MPEQ_TYPE.LOW_SHELF ? SpeakerLookup.GetSpeakerType(channel) == VSpeakerType.SUBWOOFER
                    : (locations[channel] & ChannelLocation.SURROUND) == ChannelLocation.SURROUND)
                {
                    mask |= 1 << channel;
                }
            }
            return mask;
        }
    }

    /// <summary>
    /// The bass management dialog of devices with parametric bass management bands: the bands
    /// come from the device and are handed back with the edited curves.
    /// </summary>
    public class CustomCurveDialog : PeqForm
    {
        private readonly SpeakerSettings[] bands;

        public CustomCurveDialog(PEQLimits[] limits, SpeakerSettings[] bands, object soundMode)
            : base(limits, soundMode)
        {
            this.bands = bands;
        }

        public override SpeakerSettings[] GetBands()
        {
            return bands;
        }
    }
}
