/*
 * Contour source: Image (0) or ScoreMap (1).
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

public enum InputContourType
{
    Image,
    ScoreMap
}
