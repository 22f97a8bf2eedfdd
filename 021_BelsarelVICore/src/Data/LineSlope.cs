/*
 * Immutable result of a line fit: the two contour end points on the line and its slope in degrees,
 * all set once by the constructor.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// 輪郭に当てはめた直線
/// </summary>
public class LineSlope
{
    /// <summary>直線上の輪郭の一端</summary>
    public PointD Point0 { get; }

    /// <summary>直線上の輪郭のもう一端</summary>
    public PointD Point1 { get; }

    /// <summary>傾き（度、-90～90、画像の右向きが0で上向き（反時計回り）が正）</summary>
    public double Slope { get; }

    public LineSlope(PointD point0, PointD point1, double slope)
    {
        Point0 = point0;
        Point1 = point1;
        Slope = slope;
    }
}
