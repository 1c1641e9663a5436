/*
 * Exposes a native version query and wraps its returned pointer in a PackedRecord.
 */
namespace AudioProcessing {
    using System.IO.Ports;
    using System.Security;
    using System.Security.Permissions;
    using System.Xml.Serialization;

    public partial class IppjLibrary
    {
        [System.Runtime.InteropServices.DllImport("ippj-7.1.dll", EntryPoint = "ippjGetLibVersion"), SuppressUnmanagedCodeSecurity]
        public static extern unsafe int* GetLibVersion();

        public static unsafe PackedRecord GetVersionInfo()
        {
            return new PackedRecord(GetLibVersion());
        }

        /// <summary>
        /// C# runs this once, before either static method is first called, so VerifyCaller precedes
        /// every native call.
        /// </summary>
        static IppjLibrary()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
