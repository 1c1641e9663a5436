/*
 * Serves as the base for signals built from a collection of float inputs. The constructor
 * subscribes weakly to the collection when it raises change notifications, and also to each input.
 * ReceiveWeakEvent turns any such event into a BufferChanged notification. Sampling rate, buffer
 * kind, length and evenness come from the first input, with fixed defaults when the collection is
 * empty. Its own sample methods ignore the inputs' samples and write a pattern chosen by buffer
 * kind, which the subclasses return when they have no inputs.
 */
namespace AudioProcessing
{
    using Lanteno.Dsp2;
    using Lanteno.Security;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;

    public class CompositeBuffer :
        BufferChangedBase,
        ISignal<float>,
        IBufferDescriptor,
        IChangeNotifier,
        IWeakEventListener
    {
        /// <summary>
        /// The collection is kept by reference and enumerated on each access, so inputs added later
        /// are seen by the properties and by the subclasses.
        /// </summary>
        protected readonly IEnumerable<ISignal<float>> buffers;
        /// <summary>
        /// Read by BufferType only when there are no inputs.
        /// </summary>
        private readonly BufferKind _bufferType;

        public CompositeBuffer(BufferKind bufferType, IEnumerable<ISignal<float>> buffers)
        {
            this.buffers = buffers != null ? buffers : throw new ArgumentNullException("buffers");

            if (buffers is INotifyCollectionChanged)
            {
                // Weak subscriptions do not keep this composite alive through the collection or
                // the inputs.
                CollectionChangedEventManager.AddListener((INotifyCollectionChanged)buffers, this);
            }
            foreach (ISignal<float> buffer in buffers)
            {
                WeakEventRelay.AddListener(buffer, this);
            }
            _bufferType = bufferType;
        }

        static CompositeBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // A collection change first moves listeners onto added inputs and off removed ones.
            // Every event, from either source, then raises BufferChanged and is reported as
            // handled.
            if (managerType.Equals(typeof(CollectionChangedEventManager)))
            {
                NotifyCollectionChangedEventArgs args = e as NotifyCollectionChangedEventArgs;
                if (e != null)
                {
                    OnBuffersCollectionChanged(sender, args);
                }
            }
            RaiseBufferChanged();
            return true;
        }

        private void OnBuffersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ISignal<float> buffer in e.NewItems)
                {
                    WeakEventRelay.AddListener(buffer, this);
                }
            }
            if (e.OldItems != null)
            {
                foreach (ISignal<float> buffer2 in e.OldItems)
                {
                    WeakEventRelay.RemoveListener(buffer2, this);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                throw new NotImplementedException();
            }
        }

        public float SamplingRate
        {
            get
            {
                ISignal<float> firstBuffer = buffers.FirstOrDefault<ISignal<float>>();
                if (firstBuffer != null)
                {
                    return firstBuffer.SamplingRate;
                }
                // Used only when there is no input to take a rate from.
                return 48000f;
            }
        }

        public bool IsConstant =>
            false;

        public BufferKind BufferType
        {
            get
            {
                ISignal<float> firstBuffer = buffers.FirstOrDefault<ISignal<float>>();
                if (firstBuffer != null)
                {
                    return firstBuffer.BufferType;
                }
                return _bufferType;
            }
        }

        public int Length
        {
            get
            {
                ISignal<float> firstBuffer = buffers.FirstOrDefault<ISignal<float>>();
                if (firstBuffer != null)
                {
                    return firstBuffer.Length;
                }
                // With no inputs, the length is one of two fixed sizes, chosen by whether
                // BufferType equals the enum's default value.
                return (BufferType == default(BufferKind)) ? 0x4000 : 0x2001;
            }
        }

        /// <summary>
        /// Also true when there are no inputs.
        /// </summary>
        public bool IsEven =>
            buffers.FirstOrDefault<ISignal<float>>()?.IsEven ?? true;

        public virtual float[] GetSamples()
        {
            float[] destination = new float[this.Length];
            CopySamplesTo(destination);
            return destination;
        }

        public virtual void CopySamplesTo(float[] destination)
        {
            if (destination.Length < this.Length)
            {
                throw new ArgumentException("Destination buffer is too small.", "destination");
            }
            // Static writes a unit impulse and Dynamic and Pooled write all ones, each across the
            // full destination length; any other kind leaves destination untouched. Example:
            // Static with a length-3 destination gives [1,0,0].
            switch (BufferType)
            {
                case BufferKind.Static:
                    SignalBuffer.Fill(0f, destination, destination.Length);
                    if (this.Length > 0)
                    {
                        destination[0] = 1f;
                    }
                    break;

                case BufferKind.Dynamic:
                    SignalBuffer.Fill(1f, destination, destination.Length);
                    break;

                case BufferKind.Pooled:
                    SignalBuffer.Fill(1f, destination, destination.Length);
                    break;
            }
        }
    }
}
