using System;
namespace Support {
    /// <summary>
    /// Base class for any cast exceptions..
    /// </summary>
    public class ProcessingException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:ProcessingException"/> class.
        /// </summary>
        public ProcessingException() : base(Localizer.Localize("Cast Exception"))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ProcessingException"/> class.
        /// </summary>
        /// <param name="message">The message..</param>
        public ProcessingException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ProcessingException"/> class.
        /// </summary>
        /// <param name="causeType">Type of the cause..</param>
        public ProcessingException(Type causeType) : base(Localizer.Localize("Could not cast to type:") + causeType.ToString())
        {
        }
    } // class ProcessingException
} // namespace
