/*
 * Exercises the OpenCV-backed image type on small synthetic images drawn with OpenCvSharp. The
 * operations covered are contour and blob measurement with filtering, automatic thresholding and
 * histogram scoring, rotation with bounding-box mapping, keystone correction, feature matching,
 * byte and pointer round trips, and the comparison and logical operator enums. Each test draws its
 * input through Draw, which encodes to PNG so the image under test is built from bytes, as it
 * would be from a file.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using OpenCvSharp;
using DRectangle = System.Drawing.Rectangle;
using AKAZEDescriptorType = Belsarel.VI.Core.Data.AKAZEDescriptorType;
using KAZEDiffusivityType = Belsarel.VI.Core.Data.KAZEDiffusivityType;
using ORBScoreType = Belsarel.VI.Core.Data.ORBScoreType;

namespace Belsarel.VI.Tests.Core;

public class DataImageTests
{
    /// <summary>Draws on a black 8-bit image and hands it over as PNG bytes.</summary>
    private static OpenCvImage Draw(int width, int height, Action<Mat> draw, int channels = 1)
    {
        // Every pixel starts at 0, so anything drawn with 255 is the only foreground.
        using var mat = new Mat(height, width, MatType.CV_8UC(channels), Scalar.All(0));
        draw(mat);
        return new OpenCvImage(mat.ToBytes(".png"));
    }

    [Fact]
    public void FilledCircleContourHasCircleAreaAndCircularity()
    {
        // Radius 40 gives a true area of pi times 1600, about 5027 pixels; a pixel contour only
        // approximates it, hence the 5% band below.
        using var image = Draw(200, 200, m => Cv2.Circle(m, new Point(100, 100), 40, Scalar.All(255), -1));
        var contours = new ContourList();
        foreach (var contour in image.CreateContours(true)) contours.Add(contour);

        contours.CalculateArea(true);
        contours.CalculateCircularity();
        // A filled circle's circularity lies inside 0.85..1.0, so the one contour stays in and
        // yields one blob.
        contours.CheckCircularity(0.85, 1.0, false);

        Assert.InRange(contours.Contours.Single().Area.Value, Math.PI * 1600 * 0.95, Math.PI * 1600 * 1.05);
        Assert.Single(contours.ToBlobList());
        // Area 5027 is outside 0..1000, so this second filter removes the same contour and the
        // blob list becomes empty.
        contours.CheckArea(0, 1000, false);
        Assert.Empty(contours.ToBlobList());
    }

    [Fact]
    public void ThreeSquaresGiveThreeBlobsAndTheAreaFilterKeepsTheLargeOnes()
    {
        using var image = Draw(200, 100, m =>
        {
            // Areas 400, 900 and 100.
            Cv2.Rectangle(m, new Rect(10, 10, 20, 20), Scalar.All(255), -1);
            Cv2.Rectangle(m, new Rect(60, 10, 30, 30), Scalar.All(255), -1);
            Cv2.Rectangle(m, new Rect(120, 10, 10, 10), Scalar.All(255), -1);
        });

        var blobs = new BlobList(image.GetConnectedComponetBlobs());
        Assert.Equal(3, blobs.Blobs.Count);

        // The 150..1000 range keeps the 400 and 900 squares and drops the 100 one.
        blobs.CheckArea(150, 1000);
        using var kept = image.GetBlobsImage(blobs.Blobs);
        // Sorted by X because the test does not rely on the order in which blobs are listed.
        Assert.Equal(new[] { new DRectangle(10, 10, 20, 20), new DRectangle(60, 10, 30, 30) }, blobs.ToRectangles().OrderBy(r => r.X));
        // 400 + 900 lit pixels shows GetBlobsImage drew only the kept blobs, with the dropped
        // square absent.
        Assert.Equal(400 + 900, Cv2.CountNonZero(Mat.FromPixelData(kept.Height, kept.Width, MatType.CV_8UC1, kept.Data)));
    }

    [Fact]
    public void OtsuAndHistogramSplitATwoLevelImageBetweenItsLevels()
    {
        using var image = Draw(100, 50, m =>
        {
            // Left half at 60, right half at 180: two levels, so any threshold between them splits
            // the image exactly in half.
            m.SetTo(Scalar.All(60));
            Cv2.Rectangle(m, new Rect(50, 0, 50, 50), Scalar.All(180), -1);
        });

        using var binary = image.CreateThresholdedImageAuto(false);

        var data = binary.ToDataBytes();
        // Indexes are y * width + x: pixel (20,10) on the dark side must become 0 and pixel
        // (70,10) on the bright side 255.
        Assert.Equal(0, data[10 * 100 + 20]);
        Assert.Equal(255, data[10 * 100 + 70]);
        Assert.Equal(50 * 50, data.Count(b => b == 255));
        var histogram = new GrayscaleHistogram(image, null).HistogramDictionary[HistogramColorType.Grayscale];
        // Half the pixels, all the 60s, lie in the lower half of the grey range, and the score
        // comes out at 50.
        Assert.Equal(50.0, new HistogramRange(0.0, 0.5, false, 40).CalcScore(histogram), 3);
    }

    [Fact]
    public void RotatedImageTakesTheRotatedSizeAndBoxesMapBackAndForth()
    {
        using var image = Draw(100, 50, m => m.SetTo(Scalar.All(200)));
        // A box covering the whole 100x50 image, turned by 90 degrees.
        var box = new BoundingBox { Rect = new DRectangle(0, 0, 100, 50), Angle = 90 };

        using var rotated = image.CreateRotatedImage(box, false);

        // Turning by 90 swaps width and height to 50x100; the one-pixel slack allows for rounding
        // of the rotated size.
        Assert.InRange(rotated.Width, 50, 51);
        Assert.InRange(rotated.Height, 100, 101);
        var inner = new DRectangle(10, 5, 30, 20);
        // Mapping a rectangle into the rotated frame and projecting it back must give the same
        // rectangle exactly.
        Assert.Equal(inner, box.ProjectBoundingBox(box.CreateRotationRectangleBoundingBox(inner)).Rect);
    }

    [Fact]
    public void KeystoneCorrectionStraightensADrawnQuadrilateral()
    {
        // Four corners of a tilted, uneven quadrilateral inside the 300x300 frame.
        var corners = new[] { new Point(50, 40), new Point(250, 60), new Point(240, 250), new Point(60, 230) };
        using var image = Draw(300, 300, m => Cv2.FillConvexPoly(m, corners, Scalar.All(255)));
        using var binary = image.CreateThresholdedImage(0.5);

        // CorrectTrapezoid changes the image itself. Once the white quadrilateral is warped to
        // fill the frame, the average rises above 245 while the size stays 300x300.
        image.CorrectTrapezoid(binary);

        Assert.Equal((300, 300), (image.Width, image.Height));
        Assert.True(image.ToDataBytes().Average(b => b) > 245);
    }

    [Theory]
    [InlineData("AKAZE")]
    [InlineData("ORB")]
    [InlineData("SIFT")]
    public void FeatureMatchingFindsTheShiftOfACopy(string method)
    {
        // The fixed seed makes the 60 random rectangles the same on every run, so the expected
        // shift is reproducible.
        var random = new Random(1);
        using var template = Draw(240, 200, m =>
        {
            for (var i = 0; i < 60; i++)
                Cv2.Rectangle(m, new Rect(random.Next(10, 200), random.Next(10, 160), random.Next(5, 30), random.Next(5, 30)), Scalar.All(random.Next(60, 256)), -1);
        });
        using var shifted = OpenCvImage.CreateZeroedImage(new System.Drawing.Size(240, 200), 1);
        // The copy is pasted at (15,10) onto a black canvas of the same size, so its right and
        // bottom strips fall off the canvas.
        shifted.PasteImage(template, 15, 10);

        IFeatureDescriptor Describe(IImage i) => method switch
        {
            "AKAZE" => i.CreateAKAZEFeatureDescriptor(null, null, AKAZEDescriptorType.Mldb, 0, 3, 0.001f, 4, 4, KAZEDiffusivityType.PmG2),
            "ORB" => i.CreateORBFeatureDescriptor(null, null, 500, 1.2f, 8, 31, 0, 2, ORBScoreType.Harris, 31, 20),
            _ => i.CreateSIFTFeatureDescriptor(null, null, 0, 3, 0.04, 10, 1.6),
        };
        using var templateDescriptor = Describe(template);
        using var targetDescriptor = Describe(shifted);

        // The result must recover the paste offset within two pixels and an angle near zero.
        var match = templateDescriptor.Matching(targetDescriptor, false, 50);

        Assert.InRange(match.X, 13, 17);
        Assert.InRange(match.Y, 8, 12);
        Assert.InRange(match.Angle, -1, 1);
        Assert.NotEmpty(targetDescriptor.MatchPoints);
    }

    [Fact]
    public void PngBytesAndRawPixelsRoundTrip()
    {
        using var image = Draw(64, 48, m => Cv2.Line(m, new Point(0, 0), new Point(63, 47), new Scalar(10, 120, 250), 3), 3);

        // The format is passed without a leading dot here, unlike in Draw.
        using var decoded = new OpenCvImage(image.ToBytes("png"));
        var pixels = image.ToDataBytes();
        // The array is pinned so its address stays fixed while the pointer constructor reads it.
        var handle = System.Runtime.InteropServices.GCHandle.Alloc(pixels, System.Runtime.InteropServices.GCHandleType.Pinned);
        OpenCvImage copied;
        try { copied = new OpenCvImage(handle.AddrOfPinnedObject(), 3, 48, 64, 8); }
        finally { handle.Free(); }

        Assert.Equal(pixels, decoded.ToDataBytes());
        // This check runs after the handle is freed, so it relies on the constructor having copied
        // the pixels.
        Assert.Equal(pixels, copied.ToDataBytes());
        copied.Dispose();
    }

    [Theory]
    [InlineData(ComparisonSizeLimitedOperator.GreatEqual, 3, 3, true)]
    [InlineData(ComparisonSizeLimitedOperator.Greater, 3, 3, false)]
    [InlineData(ComparisonSizeLimitedOperator.LessEqual, 2, 3, true)]
    [InlineData(ComparisonSizeLimitedOperator.NotEqual, 2, 3, true)]
    public void OperatorsCompareLeftWithRight(ComparisonSizeLimitedOperator op, double left, double right, bool expected)
    {
        Assert.Equal(expected, op.Evaluate(left, right));
        // Undefined yields true for (false, true) while And yields false.
        Assert.True(LogicalOperator.Undefined.Evaluate(false, true));
        Assert.False(LogicalOperator.And.Evaluate(false, true));
    }
}
