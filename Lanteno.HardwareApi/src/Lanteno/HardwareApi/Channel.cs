using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Support;

using App;
namespace Lanteno.HardwareApi
{
    /// <summary>
    /// A class that represents a channel that can communicate with a specific bus.
    /// </summary>
    [DataContract()]
    public class Channel : Lanteno.Core.NotifyPropertyChangedBase, IEquatable<Channel>
    {
        /// <summary>
        /// Internal constructor to prevent user code from instantiating
        /// an instance of this class.
        /// </summary>
        /// <param name="channelTag">The channel tag of this channel instance.</param>
        /// <param name="connectionPointTag">
        /// The connection point tag of this channel instance.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when any of the parameters are null.
        /// </exception>
        internal Channel(ChannelTag channelTag, ConnectionPointTag connectionPointTag)
        {
            // Both tags are dereferenced by Name, Equals and Matches, so a channel is never built
            // with a null tag; the exception carries no parameter name.
            if (connectionPointTag == null || channelTag == null)
            {
                throw new ArgumentNullException();
            }

            ConnectionPointTag = connectionPointTag;
            ChannelTag = channelTag;

            // The same handler serves both tags because Name depends on both; a rename of either
            // must raise Name on this channel.
            connectionPointTag.PropertyChanged += connectionPointTagNameChanged;
            channelTag.PropertyChanged += connectionPointTagNameChanged;
        }

        #region - Properties -

        /// <summary>
        /// Defines the connection point tag of this channel.
        /// </summary>
        [DataMember(Name = "ConnectionPointTag")]
        public ConnectionPointTag ConnectionPointTag { get; protected set; }

        /// <summary>
        /// Defines the channel tag of this channel.
        /// </summary>
        [DataMember(Name = "ChannelTag")]
        public ChannelTag ChannelTag { get; protected set; }

        #endregion

        #region - NotifyPropertyChanged -

        /// <summary>
        /// Handles renames from both tags, not only the connection point tag, despite the handler's
        /// name.
        /// </summary>
        private void connectionPointTagNameChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both expressions resolve to "Name", so any Name change from either tag passes this
            // test; other property names are ignored.
            if (e.PropertyName.Equals(ExpressionExtensions.GetDynamicMemberName(() => ConnectionPointTag.Name)) ||
                e.PropertyName.Equals(ExpressionExtensions.GetDynamicMemberName(() => ChannelTag.Name)))
            {
                OnPropertyChanged(() => Name);
            }
        }

        #endregion


        #region - Object method overrides -

        /// <summary>
        /// A non-Channel argument becomes null here and so compares unequal.
        /// </summary>
        public override bool Equals(object other)
        {
            return Equals(other as Channel);
        }

        /// <summary>
        /// Combines the hash codes of both tags, so equal channels return equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (ChannelTag.GetHashCode() * 397) ^ ConnectionPointTag.GetHashCode();
            }
        }

        #endregion


        #region - IEquatable<Channel> Members -

        public bool Equals(Channel other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (((object)other) == null)
            {
                return false;
            }

            // Equal only when both the channel tag and the connection point tag are equal; order
            // of the checks does not change the result.
            if (ChannelTag.Equals(other.ChannelTag))
            {
                return ConnectionPointTag.Equals(other.ConnectionPointTag);
            }

            return false;
        }

        public string Name
        {
            get
            {
                // The all tag is left out of the display name, so a channel on it shows just the
                // channel tag name, e.g. "Left"; otherwise "Input: Left".
                if (ConnectionPointTag.Equals(ConnectionPointTag.AllConnectionPointsTag))
                {
                    return ChannelTag.Name;
                }
                return ConnectionPointTag.Name + ": " + ChannelTag.Name;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Two channels are equal to each other if:
        /// <para/>
        /// They are both null
        /// <para/>
        /// Their <see cref="ChannelTag"/>s and <see cref="ConnectionPointTag"/>s are equal
        /// </summary>
        /// <param name="a">The lhs of the evaluation</param>
        /// <param name="b">The rhs of the evaluation</param>
        /// <returns>True if the <see cref="Channel"/>s are equal</returns>
        public static bool operator ==(Channel a, Channel b)
        {
            // Checked first so a null left operand never calls Equals; null == null is true, null
            // == channel is false.
            if (object.ReferenceEquals(a, null)) return object.ReferenceEquals(b, null);
            return a.Equals(b);
        }

        /// <summary>
        /// Two channels are not equal to each other when they are not equal
        /// according to the equality operator.
        /// </summary>
        /// <param name="a">The lhs of the evaluation</param>
        /// <param name="b">The rhs of the evaluation</param>
        /// <returns>True if the <see cref="Channel"/>s are not equal</returns>
        public static bool operator !=(Channel a, Channel b)
        {
            return !(a == b);
        }
        #endregion


        #region - AnyType methods -

        /// <summary>
        /// Determines if this channel matches <paramref name="other"/> by both
        /// its connection point tag and its channel tag.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Channel"/> to compare against.
        /// </param>
        /// <returns>True if these channels are compatible; otherwise, false.</returns>
        public bool Matches(Channel other)
        {
            // Compatibility is looser than equality: the all connection point on either side
            // matches any connection point, after which the channel tags must still match.
            if (ConnectionPointTag.Matches(other.ConnectionPointTag))
            {
                return ChannelTag.MatchesTag(other.ChannelTag);
            }

            return false;
        }

        #endregion


        #region - Serialization -

        /// <summary>
        /// A callback method that is invoked after the object has been deserialized.
        /// </summary>
        /// <param name="context">
        /// The context of the serialized structure.
        /// </param>
        [OnDeserialized]
        private void onDeserialized(StreamingContext context)
        {
            // DataContract deserialization skips the constructor, so the rename handlers must be
            // attached again here or Name changes would not propagate.
            ConnectionPointTag.PropertyChanged += connectionPointTagNameChanged;
            ChannelTag.PropertyChanged += connectionPointTagNameChanged;
        }
        #endregion
    }
}
