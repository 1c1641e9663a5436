// Stand-in for the obfuscator's resource decoder (not in the tree). It decodes nothing:
// it hands back a zeroed table of 65,536 bytes, so every string lookup returns
// string.Empty and every embedded payload is absent. It holds no text.
using System.IO;

public static class StreamDecoder
{
    public const int TableSize = 65536;

    public static byte[] DecodeWithFallback(long key, Stream stream)
    {
        return new byte[TableSize];
    }
}
