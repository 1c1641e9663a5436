/*
 * Binds the core native library's entry points for CPU detection and dispatch, thread count,
 * denormal handling, version and status text, and message catalogs, mostly as raw pointers with
 * ErrorCode results. Output values come back through pointer arguments the caller supplies, such
 * as the address of a local int, and the returned ErrorCode can be checked with
 * IppStatusException.ThrowIfError. Two managed helpers at the end turn raw pointer results into a
 * PackedRecord and a string. A static constructor runs caller verification before the first call
 * through this class.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace AudioProcessing
{
	public class IppCoreNative
	{
		/// <summary>
		/// The DllImport attributes repeat this name as a literal instead of using the constant, so
		/// the two must be changed together.
		/// </summary>
		internal const string LibraryName = "ippcore-7.1.dll";
		/// <summary>
		/// Every binding here carries SuppressUnmanagedCodeSecurity, which drops the runtime's
		/// per-call security stack walk for unmanaged code.
		/// </summary>
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippAlignPtr")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern void ippAlignPtr(char* pointer, int alignBytes);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippEnableCpu")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ErrorCode ippEnableCpu(IppCpuType cpu);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetCpuClocks")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ulong ippGetCpuClocks();
		/// <summary>
		/// Both results are written through caller-supplied pointers, so each must point at
		/// writable memory for the length of the call.
		/// </summary>
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetCpuFeatures")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippGetCpuFeatures(ulong* featuresMask, uint* cpuidInfo);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetCpuFreqMhz")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippGetCpuFreqMhz(int* mhz);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetCpuType")]
		[SuppressUnmanagedCodeSecurity]
		public static extern IppCpuType ippGetCpuType();
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetEnabledCpuFeatures")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ulong ippGetEnabledCpuFeatures();
		/// <summary>
		/// Returns a pointer into native memory rather than a status code; GetLibVersion wraps it.
		/// </summary>
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetLibVersion")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern int* ippGetLibVersion();
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetMaxCacheSizeB")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippGetMaxCacheSizeB(int* sizeInBytes);
		/// <summary>
		/// Writes the status text as 16-bit units into the caller's ushort buffer, using a catalog
		/// pointer of the kind ippMessageCatalogOpenI18n writes back.
		/// </summary>
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetMessageStatusI18n")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippGetMessageStatusI18n(MessageCatalog* catalog, ErrorCode status, ushort* message);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetNumCoresOnDie")]
		[SuppressUnmanagedCodeSecurity]
		public static extern int ippGetNumCoresOnDie();
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetNumThreads")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippGetNumThreads(int* numThreads);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippGetStatusString")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern sbyte* ippGetStatusString(ErrorCode status);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippInit")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ErrorCode ippInit();
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippInitCpu")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ErrorCode ippInitCpu(IppCpuType cpu);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippMessageCatalogCloseI18n")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippMessageCatalogCloseI18n(MessageCatalog* catalog);
		/// <summary>
		/// Takes a pointer to a pointer so the native side can write back a MessageCatalog address,
		/// which the message and close calls then take.
		/// </summary>
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippMessageCatalogOpenI18n")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippMessageCatalogOpenI18n(MessageCatalog** catalog);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippSetAffinity")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ErrorCode ippSetAffinity(CpuAffinity mode, int offset);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippSetDenormAreZeros")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ErrorCode ippSetDenormAreZeros(int value);
		/// <summary>
		/// underflowMask receives its value through the caller's pointer, like the other output
		/// parameters in this class.
		/// </summary>
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippSetFlushToZero")]
		[SuppressUnmanagedCodeSecurity]
		public unsafe static extern ErrorCode ippSetFlushToZero(int value, uint* underflowMask);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippSetNumThreads")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ErrorCode ippSetNumThreads(int numThreads);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippStaticInit")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ErrorCode ippStaticInit();
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippStaticInitCpu")]
		[SuppressUnmanagedCodeSecurity]
		public static extern ErrorCode ippStaticInitCpu(IppCpuType cpu);
		[DllImport("ippcore-7.1.dll", EntryPoint = "ippStatusToMessageIdI18n")]
		[SuppressUnmanagedCodeSecurity]
		public static extern uint ippStatusToMessageIdI18n(ErrorCode status);
        /// <summary>
        /// Because the class declares a static constructor, the runtime runs it before the first
        /// call to any extern method here; if it throws, every later access raises
        /// TypeInitializationException.
        /// </summary>
        static IppCoreNative()
		{
			Lanteno.Security.SignatureVerification.VerifyCaller();
		}
		/// <summary>
		/// Passes the raw int pointer from ippGetLibVersion straight to the PackedRecord
		/// constructor without reading it here.
		/// </summary>
		public unsafe static PackedRecord GetLibVersion()
		{
			return new PackedRecord(ippGetLibVersion());
		}
		/// <summary>
		/// new string(sbyte*) copies the null-terminated native bytes into a managed string using
		/// the platform's default encoding, so the result does not depend on the native buffer
		/// afterward.
		/// </summary>
		public unsafe static string GetStatusString(ErrorCode status)
		{
			return new string(ippGetStatusString(status));
		}
	}
}
