/*
 * Checks WindowsImageTextDetector on text drawn with OpenCV. Two words on two lines come back as
 * two items, each with its read text, the text after the replacement map and a box around the
 * word; a 16-bit copy of the drawing must read the same. A PredictTask wrapping the detector is
 * also saved as a runtime file, loaded, initialized on the cpu device and run on one word.
 */
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Output;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Python;

public class WindowsImageTextDetectorTests
{
    [Fact]
    public void TwoWordsOnTwoLinesGiveTwoItemsWithTextAndBox()
    {
        using var mat = new Mat(300, 600, MatType.CV_8UC3, Scalar.All(255));
        Cv2.PutText(mat, "HELLO", new Point(40, 110), HersheyFonts.HersheySimplex, 3, Scalar.All(0), 6);
        Cv2.PutText(mat, "WORLD", new Point(40, 240), HersheyFonts.HersheySimplex, 3, Scalar.All(0), 6);
        using var image = new OpenCvImage(mat.ToBytes(".png"));
        // The map turns every O into 0 in Text, while OriginalText keeps the characters as read.
        using var detector = new WindowsImageTextDetector("en", new Dictionary<string, string> { ["O"] = "0" });
        // Load is called before Predict, here with an empty path.
        detector.Load("");

        var items = ((IImageTextDetectorOutput)detector.Predict([image]).Single()).Items.ToList();

        Assert.Equal(new[] { "HELLO", "WORLD" }, items.Select(i => i.OriginalText));
        Assert.Equal(new[] { "HELL0", "W0RLD" }, items.Select(i => i.Text));
        // Each box holds its word: the baseline at y 110 or 240, letters about 200 wide and 65 high.
        Assert.All(items.Zip(new[] { 110, 240 }), p =>
        {
            var rect = p.First.ROI.Rect;
            Assert.InRange(rect.X, 30, 50);
            Assert.InRange(rect.Bottom, p.Second - 5, p.Second + 5);
            Assert.InRange(rect.Width, 200, 320);
            Assert.InRange(rect.Height, 50, 80);
        });

        // The same drawing saved as a 16-bit image reads the same.
        using var mat16 = new Mat();
        // Scaling by 257 maps 255 to 65535 and 0 to 0, so the 16-bit copy keeps the same black and
        // white.
        mat.ConvertTo(mat16, MatType.CV_16UC3, 257);
        using var image16 = new OpenCvImage(mat16.ToBytes(".png"));
        Assert.Equal(new[] { "HELL0", "W0RLD" }, ((IImageTextDetectorOutput)detector.Predict([image16]).Single()).Items.Select(i => i.Text));
    }

    /// <summary>Resize size 0 is no resize: the warm-up has an image and the boxes keep their size.</summary>
    [Fact]
    public void TextDetectionTaskWithoutResizeWarmsUpAndBoxesTheWordInTheImage()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // The task wraps a new detector under the name "text" for 3-channel images.
            var task = new PredictTask(false, 0, null, false, null, null, null, null, null, new WindowsImageTextDetector("en", new Dictionary<string, string>()), "text", 3);
            var runtimeFile = Path.Combine(dir, "text" + PredictRuntime.Extension);
            // Saving and reloading makes the detector go through the runtime file before
            // Initialize.
            new PredictRuntime { Tasks = [task], Version = PredictRuntime.MinimumVersion, ImageChannelNum = 3 }.Save(dir, runtimeFile);
            using var runtime = PredictRuntime.LoadPredictRuntime(runtimeFile);
            runtime.Initialize(Path.Combine(dir, PredictRuntime.FileName), "cpu");
            using var mat = new Mat(300, 600, MatType.CV_8UC3, Scalar.All(255));
            Cv2.PutText(mat, "HELLO", new Point(40, 110), HersheyFonts.HersheySimplex, 3, Scalar.All(0), 6);
            using var image = new OpenCvImage(mat.ToBytes(".png"));

            // One task output, one region and one word are expected.
            var item = Assert.Single(Assert.IsType<TextDetectionTaskOutput>(Assert.Single(runtime.Predict(image).TaskOutputs)).Regions.Single().Items);

            Assert.Equal("HELLO", item.Text);
            Assert.InRange(item.Rect.X, 30, 50);
            // The box bottom sits near the text baseline at y 110.
            Assert.InRange(item.Rect.Bottom, 105, 115);
        }
        finally
        {
            // The folder is removed even when an assertion fails.
            Directory.Delete(dir, true);
        }
    }
}
