// Stand-in for Keyence.NET's KglSystem: the camera library and the GigE cameras it finds.
namespace Keyence.NET
{
    public class KglSystem : IDisposable
    {
        private static bool _initialized;
        private readonly List<KglCamera> _found = new List<KglCamera>();

        public static KglResult initialize()
        {
            _initialized = true;
            return KglResult.KGL_SUCCESS;
        }

        /// <summary>
        /// Searches the network; fails until <see cref="initialize"/> has run.
        /// </summary>
        public KglResult find()
        {
            _found.Clear();
            if (!_initialized)
                return KglResult.KGL_NOT_INITIALIZED;
            _found.AddRange(KglCamera.All);
            return KglResult.KGL_SUCCESS;
        }

        public uint getDeviceCount() => (uint)_found.Count;

        public KglDeviceInfo getDeviceInfo(uint index) => new KglDeviceInfo(_found[(int)index]);

        public void Dispose() => _found.Clear();
    }
}
