/*
 * Combines two input signals of equal sampling rate into one output buffer, and derived classes
 * supply the actual combination through BuildValues. When both inputs are constant, the
 * constructor snapshots their shape properties. The first GetSamples or CopySamplesTo call then
 * builds and caches the output and drops both source references. Otherwise nothing is cached and
 * each read rebuilds from the live sources. Each non-constant input is registered with
 * WeakEventRelay so its changes reach ReceiveWeakEvent, which raises BufferChanged for this
 * buffer's own listeners.
 */
using System;
using System.Windows;

namespace AudioProcessing
{
    public abstract partial class BinaryBufferBase<TInput1, TInput2, TOutput> : Lanteno.Dsp2.BufferChangedBase, System.Windows.IWeakEventListener
    {
        private bool isConstant;
        private int length;
        private float samplingRate;
        private bool isEven;
        private BufferKind bufferType;
        private TOutput[] values;
        private ISignal<TInput1> source1;
        private ISignal<TInput2> source2;

        protected abstract TOutput[] BuildValues(ISignal<TInput1> signal1, ISignal<TInput2> signal2);

        public BinaryBufferBase(ISignal<TInput1> signal1, ISignal<TInput2> signal2)
        {
            // Both inputs are required; either one being null throws ArgumentNullException without
            // a parameter name.
            if (signal1 == null || signal2 == null)
            {
                throw new ArgumentNullException();
            }

            // check sampling rates
            if (signal1.SamplingRate != signal2.SamplingRate)
            {
                // The rates are compared exactly as floats, so any difference at all is rejected,
                // and the error names signal2.
                throw new ArgumentException("Input signals must have the same sampling rate", "signal2");
            }

            BufferKind bufferType1 = signal1.BufferType;
            BufferKind bufferType2 = signal2.BufferType;

            // store properties
            source1 = signal1;
            source2 = signal2;

            // if both signals are constant cache properties and deference
            isConstant = signal1.IsConstant && signal2.IsConstant;

            if (isConstant)
            {
                samplingRate = signal1.SamplingRate;
                length = Math.Min(signal1.Length, signal2.Length);
                // Parity comes from whichever input is shorter. With lengths 100 and 80 it comes
                // from signal2, and with equal lengths it also comes from signal2.
                isEven = signal1.Length < signal2.Length ? signal1.IsEven : signal2.IsEven;
                bufferType = signal1.BufferType;
            }

            if (!source1.IsConstant)
            {
                // Each input is subscribed on its own, so with one constant and one varying input
                // only the varying one is listened to.
                WeakEventRelay.AddListener(source1, this);
            }

            if (!source2.IsConstant)
            {
                WeakEventRelay.AddListener(source2, this);
            }
        }

        /// <summary>
        /// Hands back a fresh copy of the cached array so callers can modify it without corrupting
        /// the cache. For non-constant inputs the result of BuildValues is returned directly.
        /// </summary>
        public TOutput[] GetSamples()
        {
            if (IsConstant)
            {
                // If BuildValues returns null, the sources are kept and the build is retried on
                // the next call.
                if (values == null)
                {
                    values = BuildValues(source1, source2);

                    if (values != null)
                    {
                        // Once the output is cached the inputs are released. From here on Source1
                        // and Source2 return null, and the property getters rely on the cached
                        // fields instead.
                        source1 = null;
                        source2 = null;
                    }
                }
            }

            if (values != null)
            {
                TOutput[] copy = new TOutput[values.Length];
                values.CopyTo(copy, 0);
                return copy;
            }
            else
            {
                return BuildValues(source1, source2);
            }
        }

        /// <summary>
        /// Copies the shorter of the cached length and the buffer length. A 100-sample result fills
        /// all of a 64-element buffer, while a 128-element buffer keeps its last 28 elements
        /// unchanged. For non-constant inputs the buffer is passed to the three-argument
        /// BuildValues instead.
        /// </summary>
        public void CopySamplesTo(TOutput[] buffer)
        {
            if (IsConstant)
            {
                if (values == null)
                {
                    values = BuildValues(source1, source2);

                    if (values != null)
                    {
                        source1 = null;
                        source2 = null;
                    }
                }
            }

            if (values != null)
            {
                Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
            }
            else
            {
                BuildValues(source1, source2, buffer);
            }
        }

        /// <summary>
        /// Returns true so events keep being delivered. No cache needs clearing here because values
        /// is only ever set for constant inputs.
        /// </summary>
        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // notify value changes
            RaiseBufferChanged();
            // return true if still in use
            return true;
        }

        public virtual float SamplingRate
        {
            get
            {
                if (isConstant)
                {
                    return samplingRate;
                }
                else
                {
                    return source1.SamplingRate;
                }
            }
        }

        /// <summary>
        /// Null once a constant buffer has cached its output, so derived code reading it after that
        /// point sees null.
        /// </summary>
        protected ISignal<TInput1> Source1
        {
            get
            {
                return source1;
            }
        }

        protected ISignal<TInput2> Source2
        {
            get
            {
                return source2;
            }
        }

        public virtual bool IsConstant
        {
            get
            {
                return isConstant;
            }
        }

        /// <summary>
        /// For varying inputs this is recomputed on every read as the shorter of the two lengths,
        /// matching the rule used for the frozen value.
        /// </summary>
        public virtual int Length
        {
            get
            {
                if (isConstant)
                {
                    return length;
                }
                else
                {
                    return Math.Min(source1.Length, source2.Length);
                }
            }
        }

        /// <summary>
        /// Varying inputs take parity from signal1 alone, as they do sampling rate and buffer type,
        /// whereas the constant case picks the shorter input.
        /// </summary>
        public virtual bool IsEven
        {
            get
            {
                if (isConstant)
                {
                    return isEven;
                }
                else
                {
                    return source1.IsEven;
                }
            }
        }

        public virtual BufferKind BufferType
        {
            get
            {
                if (isConstant)
                {
                    return bufferType;
                }
                else
                {
                    return source1.BufferType;
                }
            }
        }
    }
}
