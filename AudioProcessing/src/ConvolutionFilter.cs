namespace AudioProcessing {
    
    
    /// <summary>
    /// Convolves an upsampled signal with a kernel.
    /// </summary>
    public class ConvolutionFilter : PairedBuffer {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConvolutionFilter"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="kernel">The kernel.</param>
        /// <param name="factor">The upsampling factor.</param>
        public ConvolutionFilter(ISignal<float> series, ISignal<float> kernel, int factor) : 
                base(new UpsamplingBuffer(series, factor), kernel) {
        }
        
        static ConvolutionFilter() {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
        
        /// <summary>
        /// The result holds the full linear convolution, so its length is the upsampled length plus
        /// the kernel length minus one; for example 4 samples, factor 2 and a 3 tap kernel give 10.
        /// </summary>
        public static unsafe float[] Convolve(float[] series, float[] kernel, int factor) {
            float[] upsampled = new float[series.Length * factor];
            float[] result = new float[series.Length * factor + kernel.Length - 1];
            fixed (float* source = series, kernelValues = kernel, upsampledValues = upsampled, resultValues = result) {
                // The native upsample writes the produced length back through this variable, and
                // the convolution then uses that written value.
                int upsampledLength = series.Length * 8;
                // Upsampling starts at phase zero, so each source sample lands at the first
                // position of its group.
                int phase = 0;
                IppLibrary.Upsample(source, series.Length, upsampledValues, &upsampledLength, factor, &phase);
                IppLibrary.Convolve(upsampledValues, upsampledLength, kernelValues, kernel.Length, resultValues);
            }
            return result;
        }
    }
}
