/*
 * Tests the rule-base image-processing steps on small drawn images. It covers a chain inside a
 * task, every method under a mask, and exact pixel counts or values for blob filtering,
 * binarization and the look-up steps. Step builds one configured instance per method. The masked
 * theory runs every value of the enum except the first, so a value without a case in Step makes
 * that theory throw.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;
using OpenCvSharp;

namespace Belsarel.VI.Tests.RuleBase;

public class ImageProcessingTests
{
    /// <summary>A colour picture: a gradient, a white bar and a dark disc.</summary>
    private static IImage Picture() => Drawn.Image(64, 48, m =>
    {
        // Each column's value rises with x in all three channels, from (40, 90, 140) to (103, 153,
        // 203), so no channel is flat.
        for (var x = 0; x < 64; x++) Cv2.Line(m, new Point(x, 0), new Point(x, 47), new Scalar(40 + x, 90 + x, 140 + x));
        Cv2.Rectangle(m, new Rect(8, 10, 48, 8), Scalar.All(255), -1);
        // The disc is near-black, (20, 10, 0), so binarizing at half range turns it to 0 while the
        // white bar stays 255.
        Cv2.Circle(m, new Point(40, 34), 8, new Scalar(20, 10, 0), -1);
    }, 3);

    /// <summary>
    /// Any method without a case throws ArgumentOutOfRangeException, which fails the masked theory
    /// for that method.
    /// </summary>
    private static IImageProcessing Step(ImageProcessingMethod method) => method switch
    {
        ImageProcessingMethod.Gaussian => new GaussianImageProcessing(5, 2),
        ImageProcessingMethod.Median => new MedianImageProcessing(5),
        ImageProcessingMethod.Mean => new MeanImageProcessing(5),
        ImageProcessingMethod.Bilateral => new BilateralImageProcessing(9, 75, 75),
        ImageProcessingMethod.Sharpness => new SharpnessImageProcessing(2),
        ImageProcessingMethod.ContrastSmoothing => new ContrastSmoothingImageProcessing(),
        ImageProcessingMethod.Binarization => new BinarizationImageProcessing(0.5, false, false),
        ImageProcessingMethod.BinarizationAdaptive => new BinarizationAdaptiveImageProcessing(AdaptiveThresholdType.Mean, false, 11, 2),
        ImageProcessingMethod.Resize => new ResizeImageProcessing(2, ResizeMode.Area),
        ImageProcessingMethod.Grayscale => new GrayscaleImageProcessing(GrayscaleType.R),
        ImageProcessingMethod.Gamma => new GammaImageProcessing(2),
        ImageProcessingMethod.Sobel => new SobelImageProcessing(1, 0, 3),
        ImageProcessingMethod.Laplacian => new LaplacianImageProcessing(3),
        ImageProcessingMethod.Prewitt => new PrewittImageProcessing(),
        ImageProcessingMethod.Dilate => new DilateImageProcessing(5, KernelShape.Rect),
        ImageProcessingMethod.Erode => new ErodeImageProcessing(5, 3, KernelShape.Cross),
        ImageProcessingMethod.Opening => new OpeningImageProcessing(9, KernelShape.Rect),
        ImageProcessingMethod.Closing => new ClosingImageProcessing(9, KernelShape.Rect),
        ImageProcessingMethod.Blob => new BlobImageProcessing(false, 0, 20, 0, 0, 0, 0, 0, -1),
        ImageProcessingMethod.Fill => new FillImageProcessing(0, -1),
        ImageProcessingMethod.BrightnessAndContrast => new BrightnessAndContrastImageProcessing(-30, 1.5),
        ImageProcessingMethod.ToneCurve => new ToneCurveImageProcessing(new[] { new ToneCurveIOPoint(0, 0), new ToneCurveIOPoint(100, 200), new ToneCurveIOPoint(255, 255) }),
        _ => throw new ArgumentOutOfRangeException(nameof(method)),
    };

    [Fact]
    public void RuleBaseTaskChainReplacesTheRegionWithAFullSizeColourResult()
    {
        var list = new ImageProcessingDataList();
        // The chain runs Gaussian, Resize by 2, Grayscale and Binarization. Despite the resize and
        // the drop to one channel, the task's buffer comes back 64x48 with three channels.
        foreach (var method in new[] { ImageProcessingMethod.Gaussian, ImageProcessingMethod.Resize, ImageProcessingMethod.Grayscale, ImageProcessingMethod.Binarization })
            list.Add(new ImageProcessingData(method, Step(method), 0));
        using var task = new RuleBaseTask(list, null, null, null, "filters", null, null, null);
        using var picture = Picture();
        var outputs = new List<ITaskOutput>();

        var buffer = Assert.Single(task.Process(picture, new[] { Drawn.Frame(picture) }, outputs));

        Assert.Equal((64, 48, 3), (buffer.Image.Width, buffer.Image.Height, buffer.Image.ChannelNum));
        using var pixels = Drawn.Pixels(buffer.Image);
        // At(row, column): (14, 30) lies inside the white bar and comes out white in every
        // channel, while (34, 40) is the disc's centre and comes out black.
        Assert.Equal(new Vec3b(255, 255, 255), pixels.At<Vec3b>(14, 30));
        Assert.Equal(new Vec3b(0, 0, 0), pixels.At<Vec3b>(34, 40));
        // A pure image-processing task still reports one output, a plain TaskOutput of type
        // ImageProcessing.
        Assert.Equal(TaskType.ImageProcessing, Assert.IsType<TaskOutput>(Assert.Single(outputs)).TaskType);
    }

    [Theory]
    [MemberData(nameof(Methods))]
    public void EveryStepKeepsTheMaskedOutPixelsAndRevertsToTheInputShape(ImageProcessingMethod method)
    {
        using var picture = Picture();
        // The white right half, x from 32 to 63, marks the only pixels the assertions allow to
        // change.
        using var mask = Drawn.Image(64, 48, m => Cv2.Rectangle(m, new Rect(32, 0, 32, 48), Scalar.All(255), -1));
        var list = new ImageProcessingDataList();
        list.Add(new ImageProcessingData(method, Step(method), 0));

        using var output = (ImageProcessingOutputData)list.Process(new ImageProcessingInputData(picture, mask));
        // These calls bring the result back to the input's 64x48 size and three channels, so the
        // halves can be compared pixel for pixel.
        output.RevertSize();
        output.RevertChannels();

        Assert.Same(picture, output.InputImage);
        Assert.Equal((64, 48, 3), (output.Image.Width, output.Image.Height, output.Image.ChannelNum));
        using var before = Drawn.Pixels(picture);
        using var after = Drawn.Pixels(output.Image);
        // Norm of two arrays is the L2 distance. Every method must change the masked half at least
        // a little, and every method except Resize must leave the left half exactly as it was.
        Assert.NotEqual(0, Cv2.Norm(before[new Rect(32, 0, 32, 48)], after[new Rect(32, 0, 32, 48)]));
        if (method != ImageProcessingMethod.Resize)
            Assert.Equal(0, Cv2.Norm(before[new Rect(0, 0, 32, 48)], after[new Rect(0, 0, 32, 48)]));
    }

    /// <summary>Bars 6x6, 16x16, 30x10 and 10x30: kept pixels say which survive the limits.</summary>
    [Theory]
    [InlineData(false, 10, 20, 0, 0, 0, 0, 0, -1, 16 * 16)]
    [InlineData(false, 5, -1, 0, 0, 0, 0, 0, -1, 36 + 256 + 300 + 300)]
    [InlineData(true, 0, 0, 20, 40, 5, 12, 0, -1, 300)]
    [InlineData(true, 0, 0, 0, -1, 0, -1, 100, 299, 256)]
    [InlineData(false, 40, -1, 0, 0, 0, 0, 0, -1, 0)]
    public void BlobStepKeepsOnlyBlobsInsideItsSizeAndAreaLimits(bool separately, int minSize, int maxSize, int minX, int maxX, int minY, int maxY, int minArea, int maxArea, int kept)
    {
        // Traces of the data rows: sizes 10 to 20 keep only the 256-pixel square. Max -1 keeps all
        // four, 36+256+300+300. X 20 to 40 with Y 5 to 12 keeps only the 30x10 bar. Area 100 to
        // 299 drops 36 and both 300-pixel bars. Min size 40 keeps nothing.
        using var image = Drawn.Image(120, 60, m =>
        {
            Cv2.Rectangle(m, new Rect(2, 2, 6, 6), Scalar.All(255), -1);
            Cv2.Rectangle(m, new Rect(20, 2, 16, 16), Scalar.All(255), -1);
            Cv2.Rectangle(m, new Rect(50, 2, 30, 10), Scalar.All(255), -1);
            Cv2.Rectangle(m, new Rect(90, 2, 10, 30), Scalar.All(255), -1);
        });

        // Process changes the image in place, and the count below reads that same object.
        new BlobImageProcessing(separately, minSize, maxSize, minX, maxX, minY, maxY, minArea, maxArea).Process(image);

        using var pixels = Drawn.Pixels(image);
        Assert.Equal(kept, Cv2.CountNonZero(pixels));
    }

    /// <summary>Left half 60, right half 180: a fixed threshold (a share of the 0-255 range) cuts where it is told, the automatic one between the levels.</summary>
    [Theory]
    [InlineData(0.4, false, false, 50 * 40)]
    [InlineData(0.8, false, false, 0)]
    [InlineData(0.8, false, true, 50 * 40)]
    [InlineData(0.1, true, true, 50 * 40)]
    [InlineData(0.1, true, false, 0)]
    public void BinarizationUsesItsThresholdUnlessItIsAutomatic(double threshold, bool inverse, bool isAuto, int white)
    {
        // Each half is 50x40, 2000 px. Threshold 0.4 of 255 is 102, so only the 180 half turns
        // white, while 0.8 (204) whitens neither half.
        using var image = Drawn.Image(100, 40, m => { m.SetTo(Scalar.All(60)); m[new Rect(50, 0, 50, 40)].SetTo(Scalar.All(180)); }, 3);

        // The automatic threshold ignores the given share: with 0.8 it still whitens the 180 half,
        // and inverted with 0.1 it whitens the 60 half. A fixed, inverted 0.1 (25.5) leaves
        // everything black.
        new BinarizationImageProcessing(threshold, inverse, isAuto).Process(image);

        using var pixels = Drawn.Pixels(image);
        // Binarization turns the three-channel input into a single channel.
        Assert.Equal(1, image.ChannelNum);
        Assert.Equal(white, Cv2.CountNonZero(pixels));
    }

    /// <summary>A 0..255 ramp through the look-up steps: the values at 0, 128 and 255.</summary>
    [Theory]
    [InlineData("spline", 0, 64, 255)]
    [InlineData("line", 255, 127, 0)]
    [InlineData("brightnessContrast", 0, 156, 255)]
    public void LookUpStepsMapARamp(string step, int at0, int at128, int at255)
    {
        // Pixel x of this 256x1 strip has value x, so the output byte at index v is the step's
        // mapping of v.
        using var ramp = Drawn.Image(256, 1, m => { for (var x = 0; x < 256; x++) m.Set(0, x, (byte)x); });
        // Brightness -100 with contrast 2 gives v*2-100 clamped to 0..255, so 0→0, 128→156 and
        // 255→255. The two-point curve gives 255-v, the three-point curve passes through (128,
        // 64).
        IImageProcessing processing = step switch
        {
            "spline" => new ToneCurveImageProcessing(new[] { new ToneCurveIOPoint(0, 0), new ToneCurveIOPoint(128, 64), new ToneCurveIOPoint(255, 255) }),
            "line" => new ToneCurveImageProcessing(new[] { new ToneCurveIOPoint(0, 255), new ToneCurveIOPoint(255, 0) }),
            _ => new BrightnessAndContrastImageProcessing(-100, 2),
        };

        processing.Process(ramp);

        // The image has one channel and one row, so the byte index equals x.
        var values = ramp.ToDataBytes();
        Assert.Equal((at0, at128, at255), (values[0], values[128], values[255]));
    }

    /// <summary>
    /// Skip(1) leaves out the enum's first value, and each remaining value becomes one theory case.
    /// </summary>
    public static TheoryData<ImageProcessingMethod> Methods => new(Enum.GetValues<ImageProcessingMethod>().Skip(1));
}
