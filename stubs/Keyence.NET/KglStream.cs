// Stand-in for Keyence.NET's KglStream: the image stream of a connected camera, filling queued buffers with frames.
namespace Keyence.NET
{
    public class KglStream : IDisposable
    {
        private readonly Queue<KglBuffer> _queued = new Queue<KglBuffer>();
        private KglDevice _device;
        private bool _acquiring;

        public KglResult open(KglDevice device)
        {
            if (device?.Camera == null)
                return KglResult.KGL_NOT_CONNECTED;
            _device = device;
            return KglResult.KGL_NO_ERROR;
        }

        public KglResult close(KglDevice device)
        {
            if (_device == null || _device != device)
                return KglResult.KGL_NOT_CONNECTED;
            _queued.Clear();
            _acquiring = false;
            _device = null;
            return KglResult.KGL_NO_ERROR;
        }

        public KglResult queueBuffer(KglBuffer buffer)
        {
            if (_device == null)
                return KglResult.KGL_NOT_CONNECTED;
            _queued.Enqueue(buffer);
            return KglResult.KGL_QUEUED;
        }

        public KglResult startAcquisition(KglDevice device) => SetAcquiring(device, true);

        public KglResult stopAcquisition(KglDevice device) => SetAcquiring(device, false);

        /// <summary>
        /// Hands out the oldest queued buffer holding the next frame. Without acquisition or a queued buffer it
        /// waits out <paramref name="timeout"/> ms and times out. In SingleFrame mode acquisition ends after a frame.
        /// </summary>
        public KglResult retrieveBuffer(out KglBuffer buffer, out KglResult error, uint timeout)
        {
            buffer = null;
            error = KglResult.KGL_PENDING;
            if (_device?.Camera == null)
                return KglResult.KGL_NOT_CONNECTED;
            if (!_acquiring || _queued.Count == 0)
            {
                Thread.Sleep((int)Math.Min(timeout, int.MaxValue));
                return KglResult.KGL_TIMEOUT;
            }
            buffer = _queued.Dequeue();
            buffer.Fill(_device.Camera);
            _acquiring = (string)_device.Camera.Parameters["AcquisitionMode"] != "SingleFrame";
            error = KglResult.KGL_NO_ERROR;
            return KglResult.KGL_NO_ERROR;
        }

        private KglResult SetAcquiring(KglDevice device, bool acquiring)
        {
            if (_device == null || _device != device)
                return KglResult.KGL_NOT_CONNECTED;
            _acquiring = acquiring;
            return KglResult.KGL_NO_ERROR;
        }

        public void Dispose() => _device = null;
    }
}
