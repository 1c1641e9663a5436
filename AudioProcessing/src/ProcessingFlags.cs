/*
 * Internal single-bit values 1, 2, 4 and 8; Flag2 is implicit.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	internal enum ProcessingFlags
	{
		Flag1 = 1,
		Flag2,
		Flag4 = 4,
		Flag8 = 8
	}
}
