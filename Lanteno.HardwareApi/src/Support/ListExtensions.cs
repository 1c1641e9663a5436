/*
 * Finds an item's position in a channel collection, and fetches a view's item by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
	public static class ListExtensions {
		public static int IndexOfItem(this IChannelCollection source, object value) {
			// Uses IList.IndexOf when available; otherwise counts entries, matching with Equals,
			// and returns -1 when none match.
			IList il = source as IList;
			if (il != null) {
				return il.IndexOf(value);
			} else {
				int index = 0;
				foreach (IChannelHolder entry in (IEnumerable<IChannelHolder>)source) {
					if (entry.Equals(value)) {
						return index;
					}
					index++;
				}
				return -1;
			}
		}
		public static IValueItem<TBase> ItemAt<TBase>(this IChannelCollectionView<TBase> source, int index)
			where TBase : IDataChangeNotifier {
			// ElementAt throws when the index is out of range.
			return EnumerableExtensions.ToSlots<TBase>(source).ElementAt(index);
		}
	}
}
