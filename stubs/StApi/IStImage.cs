// Stand-in for Beltevio.StApiDotNET's IStImage (camera SDK wrapper): the image held by a stream buffer.
namespace Beltevio.StApiDotNET
{
    public interface IStImage
    {
        uint ImageWidth { get; }

        uint ImageHeight { get; }

        eStPixelFormatNamingConvention ImagePixelFormat { get; }

        /// <summary>
        /// The pixels, rows without padding; valid while the stream buffer is not disposed.
        /// </summary>
        IntPtr GetImageBuffer();
    }
}
