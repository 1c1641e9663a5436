// The tests drive the engine through its internal members, as the screens of App.Calibration do.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Lanteno.Tests")]
