/*
 * Checks ImageUtils header reading and validation against files that OpenCvSharp writes into a
 * temporary folder, which Dispose deletes. One test writes a 40x30 colour image in five formats
 * and gray PGMs at two depths, then truncates files so validation fails. The other inserts an EXIF
 * orientation block into a JPEG and expects width and height to be swapped.
 */
using Belsarel.VI.App.Common.Utility;
using OpenCvSharp;

namespace Belsarel.VI.Tests.AppCommon;

public class ImageHeaderTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder.
    /// </summary>
    private readonly string _Dir = Directory.CreateTempSubdirectory("vi002-img").FullName;

    public void Dispose() => Directory.Delete(_Dir, true);

    [Fact]
    public void HeadersGiveSizeChannelsAndDepth()
    {
        // Mat takes rows first, so this image is 30 high and 40 wide, matching the (40, 30, ...)
        // tuple asserted in the loop.
        using var color = new Mat(30, 40, MatType.CV_8UC3, new Scalar(10, 120, 200));
        foreach (var ext in new[] { ".png", ".bmp", ".tif", ".jpg", ".ppm" })
        {
            var path = Path.Combine(_Dir, "color" + ext);
            Cv2.ImWrite(path, color);
            var info = ImageUtils.ReadInformation(path);
            Assert.Equal((40, 30, 3, true), (info.Width, info.Height, info.Channels, info.IsColor));
            Assert.True(ImageUtils.Validation(path), ext);
        }

        // An 8-bit PGM (maxval 255) is 8 bits deep, a 16-bit one 16; small binary files validate.
        using var gray = new Mat(8, 8, MatType.CV_8UC1, Scalar.All(7));
        using var gray16 = new Mat(8, 8, MatType.CV_16UC1, Scalar.All(700));
        var pgm = Path.Combine(_Dir, "gray.pgm");
        var pgm16 = Path.Combine(_Dir, "gray16.pgm");
        Cv2.ImWrite(pgm, gray);
        Cv2.ImWrite(pgm16, gray16);
        Assert.Equal((8, 1), (ImageUtils.ReadInformation(pgm).BitDepth, ImageUtils.ReadInformation(pgm).Channels));
        Assert.Equal(16, ImageUtils.ReadInformation(pgm16).BitDepth);
        Assert.True(ImageUtils.Validation(pgm));
        // Dropping the last 10 of the 64 pixel bytes leaves the header intact but the data short,
        // which Validation must reject.
        File.WriteAllBytes(pgm, File.ReadAllBytes(pgm)[..^10]);
        Assert.False(ImageUtils.Validation(pgm));
        // A cut BMP is shorter than the file size its header declares.
        var bmp = Path.Combine(_Dir, "color.bmp");
        File.WriteAllBytes(bmp, File.ReadAllBytes(bmp)[..^100]);
        Assert.False(ImageUtils.Validation(bmp));
    }

    [Fact]
    public void JpegExifOrientationOfShortTypeSwapsWidthAndHeight()
    {
        using var image = new Mat(30, 40, MatType.CV_8UC3, Scalar.All(90));
        Cv2.ImEncode(".jpg", image, out var jpeg);
        // APP1 "Exif" segment with one big-endian IFD entry: Orientation (0x0112), SHORT, 1 value, 6 (Rotate90).
        byte[] exif = [0xFF, 0xE1, 0x00, 0x22, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
            (byte)'M', (byte)'M', 0x00, 0x2A, 0, 0, 0, 8, 0x00, 0x01,
            0x01, 0x12, 0x00, 0x03, 0, 0, 0, 1, 0x00, 0x06, 0, 0, 0, 0, 0, 0];
        var path = Path.Combine(_Dir, "rotated.jpg");
        // The EXIF segment goes right after the JPEG's two-byte start-of-image marker, ahead of
        // the encoder's own segments.
        File.WriteAllBytes(path, [.. jpeg[..2], .. exif, .. jpeg[2..]]);

        var info = ImageUtils.ReadInformation(path);

        Assert.Equal(ExifOrientation.Rotate90, info.Orientation);
        // With Rotate90 the reported size is the encoded 40x30 turned on its side, so 30 wide and
        // 40 high.
        Assert.Equal((30, 40), (info.Width, info.Height));
    }
}
