using System.Drawing;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// 画像から抽出した輪郭（座標は抽出元画像上）
/// </summary>
public interface IContour : IDisposable
{
    /// <summary>抽出元画像の元画像上の領域</summary>
    IBoundingBox BoundingBox { get; set; }

    /// <summary>形状抽出の条件を満たしているか</summary>
    bool IsEnabled { get; set; }

    /// <summary>面積（<see cref="CalculateArea"/>の後に値を持つ）</summary>
    double? Area { get; }

    /// <summary>当てはめた直線（<see cref="CalculateLineSlope"/>の後に値を持つ）</summary>
    LineSlope LineSlope { get; }

    /// <summary>輪郭の点列</summary>
    ContourPoints Points { get; }

    /// <summary>面積を求める（穴は除かない）</summary>
    void CalculateArea();

    /// <summary>直線を当てはめる</summary>
    void CalculateLineSlope();

    /// <summary>輪郭の内側（穴を除く）を指定の色で塗る</summary>
    void Draw(IImage image, Color color);
}
