/*
 * Generates exponential-sweep signals as float arrays. DesignLogResponse builds repeating
 * normalized time ramps, one per period, and DesignLinearResponse builds a single ramp over its
 * whole length. Both feed ComputeLogSweep, which maps normalized time to a phase and takes its
 * sine. DesignDecimalResponse evaluates the same formula in decimal arithmetic without the modulo
 * steps.
 */
using Lanteno.Dsp2;

namespace AudioProcessing
{
public static class ResponseDesigner
{
public static unsafe float[] DesignLogResponse(float startFrequency, float endFrequency, double sweepLength, float samplingRate, int repetitions)
{
// sweepLength is measured at a 48000 reference rate, so duration is in seconds and periodLength
// rescales one sweep to samplingRate.
var duration = (sweepLength / 48000d);
var periodLength = (sweepLength * samplingRate / 48000d);
var totalLength = ((int)(System.Math.Floor((sweepLength * repetitions * samplingRate / 48000d))));
var output = (new double[totalLength]);
var result = (new float[totalLength]);
var phase = (new double[totalLength]);
// ln(fs/2/f0)/ln(f1/f0) is the normalized time at which the sweep reaches samplingRate/2. Samples
// past that point keep phase 0 and so output 0.
var activeLength = (periodLength * System.Math.Min(1d, (System.Math.Log((samplingRate / 2f / startFrequency)) / (System.Math.Log((endFrequency / startFrequency))))));
fixed (double* outputPtr = output, phasePtr = phase)
{
var offsetFraction = 1d;
var position = 0;
for (var i = 0; i < repetitions; i++)
{
// offsetFraction carries the fractional remainder, so non-integer periods tile without drift. For
// example, periodLength 2.5 starting at 1 gives step 2 with offset 0.5, then step 3 with offset 1
// again.
var step = ((int)System.Math.Floor(periodLength + 1 - offsetFraction));
var rampLength = ((int)System.Math.Floor(activeLength + 1 - offsetFraction));
IppLibrary.ippsVectorSlope_64f(phasePtr + position, rampLength, offsetFraction, 1);
offsetFraction = offsetFraction + step - periodLength;
position += step;
}
// Dividing by periodLength turns the ramp values into normalized time within each period.
IppLibrary.ippsDivC_64f_I(periodLength, phasePtr, totalLength);

ComputeLogSweep(startFrequency, endFrequency, duration, phasePtr, outputPtr, totalLength);
fixed (float* resultPtr = result)
{
IppLibrary.ippsConvert_64f32f(outputPtr, resultPtr, totalLength);
}
}
return result;
}

private static unsafe void ComputeLogSweep(double startFrequency, double endFrequency, double duration, double* phase, double* output, int length)
{
// Turns normalized time t into a cycle count f0·T·(e^{tL}−1)/L, where L = ln(f1/f0).
IppLibrary.ippsMulC_64f_I((System.Math.Log((endFrequency / startFrequency))), phase, length);
IppLibrary.ippsExp_64f_I(phase, length);
IppLibrary.ippsSubC_64f_I(1d, phase, length);
IppLibrary.ippsMulC_64f_I((1d / (System.Math.Log((endFrequency / startFrequency)))), phase, length);
// For integer n, frac(n·x) equals frac(n·frac(x)). Each branch therefore reduces the value before
// multiplying by whichever factor is whole, which keeps values small before the final reduction
// and the multiply by 2π.
if (((duration * startFrequency % 1d)) == 0)
{
IppvmNative.ippsModf_64f(phase, output, output, length);
IppLibrary.ippsMulC_64f(output, duration * startFrequency, phase, length);
}
else if (((duration % 1d)) == 0)
{
IppLibrary.ippsMulC_64f_I(startFrequency, phase, length);
IppvmNative.ippsModf_64f(phase, output, output, length);
IppLibrary.ippsMulC_64f(output, duration, phase, length);
}
else if (((startFrequency % 1d)) == 0)
{
IppLibrary.ippsMulC_64f_I(duration, phase, length);
IppvmNative.ippsModf_64f(phase, output, output, length);
IppLibrary.ippsMulC_64f(output, startFrequency, phase, length);
}
else
{
IppLibrary.ippsMulC_64f_I(duration * startFrequency, phase, length);
}
IppvmNative.ippsModf_64f(phase, output, output, length);
IppLibrary.ippsMulC_64f(output, 6.283185307179586, phase, length);
IppvmNative.ippsSin_64f_A53(phase, output, length);
}

public static unsafe float[] DesignLinearResponse(float startFrequency, float endFrequency, int length, float samplingRate, float amplitude)
{
var duration = ((double)length / (double)samplingRate);
var output = (new double[length]);
var result = (new float[length]);
var phase = (new double[length]);
fixed (double* outputPtr = output, phasePtr = phase)
{
IppLibrary.ippsVectorSlope_64f(phasePtr, length, 1d, 1d);
IppLibrary.ippsDivC_64f_I(length, phasePtr, length);
ComputeLogSweep(startFrequency, endFrequency, duration, phasePtr, outputPtr, length);
IppLibrary.ippsMulC_64f_I(((double)amplitude), outputPtr, length);
fixed (float* resultPtr = result)
{
IppLibrary.ippsConvert_64f32f(outputPtr, resultPtr, length);
}
}
return result;
}

public static float[] DesignDecimalResponse(float startFrequency, float endFrequency, int length, float samplingRate, float amplitude)
{
var result = (new float[length]);
var gain = (new decimal(((double)amplitude)));
var start = (new decimal(((double)startFrequency)));
var end = (new decimal(((double)endFrequency)));
var duration = (new decimal(((long)length)));
// decimal.Divide throws DivideByZeroException on zero, here for samplingRate and on the next
// division for startFrequency.
duration = (decimal.Divide(duration, new decimal(((double)samplingRate))));
var values = (new decimal[length]);
var logRatio = (DecimalMath.Log(decimal.Divide(end, start)));
for (var i = 0; i < length; i++)
{
// Positions run from 1/length up to exactly 1, matching the float ramp in DesignLinearResponse.
var position = new decimal(i + 1);
position = decimal.Divide(position, (decimal)length);
{
values[i] = (decimal.Subtract(DecimalMath.Exp(position * logRatio), 1));
};
values[i] = (decimal.Divide(values[i], logRatio));
values[i] = decimal.Multiply(values[i], start);
values[i] = decimal.Multiply(values[i], duration);
{values[i] = DecimalMath.Sin(values[i] * new decimal(2) * DecimalMath.Pi) * gain;};
result[i] = decimal.ToSingle(values[i]);
}
return result;
}
}
}
