/*
 * Binds the native ippgenGetLibVersion export, which returns an int pointer, and wraps that
 * pointer in a PackedRecord; the static constructor's VerifyCaller call runs before the first use
 * of either static member.
 */
using System.Runtime.InteropServices;

namespace AudioProcessing
{
    public partial class VersionProvider
    {

        [DllImport("ippgen-7.1.dll", EntryPoint = "ippgenGetLibVersion")]
        [System.Security.SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int* ippgenGetLibVersion();


        public static unsafe PackedRecord CreateVersionInfo()
        {
            return new PackedRecord(ippgenGetLibVersion());
        }


        static VersionProvider()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

    }

}
