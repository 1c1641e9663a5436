namespace Lanteno.MultEQ4
{
    /// <summary>
    /// Enumeration that represents the channel locations.
    /// </summary>
    public enum VSpeakerType : int
    {
        /// <summary>
        /// Values are not ordered by speaker size: SUBWOOFER sits between SMALL and LARGE, so
        /// compare members by equality, not with less-than or greater-than.
        /// </summary>
        SPEAKER_UNDETECTED = 0,
        SPEAKER_SMALL   = 1,
        SUBWOOFER       = 2,
        SPEAKER_LARGE   = 3,
        /// <summary>
        /// An LFE channel, written without connections in the speaker-connection file.
        /// </summary>
        ST_LFEc         = 4
    }

    /// <summary>
    /// Enumeration that represents the possible Win32 error types that Lanteno may return.
    /// </summary>
    public enum Win32Error : int
    {
        /// <summary>
        /// S_OK and S_FALSE both count as success; test for failure by the sign bit (value &lt; 0),
        /// not by "!= s_OK".
        /// </summary>
        s_OK                                    = 0,
        s_FALSE                                 = 1,
        /// <summary>
        /// unchecked is needed because 0x80004005 lies above int.MaxValue; the cast keeps the bit
        /// pattern as a negative int.
        /// </summary>
        e_FAIL                                  = unchecked((int)0x80004005),
        SEVERITY_SUCCESS                        = 0x00000000,
        SEVERITY_ERROR                          = unchecked((int)0x80000000),
        /// <summary>
        /// Module codes are built as SEVERITY_ERROR | FACILITY_ITF | code, e.g. 0x80000000 |
        /// 0x00040000 | 0x0201 = 0x80040201.
        /// </summary>
        FACILITY_ITF                            = 0x00040000,
        /// <summary>
        /// Module codes run consecutively from 0x200; e_LANTENO_LASTERROR is one past the last
        /// real code, so a range check is 0x80040200 &lt;= value &lt; 0x80040217.
        /// </summary>
        e_LANTENO_UNKNOWN                      = unchecked((int)0x80040200),
        e_LANTENO_TOOMUCHNOISE                 = unchecked((int)0x80040201),
        e_LANTENO_SIGNALTOOLOW                 = unchecked((int)0x80040202),
        e_LANTENO_MICINPUTTOOLOW               = unchecked((int)0x80040203),
        e_LANTENO_DELAY_UNCERTAIN              = unchecked((int)0x80040204),
        e_LANTENO_DELAY_FAILED                 = unchecked((int)0x80040205),
        e_LANTENO_NOSPEAKERDETECTED            = unchecked((int)0x80040206),
        e_LANTENO_LPC_UNSTABLE                 = unchecked((int)0x80040207),
        e_LANTENO_CANCELLED                    = unchecked((int)0x80040208),
        e_LANTENO_FORMAT_UNSUPPORTED           = unchecked((int)0x80040209),
        e_LANTENO_MAXLEVELREACHED              = unchecked((int)0x8004020a),
        e_LANTENO_INCREASEDLEVEL               = unchecked((int)0x8004020b),
        e_LANTENO_POLARITY                     = unchecked((int)0x8004020c),
        e_LANTENO_DETECTION_NOT_DONE           = unchecked((int)0x8004020d),
        e_LANTENO_BAD_LICENSE                  = unchecked((int)0x8004020e),
        e_LANTENO_COMMUNICATION_ERROR          = unchecked((int)0x8004020f),
        e_LANTENO_SPEAKER_TYPE_MISMATCH        = unchecked((int)0x80040210),
        e_LANTENO_INVALID_SPEAKER_CONFIGURATION = unchecked((int)0x80040211),
        e_LANTENO_INVALID_BASSMANAGMENET_CONFIGURATION = unchecked((int)0x80040212),
        e_LANTENO_SKIP_CHANNEL                 = unchecked((int)0x80040213),
        e_LANTENO_LICENSE_EXPIRED              = unchecked((int)0x80040214),
        e_LANTENO_LICENSE_MISMATCH             = unchecked((int)0x80040215),
        e_LANTENO_SYSTEM_TIME                  = unchecked((int)0x80040216),
        /// <summary>
        /// Add new codes above this member and move it up by one, or range checks against it will
        /// exclude the new code.
        /// </summary>
        e_LANTENO_LASTERROR                    = unchecked((int)0x80040217),
    }

    /// <summary>
    /// Enumeration specifying the configuration choice for Mrate3 processes on send and load.
    /// </summary>
    public enum Mrate3ConfigChoice
    {
        /// <summary>
        /// None is 0, the default when no Mrate3 configuration has been chosen.
        /// </summary>
        None,
        Mrate3HomeTheaterEXT,
        Mrate3MultEQEXT32,
        Mrate3OEMEXT
    }
}
