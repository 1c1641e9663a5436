namespace AudioProcessing
{
    /// <summary>
    /// Represents a <see cref="ISignal{T}"/> of base-10 logarithms
    /// of the values of another <see cref="ISignal{T}"/>.
    /// </summary>
    public class Log10ScaleFilter : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="Log10ScaleFilter"/> class.
        /// </summary>
        /// <param name="source">
        /// A <see cref="ISignal{T}"/> of positive values.
        /// </param>
        public Log10ScaleFilter(ISignal<float> source)
            : base(source)
        {
        }

        static Log10ScaleFilter()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Gets the values of the function across the frequency range.
        /// </summary>
        /// <returns>
        /// An array of base-10 logarithms representing the 
        /// function over the frequencies.
        /// </returns>
        protected override float[] BuildValues(
            ISignal<float> function)
        {
            var values = function.GetSamples();
            // The conversion works in place, and the same array is returned as the cached result.
            ApplyLog10Scale(values);
            return values;
        }

        /// <summary>
        /// Replace values by their base-10 logarithms.
        /// </summary>
        /// <param name="values">Array of positive values.</param>
        public static unsafe void ApplyLog10Scale(float[] values)
        {
            fixed (float* valuesPtr = values)
            {
                IppLibrary.LogV(
                    valuesPtr,
                    values.Length);

                // Dividing ln x by ln 10 gives log10 x. Example: 1000 gives 6.9078 / 2.3026, which
                // is 3.
                IppLibrary.DivCV(
                    (float)System.Math.Log(10),
                    valuesPtr,
                    values.Length);
            }
        }
    }
}
