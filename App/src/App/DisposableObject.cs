using System;

namespace App
{
    /// <summary>
    /// Base for objects that release something when disposed; OnDispose runs once.
    /// </summary>
    public abstract class DisposableObject : IDisposable
    {
        private bool disposed;

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            OnDispose();
            GC.SuppressFinalize(this);
        }

        protected virtual void OnDispose()
        {
        }
    }
}
