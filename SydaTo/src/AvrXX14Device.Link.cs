using System;
using System.Globalization;
using System.Text;
using System.Threading;
using Lanteno.MultEQ4;

namespace SydaTo
{
    /// <summary>
    /// The receiver's session over its two links. Binary link (115200 bps, BinarySendDef): the
    /// alpha commands of CommandHandle, each answered AA 53 03. Text link (9600 bps, StringCom),
    /// commands chosen here (the tree holds none but the model answer): a query "XXXX?" is
    /// answered "XXXX&lt;value&gt;\r" (SYMO model, SYMA MAC address, SYVM main and SYVD DSP
    /// version, SYSP speaker setup: layout index in two digits, subwoofer setup, subwoofer mix);
    /// a setting (MEQCAL ON/OFF calibration mode, MEQ ON/OFF, LFC ON/OFF, LFCADJ n, REFLVL n,
    /// DYNEQ ON/OFF, ADV mode, ADVPRM a b c, ADVSAVE) is acknowledged by its echo. Only one link
    /// is open at a time, since both use the one COM port.
    /// </summary>
    public partial class AvrXX14Device
    {
        private const int SENDTO500MS = 500;

        /// <summary>
        /// Wraps an alpha command in a packet (BinarySendDef).
        /// </summary>
        private byte[] AlphaCommandSet(byte[] command)
        {
            return BinarySendDef.Packet(BinarySendDef.KIND_ALPHA, 0x00, command);
        }

        /// <summary>
        /// Builds the packet of a binary command from the values it carries: 2D the speaker
        /// setup (SPK_REQ: configuration bytes, trims in half-dB steps with MultEQ off and on,
        /// crossovers in Hz, distances in decimetres), 29 to 2C one channel's EQ display
        /// (SPK_EQ: 61 and 9 bands in tenths of a dB), 22 the amplifier relay, 2E and 2F the
        /// MultEQ and ICL versions; other sub-commands carry nothing.
        /// </summary>
        private byte[] BinaryCommandSet(byte[] code, byte[] subCode)
        {
            byte[] body;
            switch (subCode[0])
            {
                case 0x2D:
                    body = new byte[SPK_REQ_TOTAL_SIZE];
                    body[(int)SPK_REQ.b2] = SPK_REQ_REQUEST_SIZE;
                    body[(int)SPK_REQ.spk_config1] = SpConfig1;
                    body[(int)SPK_REQ.spk_config2] = SpConfig2;
                    body[(int)SPK_REQ.spk_config3] = SpConfig3;
                    body[(int)SPK_REQ.spk_config4] = SpConfig4;
                    body[(int)SPK_REQ.spk_config5] = SpConfig5;
                    body[(int)SPK_REQ.spk_config6] = SpConfig6;
                    body[(int)SPK_REQ.ch_setup1] = (byte)ChannelSetInfo1;
                    body[(int)SPK_REQ.ch_setup2] = (byte)ChannelSetInfo2;
                    body[(int)SPK_REQ.ch_setup3] = (byte)ChannelSetInfo3;
                    body[(int)SPK_REQ.sw_info] = (byte)sw_info;
                    for (int i = 0; i < SPK_REQ.eq_on_offset - SPK_REQ.eq_off_offset; i++)
                    {
                        body[(int)SPK_REQ.eq_off_offset + i] = (byte)(sbyte)(TrimLevel_OFF[i] * 2);
                        body[(int)SPK_REQ.eq_on_offset + i] = (byte)(sbyte)(TrimLevel_ON[i] * 2);
                        body[(int)SPK_REQ.cross_offset + i] = float.IsNaN(Crossovers[i]) ? (byte)0 : (byte)Crossovers[i];
                        body[(int)SPK_REQ.delay_offset + i] = (byte)Math.Min(255, Math.Round(Delays[i] * DecimetresPerUnit()));
                    }
                    break;
                case 0x29:
                case 0x2A:
                case 0x2B:
                case 0x2C:
                    body = new byte[SPK_EQDISP_TOTAL_SIZE];
                    body[(int)SPK_EQ.b2] = SPK_EQDISP_REQUEST_SIZE;
                    body[(int)SPK_EQ.target_spk] = (byte)StoreEqChannel;
                    for (int p = 0; p < EQ61_BAND + EQ9_BAND; p++)
                    {
                        float db = p < EQ61_BAND ? EQ_Display_Arr[StoreEqChannel, p] : EQ_Display_Arr_9BAND[StoreEqChannel, p - EQ61_BAND];
                        short tenths = (short)Math.Round(db * 10);
                        body[(int)SPK_EQ.eq_offset + p * 2] = (byte)tenths;
                        body[(int)SPK_EQ.eq_offset + p * 2 + 1] = (byte)(tenths >> 8);
                    }
                    break;
                case SPK_TBL_R_SW:
                    body = new byte[] { 0, 0, 1, (byte)RelayChannel };
                    break;
                case 0x2E:
                case 0x2F:
                    byte[] version = Encoding.ASCII.GetBytes(subCode[0] == 0x2E ? MultEQVersion : ICLVersion);
                    body = new byte[3 + version.Length];
                    body[2] = (byte)version.Length;
                    version.CopyTo(body, 3);
                    break;
                default:
                    body = new byte[3];
                    break;
            }
            body[0] = code[0];
            body[1] = subCode[0];
            return BinarySendDef.Packet(code[0], subCode[0], body);
        }

        /// <summary>
        /// Decimetres per unit of the delays last set (SetDelays).
        /// </summary>
        private double DecimetresPerUnit()
        {
            switch (m_tuDelay)
            {
                case DelayUnit.FEET:
                    return 3.048;
                case DelayUnit.CENTIMETERS:
                    return 0.1;
                case DelayUnit.MILLISECONDS:
                    return 3.432;
                default:
                    return 10.0;
            }
        }

        /// <summary>
        /// Sends one alpha command, with value (if not negative) as the word at offset 6, and
        /// waits for its acknowledgement.
        /// </summary>
        private eRESULT SendAlphaCommand(COMMAND_TYPE type, int value)
        {
            byte[] buf = (byte[])cmd.GenCom(type).Clone();
            if (value >= 0)
            {
                btrx.ConvACmdParts(buf, 6, value);
            }
            return AlphaExchange(buf, r => r[0] == 0xAA && r[1] == 0x53 && r[2] == 0x03);
        }

        /// <summary>
        /// Sends a read command and takes the value word of the answer (03 00 06 FA|FB gamma
        /// value), which must repeat the command's gamma.
        /// </summary>
        private eRESULT ReadAlphaValue(COMMAND_TYPE type, out int value)
        {
            byte[] buf = cmd.GenCom(type);
            eRESULT eRet = AlphaExchange(buf, r => r[ALPHASTART] == 3 && r[ALPHASTART + 4] == buf[4] && r[ALPHASTART + 5] == buf[5]);
            byte[] answer = btrx.binaryRecvData;
            value = eRet == eRESULT.OK ? answer[ALPHASTART + 6] | (answer[ALPHASTART + 7] << 8) : 0;
            return eRet;
        }

        /// <summary>
        /// Sends an alpha command until the answer is accepted; three tries.
        /// </summary>
        private eRESULT AlphaExchange(byte[] command, Func<byte[], bool> accepted)
        {
            byte[] pbuf = AlphaCommandSet(command);
            for (int retry = 0; retry < RETRY_NUM_MAX; retry++)
            {
                eRESULT eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, WAIT_DATA);
                if (eRet != eRESULT.OK)
                {
                    return eRet;
                }
                if (accepted(btrx.binaryRecvData))
                {
                    return eRESULT.OK;
                }
            }
            return eRESULT.RETRY_OVER;
        }

        /// <summary>
        /// Sends a binary command and waits for AA 41 01; three tries.
        /// </summary>
        private eRESULT SendBinaryCommand(byte subCode)
        {
            byte[] devSerialNo = BinaryCommandSet(new byte[] { 0x52 }, new byte[] { subCode });
            for (int retry = 0; retry < RETRY_NUM_MAX; retry++)
            {
                eRESULT res = btrx.BinaryTxRx(ComNum, BPSSPEED115200, devSerialNo, SENDTO2000MS, WAIT_DATA);
                if (res != eRESULT.OK)
                {
                    return res;
                }
                if (btrx.binaryRecvData[0] == 0xAA && btrx.binaryRecvData[1] == 0x41 && btrx.binaryRecvData[2] == 0x01)
                {
                    return eRESULT.OK;
                }
            }
            return eRESULT.RETRY_OVER;
        }

        /// <summary>
        /// Sends a text setting and checks its echo. The text link is opened (the binary link
        /// closed) for it if it is not open, and closed again afterwards.
        /// </summary>
        private eRESULT TextLink(string command)
        {
            bool opened = false;
            if (!stcom.bcom.IsOpen)
            {
                btrx.CloseComPort();
                if (stcom.InitComPort(ComNum, BPSSPEED9600) == PORT_OPEN_ERROR)
                {
                    return eRESULT.PORTOPEN_ERROR;
                }
                opened = true;
            }
            string answer = stcom.TxRx(command, SENDTO2000MS);
            if (opened)
            {
                stcom.CloseComPort();
            }
            if (answer == null)
            {
                return eRESULT.TO_ERROR;
            }
            return answer == command + "\r" ? eRESULT.OK : eRESULT.DATA_ERROR;
        }

        /// <summary>
        /// Asks the text link for a value; null when the answer does not come or does not match.
        /// </summary>
        private string TextQuery(string name)
        {
            string answer = stcom.TxRx(name + "?", SENDTO2000MS);
            if (answer == null || !answer.StartsWith(name) || !answer.EndsWith("\r"))
            {
                return null;
            }
            return answer.Substring(name.Length, answer.Length - name.Length - 1);
        }

        private void TextSetting(string command)
        {
            eRESULT eRet = TextLink(command);
            if (eRet != eRESULT.OK)
            {
                ct.OutputException(eRet);
            }
        }

        /// <summary>
        /// Connects: identifies the model, reads its speaker setup, puts it in calibration mode
        /// and, on request or when not done yet, prepares the measurement.
        /// </summary>
        private eRESULT RalralixInitial(short comNum, bool reinitializeDetection)
        {
            if (stcom.InitComPort(comNum, BPSSPEED9600) == PORT_OPEN_ERROR)
            {
                return eRESULT.PORTOPEN_ERROR;
            }
            string model = stcom.TxRx("SYMO?", SENDTO2000MS);
            if (model == null)
            {
                return eRESULT.TO_ERROR;
            }
            EnumModelIndex index = brand.JudgeModelInfo(model);
            if (index == EnumModelIndex.NONE)
            {
                return eRESULT.MODEL_ERROR;
            }
            mdl = new AvrModelElement(index);
            resp_len = mdl.rRespLength;
            totalBlockNum = mdl.rTotalSize;

            string setup = TextQuery("SYSP");
            if (setup == null || setup.Length != 4)
            {
                return eRESULT.DATA_ERROR;
            }
            ChannelSetupInfo = int.Parse(setup.Substring(0, 2), CultureInfo.InvariantCulture);
            sw_info = setup[2] - '0';
            subeqht_info = setup[3] - '0';

            eRESULT eRet = TextLink("MEQCAL ON");
            stcom.CloseComPort();
            if (eRet != eRESULT.OK)
            {
                return eRet;
            }
            blLantenoModeOn = true;
            GetDeviceCapabilities();

            if (reinitializeDetection || !blInitMeasure)
            {
                eRet = RequestInitMeasure();
                if (eRet != eRESULT.OK)
                {
                    return eRet;
                }
                blInitMeasure = true;
            }
            return eRESULT.OK;
        }

        /// <summary>
        /// Prepares the receiver's measurement: installer mode, microphone, system delay, noise
        /// gain, microphone input, then the detection is initialised.
        /// </summary>
        private eRESULT RequestInitMeasure()
        {
            if (btrx.InitComPort(ComNum, BPSSPEED115200) == PORT_OPEN_ERROR)
            {
                return eRESULT.PORTOPEN_ERROR;
            }
            COMMAND_TYPE[] sequence =
            {
                COMMAND_TYPE.SET_INSTALLER_MODE, COMMAND_TYPE.SET_MIC_POLARITY, COMMAND_TYPE.APPLY_MIC_CORRECTION_NO,
                COMMAND_TYPE.DISABLE_TRIM_SHIFT, COMMAND_TYPE.SET_SYSTEM_DELAY, COMMAND_TYPE.SET_NOISE_GAIN_ADJUST,
                COMMAND_TYPE.SET_MIC_INPUT_CH_FL, COMMAND_TYPE.INIT_DETECTION
            };
            eRESULT eRet = eRESULT.OK;
            for (int i = 0; i < sequence.Length && eRet == eRESULT.OK; i++)
            {
                int value = -1;
                if (sequence[i] == COMMAND_TYPE.SET_SYSTEM_DELAY)
                {
                    value = mdl.rACmdSystemDelay;
                }
                else if (sequence[i] == COMMAND_TYPE.SET_NOISE_GAIN_ADJUST)
                {
                    value = mdl.rACmdNoiseAdj;
                }
                eRet = SendAlphaCommand(sequence[i], value);
            }
            btrx.CloseComPort();
            return eRet;
        }

        /// <summary>
        /// Stops a detection, calibration or transfer in progress; returns the cancelled code.
        /// </summary>
        private int RequestCancel()
        {
            if (btrx.InitComPort(ComNum, BPSSPEED115200) == PORT_OPEN_ERROR)
            {
                ct.OutputException(eRESULT.PORTOPEN_ERROR);
            }
            else
            {
                eRESULT eRet = SendAlphaCommand(COMMAND_TYPE.CANCEL_CMD, -1);
                btrx.CloseComPort();
                if (eRet != eRESULT.OK)
                {
                    ct.OutputException(eRet);
                }
            }
            blInitMeasure = false;
            return (int)Win32Error.e_LANTENO_CANCELLED;
        }

        /// <summary>
        /// Takes the receiver out of calibration mode.
        /// </summary>
        private eRESULT RequestDisconnect()
        {
            return TextLink("MEQCAL OFF");
        }

        private eRESULT MultEQVersionSend()
        {
            return SendBinaryCommand(0x2E);
        }

        private eRESULT ICLVersionSend()
        {
            return SendBinaryCommand(0x2F);
        }

        /// <summary>
        /// Reads the main and DSP versions when a port is known.
        /// </summary>
        private void GetVersionInfo()
        {
            if (ComNum == -1 || stcom.InitComPort(ComNum, BPSSPEED9600) == PORT_OPEN_ERROR)
            {
                return;
            }
            MainVersion = TextQuery("SYVM") ?? MainVersion;
            DSPVersion = TextQuery("SYVD") ?? DSPVersion;
            stcom.CloseComPort();
        }

        /// <summary>
        /// The receiver's MAC address, or null when it does not answer.
        /// </summary>
        private string GetMacAddress()
        {
            btrx.CloseComPort();
            if (stcom.InitComPort(ComNum, BPSSPEED9600) == PORT_OPEN_ERROR)
            {
                return null;
            }
            string mac = TextQuery("SYMA");
            stcom.CloseComPort();
            return mac;
        }

        /// <summary>
        /// Lets the user choose the COM port (frmSelectCom); the stand-in link needs no choice.
        /// </summary>
        private void ShowDialog()
        {
            if (ComPort.UsesStandIn)
            {
                ComNum = 0;
                return;
            }
            using (frmSelectCom dialog = new frmSelectCom())
            {
                dialog.ShowDialog();
                ComNum = (short)dialog.comportno;
            }
        }

        /// <summary>
        /// Measures one channel: detection at the first position (speaker type and polarity),
        /// calibration at the others. Returns 0 or the HRESULT-style code of the report.
        /// </summary>
        public int MeasureResponse(ref VSpeakerType speakerType, int channel, bool lastChannel)
        {
            int internalChannel = GetInternalChannel(channel);
            bool detection = nPositionNumber <= 1;
            m_statusService.SetStatusText(StrGet.status(eSTATUS.MEASURING) + " " + GetLocationString(m_deviceCapabilities.channelInfos[channel].supportedLocations[0]));
            if (btrx.InitComPort(ComNum, BPSSPEED115200) == PORT_OPEN_ERROR)
            {
                ct.OutputException(eRESULT.PORTOPEN_ERROR);
                return (int)Win32Error.e_LANTENO_COMMUNICATION_ERROR;
            }

            eRESULT eRet = SendAlphaCommand(COMMAND_TYPE.SET_CHANNEL_INDEX_DETECTION, internalChannel);
            if (eRet == eRESULT.OK && !detection)
            {
                eRet = SendAlphaCommand(COMMAND_TYPE.SET_POSITION_NUMBER, nPositionNumber - 1);
            }
            if (eRet == eRESULT.OK)
            {
                eRet = SendAlphaCommand(detection ? COMMAND_TYPE.SEND_DETECTION : COMMAND_TYPE.START_CALIBRATION, -1);
            }
            int done = 0;
            while (eRet == eRESULT.OK && done == 0)
            {
                if (m_statusService.IsCancelled())
                {
                    btrx.CloseComPort();
                    return RequestCancel();
                }
                Thread.Sleep(SENDTO500MS);
                eRet = ReadAlphaValue(detection ? COMMAND_TYPE.CHECK_DETECTION_STATUS : COMMAND_TYPE.CHECK_CALIBRATION_STATUS, out done);
            }
            int report = 0, detected = 0, polarity = 0;
            if (eRet == eRESULT.OK)
            {
                eRet = ReadAlphaValue(COMMAND_TYPE.SPEAKER_CONNECTION_REPORT, out report);
            }
            if (eRet == eRESULT.OK && detection && report == 1)
            {
                eRet = ReadAlphaValue(COMMAND_TYPE.CHECK_DETECTION_RESULT, out detected);
                if (eRet == eRESULT.OK)
                {
                    eRet = ReadAlphaValue(COMMAND_TYPE.READ_SPEAKER_POLARITY, out polarity);
                }
            }
            btrx.CloseComPort();
            if (eRet != eRESULT.OK)
            {
                ct.OutputException(eRet);
                return (int)Win32Error.e_LANTENO_COMMUNICATION_ERROR;
            }

            switch (report)
            {
                case 1:
                    break;
                case 2:
                    return (int)Win32Error.e_LANTENO_MICINPUTTOOLOW;
                case 3:
                    return (int)Win32Error.e_LANTENO_TOOMUCHNOISE;
                case 4:
                    if (detection)
                    {
                        speakerType = VSpeakerType.SPEAKER_UNDETECTED;
                        detectionResult[NumForCalc(internalChannel)] = 0;
                    }
                    return (int)Win32Error.e_LANTENO_NOSPEAKERDETECTED;
                default:
                    return (int)(detection ? Win32Error.e_LANTENO_TOOMUCHNOISE : Win32Error.e_LANTENO_MAXLEVELREACHED);
            }
            if (!detection)
            {
                return (int)Win32Error.s_OK;
            }

            speakerType = detected == 2 ? VSpeakerType.SUBWOOFER : VSpeakerType.SPEAKER_SMALL;
            detectionResult[NumForCalc(internalChannel)] = (byte)(detected == 2 ? 2 : 1);
            m_byPolarity[internalChannel] = (byte)polarity;
            // An inverted microphone turns the polarity verdict round.
            bool inPhase = (polarity == 0) != GetPolarityInverted();
            return (int)(inPhase ? Win32Error.s_OK : Win32Error.e_LANTENO_POLARITY);
        }

        private void SetEnableMultEQ() { TextSetting("MEQ ON"); }

        private void SetDisableMultEQ() { TextSetting("MEQ OFF"); }

        private void SetReferenceLevel(float offset)
        {
            TextSetting("REFLVL " + offset.ToString(CultureInfo.InvariantCulture));
        }

        private void SetEnableLFC() { TextSetting("LFC ON"); }

        private void SetDisableLFC() { TextSetting("LFC OFF"); }

        private void SetLFCAdjustment(float adjustment)
        {
            lfcAdjust = adjustment;
            TextSetting("LFCADJ " + adjustment.ToString(CultureInfo.InvariantCulture));
        }

        private void SetAdvMode(DynamicVolumeMode mode)
        {
            dynVal_now = mode;
            TextSetting("ADV " + mode.ToString().ToUpperInvariant());
        }

        private void SetAdvPresetParameter(float[] parameters)
        {
            Array.Copy(parameters, AdvPresetParameter, Math.Min(parameters.Length, AdvPresetParameter.Length));
            TextSetting("ADVPRM " + string.Join(" ", Array.ConvertAll(AdvPresetParameter, p => p.ToString(CultureInfo.InvariantCulture))));
        }

        private void SaveAdvParametersPermanently()
        {
            memory_dynVal = dynVal_now;
            TextSetting("ADVSAVE");
        }

        /// <summary>
        /// Handler offered under "Supports DynamicEQ": switches Dynamic EQ on or off
        /// (OnOffEventArg).
        /// </summary>
        private void DynamicEQOnOff(object sender, EventArgs e)
        {
            TextSetting(((OnOffEventArg)e).on ? "DYNEQ ON" : "DYNEQ OFF");
        }
    }
}
