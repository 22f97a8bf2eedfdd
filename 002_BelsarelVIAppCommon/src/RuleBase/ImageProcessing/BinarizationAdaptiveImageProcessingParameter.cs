/*
 * Holds the editable settings of an adaptive-threshold binarization step: how the threshold is
 * computed, whether colours are inverted, the block size, and a constant C. Each setter stores its
 * value and then raises UpdateRuleBaseParameterEventArgs with RuleBaseType and this object. A
 * parameter can start from fixed defaults or be copied field by field from a core
 * BinarizationAdaptiveImageProcessing object, which makes the round trip between the core type and
 * this editable form.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
/// <summary>
/// 二値化画像処理(適応的しきい値処理)ルールベースパラメータクラス。
/// </summary>
[Serializable]
[DataContract]
public class BinarizationAdaptiveImageProcessingParameter : ImageProcessingParameter
{
/// <summary>
/// 適応的しきい値処理のしきい値算出法。
/// </summary>
private AdaptiveThresholdType _AdaptiveThresholdType;
/// <summary>
/// 色を反転するか。
/// </summary>
private bool _Inverse;
/// <summary>
/// ブロックサイズ
/// </summary>
private int _BlockSize;
/// <summary>
/// しきい値にオフセットとして加算する定数
/// </summary>
private double _C;

/// <summary>
/// 適応的しきい値処理のしきい値算出法を取得／設定する。
/// </summary>
[DataMember(Name = "adaptiveThresholdType")]
public AdaptiveThresholdType AdaptiveThresholdType
{
get
{
return _AdaptiveThresholdType;
}
set
{
_AdaptiveThresholdType = value;
// The handler runs after the field is written, so listeners read the new value. The event is
// raised on every assignment, including one that repeats the current value.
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
/// ブロックサイズを取得／設定する。
/// </summary>
[DataMember(Name = "blockSize")]
public int BlockSize
{
get
{
return _BlockSize;
}
set
{
_BlockSize = value;
// No check is made on the block size here; any int, including zero or a negative value, is stored
// and announced.
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// しきい値にオフセットとして加算する定数を取得／設定する。
/// </summary>
[DataMember(Name = "c")]
public double C
{
get
{
return _C;
}
set
{
_C = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 二値化画像処理(適応的しきい値処理)ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
public BinarizationAdaptiveImageProcessingParameter(int number) : base(ImageProcessingMethod.BinarizationAdaptive, number)
{
// Defaults are Gaussian threshold computation, no inversion, a block size of 3 and an offset C of
// 0.
_AdaptiveThresholdType = AdaptiveThresholdType.Gaussian;
_Inverse = false;
_BlockSize = 3;
_C = 0d;
}

/// <summary>
/// 二値化処理(適応的しきい値処理)が指定された、二値化画像処理(適応的しきい値処理)ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
/// <param name="binarizationAdaptiveImageProcessing">二値化画像処理(適応的しきい値処理)。</param>
/// <exception cref="ArgumentNullException"><paramref name="binarizationAdaptiveImageProcessing"/>がnullの場合。</exception>
public BinarizationAdaptiveImageProcessingParameter(int number, BinarizationAdaptiveImageProcessing binarizationAdaptiveImageProcessing) : base(ImageProcessingMethod.BinarizationAdaptive, number)
{
if(binarizationAdaptiveImageProcessing is null){
throw new ArgumentNullException(nameof(binarizationAdaptiveImageProcessing));
}
// The fields are assigned directly rather than through the properties, so building from a core
// object raises no change events.
_AdaptiveThresholdType = binarizationAdaptiveImageProcessing.AdaptiveThresholdType;
_Inverse = binarizationAdaptiveImageProcessing.Inverse;
_BlockSize = binarizationAdaptiveImageProcessing.BlockSize;
_C = binarizationAdaptiveImageProcessing.C;
}
}
}
