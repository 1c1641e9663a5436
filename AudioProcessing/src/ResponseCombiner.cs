/*
 * Combines the discrete Fourier spectra of two equally long float sample arrays by an element-wise
 * complex division, returning the quotient as complex values. One DFT specification is allocated,
 * used for both forward transforms and then freed, all while the four arrays are pinned.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using Lanteno.Dsp2;

namespace AudioProcessing
{
    public class ResponseCombiner
    {
        static ResponseCombiner()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Both arrays must have the same length n; otherwise an exception with a resource message
        /// is thrown before anything is allocated.
        /// </summary>
        public static unsafe ComplexValue [] Combine(float[] first, float[] second)
        {
            if (first.Length != second.Length)
            {
                throw new Exception(StringResources.GetString(2529));
            }
            ComplexValue[] result = new ComplexValue[first.Length + 1];
            // Holds (n + 1) * 2 floats, as many float pairs as result has entries, so the division
            // over result.Length pairs stays inside both arrays; for n = 8 each holds 9 pairs.
            float[] buffer = new float[(second.Length + 1) * 2];
            fixed (float* firstPointer = first)
            {
                fixed (float* secondPointer = second)
                {
                    fixed (ComplexValue* resultPointer = result)
                    {
                        fixed (float* bufferPointer = buffer)
                        {
                            FftSpec* spec;
                            ErrorCode initStatus = IppLibrary.DftInitAlloc(&spec, first.Length, 1, IppHintAlgorithm.ippAlgHintNone);
                            IppStatusException.ThrowIfError(initStatus);
                            ErrorCode forwardStatus = IppLibrary.DftForward(firstPointer, bufferPointer, spec, null);
                            // Result is viewed as floats so the second spectrum lands directly in
                            // the returned memory.
                            ErrorCode forwardStatus_bis = IppLibrary.DftForward(secondPointer, (float*)resultPointer, spec, null);
                            // The result array already holds the spectrum of the second signal,
                            // and the division writes into it in place. Only the setup's status is
                            // checked.
                            ErrorCode divideStatus = IppLibrary.DivideInPlace((FloatPair*)bufferPointer, (FloatPair*)resultPointer, result.Length);
                            ErrorCode freeStatus = IppLibrary.DftFree(spec);
                        }
                    }
                }
            }
            return result;
        }
    }
}
