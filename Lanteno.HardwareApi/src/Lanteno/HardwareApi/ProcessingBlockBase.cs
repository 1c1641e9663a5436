using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using App;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// A block of a processing diagram: its sink connection points take signals in, its source
    /// connection points send them on, and it holds one data object. The channels available at the
    /// block are those offered by the sources its sinks are connected to.
    /// </summary>
    [DataContract]
    public abstract class ProcessingBlockBase : NotifyValueChangedImpl, IConnectionModel
    {
        [DataMember(Name = "SinkConnectionPoints")]
        private ObservableCollection<SinkConnectionPoint> _sinkConnectionPoints = new ObservableCollection<SinkConnectionPoint>();

        [DataMember(Name = "SourceConnectionPoints")]
        private ObservableCollection<SourceConnectionPoint> _sourceConnectionPoints = new ObservableCollection<SourceConnectionPoint>();

        [DataMember(Name = "SourceTags")]
        private Dictionary<SourceConnectionPoint, ObservableCollection<ChannelTag>> _sourceTags = new Dictionary<SourceConnectionPoint, ObservableCollection<ChannelTag>>();

        [DataMember(Name = "BackingAvailableChannels")]
        private ObservableCollection<Channel> _backingAvailableChannels = new ObservableCollection<Channel>();

        [DataMember(Name = "Data")]
        private IDataChangeNotifier _data;

        [DataMember(Name = "BlockName")]
        private NameBase _blockName = new NameBase();

        [DataMember(Name = "IsDataPropertyLocked")]
        private bool _isDataPropertyLocked;

        [DataMember(Name = "IsCurrentDataLocked")]
        private bool _isCurrentDataLocked;

        [DataMember(Name = "SupportedDataManagers")]
        private ObservableCollection<IDataManager> _supportedDataManagers = new ObservableCollection<IDataManager>();

        private ReadOnlyObservableCollectionS<SinkConnectionPoint> _sinkConnectionPointsReadOnly;
        private ReadOnlyObservableCollectionS<SourceConnectionPoint> _sourceConnectionPointsReadOnly;
        private ReadOnlyObservableCollectionS<Channel> _availableChannelsReadOnly;
        private ReadOnlyObservableCollection<IDataManager> _supportedDataManagersReadOnly;

        protected ProcessingBlockBase()
        {
        }

        #region Connection points

        public ReadOnlyObservableCollectionS<SinkConnectionPoint> SinkConnectionPoints
        {
            get
            {
                if (_sinkConnectionPointsReadOnly == null)
                {
                    _sinkConnectionPointsReadOnly = new ReadOnlyObservableCollectionS<SinkConnectionPoint>(_sinkConnectionPoints);
                }
                return _sinkConnectionPointsReadOnly;
            }
        }

        public ReadOnlyObservableCollectionS<SourceConnectionPoint> SourceConnectionPoints
        {
            get
            {
                if (_sourceConnectionPointsReadOnly == null)
                {
                    _sourceConnectionPointsReadOnly = new ReadOnlyObservableCollectionS<SourceConnectionPoint>(_sourceConnectionPoints);
                }
                return _sourceConnectionPointsReadOnly;
            }
        }

        /// <summary>
        /// How many sinks one source connection point of this block may feed.
        /// </summary>
        protected virtual int SourceMaxConnections
        {
            get { return int.MaxValue; }
        }

        /// <summary>
        /// Makes <paramref name="sink"/> the first sink connection point, the one whose tag the
        /// block passes on.
        /// </summary>
        protected void SetDefaultSinkConnectionPoint(SinkConnectionPoint sink)
        {
            if (sink == null)
            {
                throw new ArgumentNullException("sink");
            }
            if (_sinkConnectionPoints.Contains(sink))
            {
                _sinkConnectionPoints.Remove(sink);
            }
            _sinkConnectionPoints.Insert(0, sink);
            UpdateAvailableChannels();
        }

        protected void AddSinkConnectionPoint(SinkConnectionPoint sink)
        {
            if (sink == null)
            {
                throw new ArgumentNullException("sink");
            }
            _sinkConnectionPoints.Add(sink);
            UpdateAvailableChannels();
        }

        /// <summary>
        /// Adds a source connection point together with the collection behind the channel tags it
        /// offers, which the block keeps up (see <see cref="AvailablePropagatedTags"/>).
        /// </summary>
        protected void AddSourceConnectionPointAndSourceTags(SourceConnectionPoint source, ObservableCollection<ChannelTag> tags)
        {
            if (source == null || tags == null)
            {
                throw new ArgumentNullException();
            }
            _sourceConnectionPoints.Add(source);
            _sourceTags[source] = tags;
            OnSourceConnectionPointAdded(source);
        }

        /// <summary>
        /// The collection behind the channel tags that <paramref name="source"/> offers.
        /// </summary>
        protected ObservableCollection<ChannelTag> AvailablePropagatedTags(SourceConnectionPoint source)
        {
            ObservableCollection<ChannelTag> tags;
            if (source == null || !_sourceTags.TryGetValue(source, out tags))
            {
                throw new ArgumentException(ExceptionMessages.InvalidSourceConnectionPoint(), "source");
            }
            return tags;
        }

        protected virtual void OnSourceConnectionPointAdded(SourceConnectionPoint source)
        {
        }

        /// <summary>
        /// Called when the tag coming in at one of the sinks changed, with the old tag's name.
        /// </summary>
        protected virtual void OnSinkConnectionPointTagChanged(SinkConnectionPoint sink, string oldTag)
        {
            UpdateAvailableChannels();
        }

        #endregion

        #region Available channels

        /// <summary>
        /// The channels available at the block: for each connected sink, the channel tags its
        /// source offers under the source's connection point tag, in sink order.
        /// </summary>
        protected ObservableCollection<Channel> BackingAvailableChannels
        {
            get { return _backingAvailableChannels; }
        }

        public ReadOnlyObservableCollectionS<Channel> AllSinkConnectionPointAvailableChannels
        {
            get
            {
                if (_availableChannelsReadOnly == null)
                {
                    _availableChannelsReadOnly = new ReadOnlyObservableCollectionS<Channel>(_backingAvailableChannels);
                }
                return _availableChannelsReadOnly;
            }
        }

        /// <summary>
        /// Brings <see cref="BackingAvailableChannels"/> in line with the connections, removing and
        /// inserting single channels so listeners see each change.
        /// </summary>
        protected void UpdateAvailableChannels()
        {
            List<Channel> wanted = new List<Channel>();
            foreach (SinkConnectionPoint sink in _sinkConnectionPoints)
            {
                SourceConnectionPoint source = sink.Source;
                if (source == null)
                {
                    continue;
                }
                foreach (ChannelTag tag in source.AvailableTags)
                {
                    Channel channel = new Channel(tag, source.ConnectionPointTag);
                    if (!wanted.Contains(channel))
                    {
                        wanted.Add(channel);
                    }
                }
            }
            for (int i = _backingAvailableChannels.Count - 1; i >= 0; i--)
            {
                if (!wanted.Contains(_backingAvailableChannels[i]))
                {
                    _backingAvailableChannels.RemoveAt(i);
                }
            }
            for (int i = 0; i < wanted.Count; i++)
            {
                int index = _backingAvailableChannels.IndexOf(wanted[i]);
                if (index < 0)
                {
                    _backingAvailableChannels.Insert(i, wanted[i]);
                }
                else if (index != i)
                {
                    _backingAvailableChannels.Move(index, i);
                }
            }
        }

        private void OnSourceTagsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateAvailableChannels();
        }

        /// <summary>
        /// Follows the channel tags offered by the source of a sink that was connected.
        /// </summary>
        private void OnSinkConnectionChanged(object sender, ConnectionEventArgs e)
        {
            if (e.Status == ToggleState.On)
            {
                e.Source.AvailableTags.CollectionChanged += OnSourceTagsChanged;
            }
            else
            {
                e.Source.AvailableTags.CollectionChanged -= OnSourceTagsChanged;
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// The data of the block. Its changes are raised as changes of the block.
        /// </summary>
        public IDataChangeNotifier Data
        {
            get { return _data; }
            set
            {
                if (ReferenceEquals(value, _data))
                {
                    return;
                }
                if (_isDataPropertyLocked)
                {
                    throw new InvalidOperationException("The data of this block cannot be replaced.");
                }
                if (value != null && !CanApplyData(value))
                {
                    throw new ArgumentException("The data is not supported by this block.");
                }
                if (_data != null)
                {
                    _data.DataChanged -= OnDataChanged;
                }
                _data = value;
                if (_data != null)
                {
                    _data.DataChanged += OnDataChanged;
                }
                OnPropertyChanged(() => Data);
                RaiseValueChanged();
            }
        }

        /// <summary>
        /// The data to keep when the diagram is saved.
        /// </summary>
        public IDataChangeNotifier PersistentData
        {
            get { return _data; }
        }

        public ReadOnlyObservableCollection<IDataManager> SupportedDataManagers
        {
            get
            {
                if (_supportedDataManagersReadOnly == null)
                {
                    _supportedDataManagersReadOnly = new ReadOnlyObservableCollection<IDataManager>(_supportedDataManagers);
                }
                return _supportedDataManagersReadOnly;
            }
        }

        protected ObservableCollection<IDataManager> BackingSupportedDataManagers
        {
            get { return _supportedDataManagers; }
        }

        public virtual bool CanApplyData(IDataChangeNotifier data)
        {
            return !_isDataPropertyLocked && data != null;
        }

        public bool IsDataPropertyLocked
        {
            get { return _isDataPropertyLocked; }
            protected set
            {
                if (value != _isDataPropertyLocked)
                {
                    _isDataPropertyLocked = value;
                    OnPropertyChanged(() => IsDataPropertyLocked);
                }
            }
        }

        public bool IsCurrentDataLocked
        {
            get { return _isCurrentDataLocked; }
            protected set
            {
                if (value != _isCurrentDataLocked)
                {
                    _isCurrentDataLocked = value;
                    OnPropertyChanged(() => IsCurrentDataLocked);
                }
            }
        }

        private void OnDataChanged(object sender, ValueChangedEventArgs e)
        {
            RaiseValueChanged(sender, e);
        }

        #endregion

        public INamedItem BlockNameHolder
        {
            get { return _blockName; }
        }

        /// <summary>
        /// Works the available channels out again and refreshes the data where it can be.
        /// </summary>
        public virtual void Refresh()
        {
            UpdateAvailableChannels();
            IRefreshable refreshable = _data as IRefreshable;
            if (refreshable != null)
            {
                refreshable.Refresh();
            }
        }

        /// <summary>
        /// Takes the block out of the diagram's wiring: its sinks are disconnected, and so are the
        /// sinks its sources feed.
        /// </summary>
        public virtual void Reset()
        {
            foreach (SinkConnectionPoint sink in _sinkConnectionPoints)
            {
                sink.Source = null;
            }
            foreach (SourceConnectionPoint source in _sourceConnectionPoints)
            {
                foreach (SinkConnectionPoint sink in source.Sinks.ToList())
                {
                    sink.Source = null;
                }
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_data != null)
            {
                _data.DataChanged += OnDataChanged;
            }
            foreach (SinkConnectionPoint sink in _sinkConnectionPoints)
            {
                if (sink.Source != null)
                {
                    sink.Source.AvailableTags.CollectionChanged += OnSourceTagsChanged;
                }
            }
        }

        /// <summary>
        /// A sink of a block: connecting it, or a new tag at its source, updates the block.
        /// </summary>
        [DataContract]
        public class ProcessingBlockSinkConnectionPoint : SinkConnectionPoint
        {
            [DataMember(Name = "Block")]
            private readonly ProcessingBlockBase _block;

            public ProcessingBlockSinkConnectionPoint(ConnectionPointTag connectionPointTag, ProcessingBlockBase block)
                : base(connectionPointTag)
            {
                if (block == null)
                {
                    throw new ArgumentNullException("block");
                }
                _block = block;
                ConnectionPointChanged += _block.OnSinkConnectionChanged;
            }

            protected override void OnSourceConnectionPointTagChanged(string oldTag)
            {
                base.OnSourceConnectionPointTagChanged(oldTag);
                _block.OnSinkConnectionPointTagChanged(this, oldTag);
            }

            [OnDeserialized]
            private void OnDeserialized(StreamingContext context)
            {
                ConnectionPointChanged += _block.OnSinkConnectionChanged;
            }
        }

        /// <summary>
        /// A source of a block.
        /// </summary>
        [DataContract]
        public class ProcessingBlockSourceConnectionPoint : SourceConnectionPoint
        {
            [DataMember(Name = "Block")]
            private readonly ProcessingBlockBase _block;

            public ProcessingBlockSourceConnectionPoint(ReadOnlyObservableCollectionS<ChannelTag> availableTags, int maxConnections, ConnectionPointTag connectionPointTag, ProcessingBlockBase block)
                : base(availableTags, maxConnections, connectionPointTag)
            {
                if (block == null)
                {
                    throw new ArgumentNullException("block");
                }
                _block = block;
            }

            public ProcessingBlockBase Block
            {
                get { return _block; }
            }
        }
    }

    /// <summary>
    /// A processing block whose data is a <typeparamref name="T"/>; its supported data managers are
    /// the one T's factory method gives.
    /// </summary>
    [DataContract]
    public abstract class ProcessingBlockBase<T> : ProcessingBlockBase where T : IDataChangeNotifier
    {
        protected ProcessingBlockBase()
        {
            IDataManager manager = FactoryMethodAttribute.Create(typeof(T), null);
            if (manager != null)
            {
                BackingSupportedDataManagers.Add(manager);
            }
        }

        public override bool CanApplyData(IDataChangeNotifier data)
        {
            return base.CanApplyData(data) && data is T;
        }
    }
}
