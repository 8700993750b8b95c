using System;

namespace milefen.Court.Client.AbutmentService
{
    /// <summary>
    /// Base of the abutment objects: Dispose runs Dispose(true) once; members throw once disposed.
    /// </summary>
    public abstract class DisposableObject : IDisposable
    {
        private bool disposed;

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected void ThrowIfObjectDisposed()
        {
            if (disposed) throw new ObjectDisposedException(GetType().Name);
        }

        public static void DisposeMember(IDisposable member)
        {
            member?.Dispose();
        }
    }
}
