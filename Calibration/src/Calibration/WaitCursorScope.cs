using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace Calibration
{
    /// <summary>
    /// This class changes the cursor to 'wait' when it is created.
    /// </summary>
    internal class WaitCursorScope
    {
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// The cursor stays at wait until this object is finalized, not when it leaves scope.
        /// </summary>
        internal WaitCursorScope()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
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
            // is posted to the creating thread and can come late.
            dispatcher.BeginInvoke(new Action(() => Mouse.OverrideCursor = null));
        }
    }
}
