/*
 * Holds the editable brightness and contrast values of an image adjustment step. Each setter
 * stores its value and then raises UpdateRuleBaseParameterEventArgs with RuleBaseType and this
 * object, so listeners learn of every assignment. A parameter starts from defaults or is copied
 * from a core BrightnessAndContrastImageProcessing object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
/// <summary>
/// 明るさとコントラスト調整画像処理ルールベースパラメータクラス。
/// </summary>
[Serializable]
[DataContract]
public class BrightnessAndContrastImageProcessingParameter : ImageProcessingParameter
{
/// <summary>
/// 画像の明るさ
/// </summary>
private double _Brightness;
/// <summary>
/// 画像のコントラスト
/// </summary>
private double _Contrast;

/// <summary>
/// 画像の明るさを取得／設定する。
/// </summary>
[DataMember(Name = "brightness")]
public double Brightness
{
get
{
return _Brightness;
}
set
{
_Brightness = value;
// The event follows the store, so a handler sees the new brightness. It fires even when the value
// is unchanged.
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 画像のコントラストを取得／設定する。
/// </summary>
[DataMember(Name = "contrast")]
public double Contrast
{
get
{
return _Contrast;
}
set
{
_Contrast = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 明るさとコントラスト調整画像処理ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
public BrightnessAndContrastImageProcessingParameter(int number) : base(ImageProcessingMethod.BrightnessAndContrast, number)
{
// Defaults are a brightness of 0 and a contrast of 1; no range is enforced on either value.
_Brightness = 0d;
_Contrast = 1d;
}

/// <summary>
/// 明るさとコントラスト調整処理が指定された、明るさとコントラスト調整画像処理ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
/// <param name="brightnessAndContrastImageProcessing">明るさとコントラスト調整画像処理。</param>
/// <exception cref="ArgumentNullException"><paramref name="brightnessAndContrastImageProcessing"/>がnullの場合。</exception>
public BrightnessAndContrastImageProcessingParameter(int number, BrightnessAndContrastImageProcessing brightnessAndContrastImageProcessing) : base(ImageProcessingMethod.BrightnessAndContrast, number)
{
if(brightnessAndContrastImageProcessing is null){
throw new ArgumentNullException(nameof(brightnessAndContrastImageProcessing));
}
// The fields are set directly, so no change event fires while copying from the core object.
_Brightness = brightnessAndContrastImageProcessing.Brightness;
_Contrast = brightnessAndContrastImageProcessing.Contrast;
}
}
}
