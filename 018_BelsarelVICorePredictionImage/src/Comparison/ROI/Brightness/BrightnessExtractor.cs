/*
 * Reduces an image to a single brightness number. Multi-channel images are first turned into a
 * grayscale copy, their bytes are read, and the chosen statistic (minimum, maximum, mean or
 * median) is computed. The median comes from a 256-bin histogram searched by ValueAt.
 */
using System;
using System.Linq;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Brightness;

/// <summary>
/// 画像の明るさを算出する
/// </summary>
public static class BrightnessExtractor
{
    /// <summary>
    /// 画像の明るさを算出する。カラー画像はグレースケールにしてから算出する。
    /// </summary>
    /// <param name="image">対象画像</param>
    /// <param name="brightnessType">算出方法</param>
    /// <returns>明るさ</returns>
    public static double Extract(IImage image, BrightnessType brightnessType)
    {
        if (image == null)
        {
            throw new ArgumentNullException(nameof(image));
        }

        byte[] pixels;
        if (image.ChannelNum > 1)
        {
            // The grayscale copy is disposed when this block ends, after its bytes have been
            // taken.
            using var grayImage = image.CreateGrayscaledImage();
            pixels = grayImage.ToDataBytes();
        }
        else
        {
            pixels = image.ToDataBytes();
        }

        // An empty image yields 0.0 rather than letting Min, Max or Average throw on an empty
        // sequence.
        if (pixels.Length == 0)
        {
            return 0.0;
        }

        switch (brightnessType)
        {
            case BrightnessType.MinValue:
                return pixels.Min();
            case BrightnessType.MaxValue:
                return pixels.Max();
            case BrightnessType.AverageValue:
                return pixels.Average(a => (double)a);
            case BrightnessType.MedianValue:
                {
                    // The median is read from the 256-bin histogram; an even count averages the two
                    // middle values.
                    var histogram = new int[256];
                    foreach (var pixel in pixels)
                    {
                        histogram[pixel]++;
                    }
                    // For pixels {10, 20, 30, 40}, the indices are 1 and 2, giving (20 + 30) / 2 =
                    // 25. For an odd length such as 5, both indices are 2.
                    return (ValueAt(histogram, (pixels.Length - 1) / 2) + ValueAt(histogram, pixels.Length / 2)) / 2.0;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(brightnessType));
        }
    }

    /// <summary>
    /// ヒストグラムで小さい方から index 番目の画素値を求める
    /// </summary>
    private static int ValueAt(int[] histogram, int index)
    {
        var count = 0;
        for (int value = 0; value < histogram.Length; value++)
        {
            count += histogram[value];
            // Returns the first value whose running count passes index: with histogram[10] = 2 and
            // index 1, the count reaches 2 > 1 and the result is 10.
            if (count > index)
            {
                return value;
            }
        }
        // Reached only when index is at least the pixel total, which Extract's indices never are.
        return histogram.Length - 1;
    }
}
