/*
 * Produces the element-wise sum of a set of float signals and is the base that AveragedBuffer
 * scales. CopySamplesTo gathers every input's samples and passes them to SumInto. SumInto copies
 * the first array into the destination and adds each later array in place. With no inputs, both
 * sample methods fall back to the fixed fill of CompositeBuffer.
 */
namespace AudioProcessing
{
    using Lanteno.Security;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SummedBuffer : CompositeBuffer
    {
        /// <summary>
        /// With no signals First throws InvalidOperationException; otherwise the first signal's
        /// kind is passed on.
        /// </summary>
        public SummedBuffer(params ISignal<float>[] buffers) : this(buffers.First<ISignal<float>>().BufferType, buffers)
        {
        }

        public SummedBuffer(BufferKind bufferType, IEnumerable<ISignal<float>> buffers) 
            : base(bufferType, buffers)
        {
        }

        static SummedBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        public override float[] GetSamples()
        {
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
                // Length is the first input's length, so a destination that is too short is
                // rejected before any input is read.
                if (destination.Length < this.Length)
                {
                    throw new ArgumentException("Destination buffer is too small.", "destination");
                }
                SumInto((from p in buffers select p.GetSamples()).ToArray<float[]>(), destination);
            }
        }

        public static void SumInto(float[][] arraySet, float[] destination)
        {
            unsafe
            {
                int num;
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
                    // Example: [1,2] and [3,4] sum to [4,6]. Each step covers only the smaller of
                    // the destination length and that array's length, so a shorter input leaves
                    // the tail of the destination as it stood. An empty set returns before
                    // anything is written.
                    for (num = 1; num < arraySet.Length; num++)
                    {
                        fixed (float* numRef3 = arraySet[num])
                        {
                            int num3 = Math.Min(destination.Length, arraySet[num].Length);
                            IppLibrary.Add(numRef3, numRef, num3);
                        }
                    }
                }
            }
        }
    }
}
