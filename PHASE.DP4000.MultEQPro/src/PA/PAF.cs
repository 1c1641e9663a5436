/*
 * Holds one limit, a channel count of 16, as a byte constant.
 */
namespace PHASE.DP4000.MultEQPro.PA
{
    class PAF
    {
        public const byte MAXNUMCHAN = 16;
    }
    
}
