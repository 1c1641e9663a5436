/*
 * Binds the native ippiGetLibVersion export and wraps its raw int pointer in a PackedRecord;
 * SignatureVerification.VerifyCaller runs before any static member is first used.
 */
namespace AudioProcessing {
    using global::Lanteno.Security;
    using global::System;
    using global::System.Runtime.InteropServices;
    using global::System.Security;

    public unsafe partial class IppiLibrary
    {
        [SuppressUnmanagedCodeSecurity]
        [DllImport("ippi-7.1.dll", EntryPoint = "ippiGetLibVersion")]
        public static extern int* ippiGetLibVersion();

        static IppiLibrary()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Hands the native pointer straight to PackedRecord without reading it here.
        /// </summary>
        public static PackedRecord GetVersion()
        {
            return new PackedRecord(ippiGetLibVersion());
        }
    }
}
