namespace Belsarel.VI.Core.Data;

/// <summary>
/// 明るさの算出方法
/// </summary>
public enum BrightnessType
{
    /// <summary>最小値</summary>
    MinValue = 0,
    /// <summary>最大値</summary>
    MaxValue = 1,
    /// <summary>平均値</summary>
    AverageValue = 2,
    /// <summary>中央値</summary>
    MedianValue = 3,

    /// <summary><see cref="MinValue"/>の別名</summary>
    Minimum = MinValue,
    /// <summary><see cref="MaxValue"/>の別名</summary>
    Maximum = MaxValue,
    /// <summary><see cref="AverageValue"/>の別名</summary>
    Average = AverageValue,
    /// <summary><see cref="MedianValue"/>の別名</summary>
    Median = MedianValue,
    /// <summary>App.Commonの既定値（旧名）。既定値0と同じ<see cref="MinValue"/></summary>
    R = MinValue,
}
