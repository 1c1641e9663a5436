/*
 * Produces strings from a CalibrationController and an integer id, optionally with extra text, and
 * builds a table from a count, indices, locations and named values.
 */
using System.Collections.Generic;
using Lanteno.MultEQ4;

namespace Calibration;

public interface IMessageFormatter
{
    string FormatMessage(CalibrationController controller, int id);

    string FormatMessage(CalibrationController controller, string text, int id);

    string FormatTable(int count, int[] indices, ChannelLocation[] locations, IDictionary<string, object> values, string text, int id);
}
