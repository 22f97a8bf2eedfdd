/*
 * Serializable snapshot of a contour's outer points as integer System.Drawing points, compared by
 * value.
 */
using System.Drawing;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// 出力用の輪郭（点列のみ）
/// </summary>
[Serializable]
[DataContract]
public class ContourOutput
{
    /// <summary>輪郭の点列</summary>
    [DataMember(Name = "points")]
    public List<Point> Points { get; set; } = new();

    public ContourOutput() { }

    public ContourOutput(IContour contour)
    {
        if (contour == null) throw new ArgumentNullException(nameof(contour));
        // Takes every point, using step 1 and no offset.
        Points = contour.Points.ToPoints(0, 0, 1).Select(p => new Point((int)p.X, (int)p.Y)).ToList();
    }

    /// <summary>点列が等しいか</summary>
    public override bool Equals(object obj) => obj is ContourOutput other && Points.SequenceEqual(other.Points);

    /// <summary>
    /// Seeds the hash with the count and folds in each point in order, so lists that are equal
    /// under Equals hash alike.
    /// </summary>
    public override int GetHashCode() => Points.Aggregate(Points.Count, (h, p) => HashCode.Combine(h, p));
}
