// This assembly's reader of its hidden string table (the class is not in the tree; App.Xml's
// ResourceStrings, its neighbour, is internal to App.Xml). Written like that neighbour: the table
// comes through the decoder from the assembly's embedded resource.
namespace Support
{
    /// <summary>
    /// Holds the strings used by this assembly's code, read by byte offset from a table loaded
    /// once from an embedded resource.
    /// </summary>
    internal class ResourceStrings
    {
        internal static readonly byte[] stringTable;

        static ResourceStrings()
        {
            if ((stringTable == null))
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + "$");
                stringTable = StreamDecoder.DecodeWithFallback(97L, stream);
            }
        }

        /// <summary>
        /// The index is a byte offset to a length prefix, and the length counts bytes of UTF-16
        /// text. A top bit of 0 means a one-byte length, top bits 10 a two-byte length of 14 bits,
        /// top bits 11 a four-byte length of 30 bits.
        /// </summary>
        internal static string GetString(int index)
        {
            int length = 0;
            if (((stringTable[index] & 128) == 0))
            {
                length = stringTable[index];
                index = (index + 1);
            }
            else
            {
                if (((stringTable[index] & 64) == 0))
                {
                    length = (stringTable[index] & -129);
                    length = (length << 8);
                    length = (length | stringTable[(index + 1)]);
                    index = (index + 2);
                }
                else
                {
                    length = (stringTable[index] & -193);
                    length = (length << 24);
                    length = (length | (stringTable[(index + 1)] << 16));
                    length = (length | (stringTable[(index + 2)] << 8));
                    length = (length | stringTable[(index + 3)]);
                    index = (index + 4);
                }
            }
            if ((length < 1))
            {
                return string.Empty;
            }
            string result = System.Text.Encoding.Unicode.GetString(stringTable, index, length);
            return string.Intern(result);
        }
    }
}
