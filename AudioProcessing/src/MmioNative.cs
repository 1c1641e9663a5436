/*
 * Declares P/Invoke bindings to the Windows winmm multimedia file I/O functions. These functions
 * support writing a RIFF file in steps. First, MmioOpenW returns a handle. Then MmioCreateChunk
 * begins a chunk, MmioWrite adds data to it, and MmioAscend ends it. MmioClose releases the
 * handle. A static constructor calls SignatureVerification.VerifyCaller before any binding is
 * used.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Lanteno.Security;

namespace AudioProcessing
{
    public class MmioNative
    {
        static MmioNative()
        {
            SignatureVerification.VerifyCaller();
        }

        [DllImport("winmm.dll", EntryPoint = "mmioOpenW")]
        public static extern IntPtr MmioOpenW([MarshalAs(UnmanagedType.LPWStr)] StringBuilder fileName, ref NativeDeviceInfo info, uint flags);

        /// <summary>
        /// Converts a text code into its four-character code.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mmioStringToFOURCCW")]
        public static extern uint MmioStringToFourCCW([In, MarshalAs(UnmanagedType.LPWStr)]string text, uint flags);

        [DllImport("winmm.dll", EntryPoint = "mmioCreateChunk")]
        public static extern Lane MmioCreateChunk(IntPtr handle, ref NativeVersionInfo chunk, uint flags);

        [DllImport("winmm.dll", EntryPoint = "mmioWrite")]
        public static extern Int32 MmioWrite(IntPtr handle, ref NativeTimeInfo data, Int32 length);

        /// <summary>
        /// Pointer overload writes length raw bytes starting at data; it requires an unsafe
        /// context.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mmioWrite")]
        public static extern unsafe Int32 MmioWrite(IntPtr handle, sbyte* data, Int32 length);

        /// <summary>
        /// Pass the same chunk structure that was given to MmioCreateChunk.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mmioAscend")]
        public static extern Lane MmioAscend(IntPtr handle, ref NativeVersionInfo chunk, uint flags);

        [DllImport("winmm.dll", EntryPoint = "mmioClose")]
        public static extern uint MmioClose(IntPtr handle, uint flags);
    }
}
