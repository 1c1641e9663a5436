using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace AudioProcessing
{
	/// <summary>
	/// The compressed streams of the sample data written into XML (SampledSignal); the stream
	/// handed in is closed with the returned one.
	/// </summary>
	internal static class DeflateStreams
	{
		public static Stream CreateCompressionStream(Stream output)
		{
			return new DeflaterOutputStream(output);
		}

		public static Stream CreateDecompressionStream(Stream input)
		{
			return new InflaterInputStream(input);
		}
	}
}
