/*
 * A double-precision point that can be serialized, with X and Y stored under the names "x" and
 * "y". The implicit conversion lets an integer System.Drawing.Point be passed wherever a PointD is
 * expected.
 */
using System.Drawing;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// 実数座標の点
/// </summary>
[Serializable]
[DataContract]
public class PointD
{
    /// <summary>X座標</summary>
    [DataMember(Name = "x")]
    public double X { get; set; }

    /// <summary>Y座標</summary>
    [DataMember(Name = "y")]
    public double Y { get; set; }

    /// <summary>原点で初期化する</summary>
    public PointD() { }

    /// <summary>座標を指定して初期化する</summary>
    public PointD(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>整数座標の点から変換する</summary>
    public static implicit operator PointD(Point point) => new(point.X, point.Y);
}
