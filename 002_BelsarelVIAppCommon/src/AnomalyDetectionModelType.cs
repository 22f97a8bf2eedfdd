#pragma warning disable 1591

namespace Belsarel.VI.App.Common;

/// <summary>
/// 異常検知モデル種別を表します。保存値は番号のため、メンバーの順序を変えないでください。
/// </summary>
public enum AnomalyDetectionModelType
{
    /// <summary>PaDiM（既定値）</summary>
    Padim,
    /// <summary>FastFlow</summary>
    Fastflow,
    /// <summary>GLASS</summary>
    Glass
}

#pragma warning restore 1591
