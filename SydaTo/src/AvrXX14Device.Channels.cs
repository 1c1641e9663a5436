using System;
using System.Collections;
using Lanteno.MultEQ4;

namespace SydaTo
{
    /// <summary>
    /// The receiver's channels: the capabilities of the speaker layout it reports (ChannelSetupInfo,
    /// sw_info), the mapping of device channels to its internal channel numbers (EnumChanIndex),
    /// the crossover-pair helpers of CheckCrossoverConfiguration, and the subwoofer and ADV values
    /// that GetConfigValue hands out.
    /// </summary>
    public partial class AvrXX14Device
    {
        /// <summary>
        /// The unit of the delays last given to SetDelays.
        /// </summary>
        private DelayUnit m_tuDelay = DelayUnit.METERS;

        /// <summary>
        /// The extra speaker pairs of each layout of SpkChangeTbl, in slot order after FL, C, FR,
        /// SL, SR (the slot numbers of the _5_1_*_spk enums): B surround back, W front wide, H1
        /// front height, H2 top middle, RH rear height, SH surround height, TS top surround (TS2
        /// with the centre height). Layouts with RH, SH or TS alone carry the front heights too,
        /// as their subwoofer slot numbers show.
        /// </summary>
        private static readonly ChannelLocation[][] LayoutExtras =
        {
            new ChannelLocation[] { },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK },
            new[] { ChannelLocation.FWL, ChannelLocation.FWR },
            new[] { ChannelLocation.FHL, ChannelLocation.FHR },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK, ChannelLocation.FWL, ChannelLocation.FWR },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK, ChannelLocation.FHL, ChannelLocation.FHR },
            new[] { ChannelLocation.FWL, ChannelLocation.FWR, ChannelLocation.FHL, ChannelLocation.FHR },
            new[] { ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.TML, ChannelLocation.TMR },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK, ChannelLocation.FWL, ChannelLocation.FWR, ChannelLocation.FHL, ChannelLocation.FHR },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK, ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.TML, ChannelLocation.TMR },
            new[] { ChannelLocation.FWL, ChannelLocation.FWR, ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.TML, ChannelLocation.TMR },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK, ChannelLocation.FWL, ChannelLocation.FWR, ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.TML, ChannelLocation.TMR },
            new[] { ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.TML, ChannelLocation.TMR, TopSurround },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK, ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.TML, ChannelLocation.TMR, TopSurround },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK, ChannelLocation.FWL, ChannelLocation.FWR, ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.TML, ChannelLocation.TMR, TopSurround },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK, ChannelLocation.FWL, ChannelLocation.FWR, ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.TML, ChannelLocation.TMR, CenterHeight },
            new[] { ChannelLocation.LEFT_BACK, ChannelLocation.RIGHT_BACK, ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.RHL, ChannelLocation.RHR, TopSurround },
            new[] { ChannelLocation.FWL, ChannelLocation.FWR, ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.SHL, ChannelLocation.SHR, TopSurround },
            new[] { ChannelLocation.FWL, ChannelLocation.FWR, ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.RHL, ChannelLocation.RHR, TopSurround },
            new[] { ChannelLocation.FHL, ChannelLocation.FHR, ChannelLocation.RHL, ChannelLocation.RHR, TopSurround },
        };

        private const ChannelLocation TopSurround = (ChannelLocation)0x482;
        private const ChannelLocation CenterHeight = (ChannelLocation)0x422;

        /// <summary>
        /// The subwoofers of each subwoofer setup (sw_info), as CheckZoneConfiguration reads them.
        /// </summary>
        private static readonly ChannelLocation[][] SubwooferSetups =
        {
            new[] { ChannelLocation.SUBWOOFER },
            new[] { ChannelLocation.LEFT_SUBWOOFER, ChannelLocation.RIGHT_SUBWOOFER },
            new[] { ChannelLocation.FRONT_SUBWOOFER, ChannelLocation.BACK_SUBWOOFER },
            new[] { ChannelLocation.MAIN_SUBWOOFER, ChannelLocation.LFE_SUBWOOFER },
            new[] { ChannelLocation.LEFT_SUBWOOFER, ChannelLocation.RIGHT_SUBWOOFER, ChannelLocation.LFE_SUBWOOFER },
            new[] { ChannelLocation.FRONT_SUBWOOFER, ChannelLocation.BACK_SUBWOOFER, ChannelLocation.LFE_SUBWOOFER },
            new[] { ChannelLocation.SW1, ChannelLocation.SW2 },
            new[] { ChannelLocation.SW1, ChannelLocation.SW2, ChannelLocation.SW3 },
        };

        /// <summary>
        /// The receiver's internal channel number (EnumChanIndex) of each satellite location.
        /// </summary>
        private static readonly ChannelLocation[] InternalLocations =
        {
            ChannelLocation.LEFT_FRONT, ChannelLocation.CENTER_FRONT, ChannelLocation.RIGHT_FRONT, ChannelLocation.RIGHT_SURROUND,
            ChannelLocation.TFR, ChannelLocation.TMR, ChannelLocation.TRR, ChannelLocation.RIGHT_BACK, ChannelLocation.LEFT_BACK,
            ChannelLocation.TRL, ChannelLocation.TML, ChannelLocation.TFL, ChannelLocation.LEFT_SURROUND, ChannelLocation.SW1,
            ChannelLocation.SW2, ChannelLocation.SW3, ChannelLocation.FHL, ChannelLocation.RHL, CenterHeight, ChannelLocation.RHR,
            ChannelLocation.FHR, ChannelLocation.FWR, ChannelLocation.SHR, ChannelLocation.FDER, ChannelLocation.SDER,
            ChannelLocation.SDEL, ChannelLocation.FDEL, ChannelLocation.SHL, ChannelLocation.FWL, TopSurround
        };

        /// <summary>
        /// Builds the capabilities of the layout and subwoofer setup the receiver reported: FL, C,
        /// FR, SL, SR, the layout's extra pairs, then its subwoofers; and the Mrate3 band lengths
        /// of each channel.
        /// </summary>
        public DeviceCapabilities GetDeviceCapabilities()
        {
            ChannelLocation[] satellites = new ChannelLocation[]
            {
                ChannelLocation.LEFT_FRONT, ChannelLocation.CENTER_FRONT, ChannelLocation.RIGHT_FRONT,
                ChannelLocation.LEFT_SURROUND, ChannelLocation.RIGHT_SURROUND
            };
            ChannelLocation[] extras = LayoutExtras[ChannelSetupInfo];
            ChannelLocation[] subwoofers = SubwooferSetups[sw_info];
            ChannelInfo[] infos = new ChannelInfo[satellites.Length + extras.Length + subwoofers.Length];
            mrateList.Clear();
            for (int i = 0; i < infos.Length; i++)
            {
                bool subwoofer = i >= satellites.Length + extras.Length;
                ChannelLocation location = i < satellites.Length ? satellites[i]
                    : subwoofer ? subwoofers[i - satellites.Length - extras.Length] : extras[i - satellites.Length];
                infos[i] = GetCi(location, subwoofer, i >= 3 && !subwoofer);
                if (subwoofer)
                {
                    mrateList.Add(mdl.rXT32Support ? mrateXT32SubwList : mrateSubwList);
                }
                else
                {
                    mrateList.Add(mdl.rXT32Support ? mrateXT32SatelliteList : mrateSatelliteList);
                }
            }
            m_deviceCapabilities = new DeviceCapabilities(
                infos.Length,
                GetBassManagementFrequencies(),
                GetSupportedSampleRate(),
                GetSupportedTaps(),
                GetALFCSampleRates(),
                GetALFCSupportedTaps(),
                null,
                true,
                false,
                infos,
                mdl.rMrate3Support);
            return m_deviceCapabilities;
        }

        /// <summary>
        /// One channel, as the GetCi* builders of the heights make them; the builders themselves
        /// serve their locations.
        /// </summary>
        private ChannelInfo GetCi(ChannelLocation location, bool subwoofer, bool permitUnused)
        {
            switch ((int)location)
            {
                case 8324:
                    return GetCiRightBackDolby(permitUnused);
                case 1089:
                    return GetCiLeftSurroundHeight(permitUnused);
                case 1092:
                    return GetCiRightSurroundHeight(permitUnused);
                case 1058:
                    return GetCiCenterHeight(permitUnused);
                case 1154:
                    return GetCiOverHead(permitUnused);
            }
            ChannelInfo ci = new ChannelInfo(
                !mdl.rMrate3Support,
                false,
                !mdl.rMrate3Support,
                null,
                GetSupportedSampleRate(),
                mdl.rMrate3Support ? null : subwoofer ? GetSubWSupportedTaps() : GetSupportedTaps(),
                null,
                null,
                null,
                permitUnused ? new ChannelLocation[] { location, ChannelLocation.POSITION_UNUSED } : new ChannelLocation[] { location },
                (int)AudyError.NOERROR);
            return ci;
        }

        /// <summary>
        /// The receiver's internal channel number of a device channel, from its location.
        /// </summary>
        private int GetInternalChannel(int channel)
        {
            ChannelLocation location = m_deviceCapabilities.channelInfos[channel].supportedLocations[0];
            int index = Array.IndexOf(InternalLocations, location);
            if (index >= 0)
            {
                return index;
            }
            // The other subwoofer setups put their first, second and third subwoofer on the
            // internal SW1, SW2 and SW3.
            int sub = Array.IndexOf(SubwooferSetups[sw_info], location);
            return (int)EnumChanIndex.SW1 + Math.Max(0, sub);
        }

        /// <summary>
        /// The internal channel numbers index the per-channel tables (detectionResult, the
        /// speaker types of StoreSPInfo) as they are.
        /// </summary>
        private int NumForCalc(int internalChannel)
        {
            return internalChannel;
        }

        /// <summary>
        /// The row of the EQ display tables for a device channel (the model's align table).
        /// </summary>
        private int AlignIndex(int channel)
        {
            return mdl.rPTblAlign[channel, 1];
        }

        /// <summary>
        /// The location's name, for the status line.
        /// </summary>
        private string GetLocationString(ChannelLocation location)
        {
            return Enum.GetName(typeof(ChannelLocation), location) ?? location.ToString();
        }

        /// <summary>
        /// Lists the channels whose partner (the same location on the other side) is present
        /// while they are not, or the other way round.
        /// </summary>
        private void MakeErrList(VSpeakerType[] detectedSpeakers, ChannelLocation[] locations, ArrayList errs)
        {
            for (int i = 0; i < locations.Length; i++)
            {
                int bits = (int)locations[i] & (int)ChannelLocation.LANTENO;
                if ((bits & (int)ChannelLocation.LCR) != (int)ChannelLocation.LEFT && (bits & (int)ChannelLocation.LCR) != (int)ChannelLocation.RIGHT)
                {
                    continue;
                }
                int partnerBits = bits ^ ((int)ChannelLocation.LEFT | (int)ChannelLocation.RIGHT);
                for (int j = 0; j < locations.Length; j++)
                {
                    if (((int)locations[j] & (int)ChannelLocation.LANTENO) == partnerBits
                        && (detectedSpeakers[i] == VSpeakerType.SPEAKER_UNDETECTED) != (detectedSpeakers[j] == VSpeakerType.SPEAKER_UNDETECTED))
                    {
                        errs.Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// Makes a left/right pair choose together: both get the summed scores (a frequency one of
        /// them cannot take stays out), the larger cutoff and each other's forced-small flags.
        /// </summary>
        private void SetChannelPair(int indexL, int indexR, int channelChanged, Array[] scores, bool[] forceSmallTo12db, bool[] forceSmallTo20db, bool[] forceSmallTo20db2, float[] cutoffs)
        {
            float[] left = (float[])scores[indexL];
            float[] right = (float[])scores[indexR];
            float[] pair = new float[left.Length];
            for (int j = 0; j < pair.Length; j++)
            {
                pair[j] = (left[j] == float.MaxValue || right[j] == float.MaxValue) ? float.MaxValue : left[j] + right[j];
            }
            scores[indexL] = pair;
            scores[indexR] = (float[])pair.Clone();
            cutoffs[indexL] = cutoffs[indexR] = Math.Max(cutoffs[indexL], cutoffs[indexR]);
            forceSmallTo12db[indexL] = forceSmallTo12db[indexR] = forceSmallTo12db[indexL] || forceSmallTo12db[indexR];
            forceSmallTo20db[indexL] = forceSmallTo20db[indexR] = forceSmallTo20db[indexL] || forceSmallTo20db[indexR];
            forceSmallTo20db2[indexL] = forceSmallTo20db2[indexR] = forceSmallTo20db2[indexL] || forceSmallTo20db2[indexR];
        }

        /// <summary>
        /// The index of a frequency in the reference list (the choices hold indices), or -1.
        /// </summary>
        private int GetFrequenciesReference(int frequency, int[] crossoverFrequenciesReference)
        {
            return Array.IndexOf(crossoverFrequenciesReference, frequency);
        }

        /// <summary>
        /// A channel may take the large (12 dB) entry when it is a front speaker or when the front
        /// left speaker is large.
        /// </summary>
        private bool CanLargeSelectable(int channel, ChannelLocation[] locations, bool[] forceSmallTo12db)
        {
            int front = GetChannelIndex(ChannelLocation.LEFT_FRONT, locations);
            if (front == -1 || locations[channel] == ChannelLocation.LEFT_FRONT || locations[channel] == ChannelLocation.RIGHT_FRONT)
            {
                return true;
            }
            return forceSmallTo12db[front];
        }

        /// <summary>
        /// The subwoofer level of the model (dB).
        /// </summary>
        private float calcSubLevel()
        {
            return mdl.rSubWLevel;
        }

        /// <summary>
        /// The number of subwoofers whose levels are matched: all of them on models that match
        /// levels, otherwise one.
        /// </summary>
        private int GetSWLevelMatching()
        {
            return mdl.rLvlMatchSupport ? SubwooferSetups[sw_info].Length : 1;
        }

        /// <summary>
        /// The trims (dB) of the mixed subwoofers.
        /// </summary>
        private float[] GetSWsLevel()
        {
            return GetSwInterSubTrims();
        }

        /// <summary>
        /// The distances of the mixed subwoofers (in the unit of the delays).
        /// </summary>
        private float[] GetSWsDelay()
        {
            return new float[] { swMix.sw1delay.dist, swMix.sw2delay.dist, swMix.sw3delay.dist };
        }

        /// <summary>
        /// The inter-subwoofer trims (dB) as "Inter-Subwoofer_Trims" sets them.
        /// </summary>
        private float[] GetSwInterSubTrims()
        {
            return new float[] { swMix.sw1trim.adjust * 0.5f, swMix.sw2trim.adjust * 0.5f, swMix.sw3trim.adjust * 0.5f };
        }

        /// <summary>
        /// The inter-subwoofer delays (samples) as "Inter-Subwoofer_Distances" sets them.
        /// </summary>
        private int[] GetSwInterSubDelays()
        {
            return new int[] { swMix.sw1delay.sample_adjust, swMix.sw2delay.sample_adjust, swMix.sw3delay.sample_adjust };
        }

        /// <summary>
        /// Dynamic Volume is offered on every model with preset names.
        /// </summary>
        private bool SupportADV()
        {
            if (supportAdv == null)
            {
                supportAdv = mdl.rPTblAdvPara != null && mdl.rPTblAdvPara.Length > 0;
            }
            return supportAdv.Value;
        }

        private string[] GetAdvPresetNames()
        {
            return mdl.rPTblAdvPara;
        }

        /// <summary>
        /// The preset parameters as set now.
        /// </summary>
        private float[] GetADVInitialGCFactors()
        {
            return (float[])AdvPresetParameter.Clone();
        }

        /// <summary>
        /// No preset parameters (NaN each), as before any was set.
        /// </summary>
        private float[] GetADVResetGCFactors()
        {
            return new float[] { float.NaN, float.NaN, float.NaN };
        }
    }
}
