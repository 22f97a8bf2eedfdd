/*
 * Holds the editable settings of a bilateral blur step: the filter diameter D and two sigma
 * values. Each setter writes its field and then raises UpdateRuleBaseParameterEventArgs, passing
 * RuleBaseType and this object, so listeners hear of every change. One constructor fills fixed
 * defaults, and the other copies the values from a core BilateralImageProcessing object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
/// <summary>
/// バイラテラルぼかし画像処理ルールベースパラメータクラス。
/// </summary>
[Serializable]
[DataContract]
public class BilateralImageProcessingParameter : ImageProcessingParameter
{
/// <summary>
/// フィルタの直径
/// </summary>
private int _D;
/// <summary>
/// シグマ空間
/// </summary>
private double _SigmaSpace;
/// <summary>
/// シグマ色
/// </summary>
private double _SigmaColor;

/// <summary>
/// フィルタの直径を取得／設定する。
/// </summary>
[DataMember(Name = "d")]
public int D
{
get
{
return _D;
}
set
{
_D = value;
// The event fires after the field is written, so a handler that reads D already sees the new
// value. It fires on every assignment, even when the value is unchanged, and the null-conditional
// call skips it when no handler is attached.
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// シグマ空間を取得／設定する。
/// </summary>
[DataMember(Name = "sigmaSpace")]
public double SigmaSpace
{
get
{
return _SigmaSpace;
}
set
{
_SigmaSpace = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// シグマ色を取得／設定する。
/// </summary>
[DataMember(Name = "sigmaColor")]
public double SigmaColor
{
get
{
return _SigmaColor;
}
set
{
_SigmaColor = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// バイラテラルぼかし画像処理ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
public BilateralImageProcessingParameter(int number) : base(ImageProcessingMethod.Bilateral, number)
{
// Defaults for a new step are a diameter of 3 and both sigmas at 10. This class enforces no range
// on any of the three values.
_D = 3;
_SigmaSpace = 10d;
_SigmaColor = 10d;
}

/// <summary>
/// バイラテラルぼかし処理が指定された、バイラテラルぼかし画像処理ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
/// <param name="bilateralImageProcessing">バイラテラルぼかし画像処理。</param>
/// <exception cref="ArgumentNullException"><paramref name="bilateralImageProcessing"/>がnullの場合。</exception>
public BilateralImageProcessingParameter(int number, BilateralImageProcessing bilateralImageProcessing) : base(ImageProcessingMethod.Bilateral, number)
{
// The fields below are written directly, not through the setters, so no change event is raised
// while copying; the copied values are taken as they are, with no checks.
if(bilateralImageProcessing is null){
throw new ArgumentNullException(nameof(bilateralImageProcessing));
}
_D = bilateralImageProcessing.D;
_SigmaSpace = bilateralImageProcessing.SigmaSpace;
_SigmaColor = bilateralImageProcessing.SigmaColor;
}
}
}
