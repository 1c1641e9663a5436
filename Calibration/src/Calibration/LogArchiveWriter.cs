/*
 * Writes log entries into a new zip archive under the user's Personal folder, named from the
 * current time and a session id. Callers add entries through OpenEntry and must dispose the writer
 * to finish the archive.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Lanteno.Security;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace Calibration
{
	internal class LogArchiveWriter : IDisposable
	{
		private readonly string archivePath;

		private readonly ZipArchive archive;

		internal LogArchiveWriter(int sessionId)
		{
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + StringTable.LookupString(5468);
			Directory.CreateDirectory(folder);
			string prefix = folder;
			string separator = StringTable.LookupString(5521);
			DateTime now = DateTime.Now;
			archivePath = prefix + separator + now.ToString(StringTable.LookupString(5524)) + StringTable.LookupString(5541) + sessionId + StringTable.LookupString(5554);
			int attempt = 1;
			StringBuilder stringBuilder;
			// Each retry reformats the current time and adds the attempt count, starting at 1,
			// until a free name is found.
			while (File.Exists(archivePath))
			{
				stringBuilder = new StringBuilder(folder);
				stringBuilder.Append(StringTable.LookupString(5521));
				stringBuilder.Append(DateTime.Now.ToString(StringTable.LookupString(5524)));
				stringBuilder.Append(StringTable.LookupString(5541));
				stringBuilder.Append(sessionId);
				stringBuilder.Append(StringTable.LookupString(5563));
				stringBuilder.Append(attempt);
				stringBuilder.Append(StringTable.LookupString(5554));
				archivePath = stringBuilder.ToString();
				attempt++;
			}
			// FileMode.Create would overwrite an existing file, so the loop above picks an unused
			// path first.
			archive = new ZipArchive(File.Open(archivePath, FileMode.Create), ZipArchiveMode.Create);
		}

		static LogArchiveWriter()
		{
			SignatureVerification.VerifyCaller();
		}

		internal Stream OpenEntry(string entryName)
		{
			ZipArchiveEntry zipArchiveEntry = archive.CreateEntry(entryName);
			return zipArchiveEntry.Open();
		}

		public void Dispose()
		{
			archive.Dispose();
		}

		internal static Stream WrapWithDeflater(Stream output)
		{
			// Because IsStreamOwner is false, closing the deflater leaves the entry stream open,
			// so the caller still closes that stream.
			return new DeflaterOutputStream(output)
			{
				IsStreamOwner = false
			};
		}
	}
}
