namespace Lanteno.MultEQ4
{
    /// <summary>
    /// Defines the screens of MultEQ.
    /// </summary>
    public enum MultEQProScreen
    {
        /// <summary>
        /// Unknown screen
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Job Information
        /// </summary>
        JobInformation,
        
        /// <summary>
        /// Product Selection 
        /// </summary>
        ProductSelection,
        
        /// <summary>
        /// Options Form
        /// </summary>
        OptionsForm,

        /// <summary>
        /// Zone Configuration
        /// </summary>
        ZoneConfiguration,

        /// <summary>
        /// Select Zone
        /// </summary>
        SelectZone,

        /// <summary>
        /// Room Dimensions
        /// </summary>
        RoomDimensions,

        /// <summary>
        /// Equipment Information
        /// </summary>
        EquipmentInfo,

        /// <summary>
        /// Measurement
        /// </summary>
        Measurement,
         
        /// <summary>
        /// Detection Results
        /// </summary>
        DetectionResults,

        /// <summary>
        /// Filter Options
        /// </summary>
        FilterOptions,

        /// <summary>
        /// Save Results
        /// </summary>
        SaveResults,

        /// <summary>
        /// Calibration Complete
        /// </summary>
        CalibrationComplete,

        /// <summary>
        /// Subwoofer Channel Configuration
        /// </summary>
        SubwooferChannelConfig,

        /// <summary>
        /// Amplifier Gain Matching
        /// </summary>
        AmplifierGainMatching,

        /// <summary>
        /// Dynamic Volume
        /// </summary>
        DynamicVolume,

        /// <summary>
        /// Input Configuration
        /// </summary>
        InputConfiguration,

        /// <summary>
        /// ScreenCount follows the last screen, so it equals the number of screens including
        /// Unknown (17); new screens go above it to keep it correct.
        /// </summary>
        ScreenCount
    };

    /// <summary>
    /// Enumeration that represents the types of saving formats supported in MultEQ.
    /// </summary>
    public enum SaveFormat
    {
        /// <summary>
        /// None is 0, the default of an unset SaveFormat field.
        /// </summary>
        None,
        Float,
        TIConfig,
        TIConfig2,
        TIConfigOld,
        /// <summary>
        /// Members take implicit values in declaration order, so inserting one renumbers every
        /// later format; add new formats at the end if the numbers are stored or compared.
        /// </summary>
        TIConfigSolvimex,        // Solvimex
        TIEncrypted,
        Lanteno,               // Stand-alone Lanteno format
        Lanteno_H,
        Lear_IXVIVAN,               // IXVIVAN EQ configuration format
        ALFC_XML,               // ALFC XML format
        ALFC_TXT,               // ALFC TXT format
        MRATE3_TXT,
        MRATE3_XML,
        RENESAS_BIN,
        /// <summary>
        /// Float export laid out in Phone Tuner form.
        /// </summary>
        PhoneTunerFloat,        // Phone Tuner format of Float
        NecHeaderFile           // NEC register hex format
    }

    /// <summary>
    /// Enumeration that represents different Noise Modes
    /// </summary>
    public enum NoiseMode
    {
        /// <summary>
        /// Off is 0, so an unset NoiseMode reads as Off.
        /// </summary>
        Off,
        On
    }
}
