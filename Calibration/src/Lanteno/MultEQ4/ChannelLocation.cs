/*
 * Encodes a speaker position in bits. The low 24 bits are independent flags for side, row, height
 * and subwoofer, and bits 24 to 27 hold a numbered standard position. Named positions combine
 * both, so LEFT_FRONT is STANDARD_LEFT | FRONT | LEFT.
 */
using Lanteno.Security;
using System;
namespace Lanteno.MultEQ4;

[Flags]
public enum ChannelLocation
{
    POSITION_UNUSED = 0,
    LEFT = 1,
    CENTER = 2,
    RIGHT = 4,
    SPEAKER_A = 8,
    SPEAKER_B = 16,
    SPEAKER_C = 24,
    FRONT = 32,
    SURROUND = 64,
    BACK = 128,
    LOW = 256,
    MIDDLE = 512,
    HIGH = 1024,
    LOC_SUBWOOFER = 2048,
    TOP = 4096,
    DOLBY_ELEVATION = 8192,
    CONFIG_MONO = 65536,
    LFE = 1048576,
    MAIN = 2097152,
    /// <summary>
    /// Mask for the 4-bit standard field. Compare (value &amp; STANDARD) with a STANDARD_ value
    /// rather than testing single bits, because those values overlap: STANDARD_CENTER is
    /// STANDARD_LEFT | STANDARD_RIGHT.
    /// </summary>
    STANDARD = 251658240,
    STANDARD_NONE = 0,
    STANDARD_LEFT = 16777216,
    STANDARD_RIGHT = 33554432,
    STANDARD_CENTER = 50331648,
    STANDARD_SUBWOOFER = 67108864,
    STANDARD_LEFT_SURROUND = 83886080,
    STANDARD_RIGHT_SURROUND = 100663296,
    STANDARD_LEFT_BACK = 117440512,
    STANDARD_RIGHT_BACK = 134217728,
    LANTENO = 0xFFFFFF,
    LCR = 7,
    FSB = 0xF8,
    LMH = 0x700,
    /// <summary>
    /// Covers LEFT through BACK plus LOC_SUBWOOFER, LFE and MAIN, and leaves out LOW, MIDDLE, HIGH,
    /// TOP and DOLBY_ELEVATION.
    /// </summary>
    LOC = 3148031,
    LEFT_FRONT = 16777249,
    RIGHT_FRONT = 33554468,
    CENTER_FRONT = 50331682,
    SUBWOOFER = 67110912,
    LEFT_SURROUND = 83886145,
    RIGHT_SURROUND = 100663364,
    LEFT_BACK = 117440641,
    RIGHT_BACK = 134217860,
    /// <summary>
    /// CENTER_BACK and CENTER_SURROUND share the value 130 (BACK | CENTER) and carry no standard
    /// code.
    /// </summary>
    CENTER_BACK = 130,
    CENTER_SURROUND = 130,
    LEFT_SURROUND_A = 83886153,
    LEFT_SURROUND_B = 83886161,
    RIGHT_SURROUND_A = 100663372,
    RIGHT_SURROUND_B = 100663380,
    LEFT_SUBWOOFER = 67110913,
    RIGHT_SUBWOOFER = 67110916,
    FRONT_SUBWOOFER = 67110944,
    BACK_SUBWOOFER = 67111040,
    MAIN_SUBWOOFER = 69208064,
    LFE_SUBWOOFER = 68159488,
    /// <summary>
    /// Front wide, height, top, surround-height, rear-height and Dolby-elevation speakers and the
    /// numbered subwoofers, built from the same bits (values as the AV receivers number them).
    /// </summary>
    FWL = 0x61,
    FWR = 0x64,
    FHL = 0x421,
    FHR = 0x424,
    SHL = 0x441,
    SHR = 0x444,
    RHL = 0x481,
    RHR = 0x484,
    TFL = 0x1021,
    TFC = 0x1022,
    TFR = 0x1024,
    TML = 0x1041,
    TMR = 0x1044,
    TRL = 0x1081,
    TRC = 0x1082,
    TRR = 0x1084,
    FDEL = 0x2021,
    FDER = 0x2024,
    SDEL = 0x2041,
    SDER = 0x2044,
    SBDEL = 0x2081,
    SBDER = 0x2084,
    /// <summary>
    /// SW1 to SW8 are STANDARD_SUBWOOFER | LOC_SUBWOOFER plus SPEAKER_A or SPEAKER_B bits, and SW5
    /// to SW8 also add LEFT or RIGHT.
    /// </summary>
    SW1 = 0x04000808,
    SW2 = 0x04000810,
    SW3 = 0x04000818,
    SW5 = 0x04000809,
    SW6 = 0x04000811,
    SW7 = 0x0400080C,
    SW8 = 0x04000814
}
