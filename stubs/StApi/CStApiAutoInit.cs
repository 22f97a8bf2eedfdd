// Stand-in for Beltevio.StApiDotNET's CStApiAutoInit (camera SDK wrapper): initialises the camera library while it
// lives; nothing else of the library works before.
namespace Beltevio.StApiDotNET
{
    public class CStApiAutoInit : IDisposable
    {
        private static int _count;
        private bool _disposed;

        public CStApiAutoInit()
        {
            Interlocked.Increment(ref _count);
        }

        internal static bool IsInitialized => Volatile.Read(ref _count) > 0;

        /// <summary>
        /// Throws as the library does when called uninitialised.
        /// </summary>
        internal static void ThrowIfNotInitialized()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("StApi is not initialized.");
        }

        public void Dispose()
        {
            if (!_disposed)
                Interlocked.Decrement(ref _count);
            _disposed = true;
        }
    }
}
