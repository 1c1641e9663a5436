/*
 * Declares an assembly-level attribute, allowed once, that ignores its string argument.
 */
namespace AudioProcessing
{
    using System.Reflection;
    using System;
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str) { }
    }
}
