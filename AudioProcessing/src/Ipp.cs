/*
 * Binds ippsGetLibVersion from the native ipps-7.1.dll library, wraps the pointer it returns in a
 * PackedRecord, and declares a set of value types. Every type here has a static constructor that
 * calls SignatureVerification.VerifyCaller, so that call runs when the runtime first initializes
 * each type. Most of the structs have no fields. IntPair2, ShortTableState and WideStateBlock
 * carry data in sequential layout, and the last two embed fixed-length arrays inline for
 * marshaling. Their constructors allocate each array at its SizeConst length and copy the scalar
 * arguments into the fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Lanteno.Security;

namespace AudioProcessing
{
    public partial class IppLibrary
    {
        /// <summary>
        /// SuppressUnmanagedCodeSecurity skips the code access security stack walk that .NET
        /// Framework would otherwise make on each call. The function returns an int pointer that
        /// this binding hands back unchanged, so callers need an unsafe context to use it.
        /// </summary>
        [SuppressUnmanagedCodeSecurity,
            DllImport("ipps-7.1.dll", EntryPoint = "ippsGetLibVersion")]
        public static unsafe extern int* ippsGetLibVersion(); // ippsGetLibVersion

        /// <summary>
        /// Runs before the first call to GetVersion or ippsGetLibVersion through this class, so
        /// VerifyCaller is reached before any native call made here.
        /// </summary>
        static IppLibrary()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Calls the native function and passes its pointer straight to the PackedRecord
        /// constructor, with no check in between.
        /// </summary>
        public static unsafe PackedRecord GetVersion()
        {
            return new PackedRecord(ippsGetLibVersion());
        }

    }//~IppLibrary

    /// <summary>
    /// Has no fields, so its managed size is one byte; its only member is the static constructor
    /// that calls VerifyCaller.
    /// </summary>
    public unsafe struct FftSpec
    {
        static FftSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    /// <summary>
    /// Same pattern as FftSpec and the empty structs that follow: no fields, only a static
    /// constructor that calls VerifyCaller.
    /// </summary>
    public unsafe struct FirSpec
    {
        static FirSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct ResampleSpec
    {
        static ResampleSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct DecimationSpec
    {
        static DecimationSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct HuffmanTable
    {
        static HuffmanTable()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct MdctSpec
    {
        static MdctSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct ViterbiSpec
    {
        static ViterbiSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct CopyState
    {
        static CopyState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct GainState
    {
        static GainState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct DelayLine
    {
        static DelayLine()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct BiquadState
    {
        static BiquadState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct LmsState
    {
        static LmsState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct CorrelationState
    {
        static CorrelationState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct PolyphaseState
    {
        static PolyphaseState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct WindowTable
    {
        static WindowTable()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct ConvolutionSpec
    {
        static ConvolutionSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct MixerState
    {
        static MixerState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct RandomState
    {
        static RandomState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct SortState
    {
        static SortState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct ZeroCrossState
    {
        static ZeroCrossState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct EnvelopeState
    {
        static EnvelopeState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct LpcState
    {
        static LpcState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct ScaleState
    {
        static ScaleState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct NormState
    {
        static NormState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct CrossState
    {
        static CrossState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct PyramidState
    {
        static PyramidState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct ThresholdState
    {
        static ThresholdState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct ClipState
    {
        static ClipState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct ToneSpec
    {
        static ToneSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct NoiseSpec
    {
        static NoiseSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct SineSpec
    {
        static SineSpec()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct MagnitudeState
    {
        static MagnitudeState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct PhaseState
    {
        static PhaseState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct HistogramState
    {
        static HistogramState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    public unsafe struct BlockState
    {
        static BlockState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    /// <summary>
    /// Two ints in sequential layout take 8 bytes with no padding.
    /// </summary>
    public unsafe struct IntPair2
    {
        public int First;
        public int Second;

        public IntPair2(int first, int second)
        {
            First = first;
            Second = second;
        }

        /// <summary>
        /// Runs before the first explicit constructor call such as new IntPair2(1, 2);
        /// default(IntPair2) does not trigger it.
        /// </summary>
        static IntPair2()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    /// <summary>
    /// Marshals as 116 bytes. The four 9-element tap arrays (36 shorts), Delays (6) and Offsets (5)
    /// are embedded inline, followed by 11 short scalars, for 58 shorts in all. Every field is
    /// 2-byte aligned, so there is no padding.
    /// </summary>
    public unsafe struct ShortTableState
    {
        /// <summary>
        /// ByValArray with SizeConst embeds exactly 9 shorts in the native layout instead of a
        /// pointer to an array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public short[] Taps1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public short[] Taps2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public short[] Taps3;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public short[] Taps4;
        /// <summary>
        /// Delays and Offsets follow the taps at byte offsets 72 and 84.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public short[] Delays;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public short[] Offsets;
        /// <summary>
        /// Gain1 to Gain6 follow the inline arrays at byte offset 94, which is 47 shorts times 2.
        /// </summary>
        public short Gain1;
        public short Gain2;
        public short Gain3;
        public short Gain4;
        public short Gain5;
        public short Gain6;
        /// <summary>
        /// Shift1 to Shift5 start at byte offset 106, and the structure ends at byte 116.
        /// </summary>
        public short Shift1;
        public short Shift2;
        public short Shift3;
        public short Shift4;
        public short Shift5;

        /// <summary>
        /// Sets every array and scalar. A default-constructed ShortTableState instead leaves all
        /// six arrays null.
        /// </summary>
        public ShortTableState(short gain1, short gain2, short gain3, short gain4, short gain5, short gain6, short shift1, short shift2, short shift3, short shift4, short shift5)
        {
            // Each length matches the SizeConst on its field, so each array fills its inline slot
            // exactly, and its elements start at zero.
            Taps1 = new short[9];
            Taps2 = new short[9];
            Taps3 = new short[9];
            Taps4 = new short[9];
            Delays = new short[6];
            Offsets = new short[5];

            Gain1 = gain1;
            Gain2 = gain2;
            Gain3 = gain3;
            Gain4 = gain4;
            Gain5 = gain5;
            Gain6 = gain6;
            Shift1 = shift1;
            Shift2 = shift2;
            Shift3 = shift3;
            Shift4 = shift4;
            Shift5 = shift5;
        }

        static ShortTableState()
        {
            SignatureVerification.VerifyCaller();
        }
    }
    /// <summary>
    /// Marshals as 188 bytes. Words1 and Words2 take 64 bytes each, HalfWords takes 32, and the
    /// twelve Mode shorts take 24, which puts Flags at offset 184, already 4-byte aligned.
    /// </summary>
    public unsafe struct WideStateBlock
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] Words1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] Words2;
        /// <summary>
        /// Holds shorts although it sits after two int arrays; its 32 bytes put Mode1 at offset
        /// 160.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public short[] HalfWords;
        /// <summary>
        /// Mode1 to Mode12 are contiguous shorts ending at offset 184, so no padding is needed
        /// before Flags.
        /// </summary>
        public short Mode1;
        public short Mode2;
        public short Mode3;
        public short Mode4;
        public short Mode5;
        public short Mode6;
        public short Mode7;
        public short Mode8;
        public short Mode9;
        public short Mode10;
        public short Mode11;
        public short Mode12;
        public int Flags;

        /// <summary>
        /// Takes the twelve modes in order and the flags last, matching field order. The three
        /// arrays are not parameters and start zeroed.
        /// </summary>
        public WideStateBlock(short mode1, short mode2, short mode3, short mode4, short mode5, short mode6, short mode7, short mode8, short mode9, short mode10, short mode11, short mode12, int flags)
        {
            // Lengths equal the SizeConst values, so each array fills its inline slot exactly when
            // marshaled.
            Words1 = new int[16];
            Words2 = new int[16];
            HalfWords = new short[16];

            Mode1 = mode1;
            Mode2 = mode2;
            Mode3 = mode3;
            Mode4 = mode4;
            Mode5 = mode5;
            Mode6 = mode6;
            Mode7 = mode7;
            Mode8 = mode8;
            Mode9 = mode9;
            Mode10 = mode10;
            Mode11 = mode11;
            Mode12 = mode12;
            Flags = flags;
        }

        /// <summary>
        /// As in every type here, the runtime runs this at most once per type per application
        /// domain.
        /// </summary>
        static WideStateBlock()
        {
            SignatureVerification.VerifyCaller();
        }
    }
}
