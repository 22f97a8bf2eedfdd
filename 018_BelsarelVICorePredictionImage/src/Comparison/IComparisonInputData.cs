namespace Belsarel.VI.Core.Prediction.Image.Comparison;

/// <summary>
/// 比較処理の入力データのインターフェース
/// </summary>
public interface IComparisonInputData
{
    /// <summary>
    /// 比較の種類
    /// </summary>
    ComparisonType ComparisonType { get; }
}
