using Lanteno.Security;

namespace AudioProcessing
{
    /// <summary>
    ///     Converts a signal given in decibels into linear gain.
    /// </summary>
    internal class DecibelBuffer : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        static DecibelBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DecibelBuffer"/> class.
        /// </summary>
        /// <param name="builder">
        ///     The signal in decibels.
        /// </param>
        public DecibelBuffer(ISignal<float> builder)
            : base(builder)
        { }

        /// <summary>
        ///     Converts the signal to linear gain.
        /// </summary>
        /// <param name="builder">
        ///     The signal to convert.
        /// </param>
        /// <returns>
        ///     The signal as linear gain.
        /// </returns>
        protected override float[] BuildValues(ISignal<float> builder)
        {
            // GetSamples hands back an array that is then converted in place, so it must be a
            // fresh copy and not the builder's own storage.
            float[] retval = builder.GetSamples();
            DecibelToLinear(retval);
            return retval;
        }

        /// <summary>
        ///     Converts a buffer from decibels to linear gain in place.
        /// </summary>
        /// <param name="buffer">
        ///     The buffer to convert.
        /// </param>
        public static void DecibelToLinear(float[] buffer)
        {
            unsafe
            {
                fixed (float* buffer_ptr = buffer)
                {
                    // gain = 10^(dB / 20) = exp(dB * ln 10 / 20). For example, 20 dB becomes
                    // exp(2.3026) = 10.
                    IppLibrary.MulCInPlace((float)System.Math.Log(10d) / 20f, buffer_ptr, buffer.Length);
                    IppLibrary.ExpInPlace(buffer_ptr, buffer.Length);
                }
            }
        }

        /// <summary>
        ///     Gets the buffer type.
        /// </summary>
        public override BufferKind BufferType
        {
            get
            {
                // Reported as dynamic because the values follow the decibel signal they are built
                // from.
                return BufferKind.Dynamic;
            }
        }
    }
}
