namespace Belsarel.VI.Core.Data;

/// <summary>
/// 適応的二値化の閾値算出方法
/// </summary>
public enum AdaptiveThresholdType
{
    /// <summary>近傍の平均値</summary>
    Mean = 0,
    /// <summary>近傍のガウシアン加重平均値</summary>
    Gaussian = 1,
    /// <summary><see cref="Gaussian"/>の別名</summary>
    Gauss = Gaussian,
}
