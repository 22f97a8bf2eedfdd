namespace Belsarel.VI.Core.Data;

/// <summary>
/// アノテーションの検出状態
/// </summary>
public enum DetectStatus
{
    /// <summary>未設定</summary>
    None = 0,
    /// <summary>未検出</summary>
    Undetected = 1,
    /// <summary>検出</summary>
    Detect = 2,
}
