/*
 * Lists one-byte command codes for standard and custom reads and writes, numbered by type.
 */
namespace PHASE.DP4000.MultEQPro.PA
{
    /// <summary>
    /// Read codes are 0xC0 or 0xF0 plus the type number and write codes are 0xC8 or 0xF8 plus it;
    /// adding 0x30 to any STD code gives its CUS code.
    /// </summary>
    enum AlphaType : byte
    {
        STD_WRITE_TYPE1 = 0xC9,
        CUS_WRITE_TYPE1 = 0xF9,
        STD_WRITE_TYPE2 = 0xCA,
        CUS_WRITE_TYPE2 = 0xFA,
        STD_WRITE_TYPE3 = 0xCB,
        CUS_WRITE_TYPE3 = 0xFB,
        STD_WRITE_TYPE4 = 0xCC,
        CUS_WRITE_TYPE4 = 0xFC,
        STD_READ_TYPE1 = 0xC1,
        CUS_READ_TYPE1 = 0xF1,
        STD_READ_TYPE2 = 0xC2,
        CUS_READ_TYPE2 = 0xF2,
        STD_READ_TYPE3 = 0xC3,
        CUS_READ_TYPE3 = 0xF3,
        STD_READ_TYPE4 = 0xC4,
        CUS_READ_TYPE4 = 0xF4,
        STD_READ_TYPE6 = 0xC6,
        CUS_READ_TYPE6 = 0xF6,
        CUS_WRITE_TYPE6 = 0xFE
    }
}
