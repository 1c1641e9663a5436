namespace Support
{
    /// <summary>
    /// A sequence of items that tells its listeners when items come and go. Covariant in T, like the
    /// collection views built on it.
    /// </summary>
    public interface IItemCollection<out T> : System.Collections.Generic.IEnumerable<T>, System.Collections.Specialized.INotifyCollectionChanged
    {
    }
}
