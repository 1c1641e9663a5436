using System.Collections.Generic;

namespace App
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The position of the first item equal to item, or -1 when there is none.
        /// </summary>
        public static int IndexOf<T>(IEnumerable<T> source, T item)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            int index = 0;
            foreach (T current in source)
            {
                if (comparer.Equals(current, item)) return index;
                index++;
            }
            return -1;
        }
    }
}
