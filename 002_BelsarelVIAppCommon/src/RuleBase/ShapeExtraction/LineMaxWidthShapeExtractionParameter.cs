/*
 * Holds one rule's settings for filtering shapes by a line's maximum width, using the bounds
 * MinLength and MaxLength plus an out-of-range flag. Each setter writes its field and then calls
 * the base class's UpdateRuleBaseParameterEventArgs handler with the rule type and this object.
 * The constructors fill the fields directly, so no notification fires while an instance is built.
 * One constructor uses defaults, and the other copies a Core LineMaxWidthShapeExtraction.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 線の最大幅による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class LineMaxWidthShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// The width bounds are serialized under minLength and maxLength, with the flag as
        /// isOutRange, as the DataMember names set.
        /// </summary>
        private double _MinLength;
        private double _MaxLength;
        private bool _IsOutRange;

        /// <summary>最小幅</summary>
        [DataMember(Name = "minLength")]
        public double MinLength
        {
            get => _MinLength;
            set
            {
                _MinLength = value;
                // Notifies on every assignment, including one that repeats the current value. It
                // is skipped when no handler is attached.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大幅</summary>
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
        /// 線の最大幅による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public LineMaxWidthShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.LineMaxWidth, number)
        {
            this._MinLength = 0;
            this._MaxLength = int.MinValue;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 線の最大幅による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="lineMaxWidthShapeExtraction">形状抽出条件</param>
        public LineMaxWidthShapeExtractionParameter(int number, LineMaxWidthShapeExtraction lineMaxWidthShapeExtraction)
            : base(ShapeExtractionMethod.LineMaxWidth, number)
        {
            // Checked after the base constructor has run. A null source throws before either bound
            // or the flag is copied.
            if (lineMaxWidthShapeExtraction == null)
                throw new ArgumentNullException(nameof(lineMaxWidthShapeExtraction));

            this._MinLength = lineMaxWidthShapeExtraction.MinLength;
            this._MaxLength = lineMaxWidthShapeExtraction.MaxLength;
            this._IsOutRange = lineMaxWidthShapeExtraction.IsOutRange;
        }
    }
}
