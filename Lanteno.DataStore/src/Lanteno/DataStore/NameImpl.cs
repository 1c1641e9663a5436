/*
 * Gives an item a serialized name that is checked for null and blank text at construction and that
 * raises changing and changed notifications when it is set to a different value.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Lanteno.HardwareApi;
using Support.Runtime;
using App;


namespace Lanteno.DataStore
{
    // impliments the INamedItem interface
    [DataContract]
    public class NameImpl : NotifyPropertyChangingImpl, INamedItem
    {
        [DataMember(Name ="Name")]
        private String _name;

        public NameImpl(String name)
        {
            if (null == name) { throw new ArgumentNullException("name must not be null"); }
            // Trimming first rejects names made only of spaces as well as the empty name.
            if (name.Trim().Equals(String.Empty)) { throw new ArgumentException("Name must not be empty or contain all spaces"); }

            _name = name;
        }

        /// <summary>
        /// Runs the caller signature check once, before the type is first used.
        /// </summary>
        static NameImpl()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }


        public String Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Assigning the same name does nothing; a different name raises OnPropertyChanging
                // with the new value, stores it, then raises OnPropertyChanged.
                if (!value.Equals(_name))
                {
                    OnPropertyChanging("Name", value);
                    _name = value;
                    OnPropertyChanged(() => Name);
                }
            }
        }


    }
}
