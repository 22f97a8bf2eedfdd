using System;

namespace Belsarel.VI.Core.Prediction.Image.Comparison;

/// <summary>
/// 比較ルールのインターフェース
/// </summary>
public interface IComparisonData : IDisposable
{
    /// <summary>
    /// 比較の種類
    /// </summary>
    ComparisonType ComparisonType { get; }

    /// <summary>
    /// リスト内の番号
    /// </summary>
    int Number { get; set; }
}
