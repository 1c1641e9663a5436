/*
 * Multiplies every sample of an input signal by a scalar and caches the scaled array through
 * CachedBufferBase. Changing Scalar clears that cache and raises both PropertyChanged and
 * BufferChanged, unless the buffer was created fixed, in which case the setter throws.
 * InverseScalarBuffer keeps Scalar equal to the reciprocal of a NormalizedValueSource's Value,
 * updating it whenever that source raises PropertyChanged.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace AudioProcessing
{
    public class ScalarBuffer : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        /// <summary>
        /// When true the scalar can never change, and only then can the buffer report itself
        /// constant.
        /// </summary>
        private readonly bool isFixed;
        private float scalar;

        public ScalarBuffer(ISignal<float> signal, float scalar)
            : this(signal, scalar, false)
        {
        }

        public ScalarBuffer(ISignal<float> signal, float scalar, bool isFixed)
            : base(signal)
        {
            this.scalar = scalar;
            this.isFixed = isFixed;
        }

        static ScalarBuffer()
        {
            // ensure signed code calling
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        public float Scalar
        {
            get
            {
                return scalar;
            }

            set
            {
                if (isFixed)
                {
                    throw new InvalidOperationException("Scalar value is fixxed");
                }
                else
                {
                    // Assigning the current value does nothing and raises no notifications.
                    if (value != scalar)
                    {
                        scalar = value;

                        // clear cached values
                        ClearCache();

                        // notify subscribers
                        RaisePropertyChanged("Scalar");

                        // notify changes
                        RaiseBufferChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Scales the array returned by the source's GetSamples in place, so it depends on that
        /// array belonging to the caller. The base classes here return copies.
        /// </summary>
        protected override float[] BuildValues(ISignal<float> signal)
        {
            // copy signal and scale
            float[] samples = signal.GetSamples();
            ScaleBuffer(samples, scalar);
            return samples;
        }

        /// <summary>
        /// Pins the array and multiplies all values.Length elements in place through IppLibrary.
        /// </summary>
        static public unsafe void ScaleBuffer(float[] values, float scalar)
        {
            fixed (float* pValues = values)
            {
                IppLibrary.MultiplyByConstant(scalar, pValues, values.Length);
            }
        }

        /// <summary>
        /// A constant input with a changeable scalar can still change its output, so this reports
        /// constant only when both conditions hold.
        /// </summary>
        public override bool IsConstant
        {
            get
            {
                // return base class value if false, else list class value
                return base.IsConstant && isFixed;
            }
        }
    }

    public class InverseScalarBuffer : ScalarBuffer
    {
        private NormalizedValueSource valueSource;

        public InverseScalarBuffer(ISignal<float> signal, SpeakerRole role)
            : this(signal, new NormalizedValueSource(signal, role))
        {
        }

        public InverseScalarBuffer(ISignal<float> signal, ICurveFilter filter)
            : this(signal, new NormalizedValueSource(signal, filter))
        {
        }

        public InverseScalarBuffer(ISignal<float> signal, ISignal<float> reference)
            : this(signal, new NormalizedValueSource(signal, reference))
        {
        }

        /// <summary>
        /// Passes 1 as a non-fixed initial scalar and then overwrites it. A Value of 0.5 gives
        /// Scalar 2, and a Value of 0 gives positive infinity under float division rather than an
        /// exception.
        /// </summary>
        private InverseScalarBuffer(ISignal<float> signal, NormalizedValueSource normalizedSource)
            : base(signal, 1f)
        {
            valueSource = normalizedSource;
            Scalar = 1f / valueSource.Value;
            valueSource.PropertyChanged += new PropertyChangedEventHandler(OnValueSourcePropertyChanged);
        }

        static InverseScalarBuffer()
        {
            // ensure signed code calling
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Only returns true, so changes of the input signal neither clear the cache nor raise
        /// BufferChanged here. Only valueSource updates reach Scalar.
        /// </summary>
        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Runs for any property name, and the Scalar setter notifies only when the new reciprocal
        /// actually differs.
        /// </summary>
        private void OnValueSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Scalar = 1f / valueSource.Value;
        }
    }
}
