using System.Runtime.CompilerServices;

// The calibration engine builds clusters and cluster sets through their internal constructors.
[assembly: InternalsVisibleTo("Calibration")]
[assembly: InternalsVisibleTo("Lanteno.Tests")]
