using System;
using System.Linq;

namespace PHASE.DP4000.MultEQPro.PA
{
    /// <summary>
    /// Wraps the custom beta block for MultEQ; each method writes or reads one gamma register on
    /// the device through the base protocol.
    /// </summary>
    class MEQ : BetaProtocol
    {
        /// <summary>
        /// Every operation-mode write goes through the OPMode register; the device acts on the
        /// value written, so the parameter registers for an operation must be set before this call.
        /// </summary>
        private void SetOPMode(MEQ_OPMode mode)
        {
            WriteCusType2(MEQ_GammaNumber.OPMode, mode);
        }

        public MEQ(ICommunicationPort communicationPort)
            : base(communicationPort, CusBetaNumber.MEQ)
        {


        }

        /// <summary>
        /// Sets the channel configuration.
        /// </summary>
        /// <param name="nnnn">The speaker bit configuration.</param>
        public void SetChannelConfiguration(uint nnnn)
        {
            WriteCusType4(MEQ_GammaNumber.PAF_ChannelConfiguration,nnnn);
        }


        /// <summary>
        /// Maps the output channel number to the framework's channel number.
        /// </summary>
        /// <param name="dspChannel">The channel index.</param>
        /// <param name="meqChannel">The output channel number for the selected framework channel.</param>
        public void MapOutputChannelIndexToFrameworkChannelIndex(DSPChannel dspChannel, MEQChannel meqChannel)
        {
            
            // Output channel map registers start at 80, one per MultEQ channel, so channel 3
            // writes register 83 with the DSP channel number.
            WriteCusType2((byte)(80+(byte)meqChannel), (byte)dspChannel);

        }

        public void InitializeDetection()
        {
            
            SetOPMode(MEQ_OPMode.InitDetection);
        }
        /// <summary>
        /// Sets the polarity of the calibration microphone.
        /// </summary>
        /// <param name="polarity">The microphone polarity.</param>
        public void SetMicPolarity(MEQ_MicPolarity polarity)
        {
            WriteCusType2(MEQ_GammaNumber.MicPolarity, polarity);
        }

        /// <summary>
        /// Enable or disable calibration microphone curve.
        /// </summary>
        /// <param name="correctApply">The apply or cancel a calibration microphone curve.</param>
        public void SetMicCorrectionCurveApply(MEQ_MicCorrectApply correctApply)
        {
            WriteCusType2(MEQ_GammaNumber.MicCorrect, correctApply);
        }

        /// <summary>
        /// Writes to the same RW_BLK register used for the response block remainder, so the value
        /// here and the block remainder overwrite each other.
        /// </summary>
        public void SetMicCorrectionCurve(byte nn)
        {
            WriteCusType2(MEQ_GammaNumber.RW_BLK,nn);
        }
        /// <summary>
        /// Sets the application mode to isntaller mode or stand alone mode.
        /// </summary>
        public void SetApplicationMode(MEQ_ApplicationMode mode)
        {
            WriteCusType2(MEQ_GammaNumber.App_Mode, mode);
        }

        /// <summary>
        /// Sets the MEQ to DSP stand alone mode.
        /// </summary>
        public void SetMEQToDSPStandAloneMode()
        {
            SetApplicationMode(MEQ_ApplicationMode.StandAlone);
        }


        /// <summary>
        /// Sets the MEQ to DSP installer mode.
        /// </summary>
        public void SetMEQToDSPInstallerMode()
        {
            SetApplicationMode(MEQ_ApplicationMode.Installer);
        }

        /// <summary>
        /// Sets the MEQ to DSP MEQ XT32 mode.
        /// </summary>
        public void SetMEQToDSPMETXT32Mode()
        {
            SetApplicationMode(MEQ_ApplicationMode.MEQXT32);
               
        }

        /// <summary>
        /// Sets the system's time delay.
        /// </summary>
        /// <param name="nnnn">The system delay for current detection process</param>
        public void SetSystemDelay(ushort nnnn)
        {
            WriteCusType3(MEQ_GammaNumber.System_Delay, nnnn);
               
        }

        public  void SetFlag(MEQ_Flag flag)
        {
            // The flag is stored in the MuteDAC register; GetFlag reads the same register back.
            WriteCusType2(MEQ_GammaNumber.MuteDAC, flag);
        }

        public MEQ_Flag GetFlag()
        {
            byte result = ReadCusType2(
                MEQ_GammaNumber.MuteDAC);
            // Any nonzero byte reads as High, not just the value SetFlag wrote.
            if (result == 0)
            {
                return MEQ_Flag.Low;
            }
            return MEQ_Flag.High;
        }

        public void SetChirpLevelAdjustment(byte adjustment)
        {
            WriteCusType2(MEQ_GammaNumber.Noise_Adj,adjustment);
               
        }
        
        public void SetMicInputChannel(byte channelIndex)
        {
            WriteCusType2(MEQ_GammaNumber.RW_CH,channelIndex);
               
        }

        public void SetChannelIndexForDetection(MEQChannel channel)
        {
            WriteCusType2(MEQ_GammaNumber.CH_Ind, channel);
           
        }

        /// <summary>
        /// Remaps indexes 0 to 7 to device channel numbers, for example 0 becomes 8 and 7 becomes
        /// 11; any index above 7 is passed through unchanged.
        /// </summary>
        public void SetChannelIndexForDetection(byte channel)
            
        {
            byte SetBitValues = channel;
            switch (SetBitValues)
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
            WriteCusType2(MEQ_GammaNumber.CH_Ind, channel);
           
        }

        /// <summary>
        /// Indexes 3 to 6 shift by 2 and index 7 by 4, so 3 becomes 5 and 7 becomes 11; indexes 0
        /// to 2 and above 7 are written unchanged.
        /// </summary>
        public void SetChannelIndexForspeakerPolarity(byte channel)
        {
            if ((channel.Equals(3))
                ||(channel.Equals(5))
                || (channel.Equals(4))
                || (channel.Equals(6)))
            {
                channel = (byte)(channel + 2);
            }
            else if (channel.Equals(7))
            {
                channel = (byte)(channel + 4);
            }
            WriteCusType2(MEQ_GammaNumber.RW_CH, channel);
            // Writing 5 to OPMode starts the operation for the channel just selected, so RW_CH
            // must be written first.
            WriteCusType2(MEQ_GammaNumber.OPMode, 5);
           byte test= ReadCusType2(MEQ_GammaNumber.Spkr_Detc);
           String s;
           s = Convert.ToString(test);
           // WriteToStatus has an empty body, so the two readback values are read but go nowhere.
           WriteToStatus(s);
            byte test1 = ReadCusType2(MEQ_GammaNumber.Pol_Switch);
            String s1;
            s1 = Convert.ToString(test1);
            WriteToStatus(s1);
        
        }
        private void WriteToStatus(string name)
        {
        }
        /// <summary>
        /// Starts the detection process for the selected channel index.
        /// </summary>
        public void StartDetectionProcess()
        {
            
            SetOPMode(MEQ_OPMode.StartDetection);
            
           
        }

        /// <summary>
        /// Gets the speaker detection status.
        /// </summary>
        /// <returns> The status of the detection process</returns>
        public MEQ_SpeakerDetectionStatus GetSpeakerDetectionStatus()
        {
            byte result = ReadCusType2(
                MEQ_GammaNumber.Detc_Done);
            // Enum.Parse on the number string accepts any byte, even one with no named member, so
            // an unknown status comes back as an unnamed value instead of throwing.
            return (MEQ_SpeakerDetectionStatus)
                System.Enum.Parse(typeof(MEQ_SpeakerDetectionStatus), result.ToString());
        }

        /// <summary>
        /// Gets the speaker connection status.
        /// </summary>
        /// <returns>The connection status of the speaker for the selected channel</returns>
        public MEQ_SpeakerConnectionStatus GetSpeakerConnectionStatus()
        {
            byte result = ReadCusType2(
                MEQ_GammaNumber.Detect_Report);
            return (MEQ_SpeakerConnectionStatus)
                System.Enum.Parse(typeof(MEQ_SpeakerConnectionStatus), result.ToString());
        }

        /// <summary>
        /// Sets the channel index for reading the selected channel's polarity and distance.
        /// </summary>
        /// <param name="channel">The selected channel's index number.</param>
        public void SetChannelIndexForReadingDectionResults(MEQChannel channel)
        {
            WriteCusType2(MEQ_GammaNumber.RW_CH, channel);       
        }

        /// <summary>
        /// Loads the measurement results for selected channel.
        /// </summary>
        public void LoadMeasurementResultsForSelectedChannel()
        {
            // The channel must already be selected with SetChannelIndexForReadingDectionResults
            // before this, or the results of the previously selected channel are loaded.
            SetOPMode(MEQ_OPMode.LoadMeasurementResults);
                             
        }

        /// <summary>
        /// Gets the speaker polarity result of the speaker detection process.
        /// </summary>
        /// <returns> The result of speaker polarity from the detection process.</returns>
        public MEQ_SpeakerPolarity GetSpeakerPolarity()
        {
            

            byte result = ReadCusType2(
              MEQ_GammaNumber.Pol_Switch);
            return (MEQ_SpeakerPolarity)
                System.Enum.Parse(typeof(MEQ_SpeakerPolarity),result.ToString());
        }

        /// <summary>
        /// Gets the speaker detection result of the speaker detection process.
        /// </summary>
        /// <returns> Thre result of speaker detection for the selected channel.</returns>
        public MEQ_SpeakerDetectionResult GetSpeakerDetectionResult()
        {
            

            byte result = ReadCusType2(
               MEQ_GammaNumber.Spkr_Detc);
            return (MEQ_SpeakerDetectionResult)
                System.Enum.Parse(typeof(MEQ_SpeakerDetectionResult), result.ToString());
        }

        /// <summary>
        /// Reads the crossover for power on selected channel.
        /// </summary>
        /// <returns> The crossover value for detected speaker.</returns>
        public ushort ReadCrossover()
        {
            // Reads the 16-bit value at gamma 54 of the selected channel; call after loading the
            // measurement results.
            return ReadCusType3(54);
        }

        /// <summary>
        /// Reads the distance for main speaker position after detection for the selected channel.
        /// </summary>
        /// <returns> The distance calculated for the selected channel.</returns>
        public ushort ReadDistanceForMainPosition()
        {
            // Reads the 16-bit value at gamma 56, right after the crossover pair at 54.
            return ReadCusType3(56);
        }
        /// <summary>
        /// Sets the position number for current calibration process.
        /// </summary>
        /// <param name="positionNumber">The position (main 1, main 2 or main 3) for calibration</param>
        public void SetPositionNumber(byte positionNumber)
        {
            WriteCusType2(MEQ_GammaNumber.Pos_Ind, positionNumber);
        }
        /// <summary>
        /// Starts the calibration process for the selected channel and position.
        /// </summary>
        public void StartCalibrationProcess()
        {
            SetOPMode(MEQ_OPMode.StartCalibration);
        }

        /// <summary>
        /// Gets the speaker calibration status.
        /// </summary>
        /// <returns>Calibration status of the selected speaker.</returns>
        public MEQ_SpeakerCalibrationStatus GetSpeakerCalibrationStatus()
        {
           byte result = ReadCusType2(
               MEQ_GammaNumber.Calb_Done);
            return (MEQ_SpeakerCalibrationStatus)
                System.Enum.Parse(typeof(MEQ_SpeakerCalibrationStatus), result.ToString());
            
        }

        /// <summary>
        /// Cancels the detection or calibration process for the selected speaker and position
        /// </summary>
        public void CancelDetectionOrCalibration()
        {
            SetOPMode(MEQ_OPMode.CancelMeasurement);
        }

        /// <summary>
        /// Sets the channel index for reading response curves obtained during detection or calibration process.
        /// </summary>
        /// <param name="channel">The channel number for reading curves</param>
        public void SetChannelIndexForReadingResponse(MEQChannel channel)
        {
            WriteCusType2(MEQ_GammaNumber.RW_CH, channel);
        }

        /// <summary>
        /// Sets the channel index for reading response curves obtained during detection or calibration process.
        /// </summary>
        /// <param name="channelIndex">The channel number for reading curves</param>
        public void SetChannelIndexForReadingResponse(byte channelIndex)
        {
            WriteCusType2(MEQ_GammaNumber.RW_CH, channelIndex);
        }

        /// <summary>
        /// Sets the block number quotient for reading response curves.
        /// </summary>
        /// <param name="blockNumber">The block number quotient.</param>
        public void SetBlockNumberQuotient(int blockNumber)
        {
            // The quotient shares the Mrate_Delay register; the int is cast to ushort, so values
            // above 65535 wrap.
            WriteCusType3(MEQ_GammaNumber.Mrate_Delay, (ushort)blockNumber);
        }

        /// <summary>
        /// Sets the block number remainder for reading response curves.
        /// </summary>
        /// <param name="blockNumber">The block number remainder.</param>
        public void SetBlockNumberRemainder(int blockNumber)
        {
            // Only the low byte of the remainder is kept, so 300 is written as 44.
            WriteCusType2(MEQ_GammaNumber.RW_BLK, (byte)blockNumber);
        }

        /// <summary>
        /// Loads the response block to the registers.
        /// </summary>
        public void DSPLoadsResponseBlockToRegisters()
        {
            // Writing 12 to OPMode makes the DSP copy the selected block into the read registers;
            // set channel, quotient and remainder first.
            WriteCusType2(MEQ_GammaNumber.OPMode, (byte)12);
        }

        /// <summary>
        /// Gets the bytes of response from the register.
        /// </summary>
        /// <param name="bytesToRead"> The number of bytes to read from the register.</param>
        /// <returns> Bytes of data representing the response.</returns>
        public byte[] HostReadsResponseBlockFromDSP(byte bytesToRead)
        {
            // The argument is ignored; a fixed 248 bytes are always read starting at register
            // 0x80, and the array made here is replaced by the read result.
            byte[] buffer = new byte[248];
            buffer =ReadCusType6(0x80, 248); 
            return buffer;
        }


        /// <summary>
        /// Starts the calculation process to calculate the FIR based on polarity, distance, crossover and the curves.
        /// </summary>
        public void StartCalculationProcess()
        {
            SetOPMode(MEQ_OPMode.StartCalculation);
        }

        /// <summary>
        /// Gets the calculation percentage.
        /// </summary>
        /// <returns>The calculation percentage.</returns>
        public byte GetCalculationPercentage()
        {
            // Poll this after StartCalculationProcess until it reports completion.
            return ReadCusType2(
                MEQ_GammaNumber.CalcPercent);
            
        }

        /// <summary>
        /// Sets the trim calculation.
        /// </summary>
        /// <param name="trimCalculationType">Type of the trim calculation.</param>
        public void SetTrimCalculation(MEQ_TrimCalculationType trimCalculationType)
        {
            WriteCusType2(MEQ_GammaNumber.Trim_Type, trimCalculationType);
               
        }

        /// <summary>
        /// Sets the trim calculation relative.
        /// </summary>

        public void SetTrimCalculationRelative()
        {
            SetTrimCalculation(MEQ_TrimCalculationType.Relative);
               
        }

        /// <summary>
        /// Sets the trim calculation absolute.
        /// </summary>

        public void SetTrimCalculationAbsolute()
        {
            SetTrimCalculation(MEQ_TrimCalculationType.Absolute);
               
        }

        /// <summary>
        /// Sets the flash starting address for MultEQ coefficients.
        /// </summary>
        /// <param name="flashAddress"> The address of the allocated area in flash memory</param>
        public void SetFlashStartingAddressForMultEQCoefficients(uint flashAddress)
        {
            // The coefficients are written starting at this address when WriteAllFiltersToFlash
            // runs, so set it before that call.
            WriteCusType4(MEQ_GammaNumber.Flash_Address, flashAddress);
        }

        /// <summary>
        /// Writes all filters to the flash memory.
        /// </summary>
        public void WriteAllFiltersToFlash()
        {
            SetOPMode(MEQ_OPMode.WriteFilterToFlash);
                      
        }
        
        /// <summary>
        /// Gets the flash writing status.
        /// </summary>
        public MEQ_FlashWritingStatus GetFlashWritingStatus()
        {
           byte result = ReadCusType2(
               MEQ_GammaNumber.Flash_Done);
            return (MEQ_FlashWritingStatus)
                System.Enum.Parse(typeof(MEQ_FlashWritingStatus), result.ToString());
        }

        public FlashWritingError GetFlashWritingError()
        {
            byte result = ReadCusType2(
                MEQ_GammaNumber.FlashErr);
            return (FlashWritingError)
                System.Enum.Parse(typeof(FlashWritingError), result.ToString());
        }
        /// <summary>
        /// Mutes all output channels.
        /// </summary>
        public void MuteAllOutputChannels()
        {
            // Uses the same OPMode register as detection and calibration, so writing it replaces
            // any operation in progress.
            SetOPMode(MEQ_OPMode.MuteAllOutputChannels);
               
        }

        /// <summary>
        /// Enables the audio pass through.
        /// </summary>
        public void EnableAudioPassThrough()
        {
            SetOPMode(MEQ_OPMode.EnableAudioPassThrough);
               
        }

        /// <summary>
        /// Enables the audio bypass.
        /// </summary>
        public void EnableAudioBypass()
        {
            SetOPMode(MEQ_OPMode.EnableAudioBypass);
               
        }

        /// <summary>
        /// Sets the channel map for output channel.
        /// </summary>
        public void SetChannelMapForOutputChannel(byte meqChannelFilter)
        {
            

        }

       

        /// <summary>
        /// Reads the MultEQ fimware version.
        /// </summary>
        /// <returns>The firmware version of the MultEQ.</returns>
        public uint ReadMultEQFimwareVersion()
        {
            Byte[] versionString = new Byte[4];
            versionString[0] = ReadCusType2((byte)112);
            versionString[1] = ReadCusType2((byte)113);
            versionString[2] = ReadCusType2((byte)114);
            versionString[3] = ReadCusType2((byte)115);
            UInt16[] string22;
            string22 = new UInt16[2];
            string22[0] = ReadCusType3(112);
            string22[1] = ReadCusType3(114);
            
            // The byte and word reads above and this conversion are not used; only the 32-bit
            // Version register read below is returned.
            ConvertBytesToUInt32(versionString, 0); 
            uint check = ReadCusType4(MEQ_GammaNumber.Version);
            return check;
         
        }

        /// <summary>
        /// sets the type of target curves
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">type of target curve</param>
        internal void SetTargetCurve(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }
        

        /// <summary>
        /// sets the sampling rate
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="rate">rate of sampling</param>
        internal void SetSamplingRate(MEQ_GammaNumber mEQ_GammaNumber, byte rate)
        {
            WriteCusType2(mEQ_GammaNumber, rate);
        }
        
        /// <summary>
        /// sets the channel number
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">channel number</param>
        internal void SetChannelNumber(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }
       
        /// <summary>
        /// sets block number
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">block number</param>
        internal void SetBlockNumber(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }
        
        /// <summary>
        /// transfers data from DSP to MEQ
        /// </summary>
        internal void ThransferDataFromDSP()
        {
            // Writes value 0x12 to gamma 0x06 directly by number, not through a named gamma
            // constant.
            WriteCusType2(0x06, 0x12);
        }

        /// <summary>
        /// Transfers the filters to MEQ.
        /// </summary>
        /// <param name="val1">Gamma number of filters.</param>
        /// <param name="val2">byte value of the filter.</param>
        /// <param name="val">Value of float array of filter.</param>
        public void TransferFilterstoMEQ(byte val1, byte val2,float[] val)
        {
            // Despite the name, this calls the read routine, passing the gamma, a byte and the
            // float array.
            ReadCusType6(val1,val2,val);
        }

        /// <summary>
        /// transfers data from MEQ to DSP
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">OPmode index</param>
        internal void TransferDataFromMEQtoDSP(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// sets flash address
        /// </summary>
        /// <param name="offset">gamma number</param>
        /// <param name="val1">flash address</param>
        /// <param name="val2">flash address</param>
        public void SetFlashAddress(ushort offset, ushort val1, ushort val2)
        {
           // The flash address is sent as two 16-bit halves to the register given by offset.
           WriteCusType4(offset, val1, val2);
        }

        /// <summary>
        /// write all filters to flash
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">writing operation</param>
        public void WriteAllFiltersoFlash(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// Loads the filters from flash.
        /// </summary>
        /// <param name="mEQ_GammaNumber">Gamma number.</param>
        /// <param name="index">operation index.</param>
        public void LoadFiltersFromFlash(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// Checkses the flash writing status.
        /// </summary>
        /// <param name="offset">The gamma number.</param>
        public byte CheckFlashWritingStatus(byte offset)
        {
            return ReadCusType2(offset);
        }

        /// <summary>
        /// enables MeqIn process
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">operation index</param>
        public void EnableMultEQ(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// mutes all channel
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">operation index</param>
        public void MuteAllChannel(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// Sets the type of the signal.
        /// </summary>
        /// <param name="mEQ_GammaNumber">Gamma number.</param>
        /// <param name="index">index value of signal type pink or white.</param>
        public void SetSignalType(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// Sets the mic input channel.
        /// </summary>
        /// <param name="mEQ_GammaNumber">The gamma number.</param>
        /// <param name="index">The input values.</param>
        public void SetMicInputChannel(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        
        }

        /// <summary>
        /// Sets the channel index.
        /// </summary>
        /// <param name="mEQ_GammaNumber">The gamma number.</param>
        /// <param name="index">The index values.</param>
        public void SetChannelIndex(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// sets the SPL continuous averaging method
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">averaging value</param>
        public void SPLContinuousAverageMethod(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// Sets the SPL moving average method
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">averaging value</param>
        public void SPLMovingAverageMethod(MEQ_GammaNumber mEQ_GammaNumber, byte index)
        {
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// sets channel map for loading and filtering
        /// </summary>
        /// <param name="mEQ_GammaNumber">gamma number</param>
        /// <param name="index">channel map value</param>
        public void SetChannelMapLoadingFiltering(byte  mEQ_GammaNumber, byte index)
        {
            // Takes a raw gamma byte rather than a MEQ_GammaNumber, so any register number can be
            // written.
            WriteCusType2(mEQ_GammaNumber, index);
        }

        /// <summary>
        /// Reads the level value.
        /// </summary>
        /// <param name="index">Index which is used to read the values</param>
        /// <returns>reads the level from the MEQ</returns>
        public ushort ReadLevelValue(ushort index)
        {
            return ReadCusType3(index);
        }

        public void Cancel()
        {
            // Writes 13 to OPMode directly; CancelDetectionOrCalibration does the same through the
            // named mode.
            WriteCusType2(MEQ_GammaNumber.OPMode, 13);
        }
    }
}
