/*
 * Produces the one-sided complex spectrum of a real signal with a native forward real FFT.
 * BuildValues takes the source samples, or an array of exactly _N when a positive transform length
 * was given, and passes them to ComputeSpectrum. Its overloads can zero-pad or truncate to a
 * chosen FFT length and write n/2+1 bins. Length and IsEven report that bin count and the parity
 * of the FFT length, so an inverse step can rebuild the real length.
 */
namespace AudioProcessing {
    
    
    /// <summary>
    /// Computes the spectrum of a real signal.
    /// </summary>
    public class RealSpectrumTransform : CachedBufferBase<float, ComplexValue>, ISignal<ComplexValue>, IBufferDescriptor, IChangeNotifier {
        
        /// <summary>
        /// The transform length, or zero to use the length of the source.
        /// </summary>
        private readonly int _N;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RealSpectrumTransform"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        public RealSpectrumTransform(ISignal<float> series) : 
                base(series) {
            _N = 0;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="RealSpectrumTransform"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <param name="n">The n.</param>
        public RealSpectrumTransform(ISignal<float> series, int n) : 
                base(series) {
            _N = n;
        }
        
        static RealSpectrumTransform() {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
        
        protected override ComplexValue[] BuildValues(ISignal<float> series) {
            float[] values;
            // A positive _N fixes the FFT length apart from the source length. The buffer has
            // exactly _N elements, and how it is filled is left to the source's CopySamplesTo.
            if ((_N > 0)) {
                values = new float[_N];
                series.CopySamplesTo(values);
            }
            else {
                values = series.GetSamples();
            }
            return ComputeSpectrum(values);
        }
        
        public static int GetSpectrumLength(int length) {
            // This is the bin count of a real FFT of the given length. 8 samples give 5 bins, and
            // 9 also give 5, because integer division drops the remainder.
            return ((length / 2) 
                        + 1);
        }
        
        public static ComplexValue[] ComputeSpectrum(float[] buffer) {
            return ComputeSpectrum(buffer, buffer.Length);
        }
        
        public static ComplexValue[] ComputeSpectrum(float[] buffer, int n) {
            ComplexValue[] array = new ComplexValue[GetSpectrumLength(n)];
            CopyPaddedToComplexBuffer(buffer, array, n);
            return array;
        }
        
        public static void CopyPaddedToComplexBuffer(float[] buffer, ComplexValue[] other, int n) {
            // The new array starts as zeros, so a shorter buffer is padded and a longer one
            // truncated. For example, n = 8 with 5 samples gives those 5 followed by 3 zeros, and
            // the FFT runs over n, not buffer.Length.
            float[] array = new float[n];
            System.Array.Copy(buffer, 0, array, 0, System.Math.Min(n, buffer.Length));
            ComputeSpectrum(array, other);
        }
        
        public static unsafe void ComputeSpectrum(float[] buffer, ComplexValue[] other) {
            // Throws ArgumentException unless the output holds buffer.Length/2+1 bins. The spec is
            // sized by buffer.Length, and the bins are written through the complex array viewed as
            // floats.
            if ((other.Length < ((buffer.Length / 2) 
                            + 1))) {
                throw new System.ArgumentException(StringResources.GetString(1487));
            }
            fixed (float* complexSample = buffer) {
                fixed (ComplexValue* complexSample2 = other) {
                    FftSpec* pValue;
                    IppLibrary.CreateFftSpec(&pValue, buffer.Length, 2, IppHintAlgorithm.ippAlgHintNone);
                    IppLibrary.ForwardRealFft(complexSample, ((float*)(complexSample2)), pValue, null);
                    IppLibrary.FreeFftSpec(pValue);
                }
            }
        }
        
        public override BufferKind BufferType {
            get {
                return BufferKind.Circular;
            }
        }
        
        public override int Length {
            get {
                if ((_N == 0)) {
                    return GetSpectrumLength(base.Length);
                }
                else {
                    return GetSpectrumLength(_N);
                }
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance is even.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is even; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEven {
            get {
                // Reports the parity of the FFT length, which the bin count alone loses. The
                // inverse uses it to choose between 2*(bins-1) samples and one more.
                if ((_N == 0)) {
                    return ((base.Length & 0x00000001) 
                                == 0);
                }
                else {
                    return ((_N & 0x00000001) 
                                == 0);
                }
            }
        }
    }
}
