using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Support;

namespace Lanteno.HardwareApi
{
    /// <summary>
    /// Read only collection of <typeparamref name="T"/>
    /// </summary>
    [DataContract()]
    public class ReadOnlyValueCollection<T> : ReadOnlyValueCollection, IEnumerable<T>
        where T : IDataChangeNotifier
    {
        /// <summary>
        /// Private so instances come only from Create, which requires a source that both derives
        /// from ValueCollectionBase and enumerates T.
        /// </summary>
        private ReadOnlyValueCollection( ValueCollectionBase other )
            : base(other)
        {

        }

        /// <summary>
        /// Gets a new instance of <see cref="ReadOnlyValueCollection{T}"/> with a 
        /// <see cref="ValueCollectionBase.BackingCollection"/> set to <paramref name="other"/>
        /// </summary>
        public static ReadOnlyValueCollection<T> Create<TCollection>(TCollection other)
            where TCollection : ValueCollectionBase, IEnumerable<T>
        {
            // Wraps the given collection rather than copying it, per the summary; later changes to
            // it show through.
            return new ReadOnlyValueCollection<T>(other);
        }


        #region - IEnumerable<T> Members -

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates the backing collection of IDataChangeNotifier items and yields them as T.
            return new ValueCollectionBase.WeakCollectionEnumerator<ObservableCollection<IDataChangeNotifier>, T>(
                this.BackingCollection);
        }

        #endregion

        #region - ICloneable -

        /// <summary>
        /// Gets a value that determines whether the object support cloning.
        /// </summary>
        /// <value><c>true</c> if the class can be cloned; else, <c>false</c>.</value>
        public override bool CanClone
        {
            // Reports false so callers can check before calling Clone, which always throws.
            get { return false; }
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>If implemented, Returns a new instance; else null.</returns>
        public override object Clone()
        {
            // Cloning is never supported for this read-only wrapper.
            throw new NotSupportedException(ResourceStrings.GetString(120));
        }

        #endregion
    }
}
