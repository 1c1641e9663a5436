/*
 * Produces the element-wise product of a set of float signals. Sample requests go through
 * CopySamplesTo, which pulls every input's samples and hands them to AccumulateInto.
 * AccumulateInto copies the first array into the destination and then multiplies each later array
 * into it in place. With no inputs, both sample methods fall back to the fixed fill of
 * CompositeBuffer.
 */
namespace AudioProcessing
{
    using Lanteno.Security;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class AccumulatedBuffer : CompositeBuffer
    {
        /// <summary>
        /// The buffer kind is taken from the first argument, so calling this with no signals makes
        /// First throw InvalidOperationException.
        /// </summary>
        public AccumulatedBuffer(params ISignal<float>[] buffers) : base(buffers.First<ISignal<float>>().BufferType, buffers)
        {
        }

        public AccumulatedBuffer(BufferKind bufferType, IEnumerable<ISignal<float>> buffers)
            : base(bufferType, buffers)
        {
        }

        static AccumulatedBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        public override float[] GetSamples()
        {
            // Count enumerates the sequence on every call; with zero inputs the base class decides
            // both the length and the content.
            if (buffers.Count<ISignal<float>>() == 0)
            {
                return base.GetSamples();
            }
            float[] destination = new float[this.Length];
            CopySamplesTo(destination);
            return destination;
        }

        public override void CopySamplesTo(float[] destination)
        {
            if (buffers.Count<ISignal<float>>() == 0)
            {
                base.CopySamplesTo(destination);
            }
            else
            {
                // Length comes from the first input, so the destination must hold at least that
                // many samples; a longer destination is accepted.
                if (destination.Length < this.Length)
                {
                    throw new ArgumentException("Destination buffer is too small.", "destination");
                }
                AccumulateInto((from p in buffers select p.GetSamples()).ToArray<float[]>(), destination);
            }
        }

        public static void AccumulateInto(float[][] arraySet, float[] destination)
        {
            unsafe
            {
                int num;
                // An empty set returns without writing anything to destination.
                if (arraySet.Length == 0)
                {
                    return;
                }
                fixed (float* numRef = destination)
                {
                    fixed (float* numRef2 = arraySet[0])
                    {
                        int count = Math.Min(destination.Length, arraySet[0].Length);
                        IppLibrary.CopyMemory(numRef2, numRef, count);
                    }
                    // Example: arrays [2,3] and [4,5] give [8,15]. Each step covers only the
                    // smaller of the destination length and that array's length, so destination
                    // elements past an input's length keep their previous value for that step.
                    for (num = 1; num < arraySet.Length; num++)
                    {
                        fixed (float* numRef3 = arraySet[num])
                        {
                            int num3 = Math.Min(destination.Length, arraySet[num].Length);
                            IppLibrary.Multiply(numRef3, numRef, num3);
                        }
                    }
                }
            }
        }
    }
}
