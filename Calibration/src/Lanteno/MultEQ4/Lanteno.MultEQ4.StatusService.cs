namespace Lanteno.MultEQ4 {
    /// <summary>
    /// Interface for any piece of software that has the task of updating user status
    /// as to what is going on
    /// </summary>
    public interface StatusService {
        /// <summary>
        /// Updates the status of the application
        /// </summary>
        /// <param name="percent">percent from 0-100(%) that the current status is in</param>
        void UpdateStatus(float percent);

        /// <summary>
        /// Checks to see if the user is cancelled the process
        /// </summary>
        /// <returns>bool specifying if the user is cancelled or not</returns>
        bool IsCancelled();

        /// <summary>
        /// Signals that the measurement engine is ready for the next channel.
        /// </summary>
        void NextChannel();
        /// <summary>
        /// Replaces the text shown beside the progress value rather than adding to it.
        /// </summary>
        void SetStatusText( string text );
    }

}
