/*
 * Builds a single histogram from channel 0 with 256 bins and stores it under the Grayscale key, in
 * the same dictionary shape that the other IHistogram types use.
 */
using Belsarel.VI.Core.Data.OpenCv;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// グレースケール画像のヒストグラム
/// </summary>
public class GrayscaleHistogram : IHistogram
{
    public HistogramType HistogramType => HistogramType.Grayscale;

    public IDictionary<HistogramColorType, byte[]> HistogramDictionary { get; } = new Dictionary<HistogramColorType, byte[]>();

    /// <summary>
    /// 1チャンネル画像のヒストグラムを作成する
    /// </summary>
    /// <param name="image">1チャンネル画像</param>
    /// <param name="maskImage">マスク画像（0以外の画素だけを数える。nullなら全画素）</param>
    public GrayscaleHistogram(IImage image, IImage maskImage)
    {
        HistogramDictionary[HistogramColorType.Grayscale] = OpenCvImage.CalcHistogram(image, 0, maskImage, 256);
    }
}
