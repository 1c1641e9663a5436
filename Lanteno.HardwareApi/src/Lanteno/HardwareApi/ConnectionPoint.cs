using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// A point of a processing block where signals leave (source) or enter (sink). It carries a
    /// connection point tag; a null tag stands for the default one.
    /// </summary>
    [DataContract]
    public abstract class ConnectionPoint : NotifyPropertyChangingImpl
    {
        [DataMember(Name = "ConnectionPointTag")]
        private ConnectionPointTag _connectionPointTag;

        protected ConnectionPoint(ConnectionPointTag connectionPointTag)
        {
            _connectionPointTag = connectionPointTag ?? ConnectionPointTag.DefaultConnectionPointTag;
        }

        public ConnectionPointTag ConnectionPointTag
        {
            get { return _connectionPointTag; }
            set
            {
                ConnectionPointTag tag = value ?? ConnectionPointTag.DefaultConnectionPointTag;
                if (!ReferenceEquals(tag, _connectionPointTag))
                {
                    OnPropertyChanging("ConnectionPointTag", tag);
                    _connectionPointTag = tag;
                    OnPropertyChanged(() => ConnectionPointTag);
                }
            }
        }

        public override string ToString()
        {
            return _connectionPointTag.Name;
        }
    }

    /// <summary>
    /// Where signals leave a block: it offers a set of channel tags under its connection point tag
    /// to at most MaxConnections sinks.
    /// </summary>
    [DataContract]
    public class SourceConnectionPoint : ConnectionPoint
    {
        [DataMember(Name = "AvailableTags")]
        private ReadOnlyObservableCollectionS<ChannelTag> _availableTags;

        [DataMember(Name = "MaxConnections")]
        private int _maxConnections;

        [DataMember(Name = "Sinks")]
        private ObservableCollection<SinkConnectionPoint> _sinks = new ObservableCollection<SinkConnectionPoint>();

        private ReadOnlyObservableCollectionS<SinkConnectionPoint> _sinksReadOnly;

        public SourceConnectionPoint(ReadOnlyObservableCollectionS<ChannelTag> availableTags, int maxConnections, ConnectionPointTag connectionPointTag)
            : base(connectionPointTag)
        {
            if (availableTags == null)
            {
                throw new ArgumentNullException("availableTags");
            }
            _availableTags = availableTags;
            _maxConnections = maxConnections;
        }

        /// <summary>
        /// The channel tags this source offers.
        /// </summary>
        public ReadOnlyObservableCollectionS<ChannelTag> AvailableTags
        {
            get { return _availableTags; }
        }

        public int MaxConnections
        {
            get { return _maxConnections; }
        }

        /// <summary>
        /// The sinks fed by this source.
        /// </summary>
        public ReadOnlyObservableCollectionS<SinkConnectionPoint> Sinks
        {
            get
            {
                if (_sinksReadOnly == null)
                {
                    _sinksReadOnly = new ReadOnlyObservableCollectionS<SinkConnectionPoint>(_sinks);
                }
                return _sinksReadOnly;
            }
        }

        internal ObservableCollection<SinkConnectionPoint> BackingSinks
        {
            get { return _sinks; }
        }
    }

    /// <summary>
    /// Where signals enter a block: it is fed by at most one source.
    /// </summary>
    [DataContract]
    public class SinkConnectionPoint : ConnectionPoint
    {
        [DataMember(Name = "Source")]
        private SourceConnectionPoint _source;

        /// <summary>
        /// The name of the source's tag while the source is changing it.
        /// </summary>
        private string _changingSourceTag;

        public SinkConnectionPoint(ConnectionPointTag connectionPointTag)
            : base(connectionPointTag)
        {
        }

        /// <summary>
        /// Raised when the sink is connected to a source (On) or disconnected from it (Off).
        /// </summary>
        public event EventHandler<ConnectionEventArgs> ConnectionPointChanged;

        /// <summary>
        /// The source feeding this sink, or null. A source already feeding its maximum number of
        /// sinks cannot be connected.
        /// </summary>
        public SourceConnectionPoint Source
        {
            get { return _source; }
            set
            {
                if (ReferenceEquals(value, _source))
                {
                    return;
                }
                if (value != null && value.BackingSinks.Count >= value.MaxConnections)
                {
                    throw new InvalidOperationException("The source connection point has no free connection.");
                }
                string oldTag = SourceConnectionPointTag.Name;
                SourceConnectionPoint oldSource = _source;
                if (oldSource != null)
                {
                    oldSource.PropertyChanged -= OnSourcePropertyChanged;
                    oldSource.PropertyChanging -= OnSourcePropertyChanging;
                    oldSource.BackingSinks.Remove(this);
                    _source = null;
                    RaiseConnectionPointChanged(new ConnectionEventArgs(oldSource, this, ToggleState.Off));
                }
                if (value != null)
                {
                    value.BackingSinks.Add(this);
                    value.PropertyChanged += OnSourcePropertyChanged;
                    value.PropertyChanging += OnSourcePropertyChanging;
                    _source = value;
                    RaiseConnectionPointChanged(new ConnectionEventArgs(value, this, ToggleState.On));
                }
                OnPropertyChanged(() => Source);
                OnSourceConnectionPointTagChanged(oldTag);
            }
        }

        /// <summary>
        /// The connection point tag of the source feeding this sink; the default tag while the
        /// sink is not connected.
        /// </summary>
        public ConnectionPointTag SourceConnectionPointTag
        {
            get { return _source != null ? _source.ConnectionPointTag : ConnectionPointTag.DefaultConnectionPointTag; }
        }

        /// <summary>
        /// Called when <see cref="SourceConnectionPointTag"/> changed, with the old tag's name.
        /// </summary>
        protected virtual void OnSourceConnectionPointTagChanged(string oldTag)
        {
            OnPropertyChanged(() => SourceConnectionPointTag);
        }

        private void OnSourcePropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == "ConnectionPointTag")
            {
                _changingSourceTag = SourceConnectionPointTag.Name;
            }
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ConnectionPointTag")
            {
                OnSourceConnectionPointTagChanged(_changingSourceTag);
            }
        }

        private void RaiseConnectionPointChanged(ConnectionEventArgs e)
        {
            var handler = ConnectionPointChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Event subscriptions are not serialized, so the sink listens to its source again.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_source != null)
            {
                _source.PropertyChanged += OnSourcePropertyChanged;
                _source.PropertyChanging += OnSourcePropertyChanging;
            }
        }
    }
}
