/*
 * Multiplies two float signals element by element. The second operand is either a given signal or
 * a curve filter sampled to the first signal's length and sampling rate. The generic base calls
 * BuildValues with both inputs. BuildValues passes the shorter sample array to CombineInto, which
 * multiplies it in place by the other one, and then returns that array.
 */
namespace AudioProcessing
{
    using Lanteno.Security;
    using System.Linq;

    public class BinaryBuffer : BinaryBufferBase<float, float, float>, ISignal<float>, IBufferDescriptor, IChangeNotifier
    {
        public BinaryBuffer(ISignal<float> inputBuffer, ISignal<float> filterBuffer) : base(inputBuffer, filterBuffer)
        {
        }

        /// <summary>
        /// SampledFunction gets the input's length and sampling rate, so the filter values line up
        /// with the input sample for sample.
        /// </summary>
        public BinaryBuffer(ISignal<float> inputBuffer, ICurveFilter filter) : base(inputBuffer, new SampledFunction(filter, inputBuffer.Length, inputBuffer.SamplingRate))
        {
        }

        static BinaryBuffer()
        {
            SignatureVerification.VerifyCaller();
        }

        protected override float[] BuildValues(ISignal<float> inputBuffer, ISignal<float> filterBuffer)
        {
            float[] destinationArray = inputBuffer.GetSamples();
            float[] initialValues = filterBuffer.GetSamples();
            float[][] otherArrays;
            // The shorter array is used as the destination so that every element of the returned
            // array is a product; when the lengths are equal, the filter's array is used. Example:
            // an input of length 4 and a filter of length 6 return the input array holding 4
            // products.
            if (destinationArray.Length < initialValues.Length)
            {
                float[] dest = destinationArray;
                otherArrays = new float[][] { initialValues };
                CombineInto(dest, otherArrays);
                return destinationArray;
            }
            float[] buffer3 = initialValues;
            otherArrays = new float[][] { destinationArray };
            CombineInto(buffer3, otherArrays);
            return initialValues;
        }

        public static void CombineInto(float[] destination, params float[][] otherArrays)
        {
            unsafe
            {
                int num;
                // The count is the smallest of all the lengths, the destination's included.
                int num2 = System.Math.Min(destination.Length, otherArrays.Select<float[], int>(delegate (float[] b) {
                    return b.Length;
                }).Min());
                // Each array in otherArrays is multiplied into destination in turn over the same
                // count. Example: a destination of length 4 with other arrays of lengths 3 and 5
                // changes only the first 3 elements. An empty otherArrays makes Min throw
                // InvalidOperationException.
                fixed (float* numRef = destination)
                {
                    for (num = 0; num < otherArrays.Length; num++)
                    {
                        fixed (float* numRef2 = otherArrays[num])
                        {
                            IppLibrary.Multiply(numRef2, numRef, num2);
                        }
                    }
                }
            }
        }
    }
}
