namespace AudioProcessing
{
    /// <summary>
    /// Represents a <see cref="ISignal{T}"/> of decibel values
    /// derived from a <see cref="ISignal{T}"/> of `float` gain values.
    /// </summary>
    public class DecibelFilter : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="DecibelFilter"/> class.
        /// </summary>
        /// <param name="source">A <see cref="ISignal{T}"/> of `float` gain
        /// values</param>
        public DecibelFilter(ISignal<float> source)
            : base(source)
        {
        }

        static DecibelFilter()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Gets the buffer type of the function.
        /// </summary>
        public override BufferKind BufferType
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return BufferKind.Streaming;
            }
        }

        /// <summary>
        /// Gets the values of the function across the frequency range.
        /// </summary>
        /// <returns>
        /// An array of decibel values representing the 
        /// function over the frequencies.
        /// </returns>
        protected override float[] BuildValues(
            ISignal<float> function)
        {
            var values = function.GetSamples();
            // The conversion works in place on the array just fetched, which then becomes the
            // cached value.
            ConvertToDecibels(values);
            return values;
        }

        /// <summary>
        /// Convert gain to decibels.
        /// </summary>
        /// <param name="values">Array of gain values.</param>
        public static unsafe void ConvertToDecibels(float[] values)
        {
            fixed (float* valuesPtr = values)
            {
                // A natural log followed by scaling by 20/ln 10 (about 8.686) gives 20·log10.
                // Example: gain 10 gives ln 10 = 2.3026, times 8.686, which is 20 dB.
                IppLibrary.LogV(valuesPtr, values.Length);

                IppLibrary.MulCV(
                    20.0f / (float)System.Math.Log(10), 
                    valuesPtr, 
                    values.Length);
            }
        }
    }
}
