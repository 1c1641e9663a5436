/*
 * Type0 to Type6 use bits below 8, so Flag16–Flag128 never overlap them.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum FilterType
	{
		Type0,
		Type1,
		Type2,
		Type3,
		Type4,
		Type5,
		Type6,
		Flag16 = 16,
		Flag32 = 32,
		Flag64 = 64,
		Flag128 = 128
	}
}
