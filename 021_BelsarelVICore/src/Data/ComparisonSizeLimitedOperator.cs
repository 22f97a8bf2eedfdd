namespace Belsarel.VI.Core.Data;

/// <summary>
/// 大きさの比較演算子（左辺 演算子 右辺）
/// </summary>
public enum ComparisonSizeLimitedOperator
{
    GreaterThanOrEqual = 0,
    GreaterThan = 1,
    LessThanOrEqual = 2,
    LessThan = 3,
    Equal = 4,
    NotEqual = 5,

    /// <summary><see cref="GreaterThanOrEqual"/>の別名</summary>
    GreatEqual = GreaterThanOrEqual,
    /// <summary><see cref="GreaterThan"/>の別名</summary>
    Greater = GreaterThan,
    /// <summary><see cref="LessThanOrEqual"/>の別名</summary>
    LessEqual = LessThanOrEqual,
    /// <summary><see cref="LessThan"/>の別名</summary>
    Less = LessThan,
}
