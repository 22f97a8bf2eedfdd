/*
 * Holds the settings for picking shapes by circularity: a minimum and maximum rate held as doubles
 * and an out-of-range flag. Every setter stores the value and then raises the inherited update
 * callback with this object. The two constructors either apply defaults or copy a core circularity
 * condition, and neither raises the callback.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 真円度による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class CircularityShapeExtractionParameter : ShapeExtractionParameter
    {
        private double _MinRate;
        private double _MaxRate;
        private bool _IsOutRange;

        /// <summary>
        /// 最小投影率
        /// </summary>
        [DataMember(Name = "minRate")]
        public double MinRate
        {
            get => _MinRate;
            set
            {
                _MinRate = value;
                // Listeners get the rule-base type and the whole parameter object. A handler must
                // read the current properties to learn what changed.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 最大投影率
        /// </summary>
        [DataMember(Name = "maxRate")]
        public double MaxRate
        {
            get => _MaxRate;
            set
            {
                _MaxRate = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 除外フラグ
        /// </summary>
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
        /// 真円度による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public CircularityShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.Circularity, number)
        {
            // The defaults span 0 to 1. The area, contour-length, convex-hull and count parameters
            // here instead start their maximum at int.MinValue.
            this._MinRate = 0;
            this._MaxRate = 1d;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 真円度による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="circularityShapeExtraction">真円度による形状抽出条件</param>
        public CircularityShapeExtractionParameter(int number, CircularityShapeExtraction circularityShapeExtraction)
            : base(ShapeExtractionMethod.Circularity, number)
        {
            // A null condition throws before anything is copied. The three values are then copied
            // unchanged, and no ordering between minimum and maximum is enforced here.
            if(circularityShapeExtraction == null)
                throw new ArgumentNullException(nameof(circularityShapeExtraction));

            this._MinRate = circularityShapeExtraction.MinRate;
            this._MaxRate = circularityShapeExtraction.MaxRate;
            this._IsOutRange = circularityShapeExtraction.IsOutRange;
        }
    }
}
