/*
 * Takes room-correction results (crossovers, speaker types, delays and trims) and turns them into
 * device state and serial commands. SetCrossovers, SetDelays and SetTrimLevels copy the values
 * into the device's arrays and clamp them to fixed ranges. When subeqht_info is 1 or 2, SetDelays
 * and SetTrimLevels first append one or two extra subwoofer rows, derived from the last input row
 * and the swMix offsets. StoreSPInfo packs the detectionResult flags and SpTypes sizes into six
 * SpConfig bytes and sends a command; StoreEQDisplay picks EQ display tables and sends one command
 * or one per channel. Every send uses BinaryCommandSet and btrx.BinaryTxRx with the same three-try
 * acknowledgement loop, and SetCrossovers has to run before StoreSPInfo because StoreSPInfo reads
 * the arrays it fills.
 */
using System;
using System.Windows.Forms;
using Lanteno.MultEQ4;


namespace SydaTo
{
    public partial class AvrXX14Device : LantenoMic, IMultEQDevice, IALResponseMeasurement, IALMeasurement
    {
 

        #region interface I/F内模式制御コード
        #region IMultEQDevice implementation
        /// <summary>
        /// Walks three parallel arrays by index, so speakerTypes and locs must be at least as long
        /// as crossovers. For each entry it stores the crossover and type, then marks the matching
        /// detectionResult slot with 1 for a main speaker or 2 for a subwoofer. Slots are only ever
        /// set here, never cleared, so flags from an earlier call stay in place. The return value
        /// is always s_OK.
        /// </summary>
        public Win32Error SetCrossovers(float[] crossovers, VSpeakerType[] speakerTypes, ChannelLocation[] locs)
        {
            // The loop bound comes from crossovers alone; Crossovers and SpTypes must also have
            // room for every index it reaches.
            for (int j = 0; j < crossovers.Length; j++)
            {
                //クロスオーバー情報
                Crossovers[j] = crossovers[j];
                //スピーカタイプ情報
                SpTypes[j] = speakerTypes[j];
                // A crossover of 40 or more forces the stored type to small. For example, a LARGE
                // speaker given 80 is kept as SPEAKER_SMALL in SpTypes. The switch below still
                // tests the caller's speakerTypes, so that speaker is flagged as present either
                // way.
                if (crossovers[j] >= 40.0)
                {
                    SpTypes[j] = VSpeakerType.SPEAKER_SMALL;
                }

                // Maps each channel location to a detectionResult slot. Main channels count only
                // when typed LARGE or SMALL; any other type leaves the slot as it was. Many cases
                // pass their slot through NumForCalc instead of using a fixed index, and a
                // location with no case is ignored.
                switch (locs[j])
                {
                    case ChannelLocation.LEFT_FRONT:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[0] = 1;
                        }
                        break;
                    case ChannelLocation.RIGHT_FRONT:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[1] = 1;
                        }
                        break;
                    case ChannelLocation.CENTER_FRONT:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[2] = 1;
                        }
                        break;
                    case ChannelLocation.LEFT_SURROUND:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[SPK_TBL_SL] = 1;
                        }
                        break;
                    case ChannelLocation.RIGHT_SURROUND:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[3] = 1;
                        }
                        break;
                    case ChannelLocation.LEFT_BACK:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[8] = 1;
                        }
                        break;
                    case ChannelLocation.RIGHT_BACK:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[7] = 1;
                        }
                        break;
                    // The first subwoofer group sets slot 13 to 2. When swMix.detected is also
                    // true, it flags one more slot for subeqht_info 1 or two more for subeqht_info
                    // 2, matching the extra rows that SetDelays and SetTrimLevels append for those
                    // values.
                    case ChannelLocation.SW1:
                    case ChannelLocation.SW2:
                    case ChannelLocation.SW6:
                        if (speakerTypes[j] == VSpeakerType.SUBWOOFER)
                        {
                            detectionResult[13] = 2;
                            if (subeqht_info == 1 && swMix.detected)
                            {
                                detectionResult[SPK_TBL_TFL] = 2;
                            }
                            else if (subeqht_info == 2 && swMix.detected)
                            {
                                detectionResult[SPK_TBL_TFL] = 2;
                                detectionResult[SPK_TBL_TFR] = 2;
                            }
                        }
                        break;
                    // These subwoofer locations mark the same TFL or TFR slot with 2 directly,
                    // whatever subeqht_info or swMix.detected hold.
                    case ChannelLocation.SW5:
                    case ChannelLocation.SW7:
                        if (speakerTypes[j] == VSpeakerType.SUBWOOFER)
                        {
                            detectionResult[SPK_TBL_TFL] = 2;
                        }
                        break;
                    case ChannelLocation.SW8:
                    case ChannelLocation.LFE:
                        if (speakerTypes[j] == VSpeakerType.SUBWOOFER)
                        {
                            detectionResult[SPK_TBL_TFR] = 2;
                        }
                        break;
                    case ChannelLocation.FWL:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_SHL)] = 1;
                        }
                        break;
                    case ChannelLocation.FWR:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_RHR)] = 1;
                        }
                        break;
                    case ChannelLocation.TFL:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[SPK_TBL_TML] = 1;
                        }
                        break;
                    case ChannelLocation.TFC:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_TRL)] = 1;
                        }
                        break;
                    case ChannelLocation.TFR:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_RHL)] = 1;
                        }
                        break;
                    case ChannelLocation.TML:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_BDER)] = 1;
                        }
                        break;
                    case ChannelLocation.TMR:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_FDEL)] = 1;
                        }
                        break;
                    case ChannelLocation.TRL:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_TMR)] = 1;
                        }
                        break;
                    case ChannelLocation.TRC:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_SHR)] = 1;
                        }
                        break;
                    case ChannelLocation.TRR:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_TRR)] = 1;
                        }
                        break;
                    case ChannelLocation.FHL:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_SLA)] = 1;
                        }
                        break;
                    case ChannelLocation.FHR:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(4)] = 1;
                        }
                        break;
                    case ChannelLocation.SHL:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_SBL)] = 1;
                        }
                        break;
                    case ChannelLocation.SHR:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(5)] = 1;
                        }
                        break;
                    case ChannelLocation.RHL:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(9)] = 1;
                        }
                        break;
                    case ChannelLocation.RHR:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(6)] = 1;
                        }
                        break;
                    case ChannelLocation.FDEL:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_BDEL)] = 1;
                        }
                        break;
                    case ChannelLocation.FDER:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_FDER)] = 1;
                        }
                        break;
                    case ChannelLocation.SDEL:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_SDER)] = 1;
                        }
                        break;
                    case ChannelLocation.SDER:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_SDEL)] = 1;
                        }
                        break;
                    case ChannelLocation.SBDEL:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_SDER)] = 1;
                        }
                        break;
                    case ChannelLocation.SBDER:
                        if (speakerTypes[j] == VSpeakerType.SPEAKER_LARGE || speakerTypes[j] == VSpeakerType.SPEAKER_SMALL)
                        {
                            detectionResult[NumForCalc(SPK_TBL_SDEL)] = 1;
                        }
                        break;
                }
            }



            return Win32Error.s_OK;
        }

        /// <summary>
        /// Converts per-channel distances into the Delays array, reading only column 0 of the
        /// two-dimensional input. For subeqht_info 1 or 2 it works on a longer copy with appended
        /// subwoofer rows. Otherwise it works on the caller's array itself, so the caps below write
        /// back into delaysIn. Delays must have a slot for every resulting row.
        /// </summary>
        public void SetDelays(Array delaysIn, DelayUnit timeUnit)
        {
            // The cast throws InvalidCastException unless delaysIn really is a float[,].
            float[,] delaysAdjustedForMaxDecIllegal = (float[,])delaysIn;

            // Records which unit the values written to Delays are in; it also picks the limits
            // applied below.
            m_tuDelay = timeUnit;

            if (subeqht_info == 1)
            {
                // Turns each swMix sample offset into a distance by multiplying it by 344.3, or by
                // 1129.57944 for feet (344.3 times 3.2808), and dividing by 48000. For
                // sample_adjust 10 this gives about 0.0717 in meters or 0.2353 in feet.
                if (timeUnit == DelayUnit.FEET)
                {
                    swMix.sw1delay.dist = (float)(1129.5794400000002 * swMix.sw1delay.sample_adjust) / 48000f;
                    swMix.sw2delay.dist = (float)(1129.5794400000002 * swMix.sw2delay.sample_adjust) / 48000f;
                }
                else
                {
                    swMix.sw1delay.dist = (float)(344.3 * swMix.sw1delay.sample_adjust / 48000.0);
                    swMix.sw2delay.dist = (float)(344.3 * swMix.sw2delay.sample_adjust / 48000.0);
                }
                // Truncates each distance to two decimals. For example, 0.0717 becomes 7.17,
                // floors to 7, then becomes 0.07, and 0.2353 becomes 0.23. Floor rounds toward
                // negative infinity, so a negative offset moves further from zero.
                swMix.sw1delay.dist *= 100;
                swMix.sw1delay.dist = (float)Math.Floor(swMix.sw1delay.dist);
                swMix.sw1delay.dist /= 100;
                swMix.sw2delay.dist *= 100;
                swMix.sw2delay.dist = (float)Math.Floor(swMix.sw2delay.dist);
                swMix.sw2delay.dist /= 100;
                float[,] delayIn = (float[,])delaysIn;
                // One extra row. The original rows are copied unchanged, so the last input row
                // lands at index Length-2 of the output.
                float[,] delayOut = new float[delayIn.GetLength(0) + 1, 1];
                int i_sw = 0;
                for (; i_sw < delayIn.GetLength(0); i_sw++)
                {
                    delayOut[i_sw, 0] = delayIn[i_sw, 0];
                }
                // The new last row is derived from the last input row before that row gets its own
                // reduction; reversing these two lines would also take sw1 off the new row.
                // Example: with a last input of 3.00, sw1 0.07 and sw2 0.10, the new row gets 2.90
                // and the original gets 2.93. Math.Max keeps both at zero or above.
                delayOut[delayOut.GetLength(0) - 1, 0] = Math.Max(0, delayOut[delayOut.GetLength(0) - 2, 0] - swMix.sw2delay.dist);
                delayOut[delayOut.GetLength(0) - 2, 0] = Math.Max(0, delayOut[delayOut.GetLength(0) - 2, 0] - swMix.sw1delay.dist);
                delaysAdjustedForMaxDecIllegal = delayOut;
            }
            else if (subeqht_info == 2)
            {
                if (timeUnit == DelayUnit.FEET)
                {
                    swMix.sw1delay.dist = (float)(1129.5794400000002 * swMix.sw1delay.sample_adjust) / 48000f;
                    swMix.sw2delay.dist = (float)(1129.5794400000002 * swMix.sw2delay.sample_adjust) / 48000f;
                    swMix.sw3delay.dist = (float)(1129.5794400000002 * swMix.sw3delay.sample_adjust) / 48000f;
                }
                else
                {
                    swMix.sw1delay.dist = (float)(344.3 * swMix.sw1delay.sample_adjust / 48000.0);
                    swMix.sw2delay.dist = (float)(344.3 * swMix.sw2delay.sample_adjust / 48000.0);
                    swMix.sw3delay.dist = (float)(344.3 * swMix.sw3delay.sample_adjust / 48000.0);
                }
                swMix.sw1delay.dist *= 100;
                swMix.sw1delay.dist = (float)Math.Floor(swMix.sw1delay.dist);
                swMix.sw1delay.dist /= 100;
                swMix.sw2delay.dist *= 100;
                swMix.sw2delay.dist = (float)Math.Floor(swMix.sw2delay.dist);
                swMix.sw2delay.dist /= 100;
                swMix.sw3delay.dist *= 100;
                swMix.sw3delay.dist = (float)Math.Floor(swMix.sw3delay.dist);
                swMix.sw3delay.dist /= 100;
                float[,] delayIn = (float[,])delaysIn;
                // Two extra rows, so the last input row sits at index Length-3 in the output.
                float[,] delayOut = new float[delayIn.GetLength(0) + 2, 1];
                int i_sw = 0;
                for (; i_sw < delayIn.GetLength(0); i_sw++)
                {
                    delayOut[i_sw, 0] = delayIn[i_sw, 0];
                }

                // Both new rows are computed from the untouched base row, which is reduced by sw1
                // only on the last of these three lines. Each result is floored at zero, just as
                // in the one-row case.
                delayOut[delayOut.GetLength(0) - 1, 0] = Math.Max(0, delayOut[delayOut.GetLength(0) - 3, 0] - swMix.sw3delay.dist);
                delayOut[delayOut.GetLength(0) - 2, 0] = Math.Max(0, delayOut[delayOut.GetLength(0) - 3, 0] - swMix.sw2delay.dist);
                delayOut[delayOut.GetLength(0) - 3, 0] = Math.Max(0, delayOut[delayOut.GetLength(0) - 3, 0] - swMix.sw1delay.dist);
                delaysAdjustedForMaxDecIllegal = delayOut;
            }
            else
            {
                // No rows are appended, so the working array is the caller's own, and the caps
                // below modify it.
                delaysAdjustedForMaxDecIllegal = (float[,])delaysIn;
            }

            // Smallest non-NaN delay across all rows, appended ones included, taken before any
            // cap. If every row is NaN it stays float.MaxValue, which does no harm because the
            // loop below then writes 0 for each row.
            float minDelay = float.MaxValue;
            int i = 0;

            // FIND THE LOWEST DELAY
            for (; i < delaysAdjustedForMaxDecIllegal.GetLength(0); i++)
            {
                if (!float.IsNaN(delaysAdjustedForMaxDecIllegal[i, 0]) && delaysAdjustedForMaxDecIllegal[i, 0] < minDelay)
                {
                    minDelay = delaysAdjustedForMaxDecIllegal[i, 0];
                }

            }

            // SET DELAYS BASED ON LOWEST
            for (i = 0; i < delaysAdjustedForMaxDecIllegal.GetLength(0); i++)
            {
                if (!float.IsNaN(delaysAdjustedForMaxDecIllegal[i, 0]))
                {
                    // Each value is first capped at an absolute maximum and then limited to the
                    // minimum plus a fixed spread. Meters example: with a minimum of 2.0, a value
                    // of 10.0 is under 18 but above 8.0, so Delays gets 8.0. Any unit other than
                    // FEET gets the meters limits. If the minimum itself exceeds the cap, e.g. 65
                    // feet, a row of 70 becomes 60 and stays 60.
                    if (timeUnit == DelayUnit.FEET)
                    {
                        // max delay 60, max diff 20
                        if (delaysAdjustedForMaxDecIllegal[i, 0] > 60)
                        {
                            delaysAdjustedForMaxDecIllegal[i, 0] = 60;
                        }
                        if (delaysAdjustedForMaxDecIllegal[i, 0] > (minDelay + 20))
                        {
                            Delays[i] = (minDelay + 20);
                        }
                        else
                        {
                            Delays[i] = delaysAdjustedForMaxDecIllegal[i, 0];
                        }
                    }
                    else
                    {
                        // max delay 18, max diff 6
                        if (delaysAdjustedForMaxDecIllegal[i, 0] > 18)
                        {
                            delaysAdjustedForMaxDecIllegal[i, 0] = 18;
                        }
                        if (delaysAdjustedForMaxDecIllegal[i, 0] > (minDelay + 6))
                        {
                            Delays[i] = (minDelay + 6);
                        }
                        else
                        {
                            Delays[i] = delaysAdjustedForMaxDecIllegal[i, 0];
                        }
                    }
                }
                else
                {
                    // A NaN row gets a delay of zero instead of being skipped, so every row index
                    // in Delays is written.
                    Delays[i] = 0.0f;
                }
            }
        }

        /// <summary>
        /// Stores per-channel trims in decibels, clamped to -12..+12. They go into TrimLevel_ON
        /// when multEQOn is true and into TrimLevel_OFF otherwise, and the method returns multEQOn
        /// unchanged. As in SetDelays, subeqht_info 1 or 2 appends one or two rows derived from the
        /// last input row, here by adding half of each swMix trim adjust.
        /// </summary>
        public bool SetTrimLevels(Array levels_dB_in, float[] trimShift, bool multEQOn)
        {
            bool bHidden = multEQOn;
            Array levels_dBAdjustedForMaxDecIllegal = levels_dB_in;
            if (subeqht_info == 1)
            {
                float[,] levels_dBIn = (float[,])levels_dB_in;
                float[,] levels_dBOut = new float[levels_dBIn.GetLength(0) + 1, 1];
                int i_sw = 0;
                for (; i_sw < levels_dBIn.GetLength(0); i_sw++)
                {
                    levels_dBOut[i_sw, 0] = levels_dBIn[i_sw, 0];
                }
                // The new row uses the last input value before that value receives its own offset.
                // Example: a last input of -3.0 with sw2trim.adjust 4 and sw1trim.adjust 2 gives
                // -1.0 in the new row and -2.0 in the original. No bound is applied here; the
                // clamp below sets the range.
                levels_dBOut[levels_dBOut.GetLength(0) - 1, 0] = levels_dBOut[levels_dBOut.GetLength(0) - 2, 0] + (float)(swMix.sw2trim.adjust * 0.5);
                levels_dBOut[levels_dBOut.GetLength(0) - 2, 0] = levels_dBOut[levels_dBOut.GetLength(0) - 2, 0] + (float)(swMix.sw1trim.adjust * 0.5);
                levels_dBAdjustedForMaxDecIllegal = levels_dBOut; 
            }
            else if (subeqht_info == 2)
            {
                float[,] levels_dBIn = (float[,])levels_dB_in;
                float[,] levels_dBOut = new float[levels_dBIn.GetLength(0) + 2, 1];
                int i_sw = 0;
                for (; i_sw < levels_dBIn.GetLength(0); i_sw++)
                {
                    levels_dBOut[i_sw, 0] = levels_dBIn[i_sw, 0];
                }
                // All three rows start from the same base value at index Length-3, which changes
                // only on the last of these lines.
                levels_dBOut[levels_dBOut.GetLength(0) - 1, 0] = levels_dBOut[levels_dBOut.GetLength(0) - 3, 0] + (float)(swMix.sw3trim.adjust * 0.5);
                levels_dBOut[levels_dBOut.GetLength(0) - 2, 0] = levels_dBOut[levels_dBOut.GetLength(0) - 3, 0] + (float)(swMix.sw2trim.adjust * 0.5);
                levels_dBOut[levels_dBOut.GetLength(0) - 3, 0] = levels_dBOut[levels_dBOut.GetLength(0) - 3, 0] + (float)(swMix.sw1trim.adjust * 0.5);
                levels_dBAdjustedForMaxDecIllegal = levels_dBOut;
            }
            else
            {
                levels_dBAdjustedForMaxDecIllegal = levels_dB_in;
            }

            int i = 0;
            // Casting the working array throws unless the input is a float[,]. The target arrays
            // need a slot for every row, appended ones included.
            for (; i < ((float[,])levels_dBAdjustedForMaxDecIllegal).GetLength(0); i++)
            {
                // Clamp to plus or minus 12 dB: -15 becomes -12 and 7.5 stays 7.5. A NaN value
                // fails both comparisons and is stored as NaN.
                if (bHidden == true)
                {
                    if ( ((float[,])levels_dBAdjustedForMaxDecIllegal)[i, 0] < -12.0 )
                    {
                        this.TrimLevel_ON[i] = -12.0f;
                    }
                    else if ( ((float[,])levels_dBAdjustedForMaxDecIllegal)[i, 0] > 12.0 )
                    {
                        this.TrimLevel_ON[i] = 12.0f;
                    }
                    else
                    {
                        this.TrimLevel_ON[i] = ((float[,])levels_dBAdjustedForMaxDecIllegal)[i, 0];
                    }
                }
                else
                {
                    if (((float[,])levels_dBAdjustedForMaxDecIllegal)[i, 0] < -12.0)
                    {
                        this.TrimLevel_OFF[i] = -12.0f;
                    }
                    else if (((float[,])levels_dBAdjustedForMaxDecIllegal)[i, 0] > 12.0)
                    {
                        this.TrimLevel_OFF[i] = 12.0f;
                    }
                    else
                    {
                        this.TrimLevel_OFF[i] = ((float[,])levels_dBAdjustedForMaxDecIllegal)[i, 0];
                    }
                }
            }

            return bHidden;
        }


        /// <summary>
        /// The capability queries return fixed answers; of these, only transfer filtering is
        /// reported as unsupported.
        /// </summary>
        public bool SupportsCrossovers()
        {
            return true;
        }

        public bool SupportsDisableMultEQ()
        {
            return true;
        }

        public bool SupportsEnableMultEQ()
        {
            return true;
        }

        public bool SupportsSeparateTrims()
        {
            return true;
        }

        public bool SupportsTransferFilter()
        {
            return false;   // THIS CLASS USES RECOMMENDED PATH, SEE IMultEQDevice docs
        }

        public void TransferFilter(FIRFilter filter, int channel, bool lastChannel)
        {

        }
        #endregion
        #endregion

        #region interface 追加/拡張関数
        /// <summary>
        /// 設定値をシリアル送信する。
        ///    管理番号：LANTENO_005XX_SERIALIZE
        /// </summary>
        /// <param name="blValid">
        /// 　1=有効</br>
        /// 　0=無効</br>
        /// </param>
        private eRESULT CommitParameters(bool blValid)
        {
            eRESULT res;
                     byte [] uP_cmd_tx   = new byte[1];
                                              byte [] ucSub_code   = new byte[1];

            #region シリアル番号を取得する
            byte [] devSerialNo;                                                    // デバイスのシリアル番号
            // Command code 0x52 with sub code 0x33 when blValid is true and 0x32 when it is false.
            // BinaryCommandSet turns the pair into the frame that is sent, which devSerialNo
            // holds.
            uP_cmd_tx[0] = 0x52;

            if (blValid == true)
            {
                ucSub_code[0] = 0x33;
            }
            else
            {
                ucSub_code[0] = 0x32;
            }
            devSerialNo = BinaryCommandSet(uP_cmd_tx, ucSub_code);               // コマンド群を生成する
            #endregion


            #region リトライ処理
            // Sends up to three times. A non-OK result from BinaryTxRx ends the loop at once,
            // without a retry. An OK result whose first three reply bytes are 0xAA, 0x41, 0x01
            // counts as acknowledged and also ends it; any other reply uses up one try. Example:
            // three replies starting 0xAA 0x41 0x00 leave num at 3.
            int num = 0;
            do
            {
                res = this.btrx.BinaryTxRx(this.ComNum, BPSSPEED115200, devSerialNo, SENDTO2000MS, 1);
                if (res != eRESULT.OK)
                {
                    break;
                }
                else
                {
                    if ((this.btrx.binaryRecvData[0] == 0xAA) &&
                        (this.btrx.binaryRecvData[1] == 0x41) &&
                        (this.btrx.binaryRecvData[2] == 0x01))
                    {
                        break;
                    }
                    num++;
                }
            } while (num < 3);
            #endregion
                    
            // Three unacknowledged replies give RETRY_OVER. Otherwise res is returned as is: OK on
            // acknowledgement, or the transport result that stopped the loop.
            if (num >= 3)        return eRESULT.RETRY_OVER;

            if (res == eRESULT.PORTOPEN_ERROR)          return res;
            if (res == eRESULT.TO_ERROR)                return res;

            return res;
        }


        /// <summary>
        /// Rebuilds the six SpConfig bytes from detectionResult and SpTypes, then sends command
        /// 0x52 with sub code 0x2d. The send uses the same three-try acknowledgement loop as
        /// CommitParameters. The result is OK, RETRY_OVER or the transport result from BinaryTxRx.
        /// </summary>
        public eRESULT StoreSPInfo()
        {
            #region 1. 内部値を外部受理仕様に変換する。
            // need to make MultEQ labels which have setting value.
            this.SpConfig1 = 0x00;
            this.SpConfig2 = 0x00;
            this.SpConfig3 = 0x00;
            this.SpConfig4 = 0x00;
            this.SpConfig5 = 0x00;
            this.SpConfig6 = 0x00;

            // Channels use pairs of bits. The lower bit of a pair (0x01, 0x04, 0x10, 0x40) means
            // present and comes from a nonzero detectionResult slot. Where used, the next bit up
            // (0x02, 0x08, 0x20, 0x80), set further down, means LARGE. Every byte was zeroed just
            // above, so only bits that apply to this call end up set.
            if (this.detectionResult[0] != 0) this.SpConfig1 |= 0x01;
            if (this.detectionResult[1] != 0) this.SpConfig1 |= 0x04;
            if (this.detectionResult[SPK_TBL_SL] != 0) this.SpConfig1 |= 0x10;
            if (this.detectionResult[13] != 0) this.SpConfig2 |= 0x01;
            if (this.detectionResult[8] != 0) this.SpConfig2 |= 0x04;
            if (this.detectionResult[7] != 0) this.SpConfig2 |= 0x10;
            if (this.detectionResult[SPK_TBL_TML] != 0) this.SpConfig3 |= 0x01;
            if (this.detectionResult[NumForCalc(SPK_TBL_SHL)] != 0) this.SpConfig3 |= 0x04;
            if (this.detectionResult[SPK_TBL_SLA] != 0) this.SpConfig4 |= 0x01;
            if (this.detectionResult[SPK_TBL_SBL] != 0) this.SpConfig4 |= 0x04;
            if (this.detectionResult[9] != 0) this.SpConfig4 |= 0x10;
            if (this.detectionResult[SPK_TBL_TMR] != 0) this.SpConfig4 |= 0x40;
            if (this.detectionResult[SPK_TBL_BDEL] != 0) this.SpConfig5 |= 0x01;
            // When this slot is nonzero, SpConfig5 gets 0x10 if BackDolbyFlg is 1 and 0x04
            // otherwise. The self-assignments leave the byte unchanged, and both blocks test the
            // same slot, so exactly one of the two bits comes from it.
            if (this.detectionResult[NumForCalc(SPK_TBL_SDER)] != 0)
            {
                if (this.BackDolbyFlg == 1)
                {
                    this.SpConfig5 = SpConfig5;    /// １回目
                }
                else
                {
                    this.SpConfig5 |= 0x04;    /// ２回目
                }
            }
            if (this.detectionResult[NumForCalc(SPK_TBL_SDER)] != 0)
            {
                if (this.BackDolbyFlg == 1)
                {
                    this.SpConfig5 |= 0x10;    /// １回目
                }
                else
                {
                    this.SpConfig5 = SpConfig5;    /// ２回目
                }
            }
            if (this.detectionResult[SPK_TBL_BDER] != 0) this.SpConfig5 |= 0x40;
            if (this.detectionResult[SPK_TBL_TRL] != 0) this.SpConfig6 |= 0x01;
            if (this.detectionResult[SPK_TBL_SHR] != 0) this.SpConfig6 |= 0x04;

            // Re-indexes SpTypes from the device's channel order into a 38-slot table through
            // GetInternalChannel and NumForCalc, so the size checks below can go by slot. Slots no
            // channel maps to keep the enum's default value. Crossovers of 40 or more were already
            // forced to small in SpTypes, so such a speaker gets its present bit but not its LARGE
            // bit.
            VSpeakerType[] speakerTypes = new VSpeakerType[38];
            for (int i = 0; i < m_deviceCapabilities.channelInfos.Length; ++i)
            {
                speakerTypes[NumForCalc(GetInternalChannel(i))] = SpTypes[i];
            }

            if (speakerTypes[0] == VSpeakerType.SPEAKER_LARGE) this.SpConfig1 |= 0x02;
            if (speakerTypes[1] == VSpeakerType.SPEAKER_LARGE) this.SpConfig1 |= 0x08;
            if (speakerTypes[SPK_TBL_SL] == VSpeakerType.SPEAKER_LARGE) this.SpConfig1 |= 0x20;
            if (speakerTypes[8] == VSpeakerType.SPEAKER_LARGE) this.SpConfig2 |= 0x08;
            if (speakerTypes[SPK_TBL_TML] == VSpeakerType.SPEAKER_LARGE) this.SpConfig3 |= 0x02;
            if (speakerTypes[NumForCalc(SPK_TBL_SHL)] == VSpeakerType.SPEAKER_LARGE) this.SpConfig3 |= 0x08;
            if (speakerTypes[SPK_TBL_SLA] == VSpeakerType.SPEAKER_LARGE) this.SpConfig4 |= 0x02;
            if (speakerTypes[SPK_TBL_SBL] == VSpeakerType.SPEAKER_LARGE) this.SpConfig4 |= 0x08;
            if (speakerTypes[9] == VSpeakerType.SPEAKER_LARGE) this.SpConfig4 |= 0x20;
            if (speakerTypes[SPK_TBL_TMR] == VSpeakerType.SPEAKER_LARGE) this.SpConfig4 |= 0x80;
            if (speakerTypes[SPK_TBL_BDEL] == VSpeakerType.SPEAKER_LARGE) this.SpConfig5 |= 0x02;
            if (speakerTypes[SPK_TBL_SDER] == VSpeakerType.SPEAKER_LARGE) this.SpConfig5 |= 0x08;
            if (speakerTypes[SPK_TBL_SDER] == VSpeakerType.SPEAKER_LARGE) this.SpConfig5 |= 0x20;
            if (speakerTypes[SPK_TBL_BDER] == VSpeakerType.SPEAKER_LARGE) this.SpConfig5 |= 0x80;
            if (speakerTypes[SPK_TBL_TRL] == VSpeakerType.SPEAKER_LARGE) this.SpConfig6 |= 0x02;
            if (speakerTypes[SPK_TBL_SHR] == VSpeakerType.SPEAKER_LARGE) this.SpConfig6 |= 0x08;
            #endregion


            #region シリアル番号を取得する
            byte[] devSerialNo;                                                          // デバイスのシリアル番号
            byte [] ucCode;
            byte [] ucSub_code;                         // 制御コードデータの書き込み


            ucCode     = new byte[1];
            ucSub_code = new byte[1];

            // Sub code 0x2d; all the SpConfig bytes are set before this frame is built and sent.
            ucCode[0] = 0x52;
            ucSub_code[0] = 0x2d;
            devSerialNo = BinaryCommandSet(ucCode, ucSub_code);               // コマンド群を生成する
            #endregion


            #region リトライ処理
            // The retry loop and outcome rules are the same as in CommitParameters.
            int num = 0;
            eRESULT res;
            do
            {
                res = this.btrx.BinaryTxRx(this.ComNum, BPSSPEED115200, devSerialNo, SENDTO2000MS, 1);
                if (res != eRESULT.OK)
                {
                    break;
                }
                else
                {
                    if ((this.btrx.binaryRecvData[0] == 0xAA) &&
                        (this.btrx.binaryRecvData[1] == 0x41) &&
                        (this.btrx.binaryRecvData[2] == 0x01))
                    {
                        break;
                    }
                    num++;
                }
            } while (num < 3);
            #endregion


            if (num >= 3) return eRESULT.RETRY_OVER;

            if (res == eRESULT.PORTOPEN_ERROR) return res;
            if (res == eRESULT.TO_ERROR) return res;

            return res;
        }


        /// <summary>
        /// Chooses EQ display tables by Type, then sends command 0x52 with Type as its sub code.
        /// 0x29 and 0x2a send once per channel, SPK_TBL_LFE_SW times; 0x2b and 0x2c send once. Any
        /// other Type only updates the 9-band table, sends nothing and returns OK.
        /// </summary>
        public eRESULT StoreEQDisplay(byte Type)
        {
            // 0x29 and 0x2a pair opposite tables. 0x29 uses EQ_Display_Arr1 with
            // EQ_Display_Arr2_9BAND, and 0x2a uses EQ_Display_Arr2 with EQ_Display_Arr1_9BAND.
            // Every other Type leaves EQ_Display_Arr as it was and selects EQ_Display_Arr1_9BAND.
            if (Type == 0x29)
            {
                this.EQ_Display_Arr = EQ_Display_Arr1;
                this.EQ_Display_Arr_9BAND = EQ_Display_Arr2_9BAND; 
            }
            else if (Type == 0x2a)
            {
                this.EQ_Display_Arr = EQ_Display_Arr2;
                this.EQ_Display_Arr_9BAND = EQ_Display_Arr1_9BAND; 
            }
            else if (Type == 0x2b || Type == 0x2c)
            {
                this.EQ_Display_Arr_9BAND = EQ_Display_Arr1_9BAND; 
            }
            else 
            {
                  this.EQ_Display_Arr_9BAND = EQ_Display_Arr1_9BAND; 
            }

            #region SEND PROC.
            if (Type == 0x29 || Type == 0x2a)
            {
                // StoreEqChannel starts at 0 and goes up by one after each acknowledged send, so
                // after a failure it holds the number of channels already sent. The frame is
                // rebuilt on every pass, after StoreEqChannel has advanced.
                StoreEqChannel = 0;

                for (int i = 0; i < SPK_TBL_LFE_SW; i++)
                {
                    /// EQ 表示用
                    byte[] ucCode1     = new byte[1];
                    byte[] ucSub_code1 = new byte[1];
                    byte[] devSerialNo1;
                    ucCode1[0] = 0x52;
                    ucSub_code1[0] = Type;

                    devSerialNo1 = BinaryCommandSet(ucCode1, ucSub_code1);

                    #region リトライ処理
                    // Same three-try loop as in CommitParameters. A failure on any channel returns
                    // at once and skips the remaining channels.
                    int num = 0;
                    eRESULT res;
                    do
                    {
                        res = btrx.BinaryTxRx(ComNum, BPSSPEED115200, devSerialNo1, SENDTO2000MS, 1);
                        if (res != eRESULT.OK)
                        {
                            break;
                        }
                        else
                        {
                            if ((btrx.binaryRecvData[0] == 0xAA) &&
                                (btrx.binaryRecvData[1] == 0x41) &&
                                (btrx.binaryRecvData[2] == 0x01))
                            {
                                break;
                            }
                            num++;
                        }
                    } while (num < 3);
                    #endregion


                    if (num >= 3) return eRESULT.RETRY_OVER;

                    if (res == eRESULT.PORTOPEN_ERROR) return res;
                    if (res == eRESULT.TO_ERROR)       return res;
                    // Catches any other non-OK result, so the channel counter advances only after
                    // an acknowledged send.
                    if (res != eRESULT.OK)             return res;

                    StoreEqChannel = StoreEqChannel + 1;
                }
            }
            else if (Type == 0x2b || Type == 0x2c)
            {
                /// EQ 表示用
                byte[] ucCode1 = new byte[1];
                byte[] ucSub_code1 = new byte[1];
                byte[] devSerialNo1;
                ucCode1[0] = 0x52;
                ucSub_code1[0] = Type;

                // A single send for 0x2b and 0x2c; StoreEqChannel is left as it was.
                devSerialNo1 = BinaryCommandSet(ucCode1, ucSub_code1);

                #region リトライ処理
                int num = 0;
                eRESULT res;
                do
                {
                    res = btrx.BinaryTxRx(ComNum, BPSSPEED115200, devSerialNo1, SENDTO2000MS, 1);
                    if (res != eRESULT.OK)
                    {
                        break;
                    }
                    else
                    {
                        if ((btrx.binaryRecvData[0] == 0xAA) &&
                            (btrx.binaryRecvData[1] == 0x41) &&
                            (btrx.binaryRecvData[2] == 0x01))
                        {
                            break;
                        }
                        num++;
                    }
                } while (num < 3);
                #endregion

                if (num >= 3) return eRESULT.RETRY_OVER;

                if (res == eRESULT.PORTOPEN_ERROR) return res;
                if (res == eRESULT.TO_ERROR) return res;
                if (res != eRESULT.OK) return res;
            }
            #endregion

            // Reached after every send has succeeded, or straight away for a Type outside 0x29 to
            // 0x2c.
            return eRESULT.OK;
        }
        #endregion
    }
}
