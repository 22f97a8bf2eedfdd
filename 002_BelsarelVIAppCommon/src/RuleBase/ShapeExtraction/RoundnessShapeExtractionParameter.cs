/*
 * Holds the roundness range and options of one shape-extraction rule and reports each change. Each
 * public setter stores its value and then raises UpdateRuleBaseParameterEventArgs with this rule's
 * RuleBaseType and the instance itself, so listeners see the new state after it is written. The
 * constructor that takes a RoundnessShapeExtraction copies its four settings straight into the
 * backing fields, which fills the object without raising any update. Both constructors pass
 * ShapeExtractionMethod.Roundness to the base.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction;

/// <summary>
/// 画像検知規則の真円度抽出閾値パラメータ管理クラス
/// </summary>
[Serializable]
[DataContract]
public class RoundnessShapeExtractionParameter : ShapeExtractionParameter
{
    /// <summary>
    /// 真円度の指定範囲の最小値
    /// </summary>
    [DataMember(Name = "minRate")]
    public double MinRate
    {
        get => _MinRate;
        set
        {
            _MinRate = value;
            // The null-conditional call skips notification when nothing is subscribed; the
            // argument carries this instance, so handlers can read every current value, not only
            // MinRate.
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }
    private double _MinRate = 0.0;

    /// <summary>
    /// 真円度の指定範囲の最大値
    /// </summary>
    [DataMember(Name = "maxRate")]
    public double MaxRate
    {
        get => _MaxRate;
        set
        {
            _MaxRate = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }
    private double _MaxRate = 1.0;

    /// <summary>
    /// 検出範囲外かどうか
    /// </summary>
    ///<remarks>
    /// 指定範囲内or範囲外（範囲から逸脱していたら）
    ///</remarks>
    [DataMember(Name = "isOutRange")]
    public bool IsOutRange
    {
        get => _IsOutRange;
        set
        {
            _IsOutRange = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }
    private bool _IsOutRange = false;

    [DataMember(Name = "roundnessCenterType")]
    public RoundnessCenterType RoundnessCenterType
    {
        get => _RoundnessCenterType;
        set
        {
            _RoundnessCenterType = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }
    private RoundnessCenterType _RoundnessCenterType = RoundnessCenterType.ImageCenter;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public RoundnessShapeExtractionParameter(int number) : base(ShapeExtractionMethod.Roundness, number)
    {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public RoundnessShapeExtractionParameter(int number, RoundnessShapeExtraction roundnessShapeExtraction) : base(ShapeExtractionMethod.Roundness, number)
    {
        // Throws before any setting is copied, so a null source leaves the defaults in place.
        ArgumentNullException.ThrowIfNull(roundnessShapeExtraction);
        // Writes the fields rather than the properties so no update event fires while the object
        // is still being built.
        _MinRate = roundnessShapeExtraction.MinRate;
        _MaxRate = roundnessShapeExtraction.MaxRate;
        _IsOutRange = roundnessShapeExtraction.IsOutRange;
        _RoundnessCenterType = roundnessShapeExtraction.RoundnessCenterType;
    }
}
