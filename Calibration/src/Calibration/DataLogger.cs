using System.Diagnostics;

namespace Calibration
{
    /// <summary>
    /// Writes a named block of samples (an impulse or a filter) to the trace listeners, one value a
    /// line, for inspecting a calibration run.
    /// </summary>
    internal static class DataLogger
    {
        internal static void Log(string name, float[] values)
        {
            Trace.WriteLine(name);
            foreach (float value in values)
            {
                Trace.WriteLine(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
