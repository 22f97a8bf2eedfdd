using System;

namespace Belsarel.VI.Core.Prediction.Image.Comparison;

/// <summary>
/// 比較の種類
/// </summary>
[Serializable]
public enum ComparisonType
{
    /// <summary>
    /// ROI 比較
    /// </summary>
    ROI,
}
