/*
 * Units for delay values. NONE comes first, so it is the default (0).
 */
namespace Lanteno.MultEQ4;

public enum DelayUnit
{
    NONE,
    FEET,
    SAMPLES48K,
    MILLISECONDS,
    METERS,
    CENTIMETERS
}
