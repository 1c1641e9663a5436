namespace PHASE.DP4000.MultEQPro.PA
{
    /// <summary>
    /// IO beta class.
    /// </summary>
    internal class IO : BetaProtocol
    {
        /// <summary>
        /// Uses beta number 0 rather than a StdBetaNumber value.
        /// </summary>
        public IO(ICommunicationPort communicationPort)
            : base(communicationPort, (byte)0)
        {
        }

        /// <summary>
        /// Both methods just send the enum byte as a shortcut; input and output shortcuts share one
        /// value space.
        /// </summary>
        public void ExecPA17IIn(IO_SC_PA17IIn shortcuts)
        {
            Shortcuts(shortcuts);
        }

        public void ExecPA17IOut(IO_SC_PA17IOut shortcuts)
        {
            Shortcuts(shortcuts);
        }
    }

// Left out of the build: PA/DSPContext.cs defines this enum once for the whole block set (see README).
#if PA_FILE_ENUMS
    /// <summary>
    /// IO Shortcut value of IO beta class.
    /// </summary>
    internal enum IO_SC_PA17IIn : byte
    {
        /// <summary>
        /// Values counting up from 0x00 select inputs. Speaker is 0xFF, and output selections count
        /// down from 0xFE, so the two ranges must not overlap.
        /// </summary>
        None = 0x00,

        Analog = 0x01,

        AES = 0x02,

        AnalogAES = 0x03,

        SPDIF = 0x04,

        AnalogSPDIF = 0x05,

        All = 0x06,

        AnalogStereoUsb = 0x07,

        AnalogStereo41 = 0x08,

        AnalogStereo48 = 0x09,

        AnalogStereo81 = 0x0A,

        AnalogStereo96 = 0x0B,

        AnalogStereo168 = 0x0C,

        AnalogStereo192 = 0x0D,

        Speaker = 0xFF,

        OutNone = 0xFE,

        OutAnalog = 0xFD,

        OutAES = 0xFC,

        OutAnalogAES = 0xFB,

        OutSPDIF = 0xFA,

        OutAnalogSPDIF = 0xF9,

        OutAll = 0xF8,

        OutAnalog81 = 0xF7,

        OutAnalog88 = 0xF6,

        OutAnalog96 = 0xF5,

        OutAnalog168 = 0xF4,

        OutAnalog176 = 0xF3,

        OutAnalog192 = 0xF2,

        OutAnalogSquare = 0xF1,

        OutAnalog161 = 0xF0,

        OutAnalog200 = 0xEF,

        OutAnalog240 = 0xEE,

        OutAnalog96384 = 0xED,

        OutAnalog192384 = 0xEC,

        OutAnalog384 = 0xEB,

        OutAnalog352 = 0xEA,

        OutAnalog168_2 = 0xE9,

        OutAnalogStereo48 = 0xE8,

        OutAnalogStereo96 = 0xE7,

        OutAnalogStereo192 = 0xE6,

        OutAnalogStereo81 = 0xE5,

        OutAnalogStereo168 = 0xE4,

        OutAnalogStereo384 = 0xE3,      
    }
#endif
}
