using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Calibration
{
    /// <summary>
    /// Every overload here throws NotImplementedException. The two-argument Resample passes channel
    /// 0.
    /// </summary>
    public static class ResponseSolver
    {
        public static void Resample(float[] samples, SpeakerSettings[] speakers)
        {
            Resample(samples, speakers, 0);
        }

        public static void Resample(float[] samples, SpeakerSettings[] speakers, int channel)
        {
            throw new NotImplementedException(StringTable.LookupString(19197));
        }

        internal static void SmoothResponse(double[] response, double[] smoothed, SpeakerSettings speaker, int sampleRate)
        {
            throw new NotImplementedException(StringTable.LookupString(19240));
        }
    }
}
