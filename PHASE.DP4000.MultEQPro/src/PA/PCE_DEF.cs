/*
 * Byte constants lay out three adjacent ranges as base and length pairs.
 */
namespace PHASE.DP4000.MultEQPro.PA
{
    class PCE_DEF
    {
        public const byte PHASE_BASE = 6;
        public const byte PHASE_LENGTH = 12;
        /// <summary>
        /// Each base is the previous base plus its length: 6+12=18 and 18+4=22, so the last range
        /// covers 22 through 53.
        /// </summary>
        public const byte PHASE_DELAY_BASE = 18;
        public const byte PHASE_DELAY_LENGTH = 4;
        public const byte PHASE_DELAY_CHAN_BASE = 22;
        public const byte PHASE_DELAY_CHAN_LENGTH = 32;
    }
}
