namespace Belsarel.VI.Core.Data;

/// <summary>
/// 画像の特徴点と特徴量
/// </summary>
public interface IFeatureDescriptor : IDisposable
{
    /// <summary>特徴点（領域上の座標）</summary>
    IReadOnlyCollection<PointD> KeyPoints { get; }

    /// <summary>直前の<see cref="Matching"/>で対応が取れた、この記述子側の特徴点（領域上の座標）</summary>
    IReadOnlyCollection<PointD> MatchPoints { get; }

    /// <summary>
    /// テンプレート（<paramref name="featureDescriptor"/>）の探索範囲が、この画像上でどこに写るかを求める
    /// </summary>
    /// <param name="featureDescriptor">テンプレート側の記述子</param>
    /// <param name="isScaling">拡大縮小を許すか（falseなら回転と平行移動のみ）</param>
    /// <param name="maxMatchPointCount">使う対応点の最大数（距離の小さい順）。0以下なら上限なし</param>
    /// <returns>写った領域。求まらなければnull</returns>
    IBoundingBox Matching(IFeatureDescriptor featureDescriptor, bool isScaling, int maxMatchPointCount);
}
