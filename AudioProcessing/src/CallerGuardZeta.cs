/*
 * Empty struct whose static constructor calls SignatureVerification.VerifyCaller when the runtime
 * initializes it.
 */
namespace AudioProcessing {
    using global::Lanteno.Security;
    using global::System;

    public struct CallerGuardZeta
    {
            static CallerGuardZeta() {
            SignatureVerification.VerifyCaller();
        }
    }
}
