/*
 * Represents a rectangle rotated by Angle degrees about its own centre, and converts points and
 * rectangles between the source image and the rectangle's local frame. Every conversion, corner
 * and containment test goes through Rotate, and the sign of the angle passed in selects the
 * direction. Clone is a memberwise copy, and because Rect is a struct and Angle a double, the copy
 * of these fields is independent of the original.
 */
using System.Drawing;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// 回転付きの矩形領域
/// </summary>
[Serializable]
[DataContract]
public class BoundingBox : IBoundingBox
{
    #region Property

    /// <summary>回転前の矩形</summary>
    [DataMember(Name = "rect")]
    public Rectangle Rect { get; set; }

    /// <summary>回転角度（度、反時計回り）</summary>
    [DataMember(Name = "angle")]
    public double Angle { get; set; }

    public int X => Rect.X;
    public int Y => Rect.Y;
    public int Width => Rect.Width;
    public int Height => Rect.Height;

    #endregion

    #region Method

    public virtual IBoundingBox Clone() => (IBoundingBox)MemberwiseClone();

    /// <summary>
    /// 矩形中心周りの回転（矩形の向き→画像の向き）で点を写す
    /// </summary>
    private PointD Rotate(double x, double y, double angle)
    {
        var cx = Rect.X + Rect.Width / 2.0;
        var cy = Rect.Y + Rect.Height / 2.0;
        var rad = angle * Math.PI / 180.0;
        var cos = Math.Cos(rad);
        var sin = Math.Sin(rad);
        var dx = x - cx;
        var dy = y - cy;
        // Example at 90 degrees: the point one pixel right of the centre (dx 1, dy 0) maps to (cx,
        // cy - 1), which is one pixel up in image coordinates where y grows downward.
        return new PointD(cx + dx * cos + dy * sin, cy - dx * sin + dy * cos);
    }

    public PointD CreateRotationPointBoundingBox(PointD point, bool inverse)
        => inverse ? Rotate(point.X, point.Y, Angle) : Rotate(point.X + Rect.X, point.Y + Rect.Y, Angle);

    public IBoundingBox CreateRotationRectangleBoundingBox(Rectangle rect)
    {
        // Only the centre of rect is rotated; the result keeps rect's size and this box's Angle,
        // and is placed so that its centre falls on the rotated point.
        var center = Rotate(Rect.X + rect.X + rect.Width / 2.0, Rect.Y + rect.Y + rect.Height / 2.0, Angle);
        return new BoundingBox
        {
            Rect = new Rectangle((int)Math.Round(center.X - rect.Width / 2.0), (int)Math.Round(center.Y - rect.Height / 2.0), rect.Width, rect.Height),
            Angle = Angle,
        };
    }

    public IBoundingBox ProjectBoundingBox(IBoundingBox boundingBox)
    {
        var r = boundingBox.Rect;
        // Rotating by -Angle undoes this box's rotation, subtracting Rect.X and Rect.Y makes the
        // position local, and the resulting angle is relative to this box.
        var center = Rotate(r.X + r.Width / 2.0, r.Y + r.Height / 2.0, -Angle);
        return new BoundingBox
        {
            Rect = new Rectangle((int)Math.Round(center.X - Rect.X - r.Width / 2.0), (int)Math.Round(center.Y - Rect.Y - r.Height / 2.0), r.Width, r.Height),
            Angle = boundingBox.Angle - Angle,
        };
    }

    /// <summary>回転後の4頂点</summary>
    private PointD[] GetCorners() =>
    [
        Rotate(Rect.Left, Rect.Top, Angle), Rotate(Rect.Right, Rect.Top, Angle),
        Rotate(Rect.Right, Rect.Bottom, Angle), Rotate(Rect.Left, Rect.Bottom, Angle),
    ];

    public Rectangle GetRotatedRectangle()
    {
        // Otherwise the result is the bounds of the four rotated corners, with Floor and Ceiling
        // rounding outward. Example: (0,0,10,10) at 45 degrees has corners from about -2.07 to
        // 12.07, which gives -3 to 13, a width of 16.
        if (Angle == 0.0) return Rect;
        var corners = GetCorners();
        return Rectangle.FromLTRB(
            (int)Math.Floor(corners.Min(p => p.X)), (int)Math.Floor(corners.Min(p => p.Y)),
            (int)Math.Ceiling(corners.Max(p => p.X)), (int)Math.Ceiling(corners.Max(p => p.Y)));
    }

    /// <summary>元画像上の点が回転後の領域に含まれるか</summary>
    private bool Contains(PointD point)
    {
        var p = Rotate(point.X, point.Y, -Angle);
        // All four edges count as inside.
        return p.X >= Rect.Left && p.X <= Rect.Right && p.Y >= Rect.Top && p.Y <= Rect.Bottom;
    }

    public IBoundingBox GetContainsCenterPointBoundingBox(IList<IBoundingBox> candidates)
    {
        var center = new PointD(Rect.X + Rect.Width / 2.0, Rect.Y + Rect.Height / 2.0);
        // Candidates whose rotated area contains this box's centre are ranked by the squared
        // distance from their unrotated centre to it, and the nearest one wins; the result is null
        // if none qualifies or candidates is null.
        return candidates?
            .Where(c => c != null && new BoundingBox { Rect = c.Rect, Angle = c.Angle }.Contains(center))
            .OrderBy(c => Math.Pow(c.X + c.Width / 2.0 - center.X, 2) + Math.Pow(c.Y + c.Height / 2.0 - center.Y, 2))
            .FirstOrDefault();
    }

    public bool Equal(IBoundingBox boundingBox)
        => boundingBox != null && Rect == boundingBox.Rect && Angle == boundingBox.Angle;

    public bool IsTopLeft() => Rect.X == 0 && Rect.Y == 0;

    public void Scaling(double scale)
    {
        // Each value is truncated toward zero after scaling, so 15 * 0.5 = 7.5 becomes 7; Angle is
        // not changed.
        Rect = new Rectangle((int)(Rect.X * scale), (int)(Rect.Y * scale), (int)(Rect.Width * scale), (int)(Rect.Height * scale));
    }

    /// <summary>
    /// The invariant culture keeps a dot as the decimal separator, for example "10 20 30 40 12.5".
    /// </summary>
    public string ToStringRegion() => FormattableString.Invariant($"{Rect.X} {Rect.Y} {Rect.Width} {Rect.Height} {Angle}");

    #endregion
}
