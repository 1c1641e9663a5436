namespace AudioProcessing
{
public class SweepGenerator
{
static SweepGenerator()
{
Lanteno.Security.SignatureVerification.VerifyCaller();
}

/// <summary>
/// Linear sweep: phase(t) = 2π·f0·t + π·k·t², k = (f1 − f0)/duration. Duration uses length − 1 so
/// the last sample lands exactly at f1; a length of 1 divides by zero.
/// </summary>
public static unsafe float[] GenerateSweep(float startFrequency, float endFrequency, int length, float samplingRate, float amplitude)
{
// Example: 48001 samples at 48000 Hz give a duration of 1 s.
var duration = ((length - 1) / samplingRate);
var sweepRate = ((endFrequency - startFrequency) / duration);
var signal = (new float[length]);
var phase = (new float[length]);
fixed (float* signalPtr = signal, phasePtr = phase)
{
IppLibrary.cfcf37c2ad03d9dd197740c6d31cb41e0(signalPtr, length, 0f, 1f);
IppLibrary.c42c88256ae572f933d97067a63773b63(samplingRate, signalPtr, length);
IppLibrary.ce820b74059b4d7e1b1210919d30974d2(((float)((6.283185307179586 * startFrequency))), phasePtr, length);
IppLibrary.c7dd9bf9fb48803226e555e6c8a437c66(signalPtr, ((float)((3.141592653589793 * sweepRate))), phasePtr, length);
IppLibrary.c8b4531ac5fa8d9f4c0a0c3ede5a24b38(signalPtr, phasePtr, length);
IppvmNative.ippsSin_32f_A24(phasePtr, signalPtr, length);
IppLibrary.cb8903c0ef21d9bd2e4d525880ca311a5(amplitude, signalPtr, length);
}
return signal;
}
}
}
