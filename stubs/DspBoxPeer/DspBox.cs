// Stand-in for the DSP box that PHASE.DP4000.MultEQPro drives over its USB serial link: no
// box exists here. It takes the bytes PHASE.DP4000.MultEQPro's frames put on the wire and answers them as PHASE.DP4000.MultEQPro's own
// code reads them (DevSerialPort, PA/StdProtocol.cs, PA/MEQ.cs, MEQProcessor.cs):
// - frames are 24 len route ..., len counting the bytes after itself; route 01 00 = DSP,
//   00 = MCU (mute/unmute), 02 00 = EEPROM (block byte, data); a lone 40 resets the box;
// - every DSP frame of n payload bytes shifts n bytes back: an echo for a command, and for the
//   all-zero frames that follow a read, first the reply length, then the reply;
// - each block (beta) is a byte-addressed register file: type2/3/4 write 1/2/4 bytes at the
//   offset (gamma), reads answer [beta, alpha+8, offset..., value...] as the host swaps them;
// - writes to the MEQ OPMode register run the box's jobs: detection and calibration of the
//   channel in CH_Ind (the recording is made when the host unmutes), loading a response block
//   into Filt_Coef_Blk (OPMode 12), calculation (21, CalcPercent goes to 100), cancel (13).
// What the microphone records is computed by the stand-in processor's SimulatedRoom from the
// room file DspBoxPeer.room.txt beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using Lanteno.MultEQ4;
using StandInProcessor;

namespace DspBoxPeer
{
    public class DspBox
    {
        public const int ResponseLength = 16384;
        public const int SampleRate = 48000;

        /// <summary>
        /// The DSP box's channel numbers (CH_Ind, RW_CH) of its outputs 0..7, the room file's
        /// channel order.
        /// </summary>
        public static readonly int[] BoxChannels = { 8, 5, 1, 7, 0, 2, 6, 11 };

        private const byte BetaMEQ = 0x06;
        private const byte BetaSYS = 0x20;
        private const int OPMode = 6, CH_Ind = 7, RW_CH = 12, RW_BLK = 13, MuteDAC = 17;
        private const int Detect_Report = 28, Detc_Done = 29, Calb_Done = 30, CalcPercent = 0x1F, Flash_Done = 32, FlashErr = 33;
        private const int Spkr_Detc = 48, Pol_Switch = 50, Mrate_Delay = 78, Version = 0x70, Filt_Coef_Blk = 0x80;
        private const int BlockFloats = 62;

        private readonly SimulatedRoom room;
        private readonly int[] outputChannels;
        private readonly int systemDelay;
        private readonly bool recordOnStart;
        private readonly List<byte> input = new List<byte>();
        private readonly Queue<byte> output = new Queue<byte>();
        private readonly Queue<byte> reply = new Queue<byte>();
        private readonly Dictionary<byte, byte[]> blocks = new Dictionary<byte, byte[]>();
        private readonly Dictionary<int, float[]> responses = new Dictionary<int, float[]>();
        private readonly Dictionary<int, int> measurementCounts = new Dictionary<int, int>();
        private int runningMode;
        private bool recorded;

        /// <summary>
        /// The DSP box: the room of DspBoxPeer.room.txt, 900 samples of latency (PHASE.DP4000.MultEQPro's
        /// GetSystemDelay), the test signal played when the host unmutes.
        /// </summary>
        public DspBox()
            : this(Path.Combine(Path.GetDirectoryName(typeof(DspBox).Assembly.Location), "DspBoxPeer.room.txt"), BoxChannels, 900, false)
        {
        }

        /// <summary>
        /// A processor with these channel numbers for the room file's channels in order, this
        /// latency (samples), and recording as soon as a detection or calibration starts when it
        /// has no MCU mute (recordOnStart).
        /// </summary>
        public DspBox(string roomFile, int[] outputChannels, int systemDelay, bool recordOnStart)
        {
            room = SimulatedRoom.Load(roomFile);
            this.outputChannels = outputChannels;
            this.systemDelay = systemDelay;
            this.recordOnStart = recordOnStart;
            Reset();
        }

        public SimulatedRoom Room { get { return room; } }

        /// <summary>
        /// Outputs muted through the MCU (all bits of the channel mask).
        /// </summary>
        public bool Muted { get; private set; }

        /// <summary>
        /// The EEPROM blocks by block byte (2 trims, 3 distances, 4 crossovers).
        /// </summary>
        public readonly Dictionary<byte, byte[]> Eeprom = new Dictionary<byte, byte[]>();

        /// <summary>
        /// The IO shortcut codes executed, in order.
        /// </summary>
        public readonly List<ushort> Shortcuts = new List<ushort>();

        public int BytesToRead { get { return output.Count; } }

        /// <summary>
        /// How many times the filters were written to flash (OPMode 19).
        /// </summary>
        public int FlashWrites { get; private set; }

        /// <summary>
        /// What the FlashErr register reads after a flash write (0: none; a failing flash memory
        /// reports 1).
        /// </summary>
        public byte FlashErrorCode { get; set; }

        /// <summary>
        /// The recording of a channel (by its channel number), or null.
        /// </summary>
        public float[] Response(int channel)
        {
            float[] response;
            responses.TryGetValue(channel, out response);
            return response;
        }

        public byte ReadByte() { return output.Dequeue(); }

        /// <summary>
        /// The register file of a block, one byte per offset.
        /// </summary>
        public byte[] Block(byte beta)
        {
            byte[] block;
            if (!blocks.TryGetValue(beta, out block))
            {
                block = new byte[0x10000 + 4];
                blocks[beta] = block;
            }
            return block;
        }

        public ushort ReadWord(byte beta, int offset)
        {
            return BitConverter.ToUInt16(Block(beta), offset);
        }

        /// <summary>
        /// Takes bytes from the wire; a frame is acted on once it is complete.
        /// </summary>
        public void Write(byte[] data)
        {
            input.AddRange(data);
            while (input.Count > 0)
            {
                if (input[0] == 0x40)
                {
                    input.RemoveAt(0);
                    Reset();
                    continue;
                }
                if (input[0] != 0x24)
                {
                    throw new InvalidDataException("Frame does not start with 24: " + input[0].ToString("X2"));
                }
                if (input.Count < 2 || input.Count < input[1] + 2)
                {
                    return;
                }
                byte[] frame = input.GetRange(0, input[1] + 2).ToArray();
                input.RemoveRange(0, frame.Length);
                Frame(frame);
            }
        }

        private void Reset()
        {
            input.Clear();
            output.Clear();
            reply.Clear();
            blocks.Clear();
            responses.Clear();
            measurementCounts.Clear();
            runningMode = 0;
            Muted = false;
            // SYS channel configuration request: one bit per output that has a speaker.
            uint configuration = 0;
            for (int i = 0; i < room.Channels.Count && i < outputChannels.Length; i++)
            {
                if (room.Channels[i].SpeakerType != VSpeakerType.SPEAKER_UNDETECTED)
                {
                    configuration |= 1u << i;
                }
            }
            Put(BetaSYS, 16, BitConverter.GetBytes(configuration));
            Put(BetaMEQ, Version, new byte[] { 1, 0, 0, 0 });
        }

        private void Frame(byte[] frame)
        {
            switch (frame[2])
            {
                case 0x01:
                    byte[] payload = new byte[frame.Length - 4];
                    Array.Copy(frame, 4, payload, 0, payload.Length);
                    Dsp(payload);
                    break;
                case 0x00:
                    // MCU: [0 mute | 1 unmute, mask high, mask low].
                    Muted = frame[3] == 0;
                    if (!Muted)
                    {
                        PlayTestSignal();
                    }
                    break;
                case 0x02:
                    byte[] data = new byte[frame.Length - 5];
                    Array.Copy(frame, 5, data, 0, data.Length);
                    Eeprom[frame[4]] = data;
                    break;
                default:
                    throw new InvalidDataException("Unknown route " + frame[2].ToString("X2"));
            }
        }

        private void Dsp(byte[] p)
        {
            if (p[0] == 0)
            {
                // Clocking frame: shift out the pending reply (0 = nothing ready).
                foreach (byte unused in p)
                {
                    output.Enqueue(reply.Count > 0 ? reply.Dequeue() : (byte)0);
                }
                return;
            }
            foreach (byte b in p)
            {
                output.Enqueue(b);
            }
            byte[] r = Execute(p);
            if (r != null)
            {
                reply.Clear();
                reply.Enqueue((byte)r.Length);
                foreach (byte b in r)
                {
                    reply.Enqueue(b);
                }
            }
        }

        /// <summary>
        /// Runs one command payload (PA/StdProtocol.cs layout) and returns the reply of a read,
        /// in wire order, or null.
        /// </summary>
        public byte[] Execute(byte[] p)
        {
            if (p.Length == 3)
            {
                Shortcuts.Add((ushort)(p[1] | (p[2] << 8)));
                return null;
            }
            byte beta = p[1];
            byte alpha = p[2];
            switch (alpha & 0x0F)
            {
                case 0x2: // read type2: [4, beta, alpha, 0, offset]
                    return new byte[] { beta, (byte)(alpha + 8), Block(beta)[p[4]], p[4] };
                case 0x3: // read type3: [4, beta, alpha, offLo, offHi]
                case 0x4: // read type4
                    int offset = p[3] | (p[4] << 8);
                    int size = (alpha & 0x0F) == 0x3 ? 2 : 4;
                    byte[] r = new byte[4 + size];
                    r[0] = beta;
                    r[1] = (byte)(alpha + 8);
                    r[2] = p[3];
                    r[3] = p[4];
                    Array.Copy(Block(beta), offset, r, 4, size);
                    return r;
                case 0x6: // read type6: [4, beta, alpha, count, offset]
                    byte[] r6 = new byte[4 + p[3]];
                    r6[0] = beta;
                    r6[1] = (byte)(alpha + 8);
                    r6[2] = p[3];
                    r6[3] = p[4];
                    Array.Copy(Block(beta), p[4], r6, 4, p[3]);
                    return r6;
                case 0xA: // write type2: [4, beta, alpha, value, offset]
                    Written(beta, p[4], new byte[] { p[3] });
                    return null;
                case 0xB: // write type3: [6, beta, alpha, offLo, offHi, vLo, vHi]
                    Written(beta, p[3] | (p[4] << 8), new byte[] { p[5], p[6] });
                    return null;
                case 0xC: // write type4: [8, beta, alpha, offLo, offHi, v1Lo, v1Hi, v2Lo, v2Hi]
                    Written(beta, p[3] | (p[4] << 8), new byte[] { p[5], p[6], p[7], p[8] });
                    return null;
                case 0xE: // write type6: [4+n, beta, alpha, n, offset, data...]
                    byte[] data = new byte[p[3]];
                    Array.Copy(p, 5, data, 0, data.Length);
                    Written(beta, p[4], data);
                    return null;
                default:
                    throw new InvalidDataException("Unknown alpha " + alpha.ToString("X2"));
            }
        }

        private void Put(byte beta, int offset, byte[] value)
        {
            Array.Copy(value, 0, Block(beta), offset, value.Length);
        }

        private void Written(byte beta, int offset, byte[] value)
        {
            Put(beta, offset, value);
            if (beta != BetaMEQ)
            {
                return;
            }
            if (offset == MuteDAC && runningMode != 0)
            {
                // During a job the box raises the flag again as soon as it has taken the step.
                Block(beta)[MuteDAC] = 1;
            }
            else if (offset == OPMode)
            {
                Operation(value[0]);
            }
        }

        private void Operation(byte mode)
        {
            byte[] meq = Block(BetaMEQ);
            runningMode = 0;
            switch (mode)
            {
                case 1: // start detection
                case 3: // start calibration
                    runningMode = mode;
                    recorded = false;
                    meq[Detc_Done] = 0;
                    meq[Calb_Done] = 0;
                    meq[MuteDAC] = 1;
                    if (recordOnStart)
                    {
                        PlayTestSignal();
                    }
                    break;
                case 12: // load response block
                    int blockNumber = BitConverter.ToUInt16(meq, Mrate_Delay) * 256 + meq[RW_BLK];
                    float[] response = Response(meq[RW_CH]);
                    for (int i = 0; i < BlockFloats; i++)
                    {
                        int n = blockNumber * BlockFloats + i;
                        float value = response != null && n < response.Length ? response[n] : 0f;
                        Put(BetaMEQ, Filt_Coef_Blk + i * 4, BitConverter.GetBytes(value));
                    }
                    break;
                case 19: // write the filters to flash
                    meq[Flash_Done] = 1;
                    meq[FlashErr] = FlashErrorCode;
                    FlashWrites++;
                    break;
                case 21: // calculation
                    meq[CalcPercent] = 100;
                    break;
            }
        }

        /// <summary>
        /// The test signal plays while the outputs are unmuted: the first unmute of a detection
        /// or calibration records the channel and reports.
        /// </summary>
        private void PlayTestSignal()
        {
            if (runningMode == 0 || recorded)
            {
                return;
            }
            recorded = true;
            byte[] meq = Block(BetaMEQ);
            int channel = meq[CH_Ind];
            int output = Array.IndexOf(outputChannels, channel);
            bool present = output >= 0 && output < room.Channels.Count
                && room.Channels[output].SpeakerType != VSpeakerType.SPEAKER_UNDETECTED;
            if (present)
            {
                int position;
                measurementCounts.TryGetValue(channel, out position);
                measurementCounts[channel] = position + 1;
                responses[channel] = room.Record(output, position, ResponseLength, SampleRate, systemDelay);
                meq[Detect_Report] = 1;
                meq[Spkr_Detc] = (byte)(room.Channels[output].SpeakerType == VSpeakerType.SUBWOOFER ? 2 : 1);
                meq[Pol_Switch] = 0;
            }
            else
            {
                meq[Detect_Report] = 4;
                meq[Spkr_Detc] = 0;
            }
            meq[runningMode == 1 ? Detc_Done : Calb_Done] = 1;
        }
    }
}
