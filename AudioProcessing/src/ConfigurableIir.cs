/*
 * Wraps a Butterworth-style IIR design behind three settings: cutoff frequency, order and
 * polarity. The sampling rate is fixed at 48000. A setter that receives a new value stores it,
 * drops the cached section cascade, recomputes the base-class Coefficients from
 * FilterDesigner.DesignFilter and raises a change notification. Evaluate rebuilds the cascade from
 * FilterDesigner.DesignSections on its next call and runs the input through it. The published
 * Coefficients and the processing path therefore come from two separate designs of the same
 * settings.
 */
using System;
using System.Linq;
using Lanteno.Security;

namespace AudioProcessing
{
    public class ConfigurableIir : Lanteno.Dsp2.IIR, ICurveFilter
    {
        private float _frequency;
        private int _order;
        private Polarity _polarity;
        /// <summary>
        /// Null means the sections must be redesigned. Every setter sets it to null, and only
        /// Evaluate fills it in.
        /// </summary>
        private CompositeFunction _cascade;

        /// <summary>
        /// Identity conversion shared by all instances. It is assigned on the first Evaluate so the
        /// section sequence can be handed to CompositeFunction as objects.
        /// </summary>
        private static Func<Lanteno.Dsp2.IIR, object> _toObject;
        public ConfigurableIir() : this(1000.0f, 2, Polarity.Positive)
        { }

        /// <summary>
        /// The 48000 passed to the base also appears as a literal in UpdateCoefficients and
        /// Evaluate, so all three must change together for the designs to match it.
        /// </summary>
        public ConfigurableIir(float frequency, int order, Polarity polarity)
            : base(48000.0f)
        {
            _frequency = frequency;
            _order = order;
            _polarity = polarity;

            UpdateCoefficients();
        }

        static ConfigurableIir()
        {
            SignatureVerification.VerifyCaller();
        }

        public float Frequency
        {
            get { return _frequency; }
            set
            {
                // The comparison is an exact float comparison. Assigning the current value skips
                // the redesign and sends no notification.
                if (_frequency != value)
                {
                    _frequency = value;
                    _cascade = null;
                    UpdateCoefficients();
                    RaisePropertyChanged(StringResources.GetString(2310));
                }
            }
        }

        public int Order
        {
            get { return _order; }
            set
            {
                if (_order != value)
                {
                    _order = value;
                    _cascade = null;
                    UpdateCoefficients();
                    RaisePropertyChanged(StringResources.GetString(2329));
                }
            }
        }

        public Polarity Type
        {
            get { return _polarity; }
            set
            {
                if (_polarity != value)
                {
                    _polarity = value;
                    _cascade = null;
                    UpdateCoefficients();
                    RaisePropertyChanged(StringResources.GetString(2340));
                }
            }
        }

        private void UpdateCoefficients()
        {
            Lanteno.Dsp2.IIR iir = FilterDesigner.
                DesignFilter(_order, _frequency, 48000, _polarity);
            Coefficients = new Lanteno.Dsp2.Coefficients<double>(iir.Coefficients.Numerator, iir.Coefficients.Denominator, 48000);
        }

        public override float[] Evaluate(float[] input, float argument)
        {
            if (_cascade == null)
            {
                var iir = this;
                var bh =
                    FilterDesigner.
                       DesignSections(_order,
                           _frequency,
                           48000, _polarity);
                if (_toObject == null) _toObject = u => u;
                iir._cascade = new CompositeFunction(bh.Select(_toObject));
            }

            return _cascade.Evaluate(input, argument);
        }
    }
}
