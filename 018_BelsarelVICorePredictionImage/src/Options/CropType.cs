/*
 * Crop kinds for output processing; a separate type from Preprocessing.CropType, which also has
 * FixedRect at 0 but more members.
 */
namespace Belsarel.VI.Core.Prediction.Image.Options;

public enum CropType
{
    FixedRect,
    ThresholdedRect,
}
