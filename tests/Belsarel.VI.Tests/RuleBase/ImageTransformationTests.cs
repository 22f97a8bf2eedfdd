/*
 * Tests for the rule-based image transformations: a rotation run through RuleBaseTask, keystone
 * correction with each way of finding corners, the refusal of corners outside the region, and
 * polar unrolling of a disc. The picture in each test stands for Region of a larger image.
 * Coordinates given to a transformation are therefore shifted by Region's origin, while the pixel
 * checks use picture coordinates.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;
using OpenCvSharp;

namespace Belsarel.VI.Tests.RuleBase;

public class ImageTransformationTests
{
    /// <summary>The region the pictures below stand for, in the original image.</summary>
    private static readonly BoundingBox Region = new() { Rect = new System.Drawing.Rectangle(100, 50, 200, 160) };

    [Fact]
    public void RuleBaseTaskReplacesTheRegionWithTheRotatedPicture()
    {
        var list = new ImageTransformationDataList();
        list.Add(new ImageTransformationData(ImageTransformationMethod.Rotation, new RotationImageTransformation(90), 0));
        using var task = new RuleBaseTask(list, null, null, null, "turn", null, null, null);
        using var picture = Drawn.Image(80, 80, m => Cv2.Rectangle(m, new Rect(5, 35, 20, 10), Scalar.All(255), -1));
        var outputs = new List<ITaskOutput>();

        // The task returns one buffer per input frame, so a single frame covering the whole
        // picture gives exactly one.
        var buffer = Assert.Single(task.Process(picture, new[] { Drawn.Frame(picture) }, outputs));

        using var pixels = Drawn.Pixels(buffer.Image);
        Assert.Equal((80, 80), (buffer.Image.Width, buffer.Image.Height));
        // At reads row, then column. After a counterclockwise quarter turn about the centre, the
        // bar at columns 5–24, rows 35–44 lands at columns 35–44, rows 55–74. Row 65, column 40
        // must then be white, and row 40, column 15, which was inside the old bar, must be black.
        Assert.Equal(255, pixels.At<byte>(65, 40));
        Assert.Equal(0, pixels.At<byte>(40, 15));
        Assert.Equal(TaskType.ImageTransformation, Assert.IsType<TaskOutput>(Assert.Single(outputs)).TaskType);
    }

    /// <summary>A white quadrilateral on black fills the whole picture once straightened, whichever way its corners are found.</summary>
    [Theory]
    [InlineData(KeystoneCorrectionInputType.Points, false)]
    [InlineData(KeystoneCorrectionInputType.BinarizeImage, false)]
    [InlineData(KeystoneCorrectionInputType.BinarizeImage, true)]
    [InlineData(KeystoneCorrectionInputType.Mask, false)]
    public void KeystoneCorrectionStretchesTheQuadrilateralOverThePicture(KeystoneCorrectionInputType inputType, bool isAuto)
    {
        var corners = new[] { new Point(30, 20), new Point(170, 35), new Point(180, 140), new Point(20, 130) };
        using var picture = Drawn.Image(200, 160, m => { m.SetTo(Scalar.All(20)); Cv2.FillConvexPoly(m, corners, Scalar.All(230)); });
        using var mask = Drawn.Image(200, 160, m => Cv2.FillConvexPoly(m, corners, Scalar.All(255)));
        // The transformation takes corners in original-image coordinates, so each drawn corner is
        // moved by Region's origin; for example, (30, 20) becomes (130, 70).
        var points = corners.Select(p => new PointD(p.X + Region.X, p.Y + Region.Y)).ToList();

        new KeystoneCorrectionImageTransformation(inputType, points, 0.5, false, isAuto).Process(picture, Region, mask);

        using var pixels = Drawn.Pixels(picture);
        // The background is 20 and the quadrilateral is 230, so a mean of at least 220 means the
        // quadrilateral now covers nearly every pixel, with a little room left for blending at the
        // edges.
        Assert.InRange(Cv2.Mean(pixels).Val0, 220, 230);
    }

    [Fact]
    public void KeystonePointsOutsideTheRegionAreRefused()
    {
        using var picture = Drawn.Image(200, 160, m => m.SetTo(Scalar.All(100)));
        // The corner (0, 0) lies left of and above Region, which starts at (100, 50), while the
        // other three corners fall inside it.
        var points = new List<PointD> { new(0, 0), new(150, 60), new(150, 150), new(110, 150) };

        Assert.Throws<BelsarelException>(() => new KeystoneCorrectionImageTransformation(KeystoneCorrectionInputType.Points, points, 0.5, false, false).Process(picture, Region));
    }

    /// <summary>A disc (r 40) unrolled about its centre: inside the disc radius each row is white, beyond it black.</summary>
    [Theory]
    [InlineData(PolarInputType.Manual, 80, 0.5)]
    [InlineData(PolarInputType.Auto, 0, 1.0)]
    public void PolarUnrollsTheDiscAroundItsCentre(PolarInputType inputType, double radius, double whiteShare)
    {
        using var picture = Drawn.Image(200, 160, m => Cv2.Circle(m, new Point(120, 70), 40, Scalar.All(255), -1));
        using var mask = Drawn.Image(200, 160, m => Cv2.Circle(m, new Point(120, 70), 40, Scalar.All(255), -1));

        new PolarImageTransformation(inputType, new PointD(Region.X + 120, Region.Y + 70), radius, true).Process(picture, Region, mask);

        using var pixels = Drawn.Pixels(picture);
        // With the manual radius of 80, the disc edge at radius 40 falls halfway across, so 100
        // columns are white. With Auto and a radius of 0, the test expects all 200 columns to be
        // white.
        var white = (int)(200 * whiteShare);
        // Six columns on each side of the expected edge are skipped to allow for interpolation
        // blur.
        Assert.InRange(Cv2.Mean(pixels[new Rect(0, 0, white - 6, 160)]).Val0, 250, 255);
        // When all 200 columns are white, there is no black band left to check.
        if (white < 200) Assert.InRange(Cv2.Mean(pixels[new Rect(white + 6, 0, 200 - white - 6, 160)]).Val0, 0, 5);
    }
}
