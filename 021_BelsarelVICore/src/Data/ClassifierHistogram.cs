/*
 * Collects histograms keyed by type and scores keyed by class name; adding a key that already
 * exists replaces its entry instead of adding another. Clone copies both dictionaries but shares
 * the histogram objects. Dispose only empties the dictionaries and disposes no histogram, so
 * clones keep working after the original is disposed.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// 輝度分類で作成したヒストグラムと、クラスごとのスコア
/// </summary>
public class ClassifierHistogram : IDisposable
{
    /// <summary>種類ごとのヒストグラム</summary>
    public IDictionary<HistogramType, IHistogram> Histograms { get; } = new Dictionary<HistogramType, IHistogram>();

    /// <summary>クラス名ごとのスコア</summary>
    public IDictionary<string, double> ClassNameScoreDictionary { get; } = new Dictionary<string, double>();

    /// <summary>指定の種類のヒストグラムを持っているか</summary>
    public bool IsContains(HistogramType histogramType) => Histograms.ContainsKey(histogramType);

    /// <summary>ヒストグラムを追加（同じ種類は置き換え）する</summary>
    public void AddHistogram(HistogramType histogramType, IHistogram histogram) => Histograms[histogramType] = histogram;

    /// <summary>クラスのスコアを設定（同じクラスは置き換え）する</summary>
    public void AddClassScore(string className, double score) => ClassNameScoreDictionary[className] = score;

    /// <summary>複製する（ヒストグラムは値を変更しないため共有する）</summary>
    public ClassifierHistogram Clone()
    {
        var clone = new ClassifierHistogram();
        foreach (var (type, histogram) in Histograms) clone.Histograms[type] = histogram;
        foreach (var (name, score) in ClassNameScoreDictionary) clone.ClassNameScoreDictionary[name] = score;
        return clone;
    }

    public void Dispose()
    {
        Histograms.Clear();
        ClassNameScoreDictionary.Clear();
    }
}
