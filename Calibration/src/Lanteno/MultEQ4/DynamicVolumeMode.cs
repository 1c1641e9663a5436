/*
 * Off is 0, so an uninitialized value reads as Off.
 */
namespace Lanteno.MultEQ4;

public enum DynamicVolumeMode
{
    Off,
    On,
    Light,
    Medium,
    Heavy
}
