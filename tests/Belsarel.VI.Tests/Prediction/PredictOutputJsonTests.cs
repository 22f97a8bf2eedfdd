/*
 * Builds a prediction output with a segmentation task that holds a PNG score map and a
 * classification task naming it as its parent. It writes the output to a temporary JSON file and
 * checks that both the file loader and the string loader rebuild the task order, names, scores and
 * score-map pixels. The map has a filled rectangle of value 200 on black, so byte equality shows
 * the image data survives the round trip, not only its size.
 */
using System.Drawing;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Serialization;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Prediction;

public class PredictOutputJsonTests
{
    [Fact]
    public void SavedOutputLoadsBackWithTaskOutputsAndScoreMaps()
    {
        // The Mat constructor takes rows first, so the image is 60 wide and 40 high, matching the
        // task's Width and Height.
        using var mat = new Mat(40, 60, MatType.CV_8UC1, Scalar.All(0));
        Cv2.Rectangle(mat, new Rect(10, 5, 20, 15), Scalar.All(200), -1);
        using var scoreMapImage = new OpenCvImage(mat.ImEncode(".png"));

        var segmentation = new SegmentationTaskOutput { Name = "seg", Width = 60, Height = 40 };
        var region = new SegmentationRegionOutput { ROI = new BoundingBox { Rect = new Rectangle(0, 0, 60, 40) } };
        region.Classes.Add(new SegmentationClassOutput { ClassName = "defect", ScoreMap = new ScoreMap(scoreMapImage) });
        segmentation.Regions.Add(region);
        var classification = new ClassificationTaskOutput { Name = "cls", ParentTaskName = "seg" };
        var classRegion = new ClassificationRegionOutput { ROI = new BoundingBox { Rect = new Rectangle(10, 5, 20, 15) } };
        classRegion.Classes.Add(new ClassificationClassOutput { ClassName = "good", Score = 0.75 });
        classification.Regions.Add(classRegion);
        var output = new PredictOutput { InputWidth = 60, InputHeight = 40, TaskOutputs = new List<ITaskOutput> { segmentation, classification } };

        // GetTempFileName creates an empty file, and the finally block deletes it whether or not
        // the assertions pass.
        var file = Path.GetTempFileName();
        try
        {
            JsonSerializer.Serialize(output, file);
            foreach (var loaded in new[] { PredictOutput.LoadFromFile(file), PredictOutput.LoadFromJson(File.ReadAllText(file)) })
            {
                Assert.Equal(2, loaded.TaskOutputs.Count);
                // Entries must come back in the saved order and as their concrete types, so the
                // JSON has to record which type each ITaskOutput was.
                var loadedSegmentation = Assert.IsType<SegmentationTaskOutput>(loaded.TaskOutputs[0]);
                var loadedClass = Assert.Single(Assert.Single(loadedSegmentation.Regions).Classes);
                Assert.Equal("defect", loadedClass.ClassName);
                using var loadedMap = loadedClass.ScoreMap.CreateImage();
                Assert.Equal((60, 40), (loadedMap.Width, loadedMap.Height));
                Assert.Equal(scoreMapImage.ToDataBytes(), loadedMap.ToDataBytes());

                var loadedClassification = Assert.IsType<ClassificationTaskOutput>(loaded.TaskOutputs[1]);
                Assert.Equal("seg", loadedClassification.ParentTaskName);
                var score = Assert.Single(Assert.Single(loadedClassification.Regions).Classes);
                Assert.Equal(("good", 0.75), (score.ClassName, score.Score));
            }
        }
        finally
        {
            File.Delete(file);
        }
    }
}
