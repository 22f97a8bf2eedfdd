/*
 * Keys for the per-component arrays in IHistogram.HistogramDictionary.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// ヒストグラムの色成分
/// </summary>
public enum HistogramColorType
{
    Grayscale = 0,
    Red = 1,
    Green = 2,
    Blue = 3,
    Hue = 4,
    Saturation = 5,
    Value = 6,
}
