/*
 * Three members, Mode0 through Mode2, with default values 0 to 2.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum PhaseMode
	{
		Mode0,
		Mode1,
		Mode2
	}
}
