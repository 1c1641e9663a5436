/*
 * Event data carrying one on/off flag. The flag is fixed at construction and readable through the
 * on field. The static constructor calls VerifyCaller once before first use.
 */
using Lanteno.Security;
using System;

namespace Lanteno.MultEQ4
{
    public class OnOffEventArg : EventArgs
    {
        public readonly bool on;

        public OnOffEventArg(bool on)
        {
            this.on = on;
        }

        static OnOffEventArg()
        {
            SignatureVerification.VerifyCaller();
        }
    }
}
