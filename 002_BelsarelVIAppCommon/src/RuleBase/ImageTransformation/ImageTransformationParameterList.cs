/*
 * Converts between the editable list of image-transformation parameters and the core
 * ImageTransformationDataList, in both directions. CreateRuleBaseDataList goes from parameters to
 * data: it matches each parameter by type and builds an ImageTransformationData with a method
 * value, a core transformation object, and the parameter's Number. DataToParameter reverses this
 * by matching on the type of each data item's transformation. The KnownType attributes name the
 * four concrete parameter types, so a serializer can handle them where the list's declared element
 * type is the base class. List order is kept in both directions, and any item of an unhandled type
 * is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;

namespace Belsarel.VI.App.Common.RuleBase.ImageTransformation
{
/// <summary>
/// 画像変換ルールベースパラメータリストクラス。
/// </summary>
[Serializable]
[DataContract]
[KnownType(typeof(InputImageTransformationParameter))]
[KnownType(typeof(KeystoneCorrectionImageTransformationParameter))]
[KnownType(typeof(PolarImageTransformationParameter))]
[KnownType(typeof(RotationImageTransformationParameter))]
public class ImageTransformationParameterList : RuleBaseParameterList
{
/// <summary>
/// 画像変換ルールベースパラメータリストを生成する。
/// </summary>
/// <param name="imageTransformationParameters">画像変換ルールベースパラメータのリスト。</param>
public ImageTransformationParameterList(IReadOnlyList<ImageTransformationParameter> imageTransformationParameters) : base(RuleBaseType.ImageTransformation, imageTransformationParameters)
{
}

/// <summary>
/// 画像変換ルールベースデータリストを生成する。
/// </summary>
/// <param name="taskData">タスクデータ。</param>
/// <returns>画像変換ルールベースデータリスト。</returns>
public override IRuleBaseDataList CreateRuleBaseDataList(TaskData taskData)
{
// Items are appended in the order of RuleBaseParameters, so the order of the steps carries over.
// taskData is not read by this method.
var imageTransformationDataList = new ImageTransformationDataList();
foreach(var ruleBaseParameter in RuleBaseParameters){
switch(ruleBaseParameter){
case InputImageTransformationParameter inputImageTransformationParameter: {
// The input step carries no transformation object, so null is stored. DataToParameter relies on
// that null to recognise the input step when converting back.
var imageTransformationData = new ImageTransformationData(ImageTransformationMethod.Input, null, inputImageTransformationParameter.Number);
imageTransformationDataList.Add(imageTransformationData);
break;
}
case KeystoneCorrectionImageTransformationParameter keystoneCorrectionImageTransformationParameter: {
// Points is copied with ToList, so the core object gets its own list, and later edits to the
// parameter's points do not change it.
var imageTransformationData = new ImageTransformationData(ImageTransformationMethod.KeystoneCorrection, new KeystoneCorrectionImageTransformation(keystoneCorrectionImageTransformationParameter.KeystoneCorrectionInputType, keystoneCorrectionImageTransformationParameter.Points.ToList(), keystoneCorrectionImageTransformationParameter.Threshold, keystoneCorrectionImageTransformationParameter.Inverse, keystoneCorrectionImageTransformationParameter.IsAutoThreshold), keystoneCorrectionImageTransformationParameter.Number);
imageTransformationDataList.Add(imageTransformationData);
break;
}
case PolarImageTransformationParameter polarImageTransformationParameter: {
var imageTransformationData = new ImageTransformationData(ImageTransformationMethod.Polar, new PolarImageTransformation(polarImageTransformationParameter.PolarInputType, polarImageTransformationParameter.CenterPoint, polarImageTransformationParameter.Radius, polarImageTransformationParameter.IsInside), polarImageTransformationParameter.Number);
imageTransformationDataList.Add(imageTransformationData);
break;
}
case RotationImageTransformationParameter rotationImageTransformationParameter: {
var imageTransformationData = new ImageTransformationData(ImageTransformationMethod.Rotation, new RotationImageTransformation(rotationImageTransformationParameter.Angle), rotationImageTransformationParameter.Number);
imageTransformationDataList.Add(imageTransformationData);
break;
}
// A parameter of any other type is skipped silently, so the data list can hold fewer items than
// RuleBaseParameters.
default:
break;
}
}
return imageTransformationDataList;
}

/// <summary>
/// 画像変換ルールベースデータリストから、画像変換ルールベースパラメータリストに変換する。
/// </summary>
/// <param name="imageTransformationDataList">画像変換ルールベースデータリスト。</param>
/// <returns>画像変換ルールベースパラメータリスト。</returns>
/// <exception cref="ArgumentNullException"><paramref name="imageTransformationDataList"/>がnullの場合。</exception>
public static ImageTransformationParameterList DataToParameter(ImageTransformationDataList imageTransformationDataList)
{
// The null check runs first; items inside the list are not checked for null, but a null item
// matches none of the handled types and is skipped.
if(imageTransformationDataList is null){
throw new ArgumentNullException(nameof(imageTransformationDataList));
}
var imageTransformationParameters = new List<ImageTransformationParameter>();
foreach(var ruleBaseData in imageTransformationDataList.RuleBaseDatas){
// Items that are not ImageTransformationData are skipped, as are transformations of any unhandled
// type in the default branch.
if(ruleBaseData is ImageTransformationData imageTransformationData){
switch(imageTransformationData.ImageTransformation){
// A null transformation marks the input step, mirroring the null that CreateRuleBaseDataList
// stores for InputImageTransformationParameter. Type patterns never match null, so only this case
// can catch it.
case null: {
var inputImageTransformationImageTransformationParameter = new InputImageTransformationParameter();
imageTransformationParameters.Add(inputImageTransformationImageTransformationParameter);
break;
}
case KeystoneCorrectionImageTransformation keystoneCorrectionImageTransformation: {
// Each typed constructor throws on a null transformation, but the null case above has already
// taken that value, so these calls always receive a non-null object.
var keystoneCorrectionImageTransformationParameter = new KeystoneCorrectionImageTransformationParameter(imageTransformationData.Number, keystoneCorrectionImageTransformation);
imageTransformationParameters.Add(keystoneCorrectionImageTransformationParameter);
break;
}
case PolarImageTransformation polarImageTransformation: {
var polarImageTransformationParameter = new PolarImageTransformationParameter(imageTransformationData.Number, polarImageTransformation);
imageTransformationParameters.Add(polarImageTransformationParameter);
break;
}
case RotationImageTransformation rotationImageTransformation: {
var rotationImageTransformationParameter = new RotationImageTransformationParameter(imageTransformationData.Number, rotationImageTransformation);
imageTransformationParameters.Add(rotationImageTransformationParameter);
break;
}
default:
break;
}
}
}
// The result is wrapped in a new list object, so the caller receives the parameters in the same
// order as the data items they came from.
return new ImageTransformationParameterList(imageTransformationParameters);
}
}
}
