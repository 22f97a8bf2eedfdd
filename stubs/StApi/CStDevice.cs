// Stand-in for Beltevio.StApiDotNET's CStDevice (camera SDK wrapper): an opened camera; disposing closes it.
namespace Beltevio.StApiDotNET
{
    public class CStDevice : IDisposable
    {
        private StCamera _camera;

        internal CStDevice(StCamera camera)
        {
            _camera = camera;
        }

        public IStDeviceInfo GetIStDeviceInfo() => Camera;

        public CStDataStream CreateStDataStream(uint index) => new CStDataStream(Camera);

        public void AcquisitionStart() => Camera.IsAcquiring = true;

        public void AcquisitionStop() => Camera.IsAcquiring = false;

        private StCamera Camera => _camera ?? throw new ObjectDisposedException(nameof(CStDevice));

        public void Dispose()
        {
            if (_camera != null)
            {
                _camera.IsAcquiring = false;
                _camera.Close();
            }
            _camera = null;
        }
    }
}
