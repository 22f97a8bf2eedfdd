/*
 * Rule step types with None at 0, so a field left at its default reads as None.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase;

public enum RuleBaseType
{
    None,

    ImageProcessing,

    ScoreMapProcessing,

    ShapeExtract,

    Alignment,

    LuminanceClassification,

    ImageTransformation,

    BarcodeReader,
}
