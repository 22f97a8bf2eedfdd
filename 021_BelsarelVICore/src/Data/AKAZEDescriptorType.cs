/*
 * Four descriptor kinds; the default value 0 names none of them.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// AKAZE特徴量の記述子の種類（値はOpenCVと同じ）
/// </summary>
public enum AKAZEDescriptorType
{
    KazeUpright = 2,
    Kaze = 3,
    MldbUpright = 4,
    Mldb = 5,
}
