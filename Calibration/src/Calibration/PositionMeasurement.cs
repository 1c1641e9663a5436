/*
 * Holds one channel's measurement at one microphone position as an AcousticMeasurement. The base
 * measurement is built by deconvolving the sweep-excited recording. The raw response and
 * calibration values are kept in serialized fields. The public constructor derives the input
 * sensitivity from microphone sensitivity, trim and preamp gain. Category maps the speaker type to
 * a filter kind.
 */
using Lanteno.HardwareApi;
using AudioProcessing;
using Lanteno.MeasurementCalculationPlugin;
using Lanteno.Microphone;
using LantenoMic = Lanteno.Microphone.LantenoMic;
using Lanteno.MultEQ4;
using Lanteno.AudioServer.Technologies.Measurement;
using System.Runtime.Serialization;
using FilterKind = Lanteno.AudioServer.Technologies.Measurement.FilterKind;

namespace Calibration
{
    internal class PositionMeasurement
        : AcousticMeasurement
    {
        /// <summary>
        /// These serialized names must stay stable for stored measurement files to load, even if
        /// the C# fields are renamed.
        /// </summary>
        [DataMember(Name = "Channel")]
        private readonly int _channel;
        [DataMember(Name = "Position")]
        private readonly int _position;


        /// <summary>
        /// Speaker type.
        /// </summary>
        [DataMember(Name = "ProSpeakerType")]
        private readonly VSpeakerType _speakerType;
        [DataMember(Name = "ProPolarity")]
        private readonly int _polarity;
        [DataMember(Name = "AdcLineup")]
        private readonly float _adcLineup;
        [DataMember(Name = "PreampGainFrom30dB")]
        private float _preampGainFrom30dB;
        [DataMember(Name = "BypassCut")]
        private float _bypassCut;
        [DataMember(Name = "Curve")]
        private readonly SampledSignal _curve;

        /// <summary>
        /// The stored recording is the excitation played through the measured impulse response (their
        /// spectra multiplied); the base deconvolves it by the excitation again. Base position
        /// numbering is one-based, so it receives position + 1.
        /// </summary>
        private PositionMeasurement(float[] impulseResponse, float fs, LantenoMic microphone, int position, int channel,
            float[] excitation):
            base(new SampledSignal(ComplexToRealTransform.ToRealSamples(TransformBuilder.Deconvolve(RealSpectrumTransform.ComputeSpectrum(excitation), RealSpectrumTransform.ComputeSpectrum(impulseResponse)), true), fs),
                                                ChannelManager.GetChannels(ChannelManager.GetChannelsByTags(StringTable.LookupString(19099), StringTable.LookupString(19106), false)),
                                                1,
                                                microphone,
                                                MicPosition.GetOrCreate(position.ToString()),
                                                ChannelManager.GetChannels(ChannelManager.GetChannelsByTags(channel.ToString(), StringTable.LookupString(19139) + channel.ToString())),
                                                new SampledSignal(excitation, true, fs),
                                                0f,
                                                (Measurement)null,
                                                default(MeasurementSignalType),
                                                position + 1)
        {
        }

        /// <summary>
        /// The response is rotated by 128 - index twice with the same shift: once for the base
        /// measurement and once for _curve. The excitation sweep is built from 10, fs/2 and the
        /// response length, so its length matches the impulse response.
        /// </summary>
        public PositionMeasurement(float[] impulseResponse, float fs, LantenoMic microphone, int position, int channel,
            VSpeakerType speakerType,
            float trim, float preampGainFrom30dB, float bypassCut, int polarity, int index):
           this(DelayBuffer.RotateArray(impulseResponse, 128 - index), fs, microphone, position, channel,
               SweepGenerator.GenerateSweep(10f, fs / 2f, impulseResponse.Length, fs, 1f))
        {
            _channel = channel;
            _position = position;
            _curve = new SampledSignal(DelayBuffer.RotateArray(impulseResponse, 128 - index), fs);
            // The gains are combined in dB and converted once. For example, sensitivity -40, trim
            // 1 (0 dB) and gain 6 give DecibelsToLinear(-34).
            base.InputSensitivity = ArrayMath.DecibelsToLinear(microphone.Sensitivity - ArrayMath.ToDecibels(trim) + preampGainFrom30dB);
            _speakerType = speakerType;
            _polarity = polarity;

            // Trim is stored as passed in, not converted to dB, while the sensitivity above uses
            // its dB value.
            _adcLineup = trim;
            _preampGainFrom30dB = preampGainFrom30dB;
            _bypassCut = bypassCut;
        }

        /// <summary>
        /// Runs VerifyCaller once, before the first construction or static access.
        /// </summary>
        static PositionMeasurement()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        public int ChannelIndex
        {
            get
            {
                return _channel;
            }
        }

        public int PositionIndex
        {
            get { return _position; }
        }

        public VSpeakerType SpeakerType
        {
            get
            {
                return _speakerType;
            }
        }

        public int Polarity
        {
            get
            {
                return _polarity;
            }
        }

        public float AdcLineup
        {
            get
            {
                return _adcLineup;
            }
        }

        

        public float PreampGainFrom30dB
        {
            get
            {
                return _preampGainFrom30dB;
            }
        }

        public float BypassCut
        {
            get
            {
                return _bypassCut;
            }
        }

        /// <summary>
        /// The response as recorded, shifted so that time zero is at sample 128: what a measurement
        /// file stores, and what measuring it again from the file starts from.
        /// </summary>
        public ISignal<float> Curve
        {
            get
            {
                return _curve;
            }
        }



        public override FilterKind Category
        {
            get
            {
                // Large and small speakers both map to Small, and a subwoofer maps to Medium. Any
                // other value, including one outside the enum, maps to Large.
                switch (SpeakerType)
                {
                    case VSpeakerType.SUBWOOFER:
                        return FilterKind.Medium;

                    case VSpeakerType.SPEAKER_LARGE:
                        return FilterKind.Small;

                    case VSpeakerType.SPEAKER_SMALL:
                        return FilterKind.Small;

                    default:
                        return FilterKind.Large;
                }
            }
        }
    }
}
