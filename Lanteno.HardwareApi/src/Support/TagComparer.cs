using System.Collections.Generic;
using System.Linq;
using Lanteno.HardwareApi;

namespace Support
{
    /// <summary>
    /// The comparison of two tags that carry the same name, used by their Equals.
    /// </summary>
    internal static class TagComparer
    {
        /// <summary>
        /// Two channel tags are equal when they agree in description, in the hidden and predefined
        /// flags and in their value for every metadata known to the system (the predefined ones and
        /// those of the current channel manager); values are compared by name.
        /// </summary>
        public static bool EqualObjects(ChannelTag a, ChannelTag b)
        {
            if (a.Description != b.Description || a.IsHidden != b.IsHidden || a.IsPredefined != b.IsPredefined)
            {
                return false;
            }
            IEnumerable<ChannelMetadata> metadata = ChannelMetadata.PredefinedChannelMetadata;
            if (ChannelManager.CurrentInstance != null)
            {
                metadata = metadata.Union(ChannelManager.CurrentInstance.ChannelMetadataCollection);
            }
            foreach (ChannelMetadata md in metadata)
            {
                ChannelMetadata.MetadataValue valueA = a.GetMetadataValue(md);
                ChannelMetadata.MetadataValue valueB = b.GetMetadataValue(md);
                if ((valueA == null) != (valueB == null))
                {
                    return false;
                }
                if (valueA != null && valueA.Name != valueB.Name)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Two connection point tags of the same name are the same tag when they belong to the
        /// same client type; the same name on another block type is another tag.
        /// </summary>
        public static bool AreEquivalent(ConnectionPointTag a, ConnectionPointTag b)
        {
            return Equals(a.ClientType, b.ClientType);
        }
    }
}
