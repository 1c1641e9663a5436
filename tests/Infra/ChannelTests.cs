/*
 * Checks how ChannelManager turns tag pairs into shared Channel objects, how left and right tags
 * pair, how a ChannelCollection matches channels and reports changes, and that a Channel read back
 * by a serializer still finds dictionary entries. It also checks that a Range reads and stores its
 * limits in the unit chosen by an IUnitSelector. GetChannelsByTags and GetChannels are static and
 * go through ChannelManager.CurrentInstance, so every channel test first installs a fresh manager.
 * The Range test uses DoublingSelector, whose two units differ by a factor of two.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Lanteno.HardwareApi;
using Support;
using Xunit;

namespace Lanteno.Tests
{
    /// <summary>
    /// ChannelManager.CurrentInstance is one for the process: tests that set it (or start code
    /// that does) belong to this collection, so they do not run at the same time.
    /// </summary>
    [Collection("ChannelManager.CurrentInstance")]
    public class ChannelTests
    {
        [Fact]
        public void ManagerGivesOneChannelPerTagPair()
        {
            ChannelManager manager = new ChannelManager();
            ChannelManager.CurrentInstance = manager;
            // The count taken before any lookup is the baseline for the growth checked at the end.
            int predefined = manager.ChannelTagCollection.Count;

            Channel mic = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags(ChannelTag.MainMic.Name, "Mic in", false));
            Channel first = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags("21", "Output21"));
            Channel again = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags("21", "Output21"));
            Channel second = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags("22", "Output22"));

            Assert.True(mic.ChannelTag.IsPredefined);
            Assert.False(mic.ConnectionPointTag.IsHidden);
            // Looking up the same tag pair again returns the very same Channel object rather than
            // a new one.
            Assert.Same(first, again);
            Assert.NotEqual(first, second);
            Assert.True(first.ChannelTag.IsHidden);
            // Two new tag pairs, one repeat and the predefined microphone grow the collection by
            // exactly 2, so the predefined tag adds nothing and the repeat reuses its entry.
            Assert.Equal(predefined + 2, manager.ChannelTagCollection.Count);
        }

        [Fact]
        public void LeftAndRightPairButNumberedTagsDoNot()
        {
            ChannelManager.CurrentInstance = new ChannelManager();
            ChannelTag one = ChannelManager.GetChannelsByTags("21", "Output21").Item1;
            ChannelTag two = ChannelManager.GetChannelsByTags("22", "Output22").Item1;

            Assert.True(ChannelTag.HasSameLeftRightMetadata(ChannelTag.Left, ChannelTag.Right));
            Assert.False(ChannelTag.HasSameLeftRightMetadata(one, two));
            Assert.False(ChannelTag.HasSameLeftRightMetadata(ChannelTag.Left, null));
            // Numbered tags compare by name here, so "21" sorts before "22".
            Assert.True(one.CompareTo(two) < 0);
        }

        [Fact]
        public void CollectionMatchesItsChannelsOrAllAndNamesTheChangedPart()
        {
            ChannelManager.CurrentInstance = new ChannelManager();
            Channel first = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags("21", "Output21"));
            Channel second = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags("22", "Output22"));
            ChannelCollection channels = new ChannelCollection(new[] { first });
            List<object> sources = new List<object>();
            // Each DataChanged records the object where the change began, which shows which part
            // of the collection changed.
            channels.DataChanged += (s, e) => sources.Add(e.GetOriginalSource());

            Assert.True(channels.Matches(first));
            Assert.False(channels.Matches(second));
            Assert.False(channels.MatchesMultipleChannels);

            // Turning AllChannels on makes the collection match any channel and raises exactly one
            // DataChanged, whose source is AllChannels itself.
            channels.AllChannels.Value = true;

            Assert.True(channels.Matches(second));
            Assert.True(channels.MatchesMultipleChannels);
            Assert.Equal(new object[] { channels.AllChannels }, sources);
        }

        [Fact]
        public void ChannelReadBackFindsTheEntryOfTheOriginal()
        {
            ChannelManager.CurrentInstance = new ChannelManager();
            Channel channel = ChannelManager.GetChannels(ChannelManager.GetChannelsByTags("21", "Output21"));
            Dictionary<Channel, float> trims = new Dictionary<Channel, float> { { channel, 3f } };
            NetDataContractSerializer serializer = new NetDataContractSerializer();
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, channel);
                // The stream is rewound so ReadObject starts at the written data.
                stream.Position = 0;
                Channel copy = (Channel)serializer.ReadObject(stream);

                Assert.NotSame(channel, copy);
                Assert.Equal(channel, copy);
                float trim;
                // Finding the entry under the copy means Equals and GetHashCode agree for a
                // Channel and its serialized copy, not only for the same reference.
                Assert.True(trims.TryGetValue(copy, out trim));
            }
        }

        private enum Level { Decibel, Double }

        /// <summary>Test double: the second unit counts twice the first.</summary>
        private sealed class DoublingSelector : IUnitSelector<float, Level>
        {
            /// <summary>
            /// The default is the first enum member, Decibel, so values start out unconverted.
            /// </summary>
            private Level _selected;
            public event PropertyChangedEventHandler PropertyChanged;
            public IEnumerable<Level> AllUnits { get { return new[] { Level.Decibel, Level.Double }; } }
            public Level SelectedUnit
            {
                get { return _selected; }
                set { _selected = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedUnit")); }
            }
            /// <summary>
            /// Converts a value held in the given unit into the selected unit.
            /// </summary>
            public float Resolve(float value, Level unit) { return Resolve(value, unit, _selected); }
            public float Resolve(float value, Level from, Level to)
            {
                // From Decibel to Double multiplies by 2 (12 gives 24); from Double to Decibel
                // divides by 2 (10 gives 5).
                return from == to ? value : (to == Level.Double ? value * 2 : value / 2);
            }
        }

        [Fact]
        public void RangeReadsLimitsInTheSelectedUnit()
        {
            DoublingSelector selector = new DoublingSelector();
            Range<float, Level> range = new Range<float, Level>(-12f, 12f, 0.5f, 1f, selector);
            List<string> changed = new List<string>();
            range.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            selector.SelectedUnit = Level.Double;
            // With Double selected, this 10 is taken in Double units.
            range.Maximum = 10f;

            // The stored minimum of -12 reads as -24 once Double is selected, and the unit switch
            // raises a Minimum change.
            Assert.Equal(-24f, range.Minimum);
            Assert.Contains("Minimum", changed);
            selector.SelectedUnit = Level.Decibel;
            // The Maximum set as 10 in Double units reads back as 10 / 2 = 5 after switching to
            // Decibel, so the range converted it on storing.
            Assert.Equal(5f, range.Maximum);
            Assert.Equal(-12f, range.Minimum);
        }
    }
}
