/*
 * Internal measurement contract with read-only status values, a settable channel index,
 * bool-returning enable and validate calls, and a status-service hook.
 */
namespace Calibration;

internal interface IMeasurementCore
{
    float NoiseFloor { get; }
    float SignalLevel { get; }
    int ChannelIndex { get; set; }
    bool IsReady { get; }
    bool TrySetEnabled(bool enabled);
    float Gain { get; }
    bool Validate();
    int SampleCount { get; }
    int RetryCount { get; }
    void SetStatusService(global::Lanteno.MultEQ4.StatusService statusService);
    bool IsConnected { get; }
    int LastErrorCode { get; }
}
