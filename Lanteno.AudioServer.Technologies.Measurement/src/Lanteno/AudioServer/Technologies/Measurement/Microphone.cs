/*
 * Holds a serialized microphone description and, on demand, builds a working microphone object
 * from it; also defines a channel-keyed observable collection that can rebuild its items. The data
 * contract serializer fills LantenoMic's fields under the listed member names, and GetMicrophone
 * creates a Microphone.LantenoMic from those fields on its first call and caches it. Both classes
 * call SignatureVerification.VerifyCaller in their static constructors, which run before first
 * use.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;


using Lanteno.Core;
using Lanteno.HardwareApi;
using Lanteno.Microphone;
using Lanteno.Security;
using Analysis;
using AudioProcessing;
using Channel = Lanteno.HardwareApi.Channel;

namespace Lanteno.AudioServer.Technologies.Measurement
{
    [DataContract]
    public class LantenoMic
    {
        [DataMember(Name = "FileName")]
        internal string _filename;

        [DataMember(Name = "Version")]
        internal Version _version;

        [DataMember(Name = "UnbalancedAdjustement")]
        internal float _unbalancedAdjustment = float.NaN;

        [DataMember(Name = "PolarityIsInverted")]
        internal bool _polarityIsInverted;

        [DataMember(Name = "TimeData")]
        internal SampledSignal _timeData;


        // not serialized

        Microphone.LantenoMic _realMic;



        // Constructor only for use by the deserializer
        private LantenoMic()
        {
        }

        static LantenoMic()
        {
            SignatureVerification.VerifyCaller();
        }



        [OnDeserialized]
        private void RecalculateCalculatedProperties(StreamingContext c)
        {
        }


        internal Microphone.LantenoMic GetMicrophone()
        {
            if(_realMic == null)
            {
                // The cached object is built from the field values at the time of the first call;
                // later calls return that same object.
                _realMic = Microphone.LantenoMic.Create(_filename, _version, _unbalancedAdjustment, _polarityIsInverted, _timeData);
            }
            return _realMic;
        }

    }

    [CollectionDataContract]
    public class ChannelKeyedCollection<T> : ObservableKeyedCollection<Channel, T>, IChannelCollection where T : IChannelItem, IChannelCollection
    {
        public ChannelKeyedCollection() : base() { }

        static ChannelKeyedCollection()
        {
            SignatureVerification.VerifyCaller();
        }

        protected override Channel GetKeyForItem(T item)
        {
            return item.Tag;
        }

        /// <summary>
        /// Copies the items, empties the collection, then rebuilds each item and adds it back in
        /// the original order, so each item's key is read again from its Tag after the rebuild.
        /// </summary>
        public void RebuildItems()
        {
            var list = this.ToList<T>();
            Clear();      // clears the outer collection

            foreach (T eachItem in list)
            {
                eachItem.RebuildItems();
                Add(eachItem);
            }
        }
    }
}
