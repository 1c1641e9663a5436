using Lanteno.MultEQ4;


namespace PHASE.DP4000.MultEQPro
{
	/// <summary>
	/// Static holder for this unit's fixed calibration description. The MultEQ side reads the
	/// sample rate and the capability set from here.
	/// </summary>
	class DevDef
	{
		/// <summary>
		/// Starts at 48 kHz, the same rate listed as the only eqFilterSampleRate below.
		/// </summary>
		static PA.IB_SampleRateOverride _sampleRate = PA.IB_SampleRateOverride._48000Hz;
		/// <summary>
		/// Every array below has one entry, so a single filter order, sweep length and reference
		/// length is offered. The two reference lengths are nested arrays of 512 samples each.
		/// </summary>
		static DeviceCapabilities _deviceCapabilities = new DeviceCapabilities(
			// minPulseLength_ms
			8,

			// eqFilterOrder
			new int[]{ 80 },

			// eqFilterSampleRate
			new int[] {48000},

			// delayReferenceLength
			new int[][] {new int[]{512}},

			// sweepLength
			new int[] { 6000 },

			// decayReferenceLength
			new int[][] { new int[] { 512 } },

			// userVectorString
			new string[] { "1" },

			// supports262K
			true,
			// supportsZoneDelays
			true,

			// channelInfo[MAX_NUM_CHANNELS]
			new ChannelInfo[]
			{
				new ChannelInfo(//CHANNEL_LEFT_OR_MONO = 0
								false,		// isSubWoofer
								false,		// isLFEChannel
								false,		// isSurround
								null,		// userVectorIndex
								null,		// eqFilterIndex
								null,		// delayReferenceIndex
								null,		// stepReferenceIndex
								null,		// decayReferenceIndex
								null,		// outputLength
                          /*location*/	new ChannelLocation[] { ChannelLocation.LEFT_FRONT, ChannelLocation.RIGHT_FRONT, ChannelLocation.CENTER_FRONT, ChannelLocation.POSITION_UNUSED },
								0),			// diracDelayInSamples

				new ChannelInfo(//CHANNEL_RIGHT = 1
								false,		// isSubWoofer
								false,		// isLFEChannel
								false,		// isSurround
								null,		// userVectorIndex
								null,		// eqFilterIndex
								null,		// delayReferenceIndex
								null,		// stepReferenceIndex
								null,		// decayReferenceIndex
								null,		// outputLength
                          /*location*/	new ChannelLocation[] { ChannelLocation.CENTER_FRONT, ChannelLocation.RIGHT_FRONT, ChannelLocation.LEFT_FRONT, ChannelLocation.POSITION_UNUSED },
								0),			// diracDelayInSamples

				new ChannelInfo(//CHANNEL_CENTER = 2
								false,		// isSubWoofer
								false,		// isLFEChannel
								false,		// isSurround
								null,		// userVectorIndex
								null,		// eqFilterIndex
								null,		// delayReferenceIndex
								null,		// stepReferenceIndex
								null,		// decayReferenceIndex
								null,		// outputLength
                          /*location*/	new ChannelLocation[] { ChannelLocation.RIGHT_FRONT, ChannelLocation.LEFT_FRONT, ChannelLocation.CENTER_FRONT, ChannelLocation.POSITION_UNUSED },
								0),			// diracDelayInSamples

				new ChannelInfo(//CHANNEL_LFE = 3
								false,		// isSubWoofer
								false,		// isLFEChannel
								false,		// isSurround
								null,		// userVectorIndex
								null,		// eqFilterIndex
								null,		// delayReferenceIndex
								null,		// stepReferenceIndex
								null,		// decayReferenceIndex
								null,		// outputLength
								new ChannelLocation[] { ChannelLocation.RIGHT_BACK, ChannelLocation.POSITION_UNUSED },
								0),			// diracDelayInSamples

				new ChannelInfo(//CHANNEL_SURROUND_LEFT = 4
								false,		// isSubWoofer
								false,		// isLFEChannel
								false,		// isSurround
								null,		// userVectorIndex
								null,		// eqFilterIndex
								null,		// delayReferenceIndex
								null,		// stepReferenceIndex
								null,		// decayReferenceIndex
								null,		// outputLength
								new ChannelLocation[] { ChannelLocation.RIGHT_SURROUND, ChannelLocation.POSITION_UNUSED },
								0),			// diracDelayInSamples

				new ChannelInfo(//CHANNEL_SURROUND_RIGHT = 5
								false,		// isSubWoofer
								false,		// isLFEChannel
								false,		// isSurround
								null,		// userVectorIndex
								null,		// eqFilterIndex
								null,		// delayReferenceIndex
								null,		// stepReferenceIndex
								null,		// decayReferenceIndex
								null,		// outputLength
								new ChannelLocation[] { ChannelLocation.LEFT_SURROUND, ChannelLocation.POSITION_UNUSED },
								0),			// diracDelayInSamples

				new ChannelInfo(//CHANNEL_SURROUND_BACK_LEFT = 6
								false,		// isSubWoofer
								false,		// isLFEChannel
								false,		// isSurround
								null,		// userVectorIndex
								null,		// eqFilterIndex
								null,		// delayReferenceIndex
								null,		// stepReferenceIndex
								null,		// decayReferenceIndex
								null,		// outputLength
                          /*location*/	new ChannelLocation[] { ChannelLocation.LEFT_BACK, ChannelLocation.POSITION_UNUSED },
								0),			// diracDelayInSamples

				new ChannelInfo(//CHANNEL_SURROUND_BACK_RIGHT = 7
								true,		// isSubWoofer
								true,		// isLFEChannel
								false,		// isSurround
								null,		// userVectorIndex
								null,		// eqFilterIndex
								null,		// delayReferenceIndex
								null,		// stepReferenceIndex
								null,		// decayReferenceIndex
								null,		// outputLength
								new ChannelLocation[] { ChannelLocation.SW2, ChannelLocation.FRONT_SUBWOOFER, ChannelLocation.LEFT_SUBWOOFER, ChannelLocation.SW1, ChannelLocation.POSITION_UNUSED },
								0),			// diracDelayInSamples
			});
	
		//for the in the  box dsp protection
		public static PA.IB_SampleRateOverride SampleRate
		{
			// The setter changes the value for every caller in the process, because the field is
			// static.
			get { return _sampleRate; }
			set { _sampleRate = value; }
		}
		/// <summary>
		/// The object built above is shared. Setting a new one replaces it for all later readers.
		/// There is no copy or check.
		/// </summary>
		public static DeviceCapabilities DeviceCapabilities
		{
			// Callers get the shared instance itself, so changes made to it through this getter
			// are seen everywhere.
			get { return _deviceCapabilities; }
			set { _deviceCapabilities = value; }
		}
	}
}
