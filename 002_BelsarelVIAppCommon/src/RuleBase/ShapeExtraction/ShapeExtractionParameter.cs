/*
 * Base for shape-extraction rule parameters: its constructor fixes the rule type given to
 * RuleBaseParameter as RuleBaseType.ShapeExtract and records which extraction method a subclass
 * uses, such as Roundness.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction;

/// <summary>
/// 画像検知規則形状抽出閾値パラメータ抽象クラス
/// </summary>
[Serializable]
[DataContract]
public abstract class ShapeExtractionParameter : RuleBaseParameter
{
    /// <summary>
    /// 形状抽出閾値を使用した処理手法
    /// </summary>
    [DataMember(Name = "shapeExtractionMethod")]
    public ShapeExtractionMethod ShapeExtractionMethod
    {
        get => _ShapeExtractionMethod;
        // The setter is private, so code outside this class cannot change the method after
        // construction, and unlike the subclass setters it raises no update event.
        private set => _ShapeExtractionMethod = value;
    }
    private ShapeExtractionMethod _ShapeExtractionMethod;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    protected ShapeExtractionParameter(ShapeExtractionMethod shapeExtractionMethod, int number) : base(RuleBaseType.ShapeExtract, number)
    {
        _ShapeExtractionMethod = shapeExtractionMethod;
    }
}
