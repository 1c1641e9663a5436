/*
 * Builds one curve from three frequency functions. SqrtTenFunction's result is the array that is
 * returned. The MagnitudeFunction and BassCrossover results are each folded into it in turn
 * through VectorConvolveAdd, and the returned array stays pinned for both native calls.
 */
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

    public class AlternateCombinedFunction : FrequencyFunctionBase
    {
        /// <summary>
        /// A static constructor runs once, before the type is first used, so VerifyCaller runs
        /// before any Evaluate.
        /// </summary>
        static AlternateCombinedFunction()
        {
            SignatureVerification.VerifyCaller();
        }

        public override float[] Evaluate(float[] freq, float samplingRate)
        {
            var output = new SqrtTenFunction().Evaluate(freq, samplingRate);
            var outputB = new MagnitudeFunction().Evaluate(freq, samplingRate);

            unsafe
            {
                fixed (float* ptrOutput = output)
                {
                    fixed (float* ptrOutputB = outputB)
                    {
                        // freq.Length is the element count for the native call, so each function's
                        // result must hold at least that many values.
                        IppLibrary.VectorConvolveAdd(ptrOutputB, ptrOutput, freq.Length);
                    }

                    outputB = new BassCrossover().Evaluate(freq, samplingRate);
                    fixed (float* ptrOutputB = outputB)
                    {
                        IppLibrary.VectorConvolveAdd(ptrOutputB, ptrOutput, freq.Length);
                    }
                }
            }

            return output;
        }
    }
}
