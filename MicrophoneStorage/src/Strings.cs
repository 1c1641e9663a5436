using System.IO;
using System.Reflection;
using System.Text;

namespace MicrophoneStorage
{
    /// <summary>
    /// Reads length-prefixed strings from this assembly's embedded table, as the tables of the
    /// other assemblies do. The table is handed back by the decoder; with no resource it is blank.
    /// </summary>
    internal static class Strings
    {
        internal static readonly byte[] resourceData;

        static Strings()
        {
            string resourceName = Assembly.GetExecutingAssembly().GetName().Name + "$";
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            resourceData = StreamDecoder.DecodeWithFallback(97L, stream);
        }

        /// <summary>
        /// Reads one length-prefixed UTF-16 string at a byte offset. The top bits of the lead byte
        /// set the prefix width: 0xxxxxxx one byte, 10xxxxxx two bytes, 11xxxxxx four bytes.
        /// </summary>
        internal static string Get(int offset)
        {
            int length;
            byte lead = resourceData[offset];

            if ((lead & 0x80) == 0)
            {
                length = lead;
                offset += 1;
            }
            else if ((lead & 0x40) == 0)
            {
                length = (lead & 0x7F) << 8;
                length |= resourceData[offset + 1];
                offset += 2;
            }
            else
            {
                length = (lead & 0x3F) << 24;
                length |= resourceData[offset + 1] << 16;
                length |= resourceData[offset + 2] << 8;
                length |= resourceData[offset + 3];
                offset += 4;
            }

            if (length < 1)
            {
                return string.Empty;
            }

            return string.Intern(Encoding.Unicode.GetString(resourceData, offset, length));
        }
    }
}
