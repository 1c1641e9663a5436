/*
 * Compares two float or two double arrays by raw bytes, calling the C runtime memcmp through
 * P/Invoke only after the reference, null and length checks have passed.
 */
using System;
using System.Runtime.InteropServices;


namespace App
{
    public static class ArrayEquality
    {
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int memcmp(float[] left, float[] right, UIntPtr count);

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int memcmp(double[] left, double[] right, UIntPtr count);

        public static bool ArrayEquals(float[] left, float[] right)
        {
            if (left == right)
                return true;
            if (((left == null) || (right == null)) || (left.Length != right.Length))
                return false;

            // The byte count is the length times the element size, so 3 floats give 12 bytes.
            // Because memcmp returns 0 only when every byte matches, values are compared by their
            // bit patterns.
            return (memcmp(left, right, new UIntPtr((uint)(left.Length * sizeof(float)))) == 0);

        }
        public static bool ArrayEquals(double[] left, double[] right)
        {
            // Two null arrays count as equal, but a null array never equals a non-null one.
            if (((left == null) || (right == null)))
                return (left == right);

            if (left.Length != right.Length)
                return false;

            return (memcmp(left, right, new UIntPtr((uint)(left.Length * sizeof(double)))) == 0);

        }
    }
}
