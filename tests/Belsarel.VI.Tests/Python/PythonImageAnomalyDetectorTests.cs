using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Engine;
using OpenCvSharp;
using DRectangle = System.Drawing.Rectangle;
using DSize = System.Drawing.Size;

namespace Belsarel.VI.Tests.Python;

public class PythonImageAnomalyDetectorTests
{
    /// <summary>Reaches the protected steps around the service call: images prepared for it, its output parsed.</summary>
    private sealed class Detector(DSize trainingSize, bool split)
        : PythonImageAnomalyDetector("py", trainingSize, 1, split, "f.pkl", "m.npz", "s.npz")
    {
        /// <summary>Prepares the images and parses, as the service's score maps, the prepared images themselves.</summary>
        public IImage RoundTrip(IImage image)
        {
            OutputClassNames = ["anomaly"];
            var prepared = PrepareImages([image]);
            try
            {
                var output = (IImageSegmenterOutput)ParseOutputs(prepared.Select(i => i.ToBytes("png")).ToList(), [image], prepared).Single();
                return output.ScoreMaps["anomaly"];
            }
            finally
            {
                prepared.ForEach(i => i.Dispose());
            }
        }
    }

    private static OpenCvImage Squares(int width, int height, params Rect[] squares)
    {
        using var mat = new Mat(height, width, MatType.CV_8UC1, Scalar.All(0));
        foreach (var square in squares) Cv2.Rectangle(mat, square, Scalar.All(255), -1);
        return new OpenCvImage(mat.ToBytes(".png"));
    }

    private static byte[] Pixels(IImage image) => image.ToDataBytes();

    [Fact]
    public void TrainableSizeGrowsByOneHundredThousandPixelsPerFreeGigabyteAbove886()
    {
        var free = SystemInformation.GetMemoryMetrics().Free / 1024.0;
        Assert.InRange(PythonImageAnomalyDetector.GetTrainableImageSize(), (free - 8.86) * 100000 - 10000, (free - 8.86) * 100000 + 10000);
    }

    [Fact]
    public void SplitSizeKeepsFittingImagesAndOtherwiseGivesOverlappingMultiplesOf32UpTo1024()
    {
        Assert.Equal(new DSize(900, 1000), PythonImageAnomalyDetector.GetSplitSize(new DSize(900, 1000), 1000000));
        Assert.Equal(new DSize(992, 992), PythonImageAnomalyDetector.GetSplitSize(new DSize(2500, 2500), 1000000));
        Assert.Equal(new DSize(1024, 1024), PythonImageAnomalyDetector.GetSplitSize(new DSize(4000, 3000), 1000000));
        // A tile that would divide the image exactly grows by 32, so neighbouring tiles overlap.
        Assert.Equal(new DSize(1056, 1056), PythonImageAnomalyDetector.GetSplitSize(new DSize(2048, 2048), 1024 * 1024));
    }

    [Fact]
    public void SplitImageCutsOverlappingTilesColumnByColumnUpToTheImageEdges()
    {
        using var image = Squares(201, 100, new Rect(180, 80, 10, 10));
        var tiles = PythonImageAnomalyDetector.GetSplitImage(image, new DSize(64, 64));
        try
        {
            // 4 columns step (4*64-201)/3 = 18 short of 64, the last clamped to 201-64; 2 rows step 100-64.
            Assert.Equal(new[] { 0, 46, 92, 137 }.SelectMany(x => new[] { new DRectangle(x, 0, 64, 64), new DRectangle(x, 36, 64, 64) }), tiles.Values);
            foreach (var (tile, rect) in tiles)
            {
                using var expected = image.Crop(rect);
                Assert.Equal(Pixels(expected), Pixels(tile));
            }
        }
        finally
        {
            foreach (var tile in tiles.Keys) tile.Dispose();
        }
    }

    [Fact]
    public void SplitModeMergesTileMapsIntoOneMapOfTheImage()
    {
        // One square in the first tile only, one in the last column only: the two edges of the image.
        using var image = Squares(201, 100, new Rect(5, 5, 10, 10), new Rect(185, 80, 10, 10));
        using var map = new Detector(new DSize(64, 64), split: true).RoundTrip(image);
        Assert.Equal(Pixels(image), Pixels(map));
    }

    [Fact]
    public void PaddedModeCentresTheImageAndCropsTheMapBackToIt()
    {
        using var small = Squares(50, 30, new Rect(10, 10, 8, 8));
        using var smallMap = new Detector(new DSize(64, 64), split: false).RoundTrip(small);
        Assert.Equal(Pixels(small), Pixels(smallMap));

        // Larger than the training size: shrunk to 64x32 inside the pad, then scaled back to 128x64.
        using var large = Squares(128, 64, new Rect(32, 16, 64, 32));
        using var largeMap = new Detector(new DSize(64, 64), split: false).RoundTrip(large);
        Assert.Equal((128, 64), (largeMap.Width, largeMap.Height));
        Assert.Equal(new DRectangle(32, 16, 64, 32), largeMap.GetConnectedComponetBlobs(0.5).Single().Rect);
    }
}
