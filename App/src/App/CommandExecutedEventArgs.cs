namespace App
{
	using System;

	using Lanteno.Core;

	/// <summary>
    /// Provides additional parameters for the command executed event.
    /// </summary>
    public class CommandExecutedEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Holds the outcome of one Command.Execute call, stored as given. Execute sets Success to
        /// false whenever it sets Exception.
        /// </summary>
        private CommandResult commandResult;

        #endregion

        #region Constructors and Finalizers

        /// <summary>
        /// Constructs a new <see cref="CommandExecutedEventArgs"/>.
        /// </summary>
        /// <param name="commandResult">The result of the executed command.</param>
        public CommandExecutedEventArgs(CommandResult commandResult)
        {
            this.commandResult = commandResult;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the <see cref="CommandResult"/> associated with this event.
        /// </summary>
        public CommandResult Result
        {
            get
            {
                return this.commandResult;
            }
        }

        #endregion
    }
}
