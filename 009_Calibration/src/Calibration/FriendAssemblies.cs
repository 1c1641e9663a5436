// The program (013) reaches the controller's internal members through its screens' context; see
// README (UI notes).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("App.Calibration")]
