// The tests drive the wizard through the screens' context, whose members are internal.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Lanteno.Tests")]
