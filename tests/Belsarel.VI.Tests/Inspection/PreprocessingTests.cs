/*
 * Runs the Preprocessor's crop and mask kinds over one synthetic image and its score map.
 * Preprocess wraps the original in a root buffer covering the whole image, carrying a parent
 * output and optional mask, and returns the buffers the Preprocessor makes from it. The tests
 * check the crop boxes and sizes, the pixels each mask paints, that a failing mask leaves the
 * caller's buffer untouched, and that a predict task releases its fixed mask on Dispose.
 */
using System.Drawing;
using Size = System.Drawing.Size;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Inspection;

public class PreprocessingTests
{
    /// <summary>
    /// A 200x120 grey image (or score map) with the squares (20,30,40x40) and (120,50,30x30).
    /// </summary>
    private static IImage Draw(int background, int square)
    {
        using var mat = new Mat(120, 200, MatType.CV_8UC1, Scalar.All(background));
        Cv2.Rectangle(mat, new Rect(20, 30, 40, 40), Scalar.All(square), -1);
        Cv2.Rectangle(mat, new Rect(120, 50, 30, 30), Scalar.All(square), -1);
        return new OpenCvImage(mat.ImEncode(".png"));
    }

    /// <summary>
    /// Indexes the raw bytes as single-channel, one byte per pixel, row by row.
    /// </summary>
    private static byte At(IImage image, int x, int y) => image.ToDataBytes()[y * image.Width + x];

    private static List<ProcessingImageBuffer> Preprocess(IImage original, IMaskProcessor mask, ICropProcessor crop, IImageProcessingOutput parentOutput, IImage parentMask = null)
    {
        var root = new ProcessingImageBuffer(original, false)
        {
            BoundingBox = new BoundingBox { Rect = new Rectangle(0, 0, original.Width, original.Height) },
            Output = parentOutput,
            MaskImage = parentMask,
            IsMasked = parentMask != null,
        };
        return new Preprocessor(mask, crop).PreprocessImage(original, [root]);
    }

    [Theory]
    [InlineData("none", "0,0,200,120")]
    [InlineData("fixed", "10,20,60,50;110,40,50,50")]
    [InlineData("segmentedRect", "30,40,20,20;125,55,20,20")]
    [InlineData("segmentedAutoRect", "20,30,40,40")]
    [InlineData("contourFixedRect", "110,40,20,20;10,20,20,20")]
    [InlineData("classified", "50,30,100,60")]
    [InlineData("aligned", "65,40,50,40")]
    [InlineData("comparison", "0,0,200,120")]
    public void EachCropKindCutsTheRegionsItsSettingsDescribe(string kind, string expected)
    {
        // Original: grey 60 with squares at 200. Score map: 0 with squares at 255, so a 0.5
        // threshold selects exactly the squares.
        using var original = Draw(60, 200);
        using var scoreMap = Draw(0, 255);
        var segmented = new ImageSegmenterOutput { ScoreMaps = new Dictionary<string, IImage> { ["defect"] = scoreMap } };
        var contours = new ContourList();
        // One contour per square, in the order CreateContours returns them.
        foreach (var contour in scoreMap.CreateContours()) contours.Add(contour);
        (ICropProcessor Crop, IImageProcessingOutput Output) setup = kind switch
        {
            "none" => (new CropNoneProcessor(false), null),
            "fixed" => (new CropFixedRectProcessor(false) { BoundingBoxes = new List<IBoundingBox> { new BoundingBox { Rect = new Rectangle(10, 20, 60, 50) }, new BoundingBox { Rect = new Rectangle(110, 40, 50, 50) } } }, null),
            "segmentedRect" => (new CropSegmentedRectProcessor(false) { ClassName = "defect", Threshold = 0.5, Size = new Size(20, 20) }, segmented),
            // The smaller square (area 900) is dropped by the minimum area.
            "segmentedAutoRect" => (new CropSegmentedAutoRectProcessor(false) { ClassName = "defect", Threshold = 0.5, MinArea = 1000 }, segmented),
            // One contour point per square (its first, top-left one) is the centre of a 20x20 crop.
            "contourFixedRect" => (new CropContourFixedRectProcessor(false) { ClassName = "defect", Size = new Size(20, 20), Steps = 10000 }, new ShapeExtractionOutputData(original, contours)),
            "classified" => (new CropClassifiedRectProcessor(false) { ClassNames = ["good"], SpecifySize = true, Size = new Size(100, 60) }, new ImageClassifierOutput { Scores = new Dictionary<string, double> { ["good"] = 0.8, ["bad"] = 0.2 } }),
            "aligned" => (new CropAlignedRectProcessor(false) { MinAngle = 0, MaxAngle = 10, SpecifySize = true, Size = new Size(50, 40) }, new AlignmentOutputData(original, new BoundingBox { Rect = new Rectangle(40, 20, 100, 80), Angle = 5 }, [])),
            _ => (new CropComparisonRectProcessor(false), new ROIComparisonOutputData(new ComparisonBoundingBox(new BoundingBox { Rect = new Rectangle(0, 0, 200, 120) }))),
        };

        // With no mask, only the crop decides the buffers.
        var buffers = Preprocess(original, null, setup.Crop, setup.Output);

        // Square centres (40,50) and (135,65) give the 20x20 crops at (30,40) and (125,55). The
        // classified 100x60 centred in 200x120 starts at (50,30). The aligned box's centre (90,60)
        // gives a 50x40 crop at (65,40).
        Assert.Equal(expected, string.Join(";", buffers.Select(b => $"{b.BoundingBox.X},{b.BoundingBox.Y},{b.BoundingBox.Width},{b.BoundingBox.Height}")));
        // Each buffer's image is cut to exactly its box.
        Assert.All(buffers, b => Assert.Equal((b.BoundingBox.Width, b.BoundingBox.Height), (b.Image.Width, b.Image.Height)));
        // Pixel (15,15) of the first crop is (25,35) in the original, inside the first square.
        if (kind == "fixed") Assert.Equal(200, At(buffers[0].Image, 15, 15));
    }

    [Theory]
    // Sample pixels: (21,31) just inside the first square's corner, (5,5) background, (130,60) in the second square.
    [InlineData("fixed", 0, false, 200, 60, 0)]
    [InlineData("segmented", 0, false, 200, 0, 200)]
    [InlineData("segmented", 0, true, 0, 60, 0)]
    [InlineData("segmented", -3, false, 0, 0, 200)]
    [InlineData("segmented", -1000, false, 0, 0, 0)]
    [InlineData("inheritance", 0, false, 200, 60, 255)]
    public void EachMaskKindPaintsWhatItsSettingsLeaveOut(string kind, int morphologySize, bool inverse, int corner, int background, int second)
    {
        using var original = Draw(60, 200);
        using var scoreMap = Draw(0, 255);
        // White left half, black right half; written to a file for the fixed mask and loaded as
        // the parent mask for inheritance.
        using var leftHalf = new Mat(120, 200, MatType.CV_8UC1, Scalar.All(0));
        Cv2.Rectangle(leftHalf, new Rect(0, 0, 100, 120), Scalar.All(255), -1);
        var maskFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        Cv2.ImWrite(maskFile, leftHalf);
        try
        {
            using var parentMask = new OpenCvImage(maskFile);
            IMaskProcessor mask = kind switch
            {
                "fixed" => new MaskFixedProcessor(maskFile, false) { MaskColor = MaskColor.Black },
                "segmented" => new MaskSegmentedProcessor(false) { ClassName = "defect", Threshold = 0.5, IsInverse = inverse, MorphologySize = morphologySize, MaskColor = MaskColor.Black },
                _ => new MaskInheritanceProcessor { MaskColor = MaskColor.White },
            };
            var output = new ImageSegmenterOutput { ScoreMaps = new Dictionary<string, IImage> { ["defect"] = scoreMap } };

            // Only the inheritance case passes the left-half image in as the parent's mask.
            var buffer = Assert.Single(Preprocess(original, mask, null, output, kind == "inheritance" ? parentMask : null));

            Assert.True(buffer.IsMasked);
            // Fixed paints the black right half black, so the second square becomes 0. Segmented
            // keeps the squares, or with inverse the background. Size -3 shrinks the squares
            // enough to lose the corner pixel, and -1000 loses them entirely. Inheritance paints
            // the parent's masked right half white.
            Assert.Equal((corner, background, second), ((int)At(buffer.Image, 21, 31), (int)At(buffer.Image, 5, 5), (int)At(buffer.Image, 130, 60)));
            // The mask keeps (255) exactly the pixels left unpainted.
            Assert.Equal(At(buffer.Image, 5, 5) == 60 ? 255 : 0, At(buffer.MaskImage, 5, 5));
        }
        finally
        {
            File.Delete(maskFile);
        }
    }

    [Fact]
    public void AFailedMaskLeavesTheCallersBufferWhole()
    {
        using var original = Draw(60, 200);
        using var scoreMap = Draw(0, 255);
        var output = new ImageSegmenterOutput { ScoreMaps = new Dictionary<string, IImage> { ["other"] = scoreMap } };
        // The parent's output only has an "other" class.
        var root = new ProcessingImageBuffer(original, false) { BoundingBox = new BoundingBox { Rect = new Rectangle(0, 0, 200, 120) }, Output = output };

        // The parent's output has no score map for the mask's class.
        Assert.Throws<KeyNotFoundException>(() => new Preprocessor(new MaskSegmentedProcessor(false) { ClassName = "defect" }, null).PreprocessImage(original, [root]));

        // After the exception the caller's root still holds its original output.
        Assert.Same(output, root.Output);
        // The score map is not painted over either.
        Assert.Equal(255, At(scoreMap, 21, 31));
    }

    [Fact]
    public void PredictTaskReleasesItsFixedMaskWhenDisposed()
    {
        var maskFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        using (var white = new Mat(20, 20, MatType.CV_8UC1, Scalar.All(255))) Cv2.ImWrite(maskFile, white);
        try
        {
            // The mask processor gets no file; the task is handed the mask file path separately,
            // and the check below shows the processor holding the loaded image.
            var task = new PredictTask(false, null, null, false, null, null, new MaskFixedProcessor(null, false), null, maskFile, null, "predict", null);
            var mask = Assert.IsType<MaskFixedProcessor>(task.MaskProcessor);
            Assert.NotNull(mask.MaskFixedImage);

            task.Dispose();

            // Dispose clears the processor's image and the task's reference to the processor.
            Assert.Null(mask.MaskFixedImage);
            Assert.Null(task.MaskProcessor);
        }
        finally
        {
            File.Delete(maskFile);
        }
    }
}
