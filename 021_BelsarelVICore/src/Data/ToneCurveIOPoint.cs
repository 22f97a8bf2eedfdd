/*
 * One point of a tone curve that maps an input level to an output level.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// トーンカーブの入出力点
/// </summary>
[Serializable]
[DataContract]
public class ToneCurveIOPoint
{
    /// <summary>入力値</summary>
    [DataMember(Name = "input")]
    public int Input { get; set; }

    /// <summary>出力値</summary>
    [DataMember(Name = "output")]
    public int Output { get; set; }

    /// <summary>
    /// The parameterless constructor leaves both Input and Output at zero.
    /// </summary>
    public ToneCurveIOPoint() { }

    public ToneCurveIOPoint(int input, int output)
    {
        Input = input;
        Output = output;
    }
}
