using System.Collections.ObjectModel;

namespace App
{
    /// <summary>
    /// A read-only live view; the derived class keeps the wrapped items in step with its source.
    /// </summary>
    public abstract class TrackedCollectionBase<T> : ReadOnlyObservableCollection<T>
    {
        protected TrackedCollectionBase(ObservableCollection<T> items)
            : base(items)
        {
        }
    }
}
