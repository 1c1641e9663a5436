// The program (App.Calibration) reaches the controller's internal members through its screens' context (see
// README, UI notes); the tests drive the engine through them as those screens do.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("App.Calibration")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Lanteno.Tests")]
