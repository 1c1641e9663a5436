using System;

namespace Calibration
{
    /// <summary>
    /// Turns a text of hexadecimal digit pairs into bytes; "0aff" gives { 0x0a, 0xff }.
    /// </summary>
    internal static class ByteConverter
    {
        internal static byte[] FromString(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
