using System.Runtime.CompilerServices;

// The plug-in and the calibration engine read the measurement set's internal members.
[assembly: InternalsVisibleTo("Lanteno.MeasurementCalculationPlugin")]
[assembly: InternalsVisibleTo("Calibration")]
[assembly: InternalsVisibleTo("Lanteno.Tests")]
