/*
 * Averages a set of float signals by letting SummedBuffer add them and then scaling the sum by one
 * over the number of inputs.
 */
namespace AudioProcessing
{
    using Lanteno.Security;
    using System.Collections.Generic;
    using System.Linq;

    public class AveragedBuffer : SummedBuffer
    {
        /// <summary>
        /// With no signals First throws InvalidOperationException.
        /// </summary>
        public AveragedBuffer(params ISignal<float>[] buffers) : this(buffers.First<ISignal<float>>().BufferType, buffers)
        {
        }

        public AveragedBuffer(BufferKind bufferType, IEnumerable<ISignal<float>> buffers) 
            : base(bufferType, buffers)
        {
        }

        static AveragedBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        public override float[] GetSamples()
        {
            float[] destination = new float[this.Length];
            CopySamplesTo(destination);
            return destination;
        }

        public override void CopySamplesTo(float[] destination)
        {
            base.CopySamplesTo(destination);
            int count = buffers.Count<ISignal<float>>();
            // Example: three inputs summing to [3,6] become [1,2]. With no inputs the base fill is
            // returned unscaled, so there is no division by zero.
            if (count > 0)
            {
                ScalarBuffer.ScaleBuffer(destination, 1f / count);
            }
        }
    }
}
