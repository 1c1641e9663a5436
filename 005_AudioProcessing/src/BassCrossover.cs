using Lanteno.Dsp2;

namespace AudioProcessing
{
public class BassCrossover:CompositeFunction
{
static BassCrossover()
{
Lanteno.Security.SignatureVerification.VerifyCaller();
}

/// <summary>
/// Bass band: a third-order pair of cutoffs at 20 Hz and 80 Hz.
/// </summary>
public BassCrossover():base(new ICurveFilter[]{new Cutoff(20f, 3, Cutoff.c7fa96514e6a48696a62a5c255fb2d0e0.c3de6523469aa402d8f8cb6e065e5cda7), new Cutoff(80f, 3, Cutoff.c7fa96514e6a48696a62a5c255fb2d0e0.c2cc7c786e9adad4e36574125c1da5161)})
{
}
}
}
