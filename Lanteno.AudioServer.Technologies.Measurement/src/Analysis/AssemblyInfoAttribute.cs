/*
 * Declares an internal attribute whose constructor takes one string and discards it.
 */
using System;

namespace Analysis {
	internal class AssemblyInfoAttribute : Attribute
	{
	  public AssemblyInfoAttribute(string str) { }
	}
}
