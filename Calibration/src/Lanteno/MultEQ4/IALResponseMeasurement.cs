/*
 * Adds zone setup and per-channel response calls. Both response calls can rewrite speakerType
 * through ref.
 */
namespace Lanteno.MultEQ4;

public interface IALResponseMeasurement : IALMeasurement
{
    void SetZoneConfig(int[] zoneConfig);

    int MeasureResponse(ref VSpeakerType speakerType, int channel, bool lastChannel);

    int GetResponse(ref VSpeakerType speakerType, float[] responseData, int channel);
}
