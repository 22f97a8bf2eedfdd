namespace Belsarel.VI.Core.Data;

/// <summary>
/// 画像の色（チャンネル）の種類
/// </summary>
public enum ColorType
{
    /// <summary>BGRカラー</summary>
    Bgr = 0,
    /// <summary>青プレーン</summary>
    Blue = 1,
    /// <summary>緑プレーン</summary>
    Green = 2,
    /// <summary>赤プレーン</summary>
    Red = 3,
    /// <summary>未変換</summary>
    Raw = 4,
}
