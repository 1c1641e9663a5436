// Stand-in for the AV receiver that SydaTo drives over its serial link: no receiver exists
// here. It answers the two links as SydaTo's transport frames them (BinarySendDef, StringCom,
// CommandHandle, AvrXX14Device.Link.cs):
// - 9600 bps, text: "SYMO?" (model), "SYMA?" (MAC address), "SYVM?"/"SYVD?" (versions), "SYSP?"
//   (speaker setup) are answered "XXXX<value>\r"; any other line is a setting, echoed;
// - 115200 bps, packets AA kind code lenLo lenHi + 8 zero bytes, data, sum: alpha commands (kind
//   53) are the MultEQ register words, run on the stand-in processor (DspBox, which records the
//   room and runs detection, calibration and the flash write) and answered 53 03 with the read
//   words; 01 01 block 10 reads 512 bytes of the recorded response; filter chunks (alpha 25) are
//   kept per channel and slot; binary commands (kind 52) are kept and answered 41 01; a packet
//   whose sum is wrong is answered 4E 02.
// The receiver identifies itself as an AVR-X7200W with the 5.1 layout of ReceiverPeer.room.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DspBoxPeer;

namespace ReceiverPeer
{
    public class SimulatedReceiver
    {
        public const string ModelId = "AVR-X7200WUSA";
        public const string MacAddress = "0005CD7200A1";

        /// <summary>
        /// The receiver's internal channel numbers of the room file's channels: FL, C, FR, SLA,
        /// SRA, SW1.
        /// </summary>
        private static readonly int[] InternalChannels = { 0, 1, 2, 12, 3, 13 };

        /// <summary>
        /// The AVR-X7200W's latency in samples, as SydaTo's model table gives it.
        /// </summary>
        private const int SystemDelay = 127;

        private const int BlockBytes = 512;
        private const int HeaderSize = 13;

        private static readonly object gate = new object();
        private static SimulatedReceiver instance;

        private readonly List<byte> textInput = new List<byte>();
        private readonly List<byte> binaryInput = new List<byte>();
        private readonly Queue<byte> output = new Queue<byte>();
        private readonly Dictionary<int, SortedDictionary<int, float[]>> filterChunks = new Dictionary<int, SortedDictionary<int, float[]>>();

        public SimulatedReceiver()
        {
            Dsp = new DspBox(Path.Combine(Path.GetDirectoryName(typeof(SimulatedReceiver).Assembly.Location), "ReceiverPeer.room.txt"),
                InternalChannels, SystemDelay, true);
            Setup = "0000";
        }

        /// <summary>
        /// The one receiver at the far end of every link that is opened.
        /// </summary>
        public static SimulatedReceiver Instance
        {
            get
            {
                lock (gate)
                {
                    if (instance == null)
                    {
                        instance = new SimulatedReceiver();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// The MultEQ processor inside the receiver.
        /// </summary>
        public DspBox Dsp { get; private set; }

        /// <summary>
        /// What "SYSP?" answers: layout index (two digits), subwoofer setup, subwoofer mix.
        /// </summary>
        public string Setup { get; set; }

        public bool CalibrationMode { get; private set; }

        public readonly List<string> Settings = new List<string>();

        /// <summary>
        /// The data of each binary command, in order.
        /// </summary>
        public readonly List<byte[]> BinaryCommands = new List<byte[]>();

        /// <summary>
        /// The taps received for a channel and slot byte (save slot | rate code &lt;&lt; 4).
        /// </summary>
        public float[] Filter(int channel, int slotAndRate)
        {
            SortedDictionary<int, float[]> chunks;
            if (!filterChunks.TryGetValue(channel << 8 | slotAndRate, out chunks))
            {
                return null;
            }
            return chunks.Values.SelectMany(c => c).ToArray();
        }

        public int Read()
        {
            lock (gate)
            {
                return output.Count > 0 ? output.Dequeue() : -1;
            }
        }

        public void Write(byte[] data, int baudRate)
        {
            lock (gate)
            {
                if (baudRate == 9600)
                {
                    Text(data);
                }
                else
                {
                    Binary(data);
                }
            }
        }

        private void Send(byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                output.Enqueue(b);
            }
        }

        private void Text(byte[] data)
        {
            foreach (byte b in data)
            {
                if (b != '\r')
                {
                    textInput.Add(b);
                    continue;
                }
                string line = Encoding.ASCII.GetString(textInput.ToArray());
                textInput.Clear();
                string answer;
                switch (line)
                {
                    case "SYMO?": answer = "SYMO" + ModelId; break;
                    case "SYMA?": answer = "SYMA" + MacAddress; break;
                    case "SYVM?": answer = "SYVM1.00"; break;
                    case "SYVD?": answer = "SYVD1.00"; break;
                    case "SYSP?": answer = "SYSP" + Setup; break;
                    default:
                        Settings.Add(line);
                        if (line == "MEQCAL ON" || line == "MEQCAL OFF")
                        {
                            CalibrationMode = line == "MEQCAL ON";
                        }
                        answer = line;
                        break;
                }
                Send(Encoding.ASCII.GetBytes(answer + "\r"));
            }
        }

        private static byte[] Packet(byte kind, byte code, byte[] data)
        {
            byte[] header = { 0xAA, kind, code, (byte)data.Length, (byte)(data.Length >> 8), 0, 0, 0, 0, 0, 0, 0, 0 };
            byte[] body = header.Concat(data).ToArray();
            return body.Concat(new[] { (byte)body.Sum(b => b) }).ToArray();
        }

        private void Binary(byte[] data)
        {
            binaryInput.AddRange(data);
            while (binaryInput.Count >= HeaderSize)
            {
                if (binaryInput[0] != 0xAA)
                {
                    binaryInput.RemoveAt(0);
                    continue;
                }
                int total = HeaderSize + (binaryInput[3] | (binaryInput[4] << 8)) + 1;
                if (binaryInput.Count < total)
                {
                    return;
                }
                byte[] packet = binaryInput.GetRange(0, total).ToArray();
                binaryInput.RemoveRange(0, total);
                if ((byte)packet.Take(total - 1).Sum(b => b) != packet[total - 1])
                {
                    Send(Packet(0x4E, 0x02, new byte[0]));
                    continue;
                }
                byte[] body = packet.Skip(HeaderSize).Take(total - HeaderSize - 1).ToArray();
                if (packet[1] == 0x53)
                {
                    Send(Packet(0x53, 0x03, Alpha(body)));
                }
                else
                {
                    BinaryCommands.Add(body);
                    Send(Packet(0x41, 0x01, new byte[0]));
                }
            }
        }

        /// <summary>
        /// Runs an alpha command and returns the data of its answer.
        /// </summary>
        private byte[] Alpha(byte[] c)
        {
            if (c.Length == 4 && c[0] == 0x01 && c[1] == 0x01 && c[3] == 0x10)
            {
                // Response block: 512 bytes of the recorded response of the channel in RW_CH.
                float[] response = Dsp.Response(Dsp.Block(0x06)[12]);
                byte[] block = new byte[4 + BlockBytes];
                Array.Copy(c, block, 4);
                for (int i = 0; i < BlockBytes / 4; i++)
                {
                    int n = c[2] * (BlockBytes / 4) + i;
                    BitConverter.GetBytes(response != null && n < response.Length ? response[n] : 0f).CopyTo(block, 4 + i * 4);
                }
                return block;
            }
            if (c[3] == 25)
            {
                // Filter chunk: slot | rate << 4, chunk number, channel, length, float taps.
                int key = c[5] << 8 | c[2];
                if (!filterChunks.ContainsKey(key))
                {
                    filterChunks[key] = new SortedDictionary<int, float[]>();
                }
                int length = c[6] | (c[7] << 8);
                float[] taps = new float[length / 4];
                for (int i = 0; i < taps.Length; i++)
                {
                    taps[i] = BitConverter.ToSingle(c, 8 + i * 4);
                }
                filterChunks[key][c[4]] = taps;
                return new byte[0];
            }
            byte beta = c[2];
            byte alpha = c[3];
            switch (alpha)
            {
                case 0xFA:
                    Dsp.Execute(new byte[] { 4, beta, alpha, c[6], c[4] });
                    return new byte[0];
                case 0xFB:
                    Dsp.Execute(new byte[] { 6, beta, alpha, c[4], c[5], c[6], c[7] });
                    return new byte[0];
                case 0xFC:
                    Dsp.Execute(new byte[] { 8, beta, alpha, c[4], c[5], c[6], c[7], c[8], c[9] });
                    return new byte[0];
                case 0xF2:
                    byte[] r2 = Dsp.Execute(new byte[] { 4, beta, alpha, 0, c[4] });
                    return new byte[] { 3, 0, beta, r2[1], c[4], c[5], r2[2], 0 };
                case 0xF3:
                    byte[] r3 = Dsp.Execute(new byte[] { 4, beta, alpha, c[4], c[5] });
                    return new byte[] { 3, 0, beta, r3[1], c[4], c[5], r3[4], r3[5] };
                default:
                    throw new InvalidDataException("Unknown alpha command " + alpha.ToString("X2"));
            }
        }
    }
}
