// Stand-in for PHASE.DP4000.MultEQPro's DevSerialPort, the USB serial link to the DSP box, whose SetupAPI port lookup
// cannot run here. It frames and exchanges bytes exactly as DevSerialPort does (the same frames,
// the echo read after each command, the poll for the reply length, the zero bytes that clock the
// reply out, the pair swap), but the far end is the in-process stand-in box (DspBox) instead of a
// COM port. PHASE.DP4000.MultEQPro's DevMultEQDevice uses it when its DP4000_PORT setting names this type:
//     DP4000_PORT=DspBoxPeer.DspBoxPort, DspBoxPeer
using System;
using PHASE.DP4000.MultEQPro;

namespace DspBoxPeer
{
    public class DspBoxPort : ICommunicationPort
    {
        /// <summary>
        /// How many times a reply length of 0 (busy) is polled before giving up, as DevSerialPort
        /// gives up after 10 s.
        /// </summary>
        private const int MaxPolls = 100;

        private bool isOpen;

        public DspBoxPort()
        {
            Box = new DspBox();
        }

        /// <summary>
        /// The box at the far end of the link.
        /// </summary>
        public DspBox Box { get; private set; }

        public bool IsOpen { get { return isOpen; } }

        public void Open() { isOpen = true; }

        public void Close() { isOpen = false; }

        public void Init()
        {
            Box.Write(new byte[] { 0x40 });
        }

        public void WriteBytesToDSP(byte[] cmd)
        {
            Box.Write(Frame(new byte[] { 0x01, 0x00 }, cmd));
        }

        public void WriteBytesToMCU(byte[] cmd)
        {
            Box.Write(Frame(new byte[] { 0x00 }, cmd));
        }

        public void WriteByteToEEPROM(byte[] cmd)
        {
            Box.Write(Frame(new byte[] { 0x02, 0x00 }, cmd));
        }

        /// <summary>
        /// 24, the length of what follows, the route bytes, the command.
        /// </summary>
        private static byte[] Frame(byte[] route, byte[] cmd)
        {
            byte[] frame = new byte[2 + route.Length + cmd.Length];
            frame[0] = 0x24;
            frame[1] = (byte)(frame.Length - 2);
            route.CopyTo(frame, 2);
            cmd.CopyTo(frame, 2 + route.Length);
            return frame;
        }

        public byte ReadByte()
        {
            return Box.BytesToRead > 0 ? Box.ReadByte() : (byte)0;
        }

        public byte[] ReadBytes(int length)
        {
            if (Box.BytesToRead < length)
            {
                return null;
            }
            byte[] ret = new byte[length];
            for (int i = 0; i < length; i++)
            {
                ret[i] = Box.ReadByte();
            }
            return ret;
        }

        public byte[] ReadZeroBytes(int length)
        {
            return ReadBytes(length);
        }

        public void WriteZeroBytesToDSP(int length)
        {
            WriteBytesToDSP(new byte[length]);
        }

        public void ReadZeroBytesFromDSP(int length)
        {
            ReadZeroBytes(length);
        }

        public void WriteToDSP(byte[] cmd)
        {
            WriteBytesToDSP(cmd);
            ReadZeroBytesFromDSP(cmd.Length);
        }

        public byte[] ReadFromDSP(byte[] cmd)
        {
            WriteToDSP(cmd);
            byte responseLength = 0;
            for (int poll = 0; poll < MaxPolls && responseLength == 0; poll++)
            {
                WriteZeroBytesToDSP(1);
                responseLength = ReadByte();
            }
            if (responseLength == 0)
            {
                return null;
            }
            WriteZeroBytesToDSP(responseLength);
            byte[] response = ReadBytes(responseLength);
            if (response == null)
            {
                return null;
            }
            for (int i = 0; i + 1 < responseLength; i += 2)
            {
                byte temp = response[i];
                response[i] = response[i + 1];
                response[i + 1] = temp;
            }
            return response;
        }

        public void WriteToMCU(byte[] cmd)
        {
            WriteBytesToMCU(cmd);
        }

        /// <summary>
        /// Like DevSerialPort, null when nothing is waiting.
        /// </summary>
        public byte[] ReadFromMCU(int length)
        {
            return ReadBytes(length);
        }
    }
}
