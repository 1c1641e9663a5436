/*
 * Raises a signal's sample count and sampling rate by an integer factor. Length and SamplingRate
 * scale the source's values, and the cached values come from passing the source samples through
 * SampleUp, with phase 0, into an array of the scaled length.
 */
using System;
using Lanteno.Security;
using System.Linq.Expressions;

namespace AudioProcessing
{
    public class UpsamplingBuffer : CachedBufferBase<float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        private int upsampleFactor = 2;
        public UpsamplingBuffer(ISignal<float> source, int upsampleFactor)
            : base(source)
        {
            this.upsampleFactor = upsampleFactor;
        }
        static UpsamplingBuffer()
        {
            SignatureVerification.VerifyCaller();
        }
        public int UpsampleFactor
        {
            get => this.upsampleFactor;
            // Every assignment, even of the current value, raises notices for UpsampleFactor, for
            // the buffer and for Length, in that order.
            set
            {
                this.upsampleFactor = value;
                Expression<Func<int>> property = () => UpsampleFactor;
                RaisePropertyChangedFor(property);
                RaiseBufferChanged();

                property = () => Length;
                RaisePropertyChangedFor(property);
            }
        }
        protected override float[] BuildValues(ISignal<float> source)
        {
            // With a source of 4 samples and a factor of 3, Length is 12, exactly the size
            // UpsampleInto requires.
            var result = new float[Length];
            var sourceSamples = source.GetSamples();
            UpsampleInto(sourceSamples, result, this.upsampleFactor, 0);
            return result;
        }
        public override int Length { get => base.Length * this.upsampleFactor; }
        public override float SamplingRate { get => base.SamplingRate * this.upsampleFactor; }
        public static unsafe void UpsampleInto(float[] input, float[] destination, int factor, int phase)
        {
            if (destination.Length < factor * input.Length)
            {
                throw new ArgumentException("Invalid destination buffer size. Should be at least (factor * input.Length) in size.");
            }
            fixed (float* inputPointer = input, destinationPointer = destination)
            {
                int destinationLength = destination.Length;
                // SampleUp receives the destination length and the phase by address, so it can
                // update them, but those locals are not read afterwards.
                ErrorCode status = IppLibrary.SampleUp(inputPointer, input.Length, destinationPointer, &destinationLength, factor, &phase);
            }
        }
    }
}
