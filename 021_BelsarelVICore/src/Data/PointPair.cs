namespace Belsarel.VI.Core.Data;

/// <summary>
/// スクリプトが出力する2点の組
/// </summary>
[Serializable]
[DataContract]
public class PointPair
{
    /// <summary>1点目</summary>
    [DataMember(Name = "point0")]
    public PointD Point0 { get; set; }

    /// <summary>2点目</summary>
    [DataMember(Name = "point1")]
    public PointD Point1 { get; set; }
}
