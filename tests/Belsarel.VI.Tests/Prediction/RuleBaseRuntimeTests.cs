/*
 * Builds a rule-base task that extracts shapes by area and judges their count, saves it in a
 * runtime file, reloads and initializes it, then predicts on drawn disc images. It then builds a
 * binarize, shapes, {large, small} task tree in an in-memory runtime and checks, once in sequence
 * and once in parallel, which parent each output names. DrawDiscs supplies the inputs for both
 * parts.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Prediction;

public class RuleBaseRuntimeTests
{
    /// <summary>
    /// A black 1-channel image with the given number of white discs.
    /// </summary>
    private static IImage DrawDiscs(int count)
    {
        // The image is 200 wide and 120 high, with discs of radius 20 centred at x = 40, 100 and
        // 160 on row 60, so up to three fit without touching.
        using var mat = new Mat(120, 200, MatType.CV_8UC1, Scalar.All(0));
        for (int i = 0; i < count; i++)
        {
            Cv2.Circle(mat, new Point(40 + i * 60, 60), 20, Scalar.All(255), -1);
        }
        return new OpenCvImage(mat.ImEncode(".png"));
    }

    [Fact]
    public void SavedRuntimeWithBinarizingShapeTaskJudgesDrawnImages()
    {
        // Sets the two labels the inspector reports, which the assertions below read back from
        // TotalResult.
        TaskInspector.Initialize("OK", "NG");
        var dataList = new ShapeExtractionDataList(InputContourType.Image, 0.5, false);
        // A disc of radius 20 covers about 1257 pixels, which lies between the limits 100 and
        // 100000, and the test expects each disc to count as one blob.
        dataList.Add(new ShapeExtractionData(ShapeExtractionMethod.Area, new AreaShapeExtraction(100, 100000, false, false), 0));
        var inspector = new TaskInspector();
        var item = new TaskInspectionItem();
        // The condition is met by at least one blob: the test expects "NG" for two discs and "OK"
        // for none, so a met condition yields the second label passed to Initialize.
        item.AppendCondition(new ShapeExtractionInspectionItemCondition { CountOperator = ComparisonOperator.GreatEqual, Count = 1, LogicalOperator = LogicalOperator.Or });
        inspector.AppendItem(item);
        var task = new RuleBaseTask(dataList, null, null, null, "shapes", inspector, null, null);

        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // Saved and read back through the runtime's own file format, then initialized
            // without the licensed Load.
            var runtimeFile = Path.Combine(dir, "shapes" + PredictRuntime.Extension);
            new PredictRuntime { Tasks = new List<ImageProcessingTask> { task }, Version = PredictRuntime.MinimumVersion }.Save(dir, runtimeFile);
            using var runtime = PredictRuntime.LoadPredictRuntime(runtimeFile);
            runtime.Initialize(Path.Combine(dir, PredictRuntime.FileName));

            using var twoDiscs = DrawDiscs(2);
            var output = Assert.IsType<ShapeExtractionTaskOutput>(Assert.Single(runtime.Predict(twoDiscs).TaskOutputs));
            Assert.Equal("shapes", output.Name);
            // Single() expects one region per image, and there is one blob per drawn disc.
            Assert.Equal(2, output.Regions.Single().Blobs.Count);
            Assert.Equal("NG", output.InspectionOutput.TotalResult);

            using var blank = DrawDiscs(0);
            output = Assert.IsType<ShapeExtractionTaskOutput>(Assert.Single(runtime.Predict(blank).TaskOutputs));
            Assert.Empty(output.Regions.Single().Blobs);
            Assert.Equal("OK", output.InspectionOutput.TotalResult);

            // A tree binarize → shapes → {large, small}: each output names its direct parent,
            // whether siblings run in sequence or in parallel.
            foreach (var parallel in new[] { false, true })
            {
                var binarize = new ImageProcessingDataList();
                binarize.Add(new ImageProcessingData(ImageProcessingMethod.Binarization, new BinarizationImageProcessing(0.5, false, false), 0));
                var root = new RuleBaseTask(binarize, null, null, null, "binarize", null, null, null);
                RuleBaseTask Shapes(string name)
                {
                    var list = new ShapeExtractionDataList(InputContourType.Image, 0.5, false);
                    list.Add(new ShapeExtractionData(ShapeExtractionMethod.Area, new AreaShapeExtraction(100, 100000, false, false), 0));
                    return new RuleBaseTask(list, null, null, null, name, null, null, null);
                }
                var shapes = Shapes("shapes");
                root.Children.Add(shapes);
                shapes.Children.Add(Shapes("large"));
                shapes.Children.Add(Shapes("small"));
                // This runtime is never saved or initialized, so Predict runs directly on the
                // in-memory task tree.
                using var tree = new PredictRuntime { Tasks = [root], IsParallelPredictTasks = parallel };

                var outputs = tree.Predict(twoDiscs).TaskOutputs;

                // Distinct drops repeats, so the check fixes which name-parent pairs occur but not
                // how many outputs each task makes. The top-level task's parent interpolates as an
                // empty string.
                Assert.Equal(["binarize ← ", "large ← shapes", "shapes ← binarize", "small ← shapes"],
                    outputs.Select(a => $"{a.Name} ← {a.ParentTaskName}").Distinct().Order());
            }
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
