/*
 * Scores a histogram by the percentage of its counts inside (or, with IsOutRange, outside) a bin
 * range given as fractions 0..1, then compares that score with RateBorder.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// ヒストグラムの範囲と、範囲内の度数の割合による判定
/// </summary>
[Serializable]
[DataContract]
public class HistogramRange
{
    /// <summary>範囲の下限（階級全体に対する割合 0～1）</summary>
    [DataMember(Name = "minBorder")]
    public double MinBorder { get; set; }

    /// <summary>範囲の上限（階級全体に対する割合 0～1）</summary>
    [DataMember(Name = "maxBorder")]
    public double MaxBorder { get; set; } = 1.0;

    /// <summary>範囲外の度数を数えるか</summary>
    [DataMember(Name = "isOutRange")]
    public bool IsOutRange { get; set; }

    /// <summary>合格とするスコア（%）の下限</summary>
    [DataMember(Name = "rateBorder")]
    public double RateBorder { get; set; }

    public HistogramRange() { }

    public HistogramRange(double minBorder, double maxBorder, bool isOutRange, double rateBorder)
    {
        MinBorder = minBorder;
        MaxBorder = maxBorder;
        IsOutRange = isOutRange;
        RateBorder = rateBorder;
    }

    /// <summary>
    /// 範囲内（<see cref="IsOutRange"/>なら範囲外）の度数が全体に占める割合（%）を返す
    /// </summary>
    public double CalcScore(byte[] histogram)
    {
        if (histogram == null) throw new ArgumentNullException(nameof(histogram));
        double total = 0, count = 0;
        // Bin i maps to i/(Length−1), so the first bin is 0 and the last is 1; the floor of 1
        // avoids dividing by zero for a single bin.
        var last = Math.Max(histogram.Length - 1, 1);
        for (var i = 0; i < histogram.Length; i++)
        {
            var position = (double)i / last;
            total += histogram[i];
            // Borders are inclusive: with 256 bins and MinBorder 0.5, bin 128 (0.502) counts and
            // bin 127 (0.498) does not.
            if ((position >= MinBorder && position <= MaxBorder) != IsOutRange) count += histogram[i];
        }
        return total == 0 ? 0 : count / total * 100.0;
    }

    /// <summary>スコアが<see cref="RateBorder"/>以上か</summary>
    public bool CheckScore(double score) => score >= RateBorder;
}
