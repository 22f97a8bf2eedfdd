/*
 * Covers engine helpers. It checks the device queries on a machine with no CUDA device and only
 * the OpenVINO CPU, the padding of images up to a base size, and the merging and smoothing of
 * tiled score maps.
 */
using System.Drawing;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Engine;
using OpenCvSharp;

namespace Belsarel.VI.Tests.Engine;

public class EngineUtilityTests
{
    private static Mat ToMat(IImage image) => Cv2.ImDecode(image.ToBytes(), ImreadModes.Unchanged);

    private static IImage Gray(int width, int height, int value) => OpenCvImage.CreateGrayRectangle(width, height, value);

    [Fact]
    public void DeviceQueriesReportNoCudaDeviceAndTheOpenVinoCpu()
    {
        var status = CudaUtils.GetCudaStatus(out int errorNo);
        // A nonzero status means the CUDA query did not succeed.
        Assert.NotEqual(0, (int)status);
        Assert.Equal(100, errorNo); // cudaErrorNoDevice
        Assert.False(CudaUtils.CheckDriverCompatibility());
        Assert.Empty(CudaUtils.GetDevicePropList());
        Assert.Equal(["CPU"], OpenVinoDeviceInfo.AvailableDeviceNames);
    }

    [Fact]
    public void AdjustImagePadsToTheBaseSizeWithTheImageCentred()
    {
        var calculater = new ImageSizeCalculater();
        using var image = Gray(13, 10, 200);
        // 13x10 pads to 16x16, and the image sits at ((16-13)/2, (16-10)/2) = (1,3).
        var (padded, rect) = calculater.AdjustImage(image).Value;
        using (padded)
        using (var mat = ToMat(padded))
        {
            Assert.Equal((16, 16), (padded.Width, padded.Height));
            Assert.Equal(new Rectangle(1, 3, 13, 10), rect);
            Assert.Equal(13 * 10, Cv2.CountNonZero(mat));
            // At takes row then column: (3,1) is the image's top-left pixel and (12,13) its
            // bottom-right, since 3+10-1 = 12 and 1+13-1 = 13.
            Assert.Equal(200, mat.At<byte>(3, 1));
            Assert.Equal(200, mat.At<byte>(12, 13));
        }
        using var fitting = Gray(24, 8, 1);
        // A size that needs no padding gives null rather than a copy.
        Assert.Null(calculater.AdjustImage(fitting));
        calculater.BaseSize = 32;
        // With base 32, 33 rounds up to 64 by default, down to 32 when the flag is false, and 0
        // gives 32.
        Assert.Equal((64, 32, 32), (calculater.AdjustSize(33), calculater.AdjustSize(33, false), calculater.AdjustSize(0)));
    }

    [Fact]
    public void MergedTilesBlendTheirOverlapWhichSmoothingSoftens()
    {
        using var map = Gray(100, 50, 0);
        using var left = Gray(60, 50, 200);
        using var right = Gray(60, 50, 100);
        // The first tile lands on an empty map, so no overlap is reported.
        Assert.Empty(ImagePredictor.MergeSplitScoremaps(map, left, new Rectangle(0, 0, 60, 50)));
        // The second tile starts at x = 40 and overlaps the first over columns 40 to 59.
        var overlaps = ImagePredictor.MergeSplitScoremaps(map, right, new Rectangle(40, 0, 60, 50));

        Assert.Equal([new Rectangle(40, 0, 20, 50)], overlaps);
        using (var merged = ToMat(map))
            Assert.Equal((200, 150, 100), (merged.At<byte>(25, 39), merged.At<byte>(25, 50), merged.At<byte>(25, 60)));

        ImagePredictor.SmoothScoremap(map, overlaps);
        using var smoothed = ToMat(map);
        // Inside the blended band the map stays even, at the middle as at the bottom edge.
        Assert.Equal((150, 150), (smoothed.At<byte>(25, 50), smoothed.At<byte>(49, 50)));
        // Smoothing pulls the columns just outside the band toward 150 without reaching it.
        Assert.InRange(smoothed.At<byte>(25, 39), 151, 199);
        Assert.InRange(smoothed.At<byte>(25, 60), 101, 149);
    }
}
