using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;

namespace Belsarel.VI.App.Common.RuleBase.ImageTransformation
{
/// <summary>
/// 極座標画像変換ルールベースパラメータクラス。
/// </summary>
[Serializable]
[DataContract]
public class PolarImageTransformationParameter : ImageTransformationParameter
{
/// <summary>
/// 極座標入力タイプ。
/// </summary>
private PolarInputType _PolarInputType;
/// <summary>
/// 極座標の中心点。
/// 極座標入力タイプが｢Custom(0)｣の場合に使用する。
/// </summary>
private PointD _CenterPoint;
/// <summary>
/// 極座標半径。
/// 極座標入力タイプが｢Custom(0)｣の場合に使用する。
/// </summary>
private double _Radius;
/// <summary>
/// 極座標内部判定。
/// </summary>
private bool _IsInside;

/// <summary>
/// 極座標入力タイプを取得／設定する。
/// </summary>
[DataMember(Name = "polarInputType")]
public PolarInputType PolarInputType
{
get
{
return _PolarInputType;
}
set
{
_PolarInputType = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 極座標の中心点を取得／設定する。
/// </summary>
[DataMember(Name = "centerPoint")]
public PointD CenterPoint
{
get
{
return _CenterPoint;
}
set
{
_CenterPoint = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 極座標半径を取得／設定する。
/// </summary>
[DataMember(Name = "radius")]
public double Radius
{
get
{
return _Radius;
}
set
{
_Radius = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 極座標内部判定を取得／設定する。
/// </summary>
[DataMember(Name = "isInside")]
public bool IsInside
{
get
{
return _IsInside;
}
set
{
_IsInside = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 極座標画像変換ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
public PolarImageTransformationParameter(int number) : base(ImageTransformationMethod.Polar, number)
{
_PolarInputType = PolarInputType.Manual;
// The center point starts as null. It is only used when the input type is Manual, which is also
// the default, so it must be set before use.
_CenterPoint = null;
// A radius of 0 is a placeholder until the user sets one.
_Radius = 0d;
_IsInside = false;
}

/// <summary>
/// 極座標変換が指定された、極座標画像変換ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
/// <param name="polarImageTransformation">極座標画像変換。</param>
/// <exception cref="ArgumentNullException"><paramref name="polarImageTransformation"/>がnullの場合。</exception>
public PolarImageTransformationParameter(int number, PolarImageTransformation polarImageTransformation) : base(ImageTransformationMethod.Polar, number)
{
if(polarImageTransformation is null){
throw new ArgumentNullException(nameof(polarImageTransformation));
}
_PolarInputType = polarImageTransformation.PolarInputType;
// The center point is assigned, not copied, so this object may share the same instance with the
// transformation.
_CenterPoint = polarImageTransformation.CenterPoint;
_Radius = polarImageTransformation.Radius;
_IsInside = polarImageTransformation.IsInside;
}
}
}
