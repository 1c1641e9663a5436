using System;
using Lanteno.MultEQ4;

namespace SydaTo
{
    /// <summary>
    /// The binary link to the receiver at 115200 bps. The tree fixes what the driver checks in a
    /// reply (AvrXX14Device): the acknowledgement bytes AA 53 03 (alpha commands) and AA 41 01
    /// (binary commands), data from offset 13 (ALPHASTART), at most RECVPACKETSIZE (530) bytes,
    /// the NACK and checksum-error results, three tries. The rest is chosen here, once:
    /// <code>
    /// packet = AA kind code lenLo lenHi 00 00 00 00 00 00 00 00   (13 bytes)
    ///          data (len bytes)
    ///          sum                                                 (all bytes before it, mod 256)
    /// </code>
    /// Host to receiver: an alpha command goes as kind 53 ('S') code 00 with the command bytes as
    /// data (AlphaCommandSet); a binary command as kind = command (52), code = sub-command
    /// (BinaryCommandSet). Receiver to host: 53 03 answers an alpha command (with the read words
    /// as data, if any), 41 01 acknowledges a binary command and 4E 02 refuses a packet whose sum
    /// did not match, so the host sends it again. A 530-byte reply is 13 + 4 (block header) + 512
    /// + 1.
    /// </summary>
    public class BinarySendDef : SerialLink
    {
        public const int HEADERSIZE = AvrXX14Device.ALPHASTART;
        public const byte KIND_ALPHA = 0x53;
        public const byte KIND_ACK = 0x41;
        public const byte KIND_NACK = 0x4E;

        public byte[] binaryRecvData = new byte[AvrXX14Device.RECVPACKETSIZE];

        /// <summary>
        /// Builds a packet as described above.
        /// </summary>
        public static byte[] Packet(byte kind, byte code, byte[] data)
        {
            byte[] packet = new byte[HEADERSIZE + data.Length + 1];
            packet[0] = 0xAA;
            packet[1] = kind;
            packet[2] = code;
            packet[3] = (byte)(data.Length & 0xff);
            packet[4] = (byte)(data.Length >> 8);
            data.CopyTo(packet, HEADERSIZE);
            packet[packet.Length - 1] = Sum(packet, packet.Length - 1);
            return packet;
        }

        public static byte Sum(byte[] buf, int count)
        {
            int sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += buf[i];
            }
            return (byte)sum;
        }

        /// <summary>
        /// Writes a 16-bit command word low byte first at offset.
        /// </summary>
        public void ConvACmdParts(byte[] buf, int offset, int value)
        {
            buf[offset] = (byte)(value & 0xff);
            buf[offset + 1] = (byte)((value >> 8) & 0xff);
        }

        public eRESULT AlphaTxRx(short comNum, int baudRate, byte[] sendData, int timeoutMs, int waitMode)
        {
            return TxRx(comNum, baudRate, sendData, timeoutMs, waitMode, null, 0);
        }

        /// <summary>
        /// As AlphaTxRx, and while waiting it asks statusService every cancelPollMs ms whether the
        /// user cancelled (0: never).
        /// </summary>
        public eRESULT AlphaTxRx(short comNum, int baudRate, byte[] sendData, int timeoutMs, int waitMode, StatusService statusService, int cancelPollMs)
        {
            return TxRx(comNum, baudRate, sendData, timeoutMs, waitMode, statusService, cancelPollMs);
        }

        public eRESULT BinaryTxRx(short comNum, int baudRate, byte[] sendData, int timeoutMs, int waitMode)
        {
            return TxRx(comNum, baudRate, sendData, timeoutMs, waitMode, null, 0);
        }

        /// <summary>
        /// Sends the packet and, unless waitMode is WAIT_NOACK, reads the reply into
        /// binaryRecvData; a refused packet or a reply with a wrong sum is sent again, up to
        /// RETRY_NUM_MAX times in all.
        /// </summary>
        private eRESULT TxRx(short comNum, int baudRate, byte[] sendData, int timeoutMs, int waitMode, StatusService statusService, int cancelPollMs)
        {
            if (InitComPort(comNum, baudRate) == AvrXX14Device.PORT_OPEN_ERROR)
            {
                return eRESULT.PORTOPEN_ERROR;
            }
            for (int retry = 0; retry < AvrXX14Device.RETRY_NUM_MAX; retry++)
            {
                bcom.Write(sendData);
                if (waitMode == AvrXX14Device.WAIT_NOACK)
                {
                    return eRESULT.OK;
                }
                int received = Receive(timeoutMs, statusService, cancelPollMs);
                if (received == AvrXX14Device.RECV_TO)
                {
                    return eRESULT.TO_ERROR;
                }
                if (received == (int)eRESULT.CANCEL)
                {
                    return eRESULT.CANCEL;
                }
                if (received == AvrXX14Device.RECV_DATA || received == AvrXX14Device.RECV_ACK)
                {
                    return eRESULT.OK;
                }
            }
            return eRESULT.RETRY_OVER;
        }

        /// <summary>
        /// Reads one packet into binaryRecvData: RECV_DATA or RECV_ACK, RECV_NACK, RECV_SUMERR,
        /// RECV_TO, or eRESULT.CANCEL.
        /// </summary>
        private int Receive(int timeoutMs, StatusService statusService, int cancelPollMs)
        {
            DateTime deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            DateTime nextPoll = DateTime.Now;
            int count = 0;
            int total = HEADERSIZE + 1;
            Array.Clear(binaryRecvData, 0, binaryRecvData.Length);
            while (count < total)
            {
                if (statusService != null && cancelPollMs > 0 && DateTime.Now >= nextPoll)
                {
                    if (statusService.IsCancelled())
                    {
                        return (int)eRESULT.CANCEL;
                    }
                    nextPoll = DateTime.Now.AddMilliseconds(cancelPollMs);
                }
                int b = bcom.ReadByte();
                if (b < 0)
                {
                    if (DateTime.Now > deadline)
                    {
                        return AvrXX14Device.RECV_TO;
                    }
                    continue;
                }
                if (count == 0 && b != 0xAA)
                {
                    continue;
                }
                binaryRecvData[count++] = (byte)b;
                if (count == HEADERSIZE)
                {
                    total = HEADERSIZE + (binaryRecvData[3] | (binaryRecvData[4] << 8)) + 1;
                    if (total > binaryRecvData.Length)
                    {
                        return AvrXX14Device.RECV_SUMERR;
                    }
                }
            }
            if (Sum(binaryRecvData, total - 1) != binaryRecvData[total - 1])
            {
                return AvrXX14Device.RECV_SUMERR;
            }
            if (binaryRecvData[1] == KIND_NACK)
            {
                return AvrXX14Device.RECV_NACK;
            }
            return binaryRecvData[1] == KIND_ACK ? AvrXX14Device.RECV_ACK : AvrXX14Device.RECV_DATA;
        }
    }
}
