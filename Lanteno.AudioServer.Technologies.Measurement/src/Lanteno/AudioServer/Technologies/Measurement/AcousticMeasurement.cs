/*
 * Defines the stored state of an acoustic measurement. It extends a base Measurement with the
 * output channel, a reference response, a paired noise measurement, the signal type, the chirp
 * level and the detection mode used by the analysis part. The constructor passes the recording
 * details to the base and keeps the rest; only the output channel and the detection mode can
 * change after construction.
 */
using System.Runtime.Serialization;
using Analysis;
using Lanteno.HardwareApi;
using Lanteno.Security;
using AudioProcessing;
using Channel = Lanteno.HardwareApi.Channel;

namespace Lanteno.AudioServer.Technologies.Measurement
{
    [DataContract]
    public partial class AcousticMeasurement : Measurement
    {
        #region Private Data Members

        /// <summary>
        /// Not set by the constructor; DetectedType classifies with whatever the internal setter
        /// last assigned.
        /// </summary>
        [DataMember(Name = "OriginalDetectionMode")]
        private DetectionMode _originalDetectionMode;
        [DataMember(Name = "OutputChannel")]
        private Channel _outputChannel;
        /// <summary>
        /// Paired noise recording; DetectSpeaker returns Unknown when it is null.
        /// </summary>
        [DataMember(Name = "NoiseMeasurement")]
        private readonly Measurement _noiseMeasurement;
        [DataMember(Name = "ReferenceResponse")]
        private readonly SampledSignal _referenceResponse;
        [DataMember(Name = "MeasurementSignalType")]
        private readonly MeasurementSignalType _measurementSignalType;
        [DataMember(Name = "ChirpLevelDb")]
        private readonly float _chirpLevelDb;

        #endregion


        #region VerifyCaller

        /// <summary>
        /// Runs the caller signature check once, before the type is first used.
        /// </summary>
        static AcousticMeasurement()
        {
            SignatureVerification.VerifyCaller();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Recording, input channel, chirp count, microphone, position and round go to the base;
        /// the output-side and reference data are stored here.
        /// </summary>
        public AcousticMeasurement
            (SampledSignal recordedResponse, Channel inputChan, int numberOfChirps, Microphone.LantenoMic mic, MicPosition mp,
            Channel outputChan, SampledSignal referenceResponse, float chirpLevelDb, Measurement noiseMeasurement,
            MeasurementSignalType measurementSignalType, int measurementRound)
            : base(recordedResponse, inputChan, numberOfChirps, mic, mp, measurementRound)
        {
            _outputChannel = outputChan;
            _referenceResponse = referenceResponse;
            _chirpLevelDb = chirpLevelDb;
            _noiseMeasurement = noiseMeasurement;
            _measurementSignalType = measurementSignalType;
        }

        #endregion


        #region Properties

        public DetectionMode OriginalDetectionMode
        {
            get { return _originalDetectionMode; }
            internal set { _originalDetectionMode = value; }
        }

        public Channel OutputChannel { get { return _outputChannel; } }

        public Measurement NoiseMeasurement { get { return _noiseMeasurement; } }

        public SampledSignal ReferenceResponse { get { return _referenceResponse; } }

        public MeasurementSignalType SignalType { get { return _measurementSignalType; } }

        public float ChirpLevelDb { get { return _chirpLevelDb; } }

        #endregion
    }
}
