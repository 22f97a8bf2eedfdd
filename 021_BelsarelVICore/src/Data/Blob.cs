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

    public IImage GetBlobImage(IImage image)
    {
        if (image == null) throw new ArgumentNullException(nameof(image));
        return image.GetBlobsImage(new List<IBlob> { this });
    }
}
