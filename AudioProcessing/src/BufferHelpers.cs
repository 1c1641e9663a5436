/*
 * Removes a repeating frame pattern from a signal. ExtractFrame averages the full-length frames
 * that follow its start point, and Deinterleave subtracts that mean frame from each frame in
 * place.
 */
namespace AudioProcessing
{
public class BufferHelpers
{
static BufferHelpers()
{
Lanteno.Security.SignatureVerification.VerifyCaller();
}

public static SampledSignal ExtractFrame(SampledSignal signal, int frameLength)
{
return (new SampledSignal(ExtractFrame(signal.GetSamples(), frameLength, false), signal.SamplingRate));
}

public static unsafe float[] ExtractFrame(float[] samples, int frameLength, bool skipFirstFrame = false)
{
var frame = (new float[frameLength]);
var start = ((skipFirstFrame ? frameLength : 0));
// Offsets and counts are in bytes, hence the factor of 4 per float.
System.Buffer.BlockCopy(samples, ((start * 4)), frame, 0, ((frameLength * 4)));
fixed (float* framePtr = frame)
{
fixed (float* samplesPtr = samples)
{
for(var position = ((start + frameLength)); position + frameLength <= samples.Length; position += frameLength)
{
IppLibrary.ippsAdd_32f_I(samplesPtr + position, framePtr, frameLength);
}
// The divisor counts full frames, including the first. For example, 10 samples with frameLength 4
// and start 0 add one more frame, divide by 2 and drop the last 2 samples.
IppLibrary.ippsDivC_32f_I(((samples.Length - start) / frameLength), framePtr, frameLength);
}
}
return frame;
}

public static unsafe SampledSignal Deinterleave(ISignal<float> signal, int frameCount)
{
var samples = (signal.GetSamples());
// The mean can cover more frames than frameCount. For example, 11 samples with frameCount 4 give
// frameLength 2, so the mean covers 5 frames but is subtracted from only 4.
var frameLength = ((int)((signal.Length / frameCount)));
var frame = (ExtractFrame(samples, frameLength, false));
fixed (float* samplesPtr = samples, framePtr = frame)
{
for (var i = 0; i < frameCount; i++)
{
IppLibrary.ippsSub_32f_I(framePtr, samplesPtr + i * frameLength, frameLength);
}
}
return new SampledSignal(samples, signal.SamplingRate);
}
}
}
