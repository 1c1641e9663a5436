/*
 * Loads the bytes of an embedded resource once, in the static constructor, and reads strings from
 * them by byte offset. Each entry is a length prefix of one, two or four bytes, followed by that
 * many bytes of UTF-16 text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace App
{
	/// <summary>
	/// Reads length-prefixed strings from an embedded resource.
	/// </summary>
	internal class StringTable
	{
		internal static readonly byte[] resourceData;

		static StringTable()
		{
			if (resourceData == null)
			{
				string resourceName = "QXVkeXNzZXkuQ29yZSQ=";
				byte[] nameBytes = Convert.FromBase64String(resourceName);
				resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);

				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
				resourceData = StreamDecoder.DecodeWithFallback(97L, stream);
			}
		}

		internal static string GetString(int offset)
		{
			int length;
			byte lead = resourceData[offset];

			// The top bits of the lead byte choose the prefix size. For example, lead 0x81
			// followed by 0x02 gives length (0x01 << 8) | 0x02 = 258 bytes, and the text starts
			// two bytes later.
			if ((lead & 0x80) == 0)
			{
				// One byte length prefix.
				length = lead;
				offset += 1;
			}
			else if ((lead & 0x40) == 0)
			{
				// Two byte length prefix.
				length = (lead & 0x7F) << 8;
				length |= resourceData[offset + 1];
				offset += 2;
			}
			else
			{
				// Four byte length prefix.
				length = (lead & 0x3F) << 24;
				length |= resourceData[offset + 1] << 16;
				length |= resourceData[offset + 2] << 8;
				length |= resourceData[offset + 3];
				offset += 4;
			}

			// A zero length yields an empty string without decoding.
			if (length < 1)
			{
				return string.Empty;
			}

			// The length counts bytes, not characters, so 258 bytes give 129 UTF-16 characters.
			string value = Encoding.Unicode.GetString(resourceData, offset, length);
			// Interning makes repeated reads of the same offset return one shared instance.
			return string.Intern(value);
		}
	}
}
