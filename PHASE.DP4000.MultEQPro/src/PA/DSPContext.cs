/*
 * Defines numeric codes for status results, flags, beta and gamma numbers, sample-rate and I/O
 * selector codes, speaker types, MultEQ operating modes and channel indices. Each enum fixes its
 * underlying type, so a member casts straight to the byte, ushort or int width it occupies. With
 * no access modifier, all of them are internal to the assembly. Several enums give two names one
 * value, so Enum.ToString on such a value cannot be relied on to return a particular name.
 */
namespace PHASE.DP4000.MultEQPro.PA
{
    /// <summary>
    /// The 0/1 enums below take a raw byte by direct cast; any other byte also casts without error
    /// but matches no named member.
    /// </summary>
    enum FlashWritingError : byte
    {
        NoError = 0,
        Error = 1
    }

    enum MEQ_FlashWritingError : byte
    {
        NoError = 0,
        ErrorWriting = 1
    }

    enum MEQ_FlashWritingStatus : byte
    {
        NotDone = 0,
        Done = 1
    }

    enum MEQ_SpeakerCalibrationStatus : byte
    {
        NotDone = 0,
        Done = 1
    }

    enum MEQ_SpeakerDetectionStatus : byte
    {
        NotDone = 0,
        Done = 1
    }

    enum MEQ_SpeakerPolarity : byte
    {
        InPhase = 0,
        OutOfPhase = 1
    }

    enum MEQ_Flag : byte
    {
        Low = 0,
        High = 1,
    }

    enum MEQ_SpeakerConnectionStatus : byte
    {
        DetectNotDone = 0,
        SpeakerDetected = 1,
        MicNotConnected = 2,
        Noise2HI = 3,
        SpeakerNotConnected = 4,
        SpeakerConnectedNoise2HI = 5
    }

    enum MEQ_SpeakerDetectionResult : byte
    {
        NotDetected = 0,
        SatelliteDetected = 1,
        SubwoofeDetected = 2
    }

    enum MEQ_TrimCalculationType : byte
    {
        Relative = 0,
        Absolute = 1
    }

    /// <summary>
    /// Unlike the other two-state enums, the polarity values are 0x01 and 0xFF, so a zero byte
    /// matches neither member.
    /// </summary>
    enum MEQ_MicPolarity : byte
    {
        InPhase = 0x01,
        OutOfPhase = 0xFF
    }

    /// <summary>
    /// Yes is declared first but No holds 0x00, so casting a zero byte yields No.
    /// </summary>
    enum MEQ_MicCorrectApply : byte
    {
        Yes = 0x01,
        No = 0x00
    }

    #region StdBeta

    /// <summary>
    /// Beta numbers are not in numeric order and mix hex with decimal: PCE is 0x2E, that is 46, and
    /// BM is 64.
    /// </summary>
    enum StdBetaNumber : byte
    {
        IB = 34,
        OB = 35,
        SYSIDL = 32,
        VOLUME = 38,
        DECODE = 36,
        PCE = 0x2E,
        BM = 64


    }


    enum IB_GammaNumber : byte
    {
        SampleRateOverride = 8
    }

    enum DEC_GammaNumber : byte
    {
        Command = 5,
        SourceSelect = 9,
        SourceProgram = 10,
        SourceDecode = 11,
        ASPGearControl = 14
    }

    /// <summary>
    /// Each -ed member is its request code with the high bit 0x80 set: Abort 1 becomes Aborted
    /// 0x81, Restart 2 becomes Restarted 0x82, None 0 becomes Noned 0x80.
    /// </summary>
    enum DEC_Command : byte
    {
        Aborted = 0x81,
        Restarted = 0x82,

        None = 0,
        Abort = 1,
        Restart = 2,
        Noned = 0x80
    }

    enum DEC_SourceSelect : byte
    {
        Unknow = 0,
        None = 1,
        Sing = 3
    }

    enum DEC_SourceDecode : byte
    {
        Unknow = 0,
        None = 1
    }

    enum DEC_ASPGearControl : byte
    {
        All = 0,
        Nil = 1,
        Std = 2,
        Cus = 3

    }

    /// <summary>
    /// Rate codes 0 to 0x10 match PAF_SampleRate member for member, but this enum is int-sized and
    /// adds 128 to 132, which have no PAF_SampleRate counterpart.
    /// </summary>
    enum IB_SampleRateOverride : int
    {
        Unknown = 0,
        None = 1,

        _32000Hz = 2,
        _44100Hz = 3,
        _48000Hz = 4,
        _88200Hz = 5,
        _96000Hz = 6,
        _192000Hz = 7,


        _64000Hz = 8,
        _128000Hz = 9,
        _176400Hz = 0x0A,

        _8000Hz = 0x0B,
        _11025Hz = 0x0C,
        _12000Hz = 0x0D,
        _16000Hz = 0x0E,
        _22050Hz = 0x0F,
        _24000Hz = 0x10,

        Standard = 128,
        Data = 129,
        Measured = 130,
        Auto = 131,
        Other = 132
    }


    enum PAF_SampleRate : byte
    {
        UNKNOWN = 0,
        NONE = 1,
        _32000HZ = 2,
        _44100HZ = 3,
        _48000HZ = 4,
        _88200HZ = 5,
        _96000HZ = 6,
        _192000HZ = 7,
        _64000HZ = 8,
        _128000HZ = 9,
        _176400HZ = 0x0A,
        _8000HZ = 0x0B,
        _11025HZ = 0x0C,
        _12000HZ = 0x0D,
        _16000HZ = 0x0E,
        _22050HZ = 0x0F,
        _24000HZ = 0x10,
        /// <summary>
        /// N is 17, one past the highest rate code 0x10 and equal to the count of members declared
        /// before it.
        /// </summary>
        N = 17,

    }

    /// <summary>
    /// Input selectors start at 0xF120 and output selectors at 0xF130; OutNone and
    /// OutAnalogStereo48 here carry the same numbers as IO_SC_PA17IOut.None and Analog.
    /// </summary>
    enum IO_SC_PA17IIn : ushort
    {
        None = 0xF120,
        Digital = 0xF121,
        Analog48 = 0xF122,
        AnalogStereo48 = 0xF123,
        Analog96 = 0xF124,
        AnalogStereo96 = 0xF125,
        Sing = 0xF126,
        OutNone = 0xF130,
        OutAnalogStereo48 = 0xF131
    }

    enum IO_SC_PA17IOut : ushort
    {
        None = 0xF130,
        Analog = 0xF131,
        Digital = 0xF132,
        AnalogStereo32 = 0xF133,
        AnalogStereo48 = 0xF134,
        Digital16Bit = 0xF135,
        Analog32 = 0xF136,
        Analog48 = 0xF137,
        AnalogSlave = 0xF138,
        Rtdx = 0xF139,
        AnalogSlaveStereo = 0xF13A,
        AnalogSlave2Stereo = 0xF13B
    }


    enum SYS_GammaNumber_Speaker : byte
    {
        Main = 7,
        Cntr = 8,
        Surr = 9,
        Back = 10,
        Subw = 11
    }

    enum SYS_Gamma : ushort
    {
        ChannelConfigurationRequest = 16
    }

    /// <summary>
    /// In hex the high digit groups the type (0x1_ Base, 0x2_ Small, 0x3_ Large) and the low digit
    /// is 1 or 2; None is 0.
    /// </summary>
    enum SYS_SpeakerType : byte
    {
        None = 0,
        Base1 = 17,
        Base2 = 18,
        Small1 = 33,
        Small2 = 34,
        Large1 = 49,
        Large2 = 50
    }

    #endregion

    #region vol

    enum VOL_GammaNumber : ushort
    {
        RampTime = 8,
        ControlMaster = 16,
        OffsetMaster = 18
    }

    /// <summary>
    /// Trim numbers do not follow the 8-step layout of the status and offset enums below; Surr/LSur
    /// and Back/LBak each name one number.
    /// </summary>
    enum VOL_GammaNumber_Trim : ushort
    {
        Left = 88,
        Rght = 40,
        Cntr = 96,
        Surr = 112,
        LSur = 112,
        RSur = 104,
        Subw = 120,
        Back = 24,
        LBak = 24,
        RBak = 0x20,
    }


    /// <summary>
    /// Per channel the external status number is the internal one plus 2 and the offset plus 4, and
    /// channels step by 8, e.g. Left 26/28/30 and Rght 34/36/38.
    /// </summary>
    enum VOL_GammaNumber_ExternalStatus : ushort
    {
        ExternalStatusLeft = 30,
        ExternalStatusRght = 38,
        ExternalStatusCntr = 46,
        ExternalStatusSurr = 54,
        ExternalStatusLSur = 54,
        ExternalStatusRSur = 62,
        ExternalStatusSubw = 70,
        ExternalStatusBack = 78,
        ExternalStatusLBak = 78,
        ExternalStatusRBak = 86
    }

    enum VOL_GammaNumber_InternalStatus : ushort
    {
        InternalStatusLeft = 28,
        InternalStatusRght = 36,
        InternalStatusCntr = 44,
        InternalStatusSurr = 52,
        InternalStatusLSur = 52,
        InternalStatusRSur = 60,
        InternalStatusSubw = 68,
        InternalStatusBack = 76,
        InternalStatusLBak = 76,
        InternalStatusRBak = 84
    }

    enum VOL_GammaNumber_Offset : ushort
    {
        OffsetLeft = 26,
        OffsetRght = 34,
        OffsetCntr = 42,
        OffsetSurr = 50,
        OffsetLSur = 50,
        OffsetRSur = 58,
        OffsetSubw = 66,
        OffsetBack = 74,
        OffsetLBak = 74,
        OffsetRBak = 82
    }

    #endregion

    #region pce

    /// <summary>
    /// Delay numbers step by 2 from Left 22 to Master 54; paired names such as Cntr/LCtr or
    /// Subw/LSub share the left member's number.
    /// </summary>
    enum PCE_GammaNumber_DELDelay : ushort
    {
        Left = 22,
        Rght = 24,
        Cntr = 26,
        LCtr = 26,
        RCtr = 28,
        Wide = 30,
        LWid = 30,
        RWid = 32,
        Over = 0x22,
        LOvr = 0x22,
        ROvr = 36,
        Surr = 38,
        LSur = 38,
        RSur = 40,
        Back = 42,
        LBak = 42,
        RBak = 0x2C,
        Subw = 0x2E,
        LSub = 0x2E,
        RSub = 48,
        LHed = 50,
        RHed = 52,
        Master = 54
    }

    #endregion

    enum CusBetaNumber : byte
    {
        MEQ = 0x06
    }

    enum MEQ_ApplicationMode : byte
    {
        Installer = 0x00,
        StandAlone = 0x01,
        MEQXT32 = 0x02
    }

    enum MEQ_OPMode : byte
    {
        StartDetection = 1,
        MixModeDetection = 2,
        StartCalibration = 3,

        StartFilterOn = 4,
        LoadMeasurementResults = 5,
        MuteAllOutputChannels = 7,
        EnableAudioBypass = 8,
        InitDetection = 10,
        LoadResponseBlock = 12,
        CancelMeasurement = 13,
        LoadMultEQFiltersFromRAM = 15,
        EnableAudioPassThrough = 16,
        /// <summary>
        /// EnableAudioPassThrough and StartFilterOff are both 16, so either name sends the same
        /// mode byte.
        /// </summary>
        StartFilterOff = 16,
        LoadFiltersFromFlash = 17,
        DataTransferFromDSPtoMEQ = 18,
        WriteFilterToFlash = 19,
        LoadFiltersToRAM = 20,
        StartCalculation = 21,
        SPLCalibrationContinuousAverage = 0x1D,
        LoadMixOutputChannel = 40,
        LoadDelayAndTrim = 43,
        SPLCalibrationMovingAverage = 0x30
    }

    /// <summary>
    /// Values are neither in numeric order nor one base: Target_Curve 0x47 (71) sits after
    /// Sampling_Rate 0x48 (72) and before OPMode 6.
    /// </summary>
    enum MEQ_GammaNumber : byte
    {
        Signal_Type = 0x44,
        Sampling_Rate = 0x48,
        Target_Curve = 0x47,
        OPMode = 6,
        CH_Ind = 7,
        Pos_Ind = 8,
        RW_CH = 12,
        RW_BLK = 13,
        Noise_Adj = 14,
        App_Mode = 16,
        MuteDAC = 17,
        Trim_Type = 20,
        Detect_Report = 28,
        Detc_Done = 29,
        Calb_Done = 30,
        Flash_Done = 32,
        FlashErr = 33,
        Flash_Address = 44,
        CalcPercent = 0x1F,
        MicPolarity = 21,
        MicCorrect = 22,
        System_Delay = 24,
        Spkr_Detc = 48,
        Pol_Switch = 50,
        Mrate_Delay = 78,
        PAF_ChannelConfiguration = 0x78,
        Version = 0x70,
        Filt_Coef_Blk = 128
    }

    /// <summary>
    /// The four values step by 2 from 24 to 30.
    /// </summary>
    enum BM_Channel : byte
    {
        LR = 24,
        CEN = 26,
        LSRS = 28,
        LBRB = 30
    }

    /// <summary>
    /// Several names share a number (RHGT and SUBW are 3, RWID and LSUR are 4) and 8 is unused, so
    /// a received index cannot be turned back into one name.
    /// </summary>
    enum MEQChannel : byte
    {
        LEFT = 0,
        CNTR = 2,
        RGHT = 1,
        RHGT = 3,
        RWID = 4,
        RSUR = 5,

        RBAK = 7,
        LBAK = 6,
        LSUR = 4,
        LWID = 9,
        LHGT = 10,
        SUBW = 3,
    }

    /// <summary>
    /// Indices run 0 to 15 with no gaps, mostly in left/right pairs, and differ from MEQChannel
    /// numbering, e.g. SUBW is 12 here but 3 there.
    /// </summary>
    enum DSPChannel : byte
    {
        LEFT = 0,
        RGHT = 1,
        CNTR = 2,
        RCTR = 3,
        LWID = 4,
        RWID = 5,
        LOVR = 6,
        ROVR = 7,
        LSUR = 8,
        RSUR = 9,
        LBAK = 10,
        RBAK = 11,
        SUBW = 12,
        RSUB = 13,
        LHED = 14,
        RHED = 15
    }
}
