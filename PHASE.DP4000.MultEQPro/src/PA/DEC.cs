namespace PHASE.DP4000.MultEQPro.PA
{
    /// <summary>
    /// DECODE beta class.
    /// </summary>
    internal class DEC : BetaProtocol
    {
        /// <summary>
        /// Every DECODE command goes through the standard beta protocol for this class.
        /// </summary>
        public DEC(ICommunicationPort communicationPort)
            : base(communicationPort, StdBetaNumber.DECODE)
        {
        }

        public void SetASPGearControl(DEC_ASPGearControl aspGearControl)
        {
            // Gear control chooses between the default and custom ASP file and takes effect only
            // after a Restart command.
            WriteStdType2(DEC_GammaNumber.ASPGearControl, aspGearControl);
        }

        public void SetCommand(DEC_Command command)
        {
            WriteStdType2(DEC_GammaNumber.Command, command);
        }

        public int GetSourceSelect()
        {
            return ReadStdType2(DEC_GammaNumber.SourceSelect);
        }

        /// <summary>
        /// This writes to the SourceSelect gamma number, which is the number
        /// GetSourceSelect reads.
        /// </summary>
        internal void SetSourceSelect(DEC_SourceSelect sourceSelect)
        {
            WriteStdType2(DEC_GammaNumber.SourceSelect, sourceSelect);
        }

        public int GetSourceProgram()
        {
            return ReadStdType2(DEC_GammaNumber.SourceProgram);
        }

        public int GetSourceDecode()
        {
            return ReadStdType2(DEC_GammaNumber.SourceDecode);
        }

        public void SetSourceDecode(DEC_SourceDecode sourceDecode)
        {
            WriteStdType2(DEC_GammaNumber.SourceDecode, sourceDecode);
        }

        public byte[] GetChannelMapFrom()
        {
            // Reads eight bytes starting at 48 with a type 6 read.
            return ReadStdType6(48, 8);
        }
    }

// Left out of the build: PA/DSPContext.cs defines these enums once for the whole block set (see README).
#if PA_FILE_ENUMS
    /// <summary>
    /// DEC gamma numbers of DECODE beta class.
    /// </summary>     
    internal enum DEC_GammaNumber : byte
    {
        /// <summary>
        /// Select a decoding mode. 
        /// Gamma number of Source [Decode] in DECODE beta class.
        /// </summary>        
        SourceDecode = 1,

        /// <summary>
        /// Select an input port. 
        /// Gamma number of Source [Select] in DECODE beta class.
        /// </summary>     
        SourceSelect = 25,

        /// <summary>
        /// Set the program decode mode. 
        /// Gamma number of Source [Program] in DECODE beta class.
        /// </summary>     
        SourceProgram = 29,

        /// <summary>
        /// Select an ASP file gear control. 
        /// Gamma number of ASP [Gear Control] in DECODE beta class.
        /// </summary>             
        ASPGearControl = 42,
        
        /// <summary>
        /// Issue a command. 
        /// Gamma number of Command in DECODE beta class.
        /// </summary>        
        Command = 92
    }

    /// <summary>
    /// (0) Low only ASP file (1 bit).
    /// </summary>
    internal enum DEC_ASPGearControl : byte
    {
        /// <summary>
        /// Def is the default ASP file; Cus selects the custom one, which SetupFramework uses.
        /// </summary>
        Def = 0x00,

        Cus = 0x01, 
    }

    /// <summary>
    /// The container for commands that are available in the DEC Gamma Number.
    /// </summary>
    internal enum DEC_Command : byte
    {
        /// <summary>
        /// Restart to apply the changed setting.
        /// </summary>
        Restart = 0x64        
        
    }

    /// <summary>
    /// Select the source.
    /// </summary>
    internal enum DEC_SourceSelect : byte
    {
        /// <summary>
        /// Unknown is zero, so an unset value reads as Unknown.
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// OFF (Not detected).
        /// </summary>
        Off = 0x01,

        /// <summary>
        /// Analog L+R.
        /// </summary>
        AnalogStereo = 0x03,

        /// <summary>
        /// PCM 2ch.
        /// </summary>
        Pcm2 = 0x04,

        /// <summary>
        /// PCM 3ch.
        /// </summary>
        Pcm3 = 0x05,

        /// <summary>
        /// PCM 4ch.
        /// </summary>
        Pcm4 = 0x06,

        /// <summary>
        /// PCM 5ch.
        /// </summary>
        Pcm5 = 0x07,

        /// <summary>
        /// PCM 6ch.
        /// </summary>
        Pcm6 = 0x08,

        /// <summary>
        /// PCM 7ch.
        /// </summary>
        Pcm7 = 0x09,

        /// <summary>
        /// PCM 8ch.
        /// </summary>
        Pcm8 = 0x0A,

        /// <summary>
        /// Bitstream.
        /// </summary>
        Bitstream = 0x0B
    }

    /// <summary>
    /// Select the program decode mode.
    /// </summary>
    internal enum DEC_SourceDecode : byte
    {
        /// <summary>
        /// Unknown is zero, so an unset value reads as Unknown.
        /// </summary>
        Unknown = 0x00,

        //OFF (Not detected).
        Off = 0x01,

        /// <summary>
        /// STEREO.
        /// </summary>
        Stereo = 0x02,

        /// <summary>
        /// AC-3.
        /// </summary>
        Dolby = 0x03,

        /// <summary>
        /// PCM 2ch.
        /// </summary>
        Pcm2 = 0x04,

        /// <summary>
        /// PCM 3ch.
        /// </summary>
        Pcm3 = 0x05,

        /// <summary>
        /// PCM 4ch.
        /// </summary>
        Pcm4 = 0x06,

        /// <summary>
        /// PCM 5ch.
        /// </summary>
        Pcm5 = 0x07,

        /// <summary>
        /// PCM 6ch.
        /// </summary>
        Pcm6 = 0x08,

        /// <summary>
        /// PCM 7ch.
        /// </summary>
        Pcm7 = 0x09,

        /// <summary>
        /// PCM 8ch.
        /// </summary>
        Pcm8 = 0x0A
    }
#endif
}
