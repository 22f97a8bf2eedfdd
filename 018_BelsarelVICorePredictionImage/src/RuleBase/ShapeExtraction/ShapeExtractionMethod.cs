/*
 * Shape extraction measures with InputContour at 0; values follow member order, so Count is 12 and
 * LineVarianceWidth is 18.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

public enum ShapeExtractionMethod
{
    InputContour,
    Area,
    ContourLength,
    Holes,
    Roundness,
    Circularity,
    Linearity,
    ConvexHull,
    LineLength,
    PolygonApproximation,
    FarthestDistance,
    LineSlope,
    Count,
    EllipseShortDiameter,
    EllipseLongDiameter,
    LineDensity,
    LineMaxWidth,
    LineMinWidth,
    LineVarianceWidth
}
