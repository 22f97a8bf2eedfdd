using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Output;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Engine;

/// <summary>
/// The engine's stand-in model scores class "NG" by a pixel's brightness and "OK" by its darkness.
/// </summary>
public class EnginePredictorTests : IDisposable
{
    /// <summary>
    /// xUnit builds a fresh instance for each test, so each test gets its own folder, which Dispose
    /// removes.
    /// </summary>
    private readonly string dir = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// The file gives the model input size 96x64 and the class names OK and NG.
    /// </summary>
    public EnginePredictorTests() => File.WriteAllText(Path.Combine(dir, "model.txt"), "size 96 64\nOK\nNG\n");

    public void Dispose()
    {
        // PredictableSize is static; leaving it set would make later tests in the process tile
        // their images.
        ImageSegmenter.PredictableSize = null;
        Directory.Delete(dir, true);
    }

    /// <summary>A background of one grey with a disc and a bar of others.</summary>
    private static IImage Draw(int width, int height, int channels, int background, int shape)
    {
        using var mat = new Mat(height, width, MatType.CV_8UC(channels), Scalar.All(background));
        // The disc's colour has a halved middle channel, so multi-channel images are not uniform
        // grey; the bar is always 128.
        Cv2.Circle(mat, new Point(width / 3, height / 2), height / 3, new Scalar(shape, shape / 2, shape), -1);
        Cv2.Rectangle(mat, new Rect(width * 2 / 3, 4, 6, height - 8), Scalar.All(128), -1);
        return new OpenCvImage(mat.ImEncode(".png"));
    }

    private static Mat ToMat(IImage image) => Cv2.ImDecode(image.ToBytes(), ImreadModes.Unchanged);

    private static double Mean(IImage image)
    {
        using var mat = ToMat(image);
        var mean = Cv2.Mean(mat);
        // Averages the per-channel means and scales to 0..1, the same range as a class score.
        return Enumerable.Range(0, image.ChannelNum).Average(c => mean[c]) / 255;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ClassifierScoresFollowTheImageBrightness(bool openVino)
    {
        ImageClassifier classifier = openVino ? new OpenVinoImageClassifier { ModelFilePath = "model.txt" } : new LibTorchImageClassifier { ModelFilePath = "model.txt" };
        classifier.OutputClassNames = ["OK", "NG"];
        classifier.BatchSize = 2;
        // The classifier is created outside the using so its properties can be set first; the
        // block still disposes it.
        using (classifier)
        {
            classifier.Load(dir, "cpu");
            using var dark = Draw(48, 40, 3, 30, 90);
            using var bright = Draw(48, 40, 3, 220, 250);
            // Background 30 with a disc at 90 should favour OK; background 220 with a disc at 250
            // should favour NG.
            var outputs = classifier.Predict([dark, bright]).Cast<ImageClassifierOutput>().ToList();

            Assert.Equal(["OK", "NG"], outputs.Select(o => o.BestClassName));
            for (int i = 0; i < 2; i++)
            {
                // OpenVINO sees the image resized to the model's 96x64, LibTorch the image itself.
                Assert.Same(i == 0 ? dark : bright, outputs[i].InputImage);
                // The NG score equals the image's mean brightness; OpenVINO gets a looser
                // tolerance because it scores the resized image, not the one passed in.
                Assert.Equal(Mean(outputs[i].InputImage), outputs[i].Scores["NG"], openVino ? 0.02 : 0.0001);
                // The two class scores always sum to 1.
                Assert.Equal(1, outputs[i].Scores["OK"] + outputs[i].Scores["NG"], 0.0001);
            }
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SegmenterMapsFollowThePixelsAndTiledMapsMatchWholeOnes(bool openVino)
    {
        ImageSegmenter segmenter = openVino ? new OpenVinoImageSegmenter { ModelFilePath = "model.txt" } : new LibTorchImageSegmenter { ModelFilePath = "model.txt" };
        segmenter.OutputClassNames = ["OK", "NG"];
        using (segmenter)
        {
            segmenter.Load(dir, "cpu");
            using var image = Draw(200, 100, 1, 20, 240);
            using var imageMat = ToMat(image);
            // First prediction with no tile size set, taken as the reference.
            var whole = (ImageSegmenterOutput)segmenter.Predict([image]).Single();
            // Larger than 64x64 (for OpenVINO after resizing to 96x64): tiled, predicted and pasted.
            ImageSegmenter.PredictableSize = 64;
            var tiled = (ImageSegmenterOutput)segmenter.Predict([image]).Single();

            foreach (var name in new[] { "OK", "NG" })
            {
                using var wholeMap = ToMat(whole.ScoreMaps[name]);
                using var tiledMap = ToMat(tiled.ScoreMaps[name]);
                Assert.Equal(new Size(200, 100), wholeMap.Size());
                // An infinity norm of 0 means the tiled map equals the whole-image map at every
                // pixel.
                Assert.Equal(0, Cv2.Norm(wholeMap, tiledMap, NormTypes.INF));
                // "NG" scores each pixel by its value, "OK" by its inverse.
                using var expected = name == "NG" ? imageMat.Clone() : (~imageMat).ToMat();
                // The L1 norm divided by the pixel count is the mean absolute difference per
                // pixel: under 8 grey levels after OpenVINO's resizing, essentially zero for
                // LibTorch.
                Assert.True(Cv2.Norm(expected, wholeMap, NormTypes.L1) / (200 * 100) < (openVino ? 8 : 0.0001));
            }
        }
    }

    [Fact]
    public void PredictTasksInRuntimeGiveSegmentationAndClassificationOutputs()
    {
        var segmentation = new PredictTask(false, null, null, false, null, null, null, null, null,
            new LibTorchImageSegmenter { ModelFilePath = "model.txt", OutputClassNames = ["OK", "NG"] }, "segment", 1);
        var classification = new PredictTask(false, null, null, false, null, null, null, null, null,
            new OpenVinoImageClassifier { ModelFilePath = "model.txt", OutputClassNames = ["OK", "NG"] }, "classify", 1);
        // Saved and read back through the runtime's file, then initialized (with warm-up) without the licensed Load.
        var runtimeFile = Path.Combine(dir, "engine" + PredictRuntime.Extension);
        new PredictRuntime { Tasks = [segmentation, classification], Version = PredictRuntime.MinimumVersion, ImageChannelNum = 1 }.Save(dir, runtimeFile);
        using var runtime = PredictRuntime.LoadPredictRuntime(runtimeFile);
        // The second argument names the runtime's own file inside the folder.
        runtime.Initialize(Path.Combine(dir, PredictRuntime.FileName), "cpu");

        // Background 200 with a disc at 255 makes the image bright overall, which the NG checks
        // below rely on.
        using var image = Draw(64, 48, 1, 200, 255);
        // Outputs come in task order: the segmentation task first, then classification.
        var outputs = runtime.Predict(image).TaskOutputs;

        var segmented = Assert.IsType<SegmentationTaskOutput>(outputs[0]);
        var map = segmented.Regions.Single().Classes.Single(c => c.ClassName == "NG").ScoreMap.CreateImage();
        using (var mapMat = ToMat(map))
        using (var imageMat = ToMat(image))
            Assert.Equal(0, Cv2.Norm(imageMat, mapMat, NormTypes.INF));
        var classified = Assert.IsType<ClassificationTaskOutput>(outputs[1]);
        var classes = classified.Regions.Single().Classes;
        // A mostly bright image should give NG a score above 0.7.
        Assert.True(classes.Single(c => c.ClassName == "NG").Score > 0.7);
        Assert.Equal(1, classes.Sum(c => c.Score), 0.0001);
    }
}
