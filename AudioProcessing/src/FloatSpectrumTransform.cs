namespace AudioProcessing {
    
    
    /// <summary>
    /// Applies a native in-place transform to the samples of a real signal.
    /// </summary>
    public class FloatSpectrumTransform : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier {
        /// <summary>
        /// Initializes a new instance of the <see cref="FloatSpectrumTransform"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        public FloatSpectrumTransform(ISignal<float> series) : 
                base(series) {
        }
        
        static FloatSpectrumTransform() {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
        
        /// <summary>
        /// Overwrites the caller's array; the native call receives the pinned array and its full
        /// length.
        /// </summary>
        public static unsafe void TransformInPlace(float[] values) {
            fixed (float* array = values) {
                IppLibrary.ApplyInPlace(array, values.Length);
            }
        }
        
        /// <summary>
        /// The transform runs on the array returned by GetSamples, so the result reuses that array
        /// rather than a copy made here.
        /// </summary>
        protected override float[] BuildValues(ISignal<float> series) {
            float[] values = series.GetSamples();
            TransformInPlace(values);
            return values;
        }
    }
}
