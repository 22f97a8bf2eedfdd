/*
 * Builds each rule-based parameter list, turns it into a processing data list and runs it on a
 * drawn or generated image. It then converts the data list back with DataToParameter to check that
 * step types, numbers and chosen settings survive. Run wraps the image in a buffer whose box
 * covers the whole image and feeds it through CreateInputData and Process. The score-map test
 * calls Process directly because its input is a named score map. ToMat is also used by the dataset
 * tests.
 */
using Belsarel.VI.App.Common;
using Belsarel.VI.App.Common.RuleBase;
using Belsarel.VI.App.Common.RuleBase.Alignment;
using Belsarel.VI.App.Common.RuleBase.BarcodeReader;
using Belsarel.VI.App.Common.RuleBase.ImageProcessing;
using Belsarel.VI.App.Common.RuleBase.ImageTransformation;
using Belsarel.VI.App.Common.RuleBase.LuminanceClassification;
using Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing;
using Belsarel.VI.App.Common.RuleBase.ShapeExtraction;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;
using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using OpenCvSharp;

namespace Belsarel.VI.Tests.AppCommon;

/// <summary>
/// Each 002 parameter list becomes 018's pipeline, runs on a drawn image, and comes back through DataToParameter.
/// </summary>
public class RuleBaseParameterTests
{
    /// <summary>A dark image with white discs, as an 8-bit image of the given channels.</summary>
    internal static OpenCvImage DrawDiscs(int count, int channels = 1, int value = 255)
    {
        // A background of 20 keeps the image from being all zero; discs of radius 20 are centred
        // on row 60 at x = 40, 100, 160, so three fit across the 200-pixel width.
        using var mat = new Mat(120, 200, MatType.CV_8UC(channels), Scalar.All(20));
        for (int i = 0; i < count; i++)
        {
            Cv2.Circle(mat, new OpenCvSharp.Point(40 + i * 60, 60), 20, Scalar.All(value), -1);
        }
        // Returned from PNG bytes; the caller disposes the image.
        return new OpenCvImage(mat.ImEncode(".png"));
    }

    private static IRuleBaseOutputData Run(IRuleBaseParameterList parameters, IImage image, TaskData task = null)
    {
        // Uses a new TaskData when none is passed; only the alignment test supplies one with a
        // template path.
        var dataList = parameters.CreateRuleBaseDataList(task ?? new TaskData());
        var buffer = new ProcessingImageBuffer(image, false) { BoundingBox = new BoundingBox { Rect = new System.Drawing.Rectangle(0, 0, image.Width, image.Height) } };
        return dataList.Process(dataList.CreateInputData(buffer));
    }

    /// <summary>
    /// Decodes with Unchanged so bit depth and channel count stay as encoded.
    /// </summary>
    internal static Mat ToMat(IImage image) => Mat.FromImageData(((OpenCvImage)image).ToBytes(), ImreadModes.Unchanged);

    /// <summary>
    /// The type and Number of each step, in order, are what the round-trip assertions compare.
    /// </summary>
    private static (Type, int)[] Steps(IRuleBaseParameterList list) => list.RuleBaseParameters.Select(a => (a.GetType(), a.Number)).ToArray();

    [Fact]
    public void ImageProcessingListBinarizesAndRoundTrips()
    {
        var parameters = new ImageProcessingParameterList([new InputImageProcessingParameter(), new GaussianImageProcessingParameter(1), new BinarizationImageProcessingParameter(2) { Threshold = 0.4 }]);
        using var image = DrawDiscs(2);

        using var output = (ImageProcessingOutputData)Run(parameters, image);

        using var mat = ToMat(output.Image);
        using var white = mat.InRange(Scalar.All(255), Scalar.All(255));
        // Two discs of radius 20 cover about 2 × π × 400 ≈ 2513 pixels; the range allows for the
        // blur at their edges.
        Assert.InRange(Cv2.CountNonZero(white), 2400, 2700);
        // Equal counts of 255 and non-zero pixels mean the output holds only 0 and 255.
        Assert.Equal(Cv2.CountNonZero(white), Cv2.CountNonZero(mat));
        // Round trip: the data list made from the parameters is converted back, and step types and
        // numbers must match in order.
        var back = ImageProcessingParameterList.DataToParameter((ImageProcessingDataList)parameters.CreateRuleBaseDataList(null));
        Assert.Equal(Steps(parameters), Steps(back));
    }

    [Fact]
    public void ShapeExtractionListFiltersContoursAndKeepsLineWidthSteps()
    {
        var parameters = new ShapeExtractionParameterList([new InputContourShapeExtractionParameter(InputContourType.Image, 0.5, false),
            new AreaShapeExtractionParameter(1) { MinArea = 100, MaxArea = 100000 }, new LineMaxWidthShapeExtractionParameter(2) { MinLength = 1, MaxLength = 100 },
            new LineMinWidthShapeExtractionParameter(3), new LineVarianceWidthShapeExtractionParameter(4), new HolesShapeExtractionParameter(5) { MaxCount = 3 }], InputContourType.Image);
        using var image = DrawDiscs(2);

        using var output = (ShapeExtractionOutputData)Run(parameters, image);

        // Each disc of about 1257 pixels passes the 100 to 100000 area filter, so both contours
        // stay enabled.
        Assert.Equal(2, output.ContourList.Contours.Count(c => c.IsEnabled));
        var back = ShapeExtractionParameterList.DataToParameter((ShapeExtractionDataList)parameters.CreateRuleBaseDataList(null));
        Assert.Equal(Steps(parameters), Steps(back));
        // The width step's length limits must come back unchanged, not only its type.
        Assert.Equal((1d, 100d), (((LineMaxWidthShapeExtractionParameter)back.RuleBaseParameters[2]).MinLength, ((LineMaxWidthShapeExtractionParameter)back.RuleBaseParameters[2]).MaxLength));
    }

    [Fact]
    public void ScoreMapProcessingListBinarizesEachScoreMap()
    {
        var parameters = new ScoreMapProcessingParameterList([new InputScoreMapProcessingParameter(), new GaussianScoreMapProcessingParameter(1), new BinarizationScoreMapProcessingParameter(2)]);
        // A 32-bit float map at 0.1 with one 0.9 disc where the drawn image has its disc.
        using var scores = new Mat(120, 200, MatType.CV_32FC1, Scalar.All(0.1));
        Cv2.Circle(scores, new OpenCvSharp.Point(40, 60), 20, Scalar.All(0.9), -1);
        using var image = DrawDiscs(1);
        using var scoreMap = new OpenCvImage(scores.Data, 1, 120, 200, 32);
        var dataList = parameters.CreateRuleBaseDataList(null);

        // Process is called directly because the input is a dictionary of named score maps, not an
        // image buffer.
        using var output = (ScoreMapProcessingOutputData)dataList.Process(new ScoreMapProcessingInputData(image, new Dictionary<string, IImage> { ["defect"] = scoreMap }));

        // From x = 80 to the right only the 0.1 background remains, which must be all zero after
        // binarization; the square around the disc centre must not be.
        Assert.True(output.ScoreMaps["defect"].IsAllZero(new System.Drawing.Rectangle(80, 0, 120, 120)));
        Assert.False(output.ScoreMaps["defect"].IsAllZero(new System.Drawing.Rectangle(30, 50, 20, 20)));
        Assert.Equal(Steps(parameters), Steps(ScoreMapProcessingParameterList.DataToParameter((ScoreMapProcessingDataList)dataList)));
    }

    [Fact]
    public void LuminanceClassificationListNamesTheBrightClass()
    {
        var bright = new GrayscaleLuminanceClassificationParameter(1) { ClassName = "bright" };
        bright.GrayScaleHistogramRangeParameter.MinBorder = 0.5;
        bright.GrayScaleHistogramRangeParameter.MaxBorder = 1;
        bright.GrayScaleHistogramRangeParameter.RateBorder = 50;
        var parameters = new LuminanceClassificationParameterList([new InputLuminanceClassificationParameter(), bright], "unknown");
        using var white = new OpenCvImage(new Mat(50, 50, MatType.CV_8UC1, Scalar.All(230)).ImEncode(".png"));
        using var dark = DrawDiscs(1);

        // Only classes scoring 50 or more are kept: the uniform 230 image yields just "bright",
        // the mostly level-20 image just the unknown class name.
        Assert.Equal(["bright"], ((LuminanceClassificationOutputData)Run(parameters, white)).ClassifierHistogram.ClassNameScoreDictionary.Where(a => a.Value >= 50).Select(a => a.Key));
        Assert.Equal(["unknown"], ((LuminanceClassificationOutputData)Run(parameters, dark)).ClassifierHistogram.ClassNameScoreDictionary.Where(a => a.Value >= 50).Select(a => a.Key));
        var back = LuminanceClassificationParameterList.DataToParameter((LuminanceClassificationDataList)parameters.CreateRuleBaseDataList(null));
        // The round trip must keep the step type, the unknown class name and the lower histogram
        // border.
        Assert.Equal((Steps(parameters)[1], "unknown", 0.5), (Steps(back)[1], back.UnknownClassName, ((GrayscaleLuminanceClassificationParameter)back.RuleBaseParameters[1]).GrayScaleHistogramRangeParameter.MinBorder));
    }

    [Fact]
    public void ImageTransformationListRotatesTheImage()
    {
        var parameters = new ImageTransformationParameterList([new InputImageTransformationParameter(), new RotationImageTransformationParameter(1) { Angle = 180 }]);
        using var image = DrawDiscs(1);

        using var output = (ImageTransformationOutputData)Run(parameters, image);

        using var mat = ToMat(output.Image);
        // After 180 degrees the disc centred at (40, 60) moves to about (159, 60), so its old
        // centre reads the background 20 and (160, 60) reads 255.
        Assert.Equal((byte)20, mat.At<byte>(60, 40));
        Assert.Equal((byte)255, mat.At<byte>(60, 160));
        var back = ImageTransformationParameterList.DataToParameter((ImageTransformationDataList)parameters.CreateRuleBaseDataList(null));
        Assert.Equal(180, ((RotationImageTransformationParameter)back.RuleBaseParameters[1]).Angle);
    }

    [Fact]
    public void BarcodeReaderListDecodesADrawnQrCode()
    {
        var parameters = new BarcodeReaderParameterList([new InputBarcodeReaderParameter(), new QrReaderParameter(1)]);
        // Renders "VI-002" as a 160×160 QR code with margin 4; the 4-channel pixel data is
        // converted to gray before encoding.
        var pixels = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 160, Height = 160, Margin = 4 } }.Write("VI-002");
        using var bgra = Mat.FromPixelData(pixels.Height, pixels.Width, MatType.CV_8UC4, pixels.Pixels);
        using var image = new OpenCvImage(bgra.CvtColor(ColorConversionCodes.BGRA2GRAY).ImEncode(".png"));

        using var output = (BarcodeReaderOutputData)Run(parameters, image);

        // Exactly one decoded result, carrying the original text, is expected.
        Assert.Equal("VI-002", Assert.Single(output.BarcodeDecodeOutputs).Text);
        Assert.Equal(Steps(parameters), Steps(BarcodeReaderParameterList.DataToParameter((BarcodeReaderDataList)parameters.CreateRuleBaseDataList(null))));
    }

    /// <summary>The SIFT step keeps its default (unlimited) count of match points.</summary>
    [Fact]
    public void AlignmentListFindsTheTemplateFromTheTaskFiles()
    {
        var dir = Directory.CreateTempSubdirectory("vi002-align").FullName;
        try
        {
            // Uniform noise blurred with a 5×5 Gaussian gives texture for SIFT key points across
            // the whole image.
            using var scene = new Mat(200, 240, MatType.CV_8UC1, Scalar.All(0));
            Cv2.Randu(scene, Scalar.All(0), Scalar.All(255));
            Cv2.GaussianBlur(scene, scene, new OpenCvSharp.Size(5, 5), 0);
            var task = new TaskData { AlignmentTemplateImageFilePath = Path.Combine(dir, TaskData.AlignmentTemplateImageFileName) };
            // The template is the 100×90 crop at (60, 50), written where the task expects its
            // template file.
            using (var template = new Mat(scene, new Rect(60, 50, 100, 90))) Cv2.ImWrite(task.AlignmentTemplateImageFilePath, template);
            var parameters = new AlignmentParameterList([new InputAlignmentParameter(), new SIFTAlignmentParameter(1)], AlignmentInputType.Image);
            using var image = new OpenCvImage(scene.ImEncode(".png"));

            using var output = (AlignmentOutputData)Run(parameters, image, task);

            // The found box must start within 2 pixels of the crop's corner.
            Assert.InRange(output.BoundingBox.X, 58, 62);
            Assert.InRange(output.BoundingBox.Y, 48, 52);
            var back = AlignmentParameterList.DataToParameter((AlignmentDataList)parameters.CreateRuleBaseDataList(task));
            Assert.Equal(Steps(parameters), Steps(back));
        }
        finally
        {
            // The folder is removed even when an assertion fails.
            Directory.Delete(dir, true);
        }
    }
}
