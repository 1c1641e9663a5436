namespace Lanteno.MeasurementCalculationPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Runtime.Serialization;
    using Lanteno.AudioServer.Technologies.Measurement;
    using Lanteno.Core;
    using Lanteno.HardwareApi;
    using Lanteno.Internal;
    using Lanteno.Security;
    using App;
    using AudioProcessing;
    using Channel = Lanteno.HardwareApi.Channel;
    /// <summary>
    /// Holds a collection of <see cref="AcousticMeasurement"/>s to be
    /// analyzed.
    /// </summary>
    [DataContract]
    public partial class Cluster
    {
        private ReadOnlyObservableCollection<ISignal<float>> _weightedCurves;

        private AveragedBuffer _curves;

        private ReadOnlyObservableCollection<AcousticMeasurement>
                    _matchingMeasurements;

        private ReadOnlyObservableCollection<ISignal<float>> _normalizedCurves;

        private ClusterSummary _summary;

        /// <summary>
        /// Channel collection that specifies which channels to calculate this
        /// cluster for;
        /// </summary>
        [DataMember(Name = "Channels")]
        private readonly ChannelCollection _channels;

        /// <summary>
        /// The set of <see cref="AcousticMeasurement"/>s whose average is
        /// calculated to determine the optimal Interpolated Room Curve for the
        /// <see cref="Channels"/>.
        /// </summary>
        [DataMember(Name = "MeasurementSet")]
        private readonly MeasurementSet _measurementSet;

        /// <summary>
        /// Holds the <see cref="AcousticMeasurement"/>s that should be
        /// excluded from the calculation.
        /// </summary>
        [DataMember(Name = "ExcludedMeasurements")]
        private ObservableCollection<AcousticMeasurement> _excludedMeasurements;

        /// <summary>
        /// Verifies the caller before the type is used.
        /// </summary>
        static Cluster()
        {
            // This runs once, before the first use of the type in the application domain,
            // including before any deserialization.
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cluster"/> class from
        /// the measurement set and a channel.
        /// </summary>
        internal Cluster(MeasurementSet measurementSet, Channel channel)
            : this(measurementSet, new[] { channel })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cluster"/> class from
        /// the measurement set and no particular channel.
        /// </summary>
        internal Cluster(MeasurementSet measurementSet)
            : this(measurementSet, new Channel[] { })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cluster"/> class.
        /// </summary>
        internal Cluster(
                    MeasurementSet measurementSet, IEnumerable<Channel> channels)
        {
            if (measurementSet == null || channels == null)
            {
                // Both arguments are required because Initialize subscribes to the measurement set
                // and matches against the channels. The exception carries no parameter name.
                throw new ArgumentNullException();
            }

            this._measurementSet = measurementSet;
            // The channels are copied into a new collection, so later changes to the caller's
            // sequence do not affect this cluster.
            this._channels       = new ChannelCollection(channels);
            _excludedMeasurements =
                    new ObservableCollectionEx<AcousticMeasurement>();
            this.Initialize();
        }

        private void Initialize()
        {
            // The stages are chained in a fixed order: wrap, filter by channel match, unwrap, drop
            // exclusions, weight, then normalize. Each stage observes the one before it, so
            // changes to the measurement set flow through to the curves.
            var input = ObservableExtensions.ProjectObservable(
                            this.Measurements.AcousticMeasurements,
                            i => new MeasurementWrapper<AcousticMeasurement>
                                (i.IsCalculated, this._channels, i));
            // Only wrappers whose Matches value is true for this cluster's channels pass through.
            // The filter watches Matches, so a wrapper can enter or leave when that value changes.
            var matching = ObservableExtensions.FilterObservable(
                               input,
                               i => i,
                               i => i.Matches,
                               value => (bool)value);
            this._matchingMeasurements =
                    ObservableExtensions.ProjectObservable(
                        matching, i => i.Data);
            // Exclusion only removes measurements from the weighted and normalized curves.
            // Excluded measurements still count as matching, so they still affect Status.
            var included = ObservableExtensions.WeakItemsObservable(
                               this._matchingMeasurements,
                               this._excludedMeasurements);
            // Each included measurement is weighted by the inverse of its primary position count,
            // so a measurement with 4 positions gets a weight of 0.25. With float division, a
            // count of zero gives a weight of positive infinity.
            this._weightedCurves =
                    ObservableExtensions.ProjectObservable
                        <AcousticMeasurement, ISignal<float>>(
                        included,
                        i => new ScalarBuffer
                                 (i.Summary, 1f / i.PrimaryPositions,
                                 true));
            this._normalizedCurves =
                    ObservableExtensions.ProjectObservable
                        <ISignal<float>, ISignal<float>>(
                        this._weightedCurves,
                        i => new NormalizedCurve(new CurveAdapter(i)));
            ((INotifyCollectionChanged)this.Measurements.AcousticMeasurements).CollectionChanged +=
                    (s, e) =>
                    {
                        // When measurements leave the set, any matching exclusions are dropped
                        // too. This keeps the exclusion list limited to measurements that are
                        // still in the set.
                        if (e.OldItems != null)
                        {
                            foreach (AcousticMeasurement entry in e.OldItems)
                            {
                                if (_excludedMeasurements.Contains(entry))
                                {
                                    var reset = this._excludedMeasurements.
                                                Remove(entry);
                                }
                            }
                        }
                    }
               ;
            this._curves  = new AveragedBuffer(BufferKind.Dynamic, this._normalizedCurves);
            // Status is read once here and its value is passed in. The summary is built over a
            // read-only projection of the combined normalized curves.
            this._summary = new ClusterSummary
                    (new CurveProjection(new ReadOnlyCurve(this._curves)),
                    this.Status);
        }

        /// <summary>
        /// Gets the status of this cluster, taken from its first matching
        /// measurement.
        /// </summary>
        public ClusterStatus Status
        {
            get
            {
                // The first matching measurement follows the order of the measurement set, so
                // reordering the set can change the reported status.
                var first = this._matchingMeasurements.
                            FirstOrDefault();
                if (first == null)
                {
                    // An empty match, such as a cluster with no channels matching any measurement,
                    // reports NotAvailable instead of failing.
                    return ClusterStatus.NotAvailable;
                }
                else
                {
                    return first.Status;
                }
            }
        }

        /// <summary>
        /// Rebuilds the derived collections after deserialization.
        /// </summary>
        /// <param name="context"> A StreamingContext for the object
        /// graph.</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // The data contract serializer does not run constructors, so the non-serialized fields
            // stay null until this call rebuilds them from the restored channels, measurement set
            // and exclusions.
            this._excludedMeasurements = this.ExcludedMeasurements;
            this.Initialize();
        }

        /// <summary>
        /// Gets the result of this cluster.
        /// </summary>
        public ISignal<float> Summary
        {
            get
            {
                return this._summary;
            }
        }

        /// <summary>
        /// Gets the average of this cluster.
        /// </summary>
        public ISignal<float> Average
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the length of the combined curves of this cluster, or zero
        /// when there are none.
        /// </summary>
        public int Count
        {
            get
            {
                // _curves is null only before Initialize has run, which can happen during
                // deserialization. Afterwards this returns the length of the combined curves.
                return this._curves == null ? 0 : this._curves.Length;
            }
        }

        /// <summary>
        /// Gets the set of measurements this cluster is built from.
        /// </summary>
        public MeasurementSet Measurements
        {
            get
            {
                return this._measurementSet;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="AcousticMeasurement"/>s that should not
        /// be included in the calculation.
        /// </summary>
        public ObservableCollectionEx<AcousticMeasurement>
                    ExcludedMeasurements
        {
            get
            {
                // Deserialization can leave this field as a plain ObservableCollection, so the
                // getter wraps a copy of it in an ObservableCollectionEx and stores that copy.
                // Later calls then return the same instance.
                var result = this._excludedMeasurements
                                   as ObservableCollectionEx<AcousticMeasurement>;

                if (result == null)
                {
                    result = new ObservableCollectionEx<AcousticMeasurement>
                                  (this._excludedMeasurements);
                    this._excludedMeasurements = result;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the <see cref="ChannelCollection"/> for this cluster.
        /// </summary>
        public ChannelCollection Channels
        {
            get
            {
                return this._channels;
            }
        }
    }
}
