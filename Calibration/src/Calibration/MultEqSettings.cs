/*
 * Gives the calibration code typed read and write access to one device's stored settings. Each key
 * comes from StringTable.LookupString with a fixed offset. Most reads go through GetConfig, which
 * falls back to the value passed in. Writes go through SetConfig. The three filter-limit getters
 * read the device's raw value directly and fall back to CalculationPlugin. The capability checks
 * ask the device itself and report false, null or a fixed number when the device lacks the
 * extended interface.
 */
using Lanteno.MultEQ4;
using Lanteno.Security;

namespace Calibration
{
	/// <summary>
	/// Settings reader for one device. Only a device that also implements ILantenoMultEQDevice has
	/// stored values; any other device gets the built-in defaults.
	/// </summary>
	public sealed class MultEqSettings : SettingsBase
	{
		/// <summary>
		/// Null when the constructor's device lacks the extended interface; every member below
		/// checks it before use.
		/// </summary>
		private readonly ILantenoMultEQDevice extendedDevice;

		public MultEqSettings(IMultEQDevice device)
			: base(device)
		{
			// The 'as' cast yields null rather than throwing for a plain device.
			extendedDevice = device as ILantenoMultEQDevice;
		}

		/// <summary>
		/// Runs once, before the first use of the type.
		/// </summary>
		static MultEqSettings()
		{
			SignatureVerification.VerifyCaller();
		}

		/// <summary>
		/// For example, GetChannelLevel(2) on a plain device returns 85 without consulting the base
		/// store.
		/// </summary>
		protected override T GetConfig<T>(string key, T defaultValue)
		{
			if (extendedDevice != null)
			{
				return base.GetConfig(key, defaultValue);
			}
			return defaultValue;
		}

		/// <summary>
		/// Static form of GetConfig for callers without an instance, such as
		/// IsCalibrationSupported.
		/// </summary>
		internal static T GetConfigForDevice<T>(string key, T defaultValue, IMultEQDevice device)
		{
			ILantenoMultEQDevice target = device as ILantenoMultEQDevice;
			if (target != null)
			{
				return SettingsBase.GetConfig(key, defaultValue, device);
			}
			return defaultValue;
		}

		/// <summary>
		/// Without the extended interface the write is dropped silently, with no error.
		/// </summary>
		private void SetConfig(string key, object value)
		{
			if (extendedDevice != null)
			{
				extendedDevice.SetConfigValue(key, value);
			}
		}

		/// <summary>
		/// The getter accepts the stored value only if it is a boxed float; a value of any other
		/// type, such as a double, is ignored and the fallback is used.
		/// </summary>
		internal float FilterLevelOffset
		{
			get
			{
				object stored;
				if (extendedDevice != null)
				{
					stored = extendedDevice.GetConfigValue(StringTable.LookupString(3255));
					if (stored != null && stored is float)
					{
						return (float)stored;
					}
				}
				float offset = 0f;
				// Both ref arguments are the same local, so the result is whatever the call leaves
				// in it last, or 0 if it writes neither.
				CalculationPlugin.GetFilterLevelOffsetRange(ref offset, ref offset);
				return offset;
			}
			set
			{
				SetConfig(StringTable.LookupString(3255), value);
			}
		}

		/// <summary>
		/// Reads the device's raw value instead of going through GetConfig, and falls back to the
		/// plugin's maximum cut when the value is absent or not a float.
		/// </summary>
		internal float MaximumFilterCut
		{
			get
			{
				if (extendedDevice != null)
				{
					object stored = extendedDevice.GetConfigValue(StringTable.LookupString(3286));
					if (stored != null && stored is float)
					{
						return (float)stored;
					}
				}
				return CalculationPlugin.GetMaximumFilterCut();
			}
			set
			{
				SetConfig(StringTable.LookupString(3286), value);
			}
		}

		/// <summary>
		/// Uses the same pattern as MaximumFilterCut, falling back to the plugin's maximum gain.
		/// </summary>
		internal float MaximumFilterGain
		{
			get
			{
				if (extendedDevice != null)
				{
					object stored = extendedDevice.GetConfigValue(StringTable.LookupString(3317));
					if (stored != null && stored is float)
					{
						return (float)stored;
					}
				}
				return CalculationPlugin.GetMaximumFilterGain();
			}
			set
			{
				SetConfig(StringTable.LookupString(3317), value);
			}
		}

		/// <summary>
		/// Uses the same key as MaximumFilterGain, but reads through GetConfig with the caller's
		/// value as the default, so on a plain device gain is left unchanged.
		/// </summary>
		internal void RefreshFilterGain(ref float gain)
		{
			gain = GetConfig(StringTable.LookupString(3317), gain);
		}

		internal float GetChannelLevel(int channel)
		{
			// The key is the looked-up prefix with the channel number appended; with channel 3 the
			// prefix is followed by "3".
			return GetConfig(StringTable.LookupString(3350) + channel, 85f);
		}

		public IMessageFormatter ExtraOptions
		{
			get
			{
				// The default instance is fetched on every read, even when a stored value exists,
				// because the argument is evaluated before the call.
				return GetConfig<IMessageFormatter>(StringTable.LookupString(3387), InstanceProvider.GetInstance());
			}
		}

		public string ProfileName
		{
			get
			{
				return GetConfig(StringTable.LookupString(3420), (string)null);
			}
			set
			{
				SetConfig(StringTable.LookupString(3420), value);
			}
		}

		/// <summary>
		/// The capability checks below return false for a device without the extended interface.
		/// </summary>
		public bool CanLoadTargetCurve
		{
			get
			{
				return extendedDevice != null && extendedDevice.SupportsLoadTargetCurve();
			}
		}

		public bool CanDesignTargetCurve()
		{
			if (extendedDevice != null)
			{
				return extendedDevice.SupportsDesignTargetCurve();
			}
			return false;
		}

		public bool CanSaveTargetCurve()
		{
			if (extendedDevice != null)
			{
				return extendedDevice.SupportsSaveTargetCurve();
			}
			return false;
		}

		/// <summary>
		/// True only if the device supports saving and reports a non-null, non-empty format list.
		/// </summary>
		internal bool CanSaveFilters()
		{
			if (extendedDevice != null)
			{
				if (extendedDevice.SupportsSaveFilters())
				{
					if (extendedDevice.GetSaveFormats() != null)
					{
						return extendedDevice.GetSaveFormats().Length > 0;
					}
				}
				return false;
			}
			return false;
		}

		internal bool HasAdvancedFilterOptions()
		{
			if (extendedDevice != null)
			{
				return extendedDevice.SupportsAdvancedFilterOptions();
			}
			return false;
		}

		/// <summary>
		/// Reflects the device's own graph flag, as distinct from the EnableFrequencyLines setting.
		/// </summary>
		private bool ShowsFrequencyLines()
		{
			if (extendedDevice != null)
			{
				return extendedDevice.ShowGraphFrequencyLines();
			}
			return false;
		}

		public bool EnableFrequencyLines
		{
			get
			{
				return GetConfig(StringTable.LookupString(3479), false);
			}
		}

		/// <summary>
		/// May be null; callers must check before use.
		/// </summary>
		internal ILantenoMultEQDevice Device
		{
			get
			{
				return extendedDevice;
			}
		}

		internal bool UseSmoothing
		{
			get
			{
				return GetConfig(StringTable.LookupString(3500), false);
			}
		}

		internal float[] FilterSlopes
		{
			get
			{
				// A new default array is built on each read that has no stored value.
				return GetConfig(StringTable.LookupString(3543), new float[4]
				{
					24f,
					12f,
					6f,
					6f
				});
			}
		}

		internal float[] CrossoverFrequencies
		{
			get
			{
				// Default crossover points in ascending order: 80, 300 and 800.
				return GetConfig(StringTable.LookupString(3592), new float[3]
				{
					80f,
					300f,
					800f
				});
			}
		}

		/// <summary>
		/// The default analysis range of 20 to 20000 is the same here as for the target range
		/// below.
		/// </summary>
		internal float MinimumFrequency
		{
			get
			{
				return GetConfig(StringTable.LookupString(3649), 20f);
			}
		}

		internal float MaximumFrequency
		{
			get
			{
				return GetConfig(StringTable.LookupString(3716), 20000f);
			}
		}

		internal int FftSize
		{
			get
			{
				// The default FFT length is 8192.
				return GetConfig(StringTable.LookupString(3783), 8192);
			}
		}

		internal float MinimumTargetFrequency
		{
			get
			{
				return GetConfig(StringTable.LookupString(3828), 20f);
			}
		}

		internal float MaximumTargetFrequency
		{
			get
			{
				return GetConfig(StringTable.LookupString(3879), 20000f);
			}
		}

		internal bool UseDelayCompensation
		{
			get
			{
				return GetConfig(StringTable.LookupString(3936), true);
			}
		}

		/// <summary>
		/// Returns null for a plain device, so callers must handle a missing limit table.
		/// </summary>
		internal PEQLimits[] PeqLimits
		{
			get
			{
				if (extendedDevice == null)
				{
					return null;
				}
				return extendedDevice.GetPEQLimits();
			}
		}

		/// <summary>
		/// -1 marks a device that reports no external delay limit.
		/// </summary>
		internal int MaximumExternalDelay
		{
			get
			{
				if (extendedDevice == null)
				{
					return -1;
				}
				return extendedDevice.GetMaximumExternalDelay();
			}
		}

		/// <summary>
		/// The development-build and debugger check comes first, so it lowers the minimum to 1 even
		/// for an extended device; otherwise a plain device needs 3 positions.
		/// </summary>
		internal int MinimumPositions
		{
			get
			{
				if (SignatureVerification.IsDevelopmentBuild(CalculationPlugin.GetType().Assembly) || System.Diagnostics.Debugger.IsAttached)
				{
					return 1;
				}
				if (extendedDevice == null)
				{
					return 3;
				}
				return extendedDevice.GetMinimumPositions();
			}
		}

		internal bool EnableAutoCalibration
		{
			get
			{
				return GetConfig(StringTable.LookupString(3985), true);
			}
		}

		internal bool ShowAdvancedOptions
		{
			get
			{
				return GetConfig(StringTable.LookupString(4028), true);
			}
		}

		internal bool EnableNoiseCheck
		{
			get
			{
				return GetConfig(StringTable.LookupString(4081), true);
			}
		}

		internal bool RequireConfirmation
		{
			get
			{
				return GetConfig(StringTable.LookupString(4112), false);
			}
		}

		internal string OutputPath
		{
			get
			{
				return GetConfig(StringTable.LookupString(4159), (string)null);
			}
		}

		internal bool EnableLogging
		{
			get
			{
				return GetConfig(StringTable.LookupString(4186), false);
			}
		}

		internal int[] ChannelOrder
		{
			get
			{
				return GetConfig(StringTable.LookupString(4255), (int[])null);
			}
		}

		/// <summary>
		/// Static so it can be asked before a settings object exists; a plain device always yields
		/// false.
		/// </summary>
		public static bool IsCalibrationSupported(IMultEQDevice device)
		{
			return GetConfigForDevice(StringTable.LookupString(4316), false, device);
		}

		internal MultEQProScreen GetScreenValue(MultEQProScreen screen)
		{
			// The key is a prefix, the enum member's name and a suffix, so each screen value reads
			// its own entry; the default is Unknown.
			return GetConfig(StringTable.LookupString(4371) + screen.ToString() + StringTable.LookupString(4384), MultEQProScreen.Unknown);
		}

		/// <summary>
		/// Write-only; there is no matching getter.
		/// </summary>
		internal object ConfigValue
		{
			set
			{
				SetConfig(StringTable.LookupString(4395), value);
			}
		}

		internal DelayUnit DelayUnitMode
		{
			get
			{
				// The default delay unit is samples at 48 kHz.
				return GetConfig(StringTable.LookupString(4442), DelayUnit.SAMPLES48K);
			}
		}

		internal bool EnableCrossoverCheck
		{
			get
			{
				return GetConfig(StringTable.LookupString(4483), false);
			}
		}

		internal int[][][] FilterMatrix
		{
			get
			{
				return GetConfig(StringTable.LookupString(4522), (int[][][])null);
			}
		}

		/// <summary>
		/// Reads and writes the same key, so a value written here is what later reads return on an
		/// extended device.
		/// </summary>
		internal bool UseHighPassFilter
		{
			get
			{
				return GetConfig(StringTable.LookupString(4579), false);
			}
			set
			{
				SetConfig(StringTable.LookupString(4579), value);
			}
		}

		internal bool IsMeasured
		{
			get
			{
				return GetConfig(StringTable.LookupString(4628), false);
			}
		}

		internal bool UseLegacyMode
		{
			get
			{
				return GetConfig(StringTable.LookupString(4705), false);
			}
		}

		internal SpeakerSettings[] SpeakerGroups
		{
			get
			{
				return GetConfig(StringTable.LookupString(4786), (SpeakerSettings[])null);
			}
		}

		internal string DisplayName
		{
			get
			{
				return GetConfig(StringTable.LookupString(4815), (string)null);
			}
		}

		internal bool IsLocked
		{
			get
			{
				return GetConfig(StringTable.LookupString(4880), false);
			}
		}

		internal bool IsPaused
		{
			get
			{
				return GetConfig(StringTable.LookupString(4935), false);
			}
		}

		/// <summary>
		/// The three target-level values are write-only.
		/// </summary>
		internal float TargetLevelOffset
		{
			set
			{
				SetConfig(StringTable.LookupString(4982), value);
			}
		}

		internal float TargetLevelGain
		{
			set
			{
				SetConfig(StringTable.LookupString(5009), value);
			}
		}

		internal float TargetLevelLimit
		{
			set
			{
				SetConfig(StringTable.LookupString(5024), value);
			}
		}

		internal global::System.Windows.Forms.Form ParentForm
		{
			get
			{
				return GetConfig(StringTable.LookupString(5041), (global::System.Windows.Forms.Form)null);
			}
		}

		/// <summary>
		/// Subwoofers get one suffix and every other speaker type shares the other, so settings are
		/// split only into subwoofer and non-subwoofer entries.
		/// </summary>
		private string GetSpeakerSuffix(VSpeakerType speakerType)
		{
			VSpeakerType type = speakerType;
			if (type == VSpeakerType.SUBWOOFER)
			{
				return StringTable.LookupString(5084);
			}
			return StringTable.LookupString(5103);
		}

		/// <summary>
		/// The key is the prefix with the type suffix added; for example,
		/// GetSpeakerCount(SUBWOOFER) reads the count prefix plus the subwoofer suffix and defaults
		/// to 4.
		/// </summary>
		private T GetSpeakerConfig<T>(string prefix, VSpeakerType speakerType, T defaultValue)
			where T : struct
		{
			return GetConfig(prefix + GetSpeakerSuffix(speakerType), defaultValue);
		}

		internal int GetSpeakerIndex(VSpeakerType speakerType)
		{
			return GetSpeakerConfig(StringTable.LookupString(5122), speakerType, 1);
		}

		internal int GetSpeakerCount(VSpeakerType speakerType)
		{
			return GetSpeakerConfig(StringTable.LookupString(5153), speakerType, 4);
		}

		internal float GetSpeakerTrim(VSpeakerType speakerType)
		{
			return GetSpeakerConfig(StringTable.LookupString(5184), speakerType, 0f);
		}

		/// <summary>
		/// The frequency limit and the maximum frequency both default to 24000 but use separate
		/// keys.
		/// </summary>
		internal float GetSpeakerFrequencyLimit(VSpeakerType speakerType)
		{
			return GetSpeakerConfig(StringTable.LookupString(5249), speakerType, 24000f);
		}

		internal float GetSpeakerLevel(VSpeakerType speakerType)
		{
			return GetSpeakerConfig(StringTable.LookupString(5316), speakerType, 0f);
		}

		internal float GetSpeakerMaxFrequency(VSpeakerType speakerType)
		{
			return GetSpeakerConfig(StringTable.LookupString(5391), speakerType, 24000f);
		}
	}
}
