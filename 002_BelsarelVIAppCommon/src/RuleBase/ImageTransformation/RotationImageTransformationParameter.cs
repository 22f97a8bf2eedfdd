/*
 * Holds the editable rotation angle of an image rotation step. The setter stores the angle and
 * then raises UpdateRuleBaseParameterEventArgs with RuleBaseType and this object, so listeners see
 * each change. A parameter starts at an angle of 0 or copies the angle from a core
 * RotationImageTransformation object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;

namespace Belsarel.VI.App.Common.RuleBase.ImageTransformation
{
/// <summary>
/// 回転画像変換ルールベースパラメータクラス。
/// </summary>
[Serializable]
[DataContract]
public class RotationImageTransformationParameter : ImageTransformationParameter
{
/// <summary>
/// 角度。
/// </summary>
private double _Angle;

/// <summary>
/// 角度を取得／設定する。
/// </summary>
[DataMember(Name = "angle")]
public double Angle
{
get
{
return _Angle;
}
set
{
_Angle = value;
// The event fires after the store, even when the angle is unchanged; no range or normalisation is
// applied to the angle.
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 回転画像変換ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
public RotationImageTransformationParameter(int number) : base(ImageTransformationMethod.Rotation, number)
{
// A new rotation step starts at an angle of 0.
_Angle = 0d;
}

/// <summary>
/// 回転変換が指定された、回転画像変換ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
/// <param name="rotationImageTransformation">回転画像変換。</param>
/// <exception cref="ArgumentNullException"><paramref name="rotationImageTransformation"/>がnullの場合。</exception>
public RotationImageTransformationParameter(int number, RotationImageTransformation rotationImageTransformation) : base(ImageTransformationMethod.Rotation, number)
{
if(rotationImageTransformation is null){
throw new ArgumentNullException(nameof(rotationImageTransformation));
}
// The angle is written to the field directly, so no change event fires during construction.
_Angle = rotationImageTransformation.Angle;
}
}
}
