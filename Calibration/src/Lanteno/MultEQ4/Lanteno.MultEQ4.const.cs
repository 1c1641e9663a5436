/*
 * Gives each PEQ filter type a fixed integer code, with negative codes for the FIR and no-EQ modes
 * and consecutive codes from zero upward for the other filter types.
 */
namespace Lanteno.MultEQ4 {
    /// <summary>
    /// Defines the types of PEQ filters.
    /// </summary>
    public enum MPEQ_TYPE
    {
        /// <summary>
        /// All three negative codes fall below PARAMETRIC, so a value below zero marks them.
        /// </summary>
        FIR_SPEC_NEW = -3,
        FIR_SPEC    = -2,
        NO_EQ       = -1,
        PARAMETRIC  = 0,

        LOW_SHELF   = 1,
        HIGH_SHELF  = 2,

        CUSTOM_LOW_SHELF    = 3,
        CUSTOM_HIGH_SHELF   = 4,

        HIGH_PASS       = 5,
        BUTTER_HIGH_2   = 6,
        BUTTER_LOW_2    = 7,

        LINKWITZ_RILEY_HIGH_2   = 8,
        LINKWITZ_RILEY_LOW_2    = 9,

        BESSEL_HIGH_2   = 10,
        BESSEL_LOW_2    = 11,

        CUSTOM_HIGH_2   = 12,
        CUSTOM_LOW_2    = 13,

        BAND_PASS_CONST_SKIRT = 14,
        BAND_PASS_CONST_PEAK = 15,

        NOTCH = 16,

        PEAKING_EE = 17,
        PEAKING_AUDIO = 18,
        PEAKING_BANDPASS = 19,

        ANTI_HIGH_2 = 20,
        ANTI_LOW_2 = 21,

        /// <summary>
        /// Equals 22, one past ANTI_LOW_2, so it counts only the non-negative codes.
        /// </summary>
        NUM_PEQ
    };
}
