/*
 * Transformation methods; NonUsed aliases Input, so both are 0.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;

public enum ImageTransformationMethod
{
    Input,
    KeystoneCorrection,
    Polar,
    Rotation,
    NonUsed = Input,
}
