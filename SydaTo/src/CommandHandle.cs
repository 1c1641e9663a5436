using System;

namespace SydaTo
{
    /// <summary>
    /// The alpha command templates, one per COMMAND_TYPE. The driver fills fixed offsets of them
    /// (AvrXX14Device): the value at 6 (SET_CHANNEL_NUM, SET_CHANNEL_INDEX_DETECTION), an address
    /// at 4-5 and a 32-bit value at 6-9 (WRITE_TRIM_ADJ, WRITE_DELAY_ADJ), 16-bit words at 6 and 8
    /// (SET_FLASH_COEF_ADDRESS), the block at 2 (READ_RESPONSE_FROM_REG); and it reads the flash
    /// status answer as 03 00 06 FA 20 00 vv 00. That answer is a read of the MultEQ register
    /// words of the DSP (PHASE.DP4000.MultEQPro's PA/DSPContext.cs: block 06, alpha FA = custom type-2 reply, gamma
    /// 32 Flash_Done), so the templates are those register commands, in 16-bit words:
    /// <code>
    /// word count (words after it), beta | alpha &lt;&lt; 8, gamma, value word(s)
    /// </code>
    /// with the alpha codes FA/FB/FC (write 1/2/4 bytes) and F2/F3 (read 1/2 bytes); gammas and
    /// OPMode values as DSPContext.cs names them. READ_RESPONSE_FROM_REG is 01 01 block 10, which
    /// the answer repeats before its 512 data bytes. DONE, NOT_DONE, PACKET_RECEIVE and DUMMY34 are
    /// not commands and have empty templates.
    /// </summary>
    public class CommandHandle
    {
        private const byte MEQ = 0x06;
        private const byte W2 = 0xFA, W3 = 0xFB, W4 = 0xFC, R2 = 0xF2, R3 = 0xF3;

        private static readonly byte[][] templates = Build();

        private static byte[] Write2(int gamma, int value)
        {
            return new byte[] { 3, 0, MEQ, W2, (byte)gamma, (byte)(gamma >> 8), (byte)value, 0 };
        }

        private static byte[] Write3(int gamma)
        {
            return new byte[] { 3, 0, MEQ, W3, (byte)gamma, (byte)(gamma >> 8), 0, 0 };
        }

        private static byte[] Write4(int gamma)
        {
            return new byte[] { 4, 0, MEQ, W4, (byte)gamma, (byte)(gamma >> 8), 0, 0, 0, 0 };
        }

        private static byte[] Read(byte alpha, int gamma)
        {
            return new byte[] { 2, 0, MEQ, alpha, (byte)gamma, (byte)(gamma >> 8) };
        }

        private static byte[][] Build()
        {
            const int OPMode = 6, CH_Ind = 7, Pos_Ind = 8, RW_CH = 12, Noise_Adj = 14, App_Mode = 16;
            const int Trim_Type = 20, MicPolarity = 21, MicCorrect = 22, System_Delay = 24;
            const int Detect_Report = 28, Detc_Done = 29, Calb_Done = 30, Flash_Done = 32, FlashErr = 33;
            const int Flash_Address = 44, Spkr_Detc = 48, Pol_Switch = 50, Signal_Type = 0x44;
            const int Distance = 56, Trim = 58, Level = 60, MixMode = 9, MixIndex = 10, MixChannels = 62;

            byte[][] t = new byte[(int)COMMAND_TYPE.SET_COMMAND_TYPE_MAX][];
            t[(int)COMMAND_TYPE.SET_CHANNEL_NUM] = Write2(RW_CH, 0);
            t[(int)COMMAND_TYPE.READ_RESPONSE_FROM_REG] = new byte[] { 0x01, 0x01, 0x00, 0x10 };
            t[(int)COMMAND_TYPE.INIT_DETECTION] = Write2(OPMode, 10);
            t[(int)COMMAND_TYPE.SET_MIC_POLARITY] = Write2(MicPolarity, 0xFF);
            t[(int)COMMAND_TYPE.APPLY_MIC_CORRECTION_NO] = Write2(MicCorrect, 0);
            t[(int)COMMAND_TYPE.DISABLE_TRIM_SHIFT] = Write2(Trim_Type, 0);
            t[(int)COMMAND_TYPE.SET_SYSTEM_DELAY] = Write3(System_Delay);
            t[(int)COMMAND_TYPE.SET_CHANNEL_INDEX_DETECTION] = Write2(CH_Ind, 0);
            t[(int)COMMAND_TYPE.SET_INSTALLER_MODE] = Write2(App_Mode, 0);
            t[(int)COMMAND_TYPE.SEND_DETECTION] = Write2(OPMode, 1);
            t[(int)COMMAND_TYPE.CHECK_DETECTION_STATUS] = Read(R2, Detc_Done);
            t[(int)COMMAND_TYPE.SPEAKER_CONNECTION_REPORT] = Read(R2, Detect_Report);
            t[(int)COMMAND_TYPE.LOAD_MEASURE_RESULT] = Write2(OPMode, 5);
            t[(int)COMMAND_TYPE.CHECK_DETECTION_RESULT] = Read(R2, Spkr_Detc);
            t[(int)COMMAND_TYPE.READ_SPEAKER_POLARITY] = Read(R2, Pol_Switch);
            t[(int)COMMAND_TYPE.READ_DISTANCE] = Read(R3, Distance);
            t[(int)COMMAND_TYPE.READ_TRIM] = Read(R3, Trim);
            t[(int)COMMAND_TYPE.SET_POSITION_NUMBER] = Write2(Pos_Ind, 0);
            t[(int)COMMAND_TYPE.START_CALIBRATION] = Write2(OPMode, 3);
            t[(int)COMMAND_TYPE.CHECK_CALIBRATION_STATUS] = Read(R2, Calb_Done);
            t[(int)COMMAND_TYPE.SET_FLASH_COEF_ADDRESS] = Write4(Flash_Address);
            t[(int)COMMAND_TYPE.WRITE_FILTER_TO_FLASH] = Write2(OPMode, 19);
            t[(int)COMMAND_TYPE.CHECK_FLASH_WRITE_STATUS] = Read(R2, Flash_Done);
            t[(int)COMMAND_TYPE.CHECK_FLASH_WRITE_ERROR] = Read(R2, FlashErr);
            t[(int)COMMAND_TYPE.SET_NOISE_GAIN_ADJUST] = Write2(Noise_Adj, 0);
            t[(int)COMMAND_TYPE.SET_SIGNAL_TYPE] = Write2(Signal_Type, 0);
            t[(int)COMMAND_TYPE.SEND_MUTE] = Write2(OPMode, 7);
            t[(int)COMMAND_TYPE.SEND_SPL_CALIBRATION] = Write2(OPMode, 0);
            t[(int)COMMAND_TYPE.READ_SPL_VALUE] = Read(R3, Level);
            t[(int)COMMAND_TYPE.DONE] = new byte[0];
            t[(int)COMMAND_TYPE.NOT_DONE] = new byte[0];
            t[(int)COMMAND_TYPE.PACKET_RECEIVE] = new byte[0];
            t[(int)COMMAND_TYPE.SET_MIC_INPUT_CH_FL] = Write2(RW_CH, 0);
            t[(int)COMMAND_TYPE.CANCEL_CMD] = Write2(OPMode, 13);
            t[(int)COMMAND_TYPE.DUMMY34] = new byte[0];
            t[(int)COMMAND_TYPE.SET_MIX_MODE] = Write2(MixMode, 0);
            t[(int)COMMAND_TYPE.SET_FIRST_INDEX] = Write2(MixIndex, 0);
            t[(int)COMMAND_TYPE.SET_SECOND_INDEX] = Write2(MixIndex + 1, 0);
            t[(int)COMMAND_TYPE.SET_THIRD_INDEX] = Write2(MixIndex + 2, 0);
            t[(int)COMMAND_TYPE.MIX_MODE_DETECTION] = Write2(OPMode, 2);
            t[(int)COMMAND_TYPE.MIX_CALIBRATION] = Write2(OPMode, 3);
            t[(int)COMMAND_TYPE.MIX_LOAD_DELAY_TRIM] = Write2(OPMode, 43);
            t[(int)COMMAND_TYPE.MIX_READ_NUM_CHANNELS] = Read(R2, MixChannels);
            t[(int)COMMAND_TYPE.MIX_READ_DELAY] = Read(R3, Distance);
            t[(int)COMMAND_TYPE.MIX_READ_TRIM] = Read(R3, Trim);
            t[(int)COMMAND_TYPE.WRITE_DELAY_ADJ] = Write4(0);
            t[(int)COMMAND_TYPE.WRITE_TRIM_ADJ] = Write4(0);
            return t;
        }

        /// <summary>
        /// The template's length in bytes.
        /// </summary>
        public int lengh(COMMAND_TYPE type)
        {
            return templates[(int)type].Length;
        }

        /// <summary>
        /// The shared template; callers clone it before filling it in.
        /// </summary>
        public byte[] GenCom(COMMAND_TYPE type)
        {
            return templates[(int)type];
        }
    }
}
