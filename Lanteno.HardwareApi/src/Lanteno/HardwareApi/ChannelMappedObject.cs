/*
 * Bundles a value of type T with a ChannelCollection and re-raises DataChanged events from either
 * as its own value-changed notification. The constructor subscribes the forwarder to both. The
 * OnDeserialized hook subscribes again, because DataContractSerializer does not run constructors.
 * DataManager can be assigned only once and raises a property change when set. Refresh goes to the
 * channels and then, if it is refreshable, to the value.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Support;

namespace Lanteno.HardwareApi
{
    [DataContract]
    public class ChannelMappedObject<T> : NotifyValueChangedImpl, IValueItem<T>, IChannelHolder, IDataChangeNotifier, INotifyPropertyChanged, IDataManagerHost, IRefreshable
        where T : IDataChangeNotifier
    {
        [DataMember(Name = "Value")]
        private readonly T _value;

        [DataMember(Name = "Channels")]
        private readonly ChannelCollection _channels;

        [DataMember(Name = "DataManager")]
        private IDataManager _dataManager;

        public ChannelMappedObject(T value)
            : this(value, new ChannelCollection())
        {
        }

        public ChannelMappedObject(T value, ChannelCollection channels)
        {
            // Both arguments are required because their DataChanged events are subscribed straight
            // away; a null would fail there.
            if (value == null || channels == null)
            {
                throw new ArgumentException(ResourceStrings.GetString(8205));
            }

            this._value = value;
            this._channels = channels;
            this._value.DataChanged += this.ChangedEventForwarder;
            this._channels.DataChanged += this.ChangedEventForwarder;
        }

        private void ChangedEventForwarder(Object sender, ValueChangedEventArgs evtargs)
        {
            this.RaiseValueChanged(sender, evtargs);
        }

        public T Value
        {
            get
            {
                return this._value;
            }
        }

        IDataChangeNotifier IChannelHolder.Value
        {
            get { return Value; }
        }

        public ChannelCollection Channels
        {
            get
            {
                return this._channels;
            }
        }

        public IDataManager DataManager
        {
            get
            {
                return this._dataManager;
            }

            set
            {
                // Write-once rule: any second assignment throws NotSupportedException, even with
                // the same manager.
                if (this._dataManager != null)
                {
                    throw new NotSupportedException(ResourceStrings.GetString(8001));
                }

                if (value == null)
                {
                    throw new ArgumentNullException(ResourceStrings.GetString(8094));
                }

                this._dataManager = value;
                OnPropertyChanged<IDataManager>(
                    () =>
                    this.DataManager);
            }
        }

        /// <summary>
        /// Channels are refreshed first and always; the value is refreshed only when it implements
        /// IRefreshable.
        /// </summary>
        public void Refresh()
        {
            this._channels.Refresh();
            if (this._value is IRefreshable)
            {
                ((IRefreshable)this._value).Refresh();
            }
        }

        /// <summary>
        /// Deserialization skips the constructor, so without this hook no events would be forwarded
        /// from a deserialized instance.
        /// </summary>
        [OnDeserialized]
        private void RegisterEvents(StreamingContext context)
        {
            this._value.DataChanged += this.ChangedEventForwarder;
            this._channels.DataChanged += this.ChangedEventForwarder;
        }
    }
}
