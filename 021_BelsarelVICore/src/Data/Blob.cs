/*
 * Stores one connected component's measurements as serializable properties, with Width and Height
 * read from Rect. Equality and hashing look only at Rect and Area, so blobs that differ in label,
 * threshold, centroid or angle still compare equal.
 */
using System.Drawing;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// 連結成分（ブロブ）
/// </summary>
[Serializable]
[DataContract]
public class Blob : IBlob
{
    [DataMember(Name = "label")]
    public int Label { get; set; }

    [DataMember(Name = "threshold")]
    public double Threshold { get; set; }

    [DataMember(Name = "area")]
    public int Area { get; set; }

    [DataMember(Name = "rect")]
    public Rectangle Rect { get; set; }

    [DataMember(Name = "centroid")]
    public PointD Centroid { get; set; }

    [DataMember(Name = "angle")]
    public double Angle { get; set; }

    public int Width => Rect.Width;

    public int Height => Rect.Height;

    /// <summary>外接矩形と面積が同じブロブを等しいとする（判定条件の重複除去に使う）</summary>
    public override bool Equals(object obj) => obj is IBlob other && other.Rect == Rect && other.Area == Area;

    /// <summary>
    /// The hash is built from the same two fields as Equals, so equal blobs get equal hashes.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Rect, Area);

    public IImage GetBlobImage(IImage image)
    {
        if (image == null) throw new ArgumentNullException(nameof(image));
        // This reuses the image's multi-blob method by passing a one-element list that holds only
        // this blob.
        return image.GetBlobsImage(new List<IBlob> { this });
    }
}
