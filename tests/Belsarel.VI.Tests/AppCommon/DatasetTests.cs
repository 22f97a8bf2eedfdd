/*
 * Checks dataset helpers against small images written to a per-test temporary folder. It covers
 * grid and analysis training areas turning into ROIs, and segmentation and classification results
 * exported as CSV rows judged against annotations. It also checks that preprocessed regions are
 * pasted back into a full image. Images made through Write are 200 by 120 single-channel pictures
 * on a black background.
 */
using Belsarel.VI.App.Common;
using Belsarel.VI.App.Common.Training;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using OpenCvSharp;
using Rectangle = System.Drawing.Rectangle;

namespace Belsarel.VI.Tests.AppCommon;

/// <summary>
/// Dataset images: training-area ROIs, CSV aggregation of results against annotations, pasting preprocessed regions.
/// </summary>
public class DatasetTests : IDisposable
{
    /// <summary>
    /// Record implementing IDatasetImage, so a test can vary one property with a with-expression,
    /// as the ROI test does for FileName.
    /// </summary>
    private record DatasetImage(string FileName, string ImageFilePath, IReadOnlyList<IBoundingBox> ROIs, IAnnotationData AnnotationData, IPredictionData PredictionData, string Comment) : IDatasetImage;

    /// <summary>
    /// xUnit creates a new instance for each test and calls Dispose after it, so every test gets
    /// its own folder, deleted recursively.
    /// </summary>
    private readonly string _Dir = Directory.CreateTempSubdirectory("vi002-data").FullName;

    public void Dispose() => Directory.Delete(_Dir, true);

    private static BoundingBox Box(int x, int y, int w, int h) => new() { Rect = new Rectangle(x, y, w, h) };

    /// <summary>
    /// Draws on a 200-wide, 120-high black 8-bit single-channel image, saves it under the given
    /// name in the temporary folder and returns the full path.
    /// </summary>
    private string Write(string name, Action<Mat> draw)
    {
        using var mat = new Mat(120, 200, MatType.CV_8UC1, Scalar.All(0));
        draw(mat);
        var path = Path.Combine(_Dir, name);
        Cv2.ImWrite(path, mat);
        return path;
    }

    [Fact]
    public void TrainingAreasGiveTheRoisOfADatasetImage()
    {
        var path = Write("a.png", _ => { });
        var image = new DatasetImage("a.png", path, [Box(1, 2, 3, 4)], null, null, null);
        // Marks one cell of a 2 by 4 grid for a.png; the expected rect reads the indexer as (row
        // 1, column 2): columns of 200/4 = 50 and rows of 120/2 = 60 put that cell at (100, 60,
        // 50, 60).
        var cells = new SparseMatrix<bool>(2, 4);
        cells.Add(new SparseMatrixIndexer(1, 2), true);
        var grid = new GridTrainingArea(false, 2, 4, null, new() { ["a.png"] = cells });

        Assert.Equal(new Rectangle(100, 60, 50, 60), Assert.Single(grid.GetROIs(image)).Rect);
        // A file name with no cell map gives no ROIs.
        Assert.Empty(grid.GetROIs(image with { FileName = "b.png" }));
        grid.UpdateBoundingBox(200, 120, 120, 70, "a.png");
        Assert.Empty(grid.GetROIs(image));
        // The analysis area returns the dataset image's own ROIs unchanged.
        Assert.Equal(new Rectangle(1, 2, 3, 4), Assert.Single(new AnalysisTrainingArea().GetROIs(image)).Rect);
    }

    [Fact]
    public async Task SegmentationResultsAreAggregatedIntoCsvSkippingImagesWithoutPrediction()
    {
        // The annotation has two discs; the score map covers the left disc and adds a square where
        // nothing is annotated, so a.png expects one correct, one over-detected and one missed
        // region.
        var annotation = Write("a_anno.png", m => { Cv2.Circle(m, new Point(40, 60), 15, Scalar.All(255), -1); Cv2.Circle(m, new Point(100, 60), 15, Scalar.All(255), -1); });
        var scores = Write("a_score.png", m => { Cv2.Circle(m, new Point(40, 60), 12, Scalar.All(200), -1); Cv2.Rectangle(m, new Rect(160, 10, 20, 20), Scalar.All(200), -1); });
        // unpredicted.png has no prediction data and must not appear in the output; b.png reuses
        // the scores with an empty annotation, so both score regions count as over-detections.
        var images = new List<IDatasetImage>
        {
            new DatasetImage("a.png", null, null, new SegmentationAnnotationData { AnnotationImageFilePath = annotation, DetectStatus = DetectStatus.Detect, IsTrain = true }, new SegmentationPredictionData(scores), "first"),
            new DatasetImage("unpredicted.png", null, null, new SegmentationAnnotationData(), null, null),
            new DatasetImage("b.png", null, null, new SegmentationAnnotationData(), new SegmentationPredictionData(scores), null),
        };
        var header = new AggregateSegmentationResultHeader { FileName = "file", IsTrain = "train", AnnotationDetectedStatus = "status", JudgmentHeader = "judgment",
            AnnotationRegionCount = "annotations", CorrectRegionCount = "correct", OverDetectedRegionCount = "over", NotDetectedRegionCount = "missed", ImageComment = "comment" };

        // The requested .txt path comes back as a .csv path, in an out folder that did not exist
        // before.
        var output = await AggregateResultProvider.ExportSegmentationCsvAsync(images, header, 0.5, Path.Combine(_Dir, "out", "segmentation.txt"));

        Assert.Equal(Path.Combine(_Dir, "out", "segmentation.csv"), output);
        Assert.Equal(["file,train,status,judgment,annotations,correct,over,missed,comment",
            "a.png,True,Detect,PartOfCorrectOverAndNotDetected,2,1,1,1,first",
            "b.png,False,None,NoAnnotation,0,0,2,0,"], File.ReadAllLines(output));
    }

    [Fact]
    public async Task ClassificationResultsAreAggregatedIntoCsvSkippingImagesWithoutPrediction()
    {
        var annotation = new ClassificationAnnotationData { IsTrain = true };
        annotation.Classes.Add(Box(0, 0, 50, 50), new ClassData("ok"));
        // The first prediction lies inside the annotated 50×50 box with the same class and is
        // judged Correct; the second lies outside every annotation and is judged NoAnnotation with
        // an empty annotation class.
        var prediction = new ClassificationPredictionData([
            new ClassificationRegionPredictionData { ROI = Box(10, 10, 20, 20), BestClassName = "ok", BestScore = 0.5 },
            new ClassificationRegionPredictionData { ROI = Box(100, 100, 20, 20), BestClassName = "ng", BestScore = 0.25 }]);
        var images = new List<IDatasetImage>
        {
            new DatasetImage("a.png", null, null, annotation, prediction, "c"),
            new DatasetImage("unpredicted.png", null, null, new ClassificationAnnotationData(), null, null),
            new DatasetImage("unannotated.png", null, null, null, new ClassificationPredictionData([new ClassificationRegionPredictionData { ROI = Box(0, 0, 5, 5), BestClassName = "ng", BestScore = 1 }]), null),
        };
        var header = new AggregateClassificationResultHeader { FileName = "file", Region = "region", IsTrain = "train", JudgmentHeader = "judgment",
            AnnotationClassName = "annotation", PredictionClassName = "prediction", PredictionClassScore = "score", ImageComment = "comment" };

        var output = await AggregateResultProvider.ExportClassificationCsvAsync(images, header, Path.Combine(_Dir, "classification.csv"));

        var lines = File.ReadAllLines(output);
        // Scores are interpolated in the current culture so the expected text follows the same
        // number formatting; the region is written as x, y, width, height and angle separated by
        // spaces.
        Assert.Equal(["file,region,train,judgment,annotation,prediction,score,comment",
            $"a.png,10 10 20 20 0,True,Correct,ok,ok,{0.5},c",
            $"a.png,100 100 20 20 0,True,NoAnnotation,,ng,{0.25},c",
            $"unannotated.png,0 0 5 5 0,,NoAnnotation,,ng,1,"], lines);
        // The region is one field: every row has as many fields as the header.
        Assert.All(lines, line => Assert.Equal(lines[0].Split(',').Length, line.Split(',').Length));
    }

    [Fact]
    public void PreprocessedRegionsArePastedBackAtTheirBoxes()
    {
        using var target = new OpenCvImage(Write("full.png", _ => { }));
        // The 20×20 white patch goes to a 40×40 box; the asserted pixels show it filling the whole
        // box.
        var white = new OpenCvImage(new Mat(20, 20, MatType.CV_8UC1, Scalar.All(255)).ImEncode(".png"));
        var gray = new OpenCvImage(new Mat(10, 10, MatType.CV_8UC1, Scalar.All(90)).ImEncode(".png"));
        var regions = new Dictionary<string, List<ProcessingImageBuffer>>
        {
            ["crop"] = [new ProcessingImageBuffer(white) { BoundingBox = Box(100, 50, 40, 40) }],
            ["other"] = [new ProcessingImageBuffer(gray) { BoundingBox = Box(0, 0, 10, 10) }],
        };

        // Only the "crop" key is listed, so the gray region under "other" is not pasted and pixel
        // (5, 5) stays black.
        PreprocessingImageUtils.PastePreprocessImage(["crop"], regions, target);

        using var mat = RuleBaseParameterTests.ToMat(target);
        // At takes row then column: (50, 100) and (89, 139) are the box's first and last pixels,
        // and (49, 100) is the row just above it.
        Assert.Equal(((byte)255, (byte)255, (byte)0, (byte)0), (mat.At<byte>(50, 100), mat.At<byte>(89, 139), mat.At<byte>(49, 100), mat.At<byte>(5, 5)));
    }
}
