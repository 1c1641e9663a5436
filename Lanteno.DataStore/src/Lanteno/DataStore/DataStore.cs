/*
 * Name-keyed collection of NamedData items, serialized as a collection contract, whose type
 * initializer runs a caller signature check first.
 */
using Lanteno.Core;
using Support.Runtime;

namespace Lanteno.DataStore
{
    // storage for any datastoreables.
    [System.Runtime.Serialization.CollectionDataContract]
    public class DataStore : NameKeyedCollection<NamedData>
    {
        static DataStore()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
