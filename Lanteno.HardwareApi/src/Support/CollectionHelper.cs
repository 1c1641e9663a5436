using System.Collections.ObjectModel;

namespace Support
{
    public static class CollectionHelper
    {
        /// <summary>
        /// Empties the collection one item at a time, last first, so listeners get a Remove with
        /// the old item for each one instead of a single Reset without items.
        /// </summary>
        public static void ClearItems<T>(ObservableCollection<T> collection)
        {
            while (collection.Count > 0)
            {
                collection.RemoveAt(collection.Count - 1);
            }
        }
    }
}
