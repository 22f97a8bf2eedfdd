namespace Belsarel.VI.Core.Data;

/// <summary>
/// 数値の比較演算子（左辺 演算子 右辺）
/// </summary>
public enum ComparisonOperator
{
    GreaterThanOrEqual = 0,
    GreaterThan = 1,
    LessThanOrEqual = 2,
    LessThan = 3,
    Equal = 4,
    NotEqual = 5,

    /// <summary><see cref="GreaterThanOrEqual"/>の別名</summary>
    GreatEqual = GreaterThanOrEqual,
}
