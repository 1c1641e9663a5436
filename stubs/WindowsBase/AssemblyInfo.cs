// Stand-in for WPF's WindowsBase (Mono leaves its weak-event managers and Dispatcher unimplemented).
// Holds only the types and members that the project's code calls.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
