/*
 * Lists the KAZE/AKAZE diffusivity choices; CreateAKAZEFeatureDescriptor casts them straight to
 * OpenCvSharp's enum.
 */
namespace Belsarel.VI.Core.Data;

/// <summary>
/// KAZE/AKAZEの拡散係数の種類（値はOpenCVと同じ）
/// </summary>
public enum KAZEDiffusivityType
{
    PmG1 = 0,
    PmG2 = 1,
    Weickert = 2,
    Charbonnier = 3,
}
