/*
 * Returns loudspeaker analyzer configurations, along with the per-crossover channel masks and
 * channel filters. SelectConfig hands out one lazily created instance per choice and caches it in
 * static fields for later calls. GetActiveChannels and GetChannelFilters first look for a stored
 * value on the secondary device and fall back to the analyzer, so a device value wins when
 * present. The static constructor calls SignatureVerification.VerifyCaller before any of these
 * members run.
 */
using System;
using Lanteno.MultEQ4;
using Lanteno.Security;

namespace Calibration
{
    /// <summary>
    /// Provides access to Mrate3ConfigChoices.
    /// </summary>
    public class MrateConfigFactory
    {
        /// <summary>
        /// Cached instances, each created on first request in SelectConfig and reused afterwards.
        /// </summary>
        static ILoudspeakerAnalyzer s_Mrate3OEMEXT;

        static ILoudspeakerAnalyzer s_Mrate3MultEQEXT32;

        static ILoudspeakerAnalyzer s_Mrate3HomeTheaterEXT;

        /// <summary>
        /// Runs once, before the first use of any static member.
        /// </summary>
        static MrateConfigFactory()
        {
            SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// Gets the configuration for a given choice.
        /// </summary>
        /// <param name="choice"></param>
        /// <returns></returns>
        public static ILoudspeakerAnalyzer SelectConfig(Mrate3ConfigChoice choice)
        {
            // Unknown enum values fall through default into None and also yield null.
            switch (choice)
            {
                default:
                case Mrate3ConfigChoice.None:
                    {
                        return null;
                    }
                case Mrate3ConfigChoice.Mrate3OEMEXT:
                    {
                        if (s_Mrate3OEMEXT == null)
                            s_Mrate3OEMEXT = new AlternateSpeakerCurves();
                        return s_Mrate3OEMEXT;
                    }
                case Mrate3ConfigChoice.Mrate3MultEQEXT32:
                    {
                        if (s_Mrate3MultEQEXT32 == null)
                            s_Mrate3MultEQEXT32 = new DefaultSpeakerCurves();
                        return s_Mrate3MultEQEXT32;
                    }
                case Mrate3ConfigChoice.Mrate3HomeTheaterEXT:
                    {
                        if (s_Mrate3HomeTheaterEXT == null)
                            s_Mrate3HomeTheaterEXT = new HomeTheaterExtConfig();
                        return s_Mrate3HomeTheaterEXT;
                    }
            }
        }

        /// <summary>
        /// A shortcut to the basis.
        /// </summary>
        /// <param name="crossoverSetting"></param>
        /// <param name="spktype"></param>
        /// <param name="sampFreq"></param>
        /// <param name="designIndex"></param>
        /// <param name="ptrMultEQDevice"></param>
        /// <param name="ptrMODeviceSecondary"></param>
        /// <returns></returns>
        public static bool[] GetActiveChannels(int crossoverSetting, VSpeakerType spktype, float sampFreq,
            ILoudspeakerAnalyzer designIndex, IMultEQDevice ptrMultEQDevice, IMultEQDevice ptrMODeviceSecondary)
        {
            bool[] computedCrossoverArray = null;
            if (ptrMODeviceSecondary != null)
            {
                // The device value is read as a jagged array indexed by crossoverSetting. A
                // missing value leaves the mask null, a value of another type throws
                // InvalidCastException, and a setting out of range throws
                // IndexOutOfRangeException.
                bool[][] crossRev = (bool[][])ptrMODeviceSecondary.GetConfigValue(StringTable.LookupString(18785));
                computedCrossoverArray = (crossRev != null) ? crossRev[crossoverSetting] : null;
            }
            // The analyzer is consulted only when the device gave nothing. With no analyzer
            // either, the result is null rather than an exception.
            if ((computedCrossoverArray == null) && (designIndex != null))
                computedCrossoverArray = designIndex.GetMaskFlags(crossoverSetting, spktype, sampFreq);
            return computedCrossoverArray;
        }

        /// <summary>
        /// A shortcut to the basis.
        /// </summary>
        /// <param name="crossoverSetting"></param>
        /// <param name="spktype"></param>
        /// <param name="sampFreq"></param>
        /// <param name="designIndex"></param>
        /// <param name="ptrMultEQDevice"></param>
        /// <param name="ptrMODeviceSecondary"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">If the device holds no value and designIndex is null.</exception>
        public static float[][] GetChannelFilters(int crossoverSetting, VSpeakerType spktype, float sampFreq,
            ILoudspeakerAnalyzer designIndex, IMultEQDevice ptrMultEQDevice, IMultEQDevice ptrMODeviceSecondary)
        {
            float[][] computedCrossover3Array = null;
            if (ptrMODeviceSecondary != null)
            {
                // The lookup key is built from two table strings around the decimal
                // crossoverSetting, so each setting has its own stored entry.
                computedCrossover3Array = (float[][])ptrMODeviceSecondary.GetConfigValue(StringTable.LookupString(18848)
                    + crossoverSetting + StringTable.LookupString(18897));
            }
            if (computedCrossover3Array == null)
            {
                if (designIndex == null)
                    throw new ArgumentException(StringTable.LookupString(18900));
                // Only this fallback calls ComputeCurves; a device value, when present, is
                // returned as stored.
                computedCrossover3Array = designIndex.ComputeCurves(crossoverSetting, spktype, sampFreq);
            }

            return computedCrossover3Array;
        }
    }
}
