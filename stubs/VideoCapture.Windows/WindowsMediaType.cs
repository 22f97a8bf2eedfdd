// Stand-in for the media types a Windows video-capture device reports (part of the missing
// Belsarel.VI.Core.Imaging.VideoCapture.Windows assembly).
namespace Belsarel.VI.Core.Imaging.VideoCapture.Windows
{
    /// <summary>
    /// ビデオキャプチャデバイスが対応する形式
    /// </summary>
    public class WindowsMediaType : IMediaType
    {
        public WindowsMediaType(PixelFormat pixelFormat, int frameWidth, int frameHeight, double frameRate)
        {
            PixelFormat = pixelFormat;
            FrameWidth = frameWidth;
            FrameHeight = frameHeight;
            FrameRate = frameRate;
        }

        public PixelFormat PixelFormat { get; }

        public int FrameWidth { get; }

        public int FrameHeight { get; }

        public double FrameRate { get; }

        public string Description => $"{FrameWidth}x{FrameHeight} {FrameRate}fps {PixelFormat}";

        public void Dispose()
        {
        }
    }
}
