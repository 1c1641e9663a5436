/*
 * Caches linear prediction coefficients derived from a dynamic source. BuildValues squares the
 * source samples, passes them through ComplexToRealTransform into the array it reads as
 * autocorrelation, and runs a Levinson recursion over that array. Setting LpcLength clears the
 * cache and raises a change notice, so the values are rebuilt at the new order.
 */
using Lanteno.Dsp2;

namespace AudioProcessing
{
public class LpcBuffer:CachedBufferBase<float, float>
,ISignal<float>
,IBufferDescriptor
,IChangeNotifier
{
static LpcBuffer()
{
Lanteno.Security.SignatureVerification.VerifyCaller();
}

private int lpcLength;

public int LpcLength
{
get
{

return lpcLength; }
set
{
lpcLength = value;
ClearCache();
RaiseBufferChanged();

}

}

public LpcBuffer(ISignal<float> source, int length):base(source)


{
// Only Dynamic sources are accepted, even though this buffer reports itself as Static.
if((source.BufferType != BufferKind.Dynamic))
{
throw (new System.ArgumentException(StringResources.GetString(3500)));
}

if((length < 1))
{
throw (new System.ArgumentOutOfRangeException(StringResources.GetString(3589), ((object)length), StringResources.GetString(3616)));
}

lpcLength = length;
}

protected override float[] BuildValues(ISignal<float> source)
{return (ComputeLpc(source.GetSamples(), lpcLength, source.IsEven));
}

public override BufferKind BufferType
{
get
{

return BufferKind.Static; }

}

public override bool IsEven
{
get
{

return lpcLength % 2 == 0; }

}

public override int Length
{
get
{

return LpcLength; }

}

public static float[] ComputeLpc(float[] samples, int order, bool isEven)
{
var coefficients = (new float[order]);
ComputeLpc(samples, coefficients, order, isEven);
return coefficients;
}

private static unsafe void ComputeLpc(float[] samples, float[] coefficients, int order, bool isEven)
{
if(((coefficients.Length < order)))
{throw (new System.ArgumentException(StringResources.GetString(3378)));}
var autocorrelation = (new float[ComplexToRealTransform.GetRealLength(samples.Length, isEven)]);
fixed (float* samplesPtr = samples)
{
// Squaring overwrites the array passed in.
IppLibrary.ippsSqr_32f_I(samplesPtr, samples.Length);
var spectrum = (new ComplexValue[samples.Length]);
fixed (ComplexValue* spectrumPtr = spectrum)
{
IppLibrary.ippsRealToCplx_32f(samplesPtr, null, ((FloatPair*)spectrumPtr), samples.Length);
ComplexToRealTransform.ToRealSamplesInto(spectrum, autocorrelation, isEven);
}
}
LevinsonRecursion(autocorrelation, coefficients, order);
}

public static unsafe void LevinsonRecursion(float[] autocorrelation, float[] coefficients, int length)
{
var order = (length - 1);
var previous = (new float[length]);
fixed (float* autocorrelationPtr = autocorrelation, coefficientsPtr = coefficients, previousPtr = previous)
{
var error = (autocorrelation[0]);
var predictor = coefficientsPtr + 1;
// The error is read from r[0] before the flip, which reverses the first length entries of the
// caller's array. For example, length 3 turns [r0,r1,r2] into [r2,r1,r0], so index order-i-1 reads
// r[i+1]. coefficients[0] stays 1, which leaves length-1 predictor terms.
IppLibrary.ippsFlip_32f_I(autocorrelationPtr, length);
coefficients[0] = 1;
for (var i = 0; i < order; i++)
{
float dot;
IppLibrary.ippsDotProd_32f(autocorrelationPtr + order - i, predictor, i, &dot);
dot = ((autocorrelation[order - i - 1] - dot));
// Throws once |dot| reaches the current error, because the next error would then be zero or
// negative.
if(((System.Math.Abs(dot) >= error)))
{throw (new System.Exception(StringResources.GetString(3453)));}
predictor[i] = ((dot / error));
error -= (dot * predictor[i]);
// Subtracts the reflection coefficient times the reversed earlier terms, which updates the
// lower-order predictor.
IppLibrary.ippsFlip_32f(predictor, previousPtr, i);
IppLibrary.ippsAddProductC_32f(previousPtr, -predictor[i], predictor, i);
}
// Negation makes the result read 1, -a1, -a2, and so on.
IppLibrary.ippsSubCRev_32f_I(0f, predictor, order);
}
}
}
}
