using System.Runtime.Serialization;
using App;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// A value collection of any data-change notifiers.
    /// </summary>
    [DataContract]
    public class ValueCollection : ValueCollection<IDataChangeNotifier>
    {
        public ValueCollection()
        {
        }

        /// <summary>
        /// The copy holds clones of the source's items, so it can be changed on its own.
        /// </summary>
        public ValueCollection(ValueCollection other)
        {
            foreach (IDataChangeNotifier item in other)
            {
                Add((IDataChangeNotifier)item.DeepClone());
            }
        }
    }
}
