namespace Belsarel.VI.Core.Data;

/// <summary>
/// スクリプトが出力する2本の線分の組
/// </summary>
[Serializable]
[DataContract]
public class LinePair
{
    /// <summary>1本目</summary>
    [DataMember(Name = "line0")]
    public PointPair Line0 { get; set; }

    /// <summary>2本目</summary>
    [DataMember(Name = "line1")]
    public PointPair Line1 { get; set; }
}
