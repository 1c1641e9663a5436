namespace Lanteno.Dsp2
{
    using AudioProcessing;
    using Lanteno.Core;
    using Lanteno.Security;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Simple example IIR filter.
    /// </summary>
    [DataContract]
    public class IIR : NotifyPropertyChangedBase, ICurveFilter
    {
        /// <summary>
        /// sample rate of the signal for which this filter is designed
        /// </summary>
        [DataMember(Name = "SamplingRate")]
        private float _samplingRate;

        /// <summary>
        /// Initializes a new instance of the <see cref="IIR" /> class.
        /// </summary>
        /// <param name="samplingRate">The sampling rate.</param>
        protected internal IIR(float samplingRate)
        {
            this._samplingRate = samplingRate;
        }

        /// <summary>
        /// filter coefficients for this filter
        /// </summary>
        [DataMember(Name = "Coefficients")]
        private Coefficients<double> _coefficients;

        /// <summary>
        /// Initializes a new instance of the <see cref="IIR" /> class.
        /// </summary>
        /// <param name="coefficientsB">The coefficients B.</param>
        /// <param name="coefficientsA">The coefficients A.</param>
        /// <param name="samplingRate">The sampling rate.</param>
        public IIR(IEnumerable<double> coefficientsB, IEnumerable<double> coefficientsA, float samplingRate)
        {
            this._coefficients = new Coefficients<double>(coefficientsB, coefficientsA, samplingRate);
            this._samplingRate = samplingRate;
        }

        #region ICurveFilter Members

        /// <summary>
        /// Gets the sampling rate.
        /// </summary>
        /// <value>
        /// The sampling rate.
        /// </value>
        public float SamplingRate
        {
            get
            {
                return this._samplingRate;
            }
        }

        /// <summary>
        /// Gets or sets the coefficients.
        /// </summary>
        /// <value>
        /// The coefficients.
        /// </value>
        public Coefficients<double> Coefficients
        {
            get
            {
                return this._coefficients;
            }
            protected set
            {
                this._coefficients = value;
                // Property-change listeners are notified before Changed subscribers.
                this.RaisePropertyChangedFor(() => this.Coefficients);
                this.OnDataChanged();
            }
        }

        /// <summary>
        /// The magnitudes at the specified frequencies.
        /// </summary>
        /// <param name="frequencies">The frequencies.</param>
        /// <param name="channelGain">The channel gain.</param>
        /// <returns>
        /// Array of magnitudes.
        /// </returns>
        public virtual unsafe float[] Evaluate(float[] frequencies, float channelGain)
        {
            // The frequencies are in hertz. The output array doubles as scratch space for the
            // phase of each order, so it is only filled with magnitudes at the very end.
            var count = frequencies.Length;
            var returnMagnitudes = new float[count];

            // Initialize complex structures
            var numeratorSum = new ComplexValue[count];
            var scratch = new ComplexValue[count];
            var omegaPower = new ComplexValue[count];
            var denominatorSum = new ComplexValue[count];

            fixed (float* fullFrequencyPtr = frequencies, returnMagnitudesPtr = returnMagnitudes)
            {
                // The arrays are pinned together because every IPP call below writes through raw
                // pointers into them. The arrays must stay fixed for the whole loop.
                fixed (ComplexValue* numeratorPtr = numeratorSum, denominatorPtr = denominatorSum, omegaPowerPtr = omegaPower, scratchPtr = scratch)
                {
                    // Order 0 has e^(-j*omega*0) = 1, so both sums start at b0 and a0 without any
                    // exponential. Empty coefficient lists throw here.
                    FloatPair complexTemp = new FloatPair((float)this.Coefficients.Numerator[0], 0f);
                    IppLibrary.ippsSet_32fc(complexTemp, (FloatPair*)numeratorPtr, count);

                    complexTemp = new FloatPair((float)this.Coefficients.Denominator[0], 0f);
                    IppLibrary.ippsSet_32fc(complexTemp, (FloatPair*)denominatorPtr, count);

                    // The loop runs to the longer of the two lists. The shorter side skips its
                    // missing orders, which is the same as treating them as zero coefficients.
                    var maxOrder = Math.Max(this.Coefficients.Numerator.Count, this.Coefficients.Denominator.Count);
                    for (var i = 1; i < maxOrder; i++)
                    {
                        // Calculate e^(-j * omega * i) for this order
                        IppLibrary.ippsMulC_32f(fullFrequencyPtr, -6.2831855f * i / this._samplingRate, returnMagnitudesPtr, count);
                        // A null real part gives a purely imaginary input, so the exponential
                        // yields the unit phasor cos(phase) + j*sin(phase).
                        IppLibrary.ippsRealToCplx_32f(null, returnMagnitudesPtr, (FloatPair*)scratchPtr, count);
                        IppvmNative.ippsExp_32fc_A24((FloatPair*)scratchPtr, (FloatPair*)omegaPowerPtr, count);

                        if (i < this.Coefficients.Numerator.Count)
                        {
                            complexTemp = new FloatPair((float)this.Coefficients.Numerator[i], 0f);
                            // The phasor is scaled by b_i into scratch before accumulating,
                            // because omegaPower is needed again for the denominator.
                            IppLibrary.ippsMulC_32fc((FloatPair*)omegaPowerPtr, complexTemp, (FloatPair*)scratchPtr, count);
                            IppLibrary.ippsAdd_32fc_I((FloatPair*)scratchPtr, (FloatPair*)numeratorPtr, count);
                        }

                        if (i < this.Coefficients.Denominator.Count)
                        {
                            complexTemp = new FloatPair((float)this.Coefficients.Denominator[i], 0f);
                            IppLibrary.ippsMulC_32fc((FloatPair*)omegaPowerPtr, complexTemp, (FloatPair*)scratchPtr, count);
                            IppLibrary.ippsAdd_32fc_I((FloatPair*)scratchPtr, (FloatPair*)denominatorPtr, count);
                        }
                    }

                    // In place, numerator becomes numerator / denominator, which is H =
                    // sum(b_i*z^-i) / sum(a_i*z^-i) at each frequency.
                    IppLibrary.ippsDiv_32fc_I((FloatPair*)denominatorPtr, (FloatPair*)numeratorPtr, count);
                    // This overwrites the phase scratch left by the last loop pass with |H|, as a
                    // linear value and not in dB.
                    IppLibrary.ippsMagnitude_32fc((FloatPair*)numeratorPtr, returnMagnitudesPtr, count);
                }
            }

            return returnMagnitudes;
        }

        /// <summary>
        /// Occurs when data is changed.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Called when [data changed].
        /// </summary>
        private void OnDataChanged()
        {
            // The handler is copied first so that an unsubscribe on another thread between the
            // check and the call cannot cause a null invocation.
            var handler = this.Changed;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
        #endregion
        /// <summary>
        /// This runs once before the first use of the type, so a failing check makes every later
        /// use of IIR throw TypeInitializationException.
        /// </summary>
        static IIR()
        {
            SignatureVerification.VerifyCaller();
        }
    }
}
