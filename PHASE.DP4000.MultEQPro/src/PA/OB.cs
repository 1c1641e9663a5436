/*
 * Ties a BetaProtocol channel to the standard DECODE beta number and adds no operations of its
 * own.
 */
namespace PHASE.DP4000.MultEQPro.PA
{
    class OB : BetaProtocol
    {
        public OB(ICommunicationPort communicationPort)
            : base(communicationPort, StdBetaNumber.DECODE)
        {
               
        }
    }
}
