/*
 * Status codes stored as ushort, where Unknown is 65535, the largest ushort.
 */
namespace Calibration;
public enum ResultCode : ushort
{
    Ok = 0,
    Warning = 1,
    Busy = 2,
    Timeout = 3,
    Failed = 4,
    Unknown = ushort.MaxValue
}
