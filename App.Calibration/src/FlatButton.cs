using System.Drawing;
using System.Windows.Forms;

namespace App.Calibration
{
    /// <summary>
    /// A flat button with a normal colour, a hover/pressed colour and an optional image. The forms
    /// set these three under several names; each other name points at one of the three.
    /// </summary>
    public class FlatButton : Button
    {
        private Color normalColor = Color.Gray;
        private Color overColor = Color.FromArgb(30, 30, 30);
        private Image normalImage;
        private bool hovering;

        public FlatButton()
        {
            FlatStyle = FlatStyle.Flat;
            ForeColor = Color.White;
            UpdateLook();
        }

        /// <summary>Colour of the button at rest.</summary>
        public Color NormalColor
        {
            get { return normalColor; }
            set { normalColor = value; UpdateLook(); }
        }

        /// <summary>Colour of the button under the mouse or pressed.</summary>
        public Color OverColor
        {
            get { return overColor; }
            set { overColor = value; UpdateLook(); }
        }

        /// <summary>Image drawn on the button; null for none.</summary>
        public Image NormalImage
        {
            get { return normalImage; }
            set { normalImage = value; Image = value; }
        }

        public Color HoverBackColor { get { return NormalColor; } set { NormalColor = value; } }
        public Color ButtonColor { get { return NormalColor; } set { NormalColor = value; } }
        public Color ColorUnityDropdown { get { return NormalColor; } set { NormalColor = value; } }

        public Color PressedBackColor { get { return OverColor; } set { OverColor = value; } }
        public Color HoverColor { get { return OverColor; } set { OverColor = value; } }
        public Color ButtonColorOut { get { return OverColor; } set { OverColor = value; } }
        public Color BaseBackColor { get { return OverColor; } set { OverColor = value; } }
        public Color ColorUnityMenuBackground { get { return OverColor; } set { OverColor = value; } }

        public Image ButtonImage { get { return NormalImage; } set { NormalImage = value; } }
        public Image HoverImage { get { return NormalImage; } set { NormalImage = value; } }
        public Image CustomBackColors { get { return NormalImage; } set { NormalImage = value; } }
        public Image PlatformDictionary { get { return NormalImage; } set { NormalImage = value; } }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            hovering = true;
            UpdateLook();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            hovering = false;
            UpdateLook();
            base.OnMouseLeave(e);
        }

        private void UpdateLook()
        {
            BackColor = hovering ? overColor : normalColor;
        }
    }
}
