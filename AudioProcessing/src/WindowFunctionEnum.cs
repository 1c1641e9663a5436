/*
 * Five members, Function0 through Function4, with default values 0 to 4.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum WindowFunction
	{
		Function0,
		Function1,
		Function2,
		Function3,
		Function4
	}
}
