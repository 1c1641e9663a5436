/*
 * Loads a byte table once from an embedded resource whose name is stored as Base64. It then
 * returns interned UTF-16 strings from that table by byte offset.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Calibration
{
	internal class StringTable
	{
		internal static readonly byte[] EncodedStrings;

		static StringTable()
		{
			if (EncodedStrings == null)
			{
				string name = "QXVkeXNzZXkuTXVsdEVRNCQ=";
				byte[] array = Convert.FromBase64String(name);
				name = Encoding.UTF8.GetString(array, 0, array.Length);
				Stream manifestResourceStream = global::System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
				EncodedStrings = StreamDecoder.DecodeWithFallback(97L, manifestResourceStream);
			}
		}

		/// <summary>
		/// The offset points at a length prefix: top bit clear means one byte; bits 10 mean two
		/// big-endian bytes with the flag cleared; bits 11 mean four bytes. The length counts
		/// bytes, so a prefix of 0x06 gives three characters read from offset+1; a length of zero
		/// gives an empty string.
		/// </summary>
		internal static string LookupString(int offset)
		{
			int length = 0;
			if ((EncodedStrings[offset] & 0x80) == 0)
			{
				length = EncodedStrings[offset++];
			}
			else if ((EncodedStrings[offset] & 0x40) == 0)
			{
				length = (EncodedStrings[offset] & -129) << 8;
				length |= EncodedStrings[offset + 1];
				offset += 2;
			}
			else
			{
				length = (EncodedStrings[offset] & -193) << 24;
				length |= EncodedStrings[offset + 1] << 16;
				length |= EncodedStrings[offset + 2] << 8;
				length |= EncodedStrings[offset + 3];
				offset += 4;
			}
			if (length < 1)
			{
				return string.Empty;
			}
			string s = Encoding.Unicode.GetString(EncodedStrings, offset, length);
			return string.Intern(s);
		}
	}
}
