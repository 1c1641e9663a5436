/*
 * Declares native interleave calls for short, int and float samples. Each reads channelCount
 * source buffers of length samples through an array of pointers and writes them into one
 * destination buffer.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace AudioProcessing
{
	public class IppAudioNative
	{
		/// <summary>
		/// Each DllImport below repeats this name as a literal, so change both together.
		/// </summary>
		internal const string LibraryName = "ippac-7.1.dll";
		/// <summary>
		/// The destination holds channelCount × length samples with channels alternating: two
		/// channels of three samples become L0 R0 L1 R1 L2 R2.
		/// </summary>
		[DllImport("ippac-7.1.dll", EntryPoint = "ippsInterleave_16s")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippsInterleave_16s(short** sources, int channelCount, int length, short* destination);
		[DllImport("ippac-7.1.dll", EntryPoint = "ippsInterleave_32s")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippsInterleave_32s(int** sources, int channelCount, int length, int* destination);
		[DllImport("ippac-7.1.dll", EntryPoint = "ippsInterleave_32f")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippsInterleave_32f(float** sources, int channelCount, int length, float* destination);
        static IppAudioNative()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
	}
}
