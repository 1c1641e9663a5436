using System;
using Calibration;

using Lanteno.MultEQ4;

namespace Lanteno.MultEQ4
{
    [Serializable]
    internal struct DetectionResult
    {
        private int Channel;    // Logical speaker identifier
        private float TrimLevel;
        private float MEQTrimLevel;
        private VSpeakerType SpeakerType;
        private float Delay; // Minimum uncorrected delay (before adjustment)
        private int Polarity;
        private float Crossover;
        private float CutoffFreq;
        private int CutoffOrder;
        private float[] scores;    // Normalized score per cutoff frequency
        private int[] bestCutoffIndex;  // Index of cutoff frequency for best fit score
        private int[] bestCutoffSlope;  // BPF's order of best fit cutoff frequency
        private float[] positionDelay;  // Delay for each measurement position
        private float[] Level;
        private float[] TrimShift;   // Amount to shift trim for each measurement position
        private bool mayBeLarge; // True if at least one channel's det result delay may be out of the configurable limit.
        private int selectedCrossover;   // Identifies the specific value of crossover frequency updated by the speaker detection process, where index 0 refers to an infinite-bass configuration.
        private int filterSampleRate; // Identifies the sample rate of the cutoff filter on this channel.
        private float filterOffset; // Identifies the appropriate offset boost for the set frequency response.

        // Constructor for structure
        internal DetectionResult(int channel, int crossovers)
        {
            Channel = channel;

            // Channel 0 takes no measurement lookup; the lookups below index by channel minus one.
            if (channel != 0)
            {
                float level;
                float[] trimLevels = Calibration.ChannelMeasurements.GetTrimLevels(new int[] { channel - 1 }, 0, out level);
                TrimLevel = trimLevels[0];
                SpeakerType = Calibration.ChannelMeasurements.GetSpeakerType(channel - 1);
                Delay = Calibration.ChannelMeasurements.GetDelay(channel - 1, 0);
            }
            else
            {
                // With no measurement, the channel counts as undetected, so the cutoff defaults
                // below apply.
                TrimLevel = 0;
                SpeakerType = VSpeakerType.SPEAKER_UNDETECTED;
                Delay = 0;
            }

            // Cutoff values are read only for a detected speaker, because an undetected channel
            // may have no filter to query.
            if (SpeakerType != VSpeakerType.SPEAKER_UNDETECTED)
            {
                CutoffFreq = Calibration.ChannelMeasurements.GetCutoffFrequency(channel - 1);
                CutoffOrder = Calibration.ChannelMeasurements.GetCutoffOrder(channel - 1);
                filterSampleRate = (int)Calibration.ChannelMeasurements.GetFilter(channel - 1).SamplingRate;
            }
            else
            {
                // Defaults for an undetected speaker: 20 Hz cutoff, order 2, 48000 Hz filter rate.
                CutoffFreq = 20.0f;
                CutoffOrder = 2;
                filterSampleRate = 48000;
            }

            // The crossover index is stored both as the crossover and as the selected crossover.
            Crossover = crossovers;
            selectedCrossover = crossovers;

            // The offset starts at the negative boost limit.
            filterOffset = -BoostCutFilter.BoostLimit;

            MEQTrimLevel = 1;
            Polarity = 1;

            // Per-position arrays stay null until detection fills them; readers must check for
            // null.
            scores = null;
            bestCutoffIndex = null;
            bestCutoffSlope = null;
            positionDelay = null;
            Level = null;
            TrimShift = null;
            mayBeLarge = false;
        }

        static DetectionResult()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        private void MakeDelaysPositive()
        {
        }

    }
}
