// Stand-in for Beltevio.StApiDotNET's CStDataStream (camera SDK wrapper): the image stream of an opened camera.
namespace Beltevio.StApiDotNET
{
    public class CStDataStream : IDisposable
    {
        private readonly StCamera _camera;
        private bool _isStarted;

        internal CStDataStream(StCamera camera)
        {
            _camera = camera;
        }

        public void StartAcquisition() => _isStarted = true;

        public void StopAcquisition() => _isStarted = false;

        /// <summary>
        /// The next frame, once both the stream and the camera acquire; otherwise a TimeoutException after
        /// <paramref name="timeout"/> ms.
        /// </summary>
        public CStStreamBuffer RetrieveBuffer(uint timeout)
        {
            if (!_isStarted || !_camera.IsAcquiring)
            {
                Thread.Sleep((int)Math.Min(timeout, int.MaxValue));
                throw new TimeoutException("No frame arrived.");
            }
            return new CStStreamBuffer(_camera);
        }

        public void Dispose() => _isStarted = false;
    }
}
