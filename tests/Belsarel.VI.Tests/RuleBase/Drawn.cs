using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using OpenCvSharp;

namespace Belsarel.VI.Tests.RuleBase;

/// <summary>Images the rule-base tests draw, and a way to read them back.</summary>
internal static class Drawn
{
    /// <summary>Draws on a black 8-bit image and hands it over as PNG bytes.</summary>
    public static IImage Image(int width, int height, Action<Mat> draw, int channels = 1)
    {
        using var mat = new Mat(height, width, MatType.CV_8UC(channels), Scalar.All(0));
        draw(mat);
        return new OpenCvImage(mat.ToBytes(".png"));
    }

    /// <summary>A copy of the image's pixels as a Mat.</summary>
    public static Mat Pixels(IImage image) => Cv2.ImDecode(image.ToBytes(), ImreadModes.Unchanged);

    /// <summary>The buffer a runtime starts a top-level task with: the whole frame.</summary>
    public static ProcessingImageBuffer Frame(IImage image, System.Drawing.Rectangle? rect = null)
        => new(image, false) { BoundingBox = new BoundingBox { Rect = rect ?? new System.Drawing.Rectangle(0, 0, image.Width, image.Height) } };
}
