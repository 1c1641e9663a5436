using System;
using Lanteno.HardwareApi;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Support.Runtime;

//
//The NamedData class adds Note, timeStamp and Name to the data value that it stores.
//

namespace Lanteno.DataStore
{
    [DataContract]
    public class NamedData<T> : NamedData, ITypedData<T>, INamedData
    {
        public NamedData(T data, String name)  : base(data, name) { }

        static NamedData()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        public T TypedData
        {
            // Throws InvalidCastException if Data holds something other than a T; null passes for
            // reference types.
            get { return ((T)Data); }
        }
    }
}
