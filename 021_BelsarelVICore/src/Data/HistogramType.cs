namespace Belsarel.VI.Core.Data;

/// <summary>
/// ヒストグラムの種類
/// </summary>
public enum HistogramType
{
    Grayscale = 0,
    RGB = 1,
    HSV = 2,
}
