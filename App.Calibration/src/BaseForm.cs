using System;
using System.Drawing;
using System.Windows.Forms;
using Lanteno.MultEQ4;
using Lanteno.Security;
using System.Reflection;

namespace App.Calibration
{
    public class BaseForm : Form
    {
        #region Enumerations
        /// <summary>
        /// Layout modes of a screen.
        /// </summary>
        public enum ScreenMode
        {
            Default = 0,
            Alternate = 1,
            Extended = 2
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Verifies the signature of the executing assembly.
        /// </summary>
        static BaseForm()
        {
            // Ignore returned bool value.
            SignatureVerification.Verify(System.Reflection.Assembly.GetExecutingAssembly(), false);
        }

        /// <summary>
        /// Object initializer
        /// </summary>
        protected BaseForm()
        {
            InitializeComponent();
        }

        public BaseForm(MainForm host, ScreenOptions context)
        {
            // Controls are built before Host and Context are assigned, so nothing in
            // InitializeComponent can use them.
            InitializeComponent();

            Host = host;
            Context = context;
        }
        #endregion

        #region Subclassing Members
        /// <summary>
        /// Returns the MultEQ Pro screen that this screen stands for.
        /// </summary>
        /// <returns>The screen.</returns>
        public virtual MultEQProScreen GetScreen()
        {
            return default(MultEQProScreen);
        }

        /// <summary>
        /// Returns the layout mode of the screen.  The default implementation returns ScreenMode.Default.
        /// </summary>
        /// <returns>The screen mode.</returns>
        public virtual ScreenMode GetMode()
        {
            return ScreenMode.Default;
        }
        #endregion

        #region Components
        // I need a Panel as the client area. Microsoft decided not to use Panel -- they use Form instead.
        protected System.Windows.Forms.Panel CanvasPanel;
        #endregion

        #region fields
        protected MainForm Host;
        protected ScreenOptions Context;
        private bool isScaled;
        #endregion

        #region methods
        private void InitializeComponent()
        {
            this.CanvasPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // CanvasPanel
            // 
            this.CanvasPanel.BackColor = System.Drawing.Color.White;
            this.CanvasPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CanvasPanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(86)))), ((int)(((byte)(86)))), ((int)(((byte)(86)))));
            this.CanvasPanel.Location = new System.Drawing.Point(0, 0);
            this.CanvasPanel.Name = "m_pnlClientArea";
            this.CanvasPanel.Size = new System.Drawing.Size(464, 358);
            this.CanvasPanel.TabIndex = 3;
            // 
            // BaseForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(464, 358);
            this.Controls.Add(this.CanvasPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ProScreenBase";
            this.Text = "ProScreenBase";
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Gets the client area.
        /// </summary>
        /// <returns></returns>
        public System.Windows.Forms.Panel GetCanvasPanel()
        {
            return CanvasPanel;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Subclassers can return true if this screen runs in kiosk mode.
        /// </summary>
        public virtual bool IsKioskMode
        {
            get { return false; }
        }

        /// <summary>
        /// Overridden to return the title of the screen.
        /// </summary>
        /// <returns></returns>
        public virtual string GetTitle()
        {
            return "ProScreenBase";
        }

        internal bool IsScaled
        {
            get { return isScaled; }
            set { isScaled = value; }
        }
        #endregion
        /// <summary>
        /// Overridden to return false if the screen does not advance by itself.
        /// </summary>
        public virtual bool IsAutoAdvance
        {
            get { return true; }
        }

        /// <summary>
        /// True if the screen does not advance by itself.
        /// </summary>
        public bool IsManualAdvance
        {
            // Always the inverse of IsAutoAdvance, so subclasses override only IsAutoAdvance.
            get { return !IsAutoAdvance; }
        }

        /// <summary>
        /// Overridden to return the subtitle of the screen.
        /// </summary>
        /// <returns></returns>
        public virtual string GetSubtitle()
        {
            // Callers must handle a null subtitle, since this is the default.
            return null;
        }

        #region Nav Helper
        /// <summary>
        /// Depth-first search in control order that returns the first control whose Tag equals the
        /// given tag. It descends only into children whose exact type is Panel, so controls inside
        /// Panel subclasses or other containers are never found. The tag must not be null, because
        /// Equals is called on it.
        /// </summary>
        internal static void FindControlByTag(Panel root, object tag, ref Control ctl)
        {

            // Cleared first so the caller gets null when nothing matches, and so the recursive
            // call below can signal a hit through a non-null value.
            ctl = null;
            for (int i = 0; i < root.Controls.Count; ++i)
            {
                if (tag.Equals(root.Controls[i].Tag))
                {
                    ctl = root.Controls[i];
                    return;
                }
                else if (root.Controls[i].GetType() == typeof(Panel))
                {
                    FindControlByTag((Panel)root.Controls[i], tag, ref ctl);
                    // The nested call always resets ctl, so a non-null value here means the match
                    // came from that subtree and the search stops.
                    if (ctl != null)
                    {
                        return;
                    }
                }
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Overridden to do something when the screen is entered.
        /// </summary>
        public virtual void OnEnter()
        {
        }

        /// <summary>
        /// Overridden to tear down things done in OnEnter.
        /// </summary>
        public virtual void OnExit()
        {
        }
        #endregion

        public virtual bool CanNavigateBack()
        {
            return true;
        }
        
        public virtual bool CanSkip()
        {
            return true;
        }
    }

    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str) {}
    }
}
