namespace Belsarel.VI.Core.Data;

/// <summary>
/// 真円度を測る中心の取り方
/// </summary>
public enum RoundnessCenterType
{
    /// <summary>輪郭の外接矩形の中心</summary>
    ImageCenter = 0,
    /// <summary>輪郭の重心</summary>
    CenterOfGravity = 1,
}
