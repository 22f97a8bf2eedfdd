namespace Belsarel.VI.Core.Data;

/// <summary>
/// ROIの明るさ（算出済みの値だけを持つ）
/// </summary>
[Serializable]
[DataContract]
public class Brightness
{
    /// <summary>最小値</summary>
    [DataMember(Name = "minValue")]
    public double? MinValue { get; set; }

    /// <summary>最大値</summary>
    [DataMember(Name = "maxValue")]
    public double? MaxValue { get; set; }

    /// <summary>平均値</summary>
    [DataMember(Name = "averageValue")]
    public double? AverageValue { get; set; }

    /// <summary>中央値</summary>
    [DataMember(Name = "medianValue")]
    public double? MedianValue { get; set; }

    /// <summary>複製する</summary>
    public Brightness Clone() => (Brightness)MemberwiseClone();
}
