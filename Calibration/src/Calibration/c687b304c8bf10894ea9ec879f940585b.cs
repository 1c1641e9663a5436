/*
 * Holds three groups of helpers: byte conversions with Rijndael stream wrappers, a progress
 * fan-in, and a licence expiry check. The IV-carrying streams share one framing, a 4-byte IV
 * length from IntToBytes followed by the IV bytes, so a stream written by one overload must be
 * read by the matching overload with the same key. Keys come from StringTable entries turned into
 * bytes by ByteConverter, and the keyed variants mix two entries. ProgressAggregator averages the
 * percentages of the reporters it hands out into one status service. ExpiryChecker records the
 * last-seen clock time in the user registry before comparing against an expiry date.
 */
using System.Linq;

namespace Calibration {
	/// <summary>
	/// Static helpers only; the private constructor keeps the type from being instantiated.
	/// </summary>
	public sealed class SecureSerializer {
		private SecureSerializer() {
		}

		static SecureSerializer() {
			Lanteno.Security.SignatureVerification.VerifyAssembly(System.Reflection.Assembly.GetExecutingAssembly());
		}

		/// <summary>
		/// Buffer.BlockCopy copies the raw memory of the int, so the bytes come out in machine byte
		/// order (1 gives 01 00 00 00 on a little-endian machine).
		/// </summary>
		public static byte[] IntToBytes(int value) {
			int[] c = new int[1] {
				value
			};
			byte[] d = new byte[4];
			System.Buffer.BlockCopy(c, 0, d, 0, 4);
			return d;
		}

		public static byte[] FloatToBytes(float value) {
			float[] c = new float[1] {
				value
			};
			byte[] d = new byte[4];
			System.Buffer.BlockCopy(c, 0, d, 0, 4);
			return d;
		}

		public static byte[] DoubleToBytes(double value) {
			double[] c = new double[1] {
				value
			};
			byte[] d = new byte[8];
			System.Buffer.BlockCopy(c, 0, d, 0, 8);
			return d;
		}

		/// <summary>
		/// Accepts exactly 4 bytes and throws ApplicationException otherwise; it reverses
		/// IntToBytes on a machine with the same byte order.
		/// </summary>
		public static int BytesToInt(byte[] bytes) {
			if (bytes.Length != 4) {
				throw new System.ApplicationException(StringTable.LookupString(19297));
			}
			int[] c = new int[1];
			System.Buffer.BlockCopy(bytes, 0, c, 0, 4);
			return c[0];
		}

		public static float BytesToFloat(byte[] bytes) {
			if (bytes.Length != 4) {
				throw new System.ApplicationException(StringTable.LookupString(19366));
			}
			float[] c = new float[1];
			System.Buffer.BlockCopy(bytes, 0, c, 0, 4);
			return c[0];
		}

		public static double BytesToDouble(byte[] bytes) {
			if (bytes.Length != 8) {
				throw new System.ApplicationException(StringTable.LookupString(19439));
			}
			double[] c = new double[1];
			System.Buffer.BlockCopy(bytes, 0, c, 0, 8);
			return c[0];
		}

		/// <summary>
		/// A fresh IV is generated on each call and written to ms as a length prefix plus the IV
		/// before any ciphertext, which is the layout CreateDecryptingStream reads back. With the
		/// default 16-byte IV, the header is 20 bytes. The caller owns the returned CryptoStream
		/// and must close it or call FlushFinalBlock so that the final padded block reaches ms.
		/// </summary>
		private static System.Security.Cryptography.CryptoStream CreateEncryptingStream(System.IO.Stream ms, byte[] key) {
			System.Security.Cryptography.RijndaelManaged c = new System.Security.Cryptography.RijndaelManaged();
			c.Key = key;
			c.GenerateIV();
			System.Security.Cryptography.ICryptoTransform d = c.CreateEncryptor();
			System.Security.Cryptography.CryptoStream e = new System.Security.Cryptography.CryptoStream(ms, d, System.Security.Cryptography.CryptoStreamMode.Write);
			ms.Write(IntToBytes(c.IV.Length), 0, 4);
			ms.Write(c.IV, 0, c.IV.Length);
			return e;
		}

		/// <summary>
		/// Unlike the other writers, this one puts no IV header in front of the data, so its output
		/// cannot be read by CreateDecryptingStream.
		/// </summary>
		public static System.Security.Cryptography.CryptoStream CreateEcbWriteStream(System.IO.Stream ms) {
			System.Security.Cryptography.RijndaelManaged c = new System.Security.Cryptography.RijndaelManaged();
			c.BlockSize = 128;
			c.KeySize = 128;
			string d = StringTable.LookupString(19514);
			char[] e = d.ToCharArray();
			System.Text.StringBuilder f = new System.Text.StringBuilder();
			// Keeps only the characters at even indices, so "a1b2" becomes "ab" before it is
			// converted to key bytes.
			for (int g = 0; g < e.Length; g += 2) {
				f.Append(e[g]);
			}
			c.Key = ByteConverter.FromString(f.ToString());
			c.Mode = System.Security.Cryptography.CipherMode.ECB;
			return new System.Security.Cryptography.CryptoStream(
				ms,
				c.CreateEncryptor(),
				System.Security.Cryptography.CryptoStreamMode.Write);
		}

		/// <summary>
		/// Reads the 4-byte IV length with BytesToInt, then that many IV bytes, leaving ms
		/// positioned at the first ciphertext byte for the returned reading stream.
		/// </summary>
		public static System.Security.Cryptography.CryptoStream CreateDecryptingStream(System.IO.Stream ms, byte[] key) {
			System.Security.Cryptography.RijndaelManaged c = new System.Security.Cryptography.RijndaelManaged();
			c.Key = key;
			byte[] d = new byte[4];
			int g = ms.Read(d, 0, 4);
			d = new byte[BytesToInt(d)];
			int h = ms.Read(d, 0, d.Length);
			c.IV = d;
			System.Security.Cryptography.ICryptoTransform e = c.CreateDecryptor();
			System.Security.Cryptography.CryptoStream f = new System.Security.Cryptography.CryptoStream(ms, e, System.Security.Cryptography.CryptoStreamMode.Read);
			return f;
		}

		/// <summary>
		/// This overload and the matching decrypting overload both take their key from entry 19514,
		/// so data written by one can be read by the other.
		/// </summary>
		public static System.Security.Cryptography.CryptoStream CreateEncryptingStream(System.IO.Stream ms) {
			byte[] c = ByteConverter.FromString(StringTable.LookupString(19514));
			return CreateEncryptingStream(ms, c);
		}

		public static System.Security.Cryptography.CryptoStream CreateDecryptingStream(System.IO.Stream ms) {
			byte[] c = ByteConverter.FromString(StringTable.LookupString(19514));
			return CreateDecryptingStream(ms, c);
		}

		/// <summary>
		/// Walks all eight bits starting from the lowest, adding each bit into c and then shifting
		/// c left.
		/// </summary>
		private static byte ReverseBits(byte nybble) {
			byte c = 0;
			for (int d = 0; d < 8; d++) {
				c = (byte) (c + (nybble & 1));
				nybble >>= 1;
				c <<= 1;
			}
			return c;
		}

		/// <summary>
		/// The key is derived from two table entries: each byte of the second goes through
		/// ReverseBits and is XORed with the first entry read backwards, so d[0] pairs with
		/// c[d.Length - 1]. The first entry must be at least as long as the second.
		/// CreateKeyedReadStream and DecryptBlock repeat the same derivation, so any change here
		/// has to be made in all three.
		/// </summary>
		public static System.Security.Cryptography.CryptoStream CreateKeyedWriteStream(System.IO.Stream ms) {
			byte[] c = ByteConverter.FromString(StringTable.LookupString(19514));
			byte[] d = ByteConverter.FromString(StringTable.LookupString(19644));
			for (int e = 0; e < d.Length; e++) {
				d[e] = (byte) (ReverseBits(d[e]) ^ c[d.Length - e - 1]);
			}
			return CreateEncryptingStream(ms, d);
		}

		public static System.Security.Cryptography.CryptoStream CreateKeyedReadStream(System.IO.Stream ms) {
			byte[] c = ByteConverter.FromString(StringTable.LookupString(19514));
			byte[] d = ByteConverter.FromString(StringTable.LookupString(19644));
			for (int e = 0; e < d.Length; e++) {
				d[e] = (byte) (ReverseBits(d[e]) ^ c[d.Length - e - 1]);
			}
			return CreateDecryptingStream(ms, d);
		}

		/// <summary>
		/// Uses the derived key, but the IV comes from the caller instead of a stream header, and
		/// the whole buffer is decrypted in one TransformFinalBlock call. Because of that, data
		/// must be the complete ciphertext.
		/// </summary>
		public static byte[] DecryptBlock(byte[] data, byte[] iv) {
			byte[] c = ByteConverter.FromString(StringTable.LookupString(19514));
			byte[] d = ByteConverter.FromString(StringTable.LookupString(19644));
			for (int e = 0; e < d.Length; e++) {
				d[e] = (byte) (ReverseBits(d[e]) ^ c[d.Length - e - 1]);
			}
			System.Security.Cryptography.ICryptoTransform o =
				new System.Security.Cryptography.RijndaelManaged {
					Key = d,
					IV = iv
				}
				.CreateDecryptor();
			{
				System.Security.Cryptography.ICryptoTransform transform = o;
				return
					transform.TransformFinalBlock(data, 0, data.Length);
			}
		}
	}

	/// <summary>
	/// Gives several workers their own status service and reports the mean of their latest
	/// percentages to a single underlying service.
	/// </summary>
	internal class ProgressAggregator {

		private readonly Lanteno.MultEQ4.StatusService statusService;

		/// <summary>
		/// Holds the latest percent per reporter, keyed by reporter instance; it is guarded by
		/// lock(this).
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<ProgressAggregator.ProgressReporter, float> progressByReporter = new System.Collections.Generic.Dictionary<ProgressAggregator.ProgressReporter, float>();

		internal ProgressAggregator(Lanteno.MultEQ4.StatusService statusService) {
			if (statusService == null) {
				throw new System.ArgumentNullException(StringTable.LookupString(19774));
			}
			this.statusService = statusService;
		}

		static ProgressAggregator() {
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}

		/// <summary>
		/// Each new reporter starts at 0 and counts in the average at once. If two reporters are at
		/// 100 and a third is created, the next report shows about 67.
		/// </summary>
		public Lanteno.MultEQ4.StatusService CreateReporter() {
			ProgressAggregator.ProgressReporter c = new ProgressAggregator.ProgressReporter(this);
			lock (this) {
				progressByReporter.Add(c, 0f);
			}
			return c;
		}

		/// <summary>
		/// The underlying UpdateStatus is called while the lock is held, so the average and the
		/// update it sends stay consistent across threads. With three reporters at 90, 0 and 0, the
		/// value sent is 30.
		/// </summary>
		private void ReportProgress(ProgressAggregator.ProgressReporter reporter, float percent) {
			lock (this) {
				progressByReporter[reporter] = percent;
				statusService.UpdateStatus(progressByReporter.Values.Average());
			}
		}

		/// <summary>
		/// Only the progress percent is merged; cancellation, channel steps and status text go
		/// straight to the shared service.
		/// </summary>
		internal class ProgressReporter : Lanteno.MultEQ4.StatusService {
			private readonly ProgressAggregator aggregator;

			internal ProgressReporter(ProgressAggregator aggregator) {
				this.aggregator = aggregator;
			}

			public void UpdateStatus(float percent) {
				aggregator.ReportProgress(this, percent);
			}

			public bool IsCancelled() {
				return aggregator.statusService.IsCancelled();
			}

			// A reporter's channel step and status text go to the status service it reports to.
			public void NextChannel() {
				aggregator.statusService.NextChannel();
			}

			public void SetStatusText(string text) {
				aggregator.statusService.SetStatusText(text);
			}
		}
	}

	public static class ExpiryChecker {
		static ExpiryChecker() {
			Lanteno.Security.SignatureVerification.VerifyAssembly(System.Reflection.Assembly.GetExecutingAssembly());
		}

		/// <summary>
		/// Opens the writable user-registry key and creates the child key if it is missing, then
		/// reads the last stored time. A missing value falls back to a default string, and any
		/// parse failure treats the stored time as now. A stored time later than the current UTC
		/// time throws; otherwise the current UTC time is saved for the next check. The time is
		/// both written and parsed with the current culture's format.
		/// </summary>
		private static void CheckClockRollback() {
			Microsoft.Win32.RegistryKey c = Microsoft.Win32.Registry.CurrentUser;
			c = c.OpenSubKey(StringTable.LookupString(19787), true);
			c = c.CreateSubKey(StringTable.LookupString(19804));
			System.DateTime d = System.DateTime.UtcNow;
			System.DateTime e;
			try {
				e = System.DateTime.Parse(c.GetValue(StringTable.LookupString(19811), StringTable.LookupString(19816)) as string);
			} catch (System.Exception) {
				e = d;
			}
			if (e > d) {
				throw new System.Exception(StringTable.LookupString(19857));
			}
			c.SetValue(StringTable.LookupString(19811), d.ToString());
		}

		/// <summary>
		/// The rollback check runs first and can throw. The date comparison uses local DateTime.Now
		/// and returns true when now equals or is past expiryDate.
		/// </summary>
		internal static bool IsPastDate(System.DateTime expiryDate) {
			CheckClockRollback();
			if (System.DateTime.Now < expiryDate) {
				return false;
			}
			return true;
		}
	}
}
