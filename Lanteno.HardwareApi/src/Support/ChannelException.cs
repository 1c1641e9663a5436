/*
 * An exception that carries the Channel it concerns; the one-argument constructor supplies a
 * generic default message.
 */
using System;
using Lanteno.HardwareApi;

namespace Support
{
    public class ChannelException : Exception
    {
        private Channel _channel;

        public ChannelException(Channel channel)
            : this(channel, "Channel error.")
        {
        }

        public ChannelException(Channel channel, string message)
            : base(message)
        {
            _channel = channel;
        }

        public Channel Channel
        {
            get
            {
                return _channel;
            }
        }
    }
}
