/*
 * Provides a dialog for editing a level-versus-frequency curve held as PointF values in
 * curvePoints, kept sorted by X with PointXComparer so that BinarySearch can find a point's
 * neighbours. Mouse handlers on Graph add, hover, select, box-select and drag points; keyboard
 * handlers nudge, delete and tab through them; the two text boxes show the cursor position and let
 * a point be typed in. Moves and typed edits pass through checkHighLow, which clamps the level to
 * yMin..yMax and keeps frequencies spaced and ordered. Graph converts between pixel and value
 * coordinates with PixelToLog and LogToPixel, and curve_Paint redraws the grid, the overlays in
 * series, the line or spline and the markers. Callers load points with SetPoints, read them back
 * with GetPointCoordinates and check IsModified.
 */
#pragma warning disable 109
namespace App.Calibration {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class CurveEditorForm : System.Windows.Forms.Form
    {
        //BOOKMARK_CLASSFIELDS
        private bool valuesChanged = false;
        /// <summary>
        /// True after a press on a point, or after adding one, so that the following left-button
        /// moves drag the selection; cleared on mouse-up.
        /// </summary>
        private bool fPointSelected = false;
        /// <summary>
        /// Modifier state tracked by curve_KeyDown and FormEditCurve_KeyUp: Ctrl keeps the existing
        /// selection when clicking, and Shift reverses the Tab direction.
        /// </summary>
        private bool fControlDown = false;
        private bool fShiftDown = false;
        /// <summary>
        /// Drag anchors in pixel coordinates: startLoc is where the press happened and endLoc is
        /// the last mouse position handled, so point drags apply only the change since the previous
        /// move, while box selection spans startLoc to endLoc.
        /// </summary>
        private PointF startLoc;
        private PointF endLoc;
        /// <summary>
        /// Fill and outline for the box-selection rectangle, built in the constructor from
        /// gridColor with alpha gridAlpha.
        /// </summary>
        private System.Drawing.Brush brush;
        private System.Drawing.Pen pen;
        /// <summary>
        /// leveltext shows and accepts the frequency (with Hz or a k suffix) and freqtext the level
        /// (with Db), as textToScreenPoint and leveltext_KeyDown use them.
        /// </summary>
        System.Windows.Forms.TextBox leveltext;
        System.Windows.Forms.TextBox freqtext;
        public FrequencyChart Graph;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private FlatButton btCancel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.Label labelStatus;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxSpline;
        private FlatButton btDone;
        /// <summary>
        /// Spline data in pixel coordinates, rebuilt by UpdateSpline on each paint while the spline
        /// box is checked; the third array is filled by CubicSpline.Fit and passed back to
        /// CubicSpline.Evaluate.
        /// </summary>
        float[] m_wideTargetCurveXValue;
        float[] m_wideTargetCurveYValue;
        float[] m_wideTargetCurveSecond;
        private CheckBox checkBoxWide;
        /// <summary>
        /// Level limits applied to every point; both are 0 until MaxY and MinY are set, which would
        /// pin every level to 0.
        /// </summary>
        float yMax;
        float yMin;
        /// <summary>
        /// Exponent of 2 used both for the minimum frequency gap and for one arrow-key step:
        /// 2^0.33333334 is about 1.26.
        /// </summary>
        private float xAxisMinMove = 0.33333334f;
        /// <summary>
        /// Level change for one Up or Down key press.
        /// </summary>
        private float yAxisOneStepValue = 1f;
        /// <summary>
        /// Upper bound on curvePoints.Count when adding points with the mouse.
        /// </summary>
        private float numPoints = 1000f;
        private string xFreqOutOfBoundsText = StringTable.GetString(13831);
        private string yDbOutOfBoundsText = StringTable.GetString(13878);
        /// <summary>
        /// Index of the point under the cursor, or -1; written by getSelectedPointIndex from
        /// curve_MouseMove and drawn with hoverBrush.
        /// </summary>
        private int selectedPointIndex = -1;
        private string helpText = StringTable.GetString(13915);
        private string cantAddFrequency = StringTable.GetString(13978);
        private string boxSelectText = StringTable.GetString(14067);
        /// <summary>
        /// Box-selection flag; it starts true, is set again only when a left click lands too close
        /// in frequency to an existing point, and is cleared on every mouse-up.
        /// </summary>
        private bool fDragging = true;
        /// <summary>
        /// Marker side length in pixels at 96 DPI; the constructor rescales it.
        /// </summary>
        private int pointSize = 8;
        private System.Drawing.Brush pointBrush = System.Drawing.Brushes.Blue;
        private int gridAlpha = 30;
        private System.Drawing.Brush hoverBrush = System.Drawing.Brushes.LawnGreen;
        private System.Drawing.Brush selectedBrush = System.Drawing.Brushes.LimeGreen;
        private System.Drawing.Color gridColor = System.Drawing.Color.Gray;
        /// <summary>
        /// Boxed PointF values (X frequency, Y level) kept sorted ascending by X; every
        /// BinarySearch with PointXComparer depends on that order.
        /// </summary>
        private ArrayList curvePoints = new ArrayList();
        /// <summary>
        /// Boxed int indices into curvePoints; any insertion or removal in curvePoints shifts
        /// indices, so the paths that remove points clear this list.
        /// </summary>
        private ArrayList selectedCurvePointsIndexList = new ArrayList();
        /// <summary>
        /// WaveformRenderer overlays, drawn under the edited line in the order they were added.
        /// </summary>
        protected ArrayList series = new ArrayList();
        /// <summary>
        /// Pixel width of one minimum frequency step, computed in FormEditCurve_Load; used as the
        /// half-width when refusing new points that are too close in frequency.
        /// </summary>
        private int widthdetect = 1;

        /// <summary>
        /// Starts with two endpoints at 20 and 24000 with level 0, matching the designer's
        /// MinFrequency and MaxFrequency; checkHighLow keeps the first and last points pinned to
        /// those limits.
        /// </summary>
        public CurveEditorForm()
        {
            InitializeComponent();
            curvePoints.Add(new PointF(20, 0));
            int index = curvePoints.Add(new PointF(24000, 0));
            pen = new Pen(gridColor);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            brush = new SolidBrush(System.Drawing.Color.FromArgb(gridAlpha, gridColor.R, gridColor.G, gridColor.B));
            // Scales the marker size with screen DPI, so 8 px at 96 DPI becomes 12 px at 144 DPI;
            // reading Handle creates the window handle here.
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                this.pointSize = (int)(pointSize * g.DpiX / 96);
            }

            // Replaces the designer's 12 and -20 axis range; leveltext_KeyDown rejects typed
            // levels outside this range before it applies yMin and yMax.
            Graph.MaxLevelDb = 20;
            Graph.MinLevelDb = -30;
        }

        /// <summary>
        /// Setting this raises CheckedChanged, which repaints, and curve_Paint then draws the
        /// spline instead of straight segments.
        /// </summary>
        public bool SmoothCurve
        {
            get
            {
                return checkBoxSpline.Checked;
            }
            set
            {
                checkBoxSpline.Checked = value;
            }
        }

        /// <summary>
        /// Reports the Wide check box; within this form that box only triggers a repaint.
        /// </summary>
        public bool IsLinear
        {
            get
            {
                return checkBoxWide.Checked;
            }
        }

        public void HideLinearOption()
        {
            checkBoxWide.Visible = false;
        }

        /// <summary>
        /// Unchecks and hides the spline box, so painting uses straight segments from then on.
        /// </summary>
        public void ResetSmoothing()
        {
            checkBoxSpline.Checked = false;
            checkBoxSpline.Visible = false;
        }

        public float MaxY
        {
            get
            {
                return yMax;
            }
            set
            {
                yMax = value;
            }
        }
        public float MinY
        {
            get
            {
                return yMin;
            }
            set
            {
                yMin = value;
            }
        }

        /// <summary>
        /// Forwarded to Graph; checkHighLow sets the last point's X to MaxFrequency and the first
        /// point's X to MinFrequency the next time it handles them.
        /// </summary>
        public float MaxX
        {
            get
            {
                return Graph.MaxFrequency;
            }
            set
            {
                Graph.MaxFrequency = value;
            }
        }

        public float MinX
        {
            get
            {
                return Graph.MinFrequency;
            }
            set
            {
                Graph.MinFrequency = value;
            }
        }

        /// <summary>
        /// Exposes the live list, not a copy; a list assigned here must hold PointF values sorted
        /// by X, and existing selection indices still refer to positions in the old list.
        /// </summary>
        public ArrayList PointList
        {
            get
            {
                return curvePoints;
            }
            set
            {
                curvePoints = value;
            }
        }

        /// <summary>
        /// Takes a pixel X and returns the straight-line pixel Y between the two points around it:
        /// the pixel becomes a frequency only to find the neighbours, then both neighbours are
        /// mapped back to pixels and interpolated there. An X left of the first point uses the
        /// first segment and extrapolates. Example: neighbours at pixels (100, 50) and (200, 150)
        /// with xValue 150 give slope 1 and result 100.
        /// </summary>
        public float InterpolateY(float xValue)
        {
            PointF curvea = new PointF(xValue, 0);
            Graph.PixelToLog(ref curvea);
            int index = curvePoints.BinarySearch(curvea, new PointXComparer());
            // On a miss BinarySearch returns the complement of the insertion index, so ~index is
            // the first point with a larger X.
            if (index < 0)
                index = ~index;
            PointF curveb;
            if (index == 0)
                index = 1;

            curvea = (PointF)curvePoints[index - 1];
            curveb = (PointF)curvePoints[index];
            Graph.LogToPixel(ref curvea);
            Graph.LogToPixel(ref curveb);
            float slope = (curveb.Y - curvea.Y) / (curveb.X - curvea.X);
            float yValue = curvea.Y + (xValue - curvea.X) * slope;
            return yValue;
        }


        /// <summary>
        /// Runs before the focused control sees the key. Tab from the Done button and Shift+Tab
        /// from leveltext go into point cycling; with Graph focused, Tab and Shift+Tab cycle
        /// points, Escape clears both selection and hover, and the arrow keys nudge the selection.
        /// Returning true consumes the key and false lets normal handling continue.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (this.btDone.Focused)
            {
                if (keyData == Keys.Tab)
                {
                    return onTabWhenFreqOrLevelTextboxIsFocused();
                }
            }

            if (this.leveltext.Focused && keyData == (Keys.Shift | Keys.Tab))
            {
                return onTabWhenFreqOrLevelTextboxIsFocused();
            }

            if (Graph.Focused)
            {
                Console.WriteLine("Process Dialog key {0} ", keyData);
                switch (keyData)
                {
                    case Keys.Tab:
                        return onTabWhenFreqOrLevelTextboxIsFocused();

                    // After clearing, Escape falls through to return false, so normal key handling
                    // still runs.
                    case Keys.Escape:
                        selectedCurvePointsIndexList.Clear();
                        selectedPointIndex = -1;
                        this.Refresh();
                        break;
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down:
                        // Arrow keys are consumed even when nothing is selected and nothing moves.
                        bool fDidWork = moveDrawPointsUsingCursorKeys(keyData);
                        return true;
                    case Keys.Shift | Keys.Tab:
                        return onTabWhenFreqOrLevelTextboxIsFocused();
                }
            }
            return false;
        }

        /// <summary>
        /// Needs this form's owner to have an owner of type FilterSelectionScreen; otherwise the
        /// cast or the null owner throws, and SetPoints catches that.
        /// </summary>
        public void NotifyOwner()
        {
            FilterSelectionScreen owner = (FilterSelectionScreen)this.Owner.Owner;
            owner.DrawPreview(this);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.leveltext = new System.Windows.Forms.TextBox();
            this.freqtext = new System.Windows.Forms.TextBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.checkBoxSpline = new System.Windows.Forms.CheckBox();
            this.checkBoxWide = new System.Windows.Forms.CheckBox();
            this.btDone = new FlatButton();
            this.btCancel = new FlatButton();
            this.Graph = new FrequencyChart();
            ((System.ComponentModel.ISupportInitialize)(this.Graph)).BeginInit();
            this.SuspendLayout();
            // 
            // leveltext
            // 
            this.leveltext.AcceptsReturn = true;
            this.leveltext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.leveltext.BackColor = System.Drawing.SystemColors.Control;
            this.leveltext.Location = new System.Drawing.Point(8, 365);
            this.leveltext.Name = "leveltext";
            this.leveltext.Size = new System.Drawing.Size(64, 20);
            this.leveltext.TabIndex = 2;
            this.leveltext.Enter += new System.EventHandler(this.leveltext_Enter);
            this.leveltext.MouseEnter += new System.EventHandler(this.leveltext_Enter);
            this.leveltext.TextChanged += new System.EventHandler(this.leveltext_TextChanged);
            this.leveltext.KeyDown += new System.Windows.Forms.KeyEventHandler(this.leveltext_KeyDown);
            // 
            // freqtext
            // 
            this.freqtext.AcceptsReturn = true;
            this.freqtext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.freqtext.BackColor = System.Drawing.SystemColors.Control;
            this.freqtext.Location = new System.Drawing.Point(72, 365);
            this.freqtext.Name = "freqtext";
            this.freqtext.Size = new System.Drawing.Size(56, 20);
            this.freqtext.TabIndex = 3;
            this.freqtext.MouseEnter += new System.EventHandler(this.leveltext_Enter);
            this.freqtext.TextChanged += new System.EventHandler(this.freqtext_TextChanged);
            this.freqtext.KeyDown += new System.Windows.Forms.KeyEventHandler(this.leveltext_KeyDown);
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelStatus.Location = new System.Drawing.Point(133, 369);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(235, 19);
            this.labelStatus.TabIndex = 4;
            // 
            // checkBoxSpline
            // 
            this.checkBoxSpline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxSpline.Location = new System.Drawing.Point(431, 365);
            this.checkBoxSpline.Name = "checkBoxSpline";
            this.checkBoxSpline.Size = new System.Drawing.Size(70, 24);
            this.checkBoxSpline.TabIndex = 5;
            this.checkBoxSpline.Text = "Spline";
            this.checkBoxSpline.CheckedChanged += new System.EventHandler(this.checkBoxEdit_CheckedChanged);
            // 
            // checkBoxWide
            // 
            this.checkBoxWide.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxWide.Checked = true;
            this.checkBoxWide.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxWide.Location = new System.Drawing.Point(506, 365);
            this.checkBoxWide.Name = "checkBoxWide";
            this.checkBoxWide.Size = new System.Drawing.Size(47, 24);
            this.checkBoxWide.TabIndex = 5;
            this.checkBoxWide.Text = "Wide";
            this.checkBoxWide.CheckedChanged += new System.EventHandler(this.checkBoxEdit_CheckedChanged);
            // 
            // btDone
            // 
            this.btDone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btDone.BackColor = System.Drawing.Color.Transparent;
            this.btDone.ButtonColor = System.Drawing.Color.Gray;
            this.btDone.ButtonColorOut = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.btDone.ButtonImage = null;
            this.btDone.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.btDone.FlatAppearance.BorderSize = 3;
            this.btDone.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btDone.Location = new System.Drawing.Point(625, 364);
            this.btDone.Name = "btDone";
            this.btDone.Size = new System.Drawing.Size(61, 24);
            this.btDone.TabIndex = 7;
            this.btDone.Text = "Cancel";
            this.btDone.UseVisualStyleBackColor = false;
            this.btDone.Click += new System.EventHandler(this.btDone_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.BackColor = System.Drawing.Color.Transparent;
            this.btCancel.ButtonColor = System.Drawing.Color.Gray;
            this.btCancel.ButtonColorOut = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.btCancel.ButtonImage = null;
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btCancel.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.btCancel.FlatAppearance.BorderSize = 3;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btCancel.Location = new System.Drawing.Point(557, 364);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(63, 24);
            this.btCancel.TabIndex = 6;
            this.btCancel.Text = "Save";
            this.btCancel.UseVisualStyleBackColor = false;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // Graph
            // 
            this.Graph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Graph.BackColor = System.Drawing.Color.White;
            this.Graph.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Graph.Location = new System.Drawing.Point(9, 8);
            this.Graph.MaxLevelDb = 12;
            this.Graph.MaxFrequency = 24000;
            this.Graph.MinLevelDb = -20;
            this.Graph.MinFrequency = 20;
            this.Graph.Name = "curve";
            this.Graph.Size = new System.Drawing.Size(686, 349);
            this.Graph.TabIndex = 0;
            this.Graph.TabStop = false;
            this.Graph.DoubleClick += new System.EventHandler(this.FormEditCurve_DoubleClick);
            this.Graph.Click += new System.EventHandler(this.curve_Click);
            this.Graph.MouseDown += new System.Windows.Forms.MouseEventHandler(this.curve_MouseDown);
            this.Graph.MouseMove += new System.Windows.Forms.MouseEventHandler(this.curve_MouseMove);
            this.Graph.Paint += new System.Windows.Forms.PaintEventHandler(this.curve_Paint);
            this.Graph.MouseUp += new System.Windows.Forms.MouseEventHandler(this.curve_MouseUp);
            this.Graph.MouseEnter += new System.EventHandler(this.curve_MouseEnter);
            // 
            // CurveEditorForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(702, 391);
            this.Controls.Add(this.btDone);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.checkBoxWide);
            this.Controls.Add(this.checkBoxSpline);
            this.Controls.Add(this.leveltext);
            this.Controls.Add(this.freqtext);
            this.Controls.Add(this.Graph);
            this.KeyPreview = true;
            this.Name = "FormEditCurve";
            this.Text = "Information";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormEditCurve_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.curve_KeyDown);
            this.Load += new System.EventHandler(this.FormEditCurve_Load);
            ((System.ComponentModel.ISupportInitialize)(this.Graph)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void freqtext_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Merges parallel X and Y arrays into the curve. Each level is first clamped to yMin..yMax
        /// inside the caller's dataRight array, a point with exactly the same X is replaced, and
        /// the list is re-sorted after every insert so the next BinarySearch stays valid. Example:
        /// with points at 20 and 24000, X {20, 1000} and Y {3, 5} give (20, 3), (1000, 5), (24000,
        /// 0). The owner's preview is redrawn afterwards.
        /// </summary>
        public void SetPoints(float[] dataLeft, float[] dataRight)
        {
            ChangeTracker.Changed = true;

            // On a length mismatch nothing is loaded, though ChangeTracker.Changed is already set.
            if (dataLeft.Length != dataRight.Length)
            {
                Console.WriteLine("Left/Right length mismatch, something is wrong");
                return;
            }
            // An exception stops the loop, keeps the points already merged and skips NotifyOwner.
            try
            {

                for (int i = 0; i < dataLeft.Length; i++)
                {
                    if (dataRight[i] > yMax)
                    {
                        dataRight[i] = yMax;
                    }
                    else if (dataRight[i] < yMin)
                    {
                        dataRight[i] = yMin;
                    }

                    PointF insertPoint = new PointF(dataLeft[i], dataRight[i]);
                    int index = curvePoints.BinarySearch(insertPoint, new PointXComparer());
                    // An exact X match replaces the existing point rather than adding a second one
                    // at the same frequency.
                    if (index >= 0)
                    {
                        curvePoints.RemoveAt(index);
                    }
                    int newIndex = curvePoints.Add(insertPoint);
                    curvePoints.Sort(new PointXComparer());
                }
                NotifyOwner();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error loading preset: ", e);
            }
        }

        /// <summary>
        /// Returns two arrays in curve order, [0] holding the X values and [1] the Y values, each
        /// of length curvePoints.Count.
        /// </summary>
        public float[][] GetPointCoordinates()
        {
            float[] xValue = new float[curvePoints.Count];
            float[] yValue = new float[curvePoints.Count];


            for (int i = 0; i < curvePoints.Count; ++i)
            {
                xValue[i] = ((PointF)curvePoints[i]).X;
                yValue[i] = ((PointF)curvePoints[i]).Y;
            }
            float[][] returnValue = new float[2][];
            returnValue[0] = xValue;
            returnValue[1] = yValue;
            return returnValue;
        }

        public bool IsModified()
        {
            return valuesChanged;
        }

        /// <summary>
        /// Wraps the samples in a WaveformRenderer bound to this form and appends it to series; it
        /// appears on the next paint.
        /// </summary>
        public void AddCurve(float[] pointArray, System.Drawing.Color inColor)
        {
            WaveformRenderer tmpPoint = new WaveformRenderer(pointArray, inColor);
            tmpPoint.SetTransform(this);
            int index = series.Add(tmpPoint);

        }


        /// <summary>
        /// Removes all overlays; they vanish on the next repaint.
        /// </summary>
        public void ClearCurves()
        {
            series.Clear();
        }

        //BOOKMARK_DRAW
        void curve_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Paint order matters: grid, overlays, the curve line, all markers, the selected
            // markers and finally the hovered marker, so later layers cover earlier ones. Any
            // exception is written to the console and the rest of the frame is skipped.
            try
            {
                Graphics g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Graph.DrawGrid(g);

                // Convert our curvePoints ArrayList into screen coordinates and place
                // them in the array of PointF's screenpoints
                PointF[] screenPoints = new PointF[curvePoints.Count];
                int itr = 0;
                foreach (PointF pnt in curvePoints)
                {
                    // Each PointF is a copy, so converting it in place leaves curvePoints in value
                    // coordinates.
                    screenPoints[itr] = pnt;
                    Graph.LogToPixel(ref screenPoints[itr]);

                    itr++;
                }

                // The spline must be fitted before drawTargetLine, which evaluates the arrays
                // filled here.
                if (this.checkBoxSpline.Checked)
                {
                    UpdateSpline(screenPoints);
                }

                foreach (WaveformRenderer renderer in series)
                {
                    renderer.Draw(Graph, ref g);
                }

                // Draw our line through the points
                Pen pencil = new Pen(pointBrush, 1f);
                pencil.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                if (this.checkBoxSpline.Checked)
                {
                    drawTargetLine(g, screenPoints);
                }
                else
                {
                    g.DrawLines(pencil, screenPoints);
                }

                // Draw the rest of the points
                for (int i = 0; i < screenPoints.GetLength(0); i++)
                {
                    // pointSize / 2 is integer division, so an 8 px marker spans 4 px on each side
                    // of the point.
                    g.FillRectangle(pointBrush, screenPoints[i].X - pointSize / 2,
                      screenPoints[i].Y - pointSize / 2, pointSize, pointSize);
                }

                // Draw the selected points
                foreach (int itr2 in selectedCurvePointsIndexList)
                {
                    // Selected markers are redrawn in selectedBrush over the plain ones.
                    PointF tempPoint = (PointF)curvePoints[itr2];
                    Graph.LogToPixel(ref tempPoint);
                    g.FillRectangle(selectedBrush, tempPoint.X - pointSize / 2,
                      tempPoint.Y - pointSize / 2, pointSize, pointSize);
                }


                // Draw the single selected point
                if (selectedPointIndex >= 0)
                {
                    // The hovered marker is drawn last, so it shows even when that point is also
                    // selected.
                    PointF tempPoint = (PointF)curvePoints[selectedPointIndex];
                    Graph.LogToPixel(ref tempPoint);
                    g.FillRectangle(hoverBrush, tempPoint.X - pointSize / 2,
                      tempPoint.Y - pointSize / 2, pointSize, pointSize);
                }

            }
            catch (Exception ee)
            {
                Console.WriteLine("Exception in Curve_Paint", ee);
            }
        }

        /// <summary>
        /// Returns, in ascending order, the indices of points whose pixel position lies inside
        /// areaRect. The rectangle's left and right edges are turned into frequencies to narrow the
        /// scan to the index range between them, and only that range gets the full containment
        /// test. On an exception the indices found so far are returned.
        /// </summary>
        private ArrayList getAllSelectedPoints(RectangleF areaRect)
        {

            ArrayList selectedPoints = new ArrayList();

            try
            {
                PointF cornerone = new PointF(areaRect.Left, areaRect.Top);
                PointF cornertwo = new PointF(areaRect.Right, areaRect.Bottom);
                Graph.PixelToLog(ref cornerone);
                Graph.PixelToLog(ref cornertwo);

                int index1 = curvePoints.BinarySearch(cornerone, new PointXComparer());
                if (index1 < 0)
                    index1 = ~index1;

                int index2 = curvePoints.BinarySearch(cornertwo, new PointXComparer());
                if (index2 < 0)
                    index2 = ~index2;

                // index2 is excluded; a point exactly at the right edge would fail Contains
                // anyway, since RectangleF.Contains excludes the right and bottom edges.
                for (int i = index1; i < index2; ++i)
                {
                    PointF tmpP = (PointF)curvePoints[i];
                    Graph.LogToPixel(ref tmpP);

                    if (areaRect.Contains(tmpP))
                    {
                        selectedPoints.Add(i);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);

            }

            return selectedPoints;
        }


        /// <summary>
        /// Hit-tests a pixel position against at most two points: the first point at or after the
        /// cursor's frequency, then the one before it. The region reaches cursorwidth and
        /// cursorheight on each side of curLoc, so passing the full graph height, as the add-point
        /// paths do, makes it a test on frequency alone. selectedIndex stays -1 unless a point is
        /// hit.
        /// </summary>
        private bool getSelectedPointIndex(PointF curLoc, int cursorwidth, int cursorheight, out int selectedIndex)
        {
            selectedIndex = -1;
            try
            {

                // Centres the region on curLoc: (300, 120) with half sizes 4 and 4 gives a box
                // from (296, 116) to (304, 124).
                RectangleF region = new RectangleF(curLoc, new SizeF(cursorwidth * 2, cursorheight * 2));
                region.X = region.X - cursorwidth;
                region.Y = region.Y - cursorheight;

                Graph.PixelToLog(ref curLoc);
                // test the two closest points
                int index = curvePoints.BinarySearch(curLoc, new PointXComparer());
                if (index < 0)
                {
                    index = ~index;
                }

                for (int i = index; i >= 0 && index - i < 2; i--)
                {
                    // When the cursor lies beyond the last point's frequency the insertion index
                    // equals Count, and the method returns false without testing the point before
                    // it.
                    if (i >= curvePoints.Count)
                    {
                        return false;
                    }
                    PointF tmpP = (PointF)curvePoints[i];
                    Graph.LogToPixel(ref tmpP);
                    if (region.Contains(tmpP))
                    {
                        selectedIndex = i;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return false;
        }

        /// <summary>
        /// Same test, for callers that only need to know whether some point is hit.
        /// </summary>
        private bool getSelectedPointIndex(PointF curLoc, int cursorwidth, int cursorheight)
        {
            int junk;
            return getSelectedPointIndex(curLoc, cursorwidth, cursorheight, out junk);
        }


        /// <summary>
        /// Clamps the click's level to yMin..yMax first, showing a red message and pausing for a
        /// second when it does. A press on the hovered point selects it (added to the selection
        /// with Ctrl, replacing it otherwise) and arms a drag. A left press elsewhere without Ctrl
        /// either starts a box selection, when an existing point is within widthdetect pixels in
        /// frequency, or adds a new point there, selects it and arms dragging it.
        /// </summary>
        private void curve_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            try
            {
                PointF curLoc = new PointF(e.X, e.Y);

                PointF screenDblLoc = curLoc;
                Graph.PixelToLog(ref screenDblLoc);

                if (screenDblLoc.Y > yMax)
                {
                    labelStatus.Text = "Can't add point beyond " + this.yMax + "Db";
                    labelStatus.ForeColor = Color.Red;
                    // Refresh paints the red status text before Sleep blocks the UI thread for one
                    // second.
                    this.Refresh();
                    System.Threading.Thread.Sleep(1000);
                    screenDblLoc.Y = yMax;
                }
                else if (screenDblLoc.Y < yMin)
                {
                    labelStatus.Text = "Can't add point beyond " + this.yMin + "Db";
                    labelStatus.ForeColor = Color.Red;
                    this.Refresh();
                    System.Threading.Thread.Sleep(1000);
                    screenDblLoc.Y = yMin;
                }
                Graph.LogToPixel(ref screenDblLoc);
                curLoc = screenDblLoc;

                if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                {
                    // selectedPointIndex comes from hover tracking in curve_MouseMove, not from
                    // this click's position.
                    if (selectedPointIndex >= 0)
                    {
                        labelStatus.Text = "Selected a Point";

                        if (!selectedCurvePointsIndexList.Contains(selectedPointIndex))
                        {
                            if (!fControlDown)
                            {
                                selectedCurvePointsIndexList.Clear();
                            }

                            selectedCurvePointsIndexList.Add(selectedPointIndex);

                        }

                        // Kept sorted because the drag code reverses it to process points in a set
                        // order.
                        selectedCurvePointsIndexList.Sort();
                        fPointSelected = true;

                        startLoc = endLoc = curLoc;
                        this.Refresh();
                        return;
                    }
                    else
                    {
                        // Switch on-off using the right mouse button too.
                        if (!fControlDown)
                        {
                            selectedCurvePointsIndexList.Clear();
                        }
                        if (e.Button == MouseButtons.Left)
                        { // Add Point                   

                            System.Drawing.Rectangle area = this.Graph.PlotArea;
                            if (!area.Contains((int)curLoc.X, (int)curLoc.Y))
                            {
                                labelStatus.Text = "Must click in grid";
                                return;
                            }

                            // Don't dynamically change number of points.
                            if (curvePoints.Count >= numPoints)
                            {
                                labelStatus.Text = "Can't Exceed 1000 Points";
                                return;
                            }

                            // Ctrl with a left click on empty space only keeps the selection; no
                            // point is added.
                            if (!fControlDown)
                            {
                                // The region spans the full graph height, so any point within
                                // widthdetect pixels in X blocks the add whatever its level, and
                                // the click starts a box selection instead.
                                if (this.getSelectedPointIndex(curLoc, this.widthdetect, this.Graph.Size.Height))
                                {
                                    this.labelStatus.Text = this.cantAddFrequency;
                                    this.selectedCurvePointsIndexList.Clear();
                                    this.selectedCurvePointsIndexList.Sort();
                                    this.Refresh();
                                    this.fDragging = true;

                                    startLoc = endLoc = curLoc;
                                    return;
                                }
                                fPointSelected = true;
                                startLoc = endLoc = curLoc;

                                // startLoc and endLoc keep the pixel position; only the stored
                                // point is converted to value coordinates.
                                Graph.PixelToLog(ref curLoc);
                                curvePoints.Add(curLoc);
                                valuesChanged = true;

                                curvePoints.Sort(new PointXComparer());
                                // After the sort, BinarySearch on X finds the new point's index;
                                // the closeness check above keeps that X unique.
                                selectedPointIndex = curvePoints.BinarySearch(curLoc, new PointXComparer());

                                if (!fControlDown)
                                {
                                    selectedCurvePointsIndexList.Clear();
                                }

                                int itr = selectedCurvePointsIndexList.Add(selectedPointIndex);
                                labelStatus.ForeColor = Color.Black;
                                labelStatus.Text = this.helpText;
                                this.Refresh();
                            }
                        }
                    }
                }
            }
            catch (System.ArgumentException ex)
            {
                Console.WriteLine(StringTable.GetString(13054), ex);
            }
            catch (Exception ee)
            {
                Console.WriteLine("Exception in Curve_MouseDown", ee);
            }
        }

        /// <summary>
        /// Ends whichever gesture mouse-down started. A box selection replaces the selection with
        /// the points inside the rectangle spanned by startLoc and endLoc; a point drag marks the
        /// curve modified only if the mouse actually moved. Both flags are cleared so the next
        /// press starts fresh.
        /// </summary>
        private void curve_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (fDragging)
            {
                RectangleF selectBox = new RectangleF();
                // Min and Abs let the drag go in any direction: start (200, 50) and end (120, 90)
                // give a box at (120, 50) of size 80 by 40.
                selectBox.Location = new PointF(Math.Min(endLoc.X, startLoc.X),
                  Math.Min(endLoc.Y, startLoc.Y));
                selectBox.Width = Math.Abs(endLoc.X - startLoc.X);
                selectBox.Height = Math.Abs(endLoc.Y - startLoc.Y);
                selectedCurvePointsIndexList = getAllSelectedPoints(selectBox);
                this.Refresh();
            }
            if (fPointSelected)
            {
                if (endLoc != startLoc) { 
                    valuesChanged = true;
                }
            }
            fPointSelected = false;
            fDragging = false;
        }

        /// <summary>
        /// Shows the value coordinates of a pixel position: frequency in leveltext with Hz and
        /// level in freqtext with Db, formatted N0 with no decimals and with group separators, so
        /// 1234.6 shows as 1,235 Hz in an en-US culture.
        /// </summary>
        private void textToScreenPoint(PointF curLoc)
        {
            PointF valueLoc = curLoc;
            Graph.PixelToLog(ref valueLoc);
            leveltext.Text = valueLoc.X.ToString("N0");
            leveltext.Text += " Hz";

            freqtext.Text = valueLoc.Y.ToString("N0");
            freqtext.Text += " Db";
        }

        /// <summary>
        /// Keeps an interior point at least a factor 2^xAxisMinMove (about 1.26) from each
        /// neighbour. With neighbours at 1000 and 2000 Hz, X is held within about 1260 to 1587 Hz.
        /// The first and last points are pinned to Graph.MinFrequency and Graph.MaxFrequency, so only their level
        /// can change. Y is clamped to yMin..yMax.
        /// </summary>
        private void checkHighLow(ref PointF curPoint, int index)
        {
            // Only interior points get the neighbour limits; with just two points this block never
            // runs.
            if (index != 0)
            {
                if (index < curvePoints.Count - 1)
                {
                    PointF previous = (PointF)curvePoints[index - 1];
                    previous.X = previous.X * (float)Math.Pow(2, xAxisMinMove);
                    if (curPoint.X < previous.X)
                    {
                        curPoint.X = previous.X;
                    }
                    PointF next = (PointF)curvePoints[index + 1];
                    next.X = next.X * (float)Math.Pow(2, -xAxisMinMove);
                    if (curPoint.X > next.X)
                    {
                        curPoint.X = next.X;
                    }
                }
            }
            if (index == 0)
            {
                curPoint.X = Graph.MinFrequency;
            }
            else if (index == curvePoints.Count - 1)
            {
                curPoint.X = Graph.MaxFrequency;
            }
            // Y is clamped after X, so one call can adjust both the frequency and the level.
            if (curPoint.Y > yMax)
            {
                curPoint.Y = yMax;
                return;
            }
            if (curPoint.Y < yMin)
            {
                curPoint.Y = yMin;
                return;
            }
        }

        /// <summary>
        /// Each move does three things: it shows the cursor position, it drags the selected points
        /// or draws the selection box, and it updates the hovered point. The cursor level is
        /// clamped to yMin..yMax before any use, so drags and readouts stay within the limits.
        /// </summary>
        private void curve_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                PointF curLoc = new PointF((float)e.X, (float)e.Y);
                PointF screenDblLoc = curLoc;

                Graph.PixelToLog(ref screenDblLoc);
                if (screenDblLoc.Y > yMax)
                {
                    screenDblLoc.Y = yMax;
                }
                else if (screenDblLoc.Y < yMin)
                {
                    screenDblLoc.Y = yMin;
                }
                Graph.LogToPixel(ref screenDblLoc);

                curLoc = screenDblLoc;

                // The readout follows the cursor unless points are selected and Graph lacks focus,
                // which leaves the shown or typed values in the text boxes.
                if (selectedCurvePointsIndexList.Count == 0 || Graph.Focused)
                {
                    textToScreenPoint(curLoc);
                }

                if (e.Button == MouseButtons.Left && fPointSelected)
                {
                    textToScreenPoint(curLoc);
                    selectedCurvePointsIndexList.Sort();

                    // The change is measured from endLoc, the previous handled position, so each
                    // move applies only what changed since the last event.
                    PointF startLocScreen = this.endLoc, endLocScreen = curLoc;

                    // Moving right processes the highest index first, so a point's right neighbour
                    // has already moved when checkHighLow checks against it; moving left keeps
                    // ascending order for the same reason. Example with neighbours 1000 and 1260
                    // both selected and ratio 1.1: descending gives 1386 and then 1100, which
                    // fits; ascending would hold 1000 near 1000, because 1260 had not moved yet.
                    if (endLocScreen.X > startLocScreen.X)
                    {
                        selectedCurvePointsIndexList.Reverse();
                    }

                    Graph.PixelToLog(ref startLocScreen);
                    Graph.PixelToLog(ref endLocScreen);

                    float heightDifferenceScreen = endLocScreen.Y - startLocScreen.Y;
                    // Frequency moves by ratio and level by difference: dragging from 1000 Hz to
                    // 1100 Hz multiplies every selected X by 1.1.
                    float stepOverByDifference = endLocScreen.X / startLocScreen.X;

                    bool wasLimited = false;

                    foreach (int itr in selectedCurvePointsIndexList)
                    {
                        PointF deltaPointLocation = (PointF)curvePoints[itr];
                        deltaPointLocation.Y = deltaPointLocation.Y + heightDifferenceScreen;
                        deltaPointLocation.X *= stepOverByDifference;
                        PointF oldDeltaPoint = deltaPointLocation;

                        checkHighLow(ref deltaPointLocation, itr);

                        if (oldDeltaPoint != deltaPointLocation)
                        {
                            wasLimited = true;
                        }

                        // Insert followed by RemoveAt replaces the boxed value at itr; the PointF
                        // read out was a copy.
                        curvePoints.Insert(itr, deltaPointLocation);
                        curvePoints.RemoveAt(itr + 1);
                    }

                    if (wasLimited)
                    {
                        labelStatus.Text = StringTable.GetString(13150);
                    }

                    endLoc = curLoc;

                    this.Refresh();
                    return;
                }

                if (e.Button == MouseButtons.Left && fDragging)
                {
                    textToScreenPoint(curLoc);
                    labelStatus.Text = boxSelectText;
                    // Graph.Refresh repaints at once, then the box is drawn straight onto the
                    // window, so it is not part of curve_Paint and vanishes on the next repaint.
                    Graphics g = System.Drawing.Graphics.FromHwnd(Graph.Handle);
                    Graph.Refresh();
                    endLoc = curLoc;
                    PointF[] areaRect = new PointF[4];
                    areaRect[0] = endLoc;
                    areaRect[1] = new PointF(endLoc.X, startLoc.Y);
                    areaRect[2] = startLoc;
                    areaRect[3] = new PointF(startLoc.X, endLoc.Y);
                    g.FillPolygon(brush, areaRect);
                    g.DrawPolygon(pen, areaRect);
                    g.Dispose();
                }

                // Repaints when a point is hovered now or was hovered before, so the highlight
                // both appears and clears.
                bool didSelect = selectedPointIndex >= 0;
                if (getSelectedPointIndex(curLoc, pointSize / 2, pointSize / 2, out selectedPointIndex) || didSelect)
                {
                    this.Graph.Refresh();
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine("Exception in Curve_MouseMove", ee);
            }
        }


        private void FormEditCurve_DoubleClick(object sender, System.EventArgs e)
        { }




        /// <summary>
        /// UpdateTransform must run before the pixel conversions below. widthdetect is the pixel
        /// distance between 100 and 100 * 2^xAxisMinMove (about 126) and is the closeness limit for
        /// adding points.
        /// </summary>
        private void FormEditCurve_Load(object sender, System.EventArgs e)
        {

            Graph.UpdateTransform();

            //used to detect size a moveing a point

            PointF offset01 = new PointF(100, 0);
            PointF offset00 = new PointF(100.0f * (float)Math.Pow(2, this.xAxisMinMove), 0);
            Graph.LogToPixel(ref offset01);
            Graph.LogToPixel(ref offset00);
            widthdetect = (int)(offset00.X - offset01.X);
        }




        /// <summary>
        /// Clears the modifier flags whatever has focus; curve_KeyDown sets them only while Graph
        /// is focused.
        /// </summary>
        private void FormEditCurve_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
            {
                fControlDown = false;
            }
            else if (e.KeyCode == Keys.ShiftKey)
            {
                fShiftDown = false;
            }
        }
        /// <summary>
        /// Nudges every selected point one step: Left and Right scale X by about 0.794 or 1.26
        /// (1000 Hz becomes about 794 or 1260 Hz), Up and Down add or subtract yAxisOneStepValue.
        /// checkHighLow clamps each point, and the order rule matches mouse dragging. Returns false
        /// only for an empty selection; otherwise it marks the curve modified even when every point
        /// was held at a limit.
        /// </summary>
        private bool moveDrawPointsUsingCursorKeys(Keys keyData)
        {
            if (selectedCurvePointsIndexList.Count == 0)
                return false;
            float heightDifferenceScreen = 0;
            float stepOverByDifference = 1.0f;
            selectedCurvePointsIndexList.Sort();
            switch (keyData)
            {
                case Keys.Left:
                    stepOverByDifference *= (float)Math.Pow(2, -this.xAxisMinMove);
                    break;
                case Keys.Right:
                    // Descending order on rightward moves lets each point's right neighbour move
                    // out of the way first.
                    selectedCurvePointsIndexList.Reverse();
                    stepOverByDifference *= (float)Math.Pow(2, this.xAxisMinMove);
                    break;
                case Keys.Up:
                    heightDifferenceScreen += yAxisOneStepValue;
                    break;
                case Keys.Down:
                    heightDifferenceScreen -= yAxisOneStepValue;
                    break;
            }

            bool wasLimited = false;

            foreach (int itr in selectedCurvePointsIndexList)
            {
                PointF deltaPointLocation = (PointF)curvePoints[itr];
                deltaPointLocation.Y = deltaPointLocation.Y + heightDifferenceScreen;
                deltaPointLocation.X *= stepOverByDifference;
                PointF oldDeltaPoint = deltaPointLocation;

                checkHighLow(ref deltaPointLocation, itr);

                if (oldDeltaPoint != deltaPointLocation)
                {
                    wasLimited = true;
                }

                curvePoints.Insert(itr, deltaPointLocation);
                curvePoints.RemoveAt(itr + 1);
            }

            if (wasLimited)
            {
                labelStatus.Text = StringTable.GetString(13150);
            }
            valuesChanged = true;
            this.Refresh();
            return true;
        }
        /// <summary>
        /// With KeyPreview set the form sees keys first; this handler acts only while Graph has
        /// focus.
        /// </summary>
        private void curve_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!Graph.Focused)
                {
                    return;
                }
                switch (e.KeyCode)
                {
                    case Keys.ControlKey:
                        fControlDown = true;
                        break;
                    case Keys.ShiftKey:
                        fShiftDown = true;
                        break;
                    case Keys.Delete:
                        // Delete removes the hovered point if there is one, otherwise the
                        // selection; refusing an endpoint falls through to deleting the selection.
                        if (selectedPointIndex >= 0)
                        {
                            if (selectedPointIndex != 0 && selectedPointIndex != curvePoints.Count - 1)
                            {
                                curvePoints.RemoveAt(selectedPointIndex);
                                selectedCurvePointsIndexList.Clear();
                                selectedPointIndex = -1;
                                valuesChanged = true;
                                this.Refresh();
                                return;
                            }
                            else
                            {
                                labelStatus.Text = StringTable.GetString(13254);
                            }
                        }

                        // Deleting in descending order keeps the remaining indices valid: for [2,
                        // 5], removing 5 first leaves point 2 in place. Because higher indices go
                        // first, the original last point is still at Count - 1 when checked, so
                        // both endpoints always survive.
                        if (selectedCurvePointsIndexList.Count > 0)
                        {
                            selectedCurvePointsIndexList.Sort();
                            selectedCurvePointsIndexList.Reverse();
                            foreach (int itr in selectedCurvePointsIndexList)
                            {
                                if (itr != 0)
                                {
                                    if (itr != curvePoints.Count - 1)
                                    {
                                        curvePoints.RemoveAt(itr);
                                        valuesChanged = true;
                                    }
                                }
                            }


                            selectedCurvePointsIndexList.Clear();
                            this.Refresh();
                            return;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine("Exception in Curve_KeyDown", ee);
            }

        }


        /// <summary>
        /// Focuses Graph so keyboard handling applies, and rebuilds the context menu shown on the
        /// next right-click: Select all is always present, plus delete-selection and
        /// clear-selection items when points are selected. menuItemDeleteMultiple runs
        /// menuItemDelete_Click, and menuItemDelete runs menuItemClear_Click.
        /// </summary>
        private void curve_Click(object sender, System.EventArgs e)
        {
            bool fDidFocus = Graph.Focus();

            ContextMenu contextMenuCurve = new ContextMenu();
            MenuItem menuItemSelectAll = new MenuItem();
            MenuItem menuItemDeleteMultiple = new MenuItem();
            MenuItem menuItemDelete = new MenuItem();

            menuItemSelectAll.Text = StringTable.GetString(13374);
            int selectAllIndex = contextMenuCurve.MenuItems.Add(menuItemSelectAll);

            menuItemDeleteMultiple.Click += new System.EventHandler(menuItemDelete_Click);
            menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);
            menuItemDelete.Click += new System.EventHandler(this.menuItemClear_Click);

            if (selectedCurvePointsIndexList.Count > 0)
            {
                int deleteIndex = contextMenuCurve.MenuItems.Add(menuItemDeleteMultiple);
                menuItemDeleteMultiple.Text = StringTable.GetString(13411);

                if (selectedCurvePointsIndexList.Count > 1)
                {
                    // Appends s to the delete text when more than one point is selected.
                    menuItemDeleteMultiple.Text += "s";
                }

                int deleteAll = contextMenuCurve.MenuItems.Add(menuItemDelete);
                menuItemDelete.Text = StringTable.GetString(13439);
            }



            Graph.ContextMenu = contextMenuCurve;
        }

        private void checkBoxEdit_CheckedChanged(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {

        }

        private void leveltext_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Adds a point in value coordinates unless an existing point lies within widthdetect
        /// pixels in frequency, at any level, then re-sorts; returns whether it was added. Unlike
        /// the mouse path, it checks neither the point limit nor the selection.
        /// </summary>
        private bool addPointToView(float xValue, float yValue)
        {
            PointF insertPoint = new PointF(xValue, yValue);
            PointF testLow = insertPoint;
            Graph.LogToPixel(ref testLow);
            if (getSelectedPointIndex(testLow, this.widthdetect, this.Graph.Size.Height))
            {
                return false;
            }
            curvePoints.Add(insertPoint);
            curvePoints.Sort(new PointXComparer());
            return true;
        }

        /// <summary>
        /// On Return, reads the frequency from leveltext and the level from freqtext, stripping k
        /// (multiply by 1000), hz and db without regard to case. Example: 1.2 kHz becomes 1200, and
        /// 1,235 Hz parses as 1235. With exactly one point selected, that point moves to the typed
        /// values through checkHighLow; otherwise the values are range-checked and added as a new
        /// point. A parse failure raises FormatException, which the catch logs.
        /// </summary>
        private void leveltext_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.KeyData == Keys.Return)
                {
                    string inputFreq = leveltext.Text;
                    inputFreq = inputFreq.ToLower();

                    bool hasK = false;
                    // Only the last k is removed; 1.2 khz works because k is stripped before hz is
                    // searched for.
                    int has = inputFreq.LastIndexOf('k');
                    if (has > -1)
                    {
                        hasK = true;
                        inputFreq = inputFreq.Remove(has, 1);
                    }

                    has = inputFreq.LastIndexOf("hz");
                    if (has > -1)
                    {
                        inputFreq = inputFreq.Remove(has, 2);
                    }
                    string inputLevel = freqtext.Text;
                    inputLevel = inputLevel.ToLower();

                    has = inputLevel.LastIndexOf("db");
                    if (has > -1)
                    {
                        inputLevel = inputLevel.Remove(has, 2);
                    }

                    float xValue = Convert.ToSingle(inputFreq);
                    float yValue = Convert.ToSingle(inputLevel);

                    if (hasK)
                    {
                        xValue = xValue * 1000;
                    }

                    // The typed frequency is not range-checked here; checkHighLow holds it between
                    // the neighbours and pins the endpoints.
                    if (selectedCurvePointsIndexList.Count == 1)
                    {
                        // just gonna set it.
                        int selectedPointIndex = (int)selectedCurvePointsIndexList[0];
                        PointF tmpPoint = (PointF)curvePoints[selectedPointIndex];
                        tmpPoint.Y = yValue;
                        tmpPoint.X = xValue;
                        checkHighLow(ref tmpPoint, selectedPointIndex);
                        curvePoints.Insert(selectedPointIndex, tmpPoint);
                        curvePoints.RemoveAt(selectedPointIndex + 1);
                        valuesChanged = true;

                        this.Refresh();
                    }
                    else
                    {
                        // Check for in range frequency and level                        
                        if (xValue < Graph.MinFrequency || xValue > Graph.MaxFrequency)
                        {
                            labelStatus.Text = xFreqOutOfBoundsText;
                            return;
                        }
                        else if (yValue > Graph.MaxLevelDb || yValue < Graph.MinLevelDb)
                        {
                            labelStatus.Text = yDbOutOfBoundsText;
                            return;
                        }
                        if (yValue > yMax)
                        {
                            labelStatus.Text = "Can't add point beyond " + this.yMax + "Db";
                            labelStatus.ForeColor = Color.Red;
                            this.Refresh();
                            System.Threading.Thread.Sleep(1000);
                            labelStatus.ForeColor = Color.Black;
                            yValue = yMax;
                        }
                        else if (yValue < yMin)
                        {
                            labelStatus.Text = "Can't add point beyond " + this.yMin + "Db";
                            labelStatus.ForeColor = Color.Red;
                            this.Refresh();
                            System.Threading.Thread.Sleep(1000);
                            labelStatus.ForeColor = Color.Black;
                            yValue = yMin;
                        }
                        // Rewrites the level box with the clamped value.
                        freqtext.Text = yValue.ToString(StringTable.GetString(13466)) + " Db";
                        if (addPointToView(xValue, yValue))
                        {
                            valuesChanged = true;
                            this.Refresh();
                        }
                        else
                        {
                            labelStatus.Text = cantAddFrequency;
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(StringTable.GetString(13475), ee);
            }
        }


        /// <summary>
        /// Steps the single selection one point per Tab, forward, or backward with Shift; with zero
        /// or several points selected it starts at the first point (the last with Shift). Past the
        /// end it clears the selection and returns false, so focus moves on normally. Example with
        /// three points: Tab selects 0, then 1, then 2, then clears. Hover is reset each time.
        /// </summary>
        private bool onTabWhenFreqOrLevelTextboxIsFocused()
        {
            selectedPointIndex = -1;

            int firstIndex = curvePoints.Count - 1;
            int nextposition = 1;
            int other = 0;

            if (fShiftDown)
            {
                firstIndex = 0;
                nextposition = -1;
                other = curvePoints.Count - 1;
            }

            if (selectedCurvePointsIndexList.Count == 1)
            {
                if ((int)selectedCurvePointsIndexList[0] == firstIndex)
                {
                    selectedCurvePointsIndexList.Clear();
                    this.Refresh();
                    return false;
                }
                else
                {
                    // Focus returns to Graph so that the next Tab and the arrow keys reach the
                    // Graph branch of ProcessCmdKey.
                    selectedCurvePointsIndexList[0] = (int)selectedCurvePointsIndexList[0] + nextposition;
                    bool fFocusFix = this.Graph.Focus();
                    this.Refresh();
                    return true;
                }
            }
            else
            {
                selectedCurvePointsIndexList.Clear();
                selectedCurvePointsIndexList.Add(other);
                bool fFocusFix = this.Graph.Focus();
                this.Refresh();
                return true;
            }
        }


        /// <summary>
        /// Same descending removal as the Delete key, so the endpoints are kept and the remaining
        /// indices stay valid.
        /// </summary>
        private void menuItemDelete_Click(object sender, System.EventArgs e)
        {
            selectedCurvePointsIndexList.Sort();
            selectedCurvePointsIndexList.Reverse();
            foreach (int itr in selectedCurvePointsIndexList)
            {
                if (itr != 0)
                {
                    if (itr != curvePoints.Count - 1)
                    {
                        curvePoints.RemoveAt(itr);
                        valuesChanged = true;
                    }
                }
            }


            selectedCurvePointsIndexList.Clear();
            this.Refresh();
        }

        /// <summary>
        /// Moves focus to leveltext and shows a status message; the selection is left as it was.
        /// </summary>
        private void menuItemSelectAll_Click(object sender, System.EventArgs e)
        {
            bool fFocusy = leveltext.Focus();
            labelStatus.Text = StringTable.GetString(13508);
        }

        /// <summary>
        /// Clears selection and hover without changing the curve.
        /// </summary>
        private void menuItemClear_Click(object sender, System.EventArgs e)
        {
            selectedCurvePointsIndexList.Clear();
            selectedPointIndex = -1;
            this.Refresh();
        }

        /// <summary>
        /// Also wired to MouseEnter on both text boxes. With exactly one point selected it loads
        /// that point's frequency and level into the boxes as whole numbers, without the Hz and Db
        /// suffixes.
        /// </summary>
        private void leveltext_Enter(object sender, System.EventArgs e)
        {
            labelStatus.Text = StringTable.GetString(13563);
            if (selectedCurvePointsIndexList.Count != 1)
            {
                return;
            }
            int selectedPointIndex = (int)selectedCurvePointsIndexList[0];
            labelStatus.Text = StringTable.GetString(13636);
            PointF tmpPoint = (PointF)curvePoints[selectedPointIndex];
            this.leveltext.Text = tmpPoint.X.ToString("N0");
            this.freqtext.Text = tmpPoint.Y.ToString("N0");

        }

        /// <summary>
        /// Closes the form; btDone carries the text Cancel and sets no DialogResult, while
        /// btCancel, labelled Save, sets DialogResult.OK.
        /// </summary>
        private void btDone_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void curve_MouseEnter(object sender, System.EventArgs e)
        {
            labelStatus.Text = this.helpText;
        }

        /// <summary>
        /// Copies the pixel points into the spline arrays and fits them with CubicSpline.Fit; the
        /// arrays are reallocated on every call, so their length matches the points passed. Errors
        /// are logged.
        /// </summary>
        public void UpdateSpline(PointF[] screenPoints)
        {
            try
            {
                int count = screenPoints.Length;
                m_wideTargetCurveXValue = new float[count];
                m_wideTargetCurveYValue = new float[count];
                m_wideTargetCurveSecond = new float[count];
                for (int i = 0; i < count; i++)
                {
                    m_wideTargetCurveXValue[i] = screenPoints[i].X;
                    m_wideTargetCurveYValue[i] = screenPoints[i].Y;
                }
                CubicSpline.Fit(m_wideTargetCurveXValue, m_wideTargetCurveYValue, count, m_wideTargetCurveSecond);
            }
            catch (Exception ee)
            {
                Console.WriteLine(StringTable.GetString(13731), ee);
            }
        }

        /// <summary>
        /// Valid only after UpdateSpline on the same points: it passes curvePoints.Count as the
        /// length, which equals the array length while the list is unchanged since the last paint.
        /// Input and result are pixel coordinates.
        /// </summary>
        public float EvaluateSpline(float xValue)
        {
            return CubicSpline.Evaluate(m_wideTargetCurveXValue, m_wideTargetCurveYValue, m_wideTargetCurveSecond, curvePoints.Count, xValue);
        }

        /// <summary>
        /// Samples the spline once per pixel column across PlotArea and joins the samples,
        /// truncating Y to whole pixels; a PlotArea starting at x 40 with width 600 gives samples
        /// at 40 through 639.
        /// </summary>
        private void drawTargetLine(Graphics fromHere, PointF[] screenPoints)
        {
            try
            {
                Pen pencil = new Pen(pointBrush, 1);
                pencil.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                Point[] localpoints = new Point[Graph.PlotArea.Width];

                int curveMin = Graph.PlotArea.Left;
                for (int i = curveMin; i < Graph.PlotArea.Right; i++)
                {
                    int targetCurveValue = (int)EvaluateSpline(i);


                    localpoints[i - curveMin].X = i;
                    localpoints[i - curveMin].Y = targetCurveValue;
                }
                fromHere.DrawLines(pencil, localpoints);
            }
            catch (Exception ee)
            {
                Console.WriteLine("Exception in drawTargetLine", ee);
            }
        }

        /// <summary>
        /// Orders PointF values by X alone, so points with equal X compare equal and BinarySearch
        /// finds points by frequency whatever their level. Anything other than PointF raises
        /// ArgumentException, which curve_MouseDown catches separately.
        /// </summary>
        public class PointXComparer : IComparer
        {
            public PointXComparer()
            {
            }

            public int Compare(object A, object B)
            {
                if (!(A is PointF) || !(B is PointF))
                {
                    throw new ArgumentException(StringTable.GetString(14148));
                }
                PointF first = (PointF)A;
                PointF second = (PointF)B;
                return first.X.CompareTo(second.X);
            }
        }
    }
}
