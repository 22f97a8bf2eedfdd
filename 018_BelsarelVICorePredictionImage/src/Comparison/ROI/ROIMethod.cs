/*
 * ROI comparison methods; NoneValue aliases Input, so both are 0, and Brightness is 1 here but 0
 * in ComparisonROIValueType.
 */
namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

public enum ROIMethod
{
    Input,
    Brightness,
    Area,
    Width,
    Height,
    NoneValue = Input,
}
