/*
 * Handles a change at one channel slot for the larger layouts. Each handler tries the
 * surround-back pair, then the front-wide pair, and passes the slot to isSwChanged only when
 * neither pair owns it. The pair helpers return false for slots outside their pair, so the next
 * check runs. When a helper owns the slot, it may rewrite entries of locations (both slots are
 * reset by copying the first two entries of unusedClearArray) and it sets ret.SatChanged.
 */
using System;
using Lanteno.MultEQ4;

namespace SydaTo
{
    /// <summary>
    /// The layout handlers of SpkChangeTbl for the layouts with two height pairs, top surround,
    /// rear or surround heights. Each handles its surround-back and front-wide pairs as the
    /// smaller layouts do (_5_1_B_H1_H2_Changed, _5_1_W_H1_H2_Changed, _5_1_B_W_H1_Changed), at
    /// the slots of its _spk enum, and hands every other slot to isSwChanged with its first
    /// subwoofer slot.
    /// </summary>
    public partial class AvrXX14Device
    {
        /// <summary>
        /// The surround-back pair at slots first and first + 1; false when ch is not one of them.
        /// </summary>
        private bool BackPairChanged(int ch, int first, ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            if (ch != first && ch != first + 1)
            {
                return false;
            }
            // If either SRA or SLA is 0, both back slots are cleared. With SBR = 1 and SBL = 0, a
            // change at first marks first + 1 unused, and a change at first + 1 sets first to
            // LEFT_BACK. Any other flag combination leaves locations unchanged.
            if (f.SRA == 0 || f.SLA == 0)
                Array.Copy(unusedClearArray, 0, locations, first, 2);
            else if (f.SBR == 1 && f.SBL == 0 && ch == first)
                locations[first + 1] = ChannelLocation.POSITION_UNUSED;
            else if (f.SBR == 1 && f.SBL == 0)
                locations[first] = ChannelLocation.LEFT_BACK;
            else
            {
                // This still returns true, so the caller treats the slot as handled and does not
                // pass it on to isSwChanged.
                ret.SatChanged = false;
                return true;
            }
            ret.SatChanged = true;
            return true;
        }

        /// <summary>
        /// The front-wide pair at slots first and first + 1; false when ch is not one of them.
        /// </summary>
        private bool WidePairChanged(int ch, int first, ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            if (ch != first && ch != first + 1)
            {
                return false;
            }
            // partner is the other slot of the pair, for example ch = first + 1 gives partner =
            // first.
            int partner = ch == first ? first + 1 : first;
            // With WR = 1 and WL = 0, a change at first marks first + 1 unused, and one at first +
            // 1 sets first to FWL. With WR = 0 and WL = 1, a change at first sets first + 1 to
            // FWR, and one at first + 1 marks first unused. If SRA or SLA is 0, both slots are
            // cleared.
            if (f.SRA == 0 || f.SLA == 0)
                Array.Copy(unusedClearArray, 0, locations, first, 2);
            else if (f.WR == 1 && f.WL == 0)
                locations[partner] = ch == first ? ChannelLocation.POSITION_UNUSED : ChannelLocation.FWL;
            else if (f.WR == 0 && f.WL == 1)
                locations[partner] = ch == first ? ChannelLocation.FWR : ChannelLocation.POSITION_UNUSED;
            else
            {
                ret.SatChanged = false;
                return true;
            }
            ret.SatChanged = true;
            return true;
        }

        private void _5_1_B_W_H1_H2_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            // The && short-circuits, so WidePairChanged runs only when the back pair does not own
            // ch, and isSwChanged runs only when neither pair owns it.
            if (!BackPairChanged(ch, (int)_5_1_B_W_H1_H2_spk.SBL, locations, f, ref ret)
                && !WidePairChanged(ch, (int)_5_1_B_W_H1_H2_spk.WL, locations, f, ref ret))
                isSwChanged(ch, (int)_5_1_B_W_H1_H2_spk.SW1, f, ref ret);
        }

        private void _5_1_H1_H2_TS_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            // This layout has no back or wide pair here, so every slot goes straight to
            // isSwChanged.
            isSwChanged(ch, (int)_5_1_H1_H2_TS_spk.SW1, f, ref ret);
        }

        private void _5_1_B_H1_H2_TS_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            if (!BackPairChanged(ch, (int)_5_1_B_H1_H2_TS_spk.SBL, locations, f, ref ret))
                isSwChanged(ch, (int)_5_1_B_H1_H2_TS_spk.SW1, f, ref ret);
        }

        private void _5_1_B_W_H1_H2_TS_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            if (!BackPairChanged(ch, (int)_5_1_B_W_H1_H2_TS_spk.SBL, locations, f, ref ret)
                && !WidePairChanged(ch, (int)_5_1_B_W_H1_H2_TS_spk.WL, locations, f, ref ret))
                isSwChanged(ch, (int)_5_1_B_W_H1_H2_TS_spk.SW1, f, ref ret);
        }

        private void _5_1_B_W_H1_H2_TS2_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            if (!BackPairChanged(ch, (int)_5_1_B_W_H1_H2_TS2_spk.SBL, locations, f, ref ret)
                && !WidePairChanged(ch, (int)_5_1_B_W_H1_H2_TS2_spk.WL, locations, f, ref ret))
                isSwChanged(ch, (int)_5_1_B_W_H1_H2_TS2_spk.SW1, f, ref ret);
        }

        private void _5_1_B_RH_TS_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            // The back pair's first slot comes from _5_1_B_spk, while the subwoofer slot comes
            // from _5_1_B_RH_TS_spk.
            if (!BackPairChanged(ch, (int)_5_1_B_spk.SBL, locations, f, ref ret))
                isSwChanged(ch, (int)_5_1_B_RH_TS_spk.SW1, f, ref ret);
        }

        private void _5_1_W_SH_TS_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            // The wide pair's first slot comes from _5_1_W_spk, while the subwoofer slot comes
            // from this layout's own enum.
            if (!WidePairChanged(ch, (int)_5_1_W_spk.WL, locations, f, ref ret))
                isSwChanged(ch, (int)_5_1_W_SH_TS_spk.SW1, f, ref ret);
        }

        private void _5_1_W_RH_TS_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            if (!WidePairChanged(ch, (int)_5_1_W_spk.WL, locations, f, ref ret))
                isSwChanged(ch, (int)_5_1_W_RH_TS_spk.SW1, f, ref ret);
        }

        private void _5_1_RH_TS_Changed(int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
        {
            isSwChanged(ch, (int)_5_1_RH_TS_spk.SW1, f, ref ret);
        }
    }
}
