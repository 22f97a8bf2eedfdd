/*
 * Shape extraction groups: InputContour (0), MeasuredValue, Line, Circle and Polygon (4).
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

public enum ShapeExtractionCategoryType
{
    InputContour,
    MeasuredValue,
    Line,
    Circle,
    Polygon
}
