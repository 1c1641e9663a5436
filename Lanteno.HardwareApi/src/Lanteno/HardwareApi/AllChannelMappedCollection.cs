/*
 * Builds on the channel-mapped collection so that each item it creates is flagged to match all
 * channels. It also supplies the factory helpers that build this exact type through a data
 * manager.
 */
using Lanteno.Core;
using System.Runtime.Serialization;
using Support;

namespace Lanteno.HardwareApi
{
    [DataContract]
    public class AllChannelMappedCollection<T> : ChannelMappedCollection<T>
        where T : IDataChangeNotifier
    {
        public AllChannelMappedCollection() { }
        public AllChannelMappedCollection(AllChannelMappedCollection<T> source) : base(source) { }

        // Make new objects always be AllChannels
        protected override IValueItem<T> CreateMappedObject(ChannelCollection channels)
        {
            IValueItem<T> newItem = base.CreateMappedObject(channels);
            // The flag is set after the base call has already added the item. That means the
            // add-time channel check ran against the item's initial or copied channels, not this
            // flag.
            newItem.Channels.AllChannels.Value = true;
            return newItem;
        }


        #region public static methods

        /// <summary>
        /// DataManager factory function 
        /// </summary>
        [FactoryMethod]
        public static IDataManager CreateDataManager2(DataFactory factory)
        {
            // A null factory falls back to CreateFactory(false), which gives a parameterless
            // factory for this exact collection type.
            return new DefaultDataManager<AllChannelMappedCollection<T>>(factory != null ? factory : CreateFactory(false));
        }

        public new static DataFactory CreateFactory(bool dispatchEventViaProtogenx)
        {
            return new DataFactory(typeof(AllChannelMappedCollection<T>), new object[] { }, dispatchEventViaProtogenx);
        }

        #endregion
    }
}
