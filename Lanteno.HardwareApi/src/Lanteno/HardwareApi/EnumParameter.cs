/*
 * Exposes a Parameter whose value comes from a list of EnumParameterItem and keeps Value and
 * SelectedItem in step: setting Value finds the matching item through SyncSelectedItem, and
 * setting SelectedItem writes that item's value back. The list is built from every member of the
 * enum, copied from the given items, or, in observe mode, shared with the caller and watched so
 * that a removed selection falls back to the first item. Event subscriptions are not serialized,
 * so observe mode is re-attached after deserialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Support;

namespace Lanteno.HardwareApi
{
    [DataContract]
    public class EnumParameter<T> : Parameter<T>, IEnumParameter<T>
        where T : struct, IComparable
    {
        #region Construction

        /// <summary>
        /// 	Create a new enum parameter from the enum type.
        /// </summary>
        /// <param name="currentValue"></param>
        public EnumParameter(T currentValue)
        {
            Type type = typeof(T);

            // Only this constructor checks that T is an enum; the constructors that take an item
            // list accept any struct.
            if (!type.IsEnum)
            {
                throw new Exception(string.Format("EnumParameter type must be an enumeration type."));
            }

            var list = new ObservableCollection<EnumParameterItem<T>>();
            _valueList = new ReadOnlyObservableCollection<EnumParameterItem<T>>(list);

            var enumValues = type.GetEnumValues();
            foreach (T val in enumValues)
            {
                list.Add(new EnumParameterItem<T>(val));
            }

            // The Value setter only syncs when the value differs from base.Value, which starts at
            // default(T). For a currentValue equal to default(T) (underlying 0), only the explicit
            // SyncSelectedItem call below selects an item.
            Value = currentValue;

            SyncSelectedItem();
        }

        public EnumParameter(T currentValue, IEnumerable<EnumParameterItem<T>> items)
        {
            InitValueList(items);
            Value = currentValue;

            SyncSelectedItem();
        }

        public EnumParameter(T currentValue, ReadOnlyObservableCollection<EnumParameterItem<T>> items, bool observe)
        {
            if (observe)
            {
                // In observe mode the caller's collection is kept, so items it adds or removes
                // later are seen here and can move the selection.
                _observeEnumChanges = observe;
                _valueList = items;
                ObserveValueList();
            }
            else
            {
                // Without observing, the items are copied into a private collection, and later
                // changes to the source are not seen.
                InitValueList(items);
            }
            Value = currentValue;
            SyncSelectedItem();
        }

        /// <summary>
        /// Parameter.CanClone and Clone look for a constructor taking the runtime type, so this
        /// constructor is what makes EnumParameter cloneable; the list is shared only if the source
        /// was observing.
        /// </summary>
        public EnumParameter(EnumParameter<T> other)
            : this(other.Value, other.ValueList, other._observeEnumChanges)
        {
        }

        protected void InitValueList(IEnumerable<EnumParameterItem<T>> items)
        {
            _valueList = new ReadOnlyObservableCollection<EnumParameterItem<T>>(new ObservableCollection<EnumParameterItem<T>>(items));
        }

        protected void ObserveValueList()
        {
            ((INotifyCollectionChanged)_valueList).CollectionChanged += _valueList_CollectionChanged;
        }

        private void _valueList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A null SelectedItem is not in the list, so it also falls back to the first item.
            // When the list is empty, the selection is left as it was.
            if (!_valueList.Contains(SelectedItem))
            {
                if (_valueList.Count > 0)
                {
                    SelectedItem = _valueList[0];
                }
            }
        }

        #endregion Construction

        #region Value Selection

        /// <summary>
        /// 	Property to get/set the selected item.
        /// </summary>
        public EnumParameterItem<T> SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (_selectedItem != value)
                {
                    // _selectedItem is assigned before Value. The Value setter calls
                    // SyncSelectedItem, which sets SelectedItem again with the matching item, and
                    // that nested call stops because the item is already stored. If two items
                    // share a value, the first one in the list wins.
                    _selectedItem = value;
                    Value = value.Value;
                    OnPropertyChanged(() => SelectedItem);
                }
            }
        }

        public override T Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Parameter's parameterless constructor, which every constructor here uses
                // implicitly, sets IsEditable to true, so the constructors' own Value assignments
                // pass this check.
                if (!IsEditable)
                {
                    throw new NotSupportedException("This parameter is not editable.");
                }
                T oldValue = base.Value;
                // For an enum, CompareTo compares the underlying numeric values.
                if (value.CompareTo(oldValue) != 0)
                {
                    base.Value = value;
                    SyncSelectedItem();
                }
            }
        }

        protected void SyncSelectedItem()
        {
            T currentValue = base.Value;
            // This is a linear scan that stops at the first match. If no item matches,
            // SelectedItem keeps its old item while Value has changed.
            foreach (EnumParameterItem<T> item in _valueList)
            {
                if (item.Value.CompareTo(currentValue) == 0)
                {
                    SelectedItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// 	Get the list of values available.
        /// </summary>
        public ReadOnlyObservableCollection<EnumParameterItem<T>> ValueList
        {
            get
            {
                return _valueList;
            }
        }
        #endregion Value Selection

        [DataMember(Name = "ObserveEnumChanges")]
        private bool _observeEnumChanges;

        /// <summary>
        /// 	The currently selected value.
        /// </summary>
        [DataMember(Name = "SelectedItem")]
        private EnumParameterItem<T> _selectedItem;

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Event subscriptions are not part of the data contract, so the collection handler
            // must be attached again on every deserialized instance that observes.
            if (_observeEnumChanges)
            {
                ObserveValueList();
            }
        }

        /// <summary>
        /// 	The list of values that can be selected.
        /// </summary>
        [DataMember(Name = "ValueList")]
        private ReadOnlyObservableCollection<EnumParameterItem<T>> _valueList;
    }
}
