/*
 * Controls a MultEQ measurement device through one communication port, which the constructor wraps
 * in nine protocol blocks shared by every method. Prepare runs the setup chain in a fixed order:
 * speaker types, audio bypass, framework, channel map, installer mode, microphone, detection and
 * chirp level. Detection, calibration and calculation are blocking loops that poll a device flag
 * or status between Thread.Sleep calls, muting and unmuting through the MCU around each flag
 * handshake. Per-channel delays and trims arrive as float[,] arrays whose first eight rows are
 * read from column 0. They are either applied live to PCE and VOL or converted to bytes and
 * written to EEPROM through the MCU.
 */
namespace PHASE.DP4000.MultEQPro
{
    using System;
    using PA;
    using System.Threading;

    /// <summary>
    /// The processor object for MultEQ troubleshooting tool
    /// </summary>
    public class MEQProcessor
    {

        /// <summary>
        /// The one port passed to the constructor; every protocol block below is built on it, so
        /// opening or closing it affects all of them at once.
        /// </summary>
        private ICommunicationPort _communicationPort;

        #region *** private beta protocol *** 

        /// <summary>
        /// These blocks are assigned only in the constructor. MCU and BM have no property, so code
        /// outside this class reaches them only through the methods here.
        /// </summary>
        private IO _io;

        private IB _ib;

        private MEQ _meq;

        private DEC _dec;

        private PCE _pce;

        private VOL _vol;

        private SYS _sys;

        private MCU _mcu;

        private BM _bm;

        #endregion

        #region *** private beta protocol properties ***

        internal IO IO
        {
            get { return _io; }
        }

        internal IB IB
        {
            get { return _ib; }
        }

        internal MEQ MEQ
        {
            get { return _meq; }
        }

        internal DEC DEC
        {
            get { return _dec; }
        }

        internal PCE PCE
        {
            get { return _pce; }
        }

        internal VOL VOL
        {
            get { return _vol; }
        }

        internal SYS SYS
        {
            get { return _sys; }
        }

        #endregion

        #region *** internal utility method ***

        /// <summary>
        /// Switches the input and output shortcuts off and pauses 100 ms before selecting analog
        /// stereo 48 on both sides. The decoder is then restarted with those selections in place.
        /// </summary>
        internal void IOReset()
        {
            _io.ExecPA17IIn(IO_SC_PA17IIn.None);
            _io.ExecPA17IIn(IO_SC_PA17IIn.OutNone);
            Thread.Sleep(100);

            _io.ExecPA17IIn(IO_SC_PA17IIn.AnalogStereo48);
            _io.ExecPA17IIn(IO_SC_PA17IIn.OutAnalogStereo48);
            _dec.SetCommand(DEC_Command.Restart);
        }

        /// <summary>
        /// The order matters: ResetSpeakerType throws out of Prepare before any later step runs.
        /// The channel configuration is read from SYS only after SetupFramework has restarted the
        /// decoder and set the sample rate override.
        /// </summary>
        internal void Prepare()
        {
            ResetSpeakerType();
            _meq.EnableAudioBypass();
            SetupFramework(DevDef.SampleRate);
            ProvideFrameworkConfiguration();
            MapOutputChannelIndexToFrameworkChannelIndex();
            SetApplicationMode();
            SetupMic();
            InitDetection();
            SetChirpLevelAdjustment();
        }

        /// <summary>
        /// Forwards to SetVOLTrim, which doubles each dB value before the cast to ushort.
        /// </summary>
        internal void SetValueTrime(Array levels_dB)
        {
            SetVOLTrim(levels_dB);        
        }

        internal void SetValueDelay(Array delays)
        {
            SetPCEDELDelay(delays);
        }

        /// <summary>
        /// Takes column 0 of rows 0 to 7 and truncates each value to a byte, so 12.9 is stored as
        /// 12. The array must be a float[,] with at least eight rows, or the cast or indexing
        /// throws.
        /// </summary>
        internal void setDistanceDelay(Array delays)
        {
            float[,] d = (float[,])delays;

            byte[] sendValue = new byte[8];

            sendValue[0] = (byte)d[0,0];
            sendValue[1] = (byte)d[1, 0];
            sendValue[2] = (byte)d[2, 0];
            sendValue[3] = (byte)d[3, 0];
            sendValue[4] = (byte)d[4, 0];
            sendValue[5] = (byte)d[5, 0];
            sendValue[6] = (byte)d[6, 0];
            sendValue[7] = (byte)d[7, 0];

            _mcu.WriteDistanceToEEPROM(sendValue);
        }
        #endregion

        /// <summary>
        /// Sets Mute
        /// </summary>
        public void MuteSystem()
        {
            // Muting and unmuting both go through the MCU block, not VOL.
            _mcu.MuteAll();
        }

        /// <summary>
        /// Sets Unmute
        /// </summary>
        public void UnmuteSystem()
        {
            _mcu.UnmuteAll();
        }

        /// <summary>
        /// Creates a new instance of MEQProcessor
        /// </summary>
        /// <param name="communicationPort">Communicates with the device</param>
        public MEQProcessor(ICommunicationPort communicationPort)
        {
            // No null check happens here; a null port reaches each block constructor as null.
            _communicationPort = communicationPort;

            _io = new IO(_communicationPort);
            _ib = new IB(_communicationPort);
            _meq = new MEQ(_communicationPort);
            _dec = new DEC(_communicationPort);
            _pce = new PCE(_communicationPort);
            _vol = new VOL(_communicationPort);
            _sys = new SYS(_communicationPort);
            _mcu = new MCU(_communicationPort);
            _bm = new BM(_communicationPort);            
        }
        /// <summary>
        /// Opens only when a port exists and is currently closed, so calling Open twice leaves an
        /// open port alone.
        /// </summary>
        public void Open()
        {
            if (_communicationPort != null && _communicationPort.IsOpen == false && _communicationPort.IsOpen == false)
            {
                _communicationPort.Open();
            }
        }

        /// <summary>
        /// Unlike Open and Close, this does not check for a null port.
        /// </summary>
        public void Init()
        {
            _communicationPort.Init();
        }

        /// <summary>
        /// Closes communication port
        /// </summary>
        public void Close()
        {
            if (_communicationPort != null && _communicationPort.IsOpen == true)
            {
                _communicationPort.Close();
            }
        }

        #region *** internal utility method ***

        /// <summary>
        /// The delay and trim overloads without arguments zero every channel first. Custom ASP gear
        /// is selected, the decoder is restarted, and the method waits 500 ms before selecting the
        /// analog stereo 48 input. It then sets ramp time, master control, master offset and the
        /// requested sample rate override.
        /// </summary>
        internal void SetupFramework(IB_SampleRateOverride sampleRate)
        {            
            SetPCEDELDelay();
            SetVOLTrim();

            _dec.SetASPGearControl(DEC_ASPGearControl.Cus);
            _dec.SetCommand(DEC_Command.Restart);

            Thread.Sleep(500);
            _io.ExecPA17IIn(IO_SC_PA17IIn.AnalogStereo48);

            _vol.SetRampTime(0);
            _vol.SetControlMaster(6);
            _vol.SetOffsetMaster(0X7FFF);
            _ib.SetSampleRateOverride(sampleRate);
        }

        /// <summary>
        /// Crossover array indexes follow the delay row order, so pairs are (0, 2) for LR, (3, 6)
        /// for LSRS and (4, 5) for LBRB, while centre uses index 1 alone. The array needs at least
        /// seven elements.
        /// </summary>
        internal void SetCrossovers(float[] crossovers)
        {
            _bm.SetCrossOver(BM_Channel.LR, Compare(crossovers[0], crossovers[2]));
            _bm.SetCrossOver(BM_Channel.CEN, Compare(crossovers[1], 0));
            _bm.SetCrossOver(BM_Channel.LSRS, Compare(crossovers[3], crossovers[6]));
            _bm.SetCrossOver(BM_Channel.LBRB, Compare(crossovers[4], crossovers[5]));
        }

        /// <summary>
        /// Builds the same four crossover values as SetCrossovers, in LR, CEN, LSRS, LBRB order,
        /// and writes them to EEPROM instead of to BM.
        /// </summary>
        internal void setMCUCrossovers(float[] crossovers)
        {
            byte[] n = new byte[4];

            n[0] = Compare(crossovers[0], crossovers[2]);
            n[1] = Compare(crossovers[1], 0);
            n[2] = Compare(crossovers[3], crossovers[6]);
            n[3] = Compare(crossovers[4], crossovers[5]);

            _mcu.WriteCrossoverToEEPROM(n);           
        }

        /// <summary>
        /// Wraps the single value b in a one-byte array and writes it to EEPROM with a as the first
        /// argument.
        /// </summary>
        internal void setMCUByte(byte a, byte b)
        {
            byte[] c = new byte[1];

            c[0] = b;

            _mcu.WriteCloseToEEPROM(a, c);

        }

        /// <summary>
        /// Takes the larger of the two values, clamps it to 40..200 and truncates it. Compare(30,
        /// 80) gives 80, Compare(12, 0) gives 40, Compare(250, 10) gives 200, and Compare(95.8, 0)
        /// gives 95.
        /// </summary>
        private byte Compare(float a, float b)
        {
            float send = 0;

            send = a > b ? a : b;

            if (send < 40)
                send = 40;

            if (send > 200)
                send = 200;

            return (byte)send;
        }

        /// <summary>
        /// Rows 0 to 7 map to Left, Cntr, Rght, RSur, RBak, Back, Surr and Subw. Each value is
        /// truncated to ushort, so 3.7 is sent as 3.
        /// </summary>
        private void SetPCEDELDelay(Array delays)
        {
            float[,] d = (float[,])delays;

            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Left, (ushort)d[0, 0]);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Cntr, (ushort)d[1, 0]);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Rght, (ushort)d[2, 0]);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.RSur, (ushort)d[3, 0]);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.RBak, (ushort)d[4, 0]);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Back, (ushort)d[5, 0]);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Surr, (ushort)d[6, 0]);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Subw, (ushort)d[7, 0]);
        }

        /// <summary>
        /// Zeroes all eight channels and also Master, which the array overload never sets.
        /// </summary>
        private void SetPCEDELDelay()
        {
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Left, 0);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Rght, 0);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Cntr, 0);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Surr, 0);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.RSur, 0);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Back, 0);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.RBak, 0);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Subw, 0);
            _pce.SetDELDelay(PCE_GammaNumber_DELDelay.Master, 0);
        }

        /// <summary>
        /// Each dB value is doubled before truncation, so 4.5 is sent as 9 and 4.7 also as 9 (9.4).
        /// </summary>
        private void SetVOLTrim(Array levels_dB)
        {
            float[,] m = (float[,])levels_dB;

            _vol.SetTrim(VOL_GammaNumber_Trim.Left, (ushort)(m[0, 0] * 2));
            _vol.SetTrim(VOL_GammaNumber_Trim.Cntr, (ushort)(m[1, 0] * 2));
            _vol.SetTrim(VOL_GammaNumber_Trim.Rght, (ushort)(m[2, 0] * 2));
            _vol.SetTrim(VOL_GammaNumber_Trim.RSur, (ushort)(m[3, 0] * 2));
            _vol.SetTrim(VOL_GammaNumber_Trim.RBak, (ushort)(m[4, 0] * 2));
            _vol.SetTrim(VOL_GammaNumber_Trim.Back, (ushort)(m[5, 0] * 2));
            _vol.SetTrim(VOL_GammaNumber_Trim.Surr, (ushort)(m[6, 0] * 2));
            _vol.SetTrim(VOL_GammaNumber_Trim.Subw, (ushort)(m[7, 0] * 2));

        }

        /// <summary>
        /// Uses the same doubling and row order as SetVOLTrim but stores bytes in EEPROM, so values
        /// whose doubled result exceeds a byte do not survive the cast.
        /// </summary>
        public void setMCUVOLTrim(Array levels_dB)
        {
            float[,] m = (float[,])levels_dB;

            byte[] s = new byte[8];

            s[0] = (byte)(m[0, 0] * 2);
            s[1] = (byte)(m[1, 0] * 2);
            s[2] = (byte)(m[2, 0] * 2);
            s[3] = (byte)(m[3, 0] * 2);
            s[4] = (byte)(m[4, 0] * 2);
            s[5] = (byte)(m[5, 0] * 2);
            s[6] = (byte)(m[6, 0] * 2);
            s[7] = (byte)(m[7, 0] * 2);

            _mcu.WriteTrimToEEPROM(s);
        }

        /// <summary>
        /// Zeroes the same eight channels as the array overload; unlike the delay reset, no Master
        /// entry is included.
        /// </summary>
        private void SetVOLTrim()
        {
            _vol.SetTrim(VOL_GammaNumber_Trim.Left, 0);
            _vol.SetTrim(VOL_GammaNumber_Trim.Rght, 0);
            _vol.SetTrim(VOL_GammaNumber_Trim.Cntr, 0);
            _vol.SetTrim(VOL_GammaNumber_Trim.Surr, 0);
            _vol.SetTrim(VOL_GammaNumber_Trim.RSur, 0);
            _vol.SetTrim(VOL_GammaNumber_Trim.Subw, 0);
            _vol.SetTrim(VOL_GammaNumber_Trim.Back, 0);
            _vol.SetTrim(VOL_GammaNumber_Trim.RBak, 0);
        }

        /// <summary>
        /// Reads the channel configuration SYS requests and passes that value to MEQ unchanged.
        /// </summary>
        internal void ProvideFrameworkConfiguration()
        {
            uint channelConfReq = _sys.GetChannelConfigurationRequest();
            _meq.SetChannelConfiguration(channelConfReq);
        }

        /// <summary>
        /// Any failing speaker-type write propagates to the caller, and the remaining writes in
        /// this block are skipped.
        /// </summary>
        internal void ResetSpeakerType()
        {
            try
            {
                _sys.SetSpeakerMainLarge2();
                _sys.SetSpeakerCntrLarge1();
                _sys.SetSpeakerSurrLarge2();
                _sys.SetSpeakerSubwBass1();
                _sys.SetSpeakerBackLarge2();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Each DSP output channel is bound to a MEQ framework channel index; left surround maps to
        /// RWID and the subwoofer to RHGT.
        /// </summary>
        internal void MapOutputChannelIndexToFrameworkChannelIndex()
        {
            _meq.MapOutputChannelIndexToFrameworkChannelIndex(DSPChannel.LEFT, MEQChannel.LEFT);
            _meq.MapOutputChannelIndexToFrameworkChannelIndex(DSPChannel.RGHT, MEQChannel.RGHT);
            _meq.MapOutputChannelIndexToFrameworkChannelIndex(DSPChannel.CNTR, MEQChannel.CNTR);
            _meq.MapOutputChannelIndexToFrameworkChannelIndex(DSPChannel.LSUR, MEQChannel.RWID);
            _meq.MapOutputChannelIndexToFrameworkChannelIndex(DSPChannel.RSUR, MEQChannel.RSUR);
            _meq.MapOutputChannelIndexToFrameworkChannelIndex(DSPChannel.LBAK, MEQChannel.LBAK);
            _meq.MapOutputChannelIndexToFrameworkChannelIndex(DSPChannel.RBAK, MEQChannel.RBAK);
            _meq.MapOutputChannelIndexToFrameworkChannelIndex(DSPChannel.SUBW, MEQChannel.RHGT);
        }

        /// <summary>
        /// Sets the microphone polarity to out of phase, then issues the MultEQ firmware version
        /// read.
        /// </summary>
        internal void SetupMic()
        {
            _meq.SetMicPolarity(MEQ_MicPolarity.OutOfPhase);
			_meq.ReadMultEQFimwareVersion();
        }

        internal void InitDetection()
        {
            _meq.InitializeDetection();
        }

        /// <summary>
        /// Sets application mode to Install
        /// </summary>
        internal void SetApplicationMode()
        {
            _meq.SetApplicationMode(MEQ_ApplicationMode.Installer);
        }

        internal void SetChirpLevelAdjustment()
        {
            _meq.SetChirpLevelAdjustment(250);
        }

        /// <summary>
        /// Polls every 500 ms until GetFlag returns anything other than Low. The sleep also runs
        /// after the last read, so each call takes at least 500 ms, and it has no time limit.
        /// </summary>
        private void WaitingForFlagHigh()
        {
            MEQ_Flag timeOut = MEQ_Flag.Low;
            while (timeOut == MEQ_Flag.Low)
            {
                timeOut = _meq.GetFlag();
                Thread.Sleep(500);            
            }
        }

        /// <summary>
        /// Performs Detection
        /// </summary>
        public void PerformDetection()
        {
            // Uses mic input 7 and detection index 11, then waits for one flag handshake. Unlike
            // the overload with a channel index, it leaves the system muted and returns no status.
            MuteSystem();
            _meq.SetFlag(MEQ_Flag.Low);
            _meq.SetMicInputChannel((byte)7);
            _meq.SetChannelIndexForDetection((byte)11);
            _meq.StartDetectionProcess();
            WaitingForFlagHigh();
            _meq.SetFlag(MEQ_Flag.Low);
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Each cycle waits for the flag, mutes, waits again, unmutes and then reads detection
        /// status, repeating until it leaves NotDone. Cancellation cancels the device, mutes output
        /// and returns the current connection status.
        /// </summary>
        internal MEQ_SpeakerConnectionStatus PerformDetection(byte channelIndex, Lanteno.MultEQ4.StatusService statusService)
        {
            // Sequence before the loop: mute, clear the flag, start detection, wait for the flag,
            // unmute, pause 200 ms, read one unit from the MCU, then clear the flag again.
            MuteSystem();            
            _meq.SetFlag(MEQ_Flag.Low);
            _meq.SetMicInputChannel((byte)7);
            // The parsed value is not used afterwards; channelIndex is passed straight to the
            // device.
            MEQChannel channel = (MEQChannel)Enum.Parse(typeof(MEQChannel), channelIndex.ToString());
            _meq.SetChannelIndexForDetection(channelIndex);
            _meq.StartDetectionProcess();
            WaitingForFlagHigh();
            UnmuteSystem();            
            Thread.Sleep(200);
            _communicationPort.ReadFromMCU(1);
            _meq.SetFlag(MEQ_Flag.Low);
            Thread.Sleep(1000);

            MEQ_SpeakerDetectionStatus speakerDetectionStatus = MEQ_SpeakerDetectionStatus.NotDone;
            while (speakerDetectionStatus == MEQ_SpeakerDetectionStatus.NotDone)
            {
                WaitingForFlagHigh();
                MuteSystem();
                _meq.SetFlag(MEQ_Flag.Low);
                WaitingForFlagHigh();
                UnmuteSystem();
                _meq.SetFlag(MEQ_Flag.Low);
                Thread.Sleep(100);
                speakerDetectionStatus = _meq.GetSpeakerDetectionStatus();

                if (speakerDetectionStatus == MEQ_SpeakerDetectionStatus.NotDone)
                {
                    // Cancellation is checked ten times, 100 ms apart, so a cancel request is seen
                    // within about one second while the status is NotDone.
                    for (int i = 0; i < 10; i++)
                    {
                        if (statusService.IsCancelled() == true)
                        {
                            _meq.Cancel();
                            MuteSystem();
                            return _meq.GetSpeakerConnectionStatus();
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                }
            }

            // Reached only once detection status leaves NotDone; output is muted before the final
            // connection status is read.
            MuteSystem();
            MEQ_SpeakerConnectionStatus status = _meq.GetSpeakerConnectionStatus();
            return status;
        }

        /// <summary>
        /// Sends channel indexes 0 to 7 one after another, with no wait or flag check between them.
        /// </summary>
        public void SpeakerPolarity()
        {
            for (int i = 0; i < 8; i++)
            {
                _meq.SetChannelIndexForspeakerPolarity((byte)i);
            }
        }

        /// <summary>
        /// Performs Calibration
        /// </summary>
        internal MEQ_SpeakerConnectionStatus PerformCalibration(byte channelIndex, Lanteno.MultEQ4.StatusService statusService)
        {
            // Uses the detection channel index setter, then starts calibration instead of
            // detection; the flag handshake mirrors PerformDetection.
            MuteSystem();
            _meq.SetFlag(MEQ_Flag.Low);
            _meq.SetMicInputChannel((byte)7);
            _meq.SetChannelIndexForDetection(channelIndex);
            _meq.StartCalibrationProcess();
            WaitingForFlagHigh();
            UnmuteSystem();
            _meq.SetFlag(MEQ_Flag.Low);
            Thread.Sleep(1000);

            MEQ_SpeakerCalibrationStatus speakerCalibrationStatus = MEQ_SpeakerCalibrationStatus.NotDone;
            while (speakerCalibrationStatus == MEQ_SpeakerCalibrationStatus.NotDone)
            {
                WaitingForFlagHigh();
                MuteSystem();
                _meq.SetFlag(MEQ_Flag.Low);
                WaitingForFlagHigh();
                UnmuteSystem();
                _meq.SetFlag(MEQ_Flag.Low);
                Thread.Sleep(100);
                speakerCalibrationStatus = _meq.GetSpeakerCalibrationStatus();

                if (speakerCalibrationStatus == MEQ_SpeakerCalibrationStatus.NotDone)
                {
                    // On cancel the device is told to cancel and the method returns
                    // SpeakerDetected immediately, leaving the system unmuted after the last loop
                    // step.
                    for (int i = 0; i < 10; i++)
                    {
                        if (statusService.IsCancelled() == true)
                        {
                            _meq.Cancel();
                            speakerCalibrationStatus = MEQ_SpeakerCalibrationStatus.Done;
                            return MEQ_SpeakerConnectionStatus.SpeakerDetected;
                        }
                        else
                        {
                            Thread.Sleep(100);
                        }
                    }
                }
            }

            // After calibration leaves NotDone, the system is muted and the connection status is
            // read, passed to WriteToStatus as text and returned.
            MuteSystem();
            MEQ_SpeakerConnectionStatus status = _meq.GetSpeakerConnectionStatus();
            WriteToStatus(Convert.ToString(status));
            return status;
        }

        /// <summary>
        /// Performs Calculation
        /// </summary>
        public void PerformCalculation()
        {
            // Polls every 500 ms and stops only when the percentage equals exactly 100. Any other
            // value, including one above 100, keeps the loop running.
            _meq.StartCalculationProcess();

            byte calcPercentage = 0;

            while(calcPercentage != 100)
            {
                Thread.Sleep(500);
                calcPercentage = _meq.GetCalculationPercentage();
            }            
        }

        /// <summary>
        /// Reads every SYS_GammaNumber_Speaker value in enum order and discards the results. It
        /// returns true once all reads finish; an exception from a read propagates instead.
        /// </summary>
        internal bool CheckSpeaker()
        {
            foreach (SYS_GammaNumber_Speaker channel in Enum.GetValues(typeof(SYS_GammaNumber_Speaker)))
            {
                _sys.GetSpeaker(channel);
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Receives the calibration status text; its body is empty, so the call has no effect.
        /// </summary>
        private void WriteToStatus(string name)
        {
        }


    }
}
