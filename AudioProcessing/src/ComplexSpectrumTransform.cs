namespace AudioProcessing {
    
    
    /// <summary>
    /// Computes the complex exponential of the samples of a complex signal.
    /// </summary>
    public class ComplexSpectrumTransform : CachedBufferBase<ComplexValue, ComplexValue>, ISignal<ComplexValue>, IBufferDescriptor, IChangeNotifier {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexSpectrumTransform"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        public ComplexSpectrumTransform(ISignal<ComplexValue> series) : 
                base(series) {
        }
        
        static ComplexSpectrumTransform() {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
        
        /// <summary>
        /// The result is a new array of the same length as the input; the input is only read.
        /// </summary>
        public static unsafe ComplexValue[] ComputeComplexSpectrum(ComplexValue[] values) {
            ComplexValue[] array = new ComplexValue[values.Length];
            fixed (ComplexValue* complexSample = values, complexSample2 = array) {
                // ComplexValue is reinterpreted as the native complex pair type, so its memory
                // layout must match that pair element for element.
                IppvmNative.ippsExp_32fc_A24((FloatPair*)complexSample, (FloatPair*)complexSample2, values.Length);
            }
            return array;
        }
        
        /// <summary>
        /// Gets the values of the specified series.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <returns></returns>
        protected override ComplexValue[] BuildValues(ISignal<ComplexValue> series) {
            // An empty series yields an empty result array.
            ComplexValue[] values = series.GetSamples();
            return ComputeComplexSpectrum(values);
        }
    }
}
