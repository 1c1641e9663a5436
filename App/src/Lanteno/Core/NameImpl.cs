/*
 * Holds a data-contract name that never stores null. Each change raises a changing notification
 * carrying the new value before it is stored, and a changed notification after. If a handler
 * throws, the old value is restored, both notifications are raised again, and the exception is
 * rethrown.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using App;

namespace Lanteno.Core
{
    [DataContract]
    public class NameImpl
        : NotifyPropertyChangingBase, INamedItem, INotifyPropertyChanged, INotifyPropertyChanging
    {

        [DataMember(Name = "Name") ]
        protected string _name = "";

        public NameImpl()
        {
        }
        public string Name
        {
            get { return _name; }
            set
            {
                string iname = value ?? "";


                // string.Equals is ordinal and case-sensitive, so assigning identical text raises
                // nothing.
                if (iname.Equals(_name) != true)
                {
                    // The old value is kept so the catch block can restore it.
                    string old = _name;
                    try
                    {
                        RaisePropertyChanging("Name", iname);
                        _name = iname;
                        OnPropertyChanged(() => Name);
                    }
                    catch (Exception ex)
                    {
                        RaisePropertyChanging("Name", old);
                        _name = old;
                        OnPropertyChanged(() => Name);
                        throw ex;
                    }
                }
            }
        }
    }
}
