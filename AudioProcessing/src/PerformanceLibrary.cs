/*
 * Exposes the native library's version query and wraps the returned pointer in a PackedRecord; the
 * static constructor runs caller verification before either method first runs.
 */
using System.Security;
using System.Runtime.InteropServices;
using Lanteno.Security;

namespace AudioProcessing
{
    public partial class PerformanceLibrary
    {
        /// <summary>
        /// SuppressUnmanagedCodeSecurity skips the permission stack walk on each call.
        /// </summary>
        [DllImport("ippm-7.1.dll", EntryPoint = "ippmGetLibVersion"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe int* GetLibVersion();

        static PerformanceLibrary()
        {
            SignatureVerification.VerifyCaller();
        }

        public static unsafe PackedRecord CreateVersionInfo()
        {
            return new PackedRecord(GetLibVersion());
        }
    }
}
