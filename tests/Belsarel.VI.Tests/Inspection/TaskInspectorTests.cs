/*
 * These tests run TaskInspector and its conditions against hand-built task outputs to check the
 * OK/NG verdicts. The helpers draw 100x60 one-channel images, then wrap them as segmentation score
 * maps or shape blobs, or build classification, alignment, barcode, text and ROI-comparison
 * outputs directly. Inspector sets the labels, appends the conditions to one item in order and
 * adds that item to a fresh inspector. The theories cover one condition of each kind, the
 * segmentation score and area bounds at their edges, and how LogicalOperator chains conditions.
 * The last two tests check that And-joined segmentation and shape conditions judge only the blobs
 * both keep.
 */
using System.Drawing;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Inspection;

public class TaskInspectorTests
{
    /// <summary>
    /// A 100x60 black 1-channel image with filled rectangles of the given value.
    /// </summary>
    private static IImage Draw(int value, params Rectangle[] rects)
    {
        // Mat takes rows then columns, so the image is 100 wide and 60 tall.
        using var mat = new Mat(60, 100, MatType.CV_8UC1, Scalar.All(0));
        // A thickness of -1 fills the rectangle; value is the pixel level, from 0 to 255.
        foreach (var r in rects) Cv2.Rectangle(mat, new Rect(r.X, r.Y, r.Width, r.Height), Scalar.All(value), -1);
        // The drawing is encoded to PNG bytes, which OpenCvImage is built from.
        return new OpenCvImage(mat.ImEncode(".png"));
    }

    /// <summary>
    /// The output has one region covering the whole image, with a single class "defect" whose score
    /// map is the given image.
    /// </summary>
    private static SegmentationTaskOutput Segmentation(IImage scoreMap)
    {
        var region = new SegmentationRegionOutput { ROI = new BoundingBox { Rect = new Rectangle(0, 0, 100, 60) } };
        region.Classes.Add(new SegmentationClassOutput { ClassName = "defect", ScoreMap = new ScoreMap(scoreMap) });
        var output = new SegmentationTaskOutput { Name = "seg" };
        output.Regions.Add(region);
        return output;
    }

    /// <summary>
    /// The named class scores 0.9 and the other of "bad"/"good" scores 0.1, so best is the top
    /// class.
    /// </summary>
    private static ClassificationTaskOutput Classification(string best)
    {
        var region = new ClassificationRegionOutput { ROI = new BoundingBox { Rect = new Rectangle(0, 0, 100, 60) } };
        region.Classes.Add(new ClassificationClassOutput { ClassName = best, Score = 0.9 });
        region.Classes.Add(new ClassificationClassOutput { ClassName = best == "bad" ? "good" : "bad", Score = 0.1 });
        var output = new ClassificationTaskOutput { Name = "cls" };
        output.Regions.Add(region);
        return output;
    }

    /// <summary>
    /// The labels are set on each call, so every test sees "OK"/"NG". Conditions are appended in
    /// the given order, and that order decides how the logical operators chain.
    /// </summary>
    private static TaskInspector Inspector(ITaskInspectionItem item, params ITaskInspectionItemCondition[] conditions)
    {
        TaskInspector.Initialize("OK", "NG");
        var inspector = new TaskInspector();
        foreach (var condition in conditions) item.AppendCondition(condition);
        inspector.AppendItem(item);
        return inspector;
    }

    /// <summary>
    /// Each kind gets a defective and a good variant that differ in one measure. For segmentation a
    /// 20x20 blob (area 400) meets Area ≥ 100, while 5x5 (area 25) does not. For shape a width of
    /// 20 is above 10, while 5 is not.
    /// </summary>
    private static ITaskOutput Output(string kind, bool defective)
    {
        switch (kind)
        {
            case "segmentation":
                using (var map = Draw(255, new Rectangle(20, 20, defective ? 20 : 5, defective ? 20 : 5))) return Segmentation(map);
            case "shape":
                using (var image = Draw(255, new Rectangle(20, 20, defective ? 20 : 5, 5)))
                {
                    var shapes = new ShapeExtractionTaskOutput { Name = "shape" };
                    shapes.Regions.Add(new ShapeExtractionRegionOutput { Blobs = image.GetConnectedComponetBlobs(0.5).ToList(), ContourOutputs = image.CreateContours().Select(c => new ContourOutput(c)).ToList() });
                    return shapes;
                }
            case "classification":
                return Classification(defective ? "bad" : "good");
            case "alignment":
                var alignment = new AlignmentTaskOutput { Name = "align" };
                // An angle of 30 lies in the 10..30 range with LessEqual on the upper bound; 5
                // lies below it.
                alignment.Regions.Add(new RegionOutput { ROI = new BoundingBox { Rect = new Rectangle(0, 0, 50, 50), Angle = defective ? 30 : 5 } });
                return alignment;
            case "barcode":
                var barcodes = new BarcodeReaderTaskOutput { Name = "code" };
                var codeRegion = new BarcodeReaderRegionOutput();
                // The 30x30 box has area 900, which meets Area ≥ 900 in both variants, so only the
                // text decides: "B-2" differs from "A-1", "A-1" does not.
                codeRegion.Items.Add(new TextBoundingBox { Text = defective ? "B-2" : "A-1", Rect = new Rectangle(10, 10, 30, 30) });
                barcodes.Regions.Add(codeRegion);
                return barcodes;
            case "text":
                var texts = new TextDetectionTaskOutput { Name = "text" };
                var textRegion = new TextDetectionRegionOutput();
                // Only the score differs between the two variants; the text "LOT" matches the
                // condition in both.
                textRegion.Items.Add(new ScoredTextBoundingBox { Text = "LOT", Score = defective ? 0.9 : 0.3, Rect = new Rectangle(10, 10, 40, 10) });
                texts.Regions.Add(textRegion);
                return texts;
            default:
                var comparison = new ROIComparisonTaskOutput { Name = "roi" };
                // The defective output has 2 regions, below the Count of 3; the good one has
                // exactly 3. Boxes start 30 px apart and are 20 wide, so they never overlap.
                for (var i = 0; i < (defective ? 2 : 3); i++)
                    comparison.Regions.Add(new ROIComparisonRegionOutput { ComparisonBoundingBox = new ComparisonBoundingBox(new BoundingBox { Rect = new Rectangle(i * 30, 0, 20, 20) }) });
                return comparison;
        }
    }

    [Theory]
    [InlineData("segmentation")]
    [InlineData("shape")]
    [InlineData("classification")]
    [InlineData("alignment")]
    [InlineData("barcode")]
    [InlineData("text")]
    [InlineData("roi")]
    public void EachConditionKindJudgesADefectiveOutputNgAndAGoodOneOk(string kind)
    {
        // Each kind is paired with one condition. Or on a single condition lets that condition
        // alone decide, as the "Or:T" and "Or:F" rows of the chaining theory show. Alignment uses
        // its own item type and sets no operator.
        var inspector = kind switch
        {
            "segmentation" => Inspector(new TaskInspectionItem(), new SegmentationInspectionItemCondition { ClassName = "defect", AreaOperator = ComparisonSizeLimitedOperator.GreatEqual, Area = 100, LogicalOperator = LogicalOperator.Or }),
            "shape" => Inspector(new TaskInspectionItem(), new ShapeExtractionInspectionItemCondition { WidthOperator = ComparisonSizeLimitedOperator.Greater, Width = 10, LogicalOperator = LogicalOperator.Or }),
            "classification" => Inspector(new TaskInspectionItem(), new ClassificationInspectionItemCondition { ClassName = "bad", LogicalOperator = LogicalOperator.Or }),
            "alignment" => Inspector(new AlignmentTaskInspectionItem(), new AlignmentInspectionItemCondition { LowerAngle = 10, UpperAngle = 30, UpperAngleOperator = ComparisonSizeLimitedOperator.LessEqual }),
            "barcode" => Inspector(new TaskInspectionItem(), new BarcodeReaderInspectionItemCondition { Text = "A-1", TextOperator = StringComparisonOperator.NotEqualTo, AreaOperator = ComparisonSizeLimitedOperator.GreatEqual, Area = 900, LogicalOperator = LogicalOperator.Or }),
            "text" => Inspector(new TaskInspectionItem(), new TextDetectionInspectionItemCondition { Text = "LOT", LowerThresholdOperator = ComparisonSizeLimitedOperator.GreatEqual, UpperThresholdOperator = ComparisonSizeLimitedOperator.Less, LogicalOperator = LogicalOperator.Or }),
            _ => Inspector(new TaskInspectionItem(), new ROIComparisonInspectionItemCondition { CountOperator = ComparisonOperator.LessThan, Count = 3, LogicalOperator = LogicalOperator.Or }),
        };

        Assert.Equal("NG", inspector.Evaluate(Output(kind, true)).TotalResult);
        Assert.Equal("OK", inspector.Evaluate(Output(kind, false)).TotalResult);
    }

    [Theory]
    // Lower bound 0.5: Greater keeps 128 (above 127.5) only; GreatEqual steps one level down and keeps 127.
    [InlineData(128, 0.5, ComparisonSizeLimitedOperator.Greater, 1.0, null, 1)]
    [InlineData(127, 0.5, ComparisonSizeLimitedOperator.Greater, 1.0, null, 0)]
    [InlineData(127, 0.5, ComparisonSizeLimitedOperator.GreatEqual, 1.0, null, 1)]
    [InlineData(126, 0.5, ComparisonSizeLimitedOperator.GreatEqual, 1.0, null, 0)]
    // Upper bound 0.5: Less keeps 127 only; LessEqual steps one level up and keeps 128.
    [InlineData(127, 0.1, ComparisonSizeLimitedOperator.Greater, 0.5, ComparisonSizeLimitedOperator.Less, 1)]
    [InlineData(128, 0.1, ComparisonSizeLimitedOperator.Greater, 0.5, ComparisonSizeLimitedOperator.Less, 0)]
    [InlineData(128, 0.1, ComparisonSizeLimitedOperator.Greater, 0.5, ComparisonSizeLimitedOperator.LessEqual, 1)]
    [InlineData(129, 0.1, ComparisonSizeLimitedOperator.Greater, 0.5, ComparisonSizeLimitedOperator.LessEqual, 0)]
    public void SegmentationScoreBoundsKeepBlobsOnTheirSide(int score, double lower, ComparisonSizeLimitedOperator lowerOperator, double upper, ComparisonSizeLimitedOperator? upperOperator, int expected)
    {
        // The score is a pixel level, so the bound 0.5 sits at 127.5 on the 0..255 scale.
        using var map = Draw(score, new Rectangle(20, 20, 20, 20));
        var condition = new SegmentationInspectionItemCondition { LowerThreshold = lower, LowerThresholdOperator = lowerOperator, UpperThreshold = upper, UpperThresholdOperator = upperOperator };

        // Count is the number of blobs the bounds keep; with one drawn square it is 0 or 1.
        var output = (SegmentationInspectionItemConditionOutput)condition.Evaluate(Segmentation(map));

        // Count and Result must agree: the result here is true exactly when the one square is
        // kept.
        Assert.Equal(expected, output.Count);
        Assert.Equal(expected == 1, output.Result);
    }

    [Theory]
    // A 20x20 blob (area 400) against the limit 400.
    [InlineData(ComparisonSizeLimitedOperator.GreatEqual, true)]
    [InlineData(ComparisonSizeLimitedOperator.Greater, false)]
    [InlineData(ComparisonSizeLimitedOperator.LessEqual, true)]
    [InlineData(ComparisonSizeLimitedOperator.Less, false)]
    [InlineData(ComparisonSizeLimitedOperator.Equal, true)]
    [InlineData(ComparisonSizeLimitedOperator.NotEqual, false)]
    public void SegmentationAreaOperatorsAtTheirBound(ComparisonSizeLimitedOperator areaOperator, bool kept)
    {
        using var map = Draw(255, new Rectangle(20, 20, 20, 20));
        // Count Equal 1 makes Result true exactly when the single square passes the area operator.
        var condition = new SegmentationInspectionItemCondition { AreaOperator = areaOperator, Area = 400, CountOperator = ComparisonOperator.Equal, Count = 1 };

        Assert.Equal(kept, condition.Evaluate(Segmentation(map)).Result);
    }

    [Theory]
    // Each condition joins the running verdict with its operator; Undefined conditions are ANDed into the next one,
    // and with no operator at all the conditions alone decide.
    [InlineData("Or:T", "NG")]
    [InlineData("Or:F", "OK")]
    [InlineData("Or:T,And:F", "OK")]
    [InlineData("Or:T,Or:F", "NG")]
    [InlineData("Or:F,And:T", "OK")]
    [InlineData("Or:F,Undefined:T,Or:T", "NG")]
    [InlineData("Or:F,Undefined:F,Or:T", "OK")]
    [InlineData("Or:T,Undefined:F", "OK")]
    [InlineData("Undefined:T", "NG")]
    public void ConditionsChainWithTheirLogicalOperators(string chain, string expected)
    {
        // Each "Op:V" entry becomes a classification condition. T names "bad", the top class of
        // the output below, so that condition is true; F names "good", so it is false. For
        // "Or:T,And:F", true is joined by And with false, which gives false and so OK.
        var conditions = chain.Split(',').Select(c => c.Split(':')).Select(c => (ITaskInspectionItemCondition)new ClassificationInspectionItemCondition
        {
            ClassName = c[1] == "T" ? "bad" : "good",
            LogicalOperator = Enum.Parse<LogicalOperator>(c[0]),
        }).ToArray();

        // Every row judges the same output, whose top class is "bad".
        Assert.Equal(expected, Inspector(new TaskInspectionItem(), conditions).Evaluate(Classification("bad")).TotalResult);
    }

    [Fact]
    public void SegmentationConditionsJoinedByAndJudgeTheSameBlobsOnce()
    {
        // The second condition's And makes the item judge the blobs that pass both the area and
        // the width test, not each test's own count.
        var inspector = Inspector(new TaskInspectionItem(),
            new SegmentationInspectionItemCondition { AreaOperator = ComparisonSizeLimitedOperator.GreatEqual, Area = 100, CountOperator = ComparisonOperator.Equal, Count = 1, LogicalOperator = LogicalOperator.Or },
            new SegmentationInspectionItemCondition { WidthOperator = ComparisonSizeLimitedOperator.GreatEqual, Width = 15, CountOperator = ComparisonOperator.Equal, Count = 1, LogicalOperator = LogicalOperator.And });
        // A wide thin blob (30x3, area 90) and a square (12x12, area 144): each condition alone finds one, no blob meets both.
        using var wideAndSquare = Draw(255, new Rectangle(5, 5, 30, 3), new Rectangle(60, 30, 12, 12));
        // A 20x20 square meets both and is counted once.
        using var square = Draw(255, new Rectangle(20, 20, 20, 20));

        // No blob passes both tests, so the count of 0 misses Count = 1 and the verdict is OK.
        Assert.Equal("OK", inspector.Evaluate(Segmentation(wideAndSquare)).TotalResult);
        // The one 20x20 square (area 400, width 20) passes both tests, gives count 1 and so NG.
        Assert.Equal("NG", inspector.Evaluate(Segmentation(square)).TotalResult);
    }

    [Fact]
    public void ShapeConditionsJoinedByAndKeepTheContoursOfTheBlobsTheyKeep()
    {
        var item = new TaskInspectionItem();
        // The width test comes first, and its Or starts the chain.
        item.AppendCondition(new ShapeExtractionInspectionItemCondition { WidthOperator = ComparisonSizeLimitedOperator.GreatEqual, Width = 10, LogicalOperator = LogicalOperator.Or });
        item.AppendCondition(new ShapeExtractionInspectionItemCondition { AreaOperator = ComparisonSizeLimitedOperator.GreatEqual, Area = 100, LogicalOperator = LogicalOperator.And });
        // The wide thin blob (30x3) meets only the first condition, the square (12x12 at x 60) both.
        using var image = Draw(255, new Rectangle(5, 5, 30, 3), new Rectangle(60, 30, 12, 12));
        // Each region pairs a blob list with a contour list, and the And condition needs them to
        // line up.
        var shapes = new ShapeExtractionTaskOutput { Name = "shape" };
        // Blobs and contours pair by position, both from the top.
        shapes.Regions.Add(new ShapeExtractionRegionOutput { Blobs = image.GetConnectedComponetBlobs(0.5).ToList(), ContourOutputs = image.CreateContours().Select(c => new ContourOutput(c)).OrderBy(c => c.Points.Min(p => p.Y)).ToList() });

        // ConditionOutputs[1] belongs to the And-joined area condition, whose totals should hold
        // only what both conditions kept.
        var output = (ShapeExtractionInspectionItemConditionOutput)item.Evaluate(shapes, "OK").ConditionOutputs[1];

        // 144 is the area of the 12x12 square, the only blob meeting width ≥ 10 and area ≥ 100.
        Assert.Equal(144, Assert.Single(output.TotalConditionBlobs).Area);
        // The kept contour must be the square's, whose points span x 60..72 (72 as the last drawn
        // column is 71).
        Assert.All(Assert.Single(output.TotalConditionContourOutputs).Points, p => Assert.InRange(p.X, 60, 72));
    }
}
