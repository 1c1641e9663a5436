namespace AudioProcessing
{
    /// <summary>
    /// Represents a <see cref="ISignal{T}"/> of natural logarithms
    /// of the values of another <see cref="ISignal{T}"/>.
    /// </summary>
    public class ComplexLogFilter : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ComplexLogFilter"/> class.
        /// </summary>
        /// <param name="source">The signal whose logarithm is taken.</param>
        public ComplexLogFilter(ISignal<float> source)
            : base(source)
        {
        }

        static ComplexLogFilter()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Gets the logarithms of the source values.
        /// </summary>
        /// <returns>An array of natural logarithms.</returns>
        protected override float[] BuildValues(
            ISignal<float> function)
        {
            var values = function.GetSamples();
            // No zero handling is done here. The source values go straight to the log call.
            ApplyLogInPlace(values);
            return values;
        }

        /// <summary>
        /// Replace values by their natural logarithms.
        /// </summary>
        /// <param name="values">Array of positive values.</param>
        public static unsafe void ApplyLogInPlace(float[] values)
        {
            fixed (float* valuesPtr = values)
            {
                IppLibrary.LogV(valuesPtr, values.Length);
            }
        }

        /// <summary>
        /// Replace values by their natural logarithms, using the smallest
        /// float for a leading zero.
        /// </summary>
        /// <param name="values">Array of non-negative values.</param>
        public static void ApplyLogSafe(float[] values)
        {
            // Only index 0 gets special handling. Zeros anywhere else pass to the log call
            // unchanged.
            if (values.Length > 0 && values[0] == 0f)
            {
                ApplyLogInPlace(values);
                // The log is taken first and index 0 is overwritten afterwards, leaving the most
                // negative finite float in place of the log of zero.
                values[0] = float.MinValue;
                return;
            }

            ApplyLogInPlace(values);
        }
    }
}
