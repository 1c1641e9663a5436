/*
 * Passes two ConfigurableIir stages, at 20 and 80 with opposite polarities, to CompositeFunction
 * as one fixed set.
 */
using Lanteno.Dsp2;

namespace AudioProcessing
{
public class BassCrossover:CompositeFunction
{
static BassCrossover()
{
Lanteno.Security.SignatureVerification.VerifyCaller();
}

public BassCrossover():base(new ICurveFilter[]{new ConfigurableIir(20f, 3, Polarity.Positive), new ConfigurableIir(80f, 3, Polarity.Negative)})
{
}
}
}
