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
    public class UnitlessUnitSelector<T> : NotifyPropertyChangedBase, IUnitSelector<T, NoUnit>
    {
        [DataMember(Name = "SelectedUnit")]
        private NoUnit _selectedUnit;

        public UnitlessUnitSelector()
        {
        }

        public IEnumerable<NoUnit> AllUnits
        {
            get { return new NoUnit[] { NoUnit.Unset }; }
        }

        public NoUnit SelectedUnit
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

        public T Resolve(T value, NoUnit unit)
        {
            return value;
        }

        public T Resolve(T value, NoUnit fromUnit, NoUnit toUnit)
        {
            return value;
        }
    }
}
