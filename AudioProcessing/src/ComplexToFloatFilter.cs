namespace AudioProcessing
{
    /// <summary>
    /// Represents a <see cref="ISignal{T}"/> of `float` values
    /// derived from a <see cref="ISignal{T}"/> of complex values.
    /// </summary>
    public class ComplexToFloatFilter : CachedBufferBase<ComplexValue, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ComplexToFloatFilter"/> class.
        /// </summary>
        /// <param name="source">A signal of complex values.</param>
        public ComplexToFloatFilter(ISignal<ComplexValue> source)
            : base(source)
        {
        }

        static ComplexToFloatFilter()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Gets the buffer type of the function.
        /// </summary>
        public override BufferKind BufferType
        {
            get
            {
                return BufferKind.Dynamic;
            }
        }

        /// <summary>
        /// Gets the converted values of the source.
        /// </summary>
        /// <returns>An array of floats.</returns>
        protected override float[] BuildValues(
            ISignal<ComplexValue> function)
        {
            // The output length comes from function.Length, not from the sample array returned by
            // GetSamples.
            var values = new float[function.Length];
            ConvertToFloat(function.GetSamples(), values);
            return values;
        }

        /// <summary>
        /// Convert complex values to floats.
        /// </summary>
        /// <param name="complexValues">Array of complex values.</param>
        /// <returns>A new array of floats.</returns>
        public static float[] ConvertToFloat(ComplexValue[] complexValues)
        {
            var values = new float[complexValues.Length];
            ConvertToFloat(complexValues, values);
            return values;
        }

        /// <summary>
        /// Convert complex values to floats into an existing array.
        /// </summary>
        /// <param name="complexValues">Array of complex values.</param>
        /// <param name="values">Array receiving the converted values.</param>
        public static unsafe void ConvertToFloat(ComplexValue[] complexValues, float[] values)
        {
            fixed (float* valuesPtr = values)
            {
                fixed (ComplexValue* complexPtr = complexValues)
                {
                    // The cast reads each ComplexValue as a FloatPair, so the two types must share
                    // the same memory layout.
                    IppLibrary.ComplexToFloat(
                        (FloatPair*)complexPtr,
                        valuesPtr,
                        System.Math.Min(complexValues.Length, values.Length));
                }
            }
        }
    }
}
