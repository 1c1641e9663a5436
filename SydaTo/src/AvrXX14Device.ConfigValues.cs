/*
 * Supplies the device's fixed capability values (filter limits, trim range, target-curve handling)
 * to the MultEQ host and handles its lifecycle and configuration requests. Initialize registers
 * the brand, reads versions, optionally runs the detection dialog and opens the AVR link.
 * ReenterCalibrationMode builds on Initialize and then sends the init-measure request, while
 * OnApplicationExiting closes whichever port is open and disconnects. The flags blLantenoModeOn
 * and blInitMeasure are shared by these methods and decide whether any device work is done.
 * SetConfigValue dispatches on a setting name; its subwoofer branches patch command templates and
 * send each one with up to three attempts, stopping at the first failure and reporting it through
 * ct.OutputException rather than throwing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Reflection;

using Lanteno.MultEQ4;

namespace SydaTo
{
    public partial class AvrXX14Device : LantenoMic, IMultEQDevice, IALResponseMeasurement, IALMeasurement
    {

		//TargetCurves are not supported for X1.
        public int GetInternalTargetCurveIndex(int selectedIndex, int channel)
        {
            // Index 100 passes through unchanged and every other index is shifted up by one, so 0
            // becomes 1 and 5 becomes 6; channel never affects the result.
            if (selectedIndex == 100)
            {
                return 100;
            }
			//The minus value is not supported on RALRALIX AVR.
			return selectedIndex + 1;
        }

        public virtual Image GetLogo(Size size, PixelFormat pixelFormat)
        {
            // No logo is supplied; callers get null for any size or pixel format.
            return null;
        }

        public float GetMaximumFilterCut(){
			// The cut limit is given as a negative gain, so together with GetMaximumFilterGain the
			// filter range runs from -20 to +9.
			return -20.0f;
        }

        public float GetMaximumFilterGain()
        {
            return 9.0f;
        }

        public string GetMeasurementClassName() { return null; }

        public string GetMicroFirmwareVersion()
        {
            // MainVersion is reset and refreshed by Initialize through GetVersionInfo, so
            // Initialize must run first for a current value.
            return this.MainVersion;
        }

        public bool GetMultEQOn()
        {
            // The three-second wait runs on every call before EnableMultEQ, and the method reports
            // true whatever EnableMultEQ does.
            System.Threading.Thread.Sleep(3000);
            EnableMultEQ();
            
            return true;
        }

        public virtual string GetName() { return brand.selListName();}

        public bool GetRequiresLicensing() { return true; }

        public MultEQProScreen[]  GetScreensToShow() { return null; }
            

        public MultEQProScreen[]  GetScreensToSkip() { return null; }

        public string GetSerialNumber()
        {
            // When the mode flag is clear, no MAC address is requested and the fixed text is
            // returned instead.
            if (blLantenoModeOn == false)
            {
                return "unavailable";
            }
            else
            {
                string MacAddress = GetMacAddress();
                // A null MAC address is treated as a communication failure and raised as an
                // exception, not returned as placeholder text.
                if( MacAddress == null)
                {
                      throw new CommunicationException();
                }
                else
                {
                    // The serial number is the model's part-series prefix followed directly by the
                    // MAC text, with no separator.
                    return mdl.rPartsSeriName + MacAddress;
                }
            }
        }

        public string GetShortName()
        {
            return mdl.rMdlShortName;
        }
            

        public float[] GetTargetCurve(int selectedIndex, int channel) { return null; }

        public void GetTargetCurves(ArrayList curveList) 
        {
            // Removes the first entry of the caller's list in place; an empty list makes
            // RemoveAt(0) throw ArgumentOutOfRangeException.
            curveList.RemoveAt(0);
        }

        public int[ ] GetTargetCurvesToTransfer(int selectedIndex)
        {
            // The result is always -1 followed by the caller's index, so selectedIndex 3 yields
            // {-1, 3}.
            int[] intArray = new int[2];
            intArray[0]= -1;
            intArray[1] = selectedIndex;
            return intArray;
        }

        public float GetTrimLevelResolution()
        {
            // With steps of 0.5 and the limits below, the trim range from -12 to +12 holds 49
            // settable values. The trim encoding in SetConfigValue doubles the float, which gives
            // the same half-step unit.
            return 0.5f;
        }

        public float GetTrimMax()
        {
            return 12.0f;
        }

        public float GetTrimMin()
        {
            return -12.0f;
        }

        public bool GetUseStrictConfiguration() { return false; }

        public virtual bool Initialize(bool reinitializeDetection)
        {
            // The brand is registered first so that later AvrBrandElement calls, such as the
            // message box title in SetConfigValue, use this device's brand.
            AvrBrandElement.SetInstance(brand);
            // The version strings are reset before GetVersionInfo, so they read "unavailable" only
            // when the device does not answer.
            this.MainVersion = "unavailable";
            this.DSPVersion = "unavailable";
            GetVersionInfo();

            if (reinitializeDetection) {
                // ShowDialog runs before ComNum is checked, so the dialog can still set the port;
                // a ComNum of -1 afterward aborts.
                ShowDialog();
            }

            // A port number of -1 returns false before any communication is attempted.
            if (ComNum == -1) {
                return false;
            }

            eRESULT eRet = RalralixInitial(ComNum, reinitializeDetection);
            if (eRet != eRESULT.OK)
            {
                ct.OutputException(eRet);

                // A port-open failure returns at once, since no port was opened and nothing needs
                // closing.
                if (eRet == eRESULT.PORTOPEN_ERROR)
                {
                    return false;
                }
                else
                {
                    // Only one port is closed: btrx is checked first, and stcom is checked only
                    // when btrx is not open.
                    if (btrx.bcom.IsOpen == true)
                    {
                        btrx.CloseComPort();
                    }
                    else if (stcom.bcom.IsOpen == true)
                    {
                        stcom.CloseComPort();
                    }

                    // A disconnect is requested only if the mode flag was set. The flag is cleared
                    // even when the disconnect fails, after the failure has been reported.
                    if (blLantenoModeOn)
                    {
                        eRet = this.RequestDisconnect();
                        if (eRet != eRESULT.OK)
                        {
                            ct.OutputException(eRESULT.DISCONNECT_ERROR);
                        }
                        blLantenoModeOn = false;
                    }

                    return false;	// ERROR	
                }
            }

            //Result initialize
            this.CalibrationCheck = new int[38];
            // CalibrationCheck is replaced with a fresh zeroed 38-entry array only on success; the
            // failure paths leave the previous array in place.
            return true;// Normal Return
        }

        public void OnApplicationExiting(object parent)
        {
            // Nothing is shut down while the mode flag is clear.
            if (blLantenoModeOn == false)
            {
                return;
            }

            Thread.Sleep(SENDTO1000MS);
            eRESULT eRet;

            if (parent != null) {
                // The warning is shown through reflection. parent must expose a public method
                // named ShowStopWarningDialog that takes one string; if GetMethod finds none, the
                // warning is skipped and shutdown continues.
                Type parentType = parent.GetType();
                Type[] args = new Type[1];
                args[0] = Type.GetType("System.String");
                MethodInfo method = parentType.GetMethod("ShowStopWarningDialog", args);

                object[] pass = new object[1];
                pass[0] = "PLEASE CHECK THAT THE MICROPHONE IS NOT CONNECTED TO THE "
                    + mdl.rMdlShortName
                    + " BEFORE PRESSING \"OK\", OR FEEDBACK MAY OCCUR.";
                if (method != null)
                {
                    // Invoke runs synchronously, so the port closing and disconnect below wait
                    // until the dialog method returns.
                    method.Invoke(parent, pass);
                }
            }

            // As in Initialize, only the first open port found is closed.
            if (btrx.bcom.IsOpen == true)
            {
                btrx.CloseComPort();
            }
            else if (stcom.bcom.IsOpen == true)
            {
                stcom.CloseComPort();
            }

            // The disconnect is requested regardless of the dialog outcome. A failure is only
            // reported, and both flags are cleared afterward anyway.
            eRet = this.RequestDisconnect();
            if (eRet != eRESULT.OK)
            {
                ct.OutputException(eRESULT.DISCONNECT_ERROR);
            }

            this.blLantenoModeOn = false;
            this.blInitMeasure = false;

            return;
        }

        public bool ReenterCalibrationMode()
        {
            if (this.blLantenoModeOn == false)
            {
                // Initialize's result is not checked, so the measure request below is attempted
                // even when Initialize returned false.
                this.Initialize(false);

                // RequestInitMeasure is sent only while blInitMeasure is false, and the flag stays
                // true until OnApplicationExiting clears it.
                if (this.blInitMeasure == false)
                {
                    eRESULT eRet = RequestInitMeasure();
                    if (eRet != eRESULT.OK)
                    {
                        ct.OutputException(eRet);
                        return false;
                    }

                    this.blInitMeasure = true;
                }
            }

            // Also returns true when the mode flag was already set, without any device call.
            return true;
        }

        public void ResetToDefaults() {}

        public virtual void SetConfigValue(string name, Object obj)
        {
            // name.Equals throws NullReferenceException when name is null, and a name that matches
            // no branch falls through and does nothing.
            if (name.Equals("Adv mode"))
            {
                // The type is checked before the cast, so a wrong type raises ArgumentException
                // instead of InvalidCastException.
                if (obj is DynamicVolumeMode)
                {
                    SetAdvMode((DynamicVolumeMode) obj);
                    return;
                }
                else
                {
                    throw new ArgumentException("Argument is not dynamic volume mode.");
                }
            }
            else if (name.Equals("Adv preset parameters"))
            {
                if (obj is float[])
                {
                    SetAdvPresetParameter( (float[])obj);
                    return;
                }
                else
                {
                    throw new ArgumentException("Argument is not an array of float.");
                }
            }
            else if (name.Equals("Ref Level Offset"))
            {
                if (obj is float)
                {
                    // The reference level goes over the stcom port at 9600, which is opened here
                    // and closed right after. An open failure is reported through ct and the
                    // method returns without throwing.
                    if (stcom.InitComPort(this.ComNum, BPSSPEED9600) == -1)
                    {
                        ct.OutputException(eRESULT.PORTOPEN_ERROR);
                        return;
                    }

                    SetReferenceLevel((float)obj);
                    stcom.CloseComPort();
                    return;
                }

                throw new ArgumentException("Argument is not float.");
            }
            else if (name.Equals("Save Adv preset parameter"))
            {
                // This branch ignores obj.
                SaveAdvParametersPermanently();
                return;
            }

            //for Swmain Balance
            else if (name.Equals("SW Index"))
            {
                // obj maps 0 to 13, 1 to 14 and 2 to 15, and any other int maps to 0. The (int)
                // unboxing throws InvalidCastException unless obj is a boxed int.
                int sw_index;

                //get main sw index
                if ((int)obj == 0)
                {
                    sw_index = 13;
                }
                else if ((int)obj == 1)
                {
                    sw_index = 14;
                }
                else if ((int)obj == 2)
                {
                    sw_index = 15;
                }
                else
                {           //just in case
                    sw_index = 0;
                }

                //AL Start Cmd
                byte[] buf = new byte[cmd.lengh(COMMAND_TYPE.SET_CHANNEL_INDEX_DETECTION)];
                // The byte writes below go to the clone, not to the array that GenCom returned.
                buf = (byte[])cmd.GenCom(COMMAND_TYPE.SET_CHANNEL_INDEX_DETECTION).Clone();
                buf[6] = (byte)sw_index;	//For ALL ch index
                // The buffer returned by AlphaCommandSet, not buf itself, is what AlphaTxRx sends.
                byte[] pbuf = this.AlphaCommandSet(buf);

                // retry
                eRESULT eRet;
                // The loop makes up to three sends. It exits early on a transport error (eRet not
                // OK) or on a reply whose first three bytes are 0xAA, 0x53 and 0x03; any other
                // reply counts as a failed attempt.
                int RetryNum = 0;
                do
                {
                    eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, 1);
                    if (eRet != eRESULT.OK)
                    {
                        break;
                    }

                    if ((btrx.binaryRecvData[0] == 0xAA)
                        && (btrx.binaryRecvData[1] == 0x53)
                        && (btrx.binaryRecvData[2] == 0x03))
                    {
                        break;
                    }
                    RetryNum++;
                } while (RetryNum < 3);

                // RetryNum reaches 3 only when all three replies failed to match. A transport
                // error breaks out with RetryNum below 3 and is handled by the next check.
                if (RetryNum >= 3)
                {
                    ct.OutputException(eRESULT.RETRY_OVER);
                    return;
                }

                // Both branches report the error and return, so a timeout and any other error end
                // the sequence the same way and the later commands are not sent.
                if (eRet != eRESULT.OK)
                {
                    //lose connection
                    if (eRet == eRESULT.TO_ERROR)
                    {
                        ct.OutputException(eRESULT.TO_ERROR);
                        return;
                    }
                    else
                    {
                        ct.OutputException(eRet);
                        return;
                    }
                }

                //Signal type
                buf = new byte[cmd.lengh(COMMAND_TYPE.SET_SIGNAL_TYPE)];
                // The signal-type command is sent exactly as the template gives it; no bytes are
                // patched.
                buf = (byte[])cmd.GenCom(COMMAND_TYPE.SET_SIGNAL_TYPE).Clone();
                pbuf = this.AlphaCommandSet(buf);

                // retry
                RetryNum = 0;
                do
                {
                    eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, 1);
                    if (eRet != eRESULT.OK)
                    {
                        break;
                    }

                    if ((btrx.binaryRecvData[0] == 0xAA)
                        && (btrx.binaryRecvData[1] == 0x53)
                        && (btrx.binaryRecvData[2] == 0x03))
                    {
                        break;
                    }
                    RetryNum++;
                } while (RetryNum < 3);

                if (RetryNum >= 3)
                {
                    ct.OutputException(eRESULT.RETRY_OVER);
                    return;
                }

                if (eRet != eRESULT.OK)
                {
                    //lose connection
                    if (eRet == eRESULT.TO_ERROR)
                    {
                        ct.OutputException(eRESULT.TO_ERROR);
                        return;
                    }
                    else
                    {
                        ct.OutputException(eRet);
                        return;
                    }
                }

                //Noise Gain Adjustment Curve
                buf = new byte[cmd.lengh(COMMAND_TYPE.SET_NOISE_GAIN_ADJUST)];
                buf = (byte[])cmd.GenCom(COMMAND_TYPE.SET_NOISE_GAIN_ADJUST).Clone();
                // ConvACmdParts writes the model's noise-adjustment data into the command from
                // byte 6 onward.
                btrx.ConvACmdParts(buf, 6, mdl.rACmdNoiseAdj);
                pbuf = this.AlphaCommandSet(buf);

                // retry
                RetryNum = 0;
                do
                {
                    eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, 1);
                    if (eRet != eRESULT.OK)
                    {
                        break;
                    }

                    if ((btrx.binaryRecvData[0] == 0xAA)
                        && (btrx.binaryRecvData[1] == 0x53)
                        && (btrx.binaryRecvData[2] == 0x03))
                    {
                        // Success on this third command ends the whole sequence here; the code
                        // after the loop runs only on failure.
                        return;
                    }
                    RetryNum++;
                } while (RetryNum < 3);

                if (RetryNum >= 3)
                {
                    ct.OutputException(eRESULT.RETRY_OVER);
                    return;
                }

                //lose connection
                if (eRet == eRESULT.TO_ERROR)
                {
                    ct.OutputException(eRESULT.TO_ERROR);
                    return;
                }
                else
                {
                    ct.OutputException(eRet);
                    return;
                }


            }
            else if (name.Equals("SW Noise Mode"))
            {

                eRESULT eRet;
                // A value of 0 sends the mute command and 1 sends the SPL calibration; any other
                // int does nothing.
                if ((int)obj == 0)
                {
                    //SW Balance Set Mute Off
                    byte[] buf = new byte[cmd.lengh(COMMAND_TYPE.SEND_MUTE)];
                    buf = (byte[])cmd.GenCom(COMMAND_TYPE.SEND_MUTE).Clone();
                    byte[] pbuf = this.AlphaCommandSet(buf);

                    // retry
                    int RetryNum = 0;
                    do
                    {
                        eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, 1);
                        if (eRet != eRESULT.OK)
                        {
                            break;
                        }

                        if ((btrx.binaryRecvData[0] == 0xAA)
                            && (btrx.binaryRecvData[1] == 0x53)
                            && (btrx.binaryRecvData[2] == 0x03))
                        {
                            // A matching reply returns immediately, so the lines after the loop
                            // only report errors.
                            return;
                        }
                        RetryNum++;
                    } while (RetryNum < 3);

                    if (RetryNum >= 3)
                    {
                        ct.OutputException(eRESULT.RETRY_OVER);
                        return;
                    }

                    //lose connection
                    if (eRet == eRESULT.TO_ERROR)
                    {
                        ct.OutputException(eRESULT.TO_ERROR);
                        return;
                    }
                    else
                    {
                        ct.OutputException(eRet);
                        return;
                    }


                }
                else if ((int)obj == 1)
                {
                    //SPL Calibration Curve
                    byte[] buf = new byte[cmd.lengh(COMMAND_TYPE.SEND_SPL_CALIBRATION)];
                    buf = (byte[])cmd.GenCom(COMMAND_TYPE.SEND_SPL_CALIBRATION).Clone();
                    // The model's SPL calibration data is written into the command from byte 6
                    // onward.
                    btrx.ConvACmdParts(buf, 6, mdl.rACmdSPLCalib);
                    byte[] pbuf = this.AlphaCommandSet(buf);

                    // retry
                    int RetryNum = 0;
                    do
                    {
                        eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, 1);
                        if (eRet != eRESULT.OK)
                        {
                            break;
                        }

                        if ((btrx.binaryRecvData[0] == 0xAA)
                            && (btrx.binaryRecvData[1] == 0x53)
                            && (btrx.binaryRecvData[2] == 0x03))
                        {
                            return;
                        }
                        RetryNum++;
                    } while (RetryNum < 3);

                    if (RetryNum >= 3)
                    {
                        ct.OutputException(eRESULT.RETRY_OVER);
                        return;
                    }

                    //lose connection
                    if (eRet == eRESULT.TO_ERROR)
                    {
                        ct.OutputException(eRESULT.TO_ERROR);
                        return;
                    }
                    else
                    {
                        ct.OutputException(eRet);
                        return;
                    }
                }
            }


            else if (name.Equals("Low Frequency Containment Enabled"))
            {
                // (bool)obj throws InvalidCastException unless obj is a boxed bool. lfcStatus is
                // updated before the device call in both branches.
                if ((bool)obj == true)
                {
                    lfcStatus = true;
                    SetEnableLFC();
                    return;
                }

                lfcStatus = false;
                SetDisableLFC();
                return;
            }
            else if (name.Equals("Low Frequency Containment Adjustment"))
            {
                if (obj is float)
                {
                    SetLFCAdjustment((float)obj);
                    return;
                }
                else
                {
                    throw new ArgumentException("Argument is not float.");
                }
            }

            //For Inter-Subwoofer Trims

            else if (name.Equals("Inter-Subwoofer_Trims"))
            {
                // ReLoadFlg is set to 1 before any cast or send, so it is set even if this branch
                // fails.
                this.ReLoadFlg = 1;
                float[] value;

                eRESULT eRet;
                // send trim adjustment 
                byte channel_1 = 0;
                byte channel_2 = 0;
                // sPointData adds 30 * 4 = 120 to the trim address computed below.
                byte sPointData = 30;
                bool mineus_flg = false;

                uint Value;

                // obj must be a float[] with at least two entries; any other type makes the cast
                // throw.
                value = (float[])obj;
                // swMix keeps the truncated int and is updated before sending, so it changes even
                // if a send fails; -3.5 is stored as -3 and 2.5 as 2.
                this.swMix.sw1trim.adjust= (int) value[0];
                this.swMix.sw2trim.adjust= (int) value[1];


                //ch selection
                channel_1 = 13;
                channel_2 = 14;

                // Negative entries are negated in place, which also changes the caller's array.
                if (value[0] < 0)
                {
                    mineus_flg = true;
                    value[0] = value[0] * -1;
                }
                // Doubling gives half-step units, so 3.5 becomes 7. For -3.5 the flag is set, and
                // 7 is inverted and incremented to 0xFFFFFFF9, the two's complement of -7.
                Value = (uint)(value[0] * 2);

                if (mineus_flg)
                {
                    Value = ~Value;
                    Value++;
                }

                //SW1 Trim Adjustment 
                byte[] buf = new byte[cmd.lengh(COMMAND_TYPE.WRITE_TRIM_ADJ)];
                buf = (byte[])cmd.GenCom(COMMAND_TYPE.WRITE_TRIM_ADJ).Clone();
                // The address is 132 + 30*4 + channel*4, low byte first. For channel 13 this is
                // 132 + 120 + 52 = 304 = 0x130, giving buf[4] = 0x30 and buf[5] = 0x01.
                buf[4] = (byte)((132 + sPointData * 4 + channel_1 * 4) & 0x00FF);
                buf[5] = (byte)((132 + sPointData * 4 + channel_1 * 4) >> 8);
                // Value is stored low byte first in bytes 6 to 9, so -7 gives buf[6] = 0xF9 and
                // buf[7] = 0xFF. The two upper bytes use the shift constants SPK_TBL_TML and
                // SPK_TBL_SDEL.
                buf[6] = (byte)(Value & 0xFF);
                buf[7] = (byte)((Value & 65280) >> 8);
                buf[8] = (byte)((Value & 16711680) >> SPK_TBL_TML);
                buf[9] = (byte)((Value & unchecked((uint)(4278190080) )) >> SPK_TBL_SDEL);
                byte[] pbuf = this.AlphaCommandSet(buf);

                // retry
                int RetryNum = 0;
                do
                {
                    eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, 1);
                    if (eRet != eRESULT.OK)
                    {
                        break;
                    }

                    if ((btrx.binaryRecvData[0] == 0xAA)
                        && (btrx.binaryRecvData[1] == 0x53)
                        && (btrx.binaryRecvData[2] == 0x03))
                    {
                        break;
                    }
                    RetryNum++;
                } while (RetryNum < 3);

                if (RetryNum >= 3)
                {
                    ct.OutputException(eRESULT.RETRY_OVER);
                    return;
                }

                // A transport error ends the branch here, and the SW2 trim is not sent.
                if (eRet != eRESULT.OK)
                {
                    if (eRet == eRESULT.TO_ERROR)
                    {
                        ct.OutputException(eRESULT.TO_ERROR);
                        return;
                    }
                    else
                    {
                        ct.OutputException(eRet);
                        return;
                    }
                }

                // The flag is reset so that SW1's sign does not carry over into SW2's encoding.
                mineus_flg = false;
                if (value[1] < 0)
                {
                    mineus_flg = true;
                    value[1] = value[1] * -1;
                }
                Value = (uint)(value[1] * 2);

                if (mineus_flg)
                {
                    Value = ~Value;
                    Value++;
                }

                // SW2 Trim Adjustment 
                buf = new byte[cmd.lengh(COMMAND_TYPE.WRITE_TRIM_ADJ)];
                buf = (byte[])cmd.GenCom(COMMAND_TYPE.WRITE_TRIM_ADJ).Clone();
                // For channel 14 the address is 132 + 120 + 56 = 308 = 0x134, giving 0x34 and
                // 0x01.
                buf[4] = (byte)((132 + sPointData * 4 + channel_2 * 4) & 0x00FF);
                buf[5] = (byte)((132 + sPointData * 4 + channel_2 * 4) >> 8);
                buf[6] = (byte)(Value & 0xFF);
                buf[7] = (byte)((Value & 65280) >> 8);
                buf[8] = (byte)((Value & 16711680) >> SPK_TBL_TML);
                buf[9] = (byte)((Value & unchecked((uint)(4278190080) )) >> SPK_TBL_SDEL);
                pbuf = this.AlphaCommandSet(buf);

                // retry
                RetryNum = 0;
                do
                {
                    eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, 1);
                    if (eRet != eRESULT.OK)
                    {
                        break;
                    }

                    if ((btrx.binaryRecvData[0] == 0xAA)
                        && (btrx.binaryRecvData[1] == 0x53)
                        && (btrx.binaryRecvData[2] == 0x03))
                    {
                        // Success on the SW2 send is the only silent exit from this branch.
                        return;
                    }
                    RetryNum++;
                } while (RetryNum < 3);

                if (RetryNum >= 3)
                {
                    ct.OutputException(eRESULT.RETRY_OVER);
                    return;
                }

                //lose connection
                if (eRet == eRESULT.TO_ERROR)
                {
                    ct.OutputException(eRESULT.TO_ERROR);
                    return;
                }
                else
                {
                    ct.OutputException(eRet);
                    return;
                }

            }


            //For Inter-Subwoofer Distances

            else if (name.Equals("Inter-Subwoofer_Distances"))
            {
                int SW1_Distance = 0;
                int SW2_Distance = 0;
                Boolean SW_flg = false;

                eRESULT eRet;
                // send delay adjustment 
                byte channel = 0;
                byte channel2 = 0;

                //MM Distance is already adjusted to sample
                channel = 13;
                channel2 = 14;

                int value;
                // obj must be an int[] with at least two entries; any other type makes the cast
                // throw InvalidCastException.
                value = ((int[])obj)[0];
                // The stored sample adjustment changes before sending, so it is kept even if the
                // send fails.
                this.swMix.sw1delay.sample_adjust = value;

                //SW1 delay Adjustment 
                byte[] buf = new byte[cmd.lengh(COMMAND_TYPE.WRITE_DELAY_ADJ)];
                buf = (byte[])cmd.GenCom(COMMAND_TYPE.WRITE_DELAY_ADJ).Clone();
                // Delay addresses have no 30*4 offset, unlike trims. Channel 13 gives 132 + 52 =
                // 184 (0xB8, high byte 0), and channel 14 gives 188.
                buf[4] = (byte)((132 + channel * 4) & 0x00FF);
                buf[5] = (byte)((132 + channel * 4) >> 8);
                // The sample count is written low byte first into bytes 6 to 9, in the same layout
                // as the trim value.
                buf[6] = (byte)(value & 0xFF);
                buf[7] = (byte)((value & 65280) >> 8);
                buf[8] = (byte)((value & 16711680) >> SPK_TBL_TML);
                buf[9] = (byte)((value & unchecked((uint)(4278190080) )) >> SPK_TBL_SDEL);
                byte[] pbuf = this.AlphaCommandSet(buf);

                // retry
                int RetryNum = 0;
                do
                {
                    eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, 1);
                    if (eRet != eRESULT.OK)
                    {
                        break;
                    }

                    if ((btrx.binaryRecvData[0] == 0xAA)
                        && (btrx.binaryRecvData[1] == 0x53)
                        && (btrx.binaryRecvData[2] == 0x03))
                    {
                        break;
                    }
                    RetryNum++;
                } while (RetryNum < 3);

                if (RetryNum >= 3)
                {
                    ct.OutputException(eRESULT.RETRY_OVER);
                    return;
                }

                if (eRet != eRESULT.OK)
                {
                    //lose connection
                    if (eRet == eRESULT.TO_ERROR)
                    {
                        ct.OutputException(eRESULT.TO_ERROR);
                        return;
                    }
                    else
                    {
                        ct.OutputException(eRet);
                        return;
                    }
                }

                value = ((int[])obj)[1];

                // The SW2 value is stored only after the SW1 send has succeeded.
                this.swMix.sw2delay.sample_adjust = value;

                //SW2 delay Adjustment 
                buf = new byte[cmd.lengh(COMMAND_TYPE.WRITE_DELAY_ADJ)];
                buf = (byte[])cmd.GenCom(COMMAND_TYPE.WRITE_DELAY_ADJ).Clone();
                buf[4] = (byte)((132 + channel2 * 4) & 0x00FF);
                buf[5] = (byte)((132 + channel2 * 4) >> 8);
                buf[6] = (byte)(value & 0xFF);
                buf[7] = (byte)((value & 65280) >> 8);
                buf[8] = (byte)((value & 16711680) >> SPK_TBL_TML);
                buf[9] = (byte)((value & unchecked((uint)(4278190080) )) >> SPK_TBL_SDEL);
                pbuf = this.AlphaCommandSet(buf);

                // retry
                RetryNum = 0;
                do
                {
                    eRet = btrx.AlphaTxRx(ComNum, BPSSPEED115200, pbuf, SENDTO2000MS, 1);
                    if (eRet != eRESULT.OK)
                    {
                        break;
                    }

                    if ((btrx.binaryRecvData[0] == 0xAA)
                        && (btrx.binaryRecvData[1] == 0x53)
                        && (btrx.binaryRecvData[2] == 0x03))
                    {
                        break;
                    }
                    RetryNum++;
                } while (RetryNum < 3);

                if (RetryNum >= 3)
                {
                    ct.OutputException(eRESULT.RETRY_OVER);
                    return;
                }

                if (eRet != eRESULT.OK)
                {
                    //lose connection
                    if (eRet == eRESULT.TO_ERROR)
                    {
                        ct.OutputException(eRESULT.TO_ERROR);
                        return;
                    }
                    else
                    {
                        ct.OutputException(eRet);
                        return;
                    }
                }

                //pop-up notification
                SW1_Distance = ((int[])obj)[0];
                SW2_Distance = ((int[])obj)[1];

                // The difference is computed only after both sends succeed; any failure returns
                // earlier without the notification.
                ReadDelay = SW1_Distance - SW2_Distance;

                // When sw_info is 0, only equal distances pass silently; otherwise, only unequal
                // ones do. For example, sw_info 0 with distances 120 and 100 gives a ReadDelay of
                // 20, so the message box is shown.
                if (this.sw_info == 0)
                {
                    if (this.ReadDelay == 0)
                    {
                        SW_flg = true;
                    }
                    else
                    {
                        SW_flg = false;
                    }
                }
                else
                {
                    if (this.ReadDelay == 0)
                    {
                        SW_flg = false;
                    }
                    else
                    {
                        SW_flg = true;
                    }

                }

                if (SW_flg)
                {
                    return;
                }
                else
                {
                    // MessageBox.Show is modal and blocks until it is dismissed; the title comes
                    // from the brand registered in Initialize.
                    System.Windows.Forms.MessageBox.Show("[Number of different SW.   Click Clear All]", AvrBrandElement.msgBoxTitle());
                    return;
                }
            }
        }
    }
}
