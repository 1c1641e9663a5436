/*
 * Extends IMeasurementCore with a write-only zone configuration and per-channel measure and read
 * calls that report a Win32Error.
 */
using Lanteno.MultEQ4;
namespace Calibration;

internal interface IMicrophoneControl : IMeasurementCore
{
    int[] ZoneConfig { set; }
    Win32Error MeasureChannel(ref VSpeakerType speakerType, int channel, bool lastChannel);
    Win32Error ReadResponse(ref VSpeakerType speakerType, float[] responseData, int channel);
}
