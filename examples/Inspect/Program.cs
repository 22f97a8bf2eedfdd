// Inspects each image of a folder: binarize at half the pixel range, keep blobs of 50 px or more, extract their shapes,
// and judge NG when a shape of 1000 px or more is found.
// Usage: dotnet run --project examples/Inspect -- <image folder>
using Belsarel.VI.App.Common;
using Belsarel.VI.App.Common.RuleBase.ImageProcessing;
using Belsarel.VI.App.Common.RuleBase.ShapeExtraction;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Imaging;
using Belsarel.VI.Core.Imaging.FileSystem;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

TaskInspector.Initialize("OK", "NG");
var taskData = new TaskData();
var binarize = new ImageProcessingParameterList([new InputImageProcessingParameter(),
    new BinarizationImageProcessingParameter(1) { Threshold = 0.5 },
    // The blob maxima start unset (int.MinValue), so they are given here.
    new BlobImageProcessingParameter(2) { MaxSize = int.MaxValue, MinArea = 50, MaxArea = int.MaxValue }]);
var shapes = new ShapeExtractionParameterList([new InputContourShapeExtractionParameter(InputContourType.Image, 0.5, false),
    new AreaShapeExtractionParameter(1) { MinArea = 1, MaxArea = int.MaxValue }], InputContourType.Image);

var item = new TaskInspectionItem();
item.AppendCondition(new ShapeExtractionInspectionItemCondition { AreaOperator = ComparisonSizeLimitedOperator.GreatEqual, Area = 1000,
    CountOperator = ComparisonOperator.GreatEqual, Count = 1, LogicalOperator = LogicalOperator.Or });
var inspector = new TaskInspector();
inspector.AppendItem(item);

var shapeTask = new RuleBaseTask(shapes.CreateRuleBaseDataList(taskData), null, null, null, "shapes", inspector, null, null);
var binarizeTask = new RuleBaseTask(binarize.CreateRuleBaseDataList(taskData), null, null, null, "binarize", null, null, null);
binarizeTask.Children.Add(shapeTask);
using var runtime = new PredictRuntime { Tasks = [binarizeTask] };

// ActionAfterCapture.None leaves the files where they are; the device then serves the folder
// again from the start, so the loop ends when the first file comes round again.
using var device = new FolderImagingDevice(new FolderImagingDeviceConfig { SourcePath = args[0], ActionAfterCapture = ActionAfterCapture.None });
device.StartCapturing();
var seen = new HashSet<string>();
while (device.Capture() is { } image)
{
    using (image)
    {
        if (!seen.Add(device.CurrentTargetFile)) break;
        var output = runtime.Predict(image).TaskOutputs.OfType<ShapeExtractionTaskOutput>().Single();
        var areas = output.Regions.SelectMany(a => a.Blobs).Select(a => a.Area).ToList();
        Console.WriteLine($"{Path.GetFileName(device.CurrentTargetFile)}: {areas.Count} shapes, areas [{string.Join(", ", areas)}] {output.InspectionOutput.TotalResult}");
    }
}
