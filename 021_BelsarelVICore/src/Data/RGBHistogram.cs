/*
 * Builds one histogram per channel of a three-channel image as soon as the object is constructed.
 * The results are kept in a dictionary keyed by colour and are not recalculated later.
 */
using Belsarel.VI.Core.Data.OpenCv;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// BGR画像の色成分ごとのヒストグラム
/// </summary>
public class RGBHistogram : IHistogram
{
    public HistogramType HistogramType => HistogramType.RGB;

    public IDictionary<HistogramColorType, byte[]> HistogramDictionary { get; } = new Dictionary<HistogramColorType, byte[]>();

    /// <summary>
    /// 3チャンネル（BGR）画像のヒストグラムを作成する
    /// </summary>
    /// <param name="image">BGR画像</param>
    /// <param name="maskImage">マスク画像（0以外の画素だけを数える。nullなら全画素）</param>
    public RGBHistogram(IImage image, IImage maskImage)
    {
        // Channel indexes follow BGR order, so index 0 is Blue and index 2 is Red. Each call asks
        // for 256 bins, one for each 8-bit level.
        HistogramDictionary[HistogramColorType.Blue] = OpenCvImage.CalcHistogram(image, 0, maskImage, 256);
        HistogramDictionary[HistogramColorType.Green] = OpenCvImage.CalcHistogram(image, 1, maskImage, 256);
        HistogramDictionary[HistogramColorType.Red] = OpenCvImage.CalcHistogram(image, 2, maskImage, 256);
    }
}
