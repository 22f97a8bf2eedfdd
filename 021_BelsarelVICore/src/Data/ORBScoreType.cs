namespace Belsarel.VI.Core.Data;

/// <summary>
/// ORB特徴点のスコアの種類（値はOpenCVと同じ）
/// </summary>
public enum ORBScoreType
{
    Harris = 0,
    Fast = 1,
}
