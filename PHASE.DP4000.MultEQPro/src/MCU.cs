/*
 * Builds MCU payloads (a mute or unmute command with a 16-bit channel mask, or an EEPROM record
 * prefixed by a selector byte) and passes them to the communication port, which adds the target
 * frame. Nothing is read back, so a caller gets no confirmation from the device.
 */
using System;
using System.IO.Ports;

namespace PHASE.DP4000.MultEQPro
{
    class MCU 
    {
        /// <summary>
        /// Command codes put in the first payload byte: 0 mutes and 1 unmutes.
        /// </summary>
        private readonly byte COMMAND_MUTE = 0;
        private readonly byte COMMAND_UNMUTE = 1;

        ICommunicationPort _communicationPort;

        public MCU(ICommunicationPort communicationPort)
        {
            _communicationPort = communicationPort;
        }

        public void MuteAll()
        {
            Mute(0xffff);
        }

        public void UnmuteAll()
        {
            Unmute(0xffff);
        }

        /// <summary>
        /// Payload is the command code, then the mask high byte, then the low byte, e.g. channels
        /// 0x0102 gives [0, 0x01, 0x02]; MuteAll's 0xffff sets all 16 bits.
        /// </summary>
        public void Mute(ushort channels)
        {
            byte[] cmd = new byte[3];
            cmd[0] = COMMAND_MUTE;
            cmd[1] = (byte)(channels >> 8);
            cmd[2] = (byte)(channels & 0xff);
            _communicationPort.WriteBytesToMCU(cmd);
        }

        public void Unmute(ushort channels)
        {
            byte[] cmd = new byte[3];
            cmd[0] = COMMAND_UNMUTE;
            cmd[1] = (byte)((channels >> 8));
            cmd[2] = (byte)(channels & 0xff);
            _communicationPort.WriteBytesToMCU(cmd);
        }

        /// <summary>
        /// 写入trim的数据
        /// </summary>
        /// <param name="trim"></param>
        public void WriteTrimToEEPROM(byte[] trim)
        {
            // Selector 0x02 goes before the data, e.g. a 6-byte trim makes a 7-byte cmd, which the
            // port wraps into an 11-byte frame with length byte 9.
            byte[] cmd = new byte[trim.Length + 1];
            cmd[0] = 0x02;
            trim.CopyTo(cmd, 1);
            _communicationPort.WriteByteToEEPROM(cmd);
        }

        /// <summary>
        /// 写入分频的数据
        /// </summary>
        /// <param name="trim"></param>
        public void WriteCrossoverToEEPROM(byte[] trim)
        {
            byte[] cmd = new byte[trim.Length + 1];
            cmd[0] = 0x04;
            trim.CopyTo(cmd, 1);
            _communicationPort.WriteByteToEEPROM(cmd);
        }

        /// <summary>
        /// 写入距离的数据
        /// </summary>
        /// <param name="trim"></param>
        public void WriteDistanceToEEPROM(byte[] trim)
        {
            byte[] cmd = new byte[trim.Length + 1];
            cmd[0] = 0x03;
            trim.CopyTo(cmd, 1);
            _communicationPort.WriteByteToEEPROM(cmd);
        }

        /// <summary>
        /// Unlike the three writers above, the selector byte comes from the caller as a.
        /// </summary>
        public void WriteCloseToEEPROM(byte a, byte[] trim)
        {
            byte[] cmd = new byte[trim.Length + 1];
            cmd[0] = a;
            trim.CopyTo(cmd, 1);
            _communicationPort.WriteByteToEEPROM(cmd);
        }
    }
}
