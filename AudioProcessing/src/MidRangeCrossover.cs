using Lanteno.Dsp2;

namespace AudioProcessing
{
public class MidRangeCrossover:CompositeFunction
{
static MidRangeCrossover()
{
Lanteno.Security.SignatureVerification.VerifyCaller();
}

/// <summary>
/// Mid-range band: a third-order pair of cutoffs at 500 Hz and 2 kHz.
/// </summary>
public MidRangeCrossover():base(new ICurveFilter[]{new ConfigurableIir(500f, 3, Polarity.Positive), new ConfigurableIir(2000f, 3, Polarity.Negative)})
{
}
}
}
