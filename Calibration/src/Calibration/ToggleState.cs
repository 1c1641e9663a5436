/*
 * A two-state switch. Disabled is 0, the default for an unset field.
 */
namespace Calibration;
public enum ToggleState
{
    Disabled = 0,
    Enabled = 1
}
