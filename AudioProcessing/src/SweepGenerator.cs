/*
 * Generates a linear chirp whose phase is 2π·f0·t + π·k·t², then takes the sine and scales it by
 * amplitude.
 */
namespace AudioProcessing
{
public class SweepGenerator
{
static SweepGenerator()
{
Lanteno.Security.SignatureVerification.VerifyCaller();
}

public static unsafe float[] GenerateSweep(float startFrequency, float endFrequency, int length, float samplingRate, float amplitude)
{
// Duration spans length-1 samples, so the last sample reaches frequency f1. For example, length
// 48001 at 48000 gives 1 s, and a sweep from 20 to 20020 gives k = 20000 per second.
var duration = ((length - 1) / samplingRate);
var sweepRate = ((endFrequency - startFrequency) / duration);
var signal = (new float[length]);
var phase = (new float[length]);
fixed (float* signalPtr = signal, phasePtr = phase)
{
// signal first holds the time n/fs and is then overwritten by the sine output.
IppLibrary.ippsVectorSlope_32f(signalPtr, length, 0f, 1f);
IppLibrary.ippsDivC_32f_I(samplingRate, signalPtr, length);
IppLibrary.ippsSet_32f(((float)((6.283185307179586 * startFrequency))), phasePtr, length);
IppLibrary.ippsAddProductC_32f(signalPtr, ((float)((3.141592653589793 * sweepRate))), phasePtr, length);
IppLibrary.ippsMul_32f_I(signalPtr, phasePtr, length);
IppvmNative.ippsSin_32f_A24(phasePtr, signalPtr, length);
IppLibrary.ippsMulC_32f_I(amplitude, signalPtr, length);
}
return signal;
}
}
}
