/*
 * Holds one rule's settings for filtering shapes by line slope: minimum and maximum slopes and an
 * out-of-range flag. Each setter updates its field and then calls the base class's
 * UpdateRuleBaseParameterEventArgs handler with the rule type and this object. The constructors
 * assign fields directly, so no notification is raised during construction. One constructor uses
 * defaults, and the other copies a Core LineSlopeShapeExtraction.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 線の傾きによる形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class LineSlopeShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// The DataMember names make the stored keys minSlope, maxSlope and isOutRange.
        /// </summary>
        private double _MinSlope;
        private double _MaxSlope;
        private bool _IsOutRange;

        /// <summary>最小傾き</summary>
        [DataMember(Name = "minSlope")]
        public double MinSlope
        {
            get => _MinSlope;
            set
            {
                _MinSlope = value;
                // The handler is called after the value is stored, on every write, even when the
                // value is unchanged. It is skipped if none is set.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大傾き</summary>
        [DataMember(Name = "maxSlope")]
        public double MaxSlope
        {
            get => _MaxSlope;
            set
            {
                _MaxSlope = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>除外フラグ</summary>
        [DataMember(Name = "isOutRange")]
        public bool IsOutRange
        {
            get => _IsOutRange;
            set
            {
                _IsOutRange = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 線の傾きによる形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public LineSlopeShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.LineSlope, number)
        {
            this._MinSlope = 0;
            this._MaxSlope = int.MinValue;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 線の傾きによる形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="lineSlopeShapeExtraction">形状抽出条件</param>
        public LineSlopeShapeExtractionParameter(int number, LineSlopeShapeExtraction lineSlopeShapeExtraction)
            : base(ShapeExtractionMethod.LineSlope, number)
        {
            // Checked after the base constructor has run. A null source throws here, so no field
            // is copied from it.
            if (lineSlopeShapeExtraction == null)
                throw new ArgumentNullException(nameof(lineSlopeShapeExtraction));

            this._MinSlope = lineSlopeShapeExtraction.MinSlope;
            this._MaxSlope = lineSlopeShapeExtraction.MaxSlope;
            this._IsOutRange = lineSlopeShapeExtraction.IsOutRange;
        }
    }
}
