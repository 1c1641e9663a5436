/*
 * Generates window-function samples (Hamming, Hann, Kaiser, Chebyshev, tapered shapes and others)
 * as a static float buffer and reports changes through BufferChangedBase notifications. Setters
 * for type, length and parameter update the shared fields, clear the cached Chebyshev table and,
 * where needed, the Kaiser normalisation, then raise BufferChanged so consumers re-read samples.
 * GetSamples and CopySamplesTo walk the output buffer and call Evaluate per point, which picks the
 * formula by type. In symmetric mode the window fills the buffer, centred when shorter; in
 * asymmetric mode a window of 2*length-1 points is built and only its second half, from the peak
 * on, is written.
 */
using System;

using AudioProcessing;

namespace AudioProcessing
{
    /// <summary>
    /// BufferType is Static and IsConstant is false, so listeners to BufferChanged must fetch
    /// samples again after any setter runs.
    /// </summary>
    public class WindowFunction : Lanteno.Dsp2.BufferChangedBase, ISignal< float >, IBufferDescriptor, IChangeNotifier 
    {
        private WindowType type;

        /// <summary>
        /// Evaluate spans n = 0..windowLength-1; Length keeps this equal to length in symmetric
        /// mode and 2*length-1 otherwise.
        /// </summary>
        private int windowLength; // window length

        /// <summary>
        /// GetSamples returns arrays of this size; points the window does not cover stay zero
        /// there.
        /// </summary>
        private int length; // full length w padding

        /// <summary>
        /// Stored and notified, but neither Evaluate nor CopySamplesTo reads it.
        /// </summary>
        private float samplingRate;

        /// <summary>
        /// Also Blackman's alpha and, for CosineHybrid and Trapezoidal, the taper fraction used
        /// like Tukey's alpha; other types ignore it.
        /// </summary>
        private float parameter; // Gauss: sigma, Kaiser: beta, Chebyshev: base attenuation, Tukey: alpha

        /// <summary>
        /// Holds I0(parameter) so the Kaiser peak evaluates to 1; it is current only while type is
        /// Kaiser, and each path that sets Kaiser or changes parameter under Kaiser recomputes it.
        /// </summary>
        private float kaiserNorm; // normalization factor for kaiser window

        private SymmetryMode symmetryMode;

        /// <summary>
        /// Lazily built table of windowLength values; null means it must be rebuilt, and the Type,
        /// Length, WindowLength and Parameter setters reset it.
        /// </summary>
        private double[] chebyshevCoefficients;

        /// <summary>
        /// Symmetric window filling the whole buffer with parameter 0; for Kaiser this gives
        /// kaiserNorm = I0(0) = 1, since BesselI0 skips its loop at zero. Raises no notifications.
        /// </summary>
        public WindowFunction( WindowType type, int length, float samplingRate )
        {
            this.type = type;
            this.windowLength = length;
            this.length = length;
            this.samplingRate = samplingRate;
            this.parameter = 0.0f;
            this.symmetryMode = SymmetryMode.Symmetric;
            if ( type == WindowType.Kaiser )
            {
                this.kaiserNorm = (float) this.BesselI0( this.parameter );
            }
        }

        public WindowFunction( WindowType type, int length, float samplingRate, float parameter, SymmetryMode symmetryMode )
        {
            this.type = type;
            this.samplingRate = samplingRate;
            this.parameter = parameter;
            this.symmetryMode = symmetryMode;
            // symmetryMode is assigned first because the Length setter reads it to derive
            // windowLength; the setter also raises BufferChanged during construction.
            this.Length = length;
            if ( type == WindowType.Kaiser )
            {
                this.kaiserNorm = (float) this.BesselI0( this.parameter );
            }
            if ( symmetryMode == SymmetryMode.Symmetric )
            {
                this.windowLength = length;
                return;
            }
            // For example, length 4 gives windowLength 7, whose points 3..6 (peak to end)
            // CopySamplesTo writes in Asymmetric mode.
            this.windowLength = 2 * length - 1;
        }

        /// <summary>
        /// Lets windowLength differ from length in symmetric mode; CopySamplesTo then centres it,
        /// e.g. length 8 and windowLength 5 give offset 1 and fill samples 1..5.
        /// </summary>
        public WindowFunction( WindowType type, int length, float samplingRate, float parameter, int windowLength )
        {
            this.type = type;
            this.windowLength = windowLength;
            this.length = length;
            this.samplingRate = samplingRate;
            this.parameter = parameter;
            this.symmetryMode = SymmetryMode.Symmetric;
            if ( type == WindowType.Kaiser )
            {
                this.kaiserNorm = (float) this.BesselI0( this.parameter );
            }
        }

        static WindowFunction()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        public WindowType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
                // The Chebyshev table depends on the type, so it is dropped; switching to Kaiser
                // recomputes kaiserNorm here because Parameter's setter only does so while Kaiser
                // is already active.
                this.chebyshevCoefficients = null;
                if ( value == WindowType.Kaiser )
                {
                    this.kaiserNorm = (float) this.BesselI0( this.parameter );
                }
                // Raises four property notifications whose names come from StringResources, then
                // BufferChanged.
                this.RaisePropertyChanged( StringResources.GetString( 4449 ) );
                this.RaisePropertyChanged( StringResources.GetString( 4470 ) );
                this.RaisePropertyChanged( StringResources.GetString( 4495 ) );
                this.RaisePropertyChanged( StringResources.GetString( 4520 ) );
                this.RaiseBufferChanged();
            }
        }

        public int Length
        {
            get
            {
                return this.length;
            }
            set
            {
                // Applies the same windowLength rule as the second constructor; raises only
                // BufferChanged, no property notification.
                this.length = value;
                if ( this.symmetryMode == SymmetryMode.Symmetric )
                {
                    this.windowLength = value;
                }
                else
                {
                    this.windowLength = 2 * value - 1;
                }
                this.chebyshevCoefficients = null;
                this.RaiseBufferChanged();
            }
        }

        /// <summary>
        /// Sets the evaluated span directly, without the symmetryMode rule that Length applies.
        /// </summary>
        private int WindowLength
        {
            get
            {
                return this.windowLength;
            }
            set
            {
                this.windowLength = value;
                this.chebyshevCoefficients = null;
                this.RaiseBufferChanged();
            }
        }

        public float Parameter
        {
            get
            {
                return this.parameter;
            }
            set
            {
                this.parameter = value;
                // kaiserNorm is refreshed only under Kaiser; Type's setter covers a later switch
                // to Kaiser.
                if ( this.type == WindowType.Kaiser )
                {
                    this.kaiserNorm = (float) this.BesselI0( this.parameter );
                }
                this.chebyshevCoefficients = null;
                this.RaisePropertyChanged( StringResources.GetString( 4520 ) );
                this.RaiseBufferChanged();
            }
        }

        public float SamplingRate
        {
            get
            {
                return this.samplingRate;
            }
            set
            {
                // Raises BufferChanged although no sample depends on samplingRate; the Chebyshev
                // cache is kept.
                this.samplingRate = value;
                this.RaiseBufferChanged();
            }
        }

        public float ParameterMin
        {
            get
            {
                // Gauss and Chebyshev floor at float.Epsilon: Gauss divides by parameter in
                // Evaluate, and ComputeChebyshevWindow replaces a zero parameter with 60.
                switch ( this.type )
                {
                    case WindowType.Gauss:
                        return float.Epsilon;

                    case WindowType.Chebyshev:
                        return float.Epsilon;

                    default:
                        return 0.0f;
                }
            }
        }

        public float ParameterMax
        {
            get
            {
                // Types without a parameter report 0 here and in ParameterMin, so their range is
                // empty.
                switch ( this.type )
                {
                    case WindowType.Gauss:
                        return 1.0f;

                    case WindowType.Blackman:
                        return 1.0f;

                    case WindowType.Kaiser:
                        return 20.0f;

                    case WindowType.Tukey:
                        return 1.0f;

                    case WindowType.CosineHybrid:
                        return 1.0f;

                    case WindowType.Trapezoidal:
                        return 1.0f;

                    case WindowType.Chebyshev:
                        return 500.0f;

                    default:
                        return 0.0f;
                }
            }
        }

        public float ParameterDefault
        {
            get
            {
                // Chebyshev falls to 0, which ComputeChebyshevWindow turns into 60 on first use;
                // Blackman's 0.16 gives coefficients 0.42, 0.5 and 0.08 in Evaluate.
                switch ( this.type )
                {
                    case WindowType.Gauss:
                        return 0.4f;

                    case WindowType.Blackman:
                        return 0.16f;

                    case WindowType.Kaiser:
                        return 8.0f;

                    case WindowType.Tukey:
                        return 0.5f;

                    case WindowType.CosineHybrid:
                        return 0.5f;

                    case WindowType.Trapezoidal:
                        return 0.5f;

                    default:
                        return 0.0f;
                }
            }
        }

        public string FriendlyName
        {
            get
            {
                // Types with a resource-backed display name read it from StringResources; all
                // others fall back to the enum name.
                switch ( this.type )
                {
                    case WindowType.Bartlett_zvep:
                        return StringResources.GetString( 4539 );

                    case WindowType.Triangular_nzep:
                        return StringResources.GetString( 4598 );

                    case WindowType.BartlettHann:
                        return StringResources.GetString( 4657 );

                    case WindowType.Nutall_cfd:
                        return StringResources.GetString( 4684 );

                    case WindowType.BlackmanHarris:
                        return StringResources.GetString( 4753 );

                    case WindowType.BlackmanNutall:
                        return StringResources.GetString( 4784 );

                    case WindowType.FlatTop:
                        return StringResources.GetString( 4815 );

                    case WindowType.CosineHybrid:
                        return StringResources.GetString( 4832 );

                    default:
                        return this.type.ToString();
                }
            }
        }


        /// <summary>
        /// Returns point n of a window spanning 0..windowLength-1; callers keep n in that range, as
        /// Chebyshev indexes its table with n directly. A type with no case throws.
        /// </summary>
        private double Evaluate( int n )
        {
            switch ( this.type )
            {
                case WindowType.Rectangular:
                {
                    return 1.0;
                }

                case WindowType.Hamming:
                {
                    // Hamming, Lanczos, Bartlett_zvep, Gauss, Kaiser and the four- and five-term
                    // cosine sums place their end points at n = 0 and n = windowLength-1.
                    return 0.53836 - 0.46164*System.Math.Cos(2.0*System.Math.PI*(n)/(this.windowLength - 1));
                }

                case WindowType.Hann:
                {
                    // Hann, Cosine, BartlettHann and Blackman use (n+1)/(windowLength+1), so their
                    // zeros fall just outside the window: windowLength 3 gives Hann values 0.5, 1,
                    // 0.5.
                    return 0.5*(1.0 - System.Math.Cos(2.0*System.Math.PI*(n + 1.0)/(this.windowLength + 1.0)));
                }

                case WindowType.Cosine:
                {
                    return System.Math.Sin(System.Math.PI*(n + 1.0)/(this.windowLength + 1.0));
                }

                case WindowType.Lanczos:
                {
                    // The argument runs from -1 at n = 0 through 0 at the centre to 1 at the last
                    // point.
                    return ArrayMath.Sinc(2.0*n/(this.windowLength - 1) - 1.0);
                }

                case WindowType.Bartlett_zvep:
                {
                    // Zero at both ends: windowLength 5 gives 0, 0.5, 1, 0.5, 0.
                    return 2.0/(this.windowLength - 1)*((this.windowLength - 1)/2.0 - System.Math.Abs(n - (this.windowLength - 1)/2.0));
                }

                case WindowType.Triangular_nzep:
                {
                    // Non-zero ends: windowLength 5 gives 1/3, 2/3, 1, 2/3, 1/3.
                    return 1.0 - System.Math.Abs(1.0 - 2.0*(this.windowLength - n)/(this.windowLength + 1));
                }

                case WindowType.Gauss:
                {
                    // (windowLength - 1)/2.0 is the exact centre, which falls between two samples
                    // for even lengths.
                    double deviation = (n - (this.windowLength - 1)/2.0)/(this.parameter*(this.windowLength - 1)/2);
                    // parameter scales sigma to the half-width: windowLength 5 and sigma 0.4 give
                    // a denominator of 0.8, so n = 0 has deviation -2.5 and value exp(-3.125),
                    // about 0.044.
                    return System.Math.Exp(-0.5*deviation*deviation);
                }

                case WindowType.BartlettHann:
                {
                    double a0 = 0.62;
                    double a1 = 0.48;
                    double a2 = 0.38;
                    return a0 - a1*System.Math.Abs((n + 1.0f)/(this.windowLength + 1.0f) - 0.5) - a2*System.Math.Cos(2.0*System.Math.PI*(n + 1.0f)/(this.windowLength + 1.0f));
                }

                case WindowType.Blackman:
                {
                    // parameter is Blackman's alpha, giving a0 = (1 - alpha)/2 and a2 = alpha/2.
                    double a0 = (1.0f - this.parameter)/2.0f;
                    double a1 = 0.5;
                    double a2 = this.parameter/2.0f;
                    return a0 - a1*System.Math.Cos(2.0*System.Math.PI*(n + 1.0)/(this.windowLength + 1.0)) + a2*System.Math.Cos(4.0*System.Math.PI*(n + 1.0)/(this.windowLength + 1.0));
                }

                case WindowType.Kaiser:
                {
                    // At the centre the Bessel argument is parameter, and dividing by kaiserNorm =
                    // I0(parameter) gives 1; at both ends the argument is 0, giving
                    // 1/I0(parameter).
                    double half = (this.windowLength - 1)/2.0;
                    double halfSquared = half*half;
                    return this.BesselI0(this.parameter*System.Math.Sqrt(1.0 - ((half - n)*(half - n))/halfSquared))/this.kaiserNorm;
                }

                case WindowType.Nutall_cfd:
                {
                    double a0 = 0.355768;
                    double a1 = 0.487396;
                    double a2 = 0.144232;
                    double a3 = 0.012604;
                    // phase runs 0..pi, so cos(2*phase) makes one full period across the window;
                    // the next two types and FlatTop differ only in their coefficients.
                    double phase = System.Math.PI*n/(this.windowLength - 1);
                    return a0 - a1*System.Math.Cos(2.0*phase) + a2*System.Math.Cos(4.0*phase) - a3*System.Math.Cos(6.0*phase);
                }

                case WindowType.BlackmanHarris:
                {
                    double a0 = 0.35875;
                    double a1 = 0.48829;
                    double a2 = 0.14128;
                    double a3 = 0.01168;
                    double phase = System.Math.PI*n/(this.windowLength - 1);
                    return a0 - a1*System.Math.Cos(2.0*phase) + a2*System.Math.Cos(4.0*phase) - a3*System.Math.Cos(6.0*phase);
                }

                case WindowType.BlackmanNutall:
                {
                    double a0 = 0.3635819;
                    double a1 = 0.4891775;
                    double a2 = 0.1365995;
                    double a3 = 0.0106411;
                    double phase = System.Math.PI*n/(this.windowLength - 1);
                    return a0 - a1*System.Math.Cos(2.0*phase) + a2*System.Math.Cos(4.0*phase) - a3*System.Math.Cos(6.0*phase);
                }

                case WindowType.FlatTop:
                {
                    double a0 = 0.21557895;
                    double a1 = 0.41663158;
                    double a2 = 0.277263158;
                    double a3 = 0.083578947;
                    double a4 = 0.006947368;
                    double phase = System.Math.PI*n/(this.windowLength - 1);
                    return a0 - a1*System.Math.Cos(2.0*phase) + a2*System.Math.Cos(4.0*phase) - a3*System.Math.Cos(6.0*phase) + a4*System.Math.Cos(8.0*phase);
                }

                case WindowType.Tukey:
                {
                    // taper is the number of samples in each cosine edge: windowLength 9 with
                    // alpha 0.5 gives taper 2 and values 0.25, 0.75, 1, ..., 1, 0.75, 0.25. Alpha
                    // 0 makes taper 0 and every point 1.
                    double taper = this.parameter*(this.windowLength - 1)/2.0;
                    if ( n < taper )
                    {
                        return 0.5*(1.0 - System.Math.Cos(System.Math.PI*(n + 1.0)/(taper + 1.0)));
                    }
                    else
                    {
                        if ( n > this.windowLength - taper - 1.0 )
                        {
                            // tailStart lines the falling edge up with the rising one: with
                            // windowLength 9 and taper 2 it is 5, so n = 7 and 8 get the values of
                            // n = 1 and 0.
                            double tailStart = this.windowLength - 2.0*taper;
                            return 0.5*(1.0 - System.Math.Cos(System.Math.PI*(n - tailStart + 2.0)/(taper + 1.0)));
                        }
                        else
                        {
                            return 1.0;
                        }
                    }
                }

                case WindowType.CosineHybrid:
                {
                    // Same edge layout and tailStart as Tukey but with a quarter sine:
                    // windowLength 9 and parameter 0.5 give 0.5, 0.866, 1, ..., 0.866, 0.5.
                    double taper = this.parameter*(this.windowLength - 1)/2.0;
                    if ( n < taper )
                    {
                        return System.Math.Sin(System.Math.PI*(n + 1.0)/(2.0*(taper + 1.0)));
                    }
                    else
                    {
                        if ( n > this.windowLength - taper - 1.0 )
                        {
                            double tailStart = this.windowLength - 2.0*taper;
                            return System.Math.Sin(System.Math.PI*(n - tailStart + 2.0)/(2.0*(taper + 1.0)));
                        }
                        else
                        {
                            return 1.0;
                        }
                    }
                }

                case WindowType.Chebyshev:
                {
                    // Built on first use after any reset; the table has windowLength entries,
                    // matching the range of n.
                    if ( this.chebyshevCoefficients == null )
                    {
                        this.ComputeChebyshevWindow();
                    }
                    return this.chebyshevCoefficients[n];
                }

                case WindowType.Trapezoidal:
                {
                    // Linear edges on the same layout: windowLength 9 and parameter 0.5 give 1/3,
                    // 2/3, 1, ..., 2/3, 1/3.
                    double taper = this.parameter*(this.windowLength - 1)/2.0;
                    if ( n < taper )
                    {
                        return (n + 1.0)/(taper + 1.0);
                    }
                    else
                    {
                        if ( n > this.windowLength - taper - 1.0 )
                        {
                            double tailStart = this.windowLength - 2.0*taper;
                            return 2.0 - (n - tailStart + 2.0)/(taper + 1.0);
                        }
                        else
                        {
                            return 1.0;
                        }
                    }
                }

                default:
                {
                    throw new System.Exception( StringResources.GetString( 4879 ) );
                }
            }
        }

        /// <summary>
        /// Sums ((x/2)^k / k!)^2 for k = 0, 1, 2, ... until a term is no larger than 1e-6; x = 2
        /// gives about 2.2796 after terms up to k = 7. Squaring makes the sign of x irrelevant, x =
        /// 0 returns 1 without looping, and for |x| below 0.002 the result is just 1 + (x/2)^2.
        /// </summary>
        private double BesselI0( double x )
        {
            double tolerance = 1e-6;
            double factorial = 1.0;
            double halfX = 0.5*x;
            double power = halfX;
            double term = power*power;
            double sum = 1.0 + term;
            int order = 2;
            while ( term > tolerance )
            {
                power *= halfX;
                factorial *= order;
                term = power/factorial;
                term *= term;
                sum += term;
                order++;
            }
            return sum;
        }

        /// <summary>
        /// Samples the Chebyshev polynomial of degree order = windowLength-1 at order points,
        /// passes that spectrum through DftFilter.ComputeMeanSpectrum and stores the result, scaled
        /// to a peak of 1, in chebyshevCoefficients.
        /// </summary>
        private void ComputeChebyshevWindow()
        {
            if ( this.parameter == 0.0 )
            {
                // The zero is replaced in the field itself, so the Parameter getter returns 60
                // afterwards, with no change notification.
                this.parameter = 60.0f;
            }
            // parameter is read on a 20*log10 scale: 60 gives exponent 3 and a ratio of 1000; with
            // windowLength 5 (order 4), x0 = cosh(acosh(1000)/4), about 3.42.
            double exponent = this.parameter/20.0f;
            int order = this.windowLength - 1;
            double x0 = System.Math.Cosh( ArrayMath.Acosh( System.Math.Pow( 10.0, exponent ) )/order );
            double[] window = new double[this.windowLength];
            int index;
            for ( index = 0; index < order; index++ )
            {
                // These entries hold only the polynomial arguments for the next loop; the same
                // array later receives the window, and index order is not filled here.
                window[index] = System.Math.Abs( x0*System.Math.Cos( System.Math.PI*index/order ) );
            }
            ComplexValue[] spectrum = new ComplexValue[order];
            for ( int bin = 0; bin < order; bin++ )
            {
                // T_order(x) is cosh(order*acosh x) for |x| > 1 and cos(order*acos x) otherwise;
                // the factor (1 - 2*(bin%2)) gives the signs +1, -1, +1, ... by bin.
                if ( System.Math.Abs( window[bin] ) > 1.0 )
                {
                    spectrum[bin] = new ComplexValue()
                    {
                        _real = (float) ((1 - 2*(bin%2))*System.Math.Cosh( order*ArrayMath.Acosh( window[bin] ) ))
                    };
                }
                else
                {
                    spectrum[bin] = new ComplexValue()
                    {
                        _real = (float) ((1 - 2*(bin%2))*System.Math.Cos( order*System.Math.Acos( window[bin] ) ))
                    };
                }
            }
            {
                float[] meanSpectrum = new float[order];
                DftFilter.ComputeMeanSpectrum( spectrum, meanSpectrum );
                // Bin 0 is halved and also copied to the last point so both ends are equal; bins
                // 1..order-1 fill the points between.
                window[0] = meanSpectrum[0]/2.0;
                System.Array.Copy( meanSpectrum, 1, window, 1, order - 1 );
                window[order] = window[0];
                {
                    // Dividing every point by the largest value sets the peak to 1.
                    double maximum = 0.0;
                    for ( int i = 0; i < this.windowLength; i++ )
                    {
                        maximum = System.Math.Max( maximum, window[i] );
                    }
                    for ( int i = 0; i < this.windowLength; i++ )
                    {
                        window[i] /= maximum;
                    }
                    this.chebyshevCoefficients = window;
                }
            }
        }

        public bool IsConstant
        {
            get
            {
                return false;
            }
        }

        public BufferKind BufferType
        {
            get
            {
                return BufferKind.Static;
            }
        }

        public bool IsEven
        {
            get
            {
                // Tests the output length, not windowLength.
                return this.Length%2 == 0;
            }
        }

        public float[] GetSamples()
        {
            // A fresh array leaves any points outside the window at zero.
            float[] samples = new float[this.length];
            this.CopySamplesTo( samples );
            return samples;
        }

        /// <summary>
        /// samples must hold at least length entries. Asymmetric writes from the peak point (n =
        /// length-1) onward at offset 0; Symmetric centres windowLength points at offset (length -
        /// windowLength)/2. With length 4 in asymmetric mode, windowLength is 7 and n = 3..6 go
        /// into samples 0..3.
        /// </summary>
        public void CopySamplesTo( float[] samples )
        {
            int sampleIndex = 0;
            int offset = 0;
            if ( this.symmetryMode == SymmetryMode.Asymmetric )
            {
                offset = 0;
                sampleIndex = this.length - 1;
            }
            else if ( this.symmetryMode == SymmetryMode.Symmetric )
            {
                offset = (this.length - this.windowLength)/2;
                sampleIndex = 0;
            }
            // count stops at the end of the window or of the room left after offset; in asymmetric
            // mode windowLength is 2*length-1, so count equals length.
            int count = System.Math.Min( this.windowLength, this.length - offset );
            for ( int i = 0; i < count; i++ )
            {
                // Entries before offset or from offset+count on are left unchanged.
                samples[i + offset] = (float) this.Evaluate( sampleIndex );
                sampleIndex++;
            }
        }
    }
}
