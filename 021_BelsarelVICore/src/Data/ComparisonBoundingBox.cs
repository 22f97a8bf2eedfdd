/*
 * Wraps a bounding box with an id, an enabled flag and precomputed brightness, and registers
 * BoundingBox as the known concrete type so the box can be serialized through the interface.
 * Width, Height and Area read through to the box and are 0 when it is null.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// 比較判定に使う矩形と、その有効・無効および明るさ
/// </summary>
[Serializable]
[DataContract]
[KnownType(typeof(Data.BoundingBox))]
public class ComparisonBoundingBox
{
    /// <summary>番号</summary>
    [DataMember(Name = "id")]
    public int Id { get; set; }

    /// <summary>矩形</summary>
    [DataMember(Name = "boundingBox")]
    public IBoundingBox BoundingBox { get; set; }

    /// <summary>判定に使うか</summary>
    [DataMember(Name = "isEnabled")]
    public bool IsEnabled { get; set; } = true;

    /// <summary>算出済みの明るさ</summary>
    [DataMember(Name = "brightness")]
    public Brightness Brightness { get; set; }

    /// <summary>幅</summary>
    public int Width => BoundingBox?.Width ?? 0;

    /// <summary>高さ</summary>
    public int Height => BoundingBox?.Height ?? 0;

    /// <summary>面積</summary>
    public int Area => Width * Height;

    public ComparisonBoundingBox() { }

    /// <summary>
    /// The box is stored as given, not copied; Clone is the method that makes an independent copy.
    /// </summary>
    public ComparisonBoundingBox(IBoundingBox boundingBox)
    {
        BoundingBox = boundingBox;
    }

    /// <summary>複製する</summary>
    public ComparisonBoundingBox Clone() => new(BoundingBox?.Clone())
    {
        Id = Id,
        IsEnabled = IsEnabled,
        Brightness = Brightness?.Clone(),
    };
}
