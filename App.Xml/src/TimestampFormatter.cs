using System;
using System.Security.Cryptography;

namespace App.Xml
{
	/// <summary>
	/// Converts date/time values to and from the standard text format.
	/// </summary>
	public sealed class TimestampFormatter
	{
	    internal const string TimestampPattern = "yyyyMMddHHmmss";
	    
		/// <summary>
		/// Constructor hidden because TimestampFormatter has only static members.
		/// </summary>
		private TimestampFormatter()
		{
		}

		/// <summary>
		/// Format the provided date/time as a String using the standard format.
		/// The returned date/time is in the local time zone.
		/// </summary>
		public static string FormatTimestamp(DateTime dt)
		{
			// The output is always 14 digits, year first, so the texts sort in time order. The
			// offset and fractional seconds are not kept.
			return dt.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		}
		
		/// <summary>
		/// Parse the provided date/time as a String using the standard format.
		/// The provided string is assumed to be in the local time zone.
		/// </summary>
		public static DateTime ParseTimestamp(string dt)
		{
			// ParseExact throws FormatException when the text is not exactly this 14-digit layout,
			// and ArgumentNullException for null.
			return DateTime.ParseExact(dt, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
