/*
 * Declares interop bindings to a native library: one imported function that returns a version
 * pointer, a managed wrapper that turns that pointer into a PackedRecord, and three callback
 * delegate shapes with raw pointer parameters. Alongside sit sequential-layout structs whose
 * fields mirror native memory, and thirty empty marker structs. Every struct here, and the
 * IppcpNative class, has a static constructor that calls SignatureVerification.VerifyCaller, so
 * that check runs when the runtime initializes the type: before its first static member access or
 * before an explicitly declared constructor is called.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using Lanteno.Security;

namespace AudioProcessing {
    public partial class IppcpNative {
        /// <summary>
        /// EntryPoint binds this C# name to the export spelled with a lowercase first letter, so
        /// the C# method can be renamed only if EntryPoint keeps the export name. StdCall must
        /// match how the export was built, or the stack is cleaned up wrongly.
        /// SuppressUnmanagedCodeSecurity skips the per-call permission stack walk for this import.
        /// </summary>
        [DllImport("ippcp-7.1.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ippcpGetLibVersion")]
        [SuppressUnmanagedCodeSecurity()]
        public static extern unsafe int* IppcpGetLibVersion();
        
        /// <summary>
        /// Because this static constructor is declared explicitly, it runs before the first call to
        /// IppcpGetLibVersion or GetVersionInfo. If VerifyCaller throws, the runtime wraps the
        /// error in a TypeInitializationException, and every later use of this class fails the same
        /// way.
        /// </summary>
        static IppcpNative() {
            SignatureVerification.VerifyCaller();
        }
        
        /// <summary>
        /// The pointer comes straight from the native call and goes unchecked into PackedRecord. A
        /// null return is passed on as well, and this method never frees the memory.
        /// </summary>
        public static unsafe PackedRecord GetVersionInfo() {
            int* verPtr = IppcpGetLibVersion();
            return new PackedRecord(verPtr);
        }
        
        /// <summary>
        /// These delegates carry no UnmanagedFunctionPointer attribute, so when marshaled to native
        /// code they use the platform default calling convention. An instance handed to native code
        /// must stay referenced from managed code for as long as native code may call it, or the
        /// garbage collector can reclaim it.
        /// </summary>
        public unsafe delegate ErrorCode MaskGenerator(byte* pSeed, int seedLen, byte* pMask, int maskLen);
        
        public unsafe delegate ErrorCode RandomBitsGenerator(uint* pRand, int nBits, void* pEbsParams);
        
        public unsafe delegate ErrorCode HashCallback(byte* pMsg, int len, byte* pMD);
    }

    /// <summary>
    /// The thirty marker structs, 01 through 30, have no members. Each one only triggers
    /// VerifyCaller when the runtime initializes that type.
    /// </summary>
    public struct VerificationMarker01 {
        static VerificationMarker01() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker02 {
        static VerificationMarker02() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker03 {
        static VerificationMarker03() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker04 {
        static VerificationMarker04() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker05 {
        static VerificationMarker05() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker06 {
        static VerificationMarker06() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker07 {
        static VerificationMarker07() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker08 {
        static VerificationMarker08() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker09 {
        static VerificationMarker09() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker10 {
        static VerificationMarker10() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker11 {
        static VerificationMarker11() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker12 {
        static VerificationMarker12() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker13 {
        static VerificationMarker13() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker14 {
        static VerificationMarker14() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker15 {
        static VerificationMarker15() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker16 {
        static VerificationMarker16() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker17 {
        static VerificationMarker17() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker18 {
        static VerificationMarker18() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker19 {
        static VerificationMarker19() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker20 {
        static VerificationMarker20() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker21 {
        static VerificationMarker21() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker22 {
        static VerificationMarker22() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker23 {
        static VerificationMarker23() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker24 {
        static VerificationMarker24() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker25 {
        static VerificationMarker25() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker26 {
        static VerificationMarker26() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker27 {
        static VerificationMarker27() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker28 {
        static VerificationMarker28() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker29 {
        static VerificationMarker29() {
            SignatureVerification.VerifyCaller();
        }
    }

    public struct VerificationMarker30 {
        static VerificationMarker30() {
            SignatureVerification.VerifyCaller();
        }
    }

    /// <summary>
    /// Pointer fields take the process pointer size. On 64-bit, the five pointers fill bytes 0 to
    /// 39 and Length sits at 40, for a 48-byte struct after padding to 8. On 32-bit, Length sits at
    /// 20 and the struct is 24 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PointerBlock {
        public unsafe byte** BytePtrPtr;
        public unsafe IntPairC* StatePointer;
        public unsafe double* ScalePointer;
        public unsafe int* CountPointer;
        public unsafe byte* DataPointer;
        public int Length;
        
        static PointerBlock() {
            SignatureVerification.VerifyCaller();
        }
    }

    /// <summary>
    /// All eight fields are 4 bytes, so sequential layout places them at offsets 0, 4, … 28 with no
    /// padding, making 32 bytes. Reordering or retyping a field changes what native code reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ChannelParams {
        public int Index;
        
        public float Scale;
        
        public float Offset;
        
        public int Count;
        
        public int Flags;
        
        public float Gain;
        
        public float Bias;
        
        public int Mode;
        
        /// <summary>
        /// Calling this constructor triggers the static constructor, whereas default(ChannelParams)
        /// does not.
        /// </summary>
        public ChannelParams(int index, float scale, float offset, int count, int flags, float gain, float bias, int mode) {
            this.Index = index;
            this.Scale = scale;
            this.Offset = offset;
            this.Count = count;
            this.Flags = flags;
            this.Gain = gain;
            this.Bias = bias;
            this.Mode = mode;
        }

        static ChannelParams() {
            SignatureVerification.VerifyCaller();
        }
    }

    /// <summary>
    /// Weight takes bytes 0 to 7, and the three Samples doubles are marshaled inline in bytes 8 to
    /// 31. Extra therefore starts at offset 32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WeightedVector {
        public double Weight;
        
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
        public double[] Samples;
        
        public IntQuad Extra;
        
        /// <summary>
        /// Samples is allocated with exactly three elements to match SizeConst. A
        /// default-initialized instance leaves Samples null instead.
        /// </summary>
        public WeightedVector(double weight) {
            this.Weight = weight;
            this.Samples = new double[3];
            this.Extra = new IntQuad();
        }
        
        static WeightedVector() {
            SignatureVerification.VerifyCaller();
        }
    }

    /// <summary>
    /// Twelve 4-byte fields give a 48-byte layout. Index, Gain, Bias and Mode sit at offsets 32,
    /// 36, 40 and 44, and they repeat the names and types of ChannelParams' last four fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ProcessingParams {
        public int SampleRate;
        
        public int FrameSize;
        
        public int Channels;
        
        public int BlockSize;
        
        public int HopSize;
        
        public int Order;
        
        public float WindowGain;
        
        public float Threshold;
        
        public int Index;
        
        public float Gain;
        
        public float Bias;
        
        public int Mode;
        
        /// <summary>
        /// This constructor only copies each argument into its field; it does no range or
        /// consistency checks. For example, a HopSize larger than BlockSize is stored as given.
        /// </summary>
        public ProcessingParams(int sampleRate, int frameSize, int channels, int blockSize, int hopSize, int order, float windowGain, float threshold, int index, float gain, float bias, int mode) {
            this.SampleRate = sampleRate;
            this.FrameSize = frameSize;
            this.Channels = channels;
            this.BlockSize = blockSize;
            this.HopSize = hopSize;
            this.Order = order;
            this.WindowGain = windowGain;
            this.Threshold = threshold;
            this.Index = index;
            this.Gain = gain;
            this.Bias = bias;
            this.Mode = mode;
        }
        
        static ProcessingParams() {
            SignatureVerification.VerifyCaller();
        }
    }
}
