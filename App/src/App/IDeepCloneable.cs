namespace App
{
    /// <summary>
    /// An object that answers itself whether it can be deep-cloned.
    /// </summary>
    public interface IDeepCloneable
    {
        bool CanClone { get; }
    }
}
