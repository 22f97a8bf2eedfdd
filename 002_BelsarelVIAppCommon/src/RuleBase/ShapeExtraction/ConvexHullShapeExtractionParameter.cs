/*
 * Holds the settings for picking shapes by convex hull, combining two ranges: a vertex-count range
 * held as ints and a hull-length range held as doubles, with one out-of-range flag shared by both.
 * Every setter stores its value and then raises the inherited update callback with the rule-base
 * type and this whole object. One constructor applies defaults and the other copies all five
 * values from a core convex-hull condition. Both write the fields directly, so building an object
 * raises no callback.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 凸包による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class ConvexHullShapeExtractionParameter : ShapeExtractionParameter
    {
        private int _MinCount;
        private int _MaxCount;
        private bool _IsOutRange;
        /// <summary>
        /// The length range sits alongside the vertex-count range but has no flag of its own;
        /// IsOutRange applies to both.
        /// </summary>
        private double _MinLength;
        private double _MaxLength;

        /// <summary>
        /// 最小頂点数
        /// </summary>
        [DataMember(Name = "minCount")]
        public int MinCount
        {
            get => _MinCount;
            set
            {
                _MinCount = value;
                // A listener receives the whole object rather than the changed field, so a handler
                // cannot tell from the event args alone which of the five settings moved.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 最大頂点数
        /// </summary>
        [DataMember(Name = "maxCount")]
        public int MaxCount
        {
            get => _MaxCount;
            set
            {
                _MaxCount = value;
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
        /// 最小凸包長
        /// </summary>
        [DataMember(Name = "minLength")]
        public double MinLength
        {
            get => _MinLength;
            set
            {
                _MinLength = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 最大凸包長
        /// </summary>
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

        /// <summary>
        /// 凸包による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public ConvexHullShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.ConvexHull, number)
        {
            // Both maxima default to int.MinValue, the length one widened to a double, so each
            // default maximum lies below its default minimum of 0.
            this._MinCount = 0;
            this._MaxCount = int.MinValue;
            this._IsOutRange = false;
            this._MinLength = 0;
            this._MaxLength = int.MinValue;
        }

        /// <summary>
        /// 凸包による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="convexHullShapeExtraction">凸包による形状抽出条件</param>
        public ConvexHullShapeExtractionParameter(int number, ConvexHullShapeExtraction convexHullShapeExtraction)
            : base(ShapeExtractionMethod.ConvexHull, number)
        {
            // A null condition throws before anything is copied. The five values are then taken
            // over one-to-one, with count and length ranges copied independently and not checked
            // against each other.
            if(convexHullShapeExtraction == null)
                throw new ArgumentNullException(nameof(convexHullShapeExtraction));

            this._MinCount = convexHullShapeExtraction.MinCount;
            this._MaxCount = convexHullShapeExtraction.MaxCount;
            this._IsOutRange = convexHullShapeExtraction.IsOutRange;
            this._MinLength = convexHullShapeExtraction.MinLength;
            this._MaxLength = convexHullShapeExtraction.MaxLength;
        }
    }
}
