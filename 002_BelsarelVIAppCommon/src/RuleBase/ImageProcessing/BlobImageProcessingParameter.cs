/*
 * Holds the editable size and area limits of a blob step. It keeps combined X*Y size bounds,
 * separate X and Y bounds, and area bounds, together with a flag that selects between the combined
 * and the separate size form. Every setter stores its value and then raises
 * UpdateRuleBaseParameterEventArgs with RuleBaseType and this object. All nine values are kept
 * whatever the flag says, so switching the flag leaves the other set of bounds intact. A parameter
 * starts from defaults or is copied from a core BlobImageProcessing object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
/// <summary>
/// Blob画像処理ルールベースパラメータクラス。
/// </summary>
[Serializable]
[DataContract]
public class BlobImageProcessingParameter : ImageProcessingParameter
{
/// <summary>
/// 最小／最大オブジェクトサイズ比較別々設定フラグ
/// </summary>
private bool _IsSeparatelySize;
/// <summary>
/// 最小オブジェクトサイズ X*Y
/// </summary>
private int _MinSize;
/// <summary>
/// 最大オブジェクトサイズ X*Y
/// </summary>
private int _MaxSize;
/// <summary>
/// 最小オブジェクトサイズX
/// </summary>
private int _MinSizeX;
/// <summary>
/// 最大オブジェクトサイズX
/// </summary>
private int _MaxSizeX;
/// <summary>
/// 最小オブジェクトサイズY
/// </summary>
private int _MinSizeY;
/// <summary>
/// 最大オブジェクトサイズY
/// </summary>
private int _MaxSizeY;
/// <summary>
/// 最小オブジェクト面積
/// </summary>
private int _MinArea;
/// <summary>
/// 最大オブジェクト面積
/// </summary>
private int _MaxArea;

/// <summary>
/// 最小／最大オブジェクトサイズ比較別々設定フラグを取得／設定する。
/// </summary>
[DataMember(Name = "isSeparatelySize")]
public bool IsSeparatelySize
{
get
{
return _IsSeparatelySize;
}
set
{
_IsSeparatelySize = value;
// Changing the flag only stores it and raises the event; none of the size fields are reset, so the
// bounds of the mode not in use survive a switch back.
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 最小オブジェクトサイズ X*Yを取得／設定する。
/// </summary>
[DataMember(Name = "minSize")]
public int MinSize
{
get
{
return _MinSize;
}
set
{
_MinSize = value;
// Like every setter in this class, this one raises the change event after the store, even when the
// value is unchanged.
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 最大オブジェクトサイズ X*Yを取得／設定する。
/// </summary>
[DataMember(Name = "maxSize")]
public int MaxSize
{
get
{
return _MaxSize;
}
set
{
_MaxSize = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 最小オブジェクトサイズXを取得／設定する。
/// </summary>
[DataMember(Name = "minSizeX")]
public int MinSizeX
{
get
{
return _MinSizeX;
}
set
{
_MinSizeX = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 最大オブジェクトサイズXを取得／設定する。
/// </summary>
[DataMember(Name = "maxSizeX")]
public int MaxSizeX
{
get
{
return _MaxSizeX;
}
set
{
_MaxSizeX = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 最小オブジェクトサイズYを取得／設定する。
/// </summary>
[DataMember(Name = "minSizeY")]
public int MinSizeY
{
get
{
return _MinSizeY;
}
set
{
_MinSizeY = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 最大オブジェクトサイズYを取得／設定する。
/// </summary>
[DataMember(Name = "maxSizeY")]
public int MaxSizeY
{
get
{
return _MaxSizeY;
}
set
{
_MaxSizeY = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 最小オブジェクト面積を取得／設定する。
/// </summary>
[DataMember(Name = "minArea")]
public int MinArea
{
get
{
return _MinArea;
}
set
{
_MinArea = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// 最大オブジェクト面積を取得／設定する。
/// </summary>
[DataMember(Name = "maxArea")]
public int MaxArea
{
get
{
return _MaxArea;
}
set
{
_MaxArea = value;
UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
}
}

/// <summary>
/// Blob画像処理ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
public BlobImageProcessingParameter(int number) : base(ImageProcessingMethod.Blob, number)
{
// A new blob step starts with the combined-size form (flag false) and every minimum at 0.
_IsSeparatelySize = false;
_MinSize = 0;
// Each maximum starts at int.MinValue while its minimum starts at 0. This class enforces no
// ordering between a minimum and its maximum, so the meaning of these starting values rests with
// whoever reads them.
_MaxSize = int.MinValue;
_MinSizeX = 0;
_MaxSizeX = int.MinValue;
_MinSizeY = 0;
_MaxSizeY = int.MinValue;
_MinArea = 0;
_MaxArea = int.MinValue;
}

/// <summary>
/// Blob処理が指定された、Blob画像処理ルールベースパラメータクラスを生成する。
/// </summary>
/// <param name="number">通し番号。</param>
/// <param name="blobImageProcessing">Blob画像処理。</param>
/// <exception cref="ArgumentNullException"><paramref name="blobImageProcessing"/>がnullの場合。</exception>
public BlobImageProcessingParameter(int number, BlobImageProcessing blobImageProcessing) : base(ImageProcessingMethod.Blob, number)
{
if(blobImageProcessing is null){
throw new ArgumentNullException(nameof(blobImageProcessing));
}
// All nine values are copied into the fields directly, whichever size form the flag selects, and
// no change event is raised while copying.
_IsSeparatelySize = blobImageProcessing.IsSeparatelySize;
_MinSize = blobImageProcessing.MinSize;
_MaxSize = blobImageProcessing.MaxSize;
_MinSizeX = blobImageProcessing.MinSizeX;
_MaxSizeX = blobImageProcessing.MaxSizeX;
_MinSizeY = blobImageProcessing.MinSizeY;
_MaxSizeY = blobImageProcessing.MaxSizeY;
_MinArea = blobImageProcessing.MinArea;
_MaxArea = blobImageProcessing.MaxArea;
}
}
}
