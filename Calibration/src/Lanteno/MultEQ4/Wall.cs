/*
 * Models one room surface for absorption. SetProperties stores a surface type, a treatment type
 * and a coverage percentage, and GetAbsorption blends the matching coefficients from two lookup
 * tables by coverage and then scales the result by area.
 */
namespace Lanteno.MultEQ4;

using System;
using Lanteno.Security;

[Serializable()]
public class Wall
{
    /// <summary>
    /// Surface coefficients, indexed by surfaceType 0 to 6; any other index throws.
    /// </summary>
    private float[] absorptionMap;
    /// <summary>
    /// Treatment coefficients, indexed by treatmentType 0 to 2.
    /// </summary>
    private float[] treatmentMap;

    private enum SurfaceType
    {
        Surface0 = 0,
        Surface1 = 1,
        Surface2 = 2,
        Surface3 = 3,
        Surface4 = 4,
        Surface5 = 5,
        Surface6 = 6,
    }

    private enum TreatmentKind
    {
        None = 0,
        Treatment1 = 1,
        Treatment2 = 2,
    };

    public int surfaceType, treatmentType, treatmentCoverage, lowFrequencyTrap;
    public Wall()
    {
        // Initializing the absorption maps.
        absorptionMap = new float[] { 0.1f, 0.1f, 0.2f, 0.05f, 0.1f, 0.2f, 0.1f };
        treatmentMap = new float[] { 0.1f, 0.3f, 0.7f };
    }

    public void SetProperties(int surfaceType,
                    int treatmentType, int treatmentCoverage,
                    int lowFrequencyTrap)
    {
        this.surfaceType = surfaceType;
        this.treatmentType = treatmentType;
        this.treatmentCoverage = treatmentCoverage;
        this.lowFrequencyTrap = lowFrequencyTrap;

        if (treatmentType == (int)TreatmentKind.None)
        {
            this.treatmentCoverage = 0;
        }

        return;
    }

    public float GetAbsorption(float sq_meters)
    {
        float totalAbsorption = 0;
        // Example: surface 1 (0.1), treatment 2 (0.7) and 50% coverage give 0.5×0.7 + 0.5×0.1 =
        // 0.4, and with sq_meters 100 the result is 0.4 × 9.29 = 3.716.
        if ((treatmentType != (int)TreatmentKind.None) &&
            (treatmentCoverage > 0))
        {
            // some portion covered in treatment
            totalAbsorption += (treatmentCoverage / 100f) *
                            treatmentMap[treatmentType];

            // rest not covered in treatment
            totalAbsorption += (100 - treatmentCoverage) / 100f *
                            absorptionMap[surfaceType];
        }
        else
        {
            // With no treatment or zero coverage, the bare surface coefficient is used.
            totalAbsorption += absorptionMap[surfaceType];
        }

        totalAbsorption *= sq_meters * 0.0929f;

        return totalAbsorption;
    }
    /// <summary>
    /// Calls VerifyCaller once, before the first instance is created or any static member is
    /// accessed.
    /// </summary>
    static Wall()
    {
        SignatureVerification.VerifyCaller();
    }
}
