/*
 * Holds a colour as four separate bytes, so that data contract serializers can write it under the
 * short names a, r, g and b.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// 保存できる色（ARGB）
/// </summary>
[Serializable]
[DataContract]
public class SerializableColor
{
    [DataMember(Name = "a")]
    public byte A { get; set; }

    [DataMember(Name = "r")]
    public byte R { get; set; }

    [DataMember(Name = "g")]
    public byte G { get; set; }

    [DataMember(Name = "b")]
    public byte B { get; set; }
}
