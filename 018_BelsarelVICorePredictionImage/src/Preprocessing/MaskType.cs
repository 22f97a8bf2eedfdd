/*
 * Mask kinds: Segmented (0), SegmentedInverse, Fixed and Inheritance (3).
 */
namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

public enum MaskType
{
    Segmented,
    SegmentedInverse,
    Fixed,
    Inheritance,
}
