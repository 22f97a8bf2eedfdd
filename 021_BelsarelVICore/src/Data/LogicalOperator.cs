namespace Belsarel.VI.Core.Data;

/// <summary>
/// 条件同士を結ぶ論理演算子
/// </summary>
public enum LogicalOperator
{
    /// <summary>未指定（先頭の条件）</summary>
    Undefined = 0,
    And = 1,
    Or = 2,
}
