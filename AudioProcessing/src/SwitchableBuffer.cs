using System;
using System.Windows;

using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    /// A buffer that forwards to the buffer given at construction until another
    /// buffer is assigned through Source, after which it forwards to that one.
    /// </summary>
    public class SwitchableBuffer<T> : BufferChangedBase, ISignal<T>, IBufferDescriptor, IChangeNotifier, IWeakEventListener
    {
        // Used for all requests while no other buffer has been assigned.
        private readonly ISignal<T> baseBuffer;

        // Once Source has been set we listen to this other buffer
        // and do all processing on it.
        private ISignal<T> otherBuffer;


        /// <summary>
        /// Constructor.
        /// </summary>
        public SwitchableBuffer(ISignal<T> source)
        {
            if (source == null) throw new ArgumentNullException(StringResources.GetString(1379));
            baseBuffer = source;
            // Changes of the construction-time buffer are relayed too (reads go to it while no
            // other buffer is assigned).
            if (!source.IsConstant) WeakEventRelay.AddListener(source, this);
        }


        static SwitchableBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Reads fall back to the construction-time buffer whenever Source is null, so assigning
        /// null switches back to it.
        /// </summary>
        public ISignal<T> Source
        {
            get { return otherBuffer; }
            set
            {
                if (value != otherBuffer)
                {
                    // The type check runs against the incoming value, so a mismatched buffer is
                    // rejected before it is assigned.
                    if (value != null && value.BufferType != baseBuffer.BufferType)
                        throw new Exception(StringResources.GetString(1286));
                    if (otherBuffer != null)
                    {
                        WeakEventRelay.RemoveListener(otherBuffer, this);
                    }

                    otherBuffer = value;
                    // Listeners are notified before the weak listener is attached to the new
                    // buffer, so a change raised by that buffer in between is not relayed.
                    RaiseBufferChanged();

                    if (otherBuffer != null)
                        WeakEventRelay.AddListener(otherBuffer, this);
                }
            }
        }

        /// <summary>
        /// Every event from the assigned buffer is passed on as a buffer change, whatever its
        /// arguments.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            RaiseBufferChanged();
            return true;
        }

        public float SamplingRate
        {
            get
            {
                if (otherBuffer != null)
                    return otherBuffer.SamplingRate;
                return baseBuffer.SamplingRate;
            }
        }

        public bool IsConstant
        {
            // Reported as never constant because the buffer it forwards to can be swapped at any
            // time.
            get { return false; }
        }

        public BufferKind BufferType
        {
            get
            {
                if (otherBuffer != null)
                    return otherBuffer.BufferType;
                return baseBuffer.BufferType;
            }
        }

        public int Length
        {
            get
            {
                if (otherBuffer != null)
                    return otherBuffer.Length;
                return baseBuffer.Length;
            }
        }

        public bool IsEven
        {
            get
            {
                if (otherBuffer != null)
                    return otherBuffer.IsEven;
                return baseBuffer.IsEven;
            }
        }

        public T[] GetSamples()
        {
            if (otherBuffer != null)
                return otherBuffer.GetSamples();
            return baseBuffer.GetSamples();
        }

        /// <summary>
        /// Writes follow the same rule as reads: the assigned buffer if any, otherwise the
        /// construction-time one.
        /// </summary>
        public void CopySamplesTo(T[] samples)
        {
            if (otherBuffer != null)
            {
                otherBuffer.CopySamplesTo(samples);
                return;
            }
            baseBuffer.CopySamplesTo(samples);
        }
    }
}
