using System.Collections.Generic;
using System.ComponentModel;
using Support;

namespace Calibration
{
    /// <summary>
    /// The unit of the trim range: trims are relative levels in decibels.
    /// </summary>
    internal enum DecibelUnit
    {
        Decibel
    }

    /// <summary>
    /// The unit selector of a trim range. Decibels are the only unit, so a value resolves to itself.
    /// </summary>
    internal class DecibelUnitSelector : IUnitSelector<float, DecibelUnit>
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public IEnumerable<DecibelUnit> AllUnits
        {
            get { return new[] { DecibelUnit.Decibel }; }
        }

        public DecibelUnit SelectedUnit
        {
            get { return DecibelUnit.Decibel; }
            set { }
        }

        public float Resolve(float value, DecibelUnit unit)
        {
            return value;
        }

        public float Resolve(float value, DecibelUnit fromUnit, DecibelUnit toUnit)
        {
            return value;
        }
    }
}
