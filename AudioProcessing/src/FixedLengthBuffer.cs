/*
 * Gives a source signal a fixed length: the values are a new array of that length filled by the
 * source's CopySamplesTo, and Length reports the given length whatever the source's own length is.
 */
using Lanteno.Security;

namespace AudioProcessing
{
    public class FixedLengthBuffer<T> : CachedBufferBase<T, T>
    {
        private readonly int length;
        public FixedLengthBuffer(ISignal<T> source, int length)
            : base(source)
        {
            this.length = length;
        }
        static FixedLengthBuffer()
        {
            SignatureVerification.VerifyCaller();
        }
        protected override T[] BuildValues(ISignal<T> source)
        {
            T[] result = new T[this.length];
            source.CopySamplesTo(result);
            return result;
        }
        public override int Length { get => this.length; }
    }
}
