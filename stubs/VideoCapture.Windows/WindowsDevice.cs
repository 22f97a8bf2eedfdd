// Stand-in for the Windows video-capture device of the missing Belsarel.VI.Core.Imaging.VideoCapture.Windows
// assembly. There is no camera here: each frame is computed from the chosen media type (size, frame
// rate) and a frame counter, a BGR gradient that shifts by one level per frame.
using System.Runtime.InteropServices;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;

namespace Belsarel.VI.Core.Imaging.VideoCapture.Windows
{
    /// <summary>
    /// ビデオキャプチャデバイス
    /// </summary>
    public class WindowsDevice : ImagingDevice<WindowsDeviceConfig>, IDevice
    {
        public const string DeviceName = "Video Capture Stand-in";

        private readonly List<IMediaType> mediaTypes = new List<IMediaType>
        {
            new WindowsMediaType(PixelFormat.YUY2, 640, 480, 30),
            new WindowsMediaType(PixelFormat.NV12, 1280, 720, 15),
        };
        private IMediaType mediaType;
        private bool isStartedCapturing;
        private long frameCount;
        private DateTime nextFrameTime;

        public WindowsDevice(WindowsDeviceConfig config) : base(config)
        {
            mediaType = mediaTypes[0];
        }

        public IList<IMediaType> SupportedMediaTypes => mediaTypes;

        public override bool IsStartedCapturing => isStartedCapturing;

        public void SetMediaType(IMediaType mediaType)
        {
            if (!mediaTypes.Contains(mediaType))
            {
                throw new ArgumentException("not a supported media type", nameof(mediaType));
            }
            this.mediaType = mediaType;
        }

        public override void StartCapturing()
        {
            frameCount = 0;
            nextFrameTime = DateTime.Now;
            isStartedCapturing = true;
        }

        public override void StopCapturing()
        {
            isStartedCapturing = false;
        }

        public override IImage Capture()
        {
            return Capture(InnerConfig.Timeout).Image;
        }

        /// <summary>
        /// 次のフレームの時刻（フレームレートの間隔）まで待って一枚返す
        /// </summary>
        public CapturedImage Capture(int timeout = 0)
        {
            if (!isStartedCapturing)
            {
                throw new InvalidOperationException("not start capturing");
            }
            var begin = DateTime.Now;
            var wait = nextFrameTime - begin;
            if (timeout > 0 && wait.TotalMilliseconds > timeout)
            {
                Thread.Sleep(timeout);
                throw new TimeoutException();
            }
            if (wait > TimeSpan.Zero)
            {
                Thread.Sleep(wait);
            }
            nextFrameTime = DateTime.Now.AddSeconds(1 / mediaType.FrameRate);

            int width = mediaType.FrameWidth, height = mediaType.FrameHeight;
            var frame = frameCount++;
            var pixels = new byte[width * height * 3];
            for (int y = 0, i = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    pixels[i++] = (byte)(x + frame);
                    pixels[i++] = (byte)(y + frame);
                    pixels[i++] = (byte)frame;
                }
            }
            var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try
            {
                var image = new OpenCvImage(handle.AddrOfPinnedObject(), channelCount: 3, height: height, width: width, imageDepth: 8);
                return new CapturedImage { Image = image, CapturedTime = DateTime.Now, CaptureDuration = DateTime.Now - begin };
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
