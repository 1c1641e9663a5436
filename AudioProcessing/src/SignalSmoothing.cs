/*
 * Averages, over every input value, the windowSize-long buffer left by the moving-window call
 * after it takes that value scaled by 1/samplingRate, giving one windowSize-long result.
 */
using System.Collections;
using System.Collections.Generic;

namespace AudioProcessing {
    public static class SignalSmoothing {
        public static unsafe float[] SmoothSamples(int windowSize, float samplingRate, IEnumerable<float> values) {
            var result = new float[windowSize];
            var buffer = new float[windowSize];
            // Both arrays stay pinned for the whole loop, so the native calls can keep updating
            // buffer from value to value and keep adding into result.
            fixed (float* prBuf = result, pMovingBuf = buffer) {
            int valuesCount = 0;
                foreach (var i in values) {
                    var windowSum = 0.0f;
                    IppLibrary.vsma(pMovingBuf, windowSize, 1.0f, i/samplingRate, &windowSum, IppHintAlgorithm.ippAlgHintAccurate);
                    IppLibrary.vadd(pMovingBuf, prBuf, windowSize);
                    valuesCount++;
                }
                // Turns the accumulated sum into a mean over the number of values processed.
                IppLibrary.vsdiv(valuesCount, prBuf, windowSize);
            }
            return result;
        }
    }
}
