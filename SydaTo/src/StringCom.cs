using System;
using System.Text;

namespace SydaTo
{
    /// <summary>
    /// The text link to the receiver at 9600 bps: ASCII commands ending in a carriage return, as
    /// the receiver's model answer does ("SYMOAVR-X7200WUSA\r", AvrBrandInfo.cs). The tree holds
    /// no command texts; the ones the driver sends are chosen once in AvrXX14Device.Link.cs.
    /// </summary>
    public class StringCom : SerialLink
    {
        /// <summary>
        /// Sends command + CR and returns the answer up to and including its CR, or null when
        /// none comes within timeoutMs.
        /// </summary>
        public string TxRx(string command, int timeoutMs)
        {
            bcom.Write(Encoding.ASCII.GetBytes(command + "\r"));
            StringBuilder answer = new StringBuilder();
            DateTime deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now <= deadline)
            {
                int b = bcom.ReadByte();
                if (b < 0)
                {
                    continue;
                }
                answer.Append((char)b);
                if (b == '\r')
                {
                    return answer.ToString();
                }
            }
            return null;
        }
    }
}
