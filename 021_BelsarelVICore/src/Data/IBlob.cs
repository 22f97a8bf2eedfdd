using System.Drawing;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// 連結成分（ブロブ）
/// </summary>
public interface IBlob
{
    /// <summary>ラベル番号</summary>
    int Label { get; set; }

    /// <summary>二値化の閾値（この値より大きい画素を成分とした）</summary>
    double Threshold { get; set; }

    /// <summary>面積（画素数）</summary>
    int Area { get; set; }

    /// <summary>外接矩形</summary>
    Rectangle Rect { get; set; }

    /// <summary>重心</summary>
    PointD Centroid { get; set; }

    /// <summary>角度（度）</summary>
    double Angle { get; set; }

    /// <summary>幅</summary>
    int Width { get; }

    /// <summary>高さ</summary>
    int Height { get; }

    /// <summary>
    /// このブロブを検出した画像から、このブロブの画素だけを255にした1チャンネル画像を作る
    /// </summary>
    IImage GetBlobImage(IImage image);
}
