using System;

namespace Support
{
    /// <summary>
    /// Thrown for a connection point tag; carries the tag concerned.
    /// </summary>
    public class ConnectionPointTagException : Exception
    {
        /// <summary>
        /// Holds the tag passed to the constructor; it may be null because nothing checks it.
        /// </summary>
        private Lanteno.HardwareApi.ConnectionPointTag _unFoundCPTtagKey;

        /// <summary>
        /// Uses a resource string as the default message.
        /// </summary>
        public ConnectionPointTagException(Lanteno.HardwareApi.ConnectionPointTag connectionPointTag)
            : this(connectionPointTag, ResourceStrings.GetString(6357))
        {
        }

        public ConnectionPointTagException(Lanteno.HardwareApi.ConnectionPointTag connectionPointTag, string message)
            : base(message)
        {
            _unFoundCPTtagKey = connectionPointTag;
        }

        /// <summary>
        /// The connection point tag this exception concerns.
        /// </summary>
        public Lanteno.HardwareApi.ConnectionPointTag Tag { get { return _unFoundCPTtagKey; } }
    }
}
