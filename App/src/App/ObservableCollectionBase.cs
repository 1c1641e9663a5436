namespace App
{
    /// <summary>
    /// Common base of the collections that expose another collection's items and raise its
    /// change notifications themselves.
    /// </summary>
    public abstract class ObservableCollectionBase<T>
    {
    }
}
