namespace Calibration
{
    /// <summary>
    /// Marks a signal whose samples are the taps of a correction filter (BoostCutFilter).
    /// </summary>
    internal interface IFilterSource
    {
    }
}
