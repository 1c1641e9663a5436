/*
 * Converts a FIR filter's taps to a new sample rate with an FFT-based resampler, then writes the
 * new taps, design length and rate back onto the filter.
 */
namespace Calibration {
	public class FilterResampler {
		public FilterResampler() {
		}

		static FilterResampler() {
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}

		internal static float[] ResampleTaps(Lanteno.MultEQ4.FIRFilter filter, int sampleRate) {
			// The FFT length is the tap count scaled by the rate ratio and truncated (1000 taps
			// from 48000 to 44100 Hz gives 918), then passed to NextPowerOfTwo.
			int c = AudioMath.NextPowerOfTwo((int) ((float) filter.taps.Length * sampleRate / filter.sampleRate));
			return AudioProcessing.ResampledBuffer.ResampleWithFft(filter.taps, filter.sampleRate, sampleRate, c, 1f);
		}

		internal static void ApplyResampledFilter
			(Lanteno.MultEQ4.FIRFilter filter, int sampleRate, int designLength) {
			// ResampleTaps reads filter.sampleRate as the source rate, so the taps must be
			// replaced before sampleRate is overwritten.
			filter.taps = ResampleTaps(filter, sampleRate);
			filter.designLength = designLength;
			filter.sampleRate = sampleRate;
		}
	}
}
