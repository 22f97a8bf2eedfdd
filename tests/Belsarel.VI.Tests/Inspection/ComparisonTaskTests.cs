using System.Drawing;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Inspection;

public class ComparisonTaskTests
{
    /// <summary>
    /// Regions 0..3 (x, y, w, h): (0,10,40,40) at 100; (50,10,40,40) at 30/100/130 in bands of 10/20/10 rows
    /// (min 30, max 130, average 90, median 100); (100,10,40,30) at 200; (150,10,60,40) at 105.
    /// </summary>
    private static readonly Rectangle[] Regions = [new(0, 10, 40, 40), new(50, 10, 40, 40), new(100, 10, 40, 30), new(150, 10, 60, 40)];

    private static IImage Draw()
    {
        using var mat = new Mat(60, 220, MatType.CV_8UC1, Scalar.All(0));
        Cv2.Rectangle(mat, new Rect(0, 10, 40, 40), Scalar.All(100), -1);
        Cv2.Rectangle(mat, new Rect(50, 10, 40, 10), Scalar.All(30), -1);
        Cv2.Rectangle(mat, new Rect(50, 20, 40, 20), Scalar.All(100), -1);
        Cv2.Rectangle(mat, new Rect(50, 40, 40, 10), Scalar.All(130), -1);
        Cv2.Rectangle(mat, new Rect(100, 10, 40, 30), Scalar.All(200), -1);
        Cv2.Rectangle(mat, new Rect(150, 10, 60, 40), Scalar.All(105), -1);
        return new OpenCvImage(mat.ImEncode(".png"));
    }

    [Theory]
    // Base: the left region (all brightness values 100); the range picks out region 1 only by the chosen value.
    [InlineData("brightness", BrightnessType.MinValue, 0.2, 0.4, "0,1")]
    [InlineData("brightness", BrightnessType.MaxValue, 1.2, 1.4, "0,1")]
    [InlineData("brightness", BrightnessType.AverageValue, 0.85, 0.95, "0,1")]
    [InlineData("brightness", BrightnessType.MedianValue, 0.98, 1.02, "0,1")]
    // Base: the smallest area (region 2, 1200) with offsets 0..+500; region 3 (2400) falls out.
    [InlineData("area", BrightnessType.MinValue, 0, 500, "0,1,2")]
    // Base: the rightmost region (width 60), itself left out; widths 30..48 stay.
    [InlineData("width", BrightnessType.MinValue, 0.5, 0.8, "0,1,2")]
    // Base: the median height (40); the region 30 high falls out.
    [InlineData("height", BrightnessType.MinValue, 1.0, 1.0, "0,1,3")]
    public void ComparisonTaskKeepsRegionsInRangeOfTheBaseRegion(string method, BrightnessType brightnessType, double min, double max, string expected)
    {
        var list = new ROIComparisonDataList();
        // The editor's first row is the input row with no comparison; it is skipped.
        list.Add(new ROIComparisonData(ROIMethod.Input, null, 0));
        list.Add(method switch
        {
            "brightness" => new ROIComparisonData(ROIMethod.Brightness, new BrightnessROIComparison(new DirectionBaseExtraction(Direction.Left), min, max, 0, 0, false, true, brightnessType, false), 0),
            "area" => new ROIComparisonData(ROIMethod.Area, new AreaROIComparison(new ValueBaseExtraction(ComparisonROIValueType.Area, RepresentativeValue.Min), 0, 0, min, max, false, true, true), 0),
            "width" => new ROIComparisonData(ROIMethod.Width, new WidthROIComparison(new DirectionBaseExtraction(Direction.Right), min, max, 0, 0, false, false, false), 0),
            _ => new ROIComparisonData(ROIMethod.Height, new HeightROIComparison(new ValueBaseExtraction(ComparisonROIValueType.Height, RepresentativeValue.Median), min, max, 0, 0, false, true, false), 0),
        });
        var crop = new CropFixedRectProcessor(false) { BoundingBoxes = Regions.Select(r => (IBoundingBox)new BoundingBox { Rect = r }).ToList() };
        using var task = new ComparisonTask(list, null, crop, null, "compare", null);
        using var image = Draw();
        var outputs = new List<ITaskOutput>();

        var buffers = task.Process(image, [new ProcessingImageBuffer(image, false) { BoundingBox = new BoundingBox { Rect = new Rectangle(0, 0, 220, 60) } }], outputs);

        var output = Assert.IsType<ROIComparisonTaskOutput>(Assert.Single(outputs));
        Assert.Equal(expected, string.Join(",", output.Regions.Select(r => Array.IndexOf(Regions, r.ROI.Rect))));
        // Every region, kept or not, hands its comparison box on to the child tasks' crop, which takes
        // the kept ones, or with inverse extraction the others.
        Assert.Equal(output.Regions.Count, buffers.Count(b => ((ROIComparisonOutputData)b.Output).ComparisonBoundingBox.IsEnabled));
        Assert.Equal(output.Regions.Count, new Preprocessor(null, new CropComparisonRectProcessor(false)).PreprocessImage(image, buffers.ToList()).Count);
        Assert.Equal(Regions.Length - output.Regions.Count, new Preprocessor(null, new CropComparisonRectProcessor(false) { IsInverseExtract = true }).PreprocessImage(image, buffers.ToList()).Count);
    }
}
