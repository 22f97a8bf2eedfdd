namespace Belsarel.VI.Core.Data;

/// <summary>
/// モルフォロジー演算のカーネル形状（値はOpenCVと同じ）
/// </summary>
public enum KernelShape
{
    /// <summary>矩形</summary>
    Rect = 0,
    /// <summary>十字</summary>
    Cross = 1,

    /// <summary><see cref="Rect"/>の別名</summary>
    Rectangle = Rect,
}
