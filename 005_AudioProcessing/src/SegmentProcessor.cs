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

/// <summary>
/// Writes output[offset..offset+count) as the line through (startX, startY) and (endX, endY),
/// evaluated at input. Equal startX and endX make the slope infinite or NaN.
/// </summary>
public override unsafe void InterpolateSegment(float[] input, int offset, int count, float startX, float endX, float startY, float endY, float[] output)
{
var slope = ((endY - startY) / (endX - startX));
fixed (float* inputPtr = input, outputPtr = output)
{
// Fills the intercept first; the next call adds slope·x on top of it, so the order matters.
IppLibrary.ce820b74059b4d7e1b1210919d30974d2((startY - (slope * startX)), ((outputPtr + offset)), count);
IppLibrary.c7dd9bf9fb48803226e555e6c8a437c66(inputPtr + offset, slope, (outputPtr + offset), count);
}
}
}
}
