using System;
using App;

namespace Lanteno.DataStore
{
    /// <summary>
    /// A stored data value with its name, note and time of creation.
    /// </summary>
    public interface INamedData : INamedItem
    {
        Object Data { get; }

        String Note { get; set; }

        DateTime TimeCreated { get; }
    }

    /// <summary>
    /// A stored data value of a known type.
    /// </summary>
    public interface ITypedData<out T>
    {
        T TypedData { get; }
    }
}
