namespace PHASE.DP4000.MultEQPro.PA
{
    /// <summary>
    /// Reads and writes per-channel DEL delay values in the standard PCE beta block.
    /// </summary>
    class PCE : BetaProtocol
    {
        public PCE(ICommunicationPort communicationPort)
            : base(communicationPort, StdBetaNumber.PCE)
        {

        }

        /// <summary>
        /// Gets the DELDelay
        /// </summary>
        /// <param name="pos">DELDelay</param>
        /// <returns>ushort to get.</returns>
        public ushort GetDELDelay(PCE_GammaNumber_DELDelay pos)
        {

            // Delay values are 16-bit, read through the standard type-3 access.
            return ReadStdType3(pos);
        }

        /// <summary>
        /// Sets the DEL delay.
        /// </summary>
        /// <param name="pos">DELDelay.</param>
        /// <param name="n">ushort value to set.</param>
        public void SetDELDelay(PCE_GammaNumber_DELDelay pos, ushort n)
        {

            WriteStdType3(pos, n);
        }
    }
}
