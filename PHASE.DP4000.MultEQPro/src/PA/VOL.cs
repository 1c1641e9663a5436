/*
 * Wraps the standard VOLUME beta channel with 16-bit reads and writes. Trims and offsets are
 * addressed by a position enum, and ramp time and the two master values use fixed gamma numbers.
 * Each method passes straight to ReadStdType3 or WriteStdType3.
 */
namespace PHASE.DP4000.MultEQPro.PA
{
    class VOL : BetaProtocol
    {
        public VOL(ICommunicationPort communicationPort)
            : base(communicationPort, StdBetaNumber.VOLUME)
        {

        }

        /// <summary>
        /// The pos value picks which trim slot gets n, and n is sent unchanged.
        /// </summary>
        public void SetTrim(VOL_GammaNumber_Trim pos, ushort n)
        {
            WriteStdType3(pos, n);
        }
        public void SetOffset(VOL_GammaNumber_Offset pos, ushort n)
        {
            WriteStdType3(pos, n);
        }

        public ushort GetRampTime()
        {
            return ReadStdType3(VOL_GammaNumber.RampTime);
        }

        public void SetRampTime(ushort nn)
        {
            WriteStdType3(VOL_GammaNumber.RampTime, nn);
        }
        public void SetControlMaster(ushort nn)
        {
            WriteStdType3(VOL_GammaNumber.ControlMaster, nn);
        }
        public void SetOffsetMaster(ushort nn)
        {
            WriteStdType3(VOL_GammaNumber.OffsetMaster, nn);
        }
    }
}
