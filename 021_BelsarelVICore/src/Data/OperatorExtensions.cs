namespace Belsarel.VI.Core.Data;

/// <summary>
/// 比較演算子・論理演算子の評価
/// </summary>
public static class OperatorExtensions
{
    /// <summary>
    /// 「左辺 演算子 右辺」を評価する
    /// </summary>
    public static bool Evaluate(this ComparisonOperator op, double left, double right) => op switch
    {
        ComparisonOperator.GreaterThanOrEqual => left >= right,
        ComparisonOperator.GreaterThan => left > right,
        ComparisonOperator.LessThanOrEqual => left <= right,
        ComparisonOperator.LessThan => left < right,
        ComparisonOperator.Equal => left == right,
        ComparisonOperator.NotEqual => left != right,
        _ => throw new ArgumentOutOfRangeException(nameof(op), op, null),
    };

    /// <summary>
    /// 「左辺 演算子 右辺」を評価する
    /// </summary>
    public static bool Evaluate(this ComparisonSizeLimitedOperator op, double left, double right)
        => ((ComparisonOperator)(int)op).Evaluate(left, right);

    /// <summary>
    /// 文字列を比較する（大文字小文字を区別する）
    /// </summary>
    public static bool Evaluate(this StringComparisonOperator op, string left, string right) => op switch
    {
        StringComparisonOperator.EqualTo => string.Equals(left, right, StringComparison.Ordinal),
        StringComparisonOperator.NotEqualTo => !string.Equals(left, right, StringComparison.Ordinal),
        _ => throw new ArgumentOutOfRangeException(nameof(op), op, null),
    };

    /// <summary>
    /// 直前までの結果と今回の結果を結ぶ。<see cref="LogicalOperator.Undefined"/>は今回の結果をそのまま返す
    /// </summary>
    public static bool Evaluate(this LogicalOperator op, bool previous, bool current) => op switch
    {
        LogicalOperator.Undefined => current,
        LogicalOperator.And => previous && current,
        LogicalOperator.Or => previous || current,
        _ => throw new ArgumentOutOfRangeException(nameof(op), op, null),
    };
}
