namespace Belsarel.VI.Core.Data;

/// <summary>
/// リサイズの方法
/// </summary>
public enum ResizeMode
{
    /// <summary>既定（バイリニア補間で縦横を指定サイズにする）</summary>
    Default = 0,
    /// <summary>最近傍補間</summary>
    Nearest = 1,
    /// <summary>バイリニア補間</summary>
    Bilinear = 2,
    /// <summary>バイキュービック補間</summary>
    Bicubic = 3,
    /// <summary>面積平均（縮小向け）</summary>
    Area = 4,
    /// <summary>縦横比を保って縮小し、余白を黒で埋める</summary>
    KeepAspectRatio = 5,
    /// <summary><see cref="Default"/>で変えたサイズから元のサイズへ戻す</summary>
    Reverse = 6,

    /// <summary><see cref="Default"/>の別名</summary>
    None = Default,
    /// <summary><see cref="Default"/>の別名</summary>
    Resize = Default,
    /// <summary><see cref="Nearest"/>の別名</summary>
    NearestNeighbour = Nearest,
    /// <summary><see cref="Bilinear"/>の別名</summary>
    LinearInterpolation = Bilinear,
    /// <summary><see cref="Area"/>の別名</summary>
    DownSampling = Area,
}
