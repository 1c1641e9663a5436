using System;
using Lanteno.MultEQ4;
using System.Threading;
using System.Collections.Generic;

namespace PHASE.DP4000.MultEQPro
{
    using PHASE.DP4000.MultEQPro.PA;

    /// <summary>
    /// The dev response measurement.
    /// </summary>
    public class DevResponseMeasurement : IALResponseMeasurement
    {
        /// <summary>
        /// The _response data list.
        /// </summary>
        private Dictionary<int, byte[]> responses = new Dictionary<int, byte[]>();

        /// <summary>
        /// The _statusservice.
        /// </summary>
        public StatusService _statusService;

        /// <summary>
        /// The communication port.
        /// </summary>
        public static ICommunicationPort _port = null;

        /// <summary>
        /// The meq processor.
        /// </summary>
        protected static MEQProcessor _meqProcessor = null;

        /// <summary>
        /// The _position number.
        /// </summary>
        protected int _positionNumber = 1;

        /// <summary>
        /// The _lanteno mic.
        /// </summary>
        protected static LantenoMic _lantenoMic = new LantenoMic();

        /// <summary>
        /// The get response.
        /// </summary>
        /// <param name="speakerType">The speaker type.</param>
        /// <param name="responseData">The response data.</param>
        /// <param name="channel">The channel.</param>
        /// <returns>The get response.</returns>
        public int GetResponse(ref VSpeakerType speakerType, float[] responseData, int channel)
        {
            // Maps caller channel 0..7 to the processor's channel index. Any other value is passed
            // through unchanged and then cast to a byte.
            switch (channel)
            {
                case 0:
                    channel = 8;
                    break;
                case 1:
                    channel = 5;
                    break;
                case 2:
                    channel = 1;
                    break;
                case 3:
                    channel = 7;
                    break;
                case 4:
                    channel = 0;
                    break;
                case 5:
                    channel = 2;
                    break;
                case 6:
                    channel = 6;
                    break;
                case 7:
                    channel = 11;
                    break;
            }

            _meqProcessor.MEQ.SetChannelIndexForReadingResponse((byte)channel);

            try
            {
                // Reads 265 blocks of 248 bytes, which is 62 floats each, so up to 16430 values.
                // The loop stops early at index 16383, which keeps the result at
                // GetResponseLength(). The last block, 264, supplies only 16 floats (16384 - 264 *
                // 62).
                for (int i = 0; i < 265; i++)
                {
                    if (_statusService != null)
                    {
                        _statusService.SetStatusText("Retrieving Response for ch " + channel + " block " + (i + 1) + "/265");
                        _statusService.UpdateStatus(i / 265.0f);

                        if (_statusService.IsCancelled())
                        {
                            _meqProcessor.MEQ.Cancel();
                            _meqProcessor.Prepare();
                            // Cancelling here always steps the position back by one, unlike
                            // detection and calibration, which step back only when lastChannel is
                            // true.
                            _positionNumber--;
                            return -2147220984;
                        }
                    }

                    if (i == 264)
                    {
                        Console.WriteLine("11s");
                    }
                    // The block number is split as quotient and remainder of 256. The quotient
                    // changes only at block 0 (value 0) and block 256 (value 1), so it is written
                    // only there. The remainder is written for every block.
                    if ((i == 0) || (i == 256))
                    {
                        _meqProcessor.MEQ.SetBlockNumberQuotient(i / 256);
                    }
                    _meqProcessor.MEQ.SetBlockNumberRemainder(i % 256);
                    // The DSP must load a block before the host reads it. The short sleep gives
                    // the DSP time between the request and the read.
                    _meqProcessor.MEQ.DSPLoadsResponseBlockToRegisters();
                    Thread.Sleep(6);

                    byte[] completeData = _meqProcessor.MEQ.HostReadsResponseBlockFromDSP(248);

                    // Each 4-byte group arrives with the bytes of each 16-bit half swapped. Bytes
                    // b0 b1 b2 b3 are rebuilt as b1 b0 b3 b2 before BitConverter reads them in
                    // host byte order.
                    for (int j = 0; j < completeData.Length; j += 4)
                    {
                        byte[] temp = new byte[4];
                        temp[0] = completeData[j + 1];
                        temp[1] = completeData[j];
                        temp[2] = completeData[j + 3];
                        temp[3] = completeData[j + 2];
                        // Block i, word j/4 goes to i * 62 + j / 4. For example, block 2, bytes
                        // 8..11 go to index 126.
                        int index = (i * 62) + (j / 4);
                        responseData[index] = BitConverter.ToSingle(temp, 0);

                        // This early return is what stops the loop. Without it, the last block
                        // would write up to index 16429, past a 16384-element buffer.
                        if (index == 16383)
                        {
                            return 0;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return -2147220977;
            }

            return 0;
        }

        /// <summary>
        /// The measure response.
        /// </summary>
        /// <param name="speakerType">The speaker type.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="lastChannel">The last channel.</param>
        /// <returns>The measure response.</returns>
        public int MeasureResponse(ref VSpeakerType speakerType, int channel, bool lastChannel)
        {
            // The first microphone position runs detection, which also finds speaker type and
            // polarity. Every later position runs calibration.
            Win32Error res;

            if (_positionNumber == 1)
            {
                res = this.DetectChannel(ref speakerType, channel, lastChannel);
            }
            else
            {
                res = this.CalibrateChannel(ref speakerType, channel, lastChannel);
            }

            // The position advances only after the last channel of a position. Reinitialize sets
            // it back to 1.
            if (lastChannel)
            {
                _positionNumber++;
            }

            return (int)res;
        }

        /// <summary>
        /// The detect channel.
        /// </summary>
        /// <param name="speakerType">The speaker type.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="lastChannel">The last channel.</param>
        /// <returns>The detect channel.</returns>
        private Win32Error DetectChannel(ref VSpeakerType speakerType, int channel, bool lastChannel)
        {
            try
            {
                // If the status matches none of the cases below, the result stays 0.
                Win32Error mresult = (Win32Error)0;
                MEQ_SpeakerConnectionStatus sc = _meqProcessor.PerformDetection((byte)channel, this._statusService);

                if (sc == MEQ_SpeakerConnectionStatus.SpeakerDetected)
                {
                    MEQ_SpeakerPolarity sp = _meqProcessor.MEQ.GetSpeakerPolarity();
                    // Polarity 0 means success. Any other polarity gives the reversed-polarity
                    // code e_LANTENO_POLARITY.
                    mresult = (byte)sp == 0 ? (Win32Error)0 : Win32Error.e_LANTENO_POLARITY;
                }
                else if (sc == MEQ_SpeakerConnectionStatus.MicNotConnected)
                {
                    mresult = Win32Error.e_LANTENO_MICINPUTTOOLOW;
                }
                else if (sc == MEQ_SpeakerConnectionStatus.Noise2HI)
                {
                    mresult = Win32Error.e_LANTENO_TOOMUCHNOISE;
                }
                else if (sc == MEQ_SpeakerConnectionStatus.SpeakerNotConnected)
                {
                    mresult = Win32Error.e_LANTENO_NOSPEAKERDETECTED;
                }
                else if (sc == MEQ_SpeakerConnectionStatus.SpeakerConnectedNoise2HI)
                {
                    // In detection, a connected speaker with too much noise gets the same code as
                    // Noise2HI. Calibration gives it a different code.
                    mresult = Win32Error.e_LANTENO_TOOMUCHNOISE;
                }

                // Cancellation is checked only after detection has finished. The position is
                // stepped back only for the last channel, which undoes the increment
                // MeasureResponse makes afterwards, so the same position is measured again.
                if (this._statusService.IsCancelled())
                {
                    _meqProcessor.MEQ.Cancel();
                    _meqProcessor.Prepare();
                    if (lastChannel)
                    {
                        _positionNumber--;
                    }
                    return Win32Error.e_LANTENO_CANCELLED;
                }

                // With an inverted microphone, the polarity verdict is flipped: 0 and e_LANTENO_POLARITY
                // swap places. Other codes are left as they are.
                if (_lantenoMic.GetPolarityInverted() == true)
                {
                    if (mresult == Win32Error.e_LANTENO_POLARITY)
                    {
                        mresult = (Win32Error)0;
                    }
                    else if (mresult == (Win32Error)0)
                    {
                        mresult = Win32Error.e_LANTENO_POLARITY;
                    }
                }

                // A speaker that is not connected is reported with type 0, and the processor's
                // detection result is not read.
                if (mresult == Win32Error.e_LANTENO_NOSPEAKERDETECTED)
                {
                    // 2.2.9.1 Detection Results
                    speakerType = 0;
                }
                else
                {
                    // A detection result that matches none of the cases below leaves speakerType
                    // as the caller passed it.
                    MEQ_SpeakerDetectionResult detecResult = _meqProcessor.MEQ.GetSpeakerDetectionResult();

                    // 2.2.9.1 Detection Results
                    if (detecResult == MEQ_SpeakerDetectionResult.SatelliteDetected)
                    {
                        speakerType = VSpeakerType.SPEAKER_SMALL;
                    }
                    else if (detecResult == MEQ_SpeakerDetectionResult.SubwoofeDetected)
                    {
                        speakerType = VSpeakerType.SUBWOOFER;
                    }
                    else if (detecResult == MEQ_SpeakerDetectionResult.NotDetected)
                    {
                        speakerType = 0;
                    }
                }

                return mresult;
            }
            catch
            {
                // Any exception during detection is returned as this code instead of being thrown.
                return Win32Error.e_LANTENO_DETECTION_NOT_DONE;
            }
        }

        /// <summary>
        /// The calibrate channel.
        /// </summary>
        /// <param name="speakerType">The speaker type.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="lastChannel">The last channel.</param>
        /// <returns>The calibrate channel.</returns>
        private Win32Error CalibrateChannel(ref VSpeakerType speakerType, int channel, bool lastChannel)
        {
            Win32Error mresult = (Win32Error)0;
            // Unlike DetectChannel, this method has no catch, so exceptions from the processor
            // reach the caller.
            MEQ_SpeakerConnectionStatus sc = _meqProcessor.PerformCalibration((byte)channel, this._statusService);

            if (sc == MEQ_SpeakerConnectionStatus.SpeakerDetected)
            {
                MEQ_SpeakerPolarity sp = _meqProcessor.MEQ.GetSpeakerPolarity();
                mresult = (byte)sp == 0 ? (Win32Error)0 : Win32Error.e_LANTENO_POLARITY;
            }
            else if (sc == MEQ_SpeakerConnectionStatus.MicNotConnected)
            {
                mresult = Win32Error.e_LANTENO_MICINPUTTOOLOW;
            }
            else if (sc == MEQ_SpeakerConnectionStatus.Noise2HI)
            {
                mresult = Win32Error.e_LANTENO_TOOMUCHNOISE;
            }
            else if (sc == MEQ_SpeakerConnectionStatus.SpeakerNotConnected)
            {
                mresult = Win32Error.e_LANTENO_NOSPEAKERDETECTED;
            }
            else if (sc == MEQ_SpeakerConnectionStatus.SpeakerConnectedNoise2HI)
            {
                // A connected speaker with too much noise gets a code of its own here. In
                // detection it shares the Noise2HI code.
                mresult = Win32Error.e_LANTENO_MAXLEVELREACHED;
            }

            // Cancellation is handled the same way as in detection: the position is stepped back
            // only for the last channel.
            if (this._statusService.IsCancelled())
            {
                _meqProcessor.MEQ.Cancel();
                _meqProcessor.Prepare();
                if (lastChannel)
                {
                    _positionNumber--;
                }
                return Win32Error.e_LANTENO_CANCELLED;
            }

            if (_lantenoMic.GetPolarityInverted() == true)
            {
                if (mresult == Win32Error.e_LANTENO_POLARITY)
                {
                    mresult = (Win32Error)0;
                }
                else if (mresult == (Win32Error)0)
                {
                    mresult = Win32Error.e_LANTENO_POLARITY;
                }
            }

            // During calibration polarity is not reported. Both polarity results are folded into
            // 0, so the inversion step above cannot change the outcome.
            if (mresult == Win32Error.e_LANTENO_POLARITY || (Win32Error)0 == mresult)
            {
                mresult = (Win32Error)0;
            }

            return mresult;
        }

        /// <summary>
        /// The set audio device class.
        /// </summary>
        /// <param name="className">The class name.</param>
        /// <returns>The set audio device class.</returns>
        public int SetAudioDeviceClass(string className)
        {
            // do not need to do anything
            return 0;
        }

        /// <summary>
        /// The set zone config.
        /// </summary>
        /// <param name="zoneConfig">The zone config.</param>
        public void SetZoneConfig(int[] zoneConfig)
        {
            // do nothing
            var capabilities = DevDef.DeviceCapabilities;
        }

        /// <summary>
        /// The get a d clineup.
        /// </summary>
        /// <returns>The get a d clineup.</returns>
        public float GetADCLineup()
        {
            return 1;
        }

        /// <summary>
        /// The get bypass cut.
        /// </summary>
        /// <returns>The get bypass cut.</returns>
        public float GetBypassCut()
        {
            return 0;
        }

        /// <summary>
        /// The get preamp gain from 30 d b.
        /// </summary>
        /// <returns>The get preamp gain from 30 d b.</returns>
        public float GetPreampGainFrom30dB()
        {
            return 0;
        }

        /// <summary>
        /// The get response length.
        /// </summary>
        /// <returns>The get response length.</returns>
        public int GetResponseLength()
        {
            // Must match the 16384-value cap in GetResponse. At 48000 Hz this is about 0.34 s of
            // response.
            return 16384;
        }

        /// <summary>
        /// The get sample rate.
        /// </summary>
        /// <returns>The get sample rate.</returns>
        public int GetSampleRate()
        {
            return 48000;
        }

        /// <summary>
        /// The get system delay.
        /// </summary>
        /// <returns>The get system delay.</returns>
        public int GetSystemDelay()
        {
            return 900;
        }

        /// <summary>
        /// The has separate mic input.
        /// </summary>
        /// <returns>The has separate mic input.</returns>
        public bool HasSeparateMicInput()
        {
            return true;
        }

        /// <summary>
        /// The initialize.
        /// </summary>
        /// <param name="reinitializeDetection">The reinitialize detection.</param>
        /// <returns>The initialize.</returns>
        public bool Initialize(bool reinitializeDetection)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The reinitialize.
        /// </summary>
        /// <returns>The reinitialize.</returns>
        public bool Reinitialize()
        {
            // Sends the next measurement back to detection.
            _positionNumber = 1;
            return true;
        }

        /// <summary>
        /// The set external delay.
        /// </summary>
        /// <param name="delay">The delay.</param>
        public void SetExternalDelay(int delay)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The set input channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>The set input channel.</returns>
        public int SetInputChannel(int channel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The set status service.
        /// </summary>
        /// <param name="statusService">The status service.</param>
        public void SetStatusService(StatusService statusService)
        {
            this._statusService = statusService;
        }

        /// <summary>
        /// The supports external delay.
        /// </summary>
        /// <returns>The supports external delay.</returns>
        public bool SupportsExternalDelay()
        {
            return false;
        }

        /// <summary>
        /// The get external delay.
        /// </summary>
        /// <returns>The get external delay.</returns>
        public int GetExternalDelay()
        {
            return 0;
        }
    }
}
