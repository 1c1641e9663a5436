using System;

namespace AudioProcessing
{
    public partial class WeightedFunction
    {
        /// <summary>
        /// Reads the spectrum at each frequency, linearly between its two nearest bins (the ends
        /// hold), and multiplies it by that frequency's weight. A spectrum of L bins comes from
        /// 2(L-1) samples when even and 2L-1 when odd.
        /// </summary>
        public static float[] ComputeWeightedValues(float[] values, float[] frequencies, float[] weights, float samplingRate, bool isEven)
        {
            int last = values.Length - 1;
            float transformLength = isEven ? 2f * last : 2f * last + 1f;
            float binsPerHertz = transformLength / samplingRate;
            float[] result = new float[frequencies.Length];
            for (int i = 0; i < frequencies.Length; i++)
            {
                float position = Math.Max(0f, Math.Min(last, frequencies[i] * binsPerHertz));
                int lower = Math.Min((int)position, Math.Max(last - 1, 0));
                int upper = Math.Min(lower + 1, last);
                float value = upper == lower ? values[lower] : Interpolate(position, lower, upper, values[lower], values[upper]);
                result[i] = value * weights[i];
            }
            return result;
        }
    }
}
