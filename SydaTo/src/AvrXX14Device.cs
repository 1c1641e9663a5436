/*
 * Reads a speaker's measured response from the receiver over a serial port and turns it into
 * floats for the caller. GetResponse maps the caller's channel to an internal number, opens the
 * port at 115200 baud, selects the channel once, then reads totalBlockNum blocks of 512 bytes,
 * checking each reply's header and retrying up to three times. The blocks are joined in one buffer
 * and reinterpreted as single-precision floats. ComNum, totalBlockNum, blLantenoModeOn,
 * m_deviceCapabilities and m_statusService must hold usable values before GetResponse runs,
 * because it reads all of them without checking.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using Lanteno.MultEQ4;

namespace SydaTo
{
    public partial class AvrXX14Device : LantenoMic, IMultEQDevice, IALResponseMeasurement, IALMeasurement
    {
        protected AvrBrandElement brand = new AvrBrandElement();
        /// <summary>
        /// Starts with the NONE model index, so no model is selected until another member replaces
        /// it.
        /// </summary>
        private AvrModelElement mdl = new AvrModelElement(EnumModelIndex.NONE);
        private const int SAMPLE_RATE = 48000;
        public const int PORT_OPEN_ERROR = -1;
        public const int PORT_OPEN_OK = 0;
        /// <summary>
        /// RECV_* values label the kinds of reply a receive can produce: timeout, data, ACK, NACK
        /// and checksum error.
        /// </summary>
        public const int RECV_TO = -1;
        public const int RECV_DATA = 0;
        public const int RECV_ACK = 1;
        public const int RECV_NACK = 2;
        public const int RECV_SUMERR = 3;
        public const int WAIT_ACK = 0;
        public const int WAIT_DATA = 1;
        public const int WAIT_NOACK = 2;
        public const int RETRY_NUM_MAX = 3;
        private const int SENDTO1000MS = 1000;
        private const int SENDTO2000MS = 2000;
        private const int SENDTO5000MS = 5000;
        private const int SENDTO10000MS = 10000;
        private const int SENDTO20000MS = 20000;
        private const int BPSSPEED9600 = 9600;
        private const int BPSSPEED115200 = 115200;
        public const byte ANGOH39 = 57;
        /// <summary>
        /// Block size for response transfers; GetResponse hard-codes the same 512 when it sizes and
        /// fills its buffer.
        /// </summary>
        private const int SENDBYTESIZE = 512;
        /// <summary>
        /// GetResponse reads block payload from receive offsets 17 to 528, which lies inside this
        /// size.
        /// </summary>
        public const int RECVPACKETSIZE = 530;
        private CommandHandle cmd = new CommandHandle();
        private CommonTool ct = new CommonTool();
        private BinarySendDef btrx = new BinarySendDef();
        private StringCom stcom = new StringCom();
        /// <summary>
        /// Starts at -1, so a port number has to be assigned before any transfer.
        /// </summary>
        private short ComNum = -1;
        private const int DELAYSAMPLE = 7;
        /// <summary>
        /// Matches the 38-entry per-channel arrays below, such as detectionResult, Delays and
        /// TrimLevel_ON.
        /// </summary>
        private const int MAXCHANNELCNT = 38;
        /// <summary>
        /// Has 20 entries, the same count as the SpkChangeTbl delegates built in the constructor.
        /// </summary>
        private int[] baseSpkNum = new int[]
		{
			6,
			8,
			8,
			8,
			10,
			10,
			10,
			10,
			12,
			12,
			12,
			14,
			11,
			13,
			15,
			15,
			13,
			13,
			13,
			11
		};
        /// <summary>
        /// addSWnum and addSWEQHTnum both have 8 entries and differ only at the last two indices,
        /// where this table has 1 and 2 and the other has 0.
        /// </summary>
        private int[] addSWnum = new int[]
		{
			0,
			1,
			1,
			1,
			2,
			2,
			1,
			2
		};
        private int[] addSWEQHTnum = new int[]
		{
			0,
			1,
			1,
			1,
			2,
			2,
			0,
			0
		};
        private const int EQ9_BAND = 9;
        private const int EQ61_BAND = 61;
        /// <summary>
        /// Equals 13, the first receive-buffer index GetResponse checks in a block reply.
        /// </summary>
        public const int ALPHASTART = 13;
        private const byte SPK_REQ_REQUEST_SIZE = 186;
        /// <summary>
        /// The total is the request size plus 3; the EQ display pair below follows the same rule,
        /// 141 + 3 = 144.
        /// </summary>
        private const int SPK_REQ_TOTAL_SIZE = 189;
        private const byte SPK_EQDISP_REQUEST_SIZE = 141;
        private const int SPK_EQDISP_TOTAL_SIZE = 144;
        private const int NO_MIX = 0;
        private const int SPK_2MIX = 1;
        private const int SPK_3MIX = 2;
        /// <summary>
        /// Satellite positions run from 0 up to SPK_TBL_SAT_MAX (32). Subwoofer positions start at
        /// 32 and run up to 40, so SAT_MAX, SW_MIN and SW all share the value 32.
        /// </summary>
        private const int SPK_TBL_SAT_MIN = 0;
        private const int SPK_TBL_FL = 0;
        private const int SPK_TBL_WL = 1;
        private const int SPK_TBL_FHL = 2;
        private const int SPK_TBL_C = 3;
        private const int SPK_TBL_FHR = 4;
        private const int SPK_TBL_WR = 5;
        private const int SPK_TBL_FR = 6;
        private const int SPK_TBL_SRA = 7;
        private const int SPK_TBL_SR = 8;
        private const int SPK_TBL_SBR = 9;
        private const int SPK_TBL_SBL = 10;
        private const int SPK_TBL_SLA = 11;
        private const int SPK_TBL_SL = 12;
        private const int SPK_TBL_BACK = 13;
        private const int SPK_TBL_TFL = 14;
        private const int SPK_TBL_TFR = 15;
        private const int SPK_TBL_TML = 16;
        private const int SPK_TBL_TMR = 17;
        private const int SPK_TBL_TRL = 18;
        private const int SPK_TBL_TRR = 19;
        private const int SPK_TBL_RHL = 20;
        private const int SPK_TBL_RHR = 21;
        private const int SPK_TBL_FDEL = 22;
        private const int SPK_TBL_FDER = 23;
        private const int SPK_TBL_SDEL = 24;
        private const int SPK_TBL_SDER = 25;
        private const int SPK_TBL_BDEL = 26;
        private const int SPK_TBL_BDER = 27;
        private const int SPK_TBL_SHL = 28;
        private const int SPK_TBL_SHR = 29;
        private const int SPK_TBL_CH = 30;
        private const int SPK_TBL_OH = 31;
        private const int SPK_TBL_SAT_MAX = 32;
        private const int SPK_TBL_SW_MIN = 32;
        private const int SPK_TBL_SW = 32;
        private const int SPK_TBL_L_SW = 33;
        private const int SPK_TBL_R_SW = 34;
        private const int SPK_TBL_MAIN_SW = 35;
        private const int SPK_TBL_LFE_SW = 36;
        private const int SPK_TBL_SW1 = 37;
        private const int SPK_TBL_SW2 = 38;
        private const int SPK_TBL_SW3 = 39;
        private const int SPK_TBL_SW_MAX = 40;
        private const int SPK_TBL_SPK_MAX = 40;
        private AvrXX14Device.DelegSpkChanged[] SpkChangeTbl;
        private StatusService m_statusService;
        private DeviceCapabilities m_deviceCapabilities;
        private int nPositionNumber;
        private bool blInitMeasure;
        private bool blLantenoModeOn;
        private int ChannelSetupInfo;
        private int ChannelSetInfo1;
        private int ChannelSetInfo2;
        private int ChannelSetInfo3;
        private byte SpConfig1;
        private byte SpConfig2;
        private byte SpConfig3;
        private byte SpConfig4;
        private byte SpConfig5;
        private byte SpConfig6;
        private int RelayChannel;
        private int StoreEqChannel;
        private int ReqCommSpeedChg;
        private bool blIDetectSRA;
        private int resp_len;
        private int totalBlockNum;
        private int sw_info;
        private int subeqht_info;
        private ArrayList mrateList = new ArrayList();
        private int[] mrateSatelliteList = new int[]
		{
			64,
			144
		};
        private int[] mrateSubwList = new int[]
		{
			0,
			96,
			256
		};
        private int[] mrateXT32SatelliteList = new int[]
		{
			256,
			256,
			256,
			235
		};
        private int[] mrateXT32SubwList = new int[]
		{
			96,
			96,
			256,
			239
		};
        private AvrXX14Device.swMixType swMix;
        private string MultEQVersion = "unavailable";
        private string ICLVersion = "unavailable";
        protected byte[] detectionResult = new byte[38];
        private bool lfcStatus;
        private int InterSubDelayStatus;
        private int InterSubTrimStatus;
        private int ReLoadFlg;
        private int ReadDelay;
        private ChannelLocation[] unusedClearArray = new ChannelLocation[38];
        private int[] CalibrationCheck = new int[38];
        private float[] TrimLevel_ON = new float[38];
        private float[] TrimLevel_OFF = new float[38];
        private float[] Crossovers = new float[38];
        private VSpeakerType[] SpTypes = new VSpeakerType[38];
        private float[] Delays = new float[38];
        private int[] oldchoices = new int[38];
        private byte[] m_byPolarity = new byte[38];
        /// <summary>
        /// Each display table has 36 rows, with either EQ61_BAND or EQ9_BAND columns.
        /// </summary>
        private float[,] EQ_Display_Arr = new float[36, 61];
        private float[,] EQ_Display_Arr1 = new float[36, 61];
        private float[,] EQ_Display_Arr2 = new float[36, 61];
        private float[,] EQ_Display_Arr_9BAND = new float[36, 9];
        private float[,] EQ_Display_Arr1_9BAND = new float[36, 9];
        private float[,] EQ_Display_Arr2_9BAND = new float[36, 9];
        private int LeftHeight1;
        private int RightHeight1;
        private int LeftHeight2;
        private int RightHeight2;
        private int BackDolbyFlg;
        private string MainVersion = "unavailable";
        private string DSPVersion = "unavailable";
        private bool swSelected = true;
        private int sw_num = 1;
        private float lfcAdjust = 4f;
        /// <summary>
        /// All three preset values start as NaN.
        /// </summary>
        private float[] AdvPresetParameter = new float[]
		{
			float.NaN,
			float.NaN,
			float.NaN
		};
        /// <summary>
        /// Nullable, so a third state, null, is possible besides true and false.
        /// </summary>
        private bool? supportAdv = null;
        private DynamicVolumeMode dynVal_now;
        private DynamicVolumeMode memory_dynVal;
        /// <summary>
        /// Clears every entry of unusedClearArray and builds SpkChangeTbl with 20 delegates bound
        /// to this instance. It also adds a listener that copies Debug output to the console.
        /// </summary>
        public AvrXX14Device()
        {
            for (int i = 0; i < this.unusedClearArray.Length; i++)
            {
                this.unusedClearArray[i] = default(ChannelLocation);
            }
            this.SpkChangeTbl = new AvrXX14Device.DelegSpkChanged[]
			{
				new AvrXX14Device.DelegSpkChanged(this._5_1Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_W_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_H1_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_W_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_H1_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_W_H1_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_H1_H2_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_W_H1_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_H1_H2_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_W_H1_H2_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_W_H1_H2_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_H1_H2_TS_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_H1_H2_TS_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_W_H1_H2_TS_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_W_H1_H2_TS2_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_B_RH_TS_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_W_SH_TS_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_W_RH_TS_Changed),
				new AvrXX14Device.DelegSpkChanged(this._5_1_RH_TS_Changed)
			};
            Debug.Listeners.Add(new TextWriterTraceListener(Console.Out));
        }
        /// <summary>
        /// Returns 0 on success, -1 if the port cannot be opened, RequestCancel's result on cancel,
        /// and -2147220984 on any other failure. Each float uses 4 bytes of a 512 * totalBlockNum
        /// buffer, so responseData.Length must not exceed 128 * totalBlockNum. With two blocks, for
        /// example, 1024 bytes give at most 256 floats.
        /// </summary>
        public int GetResponse(ref VSpeakerType speakerType, float[] responseData, int channel)
        {
            int num = 0;
            byte[] array = new byte[512 * this.totalBlockNum];
            byte[] array2;
            // num2 keeps the caller's channel for the capability lookup, while channel is replaced
            // by the internal number that goes on the wire.
            int num2 = channel;
            channel = this.GetInternalChannel(channel);
            // The status text names the first supported location of the requested channel.
            string locationString = this.GetLocationString(this.m_deviceCapabilities.channelInfos[num2].supportedLocations[0]);
            this.m_statusService.SetStatusText(StrGet.status(eSTATUS.TRANSFER_CHANNEL) + " " + locationString);
            // Returns without closing the port here; every later exit path closes it before
            // returning.
            if (this.btrx.InitComPort(this.ComNum, 115200) == -1)
            {
                return -1;
            }
            for (num = 0; num < this.totalBlockNum; num++)
            {
                // Cancellation is checked before each block, and the port is closed before
                // RequestCancel is called.
                if (this.m_statusService.IsCancelled())
                {
                    this.btrx.CloseComPort();
                    int result = this.RequestCancel();
                    return result;
                }
                // The channel is selected only once, before the first block, so every later block
                // read returns data for that channel. If Lanteno mode is off, the transfer is
                // cancelled before anything is sent.
                if (num == 0)
                {
                    if (!this.blLantenoModeOn)
                    {
                        this.btrx.CloseComPort();
                        int result = this.RequestCancel();
                        return result;
                    }
                    array2 = new byte[this.cmd.lengh(COMMAND_TYPE.SET_CHANNEL_NUM)];
                    // Cloning means the channel number written at index 6 lands in a copy, not in
                    // the array GenCom returned.
                    array2 = (byte[])this.cmd.GenCom(COMMAND_TYPE.SET_CHANNEL_NUM).Clone();
                    array2[6] = (byte)channel;
                    byte[] sendData = this.AlphaCommandSet(array2);
                    // Sends with a 2000 ms timeout, the same value as SENDTO2000MS.
                    eRESULT eRESULT = this.btrx.AlphaTxRx(this.ComNum, 115200, sendData, 2000, 1, this.m_statusService, 100);
                    if (eRESULT != eRESULT.OK)
                    {
                        if (eRESULT == eRESULT.CANCEL)
                        {
                            this.btrx.CloseComPort();
                            int result = this.RequestCancel();
                            return result;
                        }
                        if (eRESULT == eRESULT.TO_ERROR)
                        {
                            this.btrx.CloseComPort();
                            // After a timeout the method waits five seconds before reporting the
                            // error, blocking the calling thread for that time.
                            System.Threading.Thread.Sleep(5000);
                            this.ct.OutputException(eRESULT.TO_ERROR);
                            return -2147220984;
                        }
                        this.btrx.CloseComPort();
                        this.ct.OutputException(eRESULT);
                        return -2147220984;
                    }
                }
                array2 = new byte[this.cmd.lengh(COMMAND_TYPE.READ_RESPONSE_FROM_REG)];
                array2 = (byte[])this.cmd.GenCom(COMMAND_TYPE.READ_RESPONSE_FROM_REG).Clone();
                // Byte 2 carries the block index; for example, block 3 puts 3 there. The cast to
                // byte wraps indices above 255.
                array2[2] = (byte)num;
                byte[] sendData2 = this.AlphaCommandSet(array2);
                // The loop repeats only when the exchange succeeds but the reply header does not
                // match. Any transport error, timeout or cancel returns at once without another
                // attempt.
                for (int i = 0; i < 3; i++)
                {
                    eRESULT eRESULT2 = this.btrx.AlphaTxRx(this.ComNum, 115200, sendData2, 2000, 1, this.m_statusService, 100);
                    if (eRESULT2 == eRESULT.OK)
                    {
                        // A valid block reply has 1 at offsets 13 and 14, the requested block
                        // index at 15, and 16 at offset 16. Any other header counts as a failed
                        // attempt.
                        if (this.btrx.binaryRecvData[13] == 1 && this.btrx.binaryRecvData[14] == 1 && this.btrx.binaryRecvData[15] == (int)((byte)num) && this.btrx.binaryRecvData[16] == 16)
                        {
                            for (int j = 0; j < 512; j++)
                            {
                                // Payload starts at offset 17 and fills slot num * 512; for
                                // example, block 2 fills buffer bytes 1024 to 1535.
                                array[num * 512 + j] = this.btrx.binaryRecvData[17 + j];
                            }
                            break;
                        }
                        // After the third mismatched header, the method closes the port and fails
                        // without calling OutputException, unlike the transport-error paths.
                        if (i + 1 >= 3)
                        {
                            this.btrx.CloseComPort();
                            int result = -2147220984;
                            return result;
                        }
                    }
                    else
                    {
                        if (eRESULT2 == eRESULT.CANCEL)
                        {
                            this.btrx.CloseComPort();
                            int result = this.RequestCancel();
                            return result;
                        }
                        if (eRESULT2 == eRESULT.TO_ERROR)
                        {
                            this.btrx.CloseComPort();
                            System.Threading.Thread.Sleep(5000);
                            this.ct.OutputException(eRESULT.TO_ERROR);
                            return -2147220984;
                        }
                        this.btrx.CloseComPort();
                        this.ct.OutputException(eRESULT2);
                        return -2147220984;
                    }
                }
            }
            // Float k is built from buffer bytes 4k to 4k + 3 in the machine's byte order, as
            // BitConverter.ToSingle reads them.
            for (int k = 0; k < responseData.Length; k++)
            {
                responseData[k] = (float)BitConverter.ToSingle(array, k * 4);
            }
            // The port stays open until every block has been read and converted.
            this.btrx.CloseComPort();
            return 0;
        }
    }
}
