using AudioProcessing;

namespace Calibration
{
    internal static class TransformBuilder
    {
        /// <summary>
        /// The recording an excitation gives through a measured impulse response: the two spectra
        /// multiplied bin by bin. AcousticMeasurement deconvolves it again by the excitation (its
        /// reference), which gives back the response the device measured.
        /// </summary>
        internal static ComplexValue[] Deconvolve(ComplexValue[] excitation, ComplexValue[] response)
        {
            ComplexValue[] result = new ComplexValue[response.Length];
            for (int i = 0; i < result.Length && i < excitation.Length; i++)
            {
                result[i] = ComplexValue.Multiply(excitation[i], response[i]);
            }
            return result;
        }
    }
}
