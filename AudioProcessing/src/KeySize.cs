/*
 * Members carry their bit counts directly: 128, 192 and 256.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum KeySize
	{
		Bits128 = 128,
		Bits192 = 192,
		Bits256 = 256
	}
}
