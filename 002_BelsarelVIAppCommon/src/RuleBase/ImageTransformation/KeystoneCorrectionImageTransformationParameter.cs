/*
 * Holds the editable settings of a keystone-correction step: how the input is given, a list of
 * points, and threshold settings with inversion and automatic-threshold flags. Each setter stores
 * its value and then raises UpdateRuleBaseParameterEventArgs with RuleBaseType and this object.
 * The point list is serialized through its private field rather than through its property. Both
 * the Points setter and the copying constructor make their own copy of the incoming points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;

namespace Belsarel.VI.App.Common.RuleBase.ImageTransformation
{
/// <summary>
/// 台形補正画像変換ルールベースパラメータクラス。
/// </summary>
[Serializable]
[DataContract]
public class KeystoneCorrectionImageTransformationParameter : ImageTransformationParameter
{
/// <summary>
/// 台形補正入力タイプ。
/// </summary>
private KeystoneCorrectionInputType _KeystoneCorrectionInputType;
/// <summary>
/// 座標のリスト
/// </summary>
[DataMember(Name = "points")]
private List<PointD> _Points;
/// <summary>
/// しきい値。
/// </summary>
private double _Threshold;
/// <summary>
/// 色を反転するか。
/// </summary>
private bool _Inverse;
/// <summary>
/// 大津のしきい値処理を使用するか。
/// </summary>
private bool _IsAutoThreshold;

/// <summary>
/// 台形補正入力タイプを取得／設定する。
/// </summary>
[DataMember(Name = "keystoneCorrectionInputType")]
public KeystoneCorrectionInputType KeystoneCorrectionInputType
{
// The input type is stored alone; the point and threshold fields are kept whatever type is chosen.
get
{
return _KeystoneCorrectionInputType;
}
set
{
_KeystoneCorrectionInputType = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 座標のリストを取得／設定する。
/// </summary>
[IgnoreDataMember]
public IReadOnlyList<PointD> Points
{
get
{
return _Points;
}
set
{
// ToList copies the incoming sequence, so later changes to the caller's collection do not reach
// this object. A null value makes ToList throw ArgumentNullException before the field is written
// or the event is raised. The getter hands back the internal list typed as IReadOnlyList.
_Points = value.ToList();
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// しきい値を取得／設定する。
/// </summary>
[DataMember(Name = "threshold")]
public double Threshold
{
get
{
return _Threshold;
}
set
{
_Threshold = value;
// Like the other setters, this raises the change event after every store, even when the value is
// unchanged.
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 色を反転するかを取得／設定する。
/// </summary>
[DataMember(Name = "inverse")]
public bool Inverse
{
get
{
return _Inverse;
}
set
{
_Inverse = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 大津のしきい値処理を使用するかを取得／設定する。
/// </summary>
[DataMember(Name = "isAutoThreshold")]
public bool IsAutoThreshold
{
get
{
return _IsAutoThreshold;
}
set
{
_IsAutoThreshold = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 台形補正画像変換ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
public KeystoneCorrectionImageTransformationParameter(int number) : base(ImageTransformationMethod.KeystoneCorrection, number)
{
// Defaults are point-based input, an empty point list, a threshold of 0.5, no inversion, and
// automatic threshold off. Starting with an empty list rather than null lets the Points getter and
// its ToList call in ImageTransformationParameterList work on a fresh object.
_KeystoneCorrectionInputType = KeystoneCorrectionInputType.Points;
_Points = new List<PointD>();
_Threshold = 0.5d;
_Inverse = false;
_IsAutoThreshold = false;
}

/// <summary>
/// 変換パラメータが指定された、台形補正画像変換ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
/// <param name="keystoneCorrectionImageTransformation">台形補正画像変換。</param>
/// <exception cref="ArgumentNullException"><paramref name="keystoneCorrectionImageTransformation"/>がnullの場合。</exception>
public KeystoneCorrectionImageTransformationParameter(int number, KeystoneCorrectionImageTransformation keystoneCorrectionImageTransformation) : base(ImageTransformationMethod.KeystoneCorrection, number)
{
if(keystoneCorrectionImageTransformation is null){
throw new ArgumentNullException(nameof(keystoneCorrectionImageTransformation));
}
_KeystoneCorrectionInputType = keystoneCorrectionImageTransformation.KeystoneCorrectionInputType;
// The points are copied into a new list, so this parameter and the core object do not share a
// list. The fields are written directly, so no change event is raised while copying.
_Points = keystoneCorrectionImageTransformation.Points.ToList();
_Threshold = keystoneCorrectionImageTransformation.Threshold;
_Inverse = keystoneCorrectionImageTransformation.Inverse;
_IsAutoThreshold = keystoneCorrectionImageTransformation.IsAutoThreshold;
}
}
}
