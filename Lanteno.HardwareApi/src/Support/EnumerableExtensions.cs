/*
 * Returns a channel collection view unchanged, typed as a sequence of channel holders or of value
 * items; the view must be both.
 */
using System.Collections.Generic;

namespace Support {
	public static class EnumerableExtensions {
		public static IEnumerable<IChannelHolder> ToItems<TBase>(this IChannelCollectionView<TBase> source)
			where TBase : IDataChangeNotifier {
			return source;
		}
		public static IEnumerable<IValueItem<TBase>> ToSlots<TBase>(this IChannelCollectionView<TBase> source)
			where TBase : IDataChangeNotifier {
			return source;
		}
	}
}
