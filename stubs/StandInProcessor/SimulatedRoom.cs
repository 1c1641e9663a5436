// Stand-in for the room and the loudspeakers behind the processor hardware (no hardware here).
// It reads the room file that ships beside StandInProcessor.dll and computes the impulse response
// the processor reports for a channel heard at a listening position: the speaker's band, the
// room's resonances, the channel's level and the time of flight, after the processor's own
// latency (the sample that stands for time zero). Calibration's PositionMeasurement turns it into the
// recording of its test sweep, which Lanteno.AudioServer.Technologies.Measurement's AcousticMeasurement divides by that sweep again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using Lanteno.MultEQ4;

namespace StandInProcessor
{
    /// <summary>
    /// One processor channel of the room file: where the speaker stands, what it is, how far it
    /// is from the first listening position, how loud it arrives and its band (second-order
    /// corners).
    /// </summary>
    public sealed class RoomChannel
    {
        public ChannelLocation Location;
        public VSpeakerType SpeakerType;
        public double DistanceMeters;
        public double LevelDb;
        public double LowCornerHz;
        public double HighCornerHz;
    }

    /// <summary>
    /// The room file: channels in channel order, a distance offset per listening position and
    /// the room's resonances.
    /// </summary>
    public sealed class SimulatedRoom
    {
        /// <summary>
        /// Metres per second, the speed the engine converts with (0.3432 m per ms).
        /// </summary>
        public const double SpeedOfSound = 343.2;

        public readonly List<RoomChannel> Channels = new List<RoomChannel>();
        public readonly List<double> PositionOffsets = new List<double>();
        private readonly List<double[]> modes = new List<double[]>();

        public static SimulatedRoom Load(string path)
        {
            SimulatedRoom room = new SimulatedRoom();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#"))
                    continue;
                switch (f[0])
                {
                    case "channel":
                        room.Channels.Add(new RoomChannel
                        {
                            Location = (ChannelLocation)Enum.Parse(typeof(ChannelLocation), f[1]),
                            SpeakerType = (VSpeakerType)Enum.Parse(typeof(VSpeakerType), f[2]),
                            DistanceMeters = Number(f[3]),
                            LevelDb = Number(f[4]),
                            LowCornerHz = Number(f[5]),
                            HighCornerHz = Number(f[6])
                        });
                        break;
                    case "position":
                        room.PositionOffsets.Add(Number(f[1]));
                        break;
                    case "mode":
                        room.modes.Add(new[] { Number(f[1]), Number(f[2]), Number(f[3]) });
                        break;
                    default:
                        throw new FormatException("Unknown room file line: " + line);
                }
            }
            return room;
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Distance in metres from the channel's speaker to the given position.
        /// </summary>
        public double GetDistance(int channel, int position)
        {
            double offset = PositionOffsets.Count > 0 ? PositionOffsets[position % PositionOffsets.Count] : 0.0;
            return Channels[channel].DistanceMeters + offset;
        }

        /// <summary>
        /// What the processor reports for the channel at the position: its impulse response, as
        /// long as asked, with time zero at sample systemDelay. The response is periodic in the
        /// length (computed by its spectrum).
        /// </summary>
        public float[] Record(int channel, int position, int length, int sampleRate, int systemDelay)
        {
            RoomChannel speaker = Channels[channel];
            Complex[] spectrum = new Complex[length];
            double delay = systemDelay + GetDistance(channel, position) / SpeedOfSound * sampleRate;
            double gain = Math.Pow(10.0, speaker.LevelDb / 20.0);
            for (int k = 0; k <= length / 2; k++)
            {
                Complex s = new Complex(0.0, 2.0 * Math.PI * k * sampleRate / length);
                Complex h = gain * Complex.Exp(new Complex(0.0, -2.0 * Math.PI * k * delay / length))
                    * HighPass(s, speaker.LowCornerHz) * LowPass(s, speaker.HighCornerHz);
                foreach (double[] mode in modes)
                    h *= Peak(s, mode[0], mode[1], mode[2]);
                // The bins at 0 and half the rate of a real signal are real.
                if (k == 0 || k == length / 2)
                    h = h.Real;
                spectrum[k] = h;
                if (k != 0 && k != length / 2)
                    spectrum[length - k] = Complex.Conjugate(h);
            }

            InverseFft(spectrum);
            float[] response = new float[length];
            for (int n = 0; n < length; n++)
                response[n] = (float)(spectrum[n].Real / length);
            return response;
        }

        private static Complex HighPass(Complex s, double cornerHz)
        {
            double w = 2.0 * Math.PI * cornerHz;
            return s * s / (s * s + Math.Sqrt(2.0) * w * s + w * w);
        }

        private static Complex LowPass(Complex s, double cornerHz)
        {
            double w = 2.0 * Math.PI * cornerHz;
            return w * w / (s * s + Math.Sqrt(2.0) * w * s + w * w);
        }

        private static Complex Peak(Complex s, double frequency, double gainDb, double q)
        {
            double w = 2.0 * Math.PI * frequency;
            double a = Math.Pow(10.0, gainDb / 40.0);
            return (s * s + s * (a / q) * w + w * w) / (s * s + s * w / (a * q) + w * w);
        }

        /// <summary>
        /// In-place radix-2 inverse FFT; the length must be a power of two. Not scaled.
        /// </summary>
        private static void InverseFft(Complex[] a)
        {
            int n = a.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    Complex t = a[i];
                    a[i] = a[j];
                    a[j] = t;
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double angle = 2.0 * Math.PI / len;
                for (int i = 0; i < n; i += len)
                {
                    for (int k = 0; k < len / 2; k++)
                    {
                        Complex w = Complex.FromPolarCoordinates(1.0, angle * k);
                        Complex u = a[i + k];
                        Complex v = a[i + k + len / 2] * w;
                        a[i + k] = u + v;
                        a[i + k + len / 2] = u - v;
                    }
                }
            }
        }
    }
}
