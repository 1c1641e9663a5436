/*
 * Checks the signal-processing classes against results worked out by hand: a sweep deconvolved
 * from a delayed, scaled copy of itself, Butterworth magnitudes around the cutoff, linear
 * prediction of a known all-pole filter, frame averaging, and the edge bins of two frequency
 * lookups. Each test builds its input inline, calls one or two library entry points and compares
 * within a tolerance. The nested Tolerance comparer is what lets whole float arrays be compared
 * that way.
 */
using System;
using System.Linq;
using AudioProcessing;
using Lanteno.Core;
using Lanteno.Dsp2;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// AudioProcessing's own classes over the native IPP stand-in (stubs/ipp, through AudioProcessing.dll.config).
    /// </summary>
    public class DspTests
    {
        [Fact]
        public void DeconvolvedSweepRecordingIsTheDelayedImpulse()
        {
            // The recording is a circular shift of the sweep, so deconvolving it over n samples
            // should leave a single spike at index delay with height 0.5.
            const int n = 4096, delay = 100;
            float[] sweep = LogSweepGenerator.GenerateLogSweep(20f, 20000f, n, 48000f);
            // The room: a delay of 100 samples and half the level, around the circle of n samples.
            float[] recording = Enumerable.Range(0, n).Select(i => 0.5f * sweep[(i - delay + n) % n]).ToArray();

            // For a pure delay and gain, each bin of the quotient is 0.5·e^(−jω·100).
            ComplexValue[] response = ResponseCombiner.Combine(sweep, recording);
            // Only the first n/2 + 1 = 2049 bins are passed, because a real signal's spectrum is
            // conjugate-symmetric and these bins fix all n output samples.
            float[] impulse = ComplexToRealTransform.ToRealSamples(response.Take(n / 2 + 1).ToArray(), true);

            // With a circular delay of 100 the spike lands at index 100, not at n − 100.
            int peak = Array.IndexOf(impulse, impulse.Max());
            Assert.Equal(delay, peak);
            Assert.Equal(0.5f, impulse[peak], 2);
            // Every other sample must stay under 0.05, a tenth of the spike, so the response is a
            // single tap.
            Assert.True(impulse.Where((v, i) => i != peak).All(v => Math.Abs(v) < 0.05f));
            // Signals too short for a transform are refused rather than divided as garbage.
            Assert.Throws<IppStatusException>(() => ResponseCombiner.Combine(new float[0], new float[0]));
        }

        [Fact]
        public void ButterworthLowPassIsThreeDecibelsDownAtItsCutoff()
        {
            ConfigurableIir filter = new ConfigurableIir(1000f, 3, Polarity.Negative);

            // Magnitudes a decade below the cutoff, at it, and three octaves above it, at a 48 kHz
            // rate.
            float[] magnitude = filter.Evaluate(new[] { 100f, 1000f, 8000f }, 48000f);

            Assert.Equal(1f, magnitude[0], 2);
            // A Butterworth filter of any order is 1/√2 ≈ 0.707, that is −3 dB, at its cutoff.
            Assert.Equal(1 / Math.Sqrt(2), magnitude[1], 2);
            // Third order: 18 dB per octave, three octaves above the cutoff.
            Assert.True(magnitude[2] < 0.003f);

            // Run as a filter, its impulse response has the same magnitude at the cutoff.
            float[] impulse = new IirImpulseBuffer(filter, 4800).GetSamples();
            // At 4800 samples and 48 kHz each bin is 48000 / 4800 = 10 Hz wide, so bin 100 is
            // exactly 1000 Hz.
            ComplexValue[] spectrum = RealSpectrumTransform.ComputeSpectrum(impulse);
            ComplexValue atCutoff = spectrum[100];
            Assert.Equal(1 / Math.Sqrt(2), Math.Sqrt(atCutoff._real * atCutoff._real + atCutoff._imag * atCutoff._imag), 2);
        }

        [Fact]
        public void HighPassCutoffMirrorsTheLowPass()
        {
            // Same cutoff and order with the other polarity; 125 Hz is three octaves below 1000
            // Hz, mirroring the 8000 Hz point of the low-pass.
            float[] magnitude = new ConfigurableIir(1000f, 3, Polarity.Positive).Evaluate(new[] { 125f, 1000f, 8000f }, 48000f);

            // At a frequency ratio of 8 a third-order Butterworth gives 1/√(1 + 8⁶) ≈ 0.00195,
            // which is under the 0.003 bound.
            Assert.True(magnitude[0] < 0.003f);
            Assert.Equal(1 / Math.Sqrt(2), magnitude[1], 2);
            Assert.Equal(1f, magnitude[2], 2);
        }

        [Fact]
        public void CurveOnPointsFollowsAMovedPoint()
        {
            PointCollection points = new PointCollection(new[] { new Point(100, 1), new Point(1000, 1) });
            // Linear interpolation, so the expected values can be worked out by hand.
            InterpolatedCurve curve = new InterpolatedCurve(points, 1000, 1) { InterpolationMethod = InterpolationMethod.Linear };
            int changes = 0;
            curve.Changed += (sender, e) => changes++;

            // The point is moved after the curve was built, so the curve has to see the edit
            // through the collection it was given.
            points[1].Y = 4;
            float[] values = curve.Evaluate(new[] { 100f, 1000f, 5000f }, 48000f);

            Assert.True(changes > 0);
            // 100 Hz gives the first point's 1, 1000 Hz gives the moved point's 4, and 5000 Hz
            // lies past the last point and keeps its value, 4.
            Assert.Equal(new[] { 1f, 4f, 4f }, values, new Tolerance(1e-4f));
        }

        [Fact]
        public void LinearPredictionRecoversAnAllPoleFilter()
        {
            // |1 / A| on 257 bins for A(z) = 1 - 0.9 z^-1 + 0.4 z^-2.
            const int bins = 257;
            float[] magnitude = new float[bins];
            for (int k = 0; k < bins; k++)
            {
                // Bin k sits at w = πk/256, so bin 0 is DC and bin 256 is Nyquist.
                double w = Math.PI * k / (bins - 1);
                // Expanding A(e^jw) = 1 − 0.9e^(−jw) + 0.4e^(−2jw) with e^(−jw) = cos w − j sin w
                // gives these real and imaginary parts.
                double re = 1 - 0.9 * Math.Cos(w) + 0.4 * Math.Cos(2 * w), im = 0.9 * Math.Sin(w) - 0.4 * Math.Sin(2 * w);
                // At w = 0, A = 1 − 0.9 + 0.4 = 0.5, so magnitude[0] = 2.
                magnitude[k] = (float)(1 / Math.Sqrt(re * re + im * im));
            }

            // Order 4 for a two-pole filter: the fit must return the true coefficients and a zero
            // in the unused slot.
            float[] coefficients = LpcBuffer.ComputeLpc(magnitude, 4, true);

            Assert.Equal(new[] { 1f, -0.9f, 0.4f, 0f }, coefficients, new Tolerance(1e-3f));
        }

        [Fact]
        public void FrameAverageLeavesOutTheTrailingPartialFrame()
        {
            // Two whole frames of ones, then one sample of a third frame.
            float[] frame = BufferHelpers.ExtractFrame(new[] { 1f, 1f, 1f, 1f, 5f }, 2);

            // Frame length 2 averages [1,1] and [1,1] into [1,1]; counting the lone trailing 5
            // would move the first element off 1.
            Assert.Equal(new[] { 1f, 1f }, frame);
        }

        [Fact]
        public void SmootherAtNyquistTakesTheLastSample()
        {
            CepstralSmoother smoother = new CepstralSmoother(new SampledSignal(new[] { 1f, 2f, 4f, 8f }, 48000f));

            // Four samples at 48 kHz, and 24000 Hz is half the rate, so the smoother returns the
            // last sample, 8.
            Assert.Equal(new[] { 8f }, smoother.Evaluate(new[] { 24000f }, 0f));
        }

        [Fact]
        public void InterpolatorAtDcGivesTheFirstSample()
        {
            FrequencyInterpolator interpolator = new FrequencyInterpolator(new SampledSignal(new[] { 2f, 2f, 4f, 8f }, 48000f));

            // The four samples span 0 to 24 kHz at 8 kHz apart, so 0 Hz falls on the first sample,
            // 2, and 16000 Hz falls on the third, 4.
            float[] values = interpolator.Evaluate(new[] { 0f, 16000f }, 0f);

            Assert.Equal(new[] { 2f, 4f }, values, new Tolerance(1e-4f));
        }

        private sealed class Tolerance : System.Collections.Generic.IEqualityComparer<float>
        {
            private readonly float limit;

            public Tolerance(float limit)
            {
                this.limit = limit;
            }

            public bool Equals(float x, float y)
            {
                // The bound is inclusive: a difference exactly equal to limit still counts as
                // equal.
                return Math.Abs(x - y) <= limit;
            }

            public int GetHashCode(float value)
            {
                // Every value hashes alike, so a hash-based comparison falls back to Equals;
                // values within the limit could otherwise hash apart.
                return 0;
            }
        }
    }
}
