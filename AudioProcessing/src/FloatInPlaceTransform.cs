namespace AudioProcessing {
    
    
    /// <summary>
    /// Applies a native constant operation to the samples of a real signal.
    /// </summary>
    public class FloatInPlaceTransform : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier {
        /// <summary>
        /// Initializes a new instance of the <see cref="FloatInPlaceTransform"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        public FloatInPlaceTransform(ISignal<float> series) : 
                base(series) {
        }
        
        static FloatInPlaceTransform() {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
        
        /// <summary>
        /// Works on the array returned by GetSamples and returns it.
        /// </summary>
        protected override float[] BuildValues(ISignal<float> series) {
            float[] values = series.GetSamples();
            ScaleInPlace(values);
            return values;
        }
        
        /// <summary>
        /// Changes the caller's array in place with the constant 1 over its full length.
        /// </summary>
        public static unsafe void ScaleInPlace(float[] values) {
            fixed (float* array = values) {
                IppLibrary.ApplyConstantInPlace(1f, array, values.Length);
            }
        }
    }
}
