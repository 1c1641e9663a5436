/*
 * Binds an element-wise vector math library to managed code, one static extern per native export.
 * Each math entry hands its source pointers (or a source and a scalar), one or two destination
 * pointers and an element count straight to native code and returns the native status; managed
 * code adds no checks, copies or allocations. Callers therefore pin or allocate each buffer with
 * room for len elements beforehand and read results from the destination afterwards. Entries are
 * grouped by function, then by element type (float, FloatPair, double, DoublePair) and by the
 * suffix in the exported name, and no managed state links one call to another.
 */
using System.Runtime.InteropServices;
namespace AudioProcessing
{
    using System.Security;

    [SuppressUnmanagedCodeSecurity]
    public unsafe partial class IppvmNative {
        /// <summary>
        /// Names the native library file. Each DllImport below spells out the same name as its own
        /// string literal, so all of them bind to one file. The runtime finds it through its normal
        /// native-library search the first time any of these methods is called, not when the class
        /// itself loads.
        /// </summary>
        internal const string LibraryName = "ippvm-7.1.dll";
        /// <summary>
        /// The class-level SuppressUnmanagedCodeSecurity applies here and to every other entry: on
        /// .NET Framework it drops the per-call stack walk for unmanaged-code permission, and on
        /// .NET Core it has no effect. A missing library file surfaces as DllNotFoundException and
        /// a missing export as EntryPointNotFoundException, both at the first call of the affected
        /// method, so an absent function goes unnoticed until something uses it. Real float Abs is
        /// bound only in the A24 form.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAbs_32f_A24")]
        public static extern ErrorCode ippsAbs_32f_A24(float* pSrc, float* pDst, int len);
        
        /// <summary>
        /// Complex in, real out: pSrc spans len FloatPair values while pDst receives len floats,
        /// one magnitude per pair. With len = 4 the source covers 4 pairs, or 8 float components,
        /// and the destination just 4 floats. A source sized from the destination's count would
        /// hold only 2 pairs and let native code read past its end.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAbs_32fc_A11")]
        public static extern ErrorCode ippsAbs_32fc_A11(FloatPair* pSrc, float* pDst, int len);
        
        /// <summary>
        /// Takes the same buffers as the A11 form. Only the exported name, and so the native
        /// routine reached, changes, so switching suffix needs no other change at the call site. No
        /// CallingConvention is set, so the platform default applies: StdCall on 32-bit Windows,
        /// while 64-bit Windows has a single convention and ignores the setting.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAbs_32fc_A21")]
        public static extern ErrorCode ippsAbs_32fc_A21(FloatPair* pSrc, float* pDst, int len);
        
        /// <summary>
        /// Pointer parameters are blittable and pass as raw addresses, so native code writes
        /// straight into the caller's memory. There is no marshalling copy back, and no In or Out
        /// attributes are needed.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAbs_32fc_A24")]
        public static extern ErrorCode ippsAbs_32fc_A24(FloatPair* pSrc, float* pDst, int len);
        
        /// <summary>
        /// Double counterpart of real Abs: each pointer step is 8 bytes, so len = 3 covers 24 bytes
        /// in each buffer. As with float, real double Abs has one form only, A53.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAbs_64f_A53")]
        public static extern ErrorCode ippsAbs_64f_A53(double* pSrc, double* pDst, int len);
        
        /// <summary>
        /// Double families use the suffixes A26, A50 and A53 where float families use A11, A21 and
        /// A24. Moving a call from float to double therefore means changing the suffix as well as
        /// the pointer types, since there is no A24 double entry to fall back on.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAbs_64fc_A26")]
        public static extern ErrorCode ippsAbs_64fc_A26(DoublePair* pSrc, double* pDst, int len);
        
        /// <summary>
        /// SetLastError stays false on every attribute here, so Marshal.GetLastWin32Error carries
        /// nothing from these calls; the returned ErrorCode is the status channel.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAbs_64fc_A50")]
        public static extern ErrorCode ippsAbs_64fc_A50(DoublePair* pSrc, double* pDst, int len);

        /// <summary>
        /// Declaring the class unsafe lets pointer types appear in these signatures. Callers need
        /// an unsafe context of their own, and the calling project must allow unsafe code to
        /// compile against them.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAbs_64fc_A53")]
        public static extern ErrorCode ippsAbs_64fc_A53(DoublePair* pSrc, double* pDst, int len);

        /// <summary>
        /// Real-to-real unary form, the most common shape here: read len values from pSrc and write
        /// len results to pDst. Per-element trouble, such as an input outside the function's real
        /// domain, can come back only through the values in pDst and the returned ErrorCode, which
        /// nothing in these declarations inspects.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_32f_A11")]
        public static extern ErrorCode ippsAcos_32f_A11(float* pSrc, float* pDst, int len);

        /// <summary>
        /// The A21 form differs from A11 and A24 only in the native routine it reaches; buffers,
        /// len and return are the same. The three can be compared by calling each on one input
        /// buffer into three separate outputs.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_32f_A21")]
        public static extern ErrorCode ippsAcos_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_32f_A24")]
        public static extern ErrorCode ippsAcos_32f_A24(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Complex in, complex out: both buffers hold len FloatPair values, so 10 complex samples
        /// mean len = 10 and 10 pairs in each buffer. Native code steps through the pointers by its
        /// own complex element size, so FloatPair must match that size and the order of its two
        /// components; any mismatch shifts every element after the first.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_32fc_A11")]
        public static extern ErrorCode ippsAcos_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_32fc_A21")]
        public static extern ErrorCode ippsAcos_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_32fc_A24")]
        public static extern ErrorCode ippsAcos_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        /// <summary>
        /// A managed double[] reaches this signature through a fixed statement, which pins the
        /// array only until the block ends. The call, and any reading of results through the
        /// pointer, have to stay inside that block, because outside it the collector may move the
        /// array.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_64f_A26")]
        public static extern ErrorCode ippsAcos_64f_A26(double* pSrc, double* pDst, int len);

        /// <summary>
        /// A50 is the middle double suffix, placed as A21 is among the float ones; every double
        /// family that has three forms uses exactly A26, A50 and A53.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_64f_A50")]
        public static extern ErrorCode ippsAcos_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_64f_A53")]
        public static extern ErrorCode ippsAcos_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// DoublePair does for double complex values what FloatPair does for float ones, and len
        /// again counts pairs. Six complex doubles mean len = 6, which is 96 bytes per buffer if
        /// DoublePair is two doubles with no padding.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_64fc_A26")]
        public static extern ErrorCode ippsAcos_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_64fc_A50")]
        public static extern ErrorCode ippsAcos_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcos_64fc_A53")]
        public static extern ErrorCode ippsAcos_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Acosh has exactly the parameter list of Acos, as do the other unary real float entries.
        /// The compiler therefore cannot catch a call made to the wrong function; only the method
        /// name picks it.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_32f_A11")]
        public static extern ErrorCode ippsAcosh_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_32f_A21")]
        public static extern ErrorCode ippsAcosh_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_32f_A24")]
        public static extern ErrorCode ippsAcosh_32f_A24(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Source and destination are separate parameters, and nothing on the managed side compares
        /// them. Whether one buffer may serve as both is decided by the native routine, not by
        /// these declarations.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_32fc_A11")]
        public static extern ErrorCode ippsAcosh_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_32fc_A21")]
        public static extern ErrorCode ippsAcosh_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_32fc_A24")]
        public static extern ErrorCode ippsAcosh_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_64f_A26")]
        public static extern ErrorCode ippsAcosh_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_64f_A50")]
        public static extern ErrorCode ippsAcosh_64f_A50(double* pSrc, double* pDst, int len);

        /// <summary>
        /// A53 closes each double group, after A26 and A50. Within a family the forms appear in the
        /// order float real, float complex, double real, double complex, wherever the family has
        /// them.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_64f_A53")]
        public static extern ErrorCode ippsAcosh_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_64fc_A26")]
        public static extern ErrorCode ippsAcosh_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_64fc_A50")]
        public static extern ErrorCode ippsAcosh_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAcosh_64fc_A53")]
        public static extern ErrorCode ippsAcosh_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Binary form: pSrc and pSrc2 are read in step, element i of each producing element i of
        /// pDst, so both need len values. With len = 5 the call reads 10 inputs and writes 5. Real
        /// float Add has only the A24 form.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAdd_32f_A24")]
        public static extern ErrorCode ippsAdd_32f_A24(float* pSrc, float* pSrc2, float* pDst, int len);

        /// <summary>
        /// Complex addition keeps the three-pointer shape with FloatPair buffers of len pairs each;
        /// like the real form, only A24 is declared.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAdd_32fc_A24")]
        public static extern ErrorCode ippsAdd_32fc_A24(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        /// <summary>
        /// A53 is the only double suffix bound for Add, the double-side match of A24 for float. The
        /// same one-form pattern holds for Sub and for real Mul.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAdd_64f_A53")]
        public static extern ErrorCode ippsAdd_64f_A53(double* pSrc, double* pSrc2, double* pDst, int len);
        
        /// <summary>
        /// Double complex sum, with a single form like its real counterpart; len counts DoublePair
        /// elements, not doubles.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAdd_64fc_A53")]
        public static extern ErrorCode ippsAdd_64fc_A53(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        /// <summary>
        /// Complex in, real out, with the buffer shapes of complex Abs: len pairs in, len floats
        /// out. Running Arg and Abs over the same pSrc gives each pair's polar form, the angle from
        /// this entry and the magnitude from Abs.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsArg_32fc_A11")]
        public static extern ErrorCode ippsArg_32fc_A11(FloatPair* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsArg_32fc_A21")]
        public static extern ErrorCode ippsArg_32fc_A21(FloatPair* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsArg_32fc_A24")]
        public static extern ErrorCode ippsArg_32fc_A24(FloatPair* pSrc, float* pDst, int len);

        /// <summary>
        /// Arg has no real-input form; the family is complex-only, in float and double, with three
        /// suffixes each.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsArg_64fc_A26")]
        public static extern ErrorCode ippsArg_64fc_A26(DoublePair* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsArg_64fc_A50")]
        public static extern ErrorCode ippsArg_64fc_A50(DoublePair* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsArg_64fc_A53")]
        public static extern ErrorCode ippsArg_64fc_A53(DoublePair* pSrc, double* pDst, int len);

        /// <summary>
        /// Nothing here allocates: pDst must already exist with room for len floats. The signature
        /// gives no count of elements written, only a status.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_32f_A11")]
        public static extern ErrorCode ippsAsin_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_32f_A21")]
        public static extern ErrorCode ippsAsin_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_32f_A24")]
        public static extern ErrorCode ippsAsin_32f_A24(float* pSrc, float* pDst, int len);

        /// <summary>
        /// No value is checked on the managed side, real or complex; every element reaches native
        /// code exactly as stored.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_32fc_A11")]
        public static extern ErrorCode ippsAsin_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_32fc_A21")]
        public static extern ErrorCode ippsAsin_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_32fc_A24")]
        public static extern ErrorCode ippsAsin_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        /// <summary>
        /// len is a 32-bit int, so one call covers at most int.MaxValue elements. Longer data has
        /// to be split into chunks, each with its own pointer offset and count.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_64f_A26")]
        public static extern ErrorCode ippsAsin_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_64f_A50")]
        public static extern ErrorCode ippsAsin_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_64f_A53")]
        public static extern ErrorCode ippsAsin_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Chunking a complex buffer advances DoublePair pointers by pairs, not by doubles. After a
        /// chunk of 1000 pairs the next source is pSrc + 1000 in DoublePair* arithmetic, and the
        /// destination moves by the same 1000.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_64fc_A26")]
        public static extern ErrorCode ippsAsin_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_64fc_A50")]
        public static extern ErrorCode ippsAsin_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsin_64fc_A53")]
        public static extern ErrorCode ippsAsin_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_32f_A11")]
        public static extern ErrorCode ippsAsinh_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_32f_A21")]
        public static extern ErrorCode ippsAsinh_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_32f_A24")]
        public static extern ErrorCode ippsAsinh_32f_A24(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Asinh has complex forms at all three suffixes in both widths, twelve entries counting
        /// the real ones. Acos, Acosh, Asin, Atan and Atanh follow the same layout.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_32fc_A11")]
        public static extern ErrorCode ippsAsinh_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_32fc_A21")]
        public static extern ErrorCode ippsAsinh_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_32fc_A24")]
        public static extern ErrorCode ippsAsinh_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_64f_A26")]
        public static extern ErrorCode ippsAsinh_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_64f_A50")]
        public static extern ErrorCode ippsAsinh_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_64f_A53")]
        public static extern ErrorCode ippsAsinh_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// For DoublePair, an array of 5 pairs needs len = 5 for both source and destination.
        /// Passing the double count, 10, makes native code read and write 5 pairs beyond each
        /// buffer.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_64fc_A26")]
        public static extern ErrorCode ippsAsinh_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_64fc_A50")]
        public static extern ErrorCode ippsAsinh_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAsinh_64fc_A53")]
        public static extern ErrorCode ippsAsinh_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Two real inputs give one real output per element. atan2 is not symmetric in its
        /// arguments, so swapping pSrc and pSrc2 changes the results without any error. Atan2 sorts
        /// before Atan because entries follow the ordinal order of their exported names, where the
        /// digit 2 precedes the underscore; placing new entries by the same rule keeps each group
        /// together.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan2_32f_A11")]
        public static extern ErrorCode ippsAtan2_32f_A11(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan2_32f_A21")]
        public static extern ErrorCode ippsAtan2_32f_A21(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan2_32f_A24")]
        public static extern ErrorCode ippsAtan2_32f_A24(float* pSrc, float* pSrc2, float* pDst, int len);

        /// <summary>
        /// No complex Atan2 is declared; the family covers real float and real double, with three
        /// suffixes each.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan2_64f_A26")]
        public static extern ErrorCode ippsAtan2_64f_A26(double* pSrc, double* pSrc2, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan2_64f_A50")]
        public static extern ErrorCode ippsAtan2_64f_A50(double* pSrc, double* pSrc2, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan2_64f_A53")]
        public static extern ErrorCode ippsAtan2_64f_A53(double* pSrc, double* pSrc2, double* pDst, int len);

        /// <summary>
        /// float* and double* are distinct pointer types, so a double buffer cannot reach a float
        /// entry without an explicit cast. A cast from double* to float* would compile and make
        /// native code read each double's bytes as two floats.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_32f_A11")]
        public static extern ErrorCode ippsAtan_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_32f_A21")]
        public static extern ErrorCode ippsAtan_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_32f_A24")]
        public static extern ErrorCode ippsAtan_32f_A24(float* pSrc, float* pDst, int len);

        /// <summary>
        /// A float* cast to FloatPair* likewise compiles and is read one pair at a time, so len
        /// must then count pairs: with FloatPair as two floats, 20 floats make len = 10.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_32fc_A11")]
        public static extern ErrorCode ippsAtan_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_32fc_A21")]
        public static extern ErrorCode ippsAtan_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_32fc_A24")]
        public static extern ErrorCode ippsAtan_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        /// <summary>
        /// Each call pays one managed-to-native transition regardless of len. Batching many values
        /// into one buffer pays that fixed cost once instead of once per value.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_64f_A26")]
        public static extern ErrorCode ippsAtan_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_64f_A50")]
        public static extern ErrorCode ippsAtan_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_64f_A53")]
        public static extern ErrorCode ippsAtan_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_64fc_A26")]
        public static extern ErrorCode ippsAtan_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_64fc_A50")]
        public static extern ErrorCode ippsAtan_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtan_64fc_A53")]
        public static extern ErrorCode ippsAtan_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Atanh closes the inverse trigonometric block. Acos, Acosh, Asin, Asinh, Atan and Atanh
        /// all use this real unary shape, plus the complex-to-complex shape for FloatPair and
        /// DoublePair.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_32f_A11")]
        public static extern ErrorCode ippsAtanh_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_32f_A21")]
        public static extern ErrorCode ippsAtanh_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_32f_A24")]
        public static extern ErrorCode ippsAtanh_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_32fc_A11")]
        public static extern ErrorCode ippsAtanh_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_32fc_A21")]
        public static extern ErrorCode ippsAtanh_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_32fc_A24")]
        public static extern ErrorCode ippsAtanh_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_64f_A26")]
        public static extern ErrorCode ippsAtanh_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_64f_A50")]
        public static extern ErrorCode ippsAtanh_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_64f_A53")]
        public static extern ErrorCode ippsAtanh_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_64fc_A26")]
        public static extern ErrorCode ippsAtanh_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_64fc_A50")]
        public static extern ErrorCode ippsAtanh_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsAtanh_64fc_A53")]
        public static extern ErrorCode ippsAtanh_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCIS_32fc_A11")]
        public static extern ErrorCode ippsCIS_32fc_A11(float* pSrc, FloatPair* pDst, int len);

        /// <summary>
        /// pDst needs room for len pairs; a buffer of len floats holds only half the output.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCIS_32fc_A21")]
        public static extern ErrorCode ippsCIS_32fc_A21(float* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCIS_32fc_A24")]
        public static extern ErrorCode ippsCIS_32fc_A24(float* pSrc, FloatPair* pDst, int len);

        /// <summary>
        /// The double form reads a double* and writes DoublePair. As in the float case, the type
        /// code in the exported name follows the complex output even though the input is real.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCIS_64fc_A26")]
        public static extern ErrorCode ippsCIS_64fc_A26(double* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCIS_64fc_A50")]
        public static extern ErrorCode ippsCIS_64fc_A50(double* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCIS_64fc_A53")]
        public static extern ErrorCode ippsCIS_64fc_A53(double* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Real-only family: no FloatPair or DoublePair Cbrt is declared, so complex cube roots
        /// cannot be taken through these bindings.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCbrt_32f_A11")]
        public static extern ErrorCode ippsCbrt_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCbrt_32f_A21")]
        public static extern ErrorCode ippsCbrt_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCbrt_32f_A24")]
        public static extern ErrorCode ippsCbrt_32f_A24(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Double cube root; InvCbrt, further on, takes the same buffers and gives the reciprocal
        /// of each result in one pass.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCbrt_64f_A26")]
        public static extern ErrorCode ippsCbrt_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCbrt_64f_A50")]
        public static extern ErrorCode ippsCbrt_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCbrt_64f_A53")]
        public static extern ErrorCode ippsCbrt_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNormInv_32f_A11")]
        public static extern ErrorCode ippsCdfNormInv_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNormInv_32f_A21")]
        public static extern ErrorCode ippsCdfNormInv_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNormInv_32f_A24")]
        public static extern ErrorCode ippsCdfNormInv_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNormInv_64f_A26")]
        public static extern ErrorCode ippsCdfNormInv_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNormInv_64f_A50")]
        public static extern ErrorCode ippsCdfNormInv_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNormInv_64f_A53")]
        public static extern ErrorCode ippsCdfNormInv_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// CdfNorm and CdfNormInv take the same element type in and out, so with equal len they can
        /// chain through one intermediate buffer without resizing.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNorm_32f_A11")]
        public static extern ErrorCode ippsCdfNorm_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNorm_32f_A21")]
        public static extern ErrorCode ippsCdfNorm_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNorm_32f_A24")]
        public static extern ErrorCode ippsCdfNorm_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNorm_64f_A26")]
        public static extern ErrorCode ippsCdfNorm_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNorm_64f_A50")]
        public static extern ErrorCode ippsCdfNorm_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCdfNorm_64f_A53")]
        public static extern ErrorCode ippsCdfNorm_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Ceil, Floor, Trunc, Round, Rint, NearbyInt and Modf carry no suffix, so each has exactly
        /// one float and one double form and no complex one. Code that picks a variant by suffix
        /// has to handle them separately.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCeil_32f")]
        public static extern ErrorCode ippsCeil_32f(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Ceil over doubles rounds up toward positive infinity: 2.1 gives 3 and -2.1 gives -2.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCeil_64f")]
        public static extern ErrorCode ippsCeil_64f(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Complex-only, with one form per width: A24 for FloatPair and A53 for DoublePair, the
        /// single-suffix pattern of Add and Sub.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsConj_32fc_A24")]
        public static extern ErrorCode ippsConj_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        /// <summary>
        /// Output has the same type and count as the input, len DoublePair values, so a conjugated
        /// copy needs a second buffer of equal size.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsConj_64fc_A53")]
        public static extern ErrorCode ippsConj_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Cos has twelve entries, real and complex in both widths. When both sine and cosine of
        /// the same real angles are needed, SinCos further on fills two outputs from one source in
        /// a single call.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_32f_A11")]
        public static extern ErrorCode ippsCos_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_32f_A21")]
        public static extern ErrorCode ippsCos_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_32f_A24")]
        public static extern ErrorCode ippsCos_32f_A24(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Complex cosine maps FloatPair to FloatPair, unlike Abs and Arg, so both buffers are
        /// sized in pairs.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_32fc_A11")]
        public static extern ErrorCode ippsCos_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_32fc_A21")]
        public static extern ErrorCode ippsCos_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_32fc_A24")]
        public static extern ErrorCode ippsCos_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        /// <summary>
        /// A non-success status comes back as an ordinary ErrorCode value. Nothing here turns it
        /// into an exception, so a caller that ignores the return value carries on with whatever
        /// pDst then holds.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_64f_A26")]
        public static extern ErrorCode ippsCos_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_64f_A50")]
        public static extern ErrorCode ippsCos_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_64f_A53")]
        public static extern ErrorCode ippsCos_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_64fc_A26")]
        public static extern ErrorCode ippsCos_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_64fc_A50")]
        public static extern ErrorCode ippsCos_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCos_64fc_A53")]
        public static extern ErrorCode ippsCos_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Cosh, Sinh and Tanh mirror Cos, Sin and Tan: twelve entries each, real and complex, with
        /// the same buffer shapes.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_32f_A11")]
        public static extern ErrorCode ippsCosh_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_32f_A21")]
        public static extern ErrorCode ippsCosh_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_32f_A24")]
        public static extern ErrorCode ippsCosh_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_32fc_A11")]
        public static extern ErrorCode ippsCosh_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_32fc_A21")]
        public static extern ErrorCode ippsCosh_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_32fc_A24")]
        public static extern ErrorCode ippsCosh_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_64f_A26")]
        public static extern ErrorCode ippsCosh_64f_A26(double* pSrc, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_64f_A50")]
        public static extern ErrorCode ippsCosh_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_64f_A53")]
        public static extern ErrorCode ippsCosh_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_64fc_A26")]
        public static extern ErrorCode ippsCosh_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_64fc_A50")]
        public static extern ErrorCode ippsCosh_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsCosh_64fc_A53")]
        public static extern ErrorCode ippsCosh_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// The two sources play different roles, so their order decides the quotient. Passing them
        /// the other way round yields the reciprocal of each intended result, with no error from
        /// the managed side. Unlike real Add, Sub and Mul, real Div is bound at all three suffixes.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_32f_A11")]
        public static extern ErrorCode ippsDiv_32f_A11(float* pSrc, float* pSrc2, float* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_32f_A21")]
        public static extern ErrorCode ippsDiv_32f_A21(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_32f_A24")]
        public static extern ErrorCode ippsDiv_32f_A24(float* pSrc, float* pSrc2, float* pDst, int len);

        /// <summary>
        /// Complex division over three FloatPair buffers of len pairs each; with len = 2 the call
        /// reads 4 pairs and writes 2.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_32fc_A11")]
        public static extern ErrorCode ippsDiv_32fc_A11(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_32fc_A21")]
        public static extern ErrorCode ippsDiv_32fc_A21(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_32fc_A24")]
        public static extern ErrorCode ippsDiv_32fc_A24(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        /// <summary>
        /// Double real division at all three double suffixes; as in the float form, pSrc and pSrc2
        /// keep their distinct roles.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_64f_A26")]
        public static extern ErrorCode ippsDiv_64f_A26(double* pSrc, double* pSrc2, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_64f_A50")]
        public static extern ErrorCode ippsDiv_64f_A50(double* pSrc, double* pSrc2, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_64f_A53")]
        public static extern ErrorCode ippsDiv_64f_A53(double* pSrc, double* pSrc2, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_64fc_A26")]
        public static extern ErrorCode ippsDiv_64fc_A26(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_64fc_A50")]
        public static extern ErrorCode ippsDiv_64fc_A50(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsDiv_64fc_A53")]
        public static extern ErrorCode ippsDiv_64fc_A53(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfInv_32f_A11")]
        public static extern ErrorCode ippsErfInv_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfInv_32f_A21")]
        public static extern ErrorCode ippsErfInv_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfInv_32f_A24")]
        public static extern ErrorCode ippsErfInv_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfInv_64f_A26")]
        public static extern ErrorCode ippsErfInv_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfInv_64f_A50")]
        public static extern ErrorCode ippsErfInv_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfInv_64f_A53")]
        public static extern ErrorCode ippsErfInv_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Same parameter list as ErfInv, so only the method name separates the forward function
        /// from its inverse.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErf_32f_A11")]
        public static extern ErrorCode ippsErf_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErf_32f_A21")]
        public static extern ErrorCode ippsErf_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErf_32f_A24")]
        public static extern ErrorCode ippsErf_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErf_64f_A26")]
        public static extern ErrorCode ippsErf_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErf_64f_A50")]
        public static extern ErrorCode ippsErf_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErf_64f_A53")]
        public static extern ErrorCode ippsErf_64f_A53(double* pSrc, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfcInv_32f_A11")]
        public static extern ErrorCode ippsErfcInv_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfcInv_32f_A21")]
        public static extern ErrorCode ippsErfcInv_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfcInv_32f_A24")]
        public static extern ErrorCode ippsErfcInv_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfcInv_64f_A26")]
        public static extern ErrorCode ippsErfcInv_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfcInv_64f_A50")]
        public static extern ErrorCode ippsErfcInv_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfcInv_64f_A53")]
        public static extern ErrorCode ippsErfcInv_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Erfc keeps the unary real shape and takes the same buffers as Erf, so computing both
        /// over one input needs two calls into two outputs.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfc_32f_A11")]
        public static extern ErrorCode ippsErfc_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfc_32f_A21")]
        public static extern ErrorCode ippsErfc_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfc_32f_A24")]
        public static extern ErrorCode ippsErfc_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfc_64f_A26")]
        public static extern ErrorCode ippsErfc_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfc_64f_A50")]
        public static extern ErrorCode ippsErfc_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsErfc_64f_A53")]
        public static extern ErrorCode ippsErfc_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Exp has complex forms at every suffix. Expm1, sorted after it because the underscore
        /// precedes lowercase m, is real-only.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_32f_A11")]
        public static extern ErrorCode ippsExp_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_32f_A21")]
        public static extern ErrorCode ippsExp_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_32f_A24")]
        public static extern ErrorCode ippsExp_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_32fc_A11")]
        public static extern ErrorCode ippsExp_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_32fc_A21")]
        public static extern ErrorCode ippsExp_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_32fc_A24")]
        public static extern ErrorCode ippsExp_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_64f_A26")]
        public static extern ErrorCode ippsExp_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_64f_A50")]
        public static extern ErrorCode ippsExp_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_64f_A53")]
        public static extern ErrorCode ippsExp_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_64fc_A26")]
        public static extern ErrorCode ippsExp_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_64fc_A50")]
        public static extern ErrorCode ippsExp_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExp_64fc_A53")]
        public static extern ErrorCode ippsExp_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Expm1 keeps the unary real shape, so moving a call between Exp and Expm1 needs no buffer
        /// change, only a different name.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExpm1_32f_A11")]
        public static extern ErrorCode ippsExpm1_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExpm1_32f_A21")]
        public static extern ErrorCode ippsExpm1_32f_A21(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Expm1 pairs with Log1p. One takes x and yields e to the x minus one, the other does the
        /// reverse, and neither first forms a value near 1 that float would round.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExpm1_32f_A24")]
        public static extern ErrorCode ippsExpm1_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExpm1_64f_A26")]
        public static extern ErrorCode ippsExpm1_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExpm1_64f_A50")]
        public static extern ErrorCode ippsExpm1_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsExpm1_64f_A53")]
        public static extern ErrorCode ippsExpm1_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Floor differs from Trunc only for negative non-integers: -2.5 floors to -3 but truncates
        /// to -2, while both give 2 for 2.5.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsFloor_32f")]
        public static extern ErrorCode ippsFloor_32f(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsFloor_64f")]
        public static extern ErrorCode ippsFloor_64f(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Second binary real family after Atan2, with the same three-pointer shape and suffix set;
        /// no complex Hypot is declared.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsHypot_32f_A11")]
        public static extern ErrorCode ippsHypot_32f_A11(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsHypot_32f_A21")]
        public static extern ErrorCode ippsHypot_32f_A21(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsHypot_32f_A24")]
        public static extern ErrorCode ippsHypot_32f_A24(float* pSrc, float* pSrc2, float* pDst, int len);

        /// <summary>
        /// Double Hypot reads len doubles from each source. With len = 2, the first source holding
        /// 3 and 5 and the second holding 4 and 12, pDst receives 5 and 13.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsHypot_64f_A26")]
        public static extern ErrorCode ippsHypot_64f_A26(double* pSrc, double* pSrc2, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsHypot_64f_A50")]
        public static extern ErrorCode ippsHypot_64f_A50(double* pSrc, double* pSrc2, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsHypot_64f_A53")]
        public static extern ErrorCode ippsHypot_64f_A53(double* pSrc, double* pSrc2, double* pDst, int len);

        /// <summary>
        /// InvCbrt, InvSqrt and Inv appear in that order because ordinal comparison puts C and S
        /// before the underscore. All three are real-only, with six suffixed entries each.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvCbrt_32f_A11")]
        public static extern ErrorCode ippsInvCbrt_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvCbrt_32f_A21")]
        public static extern ErrorCode ippsInvCbrt_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvCbrt_32f_A24")]
        public static extern ErrorCode ippsInvCbrt_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvCbrt_64f_A26")]
        public static extern ErrorCode ippsInvCbrt_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvCbrt_64f_A50")]
        public static extern ErrorCode ippsInvCbrt_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvCbrt_64f_A53")]
        public static extern ErrorCode ippsInvCbrt_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// InvSqrt gives the reciprocal of Sqrt's result in one pass, so 4 in pSrc becomes 0.5 in
        /// pDst.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvSqrt_32f_A11")]
        public static extern ErrorCode ippsInvSqrt_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvSqrt_32f_A21")]
        public static extern ErrorCode ippsInvSqrt_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvSqrt_32f_A24")]
        public static extern ErrorCode ippsInvSqrt_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvSqrt_64f_A26")]
        public static extern ErrorCode ippsInvSqrt_64f_A26(double* pSrc, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvSqrt_64f_A50")]
        public static extern ErrorCode ippsInvSqrt_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInvSqrt_64f_A53")]
        public static extern ErrorCode ippsInvSqrt_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Inv takes one source and no scalar, so 1/x across a buffer is one call here instead of a
        /// Div call fed a buffer of ones.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInv_32f_A11")]
        public static extern ErrorCode ippsInv_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInv_32f_A21")]
        public static extern ErrorCode ippsInv_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInv_32f_A24")]
        public static extern ErrorCode ippsInv_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInv_64f_A26")]
        public static extern ErrorCode ippsInv_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInv_64f_A50")]
        public static extern ErrorCode ippsInv_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsInv_64f_A53")]
        public static extern ErrorCode ippsInv_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Ln and Log10 include complex forms at every suffix, while Log1p has real forms only.
        /// Log10 sorts before Log1p because the digit 0 precedes the letter p.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_32f_A11")]
        public static extern ErrorCode ippsLn_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_32f_A21")]
        public static extern ErrorCode ippsLn_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_32f_A24")]
        public static extern ErrorCode ippsLn_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_32fc_A11")]
        public static extern ErrorCode ippsLn_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_32fc_A21")]
        public static extern ErrorCode ippsLn_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_32fc_A24")]
        public static extern ErrorCode ippsLn_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_64f_A26")]
        public static extern ErrorCode ippsLn_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_64f_A50")]
        public static extern ErrorCode ippsLn_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_64f_A53")]
        public static extern ErrorCode ippsLn_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_64fc_A26")]
        public static extern ErrorCode ippsLn_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_64fc_A50")]
        public static extern ErrorCode ippsLn_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLn_64fc_A53")]
        public static extern ErrorCode ippsLn_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Log10 maps 1000 to 3 and 0.01 to -2, and it shares the buffer shapes of Ln, real and
        /// complex.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_32f_A11")]
        public static extern ErrorCode ippsLog10_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_32f_A21")]
        public static extern ErrorCode ippsLog10_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_32f_A24")]
        public static extern ErrorCode ippsLog10_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_32fc_A11")]
        public static extern ErrorCode ippsLog10_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_32fc_A21")]
        public static extern ErrorCode ippsLog10_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_32fc_A24")]
        public static extern ErrorCode ippsLog10_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_64f_A26")]
        public static extern ErrorCode ippsLog10_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_64f_A50")]
        public static extern ErrorCode ippsLog10_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_64f_A53")]
        public static extern ErrorCode ippsLog10_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_64fc_A26")]
        public static extern ErrorCode ippsLog10_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_64fc_A50")]
        public static extern ErrorCode ippsLog10_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog10_64fc_A53")]
        public static extern ErrorCode ippsLog10_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Log1p takes the same buffers as Ln, but it receives x itself. For tiny inputs such as
        /// 1e-10, passing 1 + x to Ln would first round 1 + x to exactly 1 in float.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog1p_32f_A11")]
        public static extern ErrorCode ippsLog1p_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog1p_32f_A21")]
        public static extern ErrorCode ippsLog1p_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog1p_32f_A24")]
        public static extern ErrorCode ippsLog1p_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog1p_64f_A26")]
        public static extern ErrorCode ippsLog1p_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog1p_64f_A50")]
        public static extern ErrorCode ippsLog1p_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsLog1p_64f_A53")]
        public static extern ErrorCode ippsLog1p_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Splits each input across two outputs, pDst1 and pDst2, each taking len values, so len =
        /// 3 writes six floats across two buffers. Each destination needs its own room for len
        /// elements.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsModf_32f")]
        public static extern ErrorCode ippsModf_32f(float* pSrc, float* pDst1, float* pDst2, int len);

        /// <summary>
        /// Double form of Modf, with two double outputs of len each; it has no suffix, so no other
        /// variants exist.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsModf_64f")]
        public static extern ErrorCode ippsModf_64f(double* pSrc, double* pDst1, double* pDst2, int len);
        
        /// <summary>
        /// Binary complex form, sorted before Mul because uppercase B precedes the underscore.
        /// Which source is conjugated is fixed by the native routine, so swapping pSrc and pSrc2
        /// conjugates the other operand, which gives the conjugate of each intended product.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMulByConj_32fc_A11")]
        public static extern ErrorCode ippsMulByConj_32fc_A11(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMulByConj_32fc_A21")]
        public static extern ErrorCode ippsMulByConj_32fc_A21(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMulByConj_32fc_A24")]
        public static extern ErrorCode ippsMulByConj_32fc_A24(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMulByConj_64fc_A26")]
        public static extern ErrorCode ippsMulByConj_64fc_A26(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMulByConj_64fc_A50")]
        public static extern ErrorCode ippsMulByConj_64fc_A50(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMulByConj_64fc_A53")]
        public static extern ErrorCode ippsMulByConj_64fc_A53(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        /// <summary>
        /// Real float Mul has only A24 and real double Mul only A53, while complex Mul has all
        /// three suffixes in both widths.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMul_32f_A24")]
        public static extern ErrorCode ippsMul_32f_A24(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMul_32fc_A11")]
        public static extern ErrorCode ippsMul_32fc_A11(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMul_32fc_A21")]
        public static extern ErrorCode ippsMul_32fc_A21(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMul_32fc_A24")]
        public static extern ErrorCode ippsMul_32fc_A24(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMul_64f_A53")]
        public static extern ErrorCode ippsMul_64f_A53(double* pSrc, double* pSrc2, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMul_64fc_A26")]
        public static extern ErrorCode ippsMul_64fc_A26(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMul_64fc_A50")]
        public static extern ErrorCode ippsMul_64fc_A50(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsMul_64fc_A53")]
        public static extern ErrorCode ippsMul_64fc_A53(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        /// <summary>
        /// NearbyInt has the same signature as Rint, Round, Ceil, Floor and Trunc. The method name
        /// alone picks the rounding rule, so a wrong choice compiles without complaint.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsNearbyInt_32f")]
        public static extern ErrorCode ippsNearbyInt_32f(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsNearbyInt_64f")]
        public static extern ErrorCode ippsNearbyInt_64f(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Pow2o3 and Pow3o2 take a single source, unlike Pow with two buffers and Powx with a
        /// buffer and a scalar. Both sort ahead of Pow because digits precede the underscore.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow2o3_32f_A11")]
        public static extern ErrorCode ippsPow2o3_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow2o3_32f_A21")]
        public static extern ErrorCode ippsPow2o3_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow2o3_32f_A24")]
        public static extern ErrorCode ippsPow2o3_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow2o3_64f_A26")]
        public static extern ErrorCode ippsPow2o3_64f_A26(double* pSrc, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow2o3_64f_A50")]
        public static extern ErrorCode ippsPow2o3_64f_A50(double* pSrc, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow2o3_64f_A53")]
        public static extern ErrorCode ippsPow2o3_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow3o2_32f_A11")]
        public static extern ErrorCode ippsPow3o2_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow3o2_32f_A21")]
        public static extern ErrorCode ippsPow3o2_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow3o2_32f_A24")]
        public static extern ErrorCode ippsPow3o2_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow3o2_64f_A26")]
        public static extern ErrorCode ippsPow3o2_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow3o2_64f_A50")]
        public static extern ErrorCode ippsPow3o2_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow3o2_64f_A53")]
        public static extern ErrorCode ippsPow3o2_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Element i of pDst depends on element i of both sources, and the two roles differ, so
        /// swapping them changes the results. With len = 4 the call reads 4 values from each source
        /// and writes 4.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_32f_A11")]
        public static extern ErrorCode ippsPow_32f_A11(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_32f_A21")]
        public static extern ErrorCode ippsPow_32f_A21(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_32f_A24")]
        public static extern ErrorCode ippsPow_32f_A24(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_32fc_A11")]
        public static extern ErrorCode ippsPow_32fc_A11(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_32fc_A21")]
        public static extern ErrorCode ippsPow_32fc_A21(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_32fc_A24")]
        public static extern ErrorCode ippsPow_32fc_A24(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        /// <summary>
        /// Double Pow at three suffixes; Powx, further on, covers the case where the second operand
        /// is one value for every element.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_64f_A26")]
        public static extern ErrorCode ippsPow_64f_A26(double* pSrc, double* pSrc2, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_64f_A50")]
        public static extern ErrorCode ippsPow_64f_A50(double* pSrc, double* pSrc2, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_64f_A53")]
        public static extern ErrorCode ippsPow_64f_A53(double* pSrc, double* pSrc2, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_64fc_A26")]
        public static extern ErrorCode ippsPow_64fc_A26(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_64fc_A50")]
        public static extern ErrorCode ippsPow_64fc_A50(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPow_64fc_A53")]
        public static extern ErrorCode ippsPow_64fc_A53(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        /// <summary>
        /// constValue is passed by value and applied to every element. So len = 100 with one
        /// constant does the work of a Pow call whose second buffer repeats that constant 100
        /// times, without allocating that buffer.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_32f_A11")]
        public static extern ErrorCode ippsPowx_32f_A11(float* pSrc, float constValue, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_32f_A21")]
        public static extern ErrorCode ippsPowx_32f_A21(float* pSrc, float constValue, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_32f_A24")]
        public static extern ErrorCode ippsPowx_32f_A24(float* pSrc, float constValue, float* pDst, int len);

        /// <summary>
        /// The complex constant is a FloatPair passed by value, so the struct itself is placed on
        /// the native call. Its layout has to match the native complex type, just as the pointed-to
        /// pairs do.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_32fc_A11")]
        public static extern ErrorCode ippsPowx_32fc_A11(FloatPair* pSrc, FloatPair constValue, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_32fc_A21")]
        public static extern ErrorCode ippsPowx_32fc_A21(FloatPair* pSrc, FloatPair constValue, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_32fc_A24")]
        public static extern ErrorCode ippsPowx_32fc_A24(FloatPair* pSrc, FloatPair constValue, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_64f_A26")]
        public static extern ErrorCode ippsPowx_64f_A26(double* pSrc, double constValue, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_64f_A50")]
        public static extern ErrorCode ippsPowx_64f_A50(double* pSrc, double constValue, double* pDst, int len);

        /// <summary>
        /// Double Powx passes constValue as a double by value; the same constant serves all len
        /// elements, and a different constant needs another call.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_64f_A53")]
        public static extern ErrorCode ippsPowx_64f_A53(double* pSrc, double constValue, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_64fc_A26")]
        public static extern ErrorCode ippsPowx_64fc_A26(DoublePair* pSrc, DoublePair constValue, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_64fc_A50")]
        public static extern ErrorCode ippsPowx_64fc_A50(DoublePair* pSrc, DoublePair constValue, DoublePair* pDst, int len);

        /// <summary>
        /// The DoublePair constant is passed by value and copied onto the native call, as the
        /// FloatPair one is.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsPowx_64fc_A53")]
        public static extern ErrorCode ippsPowx_64fc_A53(DoublePair* pSrc, DoublePair constValue, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsRint_32f")]
        public static extern ErrorCode ippsRint_32f(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsRint_64f")]
        public static extern ErrorCode ippsRint_64f(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Round, Rint and NearbyInt produce integral values in floating-point form. The outputs
        /// stay float or double, so no integer conversion, and no integer overflow, happens in
        /// these calls.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsRound_32f")]
        public static extern ErrorCode ippsRound_32f(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsRound_64f")]
        public static extern ErrorCode ippsRound_64f(double* pSrc, double* pDst, int len);

        /// <summary>
        /// One source, two outputs: pDst1 and pDst2 each receive len results, so len = 16 reads 16
        /// floats and writes 32. SinCos precedes Sin because uppercase C comes before the
        /// underscore.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinCos_32f_A11")]
        public static extern ErrorCode ippsSinCos_32f_A11(float* pSrc, float* pDst1, float* pDst2, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinCos_32f_A21")]
        public static extern ErrorCode ippsSinCos_32f_A21(float* pSrc, float* pDst1, float* pDst2, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinCos_32f_A24")]
        public static extern ErrorCode ippsSinCos_32f_A24(float* pSrc, float* pDst1, float* pDst2, int len);
        
        /// <summary>
        /// Real-only: no FloatPair or DoublePair SinCos is declared, so complex inputs need
        /// separate Sin and Cos calls.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinCos_64f_A26")]
        public static extern ErrorCode ippsSinCos_64f_A26(double* pSrc, double* pDst1, double* pDst2, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinCos_64f_A50")]
        public static extern ErrorCode ippsSinCos_64f_A50(double* pSrc, double* pDst1, double* pDst2, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinCos_64f_A53")]
        public static extern ErrorCode ippsSinCos_64f_A53(double* pSrc, double* pDst1, double* pDst2, int len);

        /// <summary>
        /// Sin has the same twelve entries as Cos; SinCos, just before it, is the only family with
        /// one source and two trigonometric outputs.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_32f_A11")]
        public static extern ErrorCode ippsSin_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_32f_A21")]
        public static extern ErrorCode ippsSin_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_32f_A24")]
        public static extern ErrorCode ippsSin_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_32fc_A11")]
        public static extern ErrorCode ippsSin_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_32fc_A21")]
        public static extern ErrorCode ippsSin_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_32fc_A24")]
        public static extern ErrorCode ippsSin_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_64f_A26")]
        public static extern ErrorCode ippsSin_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_64f_A50")]
        public static extern ErrorCode ippsSin_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_64f_A53")]
        public static extern ErrorCode ippsSin_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_64fc_A26")]
        public static extern ErrorCode ippsSin_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_64fc_A50")]
        public static extern ErrorCode ippsSin_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSin_64fc_A53")]
        public static extern ErrorCode ippsSin_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_32f_A11")]
        public static extern ErrorCode ippsSinh_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_32f_A21")]
        public static extern ErrorCode ippsSinh_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_32f_A24")]
        public static extern ErrorCode ippsSinh_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_32fc_A11")]
        public static extern ErrorCode ippsSinh_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_32fc_A21")]
        public static extern ErrorCode ippsSinh_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_32fc_A24")]
        public static extern ErrorCode ippsSinh_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_64f_A26")]
        public static extern ErrorCode ippsSinh_64f_A26(double* pSrc, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_64f_A50")]
        public static extern ErrorCode ippsSinh_64f_A50(double* pSrc, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_64f_A53")]
        public static extern ErrorCode ippsSinh_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_64fc_A26")]
        public static extern ErrorCode ippsSinh_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_64fc_A50")]
        public static extern ErrorCode ippsSinh_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSinh_64fc_A53")]
        public static extern ErrorCode ippsSinh_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Squaring is bound once per width, A24 for float and A53 for double, with no complex
        /// form. Sqr sorts before Sqrt because the underscore precedes lowercase t.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqr_32f_A24")]
        public static extern ErrorCode ippsSqr_32f_A24(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Double squaring turns 1.5 into 2.25 and -3 into 9. The sign is lost, so Sqrt afterwards
        /// returns magnitudes rather than the original values.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqr_64f_A53")]
        public static extern ErrorCode ippsSqr_64f_A53(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Sqrt has all twelve entries, including complex roots. Negative real inputs are passed to
        /// native code unchanged, and its handling of them shows only in pDst and the returned
        /// status.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_32f_A11")]
        public static extern ErrorCode ippsSqrt_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_32f_A21")]
        public static extern ErrorCode ippsSqrt_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_32f_A24")]
        public static extern ErrorCode ippsSqrt_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_32fc_A11")]
        public static extern ErrorCode ippsSqrt_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_32fc_A21")]
        public static extern ErrorCode ippsSqrt_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_32fc_A24")]
        public static extern ErrorCode ippsSqrt_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        /// <summary>
        /// Sqrt over doubles at three suffixes; with len = 3 and pSrc holding 4, 9 and 2.25, pDst
        /// receives 2, 3 and 1.5.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_64f_A26")]
        public static extern ErrorCode ippsSqrt_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_64f_A50")]
        public static extern ErrorCode ippsSqrt_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_64f_A53")]
        public static extern ErrorCode ippsSqrt_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_64fc_A26")]
        public static extern ErrorCode ippsSqrt_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_64fc_A50")]
        public static extern ErrorCode ippsSqrt_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSqrt_64fc_A53")]
        public static extern ErrorCode ippsSqrt_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);
        
        /// <summary>
        /// Source order matters as with Div: exchanging pSrc and pSrc2 negates every result. Only
        /// A24 and A53 are bound, in real and complex forms.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSub_32f_A24")]
        public static extern ErrorCode ippsSub_32f_A24(float* pSrc, float* pSrc2, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSub_32fc_A24")]
        public static extern ErrorCode ippsSub_32fc_A24(FloatPair* pSrc, FloatPair* pSrc2, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSub_64f_A53")]
        public static extern ErrorCode ippsSub_64f_A53(double* pSrc, double* pSrc2, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsSub_64fc_A53")]
        public static extern ErrorCode ippsSub_64fc_A53(DoublePair* pSrc, DoublePair* pSrc2, DoublePair* pDst, int len);

        /// <summary>
        /// Tan's twelve entries follow Sin and Cos exactly, so swapping one circular function for
        /// another changes only the method name.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_32f_A11")]
        public static extern ErrorCode ippsTan_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_32f_A21")]
        public static extern ErrorCode ippsTan_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_32f_A24")]
        public static extern ErrorCode ippsTan_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_32fc_A11")]
        public static extern ErrorCode ippsTan_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_32fc_A21")]
        public static extern ErrorCode ippsTan_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_32fc_A24")]
        public static extern ErrorCode ippsTan_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_64f_A26")]
        public static extern ErrorCode ippsTan_64f_A26(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_64f_A50")]
        public static extern ErrorCode ippsTan_64f_A50(double* pSrc, double* pDst, int len);

        /// <summary>
        /// Double Tan at A53, the last of the three double suffixes; as in every suffixed family,
        /// moving between A26, A50 and A53 changes nothing but the method called.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_64f_A53")]
        public static extern ErrorCode ippsTan_64f_A53(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_64fc_A26")]
        public static extern ErrorCode ippsTan_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_64fc_A50")]
        public static extern ErrorCode ippsTan_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTan_64fc_A53")]
        public static extern ErrorCode ippsTan_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Tanh closes the hyperbolic block, with its complex and real forms in the usual
        /// float-then-double order.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_32f_A11")]
        public static extern ErrorCode ippsTanh_32f_A11(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_32f_A21")]
        public static extern ErrorCode ippsTanh_32f_A21(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_32f_A24")]
        public static extern ErrorCode ippsTanh_32f_A24(float* pSrc, float* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_32fc_A11")]
        public static extern ErrorCode ippsTanh_32fc_A11(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_32fc_A21")]
        public static extern ErrorCode ippsTanh_32fc_A21(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_32fc_A24")]
        public static extern ErrorCode ippsTanh_32fc_A24(FloatPair* pSrc, FloatPair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_64f_A26")]
        public static extern ErrorCode ippsTanh_64f_A26(double* pSrc, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_64f_A50")]
        public static extern ErrorCode ippsTanh_64f_A50(double* pSrc, double* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_64f_A53")]
        public static extern ErrorCode ippsTanh_64f_A53(double* pSrc, double* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_64fc_A26")]
        public static extern ErrorCode ippsTanh_64fc_A26(DoublePair* pSrc, DoublePair* pDst, int len);
        
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_64fc_A50")]
        public static extern ErrorCode ippsTanh_64fc_A50(DoublePair* pSrc, DoublePair* pDst, int len);

        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTanh_64fc_A53")]
        public static extern ErrorCode ippsTanh_64fc_A53(DoublePair* pSrc, DoublePair* pDst, int len);

        /// <summary>
        /// Last of the suffix-less rounding pairs; like the others, it has no complex form.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTrunc_32f")]
        public static extern ErrorCode ippsTrunc_32f(float* pSrc, float* pDst, int len);

        /// <summary>
        /// Double truncation drops the fraction toward zero, so 7.9 gives 7 and -7.9 gives -7,
        /// still as a double.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippsTrunc_64f")]
        public static extern ErrorCode ippsTrunc_64f(double* pSrc, double* pDst, int len);

        /// <summary>
        /// The only entry that takes no arguments, returns a pointer instead of ErrorCode, and has
        /// a managed name that drops the exported name's prefix. Because it is typed as int*, it
        /// describes nothing past the first int, so reading further fields means pointer arithmetic
        /// against a native layout this declaration does not spell out. Calling it first also
        /// forces the library to load, so a missing file shows up before any buffers are prepared.
        /// </summary>
        [DllImport("ippvm-7.1.dll", EntryPoint = "ippvmGetLibVersion")]
        public static extern int* GetLibVersion();
    }
}
