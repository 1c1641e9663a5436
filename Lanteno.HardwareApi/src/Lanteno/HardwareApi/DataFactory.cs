using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// Describes how new data objects of one type are made: the type and the arguments its
    /// constructor is called with.
    /// </summary>
    [DataContract]
    public class DataFactory
    {
        [DataMember(Name = "ObjectType")]
        private Type _objectType;

        [DataMember(Name = "Arguments")]
        private List<object> _arguments;

        [DataMember(Name = "DispatchEventViaProtogenx")]
        private bool _dispatchEventViaProtogenx;

        public DataFactory(Type objectType, object[] arguments, bool dispatchEventViaProtogenx)
        {
            if (objectType == null)
            {
                throw new ArgumentNullException("objectType");
            }
            _objectType = objectType;
            _arguments = new List<object>(arguments ?? new object[0]);
            _dispatchEventViaProtogenx = dispatchEventViaProtogenx;
        }

        /// <summary>
        /// The type of the objects made.
        /// </summary>
        public Type ObjectType
        {
            get { return _objectType; }
        }

        public bool DispatchEventViaProtogenx
        {
            get { return _dispatchEventViaProtogenx; }
        }

        /// <summary>
        /// Appends an argument for the constructor.
        /// </summary>
        public void AddArgument(object argument)
        {
            _arguments.Add(argument);
        }

        /// <summary>
        /// Makes a new object through the public constructor that takes the arguments.
        /// </summary>
        public object CreateNewDataObject()
        {
            return Activator.CreateInstance(_objectType, _arguments.ToArray());
        }
    }
}
