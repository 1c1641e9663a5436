/*
 * Groups a measurement set's channels into clusters, either chosen automatically from the
 * clustering mode or added by hand, and exposes all clusters and their channels as live observable
 * views. AutoClusters, AllClusters and Channels are each built on first read and then cached, and
 * each builds on the one before: Channels flattens AllClusters, which joins CustomClusters with
 * AutoClusters. Automatic clusters are projected from the measurement set's channel collection, so
 * they follow changes to it. HandleNameChanged drops only the cached channel view, so the next
 * read of Channels rebuilds it.
 */
namespace Lanteno.MeasurementCalculationPlugin
{
	using Lanteno.Internal;
	using Lanteno.AudioServer.Technologies.Measurement;
	using Lanteno.Core;
	using Lanteno.DataStore;
	using Lanteno.HardwareApi;
	using Lanteno.Security;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Runtime.Serialization;
	using App;
	
	
	[DataContractAttribute()]
	public class ClusterSet : Lanteno.DataStore.NameImpl
	{
		
		[DataMemberAttribute(Name="ChannelClustering")]
		private ChannelGrouping _clusteringMode;
		
		[DataMemberAttribute(Name="MeasurementSet")]
		private readonly MeasurementSet _measurementSet;

		[DataMemberAttribute(Name = "AutoClusters")]
		private readonly ObservableCollection<Cluster> _autoClusters;
		
		[DataMemberAttribute(Name = "CustomClusters")]
		private readonly ObservableCollection<Cluster> _customClusters = new ObservableCollection<Cluster>();

		private TrackedCollectionBase<Cluster> autoClusterSequence;
		private TrackedCollectionBase<Cluster> allClusters;
		private SyncConvertingList<Channel, Channel> channelConverter;
		private ObservableCollection<Channel> channelList;
		private ReadOnlyObservableCollectionS<Channel> channels;

		internal ClusterSet(MeasurementSet measurementSet, ChannelGrouping clusteringMode, string name) : 
				base(name)
		{
			if ((measurementSet == null))
			{
				throw new System.ArgumentNullException(StringTable.ReadPackedString(242));
			}
			_measurementSet = measurementSet;
			_clusteringMode = clusteringMode;
		}
		
		static ClusterSet()
		{
			SignatureVerification.VerifyCaller();
		}
		
		internal MeasurementSet MeasurementSet
		{
			get
			{
				return _measurementSet;
			}
		}
		
		internal System.Collections.Generic.IList<Cluster> AutoClusters
		{
			get
			{
				System.Collections.Generic.IEnumerable<Channel[]> pairs;
				// A non-null stored list, as filled in from serialized data, takes priority over
				// building clusters from the mode; this class's own code never assigns it.
				if ((_autoClusters != null))
				{
					return _autoClusters;
				}
				if ((this.autoClusterSequence == null))
				{
					if ((_clusteringMode == ChannelGrouping.SingleChannels))
					{
						this.autoClusterSequence = ObservableExtensions.ProjectObservable<Channel, Cluster>(_measurementSet.Channels, (Channel channel) =>
							{
								return new Cluster(this.MeasurementSet, channel);
							});
					}
					else
					{
						if ((_clusteringMode == ChannelGrouping.ChannelPairs))
						{
							// Pairs each channel with every channel whose tag sorts after its own
							// and has matching left/right metadata. Requiring CompareTo < 0 keeps
							// each pair once, in tag order, and never pairs a channel with itself.
							// For matching tags A < B, only the pass with A as reference yields
							// [A, B].
							pairs = ObservableExtensions.FlattenObservable<Channel, Channel[]>(_measurementSet.Channels, (Channel reference) =>
								{
									return ObservableExtensions.ProjectObservable<Channel, Channel[]>(ObservableExtensions.FilterObservable<Channel>(this._measurementSet.Channels, (other) =>
										{
											if ((reference.ChannelTag.CompareTo(other.ChannelTag) < 0))
											{
												return ChannelTag.HasSameLeftRightMetadata(reference.ChannelTag, other.ChannelTag);
											}
											return false;
										}), (other) =>
										{
											Channel[] pair = new Channel[2];
											pair[0] = reference;
											pair[1] = other;
											return pair;
										});
								});
							this.autoClusterSequence = ObservableExtensions.ProjectObservable<Channel[], Cluster>(pairs, (pair) =>
								{
									return new Cluster(this.MeasurementSet, (IEnumerable<Channel>)pair);
								});
						}
					}
				}
				return this.autoClusterSequence;
			}
		}
		
		internal ObservableCollection<Cluster> CustomClusters
		{
			get
			{
				return _customClusters;
			}
		}
		
		public TrackedCollectionBase<Cluster> AllClusters
		{
			get
			{
				if ((allClusters == null))
				{
					// Custom clusters come first in the joined view, followed by the automatic
					// ones.
					allClusters = ObservableExtensions.ConcatObservable<Cluster>(this.CustomClusters, this.AutoClusters);
				}
				return this.allClusters;
			}
		}
		
		public ReadOnlyObservableCollectionS<Channel> Channels
		{
			get
			{
				if ((this.channels == null))
				{
					ReadOnlyObservableCollection<Channel> allChannels = ObservableExtensions.FlattenObservable<Cluster, Channel>(this.AllClusters, (cluster) =>
						{
							return cluster.Channels;
						});
					this.channelList = new ObservableCollection<Channel>(allChannels);
					// The identity conversion mirrors changes in the flattened view into
					// channelList, which the read-only wrapper below exposes. The converter is
					// kept in a field so it lives as long as the cached view.
					this.channelConverter = new SyncConvertingList<Channel, Channel>(allChannels, this.channelList, (channel) =>
						{
							return channel;
						}, null);
					this.channels = new ReadOnlyObservableCollectionS<Channel>(this.channelList);
				}
				return this.channels;
			}
		}
		
		public bool HandleNameChanged(System.Type senderType, object sender, System.EventArgs e)
		{
			// Clearing the cache first means listeners that re-read Channels after the
			// notification get a freshly built view.
			this.channels = null;
			this.RaisePropertyChanged(StringTable.ReadPackedString(225));
			return true;
		}
	}
}
