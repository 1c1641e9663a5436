/*
 * Calibration math: EstimateGainOffset reduces a microphone's response curve to one value,
 * converts it to decibels through PressureToLevel and returns its distance from 85. The other
 * methods are standalone conversions, plus DesignFilters, which sizes a magnitude array before
 * building a minimum-phase spectrum from it.
 */
using System;
using AudioProcessing;
using Lanteno.Microphone;
namespace Calibration;
public static partial class AudioMath
{
    public static float EstimateGainOffset(LantenoMic mic, global::Lanteno.MultEQ4.VSpeakerType speakerType)
    {
        SmoothedCurve config = new SmoothedCurve(new ComplexToFloatFilter(new RealSpectrumTransform(mic.ResponseCurve, 16384)));
        // Only SUBWOOFER maps to the subwoofer role, and every other speaker type uses Speaker.
        SpeakerRole filterClass = ((speakerType != global::Lanteno.MultEQ4.VSpeakerType.SUBWOOFER) ? SpeakerRole.Speaker : SpeakerRole.Subwoofer);
        NormalizedValueSource levelMeter = new NormalizedValueSource(config, filterClass);
        float num = PressureToLevel(levelMeter.Value);
        // For example, a value of 1 gives about 85.3 dB, so the returned offset is about -0.3.
        return 85f - num;
    }
    private static float DecibelsToLinear(float decibels)
    {
        return (float)Math.Pow(10.0, decibels / 20f);
    }
    private static float PressureToLevel(float pascals)
    {
        float sensitivity = 1.5f;
        float num4 = sensitivity * DecibelsToLinear(-20f);
        float num5 = 8.148E-06f;
        // The factor is 1.5 × 0.1 / 8.148E-06 ≈ 18409, so the level is 20·log10(pascals × 18409).
        float num6 = num4 / num5;
        float num7 = pascals * num6;
        float result = LinearToDecibels(num7);
        return result;
    }
    public static int NextPowerOfTwo(int value)
    {
        // Negatives and values of 2^30 or more return 0. For any other value, i doubles until it
        // reaches the value, so 0 and 1 give 1 and 5 gives 8.
        if (value < 0 || value >= 1073741824)
        {
            return 0;
        }
        for (int i = 1; i < int.MaxValue; i <<= 1)
        {
            if (i >= value)
            {
                return i;
            }
        }
        return 0;
    }
    public static float LinearToDecibels(float linearAmplitude)
    {
        return (float)(20.0 * Math.Log10(linearAmplitude));
    }
    public static ComplexValue[] DesignFilters(float[] amplitudes)
    {
        return DesignFilters(amplitudes, amplitudes.Length);
    }
    /// <summary>
    /// The minimum-phase spectrum whose magnitudes are the first filterSize amplitudes (zero past
    /// the end of the array).
    /// </summary>
    public static ComplexValue[] DesignFilters(float[] amplitudes, int filterSize)
    {
        float[] magnitudes = new float[filterSize];
        // Math.Min keeps the copy inside both arrays, so amplitudes beyond filterSize are dropped.
        Array.Copy(amplitudes, magnitudes, Math.Min(filterSize, amplitudes.Length));
        ComplexValue[] spectrum = new ComplexValue[filterSize];
        ComplexBuffer.FillComplex(magnitudes, spectrum);
        return MinimumPhaseFilter.BuildMinimumPhase(spectrum, true);
    }
    public static float SamplesToMilliseconds(int samples, int sampleRate)
    {
        return samples * 1000f / sampleRate;
    }
}
