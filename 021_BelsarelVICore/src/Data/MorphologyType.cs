namespace Belsarel.VI.Core.Data;

/// <summary>
/// モルフォロジー演算の種類（値はOpenCVと同じ）
/// </summary>
public enum MorphologyType
{
    /// <summary>収縮</summary>
    Erode = 0,
    /// <summary>膨張</summary>
    Dilate = 1,
    /// <summary>オープニング</summary>
    Opening = 2,
    /// <summary>クロージング</summary>
    Closing = 3,
}
