/*
 * Translates between three views of a speaker channel: a bit in a ChannelFlags mask, a zero-based
 * ChannelIndex equal to that bit's position, and a ChannelTag stored at that position in a
 * 25-entry table. Because bit n, index n and channelTags[n] name the same channel, IndexToFlag
 * shifts, IndexToTag indexes the table and TagToIndex searches it. GetFirstChannelIndex and
 * FlagsToChannelTags walk a mask from its lowest bit upward. ToIndexArray turns a tag collection
 * into either plain positions or table indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanteno.Core;
using Lanteno.HardwareApi;

namespace Support
{
    public static class ChannelMap
    {
        public enum SlotKind
        {
            Slot0 = 0,
            Slot1 = 1,
            Slot2 = 2,
            Slot3 = 3,
            Slot4 = 4
        }

        /// <summary>
        /// Bit n is the flag for ChannelIndex n, and composite members are unions of single bits.
        /// For example, Core5Point1 = 63 covers bits 0 to 5 (LeftFront through RightSurround), and
        /// ExtendedLayout = 13311 is ThroughHeight (bits 0 to 9) plus bits 12 and 13.
        /// </summary>
        [Flags]
        public enum ChannelFlags
        {
            None = 0,
            LeftFront = 1,
            RightFront = 2,
            Center = 4,
            Sub = 8,
            LeftSurround = 16,
            RightSurround = 32,
            LeftBack = 64,
            RightBack = 128,
            LeftHeight = 256,
            RightHeight = 512,
            LeftWide = 1024,
            RightWide = 2048,
            SubRight = 4096,
            Reserved13 = 8192,
            Reserved14 = 16384,
            Reserved15 = 32768,
            LeftSideHeight = 65536,
            RightSideHeight = 131072,
            LeftRearHeight = 262144,
            RightRearHeight = 524288,
            Reserved20 = 1048576,
            Reserved21 = 2097152,
            Reserved22 = 4194304,
            Reserved23 = 8388608,
            Reserved24 = 16777216,
            NoneAlias = 0,
            Reserved24Alias = 16777216,
            Front = 3,
            Surround = 48,
            Wide = 3072,
            Height = 768,
            Back = 192,
            SideHeight = 196608,
            RearHeight = 786432,
            FrontAndSub = 11,
            Core5Point1 = 63,
            Base7Point1 = 255,
            ThroughHeight = 1023,
            ExtendedLayout = 13311,
            AllStandard = 4095,
            ExtendedLayoutAlias = 13311,
            SubExtended = 12296,
            UpperPlusSurround = 4080,
            AllExceptSub = 4087
        }

        public enum ChannelOption
        {
            Option0 = 0,
            Option1 = 1,
            Option2 = 2
        }

        /// <summary>
        /// Values 0 to 24 match the positions of channelTags and the bits of ChannelFlags.
        /// Reserved25 and Invalid lie outside the table, and Invalid (26) is what lookups return
        /// when nothing matches. The alias members reuse existing values.
        /// </summary>
        public enum ChannelIndex
        {
            LeftFront = 0,
            RightFront = 1,
            Center = 2,
            Sub = 3,
            LeftSurround = 4,
            RightSurround = 5,
            LeftBack = 6,
            RightBack = 7,
            LeftHeight = 8,
            RightHeight = 9,
            LeftWide = 10,
            RightWide = 11,
            SubRight = 12,
            Reserved13 = 13,
            Reserved14 = 14,
            Reserved15 = 15,
            LeftSideHeight = 16,
            RightSideHeight = 17,
            LeftRearHeight = 18,
            RightRearHeight = 19,
            Reserved20 = 20,
            Reserved21 = 21,
            Reserved22 = 22,
            Reserved23 = 23,
            Reserved24 = 24,
            Reserved25 = 25,
            Invalid = 26,
            SubAlias = 3,
            Reserved13Alias = 13,
            CenterAlias = 2,
            LeftBackAlias = 6,
            Reserved14Alias = 14,
            Reserved21Alias = 21
        }

        public const float ZeroValue = 0f;
        public const float OneValue = 1f;
        public const float TwoValue = 2f;
        /// <summary>
        /// These delegates are created on first use by ToIndexArray, so later calls reuse them
        /// instead of allocating new ones.
        /// </summary>
        private static Func<ChannelTag, int, int> positionSelector;
        private static Func<ChannelTag, int> tagIndexSelector;
        /// <summary>
        /// Indexed by ChannelIndex. Slots 13 to 15 and 20 to 24 hold null, so those indices map to
        /// no tag. The length of 25 is the bound checked by IndexToFlag, IndexToTag,
        /// IndexToTagAlias and TagToIndex.
        /// </summary>
        private static ChannelTag[] channelTags = { ChannelTag.LeftFront, ChannelTag.RightFront, ChannelTag.Center, ChannelTag.Sub, ChannelTag.LeftSurround, ChannelTag.RightSurround, ChannelTag.LeftBack, ChannelTag.RightBack, ChannelTag.LeftHeight, ChannelTag.RightHeight, ChannelTag.LeftWide, ChannelTag.RightWide, ChannelTag.SubRight, null, null, null, ChannelTag.LeftSideHeight, ChannelTag.RightSideHeight, ChannelTag.LeftRearHeight, ChannelTag.RightRearHeight, null, null, null, null, null };

        public enum ChannelGroup
        {
            Group0 = 0,
            Group1 = 1,
            Group2 = 2,
            Group3 = 3,
            Group4 = 4
        }

        public enum ChannelMapMode
        {
            Position = 0,
            Lookup = 1,
            Extended = 2
        }

        public enum PayloadKind
        {
            Kind0 = 0,
            Kind1 = 1,
            Kind2 = 2
        }

        /// <summary>
        /// Returns the index of the lowest set bit; for example, Surround (48 = 16 | 32) gives
        /// LeftSurround (4). A zero mask never enters the loop and yields Invalid. Otherwise the
        /// scan from bit 0 upward returns at the first set bit it meets.
        /// </summary>
        public static ChannelIndex GetFirstChannelIndex(ChannelFlags flags)
        {
            uint bits = (uint)flags;
            uint mask = 1u;
            for (int index = 0; mask != 0 && bits != 0; mask <<= 1)
            {
                if ((mask & bits) != 0)
                    return (ChannelIndex)index;
                index++;
            }
            return ChannelIndex.Invalid;
        }

        public static List<ChannelTag> FlagsToChannelTags(ChannelFlags flags)
        {
            List<ChannelTag> tags = new List<ChannelTag>();
            uint bits = (uint)flags;
            uint mask = 1u;
            for (int index = 0; mask != 0 && bits != 0; mask <<= 1)
            {
                if ((mask & bits) != 0)
                {
                    // Tags come out in ascending bit order, so Front (3) gives LeftFront then
                    // RightFront. A reserved bit, or any bit at position 25 or above, adds a null
                    // entry.
                    tags.Add(IndexToTag((ChannelIndex)index));
                    // Clearing each found bit lets the loop end as soon as no higher bits remain,
                    // instead of scanning all 32 positions.
                    bits &= ~mask;
                }
                index++;
            }
            return tags;
        }

        public static int[] ToIndexArray(ChannelMapMode mode, ReadOnlyObservableCollectionS<ChannelTag> channels)
        {
            ChannelMapMode selectedMode = mode;
            // Position mode ignores the tags themselves and returns their positions 0 to n-1.
            // Every other mode, Extended included, looks each tag up in the table.
            if (selectedMode == ChannelMapMode.Position)
            {
                ReadOnlyObservableCollectionS<ChannelTag> positionChannels = channels;
                if (positionSelector == null)
                {
                    positionSelector = SelectPosition;
                }
                return ((IEnumerable<ChannelTag>)positionChannels).Select(positionSelector).ToArray();
            }
            ReadOnlyObservableCollectionS<ChannelTag> lookupChannels = channels;
            if (tagIndexSelector == null)
            {
                tagIndexSelector = SelectTagIndex;
            }
            // Tags that are not in the table come out as 26, the value of Invalid.
            return ((IEnumerable<ChannelTag>)lookupChannels).Select(tagIndexSelector).ToArray();
        }

        public static ChannelFlags IndexToFlag(ChannelIndex index)
        {
            // The uint cast turns negative indices into large values, so this one comparison
            // rejects both negatives and anything past 24. Reserved25 and Invalid therefore give
            // None.
            if ((uint)index < channelTags.Length)
            {
                return (ChannelFlags)(1 << (int)index);
            }
            return ChannelFlags.None;
        }

        public static ChannelTag IndexToTag(ChannelIndex index)
        {
            if ((uint)index < channelTags.Length)
            {
                return channelTags[(int)index];
            }
            return null;
        }

        /// <summary>
        /// Same bounds check and table read as IndexToTag, so both return the same result for every
        /// index.
        /// </summary>
        public static ChannelTag IndexToTagAlias(ChannelIndex index)
        {
            if ((uint)index < channelTags.Length)
            {
                return channelTags[(int)index];
            }
            return null;
        }

        public static ChannelIndex TagToIndex(ChannelTag tag)
        {
            // A null tag returns Invalid without searching.
            if ((object)tag != null)
            {
                // Linear search over the table, in which the first slot whose entry equals the tag
                // decides the index.
                for (int index = 0; index < channelTags.Length; index++)
                {
                    if (tag.Equals(channelTags[index]))
                    {
                        return (ChannelIndex)index;
                    }
                }
            }
            return ChannelIndex.Invalid;
        }

        /// <summary>
        /// Fed to the Select overload that also passes each element's position, so the result is
        /// simply 0, 1, 2 and so on.
        /// </summary>
        private static int SelectPosition(ChannelTag tag, int position)
        {
            return position;
        }

        /// <summary>
        /// Casts the enum result to int, so an unknown tag becomes 26.
        /// </summary>
        private static int SelectTagIndex(ChannelTag tag)
        {
            return (int)TagToIndex(tag);
        }
    }
}
