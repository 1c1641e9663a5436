namespace App
{
    /// <summary>
    /// An item known by a name, as NameGenerator compares them.
    /// </summary>
    public interface INamedItem
    {
        string Name { get; }
    }
}
