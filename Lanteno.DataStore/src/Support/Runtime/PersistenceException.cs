using System;

namespace Support.Runtime
{
    /// <summary>
    /// A project or data file could not be read or written.
    /// </summary>
    public class PersistenceException : Exception
    {
        public PersistenceException(String message)
            : base(message)
        {
        }

        public PersistenceException(String message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Data that must be made ready before it is added to a data store.
    /// </summary>
    public interface IPreparable
    {
        void Prepare();
    }
}
