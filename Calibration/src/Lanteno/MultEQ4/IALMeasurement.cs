/*
 * Measurement hardware contract: initialize or reinitialize, pick an input channel, query sample
 * rate, system delay and response length, read ADC lineup, preamp and bypass figures, and
 * optionally set an external delay.
 */
namespace Lanteno.MultEQ4;

public interface IALMeasurement
{
    bool Initialize(bool reinitializeDetection);

    bool Reinitialize();

    int SetInputChannel(int channel);

    int GetSampleRate();

    int GetSystemDelay();

    int GetResponseLength();

    void SetStatusService(StatusService statusService);

    bool SupportsExternalDelay();

    void SetExternalDelay(int delay);

    int GetExternalDelay();

    float GetADCLineup();

    bool HasSeparateMicInput();

    float GetPreampGainFrom30dB();

    float GetBypassCut();
}
