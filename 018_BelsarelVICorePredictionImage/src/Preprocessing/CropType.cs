/*
 * Preprocessing crop kinds; None is 4, not 0, so a field left at its default reads FixedRect.
 */
namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

public enum CropType
{
    FixedRect,
    SegmentedRect,
    ClassifiedRect,
    SegmentedAutoRect,
    None,
    ContourFixedRect,
    AlignedRect,
    ComparisonRect,
}
