/*
 * Keeps a static registry of named microphone positions, in which a name, compared
 * case-insensitively, maps to at most one registered instance. GetOrCreate searches the registry
 * and adds a new instance when no name matches. Deserialized instances add themselves in the
 * OnDeserialized callback unless the name is already registered. Positions exposes the registry as
 * a read-only observable view, and Unregister removes an entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

using Lanteno.Utilities;

namespace Lanteno.AudioServer.Technologies.Measurement
{
    [DataContract]
    public class MicPosition
    {
        [DataMember(Name = "Name")]
        private string _name;

        private static readonly ObservableCollection<MicPosition> _micPositionCollection = new ObservableCollection<MicPosition>();
        /// <summary>
        /// The wrapper tracks later changes to the inner collection and raises its notifications,
        /// while callers cannot add or remove items through it.
        /// </summary>
        private static readonly ReadOnlyObservableCollection<MicPosition> _positionsCollection = new ReadOnlyObservableCollection<MicPosition>(_micPositionCollection);

        /// <summary>
        /// Gets an existing or creates a new <see cref="MicPosition"/> with the given name.
        /// </summary>
        public static MicPosition GetOrCreate(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // The match ignores case, so "Front" and "FRONT" return the same instance.
            MicPosition result = _micPositionCollection.FirstOrDefault(_ => _.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));

            if (result == null)
            {
                result = new MicPosition(name);
                _micPositionCollection.Add(result);
            }

            return result;
        }

        /// <summary>
        /// The constructor is private, so instances come only from GetOrCreate or from
        /// deserialization.
        /// </summary>
        private MicPosition(string name)
        {
            _name = name;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // If the name is already registered, this deserialized object stays outside the
            // registry, and GetOrCreate keeps returning the earlier instance.
            if (!Exists(Name))
                _micPositionCollection.Add(this);
        }

        /// <summary>
        /// True if a MicPosition with the given name exists, otherwise false.
        /// </summary>
        public static bool Exists(string name)
        {
            MicPosition result = _micPositionCollection.FirstOrDefault(_ => _.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            return result != null;
        }

        public static ReadOnlyObservableCollection<MicPosition> Positions
        {
            get { return _positionsCollection; }
        }

        /// <summary>
        /// After removal, a later GetOrCreate with the same name builds and registers a new
        /// instance.
        /// </summary>
        internal static void Unregister(MicPosition micPosition)
        {
            if (_micPositionCollection.Contains(micPosition))
                _micPositionCollection.Remove(micPosition);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.ObjectEquals<MicPosition>(obj);
        }

        public string Name
        {
            get { return _name; }
        }
    }
}
