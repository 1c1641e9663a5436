/*
 * Fills an output segment with the straight line through two given points, evaluated at each input
 * value.
 */
namespace AudioProcessing
{
public class SegmentProcessor:ResponseCurve
{
static SegmentProcessor()
{
Lanteno.Security.SignatureVerification.VerifyCaller();
}

public SegmentProcessor(Lanteno.Dsp2.PointCollection points):base(points)

{
}

public SegmentProcessor(ISignal<float> signal):base(signal)

{
}

public override unsafe void InterpolateSegment(float[] input, int offset, int count, float startX, float endX, float startY, float endY, float[] output)
{
// For example, points (0,1) and (2,5) give slope 2 and intercept 1, so x=1 maps to 3. Equal x
// values give an infinite or NaN slope.
var slope = ((endY - startY) / (endX - startX));
fixed (float* inputPtr = input, outputPtr = output)
{
IppLibrary.ippsSet_32f((startY - (slope * startX)), ((outputPtr + offset)), count);
IppLibrary.ippsAddProductC_32f(inputPtr + offset, slope, (outputPtr + offset), count);
}
}
}
}
