/*
 * Single-bit flags that combine with bitwise OR, where None (0) means no option.
 */
using System;
namespace Lanteno.MultEQ4;

[Flags]
public enum FilterOptions
{
    None = 0,
    MidrangeComp = 1,
    HighFrequencyComp1 = 2,
    HighFrequencyComp2 = 4,
    Last = 8
}
