/*
 * Holds the key points and descriptor matrix computed on one search region, and matches two such
 * descriptors to find where this one's region lands in the other's original image. Matching pairs
 * descriptors by brute force and fits a rotation, uniform scale and translation with an inlier
 * mask. It stores the inlier points on the other descriptor. It then turns the transformed region
 * centre and size into a rotated box, using the other descriptor's region to map the centre back
 * and add its own angle.
 */
using OpenCvSharp;

namespace Belsarel.VI.Core.Data.OpenCv;

/// <summary>
/// OpenCVの特徴点と特徴量。座標は探索範囲を起こした画像上
/// </summary>
internal sealed class FeatureDescriptor : IFeatureDescriptor
{
    /// <summary>
    /// Row i of _Descriptors describes _KeyPoints[i]; Matching indexes this array with the match
    /// query and train indices, so the two must stay aligned.
    /// </summary>
    private readonly KeyPoint[] _KeyPoints;
    private readonly Mat _Descriptors;
    private readonly NormTypes _NormType;

    /// <summary>探索範囲（元画像上）</summary>
    private readonly BoundingBox _Region;

    /// <summary>
    /// Builds a new list on every read.
    /// </summary>
    public IReadOnlyCollection<PointD> KeyPoints => _KeyPoints.Select(k => new PointD(k.Pt.X, k.Pt.Y)).ToList();

    /// <summary>
    /// Set only when another descriptor's Matching is called with this one as its argument; empty
    /// until then.
    /// </summary>
    public IReadOnlyCollection<PointD> MatchPoints { get; private set; } = Array.Empty<PointD>();

    public FeatureDescriptor(KeyPoint[] keyPoints, Mat descriptors, NormTypes normType, BoundingBox region)
    {
        _KeyPoints = keyPoints;
        _Descriptors = descriptors;
        _NormType = normType;
        _Region = region;
    }

    /// <summary>
    /// 対応点から相似変換（isScalingがfalseなら倍率1）を推定し、この記述子の探索範囲全体が写る元画像上の回転付き矩形を返す。
    /// 相手の<see cref="MatchPoints"/>に使った対応点を設定する
    /// </summary>
    public IBoundingBox Matching(IFeatureDescriptor featureDescriptor, bool isScaling, int maxMatchPointCount)
    {
        var other = (FeatureDescriptor)featureDescriptor;
        // Cleared before any early return so a failed match leaves no points from an earlier call.
        other.MatchPoints = Array.Empty<PointD>();
        if (_Descriptors.Empty() || other._Descriptors.Empty()) return null;

        // Cross-checking keeps a pair only when each descriptor is the other's best match,
        // dropping one-sided matches before the transform fit.
        using var matcher = new BFMatcher(_NormType, crossCheck: true);
        // A limit of 0 or less takes every match; 40 matches with a limit of 10 keep the 10
        // smallest distances.
        var matches = matcher.Match(_Descriptors, other._Descriptors).OrderBy(m => m.Distance).Take(maxMatchPointCount > 0 ? maxMatchPointCount : int.MaxValue).ToList();
        // Two point pairs are the least that fix rotation, scale and translation, so fewer gives
        // null.
        if (matches.Count < 2) return null;

        var from = matches.Select(m => new Point2f(_KeyPoints[m.QueryIdx].Pt.X, _KeyPoints[m.QueryIdx].Pt.Y)).ToArray();
        var to = matches.Select(m => new Point2f(other._KeyPoints[m.TrainIdx].Pt.X, other._KeyPoints[m.TrainIdx].Pt.Y)).ToArray();
        using var fromMat = Mat.FromPixelData(from.Length, 1, MatType.CV_32FC2, from);
        using var toMat = Mat.FromPixelData(to.Length, 1, MatType.CV_32FC2, to);
        using var inliers = new Mat();
        using var affine = Cv2.EstimateAffinePartial2D(fromMat, toMat, inliers);
        if (affine == null || affine.Empty()) return null;

        // The inlier mask has one byte per pair in the order of to, so index i picks the same
        // pair.
        other.MatchPoints = to.Where((_, i) => inliers.At<byte>(i) != 0).Select(p => new PointD(p.X, p.Y)).ToList();

        // The first column of this transform is (s·cos θ, s·sin θ): a = 0.866, b = 0.5 gives scale
        // 1 and angle -30 degrees; with isScaling false the scale is forced to 1 but the angle is
        // kept.
        var (a, b) = (affine.At<double>(0, 0), affine.At<double>(1, 0));
        var scale = isScaling ? Math.Sqrt(a * a + b * b) : 1.0;
        var angle = -Math.Atan2(b, a) * 180.0 / Math.PI;
        // 探索範囲の中心を写し、相手の探索範囲（回転付き）から元画像へ戻す
        var (cx, cy) = (_Region.Width / 2.0, _Region.Height / 2.0);
        // This region's centre in its own crop coordinates is transformed into the other region's
        // crop, then passed to the other region's CreateRotationPointBoundingBox.
        var center = other._Region.CreateRotationPointBoundingBox(new PointD(
            affine.At<double>(0, 0) * cx + affine.At<double>(0, 1) * cy + affine.At<double>(0, 2),
            affine.At<double>(1, 0) * cx + affine.At<double>(1, 1) * cy + affine.At<double>(1, 2)), false);
        var (w, h) = (_Region.Width * scale, _Region.Height * scale);
        // The rectangle is centred on the mapped point: a 100×90 region at scale 1 with centre
        // (110, 95) gives Rect (60, 50, 100, 90).
        return new BoundingBox
        {
            Rect = new System.Drawing.Rectangle((int)Math.Round(center.X - w / 2), (int)Math.Round(center.Y - h / 2), (int)Math.Round(w), (int)Math.Round(h)),
            Angle = angle + other._Region.Angle,
        };
    }

    public void Dispose() => _Descriptors.Dispose();
}
