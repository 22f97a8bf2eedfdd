/*
 * Read-only point sequence of a contour that can be sampled at a stride with an offset.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// 輪郭の点列
/// </summary>
public class ContourPoints
{
    private readonly IReadOnlyList<PointD> _Points;

    public ContourPoints(IReadOnlyList<PointD> points)
    {
        _Points = points ?? throw new ArgumentNullException(nameof(points));
    }

    /// <summary>
    /// <paramref name="steps"/>点おきに取り出し、オフセットを加えた点の一覧を返す
    /// </summary>
    public List<PointD> ToPoints(int offsetX, int offsetY, int steps)
    {
        // Steps of 0 or less act as 1; 10 points with steps 3 yield indices 0, 3, 6 and 9.
        var step = Math.Max(steps, 1);
        var result = new List<PointD>();
        for (var i = 0; i < _Points.Count; i += step) result.Add(new PointD(_Points[i].X + offsetX, _Points[i].Y + offsetY));
        return result;
    }
}
