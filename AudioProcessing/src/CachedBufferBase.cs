/*
 * Wraps one input signal and caches the output that derived classes compute in BuildValues,
 * handing out copies of that cache. Unlike the two-input base, the cache is kept for varying
 * inputs too. It is filled lazily on the first read and emptied by ClearCache, which runs when the
 * weakly subscribed source reports a change or when a derived class changes its own parameters.
 * For a constant input, shape properties are snapshotted at construction and the source is dropped
 * after the first successful build.
 */
using System;
using System.Windows;

namespace AudioProcessing
{
    public abstract class CachedBufferBase<TInput, TOutput> : Lanteno.Dsp2.BufferChangedBase, System.Windows.IWeakEventListener
    {
        /// <summary>
        /// Protected and nulled once a constant result is cached, so derived classes reading it
        /// after that see null.
        /// </summary>
        protected ISignal<TInput> source;
        private bool isConstant;
        private float samplingRate;
        private int length;
        private bool isEven;
        private BufferKind bufferType;
        private TOutput[] values;

        protected abstract TOutput[] BuildValues(ISignal<TInput> signal);

        public CachedBufferBase(ISignal<TInput> signal)
        {
            if (signal == null)
            {
                throw new ArgumentNullException();
            }

            // store input signal
            source = signal;

            // if input is constant store properties
            isConstant = signal.IsConstant;

            if (isConstant)
            {
                samplingRate = signal.SamplingRate;
                length = signal.Length;
                isEven = signal.IsEven;
                bufferType = signal.BufferType;
            }
            else  // else subscribe to changes
            {
                WeakEventRelay.AddListener(source, this);
            }
        }

        public TOutput[] GetSamples()
        {
            if (values == null)
            {
                values = BuildValues(source);

                if (values != null)
                {
                    // Tests the virtual IsConstant, so a derived class reporting non-constant
                    // keeps its source even when the input itself is constant. This allows a
                    // rebuild after ClearCache.
                    if (IsConstant)
                    {
                        source = null;
                    }
                }
            }

            if (values != null)
            {
                TOutput[] copy = new TOutput[values.Length];
                values.CopyTo(copy, 0);
                return copy;
            }

            // A null build result yields null here and is retried on the next read.
            return null;
        }

        /// <summary>
        /// Copies the shorter of the two lengths. When the build returns null, the buffer is left
        /// untouched.
        /// </summary>
        public void CopySamplesTo(TOutput[] buffer)
        {
            if (values == null)
            {
                values = BuildValues(source);

                if (values != null)
                {
                    if (IsConstant)
                    {
                        source = null;
                    }
                }
            }

            if (values != null)
            {
                Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
            }
        }

        /// <summary>
        /// After this, the next GetSamples or CopySamplesTo call rebuilds from source, so source
        /// must still be set.
        /// </summary>
        protected void ClearCache()
        {
            // clear caches
            values = null;
        }

        /// <summary>
        /// The cache is cleared before BufferChanged is raised, so listeners reading samples in
        /// their handlers get rebuilt values rather than stale ones.
        /// </summary>
        public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // clear cached values
            ClearCache();

            // notify value changes
            RaiseBufferChanged();

            // return true if still in use
            return true;
        }

        /// <summary>
        /// These getters test the isConstant field, not the virtual property, so they return
        /// constructor snapshots whenever the input itself was constant.
        /// </summary>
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
                    return source.SamplingRate;
                }
            }
        }

        public virtual bool IsConstant
        {
            get
            {
                return isConstant;
            }
        }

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
                    return source.Length;
                }

            }

            // Any assignment throws, because the length always follows the input.
            set
            {
                throw new NotImplementedException("Length is not a settable parameter for this signal");
            }
        }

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
                    return source.IsEven;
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
                    return source.BufferType;
                }
            }
        }
    }
}
