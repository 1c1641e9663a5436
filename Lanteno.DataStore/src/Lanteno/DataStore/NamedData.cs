/*
 * Wraps any data value with a name, an optional note and a creation time, all written as data
 * members under fixed names.
 */
using System;
using Lanteno.HardwareApi;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Support.Runtime;

//
//The NamedData class adds Note, timeStamp and Name to 
//the data value that it stores.
//

namespace Lanteno.DataStore
{
    [DataContract]
    public class NamedData : NameImpl, INamedData
    {
        [DataMember(Name ="Data")]
        private readonly Object _data;
        [DataMember(Name ="Note")]
        private String _note;
        /// <summary>
        /// Set to local time on construction; TimeCreated has no setter, so only deserialization
        /// replaces it with the stored value.
        /// </summary>
        [DataMember(Name="TimeCreated")]
        private DateTime _timeCreated = DateTime.Now;

        public NamedData(Object data, String name)
            : base(name)
        {
            // Data cannot change after construction and may be null here.
            _data = data;
        }

        static NamedData()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        public Object Data
        {
            get { return _data; }
        }

        public String Note
        {
            get { return _note; }
            // Unlike Name, Note raises its change notification on every set, even when the value
            // is unchanged.
            set { _note = value; OnPropertyChanged(() => Note); }
        }

        public DateTime TimeCreated
        {
            get { return _timeCreated; }
        }

    }
}
