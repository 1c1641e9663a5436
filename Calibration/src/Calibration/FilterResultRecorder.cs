namespace Calibration
{
    /// <summary>
    /// Keeps the last curve evaluated for display (response, filter or target values), so that it
    /// can be read back after the call that produced it.
    /// </summary>
    internal static class FilterResultRecorder
    {
        internal static float[] LastValues { get; private set; }

        internal static void Record(float[] values)
        {
            LastValues = (float[])values.Clone();
        }
    }
}
