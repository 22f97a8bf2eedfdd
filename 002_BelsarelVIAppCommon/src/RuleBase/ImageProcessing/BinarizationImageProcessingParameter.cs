/*
 * Holds the editable settings of a fixed-threshold binarization step: the threshold, an inversion
 * flag, and a flag for automatic threshold selection. Each setter stores its value and then raises
 * UpdateRuleBaseParameterEventArgs with RuleBaseType and this object, so any attached listener is
 * told of the change. One constructor sets defaults, and the other copies from a core
 * BinarizationImageProcessing object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
/// <summary>
/// 二値化画像処理ルールベースパラメータクラス。
/// </summary>
[Serializable]
[DataContract]
public class BinarizationImageProcessingParameter : ImageProcessingParameter
{
/// <summary>
/// しきい値
/// </summary>
private double _Threshold;
/// <summary>
/// 色を反転するか。
/// </summary>
private bool _Inverse;
/// <summary>
/// 大津のアルゴリズムを使用するか。
/// </summary>
private bool _IsAutoThreshold;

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
// Raised after the store on every assignment, even when the value does not change; nothing happens
// when no handler is attached.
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
/// 大津のアルゴリズムを使用するかを取得／設定する。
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
// Threshold keeps its stored value whichever way this flag is set; this class clears nothing when
// the flag changes.
_IsAutoThreshold = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 二値化画像処理ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
public BinarizationImageProcessingParameter(int number) : base(ImageProcessingMethod.Binarization, number)
{
// Defaults are a threshold of 0.5, no inversion, and automatic selection turned off.
_Threshold = 0.5d;
_Inverse = false;
_IsAutoThreshold = false;
}

/// <summary>
/// 二値化処理が指定された、二値化画像処理ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
/// <param name="binarizationImageProcessing">二値化画像処理。</param>
/// <exception cref="ArgumentNullException"><paramref name="binarizationImageProcessing"/>がnullの場合。</exception>
public BinarizationImageProcessingParameter(int number, BinarizationImageProcessing binarizationImageProcessing) : base(ImageProcessingMethod.Binarization, number)
{
if(binarizationImageProcessing is null){
throw new ArgumentNullException(nameof(binarizationImageProcessing));
}
// The values are copied straight into the fields, so no change event is raised during
// construction.
_Threshold = binarizationImageProcessing.Threshold;
_Inverse = binarizationImageProcessing.Inverse;
_IsAutoThreshold = binarizationImageProcessing.IsAutoThreshold;
}
}
}
