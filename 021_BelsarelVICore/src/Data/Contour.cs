/*
 * Holds one extracted contour as OpenCV integer points, an outer boundary plus holes, with the
 * shape values that ContourList's Calculate methods store and its Check methods read. The contour
 * itself computes area, a fitted line, a filled drawing and a hole-free mask. Clone shares the
 * point arrays with the original but copies the value dictionary.
 */
using Belsarel.VI.Core.Data.OpenCv;
using OpenCvSharp;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// OpenCVの点列で持つ輪郭と、形状抽出で求めた値
/// </summary>
internal sealed class Contour : IContour
{
    #region Property

    /// <summary>外側の輪郭</summary>
    internal OpenCvSharp.Point[] Outer { get; }

    /// <summary>穴の輪郭</summary>
    internal IReadOnlyList<OpenCvSharp.Point[]> Holes { get; }

    public IBoundingBox BoundingBox { get; set; }

    public bool IsEnabled { get; set; } = true;

    public double? Area { get; internal set; }

    public LineSlope LineSlope { get; private set; }

    /// <summary>
    /// Builds a new ContourPoints on each read, from the outer points only.
    /// </summary>
    public ContourPoints Points => new(Outer.Select(p => new PointD(p.X, p.Y)).ToList());

    /// <summary>形状抽出で求めた値（<see cref="ContourList"/>のCalculate*が設定する）</summary>
    internal Dictionary<string, double> Values { get; } = new();

    /// <summary>多角形近似の頂点</summary>
    internal OpenCvSharp.Point[] Polygon { get; set; }

    #endregion

    public Contour(OpenCvSharp.Point[] outer, IReadOnlyList<OpenCvSharp.Point[]> holes)
    {
        Outer = outer ?? throw new ArgumentNullException(nameof(outer));
        Holes = holes ?? Array.Empty<OpenCvSharp.Point[]>();
    }

    /// <summary>値も含めて複製する</summary>
    internal Contour Clone()
    {
        var clone = new Contour(Outer, Holes)
        {
            BoundingBox = BoundingBox?.Clone(), IsEnabled = IsEnabled, Area = Area, LineSlope = LineSlope, Polygon = Polygon,
        };
        foreach (var (key, value) in Values) clone.Values[key] = value;
        return clone;
    }

    public void CalculateArea() => Area = Cv2.ContourArea(Outer);

    /// <summary>
    /// 最小二乗で直線を当てはめ、輪郭をその直線に射影した両端を端点とする
    /// </summary>
    public void CalculateLineSlope()
    {
        var line = Cv2.FitLine(Outer, DistanceTypes.L2, 0, 0.01, 0.01);
        // Projects each point onto the unit direction (Vx, Vy) through (X1, Y1); the smallest and
        // largest projections become the segment's two ends.
        var ts = Outer.Select(p => (p.X - line.X1) * line.Vx + (p.Y - line.Y1) * line.Vy).ToList();
        var (min, max) = (ts.Min(), ts.Max());
        // Negated because image y grows downward: direction (1, −1) gives 45 degrees. The folds
        // below keep the result in (−90, 90], so (−1, −1), which is 135 before folding, matches
        // (1, 1) at −45.
        var slope = -Math.Atan2(line.Vy, line.Vx) * 180.0 / Math.PI;
        if (slope > 90) slope -= 180;
        else if (slope <= -90) slope += 180;
        LineSlope = new LineSlope(
            new PointD(line.X1 + min * line.Vx, line.Y1 + min * line.Vy),
            new PointD(line.X1 + max * line.Vx, line.Y1 + max * line.Vy), slope);
    }

    public void Draw(IImage image, System.Drawing.Color color)
    {
        var mat = OpenCvImage.GetMat(image);
        Cv2.DrawContours(mat, new[] { Outer }, 0, OpenCvImage.ToScalar(color), -1);
        // Holes are painted 0 after the outer fill, so they end up black rather than keeping their
        // earlier pixels.
        if (Holes.Count > 0) Cv2.DrawContours(mat, Holes, -1, Scalar.All(0), -1);
    }

    /// <summary>穴を除いた内側を255、他を0とした外接矩形の大きさのマスクを作る</summary>
    internal Mat CreateMask(out Rect rect)
    {
        rect = Cv2.BoundingRect(Outer);
        // Shifts the points by the rect origin so that (rect.X, rect.Y) lands at mask (0, 0).
        var offset = new OpenCvSharp.Point(-rect.X, -rect.Y);
        var mask = new Mat(rect.Height, rect.Width, MatType.CV_8UC1, Scalar.All(0));
        Cv2.DrawContours(mask, new[] { Outer }, 0, Scalar.All(255), -1, offset: offset);
        if (Holes.Count > 0) Cv2.DrawContours(mask, Holes, -1, Scalar.All(0), -1, offset: offset);
        return mask;
    }

    public void Dispose() { }
}
