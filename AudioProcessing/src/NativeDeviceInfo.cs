/*
 * Struct whose fields, in declaration order, form a sequential layout. Integers and pointers pass
 * as they are, the four strings marshal as ANSI char pointers, and Slots is an inline block of
 * three 32-bit values. Its static constructor calls Lanteno's VerifyCaller.
 */
using System;

using System.Runtime.InteropServices;

namespace AudioProcessing
{
    public struct NativeDeviceInfo
    {
        public uint Flags;

        public uint Mask;

        public IntPtr Handle;

        public uint Size;

        public IntPtr Context;

        public Int32 Kind;

        [ MarshalAs( UnmanagedType.LPStr ) ]
        public string Name;

        [ MarshalAs( UnmanagedType.LPStr ) ]
        public string Path;

        [ MarshalAs( UnmanagedType.LPStr ) ]
        public string Label;

        [ MarshalAs( UnmanagedType.LPStr ) ]
        public string Owner;
        public Int32 Width;

        public Int32 Height;

        /// <summary>
        /// SizeConst fixes three unsigned 32-bit elements inline in the native layout, between
        /// Height and Tag.
        /// </summary>
        [ MarshalAs( UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U4 ) ]
        public UInt32[] Slots;
        public uint Tag;
        public uint Limit;
        public IntPtr Cursor;

        static NativeDeviceInfo()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }
    }
}
