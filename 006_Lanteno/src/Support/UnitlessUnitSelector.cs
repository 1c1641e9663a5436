using System.Collections.Generic;
using System.Runtime.Serialization;
using Lanteno.Core;

namespace Support
{
    /// <summary>
    /// The unit selector of a quantity that has no unit: its one unit is Unset, and values pass
    /// through unchanged.
    /// </summary>
    [DataContract]
    public class UnitlessUnitSelector<T> : NotifyPropertyChangedBase, IUnitSelector<T, Placeholder2>
    {
        [DataMember(Name = "SelectedUnit")]
        private Placeholder2 _selectedUnit;

        public UnitlessUnitSelector()
        {
        }

        public IEnumerable<Placeholder2> AllUnits
        {
            get { return new Placeholder2[] { Placeholder2.Unset }; }
        }

        public Placeholder2 SelectedUnit
        {
            get { return _selectedUnit; }
            set
            {
                if (_selectedUnit != value)
                {
                    _selectedUnit = value;
                    RaisePropertyChanged("SelectedUnit");
                }
            }
        }

        public T Resolve(T value, Placeholder2 unit)
        {
            return value;
        }

        public T Resolve(T value, Placeholder2 fromUnit, Placeholder2 toUnit)
        {
            return value;
        }
    }
}
