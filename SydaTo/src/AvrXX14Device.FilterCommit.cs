/*
 * Checks a proposed speaker layout, sends computed equalizer filters to the receiver over a serial
 * link and answers the calibration host's setting queries. CheckZoneConfiguration turns the
 * assigned channel locations into presence flags, where subwoofer flags depend on the current
 * sw_info value. It passes them to the SpkChangeTbl entry chosen by ChannelSetupInfo, whose result
 * may update swSelected and sets the return code. CommitFilters commits parameters, opens the COM
 * port and, for each detected channel, flattens the filter taps into one block and records EQ
 * display curves for 48 kHz filters. It sends the block in chunks, then asks the device to store
 * and write flash and polls for completion and for errors. A CANCEL result from any exchange
 * closes the port, requests measurement initialization again and returns early.
 */
using System;
using System.Collections;
using Lanteno.MultEQ4;

namespace SydaTo
{
    public partial class AvrXX14Device : LantenoMic, IMultEQDevice, IALResponseMeasurement, IALMeasurement
    {
        /// <summary>
        /// Returns s_FALSE when the rule check sets res.SatChanged and s_OK otherwise, so a
        /// subwoofer-only change still returns s_OK. The check receives locations by reference
        /// together with the flags built here, so the flags reflect the locations as they were
        /// before that call.
        /// </summary>
        public Win32Error CheckZoneConfiguration(Array[] zones, ArrayList[] locationChoices, ChannelLocation[] locations, int[] changedZones, int changedChannel)
 		{
			#region Speaker Configuration Check
            // Flags are only ever set to 1 below. A location missing from the array leaves its
            // flag as constructed, and a duplicate location just sets the same flag again.
            SpkChkFlg flg = new SpkChkFlg();
            // The rule check fills SW_Changed, SW_Select and SatChanged; all three start false, so
            // a check that sets nothing yields s_OK and leaves swSelected untouched.
            SpkResult res = new SpkResult(false, false, false);		// = 相関チェック判定用データ
            int i;
            
            Win32Error win32Err = Win32Error.s_OK;			// = 戻り値用

            // 相関チェック用の情報セット
            // --------------------
            for (i = 0; i < locations.Length; i++) {
                // Location values not matched by any case are ignored. Several subwoofer locations
                // can feed the same SW1/SW2/SW3 flag, and which one counts depends on sw_info.
                switch(locations[i]) {
                case ChannelLocation.LEFT_FRONT:
                    flg.FL = 1;
                    break;
                case ChannelLocation.CENTER_FRONT:
                    flg.C = 1;
                    break;
                case ChannelLocation.RIGHT_FRONT:
                    flg.FR = 1;
                    break;
                case ChannelLocation.RIGHT_SURROUND_A:   // フロント・サラウンドA
                    flg.SRA = 1;
                    break;
                case ChannelLocation.RIGHT_BACK:   // フロント・サラウンドB
                    flg.SBR = 1;
                    break;
                case ChannelLocation.LEFT_BACK:   // リア・サラウンドＢ
                    flg.SBL = 1;
                    break;
                case ChannelLocation.LEFT_SURROUND_A:   // リア・サラウンドＡ
                    flg.SLA = 1;
                    break;
                case ChannelLocation.FHL:
                    flg.FHL = 1;
                    break;
                case ChannelLocation.FHR:
                    flg.FHR = 1;
                    break;
                case ChannelLocation.FWL:
                    flg.WL = 1;
                    break;
                case ChannelLocation.FWR:
                    flg.WR = 1;
                    break;
                case ChannelLocation.TFL:
                    flg.TFL = 1;
                    break;
                case ChannelLocation.TFR:
                    flg.TFR = 1;
                    break;
                case ChannelLocation.TML:
                    flg.TML = 1;
                    break;
                case ChannelLocation.TMR:
                    flg.TMR = 1;
                    break;
                case ChannelLocation.TRL:
                    flg.TRL = 1;
                    break;
                case ChannelLocation.TRR:
                    flg.TRR = 1;
                    break;
                case ChannelLocation.RHL:
                    flg.RHL = 1;
                    break;
                case ChannelLocation.RHR:
                    flg.RHR = 1;
                    break;
                case ChannelLocation.SHL:
                    flg.SHL = 1;
                    break;
                case ChannelLocation.SHR:
                    flg.SHR = 1;
                    break;
                case ChannelLocation.FDEL:
                    flg.FDEL = 1;
                    break;
                case ChannelLocation.FDER:
                    flg.FDER = 1;
                    break;
                case ChannelLocation.SBDEL:
                    flg.BDEL = 1;
                    break;
                case ChannelLocation.SBDER:
                    flg.BDER = 1;
                    break;
                // CenterHeight and TopSurround are constants rather than enum members written out.
                // They must differ from every other case value, or the switch will not compile.
                case CenterHeight:
                    flg.CH = 1;
                    break;
                case TopSurround:
                    flg.OH = 1;
                    break;
                case ChannelLocation.SDEL:
                    flg.SDEL = 1;
                    break;
                case ChannelLocation.SDER:
                    flg.SDER = 1;
                    break;
                // A subwoofer location counts only for the sw_info values listed in its case. For
                // example, SUBWOOFER sets SW1 only for sw_info 0 or 6, so with sw_info 2 it is
                // ignored and FRONT_SUBWOOFER and BACK_SUBWOOFER supply SW1 and SW2 instead.
                case ChannelLocation.SUBWOOFER:   // LFE
                    if (sw_info == 0 || sw_info == 6) {
                        flg.SW1 = 1;
                    }
                    break;
                case ChannelLocation.LEFT_SUBWOOFER:   // Support SW2
                    if (sw_info == 1 || sw_info == 4) {
                        flg.SW1 = 1;
                    }
                    break;
                case ChannelLocation.RIGHT_SUBWOOFER:   // Support SW2
                    if (sw_info == 1 || sw_info == 4) {
                        flg.SW2 = 1;
                    }
                    break;
                case ChannelLocation.FRONT_SUBWOOFER:   // Support SW2
                    if (sw_info == 2 || sw_info == 5) {
                        flg.SW1 = 1;
                    }
                    break;
                case ChannelLocation.BACK_SUBWOOFER:   // Support SW2
                    if (sw_info == 2 || sw_info == 5) {
                        flg.SW2 = 1;
                    }
                    break;
                case ChannelLocation.MAIN_SUBWOOFER:   // Support SW1 + SW2
                    if (sw_info == 3) {
                        flg.SW1 = 1;
                    }
                    break;
                // LFE_SUBWOOFER fills a different slot per layout: SW2 when sw_info is 3 (with
                // MAIN_SUBWOOFER as SW1), SW3 when sw_info is 4 or 5, and nothing for any other
                // value.
                case ChannelLocation.LFE_SUBWOOFER:   // Support SW2 + SW3
                    if (sw_info == 3) {
                        flg.SW2 = 1;
                    }
                    else if (sw_info == 4 || sw_info == 5) {
                        flg.SW3 = 1;
                    }
                    break;
                // With sw_info 6 both SUBWOOFER and SW1 set the SW1 flag; SW3 counts only when
                // sw_info is 7.
                case ChannelLocation.SW1:   // Support SW4
                    if (sw_info == 6 || sw_info == 7) {
                        flg.SW1 = 1;
                    }
                    break;
                case ChannelLocation.SW2:   // Support SW4
                    if (sw_info == 6 || sw_info == 7) {
                        flg.SW2 = 1;
                    }
                    break;
                case ChannelLocation.SW3:   // Support SW4
                    if (sw_info == 7) {
                        flg.SW3 = 1;
                    }
                    break;
                }
            }

            // 相関チェック
            SpkChangeTbl[ChannelSetupInfo](changedChannel, ref locations, flg, ref res);

			// 判定
            if (res.SW_Changed) {
                // swSelected is overwritten only when the check reports a subwoofer change;
                // otherwise it keeps whatever value it held before this call.
                swSelected = res.SW_Select;
            }

            if (res.SatChanged) {
                win32Err = Win32Error.s_FALSE;
            } else {
                win32Err = Win32Error.s_OK;
            }

            #endregion

			return win32Err;
        }

        /// <summary>
        /// filterList holds one FIRFilter[] per channel index, in the same order as
        /// m_deviceCapabilities.channelInfos. A failed parameter commit, port open, chunk transfer
        /// or flash step throws TimeoutException. A CANCEL result instead closes the port,
        /// re-requests measurement initialization, sets blInitMeasure and returns without writing
        /// flash.
        /// </summary>
        public virtual void CommitFilters(Array[] filterList)
        {
            float pos = 0;
            eRESULT eRes;
            byte[] sendData;
            byte[] sendBuf;
            byte[] convByte = new byte[4];
            // Counts the extra sends of the last channel's block: 0 means send once, while 1 and 2
            // send the same taps again to GetInternalChannel(ch)+1 and +2 when subeqht_info asks
            // for them.
            int subtreamcomplete = 0;   // SW2/SW3 detarmination of end
            float[] fft_src;

            // Parameters are committed before the port is opened, so a failure here aborts before
            // any filter is sent.
            eRes = CommitParameters(false);
            if (eRes != eRESULT.OK) {
                throw new TimeoutException("Communication timeout error.");
            }

            // Every exit path written below closes this port before it throws or returns.
            if (btrx.InitComPort(ComNum, 115200) == -1) {
                throw new TimeoutException("COM port open error.");
            }
            int sw;  // SW2/SW3
            int ch;
            string wstr;
            FIRFilter[] chfiles;
            int j;
            float[] xx;
            FIRFilter cffl;
            Mrate3FIRFilter ffl3;
            float[] xx1, xx2, xx3, xx4;
            float[] xxx1, xxx2, xxx3;
            int len_1_0;
            float[] xxxx1, xxxx2;
            int len_2_0;
            float[] xxxxx1, xxxxx2, xxxxx3;
            int len_seg_0;
            float[] wkassign1, wkassign2;
            int len_seg_work;
            int rate_sel;

            AvrXX14Device.Complex_tag[] fres;
            float[] EqDisplay;

            int k;

            float[] EqDisplay9;
            int p;

            int restlen;
            ushort cmdlen;
            int cmd_num, cmd_slice;
            int sendindex, stsendindex, edsendindex;
            for (ch = 0; ch < filterList.Length; ch++)
            {
                // The status text names the channel by its first supported location. It is shown
                // even for channels that the detection check just below then skips.
                wstr = GetLocationString(m_deviceCapabilities.channelInfos[ch].supportedLocations[0]);
                m_statusService.SetStatusText(StrGet.status(eSTATUS.TRANSFER_FILTER) + " " + wstr);

                // Only channels whose detection result is 1 or 2 are transferred. Skipped channels
                // do not call NextChannel.
                if (detectionResult[NumForCalc(GetInternalChannel(ch))] != 1 && detectionResult[NumForCalc(GetInternalChannel(ch))] != 2) continue;

                // Each filterList entry must be a FIRFilter[], or this cast throws
                // InvalidCastException.
                chfiles = (FIRFilter[])filterList[ch];
                for (j = 0; j < chfiles.Length; j++)
                {
                    // Progress is the filter number within the channel divided by the channel
                    // count. For example, with 10 channels the second filter of a channel reports
                    // 0.2.
                    pos = (float)((j + 1f) / filterList.Length);
                    m_statusService.UpdateStatus(pos);

                    cffl = chfiles[j];

                    // On Mrate3 models the filter's stage tap arrays are joined into one
                    // coefficient block. Other models send the first designLength taps as they
                    // are.
                    if (mdl.rMrate3Support == true) {
                        ffl3 = chfiles[j] as Mrate3FIRFilter;
                        // XT32 models send four segments: the high filter plus three stage
                        // filters. Other Mrate3 models send three segments for the last channel
                        // and two for every other channel.
                        if (mdl.rXT32Support == true) {
                            //====================EQ59band================================
                            // 行頭(xxx1)EQ +行末(xxx2,xxx3,xxx4)EQ

                            xx1 = ffl3.highFilter.taps;			// EQ125/EQ175 +	EQ225/EQ275 +	EQ325/EQ375
                            //------------------
                            xx2 = ffl3.stageFilters[0].taps;	// EQ175 ==>>EQ250 +EQ500 +EQ750 +EQ1k +EQ1k5 +EQ2k +EQ3k +EQ4k +EQ5k +EQ6k +EQ8k
                            //------------------
                            xx3 = ffl3.stageFilters[1].taps;	// EQ375 ==>>EQ500 +EQ750 +EQ1k +EQ1k5 +EQ2k +EQ3k +EQ4k + EQ5k +EQ6k +EQ8k +EQ10k
                            //------------------
                            xx4 = ffl3.stageFilters[2].taps;	// EQ175 ==>>EQ10k +EQ12k +EQ15k +EQ20k +EQ40k +EQ60k +EQ80k +EQ100k +EQ120k +EQ200k +EQ300k
                            //==================================
                                                                // xx4 に補間データ追加
                            len_1_0 = xx4.Length;
                            // The last stage is padded with zeros: 235 taps gain 21 and 239 taps
                            // gain 17, both giving 256. A stage of any other length is sent
                            // without padding.
                            if (len_1_0 == 235) {
                                xxxx2 = new float[21];
                                xxxx1 = xxxx2;
                                System.Array.Resize<float>(ref xx4, xx4.Length + xxxx1.Length);
                                System.Array.Copy(xxxx1, 0, xx4, len_1_0, xxxx1.Length);
                            }
                            else if (xx4.Length == 239) {
                                xxxxx2 = new float[17];
                                xxxxx1 = xxxxx2;
                                System.Array.Resize<float>(ref xx4, xx4.Length + xxxxx1.Length);
                                System.Array.Copy(xxxxx1, 0, xx4, len_1_0, xxxxx1.Length);
                            }

                            // The block holds the high filter, then stage 0, stage 1 and stage 2.
                            // For example, segments of 100, 50, 50 and 256 taps give a 456-float
                            // block.
                            len_seg_0 = (xx1.Length + xx2.Length + xx3.Length + xx4.Length);
                            xxxxx3 = new float[len_seg_0];
                            xx1.CopyTo(xxxxx3, 0);             // 行頭(xxx1)EQ をｺﾋﾟｰ
                            xx2.CopyTo(xxxxx3, xx1.Length);    // 行末(xxx2)EQ をｺﾋﾟｰ
                            xx3.CopyTo(xxxxx3, (xx1.Length + xx2.Length));    // 行末(xxx3)EQ をｺﾋﾟｰ
                            xx4.CopyTo(xxxxx3, (xx1.Length + xx2.Length + xx3.Length));    // 行末(xxx4)EQ をｺﾋﾟｰ
                                                                                //=========================================================
                            xx = new float[len_seg_0];		// xxx を xx フィルター定数データに移す
                            System.Array.Copy(xxxxx3, 0, xx, 0, len_seg_0);
                        }
                        else if (ch == filterList.Length - 1) {
                            //====================EQ53band================================
                            // 行頭(xxx1)EQ +行末(xxx2,xxx3)EQ

                            xxx1 = ffl3.highFilter.taps;			// EQ125/EQ175 +	EQ225/EQ275 +	EQ325/EQ375
                            //------------------
                            xxx2 = ffl3.stageFilters[0].taps;	// EQ175 ==>>EQ250 +EQ500 +EQ750 +EQ1k +EQ1k5 +EQ2k +EQ3k +EQ4k +EQ5k +EQ6k +EQ8k
                            //------------------
                            xxx3 = ffl3.stageFilters[1].taps;	// EQ375 ==>>EQ500 +EQ750 +EQ1k +EQ1k5 +EQ2k +EQ3k +EQ4k + EQ5k +EQ6k +EQ8k +EQ10k
                            //------------------
                            len_seg_work = (xxx1.Length + xxx2.Length + xxx3.Length);

                            // The block for the last channel holds the high filter, then stage 0,
                            // then stage 1.
                            wkassign1 = new float[len_seg_work];	
                            xxx1.CopyTo(wkassign1, 0);             // 行頭(xxx1)EQ をｺﾋﾟｰ
                            xxx2.CopyTo(wkassign1, xxx1.Length);    // 行末(xxx2)EQ をｺﾋﾟｰ
                            xxx3.CopyTo(wkassign1, (xxx1.Length + xxx2.Length));    // 行末(xxx3)EQ をｺﾋﾟｰ
                                                                                //=========================================================
                            xx = new float[len_seg_work];		// xxx を xx フィルター定数データに移す
                            System.Array.Copy(wkassign1, 0, xx, 0, len_seg_work);
                        }
                        else {
                            //====================EQ51band================================
                            // 行頭(xxx1)EQ +行末(xxx2)EQ

                            xxxx1 = ffl3.highFilter.taps;			// EQ125/EQ175 +	EQ225/EQ275 +	EQ325/EQ375
                            //------------------
                            xxxx2 = ffl3.stageFilters[0].taps;	// EQ175 ==>>EQ250 +EQ500 +EQ750 +EQ1k +EQ1k5 +EQ2k +EQ3k +EQ4k +EQ5k +EQ6k +EQ8k
                            //------------------
                            len_2_0 = xxxx1.Length + xxxx2.Length;
                            // Every channel except the last sends only the high filter followed by
                            // stage 0.
                            wkassign2 = new float[len_2_0];	// xxx を xx フィルター定数データに移す
                            xxxx1.CopyTo(wkassign2, 0);             // 行頭(xxx1)EQ をｺﾋﾟｰ
                            xxxx2.CopyTo(wkassign2, xxxx1.Length);    // 行末(Xxx2)EQ をｺﾋﾟｰ
                                                                                                      //=========================================================
                            xx = new float[len_2_0];		// xxx を xx フィルター定数データに移す
                            System.Array.Copy(wkassign2, 0, xx, 0, len_2_0);
                        }

                    }
                    else {
                        // designLength must not exceed taps.Length, or Array.Copy throws.
                        xx = new float[cffl.designLength];
                        System.Array.Copy(cffl.taps, 0, xx, 0, cffl.designLength);
                    }

                    //cfselect : EQ Save Location(0 ->before, 1 ->after)
                    int cfselect = cffl.targetCurveIndex;
                    // The target curve index picks the save slot: -1 becomes 1, and 0, 1 or 2
                    // become 0. Any other index skips this filter after advancing the status to
                    // the next channel.
                    switch (cfselect)
                    {
                        case -1:
                            cfselect = 1;
                            break;
                        case 0:
                        case 1:
                        case 2:
                            cfselect = 0;
                            break;
                        default:
                            m_statusService.NextChannel();
                            continue;
                    }

                    // The rate selector goes into the upper four bits of header byte 2, with the
                    // slot in the lower bits. For example, 48000 Hz with slot 1 gives 1 + (4 << 4)
                    // = 65. An unknown rate skips the filter, just as an unknown curve index does.
                    switch (cffl.sampleRate)
                    {
                        case 32000:
                            rate_sel = 2;
                            break;
                        case 44100:
                            rate_sel = 3;
                            break;
                        case 48000:
                            rate_sel = 4;
                            break;
                        case 88200:
                            rate_sel = 5;
                            break;
                        case 96000:
                            rate_sel = 6;
                            break;
                        case 192000:
                            rate_sel = 7;
                            break;
                        case 64000:
                            rate_sel = 8;
                            break;
                        case 128000:
                            rate_sel = 9;
                            break;
                        case 176400:
                            rate_sel = 10;
                            break;
                        default:
                            m_statusService.NextChannel();
                            continue;
                    }

                    // Filters are sent only when the model lacks XT32 or the selector is below 5
                    // (32, 44.1 or 48 kHz). Otherwise nothing is sent and NextChannel is not
                    // called.
                    if (mdl.rXT32Support == false || rate_sel < 5)
                    {
						// Display curves are computed only for 48 kHz filters. On Mrate3 models
						// the spectrum comes from cffl.taps, which is not the joined block that is
						// sent to the device.
						if( rate_sel == 4 ) {
                            fres = new Complex_tag[resp_len];

                            if (mdl.rMrate3Support == true) {
                                fft_src = cffl.taps;
                            }
                            else {
                                fft_src = xx;
                            }

                            EqDisplay = new float[EQ61_BAND];
                            // The spectrum has resp_len complex bins. The 61-band curve goes to
                            // EQ_Display_Arr1 for slot 0 and to EQ_Display_Arr2 for slot 1, in the
                            // row given by AlignIndex(ch).
                            FourierTransformF(fft_src, fft_src.Length, fres, resp_len);
                            meq_eqdisplay(ref fres, ref EqDisplay);
                            for (p = 0; p < EQ61_BAND; p++)
                            {
                                if (cfselect == 0) EQ_Display_Arr1[AlignIndex(ch), p] = EqDisplay[p];
                                else if (cfselect == 1) EQ_Display_Arr2[AlignIndex(ch), p] = EqDisplay[p];
                            }

                            // The 9-band curve uses the opposite mapping: slot 1 fills
                            // EQ_Display_Arr1_9BAND and slot 0 fills EQ_Display_Arr2_9BAND.
                            EqDisplay9 = new float[9];
                            FourierTransformF(fft_src, fft_src.Length, fres, resp_len);
                            meq_eqdisplayEQ9BAND(ref fres, ref EqDisplay9);

                            for (k = 0; k < 9; k++)
                            {
                                if (cfselect == 1) {
                                    EQ_Display_Arr1_9BAND[AlignIndex(ch), k] = EqDisplay9[k];
                                }
                                if (cfselect == 0) {
                                    EQ_Display_Arr2_9BAND[AlignIndex(ch), k] = EqDisplay9[k];
                                }
                            }
						}
                        // The whole transfer repeats while subtreamcomplete is non-zero, so the
                        // last channel's taps can go out up to three times, each time to a higher
                        // internal channel number.
                        do {
                            // Taps travel as 4-byte floats in SENDBYTESIZE-byte chunks. For
                            // example, 456 taps make 1824 bytes, which with 512-byte chunks is
                            // three full chunks plus one of 288 bytes, so cmd_num is 4.
                            restlen = xx.Length * 4;
                            cmd_num = ((xx.Length * 4) / SENDBYTESIZE);
                            cmd_slice = ((xx.Length * 4) % SENDBYTESIZE);
                            if (cmd_slice != 0) cmd_num++;
                            stsendindex = 0;
                            while (restlen > 0)
                            {
                                // Each packet has an 8-byte header, up to SENDBYTESIZE payload
                                // bytes and one trailing byte that is left zero here. Byte 4
                                // carries the chunk index.
                                sendData = new byte[SENDBYTESIZE + 9];
                                sendData[0] = 3;        //cmd
                                sendData[1] = 0x01;     //1byte
                                sendData[2] = (byte)(cfselect + (rate_sel << 4));  //channel
                                sendData[3] = 25; //1byte
                                // On a repeat send, the target channel byte is raised by
                                // subtreamcomplete, so the same taps reach the next internal
                                // channel.
                                if (subtreamcomplete == 0)
                                    sendData[5] = (byte)(GetInternalChannel(ch));       //sp direct
                                else
                                    sendData[5] = (byte)(GetInternalChannel(ch) + subtreamcomplete);       //sp direct
                                sendData[4] = (byte)stsendindex;      //index
                                // A full chunk is sent while at least SENDBYTESIZE bytes remain;
                                // the last chunk carries restlen % SENDBYTESIZE bytes. sendindex
                                // is the byte offset just past this chunk, and an empty block
                                // sends no packet at all.
                                if (restlen / SENDBYTESIZE != 0)
                                {
                                    cmdlen = SENDBYTESIZE;
                                    sendindex = (stsendindex + 1) * SENDBYTESIZE;
                                }
                                else
                                {
                                    cmdlen = (ushort)((restlen) % SENDBYTESIZE);//cmd size
                                    sendindex = (stsendindex * SENDBYTESIZE) + cmdlen;
                                }
                                // The payload length is split into low byte 6 and high byte 7. For
                                // example, 288 gives 0x20 and 0x01.
                                sendData[7] = (byte)(((cmdlen) & 0xff00) >> 8);
                                sendData[6] = (byte)((cmdlen) & 0x00ff);

                                // Floats are written in the byte order BitConverter uses on this
                                // machine. Each payload offset is the block offset modulo
                                // SENDBYTESIZE, which relies on SENDBYTESIZE being a multiple of 4
                                // so that no float straddles two chunks.
                                for (edsendindex = stsendindex * SENDBYTESIZE; edsendindex < sendindex; edsendindex += 4)
                                {
                                    convByte = BitConverter.GetBytes((float)xx[edsendindex / 4]);
                                    sendData[8 + (edsendindex % SENDBYTESIZE)] = convByte[0];
                                    sendData[8 + (edsendindex % SENDBYTESIZE) + 1] = convByte[1];
                                    sendData[8 + (edsendindex % SENDBYTESIZE) + 2] = convByte[2];
                                    sendData[8 + (edsendindex % SENDBYTESIZE) + 3] = convByte[3];
                                }

                                // Only an OK reply lowers restlen and advances the chunk index.
                                // Any other result leaves this loop through one of the branches
                                // below.
                                sendBuf = AlphaCommandSet(sendData);
                                eRes = btrx.AlphaTxRx(ComNum, BPSSPEED115200, sendBuf, AvrXX14Device.SENDTO2000MS, 1, m_statusService,0);
                                if (eRes != eRESULT.OK)
                                {
                                    // On CANCEL the method returns normally, without throwing,
                                    // after re-requesting measurement initialization. Flash is
                                    // left unwritten and the remaining channels are not sent.
                                    if (eRes == eRESULT.CANCEL)
                                    {
                                        btrx.CloseComPort();
                                        eRes = RequestInitMeasure();
                                        if (eRes != eRESULT.OK) {
                                            throw new TimeoutException("Communication timeout error.");
                                        }
                                        blInitMeasure = true;
                                        return;
                                    }
                                    else if (eRes == eRESULT.TO_ERROR)
                                    {
                                        // A timeout and any other failure both close the port and
                                        // throw the same exception.
                                        btrx.CloseComPort();
                                        throw new TimeoutException("Communication timeout error.");
                                    }
                                    else
                                    {
                                        btrx.CloseComPort();
                                        throw new TimeoutException("Communication timeout error.");
                                    }
                                }
                                else
                                {
                                    restlen -= cmdlen;
                                    stsendindex++;
                                }
                            }
                            // After each full send, subtreamcomplete advances only for the last
                            // channel. With subeqht_info 2 it goes 0, 1, 2, then 0, giving three
                            // sends; with 1 it goes 0, 1, then 0, giving two; otherwise it stays
                            // 0.
                            if (subeqht_info == 2)
                            {
                                if (ch == (filterList.Length - 1) && subtreamcomplete == 0) subtreamcomplete = 1;
                                else if (ch == (filterList.Length - 1) && subtreamcomplete == 1) subtreamcomplete = 2;
                                else subtreamcomplete = 0;
                            } else if (subeqht_info == 1)
                            {
                                if (ch == (filterList.Length - 1) && subtreamcomplete == 0) subtreamcomplete = 1;
                                else subtreamcomplete = 0;
                            } else
                            {
                                subtreamcomplete = 0;
                            }
                        } while (subtreamcomplete != 0);
                        // NextChannel runs once per sent filter, after all of its repeats.
                        m_statusService.NextChannel();
                    }
                }
            }

            #region データ記憶
            // After all filters are sent, four steps run in this order: set the store address,
            // start the flash write, poll until the write completes, then check for a write error.
            m_statusService.UpdateStatus(0.5f);
            m_statusService.SetStatusText(StrGet.status(eSTATUS.WRITE_FLASH));

            // The array allocated from cmd.lengh is replaced at once by a clone of the command
            // template, so the address patch below never touches the template itself.
            sendData = new byte[cmd.lengh(COMMAND_TYPE.SET_FLASH_COEF_ADDRESS)];
            sendData = (byte[])cmd.GenCom(COMMAND_TYPE.SET_FLASH_COEF_ADDRESS).Clone();

            // The two start-address parts go into the cloned command at offsets 6 and 8.
            btrx.ConvACmdParts(sendData, 6, mdl.rACmdFStartAdrs2);
            btrx.ConvACmdParts(sendData, 8, mdl.rACmdFStartAdrs1);

            sendBuf = AlphaCommandSet(sendData);
            eRes = btrx.AlphaTxRx(ComNum, BPSSPEED115200, sendBuf, AvrXX14Device.SENDTO2000MS, 1, m_statusService,0);
            if (eRes != eRESULT.OK) {
                if (eRes == eRESULT.CANCEL) {
                    btrx.CloseComPort();
                    eRes = RequestInitMeasure();
                    if (eRes != eRESULT.OK) {
                        throw new TimeoutException("Communication timeout error.");
                    }
                    blInitMeasure = true;
                    return;
                }
                else if (eRes == eRESULT.TO_ERROR) {
                    btrx.CloseComPort();
                    throw new TimeoutException("Communication timeout error.");
                }
                else {
                    btrx.CloseComPort();
                    throw new TimeoutException("Communication timeout error.");
                }
            }

            // The code does not treat this reply as completion; the polling loop below waits for
            // the write to finish.
            sendData = new byte[cmd.lengh(COMMAND_TYPE.WRITE_FILTER_TO_FLASH)];
            sendData = (byte[])cmd.GenCom(COMMAND_TYPE.WRITE_FILTER_TO_FLASH).Clone();

            sendBuf = AlphaCommandSet(sendData);
            eRes = btrx.AlphaTxRx(ComNum, BPSSPEED115200, sendBuf, AvrXX14Device.SENDTO2000MS, 1, m_statusService,0);
            if (eRes != eRESULT.OK) {
                if (eRes == eRESULT.CANCEL) {
                    btrx.CloseComPort();
                    eRes = RequestInitMeasure();
                    if (eRes != eRESULT.OK) {
                        throw new TimeoutException("Communication timeout error.");
                    }
                    blInitMeasure = true;
                    return;
                }
                else if (eRes == eRESULT.TO_ERROR) {
                    btrx.CloseComPort();
                    throw new TimeoutException("Communication timeout error.");
                }
                else {
                    btrx.CloseComPort();
                    throw new TimeoutException("Communication timeout error.");
                }
            }

            // 書き込み完了確認
            bool boWriteCheck = false;
            // Each round waits 500 ms, then queries the status up to three times. A matching reply
            // with byte 19 equal to 1 ends polling, and a matching reply with any other byte 19
            // starts a new round. Rounds go on for as long as matching replies report another
            // value.
            while (boWriteCheck == false) {
                System.Threading.Thread.Sleep(500);

                sendData = new byte[cmd.lengh(COMMAND_TYPE.CHECK_FLASH_WRITE_STATUS)];
                sendData = (byte[])cmd.GenCom(COMMAND_TYPE.CHECK_FLASH_WRITE_STATUS).Clone();

                sendBuf = AlphaCommandSet(sendData);
                sw = 0;
                do {
                    eRes = btrx.AlphaTxRx(ComNum, BPSSPEED115200, sendBuf, AvrXX14Device.SENDTO2000MS, 1, m_statusService,0);
                    eRes = btrx.AlphaTxRx(ComNum, BPSSPEED115200, sendBuf, AvrXX14Device.SENDTO2000MS, 1, m_statusService,0);
                    if (eRes != eRESULT.OK) {
                        if (eRes == eRESULT.CANCEL) {
                            btrx.CloseComPort();
                            eRes = RequestInitMeasure();
                            if (eRes != eRESULT.OK) {
                                throw new TimeoutException("Communication timeout error.");
                            }
                            blInitMeasure = true;
                            return;
                        }
                        else if (eRes == eRESULT.TO_ERROR) {
                            btrx.CloseComPort();
                            throw new TimeoutException("Communication timeout error.");
                        }
                        else {
                            btrx.CloseComPort();
                            throw new TimeoutException("Communication timeout error.");
                        }
                    }
                    else {
                        // A reply is recognized by fixed values at bytes 13 to 18 and 20 of
                        // binaryRecvData; byte 19 carries the status.
                        if (btrx.binaryRecvData[14] == 0 && btrx.binaryRecvData[13] == 3
                            && btrx.binaryRecvData[16] == 250 && btrx.binaryRecvData[15] == 6
                            && btrx.binaryRecvData[18] == 0 && btrx.binaryRecvData[17] == 32
                            && btrx.binaryRecvData[20] == 0
                        ) {
                            if (btrx.binaryRecvData[19] == 1) {
                                boWriteCheck = true;
                            }
                            break;
                        }
                    }
                    sw++;
                } while (sw < 3);

                // Three non-matching replies within one round close the port and throw.
                if (sw == 3) {
                    btrx.CloseComPort();
                    throw new TimeoutException("Communication timeout error.");
                }
            }

            // Flash 領域を調べて、同じ場所を指定してないか調べる
            System.Threading.Thread.Sleep(AvrXX14Device.SENDTO1000MS);

            // The error query expects the same reply bytes except byte 17. Unlike the write poll,
            // communication failures other than CANCEL and three non-matching replies close the
            // port and return without throwing, while a matching reply with status 1 or 255 throws
            // a flash writing error.
            sendData = new byte[cmd.lengh(COMMAND_TYPE.CHECK_FLASH_WRITE_ERROR)];
            sendData = (byte[])cmd.GenCom(COMMAND_TYPE.CHECK_FLASH_WRITE_ERROR).Clone();

            sendBuf = AlphaCommandSet(sendData);
            sw = 0;
            do {
                eRes = btrx.AlphaTxRx(ComNum, BPSSPEED115200, sendBuf, AvrXX14Device.SENDTO2000MS, 1, m_statusService,0);
                if (eRes != eRESULT.OK) {
                    if (eRes == eRESULT.CANCEL) {
                        btrx.CloseComPort();
                        eRes = RequestInitMeasure();
                        if (eRes != eRESULT.OK) {
                            throw new TimeoutException("Communication timeout error.");
                        }
                        blInitMeasure = true;
                        return;
                    }
                    else if (eRes == eRESULT.TO_ERROR) {
                        btrx.CloseComPort();
                        return;
                    }
                    else {
                        btrx.CloseComPort();
                        return;
                    }
                }
                else {
                    if (btrx.binaryRecvData[14] == 0 && btrx.binaryRecvData[13] == 3
                        && btrx.binaryRecvData[16] == 250 && btrx.binaryRecvData[15] == 6
                        && btrx.binaryRecvData[18] == 0 && btrx.binaryRecvData[17] == 33
                        && btrx.binaryRecvData[20] == 0) {
                        if (btrx.binaryRecvData[19] == 1 || btrx.binaryRecvData[19] == 255) {
                            btrx.CloseComPort();
                            throw new TimeoutException("Flash writing error.");
                        }
                        else {
                            break;
                        }
                    }
                }
                sw++;
            } while (sw < 3);

            if (sw == 3) {
                btrx.CloseComPort();
                return;
            }
            #endregion
            // Normal completion closes the port here.
            btrx.CloseComPort();
        }

        /// <summary>
        /// Uses the separate stcom link at 9600 baud. A port open failure is reported through
        /// ct.OutputException, and SetDisableMultEQ still runs unless that call throws.
        /// </summary>
        public void DisableMultEQ()
        {
            if (stcom.InitComPort(ComNum, BPSSPEED9600) == -1)
            {
                ct.OutputException(eRESULT.PORTOPEN_ERROR);
            }
            SetDisableMultEQ();
            stcom.CloseComPort();
        }

        /// <summary>
        /// Same flow as DisableMultEQ, but it calls SetEnableMultEQ.
        /// </summary>
        public void EnableMultEQ()
        {
            if (stcom.InitComPort(ComNum, BPSSPEED9600) == -1)
            {
                ct.OutputException(eRESULT.PORTOPEN_ERROR);
            }
            SetEnableMultEQ();
            stcom.CloseComPort();
        }

        /// <summary>
        /// With saveResults, the speaker info, the EQ display sets 41 and 42, the parameters and
        /// two version records are stored in that order. The first failure is reported and the
        /// method returns, skipping disconnect and leaving both mode flags as they were. Otherwise
        /// it disconnects and clears both flags, even after reporting a disconnect failure.
        /// </summary>
        public void ExitCalibrationMode(bool saveResults)
        {
            eRESULT eRes;

            if (saveResults == true) {

                eRes = StoreSPInfo();
                if (eRes != eRESULT.OK)
                {
                    ct.OutputException(eRes);
                    return;
                }

                eRes = StoreEQDisplay(41);
                if (eRes != eRESULT.OK)
                {
                    ct.OutputException(eRes);
                    return;
                }

                eRes = StoreEQDisplay(42);
                if (eRes != eRESULT.OK)
                {
                    ct.OutputException(eRes);
                    return;
                }

                eRes = CommitParameters(true);
                if (eRes != eRESULT.OK)
                {
                    ct.OutputException(eRes);
                    return;
                }

                eRes = MultEQVersionSend();
                if (eRes != eRESULT.OK)
                {
                    ct.OutputException(eRes);
                    return;
                }

                eRes = ICLVersionSend();
                if (eRes != eRESULT.OK) 
                {
                    ct.OutputException(eRes);
                    return;
                }
            }

            eRes = RequestDisconnect();
            if (eRes != eRESULT.OK)
            {
                ct.OutputException(eRESULT.DISCONNECT_ERROR);
            }

            blLantenoModeOn = false;
            blInitMeasure = false;
        }

        public string GetAudioClassName()
        {
            return null;
        }

        /// <summary>
        /// Answers host queries by exact, case-sensitive name match and returns the value boxed as
        /// object. An unknown name returns null, and a null name throws NullReferenceException at
        /// the first Equals.
        /// </summary>
        public virtual object GetConfigValue(string name)
        {
            if (name.Equals("ADV initial GCFactors"))
            {
                return this.GetADVInitialGCFactors();
            }
            else if (name.Equals("Adv presetting names"))
            {
                return this.GetAdvPresetNames();
            }
            else if (name.Equals("ADV reset GCFactors"))
            {
                return this.GetADVResetGCFactors();
            }
            else if (name.Equals("Custom Channels on Certificate"))
            {
                return true;
            }
            else if (name.Equals("Custom Location Name"))
            {
                // A new dictionary is built on each call. Only the SUBWOOFER label depends on
                // subeqht_info: 1 gives "Subwoofer 1+2", 2 gives "Subwoofer 1+2+3", and any other
                // value keeps "Subwoofer".
                System.Collections.Generic.Dictionary<ChannelLocation, string> d1 = new System.Collections.Generic.Dictionary<ChannelLocation, string>();

                d1[ChannelLocation.FHL] = "Left Front Height";
                d1[ChannelLocation.FHR] = "Right Front Height";

                d1[ChannelLocation.TFL] = "Left Top Front";
                d1[ChannelLocation.TFR] = "Right Top Front";

                d1[ChannelLocation.TML] = "Left Top Middle";
                d1[ChannelLocation.TMR] = "Right Top Middle";

                d1[ChannelLocation.TRL] = "Left Top Rear";
                d1[ChannelLocation.TRR] = "Right Top Rear";

                d1[ChannelLocation.RHL] = "Left Rear Height";
                d1[ChannelLocation.RHR] = "Right Rear Height";

                d1[ChannelLocation.FDEL] = "Front Dolby Left";
                d1[ChannelLocation.FDER] = "Front Dolby Right";
                d1[ChannelLocation.SDEL] = "Surround Dolby Left";
                d1[ChannelLocation.SDER] = "Surround Dolby Right";
                d1[ChannelLocation.SBDEL] = "Back Dolby Left";
                d1[ChannelLocation.SBDER] = "Back Dolby Right";

                d1[ChannelLocation.SHL] = "Left Surround Height";
                d1[ChannelLocation.SHR] = "Right Surround Height";

                d1[TopSurround] = "Top Surround";

                d1[CenterHeight] = "Center Height";

                d1[ChannelLocation.SUBWOOFER] = "Subwoofer";
                if (subeqht_info == 1)
                {
                    d1[ChannelLocation.SUBWOOFER] = "Subwoofer 1+2";
                    return d1;
                }
                else if (subeqht_info == 2)
                {
                    d1[ChannelLocation.SUBWOOFER] = "Subwoofer 1+2+3";
                    return d1;
                }
                else
                {
                    return d1;
                }
            }
            else if (name.Equals("Supports DynamicEQ"))
            {
                return new EventHandler(this.DynamicEQOnOff);
            }
            else if (name.Equals("Load measurement error text"))
            {
                return "The zone configuration in the saved measurements does not match the present zone configuration. Please correct the zone configuration and try loading the measurements again, or select a different measurement set.";
            }
            else if (name.Equals("Load measurement require zone match"))
            {
                return true;
            }
            else if (name.Equals("Load measurement warning text"))
            {
                // The longer warning about noting subwoofer trims and distances is returned only
                // when rSubEQHTSupport is set, subeqht_info is non-zero and rReloadSupport is
                // false.
                if (mdl.rSubEQHTSupport == true)
                {
                    if (subeqht_info != 0)
                    {
                        if (mdl.rReloadSupport == false)
                        {
                            return "When loading measurements, please ensure that the model, zone configuration and amplifier assignments are the same as when the measurements were saved. \r\r\nTo preserve the individual trims and distances for each subwoofer, please note the current values before you load the measurement file. \r\nAfter saving the calibration permanently, enter these values in the AVR speaker setup menu.";
                        }
                    }
                }
                return "When loading measurements, please ensure that the model, zone configuration and amplifier assignments are the same as when the measurements were saved.";
            }
            else if (name.Equals("Mrate3 Band Filter Lengths"))
            {
                // ArrayList.ToArray throws InvalidCastException if any element of mrateList is not
                // an int[].
                int[][] array = (int[][])this.mrateList.ToArray(typeof(int[]));
                return array;
            }
            else if (name.Equals("Mrate3 Configuration Choice"))
            {
                if (mdl.rXT32Support == true) return Mrate3ConfigChoice.Mrate3MultEQEXT32; else return Mrate3ConfigChoice.Mrate3HomeTheaterEXT;
            }
            else if (name.Equals("Not support load measurement"))
            {
                return false;
            }
            else if (name.Equals("Not support save measurement"))
            {
                return false;
            }
            else if (name.Equals("Support Adv"))
            {
                return this.SupportADV();
            }
            else if (name.Equals("Support ADV save"))
            {
                // not support
                return false;
            }
            else if (name.Equals("Support DEQ Reference Level Offset"))
            {
                return true;
            }
            else if (name.Equals("SW Count"))
            {
                return GetSWLevelMatching();
            }
            else if (name.Equals("SW Level"))
            {
                return calcSubLevel();
            }
            else if (name.Equals("Supports ADV without Dynamic EQ"))
            {
                return true;
            }
            else if (name.Equals("Supports Low Frequency Containment"))
            {
                return mdl.rLFCSupport;
            }
            else if (name.Equals("Low Frequency Containment Enabled"))
            {
                return lfcStatus;
            }
            else if (name.Equals("Low Frequency Containment Adjustment"))
            {
                return (float)lfcAdjust;
            }
            else if (name.Equals("Device Subwoofer Trims"))
            {
                // Trims are returned only on models with rReloadSupport; otherwise a boxed false
                // is returned in their place.
                if (mdl.rReloadSupport) {
                    return GetSWsLevel();
                }     
                return false;
            }
            else if (name.Equals("Device Subwoofer Distances"))
            {
                return GetSWsDelay();
            }
            else if (name.Equals("Allows Measurement After Loading Files"))
            {
                // Measuring after loading is always allowed when subeqht_info is 0. Otherwise it
                // is refused only when both InterSubTrimStatus and InterSubDelayStatus are 0.
                if (subeqht_info == 0)
                {
                    return true;
                }
                else {
                    if (InterSubTrimStatus == 0 && InterSubDelayStatus == 0)
                    {
                        return false;
                    }
                    return true;
                }
            }
            else if (name.Equals("Inter-Subwoofer_Trims"))
            {
                return this.GetSwInterSubTrims();
            }
            else if (name.Equals("Inter-Subwoofer_Distances"))
            {
                return this.GetSwInterSubDelays();
            }
            return null;
        }

        public float[] GetCustomNoiseProfile(VSpeakerType speakerType)
        {
            return null;
        }

        public string GetDefaultAmplifier()
        {
            // Returns the model name on models with rAmpSupport and null otherwise.
            if (mdl.rAmpSupport == false) {
                return null;
            } else {
                return mdl.rMdlName;
            }
        }

        public string GetDefaultProcessor()
        {
            return mdl.rMdlName;
        }

        public int GetDefaultTargetCurveIndex()
        {
            return 0;
        }

        /// <summary>
        /// The step is 0.1 for feet, 1 for centimetres and milliseconds and 0.01 for metres. Any
        /// other unit falls back to 0.1.
        /// </summary>
        public float GetDelayResolution(DelayUnit timeUnit)
        {
            DelayUnit unit = timeUnit;
            switch (unit)
            {
                case DelayUnit.FEET:
                    return 0.1f;

                case DelayUnit.CENTIMETERS:
                    return 1f;

                case DelayUnit.METERS:
                    return 0.01f;

                case DelayUnit.MILLISECONDS:
                    return 1f;
            }
            return 0.1f;
        }

        public DelayUnit GetDelayUnits()
        {
            // Delays are always reported in metres, whose resolution above is 0.01 (SetDelays caps them at 18 m).
            return DelayUnit.METERS;
        }
    }
}
