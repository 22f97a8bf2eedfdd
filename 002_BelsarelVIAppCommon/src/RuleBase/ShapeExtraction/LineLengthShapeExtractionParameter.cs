/*
 * Holds one rule's settings for filtering shapes by line length: minimum and maximum lengths and
 * an out-of-range flag. A property write stores the new value and then calls the base class's
 * UpdateRuleBaseParameterEventArgs handler with the rule type and this object. The constructors
 * assign the fields without the setters, so building from defaults or from a Core
 * LineLengthShapeExtraction raises no notification.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 線の長さによる形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class LineLengthShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// The stored keys are minLength, maxLength and isOutRange. They are fixed by DataMember,
        /// so renaming the properties does not change saved data.
        /// </summary>
        private double _MinLength;
        private double _MaxLength;
        private bool _IsOutRange;

        /// <summary>最小線長</summary>
        [DataMember(Name = "minLength")]
        public double MinLength
        {
            get => _MinLength;
            set
            {
                _MinLength = value;
                // The value is set before the call, so the handler reads the new value. Repeated
                // equal values still notify.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大線長</summary>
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
        /// 線の長さによる形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public LineLengthShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.LineLength, number)
        {
            this._MinLength = 0;
            this._MaxLength = int.MinValue;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 線の長さによる形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="lineLengthShapeExtraction">形状抽出条件</param>
        public LineLengthShapeExtractionParameter(int number, LineLengthShapeExtraction lineLengthShapeExtraction)
            : base(ShapeExtractionMethod.LineLength, number)
        {
            // Runs after the base constructor. A null source throws ArgumentNullException before
            // any field is taken from it.
            if (lineLengthShapeExtraction == null)
                throw new ArgumentNullException(nameof(lineLengthShapeExtraction));

            this._MinLength = lineLengthShapeExtraction.MinLength;
            this._MaxLength = lineLengthShapeExtraction.MaxLength;
            this._IsOutRange = lineLengthShapeExtraction.IsOutRange;
        }
    }
}
