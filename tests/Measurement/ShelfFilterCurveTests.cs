/*
 * Checks that ShelfFilterCurve turns a constant measured level and a flat reference curve into a
 * correction that stays between the boost and cut limits and stays at 1 below a floor set by the
 * cutoff. Each case reads single bins through At.
 */
using AudioProcessing;
using Lanteno.Internal;
using Xunit;

namespace Lanteno.Tests
{
    public class ShelfFilterCurveTests
    {
        private static float At(ISignal<float> curve, float frequency)
        {
            // The bin spacing is the 24 kHz Nyquist span over Length-1 steps. 4097 points give
            // 48000/8192 ≈ 5.86 Hz, so 1000 Hz reads index 170, and the cast truncates 30 Hz down
            // to index 5.
            return curve.GetSamples()[(int)(frequency / (48000f / (2 * (curve.Length - 1))))];
        }

        [Fact]
        public void CorrectionStaysWithinLimitsThatFollowTheCutoff()
        {
            Lanteno.Dsp2.InterpolatedCurve flat = new Lanteno.Dsp2.InterpolatedCurve(1000, 1);
            // Far too quiet: only the boost limit (2) is allowed above 2.83 x cutoff, none below half of it.
            ShelfFilterCurve quiet = new ShelfFilterCurve(new SignalBuffer(0.01f, 4097, 48000f, BufferKind.Static, true, true), flat, 2f, 0.5f, 100f);
            Assert.Equal(1f, At(quiet, 30f), 3);
            Assert.Equal(0.5f, At(quiet, 400f), 3);
            // A 1000 Hz cutoff moves that floor up to 500 Hz, so 400 Hz now reads 1.
            quiet.CutoffFrequency = 1000f;
            Assert.Equal(1f, At(quiet, 400f), 3);

            // Far too loud: cut to the limit (0.5), none below 10 Hz.
            ShelfFilterCurve loud = new ShelfFilterCurve(new SignalBuffer(100f, 4097, 48000f, BufferKind.Static, true, true), flat, 2f, 0.5f, 100f);
            Assert.Equal(2f, At(loud, 1000f), 3);
            Assert.Equal(1f, At(loud, 6f), 3);
        }

        [Fact]
        public void NewCutLimitBoundsTheCut()
        {
            Lanteno.Dsp2.InterpolatedCurve flat = new Lanteno.Dsp2.InterpolatedCurve(1000, 1);
            ShelfFilterCurve loud = new ShelfFilterCurve(new SignalBuffer(100f, 4097, 48000f, BufferKind.Static, true, true), flat, 2f, 0.5f, 100f);
            // The limit is changed after construction and is read on the next GetSamples. The
            // expected 4 is 1/0.25, just as 2 above is 1/0.5.
            loud.CutLimit = 0.25f;
            Assert.Equal(4f, At(loud, 1000f), 3);
        }
    }
}
