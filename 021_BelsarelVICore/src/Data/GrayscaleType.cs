namespace Belsarel.VI.Core.Data;

/// <summary>
/// グレースケール化の方法
/// </summary>
public enum GrayscaleType
{
    /// <summary>標準（輝度）</summary>
    Standard = 0,
    /// <summary>BGRの平均</summary>
    BGR = 1,
    /// <summary>青プレーン</summary>
    B = 2,
    /// <summary>緑プレーン</summary>
    G = 3,
    /// <summary>赤プレーン</summary>
    R = 4,
}
