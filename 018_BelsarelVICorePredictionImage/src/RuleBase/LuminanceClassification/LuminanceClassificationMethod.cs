/*
 * Colour spaces for luminance classification; NonUsed aliases Input, both 0.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;

public enum LuminanceClassificationMethod
{
    Input,
    Grayscale,
    RGB,
    HSV,
    NonUsed = Input,
}
