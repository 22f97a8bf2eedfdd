#pragma warning disable 1591

namespace Belsarel.VI.App.Common;

/// <summary>
/// アノテーションの検出状態を表します。
/// </summary>
public enum DetectStatus
{
    /// <summary>未設定</summary>
    None,
    /// <summary>検出対象あり</summary>
    Detect,
    /// <summary>検出対象なし</summary>
    Undetected
}

#pragma warning restore 1591
