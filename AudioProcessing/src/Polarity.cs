/*
 * Two members, State0 and State1, with default values 0 and 1.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum Polarity
	{
		State0,
		State1
	}
}
