/*
 * Twelve members, Position0 through Position11, with default values 0 to 11.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum ChannelPosition
	{
		Position0,
		Position1,
		Position2,
		Position3,
		Position4,
		Position5,
		Position6,
		Position7,
		Position8,
		Position9,
		Position10,
		Position11
	}
}
