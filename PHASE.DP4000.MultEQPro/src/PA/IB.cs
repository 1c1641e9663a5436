namespace PHASE.DP4000.MultEQPro.PA
{
    /// <summary>
    /// IB beta class.
    /// </summary>
    internal class IB : BetaProtocol
    {
        /// <summary>
        /// Only the sample rate override is written through this class.
        /// </summary>
        public IB(ICommunicationPort communicationPort)
            : base(communicationPort, StdBetaNumber.IB)
        {
        }

        /// <summary>
        /// Off uses the normal rate; the FS values override it at a fixed 48, 96 or 192 kHz.
        /// </summary>
        public void SetSampleRateOverride(IB_SampleRateOverride sampleRate)
        {
            WriteStdType2(IB_GammaNumber.SampleRateOverride, sampleRate);
        }
    }

// Left out of the build: PA/DSPContext.cs defines these enums once for the whole block set (see README).
#if PA_FILE_ENUMS
    /// <summary>
    /// IB gamma numbers of IB beta class.
    /// </summary>    
    internal enum IB_GammaNumber : byte
    {
        /// <summary>
        /// Sampling frequency setting of fs override. 
        /// Gamma number of SRO in IB beta class.
        /// </summary>            
        SampleRateOverride = 13,

        /// <summary>
        /// Gamma number of DECODE in IM beta class.
        /// </summary>     
        Decode = 245
    }

    /// <summary>
    /// The container for commands that are available in the SampleRateOverride Gamma Number.
    /// </summary>
    internal enum IB_SampleRateOverride : byte
    {
        /// <summary>
        /// Do not use the fs override.
        /// </summary>
        Off = 0x00,

        /// <summary>
        /// fs 48kHz.
        /// </summary>
        FS48 = 0x01,

        /// <summary>
        /// fs 96kHz.
        /// </summary>
        FS96 = 0x02,

        /// <summary>
        /// fs 192kHz.
        /// </summary>
        FS192 = 0x03        
    }
#endif
}
