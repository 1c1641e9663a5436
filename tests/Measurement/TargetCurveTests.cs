/*
 * Checks the target curves. BaseTargetCurve is evaluated at single frequencies in dB for its
 * default and each PositionSlot preset. DolbyElevationTargetCurve is sampled over a 4097-point
 * grid to find where its peak and dip lie.
 */
using System;
using System.Linq;
using AudioProcessing;
using Lanteno.MeasurementCalculationPlugin;
using Xunit;

namespace Lanteno.Tests
{
    public class TargetCurveTests
    {
        private static float Db(BaseTargetCurve curve, float frequency)
        {
            // Evaluate takes an array of frequencies and a sample rate, and 20·log10 of the first
            // gain gives dB, so a gain of 1 is 0 dB.
            return (float)(20 * Math.Log10(curve.Evaluate(new[] { frequency }, 48000f)[0]));
        }

        [Fact]
        public void PresetsAreFlatInTheBassAndRollOffInOrder()
        {
            BaseTargetCurve curve = new BaseTargetCurve();
            foreach (float f in new[] { 20f, 1000f, 10000f, 20000f })
            {
                // Before any preset is chosen, the curve stays within ±0.01 dB from 20 Hz to 20
                // kHz.
                Assert.InRange(Db(curve, f), -0.01f, 0.01f);
            }
            float[] at10k = new float[3];
            PositionSlot[] slots = { PositionSlot.First, PositionSlot.Second, PositionSlot.Third };
            for (int i = 0; i < slots.Length; i++)
            {
                curve.BaseTargetCurveType = slots[i];
                // Every preset leaves 100 Hz within ±0.05 dB. The 10 kHz values are kept so that
                // their order can be checked.
                Assert.InRange(Db(curve, 100f), -0.05f, 0.05f);
                at10k[i] = Db(curve, 10000f);
            }
            Assert.InRange(at10k[0], -2.0f, -1.7f);
            Assert.InRange(at10k[1], -3.6f, -3.3f);
            Assert.InRange(at10k[2], -7.3f, -7.0f);
        }

        [Fact]
        public void ElevationCurvePeaksNearSevenAndDipsNearElevenKilohertz()
        {
            ISignal<float> grid = new SignalBuffer(1f, 4097, 48000f, BufferKind.Static, true, true);
            DolbyElevationTargetCurve elevation = new DolbyElevationTargetCurve(grid);
            // While disabled, every sample is exactly 1.
            Assert.All(elevation.GetSamples(), v => Assert.Equal(1f, v));

            elevation.IsEnabled = true;
            float[] values = elevation.GetSamples();
            // 4097 samples give 48000/8192 ≈ 5.86 Hz per index.
            float binHz = 48000f / (2 * (values.Length - 1));
            int peak = Array.IndexOf(values, values.Max());
            // Only bins above 2 kHz are searched for the minimum.
            int dip = Array.IndexOf(values, values.Where((v, i) => i * binHz > 2000f).Min());
            Assert.InRange(peak * binHz, 6300f, 8000f);
            Assert.InRange(dip * binHz, 10000f, 12700f);
            // A gain of 1.2 to 1.3 is about +1.6 to +2.3 dB.
            Assert.InRange(values.Max(), 1.2f, 1.3f);
        }
    }
}
