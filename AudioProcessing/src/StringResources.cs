/*
 * Loads a decoded byte table from an embedded resource once per process and reads length-prefixed
 * UTF-16 strings out of it by byte offset.
 */
using System;

namespace AudioProcessing
{
    internal class StringResources
    {
        internal static readonly byte[] resourceBytes;

        static StringResources()
        {
            if (resourceBytes == null)
            {
                // The resource name is stored base64-encoded and is turned back into text through
                // UTF-8 before the lookup.
                string name = "QXVkeXNzZXkuRHNwMiQ=";
                byte[] bytes = Convert.FromBase64String(name);
                name = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
                resourceBytes = StreamDecoder.DecodeWithFallback(97L, stream);
            }
        }

        /// <summary>
        /// index is the byte offset of a length prefix, not a string number. The top bits set the
        /// prefix size: 0xxxxxxx takes one byte, 10xxxxxx two and 11xxxxxx four, and the remaining
        /// bits give the text's byte count. For example, 0x81 0x02 means 258 bytes, which is 129
        /// UTF-16 characters.
        /// </summary>
        internal static string GetString(int index)
        {
            int length = 0;

            if ((resourceBytes[index] & 128) == 0)
            {
                length = resourceBytes[index];
                index++;
            }
            else if ((resourceBytes[index] & 64) == 0)
            {
                length = (resourceBytes[index] & -129) << 8;
                length |= resourceBytes[index + 1];
                index += 2;
            }
            else
            {
                length = (resourceBytes[index] & -193) << 24;
                length |= resourceBytes[index + 1] << 16;
                length |= resourceBytes[index + 2] << 8;
                length |= resourceBytes[index + 3];
                index += 4;
            }

            if (length < 1)
            {
                return string.Empty;
            }

            string text = System.Text.Encoding.Unicode.GetString(resourceBytes, index, length);
            // Interned so that repeated lookups share one string instance.
            return string.Intern(text);
        }
    }
}
