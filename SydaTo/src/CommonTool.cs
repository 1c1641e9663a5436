using System;
using System.Diagnostics;

namespace SydaTo
{
    /// <summary>
    /// Reports a failed link result. The driver carries on after the call (AvrXX14Device.ConfigValues.cs
    /// Initialize), so the report goes to the trace output that the device's constructor routes
    /// to the console; it does not stop the program.
    /// </summary>
    public class CommonTool
    {
        public void OutputException(eRESULT result)
        {
            Trace.WriteLine(AvrBrandElement.msgBoxTitle() + ": " + result);
        }
    }

    /// <summary>
    /// The receiver stopped answering (GetSerialNumber without a MAC address).
    /// </summary>
    public class CommunicationException : Exception
    {
        public CommunicationException()
            : base("Communication with the receiver failed.")
        {
        }
    }

    /// <summary>
    /// The status line shown for each step of a transfer.
    /// </summary>
    public static class StrGet
    {
        public static string status(eSTATUS status)
        {
            switch (status)
            {
                case eSTATUS.MEASURING:
                    return "Measuring";
                case eSTATUS.TRANSFER_CHANNEL:
                    return "Transferring response:";
                case eSTATUS.TRANSFER_FILTER:
                    return "Transferring filter:";
                default:
                    return "Writing to flash memory";
            }
        }
    }

    /// <summary>
    /// Result codes of the MultEQ library; the driver uses the no-error value as an unused
    /// argument.
    /// </summary>
    public enum AudyError
    {
        NOERROR = 0
    }
}
