/*
 * Holds one rule's settings for filtering shapes by the distance between their farthest points: a
 * minimum length, a maximum length and an out-of-range flag. Each setter updates its field and
 * then notifies the base class's UpdateRuleBaseParameterEventArgs handler with the rule type and
 * itself. Both constructors bypass the setters, so creating an instance raises no notification.
 * One constructor uses defaults, and the other copies a Core FarthestDistanceShapeExtraction.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 最遠点距離による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class FarthestDistanceShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// The DataMember names on the properties fix the stored keys as minLength, maxLength and
        /// isOutRange.
        /// </summary>
        private double _MinLength;
        private double _MaxLength;
        private bool _IsOutRange;

        /// <summary>最小距離</summary>
        [DataMember(Name = "minLength")]
        public double MinLength
        {
            get => _MinLength;
            set
            {
                _MinLength = value;
                // The handler is called after every write, including repeats of the same value. It
                // is skipped when no handler is set.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大距離</summary>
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
        /// 最遠点距離による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public FarthestDistanceShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.FarthestDistance, number)
        {
            this._MinLength = 0;
            this._MaxLength = int.MinValue;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 最遠点距離による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="farthestDistanceShapeExtraction">形状抽出条件</param>
        public FarthestDistanceShapeExtractionParameter(int number, FarthestDistanceShapeExtraction farthestDistanceShapeExtraction)
            : base(ShapeExtractionMethod.FarthestDistance, number)
        {
            // The base part is already built when this check runs. A null source throws
            // ArgumentNullException, leaving no partly copied object to the caller.
            if (farthestDistanceShapeExtraction == null)
                throw new ArgumentNullException(nameof(farthestDistanceShapeExtraction));

            this._MinLength = farthestDistanceShapeExtraction.MinLength;
            this._MaxLength = farthestDistanceShapeExtraction.MaxLength;
            this._IsOutRange = farthestDistanceShapeExtraction.IsOutRange;
        }
    }
}
