/*
 * Holds a data-contract-serialized item name and raises changing/changed notifications around each
 * actual change, putting the old name back if that sequence throws.
 */
namespace Lanteno.HardwareApi
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using Support;

    using App;
    [DataContract]
    public class NameBase : NotifyPropertyChangingImpl, INamedItem
    {
        /// <summary>
        /// Serialized under the member name "Name"; starts as an empty string.
        /// </summary>
        [DataMember(Name = "Name")]
        protected string _name = "";

        public NameBase()
        {
        }

        public virtual string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Null is stored as empty, so assigning null to an already empty name raises no
                // events.
                string valueIfNull = (value ?? "");
                if (!valueIfNull.Equals(_name))
                {
                    string oldValue = _name;
                    try
                    {
                        OnPropertyChanging(ResourceStrings.GetString(2524), valueIfNull);
                        _name = valueIfNull;
                        OnPropertyChanged(() => Name);
                    }
                    catch (Exception e)
                    {
                        // On failure the previous name is restored with its own changing/changed
                        // pair before rethrowing.
                        OnPropertyChanging(ResourceStrings.GetString(2524), oldValue);
                        _name = oldValue;
                        OnPropertyChanged(() => Name);
                        throw e;
                    }
                }
            }
        }
    }
}
