/*
 * Tests for shape extraction. The four shapes drawn by Shapes are outlined, each rule set from
 * Rules keeps some of them, and Kept names the survivors so each case can compare against a short
 * string. The rules for a case run in order, each on what the earlier ones left. The contour list
 * keeps all four outlines, while ToBlobList(true) returns only the kept ones. One test feeds the
 * shapes through RuleBaseTask as a score map instead of as the image.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using OpenCvSharp;

namespace Belsarel.VI.Tests.RuleBase;

public class ShapeExtractionTests
{
    /// <summary>A disc (r 20), a 40x40 square, a bar turned 30 degrees and a ring (r 15, hole r 7), left to right.</summary>
    private static IImage Shapes() => Drawn.Image(400, 120, m =>
    {
        // The disc has an area of about π·20² ≈ 1257 and a perimeter of about 126.
        Cv2.Circle(m, new Point(50, 60), 20, Scalar.All(255), -1);
        // The square has an area of 1600 and a perimeter of about 160, so both it and the disc
        // pass the area rule of 1000–1600 and the length rule of 100–160.
        Cv2.Rectangle(m, new Rect(110, 40, 40, 40), Scalar.All(255), -1);
        // The bar runs 70 across and 40 up, about 80 long, at roughly 30 degrees, and at 5 thick
        // it has an area near 400.
        Cv2.Line(m, new Point(195, 80), new Point(265, 40), Scalar.All(255), 5);
        Cv2.Circle(m, new Point(330, 60), 15, Scalar.All(255), -1);
        // The ring's area is π(15² − 7²) ≈ 553 with the hole taken out, but about 707 when filled.
        // The 0–600 rule therefore keeps it only when the hole is subtracted.
        Cv2.Circle(m, new Point(330, 60), 7, Scalar.All(0), -1);
    });

    private static readonly string[] Names = { "disc", "square", "bar", "ring" };

    /// <summary>
    /// Each shape sits in its own 100-pixel band, so a centroid's x divided by 100 indexes Names;
    /// the disc at 50 gives 0 and the bar, centred near 230, gives 2. Survivors are sorted left to
    /// right and joined with spaces, giving an empty string when none remain.
    /// </summary>
    private static string Kept(IEnumerable<IBlob> blobs) => string.Join(" ", blobs.OrderBy(b => b.Centroid.X).Select(b => Names[(int)b.Centroid.X / 100]));

    private static (ShapeExtractionMethod, IShapeExtraction)[] Rules(string name) => name switch
    {
        "area" => new[] { (ShapeExtractionMethod.Area, (IShapeExtraction)new AreaShapeExtraction(1000, 1600, false, false)) },
        "areaWithoutHoles" => new[] { (ShapeExtractionMethod.Area, (IShapeExtraction)new AreaShapeExtraction(0, 600, false, true)) },
        "length" => new[] { (ShapeExtractionMethod.ContourLength, (IShapeExtraction)new ContourLengthShapeExtraction(100, 160, false)) },
        "holes" => new[] { (ShapeExtractionMethod.Holes, (IShapeExtraction)new HolesShapeExtraction(1, 1, false)) },
        "roundness" => new[] { (ShapeExtractionMethod.Roundness, (IShapeExtraction)new RoundnessShapeExtraction(0.9, 1, false, RoundnessCenterType.CenterOfGravity)) },
        "circularityOut" => new[] { (ShapeExtractionMethod.Circularity, (IShapeExtraction)new CircularityShapeExtraction(0.8, 1, true)) },
        "linearity" => new[] { (ShapeExtractionMethod.Linearity, (IShapeExtraction)new LinearityShapeExtraction(4, false, 0.9, 1)) },
        "convexHull" => new[] { (ShapeExtractionMethod.ConvexHull, (IShapeExtraction)new ConvexHullShapeExtraction(4, 4, false, 30, 50)) },
        "lineLength" => new[] { (ShapeExtractionMethod.LineLength, (IShapeExtraction)new LineLengthShapeExtraction(60, 100, false)) },
        "polygon" => new[] { (ShapeExtractionMethod.PolygonApproximation, (IShapeExtraction)new PolygonApproximationShapeExtraction(4, 35, 45, false, false)) },
        "farthest" => new[] { (ShapeExtractionMethod.FarthestDistance, (IShapeExtraction)new FarthestDistanceShapeExtraction(70, 100, false)) },
        "slope" => new[] { (ShapeExtractionMethod.LineSlope, (IShapeExtraction)new LineSlopeShapeExtraction(20, 40, false)) },
        "count" => new[] { (ShapeExtractionMethod.Count, (IShapeExtraction)new CountShapeExtraction(1, 3, false)) },
        "areaThenCount" => new[] { (ShapeExtractionMethod.Area, (IShapeExtraction)new AreaShapeExtraction(1000, 1600, false, false)), (ShapeExtractionMethod.Count, new CountShapeExtraction(1, 3, false)) },
        "ellipseShort" => new[] { (ShapeExtractionMethod.EllipseShortDiameter, (IShapeExtraction)new EllipseShortDiameterShapeExtraction(35, 50, false)) },
        "ellipseLong" => new[] { (ShapeExtractionMethod.EllipseLongDiameter, (IShapeExtraction)new EllipseLongDiameterShapeExtraction(100, 150, false)) },
        "density" => new[] { (ShapeExtractionMethod.LineDensity, (IShapeExtraction)new LineDensityShapeExtraction(0.95, 1, false)) },
        "maxWidth" => new[] { (ShapeExtractionMethod.LineMaxWidth, (IShapeExtraction)new LineMaxWidthShapeExtraction(0, 10, false)) },
        "minWidth" => new[] { (ShapeExtractionMethod.LineMinWidth, (IShapeExtraction)new LineMinWidthShapeExtraction(20, 35, false)) },
        _ => new[] { (ShapeExtractionMethod.Holes, (IShapeExtraction)new HolesShapeExtraction(0, -1, false)), (ShapeExtractionMethod.LineVarianceWidth, new LineVarianceWidthShapeExtraction(0.1, -1, false)) },
    };

    [Fact]
    public void RuleBaseTaskOutlinesTheShapesOfTheScoreMap()
    {
        // ScoreMap makes the contours come from the "defect" map rather than from the picture,
        // which is a flat grey of 100.
        var list = new ShapeExtractionDataList(InputContourType.ScoreMap, 0.5, false);
        foreach (var (method, extraction) in Rules("area")) list.Add(new ShapeExtractionData(method, extraction, 0));
        using var task = new RuleBaseTask(list, null, null, null, "shapes", null, null, null);
        using var picture = Drawn.Image(400, 120, m => m.SetTo(Scalar.All(100)));
        var buffer = Drawn.Frame(picture);
        buffer.Output = new ImageSegmenterOutput { ScoreMaps = new Dictionary<string, IImage> { ["defect"] = Shapes() } };
        var outputs = new List<ITaskOutput>();

        var result = Assert.Single(task.Process(picture, new[] { buffer }, outputs));

        var region = Assert.Single(Assert.IsType<ShapeExtractionTaskOutput>(Assert.Single(outputs)).Regions);
        Assert.Equal("disc square", Kept(region.Blobs));
        // Blob rectangles are in picture coordinates, so the square drawn at (110, 40) with size
        // 40 by 40 comes back exactly.
        Assert.Contains(new System.Drawing.Rectangle(110, 40, 40, 40), region.Blobs.Select(b => b.Rect));
        Assert.Equal(2, region.ContourOutputs.Count);
        Assert.Equal(2, Assert.IsType<ShapeExtractionOutputData>(result.Output).ContourList.ToBlobList(true).Count);
    }

    /// <summary>
    /// A count rule of 1–3 keeps nothing when all four shapes reach it. Once the area rule has left
    /// two, the same count rule passes both.
    /// </summary>
    [Theory]
    [InlineData("area", "disc square")]
    [InlineData("areaWithoutHoles", "bar ring")]
    [InlineData("length", "disc square")]
    [InlineData("holes", "ring")]
    [InlineData("roundness", "disc ring")]
    [InlineData("circularityOut", "square bar")]
    [InlineData("linearity", "bar")]
    [InlineData("convexHull", "square")]
    [InlineData("lineLength", "bar")]
    [InlineData("polygon", "square")]
    [InlineData("farthest", "bar")]
    [InlineData("slope", "bar")]
    [InlineData("count", "")]
    [InlineData("areaThenCount", "disc square")]
    [InlineData("ellipseShort", "disc square")]
    [InlineData("ellipseLong", "bar")]
    [InlineData("density", "square")]
    [InlineData("maxWidth", "bar")]
    [InlineData("minWidth", "ring")]
    [InlineData("holesThenVarianceWidth", "ring")]
    public void EachMeasureKeepsTheShapesInsideItsRange(string rules, string kept)
    {
        var list = new ShapeExtractionDataList(InputContourType.Image, 0.5, false);
        foreach (var (method, extraction) in Rules(rules)) list.Add(new ShapeExtractionData(method, extraction, 0));
        using var image = Shapes();

        using var output = (ShapeExtractionOutputData)list.Process(list.CreateInputData(Drawn.Frame(image)));

        // All four outlines stay in the contour list whatever the rules keep, and the ring's hole
        // does not add a fifth.
        Assert.Equal(4, output.ContourList.Contours.Count);
        Assert.Equal(kept, Kept(output.ContourList.ToBlobList(true)));
    }
}
