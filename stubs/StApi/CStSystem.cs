// Stand-in for Beltevio.StApiDotNET's CStSystem (camera SDK wrapper): the transport layer that opens cameras.
namespace Beltevio.StApiDotNET
{
    public class CStSystem : IDisposable
    {
        public CStSystem()
        {
            CStApiAutoInit.ThrowIfNotInitialized();
        }

        /// <summary>
        /// Opens the first camera that is not open yet; throws when there is none.
        /// </summary>
        public CStDevice CreateFirstStDevice()
        {
            CStApiAutoInit.ThrowIfNotInitialized();
            var camera = StCamera.All.FirstOrDefault(a => a.TryOpen()) ?? throw new InvalidOperationException("No device is available.");
            return new CStDevice(camera);
        }

        public void Dispose()
        {
        }
    }
}
