/*
 * Turns a real float signal into an array of complex values. The generic caching base calls
 * BuildValues with the source signal, and FillComplex does the conversion in one native call. The
 * reported buffer kind maps Dynamic to Circular and passes every other kind through unchanged.
 */
namespace AudioProcessing
{
    using Lanteno.Security;

    public class ComplexBuffer : CachedBufferBase<float, ComplexValue>, ISignal<ComplexValue>, IBufferDescriptor, IChangeNotifier
    {
        public ComplexBuffer(ISignal<float> buffer) : base(buffer)
        {
        }

        static ComplexBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        protected override ComplexValue[] BuildValues(ISignal<float> buffer)
        {
            float[] from = buffer.GetSamples();
            ComplexValue[] destination = new ComplexValue[from.Length];
            FillComplex(from, destination);
            return destination;
        }

        public override BufferKind BufferType
        {
            get
            {
                // Callers never see Dynamic from this type; the base kind is read once and mapped
                // here.
                if (base.BufferType == BufferKind.Dynamic)
                {
                    return BufferKind.Circular;
                }
                return base.BufferType;
            }
        }

        public static void FillComplex(float[] source, ComplexValue[] destination)
        {
            unsafe
            {
                fixed (float* numRef = source)
                {
                    fixed (ComplexValue* numRef2 = destination)
                    {
                        // The ComplexValue pointer is cast to FloatPair, so the two types must
                        // share one memory layout. Null is passed for the second input array, and
                        // destination must have room for source.Length values.
                        IppLibrary.RealToComplex(numRef, null, (FloatPair*)numRef2, source.Length);
                    }
                }
            }
        }
    }
}
