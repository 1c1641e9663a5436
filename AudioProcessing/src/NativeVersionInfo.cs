/*
 * Five uint fields for version numbers and flags; the static constructor calls Lanteno's
 * VerifyCaller.
 */
using System;


namespace AudioProcessing
{
    public struct NativeVersionInfo
    {
        public uint Major;

        public uint Minor;

        public uint Build;

        public uint Revision;

        public uint Flags;

        static NativeVersionInfo()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
