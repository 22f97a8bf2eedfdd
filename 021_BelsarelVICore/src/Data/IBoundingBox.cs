using System.Drawing;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// 回転付きの矩形領域。<see cref="Rect"/>を中心周りに<see cref="Angle"/>度（反時計回り）回転させた領域を表す
/// </summary>
public interface IBoundingBox
{
    /// <summary>回転前の矩形</summary>
    Rectangle Rect { get; set; }

    /// <summary>回転角度（度、反時計回り）</summary>
    double Angle { get; set; }

    /// <summary>X座標</summary>
    int X { get; }

    /// <summary>Y座標</summary>
    int Y { get; }

    /// <summary>幅</summary>
    int Width { get; }

    /// <summary>高さ</summary>
    int Height { get; }

    /// <summary>複製する</summary>
    IBoundingBox Clone();

    /// <summary>
    /// 点を回転させた元画像上の座標を返す
    /// </summary>
    /// <param name="point">点</param>
    /// <param name="inverse">trueなら<paramref name="point"/>は元画像座標、falseなら矩形内の相対座標</param>
    PointD CreateRotationPointBoundingBox(PointD point, bool inverse);

    /// <summary>
    /// 矩形を切り出した画像上の矩形を、元画像上の回転付き矩形に変換する
    /// </summary>
    IBoundingBox CreateRotationRectangleBoundingBox(Rectangle rect);

    /// <summary>
    /// 元画像上の回転付き矩形を、この矩形を切り出した画像上の矩形に変換する
    /// </summary>
    IBoundingBox ProjectBoundingBox(IBoundingBox boundingBox);

    /// <summary>回転後の領域に外接する矩形を返す</summary>
    Rectangle GetRotatedRectangle();

    /// <summary>
    /// 候補のうち、この矩形の中心点を含み、中心が最も近いものを返す（無ければnull）
    /// </summary>
    IBoundingBox GetContainsCenterPointBoundingBox(IList<IBoundingBox> candidates);

    /// <summary>矩形と角度が等しいか</summary>
    bool Equal(IBoundingBox boundingBox);

    /// <summary>原点にあるか</summary>
    bool IsTopLeft();

    /// <summary>位置と大きさを拡大縮小する</summary>
    void Scaling(double scale);

    /// <summary>領域を文字列にする（"X Y 幅 高さ 角度"、CSV の1項目になるよう空白区切り）</summary>
    string ToStringRegion();
}
