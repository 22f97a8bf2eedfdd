// Stand-in for Windows.Graphics.Imaging.SoftwareBitmap (WinRT, Windows SDK): an uncompressed bitmap in memory.
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;

namespace Windows.Graphics.Imaging
{
    public sealed class SoftwareBitmap : IDisposable
    {
        private SoftwareBitmap(BitmapPixelFormat format, int width, int height, byte[] pixels)
        {
            BitmapPixelFormat = format;
            PixelWidth = width;
            PixelHeight = height;
            Pixels = pixels;
        }

        public BitmapPixelFormat BitmapPixelFormat { get; }

        public int PixelWidth { get; }

        public int PixelHeight { get; }

        /// <summary>Rows of pixels top to bottom, without padding.</summary>
        internal byte[] Pixels { get; }

        /// <summary>Copies rows of pixels top to bottom, one byte per pixel for Gray8.</summary>
        public static SoftwareBitmap CreateCopyFromBuffer(IBuffer source, BitmapPixelFormat format, int width, int height)
        {
            var pixels = source.ToArray();
            if (pixels.Length < width * height)
            {
                throw new ArgumentException($"{pixels.Length} bytes do not hold {width}x{height} {format} pixels.", nameof(source));
            }
            return new SoftwareBitmap(format, width, height, pixels);
        }

        public void Dispose()
        {
        }
    }
}
