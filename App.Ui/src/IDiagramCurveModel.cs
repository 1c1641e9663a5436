/*
 * Declares a lamp contract with tint, visibility, intensity and a three-level mode, plus a float
 * sample list that is also a lamp and reports a peak.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace App.Ui
{
    internal interface ILamp
    {
        /// <summary>
        /// Read-only, unlike the settable properties below, so readiness comes from the
        /// implementer.
        /// </summary>
        bool IsReady
        {
            get;
        }
        Color Tint
        {
            get;
            set;
        }
        bool IsVisible
        {
            get;
            set;
        }
        float Intensity
        {
            get;
            set;
        }
        LampMode Mode
        {
            get;
            set;
        }
    }

    internal interface ISampleSeries : ILamp, IList<float>
    {
        float Peak
        {
            get;
        }
    }

    public enum LampMode
    {
        Off,

        Dim,

        Bright
    }
}
