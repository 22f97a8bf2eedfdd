using System.Runtime.InteropServices;

// Stand-in for the Omron Sentech cameras that StApi reaches: their identity, settings and the frames they send,
// computed from those settings.
namespace Beltevio.StApiDotNET
{
    internal class StCamera : IStDeviceInfo
    {
        /// <summary>
        /// The cameras the simulated transport layer holds: a monochrome and a colour one.
        /// </summary>
        internal static readonly StCamera[] All =
        {
            new StCamera("STC-MONO(1)", 64, 48, StApi.EStPixelFormatNamingConvention_t.StPFNC_Mono8),
            new StCamera("STC-COLOR(2)", 80, 60, StApi.EStPixelFormatNamingConvention_t.StPFNC_BGR8),
        };

        private bool _isOpened;
        private uint _frameCount;

        private StCamera(string displayName, uint width, uint height, StApi.EStPixelFormatNamingConvention_t pixelFormat)
        {
            DisplayName = displayName;
            Width = width;
            Height = height;
            PixelFormat = pixelFormat;
        }

        public string DisplayName { get; }

        internal uint Width { get; }

        internal uint Height { get; }

        internal StApi.EStPixelFormatNamingConvention_t PixelFormat { get; }

        internal bool IsAcquiring { get; set; }

        internal bool TryOpen()
        {
            lock (this)
                return !_isOpened && (_isOpened = true);
        }

        internal void Close()
        {
            lock (this)
                _isOpened = false;
        }

        /// <summary>
        /// One frame in native memory (freed by the caller with FreeHGlobal): a gradient over x and y, shifted per
        /// channel and moving by one with each frame. Bytes per pixel come from the format's bit count (bits 16–23).
        /// </summary>
        internal unsafe IntPtr WriteFrame()
        {
            int channels = (((int)PixelFormat >> 16) & 0xFF) / 8;
            long size = Width * Height * channels;
            var data = Marshal.AllocHGlobal((IntPtr)size);
            uint frame = _frameCount++;
            for (long i = 0; i < size; i++)
            {
                long pixel = i / channels;
                ((byte*)data)[i] = (byte)(pixel % Width + pixel / Width + 64 * (i % channels) + frame);
            }
            return data;
        }
    }
}
