/*
 * Public string constants that name configuration entries. The string value, not the identifier,
 * is the key text, and the two often differ: USER_SETTING_GAIN_OFFSET is "CanSetGainAndOffset".
 * Because these are const, C# copies the text into every assembly that compiles against them, so a
 * changed value reaches other assemblies only after they are rebuilt.
 */
namespace Lanteno.MultEQ4;

public static class ConfigKey
{
    /// <summary>
    /// Values mix joined words and spaced phrases, and the spaces, case and punctuation are all
    /// part of each key.
    /// </summary>
    public const string SHOW_INTERNAL_VIEW_RESULTS = "ShowInternalViewResults";

    public const string MEASUREMENT_FILE = "Measurement File";

    public const string MAX_CUT = "Max Cut";

    public const string MAX_GAIN = "Max Gain";

    public const string FILTER_OFFSET = "Filter Offset";

    public const string USER_SETTING_GAIN_OFFSET = "CanSetGainAndOffset";

    public const string DYNAMICEQ_HANDLER = "Supports DynamicEQ";

    public const string CUSTOM_RESULTS_VIEW_FORM = "CustomResultsViewForm";

    public const string ALLOW_SAVE_FILTER_COMMENS = "AllowSaveFilterComments";

    public const string LEAVE_SAVE_PERMANENT_ENABLED = "LeaveSavePermanentlyEnabled";

    public const string RESULTS_FROM_EXTRA_INSTRUCTION_LABEL = "ResultsFormExtraInstructionLabel";

    public const string PAUSE_AFTER_MEASURE_CHANNEL = "PauseAfterMeasureChannel";

    public const string SHOW_CUT_OFF = "ShowCutOff";

    public const string SUPPORT_POSITION_CHANNEL_CONFIG = "Support Position Channel Configuration";

    public const string SUPPORT_POSITION_BEFORE_FREQUENCY_GRAPHS = "Support Position Before Frequency Graphs";

    public const string CUSTOM_LOCATION_NAME = "Custom Location Name";

    public const string LARGER_CERTIFICATE_PICTURE = "Larger Certificate Picture";

    public const string CUSTOM_CHANNELS_ON_CERTIFICATE = "Custom Channels on Certificate";

    public const string CERTIFICATE_MIN_FREQUENCY = "Certificate Low Frequency";

    /// <summary>
    /// The identifier says MAX_FREQUENCY but the text says Cutoff, and code and stored data see
    /// only the text.
    /// </summary>
    public const string CERTIFICATE_MAX_FREQUENCY = "Certificate Cutoff Frequency";

    public const string CALIBRATION_COMPLETE_STRING = "Calibration Complete String";

    /// <summary>
    /// These are worded as "Not support ...", the reverse of the "Support ..." keys such as
    /// SUPPORT_DEQ_REF_LEVEL_OFFSET.
    /// </summary>
    public const string NOT_SUPPORT_SAVE_MEASUREMENT = "Not support save measurement";

    public const string NOT_SUPPORT_LOAD_MEASUREMENT = "Not support load measurement";

    public const string SUPPORT_DEQ_REF_LEVEL_OFFSET = "Support DEQ Reference Level Offset";

    /// <summary>
    /// The Adv keys vary in case inside their text ("Adv" and "ADV"), so any hand-typed copy must
    /// keep each value's own case.
    /// </summary>
    public const string SUPPORT_ADV = "Support Adv";

    public const string ADV_PRESETTING_NAMES = "Adv presetting names";

    public const string ADV_PRESET_PARAMETERS = "Adv preset parameters";

    public const string ADV_MODE = "Adv mode";

    public const string SAVE_ADV_PRESET_PARAMETER = "Save Adv preset parameter";

    public const string SUPPORT_ADV_SAVE = "Support ADV save";

    public const string SUPPORT_ADV_SLIDERS = "Support ADV sliders";

    public const string ADV_INITIAL_GCFACTORS = "ADV initial GCFactors";

    /// <summary>
    /// Three keys share the "Load measurement" prefix: a zone-match requirement, warning text and
    /// error text.
    /// </summary>
    public const string LOAD_MEASUREMENT_REQUIRE_ZONE_MATCH = "Load measurement require zone match";

    public const string LOAD_MEASUREMENT_WARNING_TEXT = "Load measurement warning text";

    public const string LOAD_MEASUREMENT_ERROR_TEXT = "Load measurement error text";

    public const string ADV_RESET_GCFACTORS = "ADV reset GCFactors";

    public const string SUPPORT_DESIGN_TARGET_CURVE = "Support Design Target Curve";

    public const string SW_COUNT = "SW Count";

    public const string SW_INDEX = "SW Index";

    public const string SW_NOISE_MODE = "SW Noise Mode";

    public const string SW_LEVEL = "SW Level";

    public const string CH_LEVEL = "CH Level";

    /// <summary>
    /// The DSX keys run from SUPPORT_DSX to DSX_STAGE_NAMES with REF_LEVEL_OFFSET among them, and
    /// that key's text has no DSX prefix.
    /// </summary>
    public const string SUPPORT_DSX = "Support DSX";

    public const string DSX_MODE = "DSX Mode";

    public const string REF_LEVEL_OFFSET = "Ref Level Offset";

    public const string DSX_LEVELS = "DSX Levels";

    public const string DSX_INIT_LEVELS = "DSX Initial Levels";

    public const string DSX_RESET_LEVELS = "DSX Reset Levels";

    public const string DSX_LIMITS = "DSX Limits";

    public const string DSX_STAGE_NAMES = "DSX Stage Names";

    public const string MRATE3_CONFIG_CHOICE = "Mrate3 Configuration Choice";

    public const string MRATE3_BAND_FILTER_LENGTHS = "Mrate3 Band Filter Lengths";

    public const string NUM_POSITIONS_TO_AVERAGE = "Number of Positions To Average";

    public const string SUPPORTS_ADV_WITHOUT_DEQ = "Supports ADV without Dynamic EQ";

    /// <summary>
    /// The three LFC keys spell out "Low Frequency Containment" in full in their text.
    /// </summary>
    public const string SUPPORTS_LFC = "Supports Low Frequency Containment";

    public const string LFC_ENABLED = "Low Frequency Containment Enabled";

    public const string LFC_ADJUSTMENT = "Low Frequency Containment Adjustment";

    /// <summary>
    /// The DEVICE_SUB_ and INTERSUB_ pairs each keep trims and distances under separate keys.
    /// </summary>
    public const string DEVICE_SUB_TRIMS = "Device Subwoofer Trims";

    public const string DEVICE_SUB_DISTANCES = "Device Subwoofer Distances";

    /// <summary>
    /// This text uses a hyphen and an underscore, unlike the spaced text of the DEVICE_SUB keys
    /// above.
    /// </summary>
    public const string INTERSUB_TRIMS = "Inter-Subwoofer_Trims";

    public const string INTERSUB_DISTANCES = "Inter-Subwoofer_Distances";

    public const string ALLOWS_MEASUREMENT_AFTER_LOADING = "Allows Measurement After Loading Files";
}
