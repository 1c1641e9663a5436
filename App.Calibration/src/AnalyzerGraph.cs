/*
 * Draws an array of dB samples as a polyline across a LogScaleChart's plot area, one point per
 * pixel column. The curve can have a correction curve added to it, read from a CurveEditorForm
 * given through SetTransform. InputDialog is a modal form that shows a name read-only and returns
 * the text typed in a second box when its button closes it with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Calibration
{
	public class WaveformRenderer
	{
		public WaveformRenderer(float[] points, System.Drawing.Color color)
		{
			m_color = color;
			m_points = points;
		}

		public	float[]	Samples
		{
			get{ return m_points; }
			set{ m_points = value; }
		}
		public Color LineColor
		{
			get{return m_color;}
			set{m_color = value;}
		}

		/// <summary>
		/// Stores the editor used by Draw; passing null turns the correction off.
		/// </summary>
		public void SetTransform(CurveEditorForm curveEditor)
		{
			m_curveEditor = curveEditor;
		}
		/// <summary>
		/// Range and plot area are read from the chart on every call, so rescaling the chart takes
		/// effect on the next draw.
		/// </summary>
		public void Draw(App.Ui.LogScaleChart parent, ref System.Drawing.Graphics g)
		{
            try
            {
            
                Rectangle rect = parent.PlotArea;
                float maxFreq;
                float minFreq;
                float minDb;
                float maxDb;
                parent.GetRange(out minFreq, out maxFreq, out minDb, out maxDb);
			    PointF[] screenPoints = new PointF[rect.Width];
			    // Y = (maxDb - sample) * pixelsPerDb, so maxDb maps to 0 and minDb to rect.Height.
			    // For example, height 200 over -60..0 dB gives 3.33 px/dB, and -30 dB lands at
			    // 100.
			    float pixelsPerDb = rect.Height/(maxDb-minDb);
			    // This is the maxDb term of the mapping, computed once outside the loop.
			    float allowance = maxDb*pixelsPerDb;
			    // Samples per pixel. For example, 1000 samples over a 500-pixel-wide rect give a
			    // step of 2, so pixel j reads sample floor(2j).
			    float step = (float)m_points.Length/(float)rect.Width;
			    float i = 0;
                // The pixel Y of the chart point (1, 0) is the baseline that is subtracted from
                // each correction value below.
                PointF origin = new PointF(1, 0);
                parent.LogToPixel(ref origin); 
			    for (int j = 0; j < rect.Width; ++j)
			    {
				    int k = (int) System.Math.Floor(i);
                    screenPoints[j].Y = (-1 * m_points[k] * pixelsPerDb) + allowance;
                    screenPoints[j].X = j + rect.Left;

				    i += step;
    				
				    if(null!=m_curveEditor)
                    {
					    // The correction applies only in linear mode; otherwise samples are drawn
					    // unmodified.
					    if(m_curveEditor.IsLinear == true && screenPoints.Length > 0)
					    {
						    int additionalLineY = 0;
						    // SmoothCurve picks spline evaluation over straight interpolation
						    // between the editor's points.
						    if(m_curveEditor.SmoothCurve)
						    {
							    additionalLineY = (int)m_curveEditor.EvaluateSpline(screenPoints[j].X);
						    }
						    else
						    {
							    additionalLineY = (int)m_curveEditor.InterpolateY(screenPoints[j].X);
						    }
                            // The correction curve is read at the screen X and truncated to int.
                            // It is then shifted so that the editor's origin adds nothing.
                            screenPoints[j].Y += (additionalLineY - origin.Y);
					    }
				    }
			    }
                // A width of 2 with round joins keeps steep segments between adjacent columns from
                // showing notches.
                Pen p = new Pen(m_color, 2);
                p.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
                g.DrawLines(p, screenPoints);                
            }
            catch(Exception e)
            {
                // An empty Samples array, or a rect under two pixels wide, throws before drawing.
                // It is caught here, so no curve is drawn.
                System.Console.WriteLine(App.ResourceLookup.FindResourceString("Exception_Graphs"),e);
            }

		}

		float[] m_points;
		Color m_color;
		/// <summary>
		/// Stays null until SetTransform is called, which leaves the curve uncorrected.
		/// </summary>
		CurveEditorForm m_curveEditor;
	}

	public class InputDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.LinkLabel linkLabelLicensing;
        private FlatButton m_btnClose;
		private System.Windows.Forms.Panel sub;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxTo;
		private System.Windows.Forms.TextBox textBoxName;

		/// <summary>
		/// The given text goes into the read-only box, so the user sees it but types only into
		/// textBoxTo.
		/// </summary>
		public InputDialog(string text)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			textBoxName.Text = text;
		}

		/// <summary>
		/// Shows the dialog modally and returns what was typed into textBoxTo.
		/// </summary>
		public static string Prompt(string text)
		{
			InputDialog dlg = new InputDialog(text);
			// Any close other than the OK button returns null.
			dlg.DialogResult = DialogResult.Cancel;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				return dlg.textBoxTo.Text;
			}
			else
				return null;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputDialog));
			this.linkLabelLicensing = new System.Windows.Forms.LinkLabel();
			this.sub = new System.Windows.Forms.Panel();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.textBoxTo = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.m_btnClose = new FlatButton();
			this.sub.SuspendLayout();
			this.SuspendLayout();
			// 
			// linkLabelLicensing
			// 
			this.linkLabelLicensing.Location = new System.Drawing.Point(32, 240);
			this.linkLabelLicensing.Name = "linkLabelLicensing";
			this.linkLabelLicensing.Size = new System.Drawing.Size(104, 16);
			this.linkLabelLicensing.TabIndex = 1;
			this.linkLabelLicensing.TabStop = true;
			this.linkLabelLicensing.Text = "View Site Copy";
			this.linkLabelLicensing.Visible = false;
			// 
			// sub
			// 
			this.sub.BackColor = System.Drawing.Color.White;
			this.sub.Controls.Add(this.textBoxName);
			this.sub.Controls.Add(this.textBoxTo);
			this.sub.Controls.Add(this.label1);
			this.sub.Controls.Add(this.label2);
			this.sub.Controls.Add(this.label3);
			this.sub.Controls.Add(this.m_btnClose);
			this.sub.Controls.Add(this.linkLabelLicensing);
			this.sub.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sub.Location = new System.Drawing.Point(1, 1);
			this.sub.Name = "sub";
			this.sub.Size = new System.Drawing.Size(294, 276);
			this.sub.TabIndex = 14;
			// 
			// textBoxName
			// 
			this.textBoxName.BackColor = System.Drawing.Color.White;
			this.textBoxName.Location = new System.Drawing.Point(104, 168);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.ReadOnly = true;
			this.textBoxName.Size = new System.Drawing.Size(176, 20);
			this.textBoxName.TabIndex = 19;
			// 
			// textBoxTo
			// 
			this.textBoxTo.Location = new System.Drawing.Point(104, 200);
			this.textBoxTo.Name = "textBoxTo";
			this.textBoxTo.Size = new System.Drawing.Size(176, 20);
			this.textBoxTo.TabIndex = 18;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 200);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 17;
			this.label1.Text = "Save As Name: ";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 168);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 15;
			this.label2.Text = "Analyzer Name:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(264, 144);
			this.label3.TabIndex = 14;
			this.label3.Text = resources.GetString("label3.Text");
			// 
			// m_btnClose
			// 
			this.m_btnClose.BackColor = System.Drawing.Color.Transparent;
			this.m_btnClose.NormalColor = System.Drawing.Color.Gray;
			this.m_btnClose.OverColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
			this.m_btnClose.NormalImage = null;
			this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_btnClose.FlatAppearance.BorderColor = System.Drawing.Color.White;
			this.m_btnClose.FlatAppearance.BorderSize = 3;
			this.m_btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_btnClose.Location = new System.Drawing.Point(176, 235);
			this.m_btnClose.Name = "m_btnClose";
			this.m_btnClose.Size = new System.Drawing.Size(104, 24);
			this.m_btnClose.TabIndex = 13;
			this.m_btnClose.Text = "Close";
			this.m_btnClose.UseVisualStyleBackColor = false;
			this.m_btnClose.Click += new System.EventHandler(this.m_btnClose_Click);
			// 
			// InputDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(296, 278);
			this.Controls.Add(this.sub);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AnalyzerGraph";
			this.Padding = new System.Windows.Forms.Padding(1);
			this.Text = "Name Analyzer";
			this.sub.ResumeLayout(false);
			this.sub.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// The button's DialogResult is OK, so closing here makes ShowDialog in Prompt return OK.
		/// </summary>
		private void m_btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
