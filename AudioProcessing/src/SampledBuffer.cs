using System;
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    ///     Holds a fixed array of samples as a signal.
    /// </summary>
    /// <typeparam name="T">
    ///     The type of the samples.
    /// </typeparam>
    public class SampledBuffer<T> : BufferChangedBase, ISignal<T>, IBufferDescriptor, IChangeNotifier
    {
        /// <summary>
        ///     The samples.
        /// </summary>
        private readonly T[] _samples;

        private float _samplingRate;

        private BufferKind _bufferType;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SampledBuffer{T}"/> class.
        /// </summary>
        /// <param name="samplingRate">
        ///     The sampling rate.
        /// </param>
        /// <param name="bufferType">
        ///     The buffer type.
        /// </param>
        /// <param name="samples">
        ///     The samples.
        /// </param>
        public SampledBuffer(float samplingRate, BufferKind bufferType, T[] samples)
        {
            this.SamplingRate = samplingRate;
            this.BufferType = bufferType;
            // The array is kept by reference, not copied, so a caller that changes it later
            // changes this signal without any change notification.
            this._samples = samples;
        }

        static SampledBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        ///     Gets the sampling rate.
        /// </summary>
        public float SamplingRate
        {
            get
            {
                return this._samplingRate;
            }
            private set
            {
                this._samplingRate = value;
            }
        }

        /// <summary>
        ///     Gets whether the buffer is constant.
        /// </summary>
        public bool IsConstant
        {
            // Always true. The samples are fixed when the buffer is built and no member here
            // replaces them.
            get { return true; }
        }

        /// <summary>
        ///     Gets the buffer type.
        /// </summary>
        public BufferKind BufferType
        {
            get
            {
                return this._bufferType;
            }
            private set
            {
                this._bufferType = value;
            }
        }

        /// <summary>
        ///     Gets the length.
        /// </summary>
        public int Length
        {
            get { return this._samples.Length; }
        }

        /// <summary>
        ///     Gets whether the length is even.
        /// </summary>
        public bool IsEven
        {
            // Reflects the actual sample count, so consumers that check IsEven, such as
            // FrequencyInterpolator, see the true parity.
            get { return this._samples.Length % 2 == 0; }
        }

        /// <summary>
        ///     Gets a copy of the samples.
        /// </summary>
        /// <returns></returns>
        public T[] GetSamples()
        {
            // A copy is returned so that callers, such as DecibelBuffer converting in place,
            // cannot change the stored samples.
            T[] retval = new T[this.Length];
            this._samples.CopyTo(retval, 0);
            return retval;
        }

        /// <summary>
        ///     Copies the samples into the specified buffer.
        /// </summary>
        /// <param name="buffer">
        ///     The buffer to copy into.
        /// </param>
        public void CopySamplesTo(T[] buffer)
        {
            // A buffer longer than the samples is accepted, and only its leading elements are
            // overwritten.
            if (buffer.Length < this._samples.Length)
            {
                throw new ArgumentException(StringResources.GetString(1225));
            }

            this._samples.CopyTo(buffer, 0);
        }
    }
}
