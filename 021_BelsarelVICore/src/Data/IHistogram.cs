namespace Belsarel.VI.Core.Data;

/// <summary>
/// 色成分ごとのヒストグラム（各256階級、最大度数を255に正規化）
/// </summary>
public interface IHistogram
{
    /// <summary>ヒストグラムの種類</summary>
    HistogramType HistogramType { get; }

    /// <summary>色成分ごとのヒストグラム</summary>
    IDictionary<HistogramColorType, byte[]> HistogramDictionary { get; }
}
