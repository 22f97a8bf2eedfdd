/*
 * Filters contours by shape. Each Calculate method computes one measure for every enabled Contour
 * and stores it in that contour's Values under a fixed key (area goes in Area, the polygon in
 * Polygon); the matching Check reads it back and clears IsEnabled where it fails. Checks visit
 * only contours that are still enabled and never re-enable one, so successive checks combine as
 * AND. A Check run before its Calculate reads 0. ToBlobList turns the result into blobs.
 */
using OpenCvSharp;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// 輪郭の一覧と形状抽出。Calculate*で各輪郭の値を求め、Check*で範囲内（isOutRangeなら範囲外）の輪郭だけを有効のまま残す。
/// 範囲の最大値が最小値より小さいときは上限なしとする
/// </summary>
public class ContourList : IDisposable
{
    /// <summary>
    /// May also hold IContour types other than Contour; of the members here, only CheckCount, Clone
    /// and Dispose touch those entries.
    /// </summary>
    private readonly List<IContour> _Contours = new();

    /// <summary>有効な輪郭の数（<see cref="CalculateCount"/>で求める）</summary>
    private int _Count;

    /// <summary>輪郭</summary>
    public IList<IContour> Contours => _Contours;

    /// <summary>輪郭を追加する</summary>
    public void Add(IContour contour) => _Contours.Add(contour ?? throw new ArgumentNullException(nameof(contour)));

    private IEnumerable<Contour> Enabled => _Contours.OfType<Contour>().Where(c => c.IsEnabled);

    #region Calculate

    private void Calculate(string key, Func<Contour, double> calc)
    {
        foreach (var contour in Enabled) contour.Values[key] = calc(contour);
    }

    /// <summary>面積（<paramref name="isExcludeHole"/>なら穴を除く）</summary>
    public void CalculateArea(bool isExcludeHole)
    {
        foreach (var contour in Enabled)
        {
            // ContourArea is unsigned by default, so a 100-pixel outer with a 20-pixel hole gives
            // 80 when holes are excluded.
            contour.Area = Cv2.ContourArea(contour.Outer) - (isExcludeHole ? contour.Holes.Sum(h => Cv2.ContourArea(h)) : 0);
        }
    }

    /// <summary>周囲長</summary>
    public void CalculateLength() => Calculate("Length", c => Cv2.ArcLength(c.Outer, true));

    /// <summary>円形度 4πS/L²（円で1）</summary>
    public void CalculateCircularity() => Calculate("Circularity", c =>
    {
        var length = Cv2.ArcLength(c.Outer, true);
        // Equals 1 for a circle and π/4 ≈ 0.785 for a square; a zero perimeter returns 0 instead
        // of dividing by zero.
        return length == 0 ? 0 : 4 * Math.PI * Cv2.ContourArea(c.Outer) / (length * length);
    });

    /// <summary>真円度（中心から輪郭までの最短距離/最長距離）</summary>
    public void CalculateRoundness(RoundnessCenterType roundnessCenterType) => Calculate("Roundness", c =>
    {
        Point2d center;
        if (roundnessCenterType == RoundnessCenterType.CenterOfGravity)
        {
            var m = Cv2.Moments(c.Outer);
            // A zero zeroth moment (no enclosed area) has no centroid, so the first point serves
            // as the center.
            center = m.M00 == 0 ? new Point2d(c.Outer[0].X, c.Outer[0].Y) : new Point2d(m.M10 / m.M00, m.M01 / m.M00);
        }
        else
        {
            var r = Cv2.BoundingRect(c.Outer);
            // Pixel spans are inclusive: X 0 with Width 5 covers pixels 0..4, so the center is 2.
            center = new Point2d(r.X + (r.Width - 1) / 2.0, r.Y + (r.Height - 1) / 2.0);
        }
        var distances = c.Outer.Select(p => Math.Sqrt(Math.Pow(p.X - center.X, 2) + Math.Pow(p.Y - center.Y, 2))).ToList();
        // Nearest distance over farthest distance, which is 1 when all points are equidistant; if
        // every point sits at the center the result is 0.
        return distances.Max() == 0 ? 0 : distances.Min() / distances.Max();
    });

    /// <summary>凸包の辺のうち、長さが範囲内のものの数</summary>
    public void CalculateConvexHull(double minLength, double maxLength) => Calculate("ConvexHull", c =>
    {
        var hull = Cv2.ConvexHull(c.Outer);
        // The modulo pairs the last hull vertex with the first, so the closing edge is counted
        // too.
        return hull.Select((p, i) => p.DistanceTo(hull[(i + 1) % hull.Length])).Count(d => InRange(d, minLength, maxLength));
    });

    /// <summary>有効な輪郭の数</summary>
    public void CalculateCount() => _Count = Enabled.Count();

    /// <summary>当てはめた楕円の長径・短径</summary>
    public void CalculateEllipseDiameter()
    {
        foreach (var contour in Enabled)
        {
            // FitEllipse needs at least five points, so smaller contours use the minimum-area
            // rotated rectangle instead. Width and height come in no fixed order, hence Max and
            // Min.
            var size = contour.Outer.Length >= 5 ? Cv2.FitEllipse(contour.Outer).Size : Cv2.MinAreaRect(contour.Outer).Size;
            contour.Values["EllipseLongDiameter"] = Math.Max(size.Width, size.Height);
            contour.Values["EllipseShortDiameter"] = Math.Min(size.Width, size.Height);
        }
    }

    /// <summary>輪郭上の最も遠い2点間の距離</summary>
    public void CalculateFarthestDistance() => Calculate("FarthestDistance", c =>
    {
        var hull = Cv2.ConvexHull(c.Outer);
        // The farthest pair always lies on hull vertices, so comparing all hull pairs is enough.
        return hull.SelectMany(p => hull.Select(q => p.DistanceTo(q))).Max();
    });

    /// <summary>直線度（当てはめた直線から<paramref name="allowableDistance"/>以内にある輪郭点の割合）</summary>
    public void CalculateLinearity(double allowableDistance) => Calculate("Linearity", c =>
    {
        var line = Cv2.FitLine(c.Outer, DistanceTypes.L2, 0, 0.01, 0.01);
        // With (Vx, Vy) a unit vector, the cross product gives the perpendicular distance to the
        // line; if 8 of 10 points lie within it, the result is 0.8.
        return (double)c.Outer.Count(p => Math.Abs((p.X - line.X1) * line.Vy - (p.Y - line.Y1) * line.Vx) <= allowableDistance) / c.Outer.Length;
    });

    /// <summary>線の長さ（面積Sと周囲長Lが同じ長方形の長辺）</summary>
    public void CalculateLineLength() => Calculate("LineLength", LineLength);

    private static double LineLength(Contour c)
    {
        var half = Cv2.ArcLength(c.Outer, true) / 2;
        // Solves a + b = L/2 and ab = S for the longer side. For a 10×2 rectangle: L 24, half 12,
        // S 20, √(144 − 80) = 8, and (12 + 8)/2 = 10. Shapes more compact than a square make the
        // root negative; it is clamped to 0, giving half/2.
        return (half + Math.Sqrt(Math.Max(half * half - 4 * Cv2.ContourArea(c.Outer), 0))) / 2;
    }

    /// <summary>線密度（面積/最小外接回転矩形の面積）</summary>
    public void CalculateLineDensity() => Calculate("LineDensity", c =>
    {
        var size = Cv2.MinAreaRect(c.Outer).Size;
        // A zero-area rectangle (a straight or single-pixel contour) returns 0 instead of dividing
        // by zero.
        return size.Width * size.Height == 0 ? 0 : Cv2.ContourArea(c.Outer) / (size.Width * size.Height);
    });

    /// <summary>線の傾き（度）</summary>
    public void CalculateLineSlope()
    {
        foreach (var contour in Enabled)
        {
            contour.CalculateLineSlope();
            // Mirrored into Values so that CheckLineSlope can use the generic key lookup.
            contour.Values["LineSlope"] = contour.LineSlope.Slope;
        }
    }

    /// <summary>線幅（中心線上の距離変換値の2倍）の最大・最小・分散</summary>
    public void CalculateLineWidth()
    {
        foreach (var contour in Enabled)
        {
            using var mask = contour.CreateMask(out _);
            using var padded = new Mat();
            // The mask is the size of the bounding rectangle, so the shape touches its edges; this
            // zero frame puts background beyond every outer shape pixel for the distance transform
            // to measure to.
            Cv2.CopyMakeBorder(mask, padded, 1, 1, 1, 1, BorderTypes.Constant, Scalar.All(0));
            using var distance = new Mat();
            Cv2.DistanceTransform(padded, distance, DistanceTypes.L2, DistanceTransformMasks.Precise);
            using var dilated = new Mat();
            // A null kernel means a 3×3 element. A pixel not below its dilated value is a local
            // distance maximum on the shape's center ridge, and twice that distance is the width
            // there.
            Cv2.Dilate(distance, dilated, null);
            var widths = new List<double>();
            var (rows, cols) = (distance.Rows, distance.Cols);
            for (var y = 0; y < rows; y++)
                for (var x = 0; x < cols; x++)
                {
                    var d = distance.At<float>(y, x);
                    if (d > 0 && d >= dilated.At<float>(y, x)) widths.Add(d * 2);
                }
            // Keeps Max, Min and Average from throwing when no ridge pixel is found; in that case
            // all three become 0.
            if (widths.Count == 0) widths.Add(0);
            var average = widths.Average();
            contour.Values["LineMaxWidth"] = widths.Max();
            contour.Values["LineMinWidth"] = widths.Min();
            // Population variance: widths 2 and 4 give an average of 3 and a variance of 1.
            contour.Values["LineVarianceWidth"] = widths.Average(w => (w - average) * (w - average));
        }
    }

    /// <summary>
    /// <paramref name="lineCount"/>角形以下になる最小の許容誤差で多角形近似する（<paramref name="isSmoothing"/>なら輪郭を移動平均で平滑化してから）
    /// </summary>
    public void CalculatePolygonApproximation(int lineCount, bool isSmoothing)
    {
        foreach (var contour in Enabled)
        {
            var points = contour.Outer;
            if (isSmoothing && points.Length > 5)
            {
                points = points.Select((p, i) =>
                {
                    // Uses a circular window i−2..i+2 over the closed contour. It reads the
                    // unsmoothed array because ToArray completes before points is reassigned.
                    var window = Enumerable.Range(-2, 5).Select(k => points[(i + k + points.Length) % points.Length]).ToList();
                    return new OpenCvSharp.Point(Math.Round(window.Average(q => q.X)), Math.Round(window.Average(q => q.Y)));
                }).ToArray();
            }
            // Bisects the tolerance. A larger epsilon drops vertices, so the search closes in on
            // the smallest epsilon that yields at most lineCount vertices. Seeding best at the
            // full perimeter keeps a result even if no midpoint qualifies; 30 halvings leave an
            // interval of the perimeter divided by 2³⁰.
            double low = 0, high = Cv2.ArcLength(points, true);
            var best = Cv2.ApproxPolyDP(points, high, true);
            for (var i = 0; i < 30; i++)
            {
                var epsilon = (low + high) / 2;
                var polygon = Cv2.ApproxPolyDP(points, epsilon, true);
                if (polygon.Length <= lineCount) { best = polygon; high = epsilon; }
                else low = epsilon;
            }
            contour.Polygon = best;
        }
    }

    #endregion

    #region Check

    /// <summary>最大値が最小値より小さいときは上限なし</summary>
    internal static bool InRange(double value, double min, double max) => value >= min && (max < min || value <= max);

    private void Check(Func<Contour, double> value, double min, double max, bool isOutRange)
    {
        // With min 10 and max 20, a value of 15 passes and 25 fails; with min 10 and max 5 there
        // is no upper limit, so 25 passes. isOutRange flips the outcome. The enabled set is listed
        // before any flag changes.
        foreach (var contour in Enabled.ToList()) contour.IsEnabled = InRange(value(contour), min, max) != isOutRange;
    }

    private void Check(string key, double min, double max, bool isOutRange)
        => Check(c => c.Values.TryGetValue(key, out var v) ? v : 0, min, max, isOutRange);

    public void CheckArea(int minArea, int maxArea, bool isOutRange) => Check(c => c.Area ?? 0, minArea, maxArea, isOutRange);
    public void CheckLength(double minLength, double maxLength, bool isOutRange) => Check("Length", minLength, maxLength, isOutRange);
    public void CheckCircularity(double minRate, double maxRate, bool isOutRange) => Check("Circularity", minRate, maxRate, isOutRange);
    public void CheckRoundness(double minRate, double maxRate, bool isOutRange) => Check("Roundness", minRate, maxRate, isOutRange);
    public void CheckConvexHull(int minCount, int maxCount, bool isOutRange) => Check("ConvexHull", minCount, maxCount, isOutRange);
    public void CheckHoles(int minCount, int maxCount, bool isOutRange) => Check(c => c.Holes.Count, minCount, maxCount, isOutRange);
    public void CheckEllipseLongDiameter(double minDiameter, double maxDiameter, bool isOutRange) => Check("EllipseLongDiameter", minDiameter, maxDiameter, isOutRange);
    public void CheckEllipseShortDiameter(double minDiameter, double maxDiameter, bool isOutRange) => Check("EllipseShortDiameter", minDiameter, maxDiameter, isOutRange);
    public void CheckFarthestDistance(double minLength, double maxLength, bool isOutRange) => Check("FarthestDistance", minLength, maxLength, isOutRange);
    public void CheckLinearity(double minRate, double maxRate, bool isOutRange) => Check("Linearity", minRate, maxRate, isOutRange);
    public void CheckLineLength(double minLength, double maxLength, bool isOutRange) => Check("LineLength", minLength, maxLength, isOutRange);
    public void CheckLineDensity(double minDensity, double maxDensity, bool isOutRange) => Check("LineDensity", minDensity, maxDensity, isOutRange);
    public void CheckLineSlope(double minSlope, double maxSlope, bool isOutRange) => Check("LineSlope", minSlope, maxSlope, isOutRange);
    public void CheckLineMaxWidth(double minLength, double maxLength, bool isOutRange) => Check("LineMaxWidth", minLength, maxLength, isOutRange);
    public void CheckLineMinWidth(double minLength, double maxLength, bool isOutRange) => Check("LineMinWidth", minLength, maxLength, isOutRange);
    public void CheckLineVarianceWidth(double minLength, double maxLength, bool isOutRange) => Check("LineVarianceWidth", minLength, maxLength, isOutRange);

    /// <summary>有効な輪郭の数が条件を満たさなければ、全ての輪郭を無効にする</summary>
    public void CheckCount(int minCount, int maxCount, bool isOutRange)
    {
        // Reads _Count from the last CalculateCount, so that call must run after the filters for
        // the count to reflect the survivors. On failure every entry, Contour or not, is disabled;
        // on success nothing changes.
        if (InRange(_Count, minCount, maxCount) == isOutRange)
        {
            foreach (var contour in _Contours) contour.IsEnabled = false;
        }
    }

    /// <summary>近似した多角形が<paramref name="lineCount"/>角形で、全ての辺の長さが範囲内か</summary>
    public void CheckPolygonApproximation(int lineCount, double minLength, double maxLength, bool isOutRange)
    {
        foreach (var contour in Enabled.ToList())
        {
            var polygon = contour.Polygon ?? Array.Empty<OpenCvSharp.Point>();
            // Polygon is null before CalculatePolygonApproximation and is then read as empty. The
            // vertex count must equal lineCount exactly, and every edge, including the closing
            // one, must be in range.
            var inRange = polygon.Length == lineCount
                && polygon.Select((p, i) => p.DistanceTo(polygon[(i + 1) % polygon.Length])).All(d => InRange(d, minLength, maxLength));
            contour.IsEnabled = inRange != isOutRange;
        }
    }

    #endregion

    /// <summary>
    /// 輪郭をブロブにする（<paramref name="isEnabledOnly"/>なら有効な輪郭だけ）。番号は輪郭の並び順
    /// </summary>
    public List<IBlob> ToBlobList(bool isEnabledOnly = true)
    {
        // Indices are taken among Contour items before the enabled filter, so the 1-based labels
        // follow list order and leave the labels of filtered-out contours unused.
        return _Contours.OfType<Contour>().Select((c, i) => (c, i)).Where(x => !isEnabledOnly || x.c.IsEnabled).Select(x =>
        {
            var rect = Cv2.BoundingRect(x.c.Outer);
            // Area falls back to the outer area when CalculateArea was not run; with a zero
            // moment, the centroid falls back to the rect center.
            var m = Cv2.Moments(x.c.Outer);
            return (IBlob)new Blob
            {
                Label = x.i + 1,
                Area = (int)Math.Round(x.c.Area ?? Cv2.ContourArea(x.c.Outer)),
                Rect = new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height),
                Centroid = m.M00 == 0 ? new PointD(rect.X + rect.Width / 2.0, rect.Y + rect.Height / 2.0) : new PointD(m.M10 / m.M00, m.M01 / m.M00),
            };
        }).ToList();
    }

    /// <summary>複製する（輪郭ごとの値と有効・無効も複製する）</summary>
    public ContourList Clone()
    {
        var clone = new ContourList { _Count = _Count };
        // Contour entries are copied, apart from their shared point arrays; other IContour entries
        // are shared by reference.
        foreach (var contour in _Contours) clone._Contours.Add(contour is Contour c ? c.Clone() : contour);
        return clone;
    }

    public void Dispose()
    {
        foreach (var contour in _Contours) contour.Dispose();
        _Contours.Clear();
    }
}
