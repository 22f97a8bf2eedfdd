/*
 * Checks the folder device with both after-capture actions. It captures three PNGs, written out of
 * name order, and checks they arrive in file-name order. Capture must give null once the folder is
 * empty, and the folder must end with no files at its top level, with archived files kept under an
 * Archive subfolder.
 */
using Belsarel.VI.Core.Imaging;
using Belsarel.VI.Core.Imaging.FileSystem;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Imaging;

public class FolderImagingDeviceTests
{
    [Theory]
    [InlineData(ActionAfterCapture.Archive)]
    [InlineData(ActionAfterCapture.Delete)]
    public void CapturesTheFolderInPathOrderAndArchivesOrDeletesEach(ActionAfterCapture action)
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // widths tell the images apart; written out of name order
            foreach (var (name, width) in new[] { ("c", 20), ("a", 30), ("b", 10) })
            {
                using var mat = new Mat(8, width, MatType.CV_8UC3, Scalar.All(0));
                Cv2.Circle(mat, new Point(4, 4), 3, Scalar.White, -1);
                Cv2.ImWrite(Path.Combine(dir, name + ".png"), mat);
            }
            // The 100 ms timeout bounds the wait of the final Capture, which finds nothing.
            using var device = new FolderImagingDevice(new FolderImagingDeviceConfig { SourcePath = dir, ActionAfterCapture = action, Timeout = 100 });

            device.StartCapturing();
            var widths = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                using var image = device.Capture();
                widths.Add(image.Width);
            }

            // a, b and c in name order give widths 30, 10 and 20.
            Assert.Equal(new[] { 30, 10, 20 }, widths);
            Assert.Null(device.Capture());
            Assert.Empty(Directory.GetFiles(dir));
            var archived = Directory.Exists(Path.Combine(dir, "Archive"))
                ? Directory.GetFiles(Path.Combine(dir, "Archive"), "*", SearchOption.AllDirectories).Select(Path.GetFileName).Order()
                : Enumerable.Empty<string>();
            // Only archiving keeps copies, under Archive; deleting leaves no files behind.
            Assert.Equal(action == ActionAfterCapture.Archive ? new[] { "a.png", "b.png", "c.png" } : new string[0], archived);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
