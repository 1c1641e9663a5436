/*
 * Single-bit values for eight channels; Channel2 implicitly equals 2, following Channel1.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum ChannelMask
	{
		Channel1 = 1,
		Channel2,
		Channel3 = 4,
		Channel4 = 8,
		Channel5 = 16,
		Channel6 = 32,
		Channel7 = 64,
		Channel8 = 128
	}
}
