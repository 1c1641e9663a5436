using AudioProcessing;

namespace Calibration
{
    internal static class TransformBuilder
    {
        /// <summary>
        /// The transfer function from an excitation to a response: the response's spectrum divided,
        /// bin by bin, by the excitation's. Bins where the excitation is zero are zero.
        /// </summary>
        internal static ComplexValue[] Deconvolve(ComplexValue[] excitation, ComplexValue[] response)
        {
            ComplexValue[] result = new ComplexValue[response.Length];
            for (int i = 0; i < result.Length && i < excitation.Length; i++)
            {
                ComplexValue a = excitation[i];
                ComplexValue b = response[i];
                float norm = a._real * a._real + a._imag * a._imag;
                if (norm > 0f)
                {
                    result[i] = new ComplexValue((b._real * a._real + b._imag * a._imag) / norm, (b._imag * a._real - b._real * a._imag) / norm);
                }
            }
            return result;
        }
    }
}
