// Stand-in for WPF's PresentationFramework (absent on Mono). Holds only the members the project calls.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
