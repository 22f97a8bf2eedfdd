using System.Runtime.InteropServices;

// Stand-in for Beltevio.StApiDotNET's CStStreamBuffer (camera SDK wrapper): one received frame.
namespace Beltevio.StApiDotNET
{
    public class CStStreamBuffer : IStImage, IDisposable
    {
        private IntPtr _data;

        internal CStStreamBuffer(StCamera camera)
        {
            ImageWidth = camera.Width;
            ImageHeight = camera.Height;
            NativePixelFormat = camera.PixelFormat;
            _data = camera.WriteFrame();
        }

        public IStImage GetIStImage() => this;

        public uint ImageWidth { get; }

        public uint ImageHeight { get; }

        /// <summary>
        /// The camera's native format, named as the wrapper names it.
        /// </summary>
        public eStPixelFormatNamingConvention ImagePixelFormat => Module1.StPixelFormatNamingConventionToEStPixelFormatNamingConvention(NativePixelFormat);

        private StApi.EStPixelFormatNamingConvention_t NativePixelFormat { get; }

        public IntPtr GetImageBuffer() => _data;

        public void Dispose()
        {
            Marshal.FreeHGlobal(_data);
            _data = IntPtr.Zero;
        }
    }
}
