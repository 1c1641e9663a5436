/*
 * Five members, Shape0 through Shape4, with default values 0 to 4.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum CurveShape
	{
		Shape0,
		Shape1,
		Shape2,
		Shape3,
		Shape4
	}
}
