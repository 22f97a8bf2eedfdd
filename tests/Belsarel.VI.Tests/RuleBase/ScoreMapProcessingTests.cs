/*
 * Tests for score-map processing. A Median step is run through RuleBaseTask on a region that
 * overhangs the image, each processing method is applied once to a synthetic score map, and
 * watershed gets a closer check. The score map and the guide picture share a 100 by 60 size. Step
 * pairs each method with one fixed parameter set, so a single theory can cover every method.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using OpenCvSharp;

namespace Belsarel.VI.Tests.RuleBase;

public class ScoreMapProcessingTests
{
    /// <summary>
    /// An 8-bit score map: a strong disc (230) with a hole and a slit, a weak disc (100) and a thin bright line.
    /// </summary>
    private static IImage ScoreMap() => Drawn.Image(100, 60, m =>
    {
        // The strong disc spans columns 10–40 and rows 15–45.
        Cv2.Circle(m, new Point(25, 30), 15, Scalar.All(230), -1);
        Cv2.Circle(m, new Point(25, 30), 3, Scalar.All(0), -1);
        // A one-pixel vertical slit at column 33, rows 25–35, cuts into the right side of the
        // strong disc.
        Cv2.Line(m, new Point(33, 25), new Point(33, 35), Scalar.All(0), 1);
        Cv2.Circle(m, new Point(70, 30), 12, Scalar.All(100), -1);
        // A one-pixel line at the strong value runs along row 55, columns 50–95.
        Cv2.Line(m, new Point(50, 55), new Point(95, 55), Scalar.All(230), 1);
    });

    private static IScoreMapProcessing Step(ScoreMapProcessingMethod method) => method switch
    {
        ScoreMapProcessingMethod.Gaussian => new GaussianScoreMapProcessing(5, 2),
        ScoreMapProcessingMethod.Median => new MedianScoreMapProcessing(5),
        ScoreMapProcessingMethod.Mean => new MeanScoreMapProcessing(5),
        ScoreMapProcessingMethod.Bilateral => new BilateralScoreMapProcessing(9, 75, 75),
        ScoreMapProcessingMethod.Sobel => new SobelScoreMapProcessing(1, 0, 3),
        ScoreMapProcessingMethod.Laplacian => new LaplacianScoreMapProcessing(3),
        ScoreMapProcessingMethod.Prewitt => new PrewittScoreMapProcessing(),
        ScoreMapProcessingMethod.Dilate => new DilateScoreMapProcessing(5, KernelShape.Rect),
        ScoreMapProcessingMethod.Erode => new ErodeScoreMapProcessing(3, 5, KernelShape.Cross),
        ScoreMapProcessingMethod.Opening => new OpeningScoreMapProcessing(3, KernelShape.Rect),
        ScoreMapProcessingMethod.Closing => new ClosingScoreMapProcessing(3, KernelShape.Rect),
        ScoreMapProcessingMethod.Binarization => new BinarizationScoreMapProcessing(0.5, false, false),
        ScoreMapProcessingMethod.BinarizationAdaptive => new BinarizationAdaptiveScoreMapProcessing(AdaptiveThresholdType.Gaussian, false, 11, 2),
        ScoreMapProcessingMethod.WaterShed => new WaterShedScoreMapProcessing(0.75, 0.25),
        ScoreMapProcessingMethod.Blob => new BlobScoreMapProcessing(false, 0, 0, 0, 0, 0, 0, 300, -1),
        ScoreMapProcessingMethod.Fill => new FillScoreMapProcessing(0, 100),
        ScoreMapProcessingMethod.Resize => new ResizeScoreMapProcessing(2, ResizeMode.Area),
        _ => throw new ArgumentOutOfRangeException(nameof(method)),
    };

    [Fact]
    public void RuleBaseTaskClearsTheMapWhereTheRegionLeavesTheImage()
    {
        var list = new ScoreMapProcessingDataList();
        list.Add(new ScoreMapProcessingData(ScoreMapProcessingMethod.Median, Step(ScoreMapProcessingMethod.Median), 0));
        using var task = new RuleBaseTask(list, null, null, null, "maps", null, null, null);
        using var picture = Drawn.Image(100, 60, m => m.SetTo(Scalar.All(90)));
        // The crop starts at x 50 and is 100 wide, so its right 50 columns lie outside the
        // 100-wide picture.
        using var region = picture.Crop(50, 0, 100, 60);
        var buffer = Drawn.Frame(region, new System.Drawing.Rectangle(50, 0, 100, 60));
        // The score map is all 255, so a median filter leaves it unchanged and any zero afterwards
        // can only come from clearing.
        buffer.Output = new ImageSegmenterOutput { ScoreMaps = new Dictionary<string, IImage> { ["defect"] = Drawn.Image(100, 60, m => m.SetTo(Scalar.All(255))) } };
        var outputs = new List<ITaskOutput>();

        var result = Assert.Single(task.Process(picture, new[] { buffer }, outputs));

        var output = Assert.IsType<SegmentationTaskOutput>(Assert.Single(outputs));
        var classOutput = Assert.Single(Assert.Single(output.Regions).Classes);
        Assert.Equal("defect", classOutput.ClassName);
        using var map = classOutput.ScoreMap.CreateImage();
        using var pixels = Drawn.Pixels(map);
        // Only 50 × 60 pixels keep their 255. The left 50 columns, which lie inside the image, are
        // all non-zero, so the overhanging right half has been cleared.
        Assert.Equal(50 * 60 * 255.0, Cv2.Sum(pixels).Val0);
        Assert.Equal(50 * 60, Cv2.CountNonZero(pixels[new Rect(0, 0, 50, 60)]));
        Assert.Contains("defect", Assert.IsType<ImageSegmenterOutput>(result.Output).ScoreMaps.Keys);
    }

    [Theory]
    [MemberData(nameof(Methods))]
    public void EveryStepChangesTheMapAndItComesBackAtTheImageSize(ScoreMapProcessingMethod method)
    {
        // The guide picture has a bright disc and a mid-grey disc at the same places as the score
        // map's two discs.
        using var picture = Drawn.Image(100, 60, m => { m.SetTo(Scalar.All(40)); Cv2.Circle(m, new Point(25, 30), 15, Scalar.All(200), -1); Cv2.Circle(m, new Point(70, 30), 12, Scalar.All(120), -1); });
        using var map = ScoreMap();
        var list = new ScoreMapProcessingDataList();
        list.Add(new ScoreMapProcessingData(method, Step(method), 0));

        using var output = (ScoreMapProcessingOutputData)list.Process(new ScoreMapProcessingInputData(picture, new Dictionary<string, IImage> { ["defect"] = map }));
        // The Resize step with a factor of 2 changes the map's size, and the assert below expects
        // the original 100 by 60 after RevertSize.
        output.RevertSize();

        var processed = output.ScoreMaps["defect"];
        Assert.Equal((100, 60), (processed.Width, processed.Height));
        using var before = Drawn.Pixels(map);
        using var after = Drawn.Pixels(processed);
        // A non-zero norm means the step altered at least one pixel. The hole, the slit and the
        // line give every filter edges to act on.
        Assert.NotEqual(0, Cv2.Norm(before, after));
    }

    [Fact]
    public void WaterShedKeepsOnlyRegionsGrownFromAboveTheUpperThreshold()
    {
        using var picture = Drawn.Image(100, 60, m => { m.SetTo(Scalar.All(40)); Cv2.Circle(m, new Point(25, 30), 15, Scalar.All(200), -1); Cv2.Circle(m, new Point(70, 30), 12, Scalar.All(120), -1); });
        using var map = ScoreMap();

        // Taken as shares of 255, the thresholds are about 191 and 64. The 230 disc lies above the
        // upper threshold, while the 100 disc lies only between the two.
        new WaterShedScoreMapProcessing(0.75, 0.25).Process(map, picture);

        using var pixels = Drawn.Pixels(map);
        // Row 30, column 15 is inside the strong disc, 10 pixels left of its centre, and keeps its
        // value of 230.
        Assert.Equal(230, pixels.At<byte>(30, 15));
        // The rectangle covers columns 55–84 and rows 15–44, enclosing the weak disc at columns
        // 58–82 and rows 18–42, which must be gone.
        Assert.Equal(0, Cv2.CountNonZero(pixels[new Rect(55, 15, 30, 30)]));
    }

    /// <summary>
    /// The first enum value is left out of the theory.
    /// </summary>
    public static TheoryData<ScoreMapProcessingMethod> Methods => new(Enum.GetValues<ScoreMapProcessingMethod>().Skip(1));
}
