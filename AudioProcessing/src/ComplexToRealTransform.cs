/*
 * Turns a one-sided complex spectrum back into real samples with a native inverse real FFT.
 * BuildValues reads the source's complex samples and passes them, with IsEven, to ToRealSamples.
 * ToRealSamples sizes the output with GetRealLength and fills it through ToRealSamplesInto. The
 * parity flag is needed because two adjacent real lengths give the same bin count, so the bins
 * alone cannot say which length to rebuild. Length reports the same derived size.
 */
namespace AudioProcessing {
    
    
    /// <summary>
    /// Computes the real signal of a spectrum.
    /// </summary>
    public class ComplexToRealTransform : CachedBufferBase<ComplexValue, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexToRealTransform"/> class.
        /// </summary>
        /// <param name="series">The series.</param>
        public ComplexToRealTransform(ISignal<ComplexValue> series) : 
                base(series) {
        }
        
        static ComplexToRealTransform() {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
        
        public override BufferKind BufferType {
            get {
                return BufferKind.Static;
            }
        }
        
        protected override float[] BuildValues(ISignal<ComplexValue> series) {
            return ToRealSamples(series.GetSamples(), IsEven);
        }
        
        public static float[] ToRealSamples(ComplexValue[] buffer, bool isEven) {
            float[] array = new float[GetRealLength(buffer.Length, isEven)];
            ToRealSamplesInto(buffer, array, isEven);
            return array;
        }
        
        /// <summary>
        /// Throws ArgumentException unless other holds at least GetRealLength elements. A native
        /// FFT spec of that real length is created, used for one inverse transform from the complex
        /// array viewed as floats, and freed before returning.
        /// </summary>
        public static unsafe void ToRealSamplesInto(ComplexValue[] buffer, float[] other, bool isEven) {
            int bufferSize = GetRealLength(buffer.Length, isEven);
            if ((other.Length < bufferSize)) {
                throw new System.ArgumentException(StringResources.GetString(1548));
            }
            fixed (ComplexValue* complexSample = buffer) {
                fixed (float* complexSample2 = other) {
                    FftSpec* pValue;
                    IppLibrary.CreateFftSpec(&pValue, bufferSize, 2, IppHintAlgorithm.ippAlgHintNone);
                    IppLibrary.InverseRealFft(((float*)(complexSample)), complexSample2, pValue, null);
                    IppLibrary.FreeFftSpec(pValue);
                }
            }
        }
        
        public static int GetRealLength(int length, bool isEven) {
            // An even result has 2*(length-1) samples and an odd one has one more. For example, 5
            // bins give 8 when even and 9 when odd, and these are the two real lengths whose
            // forward spectrum has 5 bins.
            int num = (2 
                        * (length - 1));
            int num2;
            if ((isEven == false)) {
                num2 = 1;
            }
            else {
                num2 = 0;
            }
            return (num + num2);
        }
        
        public override int Length {
            get {
                return GetRealLength(base.Length, IsEven);
            }
        }
    }
}
