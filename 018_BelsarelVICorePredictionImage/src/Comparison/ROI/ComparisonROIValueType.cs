/*
 * Measured quantity of an ROI in a comparison: Brightness (0), Area, Width or Height.
 */
namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

public enum ComparisonROIValueType
{
    Brightness,
    Area,
    Width,
    Height,
}
