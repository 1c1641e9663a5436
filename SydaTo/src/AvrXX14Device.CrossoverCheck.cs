/*
 * Implements the device-side calibration hooks for this device class: mostly fixed answers and
 * stored model values, a relay switch sent over a serial port, a per-position reset of the
 * measurement buffers, and the crossover choice builder. CheckCrossoverConfiguration is the core
 * of the file. It masks scores for unsupported frequencies, pairs left and right channels,
 * rebuilds each channel's choice list, and keeps oldchoices across calls so that a change at
 * position 0 or 1 can restore other channels' picks. Reinitialize and GetResponseLength share
 * nPositionNumber: a reset makes the next length query allocate fresh 38-entry result arrays.
 * GetBypassCut checks for cancellation through the status service stored by SetStatusService.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Lanteno.MultEQ4;

namespace SydaTo
{
	public partial class AvrXX14Device : LantenoMic, IMultEQDevice, IALResponseMeasurement, IALMeasurement
	{
		///==========================================================================
		#region IMultEQDevice メンバ
		/// <summary>
		/// メーカ処理初期化時にDM設定ファイルのAudioDeviceで設定されたクラスを通知します。
		/// </summary>
		/// <param name="className">クラス名</param>
		/// <returns>常に0</returns>
		public int SetAudioDeviceClass(String className)
		{
			// The class name is ignored and nothing is stored.
			return 0;
		}
		/// <summary>
		/// 呼ばれてないみたい
		/// </summary>
		/// <param name="zoneConfig">なんだろー</param>
		public void SetZoneConfig(int[] zoneConfig)
		{
		}
		#endregion

		#region virtuals
		/// <summary>
		/// Scans the first column of relay_table, and the first matching row sets RelayChannel from
		/// its second column. Rows 0 to 5 only record RelayChannel and return OK without talking to
		/// the device. Any later row, or a channel with no row at all, sends command 82. For
		/// example, channel 2 matches row 2 {2,0}, so RelayChannel becomes 0 and nothing is sent.
		/// Channel 8 matches row 8 {8,8}, so RelayChannel becomes 8 and the command goes out.
		/// </summary>
		eRESULT ChangeAmpRelay(int channel)
		{
			int i;
			// Each row is {channel, relay value}, and several channels share a relay value. The
			// scan stops at the first hit, so a channel listed twice uses its earlier row.
			int[,] relay_table = new int[,] { 
				{0,0},			//SPK_TBL_FL, change_FL_relay
				{1,1},			//SPK_TBL_C, change_C_relay
				{2,0},			//SPK_TBL_FR, change_FR_relay
				{13, 2},		//SPK_TBL_SW,	change_SW_relay
				{SPK_TBL_TFL, 3},		//SPK_TBL_TFL
				{SPK_TBL_TFR, 4},		//SPK_TBL_TFR
				{SPK_TBL_SL, 5},		//SPK_TBL_S
				{3, 5},		//SPK_TBL_SR, change_S_relay
				{8, 8},		//SPK_TBL_BL, change_BR_BL_relay
				{7, 8},		//SPK_TBL_BR, change_BR_BL_relay
				{SPK_TBL_TML, 9},		//SPK_TBL_TML
				{SPK_TBL_RHL, 9},		//SPK_TBL_RHL
				{SPK_TBL_SHL, SPK_TBL_SBL},		//SPK_TBL_SHL
				{SPK_TBL_RHR, SPK_TBL_SBL},		//SPK_TBL_RHR
				{SPK_TBL_SLA, SPK_TBL_SLA},		//SPK_TBL_SLA
				{4, SPK_TBL_SLA},		//SPK_TBL_SBIL
				{SPK_TBL_SBL, SPK_TBL_SL},		//SPK_TBL_SBL
				{5, SPK_TBL_SL},		//SPK_TBL_SBIR
				{9,13},			//SPK_TBL_SW2, change_SW2_relay
				{6,13},			//SPK_TBL_SW3, change_SW3_relay
				{SPK_TBL_TMR, SPK_TBL_TFL},		//SPK_TBL_TMR
				{SPK_TBL_TRR, SPK_TBL_TFL},		//SPK_TBL_TRR  checkAMPtype=OB7Dの時には出力しない
				{SPK_TBL_BDEL, SPK_TBL_TFR},	//SPK_TBL_BDEL
				{SPK_TBL_FDER, SPK_TBL_TFR},	//SPK_TBL_FDER  checkAMPtype=OB7Dの時には出力しない
				{SPK_TBL_SDER, SPK_TBL_TML},	//SPK_TBL_SDER
				{SPK_TBL_SDEL, SPK_TBL_TML},	//SPK_TBL_SDEL
				{SPK_TBL_SDER, SPK_TBL_TMR},	//SPK_TBL_SDER
				{SPK_TBL_SDEL, SPK_TBL_TMR},	//SPK_TBL_SDEL
				{SPK_TBL_BDER, SPK_TBL_TRL},	//SPK_TBL_BDER
				{SPK_TBL_FDEL, SPK_TBL_TRL},	//SPK_TBL_FDEL
				{SPK_TBL_TRL, SPK_TBL_TRR},		//SPK_TBL_TRL
				{SPK_TBL_SHR, SPK_TBL_RHL},		//SPK_TBL_SHR
			};
			eRESULT result;
			byte[] command = new byte[1];
			byte[] data = new byte[1];
			command[0] = 82;
			data[0] = SPK_TBL_R_SW;
			for (i = 0; i < relay_table.GetLength(0); i++)
			{
				if (channel == relay_table[i, 0])
				{
					this.RelayChannel = relay_table[i, 1];
					//------ 2009/06/2 BackDolbyCinemaの時 ------
					if (this.BackDolbyFlg == 1 && (channel == SPK_TBL_SDEL || channel == SPK_TBL_SDER))
					{
						// With BackDolbyFlg set, SDEL and SDER move to the next relay value. For
						// example, SDER's row value SPK_TBL_TML becomes SPK_TBL_TML + 1.
						this.RelayChannel++;
					}
                    //-------------------------------------------
					if (i <= 5)
					{		// 共通化していを出力ない切り替えリレー
						// Returning here skips the serial transfer for the first six rows.
						return eRESULT.OK; ;
					}
					break;
				}
			}
			// The frame carries only the one-byte command and the SPK_TBL_R_SW data byte.
			// RelayChannel is not placed in it.
			byte[] sendData = BinaryCommandSet(command, data);
			result = btrx.BinaryTxRx(ComNum, BPSSPEED115200, sendData, SENDTO5000MS, 0);
			// A zero result is normalised to eRESULT.OK, and any other code is passed back
			// unchanged.
			if ((int)result == 0)
			{
				return eRESULT.OK;
			}
			return result;
		}
		#endregion
		///==========================================================================

		#region IMultEQDevice メンバ
		public float GetADCLineup()
		{
			return mdl.rADCLineup;
		}
		/// <summary>
		/// 以前はハードウェアのバイパス音圧を返していたが、DMでは未使用となったため無効値を返す
		/// </summary>
		/// <returns></returns>
		public float GetBypassCut()
		{
			// When the run has been cancelled, the port is opened just to test it. On failure the
			// port-open error is reported. On success the port is closed again and RequestCancel
			// is called.
			if (m_statusService.IsCancelled())
			{
				if (btrx.InitComPort(ComNum, BPSSPEED115200) == -1)
				{
					ct.OutputException(eRESULT.PORTOPEN_ERROR);
					btrx.CloseComPort();
				}
				else
				{
					btrx.CloseComPort();
					RequestCancel();
				}
			}
			// The stored model value is returned whether or not a cancellation was handled.
			return mdl.rBypassCut;
		}
		/// <summary>
		/// External delay is not supported: this returns 0, SetExternalDelay ignores its argument
		/// and SupportsExternalDelay reports false.
		/// </summary>
		public int GetExternalDelay()
		{
			return 0;
		}
		public float GetPreampGainFrom30dB()
		{
			// The base class's unbalanced adjustment is used as the gain, narrowed to float.
			return (float)base.GetUnbalancedAdjustment();
		}
		public int GetResponseLength()
		{
			// The first call after construction or Reinitialize (counter at 0) replaces
			// CalibrationCheck and detectionResult with fresh 38-entry arrays, dropping results
			// from any earlier run.
			if (nPositionNumber == 0)
			{
				this.CalibrationCheck = new int[38];		// 2013/09/06 Rel.2.9 ChCheckImprove
				this.detectionResult = new byte[38];		// 2014/4/30 Rel.3.3 SurroundZoneCheck
			}
			// Each call counts one more measurement position. Calls two, three and so on therefore
			// leave the arrays as they are until the next reset.
			nPositionNumber++;
			return resp_len;
		}
		public int GetSampleRate()
		{
			return AvrXX14Device.SAMPLE_RATE;
		}
		public int GetSystemDelay()
		{
			return this.mdl.rSystemDelay;
		}
		public bool HasSeparateMicInput()
		{
			return false;
		}
		public bool Reinitialize()
		{
			// Resets the run state so that the next GetResponseLength reallocates the result
			// arrays and subwoofer mix detection starts over. Trim and delay adjustments for all
			// three subwoofer entries are zeroed.
			blInitMeasure = false;
			nPositionNumber = 0;
			this.ReLoadFlg = 0;
			//-- 2009/07/08 ----
			this.swMix.detected = false;
			this.swMix.sw1trim.adjust = 0;
			this.swMix.sw2trim.adjust = 0;
			this.swMix.sw3trim.adjust = 0;
			this.swMix.sw1delay.sample_adjust = 0;
			this.swMix.sw2delay.sample_adjust = 0;
			this.swMix.sw3delay.sample_adjust = 0;
			//------------------
			return true;
		}
		public void SetExternalDelay(int delay)
		{
		}
		/// <summary>
		/// The channel is ignored and 0 is returned.
		/// </summary>
		public int SetInputChannel(int channel)
		{
            return 0;
		}
		/// <summary>
		/// GetBypassCut polls the reference stored here for cancellation.
		/// </summary>
		public void SetStatusService(StatusService statusService)
		{
			// Save a local copy
			m_statusService = statusService;
		}
		public bool SupportsExternalDelay()
		{
			return false;
		}
		#endregion

		#region IMultEQDevice3. メンバ
		/// <summary>
		/// useRelativeTrims is left as the caller passed it; only the other two flags are written.
		/// </summary>
		public bool AllowTrimShiftAdjustment(ref bool showTrimShifts, ref bool clipTrims, ref bool useRelativeTrims)
		{
			showTrimShifts = false;
			clipTrims = true;
			// Trim shift adjustment is not allowed
			return false;
		}
		public bool CanReenterCalibrationMode()
		{
			return true;
		}

		/// <summary>
		/// Rebuilds the per-channel crossover choice lists and selections in place and always
		/// returns s_OK. Each list entry is either -1, added only where CanLargeSelectable allows
		/// it, or an index into crossoverFrequenciesReference. oldchoices carries the selected
		/// values from one call to the next. A channelChanged of -1 takes the plain refresh path;
		/// any other value is the index of the channel whose selection was changed.
		/// </summary>
		public Win32Error CheckCrossoverConfiguration(System.Array[] allScores, System.Collections.ArrayList[] choices, int[] crossoverSelections, int channelChanged, ChannelLocation[] channelLocations, int[] crossoverFrequenciesReference, float[] cutoffs)
		{
			Win32Error retVal = Win32Error.s_OK;		// 戻り値

			// Only the outer array is copied here. Each row is then replaced with a new float
			// array, so the caller's score arrays are never written.
			System.Array[] cpyTempScores = new Array[allScores.Length];
			allScores.CopyTo(cpyTempScores, 0);
			// cpyCutOffs is sized from allScores, so cutoffs must not be longer than allScores.
			// This copy is what SetChannelPair receives and what the frequency buckets read, while
			// cutoffs itself decides which channels count as used.
			float[] cpyCutOffs = new float[allScores.Length];
			cutoffs.CopyTo(cpyCutOffs, 0);
			//--- リファレンスと同じ配列長に変更
			for (int i = 0; i < cpyTempScores.Length; i++)
			{
				float[] cpyTempScores2 = new float[cpyTempScores[i].Length];
				for (int j = 0; j < cpyTempScores[i].Length; j++)
				{
					// Scores for any reference frequency outside the ten listed become
					// float.MaxValue, so the searches below never pick them. For example, with
					// reference {40, 50, 60}, slot 1 becomes MaxValue and slots 0 and 2 keep their
					// scores. The reference must be at least as long as every score row.
					switch (crossoverFrequenciesReference[j])
					{
						case 40:
						case 60:
						case 80:
						case 90:
						case 100:
						case 110:
						case 120:
						case 150:
						case 200:
						case 250:
							cpyTempScores2[j] = (float)cpyTempScores[i].GetValue(j);
							break;
						default:
							cpyTempScores2[j] = float.MaxValue;
							break;
					}
				}
				cpyTempScores[i] = cpyTempScores2;
			}
			//---
			bool allPreset = false;				// 全チャンネルが主チャンネルかどうかのフラグ
			bool[] forceSmallTo12db = new bool[channelLocations.Length];		// チャンネルの状態を確認
			bool[] forceSmallTo20db = new bool[channelLocations.Length];		// チャンネルの状態を確認
			bool[] forceSmallTo20db2 = new bool[channelLocations.Length];		// チャンネルの状態を確認
			ChannelLocation[] locs = new ChannelLocation[channelLocations.Length];
			//--- ロケーションのチェック
			for (int i = 0; i < channelLocations.Length; i++)
			{
				// A negative selection means the channel has no current pick, so no flags are set
				// and its oldchoices entry stays as it was.
				if (crossoverSelections[i] >= 0)
				{
					// Flags come from the current pick. Value -1 marks forceSmallTo12db and value
					// 4 marks forceSmallTo20db. Any other pick past position 0 during a
					// single-channel change marks forceSmallTo20db2. The pair step and
					// CanLargeSelectable read these arrays.
					if ((int)choices[i][crossoverSelections[i]] == -1)
					{
						forceSmallTo12db[i] = true;
					}
					else if ((int)choices[i][crossoverSelections[i]] == 4)
					{
						forceSmallTo20db[i] = true;
					}
					else if (channelChanged != -1 && crossoverSelections[i] > 0)
					{
						forceSmallTo20db2[i] = true;
					}
					//---
					oldchoices[i] = (int)choices[i][crossoverSelections[i]];
				}
				// A zero cutoff marks the channel as unused. Its location becomes POSITION_UNUSED,
				// so the pair lookups on locs skip it, and the rebuild below leaves its list
				// alone.
				if (cutoffs[i] == 0)
				{
					locs[i] = ChannelLocation.POSITION_UNUSED;
				}
				else
				{
					locs[i] = channelLocations[i];
				}

				ChannelLocation cl = locs[i];
				// allPreset turns true as soon as any used channel sits at one of these locations.
				// It then switches every channel to the score-ranked lists instead of the
				// single-bucket list.
				switch(cl)
				{
					case ChannelLocation.LEFT_SURROUND:
					case ChannelLocation.CENTER_FRONT:
					case ChannelLocation.RIGHT_SURROUND:
					case ChannelLocation.LEFT_BACK:	//ｻﾗｳﾝﾄﾞﾊﾞｯｸ左
					case ChannelLocation.TFL:		//トップフロント左(Height1 Left)
					case ChannelLocation.TFR:		//トップフロント右(Height1 Right)
					case ChannelLocation.TML:	//トップミドル左(Height22 Left)
					case ChannelLocation.TMR:	//トップミドル右(Height22 Right)
					case ChannelLocation.TRL:		//トップリア左(Height3 Left)
					case ChannelLocation.TRR:		//トップリア右(Height3 Right)
					case ChannelLocation.RHL:	//リアハイト左
					case ChannelLocation.RHR:	//リアハイト右
						allPreset = true;
						break;
					default:
						break;
				}
				//---
			}
			//--- 2013/10/24 Rel_2.11 (Version4.1.1)
			int indexL, indexR;
			// The front pair is looked up in channelLocations rather than locs, so it is paired
			// even when a cutoff is 0. For each pair, SetChannelPair works on the shared copies
			// and flag arrays. A change on one side is then copied to the other side's selection,
			// so both sides keep the same position.
			indexL = GetChannelIndex(ChannelLocation.LEFT_FRONT, channelLocations);
          	indexR = GetChannelIndex(ChannelLocation.RIGHT_FRONT, channelLocations);
          	if(indexL != -1 && indexR != -1)
			{
	           	SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          	if(channelChanged == indexL)
							crossoverSelections[indexR] = crossoverSelections[indexL];

	          	if(channelChanged == indexR)
	     				crossoverSelections[indexL] = crossoverSelections[indexR];
			}
           	// The remaining pairs are looked up in locs and handled in this fixed order. A pair is
           	// handled only if both sides are present and used.
           	indexL = GetChannelIndex(ChannelLocation.FDEL, locs);
          	indexR = GetChannelIndex(ChannelLocation.FDER, locs);
          	if(indexL != -1 && indexR != -1)
			{
	           	SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          	if(channelChanged == indexL)
							crossoverSelections[indexR] = crossoverSelections[indexL];

	          	if(channelChanged == indexR)
	     				crossoverSelections[indexL] = crossoverSelections[indexR];
			}
           	indexL = GetChannelIndex(ChannelLocation.SDEL, locs);
          	indexR = GetChannelIndex(ChannelLocation.SDER, locs);
          	if(indexL != -1 && indexR != -1)
			{
	           	SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          	if(channelChanged == indexL)
							crossoverSelections[indexR] = crossoverSelections[indexL];

	          	if(channelChanged == indexR)
	     				crossoverSelections[indexL] = crossoverSelections[indexR];
			}

           	indexL = GetChannelIndex(ChannelLocation.FHL, locs);
          	indexR = GetChannelIndex(ChannelLocation.FHR, locs);
          	if(indexL != -1 && indexR != -1)
			{
	           	SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          	if(channelChanged == indexL)
							crossoverSelections[indexR] = crossoverSelections[indexL];

	          	if(channelChanged == indexR)
	     				crossoverSelections[indexL] = crossoverSelections[indexR];
			}
           	indexL = GetChannelIndex(ChannelLocation.SBDEL, locs);
          	indexR = GetChannelIndex(ChannelLocation.SBDER, locs);
          	if(indexL != -1 && indexR != -1)
			{
	           	SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          	if(channelChanged == indexL)
							crossoverSelections[indexR] = crossoverSelections[indexL];

	          	if(channelChanged == indexR)
	     				crossoverSelections[indexL] = crossoverSelections[indexR];
			}
           	indexL = GetChannelIndex(ChannelLocation.FWL, locs);
          	indexR = GetChannelIndex(ChannelLocation.FWR, locs);
          	if(indexL != -1 && indexR != -1)
			{
	           	SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          	if(channelChanged == indexL)
							crossoverSelections[indexR] = crossoverSelections[indexL];

	          	if(channelChanged == indexR)
	     				crossoverSelections[indexL] = crossoverSelections[indexR];
			}
			
	       indexL = GetChannelIndex(ChannelLocation.LEFT_SURROUND, locs);
	       indexR = GetChannelIndex(ChannelLocation.RIGHT_SURROUND, locs);
	       if(indexL != -1 && indexR != -1)
	       {
	          SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          if(channelChanged == indexL)
				 crossoverSelections[indexR] = crossoverSelections[indexL];
   
	          if(channelChanged == indexR)
				 crossoverSelections[indexL] = crossoverSelections[indexR];
	       }

	       indexL = GetChannelIndex(ChannelLocation.TFL, locs);
	       indexR = GetChannelIndex(ChannelLocation.TFR, locs);
	       if(indexL != -1 && indexR != -1)
	       {
	          SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          if(channelChanged == indexL)
				 crossoverSelections[indexR] = crossoverSelections[indexL];
   
	          if(channelChanged == indexR)
				 crossoverSelections[indexL] = crossoverSelections[indexR];
	       }

	       indexL = GetChannelIndex(ChannelLocation.TML, locs);
	       indexR = GetChannelIndex(ChannelLocation.TMR, locs);
	       if(indexL != -1 && indexR != -1)
	       {
	          SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          if(channelChanged == indexL)
				 crossoverSelections[indexR] = crossoverSelections[indexL];
   
	          if(channelChanged == indexR)
				 crossoverSelections[indexL] = crossoverSelections[indexR];
	       }

	       indexL = GetChannelIndex(ChannelLocation.TRL, locs);
	       indexR = GetChannelIndex(ChannelLocation.TRR, locs);
	       if(indexL != -1 && indexR != -1)
	       {
	          SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          if(channelChanged == indexL)
				 crossoverSelections[indexR] = crossoverSelections[indexL];
   
	          if(channelChanged == indexR)
				 crossoverSelections[indexL] = crossoverSelections[indexR];
	       }

	       indexL = GetChannelIndex(ChannelLocation.SHL, locs);
	       indexR = GetChannelIndex(ChannelLocation.SHR, locs);
	       if(indexL != -1 && indexR != -1)
	       {
	          SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          if(channelChanged == indexL)
				 crossoverSelections[indexR] = crossoverSelections[indexL];
   
	          if(channelChanged == indexR)
				 crossoverSelections[indexL] = crossoverSelections[indexR];
	       }

	       indexL = GetChannelIndex(ChannelLocation.RHL, locs);
	       indexR = GetChannelIndex(ChannelLocation.RHR, locs);
	       if(indexL != -1 && indexR != -1)
	       {
           	 SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
           	if(channelChanged == indexL)
			 	 crossoverSelections[indexR] = crossoverSelections[indexL];

           	if(channelChanged == indexR)
		 		 crossoverSelections[indexL] = crossoverSelections[indexR];
	       }

	       indexL = GetChannelIndex(ChannelLocation.FDEL, locs);
	       indexR = GetChannelIndex(ChannelLocation.FDER, locs);
	       if(indexL != -1 && indexR != -1)
	       {
	          SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          if(channelChanged == indexL)
				 crossoverSelections[indexR] = crossoverSelections[indexL];
   
	          if(channelChanged == indexR)
				 crossoverSelections[indexL] = crossoverSelections[indexR];
	       }

	       indexL = GetChannelIndex(ChannelLocation.SDEL, locs);
	       indexR = GetChannelIndex(ChannelLocation.SDER, locs);
	       if(indexL != -1 && indexR != -1)
	       {
	          SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          if(channelChanged == indexL)
				 crossoverSelections[indexR] = crossoverSelections[indexL];
   
	          if(channelChanged == indexR)
				 crossoverSelections[indexL] = crossoverSelections[indexR];
	       }

	       indexL = GetChannelIndex(ChannelLocation.SBDEL, locs);
	       indexR = GetChannelIndex(ChannelLocation.SBDER, locs);
	       if(indexL != -1 && indexR != -1)
	       {
	          SetChannelPair(indexL, indexR, channelChanged, cpyTempScores, forceSmallTo12db, forceSmallTo20db, forceSmallTo20db2, cpyCutOffs);
	          if(channelChanged == indexL)
				 crossoverSelections[indexR] = crossoverSelections[indexL];
   
	          if(channelChanged == indexR)
				 crossoverSelections[indexL] = crossoverSelections[indexR];
	       }

	       //---
			float[] smallestScorePerChannel1 = new float[cpyTempScores.Length];
			int[] smallestScoreIndices1 = new int[cpyTempScores.Length];
			//---
			for (int i = 0; i < cpyTempScores.Length; i++)
			{
				// A plain minimum over the masked row. The ranking passes in the allPreset branch
				// reuse and overwrite this value.
				smallestScorePerChannel1[i] = float.MaxValue;
				Array temp = cpyTempScores[i];
				for (int j = 0; j < temp.Length; j++)
				{
					if (smallestScorePerChannel1[i] > (float)temp.GetValue(j))
					{
						smallestScorePerChannel1[i] = (float)temp.GetValue(j);
						smallestScoreIndices1[i] = j;
					}
				}

				// Channels with a zero cutoff keep the choice list and selection they came in
				// with.
				if (cutoffs[i] != 0)
				{
					// Without allPreset, front left and right are limited to the single -1 entry
					// at selection 0.
					if (locs[i] == ChannelLocation.LEFT_FRONT
						|| locs[i] == ChannelLocation.RIGHT_FRONT)
					{
						if (!allPreset)
						{
							choices[i].Clear();
							choices[i].Add(-1);
							crossoverSelections[i] = 0;
							continue;
						}
					}

					// Without allPreset, the list holds one frequency chosen from the copied
					// cutoff by fixed buckets. A -1 goes before it for cutoffs up to 30 and after
					// it above 30, each time only if CanLargeSelectable agrees. For example, a
					// cutoff of 92 is under 95, so the 90 Hz entry is added; a cutoff of 25 gives
					// -1 first, then the 40 Hz entry.
					if (!allPreset)
					{
						choices[i].Clear();
						if (cpyCutOffs[i] != 0 && cpyCutOffs[i] <= 30 && CanLargeSelectable(i, locs, forceSmallTo12db))
						{//12dB選択可
							choices[i].Add(-1);
						}

						if (cpyCutOffs[i] < 50)
						{		//--- 40
							choices[i].Add(GetFrequenciesReference(40, crossoverFrequenciesReference));
						}
						else if (cpyCutOffs[i] < 70)
						{	//--- 60
							choices[i].Add(GetFrequenciesReference(60, crossoverFrequenciesReference));
						}
						else if (cpyCutOffs[i] < 85)
						{	//--- 80
							choices[i].Add(GetFrequenciesReference(80, crossoverFrequenciesReference));
						}
						else if (cpyCutOffs[i] < 95)
						{	//--- 90
							choices[i].Add(GetFrequenciesReference(90, crossoverFrequenciesReference));
						}
						else if (cpyCutOffs[i] < 105)
						{	//--- 100
							choices[i].Add(GetFrequenciesReference(100, crossoverFrequenciesReference));
						}
						else if (cpyCutOffs[i] < 115)
						{	//--- 110
							choices[i].Add(GetFrequenciesReference(110, crossoverFrequenciesReference));
						}
						else if (cpyCutOffs[i] < 135)
						{	//--- 120
							choices[i].Add(GetFrequenciesReference(120, crossoverFrequenciesReference));
						}
						else if (cpyCutOffs[i] < 175)
						{	//--- 150
							choices[i].Add(GetFrequenciesReference(150, crossoverFrequenciesReference));
						}
						else if (cpyCutOffs[i] < 225)
						{	//--- 200
							choices[i].Add(GetFrequenciesReference(200, crossoverFrequenciesReference));
						}
						else
						{			//--- 250
							choices[i].Add(GetFrequenciesReference(250, crossoverFrequenciesReference));
						}

						if (cpyCutOffs[i] > 30 && CanLargeSelectable(i, locs, forceSmallTo12db))
						{//12dB選択可
							choices[i].Add(-1);
						}
					}
					else
					{		//主要チャンセルの場合
						// For a copied cutoff of 30 or less, the list is -1 followed by indices
						// from the first five reference slots, in order of rising score. The list
						// ends before any score of 100 or more.
						if (cpyCutOffs[i] != 0 && cpyCutOffs[i] <= 30 && CanLargeSelectable(i, locs, forceSmallTo12db))
						{
							choices[i].Clear();
							choices[i].Add(-1);
							float oldScore = float.MinValue;    // that this old
							int topScoreIndex = -1;
							// get top 5 possible frequencies
							for (int z = 0; z <= 4; z++)
							{
								smallestScorePerChannel1[i] = float.MaxValue;

								for (int j = 0; j <= 4; j++)
								{
									if (smallestScorePerChannel1[i] > (float)cpyTempScores[i].GetValue(j)
										&& oldScore < (float)cpyTempScores[i].GetValue(j))
									{
										smallestScorePerChannel1[i] = (float)cpyTempScores[i].GetValue(j);
										// Save new top frequency
										topScoreIndex = j;
									}
								}
								// When no score is left above the last one taken, the minimum
								// stays at MaxValue, and this limit also ends the loop.
								if (smallestScorePerChannel1[i] >= 100)			// Limit range
								{
									break;
								}
								//---
								choices[i].Add(topScoreIndex);
								// Save for next pass
								oldScore = smallestScorePerChannel1[i];
							}
						}
						else
						{
							// Otherwise the list holds no -1 and ranks every slot the same way.
							// The 100000 limit drops the slots masked with MaxValue earlier.
							choices[i].Clear();
							float oldScore = float.MinValue;    // that this old
							int topScoreIndex = -1;

							for (int z = 0; z < cpyTempScores[i].Length; z++)
							{
								smallestScorePerChannel1[i] = float.MaxValue;

								for (int j = 0; j < cpyTempScores[i].Length; j++)
								{
									if (smallestScorePerChannel1[i] > (float)cpyTempScores[i].GetValue(j)
										&& oldScore < (float)cpyTempScores[i].GetValue(j))
									{
										smallestScorePerChannel1[i] = (float)cpyTempScores[i].GetValue(j);

										// Save new top frequency
										topScoreIndex = j;
									}
								}
								if (smallestScorePerChannel1[i] >= 100000)			// Limit range
								{
									break;
								}

								choices[i].Add(topScoreIndex);

								// Save for next pass
								oldScore = smallestScorePerChannel1[i];
							}
						}
					}
					//--- 2013/07/08 Rel-2.9
					if (choices[i].Count <= crossoverSelections[i])
					{
						// A selection past the end of the rebuilt list moves to its last entry.
						// For example, selection 3 on a two-entry list becomes 1.
						crossoverSelections[i] = choices[i].Count - 1;
					}
					//---
				}
			}

			// A full refresh only records the selected values for the next call.
			if (channelChanged == -1)
			{
				for (int i = 0; i < channelLocations.Length; i++)
				{
					oldchoices[i] = (int)choices[i][crossoverSelections[i]];
				}
			}
			else
			{
				int[] currentChoices = new int[channelLocations.Length];
				for (int i = 0; i < channelLocations.Length; i++)
				{
					currentChoices[i] = (int)choices[i][crossoverSelections[i]];
				}
				// When the pick at position 0 or 1 switches between -1 and a frequency, other
				// channels whose pick changed get their previous value back if the new list still
				// holds it. The changed channel, positions 0 and 1, and channels whose old pick
				// was -1 are left alone.
				if ((oldchoices[0] == -1 && currentChoices[0] != -1)
					|| (oldchoices[0] != -1 && currentChoices[0] == -1)
					|| (oldchoices[1] == -1 && currentChoices[1] != -1)
					|| (oldchoices[1] != -1 && currentChoices[1] == -1))
				{
					for (int i = 0; i < channelLocations.Length; i++)
					{
						if (i != channelChanged && i != 0 && i != 1 && oldchoices[i] != currentChoices[i] && oldchoices[i] != -1)
						{
							for (int j = 0; j < choices[i].Count; j++)
							{
								// If the old value appears more than once, the last position wins.
								if (oldchoices[i] == (int)choices[i][j])
								{
									crossoverSelections[i] = j;
								}
							}
						}
					}
				}
				// Both branches end with oldchoices holding every channel's selected value, which
				// the next call compares against.
				for (int i = 0; i < channelLocations.Length; i++)
				{
					oldchoices[i] = (int)choices[i][crossoverSelections[i]];
				}
			}
			//--- 2013/10/24
         	indexL = GetChannelIndex(ChannelLocation.FHL, locs);
          	indexR = GetChannelIndex(ChannelLocation.FHR, locs);
          	// The FHL and FHR lists are trimmed according to what FDEL, SDEL and FHL currently
          	// select. This step runs only when all four of FHL, FHR, FDEL and SDEL are in use.
          	if(indexL != -1 && indexR != -1)
			{
	           	int indexHeightF = GetChannelIndex(ChannelLocation.FDEL, locs);
	           	int indexHeightM = GetChannelIndex(ChannelLocation.SDEL, locs);
	           	if(indexHeightF != -1 && indexHeightM != -1)
				{
		           	// If FDEL and SDEL both select -1, FHL and FHR are cut to the single -1 entry
		           	// at selection 0, whatever FHL had selected.
		           	if((int)choices[indexHeightF][crossoverSelections[indexHeightF]] == -1 
							&& (int)choices[indexHeightM][crossoverSelections[indexHeightM]] == -1 
							&& (int)choices[indexL][crossoverSelections[indexL]] == -1)
					{
						choices[indexL].Clear();
						choices[indexL].Add(-1);
						crossoverSelections[indexL] = 0;
						
						choices[indexR].Clear();
						choices[indexR].Add(-1);
						crossoverSelections[indexR] = 0;
					}
		               else if((int)choices[indexHeightF][crossoverSelections[indexHeightF]] == -1 
							&& (int)choices[indexHeightM][crossoverSelections[indexHeightM]] == -1 
							&& (int)choices[indexL][crossoverSelections[indexL]] != -1)
						{
						choices[indexL].Clear();
						choices[indexL].Add(-1);
						crossoverSelections[indexL] = 0;

						choices[indexR].Clear();
							choices[indexR].Add(-1);
						crossoverSelections[indexR] = 0;
					}
		               else if((int)choices[indexHeightF][crossoverSelections[indexHeightF]] == -1 
							&& (int)choices[indexHeightM][crossoverSelections[indexHeightM]] != -1 
							&& (int)choices[indexL][crossoverSelections[indexL]] == -1)
					{
						// In every other combination, FHL and FHR each lose their first entry when
						// FHL selects -1.
						choices[indexL].RemoveAt(0);
						choices[indexR].RemoveAt(0);
					}
		               else if((int)choices[indexHeightF][crossoverSelections[indexHeightF]] == -1 
							&& (int)choices[indexHeightM][crossoverSelections[indexHeightM]] != -1 
							&& (int)choices[indexL][crossoverSelections[indexL]] != -1)
					{
						// When FHL selects a frequency, the first entry is removed only if it is
						// -1.
						if((int)choices[indexL][0] == -1)
						{
							choices[indexL].RemoveAt(0);
							choices[indexR].RemoveAt(0);
						}
					}
		               else if((int)choices[indexHeightF][crossoverSelections[indexHeightF]] != -1 
							&& (int)choices[indexHeightM][crossoverSelections[indexHeightM]] == -1 
							&& (int)choices[indexL][crossoverSelections[indexL]] == -1)
					{
						choices[indexL].RemoveAt(0);
						choices[indexR].RemoveAt(0);
					}
		               else if((int)choices[indexHeightF][crossoverSelections[indexHeightF]] != -1 
							&& (int)choices[indexHeightM][crossoverSelections[indexHeightM]] == -1 
							&& (int)choices[indexL][crossoverSelections[indexL]] != -1)
					{
						if((int)choices[indexL][0] == -1)
						{
							choices[indexL].RemoveAt(0);
							choices[indexR].RemoveAt(0);
						}
					}
		               else if((int)choices[indexHeightF][crossoverSelections[indexHeightF]] != -1 
							&& (int)choices[indexHeightM][crossoverSelections[indexHeightM]] != -1 
							&& (int)choices[indexL][crossoverSelections[indexL]] == -1)
					{
						choices[indexL].RemoveAt(0);
						choices[indexR].RemoveAt(0);
					}
		               else if((int)choices[indexHeightF][crossoverSelections[indexHeightF]] != -1 
							&& (int)choices[indexHeightM][crossoverSelections[indexHeightM]] != -1 
							&& (int)choices[indexL][crossoverSelections[indexL]] != -1
							&& (int)choices[indexL][0] == -1)
					{
						choices[indexL].RemoveAt(0);
						choices[indexR].RemoveAt(0);
					}
				}
			}

			// Always s_OK; all results come back through choices and crossoverSelections.
			return retVal;					// 戻り値
		}

		public int[] CheckDetectionResults(VSpeakerType[] detectedSpeakers, ChannelLocation[] locations)
		{
			ArrayList errs = new ArrayList();
			MakeErrList(detectedSpeakers, locations, errs);
			// ArrayList.ToArray(typeof(int)) needs every entry MakeErrList added to be an int.
			int[] spkParam = (int[])errs.ToArray(typeof(int));
			if (spkParam.Length == 0)
			{
				spkParam = null;									// スピーカの数が０の場合はnullを返す
			}else{
				// Sorted ascending, so callers receive the entries in numeric order.
				Array.Sort(spkParam);
			}
			return spkParam;
		}
		#endregion
	}
}
