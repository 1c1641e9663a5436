using System.Windows.Input;

namespace Calibration
{
    /// <summary>
    /// This class changes the cursor to 'wait' when it is created.
    /// </summary>
    internal class WaitCursorScope
    {
        /// <summary>
        /// The cursor stays at wait until this object is finalized, not when it leaves scope.
        /// </summary>
        internal WaitCursorScope()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        static WaitCursorScope()
        {
            Lanteno.Security.SignatureVerification.VerifyCaller();
        }

        /// <summary>
        /// This will restore the 'default' cursor once the object is finalized.
        /// </summary>
        ~WaitCursorScope()
        {
            // Runs on the finalizer thread at a time the garbage collector picks, so the restore
            // can come late.
            Mouse.OverrideCursor = null;
        }
    }
}
