/*
 * Per channel, speaker type and level, it returns jagged float curves and boolean flags.
 */
using Lanteno.MultEQ4;

namespace Calibration;

public interface ILoudspeakerAnalyzer
{
    float[][] ComputeCurves(int channel, VSpeakerType speakerType, float level);
    bool[] GetMaskFlags(int channel, VSpeakerType speakerType, float level);
}
