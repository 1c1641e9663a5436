using System;
using System.Collections;
using Lanteno.MultEQ4;

namespace SydaTo
{
	/// <summary>
	/// AVR device-related microphone input class
	/// </summary>
	public partial class AvrXX14Device : LantenoMic, IMultEQDevice, IALResponseMeasurement, IALMeasurement
	{
		#region Channel supported by each Class 

		//*******************************************************
		// Get the channel supported by each Class
		//*******************************************************
		ChannelInfo GetCiRightBackDolby(bool blPermitUnuse)
		{
			ChannelInfo ci;
			// With rMrate3Support the channel is reported as fixed and inactive with no tap list.
			// Otherwise it is level-0 switchable, active, and gets the normal tap table.
			if (mdl.rMrate3Support)
			{
				ci = new ChannelInfo
					(
					false,					// Level0Switchable
					false,					// Level1Switchable
					false,					// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{ ChannelLocation.SBDER },
					(int)AudyError.NOERROR						// Not use
					);
			}
			else
			{
				ci = new ChannelInfo
					(
					true,					// Level0Switchable
					false,					// Level1Switchable
					true,					// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					GetSupportedTaps(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{ ChannelLocation.SBDER },
					(int)AudyError.NOERROR						// Not use
					);
			}

			//Use unused
			if (blPermitUnuse == true)
			{
				// Allowing unused adds NONE as a second choice, so the user can leave this
				// position empty. Without it the only choice is the single fixed location.
				ci.supportedLocations = new ChannelLocation[]
				{
					ChannelLocation.SBDER,
					ChannelLocation.POSITION_UNUSED
				};
			}

			return ci;
		}

		// Left Surround Height
		ChannelInfo GetCiLeftSurroundHeight(bool blPermitUnuse)
		{
			ChannelInfo ci;
			if (mdl.rMrate3Support)
			{
				ci = new ChannelInfo
					(
					false,							// Level0Switchable
					false,							// Level1Switchable
					false,							// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{ ChannelLocation.SHL },
					(int)AudyError.NOERROR			// Not use
					);
			}
			else
			{
				ci = new ChannelInfo
					(
					true,							// Level0Switchable
					false,							// Level1Switchable
					true,							// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					GetSupportedTaps(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{ ChannelLocation.SHL },
					(int)AudyError.NOERROR			// Not use
					);
			}
			//Use unused
			if (blPermitUnuse == true)
			{
				ci.supportedLocations = new ChannelLocation[]
				{
					ChannelLocation.SHL,
					ChannelLocation.POSITION_UNUSED
				};
			}
			return ci;
		}

		// Right Surround Height
		ChannelInfo GetCiRightSurroundHeight(bool blPermitUnuse)
		{
			ChannelInfo ci;
			if (mdl.rMrate3Support)
			{
				ci = new ChannelInfo
					(
					false,							// Level0Switchable
					false,							// Level1Switchable
					false,							// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{ ChannelLocation.SHR },
					(int)AudyError.NOERROR		// Not use
					);
			}
			else
			{
				ci = new ChannelInfo
					(
					true,							// Level0Switchable
					false,							// Level1Switchable
					true,							// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					GetSupportedTaps(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{ ChannelLocation.SHR },
					(int)AudyError.NOERROR			// Not use
					);
			}
			//Use unused
			if (blPermitUnuse == true)
			{
				ci.supportedLocations = new ChannelLocation[]
				{
					ChannelLocation.SHR,
					ChannelLocation.POSITION_UNUSED
				};
			}
			return ci;
		}

		// Center Height
		private ChannelInfo GetCiCenterHeight(bool blPermitUnuse)
		{
			ChannelInfo ci;
			if (mdl.rMrate3Support)
			{
				ci = new ChannelInfo
					(
					false,							// Level0Switchable
					false,							// Level1Switchable
					false,							// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{CenterHeight},
					(int)AudyError.NOERROR			// Not use
					);
			}
			else
			{
				ci = new ChannelInfo
					(
					true,							// Level0Switchable
					false,							// Level1Switchable
					true,							// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					GetSupportedTaps(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{CenterHeight},
					(int)AudyError.NOERROR			// Not use
					);
			}
			//Use unused
			if (blPermitUnuse == true)
			{
				ci.supportedLocations = new ChannelLocation[]
				{
					CenterHeight,
					ChannelLocation.POSITION_UNUSED
				};
			}
			return ci;
		}

		// Overhead
		private ChannelInfo GetCiOverHead(bool blPermitUnuse)
		{
			ChannelInfo ci;
			if (mdl.rMrate3Support)
			{
				ci = new ChannelInfo
					(
					false,							// Level0Switchable
					false,							// Level1Switchable
					false,							// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{ TopSurround },
					(int)AudyError.NOERROR			// Not use
					);
			}
			else
			{
				ci = new ChannelInfo
					(
					true,							// Level0Switchable
					false,							// Level1Switchable
					true,							// isActiveSpeaker
					null,							// Not use
					GetSupportedSampleRate(),
					GetSupportedTaps(),
					null,							// Not use
					null,							// Not use
					null,							// Not use
					new ChannelLocation[]{ TopSurround },
					(int)AudyError.NOERROR			// Not use
					);
			}
			//Use unused
			if (blPermitUnuse == true)
			{
				ci.supportedLocations = new ChannelLocation[]
				{
					TopSurround,
					ChannelLocation.POSITION_UNUSED
				};
			}
			return ci;
		}
		#endregion

		/// <summary>
		/// Return a list of the BassManagement (crossover) frequencies supported by the AVR
		/// </summary>
		/// <returns> The frequencies in Hz </returns>
		private int[] GetBassManagementFrequencies()
		{
			// These are the only crossover values offered to the user, in Hz and in ascending
			// order.
			int[] result = new int[]{ 40, 60, 80, 90, 100, 110, 120, 150, 200, 250 };
			return result;
		}

		/// <summary>
		/// Get the sample rates supported by this ALFCDevice
		/// </summary>
		/// <returns> The sample rate array</returns>
		private int[] GetALFCSampleRates()
		{
			int[] result = new int[]{6000, 5512, 4000, 5512, 6000};
			return result;
		}

		/// <summary>
		/// Get the taps supported by this ALFCDevice
		/// <returns> The taps for each supported sample rate</returns>
		/// </summary>
		private int[][] GetALFCSupportedTaps()
		{
			// Each slot pairs by index with GetALFCSampleRates(); that array has five entries, so
			// adding or removing a rate there means resizing this array to match.
			int[][] taps = new int[5][]; // Corresponds to the number of supported samplings
			taps[0] = new int[]{SENDBYTESIZE};
			taps[1] = new int[]{SENDBYTESIZE};
			taps[2] = new int[]{SENDBYTESIZE};
			taps[3] = new int[]{SENDBYTESIZE};
			taps[4] = new int[]{SENDBYTESIZE};
			return taps;
		}

		/// <summary>
		/// Services the IMultEQDevice function GetSupportedSampleRate()
		/// <returns> The supported sample rates</returns>
		/// </summary>
		private int[] GetSupportedSampleRate()
		{
			// The order matters: tap tables are indexed by position in this array, so any rate
			// added here needs a matching row in every tap table.
			return new int[]{ SAMPLE_RATE, 32000, 44100, 88200, 96000 };
		}

		/// <summary>
		/// Services the IMultEQDevice function GetSupportedTaps()
		/// <returns> The taps for each supported sample rate</returns>
		/// </summary>
		private int[][] GetSupportedTaps()
		{
			int[][] taps;
			if (mdl.rXT32Support == true)			// Flag indicating XT32 is supported
			{
				// Row i gives the allowed tap counts for GetSupportedSampleRate()[i]. Both
				// branches build exactly five rows because that array has five rates; a length
				// mismatch would pair taps with the wrong rate.
				taps = new int[5][]; // Corresponds to the number of supported sampling rates indicated above
				taps[0] = new int[]{1024};
				taps[1] = new int[]{1024};
				taps[2] = new int[]{1024};
				taps[3] = new int[]{1024};
				taps[4] = new int[]{1024};
			}
			else
			{
				taps = new int[5][]; // Corresponds to the number of supported sampling rates indicated above
				taps[0] = new int[]{SENDBYTESIZE};
				taps[1] = new int[]{SENDBYTESIZE};
				taps[2] = new int[]{SENDBYTESIZE};
				// Without XT32 the last two rates (88200 and 96000) get 256 taps, while the first
				// three get SENDBYTESIZE.
				taps[3] = new int[]{256};
				taps[4] = new int[]{256};
			}
			return taps;
		}

		/// <summary>
		/// Services the function GetSubWSupportedTaps()
		/// <returns> The subwoofer taps for each supported sample rate</returns>
		/// </summary>
		private int[][] GetSubWSupportedTaps()
		{
			int[][] taps;
			if (mdl.rXT32Support == true)			// Flag indicating XT32 is supported
			{
				// Subwoofer taps follow the same five-rate indexing as GetSupportedTaps(), with
				// one fixed count per rate: 704 with XT32, 352 without.
				taps = new int[5][]; // Corresponds to the number of supported sampling rates indicated above
				taps[0] = new int[]{704};
				taps[1] = new int[]{704};
				taps[2] = new int[]{704};
				taps[3] = new int[]{704};
				taps[4] = new int[]{704};
			}
			else
			{
				taps = new int[5][]; // Corresponds to the number of supported sampling rates indicated above
				taps[0] = new int[]{352};
				taps[1] = new int[]{352};
				taps[2] = new int[]{352};
				taps[3] = new int[]{352};
				taps[4] = new int[]{352};
			}
			return taps;
		}

		//***********************************************
		/// <summary>
		/// Services the IMultEQDevice function SupportsCustomFilterLevelOffset()
		/// Supports custom adjustments to the filter, such as moving the cutoff
		/// frequency of a crossover to address a site specific issue, or shifting
		/// crossver response up or down.
		/// Return true means the AVR has this fucntion.
		/// </summary>
		/// <returns> True means that the object supports a custom filter level/offset</returns>
		public bool SupportsCustomFilterLevelOffset()
		{
			// Always false for this device, so the tool never offers crossover level or offset
			// adjustment.
			return (false); // This scales the crossver up or down, not used in AVR
		}

		/// <summary>
		/// Check if the two types are in agreement
		/// </summary>
		/// <param name="choicesA">Array of type to be checked</param>
		/// <param name="choicesB">Array of type to be checked</param>
		/// <returns> True raises changes</returns>
		bool MakeChoicesTheSame(ArrayList choicesA, ArrayList choicesB)
		{
			// Equality uses ArrayList.IndexOf, so boxed ints compare by value. Duplicates are kept
			// only if the other list also contains that value. If either list is empty, both end
			// up empty.
			bool changes = false;

			// This trims choicesA down to the entries also present in choicesB. After RemoveAt the
			// next element shifts into slot i, so i is stepped back to avoid skipping it.
			for (int i = 0; i < choicesA.Count; i++)
			{
				if (choicesB.IndexOf(choicesA[i]) < 0)
				{
					choicesA.RemoveAt(i);
					i--;
					changes = true;
				}
			}

			// This second pass runs over the already-trimmed choicesA, so both lists end up
			// holding only their common entries. Example: A={40,60,80}, B={60,80,90} leaves
			// A={60,80} and B={60,80}, and the method returns true.
			for (int j = 0; j < choicesB.Count; j++)
			{
				if (choicesA.IndexOf(choicesB[j]) < 0)
				{
					choicesB.RemoveAt(j);
					j--;
					changes = true;
				}
			}
			return changes;
		}

		/// <summary>
		/// Check if the suported is changed or not
		/// </summary>
		/// <param name="choices">Array of the supported type</param>
		Win32Error ProcessCrossoverConfiguration(ArrayList[] choices, int[] crossoverSelections, int indexLeft, int indexRight, int channelChanged)
		{
			Win32Error error = Win32Error.s_OK;

			// When X over is not the same of L and R, make the same
			if (MakeChoicesTheSame(choices[indexLeft], choices[indexRight]) == true)
			{
				// NOERROR_DATA tells the caller that the lists or selections were modified and
				// should be re-read. NOERROR means nothing changed.
				error = Win32Error.s_FALSE; // add
			}

			int j;
			// Derived other side Is Value in Bass Management modified on one channel from the value of the other channel
			if (channelChanged == indexRight) // Change of L/R channel (when L/R channel is the same X-over value)
			{
				// The source index must be valid in its own list. If the intersection left that
				// list empty, this indexing throws.
				j = choices[indexLeft].IndexOf(choices[indexRight][crossoverSelections[indexRight]]);
				if (j != crossoverSelections[indexLeft])
				{
					crossoverSelections[indexLeft] = j;
					error = Win32Error.s_FALSE; // add
				}
			}
			else
			{
				j = choices[indexRight].IndexOf(choices[indexLeft][crossoverSelections[indexLeft]]);
				if (j != crossoverSelections[indexRight])
				{
					crossoverSelections[indexRight] = j;
					error = Win32Error.s_FALSE; // add
				}
			}

			return error;
		}

		/// <summary>
		/// Get the index of a location in the channel list
		/// </summary>
		/// <param name="location"> The location to search for in the channel list</param>
		/// <param name="locations">This array returned from AvrDevice"></param>
		/// <returns> The index of the location, or -1 if it is not found
		/// </returns>
		int GetChannelIndex(ChannelLocation location, ChannelLocation[] locations)
		{
			for (int i = 0; i < locations.Length; i++)
			{
				if (locations[i] == location)
					return i;
			}
			return (-1);
		}



		/// <summary>
		/// ch is checked against three consecutive subwoofer slots starting at swCh1: swCh1 maps to
		/// SW1, swCh1+1 to SW2, and swCh1+2 to SW3. For any other ch, ret is left untouched.
		/// </summary>
		private void isSwChanged(int ch, int swCh1, SpkChkFlg f, ref SpkResult ret)
		{
			if ( ch == swCh1 )
			{
				ret.SW_Changed = true;
				if ( f.SW1 == (byte)0 )
				{
					ret.SW_Select = false;
				}
				else
				{
					ret.SW_Select = true;
				}
			}
			else if ( ch == swCh1 + 1 )
			{
				ret.SW_Changed = true;
				if ( f.SW2 == (byte)0 )
				{
					ret.SW_Select = false;
				}
				else
				{
					ret.SW_Select = true;
				}
			}
			else if ( ch == swCh1 + 2 )
			{
				ret.SW_Changed = true;
				if ( f.SW3 == (byte)0 )
				{
					ret.SW_Select = false;
				}
				else
				{
					ret.SW_Select = true;
				}
			}
		}

		/// <summary>
		/// In the 5.1 layout, slots 3 and 4 are the surround pair and subwoofers start at slot 5.
		/// ret.SatChanged is set only when exactly one of SRA and SLA is on; all other states leave
		/// the layout unchanged and report false.
		/// </summary>
		public void _5_1Changed(
			int ch, ref ChannelLocation[] loc, SpkChkFlg f, ref SpkResult ret)
		{
			switch ( ch )
			{
				case 3:
					if( f.SRA == 1 && f.SLA == 0 )
					{
						loc[4] = ChannelLocation.POSITION_UNUSED;							// None
					}
					else if( f.SRA == 0 && f.SLA == 1 )
					{
						loc[4] = ChannelLocation.RIGHT_SURROUND;				// Surround R
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				case 4:
					if( f.SRA == 1 && f.SLA == 0 )
					{
						loc[3] = ChannelLocation.LEFT_BACK;			// Surround Back L
					}
					else if( f.SRA == 0 && f.SLA == 1 )
					{
						loc[3] = ChannelLocation.POSITION_UNUSED;							// None
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				default:
					isSwChanged(ch, 5, f, ref ret);
					break;
			}
		}

		/// <summary>
		/// In this layout, slots 3 to 6 hold surrounds and surround backs, and subwoofers start at
		/// 7. The copy from unusedClearArray assumes it has at least four entries and that
		/// locations reaches index 6.
		/// </summary>
		private void _5_1_B_Changed(
			int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
		{
			switch (ch)
			{
				case 3:
					if( f.SRA == 1 && f.SLA == 0 )
					{
						// Turning off the left surround clears slots 3 to 6, since the surround
						// back pair cannot stay without the surrounds.
						Array.Copy( unusedClearArray, 0, locations, 3, 4 );	// Clear
					}
					else if( f.SRA == 0 && f.SLA == 1 )
					{
						locations[4] = ChannelLocation.RIGHT_SURROUND;			// Surround R
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				case 4:
					if( f.SRA == 1 && f.SLA == 0 )
					{
						locations[3] = ChannelLocation.LEFT_BACK;		// Surround Back L
					}
					else if( f.SRA == 0
						  && (f.SLA == 1 ||	f.SBL == 1 || f.SBR == 1 ||
							  f.SBL == 1 && f.SBR == 1) )
					{
						Array.Copy( unusedClearArray, 0, locations, 3, 4 );	// Clear
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				case 5:
					// If either surround is off, the back pair in slots 5 and 6 is cleared
					// whatever the SB flags are.
					if( f.SRA == 0 ||   f.SLA == 0 )
					{
						Array.Copy( unusedClearArray, 0, locations, 5, 2 );	// Clear
					}
					else if( f.SBR == 1 && f.SBL == 0 )
					{
						Array.Copy( unusedClearArray, 0, locations, 5, 2 );	// Clear
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				case 6:
					if( f.SRA == 0 ||   f.SLA == 0 )
					{
						Array.Copy( unusedClearArray, 0, locations, 5, 2 );	// Clear
					}
					else if( f.SBR == 1 && f.SBL == 0 )
					{
						locations[5] = ChannelLocation.RIGHT_BACK; // Surround Back R
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				default:
					isSwChanged(ch, 7, f, ref ret);
					break;
			}
		}

		/// <summary>
		/// This uses the same slot plan as the surround-back layout, but slots 5 and 6 hold the
		/// wide pair.
		/// </summary>
		private void _5_1_W_Changed(
		 int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
		{
			switch ( ch )
			{
				case 3:
					if( f.SRA == 1 && f.SLA == 0 )
					{
						Array.Copy( unusedClearArray, 0, locations, 3, 4 );	// Clear
					}
					else if( f.SRA == 0 && f.SLA == 1 )
					{
						locations[4] = ChannelLocation.RIGHT_SURROUND;			// Surround R
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				case 4:
					if( f.SRA == 1 && f.SLA == 0 )
					{
						locations[3] = ChannelLocation.LEFT_BACK;		// Surround Back L
					}
					else if( f.SRA == 0
						  && (f.SLA == 1 || f.WL == 1 || f.WR == 1 ||
							  f.WL == 1 && f.WR == 1) )
					{
						Array.Copy( unusedClearArray, 0, locations, 3, 4 );	// Clear
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				case 5:
					if( f.SRA == 0 ||   f.SLA == 0 )
					{
						Array.Copy( unusedClearArray, 0, locations, 5, 2 );	// Clear
					}
					else if( f.WR == 1 && f.WL == 0 )
					{
						// Only one side is on here, so the opposite slot is set to NONE or to the
						// lone wide position that is present.
						locations[6] = ChannelLocation.POSITION_UNUSED;						// None
					}
					else if( f.WR == 0 && f.WL == 1 )
					{
						locations[6] = (ChannelLocation)( 100 );				// Wide left
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				case 6:
					if( f.SRA == 0 ||   f.SLA == 0 )
					{
						Array.Copy( unusedClearArray, 0, locations, 5, 2 );	// Clear
					}
					else if( f.WR == 1 && f.WL == 0 )
					{
						locations[5] = (ChannelLocation)( 97 ); 				// Wide right
					}
					else if( f.WR == 0 && f.WL == 1 )
					{
						locations[5] = ChannelLocation.POSITION_UNUSED; 						// None
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				default:
					isSwChanged(ch, 7, f, ref ret);
					break;
			}
		}

		/// <summary>
		/// Slots 5 and 6 hold one height or extra pair. The flag pairs are tested in a fixed order,
		/// and the first pair with exactly one side on decides the result, so later pairs are never
		/// reached once an earlier one matches.
		/// </summary>
		public void _5_1_H1_Changed(
		 int ch, ref ChannelLocation[] locations, SpkChkFlg f, ref SpkResult ret)
		{
			switch ( ch )
			{
				case 3:
					if( f.SRA == 1 && f.SLA == 0 )
					{
						Array.Copy( unusedClearArray, 0, locations, 3, 4 );	// Clear
					}
					else if( f.SRA == 0 && f.SLA == 1 )
					{
						locations[4] = ChannelLocation.RIGHT_SURROUND;			// Surround R
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				case 4:
					if( f.SRA == 1 && f.SLA == 0 )
					{
						locations[3] = ChannelLocation.LEFT_BACK;		// Surround Back L
					}
					else if (f.SRA == 0 && (f.SLA == 1 || f.FHL == 1 || f.FHR == 1 ||
											 f.FHL == 1 && f.FHR == 1))
					{
						Array.Copy(unusedClearArray, 0, locations, 3, 4);	// Clear
					}
					else if (f.SRA == 0 && (f.SLA == 1 || f.TFL == 1 || f.TFR == 1 ||
											 f.TFL == 1 && f.TFR == 1))
					{
						Array.Copy(unusedClearArray, 0, locations, 3, 4);	// Clear
					}
					else if (f.SRA == 0 && (f.SLA == 1 || f.TML == 1 || f.TMR == 1 ||
											 f.TML == 1 && f.TMR == 1))
					{
						Array.Copy(unusedClearArray, 0, locations, 3, 4);	// Clear
					}
					else if (f.SRA == 0 && (f.SLA == 1 || f.TRL == 1 || f.TRR == 1 ||
											 f.TRL == 1 && f.TRR == 1))
					{
						Array.Copy(unusedClearArray, 0, locations, 3, 4);	// Clear
					}
					else if (f.SRA == 0 && (f.SLA == 1 || f.RHL == 1 || f.RHR == 1 ||
											 f.RHL == 1 && f.RHR == 1))
					{
						Array.Copy(unusedClearArray, 0, locations, 3, 4);	// Clear
					}
					else if (f.SRA == 0 && (f.SLA == 1 || f.FDEL == 1 || f.FDER == 1 ||
											 f.FDEL == 1 && f.FDER == 1))
					{
						Array.Copy(unusedClearArray, 0, locations, 3, 4);	// Clear
					}
					else if (f.SRA == 0 && (f.SLA == 1 || f.SDEL == 1 || f.SDER == 1 ||
											 f.SDEL == 1 && f.SDER == 1))
					{
						Array.Copy(unusedClearArray, 0, locations, 3, 4);	// Clear
					}
					else if (f.SRA == 0 && (f.SLA == 1 || f.BDEL == 1 || f.BDER == 1 ||
											 f.BDEL == 1 && f.BDER == 1))
					{
						Array.Copy(unusedClearArray, 0, locations, 3, 4);	// Clear
					}
					else if (f.SRA == 0 && (f.SLA == 1 || f.SHL == 1 || f.SHR == 1 ||
											 f.SHL == 1 && f.SHR == 1))
					{
						Array.Copy(unusedClearArray, 0, locations, 3, 4);	// Clear
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;


				case 5:
					// If either surround is off, slots 5 and 6 are cleared before any height flags
					// are looked at.
					if (f.SRA == 0 || f.SLA == 0)
					{
						Array.Copy(unusedClearArray, 0, locations, 5, 2);	// Clear
					}
					else if (f.FHR == 1 && f.FHL == 0)
					{
						locations[6] = ChannelLocation.POSITION_UNUSED;					// None
					}
					else if (f.FHR == 0 && f.FHL == 1)
					{
						locations[6] = ChannelLocation.FHR;
					}

					else if (f.TFR == 1 && f.TFL == 0)
					{
						locations[6] = ChannelLocation.POSITION_UNUSED;					// None
					}
					else if (f.TFR == 0 && f.TFL == 1)
					{
						locations[6] = ChannelLocation.TFR;
					}

					else if (f.TMR == 1 && f.TML == 0)
					{
						locations[6] = ChannelLocation.POSITION_UNUSED;					// None
					}
					else if (f.TMR == 0 && f.TML == 1)
					{
						locations[6] = ChannelLocation.TMR;
					}

					else if (f.TRR == 1 && f.TRL == 0)
					{
						locations[6] = ChannelLocation.POSITION_UNUSED;					// None
					}
					else if (f.TRR == 0 && f.TRL == 1)
					{
						locations[6] = ChannelLocation.TRR;
					}

					else if (f.RHR == 1 && f.RHL == 0)
					{
						locations[6] = ChannelLocation.POSITION_UNUSED;					// None
					}
					else if (f.RHR == 0 && f.RHL == 1)
					{
						locations[6] = ChannelLocation.RHR;
					}

					else if (f.FDER == 1 && f.FDEL == 0)
					{
						locations[6] = ChannelLocation.POSITION_UNUSED;					// None
					}
					else if (f.FDER == 0 && f.FDEL == 1)
					{
						locations[6] = ChannelLocation.FDER;
					}

					else if (f.SDER == 1 && f.SDEL == 0)
					{
						locations[6] = ChannelLocation.POSITION_UNUSED;					// None
					}
					else if (f.SDER == 0 && f.SDEL == 1)
					{
						locations[6] = ChannelLocation.SDER;
					}

					else if (f.BDER == 1 && f.BDEL == 0)
					{
						locations[6] = ChannelLocation.POSITION_UNUSED;					// None
					}
					else if (f.BDER == 0 && f.BDEL == 1)
					{
						locations[6] = ChannelLocation.SBDER;
					}

					else if( f.SHR == 1 && f.SHL == 0 )
					{
						locations[6] = ChannelLocation.POSITION_UNUSED;					// None
					}
					else if( f.SHR == 0 && f.SHL == 1 )
					{
						locations[6] = ChannelLocation.SHR;
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;


				case 6:
					if( f.SRA == 0 || f.SLA == 0 )
					{
						Array.Copy( unusedClearArray, 0, locations, 5, 2 );	// Clear
					}
					else if (f.FHR == 1 && f.FHL == 0)
					{
						locations[5] = ChannelLocation.FHL;
					}
					else if (f.FHR == 0 && f.FHL == 1)
					{
						locations[5] = ChannelLocation.POSITION_UNUSED;						// None
					}
					else if (f.TFR == 1 && f.TFL == 0)
					{
						locations[5] = ChannelLocation.TFL;
					}
					else if (f.TFR == 0 && f.TFL == 1)
					{
						locations[5] = ChannelLocation.POSITION_UNUSED;						// None

					}
					else if (f.TMR == 1 && f.TML == 0)
					{
						locations[5] = ChannelLocation.TML;
					}
					else if (f.TMR == 0 && f.TML == 1)
					{
						locations[5] = ChannelLocation.POSITION_UNUSED;						// None

					}
					else if (f.TRR == 1 && f.TRL == 0)
					{
						locations[5] = ChannelLocation.TRL;
					}

					else if (f.TRR == 0 && f.TRL == 1)
					{
						locations[5] = ChannelLocation.POSITION_UNUSED;						// None

					}
					else if (f.RHR == 1 && f.RHL == 0)
					{
						locations[5] = ChannelLocation.RHL;
					}
					else if (f.RHR == 0 && f.RHL == 1)
					{
						locations[5] = ChannelLocation.POSITION_UNUSED;						// None

					}
					else if (f.FDER == 1 && f.FDEL == 0)
					{
						locations[5] = ChannelLocation.FDEL;
					}
					else if (f.FDER == 0 && f.FDEL == 1)
					{
						locations[5] = ChannelLocation.POSITION_UNUSED;						// None

					}
					else if (f.SDER == 1 && f.SDEL == 0)
					{
						locations[5] = ChannelLocation.SDEL;
					}
					else if (f.SDER == 0 && f.SDEL == 1)
					{
						locations[5] = ChannelLocation.POSITION_UNUSED;						// None

					}
					else if (f.BDER == 1 && f.BDEL == 0)
					{
						locations[5] = ChannelLocation.SBDEL;
					}
					else if (f.BDER == 0 && f.BDEL == 1)
					{
						locations[5] = ChannelLocation.POSITION_UNUSED;						// None

					}
					else if (f.SHR == 1 && f.SHL == 0)
					{
						locations[5] = ChannelLocation.SHL;
					}
					else if (f.SHR == 0 && f.SHL == 1)
					{
						locations[5] = ChannelLocation.POSITION_UNUSED;						// None
					}
					else
					{
						ret.SatChanged = false;
						return;
					}
					ret.SatChanged = true;
					break;

				default:
					isSwChanged(ch, 7, f, ref ret);
					break;
			}
		}

	}
}
