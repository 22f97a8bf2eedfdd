/*
 * Exercises alignment in two ways: a rule-base task that finds a rotated copy of a saved template
 * in a frame, and alignment lists run directly on a region turned by a known angle inside a
 * 30-degree box. The class owns a temporary folder that holds the template files and is deleted in
 * Dispose. Pattern gives a repeatable textured template for the feature matchers, Bar gives a
 * single edge for line fitting, Rotated turns either one, and Processing builds one matcher per
 * method with fixed settings.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using OpenCvSharp;
using AKAZEDescriptorType = Belsarel.VI.Core.Data.AKAZEDescriptorType;
using KAZEDiffusivityType = Belsarel.VI.Core.Data.KAZEDiffusivityType;
using ORBScoreType = Belsarel.VI.Core.Data.ORBScoreType;

namespace Belsarel.VI.Tests.RuleBase;

public class AlignmentTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder.
    /// </summary>
    private readonly string _Dir = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(_Dir, true);

    /// <summary>A 240x180 template of random grey blocks, saved where the task looks for it.</summary>
    private static Mat Pattern()
    {
        // The fixed seed makes the 70 blocks identical on every run, so matches and found angles
        // are repeatable.
        var random = new Random(3);
        var mat = new Mat(180, 240, MatType.CV_8UC1, Scalar.All(0));
        for (var i = 0; i < 70; i++)
            Cv2.Rectangle(mat, new Rect(random.Next(20, 200), random.Next(20, 140), random.Next(6, 30), random.Next(6, 30)), Scalar.All(random.Next(60, 256)), -1);
        return mat;
    }

    /// <summary>A horizontal bar: the edge line fitting follows.</summary>
    private static Mat Bar() => Drawn.Pixels(Drawn.Image(240, 180, m => Cv2.Rectangle(m, new Rect(30, 80, 180, 20), Scalar.All(255), -1)));

    /// <summary>The picture turned counter-clockwise by the angle about its centre, same size.</summary>
    private static IImage Rotated(Mat mat, double angle)
    {
        // A positive angle turns the image counter-clockwise and scale 1 keeps its size, so
        // corners that fall outside the frame are cut off.
        using var rotation = Cv2.GetRotationMatrix2D(new Point2f(mat.Cols / 2f, mat.Rows / 2f), angle, 1);
        using var turned = new Mat();
        Cv2.WarpAffine(mat, turned, rotation, mat.Size());
        return new OpenCvImage(turned.ToBytes(".png"));
    }

    /// <summary>
    /// The default name is the template name the task test passes to RuleBaseTask, so both files
    /// sit together in _Dir.
    /// </summary>
    private string Template(Mat mat, string name = "a" + RuleBaseTask.AlignmentTemplateImageFileNameSuffix)
    {
        var path = Path.Combine(_Dir, name);
        Cv2.ImWrite(path, mat);
        return path;
    }

    /// <summary>
    /// Template is null when the task supplies its own template file. The resize value goes to the
    /// three feature matchers only and is not passed to line fitting.
    /// </summary>
    private static IAlignmentProcessing Processing(AlignmentMethod method, string template, int? resize) => method switch
    {
        AlignmentMethod.AKAZE => new AKAZEAlignmentProcessing(template, false, null, 50, false, resize, AKAZEDescriptorType.Mldb, 0, 3, 0.001f, 4, 4, KAZEDiffusivityType.PmG2),
        AlignmentMethod.ORB => new ORBAlignmentProcessing(template, false, null, 50, false, resize, 1000, 1.2f, 8, 31, 0, 2, ORBScoreType.Harris, 31, 20),
        AlignmentMethod.SIFT => new SIFTAlignmentProcessing(template, false, null, 50, false, resize, 0, 3, 0.04, 10, 1.6),
        _ => new LineFittingAlignmentProcessing(template, false, null, 0.5, false),
    };

    [Fact]
    public void RuleBaseTaskFindsTheTurnOfTheTemplateInTheFrame()
    {
        using var pattern = Pattern();
        Template(pattern);
        var list = new AlignmentDataList(AlignmentInputType.Image);
        list.Add(new AlignmentData(AlignmentMethod.AKAZE, Processing(AlignmentMethod.AKAZE, null, null), 0));
        using var task = new RuleBaseTask(list, null, null, null, "align", null, "a" + RuleBaseTask.AlignmentTemplateImageFileNameSuffix, null);
        // Initialize is given a runtime file path inside _Dir, the folder where the template was
        // written just above.
        task.Initialize(Path.Combine(_Dir, PredictRuntime.FileName));
        using var frame = Rotated(pattern, 20);
        var outputs = new List<ITaskOutput>();

        // The frame buffer covers the whole 240x180 image, and the task returns one buffer for
        // that one region.
        var buffer = Assert.Single(task.Process(frame, new[] { Drawn.Frame(frame) }, outputs));

        var roi = Assert.Single(Assert.IsType<AlignmentTaskOutput>(Assert.Single(outputs)).Regions).ROI;
        Assert.InRange(roi.Angle, 19, 21);
        // Rotation about the centre keeps the box in place, so X stays within 3 px of 0 while the
        // angle comes out near 20.
        Assert.InRange(roi.X, -3, 3);
        Assert.NotEmpty(Assert.IsType<AlignmentOutputData>(buffer.Output).MatchPoints);
    }

    /// <summary>
    /// A region turned 30 degrees holds the template turned 15 more (line fitting: the bar turned 10 either way):
    /// the aligned box keeps the region's centre and takes the sum of the angles, also when matched on a shrunk copy.
    /// </summary>
    [Theory]
    [InlineData(AlignmentMethod.AKAZE, null, 15)]
    [InlineData(AlignmentMethod.ORB, null, 15)]
    [InlineData(AlignmentMethod.SIFT, null, 15)]
    [InlineData(AlignmentMethod.AKAZE, 2, 15)]
    [InlineData(AlignmentMethod.ORB, 2, 15)]
    [InlineData(AlignmentMethod.SIFT, 2, 15)]
    [InlineData(AlignmentMethod.LineFitting, null, 10)]
    [InlineData(AlignmentMethod.LineFitting, null, -10)]
    public void AlignedBoxAddsTheFoundTurnToTheRegionsAngleOnce(AlignmentMethod method, int? resize, double turn)
    {
        using var pattern = method == AlignmentMethod.LineFitting ? Bar() : Pattern();
        var list = new AlignmentDataList(AlignmentInputType.Image);
        list.Add(new AlignmentData(method, Processing(method, Template(pattern), resize), 0));
        using var region = Rotated(pattern, turn);
        // The box is 240x180 at (100, 50) and turned 30 degrees, so its centre is (220, 140).
        var box = new BoundingBox { Rect = new System.Drawing.Rectangle(100, 50, 240, 180), Angle = 30 };

        // The region image is passed as both image inputs, with the box giving its place and
        // angle.
        var output = (AlignmentOutputData)list.Process(new AlignmentInputData(region, region, box));

        // The expected angle is the box's 30 plus the turn, for example 45 for a 15-degree turn or
        // 20 for line fitting at -10, within one degree.
        Assert.InRange(output.BoundingBox.Angle, 30 + turn - 1, 30 + turn + 1);
        // The centre must stay at (220, 140) within 4 px, including when matching ran on a shrunk
        // copy.
        Assert.InRange(output.BoundingBox.X + output.BoundingBox.Width / 2.0, 216, 224);
        Assert.InRange(output.BoundingBox.Y + output.BoundingBox.Height / 2.0, 136, 144);
        Assert.NotEmpty(output.MatchPoints);
    }
}
