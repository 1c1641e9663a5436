/*
 * Declares the enumerations the audio code shares: window shapes, channel and speaker roles,
 * waveform and filter kinds, result and status codes, and small two-state switches such as Gate
 * and Lock. Most members take implicit values that count up from zero in declaration order, so
 * reordering them changes the numbers they store. Several enums set explicit values instead, some
 * with gaps or negatives, and Alignment, ResultCode, Lane and Permissions declare aliases that
 * share one value. Only Permissions is marked as a bit-flag set.
 */
namespace AudioProcessing
{
    using System;

    /// <summary>
    /// Rectangular is value 0, so it is the default of any unset field of this type.
    /// </summary>
    public enum WindowType
    {
        Rectangular,
        Hamming,
        Hann,
        Cosine,
        Lanczos,
        Bartlett_zvep,
        Triangular_nzep,
        Gauss,
        BartlettHann,
        Blackman,
        Kaiser,
        Nutall_cfd,
        BlackmanHarris,
        BlackmanNutall,
        FlatTop,
        Tukey,
        CosineHybrid,
        Chebyshev,
        Trapezoidal,
        MinimumPhase,
    }

    public enum ChannelLayout
    {
        Mono,
        Stereo,
        Quad,
        Surround,
    }

    /// <summary>
    /// Each position has two names on one value, so Left == Start is true. ToString on value 0 may
    /// print either name, because .NET does not fix which alias it picks.
    /// </summary>
    public enum Alignment
    {
        Left = 0,
        Start = 0,
        Center = 1,
        Middle = 1,
        Right = 2,
        End = 2,
    }

    public enum Direction
    {
        Forward,
        Backward,
    }

    /// <summary>
    /// The values are distinct bits, but the type has no Flags attribute. Normalize | Periodic
    /// gives 5, which is a legal value yet prints as "5" rather than as names, and 0 has no name.
    /// </summary>
    public enum Options
    {
        Normalize = 1,
        Symmetric = 2,
        Periodic = 4,
    }

    public enum Polarity
    {
        Negative,
        Positive,
    }

    public enum SwitchState
    {
        Off,
        On,
    }

    public enum Quality
    {
        Lowest,
        Low,
        Medium,
        High,
        Highest,
    }

    public enum Stage
    {
        Initial,
        Rising,
        Peak,
        Falling,
    }

    /// <summary>
    /// Members count semitones up from C, so C is 0 and A is 9. Casting a pitch to int gives its
    /// offset within the octave.
    /// </summary>
    public enum Pitch
    {
        C,
        CSharp,
        D,
        DSharp,
        E,
        F,
        FSharp,
        G,
        GSharp,
        A,
        ASharp,
        B,
    }

    /// <summary>
    /// Overflow is bit 29 (0x20000000) and Underflow is bit 30 (0x40000000), so both can be OR-ed
    /// into one int without clashing. Value 0 has no name.
    /// </summary>
    public enum Status
    {
        Overflow = 536870912,
        Underflow = 1073741824,
    }

    public enum Precision
    {
        Single,
        Double,
        Extended,
    }

    public enum Channel
    {
        LeftChannel,
        RightChannel,
        CenterChannel,
    }

    public enum IppRoundMode
    {
        ippRndZero,
        ippRndNear,
        ippRndFinancial,
    }

    public enum Envelope
    {
        Attack,
        Decay,
        Sustain,
        Release,
    }

    public enum FilterKind
    {
        LowPass,
        HighPass,
        BandPass,
    }

    public enum Waveform
    {
        Sine,
        Square,
        Triangle,
        Sawtooth,
        Noise,
        Pulse,
    }

    /// <summary>
    /// Numbering starts at 3, so default(Rounding) is 0, which matches no member.
    /// </summary>
    public enum Rounding
    {
        Truncate = 3,
        Nearest = 4,
    }

    public enum ByteOrder
    {
        Little,
        Big,
        Native,
    }

    public enum Gate
    {
        Closed,
        Open,
    }

    /// <summary>
    /// Op0 through Op33 take the values 0 to 33, matching the number in each name, so inserting or
    /// moving a member shifts every later value.
    /// </summary>
    public enum Opcode
    {
        Op0,
        Op1,
        Op2,
        Op3,
        Op4,
        Op5,
        Op6,
        Op7,
        Op8,
        Op9,
        Op10,
        Op11,
        Op12,
        Op13,
        Op14,
        Op15,
        Op16,
        Op17,
        Op18,
        Op19,
        Op20,
        Op21,
        Op22,
        Op23,
        Op24,
        Op25,
        Op26,
        Op27,
        Op28,
        Op29,
        Op30,
        Op31,
        Op32,
        Op33,
    }

    public enum Glyph
    {
        Glyph0,
        Glyph1,
        Glyph2,
        Glyph3,
        Glyph4,
        Glyph5,
        Glyph6,
        Glyph7,
        Glyph8,
        Glyph9,
        Glyph10,
        Glyph11,
        Glyph12,
        Glyph13,
        Glyph14,
        Glyph15,
        Glyph16,
        Glyph17,
        Glyph18,
        Glyph19,
        Glyph20,
        Glyph21,
        Glyph22,
        Glyph23,
        Glyph24,
        Glyph25,
        Glyph26,
    }

    public enum IppHintAlgorithm
    {
        ippAlgHintNone,
        ippAlgHintFast,
        ippAlgHintAccurate,
    }

    /// <summary>
    /// R0 through R17 are 0 to 17, so (int)Register.R5 is 5 as long as the declaration order is
    /// kept.
    /// </summary>
    public enum Register
    {
        R0,
        R1,
        R2,
        R3,
        R4,
        R5,
        R6,
        R7,
        R8,
        R9,
        R10,
        R11,
        R12,
        R13,
        R14,
        R15,
        R16,
        R17,
    }

    public enum Lock
    {
        Unlocked,
        Locked,
    }

    /// <summary>
    /// Each value equals the number in its name, so (int)Stride.Twelve is 12 and can be used
    /// directly as a count.
    /// </summary>
    public enum Stride
    {
        Zero = 0,
        Four = 4,
        Eight = 8,
        Twelve = 12,
    }

    public enum Corner
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }

    /// <summary>
    /// The enum is backed by ushort and has one member of value 1, so a zero-filled Marker reads as
    /// 0, which has no name.
    /// </summary>
    internal enum Marker : ushort
    {
        Start = 1,
    }

    public enum Scale
    {
        Linear,
        Logarithmic,
        Exponential,
    }

    /// <summary>
    /// January is 0, one less than DateTime.Month. For example, (int)Month.March is 2, while
    /// March's DateTime.Month is 3.
    /// </summary>
    public enum Month
    {
        January,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December,
    }

    public enum BufferKind
    {
        Static,
        Dynamic,
        Streaming,
        Circular,
        Pooled,
        Mapped,
    }

    /// <summary>
    /// Members run from least to most severe, so a test such as level &gt;= Severity.Warning
    /// selects Warning, Error and Fatal.
    /// </summary>
    public enum Severity
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal,
    }

    /// <summary>
    /// Codes fall into three bands: 0x10000 to 65546 holds Pending through Recovered, 0x20000 to
    /// 131083 holds Failed through Exhausted, and 0x40000 to 262149 holds Fatal through
    /// Unrecoverable. No band reaches the next bit, so (code &amp; 0x20000) != 0 matches exactly
    /// the Failed band. Pending and Partial, Failed and Rejected, and Fatal and Crashed each share
    /// a value and cannot be told apart once stored.
    /// </summary>
    public enum ResultCode
    {
        Ok = 0,
        Pending = 65536,
        Partial = 65536,
        Queued = 65537,
        Running = 65538,
        Paused = 65539,
        Resumed = 65540,
        Stalled = 65541,
        Cancelling = 65542,
        Cancelled = 65543,
        Deferred = 65544,
        Retrying = 65545,
        Recovered = 65546,
        Failed = 131072,
        Rejected = 131072,
        TimedOut = 131073,
        Denied = 131074,
        Unavailable = 131075,
        Corrupt = 131076,
        Overflowed = 131077,
        Underflowed = 131078,
        Invalid = 131079,
        NotFound = 131080,
        Conflict = 131081,
        Unsupported = 131082,
        Exhausted = 131083,
        Fatal = 262144,
        Crashed = 262144,
        Panicked = 262145,
        Halted = 262146,
        Aborted = 262147,
        Abandoned = 262148,
        Unrecoverable = 262149,
    }

    /// <summary>
    /// The values are the rates themselves, so (int)SampleRate.Hz22050 is 22050. Hz11025 is
    /// declared last, but Enum.GetValues returns members sorted by value, which places it second.
    /// </summary>
    public enum SampleRate
    {
        Hz8000 = 8000,
        Hz16000 = 16000,
        Hz22050 = 22050,
        Hz32000 = 32000,
        Hz11025 = 11025,
    }

    public enum Orientation
    {
        North,
        East,
        South,
        West,
    }

    /// <summary>
    /// The enum is backed by uint. Lane0Alias and Lane21Alias repeat the values of Lane0 and
    /// Lane21, so 24 names cover the values 0 to 21.
    /// </summary>
    public enum Lane : uint
    {
        Lane0 = 0u,
        Lane0Alias = 0u,
        Lane1 = 1u,
        Lane2 = 2u,
        Lane3 = 3u,
        Lane4 = 4u,
        Lane5 = 5u,
        Lane6 = 6u,
        Lane7 = 7u,
        Lane8 = 8u,
        Lane9 = 9u,
        Lane10 = 10u,
        Lane11 = 11u,
        Lane12 = 12u,
        Lane13 = 13u,
        Lane14 = 14u,
        Lane15 = 15u,
        Lane16 = 16u,
        Lane17 = 17u,
        Lane18 = 18u,
        Lane19 = 19u,
        Lane20 = 20u,
        Lane21 = 21u,
        Lane21Alias = 21u,
    }

    /// <summary>
    /// Members are bits meant to be combined with |, so Read | Write gives 257. Several names
    /// repeat a bit: Admin, AdminAlt, AdminExtra and Elevate are all 16, and Create, Share,
    /// Inherit, Query and Lock each have an Alt twin. Because None is 0, HasFlag(None) is true for
    /// every value.
    /// </summary>
    [Flags]
    internal enum Permissions : uint
    {
        Execute = 4096u,
        Write = 256u,
        Append = 512u,
        Delete = 16384u,
        CreateAlt = 65536u,
        ShareAlt = 131072u,
        Inherit = 268435456u,
        None = 0u,
        Read = 1u,
        Modify = 2u,
        Admin = 16u,
        AdminAlt = 16u,
        AdminExtra = 16u,
        Create = 65536u,
        InheritAlt = 268435456u,
        Share = 131072u,
        Audit = 16777216u,
        Sync = 262144u,
        Elevate = 16u,
        Query = 32u,
        Lock = 64u,
        QueryAlt = 32u,
        LockAlt = 64u,
    }

    public enum Axis
    {
        X,
        Y,
        Z,
    }

    public enum Rotation
    {
        Deg0,
        Deg90,
        Deg180,
        Deg270,
    }

    /// <summary>
    /// Values are explicit and skip ranges such as 12 to 15, 18 to 31 and 39 to 63. An int from
    /// those gaps cast to this type has no name, and Enum.IsDefined returns false for it.
    /// </summary>
    public enum IppCpuType
    {
        Code0 = 0,
        Code1 = 1,
        Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        Code5 = 5,
        Code6 = 6,
        Code7 = 7,
        Code8 = 8,
        Code9 = 9,
        Code10 = 10,
        Code11 = 11,
        Code16 = 16,
        Code17 = 17,
        Code32 = 32,
        Code33 = 33,
        Code34 = 34,
        Code35 = 35,
        Code36 = 36,
        Code37 = 37,
        Code38 = 38,
        Code64 = 64,
        Code65 = 65,
        Code66 = 66,
        Code67 = 67,
        Code68 = 68,
        Code69 = 69,
        Code70 = 70,
        Code71 = 71,
        Code96 = 96,
    }

    /// <summary>
    /// Each member carries a DisplayText attribute, and only UnknownRole's text differs from its
    /// member name.
    /// </summary>
    public enum SpeakerRole
    {
        [DisplayText("Speaker")]
        Speaker,

        [DisplayText("Subwoofer")]
        Subwoofer,

        [DisplayText("Unknown")]
        UnknownRole,
    }

    /// <summary>
    /// The values are -1, 0 and 1, so (int)sign can serve as a multiplier, and default(Sign) is
    /// Neutral.
    /// </summary>
    public enum Sign
    {
        Negative = -1,
        Neutral = 0,
        Positive = 1,
    }

    public enum Mix
    {
        Dry,
        Wet,
        Blend,
    }

    public enum Spread
    {
        Narrow,
        Wide,
    }

    /// <summary>
    /// Each Level member equals its number, so (int)Gain.Level7 is 7. Unset is -1, but
    /// default(Gain) is 0, which is Level0 rather than Unset.
    /// </summary>
    public enum Gain
    {
        Unset = -1,
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        Level9 = 9,
        Level10 = 10,
        Level11 = 11,
        Level12 = 12,
        Level13 = 13,
        Level14 = 14,
        Level15 = 15,
        Level16 = 16,
        Level17 = 17,
        Level18 = 18,
        Level19 = 19,
        Level20 = 20,
    }

    /// <summary>
    /// This uses the same -1, 0, 1 layout as Sign, so default(Tendency) is Steady.
    /// </summary>
    public enum Tendency
    {
        Decrease = -1,
        Steady = 0,
        Increase = 1,
    }

    /// <summary>
    /// Numbering starts at 100, so a zero default matches neither Draft nor Final.
    /// </summary>
    public enum Revision
    {
        Draft = 100,
        Final = 101,
    }

    public enum Bucket
    {
        Bucket0,
        Bucket1,
        Bucket2,
        Bucket3,
        Bucket4,
        Bucket5,
        Bucket6,
        Bucket7,
        Bucket8,
        Bucket9,
        Bucket10,
        Bucket11,
    }

    /// <summary>
    /// The values run 0 to 4 from ippCmpLess to ippCmpGreater, with ippCmpEq in the middle at 2.
    /// </summary>
    public enum IppCmpOp
    {
        ippCmpLess,
        ippCmpLessEq,
        ippCmpEq,
        ippCmpGreaterEq,
        ippCmpGreater,
    }
}
