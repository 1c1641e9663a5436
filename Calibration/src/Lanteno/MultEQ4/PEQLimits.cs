/*
 * A value type holding the limits of one parametric equalizer kind: its type, two counts, and the
 * frequency, gain and Q ranges. All of these are set by the only declared constructor.
 */
using Lanteno.Security;

namespace Lanteno.MultEQ4
{
    public struct PEQLimits
    {
        public int count;

        public int totalCount;

        public float frequencyLow;

        public float frequencyHigh;

        public float gainMin;

        public float gainMax;

        public float qMin;

        public float qMax;

        public MPEQ_TYPE type;

        /// <summary>
        /// Arguments are stored as given, with no checks, so reversed ranges such as gMin above
        /// gMax are kept unchanged.
        /// </summary>
        public PEQLimits(MPEQ_TYPE typeIn, int countIn, int totalCountIn, float freqLow, float freqHigh, float gMin, float gMax, float qMinIn, float qMaxIn)
        {
            type = typeIn;
            totalCount = totalCountIn;
            count = countIn;
            frequencyLow = freqLow;
            frequencyHigh = freqHigh;
            gainMin = gMin;
            gainMax = gMax;
            qMin = qMinIn;
            qMax = qMaxIn;
        }

        /// <summary>
        /// For a struct, this runs on the first call of the declared constructor or the first
        /// static access. default(PEQLimits) and array creation do not trigger it.
        /// </summary>
        static PEQLimits()
        {
            SignatureVerification.VerifyCaller();
        }
    }
}
