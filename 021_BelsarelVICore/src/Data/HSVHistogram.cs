/*
 * Builds three histograms from an HSV image, one per channel, each under its own
 * HistogramColorType key.
 */
using Belsarel.VI.Core.Data.OpenCv;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// HSV画像の成分ごとのヒストグラム（色相は0～180）
/// </summary>
public class HSVHistogram : IHistogram
{
    public HistogramType HistogramType => HistogramType.HSV;

    public IDictionary<HistogramColorType, byte[]> HistogramDictionary { get; } = new Dictionary<HistogramColorType, byte[]>();

    /// <summary>
    /// HSV画像のヒストグラムを作成する
    /// </summary>
    /// <param name="image">HSV画像（<see cref="IImage.CreateHSVImage"/>）</param>
    /// <param name="maskImage">マスク画像（0以外の画素だけを数える。nullなら全画素）</param>
    public HSVHistogram(IImage image, IImage maskImage)
    {
        // Hue gets 180 bins because 8-bit OpenCV HSV stores hue as 0..179 (degrees halved);
        // saturation and value use the full 256.
        HistogramDictionary[HistogramColorType.Hue] = OpenCvImage.CalcHistogram(image, 0, maskImage, 180);
        HistogramDictionary[HistogramColorType.Saturation] = OpenCvImage.CalcHistogram(image, 1, maskImage, 256);
        HistogramDictionary[HistogramColorType.Value] = OpenCvImage.CalcHistogram(image, 2, maskImage, 256);
    }
}
