using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Lanteno.HardwareApi;

namespace Lanteno.AudioServer.Technologies.Measurement
{
    /// <summary>
    /// The stimulus a measurement was made with. The default is the logarithmic chirp, the only
    /// kind measurement sets analyse.
    /// </summary>
    public enum MeasurementSignalType
    {
        LogChirp,
    }

    /// <summary>
    /// The filter class of a measured speaker: small speakers, subwoofers, and the rest.
    /// </summary>
    public enum FilterKind
    {
        Small,
        Medium,
        Large,
    }

    /// <summary>
    /// Whether a measurement (and so the cluster it heads) has a result.
    /// </summary>
    public enum ClusterStatus
    {
        NotAvailable,
        Measured,
    }

    /// <summary>
    /// Marks a type that holds channel-bound data.
    /// </summary>
    public interface IChannelCollection
    {
    }

    /// <summary>
    /// An item keyed by its channel that can rebuild its own contents.
    /// </summary>
    public interface IChannelItem
    {
        Channel Tag { get; }

        void RebuildItems();
    }

    /// <summary>
    /// Marks a collection of measurements.
    /// </summary>
    public interface IMeasurementCollection
    {
    }

    /// <summary>
    /// A keyed collection that reports its changes.
    /// </summary>
    public abstract class ObservableKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>, INotifyCollectionChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void InsertItem(int index, TItem item)
        {
            base.InsertItem(index, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        protected override void RemoveItem(int index)
        {
            TItem item = this[index];
            base.RemoveItem(index);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        protected override void SetItem(int index, TItem item)
        {
            TItem old = this[index];
            base.SetItem(index, item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, old, index));
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
