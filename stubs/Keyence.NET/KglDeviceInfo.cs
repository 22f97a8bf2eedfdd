// Stand-in for Keyence.NET's KglDeviceInfo: what the search tells of one camera.
namespace Keyence.NET
{
    public class KglDeviceInfo : IDisposable
    {
        private readonly KglCamera _camera;

        internal KglDeviceInfo(KglCamera camera)
        {
            _camera = camera;
        }

        /// <summary>
        /// Comma-separated: maker, product, model.
        /// </summary>
        public string getManufacturerInfo() => _camera.ManufacturerInfo;

        public string getModelName() => _camera.ModelName;

        public string getSerialNumber() => _camera.SerialNumber;

        public string getIPAddress() => _camera.IPAddress;

        public void Dispose()
        {
        }
    }
}
