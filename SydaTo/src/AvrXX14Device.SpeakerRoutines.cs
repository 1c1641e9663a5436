/*
 * Keeps a table of channel locations in line with a set of speaker flags after one channel
 * changes, with one handler for each layout combination named in its method name. Each handler
 * switches on the changed channel index ch and reads the flags in f. It then either rewrites slots
 * of locations in place, by copying a block from unusedClearArray or by setting one slot to a
 * fixed ChannelLocation, or it leaves the table as it is. Every listed case sets ret.SatChanged:
 * true after a write and false when no flag pattern matches. Channels a handler does not list go
 * to isSwChanged, which receives the channel, either 9 or SPK_TBL_SLA, the flags and ret. The
 * writes need locations to have at least nine entries and unusedClearArray at least six, or
 * Array.Copy throws.
 */
using SydaTo;
using Lanteno.MultEQ4;
using System;

namespace SydaTo
{
    public partial class AvrXX14Device : Lanteno.MultEQ4.LantenoMic, Lanteno.MultEQ4.IMultEQDevice, Lanteno.MultEQ4.IALResponseMeasurement, Lanteno.MultEQ4.IALMeasurement
    {
        /// <summary>
        /// Handles channels 3 to 8 for the B and W combination. Slots 3-4 follow the SRA/SLA pair,
        /// slots 5-6 follow SBR/SBL and slots 7-8 follow WR/WL. Flags are compared with exactly 1
        /// and 0, so a pair whose two values are equal matches none of the one-sided branches.
        /// </summary>
        private void _5_1_B_W_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            // Each case ends in one of two ways: a write followed by SatChanged true, or an early
            // return with SatChanged false and locations untouched.
            switch (ch)
            {
                // Channel 3: SRA at 1 with SLA at 0 clears slots 3 through 8 by copying six
                // entries from unusedClearArray. SRA at 0 with SLA at 1 writes RIGHT_SURROUND into
                // slot 4 only. For example, SRA=0 and SLA=1 change slot 4 and leave slots 3 and
                // 5-8 as they were.
                case 3:
                    if (f.SRA == 1 && f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 3, 6);
                    else if (f.SRA == 0 && f.SLA == 1)
                        locations[4] = ChannelLocation.RIGHT_SURROUND;
                    else
                    {
                        // SRA and SLA are equal here (both 0, both 1, or values other than 0 and
                        // 1). The handler returns at once, so nothing in locations changes.
                        ret.SatChanged = false;
                        return;
                    }
                    // Reached only after one of the writes above, so SatChanged true always means
                    // this call changed locations.
                    ret.SatChanged = true;
                    break;
                // Channel 4 mirrors channel 3, but its clear branch is wider. With SRA at 0, any
                // one of SLA, SBL, SBR, WL or WR at 1 clears slots 3-8. Example: SRA=0, SLA=0,
                // WR=1 still clears all six slots, while SRA=1, SLA=0 only writes LEFT_SURROUND
                // into slot 3.
                case 4:
                    if (f.SRA == 1 && f.SLA == 0)
                        locations[3] = ChannelLocation.LEFT_SURROUND;
                    else if (f.SRA == 0 && (f.SLA == 1 ||
                                                f.SBL == 1 || f.SBR == 1 ||
                                                f.WL == 1 || f.WR == 1))
                        Array.Copy(unusedClearArray, 0, locations, 3, 6);
                    else
                    {
                        // SRA at 1 with SLA at 1, or SRA at 0 with all listed flags off, lands
                        // here and leaves the table unchanged.
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 5: if either SRA or SLA is 0, slots 5-6 are cleared whatever the back
                // flags hold. Only when neither is 0 does SBR=1 with SBL=0 set slot 6 to
                // POSITION_UNUSED.
                case 5:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.SBR == 1 && f.SBL == 0)
                        locations[6] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 6 uses the same gate and clears the same slots as channel 5. On SBR=1
                // with SBL=0, however, it writes LEFT_BACK into slot 5. SBL=1 with SBR=0 matches
                // nothing and returns with SatChanged false.
                case 6:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.SBR == 1 && f.SBL == 0)
                        locations[5] = ChannelLocation.LEFT_BACK;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 7: the same SRA/SLA gate clears slots 7-8. Otherwise the WR/WL pair
                // decides slot 8: WR alone gives POSITION_UNUSED and WL alone gives FWR.
                case 7:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 7, 2);
                    else if (f.WR == 1 && f.WL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.WR == 0 && f.WL == 1)
                        locations[8] = ChannelLocation.FWR;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 8 uses the same gate but writes slot 7: WR alone gives FWL and WL alone
                // gives POSITION_UNUSED.
                case 8:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 7, 2);
                    else if (f.WR == 1 && f.WL == 0)
                        locations[7] = ChannelLocation.FWL;
                    else if (f.WR == 0 && f.WL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channels outside 3-8 leave locations alone in this handler. They depend on
                // isSwChanged, called with 9 as its second argument, to fill in ret.
                default:
                    isSwChanged(ch, 9, f, ref ret); break;
            }
        }

        /// <summary>
        /// Follows the B_W handler for channels 3 to 6. Slots 7-8 are instead driven by a chain of
        /// flag pairs from FHL/FHR to SHL/SHR, and channel 4's clear test covers those pairs as
        /// well.
        /// </summary>
        private void _5_1_B_H1_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            switch (ch)
            {
                case 3:
                    if (f.SRA == 1 && f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 3, 6);
                    else if (f.SRA == 0 && f.SLA == 1)
                        locations[4] = ChannelLocation.RIGHT_SURROUND;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // With SRA at 0, the six slots 3-8 are cleared if SLA is 1, if either SBL or SBR
                // is 1, or if any flag of the listed pairs from FHL/FHR through SHL/SHR is 1. WL
                // and WR are not read in this handler.
                case 4:
                    if (f.SRA == 1 && f.SLA == 0)
                        locations[3] = ChannelLocation.LEFT_SURROUND;
                    else if (f.SRA == 0 && (f.SLA == 1 ||
                                                f.SBL == 1 || f.SBR == 1 ||
                                                f.FHL == 1 || f.FHR == 1 ||
                                                f.TFL == 1 || f.TFR == 1 ||
                                                f.TML == 1 || f.TMR == 1 ||
                                                f.TRL == 1 || f.TRR == 1 ||
                                                f.RHL == 1 || f.RHR == 1 ||
                                                f.FDEL == 1 || f.FDER == 1 ||
                                                f.SDEL == 1 || f.SDER == 1 ||
                                                f.BDEL == 1 || f.BDER == 1 ||
                                                f.SHL == 1 || f.SHR == 1))
                        Array.Copy(unusedClearArray, 0, locations, 3, 6);
                    else
                    {
                        // Reached when SRA and SLA are both 1, or when SRA is 0 and every listed
                        // flag is off.
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                case 5:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.SBR == 1 && f.SBL == 0)
                        locations[6] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                case 6:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.SBR == 1 && f.SBL == 0)
                        locations[5] = ChannelLocation.LEFT_BACK;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Slot 8 is decided by the first flag pair whose two sides differ, checked in the
                // order FH, TF, TM, TR, RH, FDE, SDE, BDE, SH. The right side alone gives
                // POSITION_UNUSED. The left side alone gives the matching right-side location, and
                // for the BDE pair that location is SBDER. Example: FHR=1, FHL=1, TFR=0, TFL=1
                // skips FH because its sides are equal and writes TFR into slot 8.
                case 7:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 7, 2);
                    else if (f.FHR == 1 && f.FHL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.FHR == 0 && f.FHL == 1)
                        locations[8] = ChannelLocation.FHR;
                    else if (f.TFR == 1 && f.TFL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TFR == 0 && f.TFL == 1)
                        locations[8] = ChannelLocation.TFR;
                    else if (f.TMR == 1 && f.TML == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TMR == 0 && f.TML == 1)
                        locations[8] = ChannelLocation.TMR;
                    else if (f.TRR == 1 && f.TRL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TRR == 0 && f.TRL == 1)
                        locations[8] = ChannelLocation.TRR;
                    else if (f.RHR == 1 && f.RHL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.RHR == 0 && f.RHL == 1)
                        locations[8] = ChannelLocation.RHR;
                    else if (f.FDER == 1 && f.FDEL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.FDER == 0 && f.FDEL == 1)
                        locations[8] = ChannelLocation.FDER;
                    else if (f.SDER == 1 && f.SDEL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.SDER == 0 && f.SDEL == 1)
                        locations[8] = ChannelLocation.SDER;
                    else if (f.BDER == 1 && f.BDEL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.BDER == 0 && f.BDEL == 1)
                        locations[8] = ChannelLocation.SBDER;
                    else if (f.SHR == 1 && f.SHL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.SHR == 0 && f.SHL == 1)
                        locations[8] = ChannelLocation.SHR;
                    else
                    {
                        // Every pair in the chain was balanced (both sides 0 or both 1), so no
                        // slot is written.
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 8 walks the same pairs in the same order but writes slot 7 the other way
                // round. The right side alone gives the matching left-side location (SBDEL for
                // BDE), and the left side alone gives POSITION_UNUSED. Example: with the FH and TF
                // pairs balanced, TMR=1 and TML=0 write TML into slot 7.
                case 8:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 7, 2);
                    else if (f.FHR == 1 && f.FHL == 0)
                        locations[7] = ChannelLocation.FHL;
                    else if (f.FHR == 0 && f.FHL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TFR == 1 && f.TFL == 0)
                        locations[7] = ChannelLocation.TFL;
                    else if (f.TFR == 0 && f.TFL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TMR == 1 && f.TML == 0)
                        locations[7] = ChannelLocation.TML;
                    else if (f.TMR == 0 && f.TML == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TRR == 1 && f.TRL == 0)
                        locations[7] = ChannelLocation.TRL;
                    else if (f.TRR == 0 && f.TRL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.RHR == 1 && f.RHL == 0)
                        locations[7] = ChannelLocation.RHL;
                    else if (f.RHR == 0 && f.RHL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.FDER == 1 && f.FDEL == 0)
                        locations[7] = ChannelLocation.FDEL;
                    else if (f.FDER == 0 && f.FDEL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.SDER == 1 && f.SDEL == 0)
                        locations[7] = ChannelLocation.SDEL;
                    else if (f.SDER == 0 && f.SDEL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.BDER == 1 && f.BDEL == 0)
                        locations[7] = ChannelLocation.SBDEL;
                    else if (f.BDER == 0 && f.BDEL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.SHR == 1 && f.SHL == 0)
                        locations[7] = ChannelLocation.SHL;
                    else if (f.SHR == 0 && f.SHL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // As in the B_W handler, channels outside 3-8 go to isSwChanged with 9.
                default:
                    isSwChanged(ch, 9, f, ref ret); break;
            }
        }

        /// <summary>
        /// Public handler for the W and H1 combination. Slots 3-4 work as in the handlers above.
        /// Slots 5-6 follow WR/WL, and slots 7-8 follow the FH-to-SH pair chain. Channel 4's clear
        /// test covers both the chain pairs and WL/WR, but not SBL or SBR.
        /// </summary>
        public void _5_1_W_H1_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            switch (ch)
            {
                case 3:
                    if (f.SRA == 1 && f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 3, 6);
                    else if (f.SRA == 0 && f.SLA == 1)
                        locations[4] = ChannelLocation.RIGHT_SURROUND;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 4: with SRA at 0, any listed flag at 1 clears slots 3-8. For example,
                // SRA=0 and WL=1 clears them even if every chain pair is off.
                case 4:
                    if (f.SRA == 1 && f.SLA == 0)
                        locations[3] = ChannelLocation.LEFT_SURROUND;
                    else if (f.SRA == 0 && (f.SLA == 1 ||
                                                f.FHL == 1 || f.FHR == 1 ||
                                                f.TFL == 1 || f.TFR == 1 ||
                                                f.TML == 1 || f.TMR == 1 ||
                                                f.TRL == 1 || f.TRR == 1 ||
                                                f.RHL == 1 || f.RHR == 1 ||
                                                f.FDEL == 1 || f.FDER == 1 ||
                                                f.SDEL == 1 || f.SDER == 1 ||
                                                f.BDEL == 1 || f.BDER == 1 ||
                                                f.SHL == 1 || f.SHR == 1 ||
                                                f.WL == 1 || f.WR == 1))
                        Array.Copy(unusedClearArray, 0, locations, 3, 6);
                    else
                    {
                        // Reached when SRA and SLA are both 1, or when SRA is 0 and every listed
                        // flag is off.
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // The cases appear as 7, 8, 5, 6, but a switch selects by value, so this order has
                // no effect. Channel 7 sets slot 8 from the same pair chain, in the same order, as
                // the B_H1 handler.
                case 7:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 7, 2);
                    else if (f.FHR == 1 && f.FHL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.FHR == 0 && f.FHL == 1)
                        locations[8] = ChannelLocation.FHR;
                    else if (f.TFR == 1 && f.TFL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TFR == 0 && f.TFL == 1)
                        locations[8] = ChannelLocation.TFR;
                    else if (f.TMR == 1 && f.TML == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TMR == 0 && f.TML == 1)
                        locations[8] = ChannelLocation.TMR;
                    else if (f.TRR == 1 && f.TRL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TRR == 0 && f.TRL == 1)
                        locations[8] = ChannelLocation.TRR;
                    else if (f.RHR == 1 && f.RHL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.RHR == 0 && f.RHL == 1)
                        locations[8] = ChannelLocation.RHR;
                    else if (f.FDER == 1 && f.FDEL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.FDER == 0 && f.FDEL == 1)
                        locations[8] = ChannelLocation.FDER;
                    else if (f.SDER == 1 && f.SDEL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.SDER == 0 && f.SDEL == 1)
                        locations[8] = ChannelLocation.SDER;
                    else if (f.BDER == 1 && f.BDEL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.BDER == 0 && f.BDEL == 1)
                        locations[8] = ChannelLocation.SBDER;
                    else if (f.SHR == 1 && f.SHL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.SHR == 0 && f.SHL == 1)
                        locations[8] = ChannelLocation.SHR;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 8 reads the same chain to set slot 7, with the right-only side giving
                // the left-side location and the left-only side giving POSITION_UNUSED.
                case 8:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 7, 2);
                    else if (f.FHR == 1 && f.FHL == 0)
                        locations[7] = ChannelLocation.FHL;
                    else if (f.FHR == 0 && f.FHL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TFR == 1 && f.TFL == 0)
                        locations[7] = ChannelLocation.TFL;
                    else if (f.TFR == 0 && f.TFL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TMR == 1 && f.TML == 0)
                        locations[7] = ChannelLocation.TML;
                    else if (f.TMR == 0 && f.TML == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.TRR == 1 && f.TRL == 0)
                        locations[7] = ChannelLocation.TRL;
                    else if (f.TRR == 0 && f.TRL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.RHR == 1 && f.RHL == 0)
                        locations[7] = ChannelLocation.RHL;
                    else if (f.RHR == 0 && f.RHL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.FDER == 1 && f.FDEL == 0)
                        locations[7] = ChannelLocation.FDEL;
                    else if (f.FDER == 0 && f.FDEL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.SDER == 1 && f.SDEL == 0)
                        locations[7] = ChannelLocation.SDEL;
                    else if (f.SDER == 0 && f.SDEL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.BDER == 1 && f.BDEL == 0)
                        locations[7] = ChannelLocation.SBDEL;
                    else if (f.BDER == 0 && f.BDEL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else if (f.SHR == 1 && f.SHL == 0)
                        locations[7] = ChannelLocation.SHL;
                    else if (f.SHR == 0 && f.SHL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 5 in this combination puts WR/WL onto slot 6 instead of the back pair.
                // After the SRA/SLA gate that clears slots 5-6, WR alone gives POSITION_UNUSED and
                // WL alone gives FWR.
                case 5:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.WR == 1 && f.WL == 0)
                        locations[6] = ChannelLocation.POSITION_UNUSED;
                    else if (f.WR == 0 && f.WL == 1)
                        locations[6] = ChannelLocation.FWR;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 6 writes slot 5: WR alone gives FWL and WL alone gives POSITION_UNUSED.
                // Equal WR/WL values return with SatChanged false.
                case 6:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.WR == 1 && f.WL == 0)
                        locations[5] = ChannelLocation.FWL;
                    else if (f.WR == 0 && f.WL == 1)
                        locations[5] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channels 0-2 and anything above 8 go to isSwChanged with 9.
                default:
                    isSwChanged(ch, 9, f, ref ret); break;
            }
        }

        /// <summary>
        /// Does no work of its own. Every channel, including 3-8, goes straight to isSwChanged with
        /// 9, so loc is never read or written here and SatChanged comes only from that call.
        /// </summary>
        public void _5_1_H1_H2_Changed(int ch, ref ChannelLocation[] loc, SpkChkFlg f, ref SpkResult ret)
        {
            isSwChanged(ch, 9, f, ref ret);
        }


        /// <summary>
        /// Lists only channels 5-8: slots 5-6 follow SBR/SBL and slots 7-8 follow WR/WL, as in the
        /// B_W handler. Channels 3 and 4 have no case, so they go to isSwChanged along with all
        /// other channels, and that call passes SPK_TBL_SLA instead of 9.
        /// </summary>
        private void _5_1_B_W_H1_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            switch (ch)
            {
                // Channel 5: SRA or SLA at 0 clears slots 5-6. Otherwise SBR alone sets slot 6 to
                // POSITION_UNUSED.
                case 5:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.SBR == 1 && f.SBL == 0)
                        locations[6] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                case 6:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.SBR == 1 && f.SBL == 0)
                        locations[5] = ChannelLocation.LEFT_BACK;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channels 7 and 8 apply the WR/WL mapping of the B_W handler; no height pairs are
                // checked here.
                case 7:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 7, 2);
                    else if (f.WR == 1 && f.WL == 0)
                        locations[8] = ChannelLocation.POSITION_UNUSED;
                    else if (f.WR == 0 && f.WL == 1)
                        locations[8] = ChannelLocation.FWR;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                case 8:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 7, 2);
                    else if (f.WR == 1 && f.WL == 0)
                        locations[7] = ChannelLocation.FWL;
                    else if (f.WR == 0 && f.WL == 1)
                        locations[7] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Every channel other than 5-8 ends here, including 3 and 4. SatChanged is then
                // whatever isSwChanged leaves in ret.
                default:
                    isSwChanged(ch, SPK_TBL_SLA, f, ref ret); break;
            }
        }

        /// <summary>
        /// Lists only channels 5 and 6, driven by the back pair under the SRA/SLA gate. Channels 7
        /// and 8 have no case, so this handler never rewrites slots 7-8 itself.
        /// </summary>
        private void _5_1_B_H1_H2_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            switch (ch)
            {
                case 5:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.SBR == 1 && f.SBL == 0)
                        locations[6] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                case 6:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.SBR == 1 && f.SBL == 0)
                        locations[5] = ChannelLocation.LEFT_BACK;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channels 3, 4, 7, 8 and all others go to isSwChanged with SPK_TBL_SLA.
                default:
                    isSwChanged(ch, SPK_TBL_SLA, f, ref ret); break;
            }
        }

        /// <summary>
        /// Lists only channels 5 and 6 and maps WR/WL onto slots 5-6 as the W_H1 handler does.
        /// Every other channel goes to isSwChanged with SPK_TBL_SLA.
        /// </summary>
        private void _5_1_W_H1_H2_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            switch (ch)
            {
                // Example: SRA=1, SLA=1, WR=0, WL=1 passes the gate and writes FWR into slot 6.
                // SLA=0 alone would clear slots 5-6 instead.
                case 5:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.WR == 1 && f.WL == 0)
                        locations[6] = ChannelLocation.POSITION_UNUSED;
                    else if (f.WR == 0 && f.WL == 1)
                        locations[6] = ChannelLocation.FWR;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channel 6 writes slot 5: WR alone gives FWL and WL alone gives POSITION_UNUSED.
                case 6:
                    if (f.SRA == 0 || f.SLA == 0)
                        Array.Copy(unusedClearArray, 0, locations, 5, 2);
                    else if (f.WR == 1 && f.WL == 0)
                        locations[5] = ChannelLocation.FWL;
                    else if (f.WR == 0 && f.WL == 1)
                        locations[5] = ChannelLocation.POSITION_UNUSED;
                    else
                    {
                        ret.SatChanged = false;
                        return;
                    }
                    ret.SatChanged = true;
                    break;
                // Channels other than 5 and 6 pass SPK_TBL_SLA, like the other handlers whose
                // names include H2 and also list channels.
                default:
                    isSwChanged(ch, SPK_TBL_SLA, f, ref ret); break;
            }
        }
    }
}
