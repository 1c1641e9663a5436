/*
 * Any has value 0, and Core0 through Core4 take values 1 to 5.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum CpuAffinity
	{
		Any,
		Core0,
		Core1,
		Core2,
		Core3,
		Core4
	}
}
