/*
 * Two members, Order0 and Order1, with default values 0 and 1.
 */
using System.Runtime.CompilerServices;
using Lanteno.Core;

namespace AudioProcessing
{
	public enum StorageOrder
	{
		Order0,
		Order1
	}
}
