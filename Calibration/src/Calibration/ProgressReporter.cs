/*
 * Implements StatusService with members that do nothing. Status updates and text are discarded,
 * and IsCancelled always reports false, so work driven through it is never cancelled.
 */
using Lanteno.MultEQ4;

namespace Calibration
{
    internal class ProgressReporter : StatusService
    {
    #pragma warning disable 0169, 0067
        static ProgressReporter() { Lanteno.Security.SignatureVerification.VerifyCaller(); }
    #pragma warning restore 0169, 0067

        public void UpdateStatus(float percent) {}
        public bool IsCancelled() { return false; }
        public void NextChannel() {}
        public void SetStatusText(string text) { }

    }
}
