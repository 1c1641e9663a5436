/*
 * Holds one recorded response with its input channel, microphone, position, chirp count and round,
 * and computes frequency-band levels from it. GetLowBandLevel and GetHighBandLevel pick band edges
 * and cache their last result per detection mode. Both call ComputeBandLevel, which either filters
 * the recording's envelope through cascaded IIR stages and converts the result to decibels, or,
 * when _newMeasurement is false, reads a band value from the squared envelope. After
 * deserialization, a legacy microphone record is converted to the current type.
 */
using System;
using System.Runtime.Serialization;
using Analysis;
using Lanteno.Dsp2;
using Lanteno.HardwareApi;
using Lanteno.Security;
using AudioProcessing;
using Channel = Lanteno.HardwareApi.Channel;

namespace Lanteno.AudioServer.Technologies.Measurement
{
    [DataContract]
    public class Measurement : IChannelCollection
    {
        #region Private Data Members

        [DataMember(Name = "MeasurementRound")]
        private int _measurementRound;
        [DataMember(Name = "InputChannel")]
        private Channel _inputChannel;
        /// <summary>
        /// Legacy microphone field; ConvertMicrophone moves it into _microphone and clears it.
        /// </summary>
        [DataMember(Name = "Microphone")]
        private LantenoMic _oldMicrophone;
        [DataMember(Name = "NewMicrophone")]
        private Microphone.LantenoMic _microphone;
        [DataMember(Name = "MicPosition")]
        private readonly MicPosition _micPosition;
        [DataMember(Name = "RecordedResponse")]
        private readonly SampledSignal _recordedResponse;
        [DataMember(Name = "NumberOfChirps")]
        private readonly int _numberOfChirps;
        /// <summary>
        /// The initializer applies only to constructed objects; the data contract serializer skips
        /// initializers, so a stored record without this member reads as false and takes the legacy
        /// path of ComputeBandLevel.
        /// </summary>
        [DataMember(Name = "NewMeasurement")]
        private bool _newMeasurement = true;

        /// <summary>
        /// Unserialized per-mode caches for the two band levels; a cached 0 counts as empty, so a
        /// level of exactly 0 is recomputed on every call.
        /// </summary>
        private float _resultThreshold = 0;
        private DetectionMode _resultThreshold_DetectionMode;
        private float _resultNoiseThreshold = 0;
        private DetectionMode _resultNoiseThreshold_DetectionMode;

        #endregion


        #region VerifyCaller

        static Measurement()
        {
            SignatureVerification.VerifyCaller();
        }

        #endregion


        #region Constructor

        public Measurement
            (SampledSignal recordedResponse, Channel inputChan, int numberOfChirps, Microphone.LantenoMic mic, MicPosition mp, int measurementRound)
        {
            _recordedResponse = recordedResponse;
            _inputChannel = inputChan;
            _numberOfChirps = numberOfChirps;
            _microphone = mic;
            _micPosition = mp;
            _measurementRound = measurementRound;
        }

        #endregion


        #region Properties

        public int MeasurementRound { get { return _measurementRound; } }
        public Channel InputChannel { get { return _inputChannel; } }
        public Microphone.LantenoMic Microphone { get { return _microphone; } }

        /// <summary>
        /// Converts an old-format microphone only when no new one was stored, then clears the old
        /// reference.
        /// </summary>
        [OnDeserialized]
        private void ConvertMicrophone(StreamingContext ctx)
        {
            if (_microphone == null)
            {
                if (_oldMicrophone != null)
                {
                    _microphone = _oldMicrophone.GetMicrophone();
                    _oldMicrophone = null;
                }
            }
        }

        public MicPosition Position { get { return _micPosition; } }
        public SampledSignal RecordedResponse { get { return _recordedResponse; } }
        public int NumberOfChirps { get { return _numberOfChirps; } }
        /// <summary>
        /// Base measurements have no spectral source; AcousticMeasurement overrides this.
        /// </summary>
        public virtual ISpectralProcessor SignalSource { get { return null; } }

        #endregion


        /// <summary>
        /// Band edges: Automotive 1000-4000 Hz, Television 500-4000 Hz, any other mode 4000-15000
        /// Hz. A call with a different mode replaces the cached level, e.g. Television after
        /// HomeTheater swaps the 4000-15000 Hz value for the 500-4000 Hz one.
        /// </summary>
        internal float GetLowBandLevel(DetectionMode detMode)
        {
            if (_resultThreshold == 0 || detMode != _resultThreshold_DetectionMode)
            {
                _resultThreshold_DetectionMode = detMode;
                float flo, fhi;
                switch (detMode)
                {
                    case DetectionMode.Automotive:
                        flo = 1000.0f; fhi = 4000.0f;
                        break;
                    case DetectionMode.Television:
                        flo = 500.0f; fhi = 4000.0f;
                        break;
                    default: // HomeTheater.
                        flo = 4000.0f; fhi = 15000.0f;
                        break;
                }
                _resultThreshold = ComputeBandLevel(flo, fhi);
            }
            return _resultThreshold;
        }

        internal bool NewMeasurement
        { set { _newMeasurement = value; } }

        /// <summary>
        /// Always measures 40-150 Hz; the mode only keys the cache, so a mode change recomputes the
        /// same band.
        /// </summary>
        internal float GetHighBandLevel(DetectionMode detMode)
        {
            if (_resultNoiseThreshold == 0 || detMode != _resultNoiseThreshold_DetectionMode)
            {
                _resultNoiseThreshold_DetectionMode = detMode;
                _resultNoiseThreshold = ComputeBandLevel(40.0f, 150.0f);
            }
            return _resultNoiseThreshold;
        }

        internal float ComputeBandLevel(float fLow, float fHigh)
        {
            if (_newMeasurement)
            {
                // The fLow stage is applied twice, then the fHigh stage twice, through one
                // CompositeFunction.
                var l_filter = new ConfigurableIir(fLow, 2, Polarity.Negative);
                var h_filter = new ConfigurableIir(fHigh, 2, Polarity.Positive);
                var envelope = new ComplexToFloatFilter(new RealSpectrumTransform(RecordedResponse));
                var filters = new ICurveFilter[] { l_filter, l_filter, h_filter, h_filter };
                // The band value is divided by the square root of the sample count before the
                // decibel conversion, e.g. 65536 samples divide it by 256.
                var result = ArrayMath.ToDecibels(new FrequencyBandValue(new BinaryBuffer(envelope, new CompositeFunction(filters))).Value
                    / (float)Math.Sqrt(RecordedResponse.Length));
                // Instances that are not AcousticMeasurement also subtract the decibel value of
                // sqrt(NumberOfChirps - 1), e.g. ToDecibels(2) for 5 chirps.
                if (!(this is AcousticMeasurement))
                {
                    result -= ArrayMath.ToDecibels((float)Math.Sqrt(NumberOfChirps - 1));
                }
                return result;
            }

            // Legacy path: no filters and no decibel conversion; the band edges go straight to
            // FrequencyBandValue over the squared envelope.
            return new FrequencyBandValue(new SquaredSignal(new ComplexToFloatFilter(new RealSpectrumTransform(RecordedResponse))), fLow, fHigh).Value;
        }

        public virtual void RemapInputChannel()
        {
            // AcousticMeasurement extends this to its output channel and its noise measurement.
            _inputChannel = ChannelResolver.ToClosestLegacyChannel(_inputChannel);
        }
    }
}
