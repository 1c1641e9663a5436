/*
 * Single member, Default, with the value 0, the enum's zero value.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum FormatVersion
	{
		Default
	}
}
