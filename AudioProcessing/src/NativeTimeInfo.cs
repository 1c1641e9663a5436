/*
 * Plain struct of ushort date and time fields plus two uint fields; the static constructor calls
 * VerifyCaller.
 */
namespace AudioProcessing
{
    public struct NativeTimeInfo
    {
        public ushort Year;

        public ushort Month;

        public uint LowBits;

        public uint HighBits;

        public ushort Day;

        public ushort Hour;

        public ushort Minute;

        static NativeTimeInfo()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
