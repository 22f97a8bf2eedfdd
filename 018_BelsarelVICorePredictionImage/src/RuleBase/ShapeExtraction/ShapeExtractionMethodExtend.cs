/*
 * Maps shape-extraction methods to their categories through an extension method, so callers can
 * write method.GetCategoryType(). Methods that share a category fall through stacked case labels
 * to a single return.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction
{
    public static class ShapeExtractionMethodExtend
    {
        public static ShapeExtractionCategoryType GetCategoryType(this ShapeExtractionMethod shapeExtractionMethod)
        {
            // For example, LineSlope falls through to Line together with Linearity, and
            // LineMaxWidth returns MeasuredValue. Ten methods map to MeasuredValue, four to
            // Circle, two each to Line and Polygon, and one to InputContour.
            switch (shapeExtractionMethod)
            {
                case ShapeExtractionMethod.InputContour:
                    return ShapeExtractionCategoryType.InputContour;
                case ShapeExtractionMethod.Area:
                case ShapeExtractionMethod.ContourLength:
                case ShapeExtractionMethod.Holes:
                case ShapeExtractionMethod.LineLength:
                case ShapeExtractionMethod.FarthestDistance:
                case ShapeExtractionMethod.Count:
                case ShapeExtractionMethod.LineDensity:
                case ShapeExtractionMethod.LineMaxWidth:
                case ShapeExtractionMethod.LineMinWidth:
                case ShapeExtractionMethod.LineVarianceWidth:
                    return ShapeExtractionCategoryType.MeasuredValue;
                case ShapeExtractionMethod.Linearity:
                case ShapeExtractionMethod.LineSlope:
                    return ShapeExtractionCategoryType.Line;
                case ShapeExtractionMethod.Roundness:
                case ShapeExtractionMethod.Circularity:
                case ShapeExtractionMethod.EllipseShortDiameter:
                case ShapeExtractionMethod.EllipseLongDiameter:
                    return ShapeExtractionCategoryType.Circle;
                case ShapeExtractionMethod.ConvexHull:
                case ShapeExtractionMethod.PolygonApproximation:
                    return ShapeExtractionCategoryType.Polygon;
                default:
                    // Any method value without a case here throws NotImplementedException with
                    // that value's name in the message, so a new method needs its own case to get
                    // a category.
                    throw new NotImplementedException("Not implemeted: " + shapeExtractionMethod.ToString());
            }
        }
    }
}
