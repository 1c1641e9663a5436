/*
 * Numeric up-down whose arrows multiply or divide the value by StepBase raised to StepExponent,
 * instead of adding a fixed step.
 */
using System;
using System.Windows.Forms;

namespace App.Calibration
{
    public class PowerStepUpDown : NumericUpDown
    {
        float stepBase = 2.0f;
        float stepExponent = 0.5f;

        public PowerStepUpDown() : base()
        {
        }
        
        public float StepBase
        {
            get { return stepBase; }
            set { stepBase = value; }
        }

        public float StepExponent
        {
            get { return stepExponent; }
            set { stepExponent = value; }
        }

        public override void UpButton()
        {
            // Increment is set so the new value is Value × base^exp. With the defaults, 100
            // becomes about 141.4, and 0 stays 0.
            this.Increment =( (decimal)Math.Pow(stepBase, stepExponent) - 1 ) * this.Value;
            base.UpButton();
        }

        public override void DownButton()
        {
            this.Increment = (1 - (decimal)Math.Pow(stepBase, -stepExponent)) * this.Value;
            base.DownButton();
        }
    }
}
