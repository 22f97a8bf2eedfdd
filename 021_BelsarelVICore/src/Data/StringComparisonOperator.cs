namespace Belsarel.VI.Core.Data;

/// <summary>
/// 文字列の比較演算子
/// </summary>
public enum StringComparisonOperator
{
    EqualTo = 0,
    NotEqualTo = 1,
}
