/*
 * Holds a value of T together with IsEnabled and IsEditable flags, raising PropertyChanged for
 * each change and DataChanged too when Value changes. Writes to Value are rejected while the
 * parameter is not editable, and setting the current value again raises nothing. Equality is
 * reference identity. Cloning reflects over the runtime type for a constructor that takes that
 * same type, so derived classes such as EnumParameter supply their own copy constructor.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Support;

using App;
namespace Lanteno.HardwareApi
{
    [DataContract]
    public class Parameter<T> : NotifyValueChangedImpl, IParameter<T>, IEquatable<Parameter<T>>, IDeepCloneable, ICloneable
        where T : struct, IComparable
    {
        [DataMember(Name = "Value")]
        private T _value;
        [DataMember(Name = "IsEnabled")]
        private bool _isEnabled;
        [DataMember(Name = "IsEditable")]
        private bool _isEditable;

        /// <summary>
        /// Value starts at default(T); the parameter is editable and enabled.
        /// </summary>
        public Parameter()
        {
            _isEditable = true;
            _isEnabled = true;
        }
        public Parameter(T initialValue)
            : this(initialValue, true)
        {
        }

        public Parameter(T initialValue, bool isEditable)
        {
            _value = initialValue;
            _isEditable = isEditable;
            _isEnabled = true;
        }

        /// <summary>
        /// The copy takes only the value: it is always editable and enabled, whatever the source's
        /// flags are.
        /// </summary>
        public Parameter(Parameter<T> other)
            : this(other.Value, true)
        {
        }

        public virtual T Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (!IsEditable)
                {
                    throw new NotSupportedException("This parameter is not editable.");
                }
                // Comparison goes through IComparable, so assigning an equal value raises no
                // events.
                if (value.CompareTo(_value) != 0)
                {
                    _value = value;
                    OnPropertyChanged(() => Value);
                    // DataChanged is raised with no old value and no args, after PropertyChanged.
                    this.RaiseValueChanged();
                }
            }
        }

        public virtual bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(() => IsEnabled);
                }
            }
        }

        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    OnPropertyChanged(() => IsEditable);
                }
            }
        }

        #region object overrides
        public bool Equals(Parameter<T> other)
        {
            if (other == null)
            {
                return false;
            }

            // Two distinct parameters holding the same value are never equal; this matches the
            // identity-based GetHashCode below and the list lookups in DefaultDataManager.
            return Object.ReferenceEquals(this, other);
        }

        public override bool Equals(object obj)
        {
            Parameter<T> other = obj as Parameter<T>;
            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }

        public override int GetHashCode() // object
        {
            return base.GetHashCode();
        }
        #endregion object overrides
        #region IDeepCloneable
        public virtual bool CanClone
        {
            get
            {
                Type t = this.GetType();
                // The constructor must take this object's own runtime type, so the result depends
                // on the derived class, not on Parameter<T>.
                ConstructorInfo cons = t.GetConstructor(new Type[] { t });
                return cons != null;
            }
        }

        public virtual object Clone()
        {
            Type t = this.GetType();
            if (!CanClone)
            {
                throw new NotSupportedException(string.Format("Type \"{0}\" has no clone constructor", t.Name));
            }
            // This is ok because CanClone confirms that a Clone constructor exists.
            ConstructorInfo cons = t.GetConstructor(new Type[] { t });
            // The new object is built from this instance through the copy constructor found by
            // CanClone.
            return cons.Invoke(new object[] { this });
        }
        #endregion IDeepCloneable
    }
}
