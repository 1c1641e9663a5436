/*
 * Extends IMultEQDevice with capability queries for saving and loading measurements, target curves
 * and filters, plus save formats, PEQ limits, maximum external delay and minimum positions.
 */
using System.Drawing.Imaging;

namespace Lanteno.MultEQ4;

public interface ILantenoMultEQDevice : IMultEQDevice
{
    bool SupportsSaveMeasurements();

    bool SupportsLoadMeasurements();

    bool SupportsLoadTargetCurve();

    bool SupportsDesignTargetCurve();

    bool SupportsSaveTargetCurve();

    SaveFormat[] GetSaveFormats();

    bool SupportsSaveFilters();

    bool SupportsAdvancedFilterOptions();

    bool ShowGraphFrequencyLines();

    PEQLimits[] GetPEQLimits();

    int GetMaximumExternalDelay();

    int GetMinimumPositions();
}
