/*
 * Holds the settings of a line-width-variance shape extraction: a minimum length, a maximum length
 * and an out-of-range flag, each saved under its data contract name. Each setter stores its value
 * and then raises the base class's update event with the rule-base type and this object. Listeners
 * therefore see every change, even one that sets an equal value. The constructors write the
 * backing fields directly, so building an object raises no event. One constructor starts from
 * defaults and the other copies a core LineVarianceWidthShapeExtraction.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 線幅のばらつきによる形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class LineVarianceWidthShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// Backing fields. Writing them here instead of through the properties skips the update
        /// event.
        /// </summary>
        private double _MinLength;
        private double _MaxLength;
        private bool _IsOutRange;

        /// <summary>最小ばらつき</summary>
        [DataMember(Name = "minLength")]
        public double MinLength
        {
            get => _MinLength;
            set
            {
                _MinLength = value;
                // The event is raised after the field is written, so a handler that reads
                // MinLength already gets the new value. The null-conditional call skips it when
                // nothing is subscribed.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大ばらつき</summary>
        [DataMember(Name = "maxLength")]
        public double MaxLength
        {
            get => _MaxLength;
            set
            {
                _MaxLength = value;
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
        /// 線幅のばらつきによる形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public LineVarianceWidthShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.LineVarianceWidth, number)
        {
            this._MinLength = 0;
            this._MaxLength = int.MinValue;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 線幅のばらつきによる形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="lineVarianceWidthShapeExtraction">形状抽出条件</param>
        public LineVarianceWidthShapeExtractionParameter(int number, LineVarianceWidthShapeExtraction lineVarianceWidthShapeExtraction)
            : base(ShapeExtractionMethod.LineVarianceWidth, number)
        {
            // A null condition is rejected before any field is copied.
            if (lineVarianceWidthShapeExtraction == null)
                throw new ArgumentNullException(nameof(lineVarianceWidthShapeExtraction));

            this._MinLength = lineVarianceWidthShapeExtraction.MinLength;
            this._MaxLength = lineVarianceWidthShapeExtraction.MaxLength;
            this._IsOutRange = lineVarianceWidthShapeExtraction.IsOutRange;
        }
    }
}
