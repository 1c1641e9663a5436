/*
 * Builds a curve as a sum of three frequency functions. SqrtTenFunction's result is the returned
 * array, and the MagnitudeFunction and MidRangeCrossover results are folded into it in turn
 * through VectorConvolveAdd.
 */
using Lanteno.Dsp2;
using Lanteno.Security;

namespace AudioProcessing
{

    public class LinearPhaseFunction : FrequencyFunctionBase
    {
        static LinearPhaseFunction()
        {
            SignatureVerification.VerifyCaller();
        }

        public override float[] Evaluate(float[] freq, float samplingRate)
        {
            var phaseOutput = new SqrtTenFunction().Evaluate(freq, samplingRate);
            var magnitudeOutput = new MagnitudeFunction().Evaluate(freq, samplingRate);

            unsafe
            {
                fixed (float* ptrPhaseOutput = phaseOutput)
                {
                    fixed (float* ptrMagnitudeOutput = magnitudeOutput)
                    {
                        IppLibrary.VectorConvolveAdd(ptrMagnitudeOutput, ptrPhaseOutput, freq.Length);
                    }

                    // The magnitude variable is reused for the crossover result while phaseOutput
                    // stays pinned by the outer fixed block. Each result must hold at least
                    // freq.Length values.
                    magnitudeOutput = new MidRangeCrossover().Evaluate(freq, samplingRate);
                    fixed (float* ptrMagnitudeOutput = magnitudeOutput)
                    {
                        IppLibrary.VectorConvolveAdd(ptrMagnitudeOutput, ptrPhaseOutput, freq.Length);
                    }
                }
            }

            return phaseOutput;
        }
    }
}
