/*
 * Symmetric has value 0, the enum default; Asymmetric has value 1.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum SymmetryMode
	{
		Symmetric,
		Asymmetric
	}
}
